/*
 * Represents a multichannel measurement-recorder calibration point, with one channel data object
 * per configured channel. InitilizeProfile creates each channel, hands it this point's cycle
 * number and that channel's correction from the profile, and then has the channel build its own
 * cycles. Optionally it seeds the reference value with the set point.
 */
using System;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 压力流量计算机检定的数据
    /// 用于连续显示多个通道的压力值
    /// </summary>
    [Serializable]
    public class Pro_MeasurementRecorder_SetPointData : ProMultichannel_SetPointData_Base
    {
        private string _RefCorrectionValueString = "";

        #region construct

        public Pro_MeasurementRecorder_SetPointData() { }

        public Pro_MeasurementRecorder_SetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;
            this.ChannelDataList = new System.Collections.ObjectModel.ObservableCollection<Pro_SetPointData_Base>();
        }

        #endregion

        #region Property

        /// <summary>
        /// 批次传输的修正值字符串结果
        /// </summary>
        public string RefCorrectionValueString
        {
            get 
            {
                // An empty string is replaced on first read by zero rounded to UUTDecimalDigits,
                // and that text is kept from then on.
                if (_RefCorrectionValueString == "")
                {
                    double temp = 0;
                    _RefCorrectionValueString = DecimalDigitsRound.Round(temp, TestData.UUTDecimalDigits);
                }
                return _RefCorrectionValueString; 
            }
        }

        #endregion

        #region Method
        /// <summary>
        /// 初始化检定点的测试配置
        /// </summary>
        /// <param name="isInitilizeRefValue"></param>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Without a measurement-recorder profile, the existing channel list is kept.
            if (this.TestData.Profile == null || !(this.TestData.Profile is Pro_MeasurementRecorderCalibrationProfile))
                return;

            Pro_MeasurementRecorderCalibrationProfile config = this.TestData.Profile as Pro_MeasurementRecorderCalibrationProfile;

            ObservableCollection<Pro_SetPointData_Base> dataList = new ObservableCollection<Pro_SetPointData_Base>();
            // ChannelCorrections is indexed by channel position, so it must hold at least
            // ChannelsCount entries.
            for (int i = 0; i < config.ChannelsCount; i++)
            {
                Pro_MeasurementRecorder_ChannelData data = new Pro_MeasurementRecorder_ChannelData(TestData, CalibrationPoint);
                data.CycleIndex = i;
                data.SequenceNumber = i + 1;

                // Every channel records this point's CycleNumber.
                data.SetPointNumber = this.CycleNumber;
                data.CorrectionValue = config.ChannelCorrections[i].CorrectionValue;

                // Runs after TestData has been set by the constructor, because the channel's own
                // InitilizeProfile reads its profile from it.
                data.InitilizeProfile(isInitilizeRefValue);

                dataList.Add(data);
            }
            this.ChannelDataList = dataList;

            if (isInitilizeRefValue)
            {
                // The reference value is seeded only on request, so existing entries survive when
                // the profile is rebuilt.
                this.UUTRefValue = this.SetPoint;
            }
        }

        #endregion
    }
}
