using System;
using System.IO;
using System.Windows;
using ValueBase = FactoryService.Util.ValueBase;

namespace FormatFactory.Utility
{
    /// <summary>
    /// The UI's texts in the user's language. Resource/Language.txt holds a column of texts for
    /// each region code of UserLanguageEnum; the chosen column becomes a dictionary of the
    /// application's resources, so views that take their texts as DynamicResource change at once.
    /// </summary>
    public static class LanguageHelper
    {
        private static ResourceDictionary dictionary;

        /// <summary>
        /// Region code of the language shown.
        /// </summary>
        public static string Getlanguage { get; private set; }

        /// <summary>
        /// Shows the saved language.
        /// </summary>
        public static void LoadLanguage()
        {
            LanguageSetting(ValueBase.Language);
        }

        /// <summary>
        /// Shows the language of regionCode, or English for a code the table has no column for.
        /// </summary>
        public static void LanguageSetting(string regionCode)
        {
            using (var reader = new StreamReader(Application.GetResourceStream(new Uri("/Resource/Language.txt", UriKind.Relative)).Stream))
            {
                string[] codes = reader.ReadLine().Split('\t');
                int column = Array.FindIndex(codes, 1, code => string.Equals(code, regionCode, StringComparison.OrdinalIgnoreCase));
                if (column < 0)
                {
                    column = Array.IndexOf(codes, "en-US");
                }
                var next = new ResourceDictionary();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] texts = line.Split('\t');
                    next[texts[0]] = texts[column];
                }
                Application.Current.Resources.MergedDictionaries.Remove(dictionary);
                Application.Current.Resources.MergedDictionaries.Add(next);
                dictionary = next;
                Getlanguage = codes[column];
            }
        }

        /// <summary>
        /// The text of key in the language shown; the saved language is loaded first if none is yet.
        /// </summary>
        public static string GetValue(string key)
        {
            if (dictionary == null)
            {
                LoadLanguage();
            }
            return dictionary[key] as string;
        }
    }
}
