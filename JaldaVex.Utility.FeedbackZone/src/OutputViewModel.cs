/*
 * Drives the output-buffer part of the feedback zone over the default CollectionView of
 * Model.MessageLines. Its commands clear, wrap, refresh and select buffers through the model,
 * search text, step between messages, and copy a message or go to its source. Stepping moves the
 * view's current item and mirrors it into Model.SelectedMessage, while CurrentChanged re-queries
 * the Prev/Next command states. Go-to-source requests come from the DoubleClick command or from
 * the view through the broker's InternalGotoSourceEvent topic, and leave through GotoSource, which
 * the broker publishes as FeedbackEvents.GotoSourceEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Events;
using ALVATRO.ToolPattern.Logging;
using ALVATRO.ToolPattern.Presentation;
using ALVATRO.ToolPattern.Presentation.Commands;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.Presentation.ViewModels;
using JaldaVex.Business;

namespace JaldaVex.Utility.FeedbackZone
{
    /// <summary>
    /// View model for the program feedback zone
    /// </summary>
    public class OutputViewModel : ViewModel<IController, OutputModelView>, ICloseAware
    {
        #region Properties

        /// <summary>
        /// Beware, only public event must be marked 
        /// </summary>
        public event EventHandler GotoSource;
        /// <summary>
        /// Raised only by AfterClose, with empty arguments.
        /// </summary>
        public event EventHandler Closed;
        public event EventHandler<CancelEventArgs> Closing;

        /// <summary>
        /// Wrapping mode bound by the message rows; it starts as NoWrap, is toggled by WrapOutput,
        /// and calls OnPropertyChanged on each set.
        /// </summary>
        public TextWrapping WrapMessage
        {
            get { return this._wrapMessage; }
            set { this._wrapMessage = value; base.OnPropertyChanged("WrapMessage"); }
        }

        private TextWrapping _wrapMessage = TextWrapping.NoWrap;

        #endregion

        /// <summary>
        /// The next events are internal... they have not been made public 
        /// because it would trigger a public event subscriber. 
        /// This is not the behavior wanted.
        /// </summary>
        public const string InternalGotoSourceEvent = "InternalGotoSourceEvent";
        /// <summary>
        /// View used for stepping and searching. It is first taken in InitializeComponent, which is
        /// also where the CurrentChanged handler is attached, and FindText replaces it.
        /// </summary>
        CollectionView collectionView;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="screenController"></param>
        /// <param name="model"></param>
        public OutputViewModel(Controller screenController, OutputModelView model, IEventBroker eventBroker)
            : base(screenController, model)
        {
            Requires.NotNull(eventBroker, "IEventBroker");
            // Subscribes under the same topic name the view publishes on, before Initialize runs.
            // GotoSource is then published for the rest of the program as
            // FeedbackEvents.GotoSourceEvent.
            eventBroker.RegisterSubscriber(InternalGotoSourceEvent, new EventHandler(InternalGotoSource));
            eventBroker.RegisterPublisher(JaldaVex.Business.FeedbackEvents.GotoSourceEvent, this, "GotoSource");
            Initialize();
        }

        #endregion


        #region Initialization


        /// <summary>
        /// Initialize the component for the screen
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();

            this.Commands.Add("ClearOutput",
              CommandModelFactory.Create<object>(ClearOutput));

            this.Commands.Add("WrapOutput",
              CommandModelFactory.Create<object>(WrapOutput));

            this.Commands.Add("PrevMessage",
                CommandModelFactory.Create<object>(PrevMessOutputCanExecute, PrevMessOutputExecuted));

            this.Commands.Add("NextMessage",
                CommandModelFactory.Create<object>(NextMessOutputCanExecute, NextMessOutputExecuted));

            this.Commands.Add("FindText",
                CommandModelFactory.Create<object>(FindText));

            this.Commands.Add("RefreshBufferList",
                CommandModelFactory.Create<object>(RefreshBufferList));

            this.Commands.Add("SelectBuffer",
                CommandModelFactory.Create<object>(SelectBuffer));

            this.Commands.Add("DoubleClick",
                CommandModelFactory.Create<object>(OnDoubleClickCommandExecuted));

            this.Commands.Add("CopyItem",
                CommandModelFactory.Create<object>(CopyItem));

            collectionView = CollectionViewSource.GetDefaultView(Model.MessageLines) as CollectionView;
            if (collectionView != null)
            {
                collectionView.CurrentChanged += new EventHandler(SelectionChanged);
            }
        }

        /// <summary>
        /// Re-queries PrevMessage and NextMessage whenever the view's current item changes.
        /// </summary>
        void SelectionChanged(object sender, EventArgs e)
        {
            this.Commands["PrevMessage"].RaiseCanExecuteChanged();
            this.Commands["NextMessage"].RaiseCanExecuteChanged();
        }

        private void CopyItem(object sender, ExecutedEventArgs<object> e)
        {
            if (Model.SelectedMessage != null)
            {
                // Only the message text is copied, and only when a message is selected.
                Clipboard.SetText(Model.SelectedMessage.Message);
            }
        }

        /// <summary>
        /// Double click on row in output zone --> goto source
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnDoubleClickCommandExecuted(object sender, ExecutedEventArgs<object> args)
        {
            // A parameter that is not a GridRecord, including null, does nothing.
            GridRecord record = args.Parameter as GridRecord;

            if (record != null)
            {
                // With no subscriber to GotoSource nothing is raised.
                EventHandler gotoSource = GotoSource;

                // The arguments carry the record's raw message, Context and Token directly,
                // without Model.PrepareGotoSourceArgs.
                GotoSourceEventArgs eventArgs = new GotoSourceEventArgs(record.GetRawMessage(), record.Context, record.Token);
                gotoSource?.Invoke(this, eventArgs);
            }
        }

        #endregion


        #region Screen events / commands

        /// <summary>
        /// Delegates to the model; this view model keeps no buffer state of its own.
        /// </summary>
        protected internal void RefreshBufferList(object sender, ExecutedEventArgs<object> args)
        {
            this.Model.RefreshOutputSources();
        }

        /// <summary>
        /// This method find, from the current position (or the beginning) the first line that contains the searchText
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void FindText(object sender, ExecutedEventArgs<object> args)
        {
            // The default view is fetched again on every search, so the search runs over whatever
            // collection Model.MessageLines currently returns.
            collectionView = CollectionViewSource.GetDefaultView(Model.MessageLines) as CollectionView;
            if (collectionView != null)
            {
                if (!string.IsNullOrEmpty(Model.SearchText))
                {
                    List<int> matchInLines = new List<int>();
                    int lineTmp = 0;
                    int currentIndex = -1;

                    // lineTmp counts every item, GridRecord or not, so each stored position is a
                    // view position. Unlike the error list, matches here are not checked against
                    // hidden categories.
                    foreach (object o in collectionView)
                    {
                        GridRecord lineTexte = o as GridRecord;
                        if (lineTexte != null)
                        {
                            if (lineTexte == Model.SelectedMessage) { currentIndex = lineTmp; }
                            if (lineTexte.MatchSearch(Model.SearchText))
                            {
                                matchInLines.Add(lineTmp);
                            }
                        }
                        lineTmp++;
                    }

                    if (matchInLines.Count != 0)
                    {
                        // With a selection and more than one match, it moves to the next match
                        // after the selection and wraps to the first. Example: matches [1, 4] with
                        // selection 4 gives nextIndex 5, which is greater than 4, so it goes to 1.
                        if (currentIndex >= 0 && matchInLines.Count > 1)
                        {
                            int nextIndex = currentIndex + 1;
                            if (nextIndex > matchInLines[matchInLines.Count - 1])
                            {
                                collectionView.MoveCurrentToPosition(matchInLines.ElementAt(0));
                                // The selection is read from Model.MessageLines at the same
                                // position the view was moved to.
                                Model.SelectedMessage = Model.MessageLines[matchInLines.ElementAt(0)];
                                return;
                            }

                            // FindIndex cannot return -1, because the wrap check above ensures the
                            // last match is at least nextIndex.
                            int index = matchInLines.FindIndex(x => x >= nextIndex);
                            collectionView.MoveCurrentToPosition(matchInLines[index]);
                            Model.SelectedMessage = Model.MessageLines[matchInLines[index]];
                            return;
                        }

                        // No selection in the view, or one match: the first match is taken.
                        collectionView.MoveCurrentToPosition(matchInLines.ElementAt(0));
                        Model.SelectedMessage = Model.MessageLines[matchInLines.ElementAt(0)];
                    }
                }
            }
        }


        /// <summary>
        /// return true if it is possible to go to the previous message before CurrentGridRow
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void PrevMessOutputCanExecute(object sender, CanExecuteEventArgs<object> args)
        {
            Requires.NotNull(args, "args");
            if (collectionView != null)
            {
                // Position -1, before the first item, and position 0 both disable Prev. With no
                // view the state is left untouched and a trace is written.
                if (collectionView.CurrentPosition <= 0)
                {
                    args.CanExecute = false;
                }
                else
                {
                    args.CanExecute = true;
                }
            }
            else
            {
                Logger.Trace("FeedBackZone", 0, 0,
                    Messages.InternalError, "");
            }
        }

        /// <summary>
        /// Select the previous message before CurrentGridRow
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void PrevMessOutputExecuted(object sender, ExecutedEventArgs<object> args)
        {
            Requires.NotNull(args, "args");
            if (collectionView != null)
            {
                // Stepping before the first item returns false; moving forward again restores the
                // first row, and the selection is unchanged.
                if (!collectionView.MoveCurrentToPrevious())
                {
                    collectionView.MoveCurrentToNext();
                }
                else
                {
                    Model.SelectedMessage = collectionView.CurrentItem as GridRecord;
                }
            }
        }


        /// <summary>
        /// return true if it is possible to go to the next message behind CurrentGridRow
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void NextMessOutputCanExecute(object sender, CanExecuteEventArgs<object> args)
        {
            Requires.NotNull(args, "args");
            if (collectionView != null)
            {
                // The last position disables Next; an empty view, where -1 equals 0 - 1, is
                // disabled as well.
                if (collectionView.CurrentPosition == (collectionView.Count - 1))
                {
                    args.CanExecute = false;
                }
                else
                {
                    args.CanExecute = true;
                }
            }
            else
            {
                Logger.Trace("FeedBackZone", 0, 0,
                    Messages.InternalError, "");
            }
        }

        /// <summary>
        /// Select the next message before CurrentGridRow
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void NextMessOutputExecuted(object sender, ExecutedEventArgs<object> args)
        {
            if (collectionView != null)
            {
                // Stepping past the last item returns false; moving back restores the last row.
                if (!collectionView.MoveCurrentToNext())
                {
                    collectionView.MoveCurrentToPrevious();
                }
                else
                {
                    Model.SelectedMessage = collectionView.CurrentItem as GridRecord;
                }
            }
        }


        protected internal void ClearOutput(object sender, ExecutedEventArgs<object> args)
        {
            Model.ClearBuffer();
        }

        protected internal void WrapOutput(object sender, ExecutedEventArgs<object> args)
        {
            // Wrap switches to NoWrap, and any other value switches to Wrap.
            this.WrapMessage = (this.WrapMessage == TextWrapping.Wrap) ? TextWrapping.NoWrap : TextWrapping.Wrap;
        }

        protected internal void SelectBuffer(object sender, ExecutedEventArgs<object> args)
        {
            Model.SelectBuffer();
        }

        /// <summary>
        /// event from the view to go to the source associated with a given output message
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected internal void InternalGotoSource(object sender, EventArgs args)
        {
            // Only requests whose sender is this view model's own View are forwarded. The buffer
            // index is turned into arguments by Model.PrepareGotoSourceArgs, and nothing happens
            // without a GotoSource subscriber or InternalGotoSourceEventArgs.
            if (sender == this.View)
            {
                if (GotoSource != null)
                {
                    InternalGotoSourceEventArgs evArgs = args as InternalGotoSourceEventArgs;
                    if (evArgs != null)
                    {
                        GotoSource(this, Model.PrepareGotoSourceArgs(evArgs.recordIndex));
                    }

                }
            }
        }

        #endregion

        #region ICloseAware Members

        public void AfterClose()
        {
            if (Closed != null)
            {
                Closed(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// This view model never vetoes closing.
        /// </summary>
        public bool CanClose()
        {
            return true;
        }

        #endregion
    }
}
