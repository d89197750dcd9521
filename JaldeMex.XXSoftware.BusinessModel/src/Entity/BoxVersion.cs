namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Represents Box version
    /// </summary>
    public class BoxVersion
    {
        /// <summary>
        /// Gets or sets the hardware version
        /// </summary>
        public byte Hardware { get; set; }

        /// <summary>
        /// Gets or sets Firmware version
        /// </summary>
        public byte Firmware { get; set; }

        /// <summary>
        /// Gets or sets internal code version
        /// </summary>
        public byte InternalCode { get; set; }

        /// <summary>
        /// Formats as hardware.firmware.internal code with each byte in decimal, so Hardware 1,
        /// Firmware 12, InternalCode 3 gives "1.12.3".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", this.Hardware, this.Firmware, this.InternalCode);
        }
    }
}
