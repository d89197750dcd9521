/*
 * Abstract base for a sensor's output kinds: the current, voltage, PNP, NPN and CAN subclasses
 * mark which one applies. Sensor checks these subclasses to choose its output type, and
 * MeasureData clamps converted current and voltage readings to MinGauge and MaxGauge. Sorting,
 * equality and hashing go by Id alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Represents Output of sensor
    /// </summary>
    public abstract class OutputSignalType : TranslatedNameObject, IComparable<OutputSignalType>
    {
        public OutputSignalType()
        {
            // Index starts at 1, the lowest value its Range attribute allows.
            this.Index = 1;
        }
        public List<Sensor> Sensors { get; set; }

        public int CompareTo(OutputSignalType other)
        {
            var returnValue = 1;
            if (other != null)
            {
                returnValue = this.Id.CompareTo(other.Id);
            }

            return returnValue;
        }

        public override bool Equals(object obj)
        {
            var toCompare = obj as OutputSignalType;

            if (toCompare != null)
            {
                return this.CompareTo(toCompare) == 0;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }
        public virtual int Id { get; set; }
        public virtual string OutputFunction { get; set; }

        /// <summary>
        /// Range is a data-annotation check used during validation; it does not stop a setter from
        /// storing other values.
        /// </summary>
        [Range(1, 255)]
        public virtual int Index { get; set; }

        public virtual double MinValue { get; set; }
        public virtual double MaxValue { get; set; }

        /// <summary>
        /// In MeasureData.GetOutputStateValue, a raw 2048 on a current output gives 2048 × 20 /
        /// 4096 = 10 mA, which is then clamped between MinGauge and MaxGauge.
        /// </summary>
        public virtual int MinGauge { get; set; }
        public virtual int MaxGauge { get; set; }
        public virtual int DivGauge { get; set; }

        public string Description { get; set; }
    }
}
