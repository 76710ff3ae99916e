using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Pressure;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 血压计模拟器 血压脉率误差 数据类
    /// </summary>
    [Serializable]
    public class BloodPressureSimulatorPulseRateErrorSetPointData : SetPointDataBase
    {
        public List<WaveformSegment> WaveformData
        {
            get { return _WaveformData; }
            set { SetPropertyValue(ref _WaveformData, value); }
        }
        private List<WaveformSegment> _WaveformData;

        public double UUTPulseRateValue
        {
            get { return _UUTPulseRateValue; }
            set
            {
                SetPropertyValue(ref _UUTPulseRateValue, value);
                if (!double.IsNaN(value))
                    UUTPulseRateValueStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                else
                    UUTPulseRateValueStr = string.Empty;
            }
        }
        private double _UUTPulseRateValue;

        public string UUTPulseRateValueStr
        {
            get { return _UUTPulseRateValueStr; }
            set { SetPropertyValue(ref _UUTPulseRateValueStr, value); }
        }
        private string _UUTPulseRateValueStr;
        /// <summary>
        /// 脉率误差
        /// </summary>
        public double PulseRateError
        {
            get { return _PulseRateError; }
            set
            {
                SetPropertyValue(ref _PulseRateError, value);
                if (!double.IsNaN(value))
                    PulseRateErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                else
                    PulseRateErrorStr = string.Empty;
            }
        }
        private double _PulseRateError;

        public string PulseRateErrorStr
        {
            get { return _PulseRateErrorStr; }
            set { SetPropertyValue(ref _PulseRateErrorStr, value); }
        }
        private string _PulseRateErrorStr;
        /// <summary>
        /// 脉率误差（+-）
        /// </summary>
        public double PulseRateTolerance
        {
            get { return _PulseRateTolerance; }
            set
            {
                SetPropertyValue(ref _PulseRateTolerance, value);
                if (!double.IsNaN(value))
                    PulseRateToleranceStr = string.Format("±{0}", DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits));
                else
                    PulseRateToleranceStr = string.Empty;
            }
        }
        private double _PulseRateTolerance;

        public string PulseRateToleranceStr
        {
            get { return _PulseRateToleranceStr; }
            set { SetPropertyValue(ref _PulseRateToleranceStr, value); }
        }
        private string _PulseRateToleranceStr;

        /// <summary>
        /// Appends to the existing data rather than replacing it, so clear it before a new capture.
        /// A null list throws.
        /// </summary>
        public void SetWaveformData(List<WaveformSegment> data)
        {
            if (WaveformData == null)
                WaveformData = new List<WaveformSegment>();
            WaveformData.AddRange(data);
        }

        #region Override

        public override bool Calculate()
        {
            // Needs at least two peaks. N segments span N-1 pulse intervals.
            if (WaveformData == null || WaveformData.Count < 2) return false;
            var uutInfo = TestData.UUTInfo as BloodPressureSimulatorInfo;
            // The extended info and its values are dereferenced without checks, so missing ones
            // throw.
            var extendInfo = uutInfo.BloodPressureSimulatorExtendInfo;
            double pulseRateErrorRD = extendInfo.PulseRateErrorRD.Value;
            double pulseRateErrorConst = extendInfo.PulseRateErrorConst.Value;

            var startPulse = WaveformData[0];
            var endPulse = WaveformData[WaveformData.Count - 1];
            double timedelta = (endPulse.PeakTime - startPulse.PeakTime).TotalSeconds;
            int pulseCount = WaveformData.Count - 1;
            if (timedelta <= 0 || pulseCount == 0)
                return false;

            // Beats per minute. For example, 11 peaks 10 s apart give 60*10/10 = 60. It is rounded
            // before use, so the error reflects the rounded rate.
            double uutPulseRateValue = DecimalDigitsRound.RoundDouble(60 * pulseCount / timedelta, TestData.UUTDecimalDigits);
            UUTPulseRateValue = uutPulseRateValue;

            // Relative error in percent against the measured rate. For example, set point 60 with
            // a measured 61 gives about -1.64.
            PulseRateError = (SetPoint - uutPulseRateValue) / uutPulseRateValue * 100;
            // Tolerance in percent, a relative part plus a constant converted to percent of the
            // rate. For example, 1 + 1*100/60 gives about 2.67.
            PulseRateTolerance = pulseRateErrorRD + (pulseRateErrorConst * 100 / uutPulseRateValue);
            Passed = Math.Abs(PulseRateError) <= PulseRateTolerance;

            return true;
        }

        public override bool ValidData()
        {
            return WaveformData != null && WaveformData.Count >= 2;
        }

        public override void ClearTestData()
        {
            WaveformData?.Clear();
            // NaN also blanks the display strings through the setters; the strings are then
            // cleared again explicitly.
            PulseRateError = PulseRateTolerance = UUTPulseRateValue = double.NaN;
            PulseRateErrorStr = PulseRateToleranceStr = UUTPulseRateValueStr = string.Empty;
            Passed = IsValidData = null;
        }

        #endregion

        #region Public

        public void ClearTestResult()
        {
            PulseRateError = PulseRateTolerance = UUTPulseRateValue = double.NaN;
            PulseRateErrorStr = PulseRateToleranceStr = UUTPulseRateValueStr = string.Empty;
            Passed = IsValidData = null;
        }

        #endregion
    }
}
