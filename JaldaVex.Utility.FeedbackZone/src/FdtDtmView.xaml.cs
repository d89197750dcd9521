/*
 * Code-behind of a feedback grid view. It publishes its internalGotoSource event on the event
 * broker under the InternalGotoSourceEvent topic that the view models subscribe to, and GotoSource
 * raises that event with a buffer index. It also turns Page Up and Page Down in the output grid
 * into page scrolls of the grid's inner ScrollViewer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ALVATRO.ToolPattern.Events;
using JaldaVex.Presentation.Views;
using JaldaVex.Utility.FeedbackZone.Views;

#pragma warning disable 1591

namespace JaldaVex.Utility.FeedbackZone
{
    public partial class FdtDtmView : UserControl, IFeedbackView
    {
        #region Constructor

        public FdtDtmView(IEventBroker eventBroker)
        {
            ALVATRO.ToolPattern.Requires.NotNull(eventBroker, "IEventBroker");
            // The topic name and the event name passed as a string must match the view models'
            // subscription and the internalGotoSource event declared below.
            eventBroker.RegisterPublisher("InternalGotoSourceEvent", this, "internalGotoSource");
            this.InitializeComponent();
        }
        #endregion


        #region DLL Find text management
        /// <summary>
        /// The index is passed on unchanged; with no subscriber nothing is raised.
        /// </summary>
        public void GotoSource(int bufferIndex)
        {
            if (internalGotoSource != null)
            {
                internalGotoSource(this, new InternalGotoSourceEventArgs(bufferIndex));
            }
        }
        #endregion

        /// <summary>
        /// Handled in the preview phase with e.Handled left unset, so the key keeps routing after
        /// the scroll.
        /// </summary>
        private void OutputGridControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            ScrollViewer scrollViewer = OutputGridControl.GetVisualChild<ScrollViewer>() as ScrollViewer;

            if (e.Key == Key.PageUp)
            {
                scrollViewer.PageUp();
            }

            if (e.Key == Key.PageDown)
            {
                scrollViewer.PageDown();
            }
        }

        public event EventHandler internalGotoSource;
    }
}
