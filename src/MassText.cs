/*
 * Loads localized strings from Resources and serves them by pack and text index through static
 * calls on a singleton instance. Initialization reads a JSON config of languages and packs and
 * builds a key-to-index map per pack from text/ids/. It then picks the current language from the
 * stored name or a device-based default, and loads that language's string arrays from
 * text/<directory>/. The id maps and string arrays share indices, so callers resolve a pack name
 * and key once and then read texts by number. Every load or language switch ends by invoking the
 * static languageLoaded callbacks so that registered UI components can refresh.
 */
using System.Collections.Generic;
using SolvaVo.Collections;
using UnityEngine;

public class MassText : Singleton<MassText>
{
    public const string TEXT_DIRECTORY = "text/";
    public const string TEXT_IDS_DIRECTORY = "text/ids/";
    public const string TEXT_CONFIG_FILE = "text/config";

    /// <summary>
    /// Maps a device localization to a directory name; lookups compare the value with each
    /// configured language's directory field, not its name.
    /// </summary>
    private static Dictionary<MassPack.DeviceLocalization, string> languageDirectories =
        new Dictionary<MassPack.DeviceLocalization, string>();

    private static System.Action languageLoaded;

    private string firstLanguageName_;
    private string currentLanguageName_;
    /// <summary>
    /// Config path last passed to _Initialize. It starts empty, and empty input is replaced by
    /// TEXT_CONFIG_FILE, so the first call always loads.
    /// </summary>
    private string currentLanguageResourceFile_ = "";
    private Config config;
    /// <summary>
    /// One key-to-index map per pack, in config pack order; it does not depend on the language and
    /// is rebuilt only by _Initialize.
    /// </summary>
    private Dictionary<string, int>[] ids;
    /// <summary>
    /// Per-pack string arrays of the current language, indexed like ids; an entry stays null when
    /// its pack file could not be read.
    /// </summary>
    private string[][] texts;

    private void Awake()
    {
        _Initialize();
    }

    public static void Initialize(string _languageResources = null)
    {
        Instance._Initialize(_languageResources);
    }

    private void _Initialize(string _languageResources = null)
    {
        if (string.IsNullOrEmpty(_languageResources))
        {
            _languageResources = TEXT_CONFIG_FILE;
        }
        if (currentLanguageResourceFile_.Equals(_languageResources))
        {
            return;
        }
        // Stored before loading, so a second call with the same path returns early whatever the
        // first load found.
        currentLanguageResourceFile_ = _languageResources;
        // Order matters: the config supplies the pack list and default language for the next
        // steps, and the language name must be known before its texts load.
        _LoadLanguages(currentLanguageResourceFile_);
        _LoadIds();
        _LoadCurrentLanguageName();
        _LoadCurrentLanguage();
        if (languageLoaded != null)
        {
            languageLoaded();
        }
    }

    public static string[] GetLanguages()
    {
        return Instance.config.GetLanguages();
    }

    public static string GetCurrentLanguage()
    {
        return Instance.currentLanguageName_;
    }

    public static int GetCurrentLanguageId()
    {
        return Instance.config.GetLanguageId(GetCurrentLanguage());
    }

    public static void SetLanguage(string language)
    {
        Instance._SetLanguage(language);
    }

    private void _SetLanguage(string languageName)
    {
        // An empty name is not stored, so the stored language is reloaded instead. Ids are not
        // reloaded because they do not depend on the language.
        _SaveCurrentLanguageName(languageName);
        _LoadCurrentLanguageName();
        _LoadCurrentLanguage();
        if (languageLoaded != null)
        {
            languageLoaded();
        }
    }

    public static void RegisterActionLanguageLoaded(System.Action _event)
    {
        // Removing first makes registration idempotent: a delegate added twice is still invoked
        // once, and removing an absent delegate does nothing.
        languageLoaded -= _event;
        languageLoaded += _event;
    }

