// Stand-in for NGUI 2.x Localization and UILocalize: a key -> text table read from the language's text asset
// ("key = value" lines), either one of `languages` named like the language or Resources/<language>.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	public static Localization instance;

	public string startingLanguage;
	public TextAsset[] languages;

	Dictionary<string, string> table;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	// The text for key in the starting language; the key itself when the table has none.
	public string Get(string key)
	{
		if (table == null)
			table = Load(startingLanguage);
		string value;
		return key != null && table.TryGetValue(key, out value) ? value : key;
	}

	Dictionary<string, string> Load(string language)
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		TextAsset asset = null;
		if (languages != null)
			foreach (TextAsset candidate in languages)
				if (candidate != null && candidate.name == language)
					asset = candidate;
		if (asset == null && !string.IsNullOrEmpty(language))
			asset = Resources.Load(language) as TextAsset;
		if (asset == null)
			return result;
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (line.Length == 0 || line.StartsWith("//") || eq < 0)
				continue;
			result[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		return result;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;

	void Start()
	{
		Localize();
	}

	// Sets the label's text to the text for key; with no key, the label's own text is taken as the key.
	public void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null || Localization.instance == null)
			return;
		if (string.IsNullOrEmpty(key))
			key = label.text;
		label.text = Localization.instance.Get(key);
	}
}
