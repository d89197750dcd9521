// Stand-in for WPFLocalizeExtension's (deprecated) LocProxy: an invisible element that turns a resource
// key (Source) into its text (Result) in LocalizeDictionary's culture. Dictionary names the resources
// the key is looked up in, as "BaseName, Assembly". The graph-marker views bind their label to Result.
using System.Windows;
using WPFLocalizeExtension.Engine;

namespace WPFLocalizeExtension.Deprecated.Engine
{
    public class LocProxy : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(string), typeof(LocProxy), new PropertyMetadata(null, OnKeyChanged));

        public static readonly DependencyProperty DictionaryProperty =
            DependencyProperty.Register("Dictionary", typeof(string), typeof(LocProxy), new PropertyMetadata(null, OnKeyChanged));

        private static readonly DependencyPropertyKey ResultPropertyKey =
            DependencyProperty.RegisterReadOnly("Result", typeof(string), typeof(LocProxy), new PropertyMetadata(null));

        public static readonly DependencyProperty ResultProperty = ResultPropertyKey.DependencyProperty;

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public string Dictionary
        {
            get { return (string)GetValue(DictionaryProperty); }
            set { SetValue(DictionaryProperty, value); }
        }

        public string Result
        {
            get { return (string)GetValue(ResultProperty); }
        }

        private static void OnKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LocProxy proxy = (LocProxy)d;
            proxy.SetValue(ResultPropertyKey, LocalizeDictionary.Instance.GetLocalizedString(proxy.Dictionary, proxy.Source));
        }
    }
}
