/*
 * Checks how a task-list reply becomes LIMS results. Read wraps item JSON in a reply with code
 * 200, deserializes it with Newtonsoft.Json, and calls UpdateToLims on a fresh result. Each task
 * item becomes a DUT. When instrumentClassifyId has a registered adapter, the indicator fields
 * build the instrument; otherwise Instrument stays null. The tests cover a fully filled precise
 * dial gauge, fallbacks for unrecognised values, ranges and accuracies written with a comma
 * decimal mark or a ± sign, and a range with no unit.
 */
using MimeZo.Copilot;
using MimeZo.Dto;
using MimeZo.Services;
using Newtonsoft.Json;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures.Data;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;
using Selbera.ACal.Dto.Profiles.Pressures;
using Xunit;

namespace Cal2.Tests.MimeZo
{
    /// <summary>
    /// The platform's task list reply (247) read as the platform client reads it: UpdateToLims turns
    /// each task item into a DUT, and the adapter registered for the item's instrument class turns
    /// its indicator into the instrument.
    /// </summary>
    public class CopilotTaskListTests
    {
        private static Result_Lims_GetTaskList Read(string items)
        {
            var reply = JsonConvert.DeserializeObject<Response_Copilot_getTaskList>("{ \"code\": 200, \"data\": [" + items + "] }");
            // UpdateToLims returns the base result type, so the same object comes back cast to the
            // task-list result.
            return (Result_Lims_GetTaskList)reply.UpdateToLims(new Result_Lims_GetTaskList());
        }

        [Fact]
        public void PreciseDialGaugeTaskBecomesItsInstrument()
        {
            // measuring_range_json is a JSON array held inside a JSON string, which is why its
            // quotes are escaped twice.
            Result_Lims_GetTaskList result = Read(@"{ ""taskId"": ""T1"", ""sampleId"": ""S9"", ""instrumentClassifyId"": ""pid_pressure_003"",
                ""indicator"": { ""ext_usage_status"": ""subsequent_verification"", ""ext_pressure_type"": ""absolute_pressure"",
                    ""measuring_range_json"": ""[{\""start\"": 0, \""end\"": 1.6, \""unit\"": \""MPa\""}]"",
                    ""ext_accuracy_value_pressure"": ""0.25"", ""set_point"": [0, 0.8, 1.6], ""ext_division_value"": ""0.01"",
                    ""ext_stop_pin"": ""1"", ""ext_precision_instrument_subtype"": ""300_division"" } }");

            Assert.Equal(LimsResultStatus.OK, result.Status);
            DUT dut = Assert.Single(result.Duts);
            // The task id and sample id are joined with a hyphen: "T1" and "S9" give "T1-S9".
            Assert.Equal("T1-S9", dut.JishiRegistrationNoSampleNo);
            PreciseDialPressureGauge gauge = Assert.IsType<PreciseDialPressureGauge>(dut.Instrument);
            Assert.Equal(ServiceCondition.SubsequentVerfication, gauge.Condition);
            Assert.Equal(PressureType.Absolute, gauge.PressureType);
            Assert.Equal(1.6, gauge.Range.UpperValue);
            Assert.Equal("MPa", gauge.Range.Unit.Display);
            // The set_point array becomes the SetPoints of the gauge's test profile, in the same
            // order.
            Assert.Equal(new[] { 0, 0.8, 1.6 }, ((PreciseDialPressureGaugeTestProfile)gauge.TestProfile).SetPoints);
            Assert.Equal(0.01, gauge.PressureResolution);
            // An ext_stop_pin value of "1" turns into true.
            Assert.True(gauge.Shotpin);
            Assert.Equal(PreciseDialPressureGaugesType.Grid300, gauge.GuageType);
        }

        [Fact]
        public void UnknownValuesFallBackAndAnUnknownClassGetsNoInstrument()
        {
            // Every indicator value here is unrecognised, and the second item has a class with no
            // adapter.
            Result_Lims_GetTaskList result = Read(@"{ ""instrumentClassifyId"": ""pid_pressure_003"",
                    ""indicator"": { ""ext_pressure_type"": ""vacuum"", ""ext_stop_pin"": ""yes"", ""ext_precision_instrument_subtype"": ""other"" } },
                { ""instrumentClassifyId"": ""pid_unknown"", ""indicator"": { } }");

            PreciseDialPressureGauge gauge = Assert.IsType<PreciseDialPressureGauge>(result.Duts[0].Instrument);
            // "vacuum" falls back to Gauge, "yes" is not read as true, and "other" falls back to
            // General.
            Assert.Equal(PressureType.Gauge, gauge.PressureType);
            Assert.False(gauge.Shotpin);
            Assert.Equal(PreciseDialPressureGaugesType.General, gauge.GuageType);
            // The DUT for the unknown class is still created; only its instrument is missing.
            Assert.Null(result.Duts[1].Instrument);
        }

        [Fact]
        public void ARangeWithACommaDecimalMarkAndAModelWithoutAccuracyAreReadAsWritten()
        {
            // Neither item has indicator values, so the range and accuracy come from the model and
            // range text fields.
            Result_Lims_GetTaskList result = Read(@"{ ""instrumentClassifyId"": ""pid_unknown"", ""model"": ""10-65MPa"", ""indicator"": { } },
                { ""instrumentClassifyId"": ""pid_unknown"", ""range"": ""0~1,6MPa"", ""accuracy"": ""0,25"", ""indicator"": { } }");

            // From "10-65MPa" the upper number, 65, becomes the top of the range; with no accuracy
            // given, the accuracy is 0.
            Assert.Equal(65, result.Duts[0].InputRange.RangeUp);
            Assert.Equal(0, result.Duts[0].AccurateValue);
            // Commas act as decimal marks: "0~1,6MPa" gives 1.6 and "0,25" gives 0.25.
            Assert.Equal(1.6, result.Duts[1].InputRange.RangeUp);
            Assert.Equal(0.25, result.Duts[1].AccurateValue);
        }

        [Fact]
        public void AnAccuracyWithAPlusMinusSignIsRead()
        {
            Result_Lims_GetTaskList result = Read(@"{ ""instrumentClassifyId"": ""pid_unknown"", ""accuracy"": ""±0.5"", ""indicator"": { } }");

            // The ± sign is dropped and the number after it is kept.
            Assert.Equal(0.5, Assert.Single(result.Duts).AccurateValue);
        }

        [Fact]
        public void ARangeWithoutAUnitStillGivesTheInstrument()
        {
            Result_Lims_GetTaskList result = Read(@"{ ""instrumentClassifyId"": ""pid_pressure_003"",
                ""indicator"": { ""measuring_range_json"": ""[{\""start\"": 0, \""end\"": 1.6}]"" } }");

            // A range entry without a unit still builds the gauge with its upper value.
            PreciseDialPressureGauge gauge = Assert.IsType<PreciseDialPressureGauge>(Assert.Single(result.Duts).Instrument);
            Assert.Equal(1.6, gauge.Range.UpperValue);
        }
    }
}
