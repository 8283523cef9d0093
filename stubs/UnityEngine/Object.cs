// Stand-in for the Unity engine (UnityEngine): objects, the GameObject/Component hierarchy and
// Instantiate. Plain C# that lets the project's code run outside Unity; it renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the hierarchy as plain lists, with the Transform first in each game object; activation
	/// changes run down the tree into Lifecycle, and Instantiate clones a tree as an asset, points
	/// inner references at the copies, then wakes it.
	/// </summary>
	public class Object
	{
		public string name = string.Empty;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		// as in the engine, the object goes at the end of the frame (or t seconds later)
		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t)
		{
			if (obj != null) Lifecycle.DestroyLater(obj, Time.time + t);
		}
		public static void DestroyImmediate(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go) go.DestroyNow();
			else if (obj is Component c) c.DestroyComponent();
			else obj.destroyed = true;
		}

		public static Object Instantiate(Object original)
		{
			// The copy keeps the original's name; Unity appends (Clone) to it.
			if (original is GameObject go) return go.Clone(null);
			// Other objects, components too, are copied alone; Unity copies a component's whole
			// game object and returns the copy's component.
			return (Object)original.MemberwiseClone();
		}

		public static Object FindObjectOfType(Type type)
		{
			// Inactive objects count here; Unity's FindObjectOfType and FindObjectsOfType skip
			// them.
			foreach (GameObject go in GameObject.Roots())
				foreach (Component c in go.GetComponentsInChildren(type, true)) return c;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> all = new List<T>();
			foreach (GameObject go in GameObject.Roots()) all.AddRange(go.GetComponentsInChildren<T>(true));
			return all.ToArray();
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		// set while a prefab asset is built: such objects stay out of the scene and get no lifecycle
		internal static bool buildingAsset;
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		// a blank placeholder answers the engine's and the UI's components, and the child parts,
		// that the code asks of it
		internal bool placeholder;
		private bool _active = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			isAsset = buildingAsset;
			AddComponent<Transform>();
			if (!isAsset) roots.Add(this);
		}

		internal static List<GameObject> Roots() { return new List<GameObject>(roots); }

		// builds with the asset flag as given, then puts the flag back
		internal static T Building<T>(bool asset, Func<T> build)
		{
			bool was = buildingAsset;
			buildingAsset = asset;
			try { return build(); }
			finally { buildingAsset = was; }
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy
		{
			get { return !isAsset && !destroyed && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>
		/// A missing Renderer or Animation is added; Unity's properties give null.
		/// </summary>
		public Renderer renderer { get { return GetOrAdd<Renderer>(); } }
		public Animation animation { get { return GetOrAdd<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		// the placeholder answers what the code asks of a model: a renderer, an animation
		T GetOrAdd<T>() where T : Component { return GetComponent<T>() ?? AddComponent<T>(); }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = activeInHierarchy;
			_active = value;
			bool now = activeInHierarchy;
			if (was != now) HierarchyActiveChanged(now);
		}

		internal void HierarchyActiveChanged(bool now)
		{
			foreach (Component c in components.ToArray())
				if (c is Behaviour b) Lifecycle.ActiveChanged(b, now);
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject._active) child.gameObject.HierarchyActiveChanged(now);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			// The name is copied once, so renaming the game object later doesn't follow; in Unity
			// a component's name is its game object's.
			c.name = name;
			components.Add(c);
			if (c is Behaviour b && activeInHierarchy) Lifecycle.ActiveChanged(b, true);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			// On a placeholder a missing engine component is added just after the Transform; Unity
			// gives null.
			if (placeholder && !destroyed && type.Assembly == typeof(GameObject).Assembly && !type.IsAbstract
				&& typeof(Component).IsAssignableFrom(type))
			{
				// the prefab's own component: before those the code added at run time
				Component c = AddComponent(type);
				components.Remove(c);
				components.Insert(1, c);
				return c;
			}
			return null;
		}
		public bool TryGetComponent<T>(out T component)
		{
			component = default(T);
			foreach (Component c in components)
				if (c is T t && !c.destroyed) { component = t; return true; }
			return false;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			Component[] all = GetComponentsInChildren(typeof(T), includeInactive);
			return all.Length > 0 ? (T)(object)all[0] : (T)(object)GetComponent(typeof(T));
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			Component[] all = GetComponentsInChildren(typeof(T), includeInactive);
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)(object)all[i];
			return result;
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(type, includeInactive, list);
			return list.ToArray();
		}
		void Collect(Type type, bool includeInactive, List<Component> list)
		{
			if (destroyed || (!includeInactive && !_active)) return;
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			foreach (Transform child in transform.children) child.gameObject.Collect(type, includeInactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour)) continue;
				MethodInfo m = Lifecycle.Find(c.GetType(), methodName);
				if (m == null) continue;
				object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
				if (r is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
			}
		}

		internal void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy) HierarchyActiveChanged(false);
			DestroyTree();
			if (transform.parent != null) transform.parent.children.Remove(transform);
			roots.Remove(this);
		}
		void DestroyTree()
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb) Lifecycle.Destroyed(mb);
				c.destroyed = true;
			}
			destroyed = true;
		}

		// Instantiate: the hierarchy and its components copied, references inside it pointed at the copies
		internal GameObject Clone(Transform parent)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = Building(true, () => CloneTree(map));
			foreach (object o in map.Values)
				if (o is Component c) Remap(c, map);
			copy.SetAsset(false);
			roots.Add(copy);
			if (parent != null) copy.transform.parent = parent;
			if (copy.activeInHierarchy) copy.HierarchyActiveChanged(true);
			return copy;
		}
		void SetAsset(bool value)
		{
			isAsset = value;
			foreach (Transform child in transform.children) child.gameObject.SetAsset(value);
		}
		GameObject CloneTree(Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(name);
			copy._active = _active;
			copy.placeholder = placeholder;
			map[this] = copy;
			Transform t = copy.transform;
			t.localPosition = transform.localPosition;
			t.localScale = transform.localScale;
			t.eulerAngles = transform.eulerAngles;
			map[transform] = t;
			for (int i = 1; i < components.Count; i++)
			{
				Component c = components[i].CloneFor(copy);
				copy.components.Add(c);
				map[components[i]] = c;
			}
			foreach (Transform child in transform.children)
			{
				GameObject cc = child.gameObject.CloneTree(map);
				cc.transform._parent = t;
				t.children.Add(cc.transform);
			}
			return copy;
		}
		static void Remap(Component c, Dictionary<object, object> map)
		{
			for (Type type = c.GetType(); type != null && type != typeof(Component); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v == null || f.Name == "_parent") continue;
					if (map.TryGetValue(v, out object mapped)) f.SetValue(c, mapped);
					else if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
					{
						Array copy = (Array)arr.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) != null && map.TryGetValue(copy.GetValue(i), out object m)) copy.SetValue(m, i);
						f.SetValue(c, copy);
					}
				}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Animation animation { get { return gameObject.animation; } }
		public Camera camera { get { return gameObject.camera; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

		internal virtual Component CloneFor(GameObject owner)
		{
			// All fields are copied, unserialized ones too, and lists are shared; Unity's
			// Instantiate copies only serialized fields, into new lists.
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			if (c is Behaviour b) b.ResetLifecycle();
			return c;
		}
		internal void DestroyComponent()
		{
			if (this is MonoBehaviour mb)
			{
				if (mb.enabled && gameObject.activeInHierarchy) Lifecycle.ActiveChanged(mb, false);
				Lifecycle.Destroyed(mb);
			}
			gameObject.components.Remove(this);
			destroyed = true;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		public Vector3 position
		{
			// The parents' rotation and scale are ignored here, unlike Unity's world position.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}
		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}
		public void SetParent(Transform value)
		{
			if (_parent == value) return;
			bool was = gameObject.activeInHierarchy;
			if (_parent != null) _parent.children.Remove(this);
			else GameObject.roots.Remove(gameObject);
			// The local position is kept, so the world position moves; Unity keeps the world
			// position.
			_parent = value;
			if (value != null) value.children.Add(this);
			else if (!gameObject.isAsset) GameObject.roots.Add(gameObject);
			bool now = gameObject.activeInHierarchy;
			if (was != now) gameObject.HierarchyActiveChanged(now);
		}
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children) if (c.gameObject.name == part) { found = c; break; }
				// Under a placeholder a missing child is made; Unity's Find gives null.
				if (found == null && t.gameObject.placeholder)
				{
					found = GameObject.Building(t.gameObject.isAsset, () => new GameObject(part) { placeholder = true }).transform;
					found.parent = t;
				}
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public void Translate(Vector3 v) { localPosition = localPosition + v; }
		public void Rotate(float x, float y, float z) { eulerAngles = eulerAngles + new Vector3(x, y, z); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
}
