using JaldaVex.Business;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Events;
using ALVATRO.ToolPattern.Logging;
using ALVATRO.ToolPattern.Presentation;
using ALVATRO.ToolPattern.Presentation.Data;

namespace JaldaVex.Utility.FeedbackZone
{
    /// <summary>
    /// Model view for a FDT/DTM. This model view must always be initialised with an IFeedbackProvider that has 1 and only 1 buffer:
    /// one output buffer displayed in multiple views with each their filters showing that error category
    /// </summary>
    public class FdtDtmModelView : ModelView
    {
        #region members

        /// <summary>
        /// The event broker for the FDT DTM
        /// </summary>
        private IEventBroker _eventBroker;

        /// <summary>
        /// Error Buffer - One output buffer for contents
        /// </summary>
        private IFeedbackProvider _errorFeedbackProvider;

        /// <summary>
        /// Buffer to display simultaneously in all the ZoneFeilder in multiple views
        /// </summary>
        private IFeedbackBuffer _feedbackBuffer;

        /// <summary>
        /// Outputs buffer - Output source list bound to UI combo box
        /// </summary>
        private ObservableCollection<string> _outputSources;

        /// <summary>
        /// Message line list bound to the UI grid
        /// </summary>
        private ObservableCollection<GridRecord> _messageLines;

        /// <summary>
        /// Current Source - the current output source bound to the UI combo box
        /// </summary>
        private string _currentSource;

        /// <summary>
        /// Selected message
        /// </summary>
        private GridRecord _selectedMessage;

        /// <summary>
        /// The grid record delegate to be called when adding a new line in the grid
        /// GridRecordDelegate is member of the FdtDtmModelView class (Visibility must be public)
        /// </summary>
        private GridRecordDelegate _theGridRecordDelegate;

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the output sources bound to the UI grid
        /// The getter returns the OutputSourcesList
        /// </summary>
        public ObservableCollection<string> OutputSources
        {
            get
            {
                return _outputSources;
            }

            private set
            {
                _outputSources = value;
                OnPropertyChanged("OutputSources");
            }
        }

        /// <summary>
        /// Gets or sets the MessageLines bound to the UI grid
        /// The getter returns the MessageLineList
        /// </summary>
        public ObservableCollection<GridRecord> MessageLines
        {
            get
            {
                return _messageLines;
            }
        }

        /// <summary>
        /// Distant event to generate in some cases
        /// </summary>
        public event EventHandler BufferInputEvent;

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
        /// The filter text used to refine the output
        /// </summary>
        private string _searchText = string.Empty;

        /// <summary>
        /// Gets or sets FilterText.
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
        /// Gets or sets the output source.
        /// The setter changes the CurrentSource, refreshes
        /// </summary>
        public string CurrentSource
        { 
            get 
            { 
                return _currentSource; 
            }

            set
            {
                // A null or empty value is ignored silently, so the previous source stays selected
                // and no change notification is raised.
                if (!string.IsNullOrEmpty(value))
                {
                    // Only names present in the provider's buffer dictionary are accepted, so
                    // SelectBuffer's lookup by CurrentSource cannot miss on a key set through
                    // here.
                    if (!_errorFeedbackProvider.Buffers.ContainsKey(value))
                    {
                        throw new NullReferenceException(string.Format(CultureInfo.CurrentCulture, Messages.InvalidBufferName0, value));
                    }

                    _currentSource = value;
                    OnPropertyChanged("CurrentSource");
                }
            }
        }

        /// <summary>
        /// The grid record delegate to be called when adding a new line in the grid
        /// GridRecordDelegate is member of the FdtDtmModelView class (Visibility must be public)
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

        #endregion

        /// <summary>The CTOR of the FdtDtmModelView class.
        /// </summary>
        /// <param name="eventBroker">the workbench event broker.</param>
        public FdtDtmModelView(IEventBroker eventBroker)
        {
            Requires.NotNull(eventBroker, "event broker");
                   
            _eventBroker = eventBroker;
            _messageLines = new ObservableCollection<GridRecord>();
        }

        #region Load / Refresh methods

