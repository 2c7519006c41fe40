/*
 * Localises strings from XML text assets in Resources. A shared Language instance loads lang
 * elements, keyed by their name attribute, into a NameValueCollection. LangString resolves its key
 * against that shared instance or against a freshly loaded table for a requested language. The
 * shared instance picks its language from the saved game_lang pref, then the system language, then
 * English.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Specialized;

[System.Serializable]
public class LangString
{
    public string KeyName;

    public override string ToString()
    {
        return Language.getInstance()[KeyName];
    }

    public string Get(SystemLanguage reqLang)
    {
        // Each call builds a new Language, which loads that language's file and falls back to
        // English.
        var l = new Language(false, reqLang);
        return l[KeyName];
    }

    public string Get() => ToString();
}

public class Language
{
    private static Language _lang;
    public NameValueCollection Collection = new NameValueCollection();

    private SystemLanguage _currentLanguage;

    public Language(bool defaultLang = true, SystemLanguage reqLang = SystemLanguage.English)
    {
        // Pref values 1 and 2 select English and Turkish; any other value leaves the field at its
        // default before the load attempt.
        if (PlayerPrefs.HasKey("game_lang") && defaultLang)
        {
            if (PlayerPrefs.GetInt("game_lang") == 1)
                _currentLanguage = SystemLanguage.English;
            if (PlayerPrefs.GetInt("game_lang") == 2)
                _currentLanguage = SystemLanguage.Turkish;

            if (TryLoadLanguageFile(_currentLanguage))
                return;
        }

        // Reached when there is no pref or its file failed to load. If even English fails,
        // Collection stays empty and every lookup returns null as text.
        if (defaultLang)
        {
            _currentLanguage = Application.systemLanguage;
            if (TryLoadLanguageFile(_currentLanguage))
                return;

            _currentLanguage = SystemLanguage.English;
            if (TryLoadLanguageFile(_currentLanguage))
                return;
        }
        else
        {
            _currentLanguage = reqLang;
            if (TryLoadLanguageFile(_currentLanguage))
                return;

            _currentLanguage = SystemLanguage.English;
            if (TryLoadLanguageFile(_currentLanguage))
                return;
        }
    }

    public static Language getInstance()
    {
        if (_lang == null)
        {
            _lang = new Language();
        }

        return _lang;
    }

    public static void setInstance(Language lg)
    {
        _lang = lg;
    }

    private bool TryLoadLanguageFile(SystemLanguage lang)
    {
        // The resource name is the lowercased enum name; for example, Turkish loads turkish.
        TextAsset ta = (TextAsset) Resources.Load(lang.ToString().ToLower(), typeof(TextAsset));
        if (ta != null)
        {
            LoadLanguageFromText(ta.text);
            return true;
        }

        return false;
    }

    public void Reload()
    {
        TryLoadLanguageFile(_currentLanguage);
    }

    private void LoadLanguageFromText(string text)
    {
        XmlDocument doc = new XmlDocument();
        // External entities are not resolved while parsing.
        doc.XmlResolver = null;
        doc.LoadXml(text);
        XmlNodeList nodes = doc.GetElementsByTagName("lang");
        // Cleared first so that Reload replaces entries rather than appending them. Elements
        // without a name attribute are skipped, and a repeated name has its values joined under
        // one key by NameValueCollection.Add.
        Collection.Clear();
        for (int i = 0; i < nodes.Count; i++)
        {
            if (nodes[i].Attributes["name"] != null)
            {
                string txt = nodes[i].InnerText;
                if (txt == null) txt = string.Empty;
                Collection.Add(nodes[i].Attributes["name"].Value, txt);
            }
        }
    }

    public string this[string name]
    {
        get
        {
            // A missing key yields the literal string null, which callers test for.
            if (Collection[name] == null)
                return "null";
            return Collection[name];
        }
    }

    public static string Get(string name, params object[] pars)
    {
        string text = getInstance()[name];
        if (pars != null)
        {
            // Placeholders are replaced from the last argument down, so %value10 is consumed
            // before %value1 can match its first characters.
            for (int i = pars.Length - 1; i >= 0; i--)
            {
                text = text.Replace("%value" + (i + 1), pars[i].ToString());
            }
        }

        return text;
    }
}
