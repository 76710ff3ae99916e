/*
 * Holds a verification data record for JJG 23-1989 as plain settable state, tagged with its model
 * type by the constructor. It carries pass flags and result objects for appearance, insulation
 * resistance, reading error, hysteresis error and air-supply pressure change. No method computes
 * any of them, so callers set both the flags and the measured values.
 */
using System;

namespace Selbera.ACal.Dto.Reports.Pressures
{
    using Dto.Attributes;
    using Dto.Data;
    using Dto.Reports.TestItem;
    using Dto.Profiles.Pressures;
    using Dto.Base.Rounds;

    /// <summary>
    /// 电阻远传压力表变送器检定数据模型(JJG 23-1989)
    /// </summary>
    [TestDataModelLocator(TestDataModel.IPConverterTestData_JJG23_1989)]
    public class IPConverterTestData_JJG23_1989 : IPConverterTestData
    {
        /// <summary>
        /// 电阻远传压力表变送器检定数据模型(JJG 23-1989)
        /// </summary>
        public IPConverterTestData_JJG23_1989()
            : base()
        {
            // 数据模型
            this.Type = TestDataModel.IPConverterTestData_JJG23_1989;
        }

        #region 检定项目(合格标记)

        // 外观检查项目
        private TestItemState _TestItemOfAppearanceCheck = TestItemState.Pass;

        /// <summary>
        /// 检定项目(合格标志)-外观检查项目
        /// </summary>
        public TestItemState TestItemOfAppearanceCheck
        {
            // Starts as Pass and changes only through this setter.
            get
            { return _TestItemOfAppearanceCheck; }
            set
            { _TestItemOfAppearanceCheck = value; }
        }

        /// <summary>
        /// 外观检查项目-检查结果(检定按钮)
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckInfo { get; set; }


        // 绝缘电阻
        private TestItemState _TestItemOfInsulationResistance = TestItemState.Pass;
        /// <summary>
        /// 检定项目(合格标志)-绝缘电阻
        /// </summary>
        public TestItemState TestItemOfInsulationResistance
        {
            // Starts as Pass and is not derived from the measured value and the limit; callers set
            // it.
            get
            { return _TestItemOfInsulationResistance; }
            set
            { _TestItemOfInsulationResistance = value; }
        }

        /// <summary>
        /// 绝缘电阻-检查结果(检定按钮)
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistanceInfo { get; set; }

        // 绝缘电阻
        private double? _InsulationResistanceLimitValue;
        /// <summary>
        /// 绝缘电阻-限定值(MΩ)
        /// </summary>
        public double? InsulationResistanceLimitValue
        {
            // Has no default, unlike the measured value, which starts at 21 MΩ, so the limit stays
            // null until a caller assigns one.
            get
            { return _InsulationResistanceLimitValue; }
            set
            { _InsulationResistanceLimitValue = value; }
        }

        // 绝缘电阻
        private double? _InsulationResistanceValue = 21.0D;
        /// <summary>
        /// 绝缘电阻-实测值(MΩ)
        /// </summary>
        public double? InsulationResistanceValue
        {
            get
            { return _InsulationResistanceValue; }
            set
            { _InsulationResistanceValue = value; }
        }

        #endregion

        #region 被检表计的计算值

        /// <summary>
        /// 是否计算标准值
        /// </summary>
        public bool RefValueCalculating { get; set; }

        /// <summary>
        /// 检定项目(合格标志)-示值误差
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorInfo { get; set; }

        /// <summary>
        /// 检定项目(合格标志)-回程误差
        /// </summary>
        public TestResultItemWithBool TestItemOfHysteresisErrorInfo { get; set; }

        /// <summary>
        /// 检定项目(合格标志)-气源压力变化影响
        /// </summary>
        public TestResultItemWithBool TestItemOfAirPressureChangeInfo { get; set; }

        #endregion

        // 气源压力变化影响
        private TestItemState _TestItemOfAirPressureChange = TestItemState.Pass;
        /// <summary>
        /// 检定项目(合格标志)-气源压力变化影响
        /// </summary>
        public TestItemState TestItemOfAirPressureChange
        {
            // Starts as Pass; TestItemOfAirPressureChangeInfo holds the matching result object,
            // and this class updates neither.
            get
            { return _TestItemOfAirPressureChange; }
            set
            { _TestItemOfAirPressureChange = value; }
        }
    }
}
