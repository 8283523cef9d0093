// Stand-in for the Unity engine (UnityEngine): Resources and AssetBundle. Prefabs are engine content:
// a path listed in the prefab manifest (Assets/Resources/prefabs.txt: a line each, the path, then the
// root's component types, then field=Type,Type for a field whose child carries (more) components)
// builds a blank placeholder with those components; every other asset is missing art and comes as a
// blank placeholder of the asked type. Android's bridge is absent here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static Dictionary<string, string[]> manifest;

		// the project folder holding path, found from the working folder or the program's folder upwards
		public static string ProjectFile(string path)
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, path)) || Directory.Exists(Path.Combine(d.FullName, path)))
						return Path.Combine(d.FullName, path);
			return null;
		}

		static Dictionary<string, string[]> Manifest()
		{
			if (manifest != null) return manifest;
			manifest = new Dictionary<string, string[]>();
			string file = Environment.GetEnvironmentVariable("UNITY_PREFAB_MANIFEST") ?? ProjectFile("src/Assets/Resources/prefabs.txt");
			if (file != null)
				foreach (string line in File.ReadAllLines(file))
				{
					string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length > 0 && !parts[0].StartsWith("#")) manifest[parts[0]] = parts[1..];
				}
			return manifest;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			if (loaded.TryGetValue(path + ":" + type.Name, out Object o)) return o;
			if (Manifest().TryGetValue(path, out string[] types))
			{
				List<string> roots = new List<string>(), fields = new List<string>();
				foreach (string t in types) (t.Contains("=") ? fields : roots).Add(t);
				o = GameObject.Building(true, () => Build(path.Substring(path.LastIndexOf('/') + 1), FindTypes(roots.ToArray()), null, fields.ToArray()));
			}
			else o = Missing(path.Substring(path.LastIndexOf('/') + 1), type);
			loaded[path + ":" + type.Name] = o;
			return o;
		}
		public static void UnloadUnusedAssets() { }

		internal static Object Missing(string name, Type type)
		{
			// a model holds its mesh as a child of its own name, carrying its renderer
			if (type == typeof(Object) || type == typeof(GameObject))
				return GameObject.Building(true, () =>
				{
					GameObject model = new GameObject(name) { placeholder = true };
					model.transform.Find(name).gameObject.AddComponent<Renderer>();
					return model;
				});
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = name };
			if (type == typeof(Material)) return new Material { name = name };
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
				return GameObject.Building(true, () => new GameObject(name) { placeholder = true }).AddComponent(type);
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
				return o;
			}
			return null;
		}

		public static Type[] FindTypes(string[] names)
		{
			List<Type> types = new List<Type>();
			foreach (string n in names)
			{
				Type found = null;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					if ((found = a.GetType(n)) != null) break;
				if (found == null) throw new InvalidOperationException("no component type " + n);
				types.Add(found);
			}
			return types.ToArray();
		}

		// a blank placeholder: the components, and each null public field of GameObject or component
		// type filled with a child named after the field, carrying that component
		// (only the fields named in onlyFields, where given; fieldTypes: what the manifest says of the fields)
		public static GameObject Build(string name, Type[] components, string[] onlyFields = null, string[] fieldTypes = null, string[] objects = null)
		{
			GameObject go = new GameObject(name) { placeholder = true };
			foreach (Type t in components) if (go.GetComponent(t) == null) go.AddComponent(t);
			Specs specs = new Specs(fieldTypes);
			foreach (Component c in go.components.ToArray()) Fill(c, 0, specs, string.Empty, onlyFields);
			// a scene's objects that no field holds: [parent/]Name=Type,Type, children of the root or of the object
			// at that path (their fields as Name.field)
			foreach (string o in objects ?? new string[0])
			{
				string path = o.Split('=')[0];
				GameObject child = new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { placeholder = true };
				child.transform.parent = path.Contains("/") ? go.transform.Find(path.Substring(0, path.LastIndexOf('/'))) : go.transform;
				foreach (Type t in FindTypes(o.Split('=')[1].Split(','))) Fill(child.AddComponent(t), 1, specs, child.name + ".");
			}
			foreach (KeyValuePair<string, string> r in specs.refs) Point(go, r.Key, r.Value);
			foreach (KeyValuePair<string, string> v in specs.values)
			{
				string at = v.Key.Split(':')[0];
				Component c = Owner(go, at).gameObject.GetComponent(FindTypes(new[] { at.Substring(at.LastIndexOf('.') + 1) })[0]);
				FieldInfo f = c.GetType().GetField(v.Key.Split(':')[1]);
				f.SetValue(c, Convert.ChangeType(v.Value, f.FieldType));
			}
			return go;
		}
		// a scene root: built whole, then woken as a loaded scene is; fields: the ones the scene fills,
		// each as name or name=Type,Type; objects: the scene's objects that no field holds
		public static GameObject BuildScene(string name, Type[] components, string[] fields, string[] objects)
		{
			string[] names = Array.ConvertAll(fields, f => f.Split('=')[0]);
			string[] specs = Array.FindAll(fields, f => f.Contains("="));
			return GameObject.Building(true, () => Build(name, components, names, specs, objects)).Clone(null);
		}

		// what the manifest says of a prefab's fields: field=Type,Type (more components on the field's child),
		// field*N=Type,Type (a list of N children, field_1 to field_N), a.b=... (field b of what field a's child
		// carries), field=@other or field=@ (the field holds the object of another field, or the root),
		// field>name=... (the field's child is named so, not after the field), Type:field=value (a value the
		// root's component of that type holds; a.Type:field=value, the component of field a's child)
		class Specs
		{
			public readonly Dictionary<string, Type[]> carried = new Dictionary<string, Type[]>();
			public readonly Dictionary<string, int> counts = new Dictionary<string, int>();
			public readonly Dictionary<string, string> refs = new Dictionary<string, string>();
			public readonly Dictionary<string, string> names = new Dictionary<string, string>();
			public readonly Dictionary<string, string> values = new Dictionary<string, string>();
			public Specs(string[] specs)
			{
				foreach (string spec in specs ?? new string[0])
				{
					string[] halves = spec.Split('=');
					if (halves[0].Contains(':')) { values[halves[0]] = halves[1]; continue; }
					string[] named = halves[0].Split('>');
					string[] field = named[0].Split('*');
					if (named.Length > 1) names[field[0]] = named[1];
					if (halves[1].StartsWith("@")) refs[field[0]] = halves[1].Substring(1);
					else carried[field[0]] = FindTypes(halves[1].Split(','));
					if (field.Length > 1) counts[field[0]] = int.Parse(field[1]);
				}
			}
		}

		static void Fill(Component c, int depth, Specs specs, string prefix, string[] onlyFields = null)
		{
			if (depth > 3 || c is Transform || c.GetType().Assembly == typeof(GameObject).Assembly) return;
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				string key = prefix + f.Name;
				if (f.GetValue(c) != null || (onlyFields != null && Array.IndexOf(onlyFields, f.Name) < 0) || specs.refs.ContainsKey(key)) continue;
				bool isGo = f.FieldType == typeof(GameObject);
				specs.carried.TryGetValue(key, out Type[] types);
				if (f.FieldType == typeof(GameObject[]) && types != null)
				{
					GameObject[] items = new GameObject[specs.counts.TryGetValue(key, out int n) ? n : 1];
					for (int i = 0; i < items.Length; i++)
					{
						items[i] = new GameObject(f.Name + "_" + (i + 1)) { placeholder = true };
						items[i].transform.parent = c.transform;
						foreach (Type t in types) Fill(items[i].AddComponent(t), depth + 1, specs, key + ".");
					}
					f.SetValue(c, items);
					continue;
				}
				if (!isGo && (!typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract)) continue;
				// a view is a panel of its own, set into such a field at run time: no prefab holds one
				if (typeof(strange.extensions.mediation.impl.View).IsAssignableFrom(f.FieldType)) continue;
				GameObject child = new GameObject(specs.names.TryGetValue(key, out string named) ? named : f.Name) { placeholder = true };
				child.transform.parent = c.transform;
				if (isGo) f.SetValue(c, child);
				else
				{
					Component added = child.AddComponent(f.FieldType);
					f.SetValue(c, added);
					if (!(f.FieldType == c.GetType())) Fill(added, depth + 1, specs, key + ".");
				}
				foreach (Type t in types ?? new Type[0]) Fill(child.AddComponent(t), depth + 1, specs, key + ".");
			}
		}

		// a field that holds another object of the prefab: path a.b is field b of field a's child
		static void Point(GameObject root, string path, string target)
		{
			GameObject to = target == string.Empty ? root : root.transform.Find(target.Replace('.', '/')).gameObject;
			foreach (Component c in Owner(root, path).gameObject.components)
			{
				FieldInfo f = c.GetType().GetField(path.Substring(path.LastIndexOf('.') + 1));
				if (f != null) f.SetValue(c, f.FieldType == typeof(GameObject) ? to : (object)to.GetComponent(f.FieldType));
			}
		}
		// what holds the last part of path a.b: field a's child, or the root for a path of one part
		static Transform Owner(GameObject root, string path)
		{
			int dot = path.LastIndexOf('.');
			return dot < 0 ? root.transform : root.transform.Find(path.Substring(0, dot).Replace('.', '/'));
		}
	}

	// a downloaded bundle file: blank, so every asset asked of it is missing art
	public class AssetBundle : Object
	{
		public static AssetBundle CreateFromFile(string path)
		{
			return File.Exists(path) ? new AssetBundle { name = Path.GetFileNameWithoutExtension(path) } : null;
		}
		public bool Contains(string name) { return true; }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type) { return Resources.Load(this.name + "/" + name, type); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public struct jvalue { public int i; public IntPtr l; }
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public T GetStatic<T>(string fieldName) { throw new PlatformNotSupportedException("Android"); }
		public void Call(string methodName, params object[] args) { throw new PlatformNotSupportedException("Android"); }
		public T Call<T>(string methodName, params object[] args) { throw new PlatformNotSupportedException("Android"); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
	public static class AndroidJNIHelper
	{
		public static jvalue[] CreateJNIArgArray(object[] args) { throw new PlatformNotSupportedException("Android"); }
	}
	public static class AndroidJNI
	{
		static Exception Absent() { return new PlatformNotSupportedException("Android"); }
		public static IntPtr FindClass(string name) { throw Absent(); }
		public static IntPtr GetMethodID(IntPtr clazz, string name, string sig) { throw Absent(); }
		public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig) { throw Absent(); }
		public static IntPtr NewObject(IntPtr clazz, IntPtr methodID, jvalue[] args) { throw Absent(); }
		public static IntPtr NewGlobalRef(IntPtr obj) { throw Absent(); }
		public static IntPtr NewStringUTF(string s) { throw Absent(); }
		public static void DeleteLocalRef(IntPtr obj) { throw Absent(); }
		public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { throw Absent(); }
		public static string CallStaticStringMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { throw Absent(); }
	}
}
