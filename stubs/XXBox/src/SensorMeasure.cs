// Stand-in for the measuring of the sensor behind the XX Box: makes the samples the box would
// report, from the values stored in the sensor when measuring starts. A target moves across the
// sensing field and back; the sensor sees it (and its multiple echoes) between its deadband or
// foreground limit and its range or background limit, and sets its outputs from its detection mode,
// near/far limits, output type and echo-loss settings. Samples are filled as a box reply is decoded
// (raw echoes, SetEchoPowerRef/SetEchoLevel, SetOuputStates), one per cycle time (parameter 68).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;

namespace JaldeMex.XXSoftware.XXBoxStandIn
{
    internal class SensorMeasure
    {
        /// <summary>Reference echo power of the box: mid-scale of the 12-bit, 5 V reading MeasureData decodes.</summary>
        private const int PowerRefRaw = 2048;

        /// <summary>Raw counts over which an echo level falls from 100 % to 0 % (MeasureData's 0.112 V span).</summary>
        private const double PowerSpanRaw = 0.112 * 4096 / 5;

        /// <summary>Seconds the target takes to cross the field and come back.</summary>
        private const double SweepSeconds = 20;

        /// <summary>The target goes this far beyond the sensor's range, so it also leaves the field.</summary>
        private const double FieldPerRange = 1.2;

        private readonly Dictionary<int, string> settings;
        private readonly List<OutputSignalType> outputs;
        private readonly int echoCount;
        private readonly DateTime start;
        private readonly bool[] detection = new bool[2];
        private readonly int[] states = new int[2];
        private int missedEchoes;
        private int produced;

        public SensorMeasure(IDictionary<int, string> sensorValues, Sensor sensor, DateTime start)
        {
            this.settings = new Dictionary<int, string>(sensorValues);
            this.outputs = sensor?.Outputs ?? new List<OutputSignalType>();
            this.echoCount = sensor != null && sensor.NbEcho > 0 ? Math.Min(sensor.NbEcho, 5) : 5;
            this.start = start;
            this.CycleTime = (int)(this.Read(ParameterId.CycleDetectionTime) ?? 0);
            if (this.CycleTime <= 0)
            {
                throw CommunicationException.GetException(CommunicationError.errorDriver_ValueMeasure);
            }
        }

        /// <summary>Milliseconds between two samples.</summary>
        public int CycleTime { get; private set; }

        /// <summary>Takes the detection modes the sensor holds now.</summary>
        public void ReadDetectionModes(IDictionary<int, string> sensorValues)
        {
            foreach (int address in new[] { ParameterId.SensorMode, ParameterId.SensorMode2 })
            {
                string value;
                if (sensorValues.TryGetValue(address, out value))
                {
                    this.settings[address] = value;
                }
            }
        }

        /// <summary>Adds the samples of the cycles ended by <paramref name="now"/>; false if there was none.</summary>
        public bool MeasureUntil(DateTime now, List<MeasureData> samples)
        {
            int due = (int)((now - this.start).TotalMilliseconds / this.CycleTime);
            bool any = this.produced < due;
            while (this.produced < due)
            {
                samples.Add(this.Measure(++this.produced));
            }

            return any;
        }

        private MeasureData Measure(int index)
        {
            var data = new MeasureData(this.start, this.CycleTime, index);
            double range = this.Read(ParameterId.Range) ?? 0;
            double nearest = this.Read(this.Read(ParameterId.UseFartherEchoes) == 1 ? ParameterId.ForegroundLimit : ParameterId.Deadband) ?? 0;
            double farthest = Math.Min(range, this.Read(ParameterId.BackgroundLimit) ?? range);
            double phase = (data.Time - this.start).TotalSeconds % SweepSeconds / SweepSeconds;
            double target = range * FieldPerRange * (phase < 0.5 ? 2 * phase : 2 - 2 * phase);

            // In reflex mode a reflector stands in the middle of the reflector window: the sensor sees
            // it unless the target is nearer.
            double? reflectorNear = this.Read(ParameterId.NearReflectorWindow);
            double? reflectorFar = this.Read(ParameterId.FarReflectorWindow);
            if (this.Read(ParameterId.SensorMode) == (int)SensorDetectionMode.Reflex && reflectorNear.HasValue && reflectorFar.HasValue)
            {
                target = Math.Min(target, (reflectorNear.Value + reflectorFar.Value) / 2);
            }

            // The sound goes back and forth between sensor and target: echo k comes from k times its distance.
            List<double> echoes = Enumerable.Range(1, this.echoCount).Select(k => k * target)
                .Where(x => x > 0 && x >= nearest && x <= farthest).ToList();
            data.SetEchoPowerRef(PowerRefRaw);
            for (int i = 0; i < echoes.Count; i++)
            {
                SetRawEcho(data, i + 1, (int)Math.Round(echoes[i]));
                data.SetEchoLevel(i + 1, PowerRefRaw + (int)Math.Round(PowerSpanRaw * echoes[i] / farthest));
            }

            double? position = echoes.Count > 0 ? echoes[0] : (double?)null;
            this.missedEchoes = position.HasValue ? 0 : this.missedEchoes + 1;
            bool dual = this.outputs.Count == 2;
            this.states[0] = this.OutputState(0, position);
            if (dual)
            {
                this.states[1] = this.OutputState(1, position);
            }

            // The box packs both outputs in one value: output 1 in the low 13 bits, output 2 above.
            data.SetOuputStates(dual, dual ? this.states[0] | (this.states[1] << 13) : this.states[0]);
            return data;
        }

