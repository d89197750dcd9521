// Stand-in for WPFLocalizeExtension's LocalizeDictionary: the one place that holds the culture the
// user interface shows. Setting Culture makes it the UI culture of the calling (UI) thread and of
// threads started later, which the program's resource lookups then use. MissingKeyEvent is where a
// key with no translation would be reported; no caller here looks keys up through this dictionary
// (the program's texts come from its own Translation resources), so nothing raises it.
using System;
using System.Globalization;
using System.Threading;

namespace WPFLocalizeExtension.Engine
{
    public class LocalizeDictionary
    {
        private static readonly LocalizeDictionary instance = new LocalizeDictionary();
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
