using System;
using System.ComponentModel;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Configuration project: the selected sensor and the file it is saved to. Raises PropertyChanged so that
    /// the screens can follow the file name and the pending modifications.
    /// </summary>
    public class Project : INotifyPropertyChanged
    {
        private string fileName;
        private Sensor currentSensor;
        private bool hasModification;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Gets or sets the date of the last modification.
        /// </summary>
        public DateTime LastModification { get; set; }

        /// <summary>
        /// Gets or sets the project file name.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { SetField(ref fileName, value, "FileName"); }
        }

        /// <summary>
        /// Gets or sets the sensor selected for the project.
        /// </summary>
        public Sensor CurrentSensor
        {
            get { return currentSensor; }
            set { SetField(ref currentSensor, value, "CurrentSensor"); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the project has changes not saved yet.
        /// </summary>
        public bool HasModification
        {
            get { return hasModification; }
            set { SetField(ref hasModification, value, "HasModification"); }
        }

        private void SetField<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
