/*
 * Opens the photo panel after logging in as the skinned user, then checks the templates, avatar
 * slots, card editor, photo editor and share panel. The assertions read screen dumps, the server
 * data file and the shot cache. Run appends the photo-button click and waits for a skin load
 * before each test's commands. The single-person tab is on at first; the two-person tab fills the
 * second slot. Tests cut the output between panel dumps with IndexOf or App.Last, so each
 * assertion sees one state.
 */
using System.IO;
using Xunit;

// The photo panel from the main screen: the templates with the own avatar and a star friend, the business
// card, the photo edit, saving and sharing; the avatar choice for a photo slot.
public class PhotoTests
{
	static string Run(App app, params string[] commands)
	{
		return app.LogIn(App.Then(new[] { "click MainPanel/PhotoBtn", "wait OnGetSkinInfoByIdSucc" }, commands));
	}

	[Fact]
	public void TheTemplatesAreDrawnWithTheOwnAvatarAndAStarAsTheSecond()
	{
		using (App app = new App(App.UserWithSkin))
		{
			string output = Run(app, "frames 60", "screen", "click MoePhotoPanel/photoPanel/HuDongTab", "frames 40", "screen");
			// The first dump is on the default tab, which shows the single-person templates.
			string single = output.Substring(output.IndexOf("panel MoePhotoPanel"));
			Assert.Contains("toggle MoePhotoPanel/photoPanel/GaoXiaoTab: on", single);
			Assert.Contains("texture MoePhotoPanel/photoPanel/Table/MoePhotoPhotoElement/PhotoTexture: 98x98\n  button MoePhotoPanel/photoPanel/Table/MoePhotoPhotoElement/PhotoTexture\n"
				+ "  label MoePhotoPanel/photoPanel/Table/MoePhotoPhotoElement/Label: 单人照", single);
			// 64x48 is the size of the face image LogIn writes for skin 3 on the server, so the
			// first slot shows that downloaded face.
			Assert.Contains("texture MoePhotoPanel/photoPanel/avatar1Btn: 64x48\n  button MoePhotoPanel/photoPanel/avatar1Btn\n  label MoePhotoPanel/photoPanel/avatar1Btn/Label: Ann", single);
			Assert.Contains("label MoePhotoPanel/photoPanel/avatar2Btn/Label: 萌萌", single);
			string both = App.Last(output, "panel MoePhotoPanel");
			Assert.Contains("label MoePhotoPanel/photoPanel/Table/MoePhotoPhotoElement/Label: 双人照", both);
			Assert.Contains("avatar AppMain/MoePhotoFactory/avatarGO: id=3 sex=nv", both);
			// With no friend chosen, the second slot holds a star, id 4.
			Assert.Contains("avatar AppMain/MoePhotoFactory/avatar2GO: id=4 sex=nv toufa_nan=1002", both);
			Assert.Contains("text AppMain/MoePhotoFactory/nameTf/tf: Ann&萌萌@捏偶", both);
		}
	}

	[Fact]
	public void TheAvatarChoiceSetsAFriendIntoTheSecondSlotAndTheSwapExchangesThem()
	{
		using (App app = new App(App.UserWithSkin))
		{
			// The avatar2 click loads the friend list into the choice panel. Picking an element
			// loads that skin, and then the swap button exchanges the two slots.
			string output = Run(app, "frames 60", "click MoePhotoPanel/photoPanel/HuDongTab", "frames 20", "click MoePhotoPanel/photoPanel/avatar2Btn", "wait OnGetFriendListSucc",
				"frames 10", "screen", "click AvatarChoicePanel/table/AvatarChoiceElement#3", "wait OnGetSkinInfoByIdSucc", "frames 30", "screen",
				"click MoePhotoPanel/photoPanel/avatarChangeBtn", "frames 20", "screen");
			string choice = output.Substring(output.IndexOf("panel AvatarChoicePanel"));
			Assert.Contains("label AvatarChoicePanel/table/AvatarChoiceElement/label: Ann\n", choice);
			Assert.Contains("texture AvatarChoicePanel/table/AvatarChoiceElement/texture: 1x1\n  label AvatarChoicePanel/table/AvatarChoiceElement/label: 偶偶", choice);
			// Starts at the first photo-panel dump after the choice panel, that is, after the
			// friend was picked.
			string chosen = output.Substring(output.IndexOf("panel MoePhotoPanel", output.IndexOf("panel AvatarChoicePanel")));
			Assert.Contains("label MoePhotoPanel/photoPanel/avatar2Btn/Label: 偶偶", chosen);
			Assert.Contains("avatar AppMain/MoePhotoFactory/avatar2GO: id=5 sex=nan", chosen);
			string swapped = App.Last(output, "panel MoePhotoPanel");
			// After the swap the slots trade avatars: the chosen friend is first and the own skin
			// second.
			Assert.Contains("avatar AppMain/MoePhotoFactory/avatarGO: id=5 sex=nan", swapped);
			Assert.Contains("avatar AppMain/MoePhotoFactory/avatar2GO: id=3 sex=nv", swapped);
		}
	}

