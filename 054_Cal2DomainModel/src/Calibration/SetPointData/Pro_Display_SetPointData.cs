/*
 * Combines the channels of one display calibration point into point-level results.
 * InitilizeProfile builds one Pro_Display_ChannelData per profile channel. Calculate or
 * CalculateISO then has each channel compute its own values before folding them into the point.
 * The hysteresis error is the largest channel UUTHysteresisError, and the reading error comes from
 * GetAbsMaxValue over the channels' reading errors. The point passes only when every channel
 * passes. Each result also keeps a display string rounded to the UUT's decimal digits, so
 * InitilizeProfile must fill the channel list before either calculation runs.
 */
using System;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData.ProcessNew.SetPointData.Temperature;
using Cal2.Util;
using Cal2.MetrologyBase;
namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class Pro_Display_SetPointData : ProMultichannel_SetPointData_Base
    {
        #region Constructors

        public Pro_Display_SetPointData()
        {
        }
        /// <summary>
        /// Starts with an empty channel list; InitilizeProfile replaces it with one entry per
        /// channel.
        /// </summary>
        public Pro_Display_SetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            TestData = testData;
            ChannelDataList = new System.Collections.ObjectModel.ObservableCollection<Pro_SetPointData_Base>();
        }
        #endregion

        #region ReadingError
        private Double _ReadingError;
        public Double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                // A NaN error shows as an empty string, and any other value is rounded to
                // TestData.UUTDecimalDigits. The string is written before the number, so both
                // change on each assignment.
                if (Double.IsNaN(value))
                    ReadingErrorStr = string.Empty;
                else
                    ReadingErrorStr = value.Round(TestData.UUTDecimalDigits);
                SetPropertyValue(ref _ReadingError, value, () => this.ReadingError);
            }
        }
        private String _ReadingErrorStr;
        public String ReadingErrorStr
        {
            get { return _ReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _ReadingErrorStr, value, () => this.ReadingErrorStr);
            }
        }
        #endregion

        #region HysteresisError
        private Double _HysteresisError;
        public Double HysteresisError
        {
            get { return _HysteresisError; }
            set
            {
                // Same NaN and rounding rule as ReadingError, using the UUT's decimal digits.
                if (Double.IsNaN(value))
                    HysteresisErrorStr = string.Empty;
                else
                    HysteresisErrorStr = value.Round(TestData.UUTDecimalDigits);
                SetPropertyValue(ref _HysteresisError, value, () => this.HysteresisError);
            }
        }
        private String _HysteresisErrorStr;
        public String HysteresisErrorStr
        {
            get { return _HysteresisErrorStr; }
            set
            {
                SetPropertyValue(ref _HysteresisErrorStr, value, () => this.HysteresisErrorStr);
            }
        }
        #endregion
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Without a profile nothing is built and the existing channel list is kept.
            if (TestData.Profile == null)
                return;
            var _pro_PressureGaugeInfo = TestData.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            var _Pro_Display_CalibrationProfile = TestData.Profile as Pro_Display_CalibrationProfile;
            var _channelDataCollection = new System.Collections.ObjectModel.ObservableCollection<Pro_SetPointData_Base>();
            // Builds one channel per ChannelsCount; a count of zero leaves the point with an empty
            // list.
            for (int i = 0; i < _Pro_Display_CalibrationProfile.ChannelsCount; i++)
            {
                var _pro_PressureGauge_ChannelData = new Pro_Display_ChannelData(TestData, CalibrationPoint);
                // Every channel gets the same deviation limits from the gauge info and the same
                // sequence number as this point. Only ChannelIndex differs, running from 0 to
                // ChannelsCount - 1.
                _pro_PressureGauge_ChannelData.PositiveDeviationValue = _pro_PressureGaugeInfo.PositiveDeviationValue;
                _pro_PressureGauge_ChannelData.NegativeDeviationValue = _pro_PressureGaugeInfo.NegativeDeviationValue;
                _pro_PressureGauge_ChannelData.SequenceNumber = SequenceNumber;
                _pro_PressureGauge_ChannelData.ChannelIndex = i;
                _pro_PressureGauge_ChannelData.InitilizeProfile(isInitilizeRefValue);
                _channelDataCollection.Add(_pro_PressureGauge_ChannelData);
            }
            // The finished list is swapped in with one assignment after every channel is
            // initialised, rather than grown in place.
            ChannelDataList = _channelDataCollection;
            if (isInitilizeRefValue)
            {
                // When reference values are being initialised, the UUT reference starts equal to
                // the set point.
                UUTRefValue = SetPoint;
            }
        }

        /// <summary>
        /// Runs the base calculation first, then each channel. The cast below requires TestData to
        /// be a Pro_JJF1664_2017_TestData, and every list entry must be a Pro_Display_ChannelData.
        /// </summary>
        public override bool Calculate()
        {
            base.Calculate();
            foreach (Pro_Display_ChannelData _channelData in ChannelDataList)
            {
                _channelData.Calculate();
            }
            if (((Pro_JJF1664_2017_TestData)TestData).IsCheckHysteresisError)
                HysteresisError = ChannelDataList.Select(t => t.UUTHysteresisError).Max();
            var _ErrorNumbers = ChannelDataList.Select(t => (t as Pro_Display_ChannelData).ReadingError).ToList();
            // One NaN channel reading error makes the whole point NaN and failed, whatever the
            // other channels show.
            if (_ErrorNumbers.ContainNaN())
            {
                ReadingError = double.NaN;
                Passed = false;
            }
            else
            {
                ReadingError = _ErrorNumbers.GetAbsMaxValue();
                // A channel whose Passed is still null counts as failed, so the point passes only
                // if every channel has been judged and passed.
                Passed = ChannelDataList.All(t => { return t.Passed.HasValue ? t.Passed.Value : false; });
            }
            return true;
        }
        /// <summary>
        /// Folds results the same way as Calculate but calls each channel's CalculateISO and skips
        /// the base calculation. It always recomputes hysteresis, without looking at
        /// IsCheckHysteresisError.
        /// </summary>
        public Boolean CalculateISO()
        {
            foreach (Pro_Display_ChannelData _channelData in ChannelDataList)
            {
                _channelData.CalculateISO();
            }
            HysteresisError = ChannelDataList.Select(t => t.UUTHysteresisError).Max();
            var _ErrorNumbers = ChannelDataList.Select(t => (t as Pro_Display_ChannelData).ReadingError).ToList();
            if (_ErrorNumbers.ContainNaN())
            {
                ReadingError = double.NaN;
                Passed = false;
            }
            else
            {
                ReadingError = _ErrorNumbers.GetAbsMaxValue();
                Passed = ChannelDataList.All(t => { return t.Passed.HasValue ? t.Passed.Value : false; });

            }
            return true;
        }
    }
}
