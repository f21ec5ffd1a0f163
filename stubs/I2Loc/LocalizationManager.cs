// Stand-in for I2 Localization's LocalizationManager: Italian and English texts by term, read from
// the terms file that ships with the game (Resources/I2Languages.tsv: a header line, then term, it,
// en; "\n" for a line break). The chosen language is kept in PlayerPrefs; Italian by default.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static readonly string[] names = { "Italian", "English" }, codes = { "it", "en" };
        const string PrefKey = "I2 Language";
        static Dictionary<string, string[]> terms;
        static int current = -1;

        static LocalizationManager() { PlayerLoop.onReset += () => current = -1; }

        static int Current
        {
            get
            {
                if (current < 0) current = Math.Max(0, Array.IndexOf(codes, PlayerPrefs.GetString(PrefKey, "it")));
                return current;
            }
            set
            {
                if (value < 0) return;
                current = value;
                PlayerPrefs.SetString(PrefKey, codes[value]);
            }
        }

        public static string CurrentLanguageCode { get => codes[Current]; set => Current = Array.IndexOf(codes, value); }

        /// <summary>The term's text in the current language; null for an unknown term.</summary>
        public static string GetTranslation(string term)
        {
            if (terms == null) terms = Load();
            if (term == null || !terms.TryGetValue(term, out string[] texts)) return null;
            string text = texts[Current];
            return text.Length > 0 ? text : null;
        }

        static Dictionary<string, string[]> Load()
        {
            var loaded = new Dictionary<string, string[]>();
            TextAsset file = Resources.Load<TextAsset>("I2Languages");
            if (file == null)
            {
                Debug.LogError("I2Languages terms file not found");
                return loaded;
            }
            foreach (string line in file.text.Split('\n').Skip(1))
            {
                string[] cells = line.TrimEnd('\r').Split('\t');
                if (cells.Length < 1 + codes.Length || cells[0].Length == 0) continue;
                var texts = new string[codes.Length];
                for (int i = 0; i < codes.Length; i++) texts[i] = cells[i + 1].Replace("\\n", "\n");
                loaded[cells[0]] = texts;
            }
            return loaded;
        }
    }
}
