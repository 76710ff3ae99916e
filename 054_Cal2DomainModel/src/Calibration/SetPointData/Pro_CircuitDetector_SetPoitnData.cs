/*
 * Holds a circuit detector's data at one set point as a list of channels. InitilizeProfile
 * replaces ChannelDataList with one Pro_CircuitDetector_ChannelData per profile channel. It gives
 * each channel its correction value from the profile and lets it build its own cycles.
 */
namespace Cal2.DomainModel.Calibration.SetPointData
{
    using System;
    using System.Collections.ObjectModel;
    using Cal2.DomainModel.Calibration.Profiles.Process;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.ProcessNew;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.Util;
    using System.Xml.Serialization;

    /// <summary>
    /// 路检器针对设定点的数据。
    /// </summary>
    [Serializable]
    public class Pro_CircuitDetector_SetPoitnData : ProMultichannel_SetPointData_Base
    {
        /// <summary>
        /// The empty initial value triggers the getter's one-time formatting.
        /// </summary>
        private string _RefCorrectionValueString = "";

        public Pro_CircuitDetector_SetPoitnData()
        { }

        public Pro_CircuitDetector_SetPoitnData(TestDataBase testData, CalibrationPoint.CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            TestData = testData;
            this.ChannelDataList = new ObservableCollection<Pro_SetPointData_Base>();
        }

        /// <summary>
        /// 所有路的标准器相对差值的平均值。
        /// </summary>
        public string RefCorrectionValueString
        {
            get
            {
                // The property has no setter and the field is written only here, so the first read
                // caches zero formatted to UUTDecimalDigits, and later changes to those digits are
                // not reflected.
                if (_RefCorrectionValueString == "")
                {
                    double value = 0;
                    _RefCorrectionValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                }

                return _RefCorrectionValueString;
            }
        }

        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            if (TestData.Profile == null || !(TestData.Profile is Pro_CircuitDetectorCalibrationProfile))
                return;

            Pro_CircuitDetectorCalibrationProfile profile = TestData.Profile as Pro_CircuitDetectorCalibrationProfile;
            ObservableCollection<Pro_SetPointData_Base> tempChannelDataList = new ObservableCollection<Pro_SetPointData_Base>();
            // ChannelCorrections is indexed by channel position, so it needs at least
            // ChannelsCount entries.
            for (int i = 0; i < profile.ChannelsCount; i++)
            {
                Pro_CircuitDetector_ChannelData channelData =
                    new Pro_CircuitDetector_ChannelData(this.TestData,
                    this.CalibrationPoint);
                // CycleIndex and SequenceNumber number the channels here, counting from 0 and from
                // 1.
                channelData.CycleIndex = i;
                channelData.SequenceNumber = i + 1;
                channelData.SetPointNumber = CycleNumber;
                // The correction is set before the channel initialises, and its setter formats the
                // string with the channel's TestData.
                channelData.CorrectionValue = profile.ChannelCorrections[i].CorrectionValue;
                // Each channel builds its own cycle list from the profile's Cycles, using the same
                // flag.
                channelData.InitilizeProfile(isInitilizeRefValue);

                tempChannelDataList.Add(channelData);
            }
            ChannelDataList = tempChannelDataList;
            if (isInitilizeRefValue)
            {
                // The set point's reference value is seeded only when reference initialisation is
                // requested.
                UUTRefValue = SetPoint;
            }
        }
    }
}
