/*
 * Binds a UI Text to a language key and fills it from the current language table, in edit mode as
 * well as at runtime. When there is no key object yet, it guesses a key by comparing the Text's
 * current content against the Turkish table.
 */
using System.Collections.Specialized;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LanguageText : MonoBehaviour
{
    public LangString LangText;

    void Awake()
    {
        setTextFromLanguage();
    }

    public void setTextFromLanguage()
    {
        Text text = GetComponent<Text>();
        // Writes only when the key resolves. The shared table is reloaded first, so edited
        // language files are picked up.
        if (text != null && LangText != null && !string.IsNullOrEmpty(LangText.KeyName) && LangText.ToString() != "null")
        {
            Language.getInstance().Reload();
            text.text = LangText.Get();
        }
    }

    private void OnEnable()
    {
        if (LangText == null)
        {
            LangText = new LangString();
            FindLanguageName();
        }
    }

    public void FindLanguageName(string findText = null)
    {
        Text text = GetComponent<Text>();

        if (text == null)
        {
            Debug.LogError("Text componenti bulunamadı !");
            return;
        }

        var lang = new Language(false, SystemLanguage.Turkish);
        NameValueCollection collection = lang.Collection;
        string txt = text.text;

        if (findText != null)
        {
            txt = findText;
        }

        string similar = string.Empty;
        double ratio = 0;

        // en yakın olanı bul
        for (int i = 0; i < collection.Count; i++)
        {
            // A trimmed, case-insensitive exact match wins outright and ends the search.
            if (collection[i].ToLower().Trim() == txt.ToLower().Trim())
            {
                similar = collection.GetKey(i);
                break;
            }

            // Otherwise the best similarity ratio is kept, checked case-sensitive and then
            // lowercased, and the search stops early at 100.
            if (collection[i].GetSimilarityRatio(txt) > ratio)
            {
                ratio = collection[i].GetSimilarityRatio(txt);
                similar = collection.GetKey(i);

                if (ratio == 100)
                    break;
            }

            if (collection[i].ToLower().GetSimilarityRatio(txt.ToLower()) > ratio)
            {
                ratio = collection[i].ToLower().GetSimilarityRatio(txt.ToLower());
                similar = collection.GetKey(i);

                if (ratio == 100)
                    break;
            }

            // If nothing is similar at all, a value that starts with the text is taken with ratio
            // 1, so later prefix matches do not replace it.
            if (ratio == 0 && collection[i].ToLower().StartsWith(txt.ToLower()))
            {
                ratio = 1;
                similar = collection.GetKey(i);
            }
        }

        // When nothing matches, the existing key is left unchanged.
        if (similar.Trim() != string.Empty)
        {
            LangText.KeyName = similar;
        }
        else
        {
            Debug.Log("Benzer kelime bulunamadı !");
        }
    }
}
