using System;
using System.Collections.Generic;

namespace JaldeMex.XXSoftware.BusinessModel.Dto
{
    /// <summary>
    /// Represents Model for printing
    /// </summary>
    public class PrintModel
    {
        /// <summary>
        /// Gets or sets creation date
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Gets or sets last modification date
        /// </summary>
        public DateTime LastModificationDate { get; set; }

        /// <summary>
        /// Gets or sets sensr reference
        /// </summary>
        public string SensorReference { get; set; }

        /// <summary>
        /// Gets or sets user field
        /// </summary>
        public string UserField { get; set; }

        /// <summary>
        /// Gets or sets sensor firmware
        /// </summary>
        public string SensorFirmware { get; set; }

        /// <summary>
        /// Gets or sets sensor serial number
        /// </summary>
        public string SensorSerialNumber { get; set; }

        /// <summary>
        /// Gets or sets sensor parameters
        /// </summary>
        public IEnumerable<PrintParameterModel> Parameters { get; set; }
    }

    /// <summary>
    /// Represents parameter display model
    /// </summary>
    public class PrintParameterModel
    {
        /// <summary>
        /// Gets or sets parameter name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets parameter configured value
        /// </summary>
        public string ConfiguredValue { get; set; }

        /// <summary>
        /// Gets parameter default value
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// Gets a value indicating whether parameter is the default (factory) value or not
        /// </summary>
        public bool isDefaultValue { get; set; }
    }
}
