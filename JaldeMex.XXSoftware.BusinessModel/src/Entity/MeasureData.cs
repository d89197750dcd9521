using System;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Represents echoes data from sensor
    /// </summary>
    public class MeasureData
    {
        /// <summary>
        /// Reference echo power in the same scaled unit that SetEchoLevel computes; set it through
        /// SetEchoPowerRef before computing levels.
        /// </summary>
        public double EchoPowerRef;
        /// <summary>
        /// Power span that maps to 100 level percentage points in SetEchoLevel.
        /// </summary>
        private double deltaMax = 0.112;

        /// <summary>
        /// Initialiez a new instance of <see cref="MeasureData"/>
        /// </summary>
        /// <param name="startDate">Definition od t0</param>
        /// <param name="cycleTime">Time between two measurements</param>
        /// <param name="dataIndex">Measure index</param>
        public MeasureData(DateTime startDate, int cycleTime, int dataIndex)
        {
            // Raw temperature 1000 is the neutral value: echo offsets stay unchanged and
            // TemperatureValue gives 23.
            this.Temperature = 1000;
            // Sample time is t0 plus cycle time times index, so a 50 ms cycle at index 4 lands 200
            // ms after startDate.
            this.Time = startDate.AddMilliseconds(cycleTime * dataIndex);
        }

        public MeasureData()
        {
            this.Temperature = 1000;
            this.Time = DateTime.Now;
        }

        public int Temperature { get; set; }

        /// <summary>
        /// Gets or sets the time
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// Returns the offset echo value
        /// </summary>
        /// <param name="rawValue"></param>
        /// <returns></returns>
        public int GetEchoOffsetValue(int rawValue)
        {
            // Scales the raw echo by 1000 / Temperature; raw 500 at Temperature 1000 gives 500, at
            // Temperature 1250 gives 400. Zero or negative temperature yields 0 instead of
            // dividing by it.
            if (this.Temperature > 0)
            {
                return (int)(((double)rawValue / this.Temperature) * 1000);
            }
            return 0;
        }

        /// <summary>
        /// Returns the output state value
        /// </summary>
        /// <param name="outputSignalType"></param>
        /// <param name="outputState"></param>
        /// <returns></returns>
        public double GetOutputStateValue(OutputSignalType outputSignalType, int outputState)
        {
            if (outputSignalType is CurrentOutput)
            {
                // Raw state is read on a 4096-step scale of 20 mA and clamped to the output gauge;
                // 2048 gives 10 mA.
                double currentValue = outputState * 20.0 / 4096.0;
                if (currentValue < outputSignalType.MinGauge)
                    currentValue = outputSignalType.MinGauge;
                else if (currentValue > outputSignalType.MaxGauge)
                    currentValue = outputSignalType.MaxGauge;
                return currentValue;
            }
            else if (outputSignalType is VoltageOutput)
            {
                // Raw state is read on a 4096-step scale of 10 V and clamped to the output gauge;
                // 2048 gives 5 V.
                double voltageValue = outputState * 10.0 / 4096.0;
                if (voltageValue < outputSignalType.MinGauge)
                    voltageValue = outputSignalType.MinGauge;
                else if (voltageValue > outputSignalType.MaxGauge)
                    voltageValue = outputSignalType.MaxGauge;
                return voltageValue;
            }
            else if (outputSignalType is PnpOutput)
            {
                // Discrete outputs reduce to 0 for a zero state and 1 for any other value.
                return outputState == 0 ? 0.0 : 1.0;
            }
            else if (outputSignalType is NpnOutput)
            {
                return outputState == 0 ? 0.0 : 1.0;
            }

            // -1 marks an output type with no conversion, including bus outputs and null.
            return -1.0;
        }

        /// <summary>
        /// Gets temperature in celsius
        /// </summary>
        public double TemperatureValue
        {
            get
            {
                if (this.Temperature != 0)
                {
                    // Raw 1000 gives 23 °C; lower raw values give higher temperatures. Zero
                    // returns 0 to avoid dividing by zero.
                    return (1000 / Convert.ToDouble(this.Temperature) - 1) * 590.8219178082193 + 23;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets or sets output state
        /// </summary>
        public int OutputState1 { get; set; }

        /// <summary>
        /// Null when the sensor has a single output.
        /// </summary>
        public int? OutputState2 { get; set; }

        /// <summary>
        /// Sets the output states
        /// </summary>
        /// <param name="isDualOutputSensor">
        /// A flag indicating whether sensor provides a dual output
        /// </param>
        /// <param name="value">output value</param>
        public void SetOuputStates(bool? isDualOutputSensor, int value)
        {
            // A null flag is treated as single output.
            if (isDualOutputSensor.HasValue && isDualOutputSensor == true)
            {
                // Output 1 is the 13 least significant bits of output value
                // and output 2 is the remaining upper bits of output value
                OutputState1 = value & 0x1FFF;
                // Value 0x4005 splits into OutputState1 5 and OutputState2 2; the shift is
                // arithmetic, so a negative value gives a negative second state.
                OutputState2 = value >> 13;

            }
            else
            {
                OutputState1 = value;
                OutputState2 = null;
            }
        }

        /// <summary>
        /// Gets the last echo value in millimeters
        /// </summary>
        public int Echo1
        {
            get
            {
                return this.GetEchoOffsetValue(this.RawEcho1);
            }
        }

        /// <summary>
        /// Gets or sets the last echo value in millimeters
        /// </summary>
        public int RawEcho1 { get; set; }

        /// <summary>
        /// Gets or sets the level of echo 1
        /// </summary>
        public int Echo1Level { get; set; }

        /// <summary>
        /// Gets the last echo value in millimeters
        /// </summary>
        public int Echo2
        {
            get
            {
                return this.GetEchoOffsetValue(this.RawEcho2);
            }
        }

        /// <summary>
        /// Gets or sets the last echo value in millimeters
        /// </summary>
        public int RawEcho2 { get; set; }

        /// <summary>  
        /// Gets or sets the level of echo 2
        /// </summary>
        public int Echo2Level { get; set; }

        /// <summary>
        /// Gets the last echo value in millimeters
        /// </summary>
        public int Echo3
        {
            get
            {
                return this.GetEchoOffsetValue(this.RawEcho3);
            }
        }

        /// <summary>
        /// Gets or sets the last echo value in millimeters
        /// </summary>
        public int RawEcho3 { get; set; }

        /// <summary>
        /// Gets or sets the level of echo 3
        /// </summary>
        public int Echo3Level { get; set; }

        /// <summary>
        /// Gets the last echo value in millimeters
        /// </summary>
        public int Echo4
        {
            get
            {
                return this.GetEchoOffsetValue(this.RawEcho4);
            }
        }

        /// <summary>
        /// Gets or sets the last echo value in millimeters
        /// </summary>
        public int RawEcho4 { get; set; }

        /// <summary>
        /// Gets or sets the level of echo 4
        /// </summary>
        public int Echo4Level { get; set; }

        /// <summary>
        /// Gets the last echo value in millimeters
        /// </summary>
        public int Echo5
        {
            get
            {
                return this.GetEchoOffsetValue(this.RawEcho5);
            }
        }

        /// <summary>
        /// Gets or sets the last echo value in millimeters
        /// </summary>
        public int RawEcho5 { get; set; }

        /// <summary>
        /// Gets or sets the level of echo 5
        /// </summary>
        public int Echo5Level { get; set; }

        public void SetEchoPowerRef(int value)
        {
            // Converts the raw reading on a 4096-step scale of 5; raw 2048 gives 2.5.
            this.EchoPowerRef = (Convert.ToDouble(value) * 5.0 / 4096.0); // real value of power used to calculate echo level in percentage
        }

        public void SetEchoLevel(int idx, int value)
        {
            // Zero or negative readings leave every level untouched.
            if (value > 0)
            {
                int levelValue = 0;
                // Formula : 100 - (EchoPower - EchoPowerRef) / (deltamax / 100) => 100 - ((value * 5.0 / 4096.0) - this.EchoPowerRef) / (deltaMax / 100) calculate value in percentage
                levelValue = Convert.ToInt16(100 - ((Convert.ToDouble((value * 5.0 / 4096.0)) - this.EchoPowerRef) * 100 / deltaMax));
                if (levelValue > 100)
                {
                    levelValue = 100;
                }
                else if (levelValue < 0)
                {
                    levelValue = 0;
                }
                // Only indexes 1 to 5 store the level; others are ignored silently.
                switch (idx)
                {
                    case 1:
                        this.Echo1Level = levelValue;
                        break;
                    case 2:
                        this.Echo2Level = levelValue;
                        break;
                    case 3:
                        this.Echo3Level = levelValue;
                        break;
                    case 4:
                        this.Echo4Level = levelValue;
                        break;
                    case 5:
                        this.Echo5Level = levelValue;
                        break;
                }
            }
        }
    }
}
