namespace JaldeMex.XXSoftware.BusinessLogic
{
    using System;
    using JaldeMex.XXSoftware.BusinessModel.Entity;

    /// <summary>
    /// Record measure data
    /// </summary>
    internal class RecordMeasureData
    {
        /// <summary>
        /// Gets or sets the reference date.
        /// </summary>
        /// <value>The reference date.</value>
        public DateTime ReferenceDate { get; set; }

        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        /// <value>The timestamp.</value>
        public TimeSpan Timestamp
        {
            get
            {
                // Negative when the measure is earlier than the reference date.
                return this.Data.Time - this.ReferenceDate;
            }
        }

        /// <summary>
        /// Gets the timestamp string.
        /// </summary>
        /// <value>The timestamp string.</value>
        public string TimestampString
        {
            get
            {
                // Hours are total hours, so they go past 24 and are not wrapped: 1 day 2 h 3 min
                // 4.005 s gives "26:03:04:005". Negative spans produce minus signs in each field.
                return string.Format("{0:00}:{1:00}:{2:00}:{3:000}", (int)this.Timestamp.TotalHours, this.Timestamp.Minutes, this.Timestamp.Seconds, this.Timestamp.Milliseconds);
            }
        }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public MeasureData Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordMeasureData"/> class.
        /// </summary>
        public RecordMeasureData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordMeasureData"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="referenceDate">The reference date.</param>
        public RecordMeasureData(MeasureData data, DateTime referenceDate)
        {
            this.Data = data;
            this.ReferenceDate = referenceDate;
        }
    }
}
