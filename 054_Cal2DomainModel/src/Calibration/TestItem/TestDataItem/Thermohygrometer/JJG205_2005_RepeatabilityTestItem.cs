/*
 * Repeatability test item that takes all of its behaviour from RepeatabilityTestItemBase and only
 * overrides the set-point data type, returning ThermohygrometerSetPointData.
 */
using System;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer
{
    /// <summary>
    /// 重复性测试数据项
    /// </summary>
    [Serializable()]
    public class JJG205_2005_RepeatabilityTestItem : RepeatabilityTestItemBase
    {
        #region 与数据反射相关

        /// <summary>
        /// 点集反射类型(用于生成点集实例)
        /// </summary>
        /// <value>点集反射类型.</value>
        public override Type SetPointDataReflectionType
        {
            // C# dispatches virtual calls to this override even while a base constructor runs, so
            // any inherited code that reads it during construction already gets
            // ThermohygrometerSetPointData.
            get
            {
                return typeof(ThermohygrometerSetPointData);
            }
        }

        #endregion 与数据反射相关

        #region 构造函数
        public JJG205_2005_RepeatabilityTestItem(TestDataBase testData)
            : base(testData)
        {
        }
        #endregion 构造函数
    }
}
