/*
 * Opens the settings panel after a login and checks the nickname edit, phone binding, about page,
 * cache clearing and logout. The assertions read screen dumps, call logs, the server data file and
 * the data folder. Run puts the settings-button click in front of each test's commands.
 */
using System.IO;
using Xunit;

// The settings panel from the main screen: nickname, phone binding, about us, clearing the cache, logging out.
public class SettingsTests
{
	static string Run(App app, params string[] commands) { return app.LogIn(App.Then(new[] { "click MainPanel/optionBtn" }, commands)); }

	[Fact]
	public void ThePanelShowsTheUserAndANewNicknameReachesItAndTheMainPanel()
	{
		using (App app = new App(App.User))
		{
			// Typing Zed, clearing it and submitting sends an empty name. Only the Kiki submit may
			// reach the server, as the single modifyNickName call below requires.
			string output = Run(app, "wait OnGetSetCountViewSucc", "screen", "click SetMainPanel/modifyNameBtn", "frames 5",
				"type SetModifyNamePanel/txtNickName Zed", "type SetModifyNamePanel/txtNickName", "click SetModifyNamePanel/submitBtn", "frames 5",
				"type SetModifyNamePanel/txtNickName Kiki", "click SetModifyNamePanel/submitBtn", "wait OnModifyNickNameSucc:", "frames 5", "screen",
				"click SetMainPanel/backBtn", "frames 5", "screen");
			string panel = output.Substring(output.IndexOf("panel SetMainPanel"));
			Assert.Contains("label SetMainPanel/name: Ann\n  label SetMainPanel/version: 1.0.0", panel);
			// The phone button must appear before the first label in the panel dump.
			Assert.Contains("button SetMainPanel/phoneBtn", panel.Substring(0, panel.IndexOf("label")));
			Assert.Contains("label SetMainPanel/name: Kiki", output);
			Assert.Contains("input MainPanel/nameTf: Kiki", output);
			Assert.Contains("text AppMain/MainAvatar/nameMask/tf: Kiki", output);
			Assert.Contains("\"nickname\": \"Kiki\"", File.ReadAllText(Path.Combine(app.ServerData, "data.json")));
			Assert.Equal(1, output.Split("Caller:user/modifyNickName").Length - 1);
		}
	}

	[Fact]
	public void BindingAPhoneRefusesAWrongNumberThenBindsAndAboutUsOpens()
	{
		using (App app = new App(App.User))
		{
			// 123 is refused with an alert and no server call, so 13812345678 makes the single
			// bindPhone call.
			string output = Run(app, "frames 10", "click SetMainPanel/phoneBtn", "frames 5", "type SetPhonePanel/phone 123", "click SetPhonePanel/submitBtn",
				"type SetPhonePanel/phone 13812345678", "click SetPhonePanel/submitBtn", "wait OnBindPhoneSucc:", "frames 10", "screen",
				"click SetMainPanel/aboutusBtn", "frames 10", "screen");
			Assert.Contains("ShowAlertMsg--------------您的手机号输入有误", output);
			Assert.Equal(1, output.Split("Caller:user/bindPhone").Length - 1);
			Assert.Contains("ShowAlertMsg--------------手机绑定成功!", output);
			Assert.Contains("object SetMainPanel/phoneCandelBtn", output);
			Assert.Contains("\"phone\": \"13812345678\"", File.ReadAllText(Path.Combine(app.ServerData, "data.json")));
			Assert.StartsWith("panel SetAboutUsPanel\n  button SetAboutUsPanel/backBtn", output.Substring(output.LastIndexOf("panel ")));
		}
	}

	[Fact]
	public void ClearingTheCacheDeletesTheDownloadsAndChecksTheResourcesAgain()
	{
		using (App app = new App(App.User))
		{
			string output = Run(app, "frames 10", "click SetMainPanel/clearUpBtn", "wait OnSetConfigSucc:", "frames 30", "screen");
			Assert.Contains("ShowAlertButton", output);
			// Two folder-creation logs mark the resource check at start and the one after
			// clearing, which ends on the login panel.
			Assert.Equal(2, output.Split("--createFolders  succeed--").Length - 1);
			Assert.StartsWith("panel LoginPanel", output.Substring(output.LastIndexOf("panel ")));
			// The default skin config must be present again under the data folder after clearing.
			Assert.True(File.Exists(Path.Combine(app.DataPath, "version", "config", "skin_default.csv")));
		}
	}

	[Fact]
	public void LoggingOutDeletesTheSavedUserAndTheLoginPanelOffersRegistration()
	{
		using (App app = new App(App.User))
		{
			string output = Run(app, "frames 10", "click SetMainPanel/logoutBtn", "frames 30", "screen", "click LoginPanel/btn3", "frames 10", "screen");
			Assert.False(File.Exists(Path.Combine(app.DataPath, "userInfo.txt")));
			// Searches from the first STOP TOM log after the logout alert, so only a login panel
			// shown after logout counts.
			Assert.Contains("panel LoginPanel", output.Substring(output.IndexOf("STOP TOM", output.IndexOf("ShowAlertButton"))));
			Assert.StartsWith("panel PhoneRegPanel", output.Substring(output.LastIndexOf("panel ")));
			// After the logout alert, no avatar may appear in any dump.
			Assert.DoesNotContain("avatar AppMain", output.Substring(output.IndexOf("ShowAlertButton")));
		}
	}
}
