// Stand-in for Unity's device services: Debug (standard output), Screen, PlayerPrefs (a text file), WWW (real HTTP,
// to this machine only) and the Android bridge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message) { Console.WriteLine(Text(message)); }
		/// <summary>
		/// Warnings here, and errors below, print just like Log with no level marked, unlike Unity,
		/// which logs them as warnings and errors.
		/// </summary>
		public static void LogWarning(object message) { Console.WriteLine(Text(message)); }
		public static void LogError(object message) { Console.WriteLine(Text(message)); }

		// Inert: nothing is drawn.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
		{
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 640 by 960 that code may set, unlike Unity, where these are read-only and report
		/// the real window.
		/// </summary>
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 960;

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height }; }
		}
	}

	// Kept in PlayerPrefs.txt under Application.persistentDataPath, one "key=value" a line, written on every Set.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedPath;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				string path = FilePath;
				if (values == null || path != loadedPath)
				{
					values = new Dictionary<string, string>();
					loadedPath = path;
					if (File.Exists(path))
						foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
						{
							int i = line.IndexOf('=');
							if (i >= 0)
								values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
						}
				}
				return values;
			}
		}

		public static int GetInt(string key)
		{
			string value;
			int result;
			// A value stored by SetString is parsed here, so "7" reads as 7, unlike Unity, which
			// gives the default for a key of another type.
			return Values.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
			File.WriteAllLines(loadedPath, values.Select(p => Escape(p.Key) + "=" + Escape(p.Value)), new UTF8Encoding(false));
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");
		}

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length)
				{
					b.Append(s[i]);
					continue;
				}
				char c = s[++i];
				b.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'e' ? '=' : c);
			}
			return b.ToString();
		}
	}

	// A request on a background thread: GET, or POST of the given bytes as application/octet-stream. The device reaches
	// no network beyond this machine: a request to another host fails.
	public class WWW
	{
		volatile bool done;
		byte[] data = new byte[0];
		string failure;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, byte[] postData)
		{
			this.url = url;
			Thread thread = new Thread(() => Fetch(postData));
			thread.IsBackground = true;
			thread.Start();
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public byte[] bytes { get { return data; } }
		public string error { get { return failure; } }

		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		void Fetch(byte[] postData)
		{
			try
			{
				if (!new Uri(url).IsLoopback)
					throw new WebException("no network beyond this machine: " + url);
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				if (postData != null)
				{
					request.Method = "POST";
					request.ContentType = "application/octet-stream";
					request.ContentLength = postData.Length;
					using (Stream stream = request.GetRequestStream())
						stream.Write(postData, 0, postData.Length);
				}
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
					data = ReadAll(response);
			}
			catch (WebException e)
			{
				HttpWebResponse response = e.Response as HttpWebResponse;
				if (response != null)
					using (response)
					{
						failure = (int)response.StatusCode + " " + response.StatusDescription;
						data = ReadAll(response);
					}
				else
					failure = e.Message;
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			done = true;
		}

		static byte[] ReadAll(HttpWebResponse response)
		{
			using (Stream stream = response.GetResponseStream())
			using (MemoryStream memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}
	}

	// The Android bridge. There is no device: calls answer defaults, and each call is kept in calls (class, method and
	// arguments) and printed, where a reader sees what the game asked the device for.
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<(string className, string methodName, object[] args)> calls = new List<(string, string, object[])>();

		readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			// The arguments are dropped and no Java object is made, unlike Unity, which constructs
			// one with them.
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			Record(methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Record(methodName, args);
			return default(ReturnType);
		}

		void Record(string methodName, object[] args)
		{
			calls.Add((className, methodName, args));
			Debug.Log("AndroidJavaObject " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			// Gives the type's default and is not recorded in calls, unlike Unity, which reads the
			// Java field.
			return default(FieldType);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
