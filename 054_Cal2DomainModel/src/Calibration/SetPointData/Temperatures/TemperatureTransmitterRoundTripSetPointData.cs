/*
 * Computes the combined ascending-and-descending result for one temperature-transmitter
 * calibration point. It tracks each error twice: once in the output-signal domain, through the
 * inherited MaxReadingError and HysteresisError, and once in the temperature domain, through the
 * _t members. Calculate_OneWay copies the deltas and tolerances from the single trip that was
 * measured. Calculate_RoundTrip takes the larger-magnitude error from the two trips and derives
 * hysteresis from their difference. Both require each trip's data to be a
 * TemperatureTransmitterSetPointData, which is the type SetPointDataReflectionType reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// Round-trip result holder that adds temperature-domain error, hysteresis and tolerance fields
    /// to the signal-domain ones held by the base class.
    /// </summary>
    [Serializable]
    public class TemperatureTransmitterRoundTripSetPointData : TemperatureDUTRoundTripSetPointDataBase
    {
        /// <summary>
        /// Starts as NaN, so no temperature-domain error is reported until a calculation or a clear
        /// sets it.
        /// </summary>
        private double _MaxReadingError_t = double.NaN;
        /// <summary>
        /// On NaN the display string becomes "/" and TestData is never touched. Any other value is
        /// rounded to UUTDecimalDigits_T, which needs TestData to be a TemperatureTestData, or the
        /// cast throws. The string is set before the number is stored.
        /// </summary>
        public double MaxReadingError_t
        {
            get { return _MaxReadingError_t; }
            set
            {
                if (Double.IsNaN(value))
                    MaxReadingErrorStr_t = "/";
                else
                    MaxReadingErrorStr_t =
                        Cal2.Util.DecimalDigitsRound.Round(value, ((Calibration.TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits_T);
                SetPropertyValue<double>(ref _MaxReadingError_t, value, "MaxReadingError_t");
            }
        }

        private string _MaxReadingErrorStr_t;
        public string MaxReadingErrorStr_t
        {
            get { return _MaxReadingErrorStr_t; }
            set { SetPropertyValue<string>(ref _MaxReadingErrorStr_t, value, "MaxReadingErrorStr_t"); }
        }
        /// <summary>
        /// Tolerance paired with MaxReadingError_t; the Calculate methods replace it with the
        /// ToleranceValue_t of the trip that supplied the error.
        /// </summary>
        private Cal2.MetrologyBase.Accuracy.ToleranceValue _ToleranceOfMaxReadingError_t = new Cal2.MetrologyBase.Accuracy.ToleranceValue();
        public Cal2.MetrologyBase.Accuracy.ToleranceValue ToleranceOfMaxReadingError_t
        {
            get { return _ToleranceOfMaxReadingError_t; }
            set { SetPropertyValue(ref _ToleranceOfMaxReadingError_t, value, "ToleranceOfMaxReadingError_t"); }
        }
        private string _ToleranceOfMaxReadingErrorStr_t;
        public string ToleranceOfMaxReadingErrorStr_t
        {
            get { return _ToleranceOfMaxReadingErrorStr_t; }
            set { SetPropertyValue(ref _ToleranceOfMaxReadingErrorStr_t, value, "ToleranceOfMaxReadingErrorStr_t"); }
        }

        /// <summary>
        /// Returns the ascending trip's Delta_t only when that trip is a
        /// TemperatureTransmitterSetPointData with at least one non-NaN UUT reading. For example,
        /// readings of NaN and NaN give NaN here even if Delta_t holds an older value.
        /// </summary>
        public override double MaxAscReadingError
        {
            get
            {
                TemperatureTransmitterSetPointData tTsp=AscSetPointData as TemperatureTransmitterSetPointData;
                if (tTsp != null && tTsp.UUTData.Where(t=>!Double.IsNaN(t.Value)).ToList().Count>0)
                    return tTsp.Delta_t;
                else
                    return double.NaN;
            }
        }

        /// <summary>
        /// Mirrors MaxAscReadingError for the descending trip, with the same
        /// at-least-one-non-NaN-reading test.
        /// </summary>
        public override double MaxDesReadingError
        {
            get
            {
                TemperatureTransmitterSetPointData tTsp = DescSetPointData as TemperatureTransmitterSetPointData;
                
                if (tTsp != null && tTsp.UUTData.Where(t => !Double.IsNaN(t.Value)).ToList().Count > 0)
                    return tTsp.Delta_t;
                else
                    return double.NaN;
            }
        }
        /// <summary>
        /// Unlike MaxReadingError_t, a NaN here yields an empty display string rather than "/". A
        /// non-NaN value needs TestData to be a TemperatureTestData for the rounding digits.
        /// </summary>
        private double _HysteresisError_t = double.NaN;
        public double HysteresisError_t
        {
            get { return _HysteresisError_t; }
            set
            {
                if (Double.IsNaN(value))
                    HysteresisErrorStr_t = "";
                else
                    HysteresisErrorStr_t =
                        Cal2.Util.DecimalDigitsRound.Round(value, ((Calibration.TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits_T);
                SetPropertyValue<double>(ref _HysteresisError_t, value, "HysteresisError_t");
            }
        }
        private string _HysteresisErrorStr_t;
        public string HysteresisErrorStr_t
        {
            get { return _HysteresisErrorStr_t; }
            set { SetPropertyValue<string>(ref _HysteresisErrorStr_t, value, "HysteresisErrorStr_t"); }
        }
        /// <summary>
        /// Rebuilt in Calculate_RoundTrip as a single symmetric tolerance taken from
        /// ToleranceOfMaxReadingError_t.
        /// </summary>
        private Cal2.MetrologyBase.Accuracy.ToleranceValue _ToleranceOfHysteresisError_t = new Cal2.MetrologyBase.Accuracy.ToleranceValue();
        public Cal2.MetrologyBase.Accuracy.ToleranceValue ToleranceOfHysteresisError_t
        {
            get { return _ToleranceOfHysteresisError_t; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError_t, value, "ToleranceOfHysteresisError_t"); }
        }

        /// <summary>
        /// The casts in this class assume AscSetPointData and DescSetPointData are of this reported
        /// type.
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get { return typeof(TemperatureTransmitterSetPointData); }
        }

        public TemperatureTransmitterRoundTripSetPointData(CalibrationPoint.GeneralTemperatureTaskCalPointInfo point, Calibration.TestData.TestDataBase testData, List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        { }

        /// <summary>
        /// The chained assignment stores NaN in HysteresisError_t first and then in
        /// MaxReadingError_t. Because of the NaN branch in their setters, clearing works even when
        /// TestData is not a TemperatureTestData.
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();
            this.MaxReadingError_t = this.HysteresisError_t = double.NaN;
            ToleranceOfMaxReadingError_t.ClearValue();
            ToleranceOfHysteresisError_t.ClearValue();
        }

        /// <summary>
        /// Resets the same temperature-domain results as ClearTestData, after the base class clears
        /// its own results.
        /// </summary>
        public override void ClearResultData()
        {
            base.ClearResultData();
            this.MaxReadingError_t = this.HysteresisError_t = double.NaN;
            ToleranceOfMaxReadingError_t.ClearValue();
            ToleranceOfHysteresisError_t.ClearValue();
        }

        /// <summary>
        /// Single-trip case: nothing is compared, so the one trip's deltas and tolerances become
        /// the maximum errors directly. spData must be a TemperatureTransmitterSetPointData, or the
        /// as-casts give null and the property reads throw.
        /// </summary>
        protected override bool Calculate_OneWay(TemperatureIndicatorSetPointDataBase spData)
        {
            if (!base.Calculate_OneWay(spData))
                return false;

            MaxReadingError = (spData as TemperatureTransmitterSetPointData).Delta;
            ToleranceOfMaxReadingError = (spData as TemperatureTransmitterSetPointData).ToleranceValue;

            MaxReadingError_t = (spData as TemperatureTransmitterSetPointData).Delta_t;
            ToleranceOfMaxReadingError_t = (spData as TemperatureTransmitterSetPointData).ToleranceValue_t;

            // A Passed value of null counts as not passed.
            this.IsReadingErrorPassed = spData.Passed.HasValue && spData.Passed.Value;

            return true;
        }

        /// <summary>
        /// Needs both trips present as TemperatureTransmitterSetPointData. The base call is
        /// expected to reject incomplete data first; otherwise the Delta reads below throw on a
        /// null.
        /// </summary>
        protected override bool Calculate_RoundTrip()
        {
            if (!base.Calculate_RoundTrip())
                return false;

            TemperatureTransmitterSetPointData ascTSP = AscSetPointData as TemperatureTransmitterSetPointData;
            TemperatureTransmitterSetPointData descTSP = DescSetPointData as TemperatureTransmitterSetPointData;

            // The trip with the larger absolute delta wins, and a tie goes to descending. For
            // example, ascending 0.02 and descending -0.03 give MaxReadingError = -0.03 with the
            // descending tolerance.
            if (Math.Abs(ascTSP.Delta) > Math.Abs(descTSP.Delta))
            {
                MaxReadingError = ascTSP.Delta;
                ToleranceOfMaxReadingError = ascTSP.ToleranceValue;
            }
            else
            {
                MaxReadingError = descTSP.Delta;
                ToleranceOfMaxReadingError = descTSP.ToleranceValue;
            }

            // The temperature-domain choice is made on its own, so it can come from a different
            // trip than the signal-domain choice above.
            if (Math.Abs(ascTSP.Delta_t) > Math.Abs(descTSP.Delta_t))
            {
                MaxReadingError_t = ascTSP.Delta_t;
                ToleranceOfMaxReadingError_t = ascTSP.ToleranceValue_t;
            }
            else
            {
                MaxReadingError_t = descTSP.Delta_t;
                ToleranceOfMaxReadingError_t = descTSP.ToleranceValue_t;
            }

            // True only when both trips have Passed equal to true; a null on either side gives
            // false.
            IsReadingErrorPassed = (AscSetPointData.Passed.HasValue && AscSetPointData.Passed.Value && DescSetPointData.Passed.HasValue) ? DescSetPointData.Passed.Value : false;

             // Ascending 0.02 and descending -0.03 give a hysteresis of 0.05.
             HysteresisError= Math.Abs(ascTSP.Delta - descTSP.Delta);
            // Built from the tolerance chosen for the maximum reading error, so it follows
            // whichever trip won the comparison above.
            ToleranceOfHysteresisError.SetSingleToleranceValue(ToleranceOfMaxReadingError.GetABSMaxValue(), ToleranceOfMaxReadingError.DecimalDigits);

            HysteresisError_t = Math.Abs(ascTSP.Delta_t - descTSP.Delta_t);
            ToleranceOfHysteresisError_t.SetSingleToleranceValue(ToleranceOfMaxReadingError_t.GetABSMaxValue(), ToleranceOfMaxReadingError_t.DecimalDigits);

            // Only the signal-domain hysteresis decides the pass flag; HysteresisError_t and its
            // tolerance are computed but not tested here.
            IsHysteresisErrorPassed = ToleranceOfHysteresisError.IsPassed(HysteresisError);

            return true;
        }
    }
}
