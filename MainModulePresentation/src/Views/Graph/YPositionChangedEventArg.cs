namespace MainModulePresentation.Views.Graph
{
    using System;

    /// <summary>
    /// Provide Y position change information
    /// </summary>
    public class YPositionChangedEventArg : EventArgs
    {
        /// <summary>
        /// Gets YPosition
        /// </summary>
        public double YPosition { get; private set; }

        /// <summary>
        /// Initializes new instance of the YPositionChangedEventArg class.
        /// </summary>
        /// <param name="yPosition">Y position value</param>
        public YPositionChangedEventArg(double yPosition)
        {
            // The value is stored as given and is read-only afterwards, so handlers never see it
            // change after the event is raised.
            this.YPosition = yPosition;
        }
    }
}
