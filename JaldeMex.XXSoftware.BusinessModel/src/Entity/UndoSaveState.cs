using System;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Represents object to undo parameters value modifications
    /// </summary>
    public class UndoSaveState
    {
        /// <summary>
        /// Gets or sets parameter Id
        /// </summary>
        public int ParameterId { get; set; }

        /// <summary>
        /// Gets or sets state save date
        /// </summary>
        public DateTime StateDate { get; set; }

        /// <summary>
        /// Gets or sets the value backed-up
        /// </summary>
        public string Value { get; set; }
    }
}
