using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localized texts (English) from Resources/Localization/en, one "KEY=text" per line; "\n" in a
/// text is a line break. A key without a text shows as itself.
/// </summary>
public static class LocalizationProvider
{
    private const string TEXTS_PATH = "Localization/en";

    private static Dictionary<string, string> texts;

    public static void LoadFromLocalSettings(Callbacks.EmptyCallback _onLoaded = null)
    {
        texts = new Dictionary<string, string>();
        TextAsset asset = Resources.Load<TextAsset>(TEXTS_PATH);
        if (asset != null)
        {
            foreach (string line in asset.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
                }
            }
        }
        if (_onLoaded != null)
        {
            _onLoaded();
        }
    }

    public static string GetString(StringKey _key, params object[] _args)
    {
        return GetString(_key.ToString(), _args);
    }

    /// <summary>
    /// The text for _key, with _args put into its {0}, {1}... places.
    /// </summary>
    public static string GetString(string _key, params object[] _args)
    {
        if (texts == null)
        {
            LoadFromLocalSettings();
        }
        string text;
        if (_key == null || !texts.TryGetValue(_key, out text))
        {
            text = _key;
        }
        return _args != null && _args.Length > 0 ? string.Format(text, _args) : text;
    }

    /// <summary>
    /// The English text; English is the one language shipped.
    /// </summary>
    public static string GetStringENG(string _key)
    {
        return GetString(_key);
    }
}