        /// <summary>
        /// Loading Error Model View
        /// </summary>
        /// <param name="feedbackProvider">An IFeedbackProvider that has 1 and only 1 buffer:
        /// one output buffer displayed in multiple views with each their filters showing that error category</param>
        public void Load(IFeedbackProvider feedbackProvider)
        {
            // Load may run only once per instance: a second call throws once a provider is stored,
            // so the buffer subscriptions set up below are never duplicated.
            if (null == feedbackProvider)
            {
                throw new ArgumentNullException("feedbackProvider");
            }

            // A provider with no buffer dictionary is rejected here, before anything is stored, so
            // the view is never left half-initialised.
            if (null == feedbackProvider.Buffers)
            {
                throw new ArgumentException(Messages.InitializingOutputModelViewWithEmptyFeedbackProvider);
            }

            // An empty dictionary is rejected too, because OutputSources[0] below would otherwise
            // throw an index error.
            if (feedbackProvider.Buffers == null || feedbackProvider.Buffers.Count == 0)
            {
                throw new ArgumentException(Messages.InitializingOutputModelViewWithEmptyFeedbackProvider);
            }

            if (null != _errorFeedbackProvider)
            {
                throw new ArgumentException(Messages.CannotReinitializeFeedbackProvider);
            }

            _errorFeedbackProvider = feedbackProvider;

            // The source list must be filled before CurrentSource is set, since the first key
            // becomes the default selection.
            RefreshOutputSources();

            // The default source is the first key in dictionary enumeration order, which is not
            // guaranteed to be insertion order.
            CurrentSource = OutputSources[0];

            // The current source has to be set before this call, because SelectBuffer looks the
            // buffer up by CurrentSource.
            SelectBuffer();
        }

        /// <summary>
        /// Refresh the list of OutputSource for the current IFeedbackProvider instance
        /// </summary>
        public void RefreshOutputSources()
        {
            // Copies the keys into a new collection, so later changes to the provider's buffers
            // show up only after another refresh.
            OutputSources = new ObservableCollection<string>(new List<string>(_errorFeedbackProvider.Buffers.Keys));
        }

        /// <summary>
        /// Clear current Buffer
        /// </summary>
        public void ClearBuffer()
        {
            // Nothing is sent unless a publisher has been attached; the handler is attached when a
            // buffer is registered in SelectBuffer.
            if (BufferInputEvent != null)
            {
                BufferInputEvent(this, new FeedbackEventArgs(FeedbackCommand.Clear, FeedbackEventArgs.ClearAllToken));
            }
        }

        #endregion

        /// <summary>
        /// Select buffer allowing to display simultaneously in all the ZoneFeilder in multiple views
        /// </summary>
        public void SelectBuffer()
        {
            // if the  CurrentSource has changed
            if (_feedbackBuffer != _errorFeedbackProvider.Buffers[CurrentSource])
            {
                // unregister
                if (_feedbackBuffer != null)
                {
                    // The old buffer must be unregistered before the new one is registered;
                    // otherwise both buffers would feed OnNewTrace and this instance would publish
                    // on both input events.
                    _eventBroker.UnregisterSubscriber(_feedbackBuffer.OutputEventName, this, "OnNewTrace");
                    _eventBroker.UnregisterPublisher(_feedbackBuffer.InputEventName, this, "BufferInputEvent");
                }

                // register to the new buffer and re-load the messages
                var newFeedbackBuffer = _errorFeedbackProvider.Buffers[CurrentSource];

                // Must have a valid buffer to load
                if (newFeedbackBuffer != null)
                {
                    // Messages are loaded before _feedbackBuffer is updated. If LoadMessages
                    // throws, the field stays unchanged, so the next call treats the source as
                    // changed again and retries.
                    LoadMessages(newFeedbackBuffer);
                    _feedbackBuffer = newFeedbackBuffer;

                    // The subscriber is registered only after the grid is filled, so live traces
                    // are appended after the existing messages.
                    _eventBroker.RegisterSubscriber(newFeedbackBuffer.OutputEventName, OnNewTrace);
                    _eventBroker.RegisterPublisher(newFeedbackBuffer.InputEventName, this, "BufferInputEvent");
                }
                else
                {
                    // A name that maps to a null buffer is logged and thrown. By this point the
                    // previous buffer has already been unregistered, so the view receives no
                    // events.
                    Logger.Error(FeedbackZoneConstants.ErrorCategory, 0, Messages.UnknownFeedbackBuffer, string.Empty, null);
                    throw new Exception(Messages.ErrorUnknownFeedbackBuffer + CurrentSource);
                }
            }
        }

