// Stand-in for WPFLocalizeExtension's LocExtension markup extension, as the graph view uses it in code:
// made with the text to show, it hands that text back as Key and is disposed after use.
using System;
using System.Windows.Markup;

namespace WPFLocalizeExtension.Extensions
{
    public class LocExtension : MarkupExtension, IDisposable
    {
        public LocExtension(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Key;
        }

        public void Dispose()
        {
            Key = null;
        }
    }
}
