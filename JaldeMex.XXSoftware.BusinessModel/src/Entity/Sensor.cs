using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Catalogue sensor with its parameters, outputs and classification data.
    /// </summary>
    public class Sensor
    {
        /// <summary>
        /// Gets or sets reference
        /// </summary>
        public virtual string Reference
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Description
        /// </summary>
        public virtual String Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the electical connection
        /// </summary>
        public virtual String ElectricalConnection
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the picture path
        /// </summary>
        public virtual String ImagePath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets number of echos
        /// </summary>
        public virtual int NbEcho
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the Help case Average
        /// </summary>
        public virtual int AverageHelpCase
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether echo level
        /// </summary>
        public virtual bool IsEchoLevel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether sensor is visible for user
        /// </summary>
        public virtual bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether sensor is active
        /// </summary>
        public virtual bool IsActive { get; set; }

        /// <summary>
        /// Gets parameters
        /// </summary>
        public virtual List<Parameter> Parameter { get; set; }

        /// <summary>
        /// Gets outputs
        /// </summary>
        public virtual List<OutputSignalType> Outputs { get; set; }

        /// <summary>
        /// Gets material
        /// </summary>
        public virtual Material Material { get; set; }

        /// <summary>
        /// Gets design
        /// </summary>
        public virtual Design Design { get; set; }

        /// <summary>
        /// Gets diameter
        /// </summary>
        public virtual Diameter Diameter { get; set; }

        /// <summary>
        /// Gets sensing distance
        /// </summary>
        public virtual SensingDistance SensingDistance { get; set; }

        /// <summary>
        /// Initializes a new instance of <see cref="Sensor"/>
        /// </summary>
        public Sensor()
        {
            // Both lists start empty so that HasDualOutput and TypeOfOutput work on a new sensor.
            this.Parameter = new List<Parameter>();
            this.Outputs = new List<OutputSignalType>();
        }

        /// <summary>
        /// Gets a value indicating whether sensor supports dual output
        /// </summary>
        public bool HasDualOutput
        {
            get
            {
                // Dual output means exactly two outputs, whatever their types.
                return this.Outputs != null && this.Outputs.Count == 2;
            }
        }

        /// <summary>
        /// Guess sensor output type based on sensor's output type
        /// </summary>
        public OutputType TypeOfOutput
        {
            get
            {
                // Analog is the fallback: zero outputs, more than two, or a single analog output
                // all report Analog.
                var result = OutputType.Analog;

                // A null Outputs list throws rather than guessing a type.
                if (this.Outputs == null) throw new NullReferenceException("Outpus are not initialized");

                if (this.Outputs.Count == 1 && Outputs[0] is DiscreteOutput)
                {
                    result = OutputType.Discrete;
                }
                else if (this.Outputs.Count == 1 && Outputs[0] is CAN_J1939_Output)
                {
                    result = OutputType.CAN_J1939;
                }
                else if (this.Outputs.Count == 2)
                {
                    // With two outputs, any non-discrete one makes the pair AnalogAndDiscrete.
                    if (this.Outputs.OfType<DiscreteOutput>().Count() == 2)
                    {
                        result = OutputType.DiscreteAndDiscrete;
                    }
                    else
                    {
                        result = OutputType.AnalogAndDiscrete;
                    }
                }

                return result;
            }
        }
    }
}
