/*
 * Registers a fresh user or logs in a seeded one, then checks the main screen's avatar, guide
 * markers, speaking animation and nickname edit. The assertions read the player's dumps and the
 * server data file. The register script fills the phone registration panel and waits for the login
 * view, and Then appends each test's commands to it. Wav builds the audio file that the speech
 * test plays.
 */
using System.IO;
using Xunit;

// The main screen after a login: the own avatar, the newbie guide, the talking avatar and the nickname.
public class MainScreenTests
{
	/// <summary>
	/// Used with an App that has no data file, so the user the later steps log in as comes from
	/// this registration.
	/// </summary>
	static readonly string[] register = { "frames 3", "click LoginPanel/btn3", "frames 3", "type PhoneRegPanel/phone me@example.com",
		"type PhoneRegPanel/pwd 123", "type PhoneRegPanel/pwd2 123", "click PhoneRegPanel/sub_btn", "wait OnGetSetCountViewSucc", "frames 40" };

	static string[] Then(params string[] more) { return App.Then(register, more); }

	[Fact]
	public void ANewUserSeesTheDefaultAvatarAndTheFirstGuideStep()
	{
		using (App app = new App())
		{
			string output = app.Run("AppMain", Then("screen"));
			Assert.Contains("object MainPanel/NewB1", output);
			Assert.Contains("button MainPanel/CreateSkinBtn", output);
			// A new user has no skin id, so the avatar line shows an empty id and the default
			// parts.
			Assert.Contains("avatar AppMain/MainAvatar/AvatarGO: id= sex=nv toufa_nan=1001", output);
			Assert.Contains("  action nv_daiji, speed 1\n", output);
			Assert.Contains("  part shenti_nv: shenti_nv_1001\n    shenti_nv_1001: material 1001, texture shenti_nv_1001, colour RGBA(1, 1, 1, 1)\n    shenti_nv_0000: material 0000, texture shenti_nv_0000, colour RGBA(0.47058824, 0.3137255, 0.23529412, 1)\n", output);
			Assert.DoesNotContain("ERROR", output);
		}
	}

	[Fact]
	public void AUserWithASkinSeesItsPartsColoursAndOrnaments()
	{
		using (App app = new App(App.UserWithSkin))
		{
			string output = app.LogIn("frames 5", "screen");
			Assert.Contains("avatar AppMain/MainAvatar/AvatarGO: id=3 sex=nv", output);
			Assert.Contains("  part toufa_nv: toufa_nv_1002\n    toufa_nv_1002: material 1002, texture toufa_nv_1002, colour RGBA(0.23529412, 0.23529412, 0.23529412, 1)\n", output);
			Assert.Contains("  part glass: glass_1001\n", output);
			Assert.Contains("  part maozi: maozi_1002\n", output);
			// The seeded skin's huzi is the string null, so no part is drawn for it.
			Assert.DoesNotContain("part huzi", output);
			Assert.DoesNotContain("NewB1", output);
			Assert.Contains("text AppMain/MainAvatar/nameMask/tf: Ann", output);
		}
	}

	[Fact]
	public void AWavFileMakesTheAvatarSpeakUntilTomStopsPlayingAndListeningPausesIt()
	{
		using (App app = new App())
		{
			string wav = Path.Combine(app.folder, "tom.wav");
			// Sixty seconds of silence keeps playback going through the 30 frames before the stop
			// command.
			File.WriteAllBytes(wav, Wav(60));
			string output = app.Run("AppMain", Then("send AppMain TomStartListen x", "screen", "send AppMain TomStopListen x",
				"send AppMain TomStartPlay " + wav, "wait IPlayTom->succ", "frames 30", "screen", "send AppMain TomStopPlay x", "wait MainAvatarStopSpeak", "screen"));
			// Listening sets the idle action's speed to 0. The search starts at the listen
			// command, so earlier dumps at speed 1 do not count.
			Assert.Contains("action nv_daiji, speed 0\n", output.Substring(output.IndexOf("TomStartListen")));
			int speak = output.IndexOf("ActionManager -> MainAvatarStartSpeak"), played = output.IndexOf("IPlayTom->succ: tom");
			Assert.True(speak > 0 && played > speak);
			// stillSpeaking is the first dump after playback succeeded; the stop log must come
			// after it, so speech lasts until the stop command.
			int stillSpeaking = output.IndexOf("panel MainPanel", played), stopped = output.IndexOf("ActionManager -> MainAvatarStopSpeak");
			Assert.True(stopped > stillSpeaking && stillSpeaking > 0);
			Assert.Contains("action nv_daiji, speed 1\n", output.Substring(stopped));
		}
	}

	[Fact]
	public void TheNicknameReachesTheServerAndTheNameTagAndAnEmptyOneIsRefused()
	{
		using (App app = new App())
		{
			// The second type with no text submits an empty nickname, which must raise the
			// input-error alert.
			string output = app.Run("AppMain", Then("type MainPanel/nameTf Momo", "wait OnModifyNickNameSucc:", "screen", "type MainPanel/nameTf", "wait OnModifyNickNameSucc"));
			Assert.Contains("input MainPanel/nameTf: Momo", output);
			Assert.Contains("text AppMain/MainAvatar/nameMask/tf: Momo", output);
			Assert.Contains("\"nickname\": \"Momo\"", File.ReadAllText(Path.Combine(app.ServerData, "data.json")));
			Assert.Contains("ShowAlertMsg--------------您的输入有误", output);
		}
	}

	// a silent mono 16-bit WAV file of the given seconds
	static byte[] Wav(int seconds)
	{
		// Size counts the sample bytes: 8000 samples a second at 2 bytes each, so 60 seconds gives
		// 960000 bytes.
		int rate = 8000, size = rate * 2 * seconds;
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		// The RIFF length counts everything after that field: 36 header bytes plus the data,
		// 960036 for 60 seconds.
		w.Write("RIFF".ToCharArray()); w.Write(36 + size); w.Write("WAVEfmt ".ToCharArray());
		// Writes the fmt chunk: length 16, PCM format 1, one channel, the rate, byte rate rate*2,
		// block align 2 and 16 bits per sample.
		w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
		// The zero-filled buffer makes every sample silent.
		w.Write("data".ToCharArray()); w.Write(size); w.Write(new byte[size]);
		return ms.ToArray();
	}
}
