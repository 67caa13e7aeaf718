// Stand-in for NGUI's Localization: reads Resources/Localization/<Language>.txt, lines of `key = value`
// (a written \n in a value is a newline); a missing key reads as the key itself.
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
	static Localization _instance;

	TextAsset[] _languages;
	string _currentLanguage;
	Dictionary<string, string> _strings;

	public static Localization instance
	{
		get { return _instance ?? (_instance = new Localization()); }
	}

	/// <summary>Every language file in Resources/Localization, named after the language.</summary>
	public TextAsset[] languages
	{
		get { return _languages ?? (_languages = Resources.LoadAll<TextAsset>("Localization")); }
	}

	public string currentLanguage
	{
		get { return _currentLanguage; }
		set
		{
			_currentLanguage = value;
			_strings = new Dictionary<string, string>();
			foreach (string line in Resources.Load<TextAsset>("Localization/" + value).text.Split('\n'))
			{
				int equals = line.IndexOf('=');
				if (equals > 0)
				{
					_strings[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim().Replace("\\n", "\n");
				}
			}
		}
	}

	Localization()
	{
		currentLanguage = "English";
	}

	public string Get(string key)
	{
		string value;
		return _strings.TryGetValue(key, out value) ? value : key;
	}

	public static string Localize(string key)
	{
		return instance.Get(key);
	}
}
