using System.Collections.Generic;
using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain.Electricity;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The LPC and DPC calibrator drivers (ConST) against a stand-in that answers ConST frames
    /// "address:mark:command" with "address:F:command:values" or "address:E:command:code".
    /// </summary>
    [Collection("Instruments")]
    public class ConSTDeviceOverTcpTests
    {
        /// <summary>
        /// Shared LPC setup so both LPC tests use the same policy.
        /// </summary>
        private static LPC Connect(StandInInstrument instrument)
        {
            LPC lpc = new LPC(IPAddress.Loopback, instrument.Port);
            lpc.Policy = new iPolicy(10000, 100, 1);
            return lpc;
        }

        [Fact]
        public void BatteryReadingIsTheSumOfTheTwoCellsInTheReply()
        {
            using (StandInInstrument instrument = StandInInstrument.Text('\0', Encoding.ASCII,
                request => request == "255:R:OBATV" ? "255:F:OBATV:3.70:3.60\0" : null))
            {
                LPC lpc = Connect(instrument);
                try
                {
                    iResponse<BatteryVoltage> battery = lpc.GetBatteryVoltage();

                    Assert.True(battery.IsCorrect);
                    // 3.70 + 3.60 = 7.3, compared to 9 places to allow for floating point
                    // rounding.
                    Assert.Equal(7.3, battery.Result.Voltage.Value, 9);
                    Assert.Equal(VoltageUnit.V, battery.Result.Voltage.Unit);
                    Assert.Equal(3.7, battery.Result.Value1.Value, 9);
                    Assert.Equal(3.6, battery.Result.Value2.Value, 9);
                    // A single request shows the reading was taken without a retry or an extra
                    // query.
                    Assert.Equal(new[] { "255:R:OBATV" }, instrument.TextRequests(Encoding.ASCII).ToArray());
                }
                finally
                {
                    lpc.Close();
                }
            }
        }

        [Fact]
        public void ErrorFlagGivesTheDevicesFaultAndAnotherCommandWordIsRejected()
        {
            using (StandInInstrument instrument = StandInInstrument.Text('\0', Encoding.ASCII,
                request => request == "255:R:OBATV" ? "255:E:OBATV:1013\0" : "255:F:OVER:LPC V1.0\0"))
            {
                LPC lpc = Connect(instrument);
                try
                {
                    iResponse<BatteryVoltage> refused = lpc.GetBatteryVoltage();
                    Assert.False(refused.IsCorrect);
                    // The E frame's last field becomes the error code, and the driver supplies the
                    // description asserted below for 1013.
                    Assert.Equal("1013", refused.ErrorCode.Code);
                    Assert.Equal("参数超范围", refused.ErrorCode.Description);

                    // Every request other than the battery query gets an OVER reply, whose command
                    // word does not match the date format query, so the driver must reject it with
                    // Fault2002.
                    iResponse<DateFormat> mismatched = lpc.GetSystemDateFormat();
                    Assert.False(mismatched.IsCorrect);
                    Assert.Equal(iErrorCode.Fault2002, mismatched.ErrorCode);
                }
                finally
                {
                    lpc.Close();
                }
            }
        }

        [Fact]
        public void DpcLanguageListHasTheLanguagesOfTheCodesInTheReply()
        {
            using (StandInInstrument instrument = StandInInstrument.Text('\0', Encoding.ASCII,
                request => request.StartsWith("255:R:OMULTILINGUAL") ? "255:F:OMULTILINGUAL:0x0804:0x040c\0" : null))
            {
                DPC dpc = new DPC(IPAddress.Loopback, instrument.Port);
                dpc.Policy = new iPolicy(10000, 100, 1);
                try
                {
                    iResponse<List<Languages>> languages = dpc.GetLanguageList();

                    Assert.True(languages.IsCorrect);
                    // The order asserted is the order of the two codes in the reply.
                    Assert.Equal(new[] { Languages.Chinese_Simplify, Languages.French_Simplify }, languages.Result.ToArray());
                }
                finally
                {
                    dpc.Close();
                }
            }
        }
    }
}
