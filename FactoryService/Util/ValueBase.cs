using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace FactoryService.Util
{
    /// <summary>
    /// The user's settings, kept as "key=value" lines in one file in the application-data folder,
    /// and the folders derived from them. Every change is written at once.
    /// </summary>
    public static class ValueBase
    {
        private static readonly Dictionary<string, string> settings = new Dictionary<string, string>();

        private static string SettingFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FormatFactory", "setting.ini"); }
        }

        /// <summary>
        /// Reads the saved settings and creates the thumbnail folders.
        /// </summary>
        public static void LoadData()
        {
            settings.Clear();
            if (File.Exists(SettingFile))
            {
                foreach (string line in File.ReadAllLines(SettingFile))
                {
                    int index = line.IndexOf('=');
                    if (index > 0)
                    {
                        settings[line.Substring(0, index)] = line.Substring(index + 1);
                    }
                }
            }
            Directory.CreateDirectory(CutImageDirectory);
            Directory.CreateDirectory(ForamtImageDirectory);
            Directory.CreateDirectory(JoinImageDirectory);
        }

        /// <summary>
        /// True: closing the main window ends the program; false: it goes to the tray.
        /// </summary>
        public static bool IsExit
        {
            get { return Get("IsExit") == bool.TrueString; }
            set { Save("IsExit", value.ToString()); }
        }

        /// <summary>
        /// True: the written file is shown in Explorer when a job is done.
        /// </summary>
        public static bool IsSend
        {
            get { return Get("IsSend") == bool.TrueString; }
            set { Save("IsSend", value.ToString()); }
        }

        public static string ProjectFileFolder
        {
            get { return Get("ProjectFileFolder") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos), "FormatFactory"); }
        }

        /// <summary>
        /// Region code of the user's language, the system's until one is chosen.
        /// </summary>
        public static string Language
        {
            get { return Get("Language") ?? CultureInfo.CurrentUICulture.Name; }
        }

        public static string CutVideoDirectory
        {
            get { return Path.Combine(ProjectFileFolder, "Cut"); }
        }

        public static string ForamtVideoDirectory
        {
            get { return Path.Combine(ProjectFileFolder, "Format"); }
        }

        public static string CutImageDirectory
        {
            get { return Path.Combine(Path.GetTempPath(), "FormatFactory", "CutImage"); }
        }

        public static string ForamtImageDirectory
        {
            get { return Path.Combine(Path.GetTempPath(), "FormatFactory", "FormatImage"); }
        }

        public static string JoinImageDirectory
        {
            get { return Path.Combine(Path.GetTempPath(), "FormatFactory", "JoinImage"); }
        }

        public static void SetFolder(string folder)
        {
            Save("ProjectFileFolder", folder);
        }

        public static void SetLanguage(string language)
        {
            Save("Language", language);
        }

        /// <summary>
        /// A blank value counts as unset, so its default applies.
        /// </summary>
        private static string Get(string key)
        {
            return settings.TryGetValue(key, out string value) && !string.IsNullOrWhiteSpace(value) ? value : null;
        }

        private static void Save(string key, string value)
        {
            settings[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(SettingFile));
            File.WriteAllLines(SettingFile, settings.Select(s => s.Key + "=" + s.Value));
        }
    }
}