        private int OutputState(int output, double? position)
        {
            double? near = this.Read(output == 0 ? ParameterId.Near : ParameterId.Near2);
            double? far = this.Read(output == 0 ? ParameterId.Far : ParameterId.Far2);
            bool inverted = this.Read(output == 0 ? ParameterId.TypeOfOutput1 : ParameterId.TypeOfOutput2) == 1;
            int echoLoss = (int)(this.Read(output == 0 ? ParameterId.EcholossState : ParameterId.EcholossState2) ?? 0);
            OutputSignalType signal = this.outputs.ElementAtOrDefault(output);

            // An echo missing for fewer cycles than the echo-loss limit leaves the output as it was.
            if (!position.HasValue && this.missedEchoes < (this.Read(output == 0 ? ParameterId.EcholossLimit : ParameterId.EcholossLimit2) ?? 0))
            {
                return this.states[output];
            }

            var analog = signal as AnalogOutput;
            if (analog != null)
            {
                // Near..far spreads over the output's span (inverse output: far..near), clamped outside.
                double? place = position ?? (echoLoss == (int)AnalogEcholossState.Farthest ? far : echoLoss == (int)AnalogEcholossState.Nearest ? near : null);
                if (!place.HasValue || !near.HasValue || !far.HasValue || far <= near)
                {
                    return this.states[output];
                }

                double fraction = Math.Max(0, Math.Min(1, (place.Value - near.Value) / (far.Value - near.Value)));
                double value = analog.MinValue + (inverted ? 1 - fraction : fraction) * (analog.MaxValue - analog.MinValue);
                return (int)Math.Round(value * 4096 / (analog is CurrentOutput ? 20.0 : 10.0));
            }

            if (signal != null && !(signal is DiscreteOutput))
            {
                return 0;
            }

            if (position.HasValue)
            {
                this.detection[output] = this.Detects(output, position.Value, near ?? double.NaN, far ?? double.NaN);
            }
            else if (echoLoss != (int)DiscreteEcholossState.Hold)
            {
                this.detection[output] = echoLoss == (int)DiscreteEcholossState.Detection;
            }

            // A normally open output is active on detection, a normally closed one when nothing is detected.
            return this.detection[output] != inverted ? 1 : 0;
        }

        private bool Detects(int output, double position, double near, double far)
        {
            int mode = (int)(this.Read(output == 0 ? ParameterId.SensorMode : ParameterId.SensorMode2) ?? -1);
            if (output == 1 && mode == (int)SensorDetectionMode2.Complementary)
            {
                return !this.detection[0];
            }

            switch (mode)
            {
                case (int)SensorDetectionMode.Window:
                    return position >= near && position <= far;
                case (int)SensorDetectionMode.Hysteresis:
                    // On nearer than near, off beyond far, unchanged in between.
                    return position <= near || (position < far && this.detection[output]);
                case (int)SensorDetectionMode.Reflex:
                    return position < (this.Read(ParameterId.NearReflectorWindow) ?? double.NaN);
                case (int)SensorDetectionMode.Proxi:
                    return position <= near;
                default:
                    return false;
            }
        }

        private double? Read(int address)
        {
            string text;
            double value;
            if (this.settings.TryGetValue(address, out text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }

            return null;
        }

        private static void SetRawEcho(MeasureData data, int index, int value)
        {
            switch (index)
            {
                case 1: data.RawEcho1 = value; break;
                case 2: data.RawEcho2 = value; break;
                case 3: data.RawEcho3 = value; break;
                case 4: data.RawEcho4 = value; break;
                case 5: data.RawEcho5 = value; break;
            }
        }
    }
}
