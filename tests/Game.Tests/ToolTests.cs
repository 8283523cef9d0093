/*
 * Drives the AvatarToolMain, MoePhotoToolMain and AnimationToolMain scenes through scripted
 * clicks, drags, typing and frame steps in App.Run, then checks the screen dumps and the CSV rows
 * the tools write under the app's DataPath. WithConfig seeds version/config from the project's
 * default_version copy before a run, and Config reads one of those files back for assertions. The
 * photo test instead starts from App.UserWithSkin and logs in first. The animation test runs its
 * scene twice on one App, so the second run sees the row and image the first run saved.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The three editor tools, each from its own scene root, on the config the resource check copied.
public class ToolTests
{
	/// <summary>
	/// Creates the directory first because File.Copy needs it to exist. The copy does not
	/// overwrite, so an existing file of the same name would throw; the returned App is undisposed
	/// and the caller owns it.
	/// </summary>
	static App WithConfig()
	{
		App app = new App();
		string config = Path.Combine(app.DataPath, "version", "config");
		Directory.CreateDirectory(config);
		foreach (string f in Directory.GetFiles(Resources.ProjectFile("src/Assets/StreamingAssets/default_version/config")))
			File.Copy(f, Path.Combine(config, Path.GetFileName(f)));
		return app;
	}

	/// <summary>
	/// Each \r becomes \n, so a CRLF ending turns into two newlines; the assertions only look for
	/// \n-separated fragments, which still match.
	/// </summary>
	static string Config(App app, string file) { return File.ReadAllText(Path.Combine(app.DataPath, "version", "config", file)).Replace('\r', '\n'); }

	[Fact]
	public void TheAvatarToolChangesSexPartsColoursOrnamentsAndTurnsTheAvatar()
	{
		using (App app = WithConfig())
		{
			// Picks the second detail item on tab 1, the second colour item on tabs 4 and 2, the
			// second detail item on tab 11, drags 100 pixels to the right, dumps the screen, then
			// switches to tab_nan and dumps again.
			string output = app.Run("AvatarToolMain", "frames 10", "click PinchPanel/tabList_1", "frames 2",
				"click PinchPanel/elementDetailTable/ElementDetailItem#2", "click PinchPanel/tabList_4", "frames 2", "click PinchPanel/elementDetailTable/ElementColorItem#2",
				"click PinchPanel/tabList_2", "frames 2", "click PinchPanel/elementDetailTable/ElementColorItem#2",
				"click PinchPanel/tabList_11", "frames 2", "click PinchPanel/elementDetailTable/ElementDetailItem#2", "drag 100 500 200 500", "frames 2", "screen",
				"click PinchPanel/tab_nan", "frames 2", "screen");
			Assert.Contains("toggle PinchPanel/tabList_11: on", output);
			Assert.Contains("avatar AvatarToolMain/MainAvatar/AvatarGO: id= sex=nv toufa_nan=1001 toufa_nv=1002 tou=1001", output);
			Assert.Contains("toufa_color=1002 shenti_color=1002", output);
			Assert.Contains("  part toufa_nv: toufa_nv_1002\n    toufa_nv_1002: material 1002, texture toufa_nv_1002, colour RGBA(0.23529412, 0.23529412, 0.23529412, 1)\n  part", output);
			// The 100-pixel drag from x 100 to x 200 must turn the avatar by -66.66667, that is
			// -2/3 per pixel.
			Assert.Contains("  turned -66.66667\n", output);
			Assert.Contains("  part glass: glass_1001\n", output);
			// Only the dump after tab_nan must show sex=nan, and the hair ids chosen earlier must
			// survive the switch.
			Assert.Contains("avatar AvatarToolMain/MainAvatar/AvatarGO: id= sex=nan toufa_nan=1001 toufa_nv=1002", output.Substring(output.LastIndexOf("panel PinchPanel")));
			Assert.DoesNotContain("ERROR", output);
		}
	}

	[Fact]
	public void ThePhotoToolSavesANewTemplateThatTheAppThenLists()
	{
		using (App app = new App(App.UserWithSkin))
		{
			app.LogIn();
			// Saves existing template 2, opens template 2's neighbour, tries a bare new-and-save,
			// then builds a new two-avatar template with action, item, background, description,
			// mouth and eyebrow choices and saves it as 3.
			string output = app.Run("MoePhotoToolMain", "frames 5", "click photoListPanel/table/MoePhotoToolTextureElement#1", "frames 3", "click filePanel/saveBtn",
				"frames 3", "click photoListPanel/table/MoePhotoToolTextureElement#2", "frames 3", "screen",
				"click filePanel/newBtn", "click filePanel/saveBtn", "frames 3", "screen",
				"click itemListPanel/table/MoePhotoToolElement#2", "click bgListPanel/table/MoePhotoToolTextureElement#2", "click filePanel/newBtn",
				"click actionListPanel/checkBox/table/MoePhotoToolElement#2", "click actionListPanel/table/MoePhotoToolElement#3", "click itemListPanel/table/MoePhotoToolElement#2",
				"click bgListPanel/table/MoePhotoToolTextureElement#2", "click bgListPanel/table/MoePhotoToolTextureElement/check#1", "click bgListPanel/table/MoePhotoToolTextureElement/check#2",
				"click filePanel/checkBox/table/MoePhotoToolSmallElement#2", "type filePanel/descTf 新,照", "click expressionPanel/zuiTable/MoePhotoToolTextureElement#2",
				"click infoPanel/meimaoDirection/up", "click avatarOptionPanel/show2CB", "click avatarOptionPanel/avatar_2", "click avatarOptionPanel/nvBtn",
				"frames 3", "click filePanel/saveBtn", "frames 5", "screen");
			Assert.Contains("input filePanel/stateTf: 已保存\n  input filePanel/idTf: 2\n  input filePanel/descTf: 双人照\n", output);
			Assert.Contains("toggle avatarOptionPanel/show2CB: on", output);
			// The bare new-then-save must leave this state text and write no row.
			Assert.Contains("input filePanel/stateTf: 未选择动作库（未保存）", output);
			Assert.Contains("\n3,1002&2,1002,1002,0&0&0,1,01,3,1001&1002,1&1&1&1,&&1002&&&,center&center&center&up,1,", Config(app, "photoInfo.csv"));
			// The comma typed into descTf is stored as a full-width comma, so the description
			// stays one CSV field.
			Assert.Contains(",新，照,\n", Config(app, "photoInfo.csv"));
			Assert.Contains(",单人照,\n2,", Config(app, "photoInfo.csv"));
			Assert.Contains("label photoListPanel/table/MoePhotoToolTextureElement/tabel: 3", output.Substring(output.LastIndexOf("panel photoListPanel")));
			Assert.Contains("avatar MoePhotoToolMain/MoePhotoFactory/avatar2GO: id= sex=nv", output);
			Assert.True(File.Exists(Path.Combine(app.DataPath, "Photo", "3.jpg")));

			// A fresh login to the main panel must list the new template by its description.
			output = app.LogIn("click MainPanel/PhotoBtn", "frames 60", "screen");
			Assert.Contains("label MoePhotoPanel/photoPanel/Table/MoePhotoPhotoElement/Label: 新，照", output);
		}
	}

	[Fact]
	public void TheAnimationToolMakesAKeyframedAnimationPlaysItSavesAndDeletesIt()
	{
		using (App app = WithConfig())
		{
			// Builds animation 3 with path, item, a checked box, a description, step 2 and one
			// mouth keyframe, plays it, then pauses, stops and saves.
			string output = app.Run("AnimationToolMain", "frames 10", "click FilePanel/NewBtn", "type FilePanel/PathTf anim_1001", "type FilePanel/ItemTf item_1001",
				"click FilePanel/CheckBox/Table/CheckBoxElement#2", "type FilePanel/DescTf 转,圈", "type ControlPanel/StepTf 2", "click ExpressionPanel/TabList_3", "frames 2",
				"click ExpressionPanel/ElementTable/PhotoEditElement#4", "click ControlPanel/PlayBtn", "frames 3", "screen", "click ControlPanel/PauseBtn", "click ControlPanel/StopBtn",
				"click FilePanel/SaveBtn", "frames 5", "screen");
			Assert.Contains("input FilePanel/IDTf: 3", output);
			Assert.Contains("button ControlPanel/PauseBtn", output);
			Assert.Contains("input TimeLinePanel/Table/AnimationToolTimeLineElement/urlTf: zui_1001", output);
			// The saved row carries the step, paths, the single keyframe and the full-width comma
			// that replaced the typed one.
			Assert.Contains("\n3,2,anim_1001,item_1001,0&0&0,1,,,1&1001&action_0&zui_1001&zui&zui&&0#,0,转，圈,2,,\n", Config(app, "animationInfo.csv"));
			Assert.Contains(",打招呼,1,,\n2,", Config(app, "animationInfo.csv"));
			Assert.Contains("label ListPanel/Table/AnimationListElement/label: 3", output.Substring(output.LastIndexOf("panel ListPanel")));
			Assert.True(File.Exists(Path.Combine(app.DataPath, "Animation", "3.jpg")));

			// Reopens saved animation 3 with step 0, adds a second mouth keyframe while paused,
			// replays, pauses, waits, opens tab 6 and finally deletes the animation.
			output = app.Run("AnimationToolMain", "frames 10", "click ListPanel/Table/AnimationListElement#3", "frames 3", "type ControlPanel/StepTf 0",
				"click ControlPanel/PlayBtn", "frames 20", "click ControlPanel/PauseBtn", "click ExpressionPanel/TabList_3", "frames 2",
				"click ExpressionPanel/ElementTable/PhotoEditElement#5", "click ControlPanel/StopBtn", "click ControlPanel/PlayBtn", "frames 5", "screen",
				"frames 25", "click ControlPanel/PauseBtn", "frames 1", "screen", "frames 10", "screen", "click ExpressionPanel/TabList_6", "frames 2", "screen",
				"click FilePanel/DelBtn", "frames 3", "screen");
			// Element 0 is the text before the first ControlPanel dump, so elements 1 to 4 are the
			// screens after the replay, at the pause, ten frames later and on tab 6.
			string[] played = output.Split("panel ControlPanel");
			Assert.Contains("texture zui_teshu_zui_1001,", played[1]);
			Assert.Contains("texture zui_teshu_zui_1002,", played[2]);
			// Takes 30 characters from the paused time field; it must not read 0, and the dump ten
			// frames later must begin with the same text, so time did not move while paused.
			string paused = played[2].Substring(played[2].IndexOf("CurTimeTf"), 30);
			Assert.DoesNotContain("CurTimeTf: 0\n", paused);
			Assert.StartsWith(paused, played[3].Substring(played[3].IndexOf("CurTimeTf")));
			Assert.Contains("sprite ExpressionPanel/ElementTable/PhotoEditElement/img: shi_mianju_mianju_1001", played[4]);
			// After DelBtn the row for id 3 must be gone from the CSV and from the list.
			Assert.DoesNotContain("\n3,", Config(app, "animationInfo.csv"));
			Assert.DoesNotContain("label ListPanel/Table/AnimationListElement/label: 3", App.Last(output, "panel ListPanel"));
		}
	}
}
