/*
 * Extends DialPressureGaugeTestData with the fields for the DialPressureGauge_JJG52_2013 model,
 * which the locator attribute and the constructor both name. Reading, tapping and hysteresis
 * results and their allowed values are split into a 0% range pair and a 90% range pair. Most of
 * these fields start as double.NaN rather than null, while their percent companions start as null.
 * It also carries verdict and detail pairs for appearance, zero error, other checks, oxygen,
 * test-indicator and double-pointer gauges, the electric-contact set-point data, insulation
 * resistance and insulation strength. Nothing here computes these values; it only stores what
 * other code writes.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Reports.TestItem;

namespace Selbera.ACal.Dto.Reports.Pressures
{
    //JJG 2013年版 电接点压力表检定规程(继承的误差值计算依据和最大值计算依据有问题, 这里的值还是按照原先1989年版修改)
    [TestDataModelLocator(Data.TestDataModel.DialPressureGauge_JJG52_2013)]
    public class DialPressureGaugeTestData_JJG52_2013 : DialPressureGaugeTestData
    {
        /// <summary>
        /// Overwrites the inherited Type with this model's key so that it matches the locator
        /// attribute.
        /// </summary>
        public DialPressureGaugeTestData_JJG52_2013()
        {
            Type = Data.TestDataModel.DialPressureGauge_JJG52_2013;
        }
        #region 施加压力方式的检查
        /// <summary>
        /// Defaults to Pass, as do pointer smoothness, zero error, the other-check items and
        /// insulation strength. An untouched run therefore reports these items as passed.
        /// </summary>
        private TestItemState _TestItemOfAppearanceCheck = TestItemState.Pass;
        /// <summary>
        /// 压力表外观检查
        /// </summary>
        public TestItemState TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { _TestItemOfAppearanceCheck = value; }
        }
        public TestResultItemWithBool TestItemOfAppearanceCheckInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 压力表指针平稳度检查(表头是否开裂检查)
        /// </summary>
        private TestItemState _TestItemOfIndicatorSmothness = TestItemState.Pass;
        public TestItemState TestItemOfIndicatorSmothness
        {
            get { return _TestItemOfIndicatorSmothness; }
            set { _TestItemOfIndicatorSmothness = value; }
        }
        public TestResultItemWithBool TestItemOfIndicatorSmothnessInfo
        {
            get;
            set;
        }
        #endregion

        #region 零位误差是否检定
        private TestItemState _TestItemOfIsPassZeroError = TestItemState.Pass;
        public TestItemState TestItemOfIsPassZeroError
        {
            get { return _TestItemOfIsPassZeroError; }
            set { _TestItemOfIsPassZeroError = value; }
        }
        public TestResultItemWithBool TestItemOfIsPassZeroErrorInfo
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// 测试计量标准器示值
        /// </summary>
        public bool RefValueCalculating
        {
            get;
            set;
        }
        /// <summary>
        /// 无轻敲时计算值
        /// </summary>
        public bool NotTappedValueCalculating
        {
            get;
            set;
        }

        /// <summary>
        /// A plain flag with no default beyond false. This class attaches no behaviour to it or to
        /// PointAt90PercentWithinRangeOf90To100Percent.
        /// </summary>
        public bool CalculateWith90PercentRange
        {
            get;
            set;
        }
        /// <summary>
        /// 是否有90%量程的点
        /// </summary>
        public bool PointAt90PercentWithinRangeOf90To100Percent
        {
            get;
            set;
        }
        #region 测试读数误差计算用变量
        /// <summary>
        /// No initializer, so this detail object stays null until assigned. This holds for every
        /// ...Info property in this class.
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 最大指示误差(0%量程)
        /// </summary>
        private double? _MaxReadingError0 = double.NaN;
        /// <summary>
        /// The nullable starts as NaN, not null, so HasValue is true from the start. Testing
        /// HasValue alone cannot tell an uncomputed maximum from a computed one; a double.IsNaN
        /// check on the value is needed as well.
        /// </summary>
        public double? MaxReadingError0
        {
            get { return _MaxReadingError0; }
            set { _MaxReadingError0 = value; }
        }
        /// <summary>
        /// 指示读数误差(0%量程)百分比数值
        /// </summary>
        private double? _MaxReadingErrorPercent0;
        /// <summary>
        /// Unlike MaxReadingError0, this percent field starts as null. Code reading both fields
        /// must treat missing values in two different ways.
        /// </summary>
        public double? MaxReadingErrorPercent0
        {
            get { return _MaxReadingErrorPercent0; }
            set { _MaxReadingErrorPercent0 = value; }
        }

        /// <summary>
        /// 最大指示误差(90%量程)
        /// </summary>
        private double? _MaxReadingError90 = double.NaN;
        /// <summary>
        /// The 90% range counterpart of MaxReadingError0, and it also starts as NaN.
        /// </summary>
        public double? MaxReadingError90
        {
            get { return _MaxReadingError90; }
            set { _MaxReadingError90 = value; }
        }
        /// <summary>
        /// 指示读数误差(90%量程)百分比数值
        /// </summary>
        private double? _MaxReadingErrorPercent90;
        public double? MaxReadingErrorPercent90
        {
            get { return _MaxReadingErrorPercent90; }
            set { _MaxReadingErrorPercent90 = value; }
        }
        #endregion

        #region 测试轻敲位移计算用变量
        public TestResultItemWithBool TestItemOfTappedChangesInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 最大轻敲位移(0%量程)
        /// </summary>
        private double? _MaxTappedChanges0 = double.NaN;
        /// <summary>
        /// The tapping maxima for 0% and 90% range both start as NaN. This class has no percent
        /// field for tapping.
        /// </summary>
        public double? MaxTappedChanges0
        {
            get { return _MaxTappedChanges0; }
            set { _MaxTappedChanges0 = value; }
        }

        /// <summary>
        /// 最大轻敲位移(90%量程)
        /// </summary>
        private double? _MaxTappedChanges90 = double.NaN;
        public double? MaxTappedChanges90
        {
            get { return _MaxTappedChanges90; }
            set { _MaxTappedChanges90 = value; }
        }
        #endregion

        #region 测试回程误差计算用变量
        public TestResultItemWithBool TestItemOfHysteresisErrorInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 最大回程差(0%量程)
        /// </summary>
        private double? _MaxHysteresisError0 = double.NaN;
        /// <summary>
        /// The hysteresis maxima for 0% and 90% range both start as NaN, and there is no percent
        /// maximum for hysteresis in this class.
        /// </summary>
        public double? MaxHysteresisError0
        {
            get { return _MaxHysteresisError0; }
            set { _MaxHysteresisError0 = value; }
        }

        /// <summary>
        /// 最大回程差(90%量程)
        /// </summary>
        private double? _MaxHysteresisError90 = double.NaN;
        public double? MaxHysteresisError90
        {
            get { return _MaxHysteresisError90; }
            set { _MaxHysteresisError90 = value; }
        }
        #endregion

        #region 允许值
        /// <summary>
        /// 读数误差允许值(0%量程)
        /// </summary>
        private double? _ToleranceOfReading0 = double.NaN;
        /// <summary>
        /// Allowed values follow the same split as the maxima: one field for 0% range and one for
        /// 90% range, each starting as NaN.
        /// </summary>
        public double? ToleranceOfReading0
        {
            get { return _ToleranceOfReading0; }
            set { _ToleranceOfReading0 = value; }
        }

        /// <summary>
        /// 读数误差允许值(90%量程)
        /// </summary>
        private double? _ToleranceOfReading90 = double.NaN;
        public double? ToleranceOfReading90
        {
            get { return _ToleranceOfReading90; }
            set { _ToleranceOfReading90 = value; }
        }

        /// <summary>
        /// 读数误差允许值(90%量程)百分比数值
        /// </summary>
        private double? _ToleranceOfReadingPercent90;
        /// <summary>
        /// A percent allowance that exists only for the 90% range and starts as null, not NaN.
        /// </summary>
        public double? ToleranceOfReadingPercent90
        {
            get { return _ToleranceOfReadingPercent90; }
            set { _ToleranceOfReadingPercent90 = value; }
        }

        /// <summary>
        /// 轻敲位移允许值(0%量程)
        /// </summary>
        private double? _ToleranceOfTappedChanges0 = double.NaN;
        public double? ToleranceOfTappedChanges0
        {
            get { return _ToleranceOfTappedChanges0; }
            set { _ToleranceOfTappedChanges0 = value; }
        }

        /// <summary>
        /// 轻敲位移允许值(90%量程)
        /// </summary>
        private double? _ToleranceOfTappedChanges90 = double.NaN;
        public double? ToleranceOfTappedChanges90
        {
            get { return _ToleranceOfTappedChanges90; }
            set { _ToleranceOfTappedChanges90 = value; }
        }

        /// <summary>
        /// 回程误差允许值(0%量程)
        /// </summary>
        private double? _ToleranceOfHysteresisError0 = double.NaN;
        public double? ToleranceOfHysteresisError0
        {
            get { return _ToleranceOfHysteresisError0; }
            set { _ToleranceOfHysteresisError0 = value; }
        }

        /// <summary>
        /// 回程误差允许值(90%量程)
        /// </summary>
        private double? _ToleranceOfHysteresisError90 = double.NaN;
        public double? ToleranceOfHysteresisError90
        {
            get { return _ToleranceOfHysteresisError90; }
            set { _ToleranceOfHysteresisError90 = value; }
        }

        /// <summary>
        /// 回程误差允许值(90%量程)百分比数值
        /// </summary>
        private double? _ToleranceOfHysteresisErrorPercent;
        /// <summary>
        /// The only percent allowance for hysteresis. Like ToleranceOfReadingPercent90 it starts as
        /// null, while the other allowed values start as NaN.
        /// </summary>
        public double? ToleranceOfHysteresisErrorPercent
        {
            get { return _ToleranceOfHysteresisErrorPercent; }
            set { _ToleranceOfHysteresisErrorPercent = value; }
        }
        #endregion

        /// <summary>
        /// 其他项目检查
        /// </summary>
        private TestItemState _TestItemOfOtherCheck = TestItemState.Pass;
        /// <summary>
        /// Other-check, oxygen, test-indicator and double-pointer items each follow the same
        /// pattern: a verdict that defaults to Pass and a detail object that is null until set.
        /// </summary>
        public TestItemState TestItemOfOtherCheck
        {
            get { return _TestItemOfOtherCheck; }
            set { _TestItemOfOtherCheck = value; }
        }
        public TestResultItemWithBool TestItemOfOtherCheckInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 氧气压力表检查
        /// </summary>
        private TestItemState _IsPassOxygenPressureGaugeItem = TestItemState.Pass;
        public TestItemState IsPassOxygenPressureGaugeItem
        {
            get { return _IsPassOxygenPressureGaugeItem; }
            set { _IsPassOxygenPressureGaugeItem = value; }
        }
        public TestResultItemWithBool IsPassOxygenPressureGaugeItemInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 测试指示值检查
        /// </summary>
        private TestItemState _IsPassTestIndicatorGaugeItem = TestItemState.Pass;
        public TestItemState IsPassTestIndicatorGaugeItem
        {
            get { return _IsPassTestIndicatorGaugeItem; }
            set { _IsPassTestIndicatorGaugeItem = value; }
        }

        public TestResultItemWithBool IsPassTestIndicatorGaugeItemInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 双针指示值检查
        /// </summary>
        private TestItemState _IsPassDoubleIndicatorItem = TestItemState.Pass;
        public TestItemState IsPassDoubleIndicatorItem
        {
            get { return _IsPassDoubleIndicatorItem; }
            set { _IsPassDoubleIndicatorItem = value; }
        }
        public TestResultItemWithBool IsPassDoubleIndicatorItemInfo
        {
            get;
            set;
        }

        #region 电接点压力表测试项目
        /// <summary>
        /// 测试电接点读数误差结论
        /// </summary>
        private TestItemState _TestItemOfElectricContactReadingError = TestItemState.NotTesting;
        /// <summary>
        /// Starts as NotTesting, so the electric-contact reading check counts as skipped unless the
        /// run sets it.
        /// </summary>
        public TestItemState TestItemOfElectricContactReadingError
        {
            get { return _TestItemOfElectricContactReadingError; }
            set { _TestItemOfElectricContactReadingError = value; }
        }
        public TestResultItemWithBool TestItemOfElectricContactReadingErrorInfo
        {
            get;
            set;
        }

        #region 电接点压力表
        private List<ElectricContactPressureGaugeSetPointData> _ElectricContactPressureData;
        /// <summary>
        /// The list of electric-contact set-point data, null until assigned.
        /// </summary>
        public List<ElectricContactPressureGaugeSetPointData> ElectricContactPressureData
        {
            get { return _ElectricContactPressureData; }
            set { _ElectricContactPressureData = value; }
        }
        private ElectricContactPressureGaugeSetPointData _SelectedElectricContactData;
        /// <summary>
        /// A separate reference that nothing here links to ElectricContactPressureData. Whoever
        /// sets it must make sure it matches an entry of that list if the two are meant to agree.
        /// </summary>
        public ElectricContactPressureGaugeSetPointData SelectedElectricContactData
        {
            get { return _SelectedElectricContactData; }
            set { _SelectedElectricContactData = value; }
        }
        public TestResultItemWithBool TestItemOfElectricContactDifferentialGapErrorInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 最大动作差的百分比数值
        /// </summary>
        private double? _MaxElectricContactSetPointDeviationPercent;
        /// <summary>
        /// The percent forms of the largest set-point deviation and the largest differential gap,
        /// both null until set. There is no field here for their absolute values.
        /// </summary>
        public double? MaxElectricContactSetPointDeviationPercent
        {
            get { return _MaxElectricContactSetPointDeviationPercent; }
            set { _MaxElectricContactSetPointDeviationPercent = value; }
        }
        /// <summary>
        /// 最大动合差的百分比数值
        /// </summary>
        private double? _MaxElectricContactDifferentialGapPercent;
        public double? MaxElectricContactDifferentialGapPercent
        {
            get { return _MaxElectricContactDifferentialGapPercent; }
            set { _MaxElectricContactDifferentialGapPercent = value; }
        }
        #endregion
        #endregion

        #region 绝缘电阻
        /// <summary>
        /// 绝缘电阻
        /// </summary>
        private TestItemState _TestItemOfInsulationResistance = TestItemState.Testing;
        /// <summary>
        /// Starts as Testing, unlike insulation strength, which starts as Pass.
        /// </summary>
        public TestItemState TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { _TestItemOfInsulationResistance = value; }
        }
        /// <summary>
        /// Uses TestResultItemWithValue rather than the TestResultItemWithBool used by the other
        /// items, so a value result can be recorded for this item.
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistanceInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 限值
        /// </summary>
        private double? _InsulationResistanceLimitValue = 20;
        /// <summary>
        /// The default limit is 20 and the default measured value below is 21, so an untouched
        /// instance holds a measured value larger than its limit. This class does not compare the
        /// two.
        /// </summary>
        public double? InsulationResistanceLimitValue
        {
            get { return _InsulationResistanceLimitValue; }
            set { _InsulationResistanceLimitValue = value; }
        }
        /// <summary>
        /// 测量值
        /// </summary>
        private double? _InsulationResistanceValue = 21;
        /// <summary>
        /// Defaults to 21. Overwrite it with the real measurement before any comparison with
        /// InsulationResistanceLimitValue.
        /// </summary>
        public double? InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            set { _InsulationResistanceValue = value; }
        }
        #endregion

        #region 耐压强度

        /// <summary>
        /// 耐压强度
        /// </summary>
        private TestItemState _TestItemOfInsulationStrength = TestItemState.Pass;
        /// <summary>
        /// Defaults to Pass, with a null detail object until set.
        /// </summary>
        public TestItemState TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { _TestItemOfInsulationStrength = value; }
        }
        public TestResultItemWithBool TestItemOfInsulationStrengthInfo
        {
            get;
            set;
        }
        #endregion
    }
}
