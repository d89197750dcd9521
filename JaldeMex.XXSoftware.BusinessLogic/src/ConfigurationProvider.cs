using System;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Globalization;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// Reads the program's settings from the appSettings of the XML config file shipped beside this
    /// assembly (JaldeMex.XXSoftware.BusinessLogic.dll.config). A missing key throws when it is read.
    /// </summary>
    [Export(typeof(IConfigurationProvider))]
    public class ConfigurationProvider : IConfigurationProvider
    {
        private readonly KeyValueConfigurationCollection settings = ConfigurationManager.OpenExeConfiguration(typeof(ConfigurationProvider).Assembly.Location).AppSettings.Settings;

        /// <summary>
        /// Format string; {0} is the sensor reference.
        /// </summary>
        public string DataSheetUrl
        {
            get { return this.settings[nameof(this.DataSheetUrl)].Value; }
        }

        public string CommunicationType
        {
            get { return this.settings[nameof(this.CommunicationType)].Value; }
        }

        public int XML_MeasureFileDataLimitCount
        {
            get { return this.ReadInt(nameof(this.XML_MeasureFileDataLimitCount)); }
        }

        public int XLSX_MeasureFileDataLimitCount
        {
            get { return this.ReadInt(nameof(this.XLSX_MeasureFileDataLimitCount)); }
        }

        /// <summary>
        /// In GiB.
        /// </summary>
        public int MeasureFileFreeSpaceLimit
        {
            get { return this.ReadInt(nameof(this.MeasureFileFreeSpaceLimit)); }
        }

        public Guid ProductGuid
        {
            get { return new Guid(this.settings[nameof(this.ProductGuid)].Value); }
        }

        public string FirmwareDownloadUrl
        {
            get { return this.settings[nameof(this.FirmwareDownloadUrl)].Value; }
        }

        private int ReadInt(string key)
        {
            return int.Parse(this.settings[key].Value, CultureInfo.InvariantCulture);
        }
    }
}
