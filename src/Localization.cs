/*
 * Texts by key. Init reads every text file under Resources/Texts/Localization, one text a line:
 * key<TAB>English<TAB>Simplified Chinese<TAB>Traditional Chinese ("\n" in a text is a line break).
 * GetText gives the text in the system's language (EN, CN or CT), English where that column is
 * empty, and the key itself when the key is unknown.
 */
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
    private static Dictionary<string, string[]> texts;

    public static void Init()
    {
        texts = new Dictionary<string, string[]>();
        foreach (var asset in Resources.LoadAll<TextAsset>("Texts/Localization"))
        {
            foreach (var line in asset.text.Split('\n'))
            {
                var columns = line.TrimEnd('\r').Split('\t');
                if (columns.Length > 1 && columns[0].Length > 0)
                {
                    texts[columns[0]] = columns;
                }
            }
        }
    }

    public static string GetLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                return "CN";
            case SystemLanguage.ChineseTraditional:
                return "CT";
            default:
                return "EN";
        }
    }

    public static string GetText(string key)
    {
        if (texts == null)
        {
            Init();
        }
        string[] columns;
        if (key == null || !texts.TryGetValue(key, out columns))
        {
            return key;
        }
        string language = GetLanguage();
        int index = language == "CN" ? 2 : language == "CT" ? 3 : 1;
        if (index >= columns.Length || columns[index].Length == 0)
        {
            index = 1;
        }
        return columns[index].Replace("\\n", "\n");
    }
}
