/*
 * Runs AppMain through the App harness, expects the three init commands in order and the
 * LoginPanel buttons, then clicks btn3 and expects PhoneRegPanel.
 */
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void AppMainShowsTheLoginPanelAndItsPhoneButtonOpensRegistration()
	{
		using (App app = new App())
		{
			string output = app.Run("AppMain", "frames 3", "screen", "click LoginPanel/btn3", "frames 5", "screen");
			Assert.Contains("NetworkInitCommand->Execute\nAppInitCommand -> Execute\nShowLoginPanelCommand -> Execute", output);
			Assert.Contains("panel LoginPanel\n  button LoginPanel/btn1\n  button LoginPanel/btn2\n  button LoginPanel/btn3", output);
			// Only the last panel dump counts here, so the first LoginPanel screen cannot satisfy
			// these checks.
			string after = output.Substring(output.LastIndexOf("panel "));
			Assert.StartsWith("panel PhoneRegPanel", after);
			Assert.Contains("input PhoneRegPanel/pwd2", after);
		}
	}
}
