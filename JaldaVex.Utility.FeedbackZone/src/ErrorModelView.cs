using JaldaVex.Business;
using JaldaVex.Business.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using JaldaVex.Utility.FeedbackZone;
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Events;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Logging;
using ALVATRO.ToolPattern.Presentation;
using ALVATRO.ToolPattern.Presentation.Data;

namespace JaldaVex.Utility.FeedbackZone
{
    /// <summary>
    /// Error messages H=model view. This model view must always be initialised with an IFeedbackProvider that has 1 and only 1 buffer:
    /// THE error buffer defined by the workbench
    /// </summary>
    public class ErrorModelView : ModelView
    {
        #region service providers

        /// <summary>
        /// UI Localization service
        /// </summary>
        private readonly ILocalizationProvider _localizationProvider;

        #endregion

        #region members

        /// <summary>
        /// The event broker for the Error model view
        /// </summary>
        private readonly IEventBroker _eventBroker;

        /// <summary>
        /// The error feedback provider.
        /// Holds THE unique feedback buffer for errors that will be updated by the ErrorListModelView.
        /// </summary>
        private IFeedbackProvider _errorFeedbackProvider;

        /// <summary>
        /// If we display errors or not
        /// </summary>
        private bool _errorsVisible = true;

        /// <summary>
        /// If we display warnings or not
        /// </summary>
        private bool _warningsVisible = true;

        /// <summary>
        /// If we display informations or not
        /// </summary>
        private bool _informationsVisible = true;

        /// <summary>
        /// The filter text used to refine the output
        /// </summary>
        private string _searchText = string.Empty;

        /// <summary>
        /// A list of FeedbackCategory that should be filtered
        /// </summary>
        private List<string> hiddenCategories;

        /// <summary>
        /// The grid record delegate to be called when adding a new line in the grid.
        /// GridRecordDelegate is member of the ErrorModelView class (Visibility must be public)
        /// </summary>
        private GridRecordDelegate _theGridRecordDelegate;

        /// <summary>
        /// Message lines bound to the UI grid
        /// </summary>
        private ObservableCollection<GridRecord> messageLines;

        #endregion

        #region public properties

        /// <summary>
        /// Static number to generated unique Token for messages with null token.
        /// </summary>
        public static int ErrorSequenceNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the number of errors.
        /// </summary>
        public int numberErrors
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the number of warnings.
        /// </summary>
        public int numberWarnings
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the number of informations.
        /// </summary>
        public int numberInformations
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the list of feedback categories that should be filtered.
        /// </summary>
        public List<string> HiddenCategories
        {
            get { return hiddenCategories; }
        }

