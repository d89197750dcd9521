// Stand-in for WPFLocalizeExtension's LocalizeDictionary: the one place that holds the culture the
// user interface shows. Setting Culture makes it the UI culture of the calling (UI) thread and of
// threads started later, which the program's resource lookups then use. Keys looked up through it
// (LocProxy) are read from the resources a dictionary name "BaseName, Assembly" gives; a key with no
// text is reported through MissingKeyEvent and shown as it is.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace WPFLocalizeExtension.Engine
{
    public class LocalizeDictionary
    {
        private static readonly LocalizeDictionary instance = new LocalizeDictionary();
        private readonly Dictionary<string, ResourceManager> dictionaries = new Dictionary<string, ResourceManager>();
        private CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

        public static LocalizeDictionary Instance
        {
            get { return instance; }
        }

        public event EventHandler<MissingKeyEventArgs> MissingKeyEvent;

        public CultureInfo Culture
        {
            get { return culture; }
            set
            {
                culture = value;
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
            }
        }

        /// <summary>The text of <paramref name="key"/> in the dictionary "BaseName, Assembly", in the current culture.</summary>
        public string GetLocalizedString(string dictionary, string key)
        {
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(dictionary))
            {
                return key;
            }

            ResourceManager resources;
            if (!dictionaries.TryGetValue(dictionary, out resources))
            {
                string[] parts = dictionary.Split(',');
                resources = new ResourceManager(parts[0].Trim(), Assembly.Load(parts[1].Trim()));
                dictionaries[dictionary] = resources;
            }

            string text = resources.GetString(key, culture);
            if (text == null)
            {
                EventHandler<MissingKeyEventArgs> handler = MissingKeyEvent;
                if (handler != null)
                {
                    handler(this, new MissingKeyEventArgs(key));
                }
                return key;
            }
            return text;
        }
    }

    public class MissingKeyEventArgs : EventArgs
    {
        public MissingKeyEventArgs(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }
}
