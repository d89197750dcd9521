/*
 * Hosts the error grid and publishes go-to-source requests. The constructor registers the
 * internalGotoSource event with the event broker as "InternalGotoSourceEvent" before loading the
 * XAML. GotoSource raises that event with a buffer index. Page Up and Page Down on the grid are
 * sent to the first ScrollViewer found inside it.
 */
using JaldaVex.Presentation.Views;
using JaldaVex.Utility.FeedbackZone.Views;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Input;
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Events;

namespace JaldaVex.Utility.FeedbackZone
{
   public partial class ErrorView : UserControl, IFeedbackView
   {
      public event EventHandler internalGotoSource;

      public ErrorView(IEventBroker eventBroker)
      {
         Requires.NotNull(eventBroker, "IEventBroker");

         eventBroker.RegisterPublisher("InternalGotoSourceEvent", this, "internalGotoSource");

         this.InitializeComponent();
      }

      public void GotoSource(int bufferIndex)
      {
         // With no subscribers the event is null, so it is only raised when a handler exists.
         if (internalGotoSource != null)
         {
            internalGotoSource(this, new InternalGotoSourceEventArgs(bufferIndex));
         }
      }

      private void ErrorGridControl_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         // The search returns null if the grid has no ScrollViewer of exactly that type.
         var scroll = ErrorGridControl.GetVisualChild<ScrollViewer>();

         if (e.Key == Key.Prior)
         {
            scroll.PageUp();
         }

         if (e.Key == Key.Next)
         {
            scroll.PageDown();
         }
      }
   }
}
