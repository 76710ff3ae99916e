/*
 * Recalculates a calibration record's as-found and as-left test data and sets the record's overall
 * calibration result from them. There are three entry points: temperature records, space
 * temperature field records and thermohygrometer records. The first two may first replace an
 * unknown accuracy level. They do this by trying each candidate level on a serialized clone of the
 * test data and keeping the level whose tolerance comes out tightest. The chosen level goes into
 * one UUT info object, which is then shared by the record and both data sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Wpf.Business.Helper
{
    public class CalibrationRecordCalculateHelper
    {
        /// <summary>
        /// The result starts as InCalibration, and every early return leaves it there. Invalid data
        /// has its results cleared and its setpoints recalculated, but it is not given a final
        /// result.
        /// </summary>
        public static void CalculateRecord(CalibrationRecord record)
        {
            if (record == null)
            {
                return;
            }

            record.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;

            // This must run before either data set is calculated, because it can change the
            // accuracy level and decimal digits those calculations use.
            CalculateUnKnownLevel(record);

            var asFound = record.AsFoundData;
            if (asFound != null)
            {
                if (asFound.IsValidData())
                {
                    asFound.Calculate();
                }
                else
                {
                    (asFound as TemperatureTestData).ClearResultData();
                    (asFound as TemperatureTestData).CalculateAllSetpoints();
                    // If as-found data is invalid and there is no as-left data, the result stays
                    // InCalibration instead of taking the as-found result.
                    if (record.AsLeftData == null) return;
                }
            }

            var asLeft = record.AsLeftData;
            if (asLeft != null)
            {
                if (asLeft.IsValidData())
                {
                    asLeft.Calculate();
                }
                else
                {
                    (asLeft as TemperatureTestData).ClearResultData();
                    (asLeft as TemperatureTestData).CalculateAllSetpoints();
                    // Invalid as-left data ends the method here, so the as-found result is not
                    // used as a fallback either.
                    return;
                }

                // When both data sets exist, the as-left result takes precedence.
                record.CalibrationInfo.CalibrationResult = asLeft.TestResult;
            }
            else if (asFound != null)
            {
                record.CalibrationInfo.CalibrationResult = asFound.TestResult;
            }
            else
            {
                record.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// Follows the same flow and early returns as CalculateRecord. The difference is that
        /// invalid data is recomputed through CalculateAllPoints on the space temperature field
        /// type.
        /// </summary>
        public static void CalculateSpaceTemperatureFieldRecord(CalibrationRecord record)
        {
            if (record == null)
            {
                return;
            }

            record.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;

            CalculateUnKnownLevel(record);
            
            var asFound = record.AsFoundData;
            if (asFound != null)
            {
                if (asFound.IsValidData())
                {
                    asFound.Calculate();
                }
                else
                {
                    (asFound as SpaceTemperatureFieldTestDataBase).ClearResultData();
                    (asFound as SpaceTemperatureFieldTestDataBase).CalculateAllPoints();
                    if (record.AsLeftData == null) return;
                }
            }

            var asLeft = record.AsLeftData;
            if (asLeft != null)
            {
                if (asLeft.IsValidData())
                {
                    asLeft.Calculate();
                }
                else
                {
                    (asLeft as SpaceTemperatureFieldTestDataBase).ClearResultData();
                    (asLeft as SpaceTemperatureFieldTestDataBase).CalculateAllPoints();
                    return;
                }

                record.CalibrationInfo.CalibrationResult = asLeft.TestResult;
            }
            else if (asFound != null)
            {
                record.CalibrationInfo.CalibrationResult = asFound.TestResult;
            }
            else
            {
                record.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// Unlike the other two entry points, this one does no level resolution and does not clear
        /// invalid data. Invalid data is simply left uncalculated.
        /// </summary>
        public static void CalculateThermohygrometerRecord(CalibrationRecord record)
        {
            if (record == null)
            {
                return;
            }

            record.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;

            var asFound = record.AsFoundData;
            if (asFound != null)
            {
                if (asFound.IsValidData())
                {
                    asFound.Calculate();
                }
            }

            var asLeft = record.AsLeftData;
            if (asLeft != null)
            {
                if (asLeft.IsValidData())
                {
                    asLeft.Calculate();
                }

                // The as-left result is taken even when that data was invalid and was not
                // recalculated in this call.
                record.CalibrationInfo.CalibrationResult = asLeft.TestResult;
            }
            else if (asFound != null)
            {
                record.CalibrationInfo.CalibrationResult = asFound.TestResult;
            }
            else
            {
                record.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// Returns true only when a new level was actually written back. That requires valid
        /// temperature test data, a UUT whose accuracy type is ACalLevel, and either the accuracy
        /// level or the UUT's own configured level set to UnKnown.
        /// </summary>
        public static bool CalculateUnKnownLevel(CalibrationRecord record)
        {
            if (record == null) return false;
            var testData = record.TestData as TemperatureTestData;
            if (testData == null || !testData.IsValidData()) return false;
            var uut = testData.UUTInfo as TemperatureUUTInfo;
            if (uut == null) return false;
            if ((uut.Accuracy != null && uut.Accuracy.Type == TemperatureAccuracyType.ACalLevel &&
                    ((uut.Accuracy.Level != null &&
                      uut.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.UnKnown.LevelID)
                     ||
                     (uut.UUT != null &&
                      uut.UUT.TemperatureCalibrationLevel != null &&
                      uut.UUT.TemperatureCalibrationLevel.LevelID == TemperatureUUTCalibrationLevel.UnKnown.LevelID))))
            {
                // The search runs on a clone, so candidate evaluation does not alter testData. The
                // level found is applied afterwards, and only if it is not UnKnown.
                var level = GetSuitableLevel(testData);
                if (level.LevelID != TemperatureUUTCalibrationLevel.UnKnown.LevelID)
                {
                    uut.Accuracy.Level = level;
                    // Resolutions are only raised, never lowered. For example, an electrical
                    // resolution of 2 with level digits of 3 becomes 3, while level digits of 1
                    // keep it at 2.
                    if (uut.Accuracy.Level.DecimalDigits.Value > uut.ElectricalResolution) uut.ElectricalResolution = uut.Accuracy.Level.DecimalDigits.Value;
                    if (uut.Accuracy.Level.DecimalDigits2.Value > uut.Resolution) uut.Resolution = uut.Accuracy.Level.DecimalDigits2.Value;
                    // The same uut object is assigned to as-found, as-left and the record, so all
                    // three see the new level. InitializeDecimalDigits then re-derives each data
                    // set's digits from it.
                    if (record.AsFoundData != null)
                    {
                        record.AsFoundData.UUTInfo = uut;
                        (record.AsFoundData as TemperatureTestData).InitializeDecimalDigits();
                    }
                    if (record.AsLeftData != null)
                    {
                        record.AsLeftData.UUTInfo = uut;
                        (record.AsLeftData as TemperatureTestData).InitializeDecimalDigits();
                    }
                    record.UUTInfo = uut;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Candidate levels are loaded for the UUT type and subtype and tried one at a time on the
        /// clone. Successful calculations are keyed by their widest tolerance span and failed ones
        /// by their narrowest. For example, if A and B both calculate with maximum widths 0.4 and
        /// 0.2, B is chosen. If neither calculates, with minimum widths 0.3 and 0.5, B is chosen.
        /// </summary>
        public static TemperatureUUTCalibrationLevel GetSuitableLevel(TemperatureTestData testData)
        {
            if (testData == null) return TemperatureUUTCalibrationLevel.UnKnown;

            // Set point references are refreshed on testData before it is serialized. DataMapping
            // is then run on the copy.
            testData.UpdateAllSetPointDataReferenceToTestData();
            var newTestData = Cal2.Util.CloneHelper.CloneSerialiableObject<TemperatureTestData>(testData);
            newTestData.DataMapping();

            if (!newTestData.IsValidData()) return TemperatureUUTCalibrationLevel.UnKnown;
            var uut = newTestData.UUTInfo as TemperatureUUTInfo;
            if (uut == null) return TemperatureUUTCalibrationLevel.UnKnown;

            // Only the clone's results are cleared; the caller's testData keeps its own.
            newTestData.ClearResultData();
            var list = DataAccess.DataClass.TemperatureUUTCalibrationLevelDAO.GetData(uut.UUTType, uut.SubUUTType);
            Dictionary<double, List<TemperatureUUTCalibrationLevel>> dict = new Dictionary<double, List<TemperatureUUTCalibrationLevel>>();
            Dictionary<double, List<TemperatureUUTCalibrationLevel>> dict2 = new Dictionary<double, List<TemperatureUUTCalibrationLevel>>();

            try
            {
                // The flag stays set only while candidates are evaluated, and finally resets it
                // even after an exception. An exception ends the loop, but levels already gathered
                // are still used.
                uut.PerEvaluationLevel = true;
                foreach (var level in list)
                {
                    var indicatorItem = newTestData.TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                    // Without an indicator item that has set point data, no level can be scored,
                    // and the result is UnKnown.
                    if (indicatorItem == null || indicatorItem.SetPointDatas == null) continue;

                    var sp = indicatorItem.SetPointDatas.Select(t => t.TemperatureSetPoint);
                    // A level is skipped if any setpoint lies outside every one of its tolerance
                    // ranges.
                    if (sp.Any(p => level.Tolerances.All(t => !t.Range.Contains(p))))
                    {
                        continue;
                    }

                    uut.Accuracy.Level = level;
                    // Decimal digits are re-initialized after each assignment so the calculation
                    // uses that level's precision.
                    newTestData.InitializeDecimalDigits();
                    var calcOk = newTestData.CalculateAllSetpoints();

                    var ranges = indicatorItem.SetPointDatas.Select(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper - t.ToleranceOfMaxReadingError.Lower));
                    // ranges only serves to confirm there is at least one setpoint, because Max
                    // and Min throw on an empty sequence.
                    if (ranges != null && ranges.Count() > 0)
                    {
                        if (calcOk)
                        {
                            var value = indicatorItem.SetPointDatas.Max(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper - t.ToleranceOfMaxReadingError.Lower));
                            // NaN widths are excluded so they never become dictionary keys.
                            if (!double.IsNaN(value))
                            {
                                // Levels with equal widths share one list in load order, and the
                                // first of them is the one returned.
                                if (dict.Count == 0 || !dict.ContainsKey(value)) dict.Add(value, new List<TemperatureUUTCalibrationLevel>() { level });
                                else dict[value].Add(level);
                            }
                        }
                        else
                        {
                            var value = indicatorItem.SetPointDatas.Min(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper - t.ToleranceOfMaxReadingError.Lower));
                            if (!double.IsNaN(value))
                            {
                                if (dict2.Count == 0 || !dict2.ContainsKey(value)) dict2.Add(value, new List<TemperatureUUTCalibrationLevel>() { level });
                                else dict2[value].Add(level);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                uut.PerEvaluationLevel = false;
            }

            // Any level that calculated successfully wins over all failed ones. Among those, the
            // smallest widest span is preferred. Among failed levels, the largest narrowest span
            // is preferred.
            if (dict.Count > 0)
                return dict.OrderBy(t => t.Key).FirstOrDefault().Value.FirstOrDefault();
            if (dict2.Count > 0)
                return dict2.OrderByDescending(t => t.Key).FirstOrDefault().Value.FirstOrDefault();
            return TemperatureUUTCalibrationLevel.UnKnown;
        }
    }
}
