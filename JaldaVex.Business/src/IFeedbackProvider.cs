using System.Collections.Generic;

namespace JaldaVex.Business
{
    /// <summary>
    /// Buffers are held in a dictionary keyed by name, so each name refers to at most one buffer.
    /// </summary>
    public interface IFeedbackProvider
    {
        /// <summary>
        /// Property to get all the buffers
        /// </summary>
        Dictionary<string, IFeedbackBuffer> Buffers { get; }

        /// <summary>
        /// Add a buffer in the list of buffers
        /// </summary>
        /// <param name="name">Buffer name</param>
        /// <param name="buffer">Buffer</param>
        void AddBuffer(string name, IFeedbackBuffer buffer);

        /// <summary>
        /// Remove a Feedback Buffer from the list
        /// </summary>
        /// <param name="name"></param>
        void DeleteBuffer(string name);

        /// <summary>
        /// Getting the buffer for a specified name 
        /// </summary>
        /// <param name="name">Buffer name</param>
        /// <returns></returns>
        IFeedbackBuffer GetBuffer(string name);
    }
}
