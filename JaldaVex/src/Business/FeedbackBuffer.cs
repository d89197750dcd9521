using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Events;

namespace JaldaVex.Business
{
	/// <summary>
	/// Implementation of feedback buffer.
	/// </summary>
	public class FeedbackBuffer : IFeedbackBuffer
	{
		private Dictionary<int, MessageRecord> items = new Dictionary<int, MessageRecord>();
		private List<string> categories = new List<string>();
		#region Fields

		private int _nextMessageIndex = 0;

		#endregion

		/// <summary>
		/// Maximum element in the current buffer
		/// </summary>
		private int _maxMessageNumber = 1000;

		#region class Variables

		/// <summary>
		/// This is our lock object
		/// </summary>
		private readonly Object _thisLock = new object();

		#endregion

		#region IFeedbackInterface Members

		/// <summary>
		/// OutputEvent
		/// </summary>
		public event EventHandler outputEvent = null;

		#endregion

		// Input and output event Names

		/// <summary>
		/// Event fired when we have a new input
		/// </summary>
		private string _inputEventName = null;

		/// <summary>
		/// Event fired when an action on the feedback buffer is performed
		/// </summary>
		private string _outputEventName = null;
		private readonly IEventBroker _eventBroker;

		public FeedbackBuffer(IEventBroker eventBroker)
		{
			Requires.NotNull(eventBroker, "_eventBroker");

			_eventBroker = eventBroker;
		}

		#region Properties

		// Schema validation instance variables

		/// <summary>
		/// The internal schema object
		/// </summary>
		private XmlSchema _internalSchema = null;

		/// <summary>
		/// If the schema is set through a file, store the path on the file here.
		/// </summary>
		private String _schemaPath = null;

