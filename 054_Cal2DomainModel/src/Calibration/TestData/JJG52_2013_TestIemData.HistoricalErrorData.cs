/*
 * Collects historical error data and supplies the per-set-point errors and tolerances that
 * electric contact pressure gauges need. GetHistoricalErrorData pairs each data set with the test
 * item types that GetTestItemType finds enabled, and GetHistoricalErrorDataInternal builds the
 * entries. The overrides below turn one ElectricContactPressureGaugeSetPointData into its
 * deviation, switching difference, repeatability and allowed range. Any other set-point data
 * yields NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.HistoricalError;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.DomainModel.Calibration.Uncertainty;

namespace Cal2.DomainModel.Calibration.TestData
{
    public partial class JJG52_2013_TestIemData : TestDataBase
    {
        #region 压力表
        #region 压力测量机误差
        #endregion
        #region 电接点压力表测试数据

        #endregion
        #endregion
        #region 获取历史误差数据
        /// <summary>
        /// 获取历史误差数据。
        /// </summary>
        /// <param name="record">当前记录。</param>
        /// <returns>历史误差数据。</returns>
        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // Each data set adds its entries to this dictionary only when it is non-null, so a
            // record with no electric contact data gives only the ordinary pressure entries, and a
            // record with neither gives an empty dictionary.
            var result = new Dictionary<TestItemType, List<HistoricalData>>();
            if (PressureDataFinalResult != null)
            {
                var testItemType = GetTestItemType();
                result.AddRange(GetHistoricalErrorDataInternal(record, PressureDataFinalResult, testItemType));
            }
            if (this.ElectricContactPressureData != null)
            {
                // Passing true makes GetTestItemType pick the electric contact item types rather
                // than the ordinary reading and hysteresis ones.
                var testItemType = GetTestItemType(true);
                result.AddRange(GetHistoricalErrorDataInternal(record, ElectricContactPressureData, testItemType));
            }
            return result;
        }

        /// <summary>
        /// 获取校准项目类型。
        /// </summary>
        /// <param name="isElectiric">是否为电接点压力表。</param>
        /// <returns>校准项目类型列表。</returns>
        protected List<TestItemType> GetTestItemType(bool isElectiric = false)
        {
            var testItemType = new List<TestItemType>();
            // The two branches never mix, so the list holds at most two types. A type is added
            // only when IsCalibration accepts its test item setting, so the list can be empty.
            if (!isElectiric)
            {
                if (IsCalibration(this.TestItemOfReadingError)) testItemType.Add(TestItemType.阻尼式压力表示值误差);
                if (IsCalibration(this.TestItemOfHysteresisError)) testItemType.Add(TestItemType.阻尼式压力表回差误差);
            }
            else
            {
                if (IsCalibration(this.TestItemOfElectricContactReadingError)) testItemType.Add(TestItemType.电接点压力表设定点示值误差允许值);
                if (IsCalibration(this.TestItemOfElectricContactDifferentialGapError)) testItemType.Add(TestItemType.电接点压力表回差允许值);
            }
            return testItemType;
        }

        /// <summary>
        /// 获取设定点偏差误差。
        /// </summary>
        /// <param name="dataBase">设定点数据。</param>
        /// <returns><see cref="TestDataBase.ErrorResult" />。</returns>
        protected override TestDataBase.ErrorResult GetSetPointDeviationError(SetPointDataBase dataBase)
        {
            // Any set-point data that is not an electric contact reading falls through to NaN,
            // which is implicitly converted to an ErrorResult.
            var ecDdata = dataBase as ElectricContactPressureGaugeSetPointData;
            if(ecDdata != null)
            {
                return new TestDataBase.ErrorResult(ecDdata.SetPointDeviation, double.NaN); 
            }
            return double.NaN;
        }

        /// <summary>
        /// 获取设定回差误差。
        /// </summary>
        /// <param name="dataBase">设定点数据。</param>
        /// <returns><see cref="TestDataBase.ErrorResult" />。</returns>
        protected override TestDataBase.ErrorResult GetSwitchingDifferenceError(SetPointDataBase dataBase)
        {
            // The differential gap stored on the set point is reported as the switching
            // difference. Non-electric-contact data gives NaN.
            var ecDdata = dataBase as ElectricContactPressureGaugeSetPointData;
            if(ecDdata != null)
            {
                return new TestDataBase.ErrorResult(ecDdata.DifferentialGap, double.NaN); 
            }
            return double.NaN;
        }

        /// <summary>
        /// 获取设定的重复性误差。
        /// </summary>
        /// <param name="dataBase">设定点数据。</param>
        /// <returns><see cref="TestDataBase.ErrorResult" />。</returns>
        protected override TestDataBase.ErrorResult GetRepeatabilityError(SetPointDataBase dataBase)
        {
            JJG52_2013_TestIemData testData; 
            var ecData = dataBase as ElectricContactPressureGaugeSetPointData;
            // The readings are taken from the test data that owns the set point, not from this
            // instance, so the repeat readings of that data set are the ones compared.
            if (ecData != null && (testData = ecData.TestData as JJG52_2013_TestIemData) != null && testData.ElectricContactPressureData != null)
            {
                // All repeat readings that share this set point are grouped together. If none
                // match, the method falls through to NaN.
                var spdBases = testData.ElectricContactPressureData.Where(x => x.CalibrationPoint.SetPoint == ecData.CalibrationPoint.SetPoint).ToList();
                if (spdBases.Count > 0)
                {
                    //健全性检查
                    var ascValue = 0d;
                    var descValue = 0d;
                    // NaN switching values are dropped before taking max minus min. For example,
                    // ascending values 1.02, 1.05 and 1.03 give a spread of 0.03.
                    var ascValueRandomErrorList = spdBases.Select(x => x.AscSwitchingValue).Where(v => !double.IsNaN(v)).ToList();
                    if (ascValueRandomErrorList.Count > 0)
                        ascValue = ascValueRandomErrorList.Max() - ascValueRandomErrorList.Min();
                    var descValueRandomErrorList = spdBases.Select(x => x.DescSwitchingValue).Where(v => !double.IsNaN(v)).ToList();
                    if (descValueRandomErrorList.Count > 0)
                        descValue = descValueRandomErrorList.Max() - descValueRandomErrorList.Min();
                    // The larger of the ascending and descending spreads is reported. If ascending
                    // is 0.03 and descending is 0.01, the result is 0.03. If every value is NaN,
                    // both spreads stay 0, so the result is 0 rather than NaN.
                    var errors = Math.Max(ascValue, descValue);
                    return new TestDataBase.ErrorResult(errors, double.NaN); 
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// 获取设定点偏差允许值。
        /// </summary>
        /// <param name="dataBase">设定点数据。</param>
        /// <param name="type">数据误差类型(用于确定测试数据项目的标题和校准项目的公称值)。</param>
        /// <returns><see cref="ToleranceValue" />。</returns>
        protected override ToleranceValue GetErrorToleranceByType(SetPointDataBase dataBase, TestItemType type)
        {
            double tvFrom;
            double tvTo;
            var tolerance = new ToleranceValue();
            switch (type)
            {
                case TestItemType.电接点压力表设定点示值误差允许值:
                    // A NaN tolerance skips SetSingleToleranceValue, and the freshly constructed
                    // ToleranceValue is returned unchanged. The same applies in the other cases.
                    if (!double.IsNaN(ToleranceOfElectricContactSetPointDeviation))
                    {
                        // The set-point reading tolerance is symmetric. A tolerance T gives the
                        // range -T to T.
                        tvFrom = -ToleranceOfElectricContactSetPointDeviation;
                        tvTo = ToleranceOfElectricContactSetPointDeviation;
                        tolerance.SetSingleToleranceValue(tvFrom, tvTo);
                    }

                    break;
                case TestItemType.电接点压力表回差允许值:
                    // get the deadband from the switch calibration point
                    var calTpd = dataBase.CalibrationPoint as SwitchCalibrationPointInfo;
                    if (calTpd != null)
                    {
                        tvFrom = calTpd.DeadBandMin;
                        tvTo = calTpd.DeadBandMax;
                        tolerance.SetSingleToleranceValue(tvFrom, tvTo);
                    }
                    else if (!double.IsNaN(ToleranceOfElectricContactDifferentialGap))
                    {
                        tvFrom = -ToleranceOfElectricContactDifferentialGap;
                        tvTo = ToleranceOfElectricContactDifferentialGap;
                        tolerance.SetSingleToleranceValue(tvFrom, tvTo);
                    }
                    break;
                case TestItemType.电接点压力表设定点偏差允许值:
                    if (!double.IsNaN(ToleranceOfElectricContactSetPointDeviation))
                    {
                        // Deviation is checked against a one-sided range from 0 to T.
                        tvFrom = 0;
                        tvTo = ToleranceOfElectricContactSetPointDeviation;
                        tolerance.SetSingleToleranceValue(tvFrom, tvTo);
                    }
                    break;
                default:
                    // Any other item type is left to the base class.
                    return base.GetErrorToleranceByType(dataBase, type);
            }
            return tolerance;
        }

        /// <summary>
        /// Truncates a tolerance toward zero at the given number of decimals. For example, 0.123456
        /// with 2 digits gives radix 100 and 12.3456, which truncates to 12 and returns 0.12;
        /// -0.129 gives -0.12.
        /// </summary>
        private double TruncateToleranceToDecimalPlaces(double tolerance, int decimalDigits)
        {
            if (!double.IsNaN(tolerance))
            {
                var radix = Math.Pow(10, decimalDigits);
                // Rounding to 8 decimals before truncating absorbs binary error. A product such as
                // 28.999999999999996 becomes 29 instead of truncating to 28.
                var power = Math.Round(tolerance * radix, 8);
                var truncate = Math.Truncate(power);
                return truncate / radix;
            }
            // A NaN tolerance is returned as it is.
            return tolerance;
        }
        #endregion
    }
}
