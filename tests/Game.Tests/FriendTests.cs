/*
 * Opens the friend list after a login and drives its search, the add-contact panel, the pinch
 * panel for a friend's avatar, AR summoning, the photo panel and the invite button. The assertions
 * read screen dumps, server call logs and the server data file. Run appends the friend-button
 * click, waits for the list to load and lets 30 frames pass before the test's own commands. Each
 * test uses a fresh App, so the server data and scratch folders start from the given JSON alone.
 */
using System.IO;
using Xunit;

// The friends from the main screen: the list and its search, adding from the contacts, a friend's avatar,
// summoning a friend into AR, inviting a QQ friend.
public class FriendTests
{
	static string Run(App app, params string[] commands)
	{
		return app.LogIn(App.Then(new[] { "click MainPanel/FriendBtn", "wait OnGetFriendListSucc", "frames 30" }, commands));
	}

	[Fact]
	public void TheListShowsTheStarsWithTheirHeadsAndTheSearchFiltersByName()
	{
		using (App app = new App(App.User))
		{
			string output = Run(app, "screen", "type FriendListPanel/searchInput 偶", "frames 5", "screen");
			// Starts at the first list dump, so the checks before the search see the unfiltered
			// list.
			string list = output.Substring(output.IndexOf("panel FriendListPanel"));
			Assert.Contains("label FriendListPanel/friendTable/FriendItemGroup/titleNameTf: 明星好友:\n  label FriendListPanel/friendTable/FriendItemGroup/numTf: 2人\n"
				+ "  texture FriendListPanel/friendTable/FriendItem/face: 1x1\n", list);
			// Limits the check to that first dump: IndexOf("panel", 1) finds where the next dump
			// begins.
			Assert.Contains("txtName: 萌萌", list.Substring(0, list.IndexOf("panel", 1)));
			// The last dump is taken after typing the search text, so it must hold only the
			// matching star and a count of 1.
			string found = App.Last(output, "panel ");
			Assert.Contains("numTf: 1人", found);
			Assert.Contains("txtName: 偶偶", found);
			Assert.DoesNotContain("萌萌", found);
		}
	}

	[Fact]
	public void AContactIsAddedWithAnAvatarMadeForItWhichCanBeEditedAfterwards()
	{
		using (App app = new App(App.User))
		{
			// Adds a contact by pinching an avatar for them, goes back to the list, edits that
			// friend's skin there, then reopens the add panel. Each wait holds the script until
			// its text appears in the log, and a type with no text clears the search.
			string output = Run(app, "click FriendListPanel/addFriendBtn", "wait OnGetAddFriendListSucc", "frames 30", "screen", "wait 12398745698,d,",
				"type FriendAddPanel/searchInput d", "frames 5", "type FriendAddPanel/searchInput", "frames 3", "wait 12345678912,a,", "frames 30", "screen",
				"click FriendAddPanel/friendTable/FriendItem/edit_btn#2", "wait OnJudgePhoneFriendSucc", "frames 10",
				"click PinchPanel/tabList_1", "frames 1", "click PinchPanel/elementDetailTable/ElementDetailItem#2", "click PinchPanel/saveBtn", "wait OnSaveFaceImageSucc",
				"frames 30", "click FriendAddPanel/backBtn", "wait OnGetFriendListSucc", "frames 40", "screen",
				"click FriendListPanel/friendTable/FriendItem/nieren_btn", "wait OnGetSkinInfoByIdSucc", "frames 10", "click PinchPanel/tab_nv", "click PinchPanel/saveBtn",
				"wait OnSaveFriendSkinSucc", "frames 5",
				"click FriendListPanel/addFriendBtn", "wait OnGetAddFriendListSucc", "frames 30", "screen");
			Assert.Contains("label FriendAddPanel/friendTable/FriendItem/txtName: d", output);
			// the search cleared: the whole list again, from its first contact
			string cleared = output.Substring(output.IndexOf("panel FriendAddPanel", output.IndexOf("panel FriendAddPanel") + 1));
			// The contact a must come before d in the second add-panel dump, which shows the list
			// in its full order.
			Assert.Contains("txtName: a", cleared.Substring(0, cleared.IndexOf("txtName: d")));
			Assert.Contains("ShowAlertMsg--------------给好友捏一个角色吧", output);
			Assert.Contains("Caller:friend/addPhoneFriendSkin", output);
			// Starts at the first friend-list dump after the face image was saved, so the
			// phone-friend group includes the new contact.
			string list = output.Substring(output.IndexOf("panel FriendListPanel", output.IndexOf("OnSaveFaceImageSucc")));
			Assert.Contains("titleNameTf: 手机好友:\n  label FriendListPanel/friendTable/FriendItemGroup/numTf: 1人\n  texture FriendListPanel/friendTable/FriendItem/face: 99x100\n", list);
			Assert.Contains("button FriendListPanel/friendTable/FriendItem/nieren_btn\n  label FriendListPanel/friendTable/FriendItem/txtName: b", list);
			Assert.Contains("Caller:friend/saveFriendSkin", output);
			string data = File.ReadAllText(Path.Combine(app.ServerData, "data.json"));
			// Line endings are normalized before matching the server's indented JSON. Version 2
			// and sex nv come from the friend-skin save after the tab_nv click.
			Assert.Contains("\"nick\": \"b\",\n      \"version\": \"2\",\n      \"sex\": \"nv\",\n      \"toufa_nan\": \"1001\",\n      \"toufa_nv\": \"1002\"", data.Replace("\r", ""));
			// ERROR is forbidden only up to the friend-skin save; output after that call is not
			// checked.
			Assert.DoesNotContain("ERROR", output.Substring(0, output.IndexOf("Caller:friend/saveFriendSkin")));
			Assert.Contains("{\"phone\":\"14725836914\",\"status\":\"2\"}", output);
			// The final add-panel dump must offer exactly three edit buttons.
			Assert.Equal(3, App.Last(output, "panel ").Split("edit_btn").Length - 1);
		}
	}

