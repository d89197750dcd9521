/*
 * Checks the values MeasureData derives from raw readings. These are the time from a start and two
 * counts, echoes scaled by temperature, and echo levels taken against a power reference. It also
 * checks how a packed output-state word is split, and what state value each kind of output gives.
 */
using System;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using Xunit;

namespace BusinessModel.Tests
{
    public class MeasureDataTests
    {
        [Fact]
        public void EchoesAreScaledByTemperatureAndLevelsAreTakenAgainstThePowerReference()
        {
            // The time is the start plus 200 ms, the product of 50 and 4. A raw echo of 500 at
            // temperature 1250 reads as 400.
            var measure = new MeasureData(new DateTime(2020, 1, 1), 50, 4) { RawEcho1 = 500, Temperature = 1250 };
            measure.SetEchoPowerRef(2048);
            // With the power reference at 2048, EchoPowerRef reads 2.5. A level equal to the
            // reference gives 100 and 2100 gives 43, while 4000 and 0 both give 0.
            measure.SetEchoLevel(1, 2048);
            measure.SetEchoLevel(2, 2100);
            measure.SetEchoLevel(3, 4000);
            measure.SetEchoLevel(4, 0);

            Assert.Equal(new DateTime(2020, 1, 1).AddMilliseconds(200), measure.Time);
            Assert.Equal(400, measure.Echo1);
            Assert.Equal(2.5, measure.EchoPowerRef, 6);
            Assert.Equal(100, measure.Echo1Level);
            Assert.Equal(43, measure.Echo2Level);
            Assert.Equal(0, measure.Echo3Level);
            Assert.Equal(0, measure.Echo4Level);
            // A new measure's TemperatureValue is 23. At temperature 0 the echo reads 0 whatever
            // the raw value.
            Assert.Equal(23, new MeasureData().TemperatureValue, 6);
            Assert.Equal(0, new MeasureData { Temperature = 0, RawEcho2 = 300 }.Echo2);
        }

        [Fact]
        public void OutputStatesSplitOnlyForDualOutputSensors()
        {
            var measure = new MeasureData();

            // 0x4005 is 0x4000 plus 5. For a dual-output sensor, output 1 gets 5 and output 2 gets
            // 2. With null the whole word stays on output 1 and output 2 is null.
            measure.SetOuputStates(true, 0x4005);
            Assert.Equal(5, measure.OutputState1);
            Assert.Equal(2, measure.OutputState2);

            measure.SetOuputStates(null, 0x4005);
            Assert.Equal(0x4005, measure.OutputState1);
            Assert.Null(measure.OutputState2);
        }

        [Fact]
        public void OutputStateValueDependsOnTheOutputKind()
        {
            var measure = new MeasureData();

            // On a 4–20 mA output, raw 2048 reads as 10 and raw 10 as the 4 mA minimum. On voltage
            // outputs, 2048 reads as 5 on 0–10 V, and 4000 reads as the 8 V maximum on 0–8 V.
            // Switching outputs give 1 or 0, and CAN gives -1.
            Assert.Equal(10.0, measure.GetOutputStateValue(new CurrentOutput { MinGauge = 4, MaxGauge = 20 }, 2048), 6);
            Assert.Equal(4.0, measure.GetOutputStateValue(new CurrentOutput { MinGauge = 4, MaxGauge = 20 }, 10), 6);
            Assert.Equal(5.0, measure.GetOutputStateValue(new VoltageOutput { MinGauge = 0, MaxGauge = 10 }, 2048), 6);
            Assert.Equal(8.0, measure.GetOutputStateValue(new VoltageOutput { MinGauge = 0, MaxGauge = 8 }, 4000), 6);
            Assert.Equal(1.0, measure.GetOutputStateValue(new PnpOutput(), 7));
            Assert.Equal(0.0, measure.GetOutputStateValue(new NpnOutput(), 0));
            Assert.Equal(-1.0, measure.GetOutputStateValue(new CAN_J1939_Output(), 7));
        }
    }
}
