// Stand-in for the NGUI localization: the language files are "key = value" lines in text
// resources named after their language; UILocalize puts a key's text on its label.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	private static Localization pInstance;
	private static Dictionary<string, string> pTexts = new Dictionary<string, string>();
	private static string pLanguage;

	public string startingLanguage = "English";

	public static Localization instance { get { return pInstance; } }

	/// <summary>
	/// The first one lives on; a copy that a later scene brings removes itself.
	/// </summary>
	void Awake()
	{
		if(pInstance != null && pInstance != this)
		{
			Destroy(gameObject);
			return;
		}
		pInstance = this;
		currentLanguage = startingLanguage;
	}

	/// <summary>
	/// Setting it loads that language's file and relabels every UILocalize.
	/// </summary>
	public string currentLanguage
	{
		get { return pLanguage; }
		set
		{
			TextAsset tFile = Resources.Load(value) as TextAsset;
			if(tFile == null)
			{
				Debug.LogError("Language file not found: " + value);
				return;
			}
			pTexts.Clear();
			foreach(string tLine in tFile.text.Split('\n'))
			{
				int tSplit = tLine.IndexOf('=');
				if(tSplit > 0)
					pTexts[tLine.Substring(0, tSplit).Trim()] = tLine.Substring(tSplit + 1).Trim();
			}
			pLanguage = value;
			foreach(Object tLocalize in FindObjectsOfType(typeof(UILocalize)))
				((UILocalize)tLocalize).localize();
		}
	}

	/// <summary>
	/// A missing key gives the key back.
	/// </summary>
	public string Get(string aKey)
	{
		string tText;
		return aKey != null && pTexts.TryGetValue(aKey, out tText) ? tText : aKey;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;

	private string pLanguage;

	void Start()
	{
		localize();
	}

	void OnEnable()
	{
		if(pLanguage != null && Localization.instance != null && pLanguage != Localization.instance.currentLanguage)
			localize();
	}

	internal void localize()
	{
		UILabel tLabel = GetComponent<UILabel>();
		if(tLabel == null || Localization.instance == null || string.IsNullOrEmpty(key))
			return;
		tLabel.text = Localization.instance.Get(key);
		pLanguage = Localization.instance.currentLanguage;
	}
}
