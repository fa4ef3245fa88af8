/*
 * Gives static, name-based access to the application's user settings. It keeps recent files as one
 * semicolon-joined string, newest first, and also holds the last file and the FFmpeg path. Writes
 * stay in memory until Save is called.
 */
using MediaConfig2.Entities;
using MediaConfig2.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace MediaConfig2.UiComponents
{
    public class SettingsProvider
    {
        /// <summary>
        /// The indexer forwards to Settings.Default. A name with no defined setting makes
        /// ApplicationSettingsBase throw.
        /// </summary>
        public class SettingsManager
        {
            public object this[string name]
            {
                get
                {
                    return MediaConfig2.Properties.Settings.Default[name];
                }
                set
                {
                    MediaConfig2.Properties.Settings.Default[name] = value;
                }
            }
        }

        public static readonly SettingsManager Settings;

        static SettingsProvider()
        {
            Settings = new SettingsManager();
        }

        /// <summary>
        /// Moves or adds the name to the front and drops its older copy. The list has no length
        /// cap. For example, "b;a" plus "a" becomes "a;b". Null or empty names are ignored.
        /// </summary>
        public static void AddRecentFile(string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                return;
            }

            var files = GetRecentFiles();
            // If the name is already first, the method returns without writing, so the stored
            // string stays the same.
            if (files.Length > 0)
            {
                if (files[0] == fileName)
                {
                    return;
                }
            }

            var newFileList = new List<string>() { fileName };
            foreach (var file in files)
            {
                if (file != fileName)
                {
                    newFileList.Add(file);
                }
            }
            Settings["RecentFiles"] = String.Join(";", newFileList);
        }

        /// <summary>
        /// Returns an empty array when nothing is stored, because splitting an empty string would
        /// give one empty entry.
        /// </summary>
        public static string[] GetRecentFiles()
        {
            if (String.IsNullOrEmpty(((string)Settings["RecentFiles"])))
            {
                return new string[0];
            }

            return ((string)Settings["RecentFiles"]).Split(';');
        }

        public static void ClearRecentFiles()
        {
            Settings["RecentFiles"] = "";
        }

        public static string LastFile
        {
            get
            {
                return (string)Settings["LastFile"];
            }
            set
            {
                Settings["LastFile"] = value;
            }
        }

        public static List<WindowSettingsData> GetOpenForms()
        {
            var list = new List<WindowSettingsData>();

            var forms = (string)Settings["OpenForms"];

            return list;
        }

        public static string FFmpegPath
        {
            get
            {
                return (string)Settings["FFmpegPath"];
            }
            set
            {
                Settings["FFmpegPath"] = value;
            }
        }

        /// <summary>
        /// Writes all changed user settings to storage; nothing before this is kept after the app
        /// exits.
        /// </summary>
        public static void Save()
        {
            MediaConfig2.Properties.Settings.Default.Save();
        }
    }
}
