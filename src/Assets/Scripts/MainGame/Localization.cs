/*
 * Built lazily on the first Instance access, using CurrentLanguage, which starts as "en"; Localize
 * falls back to the key's own name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The game's texts in the current language, read from the text asset Localization/&lt;language&gt; (lines of Key=Text).</summary>
public class Localization
{
    private static Localization instance;
    private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    public static Localization Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Localization();
                instance.Load();
            }
            return instance;
        }
    }

    public string CurrentLanguage { get; private set; } = "en";

    private void Load()
    {
        TextAsset asset = Resources.Load<TextAsset>("Localization/" + CurrentLanguage);
        foreach (string line in asset.text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            // Lines with no '=' or with an empty key are skipped. The text keeps any later '='
            // (e.g. "A=b=c" gives key A and text b=c), Trim drops a trailing carriage return, and
            // a repeated key keeps its last line.
            if (separator > 0)
            {
                texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }
    }

    public string Localize(LocalizationKeys key)
    {
        string text;
        return texts.TryGetValue(key.ToString(), out text) ? text : key.ToString();
    }
}
