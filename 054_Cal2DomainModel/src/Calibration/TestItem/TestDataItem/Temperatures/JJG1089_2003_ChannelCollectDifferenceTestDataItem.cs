using System;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;
using System.Text;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.TestItem.GuideController;
using Cal2.DomainModel.CalibratorInstallController;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// Test item for channel acquisition difference: it reports the largest per-box maximum
    /// difference over all set points.
    /// </summary>
    [Serializable]
    public class JJG1089_2003_ChannelCollectDifferenceTestDataItem : TestDataItemBase<ChannelCollectDifferenceSetPointData>
    {
        #region 需要序列化保存的值

        TestResultItemWithError _TestItemOfChannelCollectDifference;
        public TestResultItemWithError TestItemOfChannelCollectDifference
        {
            get { return _TestItemOfChannelCollectDifference; }
            set { SetPropertyValue(ref _TestItemOfChannelCollectDifference, value, () => TestItemOfChannelCollectDifference); }
        }
        #endregion

        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
        { get { return TemperatureCalibrationItemType.ChannelCollectDifference; } }

        public JJG1089_2003_ChannelCollectDifferenceTestDataItem(TestData.TestDataBase testData)
            : base(testData)
        {
        }

        /// <summary>
        /// 反射数据类型
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get { return typeof(ChannelCollectDifferenceSetPointData); }
        }

        /// <summary>
        /// Builds a new collection on each read, so it always holds exactly the one result item.
        /// </summary>
        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            get
            {
                return new ObservableCollection<TestResultItemBase>() { TestItemOfChannelCollectDifference };
            }
        }

        /// <summary>
        /// This item is evaluated even when unchecked, and no tolerance is assigned here.
        /// </summary>
        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            // Set points are ranked by their largest box value. Max throws if a set point has no
            // boxes.
            var maxErrTempSpData = SetPointDatas.OrderByDescending(t => t.BoxSetPointDatas.Max((o) => o.ChannelCollectDifferenceValueMax)).FirstOrDefault();
            if (maxErrTempSpData != null)
            {
                // Takes the box that supplied that maximum within the chosen set point.
                var maxErrTempSpBoxData = maxErrTempSpData.BoxSetPointDatas.OrderByDescending(o => o.ChannelCollectDifferenceValueMax).FirstOrDefault();
                if (maxErrTempSpBoxData != null)
                {
                    TestItemOfChannelCollectDifference.Error = maxErrTempSpBoxData.ChannelCollectDifferenceValueMax;
                    TestItemOfChannelCollectDifference.ErrorStr = maxErrTempSpBoxData.ChannelCollectDifferenceValueMaxStr;
                    // Pass or fail comes from the whole set point's flag, not from the selected
                    // box alone. If there are no set points, the item is left unchanged.
                    TestItemOfChannelCollectDifference.TestItemStatus = maxErrTempSpData.IsPassed ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                }
            }
        }
    }
}
