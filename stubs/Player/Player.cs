// Stand-in for the Unity player (the host program): loads a scene root by name, runs frames, and
// takes commands on standard input: click, type, send, frames, screen, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Player
{
	static readonly BlockingCollection<string> input = new BlockingCollection<string>();
	static readonly Recorder output = new Recorder(Console.Out);

	// what the program has printed, kept for "wait"
	class Recorder : TextWriter
	{
		readonly TextWriter inner;
		readonly StringBuilder seen = new StringBuilder();
		public Recorder(TextWriter inner) { this.inner = inner; }
		public override Encoding Encoding { get { return inner.Encoding; } }
		public override void Write(char value) { lock (seen) { seen.Append(value); inner.Write(value); } }
		public override void Write(string value) { lock (seen) { seen.Append(value); inner.Write(value); } }
		public override void Flush() { inner.Flush(); }
		public int Find(string text, int from)
		{
			lock (seen) { int at = seen.ToString().IndexOf(text, from, StringComparison.Ordinal); return at < 0 ? -1 : at + text.Length; }
		}
	}
	static int waited;

	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		Console.SetOut(output);
		if (args.Length != 1) { Console.Error.WriteLine("usage: Player <scene root>"); return 2; }
		Load(args[0]);
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) input.Add(line);
			input.CompleteAdding();
		}) { IsBackground = true }.Start();

		Lifecycle.RunFrame();
		while (true)
		{
			if (input.TryTake(out string command, 10))
			{
				if (!Run(command)) return 0;
			}
			else if (input.IsCompleted) return 0;
			Lifecycle.RunFrame();
		}
	}

	// builds the scene root as scenes.txt describes it and wakes it
	public static GameObject Load(string root)
	{
		Type game = typeof(Common); // the app's own assembly, where the scene's component types are
		string file = Path.Combine(AppContext.BaseDirectory, "scenes.txt");
		foreach (string line in File.ReadAllLines(file))
		{
			if (line.StartsWith("#")) continue;
			string[] halves = line.Split('|');
			string[] names = halves[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (names.Length == 0 || names[0] != root) continue;
			string[] fields = halves[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string[] objects = halves.Length > 2 ? halves[2].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
			return Resources.BuildScene(root, Resources.FindTypes(names[1..]), fields, objects);
		}
		throw new ArgumentException("no scene root " + root);
	}

	// one command; false when the player should stop
	public static bool Run(string command)
	{
		string[] parts = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return true;
		try
		{
			switch (parts[0])
			{
				case "quit": return false;
				case "frames":
					for (int i = int.Parse(parts[1]); i > 0; i--) { Lifecycle.RunFrame(); Thread.Sleep(10); }
					break;
				case "wait":
					// frames until the text is printed (after what an earlier wait found), 20 seconds at most
					string text = command.Trim().Substring(5);
					for (int i = 0; i < 2000 && output.Find(text, waited) < 0; i++) { Lifecycle.RunFrame(); Thread.Sleep(10); }
					int found = output.Find(text, waited);
					if (found < 0) Console.WriteLine("ERROR waited in vain for " + text);
					else waited = found;
					break;
				case "click":
					Target(parts[1]).SendMessage("OnClick");
					break;
				case "type":
					UIInput field = Target(parts[1]).GetComponent<UIInput>();
					field.value = parts.Length > 2 ? parts[2] : string.Empty;
					field.Submit();
					break;
				case "send":
					string[] send = parts[2].Split(new[] { ' ' }, 2);
					Target(parts[1]).SendMessage(send[0], send.Length > 1 ? send[1] : null);
					break;
				case "drag":
					// the left button down at x1 y1, moved to x2 y2 on the next frame, up on the one after
					float[] at = Array.ConvertAll(parts[1].Split(' ').Concat(parts[2].Split(' ')).ToArray(), float.Parse);
					// Unity's Input.mousePosition is read-only and follows the real pointer. Here
					// the command sets it directly, along with the frames at which the left button
					// counts as pressed and released.
					Input.mousePosition = new Vector3(at[0], at[1], 0);
					Input.buttonDownFrame = Lifecycle.frameCount + 1;
					Input.buttonUpFrame = Lifecycle.frameCount + 3;
					Lifecycle.RunFrame();
					Input.mousePosition = new Vector3(at[2], at[3], 0);
					Lifecycle.RunFrame();
					Lifecycle.RunFrame();
					Input.buttonDownFrame = Input.buttonUpFrame = -1;
					break;
				case "screen":
					Console.Write(Screen());
					break;
				default:
					Console.WriteLine("unknown command: " + parts[0]);
					break;
			}
		}
		catch (Exception e) { Console.WriteLine("ERROR " + command + ": " + Explain(e)); }
		return true;
	}

	// the exception a handler threw (not the invocation's wrapper), with its first frame in the app's src/
	static string Explain(Exception e)
	{
		while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
		string text = e.GetType().Name + ": " + e.Message;
		foreach (StackFrame frame in new StackTrace(e, true).GetFrames())
		{
			string file = frame.GetFileName();
			int at = file == null ? -1 : file.Replace('\\', '/').LastIndexOf("/src/");
			if (at >= 0) return text + " at " + frame.GetMethod().DeclaringType + "." + frame.GetMethod().Name + " (" + file.Substring(at + 1).Replace('\\', '/') + ":" + frame.GetFileLineNumber() + ")";
		}
		return text;
	}

	// the active object whose path ends with the given path (path#N: the Nth of them)
	public static GameObject Target(string path)
	{
		int n = 1, at = path.LastIndexOf('#');
		if (at > 0) { n = int.Parse(path.Substring(at + 1)); path = path.Substring(0, at); }
		foreach (UnityEngine.Transform t in UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>())
			if (t.gameObject.activeInHierarchy && ("/" + PathOf(t)).EndsWith("/" + path) && --n == 0) return t.gameObject;
		throw new ArgumentException("nothing active at " + path);
	}

	static string PathOf(UnityEngine.Transform t)
	{
		return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
	}

	// the active panels under the UI roots, with their labels, inputs, toggles, buttons and the objects
	// their views hold; then the avatars in the scene, as their skins were applied, and the name tags
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (UIRoot root in UnityEngine.Object.FindObjectsOfType<UIRoot>())
			foreach (UnityEngine.Transform panel in root.transform)
			{
				if (!panel.gameObject.activeInHierarchy) continue;
				sb.AppendLine("panel " + panel.gameObject.name);
				HashSet<GameObject> held = new HashSet<GameObject>();
				strange.extensions.mediation.impl.View view = panel.GetComponent<strange.extensions.mediation.impl.View>();
				if (view != null)
					foreach (System.Reflection.FieldInfo f in view.GetType().GetFields())
						if (f.GetValue(view) is GameObject go) held.Add(go);
				Describe(panel, panel.gameObject.name, sb, held);
			}
		foreach (Avatar avatar in UnityEngine.Object.FindObjectsOfType<Avatar>())
			if (avatar.gameObject.activeInHierarchy && avatar.curSkinInfoVO != null) DescribeAvatar(avatar, sb);
		foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
			if (text.gameObject.activeInHierarchy) sb.AppendLine("text " + PathOf(text.transform) + ": " + text.text);
		return sb.ToString();
	}

	// the skin's fields, then each part and ornament: its model, and each renderer's material, texture and colour
	static void DescribeAvatar(Avatar avatar, StringBuilder sb)
	{
		SkinInfoVO skin = avatar.curSkinInfoVO;
		sb.Append("avatar " + PathOf(avatar.transform) + ":");
		foreach (System.Reflection.FieldInfo f in typeof(SkinInfoVO).GetFields())
			if (f.Name != "version" && f.Name != "current" && f.Name != "nick") sb.Append(" " + f.Name + "=" + f.GetValue(skin));
		sb.AppendLine();
		List<KeyValuePair<string, GameObject>> parts = new List<KeyValuePair<string, GameObject>>(avatar.modelTypeDic);
		parts.AddRange(avatar.ornamentTypeDic);
		HashSet<GameObject> own = new HashSet<GameObject>();
		foreach (KeyValuePair<string, GameObject> part in parts) own.Add(part.Value);
		if (avatar.Model.transform.eulerAngles.y != 0) sb.AppendLine("  turned " + avatar.Model.transform.eulerAngles.y);
		if (avatar.modelTypeDic.TryGetValue("tou", out GameObject head) && head.TryGetComponent(out Animation animation))
			foreach (AnimationState state in animation) sb.AppendLine("  action " + state.name + ", speed " + state.speed);
		foreach (KeyValuePair<string, GameObject> part in parts)
		{
			if (part.Value == null) continue;
			sb.AppendLine("  part " + part.Key + ": " + part.Value.name);
			Renderers(part.Value, own, sb);
		}
	}

	static void Renderers(GameObject go, HashSet<GameObject> parts, StringBuilder sb)
	{
		if (go.TryGetComponent(out Renderer r))
			sb.AppendLine("    " + go.name + ": material " + r.material.name + ", texture " + (r.material.mainTexture == null ? "none" : r.material.mainTexture.name) + ", colour " + r.material.color);
		foreach (UnityEngine.Transform t in go.transform)
			if (!parts.Contains(t.gameObject)) Renderers(t.gameObject, parts, sb);
	}

	static void Describe(UnityEngine.Transform parent, string path, StringBuilder sb, HashSet<GameObject> held)
	{
		foreach (UnityEngine.Transform t in parent)
		{
			GameObject go = t.gameObject;
			if (!go.activeInHierarchy) continue;
			string p = path + "/" + go.name;
			go.TryGetComponent(out UIInput field);
			go.TryGetComponent(out UILabel label);
			go.TryGetComponent(out UIToggle toggle);
			if (field != null) sb.AppendLine("  input " + p + ": " + field.value);
			else if (label != null) sb.AppendLine("  label " + p + ": " + label.text);
			bool drawn = go.TryGetComponent(out UITexture texture) && texture.mainTexture != null;
			if (drawn) sb.AppendLine("  texture " + p + ": " + (texture.mainTexture.name == string.Empty ? "" : texture.mainTexture.name + " ") + texture.mainTexture.width + "x" + texture.mainTexture.height);
			bool white = go.TryGetComponent(out UISprite sprite) && sprite.color.r == 1 && sprite.color.g == 1 && sprite.color.b == 1;
			if (sprite != null && (sprite.spriteName != string.Empty || !white))
			{
				drawn = true;
				sb.AppendLine("  sprite " + p + ": " + sprite.spriteName + (white ? "" : (sprite.spriteName == string.Empty ? "" : " ") + sprite.color));
			}
			if (toggle != null) sb.AppendLine("  toggle " + p + ": " + (toggle.value ? "on" : "off"));
			else if (go.TryGetComponent(out UIEventListener _) || go.TryGetComponent(out UIButton _))
				sb.AppendLine("  button " + p);
			else if (field == null && label == null && !drawn && held.Contains(go)) sb.AppendLine("  object " + p);
			Describe(t, p, sb, held);
		}
	}
}
