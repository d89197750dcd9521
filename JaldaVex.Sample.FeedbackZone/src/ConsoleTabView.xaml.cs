using System.Windows.Controls;

namespace JaldaVex.Sample.FeedbackZone
{
  public partial class ConsoleTabView : UserControl
  {
    public ConsoleTabView()
    {
      InitializeComponent();
    }
  }
}
