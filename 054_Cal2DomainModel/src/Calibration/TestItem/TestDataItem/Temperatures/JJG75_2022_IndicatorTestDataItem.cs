/*
 * Declares an item type that adds no members of its own. Every validation, parsing and calculation
 * step, including the copper-point window and the drift tolerance, comes unchanged from
 * StandardPlatinumRhodium10IndicatorTestDataItem, and the constructor only passes the owning test
 * data on to it.
 */
using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.STDSTC;


namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// JJG_2022标准铂铑10-铂热电偶显示仪表
    /// </summary>
    [Serializable]
    public class JJG75_2022_IndicatorTestDataItem : StandardPlatinumRhodium10IndicatorTestDataItem
    {
        public JJG75_2022_IndicatorTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }
    }
}
