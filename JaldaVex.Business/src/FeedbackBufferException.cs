/*
 * Defines an exception for feedback buffer failures that carries an ERROR value and keeps that
 * value through runtime serialization by writing and reading it under the "ErrorNumber" key.
 */
using System;

namespace JaldaVex.Business{
	/// <summary>
	/// Exception concerning a FeedbackBuffer, carrying an ERROR code.
	/// This class is serializable.
	/// </summary>
	[Serializable]
	public class FeedbackBufferException : Exception {

		/// <summary>
		/// The message constructors leave this at the enum's default value; only the parameterless
		/// and ERROR constructors set it.
		/// </summary>
		public ERROR ErrorNumber { get; set; }

        public FeedbackBufferException() : base() 
		{ 
            this.ErrorNumber = ERROR.OK;
		}

		public FeedbackBufferException(ERROR err) 
		{
			this.ErrorNumber = err;
		}

		public FeedbackBufferException(string message) : base(message) { }

        public FeedbackBufferException(string message, Exception inner) : base(message, inner) { }

        protected FeedbackBufferException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // The key must match the one GetObjectData writes, or the value cannot be found when
            // deserializing.
            this.ErrorNumber = (ERROR)info.GetValue("ErrorNumber", typeof(ERROR));
        }
		
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
			ALVATRO.ToolPattern.Requires.NotNull(info, "info");
			
            base.GetObjectData(info, context);

            info.AddValue("ErrorNumber", ErrorNumber);
		}

	}
}
