/*
 * Turns the text readings entered for one set point of a dial pressure gauge test into numbers.
 * Reference readings are rounded to ReferenceDecimalDigits, while readings of the gauge under test
 * are rounded by its resolution and estimated accuracy. A string that does not parse is stored as
 * NaN. The gauge's estimated accuracy is filled from the global default first, because the
 * resolution-based rounding reads it.
 */
using System;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// JJG 52-2013
    /// </summary>
    public partial class JJG52_2013_TestIemData : TestDataBase
    {
        public override void AssignmentData(SetPointDataBase setPointData)
        {
            DialPressureGaugeInfo uut = UUTInfo as DialPressureGaugeInfo;
           // Zero is treated as not set. The default is written back onto the gauge info, so it
           // stays for later set points, and it must be set before any RoundDoubleDataByResolution
           // call below.
           if (uut.EstimatedAccuracy == 0)
               uut.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;

            if (setPointData is RoundTripDialPressureGaugeSetPointData)
            {
                RoundTripDialPressureGaugeSetPointData pitd = setPointData as RoundTripDialPressureGaugeSetPointData;
                // value is reused for every parse. TryParse overwrites it each time and leaves 0
                // on failure, so each failure branch stores NaN explicitly to keep a blank or
                // malformed entry from reading as a zero reading.
                double value = double.NaN;
                // The parse uses the current culture's number format, and the reference value is
                // rounded with RoundDouble45 to ReferenceDecimalDigits.
                if (double.TryParse(pitd.AscRefValueString, out value))
                    pitd.AscRefValue = DecimalDigitsRound.RoundDouble45(value, ReferenceDecimalDigits);
                else
                    pitd.AscRefValue = double.NaN;

                if (double.TryParse(pitd.DescRefValueString, out value))
                    pitd.DescRefValue = DecimalDigitsRound.RoundDouble45(value, ReferenceDecimalDigits);
                else
                    pitd.DescRefValue = double.NaN;

                //未施压回程和未施压去程基准示值
                if (double.TryParse(pitd.AscNotTappedRefValueString, out value))
                    pitd.AscNotTappedRefValue = DecimalDigitsRound.RoundDouble45(value, ReferenceDecimalDigits);
                else
                    pitd.AscNotTappedRefValue = double.NaN;

                if (double.TryParse(pitd.DescNotTappedRefValueString, out value))
                    pitd.DescNotTappedRefValue = DecimalDigitsRound.RoundDouble45(value, ReferenceDecimalDigits);
                else
                    pitd.DescNotTappedRefValue = double.NaN;

                //未施压回程和未施压去程轻敲前示值
                if (double.TryParse(pitd.AscNotTappedValueString, out value))
                    pitd.AscNotTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(value, uut.Resolution, uut.EstimatedAccuracy);
                else
                    pitd.AscNotTappedValue = double.NaN;
                // Readings of the gauge under test are rounded by RoundDoubleDataByResolution with
                // the gauge's resolution and estimated accuracy, not by a fixed digit count like
                // the reference values.
                if (double.TryParse(pitd.DescNotTappedValueString, out value))
                    pitd.DescNotTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(value, uut.Resolution, uut.EstimatedAccuracy);
                else
                    pitd.DescNotTappedValue = double.NaN;

                //未施压回程和未施压去程轻敲后示值
                if (double.TryParse(pitd.AscTappedValueString, out value))
                    pitd.AscTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(value, uut.Resolution, uut.EstimatedAccuracy);
                else
                    pitd.AscTappedValue = double.NaN;
                if (double.TryParse(pitd.DescTappedValueString, out value))
                    pitd.DescTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(value, uut.Resolution, uut.EstimatedAccuracy);
                else
                    pitd.DescTappedValue = double.NaN;
            }

            // This type check is independent of the round-trip check above. Switching points are
            // rounded with RoundDouble rather than RoundDouble45, still to ReferenceDecimalDigits,
            // and unparsable text again becomes NaN.
            if (setPointData is ElectricContactPressureGaugeSetPointData)
            {
                ElectricContactPressureGaugeSetPointData pitd = setPointData as ElectricContactPressureGaugeSetPointData;
                double value = double.NaN;
                if (double.TryParse(pitd.AscSwitchingValueStr, out value))
                    pitd.AscSwitchingValue = DecimalDigitsRound.RoundDouble(value, ReferenceDecimalDigits);
                else
                    pitd.AscSwitchingValue = double.NaN;

                if (double.TryParse(pitd.DescSwitchingValueStr, out value))
                    pitd.DescSwitchingValue = DecimalDigitsRound.RoundDouble(value, ReferenceDecimalDigits);
                else
                    pitd.DescSwitchingValue = double.NaN;

            }

        }


        public void GetTolerance()
        {

        }

    }
}
