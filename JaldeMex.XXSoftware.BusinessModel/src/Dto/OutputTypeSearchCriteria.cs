using System;
using System.Collections.Generic;

namespace JaldeMex.XXSoftware.BusinessModel.Dto
{
    /// <summary>
    /// Search criteria for output type
    /// </summary>
    public class OutputTypeSearchCriteria : IComparable<OutputTypeSearchCriteria>
    {
        /// <summary>
        /// Value to display
        /// </summary>
        public string DisplayValue { get; set; }

        /// <summary>
        /// Sensor references containing this type of output
        /// </summary>
        public List<string> SensorReferences { get; set; }

        /// <summary>
        /// Initializes a new instance of <see cref="OutputTypeSearchCriteria"/>
        /// </summary>
        public OutputTypeSearchCriteria()
        {
            // Starts with an empty reference list, never null.
            SensorReferences = new List<string>();
        }

        public int CompareTo(OutputTypeSearchCriteria other)
        {
            // A null other sorts this instance after it.
            var returnValue = 1;
            if (other != null)
            {
                // Compares by DisplayValue with the current culture; a null DisplayValue throws
                // here and in GetHashCode.
                returnValue = this.DisplayValue.CompareTo(other.DisplayValue);
            }

            return returnValue;
        }

        public override bool Equals(object obj)
        {
            var toCompare = obj as OutputTypeSearchCriteria;

            if (toCompare != null)
            {
                return this.CompareTo(toCompare) == 0;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return this.DisplayValue.GetHashCode();
        }

        public override string ToString()
        {
            // Returns the display text so lists show it directly.
            return this.DisplayValue;
        }
    }
}