    public static void UnregisterActionLanguageLoaded(System.Action _event)
    {
        languageLoaded -= _event;
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    public static void Initialization()
    {
        Instance._DoNothing();
    }

    void _DoNothing()
    {

    }

    void _LoadCurrentLanguageName()
    {
        currentLanguageName_ = BrataDor.Utils.ZalteVio.GetString("MassTranslate_current_language_name", "");
        // With nothing stored, the default language is saved and becomes current.
        if (string.IsNullOrEmpty(currentLanguageName_))
        {
            _SaveCurrentLanguageName(firstLanguageName_);
        }
    }

    void _SaveCurrentLanguageName(string _name)
    {
        if (string.IsNullOrEmpty(_name))
        {
            return;
        }
        currentLanguageName_ = _name;
        BrataDor.Utils.ZalteVio.SetString("MassTranslate_current_language_name", currentLanguageName_);
    }

    public static void AddLanguageDirectory(MassPack.DeviceLocalization deviceLocalization, string languageName)
    {
        languageDirectories[deviceLocalization] = languageName;
    }

    public static string GetDeviceLanguageName()
    {
        return Instance._GetDeviceLanguageName();
    }

    /// <summary>
    /// Returns the name of the first config language whose directory equals the device's mapped
    /// directory. Returns null when the device has no mapping or no language matches.
    /// </summary>
    private string _GetDeviceLanguageName()
    {
        string dir;
        if (languageDirectories.TryGetValue(MassPack.GetDeviceLocalization(), out dir))
        {
            for (int i = 0, max = config.languages.Length; i < max; i++)
            {
                if (dir == config.languages[i].directory)
                {
                    return config.languages[i].name;
                }
            }
        }
        return null;
    }

    private void SetFirstLanguageName(Config config)
    {
        string dir;
        if (languageDirectories.TryGetValue(MassPack.GetDeviceLocalization(), out dir))
        {
            for (int i = 0, max = config.languages.Length; i < max; i++)
            {
                if (dir == config.languages[i].directory)
                {
                    firstLanguageName_ = config.languages[i].name;
                    break;
                }
            }
        }
        // The fallback reads languages[0], so the config must list at least one language.
        if (string.IsNullOrEmpty(firstLanguageName_))
        {
            firstLanguageName_ = config.languages[0].name;
        }
    }

    void _LoadLanguages(string _languageResources)
    {
        // A missing asset, empty text or failed parse leaves config unchanged; if it was never
        // set, the later load steps return early.
        var textAsset = (TextAsset)MassPack.ResourcesLoad(_languageResources, typeof(TextAsset));
        if (textAsset != null)
        {
            var jsonText = textAsset.text;
            if (!string.IsNullOrEmpty(jsonText))
            {
                config = JsonUtility.FromJson<Config>(jsonText);
                if (config != null)
                {
                    // JsonUtility does not fill Dictionary fields, so Init rebuilds the name
                    // lookups from the parsed arrays.
                    config.Init();
                    SetFirstLanguageName(config);
                }
            }
        }
    }

    void _LoadIds()
    {
        if (config == null)
        {
            return;
        }
        // Each key maps to its position in the pack's id array, which must match the position of
        // its string in every language file of that pack.
        ids = new Dictionary<string, int>[config.packs.Length];
        for (int i = 0; i < config.packs.Length; i++)
        {
            ids[i] = new Dictionary<string, int>();

            var textAsset = (TextAsset)MassPack.ResourcesLoad(TEXT_IDS_DIRECTORY + config.packs[i].file, typeof(TextAsset));
            if (textAsset != null)
            {
                var jsonText = textAsset.text;
                if (string.IsNullOrEmpty(jsonText) == false)
                {
                    var textArray = JsonUtility.FromJson<TextArray>(jsonText);
                    if (textArray != null)
                    {
                        for (int j = 0; j < textArray.txt.Length; j++)
                        {
                            // Example: txt [title, start] gives title→0 and start→1; a duplicate
                            // key keeps its last index.
                            ids[i][textArray.txt[j]] = j;
                        }
                    }
                }
            }
        }
    }

    private void _LoadCurrentLanguage()
    {
        if (config == null)
        {
            return;
        }
        // An unknown name resolves to the first language's directory via GetLanguageId. Example:
        // directory en with pack file menu loads text/en/menu.
        var directory = config.GetLanguageDirectory(currentLanguageName_);
        var resourceTextDirectory = TEXT_DIRECTORY + directory + "/";

        // A fresh array replaces the old one, so a pack that fails to load leaves a null entry
        // rather than the previous language's strings.
        texts = new string[config.packs.Length][];
        for (int i = 0; i < config.packs.Length; i++)
        {
            var textAsset = (TextAsset)MassPack.ResourcesLoad(resourceTextDirectory + config.packs[i].file, typeof(TextAsset));
            if (textAsset != null)
            {
                var jsonText = textAsset.text;
                if (string.IsNullOrEmpty(jsonText) == false)
                {
                    var textArray = JsonUtility.FromJson<TextArray>(jsonText);
                    if (textArray != null)
                    {
                        texts[i] = textArray.txt;
                    }
                }
            }
        }

    }

    public static int GetPackId(string pack)
    {
        return Instance._GetPackId(pack);
    }

    private int _GetPackId(string pack)
    {
        // An unknown pack name throws KeyNotFoundException from the dictionary indexer.
        return config.GetPackId(pack);
    }

    public static int GetPackId(string pack, bool checkForError)
    {
        return Instance._GetPackId(pack, checkForError);
    }

    private int _GetPackId(string pack, bool checkForError)
    {
        return config.GetPackId(pack, checkForError);
    }

    public static int GetTextId(int packId, string id)
    {
        return Instance._GetTextId(packId, id);
    }

    private int _GetTextId(int packId, string id)
    {
        int textId;
        // A missing key is logged and mapped to index 0, so callers then read the pack's first
        // string.
        if (ids[packId].TryGetValue(id, out textId))
        {
            return textId;
        }
        Debug.LogError(string.Format("Text key dont exist! {0}, {1}", packId, id));
        return 0;
    }

    public static int GetTextId(int packId, string id, bool checkForError)
    {
        return Instance._GetTextId(packId, id, checkForError);
    }

    private int _GetTextId(int packId, string id, bool checkForError)
    {
        // Checked mode returns -1 for a negative pack id or an unknown key; unchecked mode throws
        // KeyNotFoundException for an unknown key.
        if (checkForError)
        {
            if (packId < 0)
            {
                return -1;
            }
            if (ids[packId].ContainsKey(id) == false)
            {
                return -1;
            }
            return ids[packId][id];
        }
        return ids[packId][id];
    }

    public static int GetTextCount(int packId)
    {
        return instance._GetTextCount(packId);
    }

    private int _GetTextCount(int packId)
    {
        // Counts distinct keys in the pack's id file, not the strings in the current language's
        // array.
        return ids[packId].Count;
    }

    public static bool IsTextCorrect(int packId, int textId)
    {
        return Instance._IsTextCorrect(packId, textId);
    }

    /// <summary>
    /// Guards indices, the texts array and a null entry for a pack whose file failed to
    /// load.
    /// </summary>
    private bool _IsTextCorrect(int packId, int textId)
    {
        return packId >= 0 && textId >= 0 && texts != null && packId < texts.Length && texts[packId] != null && textId < texts[packId].Length;
    }

    public static string Text(int packId, int textId)
    {
        return Instance._Text(packId, textId);
    }

    private string _Text(int packId, int textId)
    {
        if (_IsTextCorrect(packId, textId))
        {
            return texts[packId][textId];
        }
        // Invalid or unloaded entries give an empty string, which MassTextUpdate treats as nothing
        // to show.
        return "";
    }

    #region Json Classes

    /// <summary>
    /// Deserialized from the config JSON; packId and languageId map names to array indices and are
    /// valid only after Init.
    /// </summary>
    [System.Serializable]
    public class Config
    {
        public LanguageConfig[] languages;
        public PackConfig[] packs;

        public void Init()
        {
            // Cleared first so that a repeated Init keeps no stale names; a duplicate name keeps
            // the later index.
            packId.Clear();
            for (int i = 0; i < packs.Length; i++)
            {
                packId[packs[i].name] = i;
            }
            languageId.Clear();
            for (int i = 0; i < languages.Length; i++)
            {
                languageId[languages[i].name] = i;
            }
        }

        public int GetPackId(string name)
        {
            return packId[name];
        }

        /// <summary>
        /// With check set, null, empty or unknown names return -1; without it, an unknown name
        /// throws.
        /// </summary>
        public int GetPackId(string name, bool check)
        {
            if (check)
            {
                if (string.IsNullOrEmpty(name))
                {
                    return -1;
                }
                if (packId.ContainsKey(name) == false)
                {
                    return -1;
                }
            }
            return packId[name];
        }

        public int GetLanguageId(string name)
        {
            int id;
            // Unknown names fall back to 0, the first language; the checked overload returns -1
            // instead.
            if (languageId.TryGetValue(name, out id))
            {
                return id;
            }
            return 0;
        }

        public int GetLanguageId(string name, bool check)
        {
            if (check)
            {
                if (languageId.ContainsKey(name) == false)
                {
                    return -1;
                }
            }
            return languageId[name];
        }

        public string GetLanguageDirectory(string name)
        {
            return languages[GetLanguageId(name)].directory;
        }

        public string[] GetLanguages()
        {
            string[] _languages = new string[languages.Length];
            for (int i = 0, max = languages.Length; i < max; i++)
            {
                _languages[i] = languages[i].name;
            }
            return _languages;
        }

        public void Print()
        {
            string text = "Config\n";

            for (int i = 0; i < languages.Length; i++)
            {
                text += " Language " + i + ".\n";
                text += "  name: " + languages[i].name + "\n";
                text += "  directory: " + languages[i].directory + "\n";
            }

            for (int i = 0; i < packs.Length; i++)
            {
                text += " Pack " + i + ".\n";
                text += "  name: " + packs[i].name + "\n";
                text += "  file: " + packs[i].file + "\n";
            }

            Debug.Log(text);
        }

        public Dictionary<string, int> packId = new Dictionary<string, int>();
        public Dictionary<string, int> languageId = new Dictionary<string, int>();
    }

    [System.Serializable]
    public class LanguageConfig
    {
        public string name;
        public string directory;
    }

    [System.Serializable]
    public class PackConfig
    {
        public string name;
        public string file;
    }

    [System.Serializable]
    public class TextArray
    {
        public string[] txt;
    }

    #endregion
}
