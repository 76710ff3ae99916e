/*
 * Works out measurement uncertainties for calibration records and writes them onto set-point data
 * and UUT info. There are two routes. On the lookup route, instance methods match stored
 * MeasuringUncertainty rows, loaded once per configuration ID by the constructor, against each set
 * point using filters and specificity scores. On the evaluation route, GetUncertaintyCalRecord
 * picks an UncertaintyModel and runs a full evaluation record. The public entry points send each
 * record, by UUT class ID, to temperature, pressure, humidity or electric routines for both
 * as-found and as-left data. Model choice falls back from an ID stored on the data, to custom
 * configurations ranked by GetOptimalModel, to system models chosen by tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Electrical;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Common;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Electrical;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Uncertainty.Configurations;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase;
using ComponentDataSources = Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;

namespace Cal2.Wpf.Business.Uncertainty
{
    /// <summary>
    /// 温度量具测量不确定度相关算法类
    /// </summary>
    public class TemperatureMeasuringUncertaintyBAO
    {
        /// <summary>
        /// Holds the MeasuringUncertainty rows for one UUT configuration. The three
        /// Get...SetPointUncertainty methods read it. When it is null or empty they find nothing
        /// and return null.
        /// </summary>
        List<MeasuringUncertainty> measuringUncertaintys;

        /// <summary>
        /// Loads the rows once, so one instance can serve many set points.
        /// CalculateTestDataUncertainty shares one instance across all records. The single-point
        /// public methods at the end build a new instance, and so query again, on every call.
        /// </summary>
        public TemperatureMeasuringUncertaintyBAO(string uutConfigurationID)
        {
            // The null-conditional ToList leaves the field null, rather than throwing, when the
            // DAO returns null. The lookup methods check for that.
            measuringUncertaintys = MeasuringUncertaintyDAO.GetMeasuringUncertaintys(uutConfigurationID)?.ToList();
        }



        /// <summary>
        /// 计算校准点测量不确定度
        /// </summary>
        private SetPointUncertainty GetTemperatureSetPointUncertainty(TemperatureUUTInfo uutInfo,TemperatureDUTSetPointDataBase setPointData, TemperatureCalibrationItemType itemType)
        {
            // Any missing input or an empty row list gives null, which callers treat as "no
            // uncertainty found".
            if (uutInfo == null || setPointData == null || measuringUncertaintys == null || measuringUncertaintys.Count==0)
                return null;
            // Each filter is added only when the set point carries the matching ID. The loop below
            // drops filters from the end of this list, so the last filter added is relaxed first
            // and the sub-type filter is relaxed last.
            var filters = new List<Func<MeasuringUncertainty, bool>>();//指定筛选规则，从最具体的规则开始，依次删除，每次删除最具体的筛选规则，如果还是没有找到，就再删除下一个最具体的。
            // The sub-type filter uses IsContain directly, so the row's SubTypeIDList must
            // actually name the sub type. Unlike the filters below, an empty list here is not a
            // wildcard.
            if (uutInfo.UUTType.IsTemperatureSenser && uutInfo.SubUUTType != null)
                filters.Add(t => IsContain(t.SubTypeIDList, uutInfo.SubUUTType.UUTTypeID.ToString()));//是否达规格验证无需筛选SubTypeIDList字段
            // These filters use IsContainOrListIsEmpty, so a row whose list is empty matches any
            // test solution, reference or multimeter.
            if (!string.IsNullOrEmpty(setPointData.TestSolutionID))
                filters.Add(t => IsContainOrListIsEmpty(t.TestSolutionIDList, setPointData.TestSolutionID));
            if (!string.IsNullOrEmpty(setPointData.ReferenceID))
                filters.Add(t => IsContainOrListIsEmpty(t.ReferenceIDList, setPointData.ReferenceID));
            if (!string.IsNullOrEmpty(setPointData.EReferenceID))
                filters.Add(t => IsContainOrListIsEmpty(t.MultimeterIDList, setPointData.EReferenceID));

            // With all four filters present, the passes run with 4, 3, 2, 1 and then 0 filters,
            // which is five passes. The last pass matches on UUT class and type alone.
            int filtersCount = filters.Count;
            do
            {
                // The query is rebuilt on every pass because LINQ Where is deferred. The first
                // filtersCount filters are stacked on the class and type match.
                var measuringUncertainty = measuringUncertaintys.Where(t => t.UUTClassID == uutInfo.UUTType.ClassID && t.UUTTypeID == uutInfo.UUTType.UUTTypeID);
                for (int i = 0; i < filtersCount; i++)
                    measuringUncertainty = measuringUncertainty.Where(filters[i]);
                // The first row in list order wins. Rows that pass the same filters are not ranked
                // against each other.
                var dateInfo = measuringUncertainty.FirstOrDefault();
                if (dateInfo != null)
                {
                    // A row whose settings are not TemperatureMeasuringUncertaintySettings, or
                    // which has no calibration items, does not end the search. The next, looser
                    // pass runs instead.
                    var settings = dateInfo.UncertaintySettings as TemperatureMeasuringUncertaintySettings;
                    if (settings != null && settings.CalibrationItems != null)
                    {
                        // Only the first calibration item of the requested type is used. If it has
                        // no points, or GetFilterPoints returns null, control falls through to
                        // relax another filter. Other rows from the same pass are not tried.
                        var calibrationItem = settings.CalibrationItems.FirstOrDefault(t => t.CalibrationItemType == itemType);
                        if (calibrationItem != null && calibrationItem.Points != null && calibrationItem.Points.Count > 0)
                        {
                            var setPoint = calibrationItem.GetFilterPoints(setPointData);//这里最独特的SetPoint的筛选策略应该尽量写到Model里去实现（再到VM中调用，VM中不实现细节，不实现计算部分的细节）
                            if (setPoint != null)
                                return new SetPointUncertainty(setPoint.Uncertainty, setPoint.K, dateInfo.ID);
                        }
                    }
                }
                // After the pass with zero filters fails, the do-while loop ends and the method
                // returns null.
                filtersCount--;
            } while (filtersCount >= 0);
            return null;
        }

        /// <summary>
        /// 计算校准点测量不确定度
        /// </summary>
        private SetPointUncertainty GetPressureSetPointUncertainty(CalibrationRecord record, SetPointDataBase setPointData, UncertaintyCalibrationItemType itemType)
        {
            // The UUT range string must parse. The parsed range is used later for the
            // range-overlap filter, for the span tie-break, and as the target unit of a pressure
            // result.
            PressureRange range;
            if (record == null || setPointData == null || measuringUncertaintys == null || measuringUncertaintys.Count == 0||!PressureRange.TryParse(record.UUTInfo.UUTRangeStr,out range))
                return null;
            var currentMUs = new List<MeasuringUncertainty>();
            // When the UUT info is not a PressureGaugeInfo, dutInfo is null. The accuracy and
            // resolution checks and score bits below are then skipped.
            var dutInfo = record.UUTInfo as PressureGaugeInfo;
            foreach (MeasuringUncertainty item in measuringUncertaintys)
            {
                if(!item.IsEnable) continue;
                if (item.UUTClassID != record.UUTInfo.UUTType.ClassID || item.UUTTypeID != record.UUTInfo.UUTType.UUTTypeID) continue;
                // The test solution ID comes from the test configuration when that ID is
                // non-empty. Otherwise it falls back to the source calibration data.
                var tsID = !string.IsNullOrEmpty(record.TestConfiguration?.TestSolution?.ID) ? record.TestConfiguration?.TestSolution?.ID : record?.SourceCalData?.TestSolutionID;
                // IsContainMatch lets a row with an empty TestSolutionIDList match anything. A
                // non-empty list requires the ID to be present and listed.
                if (!IsContainMatch(item.TestSolutionIDList, tsID)) continue;
                // When devices are recorded, the row's reference list and its multimeter list must
                // each match at least one device. An empty list counts as matched. Example:
                // ReferenceIDList "R1,R2", an empty MultimeterIDList and devices [R2] give hasRef
                // and hasEmeter both true, so the row is kept.
                if (record.CalibrationInfo.CalibrationDeviceList!=null &&  record.CalibrationInfo.CalibrationDeviceList.Count>0)
                {
                    bool hasRef = false;
                    bool hasEmeter = false;
                    foreach (LabDevice lab in record.CalibrationInfo.CalibrationDeviceList)
                    {
                        if (IsContainMatch(item.ReferenceIDList, lab.DeviceID)) hasRef = true;
                        if (IsContainMatch(item.MultimeterIDList, lab.DeviceID)) hasEmeter = true;
                    }
                    if (!hasRef || !hasEmeter) continue;
                }
                else
                {
                    // When no devices are recorded, only rows whose reference and multimeter lists
                    // are both empty survive.
                    if (!string.IsNullOrEmpty(item.ReferenceIDList)) continue;
                    if (!string.IsNullOrEmpty(item.MultimeterIDList)) continue;
                }
                // A row without a complete range (LRV, URV and unit) is not filtered by range.
                if (item.RangeLRV.HasValue && item.RangeURV.HasValue && !string.IsNullOrEmpty(item.RangeUnit))
                {
                    // The row's range is built from its bounds and unit. The row is kept only when
                    // IsOverrideRange returns true for the UUT's parsed range.
                    if (!new PressureRange((double)item.RangeLRV, (double)item.RangeURV, Cal2.MetrologyBase.Unit.GetUnit(item.RangeUnit)).IsOverrideRange(range)) continue;
                }
                var settings = item.UncertaintySettings as DUTMeasuringUncertaintySettings;
                // Accuracy is compared only when the row, the UUT info and the UUT accuracy are
                // all set. For accuracy types other than FullSpan and VerificationLevel, the row's
                // accuracy is ignored.
                if (settings != null && settings.Accuracy.HasValue && dutInfo != null && dutInfo.Accuracy != null)
                {
                    if (dutInfo.Accuracy.Type == AccuracyType.FullSpan || dutInfo.Accuracy.Type == AccuracyType.VerificationLevel)
                    {
                        // The 1e-7 tolerance absorbs double rounding. For example, 0.25 against
                        // 0.2500000001 still matches, while 0.25 against 0.2501 does not.
                        if (Math.Abs((double)settings.Accuracy - dutInfo.Accuracy.FSPercent) > 1e-7) continue;//浮点数比较精度问题
                    }
                }
                // Resolution is compared with the same tolerance whenever the row sets it and the
                // UUT is a PressureGaugeInfo.
                if (settings != null && settings.Resolution.HasValue && dutInfo != null)
                {
                    if (Math.Abs((double)settings.Resolution - dutInfo.Resolution) > 1e-7) continue;//浮点数比较精度问题
                }
                currentMUs.Add(item);
            }

            // The search starts from the first candidate. It stays the choice if every candidate
            // scores 0, and it is null when nothing passed the filters.
            var info = currentMUs.FirstOrDefault();
            // Each bit weight below is larger than the sum of all lower ones (32 > 16+8+4+2+1 =
            // 31), so the criteria rank strictly. Range beats accuracy, then resolution,
            // reference, multimeter and test solution. Example: range plus reference scores 36 and
            // outranks a row with all five lower criteria, which scores 31.
            int specifity = 0;
            foreach (var item in currentMUs)
            {
                var settings = item.UncertaintySettings as DUTMeasuringUncertaintySettings;
                int point = 0;
                if (item.RangeLRV.HasValue && item.RangeURV.HasValue && !string.IsNullOrEmpty(item.RangeUnit))
                {
                    point |= 32;
                }
                // The accuracy bit is scored under the same accuracy-type condition that the
                // filter above uses to compare accuracy.
                if (dutInfo != null && dutInfo.Accuracy != null && (dutInfo.Accuracy.Type == AccuracyType.FullSpan || dutInfo.Accuracy.Type == AccuracyType.VerificationLevel))
                {
                    if (settings != null && settings.Accuracy.HasValue)
                    {
                        point |= 16;
                    }
                }
                if (settings != null && settings.Resolution.HasValue)
                {
                    point |= 8;
                }
                if (!string.IsNullOrEmpty(item.ReferenceIDList))
                {
                    point |= 4;
                }
                if (!string.IsNullOrEmpty(item.MultimeterIDList))
                {
                    point |= 2;
                }
                if (!string.IsNullOrEmpty(item.TestSolutionIDList))
                {
                    point |= 1;
                }
                // Only a strictly higher score replaces the current choice. Among rows with equal
                // scores, the earlier one is kept unless the range tie-break below applies.
                if (specifity < point)
                {
                    specifity = point;
                    info = item;
                }
                else if (specifity == point)//相等情况下,找范围更小的那一条
                {
                    // The tie-break needs both rows to have full ranges. Both are converted to the
                    // UUT range unit and the narrower span wins. Example: 0–10 MPa against 0–1 MPa
                    // at equal score picks the 0–1 MPa row. If either row lacks a range, the
                    // current choice stays.
                    if (item.RangeLRV.HasValue && item.RangeURV.HasValue && !string.IsNullOrEmpty(item.RangeUnit))
                    {
                        if (info.RangeLRV.HasValue && info.RangeURV.HasValue && !string.IsNullOrEmpty(info.RangeUnit))
                        {
                            var r1 = new PressureRange((double)item.RangeLRV, (double)item.RangeURV, Unit.GetUnit(item.RangeUnit)).ConvertTo(range.Unit);
                            var r2 = new PressureRange((double)info.RangeLRV, (double)info.RangeURV, Unit.GetUnit(info.RangeUnit)).ConvertTo(range.Unit);
                            if (r1.GetSpan() < r2.GetSpan())
                            {
                                info = item;
                            }
                        }
                    }
                }
            }

            if (info != null)
            {
                // A chosen row whose settings are not DUTMeasuringUncertaintySettings yields null.
                var settings2 = info.UncertaintySettings as DUTMeasuringUncertaintySettings;
                if (settings2 != null && settings2.CalibrationItems != null)
                {
                    var calibrationItem = settings2.CalibrationItems.FirstOrDefault(t => t.CalibrationItemType == itemType);
                    if (calibrationItem != null && calibrationItem.Points != null && calibrationItem.Points.Count > 0)
                    {
                        // The point is matched using the calibration point's set point and the UUT
                        // range unit as a string, so the row's points are looked up in the unit
                        // the UUT is ranged in.
                        var setPoint = calibrationItem.MatchSetPoint(setPointData.CalibrationPoint.SetPoint, range.Unit.ToString());//这里最独特的SetPoint的筛选策略应该尽量写到Model里去实现（再到VM中调用，VM中不实现细节，不实现计算部分的细节）
                        if (setPoint != null)
                        {
                            PhysicalQuantity eUncertainty;
                            // When EUnit parses to a pressure unit, UncertaintyValue is read in
                            // setPoint.Unit and converted to the UUT range unit. For example, 0.5
                            // kPa for a UUT ranged in MPa becomes 0.0005 MPa.
                            if (PressureUnit.Parse(setPoint.EUnit) != Unit.Empty)
                            {
                                var uncertainty = new Cal2.MetrologyBase.Pressure((double)setPoint.UncertaintyValue, setPoint.Unit);
                                return new SetPointUncertainty(Pressure.ConvertTo(uncertainty, range.Unit), setPoint.K, info.ID);
                            }
                            else
                            {
                                // For a non-pressure EUnit, the default result is the value in
                                // EUnit. It is rescaled to the UUT output unit only when that unit
                                // parses, bridges to EUnit, and bridges to mV (giving a voltage)
                                // or to mA (giving a current).
                                eUncertainty = new PhysicalQuantity((double)setPoint.UncertaintyValue, setPoint.EUnit);
                                Selbera.Domain.Unit outputRangeUnit;
                                if (Selbera.Domain.Unit.TryParse(record.UUTInfo.GetOutputRangeUnit(), out outputRangeUnit))
                                {
                                    if (Selbera.Domain.UnitConverter.HasBridge(outputRangeUnit, Selbera.Domain.Unit.Parse(setPoint.EUnit)))
                                    {
                                        if (Selbera.Domain.UnitConverter.HasBridge(outputRangeUnit, Selbera.Domain.Electricity.VoltageUnit.mV))
                                        {
                                            eUncertainty = new Cal2.MetrologyBase.Electricity.Voltage((double)setPoint.UncertaintyValue, Selbera.Domain.Unit.Parse(setPoint.EUnit));
                                            return new SetPointUncertainty(eUncertainty.ToOtherUnit(outputRangeUnit), setPoint.K, info.ID);
                                        }
                                        else if (Selbera.Domain.UnitConverter.HasBridge(outputRangeUnit, Selbera.Domain.Electricity.CurrentUnit.mA))
                                        {
                                            eUncertainty = new Cal2.MetrologyBase.Electricity.Current((double)setPoint.UncertaintyValue, Selbera.Domain.Unit.Parse(setPoint.EUnit));
                                            return new SetPointUncertainty(eUncertainty.ToOtherUnit(outputRangeUnit), setPoint.K, info.ID);
                                        }
                                    }
                                }
                                // Reached when the output unit does not parse or does not bridge.
                                // The uncertainty is then returned unchanged in EUnit.
                                return new SetPointUncertainty(eUncertainty, setPoint.K, info.ID);
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 计算校准点测量不确定度
        /// </summary>
        private SetPointUncertainty GetHumiditySetPointUncertainty(CalibrationRecord record, SetPointDataBase setPointData, UncertaintyCalibrationItemType itemType)
        {
            // Candidates are filtered as in the pressure lookup, minus range, accuracy and
            // resolution. Here the test solution ID comes only from the test configuration, with
            // no fallback to the source data.
            if (record == null || setPointData == null || measuringUncertaintys == null || measuringUncertaintys.Count == 0) return null;
            var currentMUs = new List<MeasuringUncertainty>();
            var dutInfo = record.UUTInfo as ThermohygrometerDUTInfo;
            foreach (MeasuringUncertainty item in measuringUncertaintys)
            {
                if (!item.IsEnable) continue;
                if (item.UUTClassID != record.UUTInfo.UUTType.ClassID || item.UUTTypeID != record.UUTInfo.UUTType.UUTTypeID) continue;
                if (!IsContainMatch(item.TestSolutionIDList, record.TestConfiguration?.TestSolution?.ID)) continue;
                bool hasRef = false;
                bool hasEmeter = false;
                // The same device rule as the pressure lookup, written with flags. With no
                // devices, both lists must be empty. With devices, each list must match a device
                // or be empty.
                if (record.CalibrationInfo.CalibrationDeviceList == null || !(record.CalibrationInfo.CalibrationDeviceList.Count > 0))
                {
                    if (string.IsNullOrEmpty(item.ReferenceIDList)) hasRef = true;
                    if (string.IsNullOrEmpty(item.MultimeterIDList)) hasEmeter = true;
                }
                else
                {
                    foreach (LabDevice lab in record.CalibrationInfo.CalibrationDeviceList)
                    {
                        if (IsContainMatch(item.ReferenceIDList, lab.DeviceID)) hasRef = true;
                        if (IsContainMatch(item.MultimeterIDList, lab.DeviceID)) hasEmeter = true;
                    }
                }
                if (!hasRef || !hasEmeter) continue;
                currentMUs.Add(item);
            }
            var info = currentMUs.FirstOrDefault();
            // The additive weights 4, 2 and 1 give distinct scores from 0 to 7, with the test
            // solution ranking highest. Example: test solution plus multimeter (5) beats reference
            // plus multimeter (3). Ties keep the earlier row, and there is no span tie-break here.
            int specifity = 0;
            foreach (var item in currentMUs)
            {
                var settings = item.UncertaintySettings as DUTMeasuringUncertaintySettings;
                int point = 0;
                if (!string.IsNullOrEmpty(item.TestSolutionIDList))
                {
                    point += 4;
                }
                if (!string.IsNullOrEmpty(item.ReferenceIDList))
                {
                    point += 2;
                }
                if (!string.IsNullOrEmpty(item.MultimeterIDList))
                {
                    point += 1;
                }
                if (specifity < point)
                {
                    specifity = point;
                    info = item;
                }
            }
            if (info != null)
            {
                var settings2 = info.UncertaintySettings as DUTMeasuringUncertaintySettings;
                if (settings2 != null && settings2.CalibrationItems != null)
                {
                    var calibrationItem = settings2.CalibrationItems.FirstOrDefault(t => t.CalibrationItemType == itemType);
                    if (calibrationItem != null && calibrationItem.Points != null && calibrationItem.Points.Count > 0)
                    {
                        // The set point stays 0 for any other item type, and for the humidity item
                        // when the point has no humidity set point. The humidity item assumes the
                        // calibration point is a ThermohygroGeneralCalibrationPoint.
                        double setPoint = 0;
                        //不确定度信息里面的设定点跟计算结果里面展示的有误差，直接匹配可能匹配不到，不能用Equals这个方法
                        if (itemType == UncertaintyCalibrationItemType.IndicationError) setPoint = setPointData.CalibrationPoint.SetPoint;
                        if (itemType == UncertaintyCalibrationItemType.IndicationErrorOfHumidity && (setPointData.CalibrationPoint as ThermohygroGeneralCalibrationPoint).HumiditySetPoint.HasValue) setPoint = (double)(setPointData.CalibrationPoint as ThermohygroGeneralCalibrationPoint).HumiditySetPoint.Value;
                        var point = calibrationItem.MatchSetPoint(setPoint);//这里最独特的SetPoint的筛选策略应该尽量写到Model里去实现（再到VM中调用，VM中不实现细节，不实现计算部分的细节）
                        if (point != null)
                        {
                            PhysicalQuantity eUncertainty;

                            // Units are tried in order: humidity, then temperature, then electric.
                            // A humidity result is built from the value alone. A temperature
                            // result is built in °C.
                            if (HumidityUnit.IsUnit(point.EUnit))
                            {
                                var uncertainty = new Cal2.MetrologyBase.Humiditys.Humidity((double)point.UncertaintyValue);
                                return new SetPointUncertainty(uncertainty, point.K, info.ID);
                            }
                            else if (TemperatureUnit.IsUnit(point.EUnit))
                            {
                                var uncertainty = new Cal2.MetrologyBase.Temperatures.Temperature((double)point.UncertaintyValue, TemperatureUnit.C);
                                return new SetPointUncertainty(uncertainty, point.K, info.ID);
                            }
                            else
                            {
                                // The electric handling matches the pressure lookup. The value is
                                // rescaled to the output range unit only when bridges to EUnit and
                                // to mV or mA exist. Otherwise it is kept in EUnit.
                                eUncertainty = new PhysicalQuantity((double)point.UncertaintyValue, point.EUnit);
                                Selbera.Domain.Unit outputRangeUnit;
                                if (Selbera.Domain.Unit.TryParse(record.UUTInfo.GetOutputRangeUnit(), out outputRangeUnit))
                                {
                                    if (Selbera.Domain.UnitConverter.HasBridge(outputRangeUnit, Selbera.Domain.Unit.Parse(point.EUnit)))
                                    {
                                        if (Selbera.Domain.UnitConverter.HasBridge(outputRangeUnit, Selbera.Domain.Electricity.VoltageUnit.mV))
                                        {
                                            eUncertainty = new Cal2.MetrologyBase.Electricity.Voltage((double)point.UncertaintyValue, Selbera.Domain.Unit.Parse(point.EUnit));
                                            return new SetPointUncertainty(eUncertainty.ToOtherUnit(outputRangeUnit), point.K, info.ID);
                                        }
                                        else if (Selbera.Domain.UnitConverter.HasBridge(outputRangeUnit, Selbera.Domain.Electricity.CurrentUnit.mA))
                                        {
                                            eUncertainty = new Cal2.MetrologyBase.Electricity.Current((double)point.UncertaintyValue, Selbera.Domain.Unit.Parse(point.EUnit));
                                            return new SetPointUncertainty(eUncertainty.ToOtherUnit(outputRangeUnit), point.K, info.ID);
                                        }
                                    }
                                }
                                return new SetPointUncertainty(eUncertainty, point.K, info.ID);
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 判断给定ID字符串是否在列表里
        /// </summary>
        private bool IsContain(string subTypeIDList, string subUUTTypeID)
        {
            // The list is split on commas and compared exactly, without trimming. For example, "A,
            // B" does not contain "B" because that entry is " B". The list must not be null.
            var items = subTypeIDList.Split(',');
            if (items == null || items.Length == 0) return false;

            return items.Contains(subUUTTypeID.ToString());
        }

        /// <summary>
        /// 判断给定ID字符串是否在列表里或者列表为空
        /// </summary>
        private bool IsContainOrListIsEmpty(string subTypeIDList, string subUUTTypeID)
        {
            // A null or empty list accepts any ID, including a null one, without looking at it.
            if (string.IsNullOrEmpty(subTypeIDList)) return true;

            return IsContain(subTypeIDList, subUUTTypeID);
        }

        /// <summary>
        /// 判断给定ID字符串是否在列表里或者列表为空
        /// </summary>
        private bool IsContainMatch(string subTypeIDList, string subUUTTypeID)
        {
            // This differs from IsContainOrListIsEmpty when the ID is null or empty. Against a
            // non-empty list it returns false at once. Examples: list "T1" with ID null gives
            // false, and list "" with ID null gives true.
            if (!string.IsNullOrEmpty(subTypeIDList))
            {
                if (string.IsNullOrEmpty(subUUTTypeID))
                {
                    return false;
                }
                else
                {
                    return IsContain(subTypeIDList, subUUTTypeID);
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 在UUTID已知的情况下，重新计算每个点的不确定度，并自动设置给UI数据
        /// </summary>
        public static void AutoCalculateTestDataUncertainty(System.Collections.ObjectModel.ObservableCollection<CalibrationRecord> records)
        {
            // This is the evaluation route. It keeps no instance state, and each record's
            // uncertainties come from GetUncertaintyCalRecord for every item type that applies.
            if (records == null || records.Count == 0) return;
            foreach (var item in records)
            {
                // Class IDs 200, 100, 600 and 700 go to the temperature, pressure, humidity and
                // electric routines. Records of any other class are left untouched. The boolean
                // tells GetUncertaintyCalRecord which data set, as-found or as-left, to evaluate.
                if (item.UUTInfo.UUTType.ClassID == 200)
                {
                    // The as cast turns data of another type into null, and the callee then
                    // returns without changes.
                    if (item.AsFoundData != null) AutoCalculateTemperatureTestDataUncertainty(item, item.AsFoundData as TemperatureTestData, true);
                    if (item.AsLeftData != null) AutoCalculateTemperatureTestDataUncertainty(item, item.AsLeftData as TemperatureTestData, false);
                }
                else if (item.UUTInfo.UUTType.ClassID == 100)
                {
                    if (item.AsFoundData != null) AutoCalculatePressureTestDataUncertainty(item, item.AsFoundData, true);
                    if (item.AsLeftData != null) AutoCalculatePressureTestDataUncertainty(item, item.AsLeftData, false);
                }
                else if (item.UUTInfo.UUTType.ClassID == 600)
                {
                    if (item.AsFoundData != null) AutoCalculateHumidityTestDataUncertainty(item, item.AsFoundData as ThermohygrometerTestData,true);
                    if (item.AsLeftData != null) AutoCalculateHumidityTestDataUncertainty(item, item.AsLeftData as ThermohygrometerTestData,false);
                }
                else if (item.UUTInfo.UUTType.ClassID == 700)
                {
                    if (item.AsFoundData != null) AutoCalculateElectricTestDataUncertainty(item, item.AsFoundData, true);
                    if (item.AsLeftData != null) AutoCalculateElectricTestDataUncertainty(item, item.AsLeftData, false);
                }
            }
        }

        /// <summary>
        /// 计算每个校准点的不确定度，并自动设置给UI数据
        /// </summary>
        public static void CalculateTestDataUncertainty(System.Collections.ObjectModel.ObservableCollection<CalibrationRecord> records)
        {
            // This is the lookup route, based on MeasuringUncertainty rows rather than evaluation
            // records.
            if (records == null || records.Count == 0) return;

            // One instance is built from the first record's configuration ID and shared by all
            // records. The per-record configuration ID passed below goes unused, because the
            // callees only build their own instance when given null.
            var uncertaintyBAO = new TemperatureMeasuringUncertaintyBAO(records[0].UUTConfiguration.ID);
            foreach (var item in records)
            {
                if (item.UUTInfo.UUTType.ClassID == 200)
                {
                    if (item.AsFoundData != null) CalculateTemperatureTestDataUncertainty(item.AsFoundData as TemperatureTestData, item.UUTConfiguration.ID, uncertaintyBAO);
                    if (item.AsLeftData != null) CalculateTemperatureTestDataUncertainty(item.AsLeftData as TemperatureTestData, item.UUTConfiguration.ID, uncertaintyBAO);
                }
                else if (item.UUTInfo.UUTType.ClassID == 100)
                {
                    if (item.AsFoundData != null) CalculatePressureTestDataUncertainty(item, item.AsFoundData, item.UUTConfiguration.ID, uncertaintyBAO);
                    if (item.AsLeftData != null) CalculatePressureTestDataUncertainty(item, item.AsLeftData, item.UUTConfiguration.ID, uncertaintyBAO);
                }
                else if (item.UUTInfo.UUTType.ClassID == 600)
                {
                    if (item.AsFoundData != null) CalculateHumidityTestDataUncertainty(item, item.AsFoundData as ThermohygrometerTestData, item.UUTConfiguration.ID, uncertaintyBAO);
                    if (item.AsLeftData != null) CalculateHumidityTestDataUncertainty(item, item.AsLeftData as ThermohygrometerTestData, item.UUTConfiguration.ID, uncertaintyBAO);
                }
                else if (item.UUTInfo.UUTType.ClassID == 700)
                {
                    // Class 700 uses the same electric routine as the evaluation route, since the
                    // electric calculation is done by the range data themselves.
                    if (item.AsFoundData != null) AutoCalculateElectricTestDataUncertainty(item, item.AsFoundData, true);
                    if (item.AsLeftData != null) AutoCalculateElectricTestDataUncertainty(item, item.AsLeftData, false);
                }
            }
        }

        /// <summary>
        /// 在UUTID已知的情况下， 重新计算每个点（如果之前没自动计算或者手动选择过）的不确定度，并自动设置给UI数据
        /// </summary>
        private static void CalculateTemperatureTestDataUncertainty(TemperatureTestData testData, string uutConfigurationID, TemperatureMeasuringUncertaintyBAO uncertaintyBAO = null)
        {
            // Null test data or test items leave everything unchanged. When no shared instance is
            // passed, one is built for this configuration.
            if (testData == null || testData.TestItems == null) return;
            if (uncertaintyBAO == null) uncertaintyBAO = new TemperatureMeasuringUncertaintyBAO(uutConfigurationID);
            // Only the first indicator test item is processed.
            var indicator = testData.TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
            if (indicator != null && indicator.SetPointDatas != null)
            {
                foreach (var item in indicator.SetPointDatas)
                {
                    if (item == null) continue;

                    //计算显示误差的不确定度
                    var rtData = item.Select<TemperatureDUTSetPointDataBase, TemperatureDUTSetPointDataBase>(t => t).FirstOrDefault(t => t != null);
                    if (rtData != null)
                    {
                        var spUncertainty = uncertaintyBAO.GetTemperatureSetPointUncertainty(testData.UUTInfo as TemperatureUUTInfo, rtData, TemperatureCalibrationItemType.Indicator);
                        if (spUncertainty != null)
                        {
                            // When the lookup finds nothing, or finds no quantity,
                            // item.Uncertainty is left as it was. A previous value therefore
                            // survives instead of being cleared.
                            if (spUncertainty.Uncertainty == null)
                            {
                                //未找到测量不确定度时，显示数据为空;
                            }
                            else
                            {
                                // The uncertainty is assigned first, and then CalculateUncertainty
                                // recomputes the values derived from it.
                                item.Uncertainty = spUncertainty;
                                item.CalculateUncertainty();
                            }
                        }
                        else
                        {
                            //未找到测量不确定度时，显示数据为空;
                        }
                    }
                }
            }
            // Only the first switch test item is processed. Unlike the indicator branch, both
            // uncertainties are assigned even when the lookup returns null.
            var tswitch = testData.TestItems.FirstOrDefault(t => t is TestDataItemBase<TemperatureSwitchSetPointDataBase>) as TestDataItemBase<TemperatureSwitchSetPointDataBase>;
            if (tswitch != null && tswitch.SetPointDatas != null)
            {
                //计算设定点和返回差UI数据绑定的不确定度
                foreach (var item in tswitch.SetPointDatas)
                {
                    if (item == null) continue;
                    item.SetPointErrorUncertainty = uncertaintyBAO.GetTemperatureSetPointUncertainty(item.TestData.UUTInfo as TemperatureUUTInfo, item, TemperatureCalibrationItemType.Switch);
                    item.DifferentialGapUncertainty = uncertaintyBAO.GetTemperatureSetPointUncertainty(item.TestData.UUTInfo as TemperatureUUTInfo, item, TemperatureCalibrationItemType.Switch);
                }
            }
        }

        /// <summary>
        /// 自动计算每个温度点的不确定度，并自动设置给UI数据
        /// </summary>
        private static void AutoCalculateTemperatureTestDataUncertainty(CalibrationRecord record, TemperatureTestData testData, bool isAsFound = true)
        {
            // Values here come from evaluation records built by GetUncertaintyCalRecord, not from
            // MeasuringUncertainty rows.
            if (testData == null || testData.TestItems == null) return;

            //计算绑定的不确定度
            var indicator = testData.TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
            var tswitch = testData.TestItems.FirstOrDefault(t => t is TestDataItemBase<TemperatureSwitchSetPointDataBase>) as TestDataItemBase<TemperatureSwitchSetPointDataBase>;
            var actionRecovery = testData.TestItems.FirstOrDefault(t => t is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>) as TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>;
            if (indicator != null && indicator.SetPointDatas != null)
            {
                // One evaluation record is built per item type and reused for every set point. For
                // records dispatched here, GetUncertaintyCalRecord computes EvaluationData, so it
                // is dereferenced directly.
                UncertaintyEvaluationRecord uRecord = GetUncertaintyCalRecord(record, UncertaintyCalibrationItemType.IndicationError, isAsFound);

                foreach (var item2 in indicator.SetPointDatas)
                {
                    if (item2 == null) continue;

                    //计算显示误差的不确定度
                    var spfrData = item2;

                    // Evaluated points are matched by exact double equality of the set point. A
                    // set point with no equal entry gets no new value and keeps its previous
                    // uncertainty.
                    var dt = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == spfrData.CalibrationPoint.SetPoint);
                    if (dt != null)
                    {
                        // The second result is used only when it is flagged for display and its
                        // unit parses as a temperature unit. Otherwise the primary expanded
                        // uncertainty and unit are used.
                        if (dt.IsShowUncertaintyResult2 && !TemperatureUnit.Parse(dt.UncertaintyUnit2).IsEmpty())
                        {
                            spfrData.Uncertainty = new SetPointUncertainty(PhysicalQuantity.CreateRightInstance(dt.ExpandedUncertainty2, dt.UncertaintyUnit2), dt.InclusionFactor, "");
                            spfrData.CalculateUncertainty();
                        }
                        else
                        {
                            spfrData.Uncertainty = new SetPointUncertainty(PhysicalQuantity.CreateRightInstance(dt.ExpandedUncertainty, dt.UncertaintyUnit), dt.InclusionFactor, "");
                            spfrData.CalculateUncertainty();
                        }
                        // The evaluation model's ID, which may be null, is recorded on the set
                        // point along with the uncertainty.
                        spfrData.SetUncertaintyModel(dt.EvaluationModel?.ID);
                    }
                }
            }
            if (tswitch != null && tswitch.SetPointDatas != null)
            {
                //计算设定点和返回差UI数据绑定的不确定度
                UncertaintyEvaluationRecord setPointRecord = GetUncertaintyCalRecord(record, UncertaintyCalibrationItemType.SetPointDeviation, isAsFound);
                UncertaintyEvaluationRecord differentialGapRecord = GetUncertaintyCalRecord(record, UncertaintyCalibrationItemType.DifferentialGap, isAsFound);

                foreach (var item in tswitch.SetPointDatas)
                {
                    //计算设定点和返回差UI数据绑定的不确定度
                    if (item != null)
                    {
                        var spfrData = item;

                        var dt1 = setPointRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == spfrData.CalibrationPoint.SetPoint);
                        if (dt1 != null)
                        {
                            spfrData.SetPointErrorUncertainty = new SetPointUncertainty(PhysicalQuantity.CreateRightInstance(dt1.ExpandedUncertainty, dt1.UncertaintyUnit), dt1.InclusionFactor, "");
                            // UncertaintyModelID is set from the deviation record, then
                            // overwritten by the differential-gap record when that also matches.
                            // When both match, the stored ID is the gap model's.
                            // GetUncertaintyCalRecord reads this ID when it resolves models for
                            // switch points.
                            spfrData.UncertaintyModelID = dt1.EvaluationModel?.ID;
                        }

                        var dt2 = differentialGapRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == spfrData.CalibrationPoint.SetPoint);
                        if (dt2 != null)
                        {
                            spfrData.DifferentialGapUncertainty = new SetPointUncertainty( PhysicalQuantity.CreateRightInstance(dt2.ExpandedUncertainty, dt2.UncertaintyUnit), dt2.InclusionFactor, "");
                            spfrData.UncertaintyModelID = dt2.EvaluationModel?.ID;
                        }
                    }
                }
            }
            else if (actionRecovery != null && actionRecovery.SetPointDatas != null)
            {
                //计算设定点和返回差UI数据绑定的不确定度
                UncertaintyEvaluationRecord setPointRecord = GetUncertaintyCalRecord(record, UncertaintyCalibrationItemType.SetPointDeviation, isAsFound);
                UncertaintyEvaluationRecord differentialGapRecord = GetUncertaintyCalRecord(record, UncertaintyCalibrationItemType.DifferentialGap, isAsFound);

                foreach (TemperatureSwitchActionRecoverySetPointData item in actionRecovery.SetPointDatas)
                {
                    //计算设定点和返回差UI数据绑定的不确定度
                    if (item != null)
                    {
                        var spfrData = item;

                        var uncertainty1 = setPointRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == spfrData.CalibrationPoint.SetPoint);
                        if (uncertainty1 != null)
                        {
                            item.SetPointErrorUncertainty =
                                new SetPointUncertainty(PhysicalQuantity.CreateRightInstance(uncertainty1.ExpandedUncertainty, uncertainty1.UncertaintyUnit), uncertainty1.InclusionFactor, "");
                            item.UncertaintyModelID = uncertainty1.EvaluationModel?.ID;
                        }

                        var uncertainty2 = differentialGapRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == spfrData.CalibrationPoint.SetPoint);
                        if (uncertainty2 != null)
                        {
                            item.DifferentialGapUncertainty = 
                                new SetPointUncertainty(PhysicalQuantity.CreateRightInstance(uncertainty2.ExpandedUncertainty, uncertainty2.UncertaintyUnit), uncertainty2.InclusionFactor, "");
                            item.UncertaintyModelID = uncertainty2.EvaluationModel?.ID;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 在UUTID已知的情况下， 重新计算每个点（如果之前没自动计算或者手动选择过）的不确定度，并自动设置给UI数据
        /// </summary>
        private static void CalculatePressureTestDataUncertainty(CalibrationRecord record, TestDataBase data, string uutConfigurationID, TemperatureMeasuringUncertaintyBAO uncertaintyBAO = null)
        {
            // When no shared instance is passed, one is built for this configuration.
            if (uncertaintyBAO == null) uncertaintyBAO = new TemperatureMeasuringUncertaintyBAO(uutConfigurationID);

            //绑定
            if (record.UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.P_SWITCHES)
            {
                var indicationPoints = data.GetUncertaintyResultPoints(UncertaintyCalibrationItemType.IndicationError);
                // The dictionary holds only points that have a found quantity, and SetUncertainty
                // receives that subset. Dictionary.Add throws if the same point object appears
                // twice in the list.
                var indicationUncertainties = new Dictionary<SetPointDataBase, SetPointUncertainty>();
                foreach (var item in indicationPoints ?? new List<SetPointDataBase>())
                {
                    var uncertainty = uncertaintyBAO.GetPressureSetPointUncertainty(record, item, UncertaintyCalibrationItemType.IndicationError);
                    if (uncertainty != null && uncertainty.Uncertainty != null) indicationUncertainties.Add(item, uncertainty);
                }
                data.SetUncertainty(indicationUncertainties, UncertaintyCalibrationItemType.IndicationError);
            }
            if (record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
            {
                // The low-side points and their uncertainties are gathered the same way, under the
                // low-side item type.
                var indicationPoints = data.GetUncertaintyResultPoints(UncertaintyCalibrationItemType.IndicationErrorOfLow);
                var indicationUncertainties = new Dictionary<SetPointDataBase, SetPointUncertainty>();
                foreach (var item in indicationPoints ?? new List<SetPointDataBase>())
                {
                    var uncertainty = uncertaintyBAO.GetPressureSetPointUncertainty(record, item, UncertaintyCalibrationItemType.IndicationErrorOfLow);
                    if (uncertainty != null && uncertainty.Uncertainty != null) indicationUncertainties.Add(item, uncertainty);
                }
                data.SetUncertainty(indicationUncertainties, UncertaintyCalibrationItemType.IndicationErrorOfLow);
            }
            if (record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE || record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES)
            {
                var diffPoints = data.GetUncertaintyResultPoints(UncertaintyCalibrationItemType.SetPointDeviation);
                var diffUncertainties = new Dictionary<SetPointDataBase, SetPointUncertainty>();
                var evrUncertainties = new Dictionary<SetPointDataBase, SetPointUncertainty>();
                foreach (var item in diffPoints ?? new List<SetPointDataBase>())
                {
                    // The points come from the set-point-deviation list. Each point is looked up
                    // twice, once per item type, filling two separate dictionaries.
                    var uncertainty = uncertaintyBAO.GetPressureSetPointUncertainty(record, item, UncertaintyCalibrationItemType.DifferentialGap);
                    if (uncertainty != null && uncertainty.Uncertainty != null) diffUncertainties.Add(item, uncertainty);
                    var evrUncertainty = uncertaintyBAO.GetPressureSetPointUncertainty(record, item, UncertaintyCalibrationItemType.SetPointDeviation);
                    if (evrUncertainty != null && evrUncertainty.Uncertainty != null) evrUncertainties.Add(item, evrUncertainty);
                }
                data.SetUncertainty(diffUncertainties, UncertaintyCalibrationItemType.DifferentialGap);
                data.SetUncertainty(evrUncertainties, UncertaintyCalibrationItemType.SetPointDeviation);
            }
        }

        /// <summary>
        /// 在UUTID已知的情况下， 重新计算每个点（如果之前没自动计算或者手动选择过）的不确定度，并自动设置给UI数据
        /// </summary>
        private static void AutoCalculatePressureTestDataUncertainty(CalibrationRecord record, TestDataBase data, bool isAsFound = true)
        {

            //电气转换器类型的量程用输出信号表示，所以这里手动转换一下
            if (record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS)
                (record.UUTInfo as PressureGaugeInfo).Range = (record.UUTInfo as IPConvertersInfo).OutputSignal;

            //绑定
            PressureRange range;
            // The parsed range is not used further in this method. A range string that does not
            // parse simply stops all binding.
            if (!PressureRange.TryParse(record.UUTInfo.UUTRangeStr, out range)) return;
            if (record.UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.P_SWITCHES)
            {
                // SetUncertainty receives the whole evaluation record. When no model was found,
                // GetUncertaintyCalRecord returns a record without EvaluationData.
                UncertaintyEvaluationRecord indiRecord = GetUncertaintyCalRecord(record, UncertaintyCalibrationItemType.IndicationError, isAsFound);
                data.SetUncertainty(indiRecord, UncertaintyCalibrationItemType.IndicationError);
            }
            if (record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
            {
                UncertaintyEvaluationRecord indiLowRecord = GetUncertaintyCalRecord(record, UncertaintyCalibrationItemType.IndicationErrorOfLow, isAsFound);
                data.SetUncertainty(indiLowRecord, UncertaintyCalibrationItemType.IndicationErrorOfLow);
            }
            // Electric-contact gauges and switches get two evaluations, one for differential gap
            // and one for set-point deviation.
            if (record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE || record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES)
            {
                UncertaintyEvaluationRecord diffRecord = GetUncertaintyCalRecord(record, UncertaintyCalibrationItemType.DifferentialGap, isAsFound);
                data.SetUncertainty(diffRecord, UncertaintyCalibrationItemType.DifferentialGap);

                UncertaintyEvaluationRecord evrRecord = GetUncertaintyCalRecord(record, UncertaintyCalibrationItemType.SetPointDeviation, isAsFound);
                data.SetUncertainty(evrRecord, UncertaintyCalibrationItemType.SetPointDeviation);
            }
        }

        /// <summary>
        /// 在UUTID已知的情况下， 重新计算每个点（如果之前没自动计算或者手动选择过）的不确定度，并自动设置给UI数据
        /// </summary>
        private static void CalculateHumidityTestDataUncertainty(CalibrationRecord record, ThermohygrometerTestData testData, string uutConfigurationID, TemperatureMeasuringUncertaintyBAO uncertaintyBAO = null)
        {
            if (testData == null || testData.TestItems == null) return;
            if (uncertaintyBAO == null) uncertaintyBAO = new TemperatureMeasuringUncertaintyBAO(uutConfigurationID);
            // Only the first indication test item is used, for both its humidity and its
            // temperature binding collections.
            var indicator = testData.TestItems.FirstOrDefault(t => t is IndicationTestItemBase) as IndicationTestItemBase;
            if (indicator != null && indicator.HumidityBindingCollection != null)
            {
                //绑定
                foreach (var item in indicator.HumidityBindingCollection)
                {
                    if (item == null) continue;

                    //计算显示误差的不确定度
                    var spUncertainty = uncertaintyBAO.GetHumiditySetPointUncertainty(record, item, UncertaintyCalibrationItemType.IndicationError);
                    if (spUncertainty != null)
                    {
                        if (spUncertainty.Uncertainty == null)
                        {
                            //未找到测量不确定度时，显示数据为空;

                        }
                        else
                        {
                            item.Uncertainty = spUncertainty;
                        }
                    }
                    else
                    {
                        //未找到测量不确定度时，显示数据为空;
                    }

                    var spUncertainty2 = uncertaintyBAO.GetHumiditySetPointUncertainty(record, item, UncertaintyCalibrationItemType.IndicationErrorOfHumidity);
                    if (spUncertainty2 != null)
                    {
                        if (spUncertainty2.Uncertainty == null)
                        {
                            //未找到测量不确定度时，显示数据为空;
                        }
                        else
                        {
                            item.HumidityUncertainty = spUncertainty2;
                        }
                    }
                    else
                    {
                        //未找到测量不确定度时，显示数据为空;
                    }
                }
            }
            if (indicator != null && indicator.TemperatureBindingCollection != null)
            {
                //绑定
                foreach (var item in indicator.TemperatureBindingCollection)
                {
                    if (item == null) continue;

                    //计算显示误差的不确定度
                    var spUncertainty = uncertaintyBAO.GetHumiditySetPointUncertainty(record, item, UncertaintyCalibrationItemType.IndicationError);
                    if (spUncertainty != null)
                    {
                        if (spUncertainty.Uncertainty == null)
                        {
                            //未找到测量不确定度时，显示数据为空;

                        }
                        else
                        {
                            item.Uncertainty = spUncertainty;
                        }
                    }
                    else
                    {
                        //未找到测量不确定度时，显示数据为空;
                    }
                }
            }

            // ti is the largest indication uncertainty among the humidity bindings, hi the largest
            // humidity uncertainty, and it the largest among the temperature bindings. Ordering
            // descending and taking the first gives the maximum, or null when there is none.
            var ti = indicator == null ? null : indicator.HumidityBindingCollection?.Where(p =>p.Uncertainty!=null)?.Select(p => p.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();
            var hi = indicator == null ? null : indicator.HumidityBindingCollection?.Where(p => p.HumidityUncertainty != null)?.Select(p => p.HumidityUncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();
            var it = indicator == null ? null : indicator.TemperatureBindingCollection?.Where(p => p.Uncertainty != null)?.Select(p => p.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();

            if (ti != null || it != null)
            {
                if (ti != null && it != null)
                {
                    // The larger of ti and it is copied to the UUT uncertainty strings, and a tie
                    // goes to it. Example: ti 0.2 and it 0.3 store it's strings. With only one of
                    // them present, that one is stored.
                    if (ti.Uncertainty.Value > it.Uncertainty.Value)
                    {
                        record.UUTInfo.Uncertainty = ti.UncertaintyString;
                        record.UUTInfo.EUncertainty = ti.EUncertaintyString;
                    }
                    else
                    {
                        record.UUTInfo.Uncertainty = it.UncertaintyString;
                        record.UUTInfo.EUncertainty = it.EUncertaintyString;
                    }
                }
                else
                {
                    if (ti != null)
                    {
                        record.UUTInfo.Uncertainty = ti.UncertaintyString;
                        record.UUTInfo.EUncertainty = ti.EUncertaintyString;
                    }
                    else
                    {
                        record.UUTInfo.Uncertainty = it.UncertaintyString;
                        record.UUTInfo.EUncertainty = it.EUncertaintyString;
                    }
                }
            }

            // The humidity maximum goes to the second uncertainty fields. This assumes the UUT
            // info is a ThermohygrometerDUTInfo.
            if (hi != null)
            {
                (record.UUTInfo as ThermohygrometerDUTInfo).Uncertainty2 = hi.UncertaintyString;
                (record.UUTInfo as ThermohygrometerDUTInfo).EUncertainty2 = hi.EUncertaintyString;
            }
        }

        /// <summary>
        /// 在UUTID已知的情况下， 重新计算每个点（如果之前没自动计算或者手动选择过）的不确定度，并自动设置给UI数据
        /// </summary>
        private static void AutoCalculateHumidityTestDataUncertainty(CalibrationRecord record, ThermohygrometerTestData testData, bool isAsFound = true)
        {
            if (testData == null || testData.TestItems == null) return;

            //计算绑定的不确定度

            var indicator = testData.TestItems.FirstOrDefault(t => t is IndicationTestItemBase) as IndicationTestItemBase;
            // Humidity bindings are skipped for dew-point meters, and temperature bindings are
            // skipped below for the TH_SENSOR type.
            if (indicator != null && indicator.HumidityBindingCollection != null && record.UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.TH_DEWPOINTMETER)
            {
                // The flag is set before GetUncertaintyCalRecord because its indication-error
                // branch reads it to choose which binding collection to evaluate. This keeps the
                // evaluated points in step with the collection iterated here. If both blocks run,
                // the flag ends false.
                indicator.IsTemperatureDataInHumidity = true;
                UncertaintyEvaluationRecord indiRecord = GetUncertaintyCalRecord(record, UncertaintyCalibrationItemType.IndicationError, isAsFound);
                UncertaintyEvaluationRecord indiHRecord = GetUncertaintyCalRecord(record, UncertaintyCalibrationItemType.IndicationErrorOfHumidity, isAsFound);
                //绑定
                for (int i = 0; i < indicator.HumidityBindingCollection.Count; i++)
                {
                    var item = indicator.HumidityBindingCollection[i];
                    if (item == null) continue;

                    //计算显示误差的不确定度
                    var dt1 = indiRecord?.EvaluationData?.SetPointDatas?[i];
                    if (dt1 != null)
                    {
                        item.Uncertainty = new SetPointUncertainty(PhysicalQuantity.CreateRightInstance(dt1.ExpandedUncertainty, dt1.UncertaintyUnit), dt1.InclusionFactor, "");
                        item.UncertaintyModelID = dt1?.EvaluationModel?.ID;
                    }

                    // The humidity evaluation was built from HumidityBindingCollection, so index i
                    // lines up with the binding here as well.
                    var dt2 = indiHRecord?.EvaluationData?.SetPointDatas?[i];
                    if (dt2 != null)
                    {
                        item.HumidityUncertainty = new SetPointUncertainty(PhysicalQuantity.CreateRightInstance(dt2.ExpandedUncertainty, dt2.UncertaintyUnit), dt2.InclusionFactor, "");
                        item.HumidityUncertaintyModelID = dt2?.EvaluationModel?.ID;
                    }
                }
            }
            if (indicator != null && indicator.TemperatureBindingCollection != null && record.UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.TH_SENSOR)
            {
                indicator.IsTemperatureDataInHumidity = false;
                // Re-evaluated after the flag flip, so this record is built from
                // TemperatureBindingCollection.
                UncertaintyEvaluationRecord indiRecord = GetUncertaintyCalRecord(record, UncertaintyCalibrationItemType.IndicationError, isAsFound);
                //绑定
                for (int i = 0; i < indicator.TemperatureBindingCollection.Count; i++)
                {
                    var item = indicator.TemperatureBindingCollection[i];
                    if (item == null) continue;

                    //计算显示误差的不确定度
                    var dt1 = indiRecord?.EvaluationData?.SetPointDatas?[i];
                    if (dt1 != null)
                    {
                        item.Uncertainty = new SetPointUncertainty(PhysicalQuantity.CreateRightInstance(dt1.ExpandedUncertainty, dt1.UncertaintyUnit), dt1.InclusionFactor, "");
                        item.UncertaintyModelID = dt1?.EvaluationModel?.ID;
                    }
                }
            }

            //统计UUTID里面的不确定度
            var ti = indicator == null ? null : indicator.HumidityBindingCollection?.Where(p => p.Uncertainty != null)?.Select(p => p.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();
            var hi = indicator == null ? null : indicator.HumidityBindingCollection?.Where(p => p.HumidityUncertainty != null)?.Select(p => p.HumidityUncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();
            var it = indicator == null ? null : indicator.TemperatureBindingCollection?.Where(p => p.Uncertainty != null)?.Select(p => p.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();

            if (ti != null || it != null)
            {
                if (ti != null && it != null)
                {
                    if (ti.Uncertainty.Value > it.Uncertainty.Value)
                    {
                        record.UUTInfo.Uncertainty = ti.UncertaintyString;
                        record.UUTInfo.EUncertainty = ti.EUncertaintyString;
                    }
                    else
                    {
                        record.UUTInfo.Uncertainty = it.UncertaintyString;
                        record.UUTInfo.EUncertainty = it.EUncertaintyString;
                    }
                }
                else
                {
                    if (ti != null)
                    {
                        record.UUTInfo.Uncertainty = ti.UncertaintyString;
                        record.UUTInfo.EUncertainty = ti.EUncertaintyString;
                    }
                    else
                    {
                        record.UUTInfo.Uncertainty = it.UncertaintyString;
                        record.UUTInfo.EUncertainty = it.EUncertaintyString;
                    }
                }
            }

            if (hi != null)
            {
                (record.UUTInfo as ThermohygrometerDUTInfo).Uncertainty2 = hi.UncertaintyString;
                (record.UUTInfo as ThermohygrometerDUTInfo).EUncertainty2 = hi.EUncertaintyString;
            }
        }

        /// <summary>
        /// 在UUTID已知的情况下， 重新计算每个点（如果之前没自动计算或者手动选择过）的不确定度，并自动设置给UI数据
        /// </summary>
        private static void AutoCalculateElectricTestDataUncertainty(CalibrationRecord record, TestDataBase testData, bool isAsFound = true)
        {
            //绑定
            if (record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP || record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD)
            {
                var testDataTemp = testData as JJF1587_2016TestData;
                if (testDataTemp != null)
                {
                    //acv3
                    if (testDataTemp.IndicatorItemOfACVolt.IsCheck)
                    {
                        foreach (var item in testDataTemp.IndicatorItemOfACVolt.RangeDatas)
                        {
                            item.CalculateUncertainty(record.CalibrationInfo.CalibrationDeviceList, CorrectionType.Voltage_AC);
                        }
                    }

                    //dcv3
                    if (testDataTemp.IndicatorItemOfDCVolt.IsCheck)
                    {
                        foreach (var item in testDataTemp.IndicatorItemOfDCVolt.RangeDatas)
                        {
                            item.CalculateUncertainty(record.CalibrationInfo.CalibrationDeviceList, CorrectionType.Voltage);
                        }
                    }

                    //acc 3
                    if (testDataTemp.IndicatorItemOfACAmp.IsCheck)
                    {
                        foreach (var item in testDataTemp.IndicatorItemOfACAmp.RangeDatas)
                        {
                            item.CalculateUncertainty(record.CalibrationInfo.CalibrationDeviceList, CorrectionType.Current_AC);
                        }
                    }

                    //dcc3
                    if (testDataTemp.IndicatorItemOfDCAmp.IsCheck)
                    {
                        foreach (var item in testDataTemp.IndicatorItemOfDCAmp.RangeDatas)
                        {
                            item.CalculateUncertainty(record.CalibrationInfo.CalibrationDeviceList, CorrectionType.Current);
                        }
                    }

                    //ohm3
                    if (testDataTemp.IndicatorItemOfOhm.IsCheck)
                    {
                        foreach (var item in testDataTemp.IndicatorItemOfOhm.RangeDatas)
                        {
                            item.CalculateUncertainty(record.CalibrationInfo.CalibrationDeviceList, CorrectionType.Resistance);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 查找评定分量中的A类分量（包括合成分量的子分量）
        /// </summary>
        private static SingleComponentDataBase FindTypeA(SingleComponentDataBase component)
        {
            // The search is depth-first. For a compound it returns the first direct subcomponent
            // that is type A, descending into a nested compound only when reached in order. A
            // plain component is returned if it is type A. Otherwise the result is null. A
            // compound is assumed to be TypeCompoundEvaluationData.
            if (component.Component.IsTypeCompound())
            {
                var compound = component as TypeCompoundEvaluationData;
                foreach (SingleComponentDataBase subData in compound.SubDatas)
                {
                    if (subData.Component.IsTypeA()) return subData;
                    if (subData.Component.IsTypeCompound())
                    {
                        var typeA = FindTypeA(subData);
                        if (typeA != null) return typeA;
                    }
                }
            }
            else
            {
                if (component.Component.IsTypeA()) return component;
            }
            return null;
        }

        /// <summary>
        /// 获取测量数据点中包含的所有不确定度评定算法数据记录
        /// </summary>
        public static UncertaintyEvaluationRecord GetUncertaintyCalRecord(CalibrationRecord record, UncertaintyCalibrationItemType itemType, bool? isAsFound = null)
        {
            // Builds a new evaluation record on every call, with nothing cached. A null record
            // gives null.
            if (record == null) return null;
            var model = (UncertaintyModel)null;
            TestDataBase data = null;
            // When the data set is not specified, as-left is preferred over as-found. A record
            // with neither returns null.
            if (isAsFound == null)
            {
                if (record.AsLeftData != null) isAsFound = false;
                else if (record.AsFoundData != null) isAsFound = true;
                else return null;
            }
            if ((bool)isAsFound) data = record.AsFoundData; else data = record.AsLeftData;
            UncertaintyEvaluationRecord uRecord = new UncertaintyEvaluationRecord();
            uRecord.EvaluationDate = DateTime.Now;//通过这个属性来判断是否已经自动计算过
            uRecord.UUTConfiguration = record.UUTConfiguration;
            uRecord.Profile = new EvaluationProfile();
            uRecord.Operator = record.Operator;
            uRecord.CurrentUUTType = record.UUTInfo.UUTType;
            // The record number, operator, configuration and UUT type are copied so the evaluation
            // record can stand on its own and point back through CalRecord.
            uRecord.DataNo = record.CalibrationInfo.RecordNo;

            uRecord.IsFromCalRecord = true;
            uRecord.CalRecord = record;
            uRecord.Profile.IsAsFoundData = (bool)isAsFound;
            uRecord.Profile.ExUncertaintyDecimalDigit = record.TestData.UUTDecimalDigits;
            uRecord.Profile.DataSource = ComponentDataSources.TypeADataSource.GetFromData;//用数据来评定，目前只有温度用实验标准偏差来评定，其它的都是用规格指标来评定
            uRecord.Profile.SetPoints = new System.Collections.ObjectModel.ObservableCollection<EvaluationPoint>();

            //记得外部使用的时候要判断一下最里层的结果数据是否有这个属性才能调用
            if (record.UUTInfo.UUTType.ClassID == 200)
            {
                if (itemType == UncertaintyCalibrationItemType.IndicationError)
                {
                    // The casts assume the test data is TemperatureTestData, which holds for
                    // records dispatched here by class ID 200.
                    var indicator = (data as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                    if (indicator != null)
                    {
                        // All with a lambda that always returns true acts as a for-each that adds
                        // one EvaluationPoint per set point. model lives outside the lambda, so a
                        // value found for one point is still set when later points are visited,
                        // and the last value is checked after the loop.
                        var test = indicator.SetPointDatas.All(t =>
                                   {
                                       //预校准模式下走系统分配即可
                                       var rtData = t.Select<TemperatureDUTSetPointDataBase, TemperatureDUTSetPointDataBase>(p => p).FirstOrDefault(p => p != null);
                                       // Models are resolved in order: an ID stored on the point's
                                       // data, then a custom configuration, then a system model.
                                       // The system model goes only into the point, through
                                       // model2, and model stays null.
                                       if (!string.IsNullOrEmpty(rtData?.UncertaintyModelID)) model = UncertaintyModelDAO.GetDataByID(rtData?.UncertaintyModelID);

                                       //自定义分配
                                       if (model == null) model = GetTempertureSetpointCustomModel(record, itemType, rtData);

                                       //系统分配
                                       if (model == null)
                                       {
                                           var models = UncertaintyModelDAO.GetDataByUUTTypeID(record.UUTInfo.UUTType.UUTTypeID, true).Where(m => m.CalItemType == itemType).ToList();
                                           // The system model is chosen using the reference type
                                           // of the first round trip's ascending data.
                                           var model2 = GetTemperatureSetPointSystemModel(record, t.RoundTripSetPointData.First().AscSetPointData.ReferenceType, models ?? new List<UncertaintyModel>());
                                           uRecord.Profile.SetPoints.Add(new EvaluationPoint(t.SequenceNumber, t.CalibrationPoint.SetPoint, model2));
                                       }
                                       else uRecord.Profile.SetPoints.Add(new EvaluationPoint(t.SequenceNumber, t.CalibrationPoint.SetPoint, model));

                                       return true;
                                   });
                    }
                }
                else
                {
                    var switcher = (data as TemperatureTestData).TestItems.FirstOrDefault(t => t is TestDataItemBase<TemperatureSwitchSetPointDataBase>) as TestDataItemBase<TemperatureSwitchSetPointDataBase>;
                    if (switcher != null)
                    {
                        // Switch points store the model ID directly.
                        // AutoCalculateTemperatureTestDataUncertainty writes it there, so later
                        // evaluations reuse that model.
                        var test = switcher.SetPointDatas.All(t =>
                                   {
                                       //预校准模式下走系统分配即可
                                       if (!string.IsNullOrEmpty(t.UncertaintyModelID)) model = UncertaintyModelDAO.GetDataByID(t.UncertaintyModelID);

                                       //自定义分配
                                       if (model == null) model = GetTempertureSetpointCustomModel(record, itemType, t);

                                       //系统分配
                                       if (model == null)
                                       {
                                           var models = UncertaintyModelDAO.GetDataByUUTTypeID(record.UUTInfo.UUTType.UUTTypeID, true)?.Where(m => m.CalItemType == itemType).ToList();
                                           var model2 = GetTemperatureSetPointSystemModel(record, t.ReferenceType, models);
                                           uRecord.Profile.SetPoints.Add(new EvaluationPoint(t.SequenceNumber, t.CalibrationPoint.SetPoint, model2));
                                       }
                                       else uRecord.Profile.SetPoints.Add(new EvaluationPoint(t.SequenceNumber, t.CalibrationPoint.SetPoint, model));

                                       return true;
                                   });
                    }
                    else
                    {
                        var action = (data as TemperatureTestData).TestItems.FirstOrDefault(t => t is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>) as TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>;
                        if (action != null)
                        {
                            var test = action.SetPointDatas.All(t =>
                                       {
                                           //预校准模式下走系统分配即可
                                           if (!string.IsNullOrEmpty(t.UncertaintyModelID)) model = UncertaintyModelDAO.GetDataByID(t.UncertaintyModelID);

                                           //自定义分配
                                           if (model == null) model = GetTempertureSetpointCustomModel(record, itemType, t);

                                           //系统分配
                                           if (model == null)
                                           {
                                               var models = UncertaintyModelDAO.GetDataByUUTTypeID(record.UUTInfo.UUTType.UUTTypeID, true)?.Where(m => m.CalItemType == itemType).ToList();
                                               var model2 = GetTemperatureSetPointSystemModel(record, t.ReferenceType, models);
                                               uRecord.Profile.SetPoints.Add(new EvaluationPoint(t.SequenceNumber, t.CalibrationPoint.SetPoint, model2));

                                           }
                                           else uRecord.Profile.SetPoints.Add(new EvaluationPoint(t.SequenceNumber, t.CalibrationPoint.SetPoint, model));

                                           return true;
                                       });
                        }
                    }
                }

                //比较器类型的用5位
                if (model != null && model.UncertaintyUnitInfo.Type == UnitType.StaticUnit && TemperatureUnit.TryParse(model.UnitString, out Selbera.Domain.Unit unit))
                {
                    TemperatureTestData testData = record.TestData as TemperatureTestData;
                    if (testData != null)
                    {
                        uRecord.Profile.ExUncertaintyDecimalDigit = testData.UUTDecimalDigits_T;
                    }
                }
            }
            else if (record.UUTInfo.UUTType.ClassID == 100)
            {
                // Pressure uses one model for all points. It is found from the model ID that the
                // data holds for this item type at index 0.
                var modelID = data.GetUncertaintyModelID(itemType, 0);
                if (!string.IsNullOrEmpty(modelID)) model = UncertaintyModelDAO.GetDataByID(modelID);

                //自定义分配
                if (model == null)
                    model = GetPressureAndHumidityCustomModel(record, itemType);

                //系统分配
                if (model == null)
                {
                    var models = UncertaintyModelDAO.GetDataByUUTTypeID(record.UUTInfo.UUTType.UUTTypeID, true)?.Where(m => m.CalItemType == itemType).ToList();
                    model = GetPressureAndHumiditySystemModel(record, models);
                }
                // Without a model, the record is returned with no EvaluationData and no points.
                if (model == null) return uRecord;

                // For JJF1328 data, the low-side item takes its digits from the low test data and
                // other items from the high test data. The indication-error item also clears
                // IsLow.
                if (data is JJF1328_2011_TestData)
                {
                    var uRecord2 = data as JJF1328_2011_TestData;
                    if (itemType == UncertaintyCalibrationItemType.IndicationErrorOfLow)
                    {
                        if (uRecord2.LowTestData != null)
                        {
                            uRecord.Profile.ExUncertaintyDecimalDigit = uRecord2.LowTestData.UUTDataDigits;
                        }
                    }
                    else
                    {
                        if (uRecord2.HighTestData != null)
                        {
                            uRecord.Profile.ExUncertaintyDecimalDigit = uRecord2.HighTestData.UUTDataDigits;
                        }
                        if (itemType == UncertaintyCalibrationItemType.IndicationError) (data as JJF1328_2011_TestData).IsLow = false;
                    }
                }
                if (data is JJG001_2015_TestData)
                {
                    // When the model's unit string is not a pressure unit, the evaluation compares
                    // electric signals, and the digits become the UUT EMF digits plus one. For
                    // example, 3 becomes 4.
                    if (MetrologyBase.Unit.IsEmpty(PressureUnit.Parse(model.UnitString)))//电信号型比较
                    {
                        var uRecord2 = data as JJG001_2015_TestData;
                        uRecord.Profile.ExUncertaintyDecimalDigit = uRecord2.UUTEMFDecimalDigits + 1;
                    }
                }

                // The low-side item sets IsLow on both the data and the regulator info, then takes
                // its points from Points2 of the regulator profile, which the cast assumes is a
                // PressureRegulatorCalibrationProfile.
                if (itemType == UncertaintyCalibrationItemType.IndicationErrorOfLow)
                {
                    var test = data as JJF1328_2011_TestData;
                    if (test != null)
                    {
                        test.IsLow = true;
                        (test.UUTInfo as PressureRegulatorInfo).IsLow = true;
                    }
                    var testt = (data.Profile as PressureRegulatorCalibrationProfile).Points2.All(t =>
                              {
                                  uRecord.Profile.SetPoints.Add(new EvaluationPoint(t.SequenceNumber, t.SetPoint, model));
                                  return true;
                              });
                }
                else if ((data is JJG52_2013_TestIemData || data is ISO17025_DialPressureGauge_TestData) && (itemType == UncertaintyCalibrationItemType.SetPointDeviation || itemType == UncertaintyCalibrationItemType.DifferentialGap))
                {
                    // Deviation and gap for these two data types take their points from the
                    // electric-contact profile's set points instead of the regular points.
                    if (data is JJG52_2013_TestIemData)
                    {
                        var dg = data as JJG52_2013_TestIemData;
                        var test = (dg.Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPoints.All(t =>
                                  {
                                      uRecord.Profile.SetPoints.Add(new EvaluationPoint(t.SequenceNumber, t.SetPoint, model));
                                      return true;
                                  });
                    }
                    else if (data is ISO17025_DialPressureGauge_TestData)
                    {
                        var dg = data as ISO17025_DialPressureGauge_TestData;
                        var test = (dg.Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPoints.All(t =>
                                  {
                                      uRecord.Profile.SetPoints.Add(new EvaluationPoint(t.SequenceNumber, t.SetPoint, model));
                                      return true;
                                  });
                    }
                }
                else
                {
                    // Every other case takes its points from the pressure profile's regular point
                    // list.
                    var test = (data.Profile as Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile).Points.All(t =>
                              {
                                  uRecord.Profile.SetPoints.Add(new EvaluationPoint(t.SequenceNumber, t.SetPoint, model));
                                  return true;
                              });
                }
            }
            else if (record.UUTInfo.UUTType.ClassID == 600)
            {
                // Humidity items other than indication error and humidity indication error return
                // the record without evaluation.
                if (itemType == UncertaintyCalibrationItemType.IndicationError)
                {
                    var indicator = (data as ThermohygrometerTestData).TestItems.FirstOrDefault(t => t is IndicationTestItemBase) as IndicationTestItemBase;
                    if (indicator != null)
                    {
                        (data.UUTInfo as ThermohygrometerDUTInfo).IsHumidity = false;
                        // IsHumidity is cleared and the temperature digits are used because this
                        // item evaluates the temperature reading.
                        uRecord.Profile.ExUncertaintyDecimalDigit = (data.UUTInfo as ThermohygrometerDUTInfo).TemperatureDataDigits;
                        var points = indicator.TemperatureBindingCollection;
                        // The collection is chosen by the flag that
                        // AutoCalculateHumidityTestDataUncertainty sets just before it calls this
                        // method.
                        if (indicator.IsTemperatureDataInHumidity) points = indicator.HumidityBindingCollection;
                        var hisData = points?.FirstOrDefault();
                        // The model ID stored on the first binding applies to every point in the
                        // collection.
                        var modelID = hisData?.UncertaintyModelID;
                        if (!string.IsNullOrEmpty(modelID)) model = UncertaintyModelDAO.GetDataByID(modelID);
                        if (model == null) model = GetPressureAndHumidityCustomModel(record, itemType);
                        if (model == null)
                        {
                            var models = UncertaintyModelDAO.GetDataByUUTTypeID(record.UUTInfo.UUTType.UUTTypeID, true)?.Where(m => m.CalItemType == itemType).ToList();
                            model = GetPressureAndHumiditySystemModel(record, models);
                        }
                        // No model returns the bare record here, whereas the humidity branch below
                        // returns null in the same situation.
                        if (model == null) return uRecord;
                        var test = points.All(t =>
                                  {
                                      uRecord.Profile.SetPoints.Add(new EvaluationPoint(t.SequenceNumber, t.SetPoint, model));
                                      return true;
                                  });
                    }
                }
                else if (itemType == UncertaintyCalibrationItemType.IndicationErrorOfHumidity)
                {
                    (data.UUTInfo as ThermohygrometerDUTInfo).IsHumidity = true;
                    // IsHumidity is set and the humidity digits are used. The points are built
                    // from each binding's humidity set point.
                    uRecord.Profile.ExUncertaintyDecimalDigit = (data.UUTInfo as ThermohygrometerDUTInfo).HumidityDataDigits;
                    var indicator = (data as ThermohygrometerTestData).TestItems.FirstOrDefault(t => t is IndicationTestItemBase) as IndicationTestItemBase;
                    if (indicator != null)
                    {
                        var modelID = indicator.HumidityBindingCollection?.FirstOrDefault()?.HumidityUncertaintyModelID;
                        if (!string.IsNullOrEmpty(modelID)) model = UncertaintyModelDAO.GetDataByID(modelID);
                        if (model == null) model = GetPressureAndHumidityCustomModel(record, itemType);
                        if (model == null)
                        {
                            var models = UncertaintyModelDAO.GetDataByUUTTypeID(record.UUTInfo.UUTType.UUTTypeID, true)?.Where(m => m.CalItemType == itemType).ToList();
                            model = GetPressureAndHumiditySystemModel(record, models);
                        }
                        if (model == null) return null;
                        var test = indicator.HumidityBindingCollection.All(t =>
                                  {
                                      uRecord.Profile.SetPoints.Add(new EvaluationPoint(t.SequenceNumber, t.HumiditySetPoint, model));
                                      return true;
                                  });
                    }
                }
                else
                {
                    return uRecord;
                }
            }
            else
            {
                return uRecord;
            }

            // For example, expanded-uncertainty digits of 2 give 6 digits for the other
            // uncertainty values.
            uRecord.Profile.UncertaintyDecimalDigit = uRecord.Profile.ExUncertaintyDecimalDigit + 4;//除了分度值不确定度外其它都只多显示4位
            uRecord.Profile.Unit = uRecord.CalRecord.UUTInfo.GetMeasureRangeUnit();
            // The steps run in this order: construct from the profile and record, extract data
            // from the calibration record, then calculate. Calculate works on the extracted data.
            uRecord.EvaluationData = new CompleteEvaluationData(uRecord.Profile, record);
            uRecord.EvaluationData.ExtractDataFromCalRecord();
            uRecord.EvaluationData.Calculate();

            // For JJG23_1989 data, after calculation every evaluated point takes the unit of the
            // profile's first point.
            if (data is JJG23_1989_TestData)
            {
                foreach (var item in uRecord.EvaluationData.SetPointDatas)
                {
                    item.SetPointUnit = data.Profile.Points.First()?.Unit;
                }
            }
            return uRecord;
        }

        /// <summary>
        /// 温湿度表选择系统分配的测量不确定度评定记录
        /// </summary>
        private static UncertaintyModel GetTemperatureSetPointSystemModel(CalibrationRecord record, TSetPointReferenceType referenceType, List<UncertaintyModel> models)
        {
            // Reference types map to the model's Tag1 by name: TC, OtherTemperatureSensor, and
            // everything else to TemperatureGauge.
            UncertaintyModel model = null;
            string tag1 = string.Empty;
            string tag2 = string.Empty;
            // Reference types map to model Tag1 values by name: TC, OtherTemperatureSensor, and
            // everything else to "TemperatureGauge".
            if (referenceType == TSetPointReferenceType.TC) tag1 = "TC";
            else if (referenceType == TSetPointReferenceType.OtherTemperatureSensor) tag1 = "OtherTemperatureSensor";
            else tag1 = "TemperatureGauge";

            // Temperature transmitters are split by whether their output unit parses as a
            // temperature unit. Tag1 and the single-model shortcut are ignored, and the result is
            // null when no model has the Tag2 value.
            if (record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.T_TRANSMITTER)//温度发讯器，区分电和温度实例
            {
                if (TemperatureUnit.TryParse(record.UUTInfo.GetOutputRangeUnit(), out Selbera.Domain.Unit unit))//温度发生器模拟温度类型的MU
                {
                    tag2 = "Temperature";
                }
                else
                {
                    tag2 = "Electric";
                }
                model = models.FirstOrDefault(m => m.Tag2 == tag2);
                return model;
            }
            else
            {
                // Any single model is returned regardless of its tags. With more than one, a Tag1
                // match is preferred, then a model with an empty Tag1, and otherwise null.
                if (models.Count == 1)
                {
                    model = models.FirstOrDefault();
                }
                else
                {
                    model = models.FirstOrDefault(m => m.Tag1 == tag1);
                    if (model == null)
                    {
                        model = models.FirstOrDefault(m => string.IsNullOrEmpty(m.Tag1));
                    }
                }
                return model;
            }
        }

        /// <summary>
        /// 压力表和湿度表选择系统分配的测量不确定度评定记录
        /// </summary>
        private static UncertaintyModel GetPressureAndHumiditySystemModel(CalibrationRecord record, List<UncertaintyModel> models)
        {
            UncertaintyModel model = null;
            string tag2 = string.Empty;
            // Pressure transmitters are split by whether their output unit parses as a pressure
            // unit, and the model is picked by Tag2. The result is null when no model matches.
            if (record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER)//压力发讯器，区分电和压力实例
            {
                if (PressureUnit.TryParse(record.UUTInfo.GetOutputRangeUnit(), out Cal2.MetrologyBase.Unit unit))//压力发生器模拟压力类型的MU
                {
                    tag2 = "Pressure";
                }
                else
                {
                    tag2 = "Electric";
                }
                model = models.FirstOrDefault(m => m.Tag2 == tag2);
                return model;
            }
            else
            {
                // Every other type takes the first model in list order.
                model = models.FirstOrDefault();//压力和湿度就不做Tag2分类了，也不区分传感器温度什么的，因为压力和湿度没这些子类型
                return model;
            }
        }

        /// <summary>
        /// 压力表和湿度表选择自定义分配的测量不确定度评定记录
        /// </summary>
        private static UncertaintyModel GetPressureAndHumidityCustomModel(CalibrationRecord record, UncertaintyCalibrationItemType itemType)
        {
            // Reads the custom configurations for this UUT type and configuration ID.
            var cfgs = UncertaintyConfigurationDAO.GetDatasByID(record.UUTInfo.UUTType.UUTTypeID, record.UUTConfiguration.ID, string.Empty);
            var selectedCfgs = new List<UncertaintyConfiguration>();
            if (cfgs != null)
            {
                // Uses the configured test solution when its ID is non-null, and otherwise the
                // source calibration data's ID.
                var ts =record.TestConfiguration?.TestSolution?.ID==null? record.SourceCalData?.TestSolutionID:record.TestConfiguration?.TestSolution?.ID ;
                foreach (var item in cfgs)
                {
                    // Each non-empty list on a configuration must be satisfied, and empty lists
                    // match anything. A non-empty test-solution list excludes the configuration
                    // when the record has no test solution.
                    if (!string.IsNullOrEmpty(item.TestSolutionIDList))
                    {
                        if (!string.IsNullOrEmpty(ts))
                        {
                            if (!item.TestSolutionIDList.Split(',').Contains(ts))
                                continue;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (!string.IsNullOrEmpty(item.ReferenceIDList))
                    {
                        var hasRef = false;
                        // A null device list is treated as empty, so any configuration with a
                        // non-empty reference list is excluded.
                        foreach (LabDevice lab in record.CalibrationInfo.CalibrationDeviceList ?? new System.Collections.ObjectModel.ObservableCollection<LabDevice>())
                        {
                            if (item.ReferenceIDList.Split(',').Contains(lab?.DeviceID)) hasRef = true;
                        }
                        if (!hasRef) continue;
                    }
                    if (!string.IsNullOrEmpty(item.MultimeterIDList))
                    {
                        var hasEmeter = false;
                        // The multimeter list is checked the same way as the reference list. At
                        // least one recorded device must be listed.
                        foreach (LabDevice lab in record.CalibrationInfo.CalibrationDeviceList ?? new System.Collections.ObjectModel.ObservableCollection<LabDevice>())
                        {
                            if (item.MultimeterIDList.Split(',').Contains(lab?.DeviceID)) hasEmeter = true;
                        }
                        if (!hasEmeter) continue;
                    }
                    selectedCfgs.Add(item);
                }
            }
            return GetOptimalModel(selectedCfgs, itemType);
        }

        /// <summary>
        /// 温度表选择自定义分配的测量不确定度评定记录
        /// </summary>
        private static UncertaintyModel GetTempertureSetpointCustomModel(CalibrationRecord record, UncertaintyCalibrationItemType itemType, TemperatureDUTSetPointDataBase pointInfo)
        {
            // Configurations are matched against the set point's own IDs rather than the record's
            // devices.
            var cfgs = UncertaintyConfigurationDAO.GetDatasByID(record.UUTInfo.UUTType.UUTTypeID, record.UUTConfiguration.ID, string.Empty);
            var selectedCfgs = new List<UncertaintyConfiguration>();
            if (cfgs != null)
            {
                foreach (var item in cfgs)
                {
                    // A non-empty list on the configuration needs the point to carry that ID and
                    // the list to contain it. An empty list matches anything.
                    if (!string.IsNullOrEmpty(item.TestSolutionIDList))
                    {
                        if (!string.IsNullOrEmpty(pointInfo?.TestSolutionID))
                        {
                            if (!item.TestSolutionIDList.Split(',').Contains(pointInfo?.TestSolutionID))
                                continue;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (!string.IsNullOrEmpty(item.ReferenceIDList))
                    {
                        if (!string.IsNullOrEmpty(pointInfo?.ReferenceID))
                        {
                            if (!item.ReferenceIDList.Split(',').Contains(pointInfo?.ReferenceID))
                                continue;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (!string.IsNullOrEmpty(item.MultimeterIDList))
                    {
                        if (!string.IsNullOrEmpty(pointInfo?.EReferenceID))
                        {
                            if (!item.MultimeterIDList.Split(',').Contains(pointInfo?.EReferenceID))
                                continue;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    selectedCfgs.Add(item);
                }
            }
            return GetOptimalModel(selectedCfgs, itemType);
        }

        /// <summary>
        /// Ranks the candidate configurations and returns the model of the best one that has the
        /// requested item type.
        /// </summary>
        static UncertaintyModel GetOptimalModel(List<UncertaintyConfiguration> configurations, UncertaintyCalibrationItemType itemType)
        {
            UncertaintyModel model = null;
            Dictionary<double, string> stackingValues = new Dictionary<double, string>();
            foreach (var item in configurations)
            {
                // The score is built by OR-ing a flag for each non-empty list on the
                // configuration.
                var stackingValue = 0;
                if (!string.IsNullOrEmpty(item.ReferenceIDList))
                {
                    stackingValue |= 4;
                }
                if (!string.IsNullOrEmpty(item.MultimeterIDList))
                {
                    stackingValue |= 2;
                }
                if (!string.IsNullOrEmpty(item.TestSolutionIDList))
                {
                    stackingValue |= 4;
                }
                double key = stackingValue;
                while (stackingValues.ContainsKey(key)) key -= 0.1;//同一数字Key values会存储多个一样的ModelID,用减去0.1的方式微调一下,避免出现同样的数字
                stackingValues.Add(key, item.ModelID);
            }
            if (stackingValues.Count > 0)
            {
                // Keys are visited from highest to lowest. Each model is loaded by ID, and the
                // first one whose item type equals the requested type is returned. Missing models
                // and models for other item types are skipped.
                var test = stackingValues.Keys.OrderByDescending(t => t).ToList();
                foreach (var item in test ?? new List<double>())
                {
                    model = UncertaintyModelDAO.GetDataByID(stackingValues[item]);
                    if (model != null && model.CalItemType == itemType)
                        return model;
                }
            }
            return null;
        }

        /// <summary>
        /// 计算单个设定点的不确定度，并自动设置给UI数据
        /// </summary>
        public static void CalculateTemperatureTestDataUncertainty(TemperatureDUTSetPointDataFinalResultBase spResult, TemperatureDUTSetPointDataBase sp, string uutConfigurationID)
        {
            // A new instance is built, and so the rows are queried again. The lookup result is
            // assigned even when it is null, and the test data is then recalculated.
            if (spResult == null || sp == null) return;
            var uncertaintyBAO = new TemperatureMeasuringUncertaintyBAO(uutConfigurationID);
            spResult.Uncertainty = uncertaintyBAO.GetTemperatureSetPointUncertainty(sp.TestData.UUTInfo as TemperatureUUTInfo, sp, TemperatureCalibrationItemType.Indicator);
            spResult.TestData?.Calculate();
        }

        /// <summary>
        /// 计算温度开关类型数据的不确定度，并自动设置给UI数据
        /// </summary>
        public static void CalculateTemperatureSwitchTestDataUncertainty(TemperatureSwitchSetPointDataBase spData, string uutConfigurationID)
        {
            // Both switch uncertainties are filled from a lookup with the Switch item type,
            // assigned even when null, and the test data is then recalculated.
            if (spData == null) return;
            var uncertaintyBAO = new TemperatureMeasuringUncertaintyBAO(uutConfigurationID);
            spData.SetPointErrorUncertainty = uncertaintyBAO.GetTemperatureSetPointUncertainty(spData.TestData.UUTInfo as TemperatureUUTInfo, spData, TemperatureCalibrationItemType.Switch);
            spData.DifferentialGapUncertainty = uncertaintyBAO.GetTemperatureSetPointUncertainty(spData.TestData.UUTInfo as TemperatureUUTInfo, spData, TemperatureCalibrationItemType.Switch);
            spData.TestData?.Calculate();
        }
    }
}