	[Fact]
	public void TheCardIsEditedSavedSharedAndReadBackAtTheNextStart()
	{
		using (App app = new App(App.UserWithSkin))
		{
			// Types a name, clicks the nick and address buttons, and picks the second element on
			// tabs 2 and 3. The share click then saves the card info on the server.
			string output = Run(app, "frames 60", "screen", "click MoePhotoPanel/cardEditBtn", "frames 5", "type MoePhotoPanel/cardEditPanel/infoNameTf 安",
				"click MoePhotoPanel/cardEditPanel/infoNickBtn", "click MoePhotoPanel/cardEditPanel/infoAddressBtn#1", "click MoePhotoPanel/cardEditPanel/infoAddressBtn",
				"click MoePhotoPanel/cardEditPanel/tabList_2", "frames 3", "click MoePhotoPanel/cardEditPanel/elementTable/CardEditElement#2",
				"click MoePhotoPanel/cardEditPanel/tabList_3", "frames 3", "click MoePhotoPanel/cardEditPanel/elementTable/CardEditElement#2", "frames 5", "screen",
				"click MoePhotoPanel/cardShareBtn", "wait OnSaveCardInfoSucc", "frames 20", "screen");
			string first = output.Substring(output.IndexOf("panel MoePhotoPanel"));
			// Before editing, the card shows the user's nickname and the default nick.
			Assert.Contains("label MoePhotoPanel/cardGO/nameLabel: Ann\n  label MoePhotoPanel/cardGO/nickLabel: 捏偶\n", first);
			string edited = output.Substring(output.LastIndexOf("panel MoePhotoPanel"));
			Assert.Contains("sprite MoePhotoPanel/cardEditPanel/elementTable/CardEditElement/img: color_card_color_1002", edited);
			Assert.Contains("texture MoePhotoPanel/cardGO/cardTexture: 98x98\n  label MoePhotoPanel/cardGO/nameLabel: 安\n  label MoePhotoPanel/cardGO/nickLabel: 小萌\n"
				+ "  label MoePhotoPanel/cardGO/phoneLabel: 13800000000\n  label MoePhotoPanel/cardGO/addressLabel: 上海市浦东新区", edited);
			Assert.StartsWith("panel SaveSharePanel\n  texture SaveSharePanel/card: 602x362", App.Last(output, "panel "));
			// The server data must hold style and color 1002, matching the picked elements such as
			// color_card_color_1002 in the edited dump.
			Assert.Contains("\"style\": \"1002\",\n      \"color\": \"1002\"", File.ReadAllText(Path.Combine(app.ServerData, "data.json")).Replace("\r", ""));

			// A second player run in the same App reads the card back from the server. The edited
			// nick persists, while the name label shows the nickname again.
			output = Run(app, "frames 60", "screen");
			Assert.Contains("label MoePhotoPanel/cardGO/nameLabel: Ann\n  label MoePhotoPanel/cardGO/nickLabel: 小萌\n", output);
		}
	}

	[Fact]
	public void APhotoIsEditedForEitherAvatarThenSavedAndShared()
	{
		using (App app = new App(App.UserWithSkin))
		{
			// Element #6 changes the first avatar's yanjing. The orAvatar2CB click directs the
			// later tab picks to the second avatar, which is why avatar 2 gets the mianju below.
			string output = Run(app, "frames 60", "click MoePhotoPanel/photoPanel/HuDongTab", "frames 40", "click MoePhotoPanel/photoPanel/Table/MoePhotoPhotoElement/EditBtn",
				"frames 40", "screen", "click PhotoEditPanel/ElementTable/PhotoEditElement#6", "click PhotoEditPanel/orAvatar2CB",
				"click PhotoEditPanel/TabList_6", "frames 2", "click PhotoEditPanel/ElementTable/PhotoEditElement#2",
				"click PhotoEditPanel/TabList_5", "frames 2", "click PhotoEditPanel/ElementTable/PhotoEditElement#2", "frames 5", "screen",
				"click PhotoEditPanel/avatarChangeBtn", "frames 20", "screen", "type PhotoEditPanel/TitleTf 我们", "click PhotoEditPanel/ShareBtn", "frames 40", "screen");
			string edit = output.Substring(output.IndexOf("panel PhotoEditPanel"));
			Assert.Contains("toggle PhotoEditPanel/TabList_1: on", edit);
			Assert.Contains("sprite PhotoEditPanel/ElementTable/PhotoEditElement/img: yanjing_teshu_yanjing_1001", edit);
			Assert.Contains("input PhotoEditPanel/TitleTf: 双人照", edit);
			// The second edit-panel dump, taken after the picks, is checked avatar by avatar by
			// splitting on the factory prefix.
			string edited = output.Substring(output.IndexOf("panel PhotoEditPanel", output.IndexOf("panel PhotoEditPanel") + 1));
			Assert.Contains("toggle PhotoEditPanel/orAvatar2CB: on", edited);
			Assert.Contains("texture PhotoEditPanel/ElementTable/PhotoEditElement/texture: bg_1002 2x2", edited);
			// Index 0 is the text before the first avatar line; 1 and 2 are the two slots in dump
			// order.
			string[] avatars = edited.Split("avatar AppMain/MoePhotoFactory/");
			Assert.StartsWith("avatarGO: id=3 sex=nv", avatars[1]);
			Assert.Contains("part yanjing_R: yanjing_1002_R\n    yanjing_1002_R: material 0001, texture yanjing_teshu_yanjing_1001", avatars[1]);
			Assert.StartsWith("avatar2GO: id=4 sex=nv", avatars[2]);
			Assert.Contains("part mianju: shi_mianju_0000\n    shi_mianju_0000: material , texture shi_mianju_mianju_1002", avatars[2]);
			string swapped = App.Last(output, "panel PhotoEditPanel");
			Assert.Contains("avatar AppMain/MoePhotoFactory/avatarGO: id=4 sex=nv", swapped);
			Assert.Contains("avatar AppMain/MoePhotoFactory/avatar2GO: id=3 sex=nv", swapped);
			string share = App.Last(output, "panel ");
			Assert.StartsWith("panel SaveSharePanel", share);
			Assert.Contains("label SaveSharePanel/photo/tf: 我们", share);
			// The whole run must leave exactly one PNG in the shot cache.
			Assert.Single(Directory.GetFiles(Path.Combine(app.folder, "cache", "shot"), "*.png"));
		}
	}
}
