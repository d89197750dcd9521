// Stand-in for WPFLocalizeExtension's (deprecated) LocProxy: an invisible element the graph-marker
// views declare (x:Name="locProxy") and never set or read; it has no content and takes no space.
using System.Windows;

namespace WPFLocalizeExtension.Deprecated.Engine
{
    public class LocProxy : FrameworkElement
    {
    }
}
