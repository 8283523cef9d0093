// Stand-in for the Unity engine (UnityEngine): behaviours, their lifecycle (Awake, OnEnable, Start,
// Update, OnDisable, OnDestroy), coroutines and the frame loop that the player runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Frankfort.Threading;

namespace UnityEngine
{
	/// <summary>
	/// Enabling or activation calls Awake, OnEnable and OnDisable at once by reflection and queues
	/// the behaviour; each RunFrame then runs queued work, Start, Update, coroutine steps and due
	/// destroys, in that order.
	/// </summary>
	public class Behaviour : Component
	{
		private bool _enabled = true;
		internal bool awoken, started, onEnabled;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy) Lifecycle.Toggle(this, value);
			}
		}
		internal void ResetLifecycle() { awoken = started = onEnabled = false; }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Lifecycle.Start(this, routine); }
	}

	public class YieldInstruction { }
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waiting;
		internal bool done;
	}
	public class WaitForSeconds : YieldInstruction
	{
		internal float until;
		/// <summary>
		/// The deadline is fixed on construction, so a reused instance no longer waits once it has
		/// passed; Unity counts from each yield.
		/// </summary>
		public WaitForSeconds(float seconds) { until = Time.time + seconds; }
	}
	public class WaitForEndOfFrame : YieldInstruction { }

	// The frame loop: lifecycle calls by reflection, as the engine calls them by name.
	public static class Lifecycle
	{
		static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> updating = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		public static int frameCount;

		internal static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			lock (methods)
			{
				if (methods.TryGetValue(key, out MethodInfo m)) return m;
				for (Type t = type; t != null && m == null; t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
				methods[key] = m;
				return m;
			}
		}
		static void Call(Behaviour b, string name)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null) return;
			object r = Invoke(m, b);
			if (r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
		}
		static object Invoke(MethodInfo m, object target)
		{
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { null }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		// the game object became active or inactive in the hierarchy (or the behaviour was added)
		internal static void ActiveChanged(Behaviour b, bool active)
		{
			if (!(b is MonoBehaviour mb) || b.gameObject.isAsset) return;
			if (active)
			{
				if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
				if (b.enabled && !b.destroyed) Toggle(b, true);
			}
			else if (b.enabled) Toggle(b, false);
		}
		internal static void Toggle(Behaviour b, bool on)
		{
			if (!(b is MonoBehaviour mb) || b.onEnabled == on) return;
			b.onEnabled = on;
			if (on)
			{
				Call(b, "OnEnable");
				if (!b.started && !toStart.Contains(mb)) toStart.Add(mb);
				if (!updating.Contains(mb)) updating.Add(mb);
			}
			else
			{
				updating.Remove(mb);
				// Coroutines stop here even when only enabled is cleared; Unity stops them on
				// deactivating the game object, not on disabling the behaviour.
				Stop(mb, null);
				Call(b, "OnDisable");
			}
		}
		internal static void Destroyed(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			toStart.Remove(mb);
			updating.Remove(mb);
			Stop(mb, null);
			if (mb.awoken) Call(mb, "OnDestroy");
			mb.destroyed = true;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			Step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}
		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner && (routine == null || c.stack.Contains(routine))) c.done = true;
		}
		static bool Ready(object w, bool endOfFrame)
		{
			if (w == null) return true;
			if (w is WaitForSeconds s) return Time.time >= s.until;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (w is Coroutine co) return co.done;
			if (w is WWW www) return www.isDone;
			return true;
		}
		static void Step(Coroutine c)
		{
			while (!c.done && c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; c.stack.Clear(); }
				if (!more) { if (c.stack.Count > 0) c.stack.Pop(); continue; }
				if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waiting = top.Current;
				return;
			}
			c.done = true;
		}

		// one frame: queued main-thread work, Start, Update, coroutines, end-of-frame coroutines
		public static void RunFrame()
		{
			frameCount++;
			Time.Advance();
			Loom.RunQueued();
			foreach (MonoBehaviour mb in toStart.ToArray())
			{
				if (mb.started || mb.destroyed || !mb.onEnabled) continue;
				toStart.Remove(mb);
				mb.started = true;
				Call(mb, "Start");
			}
			foreach (MonoBehaviour mb in updating.ToArray())
				if (mb.started && !mb.destroyed && mb.onEnabled) Call(mb, "Update");
			Resume(false);
			Resume(true);
			coroutines.RemoveAll(c => c.done);
			foreach (KeyValuePair<Object, float> d in toDestroy.ToArray())
				if (d.Value <= Time.time)
				{
					toDestroy.Remove(d);
					Object.DestroyImmediate(d.Key);
				}
		}
		internal static void DestroyLater(Object obj, float at) { toDestroy.Add(new KeyValuePair<Object, float>(obj, at)); }
		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || (c.waiting is WaitForEndOfFrame) != endOfFrame) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				if (Ready(c.waiting, endOfFrame)) Step(c);
			}
		}
	}
}
