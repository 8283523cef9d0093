using System.IO;
using Xunit;

// The AR panel from the main screen: the own avatar on the marker, its actions and name tag, the AR photo.
public class ARTests
{
	static string Run(App app, params string[] commands)
	{
		return app.LogIn(App.Then(new[] { "click MainPanel/ARBtn", "wait Vuforia focus" }, commands));
	}

	[Fact]
	public void TheMarkerPlacesTheOwnAvatarTheCameraSwitchesAndBackShowsTheMainAvatar()
	{
		using (App app = new App(App.UserWithSkin))
		{
			string output = Run(app, "send targetList_1 Found", "frames 3", "screen", "click ARPanel/SwitchBtn", "send targetList_1 Lost", "frames 3", "screen",
				"click ARPanel/BackBtn", "frames 10", "screen");
			string found = output.Substring(output.IndexOf("panel ARPanel"));
			Assert.Contains("avatar AppMain/AR/targetList_1/avatarObject/Avatar: id=3 sex=nv", found);
			Assert.Contains("  part glass: glass_1001\n", found);
			Assert.Contains("text AppMain/AR/nameMask/tf: Ann", found);
			Assert.Contains("Vuforia camera CAMERA_FRONT", output);
			string lost = found.Substring(found.IndexOf("panel ARPanel", 1));
			Assert.Contains("object ARPanel/maskView", lost);
			Assert.Contains("object ARPanel/selfTips", lost);
			Assert.DoesNotContain("avatar AppMain/AR", lost);
			string back = App.Last(output, "Vuforia camera");
			Assert.StartsWith("Vuforia camera CAMERA_BACK", back);
			Assert.Contains("panel MainPanel", back);
			Assert.Contains("avatar AppMain/MainAvatar/AvatarGO: id=3 sex=nv", back);
			Assert.DoesNotContain("ERROR", output);
		}
	}

	[Fact]
	public void AnActionPlaysOnTheARAvatarTheNoneItemStopsItAndTheNameTagHides()
	{
		using (App app = new App(App.UserWithSkin))
		{
			string output = Run(app, "send targetList_1 Found", "click ARPanel/tabTable/ARActionElement#3", "frames 2", "screen",
				"click ARPanel/tabTable/ARActionElement", "click ARPanel/nameTipsCb", "frames 2", "screen");
			string playing = output.Substring(output.IndexOf("ActionManager -> PlayARAction ar_1002"));
			Assert.Contains("  action ar_1002, speed 1\n", playing.Substring(0, playing.IndexOf("text AppMain/AR")));
			string stopped = App.Last(output, "panel ARPanel");
			Assert.Contains("toggle ARPanel/nameTipsCb: off", stopped);
			Assert.Contains("  action nv_daiji, speed 1\n", stopped);
			Assert.DoesNotContain("text AppMain/AR/nameMask", stopped);
		}
	}

	[Fact]
	public void AnARShotIsSavedAsAPngAndOpensTheSaveSharePanel()
	{
		using (App app = new App(App.UserWithSkin))
		{
			string filtered = Path.Combine(app.folder, "filtered.png");
			File.WriteAllBytes(filtered, new UnityEngine.Texture2D(32, 16).EncodeToPNG());
			string output = Run(app, "send targetList_1 Found", "click ARPanel/ShotBtn", "frames 10", "screen", "click SaveSharePanel/texture",
				"send AppMain FilterImageSucc " + filtered, "frames 5", "screen");
			string[] shots = Directory.GetFiles(Path.Combine(app.folder, "cache", "shot"), "*.png");
			Assert.Single(shots);
			byte[] png = File.ReadAllBytes(shots[0]);
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, png[0..4]);
			string panel = output.Substring(output.IndexOf("panel SaveSharePanel"));
			Assert.Contains("texture SaveSharePanel/texture/texture: 640x836", panel);
			Assert.Contains("texture SaveSharePanel/texture/texture: 32x16", App.Last(output, "panel "));
		}
	}
}
