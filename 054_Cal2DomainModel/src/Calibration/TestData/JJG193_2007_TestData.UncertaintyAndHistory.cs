/*
 * Supplies uncertainty and historical-error data for pressure-gauge test records kept under JJG
 * 193-2007. Repeatability samples for one setpoint are built from tapped, untapped or reference
 * readings and converted to the uncertainty unit. Evaluation results are written back onto the
 * SetPointResult entries, and the largest uncertainty is copied onto UUTInfo. Error and tolerance
 * queries accept only LocomotivePressureGaugeSetPointFinalResult and return NaN or null for any
 * other set-point type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.HistoricalError;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 铁路系统压力表检定数据，符合JJG 193-2007 《弹簧管压力表》
    /// </summary>
    public partial class JJG193_2007_TestData : TestDataBase
    {
        /// <summary>
        /// 重复性：读取数量 = 1（正行程轻敲读数x2） * 1（反行程轻敲读数x2）
        /// </summary>
        /// <param name="setpoint">设置点值</param>
        /// <param name="setpointUnit">设置点单位</param>
        /// <param name="uncertaintyUnit">不确定度使用的单位, 如果指定单位，则转换为目标单位</param>
        /// <param name="setpointIndex">从1开始的标称值索引</param>
        /// <returns></returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            var list = new ObservableCollection<SingleGroupRepeatabiletyData>();
            // Setpoints are matched by exact double equality. If nothing matches but pressure data
            // exist, the setpoint is replaced by the first entry's SetPoint and the filter runs
            // again. With no pressure data at all, the returned group holds no values.
            var plist = PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            if (plist.Count == 0 && PressureData.Count > 0) { setpoint = PressureData.FirstOrDefault().SetPoint;
            plist = PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList(); }
            var u = Unit.GetUnit(uncertaintyUnit);
            var UUT = this.UUTInfo as PressureGaugeInfo;
            // Raw readings are taken to be in the gauge's range unit and are converted from it to
            // the requested uncertainty unit below.
            var unit = UUT.Range.Unit.ToString() ;
            var untappedNotAcquired = CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.DoNotAcquisition ;
            // The expected sample count is one ascending and one descending reading per cycle. It
            // doubles only for FromData when untapped readings are acquired, so 3 cycles give 6
            // samples, or 12 with untapped values.
            var length = Profile.Cycles * 2;
            var typeA = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (typeA == TypeAComponentDataSource.FromData)
            {
                if (!untappedNotAcquired) length *= 2;
            }
           
            var data = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, length, this.UUTDecimalDigits);
            data.Datas = new ObservableCollection<SetPointDataValue>();
            // Each pressure record adds values in a fixed order: ascending tapped, descending
            // tapped, then ascending and descending untapped when acquired. Any data-source type
            // other than FromData or FromRefData adds nothing.
            foreach (var p in plist)
            {
                if (typeA == TypeAComponentDataSource.FromData)
                {
                    data.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = MetrologyBase.Pressure.ConvertTo(new MetrologyBase.Pressure(p.AscTappedValue, unit), u).P });
                    data.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = MetrologyBase.Pressure.ConvertTo(new MetrologyBase.Pressure(p.DescTappedValue, unit), u).P });
                    if (!untappedNotAcquired)
                    {
                        data.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = MetrologyBase.Pressure.ConvertTo(new MetrologyBase.Pressure(p.AscNotTappedValue, unit), u).P });
                        data.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = MetrologyBase.Pressure.ConvertTo(new MetrologyBase.Pressure(p.DescNotTappedValue, unit), u).P });
                    }
                }
                else if (typeA == TypeAComponentDataSource.FromRefData)
                {
                    // Reference readings keep the reference instrument's decimal digits rather
                    // than the gauge's.
                    data.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.ReferenceDecimalDigits, Value = MetrologyBase.Pressure.ConvertTo(new MetrologyBase.Pressure(p.AscRefValue, unit), u).P });

                    data.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.ReferenceDecimalDigits, Value = MetrologyBase.Pressure.ConvertTo(new MetrologyBase.Pressure(p.DescRefValue, unit), u).P });
                }
            }
            list.Add(data);
            return list;
        }

        /// <summary>
        /// 获取评定记录中的模型ID
        /// </summary>
        /// <param name="calibrationItemType"></param>
        /// <param name="setpoint"></param>
        /// <returns></returns>
        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // Both parameters are ignored. The model ID of the first result is returned, or null
            // when SetPointResult is null or empty.
            return SetPointResult?.FirstOrDefault()?.UncertaintyModelID; 
        }
        /// <summary>
        /// 设置不确定度
        /// </summary>
        /// <param name="uRecord"></param>
        /// <param name="calibrationItemType"></param>
        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            PressureRange range;
            // If the range string does not parse, nothing changes. The parsed range unit is the
            // unit every stored uncertainty is converted into.
            if (!PressureRange.TryParse(this.UUTInfo.UUTRangeStr, out range)) return;
            var result = SetPointResult;
            if (uRecord != null)
            {
                foreach (var item in result)
                {
                    // Evaluation points are matched to results by exact setpoint. Results without
                    // a matching point keep whatever uncertainty they already had.
                    var data = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (data != null)
                    {
                        var u = new MetrologyBase.Pressure(data.ExpandedUncertainty, data.UncertaintyUnit);
                        item.Uncertainty = new DomainModel.Calibration.Uncertainty.SetPointUncertainty(MetrologyBase.Pressure.ConvertTo(u, range.Unit), data.InclusionFactor, "");
                        item.UncertaintyModelID = data.EvaluationModel.ID;
                    }
                }
                // Takes the entry with the largest Uncertainty.Value among results that have one.
                // On ties, the stable descending sort keeps the earlier result.
                var maxUncertainty = result.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (maxUncertainty != null)
                {
                    this.UUTInfo.Uncertainty = maxUncertainty.UncertaintyString;
                    this.UUTInfo.EUncertainty = maxUncertainty.EUncertaintyString;
                }
            }
        }

        /// <summary>
        /// 获取不确定度评定需要的数据点
        /// </summary>
        /// <returns></returns>
        public override List<SetPointData.SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            // Returns null when SetPointResult is null.
            return this.SetPointResult?.Select(t => t as SetPointData.SetPointDataBase).ToList();
        }
        /// <summary>
        /// 设置不确定度
        /// </summary>
        /// <param name="udics"></param>
        /// <param name="calibrationItemType"></param>
        public override void SetUncertainty(Dictionary<SetPointData.SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            // Only keys that are LocomotivePressureGaugeSetPointFinalResult receive an
            // uncertainty; other key types are skipped.
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (var item in udics.Keys)
                {
                    var finalResult = item as DomainModel.Calibration.SetPointData.LocomotivePressureGaugeSetPointFinalResult;
                    if (finalResult != null)
                    {
                        finalResult.Uncertainty = udics[item];
                    }
                }
                // The maximum is recomputed over SetPointResult, not over the dictionary. An
                // updated key affects UUTInfo only if it is also one of those results.
                var maxUncertainty = this.SetPointResult?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (maxUncertainty != null)
                {
                    this.UUTInfo.Uncertainty = maxUncertainty.UncertaintyString;
                    this.UUTInfo.EUncertainty = maxUncertainty.EUncertaintyString;
                }
            }
        }
        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // Historical errors are drawn from the same SetPointResult list used for uncertainty.
            return GetHistoricalErrorDataInternal( record, SetPointResult);
        }
        protected override List<TestItemType> GetTestItemType()
        {
            // The base list is extended with ReadingError when reading error is tested. Hysteresis
            // testing is reported under FluctuationError.
            var list = base.GetTestItemType();
            if (IsCalibration(this.TestItemOfReadingError)) list.Add(TestItemType.ReadingError);
            if (IsCalibration(this.TestItemOfHysteresisError)) list.Add(TestItemType.FluctuationError);
            return list;
        }
        protected override ErrorResult GetSetPointIndicatorError(SetPointData.SetPointDataBase dataBase)
        {
            var spdData = dataBase as DomainModel.Calibration.SetPointData.LocomotivePressureGaugeSetPointFinalResult;
            // The reading error is the stored maximum, in absolute and percent form.
            if (spdData != null) return new ErrorResult(spdData.MaxReadingError, spdData.MaxReadingErrorPercent);

            // For any other set-point type, NaN is returned through a conversion from double to
            // ErrorResult.
            return double.NaN;
        }

        protected override ErrorResult GetSetPointHysteresisError(SetPointData.SetPointDataBase dataBase)
        {
            var spdData = dataBase as DomainModel.Calibration.SetPointData.LocomotivePressureGaugeSetPointFinalResult;
            if (spdData != null) return new ErrorResult(spdData.MaxHysteresisError, spdData.MaxHysteresisErrorPercent);

            return double.NaN;
        }
        
        protected override ToleranceValue GetErrorToleranceByType(SetPointData.SetPointDataBase dataBase, TestItemType type)
        {
            var spdData = dataBase as DomainModel.Calibration.SetPointData.LocomotivePressureGaugeSetPointFinalResult;
            if (spdData != null)
            {
                // The tolerance comes from the first entry of SetPointDataList, and that single
                // value sets the bounds for every test type.
                var tolerance = spdData.SetPointDataList.FirstOrDefault().GetTolerance();
                var tv = new ToleranceValue();
                // Reading and zero errors get symmetric bounds, while fluctuation, tapping and
                // repeatability get one-sided bounds from zero. For a tolerance of 0.016,
                // ReadingError is [-0.016, 0.016] and TappingError is [0, 0.016]. None, and any
                // type not listed, leave the ToleranceValue as constructed.
                switch (type)
                {
                    case TestItemType.ReadingError:
                        tv.SetSingleToleranceValue(-tolerance, tolerance);
                        break;
                    case TestItemType.FluctuationError:
                        tv.SetSingleToleranceValue(0, tolerance);
                        break;
                    case TestItemType.ZeroError:
                        tv.SetSingleToleranceValue(-tolerance, tolerance);
                        break;
                    case TestItemType.TappingError:
                        tv.SetSingleToleranceValue(0, tolerance);
                        break;
                    case TestItemType.RepeatabilityError:
                        tv.SetSingleToleranceValue(0, tolerance);
                        break;
                    case TestItemType.None:
                        break;
                }
                return tv;
            }
            // Null signals that the set-point type carries no tolerance for this procedure.
            return null;
        }

    }
}