        #region event handlers

        /// <summary>
        /// Process event sent has messages are sent to the buffer.
        /// </summary>
        /// <param name="sender">Event sender (of the FdtDtmModelView class)</param>
        /// <param name="e">Standard workbench event args (Must be FeedbackEvenArgs)</param>
        public void OnNewTrace(object sender, EventArgs e)
        {
            var feedbackEventArgs = e as FeedbackEventArgs;
            if (null == feedbackEventArgs)
            {
                throw new ArgumentException(Messages.EventArgsForOnNewTraceMustImplementFeedbackEventArgs);
            }

            // Broker events can arrive on any thread. The grid collection is changed only on the
            // UI dispatcher; calls from other threads are queued back to this same method
            // asynchronously.
            var invokationDispatcher = UIDispatcher.Current;
            if (invokationDispatcher.CheckAccess())
            {
                switch (feedbackEventArgs.Command)
                {
                    case FeedbackCommand.AddMessage:
                        {
                            try
                            {
                                // Live messages keep the token sent by the publisher, while
                                // LoadMessages numbers records by position, so the two token
                                // schemes can differ.
                                MessageLines.Add(
                                    _theGridRecordDelegate(
                                                               feedbackEventArgs.Category,
                                                               feedbackEventArgs.Message,
                                                               feedbackEventArgs.Context,
                                                               feedbackEventArgs.Token));

                                // The new message must be selected in order to display the correct information
                                SelectedMessage = MessageLines.ElementAt(MessageLines.Count - 1);
                            }
                            catch (Exception exc)
                            {
                                Logger.Error(FeedbackZoneConstants.ErrorCategory, 0, Messages.UnknownFeedbackBuffer, string.Empty, exc);
                                throw;
                            }

                            break;
                        }

                    case FeedbackCommand.Clear:
                        {
                            // A clear event does not empty the grid directly. The grid is rebuilt
                            // from whatever the current buffer still holds.
                            LoadMessages(_feedbackBuffer);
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
        /// <param name="recordIndex">the record index from the source files</param>
        public virtual EventArgs PrepareGotoSourceArgs(int recordIndex)
        {
            // The index is into MessageLines as shown, not into the buffer; an index out of range
            // throws.
            return new GotoSourceEventArgs(MessageLines[recordIndex].GetRawMessage(), MessageLines[recordIndex].Context, MessageLines[recordIndex].Token);    
        }

        #region helpers

        /// <summary>
        /// Load messages from the IFeedbackProvider instance into the main message collection 
        /// </summary>
        /// <param name="buffer">the IFeedbackBuffer used to load the messages from</param>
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

            // Checked before the grid is cleared, so a missing delegate leaves the current lines
            // intact.
            if (null == _theGridRecordDelegate)
            {
                throw new Exception(Messages.ErrorLoadingMessagesWhileGridRecordDelegateIsNull);
            }

            MessageLines.Clear();

            // Tokens are positions in the buffer snapshot: for a buffer of three messages, the
            // tokens are 0, 1 and 2.
            int iter = 0;
            foreach (MessageRecord rec in bufferMessages)
            {
                MessageLines.Add(_theGridRecordDelegate(rec.Category, rec.Message, rec.Context, iter));
                iter++;
            }
        }

        /// <summary>
        /// Namespace specific delegate on our method when we want an horizontal scrolling
        /// </summary>
        /// <param name="category">Category means type of message (Error, Warning, Information)</param>
        /// <param name="message">Message to display</param>
        /// <param name="context">Context of the message (ex : file name)</param>
        /// <param name="token">Token of the message</param>
        /// <returns>Specific Grid Record</returns>
        [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Delegate must be defined outside the class, Not fixed as it is a breaking change")]
        public delegate GridRecord GridRecordDelegate(string category, string message, object context, int token);

        #endregion
    }
}
