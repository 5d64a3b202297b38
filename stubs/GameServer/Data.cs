// The server's game data file, read onto the game's own GameData and table classes, and field access by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace GameServer
{
	// The file: '#' starts a comment; cells are separated by '|' and trimmed.
	// [GameData] rows are "field | value" for GameData's own fields. [table] is one of GameData's
	// dictionaries: rows are "key | value", or, when its values are a class, a header row of field
	// names and then one row per entry, keyed by its first cell. [localeDatas jp] rows are
	// "key | text" of the LocaleData for that language.
	internal static class DataFile
	{
		public static GameData Load(string path)
		{
			GameData data = new GameData();
			IDictionary table = null;
			Type[] types = null;
			string[] header = null;
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line[0] == '#')
					continue;
				if (line[0] == '[')
				{
					string[] name = line.Trim('[', ']').Split(' ');
					header = null;
					table = null;
					if (name[0] == "GameData")
						continue;
					FieldInfo field = Fields.Find(data, name[0]);
					types = field.FieldType.GetGenericArguments();
					table = (IDictionary)field.GetValue(data);
					if (table == null)
					{
						table = (IDictionary)Activator.CreateInstance(field.FieldType);
						field.SetValue(data, table);
					}
					if (name.Length > 1)
					{
						LocaleData locale = new LocaleData { id = name[1], locale = name[1], table = new Dictionary<string, string>() };
						table.Add(name[1], locale);
						table = locale.table;
						types = new[] { typeof(string), typeof(string) };
					}
					continue;
				}
				bool rows = table != null && types[1].IsClass && types[1] != typeof(string);
				string[] cells = line.Split(new[] { '|' }, rows ? int.MaxValue : 2).Select(c => c.Trim()).ToArray();
				if (table == null)
					Fields.Parse(data, cells[0], cells[1]);
				else if (!rows)
					table.Add(Fields.Convert(cells[0], types[0]), Fields.Convert(cells[1], types[1]));
				else if (header == null)
					header = cells;
				else
				{
					object entry = Activator.CreateInstance(types[1]);
					for (int i = 0; i < header.Length; i++)
						Fields.Parse(entry, header[i], cells[i]);
					table.Add(Fields.Convert(cells[0], types[0]), entry);
				}
			}
			return data;
		}
	}

	// The game's classes keep most of their fields private; the server reads and writes them by name.
	internal static class Fields
	{
		public static FieldInfo Find(object o, string name)
		{
			FieldInfo field = o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (field == null)
				throw new MissingFieldException(o.GetType().Name, name);
			return field;
		}

		public static T Get<T>(object o, string name)
		{
			return (T)Find(o, name).GetValue(o);
		}

		public static void Set(object o, string name, object value)
		{
			Find(o, name).SetValue(o, value);
		}

		public static void Parse(object o, string name, string text)
		{
			Set(o, name, Convert(text, Find(o, name).FieldType));
		}

		public static object Convert(string text, Type type)
		{
			return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
	}
}
