using System;

namespace JaldaVex.Utility.FeedbackZone
{
    /// <summary> Specialized EventArgs argument class for internal events </summary>
    public class InternalGotoSourceEventArgs : EventArgs
    {
        /// <summary> clicked record number </summary>
        public int recordIndex { get; set; }

        /// Creates the Args
        public InternalGotoSourceEventArgs(int index)
        {
            // The index is the clicked record's position in MessageLines, and it is later used to
            // build the GotoSource args.
            recordIndex = index;
        }
    }

    /// <summary> Specialized EventArgs argument class for internal events </summary>
    public class InternalContextualMenuEventArgs : EventArgs
    {
        /// <summary>Menu item name</summary>
        public string name { get; set; }

        /// <summary>Menu item header</summary>
        public string header { get; set; }

        /// Creates the Args
        public InternalContextualMenuEventArgs(string name, string header)
        {
            this.name = name;
            this.header = header;
        }
    }
}
