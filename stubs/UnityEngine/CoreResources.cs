// Stand-in for Unity's Resources and TextAsset: reads Resources/<path>.prefab views (format in DESIGN.md) and text
// files; a .png is a blank texture, a .wav a silent clip; a path with no file is missing art, given as a blank
// placeholder object.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static string folder;

		// The Resources folder beside the program or in a folder above it; GAME_RESOURCES names another.
		static string Folder
		{
			get
			{
				if (folder != null)
					return folder;
				folder = Environment.GetEnvironmentVariable("GAME_RESOURCES");
				for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); folder == null && dir != null; dir = dir.Parent)
					if (Directory.Exists(Path.Combine(dir.FullName, "Resources")))
						folder = Path.Combine(dir.FullName, "Resources");
				return folder;
			}
		}

		public static Object Load(string path)
		{
			Object asset;
			if (loaded.TryGetValue(path, out asset) && asset)
				return asset;
			string dir = Folder == null ? null : Path.Combine(Folder, Path.GetDirectoryName(path));
			string file = dir == null || !Directory.Exists(dir) ? null : Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			if (file == null)
				asset = Template(Path.GetFileName(path));
			else if (file.EndsWith(".prefab"))
				asset = Prefab.Parse(File.ReadAllLines(file));
			else if (file.EndsWith(".png"))
				asset = new Texture2D { name = Path.GetFileName(path) };
			else if (file.EndsWith(".wav"))
				asset = new AudioClip { name = Path.GetFileName(path) };
			else
				asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			loaded[path] = asset;
			return asset;
		}

		// Places a scene written in the prefab format, one root line a scene object (paths start at the scene's
		// objects): what the scene would hold once loaded.
		public static void PlaceScene(string file)
		{
			IEnumerable<string> objects = File.ReadAllLines(file).Where(l => l.Trim().Length > 0).Select(l => "  " + l);
			GameObject template = Prefab.Parse(new[] { "Scene:" }.Concat(objects).ToArray()), scene = Object.Instantiate(template);
			foreach (Transform child in scene.transform.Cast<Transform>().ToList())
				child.parent = null;
			Object.DestroyImmediate(scene);
			Object.DestroyImmediate(template);
		}

		internal static GameObject Template(string name)
		{
			GameObject go = new GameObject(name);
			go.isTemplate = true;
			return go;
		}
	}

	// Reads the prefab view format: one line a GameObject, children indented by two spaces,
	// "Name [tag=T layer=L active=false]: Component(field=value, ...) Component ..."; an array's values are separated
	// by spaces.
	static class Prefab
	{
		static readonly Regex line = new Regex(@"^(?<indent> *)(?<name>[^\[:]+?)\s*(\[(?<attrs>[^\]]*)\])?\s*:(?<components>.*)$");
		static readonly Regex component = new Regex(@"(?<type>\w+)(\((?<args>([^()""]|""[^""]*"")*)\))?");
		static readonly Regex argument = new Regex(@"\s*(?<field>\w+)\s*=\s*(?<value>""[^""]*""|[^,]+)\s*,?");
		static readonly Regex member = new Regex(@"(?<field>\w+)=(?<value>.*?)(?=\s+\w+=|$)");

		internal static GameObject Parse(string[] lines)
		{
			GameObject root = null;
			List<GameObject> parents = new List<GameObject>();
			List<KeyValuePair<GameObject, string>> pending = new List<KeyValuePair<GameObject, string>>();
			foreach (string text in lines.Where(l => l.Trim().Length > 0))
			{
				Match match = line.Match(text);
				int depth = match.Groups["indent"].Length / 2;
				GameObject go = root == null ? Resources.Template(match.Groups["name"].Value) : new GameObject(match.Groups["name"].Value);
				if (root == null)
					root = go;
				else
				{
					// A child without a pos sits at its parent's origin, as in the editor.
					go.transform.parent = parents[depth - 1].transform;
					go.transform.localPosition = Vector3.zero;
				}
				parents.RemoveRange(depth, parents.Count - depth);
				parents.Add(go);
				foreach (string attr in match.Groups["attrs"].Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] pair = attr.Split('=');
					if (pair[0] == "tag")
						go.tag = pair[1];
					else if (pair[0] == "layer")
						go.layer = Char.IsDigit(pair[1][0]) ? int.Parse(pair[1]) : LayerMask.NameToLayer(pair[1]);
					else if (pair[0] == "active")
						go.SetActive(bool.Parse(pair[1]));
					else if (pair[0] == "pos")
						go.transform.localPosition = Vector(pair[1].Replace(',', ' '));
				}
				pending.Add(new KeyValuePair<GameObject, string>(go, match.Groups["components"].Value));
			}
			List<KeyValuePair<Component, string>> assignments = new List<KeyValuePair<Component, string>>();
			foreach (KeyValuePair<GameObject, string> item in pending)
				foreach (Match m in component.Matches(item.Value))
				{
					Type type = FindType(m.Groups["type"].Value);
					Component c = item.Key.GetComponent(type) ?? item.Key.AddComponent(type);
					assignments.Add(new KeyValuePair<Component, string>(c, m.Groups["args"].Value));
				}
			foreach (KeyValuePair<Component, string> item in assignments)
				foreach (Match m in argument.Matches(item.Value))
					Assign(item.Key, m.Groups["field"].Value, m.Groups["value"].Value.Trim(), root);
			return root;
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		static Type FindType(string name)
		{
			Type type;
			if (!types.TryGetValue(name, out type))
			{
				type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
					.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
				if (type == null)
					throw new UnityException("Unknown component in a prefab: " + name);
				types[name] = type;
			}
			return type;
		}

		static void Assign(object target, string member, string text, GameObject root)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo field = null;
			PropertyInfo property = null;
			for (Type t = target.GetType(); t != null && field == null && property == null; t = t.BaseType)
			{
				field = t.GetField(member, flags | BindingFlags.DeclaredOnly);
				property = field == null ? t.GetProperty(member, flags | BindingFlags.DeclaredOnly) : null;
			}
			if (field == null && property == null)
				throw new UnityException(target.GetType().Name + " has no field " + member);
			Type type = field != null ? field.FieldType : property.PropertyType;
			object value = Value(type, text, root);
			if (field != null)
				field.SetValue(target, value);
			else
				property.SetValue(target, value, null);
		}

		// "x y z" for a Vector3.
		static Vector3 Vector(string text)
		{
			float[] v = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
			return new Vector3(v[0], v[1], v[2]);
		}

		// A quoted value is a string, a Vector3 "x y z", or for a GameObject a prefab in Resources (as the inspector names
		// an asset); a list or an array is its items joined by ';', each an item as below.
		static object Value(Type type, string text, GameObject root)
		{
			bool quoted = text.StartsWith("\"");
			if (quoted)
				text = text.Substring(1, text.Length - 2);
			Type element = type.IsArray ? type.GetElementType()
				: type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (element == null)
				return quoted && type == typeof(GameObject) ? Resources.Load(text) : Item(type, text, root);
			string[] items = text.Split(';').Select(i => i.Trim()).ToArray();
			Array array = Array.CreateInstance(element, items.Length);
			for (int i = 0; i < items.Length; i++)
				array.SetValue(Item(element, items[i], root), i);
			return type.IsArray ? array : Activator.CreateInstance(type, array);
		}

		// A string, a Vector3, a number, true/false, an enum's name, "{field=value field=value}" for a record of a
		// serializable class, or the path of an object of the prefab.
		static object Item(Type type, string text, GameObject root)
		{
			if (type == typeof(string))
				return text;
			if (type == typeof(Vector3))
				return Vector(text);
			if (text.StartsWith("{"))
			{
				object record = Activator.CreateInstance(type);
				foreach (Match m in member.Matches(text.Trim('{', '}')))
					Assign(record, m.Groups["field"].Value, m.Groups["value"].Value.Trim(), root);
				return record;
			}
			if (type == typeof(bool))
				return bool.Parse(text);
			if (type.IsEnum)
				return Enum.Parse(type, text);
			if (type.IsPrimitive)
				return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			Transform found = text == "." ? root.transform : root.transform.Find(text);
			if (found == null)
				throw new UnityException("No object " + text + " in prefab " + root.name);
			if (type == typeof(GameObject))
				return found.gameObject;
			return found.gameObject.GetComponent(type);
		}

	}
}
