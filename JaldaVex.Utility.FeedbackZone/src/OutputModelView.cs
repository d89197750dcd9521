using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using JaldaVex.Business;
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Events;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation;
using ALVATRO.ToolPattern.Presentation.Data;

namespace JaldaVex.Utility.FeedbackZone
{
  /// <summary>
  /// Binds one feedback provider to the output panel. Keeps the localized buffer names and the
  /// buffer keys in parallel lists, so the name at index n always belongs to the key at index n.
  /// </summary>
  public class OutputModelView : ModelView
	{
		private ILocalizationProvider LocalizationProvider { get; set; }
		private readonly IEventBroker _eventBroker;


		/// Declaration of the delegate for creation new grid record
		[SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Must be defined outside the class, not changed to avoid breaking change")]
		public delegate GridRecord GridRecordDelegate(string category, string message, object context, int token);

		/// Gets or sets list of OutputModelView source list
		public ObservableCollection<string> OutputSources 
		{ 
			get { return _outputSources; }
			
			private set 
			{
				_outputSources = value;
				OnPropertyChanged("OutputSources");
			}
		}

		/// Gets message lines
		public ObservableCollection<GridRecord> MessageLines 
		{ 
			get { return _messageLines; } 
		}
		
		/// Gets or sets SelectedMessage 
		public GridRecord SelectedMessage 
		{ 
			get { return _selectedMessage; }
			
			set 
			{ 
				_selectedMessage = value;
				OnPropertyChanged("SelectedMessage");
			}
		}

		/// Gets or sets Search text 
		public string SearchText
		{
			get { return _searchText; }
			set
			{
				_searchText = value;
				OnPropertyChanged("SearchText");
			}
		}

		private string _searchText = string.Empty;

		/// Gets or sets Current Source
		public string CurrentSource 
		{ 
			get { return _currentSource; }
			set
			{
				if (!string.IsNullOrEmpty(value)) 
				{
					// Only names that are in the current localized list are accepted. A null or
					// empty value is ignored and leaves the current source unchanged.
					if (!_outputSources.Contains(value))
						throw new NullReferenceException(string.Format(CultureInfo.CurrentCulture, Messages.InvalidBufferName0, value));
					
					_currentSource = value;
					// The key is found by position, so this relies on _keys and OutputSources
					// being rebuilt together in the same order.
					_currentKey = _keys[OutputSources.IndexOf(_currentSource)];
					OnPropertyChanged("CurrentSource");
				}
			}
		}

		public GridRecordDelegate TheGridRecordDelegate 				
		{ 
			get { return _theGridRecordDelegate; } 
			
			set { _theGridRecordDelegate = value; }
		}

		public OutputModelView(IEventBroker eventBroker, ILocalizationProvider localizationProvider)
		{         			
			Requires.NotNull(eventBroker, "event broker");
			_eventBroker = eventBroker;

			Requires.NotNull(localizationProvider, "localization provider");
			LocalizationProvider = localizationProvider;
			// A culture change rebuilds the localized names. If this fires before Load,
			// RefreshOutputSources throws because there is no provider yet.
			localizationProvider.CultureChanged += localizationProvider_CultureChanged;
			_messageLines = new ObservableCollection<GridRecord>();
		}

		private void localizationProvider_CultureChanged(object sender, EventArgs e)
		{
			RefreshOutputSources();
		}

		/// This method must be called (externally) while the feedback provider is in configured state.
		/// It is possible, however, that it will be called while FP is in ready state, because FP can be restarted
		/// after being configured. In that case, it must not be re-initialized.
		public void Load(IFeedbackProvider feedbackProvider)
		{
			if (feedbackProvider == null)
				throw new ArgumentNullException("feedbackProvider");

			if (feedbackProvider.Buffers == null)
			{
				throw new ArgumentException(Messages.InitializingOutputModelViewWithEmptyFeedbackProvider);
			}

			// Both a missing buffer map and an empty one are rejected. An empty map would leave no
			// source to select at index 0.
			if (feedbackProvider.Buffers == null || feedbackProvider.Buffers.Count == 0)
			{
				throw new ArgumentException(Messages.InitializingOutputModelViewWithEmptyFeedbackProvider);
			}

			// This will prevent binding to FP if its state changes in a future.
			if (_outputFeedbackProvider != null)
			{
				throw new ArgumentException(Messages.CannotReinitializeFeedbackProvider);
			}

			// Once set, the provider is never replaced, so a later Load call always throws.
			_outputFeedbackProvider = feedbackProvider;

			RefreshOutputSources();

			SelectBuffer();
		}

		/// Refreshes the current context with the current output feedback provider
		/// This method may be called anytime the feedback provider has changed, and must be called at least
		/// after the feedback provider has left the Not Ready state.
		public void RefreshOutputSources()
		{
			// The selection is remembered by index rather than by name, because the localized name
			// changes with the culture while its position does not.
			var currentLanguageIndex = 0;
			if (!string.IsNullOrEmpty(_currentSource)) {
				// IndexOf returns -1 when the old name is no longer listed, and indexing the
				// rebuilt list with -1 would then throw.
				currentLanguageIndex = _outputSources.IndexOf(_currentSource);
			}
			
			if (_outputFeedbackProvider == null) {
				throw new NullReferenceException("feedbackProvider");
			}
			ObservableCollection<string> localizedOutputSources = new ObservableCollection<string>();
			
			_keys = new ObservableCollection<string>();
			
			foreach(string key in _outputFeedbackProvider.Buffers.Keys)
			{
				// When there is no translation for a key, the raw key itself is shown as the name.
				var localizedKey = LocalizationProvider.GetString("http://zallanex-electric.com/workbench/localization/FeedbackZoneResources", key, CultureInfo.CurrentCulture);
				if (string.IsNullOrEmpty(localizedKey)) {
					localizedKey = key;
				}
				
				localizedOutputSources.Add(localizedKey);

				_keys.Add(key);
			}
			
			OutputSources = localizedOutputSources;
			// This selects the same buffer as before, or the first buffer on the first load.
			// Setting CurrentSource also updates _currentKey.
			CurrentSource = _outputSources[currentLanguageIndex];
		}

		/// Raises a BufferInputEvent with a clear command to request clear of the buffer
		public void ClearBuffer()
		{
			if (BufferInputEvent != null)
                BufferInputEvent(this, new FeedbackEventArgs(FeedbackCommand.Clear, FeedbackEventArgs.ClearAllToken));
		}

		/// Sets the current buffer to the new value set in CurrentBuffer property.
		public void SelectBuffer()
		{
			if (_outputFeedbackProvider == null) {
				throw new NullReferenceException("feedbackProvider");
			}

			// Nothing is done when the buffer is already selected, so a repeated call does not
			// register the subscriber and publisher twice.
			if (_feedbackBuffer != _outputFeedbackProvider.Buffers[_currentKey])
			{

				if (_feedbackBuffer != null)
				{
					// The old buffer's registrations are removed first, so messages from a buffer
					// that is no longer shown do not reach this panel.
					_eventBroker.UnregisterSubscriber(_feedbackBuffer.OutputEventName, this, "OnNewTrace");
					_eventBroker.UnregisterPublisher(_feedbackBuffer.InputEventName, this, "BufferInputEvent");
				}

				var selectedBuffer = _outputFeedbackProvider.Buffers[_currentKey];

				if (selectedBuffer != null)
				{
					// Messages are loaded before _feedbackBuffer is set. If loading throws, the
					// old registrations are already gone and _feedbackBuffer still points to the
					// old buffer.
					LoadMessages(selectedBuffer);
					_feedbackBuffer = selectedBuffer;

					_eventBroker.RegisterSubscriber(selectedBuffer.OutputEventName, OnNewTrace);
					_eventBroker.RegisterPublisher(selectedBuffer.InputEventName, this, "BufferInputEvent");
				}
				else
				{
          ALVATRO.ToolPattern.Logging.Logger.Error(Messages.Error, (uint) 0, Messages.UnknownFeedbackBuffer, "");
					throw new Exception(Messages.ErrorUnknownFeedbackBuffer + CurrentSource);
				}
			}
		}

		/// Go through incoming traffic
		public void OnNewTrace(object sender, EventArgs e)
		{
			var trace_part = e as FeedbackEventArgs;

			if (trace_part == null)
				throw new ArgumentException(Messages.EventArgsForOnNewTraceMustImplementFeedbackEventArgs);

			System.Windows.Threading.Dispatcher dispatcher = UIDispatcher.Current;
			
			// MessageLines is bound to the UI and must only change on the dispatcher thread. Calls
			// from other threads are queued there and run again.
			if (dispatcher.CheckAccess())
			{
				switch (trace_part.Command)
				{
                    case FeedbackCommand.AddMessage:
						try
						{
							MessageLines.Add(TheGridRecordDelegate(trace_part.Category, trace_part.Message, trace_part.Context, trace_part.Token));
							// Each new line becomes the selection, so the view follows the newest
							// message.
							SelectedMessage = MessageLines.ElementAt(MessageLines.Count - 1);
						}
						catch (Exception f)
						{
							ALVATRO.ToolPattern.Logging.Logger.Error(Messages.Error, (uint) 0, Messages.UnknownFeedbackBuffer, string.Empty, f);
							throw;
						}
                        break;
                    case FeedbackCommand.Clear:
                        // A Clear command reloads from the buffer rather than emptying the list,
                        // so whatever the buffer still holds is shown.
                        LoadMessages(_feedbackBuffer);
                        break;
				}
			}
			else
			{
				// BeginInvoke does not wait, so queued traces are applied later, in the order they
				// were posted.
				dispatcher.BeginInvoke((Action<object, EventArgs>) OnNewTrace, sender, e);
			}
		}

		/// Creates new goto source EvenArgs, that can be interpreted by outer listener. This method
		/// is virtual, so it can be overridden by developers, to create event args of a different type.
		public virtual EventArgs PrepareGotoSourceArgs(int recordIndex)
		{
			// recordIndex must be a valid position in MessageLines, otherwise this throws
			// ArgumentOutOfRangeException.
			return new GotoSourceEventArgs(MessageLines[recordIndex].GetRawMessage(), MessageLines[recordIndex].Context, MessageLines[recordIndex].Token);
		}

		private void LoadMessages(IFeedbackBuffer buffer)
		{
		    if (buffer == null)
		        throw new ArgumentNullException(Messages.Buffer);

		    var bufferMessages = buffer.GetMessages();

		    if (bufferMessages == null)
		        throw new ArgumentNullException(Messages.Buffer, "bufferMessages");

			if (_theGridRecordDelegate == null)
				throw new Exception(Messages.ErrorLoadingMessagesWhileGridRecordDelegateIsNull);

			MessageLines.Clear();
			int i = 0;
			foreach (var msg in bufferMessages)
			{
				// On reload the token is the message's position in the buffer, starting at 0.
				// Appended lines keep the token carried by their event.
				MessageLines.Add(_theGridRecordDelegate(msg.Category, msg.Message, msg.Context, i));
				i++;
			}
		}

        public event EventHandler BufferInputEvent;

		// fields
		private IFeedbackProvider _outputFeedbackProvider;
		private IFeedbackBuffer _feedbackBuffer;
		private ObservableCollection<string> _keys;
		private ObservableCollection<string> _outputSources;
		private ObservableCollection<GridRecord> _messageLines;
		private GridRecord _selectedMessage;
		private string _currentSource;
		private string _currentKey;
		private GridRecordDelegate _theGridRecordDelegate;
	}
}
