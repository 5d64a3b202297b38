// Stand-in for the old global MiniJSON: JsonDecode reads JSON into Hashtable, ArrayList, string, double, bool or
// null; text that is not JSON gives null.
using System.Collections;
using System.Globalization;
using System.Text;

public class MiniJSON
{
	public static object JsonDecode(string json)
	{
		if (json == null)
			return null;
		int index = 0;
		bool ok = true;
		object value = ParseValue(json, ref index, ref ok);
		SkipSpace(json, ref index);
		return ok && index == json.Length ? value : null;
	}

	static void SkipSpace(string s, ref int i)
	{
		while (i < s.Length && char.IsWhiteSpace(s[i]))
			i++;
	}

	static object ParseValue(string s, ref int i, ref bool ok)
	{
		SkipSpace(s, ref i);
		if (i >= s.Length)
		{
			ok = false;
			return null;
		}
		char c = s[i];
		if (c == '{')
			return ParseObject(s, ref i, ref ok);
		if (c == '[')
			return ParseArray(s, ref i, ref ok);
		if (c == '"')
			return ParseString(s, ref i, ref ok);
		if (c == '-' || char.IsDigit(c))
			return ParseNumber(s, ref i, ref ok);
		foreach (string word in new[] { "true", "false", "null" })
			if (string.CompareOrdinal(s, i, word, 0, word.Length) == 0)
			{
				i += word.Length;
				return word == "null" ? null : (object)(word == "true");
			}
		ok = false;
		return null;
	}

	static Hashtable ParseObject(string s, ref int i, ref bool ok)
	{
		Hashtable table = new Hashtable();
		i++;
		SkipSpace(s, ref i);
		if (i < s.Length && s[i] == '}')
		{
			i++;
			return table;
		}
		while (ok)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length || s[i] != '"')
				break;
			string key = ParseString(s, ref i, ref ok);
			SkipSpace(s, ref i);
			if (!ok || i >= s.Length || s[i] != ':')
				break;
			i++;
			table[key] = ParseValue(s, ref i, ref ok);
			SkipSpace(s, ref i);
			if (i < s.Length && s[i] == ',')
			{
				i++;
				continue;
			}
			if (i < s.Length && s[i] == '}')
			{
				i++;
				return table;
			}
			break;
		}
		ok = false;
		return null;
	}

	static ArrayList ParseArray(string s, ref int i, ref bool ok)
	{
		ArrayList list = new ArrayList();
		i++;
		SkipSpace(s, ref i);
		if (i < s.Length && s[i] == ']')
		{
			i++;
			return list;
		}
		while (ok)
		{
			list.Add(ParseValue(s, ref i, ref ok));
			SkipSpace(s, ref i);
			if (i < s.Length && s[i] == ',')
			{
				i++;
				continue;
			}
			if (i < s.Length && s[i] == ']')
			{
				i++;
				return list;
			}
			break;
		}
		ok = false;
		return null;
	}

	static string ParseString(string s, ref int i, ref bool ok)
	{
		StringBuilder sb = new StringBuilder();
		i++;
		while (i < s.Length)
		{
			char c = s[i++];
			if (c == '"')
				return sb.ToString();
			if (c != '\\')
			{
				sb.Append(c);
				continue;
			}
			if (i >= s.Length)
				break;
			char e = s[i++];
			switch (e)
			{
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'u':
					int code;
					if (i + 4 > s.Length || !int.TryParse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
					{
						ok = false;
						return null;
					}
					sb.Append((char)code);
					i += 4;
					break;
				default: sb.Append(e); break;
			}
		}
		ok = false;
		return null;
	}

	static object ParseNumber(string s, ref int i, ref bool ok)
	{
		int start = i;
		while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0)
			i++;
		double value;
		if (double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			return value;
		ok = false;
		return null;
	}
}
