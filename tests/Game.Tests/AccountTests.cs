using System.IO;
using Xunit;

// The account jobs at the login screen, against the server stand-in.
public class AccountTests
{
	static readonly string[] register = { "frames 3", "click LoginPanel/btn3", "frames 3", "type PhoneRegPanel/phone me@example.com",
		"type PhoneRegPanel/pwd 123", "type PhoneRegPanel/pwd2 123", "click PhoneRegPanel/sub_btn", "wait OnRegUserInfoSucc", "frames 5", "screen" };

	[Fact]
	public void RegisteringWritesUserInfoAndOpensTheVersionPanel()
	{
		using (App app = new App())
		{
			string output = app.Run("AppMain", register);
			Assert.Contains("Caller:user/regUserInfo", output);
			Assert.Contains("panel VersionPanel", output);
			Assert.Equal("1,,123,,,pc-1234567890,me@example.com", File.ReadAllText(Path.Combine(app.DataPath, "userInfo.txt")).Trim());
		}
	}

	[Fact]
	public void RegisteringRefusesMismatchedPasswordsAndATakenEmail()
	{
		using (App app = new App())
		{
			app.Run("AppMain", register);
			File.Delete(Path.Combine(app.DataPath, "userInfo.txt"));
			string output = app.Run("AppMain", "frames 3", "click LoginPanel/btn3", "frames 3", "type PhoneRegPanel/phone me@example.com",
				"type PhoneRegPanel/pwd 123", "type PhoneRegPanel/pwd2 124", "click PhoneRegPanel/sub_btn", "frames 5",
				"type PhoneRegPanel/pwd2 123", "click PhoneRegPanel/sub_btn", "wait OnRegUserInfoSucc", "frames 5", "screen");
			Assert.Contains("ShowAlertMsg--------------您输入的密码有误", output);
			Assert.Equal(1, Count(output, "Caller:user/regUserInfo"));
			Assert.Contains("ShowAlertMsg--------------邮箱已经存在了！", output);
			Assert.DoesNotContain("panel VersionPanel", output);
		}
	}

	[Fact]
	public void PhoneLoginPanelRefusesEmptyFieldsThenAnswersAWrongPasswordThenLogsIn()
	{
		using (App app = new App())
		{
			app.Run("AppMain", register);
			File.Delete(Path.Combine(app.DataPath, "userInfo.txt"));
			string output = app.Run("AppMain", "frames 3", "click LoginPanel/btn3", "frames 3", "click PhoneRegPanel/login_btn", "frames 3",
				"click PhoneLoginPanel/sub_btn", "type PhoneLoginPanel/phone me@example.com", "type PhoneLoginPanel/pwd 999",
				"click PhoneLoginPanel/sub_btn", "wait OnEmailLoginSucc:", "type PhoneLoginPanel/pwd 123", "click PhoneLoginPanel/sub_btn", "wait OnEmailLoginSucc:", "frames 5", "screen");
			Assert.Contains("ShowAlertMsg--------------手机号或者邮箱不能为空", output);
			Assert.Equal(2, Count(output, "Caller:init/EmailLogin"));
			Assert.Contains("ShowAlertMsg--------------账号或密码错误！", output);
			Assert.Contains("panel VersionPanel", output);
			Assert.Contains("me@example.com", File.ReadAllText(Path.Combine(app.DataPath, "userInfo.txt")));
		}
	}

	[Fact]
	public void TheSavedUserInfoLogsInAgainByPhone()
	{
		using (App app = new App("{\"users\":[{\"id\":\"5\",\"nickname\":\"n\",\"password\":\"pw\",\"qq\":\"\",\"phone\":\"13800000000\",\"deviceid\":\"d\",\"email\":\"\"}]}"))
		{
			Directory.CreateDirectory(app.DataPath);
			File.WriteAllText(Path.Combine(app.DataPath, "userInfo.txt"), "5,n,pw,,13800000000,d,\n");
			string output = app.Run("AppMain", "frames 3", "click LoginPanel/btn3", "wait OnPhoneLoginSucc:", "frames 5", "screen");
			Assert.Contains("Caller:init/PhoneLogin", output);
			Assert.Contains("panel VersionPanel", output);
		}
	}

	[Fact]
	public void QQLoginRegistersTheOpenIdAndSavesQQInfo()
	{
		using (App app = new App())
		{
			string output = app.Run("AppMain", "frames 3", "click LoginPanel/btn1", "wait OnQQRegSucc:", "frames 5", "screen");
			Assert.Contains("Caller:init/regQQUserInfo", output);
			Assert.Contains("panel VersionPanel", output);
			Assert.Equal("1,QQ1,,0123456789ABCDEF0123456789ABCDEF,,IMEI:000000000000001,", File.ReadAllText(Path.Combine(app.DataPath, "qqInfo.txt")).Trim());
			output = app.Run("AppMain", "frames 3", "click LoginPanel/btn1", "wait OnQQRegSucc:");
			Assert.Contains("\"id\":\"1\"", output);
		}
	}

	[Fact]
	public void ANewerServerVersionOffersTheUpdate()
	{
		using (App app = new App("{\"config\":{\"isNeedVerify\":\"0\",\"present\":\"on\",\"version\":1}}"))
			Assert.DoesNotContain("OpenURL", app.Run("AppMain", "wait OnSetConfigSucc:", "frames 5"));
		using (App app = new App("{\"config\":{\"isNeedVerify\":\"0\",\"present\":\"on\",\"version\":2}}"))
			Assert.Contains("OpenURL http://www.appsite.example/appstore/nio.php", app.Run("AppMain", "wait OnSetConfigSucc:", "frames 5"));
	}

	static int Count(string text, string part)
	{
		int n = 0;
		for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1)) n++;
		return n;
	}
}
