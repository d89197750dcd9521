using System;
using System.Collections.Generic;

namespace JaldaVex.Business
{
	/// <summary>
	/// FeedbackProvider class
	/// </summary>
	public class FeedbackProvider : IFeedbackProvider
	{
		/// <summary>
		/// Feedback buffer container, using a dictionary with name of the element as the key.
		/// </summary>
		private Dictionary<string, IFeedbackBuffer> buffers = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="FeedbackProvider"/> class.
		/// </summary>
		public FeedbackProvider()
		{
			this.buffers = new Dictionary<string, IFeedbackBuffer>();
		}

		#region IFeedbackProvider Members

		/// <summary>
		/// Gets the buffers.
		/// </summary>
		/// <value>
		/// The buffers.
		/// </value>
		public Dictionary<string, IFeedbackBuffer> Buffers
		{
			get
			{
				return this.buffers;
			}
		}

		/// <summary>
		/// Adds a buffer to the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="buffer">The buffer.</param>
		public void AddBuffer(string name, IFeedbackBuffer buffer)
		{
			if (String.IsNullOrEmpty(name) || buffer == null)
			{
				throw new ArgumentNullException("name", Messages.AttemptingToAddUnnamedBuffer);
			}

			if (name.Contains(" "))
			{
				throw new ArgumentException(Messages.BufferNameMustBeResourceKey, "name");
			}

			try
			{
				this.buffers.Add(name, buffer);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(Messages.ErrorAddingFeedbackBuffer + name, ex);
			}

		}

		/// <summary>
		/// Deletes the buffer associated to the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		public void DeleteBuffer(string name)
		{
			this.buffers.Remove(name);
		}

		/// <summary>
		/// Gets the buffer specified by the name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>The feedback buffer to return</returns>
		public IFeedbackBuffer GetBuffer(string name)
		{
			IFeedbackBuffer retBuffer = this.buffers[name];
			return retBuffer;
		}

		#endregion
	}
}
