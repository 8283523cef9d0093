/*
 * Registers a new user, or logs in again in the same App, then checks the pinch panel, the
 * face-photo match and the character library. The assertions read screen dumps, call logs, the
 * server data file and uploaded face files. Every test shares the register script, and a later
 * app.Run in the same App logs in with the user saved by the first run. Jpeg writes the WBQ.jpg
 * file in the data folder that the photo button uses. Candidates cuts the match answer line out of
 * an output so two runs can be compared.
 */
using System.IO;
using Xunit;

// The skins: making one's avatar in the pinch panel, an avatar from a face photo, the character library.
public class SkinTests
{
	static readonly string[] register = { "frames 3", "click LoginPanel/btn3", "frames 3", "type PhoneRegPanel/phone me@example.com",
		"type PhoneRegPanel/pwd 123", "type PhoneRegPanel/pwd2 123", "click PhoneRegPanel/sub_btn", "wait OnGetSetCountViewSucc", "frames 10" };

	[Fact]
	public void ANewUserMakesAnAvatarInThePinchPanelAndTheNextLoginGetsIt()
	{
		using (App app = new App())
		{
			// Picks elements on tabs 1, 2, 11, 9 and 6; on tab 11 the second item and then the
			// first are clicked. The drag turns the avatar before the dump and the save.
			string output = app.Run("AppMain", App.Then(register, "click MainPanel/CreateSkinBtn", "frames 10", "screen", "click PinchPanel/tab_nv",
				"click PinchPanel/tabList_1", "frames 1", "click PinchPanel/elementDetailTable/ElementDetailItem#2",
				"click PinchPanel/tabList_2", "frames 1", "click PinchPanel/elementDetailTable/ElementColorItem#2",
				"click PinchPanel/tabList_11", "frames 1", "click PinchPanel/elementDetailTable/ElementDetailItem#2", "click PinchPanel/elementDetailTable/ElementDetailItem#1",
				"click PinchPanel/tabList_9", "frames 1", "click PinchPanel/elementDetailTable/ElementDetailItem#2",
				"click PinchPanel/tabList_6", "frames 1", "click PinchPanel/elementDetailTable/ElementDetailItem#2", "drag 100 500 200 500", "frames 1", "screen", "click PinchPanel/saveBtn", "wait OnSaveSkinFaceSucc", "frames 20", "screen"));
			Assert.Contains("sprite PinchPanel/elementDetailTable/ElementDetailItem/img: toufa_nv_1002", output);
			string pinched = App.Last(output, "panel PinchPanel");
			Assert.Contains("sex=nv toufa_nan=1001 toufa_nv=1002", pinched);
			Assert.Contains("toufa_color=1002", pinched);
			Assert.Contains("    toufa_nv_1002: material 1002, texture toufa_nv_1002, colour RGBA(0.23529412, 0.23529412, 0.23529412, 1)\n  part", pinched);
			// After the picks, glass is empty and huzi is 1001.
			Assert.Contains("glass= huzi=1001", pinched);
			// The 100-pixel drag is reported as a turn of -66.66667.
			Assert.Contains("  turned -66.66667\n", pinched);
			Assert.Contains("Caller:skin/addSkin", output);
			string main = App.Last(output, "panel ");
			Assert.StartsWith("panel MainPanel", main);
			Assert.DoesNotContain("CreateSkinBtn", main);
			Assert.Contains("object MainPanel/NewB2", main);
			Assert.Contains("  part huzi: huzi_1001\n", main);
			// The uploaded face file's first four bytes must equal this array; the [0..4] range
			// takes indexes 0 to 3.
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(Path.Combine(app.ServerData, "uploads", "face", "face_3.jpg"))[0..4]);

			// A new player run in the same App logs in with the saved user and must load the saved
			// skin, id 3, with the picked hair and colour.
			output = app.Run("AppMain", "frames 3", "click LoginPanel/btn3", "wait OnGetSetCountViewSucc", "frames 5", "screen");
			Assert.Contains("avatar AppMain/MainAvatar/AvatarGO: id=3 sex=nv toufa_nan=1001 toufa_nv=1002", output);
			Assert.Contains("toufa_color=1002", output);
			Assert.Contains("yanjing=1002 zui=1001 toufa_color=1002 shenti_color=1001 yanjing_color=9999", output);
			Assert.DoesNotContain("ERROR", output);
		}
	}

	[Fact]
	public void AFacePhotoGivesFourCandidatesAndThePickedOneIsSaved()
	{
		using (App app = new App())
		{
			Directory.CreateDirectory(app.DataPath);
			// A 3000-byte file with seed 1 leads to four candidates, while the 500-byte file in
			// the next test leads to the no-face alert.
			File.WriteAllBytes(Path.Combine(app.DataPath, "WBQ.jpg"), Jpeg(3000, 1));
			string output = app.Run("AppMain", App.Then(register, "click MainPanel/CreateSkinBtn", "frames 10", "click PinchPanel/photoBtn",
				"wait OnGetMatchSkinSucc", "frames 120", "screen", "click FaceDetectorPanel/elementList_3", "click FaceDetectorPanel/okBtn", "wait OnSaveSkinFaceSucc", "frames 20", "screen"));
			string faces = output.Substring(output.IndexOf("panel FaceDetectorPanel"));
			for (int i = 1; i <= 4; i++) Assert.Contains("texture FaceDetectorPanel/elementList_" + i + "/avatarTexture: 99x100", faces);
			string answer = output.Substring(output.IndexOf("OnGetMatchSkinSucc:result"));
			// Splitting on the id key leaves the text before the first candidate at index 0, so
			// index 3 is the third candidate, the one picked with elementList_3.
			string third = answer.Split("{\"id\"")[3];
			// Adding 7 skips the 7 characters of "sex":" and reads the two-character value after
			// them.
			string sex = third.Substring(third.IndexOf("\"sex\":\"") + 7, 2);
			string main = App.Last(output, "panel ");
			Assert.StartsWith("panel MainPanel", main);
			Assert.Contains("sex=" + sex + " ", main);
			Assert.Contains("\"sex\": \"" + sex, File.ReadAllText(Path.Combine(app.ServerData, "data.json")));
		}
		using (App app = new App())
		{
			Directory.CreateDirectory(app.DataPath);
			File.WriteAllBytes(Path.Combine(app.DataPath, "WBQ.jpg"), Jpeg(3000, 2));
			// The first run uses seed 2, and a later run in the same App uses seed 1. Their answer
			// lines must differ, so the match depends on the file's bytes.
			string other = app.Run("AppMain", App.Then(register, "click MainPanel/CreateSkinBtn", "frames 10", "click PinchPanel/photoBtn", "wait OnGetMatchSkinSucc"));
			File.WriteAllBytes(Path.Combine(app.DataPath, "WBQ.jpg"), Jpeg(3000, 1));
			string same = app.Run("AppMain", "frames 3", "click LoginPanel/btn3", "wait OnGetSetCountViewSucc", "frames 10", "click MainPanel/CreateSkinBtn", "frames 10", "click PinchPanel/photoBtn", "wait OnGetMatchSkinSucc");
			Assert.NotEqual(Candidates(other), Candidates(same));
		}
	}

	[Fact]
	public void APhotoThatIsNoPictureOrTooSmallIsRefusedAndThePinchPanelComesBack()
	{
		using (App app = new App())
		{
			Directory.CreateDirectory(app.DataPath);
			// Text that is not a JPEG must raise the format alert and return to the pinch panel.
			File.WriteAllText(Path.Combine(app.DataPath, "WBQ.jpg"), "not a picture");
			string output = app.Run("AppMain", App.Then(register, "click MainPanel/CreateSkinBtn", "frames 10", "click PinchPanel/photoBtn",
				"wait OnGetMatchSkinSucc", "frames 10", "screen"));
			Assert.Contains("ShowAlertMsg--------------上传的图片格式不对哦！", output);
			Assert.StartsWith("panel PinchPanel", App.Last(output, "panel "));
			File.WriteAllBytes(Path.Combine(app.DataPath, "WBQ.jpg"), Jpeg(500, 1));
			output = app.Run("AppMain", "frames 3", "click LoginPanel/btn3", "wait OnGetSetCountViewSucc", "frames 10", "click MainPanel/CreateSkinBtn", "frames 10",
				"click PinchPanel/photoBtn", "wait OnGetMatchSkinSucc", "frames 10");
			Assert.Contains("ShowAlertMsg--------------未检测到人脸！", output);
		}
	}

	[Fact]
	public void TheCharacterLibraryRenamesCreatesSetsTheCurrentAndDeletesButNotTheCurrent()
	{
		using (App app = new App())
		{
			// Opens the library with no skin, then saves a default avatar, renames the first skin
			// and tries to delete it. It then creates a second skin, makes it current and deletes
			// the first.
			string output = app.Run("AppMain", App.Then(register, "click MainPanel/SkinLibraryBtn", "wait skincount:", "frames 5", "screen", "click CharacterPanel/backBtn", "frames 10",
				"click MainPanel/CreateSkinBtn", "frames 10", "click PinchPanel/saveBtn", "wait OnSaveSkinFaceSucc",
				"frames 20", "click MainPanel/SkinLibraryBtn", "wait OnGetSkinListSucc", "frames 60", "screen",
				"click CharacterPanel/elementList_1/nameTf", "type CharacterPanel/elementList_1/nameTf Hero", "wait OnSetSkinNickNameSucc",
				"click CharacterPanel/elementList_1/delete_btn",
				"click CharacterPanel/elementList_2/create_btn", "frames 10", "click PinchPanel/tabList_6", "frames 1", "click PinchPanel/elementDetailTable/ElementDetailItem#2", "click PinchPanel/saveBtn", "wait OnSaveSkinFaceSucc",
				"frames 60", "screen", "click CharacterPanel/elementList_2", "click CharacterPanel/saveBtn", "wait OnSetCurrentSkinSucc", "frames 20", "screen",
				"click MainPanel/SkinLibraryBtn", "wait OnGetSkinListSucc:", "frames 60", "click CharacterPanel/elementList_1", "click CharacterPanel/elementList_1/delete_btn",
				"wait OnDeleteSkinSucc", "click CharacterPanel/saveBtn", "frames 5", "screen"));
			string first = output.Substring(output.IndexOf("panel CharacterPanel"));
			// The first library dump, before any skin exists, has no avatar texture.
			Assert.DoesNotContain("avatarTexture", first.Substring(0, first.IndexOf("avatar AppMain")));
			first = first.Substring(first.IndexOf("panel CharacterPanel", 1));
			Assert.Contains("toggle CharacterPanel/elementList_1: on\n  texture CharacterPanel/elementList_1/avatarTexture: 99x100\n", first);
			Assert.Contains("button CharacterPanel/elementList_2/create_btn", first);
			Assert.Contains("ShowAlertMsg--------------请勿删除当前默认角色", output);
			// The nested IndexOf calls find the rename call, then the next addSkin, then the next
			// library dump, which must show both skins.
			string two = output.Substring(output.IndexOf("panel CharacterPanel", output.IndexOf("Caller:skin/addSkin", output.IndexOf("Caller:skin/saveSkinName"))));
			Assert.Contains("input CharacterPanel/elementList_1/nameTf: Hero", two);
			Assert.Contains("texture CharacterPanel/elementList_2/avatarTexture", two);
			string main = output.Substring(output.IndexOf("OnSetCurrentSkinSucc"));
			Assert.Contains("avatar AppMain/MainAvatar/AvatarGO: id=4 sex=nv", main.Substring(main.IndexOf("panel MainPanel")));
			Assert.Contains("yanjing_color=9999", main);
			Assert.DoesNotContain("ERROR", output);
			string deleted = App.Last(output, "panel ");
			Assert.Contains("button CharacterPanel/elementList_1/create_btn", deleted);
			Assert.Contains("toggle CharacterPanel/elementList_2: on", deleted);
			Assert.Contains("ShowAlertMsg--------------已经是默认角色了", output);
			// Clicking save on a skin that is already current only raises an alert, so a single
			// saveSkinCurrent call reaches the server.
			Assert.Equal(1, output.Split("Caller:skin/saveSkinCurrent").Length - 1);
			string data = File.ReadAllText(Path.Combine(app.ServerData, "data.json"));
			// The deleted skin stays in the data file with current set to -1 and its new name.
			Assert.Contains("\"current\": \"-1\",\n      \"nick\": \"Hero\"", data.Replace("\r", ""));
		}
	}

	// a JPEG's start and frame header, then filler bytes from the seed, of the given size
	static byte[] Jpeg(int size, int seed)
	{
		byte[] b = new byte[size];
		byte[] head = { 0xFF, 0xD8, 0xFF, 0xC0, 0, 11, 8, 1, 224, 2, 128, 1, 1, 0x11, 0 };
		head.CopyTo(b, 0);
		// Each filler byte is i*seed cut to a byte, so seeds 1 and 2 give different bodies of the
		// same length.
		for (int i = head.Length; i < size; i++) b[i] = (byte)(i * seed);
		return b;
	}

	static string Candidates(string output)
	{
		string answer = output.Substring(output.IndexOf("OnGetMatchSkinSucc:result"));
		// Only the first line of the answer is kept, so two runs are compared by their result
		// line.
		return answer.Substring(0, answer.IndexOf('\n'));
	}
}