		/// <summary>
		/// Gets or sets the max message.
		/// </summary>
		/// <value>The max message.</value>
		public int MaxMessage
		{
			get
			{
				return this._maxMessageNumber;
			}

			set
			{
				this._maxMessageNumber = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the input event.
		/// </summary>
		/// <value>The name of the input event.</value>
		public string InputEventName
		{
			get { return this._inputEventName; }
			set
			{
				if (this._inputEventName != null)
				{
					//remove the old event subscriber
					this._eventBroker.UnregisterSubscriber(this._inputEventName, this, "OnNewInput");
				}

				this._inputEventName = value;
				this._eventBroker.RegisterSubscriber(this._inputEventName, new EventHandler(this.OnNewInput));
			}
		}

		/// <summary>
		/// Gets or sets the name of the output event.
		/// </summary>
		/// <value>The name of the output event.</value>
		public string OutputEventName
		{
			get { return this._outputEventName; }
			set
			{
				if (this._outputEventName != null)
				{
					//remove the old event publisher
					this._eventBroker.UnregisterPublisher(this._outputEventName, this, "outputEvent");
				}

				this._outputEventName = value;
				this._eventBroker.RegisterPublisher(this._outputEventName, this, "outputEvent");
			}

		}

		/// <summary>
		/// Gets or sets the XML schema.
		/// </summary>
		/// <value>The XML schema.</value>
		public string XmlSchema
		{
			get
			{
				if (this._internalSchema == null)
				{
					return null;
				}

				StringWriter schemaText = new StringWriter();
				this._internalSchema.Write(schemaText);
				return schemaText.ToString();
			}
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					using (MemoryStream schemaStream = new MemoryStream(Encoding.ASCII.GetBytes(value)))
					{
						this._internalSchema = System.Xml.Schema.XmlSchema.Read(
							schemaStream,
							this.SchemaValidationEventHandler);
					}
				}
				else
				{
					this._internalSchema = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the XML schema path.
		/// This is used to setup the schema of what the feedback should look like.
		/// This is set as a path to a file.
		/// </summary>
		/// <value>The path of the schema.</value>
		public string XmlSchemaPath
		{
			get
			{
				return this._schemaPath;
			}
			set
			{
				if (!String.IsNullOrEmpty(value))
				{
					// Check how the file specified.
					// if it isn't rooted, we need to add directory
					if (Path.IsPathRooted(value))
					{
						this._schemaPath = value;
					}
					else
					{
						string directory = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
						this._schemaPath = directory + "\\" + value;
					}

					using (FileStream schemaFile = new FileStream(this._schemaPath, FileMode.Open, FileAccess.Read))
					{
						this._internalSchema = System.Xml.Schema.XmlSchema.Read(
							schemaFile,
							this.SchemaValidationEventHandler);
					}
				}
				else
				{
					this._internalSchema = null;
				}
			}
		}

		#endregion

		#region Schema validation

		/// <summary>
		/// PropertyValidationEventHandler.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Xml.Schema.ValidationEventArgs"/> instance containing the event data.</param>
		/// <exception cref="System.FormatException">Exception For Feedback</exception>
		private void PropertyValidationEventHandler(object sender, ValidationEventArgs e)
		{
			// Generate an exception
			throw new FormatException(
				Messages.OopsWhileValidatingFeedbackMessage,
				e.Exception);
		}

		/// <summary>
		/// SchemaValidationEventHandler.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Xml.Schema.ValidationEventArgs"/> instance containing the event data.</param>
		/// <exception cref="System.FormatException">Exception For Feedback</exception>
		private void SchemaValidationEventHandler(object sender, ValidationEventArgs e)
		{
			// Generate an exception if the creation of the schema raise errors
			throw new FormatException(
				Messages.OopsWhileLoadingSchema,
				e.Exception);
		}

		/// <summary>
		/// Validates the message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <exception cref="System.FormatException">Exception For Feeback</exception>
		private void ValidateMessage(string message)
		{
			XmlDocument messageDoc = new XmlDocument();
			messageDoc.XmlResolver = null;
			messageDoc.LoadXml(message);
			messageDoc.Schemas.Add(this._internalSchema);

			try
			{
				messageDoc.Validate(
					new ValidationEventHandler(this.PropertyValidationEventHandler),
					messageDoc.DocumentElement);
			}
			catch (Exception)
			{
				throw;
			}
		}

		#endregion

		#region IFeedbackInterface Members

		/// <summary>
		/// Puts the message.
		/// </summary>
		/// <param name="category">The category.</param>
		/// <param name="message">The message.</param>
		/// <returns>the feedback buffer to put</returns>
		public int PutMessage(string category, string message)
		{
			return this.PutMessage(category, message, null);
		}

		/// <summary>
		/// Puts the message.
		/// </summary>
		/// <param name="category">The category.</param>
		/// <param name="message">The message.</param>
		/// <param name="context">The context.</param>
		/// <returns>the feedback buffer to put</returns>
		public int PutMessage(string category, string message, object context)
		{
			Requires.NotNull(message, Messages.Message);
			// validation with current schema if we have one
			if (this._internalSchema != null)
			{
				// if validation succeed we can continue.
				this.ValidateMessage(message);
			}

			int currentMessageIndex;
			lock (this._thisLock)
			{
				if (this.items.Count >= this._maxMessageNumber)
				{
					throw new FeedbackBufferException(ERROR.FEEDBACKBUFFER_OVERFLOW);
				}

				if (category != null && !this.categories.Contains(category))
				{
					this.categories.Add(category);
				}

				this.items.Add(this._nextMessageIndex, new MessageRecord(category, message, context));

				currentMessageIndex = this._nextMessageIndex++;
			}

			if (this._outputEventName != null)
			{
				EventHandler output = this.outputEvent;
				if (output != null)
				{
					output(this, new FeedbackEventArgs(category, message, context, currentMessageIndex));
				}
			}

			return currentMessageIndex;
		}

		/// <summary>
		/// Puts the message list.
		/// </summary>
		/// <param name="messageList">The message list.</param>
		/// <returns>the message list to put</returns>
		public int PutMessageList(IEnumerable<MessageLine> messageList)
		{
			int currentMessageIndex = 0;
			Requires.NotNull(messageList, "messageList");

			foreach (MessageLine message in messageList)
			{
				currentMessageIndex = this.PutMessage(message.Category, message.Message, message.Context);
			}

			return currentMessageIndex;
		}

		/// <summary>
		/// Gets the max message number.
		/// </summary>
		/// <returns>The max number of message</returns>
		public int GetMaxMessageNumber()
		{
			return this.MaxMessage;
		}

		/// <summary>
		/// Sets the max message number.
		/// </summary>
		/// <param name="max">The max.</param>
		/// <returns>The number of messages to set</returns>
		public int SetMaxMessageNumber(int max)
		{
			if (this.items.Count > max)
			{
				return (int)ERROR.FEEDBACKBUFFER_MAXMSGINFCOUNT;
			}

			this.MaxMessage = max;
			return (int)ERROR.OK;
		}

		/// <summary>
		/// Gets the message number.
		/// </summary>
		/// <returns>The number of messages</returns>
		public int GetMessageNumber()
		{
			return this.items.Count;
		}

		/// <summary>
		/// Clear the messages.
		/// </summary>
		/// <param name="token">The message's tocken or <c>FeedbackEventArgs.ClearAllToken</c> to clear all messages.</param>
		public void Clear(int token)
		{
			bool isChanged = false;

			// The same lock as PutMessage, so a message put from another thread meanwhile is not lost.
			lock (this._thisLock)
			{
				if (FeedbackEventArgs.ClearAllToken == token)
				{
					if (this.items.Count != 0)
					{
						isChanged = true;
					}

					this.items.Clear();
					this.categories.Clear();

					this._nextMessageIndex = 0;
				}
				else if (this.items.ContainsKey(token))
				{
					isChanged = true;
					this.items.Remove(token);
				}
			}

			EventHandler output = this.outputEvent;
			if (isChanged && this._outputEventName != null && output != null)
			{
				output(this, new FeedbackEventArgs(FeedbackCommand.Clear, token));
			}
		}

		/// <summary>
		/// Gets the user messages.
		/// </summary>
		/// <returns>List of messages for this user</returns>
		public IList<MessageRecord> GetMessages()
		{
			return new List<MessageRecord>(this.items.Values);
		}

		/// <summary>
		/// Gets the categories.
		/// </summary>
		/// <returns>The list of categories</returns>
		public IList<string> GetCategories()
		{
			return this.categories;
		}

		/// <summary>
		/// Gets or sets the file that <see cref="Export"/> writes and <see cref="Import"/> reads.
		/// </summary>
		public string ExportPath { get; set; }

		/// <summary>
		/// Replaces the messages by those of the <see cref="ExportPath"/> file, each put (and validated) in turn.
		/// </summary>
		public void Import()
		{
			Requires.NotNullOrEmpty(this.ExportPath, "ExportPath");
			XElement root = XElement.Load(this.ExportPath);

			this.Clear(FeedbackEventArgs.ClearAllToken);
			foreach (XElement message in root.Elements("Message"))
			{
				this.PutMessage((string)message.Attribute("Category"), message.Value);
			}
		}

		/// <summary>
		/// Writes the messages, as GetMessages lists them, with their categories, to the <see cref="ExportPath"/> file.
		/// </summary>
		public void Export()
		{
			Requires.NotNullOrEmpty(this.ExportPath, "ExportPath");
			XElement root = new XElement("FeedbackBuffer");
			lock (this._thisLock)
			{
				foreach (KeyValuePair<int, MessageRecord> item in this.items)
				{
					root.Add(new XElement("Message", item.Value.Category == null ? null : new XAttribute("Category", item.Value.Category), item.Value.Message));
				}
			}

			root.Save(this.ExportPath);
		}

		#endregion

		/// <summary>
		/// Called when [new input].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		/// <exception cref="System.ArgumentException">Exception For Feedback</exception>
		private void OnNewInput(object sender, EventArgs e)
		{
			FeedbackEventArgs feedbackArgs = e as FeedbackEventArgs;
			if (feedbackArgs == null)
			{
				throw new ArgumentException(
					Messages.WrongParameterFormatReceivedByFeedbackBufferOnEvent + this._inputEventName);
			}

			switch (feedbackArgs.Command)
			{
				case FeedbackCommand.AddMessage:
					try
					{
						feedbackArgs.Token = this.PutMessage(feedbackArgs.Category, feedbackArgs.Message, feedbackArgs.Context);
						if (feedbackArgs.Token == this._maxMessageNumber - 1)
						{
							feedbackArgs.Error = ERROR.FEEDBACKBUFFER_NEAR_OVERFLOW;
						}
						else
						{
							feedbackArgs.Error = ERROR.OK;
						}
					}
					catch (FeedbackBufferException feedbackException)
					{
						feedbackArgs.Error = feedbackException.ErrorNumber;
					}

					feedbackArgs.MaxNumber = this._maxMessageNumber;

					break;
				case FeedbackCommand.AddMessageList:
					try
					{
						feedbackArgs.Token = this.PutMessageList(feedbackArgs.MessageList);
						if (feedbackArgs.Token == this._maxMessageNumber - 1)
						{
							feedbackArgs.Error = ERROR.FEEDBACKBUFFER_NEAR_OVERFLOW;
						}
						else
						{
							feedbackArgs.Error = ERROR.OK;
						}
					}
					catch (FeedbackBufferException feedbackException)
					{
						feedbackArgs.Error = feedbackException.ErrorNumber;
					}

					feedbackArgs.MaxNumber = this._maxMessageNumber;

					break;

				case FeedbackCommand.Clear:
					this.Clear(feedbackArgs.Token);
					feedbackArgs.MaxNumber = this._maxMessageNumber;
					break;

				case FeedbackCommand.SetMaxNumber:
					feedbackArgs.Error = (ERROR)this.SetMaxMessageNumber(feedbackArgs.Token);
					break;

				default:
					throw new ArgumentException(
						Messages.WrongParameterFormatReceivedByFeedbackBufferOnEvent + this._inputEventName);
			}
		}
	}
}
