/*
 * Logs user 5 in through AppMain from a saved userInfo.txt, with the server's users given to App
 * as JSON, then inspects what the resource check wrote under DataPath/version and the server's
 * data.json. Logging in twice on one App shows the second start taking the CDN's changes. The last
 * test skips App, points UNITY_DATA_PATH at a temporary copy of the shipped config and checks the
 * tables ConfigManager.InitConfig builds from it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The resource check after a login: the first run's copy of the shipped defaults, the update from the
// CDN on the next start, and the config data the main screen is built from.
public class VersionTests
{
	/// <summary>
	/// Id 5 and password pw match the saved line Login writes; the skin test appends a skins array
	/// by rewriting the closing "}]}".
	/// </summary>
	const string user = "{\"users\":[{\"id\":\"5\",\"nickname\":\"n\",\"password\":\"pw\",\"qq\":\"\",\"phone\":\"\",\"deviceid\":\"d\",\"email\":\"me@example.com\"}]}";

	static string Login(App app)
	{
		Directory.CreateDirectory(app.DataPath);
		// Fields follow the order parseByConfig reads: id, nickname, password, qq, phone,
		// deviceid, email, with qq and phone empty.
		File.WriteAllText(Path.Combine(app.DataPath, "userInfo.txt"), "5,n,pw,,,d,me@example.com\n");
		// The script waits for OnGetSetCountViewSucc before the last frames and the screen dump.
		return app.Run("AppMain", "frames 3", "click LoginPanel/btn3", "wait OnGetSetCountViewSucc", "frames 5", "screen");
	}

	[Fact]
	public void TheFirstRunCopiesTheDefaultsAndOpensTheMainPanel()
	{
		using (App app = new App(user))
		{
			string output = Login(app);
			string version = Path.Combine(app.DataPath, "version");
			// Every shipped config file must have been copied, checked by file count only.
			Assert.Equal(Directory.GetFiles(Path.Combine(Shipped(), "config")).Length, Directory.GetFiles(Path.Combine(version, "config")).Length);
			Assert.StartsWith("blank asset bundle skin_1 version 1\nblank blank blank blank blank blank blank blank blank blank blank blank blank blank blank blank \n", File.ReadAllText(Path.Combine(version, "bundle", "skin_1.assetbundle")));
			Assert.StartsWith("blank asset bundle animation_0 version 1\n", File.ReadAllText(Path.Combine(version, "bundle", "animation_0.assetbundle")));
			Assert.Contains("panel MainPanel", output);
			// The server data must record "main": 1 after this first login.
			Assert.Contains("\"main\": 1", File.ReadAllText(Path.Combine(app.ServerData, "data.json")));
		}
	}

	[Fact]
	public void AUserWithASkinPassesThePinchCheckToTheMainPanel()
	{
		string skin = "{\"id\":\"9\",\"userid\":\"5\",\"current\":\"1\",\"nick\":\"me\",\"sex\":\"nv\",\"toufa_nan\":\"1001\",\"toufa_nv\":\"1002\","
			+ "\"tou\":\"1002\",\"meimao\":\"1002\",\"shenti_nan\":\"1001\",\"shenti_nv\":\"1002\",\"yanjing\":\"1002\",\"zui\":\"1002\",\"toufa_color\":\"1002\","
			+ "\"shenti_color\":\"1002\",\"yanjing_color\":\"1002\",\"toushi\":\"null\",\"glass\":\"null\",\"huzi\":\"null\",\"maozi\":\"null\",\"bizi\":\"1002\",\"version\":\"1\"}";
		// The replace turns the closing "}]}" into "}],"skins":[...]}", so the skin becomes a
		// second top-level array beside users.
		using (App app = new App(user.Replace("}]}", "}],\"skins\":[" + skin + "]}")))
		{
			string output = Login(app);
			// pinchsuppotTrue must appear in the log for a user with a skin.
			Assert.Contains("pinchsuppotTrue", output);
			Assert.Contains("panel MainPanel", output);
			Assert.DoesNotContain("ERROR", output);
		}
	}

	[Fact]
	public void TheNextStartReplacesWhatTheCdnChanged()
	{
		using (App app = new App(user))
		{
			// The first login copies the version 1 defaults; the second finds the CDN's changes.
			Login(app);
			string output = Login(app);
			string version = Path.Combine(app.DataPath, "version");
			// After the update skin_tou.csv gains id 1003 in skin_1, the bundle file reads version
			// 2 and bundle.csv lists skin_1 at 2.
			Assert.Contains("1003,skin_1", File.ReadAllText(Path.Combine(version, "config", "skin_tou.csv")));
			Assert.StartsWith("blank asset bundle skin_1 version 2\n", File.ReadAllText(Path.Combine(version, "bundle", "skin_1.assetbundle")));
			Assert.Contains("skin_1,2,1,pinch", File.ReadAllText(Path.Combine(version, "bundle.csv")));
			Assert.Contains("panel MainPanel", output);
		}
	}

	[Fact]
	public void InitConfigReadsEveryShippedFile()
	{
		// A Guid in "N" format gives a unique directory name, so parallel or repeated runs do not
		// share files.
		string data = Path.Combine(Path.GetTempPath(), "moe-config-" + Guid.NewGuid().ToString("N"));
		string config = Path.Combine(data, "version", "config");
		Directory.CreateDirectory(config);
		foreach (string f in Directory.GetFiles(Path.Combine(Shipped(), "config"))) File.Copy(f, Path.Combine(config, Path.GetFileName(f)));
		// InitConfig reads from this variable's path, so it is set before the component is
		// created.
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
		try
		{
			ConfigManager manager = new GameObject("config").AddComponent<ConfigManager>();
			manager.InitConfig();
			// Spot checks, one or two per table, that each shipped file was parsed into the
			// expected dictionary or list.
			Assert.Equal(9, manager.SkinConfig.Count);
			Assert.Equal("nv", manager.defaultSkinInfoVO.sex);
			Assert.Equal("1001", manager.defaultSkinInfoVO.bizi);
			Assert.Equal("120&80&60", manager.SkinColorConfig["toufa_color"]["1001"].color);
			Assert.Equal("shenti", manager.SkinOrnamentConfig["glass"]["1002"].body);
			Assert.Equal(new[] { "小萌", "阿偶" }, manager.CardInfoNickList);
			Assert.Equal("1001", manager.defaultCardInfoVO.pattern);
			Assert.Equal("1", manager.PhotoInfoConfig["2"].objectionable);
			Assert.Equal("0&1002&action_0&1002&zui&zui&0&1#", manager.AnimationInfoConfig["2"].timeline);
			Assert.Equal("0001", manager.ActionConfig["nv"]["nv_1002"].type);
			Assert.Equal(new[] { "1002" }, manager.smallYanjingList);
			Assert.Equal(5, manager.ExpressionConfig.Count);
			Assert.Equal("ar_1002", manager.actionARConfig["ar_1002"].url);
			Assert.Equal(2, manager.actionQipaoList.Count);
			Assert.Equal("2", manager.pinchConfigDic["tou"].scale);
			Assert.Equal("bip001/head", manager.avatarPartDic["0003"].path);
			Assert.Equal(2, manager.photoTypeDic.Count);
			Assert.Equal("animation_0", manager.animationBundleDic["anim_1001"].bundle);
		}
		finally
		{
			// Cleared and deleted in finally so a failed assertion leaves neither the variable nor
			// the temporary files for later tests.
			Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
			Directory.Delete(data, true);
		}
	}

	/// <summary>
	/// The default_version folder in the project that the first run copies from.
	/// </summary>
	static string Shipped()
	{
		return Resources.ProjectFile("src/Assets/StreamingAssets/default_version");
	}
}
