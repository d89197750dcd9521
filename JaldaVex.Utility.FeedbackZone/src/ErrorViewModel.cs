/*
 * Drives the error list of the feedback zone over the default CollectionView of
 * Model.MessageLines. Its commands filter by category, sort by column, search text, step between
 * messages, copy a message and go to its source. Searching and stepping move the view's current
 * item and copy it into Model.SelectedMessage, and the view's CurrentChanged re-queries the
 * Prev/Next command states. Go-to-source requests arrive from the DoubleClick command or, through
 * the event broker's InternalGotoSourceEvent topic, from the view. They leave through GotoSource,
 * which the broker publishes as FeedbackEvents.GotoSourceEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.Events;
using ALVATRO.ToolPattern.Logging;
using ALVATRO.ToolPattern.Presentation;
using ALVATRO.ToolPattern.Presentation.Commands;
using ALVATRO.ToolPattern.Presentation.ViewModels;
using JaldaVex.Business;

namespace JaldaVex.Utility.FeedbackZone
{
    /// <summary>
    /// View model for the program feedback zone
    /// </summary>
    public class ErrorViewModel : ViewModel<IController, ErrorModelView>, ICloseAware
    {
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
        /// Height bound by the view; it starts at 300 and calls OnPropertyChanged on each set, even
        /// when the value is unchanged.
        /// </summary>
        public int ScreenHeight
        {
            get
            {
                return this._screenHeight;
            }
            set
            {
                this._screenHeight = value;
                base.OnPropertyChanged("ScreenHeight");
            }
        }

        private int _screenHeight = 300;



        /// <summary>
        /// The next events are internal... they have not been made public 
        /// because it would trigger a public event subscriber. 
        /// This is not the behavior wanted.
        /// </summary>
        public static readonly string InternalContextualMenuEvent = "InternalContextualMenuEvent";

        /// <summary>
        /// Default view of Model.MessageLines, taken in InitializeComponent. Its filter, sort order
        /// and current item are shared by every command below. It stays null when the default view
        /// is not a CollectionView, which turns filtering, sorting, searching and stepping into
        /// no-ops.
        /// </summary>
        CollectionView collectionView;

        #region Constructor

        /// <summary>
        /// Registration comes before Initialize. InternalGotoSource listens on the topic name the
        /// view publishes under, and GotoSource is published under FeedbackEvents.GotoSourceEvent,
        /// so broker subscribers elsewhere receive its go-to-source requests.
        /// </summary>
        public ErrorViewModel(Controller screenController, ErrorModelView model, IEventBroker eventBroker)
            : base(screenController, model)
        {
            Requires.NotNull(eventBroker, "eventBroker");
            eventBroker.RegisterSubscriber("InternalGotoSourceEvent", new EventHandler(InternalGotoSource));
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

            this.Commands.Add("ToggleErrors",
              CommandModelFactory.Create<object>(ToggleErrors));

            this.Commands.Add("ToggleWarnings",
              CommandModelFactory.Create<object>(ToggleWarnings));

            this.Commands.Add("ToggleInformations",
              CommandModelFactory.Create<object>(ToggleInformations));

            this.Commands.Add("FindText",
              CommandModelFactory.Create<object>(FindText));

            this.Commands.Add("DoubleClick",
                CommandModelFactory.Create<object>(OnDoubleClickCommandExecuted));

            this.Commands.Add("SortColumn",
                CommandModelFactory.Create<object>(OnSortColumnCommandExecuted));

            this.Commands.Add("PrevMessage",
                CommandModelFactory.Create<object>(PrevMessErrorCanExecute, PrevMessErrorExecuted));

            this.Commands.Add("NextMessage",
                CommandModelFactory.Create<object>(NextMessErrorCanExecute, NextMessErrorExecuted));

            this.Commands.Add("CopyItem",
                CommandModelFactory.Create<object>(CopyItem));

            collectionView = CollectionViewSource.GetDefaultView(Model.MessageLines) as CollectionView;
            if (collectionView != null)
            {
                collectionView.CurrentChanged += new EventHandler(SelectionChanged);
            }
        }

        /// <summary>
        /// Handler for the view's CurrentChanged; it makes PrevMessage and NextMessage re-evaluate
        /// their CanExecute, so the buttons follow the current position.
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
                // Joins error number, message text, origin target name, line and column with
                // single spaces into one clipboard line. Nothing is copied when no message is
                // selected.
                Clipboard.SetText(Model.SelectedMessage.ErrorNumber + " " + Model.SelectedMessage.Message + " " + Model.SelectedMessage.OriginTargetName + " " + Model.SelectedMessage.Line + " " + Model.SelectedMessage.Column);
            }
        }

        /// <summary>
        /// Double click on row in output zone --> goto source
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnDoubleClickCommandExecuted(object sender, ExecutedEventArgs<object> args)
        {
            // The command parameter is expected to be the clicked row's GridRecord; any other
            // parameter, or null, does nothing.
            GridRecord record = args.Parameter as GridRecord;

            if (record != null)
            {
                // GotoSource is taken into a local before the call; with no subscriber nothing is
                // raised.
                EventHandler gotoSource = GotoSource;

                // The arguments carry the record's raw message, Context and Token directly,
                // whereas the broker path in InternalGotoSource builds them through
                // Model.PrepareGotoSourceArgs.
                GotoSourceEventArgs eventArgs = new GotoSourceEventArgs(record.GetRawMessage(), record.Context, record.Token);
                gotoSource?.Invoke(this, eventArgs);
            }
        }

        /// <summary>
        /// Sorts the view by the column name given as the parameter; clearing before adding keeps
        /// at most one sort description in place.
        /// </summary>
        private void OnSortColumnCommandExecuted(object sender, ExecutedEventArgs<object> args)
        {
            string columnName = (string)args.Parameter;
            if (collectionView != null)
            {
                ListSortDirection d = ListSortDirection.Ascending; //Sort ascending by default
                // With one existing sort, the new direction is the inverse of that sort's
                // direction, whatever column it was on. Example: after Line ascending, clicking
                // Line or Message both give descending. With no sort the direction stays
                // ascending.
                if (collectionView.SortDescriptions.Count == 1)
                {
                    d = collectionView.SortDescriptions[0].Direction;
                    d = d == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                }
                collectionView.SortDescriptions.Clear();
                collectionView.SortDescriptions.Add(new SortDescription(columnName, d));
            }
        }

        #endregion


        #region Screen events / commands

        /// <summary>
        /// Each toggle flips one visibility flag and then reassigns the same Filter delegate.
        /// Setting CollectionView.Filter refreshes the view, so every item is re-run through Filter
        /// against the current Model.HiddenCategories.
        /// </summary>
        protected void ToggleErrors(object sender, ExecutedEventArgs<object> args)
        {
            Model.ErrorsVisible = !Model.ErrorsVisible;

            if (collectionView != null)
            {
                collectionView.Filter = Filter;
            }
        }

        protected void ToggleWarnings(object sender, ExecutedEventArgs<object> args)
        {
            Model.WarningsVisible = !Model.WarningsVisible;

            if (collectionView != null)
            {
                collectionView.Filter = Filter;
            }
        }

        protected void ToggleInformations(object sender, ExecutedEventArgs<object> args)
        {
            Model.InformationsVisible = !Model.InformationsVisible;

            if (collectionView != null)
            {
                collectionView.Filter = Filter;
            }
        }

        /// <summary>
        /// Keeps a record whose Category is not hidden. Each hidden name blanks its own comparison
        /// string, so only the remaining names can match. Example: HiddenCategories = [Warning]
        /// sets filterWarning to empty, so Error and Information records pass and Warning records
        /// are dropped. Items that are not GridRecord are always dropped.
        /// </summary>
        private bool Filter(object item)
        {
            GridRecord records = item as GridRecord;
            if (records == null)
            {
                return false;
            }
            List<string> HiddenCategories = Model.HiddenCategories;

            string filterInformation = "Information";
            string filterWarning = "Warning";
            string filterError = "Error";
            foreach (string notVisibleCateg in HiddenCategories)
            {
                switch (notVisibleCateg)
                {
                    case "Error":
                        filterError = String.Empty;
                        break;
                    case "Warning":
                        filterWarning = String.Empty;
                        break;
                    case "Information":
                        filterInformation = String.Empty;
                        break;
                    default:
                        break;
                }
            }

            // Zero entries keeps every record and three entries drops every record. Both cases are
            // decided by the list's count, not by which names it holds.
            if (HiddenCategories.Count == 0)
            {
                //All
                return true;
            }
            else if (HiddenCategories.Count == 3)
            {
                //Nothing
                return false;
            }
            else
            {
                return records.Category == filterInformation || records.Category == filterError || records.Category == filterWarning;
            }
        }

        /// <summary>
        /// event from the view to go to the source associated with a given output message
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected internal void InternalGotoSource(object sender, EventArgs args)
        {
            // The broker delivers this topic from any publisher, so only requests whose sender is
            // this view model's own View are handled. The record index is turned into go-to-source
            // arguments by Model.PrepareGotoSourceArgs. Nothing happens when GotoSource has no
            // subscriber or the arguments are not InternalGotoSourceEventArgs.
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


        /// <summary>
        /// This method find, from the current position (or the beginning) the first line that contains the searchText
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void FindText(object sender, ExecutedEventArgs<object> args)
        {
            if (collectionView != null)
            {
                // An empty or null search text does nothing and leaves the selection as it is.
                if (!string.IsNullOrEmpty(Model.SearchText))
                {
                    List<int> matchInLines = new List<int>();
                    int lineTmp = 0;
                    int currentIndex = -1;

                    // Walks the view in its current filtered and sorted order. lineTmp counts only
                    // GridRecord items and collects the positions whose text matches and whose
                    // category is not hidden. currentIndex becomes the selected message's
                    // position, or stays -1 when the selection is not in the view.
                    foreach (object o in collectionView)
                    {
                        GridRecord lineTexte = o as GridRecord;
                        if (lineTexte != null)
                        {
                            if (lineTexte == Model.SelectedMessage) { currentIndex = lineTmp; }
                            if (lineTexte.MatchSearch(Model.SearchText) && !Model.HiddenCategories.Contains(lineTexte.Category))
                            {
                                matchInLines.Add(lineTmp);
                            }
                            lineTmp++;
                        }
                    }

                    if (matchInLines.Count != 0)
                    {
                        // With a selection and more than one match, it moves to the first match
                        // after the selection and wraps to the first match once past the last.
                        // Example: matches [2, 5, 9] with selection 5 gives 9; with selection 9,
                        // nextIndex 10 is greater than 9, so it wraps to 2.
                        if (currentIndex >= 0 && matchInLines.Count > 1)
                        {
                            int nextIndex = currentIndex + 1;
                            if (nextIndex > matchInLines[matchInLines.Count - 1])
                            {
                                collectionView.MoveCurrentToPosition(matchInLines.ElementAt(0));
                                Model.SelectedMessage = collectionView.CurrentItem as GridRecord;
                                return;
                            }

                            // FindIndex cannot return -1 here, because the wrap check above
                            // guarantees the last match is at least nextIndex.
                            int index = matchInLines.FindIndex(x => x >= nextIndex);
                            collectionView.MoveCurrentToPosition(matchInLines[index]);
                            Model.SelectedMessage = collectionView.CurrentItem as GridRecord;
                            return;
                        }

                        // No selection in the view, or only one match: the first match is
                        // selected, which can be the already selected message.
                        collectionView.MoveCurrentToPosition(matchInLines.ElementAt(0));
                        Model.SelectedMessage = collectionView.CurrentItem as GridRecord;
                    }
                }
            }
        }

        /// <summary>
        /// return true if it is possible to go to the previous message before CurrentGridRow
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void PrevMessErrorCanExecute(object sender, CanExecuteEventArgs<object> args)
        {
            Requires.NotNull(args, "args");
            if (collectionView != null)
            {
                // CurrentPosition is -1 before the first item and 0 on it, so both disable Prev.
                // With no view, CanExecute is left untouched and only a trace is written.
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
        protected void PrevMessErrorExecuted(object sender, ExecutedEventArgs<object> args)
        {
            Requires.NotNull(args, "args");
            if (collectionView != null)
            {
                // MoveCurrentToPrevious returns false after stepping before the first item.
                // Stepping forward again puts the current item back on the first row, and
                // Model.SelectedMessage is not changed.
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
        protected void NextMessErrorCanExecute(object sender, CanExecuteEventArgs<object> args)
        {
            Requires.NotNull(args, "args");
            if (collectionView != null)
            {
                // Only the last position disables Next. In an empty view, CurrentPosition -1
                // equals Count - 1 = -1, so it is disabled too. In a non-empty view with no
                // current item, at -1, it stays enabled.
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
        protected void NextMessErrorExecuted(object sender, ExecutedEventArgs<object> args)
        {
            if (collectionView != null)
            {
                // MoveCurrentToNext returns false after stepping past the last item; stepping back
                // restores the last row without touching Model.SelectedMessage.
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
