using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

// Runs the app as the README's start command does: the server stand-in, then the player with a
// scene root, commands on its standard input; each in scratch folders of its own.
public sealed class App : IDisposable
{
	public readonly string folder = Path.Combine(Path.GetTempPath(), "moe-test-" + Guid.NewGuid().ToString("N"));
	public readonly int port;
	readonly Process server;

	// data: the server stand-in's data file to start with
	public App(string data = null)
	{
		Directory.CreateDirectory(folder);
		if (data != null)
		{
			Directory.CreateDirectory(ServerData);
			File.WriteAllText(Path.Combine(ServerData, "data.json"), data);
		}
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = Start("Server", port.ToString(), new Dictionary<string, string> { ["SERVER_DATA"] = ServerData });
		for (int i = 0; i < 100; i++)
		{
			try { using (new TcpClient("127.0.0.1", port)) return; }
			catch (SocketException) { Thread.Sleep(100); }
		}
		throw new InvalidOperationException("the server stand-in did not start");
	}

	// the user the tests log in with (Ann, id 5), and the same user with her current skin (id 3, with its face)
	public const string User = "{\"users\":[{\"id\":\"5\",\"nickname\":\"Ann\",\"password\":\"pw\",\"qq\":\"\",\"phone\":\"\",\"deviceid\":\"d\",\"email\":\"a@x\"}]}";
	public const string UserWithSkin = "{\"users\":[{\"id\":\"5\",\"nickname\":\"Ann\",\"password\":\"pw\",\"qq\":\"\",\"phone\":\"\",\"deviceid\":\"d\",\"email\":\"a@x\"}],"
		+ "\"skins\":[{\"id\":\"3\",\"userid\":\"5\",\"current\":\"1\",\"nick\":\"me\",\"sex\":\"nv\",\"toufa_nan\":\"1001\",\"toufa_nv\":\"1002\",\"tou\":\"1002\",\"meimao\":\"1001\","
		+ "\"shenti_nan\":\"1001\",\"shenti_nv\":\"1002\",\"yanjing\":\"1002\",\"zui\":\"1001\",\"toufa_color\":\"1002\",\"shenti_color\":\"1001\",\"yanjing_color\":\"1002\","
		+ "\"toushi\":\"null\",\"glass\":\"1001\",\"huzi\":\"null\",\"maozi\":\"1002\",\"bizi\":\"1001\",\"version\":\"1\"}]}";

	// the user's saved login (and the skin's face on the server), then the login and the commands
	public string LogIn(params string[] commands)
	{
		Directory.CreateDirectory(DataPath);
		File.WriteAllText(Path.Combine(DataPath, "userInfo.txt"), "5,Ann,pw,,,d,a@x\n");
		Directory.CreateDirectory(Path.Combine(ServerData, "uploads", "face"));
		File.WriteAllBytes(Path.Combine(ServerData, "uploads", "face", "face_3.jpg"), new UnityEngine.Texture2D(64, 48).EncodeToPNG());
		return Run("AppMain", Then(new[] { "frames 3", "click LoginPanel/btn3", "wait OnGetSetCountViewSucc" }, commands));
	}

	public static string[] Then(string[] first, params string[] more)
	{
		string[] all = new string[first.Length + more.Length];
		first.CopyTo(all, 0);
		more.CopyTo(all, first.Length);
		return all;
	}

	// the output from where the mark last stands
	public static string Last(string output, string mark) { return output.Substring(output.LastIndexOf(mark)); }

	public string ServerData { get { return Path.Combine(folder, "server"); } }
	public string DataPath { get { return Path.Combine(folder, "data"); } }

	// the player's whole output for these commands (it quits after the last one)
	public string Run(string root, params string[] commands)
	{
		// as the start command: the editor folders the tools save their thumbnails into
		Directory.CreateDirectory(Path.Combine(DataPath, "Photo"));
		Directory.CreateDirectory(Path.Combine(DataPath, "Animation"));
		Process player = Start("Player", root, new Dictionary<string, string>
		{
			["UNITY_DATA_PATH"] = DataPath,
			["UNITY_PERSISTENT_DATA_PATH"] = Path.Combine(folder, "persistent"),
			["UNITY_TEMPORARY_CACHE_PATH"] = Path.Combine(folder, "cache"),
			["http_proxy"] = "http://127.0.0.1:" + port,
		}, true);
		foreach (string c in commands) player.StandardInput.WriteLine(c);
		player.StandardInput.WriteLine("quit");
		string output = player.StandardOutput.ReadToEnd();
		if (!player.WaitForExit(60000)) player.Kill();
		return output;
	}

	static Process Start(string program, string arg, Dictionary<string, string> env, bool input = false)
	{
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Game.csproj"))) root = Path.GetDirectoryName(root);
		ProcessStartInfo info = new ProcessStartInfo("dotnet")
		{
			RedirectStandardOutput = true,
			RedirectStandardInput = input,
			UseShellExecute = false,
			WorkingDirectory = root,
		};
		info.ArgumentList.Add(Path.Combine(root, "stubs", program, "bin", "Debug", "net10.0", program + ".dll"));
		info.ArgumentList.Add(arg);
		foreach (KeyValuePair<string, string> kv in env) info.Environment[kv.Key] = kv.Value;
		info.Environment["no_proxy"] = string.Empty;
		Process p = Process.Start(info);
		if (!input) p.BeginOutputReadLine();
		return p;
	}

	public void Dispose()
	{
		try { server.Kill(); server.WaitForExit(5000); } catch (InvalidOperationException) { }
		try { Directory.Delete(folder, true); } catch (IOException) { }
	}
}
