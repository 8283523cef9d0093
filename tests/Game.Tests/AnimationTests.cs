using System.IO;
using Xunit;

// The animated emoticons from the main screen: the list with its covers, the preview, the GIF and its cache.
public class AnimationTests
{
	static string Run(App app, params string[] commands)
	{
		Directory.CreateDirectory(app.DataPath);
		File.WriteAllText(Path.Combine(app.DataPath, "userInfo.txt"), "5,Ann,pw,,,d,a@x\n");
		string[] all = new string[commands.Length + 4];
		new[] { "frames 3", "click LoginPanel/btn3", "wait OnGetSetCountViewSucc", "click MainPanel/AnimationBtn" }.CopyTo(all, 0);
		commands.CopyTo(all, 4);
		return app.Run("AppMain", all);
	}

	static string User(string present)
	{
		return "{\"users\":[{\"id\":\"5\",\"nickname\":\"Ann\",\"password\":\"pw\",\"qq\":\"\",\"phone\":\"\",\"deviceid\":\"d\",\"email\":\"a@x\"}],"
			+ "\"config\":{\"isNeedVerify\":\"0\",\"present\":\"" + present + "\",\"version\":1},\"skins\":[{\"id\":\"3\",\"userid\":\"5\",\"current\":\"1\",\"nick\":\"me\","
			+ "\"sex\":\"nan\",\"toufa_nan\":\"1002\",\"toufa_nv\":\"1001\",\"tou\":\"1001\",\"meimao\":\"1001\",\"shenti_nan\":\"1002\",\"shenti_nv\":\"1001\",\"yanjing\":\"1001\","
			+ "\"zui\":\"1002\",\"toufa_color\":\"1001\",\"shenti_color\":\"1002\",\"yanjing_color\":\"1001\",\"toushi\":\"null\",\"glass\":\"null\",\"huzi\":\"null\",\"maozi\":\"null\",\"bizi\":\"1001\",\"version\":\"2\"}]}";
	}

	[Fact]
	public void TheListDrawsACoverForEachItemAndLeavesOutTheObjectionableWhenThePresentSwitchIsOff()
	{
		using (App app = new App(User("on")))
		{
			string output = Run(app, "frames 40", "screen");
			Assert.Contains("  texture AnimationPanel/Table/AnimationElement/tex: 98x98\n  label AnimationPanel/Table/AnimationElement/label: 打招呼\n"
				+ "  button AnimationPanel/Table/AnimationElement\n  texture AnimationPanel/Table/AnimationElement/tex: 98x98\n  label AnimationPanel/Table/AnimationElement/label: 跳舞\n", output);
			Assert.DoesNotContain("ERROR", output);
		}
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
			string folder = Path.Combine(app.folder, "cache", "shot", "1_3_2");
			Assert.True(File.Exists(Path.Combine(folder, "0.png")));
			Assert.StartsWith("GIF89a", File.ReadAllText(Path.Combine(folder, "animated.gif")));
			string share = output.Substring(output.IndexOf("panel AnimationSharePanel"));
			Assert.Contains("label AnimationSharePanel/label: 打招呼\n  texture AnimationSharePanel/texture: 98x98\n", share);
			Assert.DoesNotContain("apiMask", share.Substring(0, share.IndexOf("avatar")));
			Assert.Contains("texArray:(1_3_2)存在缓存", output);
			Assert.Equal(1, output.Split("CreatePhotoArrayDirectory").Length - 1);
		}
	}
}
