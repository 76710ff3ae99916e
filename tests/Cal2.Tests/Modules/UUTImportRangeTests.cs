/*
 * Checks two cell parsers of the UUT import from Excel: the range cell of a temperature instrument
 * and the calibration interval cell. Each test wraps a UUT property and its parser in a
 * DutPropertyInfo, passes the cell text in a SetPropertyValueArgs with a fresh validate result,
 * and reads acceptance from that result.
 */
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.UUT.Utils;
using Xunit;
using UUT = Cal2.DomainModel.UUT;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The range cell of the UUT import from Excel (130's SetPropertyValueHelper.SetInputSignal):
    /// a temperature instrument's "(low~high)unit" text gives its limits and unit and is written
    /// back in that one form; a range without a unit is refused.
    /// </summary>
    public class UUTImportRangeTests
    {
        /// <summary>
        /// Returns whether the cell was accepted; on success the UUT's limits, unit and range text
        /// are set.
        /// </summary>
        private static bool ImportRange(UUT uut, string cell)
        {
            DutPropertyInfo range = DutPropertyInfo.Create<string>(() => uut.InputSignalString, SetPropertyValueHelper.SetInputSignal);
            SetPropertyValueArgs args = new SetPropertyValueArgs(uut, range.PropertyInfo, cell);
            args.ValidateResult = new InstanceValidateResult();
            // args is passed by reference, and the parser records any rejection in
            // args.ValidateResult.
            range.SetValue(ref args);
            return args.ValidateResult.IsValid;
        }

        [Fact]
        public void ARangeCellSetsTheLimitsAndTheUnit()
        {
            UUT thermometer = new UUT { UUTClassID = UUTClassificationConstant.TEMPERATURE_INSTRUMENTS };

            // A full-width tilde with spaces around it is accepted, and the text written back uses
            // a plain tilde, parentheses and no spaces.
            Assert.True(ImportRange(thermometer, "-50 ～ 150.5 ℃"));
            Assert.Equal(-50, thermometer.InputSignalLRV);
            Assert.Equal(150.5, thermometer.InputSignalURV);
            Assert.Equal("℃", thermometer.InputSignalUnit);
            Assert.Equal("(-50~150.5)℃", thermometer.InputSignalString);

            // No unit follows the numbers, so the cell is refused.
            Assert.False(ImportRange(new UUT { UUTClassID = UUTClassificationConstant.TEMPERATURE_INSTRUMENTS }, "0~10"));
        }

        [Fact]
        public void AnIntervalCellWithASpaceBeforeItsUnitKeepsTheUnit()
        {
            UUT uut = new UUT();
            DutPropertyInfo interval = DutPropertyInfo.Create<byte?>(() => uut.CalInterval, SetPropertyValueHelper.SetCalInterval);
            // The number and the unit letter are stored in two separate properties, the value and
            // the interval type.
            SetPropertyValueArgs args = new SetPropertyValueArgs(uut, interval.PropertyInfo, "2 Y");
            args.ValidateResult = new InstanceValidateResult();
            interval.SetValue(ref args);

            Assert.True(args.ValidateResult.IsValid);
            Assert.Equal((byte?)2, uut.CalInterval);
            Assert.Equal((byte?)CalibrationIntervalDateType.Year.ID, uut.CalIntervalDateType);
        }
    }
}
