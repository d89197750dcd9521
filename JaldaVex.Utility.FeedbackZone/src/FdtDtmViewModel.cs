/*
 * Runs the feedback zone's message list. Named commands map to handlers here, and the default
 * collection view over Model.MessageLines tracks the current line, so that search and
 * previous/next navigation move that view and keep Model.SelectedMessage in step with it. The
 * event broker delivers the internal goto-source event, and this class republishes it as
 * GotoSource with arguments built by the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using JaldaVex.Business;
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.Events;
using ALVATRO.ToolPattern.Presentation;
using ALVATRO.ToolPattern.Presentation.Commands;
using ALVATRO.ToolPattern.Presentation.ViewModels;

namespace JaldaVex.Utility.FeedbackZone
{
    /// <summary>
    /// View model of the feedback zone.
    /// </summary>
    public class FdtDtmViewModel : ViewModel<IController, FdtDtmModelView>, ICloseAware
    {
        /// <summary>
        /// Default view over Model.MessageLines, set in InitializeComponent; if the default view is
        /// not a CollectionView it stays null, and search and navigation then do nothing.
        /// </summary>
        private CollectionView collectionView; 

        /// <summary>
        /// Broker event name; the constructor subscribes InternalGotoSource to it, so whatever
        /// raises it must use this same string.
        /// </summary>
        public static readonly string InternalGotoSourceEvent = "InternalGotoSourceEvent";

        ///<summary> Gets or sets Wrap Message. </summary>
        public TextWrapping WrapMessage 
        { 
            get { return _wrapMessage; } 
            set 
            { 
                _wrapMessage = value;
                OnPropertyChanged("WrapMessage");
            } 
        }
        private TextWrapping _wrapMessage = TextWrapping.NoWrap;

        /// <summary> Event occurring when a line has been selected for display </summary>
        public event EventHandler GotoSource;

        /// The feedback zone view model has been closed. Allows the owner of the workbench
        /// to update the UI if needed
        public event EventHandler Closed;

        public event EventHandler<CancelEventArgs> Closing;

        /// <summary>
        /// The subscriber and publisher are registered with the broker before Initialize runs; a
        /// null eventBroker fails the Requires check before anything is registered.
        /// </summary>
        public FdtDtmViewModel(Controller screenController, FdtDtmModelView model, IEventBroker eventBroker) : base(screenController, model)
        {
            Requires.NotNull(eventBroker, "eventBroker");
            eventBroker.RegisterSubscriber(InternalGotoSourceEvent, InternalGotoSource);
            eventBroker.RegisterPublisher(FeedbackEvents.GotoSourceEvent, this, "GotoSource");
            Initialize();
        }

        /// <summary>
        /// PrevMessage and NextMessage take can-execute handlers that read
        /// collectionView.CurrentPosition, so the CurrentChanged hook below makes them re-query
        /// each time the current line moves.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();

            Commands.Add("FindText", CommandModelFactory.Create<object>(FindText));
            Commands.Add("ClearOutput", CommandModelFactory.Create<object>(ClearOutput));
            Commands.Add("WrapOutput", CommandModelFactory.Create<object>(WrapOutput));
            Commands.Add("PrevMessage", CommandModelFactory.Create<object>(PrevMessOutputCanExecute, PrevMessOutputExecuted));
            Commands.Add("NextMessage", CommandModelFactory.Create<object>(NextMessOutputCanExecute, NextMessOutputExecuted));
            Commands.Add("RefreshBufferList", CommandModelFactory.Create<object>(RefreshBufferList));
            Commands.Add("SelectBuffer", CommandModelFactory.Create<object>(SelectBuffer));
            Commands.Add("CopyItem", CommandModelFactory.Create<object>(CopyItem));

            collectionView = CollectionViewSource.GetDefaultView(Model.MessageLines) as CollectionView;

            if (collectionView != null)
            {
                collectionView.CurrentChanged += SelectionChanged;
            }
        }

        private void SelectionChanged(object sender, EventArgs e)
        {
            Commands["PrevMessage"].RaiseCanExecuteChanged();
            Commands["NextMessage"].RaiseCanExecuteChanged();
        }

        private void CopyItem(object sender, ExecutedEventArgs<object> e)
        {
            if (Model.SelectedMessage != null) {
                Clipboard.SetText(Model.SelectedMessage.Message);
            }
        }

        protected void RefreshBufferList(object sender, ExecutedEventArgs<object> args)
        {
            Model.RefreshOutputSources();
        }
        /// <summary>
        /// Searches for next occurence of the string the user has put in the search field
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="args">unused</param>
        protected void FindText(object sender, ExecutedEventArgs<object> args)
        {
            if (collectionView != null && !string.IsNullOrEmpty(Model.SearchText))
            {
                List<int> matchingIndexes = new List<int>();

                var currentIndex = 0;

                var selectedIndex = -1;

                foreach (var item in collectionView)
                {
                    var gridRecord = item as GridRecord;

                    if (gridRecord != null)
                    {
                        if (gridRecord == Model.SelectedMessage)
                        {
                            selectedIndex = currentIndex;
                        }

                        if (gridRecord.MatchSearch(Model.SearchText))
                        {
                            matchingIndexes.Add(currentIndex);
                        }

                        currentIndex++;
                    }
                }

                if (matchingIndexes.Any())
                {
                    if (selectedIndex >= 0 && matchingIndexes.Count > 1)
                    {
                        var nextIndex = selectedIndex + 1;
                        
                        // The selection is at or past the last match, so the search wraps round to
                        // the first one.
                        if (nextIndex > matchingIndexes[matchingIndexes.Count - 1])
                        {
                            collectionView.MoveCurrentToPosition(matchingIndexes.ElementAt(0));
                            Model.SelectedMessage = Model.MessageLines[matchingIndexes.ElementAt(0)];
                        }
                        else
                        {
                            // This always finds a match, because the check above proves the last
                            // match is at or after nextIndex.
                            var position = matchingIndexes.FindIndex(x => x >= nextIndex);
                            collectionView.MoveCurrentToPosition(matchingIndexes[position]);
                            Model.SelectedMessage = Model.MessageLines[matchingIndexes[position]];
                        }
                    }
                    else
                    {
                        collectionView.MoveCurrentToPosition(matchingIndexes.ElementAt(0));
                        Model.SelectedMessage = Model.MessageLines[matchingIndexes.ElementAt(0)];
                    }
                }
                
            }

        }
        /// <summary>
        /// Disabled on the first line and also when nothing is current (position -1); with no view
        /// only a trace is logged and CanExecute keeps its default.
        /// </summary>
        protected void PrevMessOutputCanExecute(object sender, CanExecuteEventArgs<object> args)
        {
            Requires.NotNull(args, "args");
            if (collectionView != null)
                if (collectionView.CurrentPosition <= 0)
                    args.CanExecute = false;
                else
                    args.CanExecute = true;
            else
                ALVATRO.ToolPattern.Logging.Logger.Trace("FeedBackZone", 0, ALVATRO.ToolPattern.Core.Logging.TracingLevel.Low, Messages.InternalError, "");
        }

        protected void PrevMessOutputExecuted(object sender, ExecutedEventArgs<object> args)
        {
            Requires.NotNull(args, "args");

            if (collectionView != null)
            {
                // MoveCurrentToPrevious returns false once it steps before the first item; moving
                // next puts the view back on that first item, and the selection is left unchanged.
                if (!collectionView.MoveCurrentToPrevious())
                    collectionView.MoveCurrentToNext();
                else
                    Model.SelectedMessage = collectionView.CurrentItem as GridRecord;
            }
        }

        protected void NextMessOutputCanExecute(object sender, CanExecuteEventArgs<object> args)
        {
            Requires.NotNull(args, "args");
            // On an empty view Count - 1 and CurrentPosition are both -1, so the command is
            // disabled.
            if (collectionView != null)
                if (collectionView.CurrentPosition == collectionView.Count - 1)
                    args.CanExecute = false;
                else
                    args.CanExecute = true;
            else
                ALVATRO.ToolPattern.Logging.Logger.Trace("FeedBackZone", 0, ALVATRO.ToolPattern.Core.Logging.TracingLevel.Low, Messages.InternalError, "");
        }

        protected void NextMessOutputExecuted(object sender, ExecutedEventArgs<object> args)
        {
            if (collectionView != null)
            {
                // Stepping past the last item is undone the same way, leaving the view on the last
                // line.
                if (!collectionView.MoveCurrentToNext())
                    collectionView.MoveCurrentToPrevious();
                else
                    Model.SelectedMessage = collectionView.CurrentItem as GridRecord;
            }
        }

        protected void ClearOutput(object sender, ExecutedEventArgs<object> args)
        {
            Model.ClearBuffer();
        }

        protected void WrapOutput(object sender, ExecutedEventArgs<object> args)
        {
            // Each call flips between Wrap and NoWrap; the setter raises WrapMessage changed for
            // the binding.
            WrapMessage = TextWrapping.Wrap == WrapMessage ? TextWrapping.NoWrap : TextWrapping.Wrap;
        }

        protected void SelectBuffer(object sender, ExecutedEventArgs<object> args)
        {
            Model.SelectBuffer();
        }
        /// <summary>
        /// Only events raised by this view model's own View are forwarded, and only while
        /// GotoSource has subscribers; arguments of any other type are ignored, and null arguments
        /// fail the Requires check.
        /// </summary>
        protected internal void InternalGotoSource(object sender, EventArgs args)
        {
            Requires.NotNull(args, "args");
            
            if (sender == View && GotoSource != null)
            {
                var fe_args = args as InternalGotoSourceEventArgs;
                
                if (fe_args != null)
                    GotoSource(this, Model.PrepareGotoSourceArgs(fe_args.recordIndex));
            }
        }

        public void AfterClose()
        {
            // Raised after the workbench closes the zone so its owner can update the UI.
            if (Closed != null)
                Closed(this, new EventArgs());
        }

        public bool CanClose()
        {
            // Closing is never vetoed here.
            return true;
        }
    }
}