        /// <summary>
        /// Gets or sets the string formatted NumberErrors.
        /// The getter returns the NumberErrors value.
        /// </summary>
        public string NumberErrors
        {
            get
            {
                try
                {
                    // A missing resource or a bad format string is swallowed, and the getter
                    // returns null, so the bound label shows nothing and binding is not broken.
                    var res = string.Format(
                       CultureInfo.CurrentCulture,
                       _localizationProvider.GetString(
                           "http://zallanex-electric.com/workbench/localization/FeedbackZoneResources",
                           "NbErrorsMsg",
                           CultureInfo.CurrentCulture),
                       numberErrors.ToString(CultureInfo.CurrentCulture));

                    return res;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the string formatted NumberWarnings.
        /// The getter returns the NumberWarnings value.
        /// </summary>
        public string NumberWarnings
        {
            get
            {
                try
                {
                    var res = string.Format(
                       CultureInfo.CurrentCulture,
                       _localizationProvider.GetString(
                           "http://zallanex-electric.com/workbench/localization/FeedbackZoneResources",
                           "NbWarningsMsg",
                           CultureInfo.CurrentCulture),
                       numberWarnings.ToString(CultureInfo.CurrentCulture));

                    return res;
                }
                catch (Exception)
                {
                    return null;
                }
            }

        }

        /// <summary>
        /// Gets or sets the string formatted NumberInformations.
        /// The getter returns the NumberInformations value.
        /// </summary>
        public string NumberInformations
        {
            get
            {
                try
                {
                    var res = string.Format(
                       CultureInfo.CurrentCulture,
                       _localizationProvider.GetString(
                           "http://zallanex-electric.com/workbench/localization/FeedbackZoneResources",
                           "NbInfosMsg",
                           CultureInfo.CurrentCulture),
                       numberInformations.ToString(CultureInfo.CurrentCulture));

                    return res;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets or sets if errors are visible.
        /// </summary>
        public bool ErrorsVisible
        {
            get
            {
                return _errorsVisible;
            }

            set
            {
                // The guard keeps hiddenCategories free of duplicates: each category is added once
                // on hide and removed once on show.
                if (value != _errorsVisible)
                {
                    _errorsVisible = value;
                    OnPropertyChanged("ErrorsVisible");

                    if (value)
                    {
                        hiddenCategories.Remove(FeedbackZoneConstants.ErrorCategory);
                    }
                    else
                    {
                        hiddenCategories.Add(FeedbackZoneConstants.ErrorCategory);
                    }

                    // The grid is reloaded after hiddenCategories is updated, so any filter run
                    // during the reload sees the new list.
                    ForceGridReload();
                }
            }
        }

        /// <summary>
        /// Deals with the visibility of warnings in the view, either hiding or showing the messages concerned
        /// </summary>
        public bool WarningsVisible
        {
            get
            {
                return _warningsVisible;
            }

            set
            {
                if (value != _warningsVisible)
                {
                    _warningsVisible = value;
                    OnPropertyChanged("WarningsVisible");

                    if (value)
                    {
                        hiddenCategories.Remove(FeedbackZoneConstants.WarningCategory);
                    }
                    else
                    {
                        hiddenCategories.Add(FeedbackZoneConstants.WarningCategory);
                    }

                    ForceGridReload();
                }
            }
        }

        /// <summary>
        /// Deals with the visibility of informations in the view, either hiding or showing the messages concerned
        /// </summary>
        public bool InformationsVisible
        {
            get
            {
                return _informationsVisible;
            }

            set
            {
                if (value != _informationsVisible)
                {
                    _informationsVisible = value;
                    OnPropertyChanged("InformationsVisible");

                    if (value)
                    {
                        hiddenCategories.Remove(FeedbackZoneConstants.InformationCategory);
                    }
                    else
                    {
                        hiddenCategories.Add(FeedbackZoneConstants.InformationCategory);
                    }

                    ForceGridReload();
                }
            }
        }

        /// <summary>
        /// Gets or sets the grid record delegate to be called when adding a new line in the grid.
        /// GridRecordDelegate is member of the ErrorModelView class (Visibility must be public).
        /// </summary>
        public GridRecordDelegate TheGridRecordDelegate
        {
            get
            {
                return _theGridRecordDelegate;
            }

            set
            {
                _theGridRecordDelegate = value;
            }
        }

        /// <summary>
        /// Gets or sets the filter used to hide unneeded information
        /// </summary>
        public string SearchText
        {
            get
            {
                return _searchText;
            }

            set
            {
                _searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        /// <summary>
        /// Message selected in the error list
        /// </summary>
        private GridRecord _selectedMessage;

        /// <summary>
        /// Gets or sets the selected message from the grid
        /// </summary>
        public GridRecord SelectedMessage
        {
            get
            {
                return _selectedMessage;
            }

            set
            {
                _selectedMessage = value;
                OnPropertyChanged("SelectedMessage");
            }
        }

        /// <summary>
        /// Gets or sets the message lines bound to the UI grid.
        /// The getter returns the message list.
        /// </summary>
        public ObservableCollection<GridRecord> MessageLines
        {
            get
            {
                return this.messageLines;
            }
        }

        #endregion

        /// <summary>The CTOR of the ErrorModelView class.
        /// </summary>
        /// <param name="eventBroker">the workbench event broker.</param>
        /// <param name="localizationProvider">the workbench localization provider.</param>
        public ErrorModelView(IEventBroker eventBroker, ILocalizationProvider localizationProvider)
        {
            Requires.NotNull(eventBroker, "event broker");
            Requires.NotNull(localizationProvider, "_localizationProvider");

            _eventBroker = eventBroker;
            _localizationProvider = localizationProvider;
            // Reset here and in ResetCounters; shared with every other instance through the static
            // property.
            ErrorSequenceNumber = 1;
            this.messageLines = new ObservableCollection<GridRecord>();
            hiddenCategories = new List<string>();
            // register to the localization events
            localizationProvider.CultureChanged += OnLocalizationProviderCultureChanged;
        }

        #region Load / Refresh methods

        /// <summary>
        /// This method initialises the ErrorModelView through the IFeedbackProvider interface.
        /// </summary>
        /// <param name="feedbackProvider">An IFeedbackProvider that has 1 and only 1 buffer:
        /// THE error buffer defined by the workbench</param>
        public void Load(IFeedbackProvider feedbackProvider)
        {
            if (null == feedbackProvider)
            {
                throw new ArgumentNullException("feedbackProvider");
            }

            // Exactly one buffer is required; zero or several are rejected, because the single
            // dictionary entry is taken below without choosing.
            if (feedbackProvider.Buffers == null || 1 != feedbackProvider.Buffers.Count)
            {
                throw new ArgumentException(Messages.InitializingErrorModelViewWithEmptyFeedbackProvider);
            }

            if (null != _errorFeedbackProvider)
            {
                throw new ArgumentException(Messages.CannotReinitializeFeedbackProvider);
            }

            _errorFeedbackProvider = feedbackProvider;
            // With exactly one key, index 0 is that buffer's name.
            var bufferName = new List<string>(feedbackProvider.Buffers.Keys)[0];
            var errorBuffer = feedbackProvider.Buffers[bufferName];

            // Existing messages are loaded before subscribing, so live traces are counted and
            // appended after them.
            LoadMessages(errorBuffer);

            _eventBroker.RegisterSubscriber(errorBuffer.OutputEventName, OnNewTrace);
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Process event sent has messages are sent to the buffer.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Standard workbench event args. Must be FeedbackEvenArgs.</param>
        public void OnNewTrace(object sender, EventArgs e)
        {
            var args = e as FeedbackEventArgs;
            if (null == args)
            {
                throw new ArgumentException(Messages.EventArgsForOnNewTraceMustImplementFeedbackEventArgs);
            }

            var invokationDispatcher = UIDispatcher.Current;
            if (invokationDispatcher.CheckAccess())
            {
                switch (args.Command)
                {
                    case FeedbackCommand.AddMessage:
                        {
                            try
                            {
                                MessageLines.Add(TheGridRecordDelegate(
                                                                            args.Category,
                                                                            args.Message,
                                                                            args.Context,
                                                                            args.Token));

                                // The new message must be selected in order to display the correct information
                                SelectedMessage = MessageLines.ElementAt(MessageLines.Count - 1);

                                // An unknown category throws only after the line has been added
                                // and selected, so the grid keeps a line that no counter tracks.
                                IncrementCounters(args.Category);
                            }
                            catch (Exception exc)
                            {
                                Logger.Error(Messages.Error, 0, Messages.UnknownFeedbackBuffer, string.Empty, exc);
                                throw;
                            }

                            break;
                        }

                    case FeedbackCommand.Clear:
                        {
                            // A non-negative token removes one matching line. A negative token,
                            // such as ClearAllToken, clears every line and resets all counters.
                            if (args.Token >= 0)
                            {
                                // First throws if no line has this token, and the exception
                                // escapes the handler.
                                GridRecord gr = MessageLines.First(x => x.Token == args.Token);
                                MessageLines.Remove(gr);
                                DecrementCounters(gr.Category);
                            }
                            else
                            {
                                MessageLines.Clear();
                                ResetCounters();
                            }

                            break;
                        }
                }
            }
            else
            {
                invokationDispatcher.BeginInvoke(new Action<object, EventArgs>(OnNewTrace), sender, e);
            }
        }

        #endregion

        /// <summary>
        /// Prepare the GotoSourceEvenArgs event args
        /// </summary>
        /// <param name="recordIndex">The record index from the source files</param>
        public virtual EventArgs PrepareGotoSourceArgs(int recordIndex)
        {
            return new GotoSourceEventArgs(MessageLines[recordIndex].GetRawMessage(), messageLines[recordIndex].Context, this.MessageLines[recordIndex].Token);
        }

        /// <summary>
        /// Forces the filters to be reloaded. They are updated when the visibility state is changed by the user.
        /// </summary>
        private void ForceGridReload()
        {
            // Clearing and re-adding the same records makes bound views apply their filters again;
            // the records themselves do not change.
            ObservableCollection<GridRecord> savedRecords = new ObservableCollection<GridRecord>(MessageLines);
            MessageLines.Clear();
            OnPropertyChanged("MessageLines");
            MessageLines.AddRange(savedRecords);
            OnPropertyChanged("MessageLines");
        }

        /// <summary>
        /// Sets the value of the number of errors, warnings and informations
        /// </summary>
        /// <param name="value">The value that will be sent through OnPropertyChanged</param>

        private void SetNumberErrors(int value)
        {
            if (this.numberErrors != value)
            {
                this.numberErrors = value;
                OnPropertyChanged("NumberErrors");
            }
        }

        private void SetNumberWarnings(int value)
        {
            if (this.numberWarnings != value)
            {
                this.numberWarnings = value;
                OnPropertyChanged("NumberWarnings"); 
            }
        }

        private void SetNumberInformations(int value)
        {
            if (this.numberInformations != value)
            {
                this.numberInformations = value;
                OnPropertyChanged("NumberInformations");
            }
        }

        #region helpers

        /// <summary>
        /// Load messages from the IFeedbackProvider instance into the main message collection.
        /// </summary>
        /// <param name="buffer">The IFeedbackBuffer used to load the messages from.</param>
        private void LoadMessages(IFeedbackBuffer buffer)
        {
            if (null == buffer)
            {
                throw new ArgumentNullException(Messages.Buffer);
            }

            IList<MessageRecord> bufferMessages = buffer.GetMessages();
            if (null == bufferMessages)
            {
                throw new ArgumentNullException(Messages.Buffer, "bufferMessages");
            }

            if (null == TheGridRecordDelegate)
            {
                throw new Exception(Messages.ErrorLoadingMessagesWhileGridRecordDelegateIsNull);
            }

            MessageLines.Clear();
            // Counters are reset together with the lines, so the counts always describe the grid's
            // contents after a load.
            ResetCounters();
            int iter = 0;

            foreach (MessageRecord rec in bufferMessages)
            {
                GridRecord tmpRecord = TheGridRecordDelegate(rec.Category, rec.Message, rec.Context, iter);

                MessageLines.Add(tmpRecord);
                IncrementCounters(rec.Category);
                iter++;
            }
        }

        /// <summary>
        /// Resets numbers.
        /// </summary>
        private void ResetCounters()
        {
            SetNumberErrors(0);
            SetNumberWarnings(0);
            SetNumberInformations(0);

            ErrorSequenceNumber = 1;
        }

        /// <summary>
        /// Increments the right count according to the category
        /// </summary>
        /// <param name="category">Category of the message. Must be information, error or warning</param>
        private void IncrementCounters(string category)
        {
            if (FeedbackCategory.Error.Equals(category))
            {
                SetNumberErrors(numberErrors + 1);
            }
            else if (FeedbackCategory.Warning.Equals(category))
            {
                SetNumberWarnings(numberWarnings + 1);
            }
            else if (FeedbackCategory.Information.Equals(category))
            {
                SetNumberInformations(numberInformations + 1);
            }
            else
            {
                throw new ArgumentException(Messages.ReceivedMessageOfUnknownCategory + category);
            }
        }

        /// <summary>
        /// Decrements the right count according to the category
        /// </summary>
        /// <param name="category">category of the message. Must be information, error or warning</param>
        private void DecrementCounters(string category)
        {
            // A count already at zero stays at zero.
            if (FeedbackCategory.Error.Equals(category))
            {
                SetNumberErrors(Math.Max(numberErrors - 1, 0));
            }
            else if (FeedbackCategory.Warning.Equals(category))
            {
                SetNumberWarnings(Math.Max(numberWarnings - 1, 0));
            }
            else if (FeedbackCategory.Information.Equals(category))
            {
                SetNumberInformations(Math.Max(numberInformations - 1, 0));
            }
            else
            {
                throw new ArgumentException(Messages.ReceivedMessageOfUnknownCategory + category);
            }
        }

        /// <summary>
        /// Process the LocalizationProviderCultureChanged.
        /// </summary>
        /// <param name="sender">the event sender.</param>
        /// <param name="args">the event args.</param>
        private void OnLocalizationProviderCultureChanged(object sender, EventArgs args)
        {
            OnPropertyChanged("NumberErrors");
            OnPropertyChanged("NumberWarnings");
            OnPropertyChanged("NumberInformations");
        }

        /// <summary>
        /// Delegate building the grid record for a new line in the grid
        /// </summary>
        /// <param name="Category">Category of the message (Error, Warning, Information)</param>
        /// <param name="Message">Message to display</param>
        /// <param name="Context">Context of the message</param>
        /// <param name="Token">Token of the message</param>
        /// <returns>Specific Grid Record</returns>
        [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Must be defined outside the class but we do not allow Breaking changes")]
        public delegate GridRecord GridRecordDelegate(string Category, string Message, object Context, int Token);
        #endregion
    }
}
