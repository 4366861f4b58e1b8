/*
 * Loads one key=value text asset per supported language into a lookup table and turns keys into
 * display text through the static T. Awake registers the single Instance and loads the device's
 * system language. ReadRecord can then switch to a saved language, and SetLanguage switches on
 * request; each such switch reloads the table and raises OnLanguageChanged. Every load also asks
 * FontManager, when present, to recheck localized text fields. T looks keys up in the current
 * table, fills wildcards and caller parameters, and applies Arabic shaping last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;


public class iLoc : MonoBehaviour, RecordWriter 
{
	/// <summary>
	/// Set in Awake; while it is null, T falls back to uppercased keys.
	/// </summary>
	public static iLoc Instance;

	public TextAsset	TextEnglish;
	public TextAsset	TextFrench;
	public TextAsset	TextItalian;
	public TextAsset	TextGerman;
	public TextAsset	TextSpanish;
	public TextAsset	TextChinese;
	public TextAsset	TextJapanese;
	public TextAsset	TextArabic;
	public TextAsset	TextPortuguese;
	public TextAsset	TextRussian;
	public TextAsset	TextTurkish;
	

	/// <summary>
	/// Keys are lowercased at load time, matching LocalizationKey's lowercasing.
	/// </summary>
	Dictionary<string, string> _locDict;

	public enum Language
	{
        English,
        French,
        Italian,
        German,
        Spanish,
        Chinese,
        Japanese,
        Arabic,
        Portuguese,
        Russian,
        Turkish
	}
	public delegate void LanguageChangedHandler(Language newLanguage);
	public static event LanguageChangedHandler OnLanguageChanged;
	Language _curLanguage;
	public Language CurLanguage { get { return _curLanguage; } }
	public static void RaiseLanguageChanged(Language newLanguage)
	{
		if (OnLanguageChanged != null)
		{
			OnLanguageChanged(newLanguage);
		}
	}

	void Awake()
	{
		// Instance is assigned before loading because LoadLanguageAssets is called through it.
		Instance = this;
		iLoc.Instance.LoadLanguageAssets(iLoc.GetFromSystem());
	}

    public void WriteRecord(MainRecord mainRecord)
    {
        LocalizationRecord locRecord = new LocalizationRecord();
        // Stored as the enum name so ReadRecord can parse it back with Enum.Parse.
        locRecord.language = _curLanguage.ToString();
        mainRecord.localization = locRecord;
    }

    public void ReadRecord(MainRecord mainRecord)
    {
        LocalizationRecord locRecord = mainRecord.localization;
        // With no saved localization record, the language already loaded is kept; nothing is
        // reloaded and no event is raised.
        if (locRecord == null)
            return;
        string localeStr = RecordUtils.GetValueOrDefault(locRecord.language, _curLanguage.ToString());
        // A name that is not a Language member makes Enum.Parse throw ArgumentException, which
        // falls back to English.
        try
        {
            _curLanguage = (Language)Enum.Parse(typeof(Language), localeStr);
        }
        catch (ArgumentException)
        {
            _curLanguage = Language.English;
        }
        _SetLanguage(_curLanguage);
    }

    private void _SetLanguage(Language language)
    {
        LoadLanguageAssets(language);
        iLoc.RaiseLanguageChanged(language);
    }

    public void SetLanguage(Language language)
    {
        _SetLanguage(language);
        PhotoFinish.Storage.PersistentData.SetDirty(false);
    }
    
    void LoadLanguageAssets(Language language)
	{
		// The language is recorded before the table is built, so CurLanguage and _locDict change
		// together.
		_curLanguage = language;
		switch (language)
		{
		case Language.English:
			_locDict = LoadDictionary(TextEnglish);
			break;
		case Language.French:
			_locDict = LoadDictionary(TextFrench);
			break;
        case Language.Italian:
            _locDict = LoadDictionary(TextItalian);
            break;
		case Language.German:
			_locDict = LoadDictionary(TextGerman);
			break;
		case Language.Spanish:
			_locDict = LoadDictionary(TextSpanish);
			break;
		case Language.Chinese:
			_locDict = LoadDictionary(TextChinese);
			break;
		case Language.Japanese:
			_locDict = LoadDictionary(TextJapanese);
			break;
		case Language.Arabic:
			_locDict = LoadDictionary(TextArabic);
			break;
		case Language.Portuguese:
			_locDict = LoadDictionary(TextPortuguese);
			break;
		case Language.Russian:
			_locDict = LoadDictionary(TextRussian);
			break;
		case Language.Turkish:
			_locDict = LoadDictionary(TextTurkish);
			break;
		// Any value outside the defined members loads English.
		default: 
			_locDict = LoadDictionary(TextEnglish);
			break;
		}

		if (FontManager.Instance != null)
		{
			FontManager.Instance.CheckForLocalizedTextFieldSwap();
		}
    
	}

    static Language GetFromSystem()
    {
        switch (Application.systemLanguage)
        {
        case SystemLanguage.French:
            return Language.French;
        case SystemLanguage.Italian:
            return Language.Italian;
        case SystemLanguage.German:
            return Language.German;
        case SystemLanguage.Spanish:
            return Language.Spanish;
        case SystemLanguage.Chinese:
        case SystemLanguage.ChineseSimplified:
        case SystemLanguage.ChineseTraditional:
                return Language.Chinese;
        case SystemLanguage.Japanese:
            return Language.Japanese;
        case SystemLanguage.Arabic:
            return Language.Arabic;
        case SystemLanguage.Turkish:
            return Language.Turkish;
        case SystemLanguage.Russian:
            return Language.Russian;
		case SystemLanguage.Portuguese:
            return Language.Portuguese;
        default:
            return Language.English;
        }
    }
	
	/// <summary>
	/// Each line splits at its first '=' only, so a value may itself contain '=': "a=b=c" gives key
	/// "a" and value "b=c". Lines without '=' are skipped, and a repeated key keeps its first value
	/// and logs an error.
	/// </summary>
	Dictionary<string, string> LoadDictionary(TextAsset textDatabase)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();

		string[] lines = textDatabase.text.Split(new char[]{'\n'});

		foreach (string line in lines)
		{
			string[] parts = line.Split(new char[]{'='}, 2);
			if (parts.Length > 1)
			{
				string key = parts[0].ToLower();
				string value = parts[1];
				if (!dict.ContainsKey(key))
				{
					dict[key] = value;
				}
				else
				{
					Logger.Error("ERROR! KEY " + key + " ALREADY EXISTS IN LOCALIZED DICTIONARY.");
				}
			}
		}

		return dict;
	}

	/// <summary>
	/// The key is looked up by its lowercased string through the implicit conversion. The steps run
	/// in order: wildcards, then caller parameters, then a check for leftover braces, then Arabic
	/// shaping, so shaping applies to the finished text. For example, the text "Hi {name}" with
	/// iLocHash("name","Ann") becomes "Hi Ann".
	/// </summary>
	public static LocalizedString T(LocalizationKey key, iLocHash hash = null)
	{

		string val;
		if (Instance != null)
		{
			if (Instance._locDict.ContainsKey(key))
			{
				val = Instance._locDict[key];
			}
			else
			{
				Logger.Warning("Missing localization: '" + key + "'");
				TTAnalyticsManager.Instance.TrackCustomEvent(TTAMEventType.Info,"no_loc",key);
				// A missing key is shown as the uppercased key and reported to analytics as
				// no_loc.
				val = key.ToString().ToUpper();
			}
			
			val = ReplaceWildcards(val);
			
			if (hash != null && hash.Table != null)
			{
				foreach (KeyValuePair<string, string> pair in hash.Table)
				{
					val = val.Replace(pair.Key, pair.Value);
				}
			}
			// Any brace still present means a placeholder received no value; the text is still
			// returned.
			if (val.Contains("{") || val.Contains("}"))
			{
				Logger.Error(val + " has an unlocalized parameter!");
			}
			if(Instance.CurLanguage == Language.Arabic){
				val = ArabicFixer.Fix(val);
			}
		}
		else
		{
			// Without an Instance, no table lookup or substitution takes place.
			val = key.ToString().ToUpper();
		}		

		return new LocalizedString(val);
	}

	static string ReplaceWildcards(string orig)
	{
		var rep = orig;
		
		if (rep.Contains("{nl}")){
			rep =rep.Replace("{nl}", "\n");
		}
		
		// {userhorse} is replaced only when user data and an active horse are available; otherwise
		// it stays in the text and T logs an unlocalized parameter.
		if (rep.Contains("{userhorse}") && UserDataManager.Instance != null && UserHorseManager.GetActiveHorse() != null){
			rep =rep.Replace("{userhorse}", UserHorseManager.GetActiveHorse().name);
		}
		return rep;
	}
}
