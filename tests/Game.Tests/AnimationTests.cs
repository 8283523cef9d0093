/*
 * Drives the player through the animation panel after a login and checks its screen dumps, log
 * lines and the files it writes under the temporary cache folder. Each test builds an App from the
 * skinned user plus a server config whose present value decides which items are listed. Run puts
 * the click that opens the panel in front of the test's own commands, after LogIn's login steps.
 */
using System.IO;
using Xunit;

// The animated emoticons from the main screen: the list with its covers, the preview, the GIF and its cache.
public class AnimationTests
{
	static string Run(App app, params string[] commands) { return app.LogIn(App.Then(new[] { "click MainPanel/AnimationBtn" }, commands)); }

	// the user with her skin, and the server's present switch
	static string User(string present)
	{
		// Cuts the final closing brace off UserWithSkin and appends a config object, so the server
		// data gets a third top-level key beside users and skins.
		return App.UserWithSkin.Substring(0, App.UserWithSkin.Length - 1) + ",\"config\":{\"isNeedVerify\":\"0\",\"present\":\"" + present + "\",\"version\":1}}";
	}

	[Fact]
	public void TheListDrawsACoverForEachItemAndLeavesOutTheObjectionableWhenThePresentSwitchIsOff()
	{
		// With present on, both items are dumped one after the other, each with a 98x98 cover and
		// its label.
		using (App app = new App(User("on")))
		{
			string output = Run(app, "frames 40", "screen");
			Assert.Contains("  texture AnimationPanel/Table/AnimationElement/tex: 98x98\n  label AnimationPanel/Table/AnimationElement/label: 打招呼\n"
				+ "  button AnimationPanel/Table/AnimationElement\n  texture AnimationPanel/Table/AnimationElement/tex: 98x98\n  label AnimationPanel/Table/AnimationElement/label: 跳舞\n", output);
			Assert.DoesNotContain("ERROR", output);
		}
		// With present off, the first item still appears, but the second item's label never shows
		// anywhere in the output.
		using (App app = new App(User("off")))
		{
			string output = Run(app, "frames 40", "screen");
			Assert.Contains("label AnimationPanel/Table/AnimationElement/label: 打招呼", output);
			Assert.DoesNotContain("跳舞", output);
		}
	}

	[Fact]
	public void APreviewSavesItsFramesAndTheGifAndTheSameEmoticonAgainUsesTheCache()
	{
		using (App app = new App(User("on")))
		{
			string output = Run(app, "frames 40", "click AnimationPanel/Table/AnimationElement", "wait SaveGifByPathAndCountAndDelay", "frames 5", "screen",
				"click AnimationSharePanel/BackBtn", "frames 10", "click AnimationPanel/Table/AnimationElement", "frames 10", "screen");
			// The cache folder's name matches the id in the cache log line asserted below.
			string folder = Path.Combine(app.folder, "cache", "shot", "1_3_1");
			Assert.True(File.Exists(Path.Combine(folder, "0.png")));
			Assert.StartsWith("GIF89a", File.ReadAllText(Path.Combine(folder, "animated.gif")));
			string share = output.Substring(output.IndexOf("panel AnimationSharePanel"));
			Assert.Contains("label AnimationSharePanel/label: 打招呼\n  texture AnimationSharePanel/texture: 98x98\n", share);
			Assert.DoesNotContain("apiMask", share.Substring(0, share.IndexOf("avatar")));
			Assert.Contains("texArray:(1_3_1)存在缓存", output);
			// Splitting yields one more piece than there are matches, so this demands exactly one
			// directory creation over both previews.
			Assert.Equal(1, output.Split("CreatePhotoArrayDirectory").Length - 1);

			// Deleting only the GIF leaves the frames in the cache, so the next preview, in a new
			// player run, must write the GIF again.
			File.Delete(Path.Combine(folder, "animated.gif"));
			share = App.Last(Run(app, "frames 40", "click AnimationPanel/Table/AnimationElement", "frames 10", "screen"), "panel AnimationSharePanel");
			Assert.DoesNotContain("apiMask", share.Substring(0, share.IndexOf("avatar")));
			Assert.True(File.Exists(Path.Combine(folder, "animated.gif")));
		}
	}
}