	[Fact]
	public void AContactWhoIsAUserWithASkinIsAddedWithTheirOwnAvatar()
	{
		// Adds a second user with a phone number and a current skin by replacing the end of the
		// users array and appending a skins array.
		string data = App.User.Replace("}]}", "},{\"id\":\"6\",\"nickname\":\"Bo\",\"password\":\"x\",\"qq\":\"\",\"phone\":\"12345678912\",\"deviceid\":\"e\",\"email\":\"\"}],"
			+ "\"skins\":[{\"id\":\"9\",\"userid\":\"6\",\"current\":\"1\",\"nick\":\"bo\",\"version\":\"1\",\"sex\":\"nan\",\"toufa_nan\":\"1002\",\"toufa_nv\":\"1001\",\"tou\":\"1001\","
			+ "\"meimao\":\"1001\",\"shenti_nan\":\"1001\",\"shenti_nv\":\"1001\",\"yanjing\":\"1001\",\"zui\":\"1001\",\"toufa_color\":\"1001\",\"shenti_color\":\"1001\",\"yanjing_color\":\"1001\","
			+ "\"toushi\":\"null\",\"glass\":\"null\",\"huzi\":\"null\",\"maozi\":\"null\",\"bizi\":\"1001\"}]}");
		using (App app = new App(data))
		{
			string output = Run(app, "click FriendListPanel/addFriendBtn", "wait OnGetAddFriendListSucc", "frames 30",
				"click FriendAddPanel/friendTable/FriendItem/edit_btn", "wait OnJudgePhoneFriendSucc", "frames 30", "screen");
			Assert.Contains("ShowAlertMsg--------------加好友成功，查看好友角色吧", output);
			string list = App.Last(output, "panel ");
			Assert.StartsWith("panel FriendListPanel", list);
			Assert.Contains("titleNameTf: 手机好友:", list);
			// A contact who already has a skin is listed without the pinch button.
			Assert.DoesNotContain("nieren_btn", list);
			Assert.Contains("txtName: a", list);
		}
	}

	[Fact]
	public void SummoningAStarShowsItsAvatarInARWithItsName()
	{
		using (App app = new App(App.User))
		{
			// After the wait, the send command delivers Found to targetList_1, and three frames
			// later the dump must show the star's avatar and name.
			string output = Run(app, "click FriendListPanel/friendTable/FriendItem/zh_btn", "wait Vuforia focus", "send targetList_1 Found", "frames 3", "screen");
			string ar = App.Last(output, "panel ");
			Assert.StartsWith("panel ARPanel", ar);
			Assert.Contains("avatar AppMain/AR/targetList_1/avatarObject/Avatar: id=1 sex=nv toufa_nan=1002", ar);
			Assert.Contains("text AppMain/AR/nameMask/tf: 萌萌", ar);
		}
	}

	[Fact]
	public void APhotoWithAFriendPutsTheFriendIntoTheSecondSlotOfTheTwoPersonTemplates()
	{
		using (App app = new App(App.User))
		{
			// Waits for the friend's skin to load before rendering, so the second slot shows that
			// friend.
			string output = Run(app, "click FriendListPanel/friendTable/FriendItem/hd_btn#2", "wait OnGetSkinInfoByIdSucc", "frames 40", "screen");
			string photo = App.Last(output, "panel ");
			Assert.StartsWith("panel MoePhotoPanel", photo);
			Assert.Contains("toggle MoePhotoPanel/photoPanel/HuDongTab: on", photo);
			Assert.Contains("label MoePhotoPanel/photoPanel/avatar2Btn/Label: 偶偶", photo);
			Assert.Contains("avatar AppMain/MoePhotoFactory/avatar2GO: id=2 sex=nan", photo);
		}
	}

	[Fact]
	public void InvitingAQQFriendWithoutQQBoundOpensTheSettings()
	{
		using (App app = new App(App.User))
		{
			string output = Run(app, "click FriendListPanel/addFriendBtn", "wait OnGetAddFriendListSucc", "frames 30", "click FriendAddPanel/QQBtn",
				"click FriendAddPanel/addQQBtn", "frames 10", "screen");
			// Without a bound account, the invite click ends on the settings panel.
			Assert.StartsWith("panel SetMainPanel", App.Last(output, "panel "));
		}
	}
}
