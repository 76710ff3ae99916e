/*
 * Ties the two bimetal thermometer variants, indicator and switch, to their set-point data types
 * by returning those types from SetPointDataReflectionType. Each constructor only passes the test
 * data to its base class. The switch variant also defines the result items that make up its test:
 * set-point error and differential gap.
 */
using System;
using System.Collections.ObjectModel;

using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// 用双金属温度计校准规范(指针式)
    /// </summary>
    [Serializable]
    public class JJF1908_2021_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(BimetalThermometerSetPointDataFinalResult);
            }

        }
        public JJF1908_2021_IndicatorTestDataItem(TestDataBase testData) : base(testData) { }

    }

    /// <summary>
    /// 用双金属温度计校准规范(带开关)
    /// </summary>
    [Serializable]
    public class JJF1908_2021_SwitchTestDataItem : TemperatureSwitchTestDataItemBase
    {
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(BimetalThermometerSwitchSetPointData);
            }

        }

        /// <summary>
        /// The getter builds a new collection on every read, so items added to or removed from the
        /// returned collection are not kept; to change the inner items, edit the initializer below.
        /// </summary>
        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            get
            {
                ObservableCollection<TestResultItemBase> innertestitems = new ObservableCollection<TestResultItemBase>()
                {
                    TestItemOfSetPointError,
                    TestItemOfDifferentialGap
                };
                return innertestitems;
            }
        }
        public JJF1908_2021_SwitchTestDataItem(TestDataBase testData) : base(testData) { }
    }
}
