/*
 * Builds and evaluates the round-trip pressure readings for a locomotive pressure gauge
 * calibration record. InitilizeProfile expands each profile point into one data row per cycle and
 * puts the same row objects both in the flat PressureData list and in the per-point SetPointResult
 * entries. AssignmentData turns each row's typed strings into rounded numbers: reference values to
 * ReferenceDecimalDigits, and gauge readings by the gauge resolution. Calculate runs the enabled
 * checks, gathers a localized line for each failure, computes set-point errors through
 * CalculateAllSetpoints, and sets the overall result. Clear puts the results back to NaN and
 * unknown so the record can be calculated again. InitilizeProfile comes first, since the other
 * methods read the collections it fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows.Data;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;

using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Core.Services;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
namespace Cal2.DomainModel.Calibration.TestData
{
    public partial class JJG193_2007_TestData : TestDataBase
    {

        /// <summary>
        /// Rebuilds the per-point collections from Profile; when isInitilizeRefValue is true, each
        /// row's ascending and descending reference values start at the set point. Nothing changes
        /// when UUTInfo is null, and the cast below expects locomotive gauge info.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            if (UUTInfo == null) return;
            LocomotivePressureGaugeInfo LocomotivePressureGaugeInfo = UUTInfo as LocomotivePressureGaugeInfo;
            // Estimated accuracy is always replaced with the global default here, whereas
            // AssignmentData only fills it in when it is zero.
            LocomotivePressureGaugeInfo.EstimatedAccuracy = GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy;
            // The product is rounded to 7 places before its digits are counted, so floating noise
            // such as 0.1 * 0.2 = 0.020000000000000004 becomes 0.02 and does not inflate the digit
            // count.
            UUTDecimalDigits = Math.Round(LocomotivePressureGaugeInfo.Resolution * LocomotivePressureGaugeInfo.EstimatedAccuracy, 7).GetDataDigits();
            // Reference values keep one more decimal than gauge readings (R = D + 1), so
            // UUTDecimalDigits of 2 gives 3 reference digits.
            ReferenceDecimalDigits = UUTDecimalDigits + 1;
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // Fresh collections replace the old ones, so rows from an earlier initialization are
            // discarded rather than merged.
            SetPointResult = new ObservableCollection<LocomotivePressureGaugeSetPointFinalResult>();
            PressureData = new ObservableCollection<RoundTripLocomotivePressureGaugeSetPointData>();
            #region 初始化共同检定点列表
            LocomotivePressureGaugeCalibrationProfile locoProfile = Profile as LocomotivePressureGaugeCalibrationProfile;
            // The profile's common points are copied as Pressure values, and the same
            // CommonPointlist instance is then handed to the gauge info, so the two share one
            // list.
            if (locoProfile != null && locoProfile.CommonIntervalPoints != null && locoProfile.CommonIntervalPoints.Count > 0)
            {
                CommonPointlist.Clear();
                foreach (var p in locoProfile.CommonIntervalPoints)
                {
                    CommonPointlist.Add(new Pressure(p.SetPoint, p.Unit));
                }
                LocomotivePressureGaugeInfo.CommonPointlist = CommonPointlist;
            }
            else
            {
                // With no common points in the profile, the list is still cleared and shared, so
                // points from a previous profile do not remain.
                CommonPointlist.Clear();
                LocomotivePressureGaugeInfo.CommonPointlist = CommonPointlist;
            }
            #endregion
            if (Profile != null && Profile.Points != null)
            {
                // Each profile point gets one final result holding Profile.Cycles rows. For
                // example, 5 points and 2 cycles give 10 rows in PressureData and 2 rows in each
                // of the 5 results. With 0 cycles every result's list stays empty, which
                // IsValidData reports as invalid.
                for (int index = 0; index < Profile.Points.Count; index++)
                {
                    LocomotivePressureGaugeSetPointFinalResult spResult = new LocomotivePressureGaugeSetPointFinalResult(this);

                    for (int i = 0; i < Profile.Cycles; i++)   //循环次数
                    {


                        RoundTripLocomotivePressureGaugeSetPointData sp = new RoundTripLocomotivePressureGaugeSetPointData();
                        sp.TestData = this;
                        sp.CycleIndex = i;
                        // SequenceNumber is the one-based position of the point in the profile,
                        // while CycleIndex is zero-based.
                        sp.SequenceNumber = index + 1;
                        sp.SetPoint = Profile.Points[index].SetPoint;

                        if (isInitilizeRefValue)
                        {
                            sp.AscRefValue = Profile.Points[index].SetPoint;
                            sp.DescRefValue = Profile.Points[index].SetPoint;
                        }
                        sp.CalibrationPoint = Profile.Points[index];

                        spResult.SetPointDataList.Add(sp);
                        PressureData.Add(sp);
                    }
                    spResult.SetPoint = Profile.Points[index].SetPoint;
                    spResult.CalibrationPoint = Profile.Points[index];
                    SetPointResult.Add(spResult);
                }

                // The calibration point of every row is passed, so each profile point reaches
                // RoundSetPoint once per cycle. The results are then given their display sequence.
                Profile.RoundSetPoint(PressureData.Select(t => t.CalibrationPoint), this);
                SequencingService.SetCollectionSequence(SetPointResult);

            }

        }

        /// <summary>
        /// 初次分组列表
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            if (PressureData == null) return;
            // Rows are grouped by the property named "CycleNumber". Nothing happens until
            // InitilizeProfile has filled PressureData.
            GroupedTestDataList = CreateGroupedTestDataList(PressureData, "CycleNumber");
        }

        public override void Clear()
        {
            // NaN marks each maximum and tolerance as not computed, and the status returns to
            // in-calibration until Calculate runs again.
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            MaxTappedChanges = MaxHysteresisError = MaxReadingError = MaxTappedChangesCommon = MaxHysteresisErrorCommon = MaxReadingErrorCommon = double.NaN;
            ToleranceOfReadingCommon = ToleranceOfReading = ToleranceOfReading90 = ToleranceOfReading0 = double.NaN;
            ToleranceOfTappedChangesCommon = ToleranceOfTappedChanges = ToleranceOfTappedChanges90 = ToleranceOfTappedChanges0 = double.NaN;
            _ToleranceOfHysteresisErrorCommon = ToleranceOfHysteresisError = ToleranceOfHysteresisError90 = ToleranceOfHysteresisError0 = double.NaN;
            if (UUTInfo.UUTType != null)
            {
                // Two-pointer results are reset only for sub type 100100020, the same sub type for
                // which AssignmentData parses the black readings.
                if (UUTInfo.SubUUTType.UUTTypeID == 100100020)
                {
                    MaxTwoPointerReadingError = MaxTwoPointerReadingErrorCommon = double.NaN;
                    ToleranceOfTwoPointerReadingCommon = ToleranceOfTwoPointerReading = ToleranceOfTwoPointerReading90 = ToleranceOfTwoPointerReading0 = double.NaN;
                }
            }
            // Results and rows are cleared separately. Each row object sits in both collections,
            // so both loops reach the same rows.
            if (SetPointResult != null)
            {
                foreach (LocomotivePressureGaugeSetPointFinalResult item in SetPointResult)
                    item.ClearTestData();
            }

            if (PressureData != null)
            {
                foreach (RoundTripLocomotivePressureGaugeSetPointData item in PressureData)
                {
                    item.ClearTestData();
                }
            }
        }

        /// <summary>
        /// Returns false when there are no set-point results. Returns true at once when the visual
        /// check fails, because no readings are taken then. Otherwise each result must hold at
        /// least one row and every row must pass ValidData.
        /// </summary>
        public override bool IsValidData()
        {
            if (SetPointResult == null || SetPointResult.Count == 0) return false;
            
            //外观不合格则无测试数据
            if (!GetIsVisualTestItemPass()) return true;

            foreach (var setpointResult in SetPointResult)
            {
                if (setpointResult.SetPointDataList == null || setpointResult.SetPointDataList.Count == 0) return false;
                foreach (var item in setpointResult.SetPointDataList)
                {
                    if (!item.ValidData())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public override bool Calculate()
        {
            StringBuilder NoPassContentText = new StringBuilder();

            // When the gauge info has no common points, the record's CommonPointlist is copied
            // into it, and a new list is created first if it is null.
            if ((UUTInfo as LocomotivePressureGaugeInfo).CommonPointlist == null || (UUTInfo as LocomotivePressureGaugeInfo).CommonPointlist.Count == 0)
            {
                if ((UUTInfo as LocomotivePressureGaugeInfo).CommonPointlist == null)
                    (UUTInfo as LocomotivePressureGaugeInfo).CommonPointlist = new List<Pressure>();
                for (int i = 0; i < CommonPointlist.Count; i++)
                {
                    (UUTInfo as LocomotivePressureGaugeInfo).CommonPointlist.Add(CommonPointlist[i]);
                }
            }

            // Each check runs only when its item is not NotCalibration. A failure adds one
            // localized line that includes the item's setting text and additional note.
            if (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoAppearanceCheck())
                {
                    NoPassContentText.AppendLine(
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfAppearanceCheckWithCode, true)) + TestItemOfAppearanceCheckWithCode.AdditionalNote);
                }
            }
            if (TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoIsPassZeroError())
                {
                    NoPassContentText.AppendLine(
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ZEROERRORUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfIsPassZeroErrorWithCode, true)) + TestItemOfIsPassZeroErrorWithCode.AdditionalNote);
                }
            }
            if (TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoIndicatorSmothness())
                {
                    NoPassContentText.AppendLine(
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATORSMOTHNESSUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfIndicatorSmothnessWithCode, true)) + TestItemOfIndicatorSmothnessWithCode.AdditionalNote);
                }
            }
            if (TestItemOfDoublePipeConnectivity != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoDoublePipeConnectivity())
                {
                    NoPassContentText.AppendLine(
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DOUBLEPIPECONNECTIVITYUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfDoublePipeConnectivityWithCode, true)) + TestItemOfDoublePipeConnectivityWithCode.AdditionalNote);
                }
            }
            if (TestItemOfVibrationDurability != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoVibrationDurability())
                {
                    NoPassContentText.AppendLine(
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_VIBRATIONDURABILITYUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfVibrationDurabilityWithCode, true)) + TestItemOfVibrationDurabilityWithCode.AdditionalNote);
                }
            }
            // CalculateAllSetpoints returns an empty string when the data is valid, so only a
            // validation failure adds text here.
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                NoPassContentText.Append(CalculateAllSetpoints());
            }
            NoPassContent = NoPassContentText.ToString();

            // The record passes only if every status in TestItemStatusList is Pass or
            // NotCalibration; any InCalibration or UnPass status fails it. An empty list passes,
            // because All is true for no elements.
            var rt = IsCalibrationDataPass = TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration);

            if (rt)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return rt;
        }

        /// <summary>
        /// Gives a zero estimated accuracy its default before any row is processed, then lets each
        /// row of each set-point result assign its own data. It stops after the accuracy step when
        /// SetPointResult is null.
        /// </summary>
        public override void AssignmentData()
        {
            LocomotivePressureGaugeInfo LocomotivePressureGaugeInfo = UUTInfo as LocomotivePressureGaugeInfo;
            if (LocomotivePressureGaugeInfo.EstimatedAccuracy == 0)
                LocomotivePressureGaugeInfo.EstimatedAccuracy = GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy;
            if (SetPointResult == null) return;
            foreach (LocomotivePressureGaugeSetPointFinalResult setPointResult in SetPointResult)
            {
                foreach (RoundTripLocomotivePressureGaugeSetPointData pd in setPointResult.SetPointDataList)
                {
                    pd.AssignmentData();
                }
            }
        }
        /// <summary>
        /// Parses one row's typed strings into values. Rows of any other type only get the
        /// estimated-accuracy default.
        /// </summary>
        public override void AssignmentData(SetPointDataBase spDataBase)
        {
            LocomotivePressureGaugeInfo LocomotivePressureGaugeInfo = UUTInfo as LocomotivePressureGaugeInfo;
            if (LocomotivePressureGaugeInfo.EstimatedAccuracy == 0)
                LocomotivePressureGaugeInfo.EstimatedAccuracy = GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy;
            if (spDataBase is RoundTripLocomotivePressureGaugeSetPointData)
            {
                RoundTripLocomotivePressureGaugeSetPointData pd = spDataBase as RoundTripLocomotivePressureGaugeSetPointData;
                double dValue = double.NaN;
                //附加无影响砝码前值保留xx位小数【R=D+1】
                if (double.TryParse(pd.AscRefValueString, out dValue))
                {
                    pd.AscRefValue = dValue.RoundDouble45(ReferenceDecimalDigits);
                }
                else
                {
                    pd.AscRefValue = double.NaN;
                }
                if (double.TryParse(pd.DescRefValueString, out dValue))
                {
                    pd.DescRefValue = dValue.RoundDouble45(ReferenceDecimalDigits);
                }
                else
                {
                    pd.DescRefValue = double.NaN;
                }
                // Gauge readings are rounded from resolution and estimated accuracy, not from a
                // fixed digit count like the reference values. This is why the estimated accuracy
                // must not be zero here.
                if (double.TryParse(pd.AscNotTappedValueString, out dValue))
                {
                    pd.AscNotTappedValue = dValue.RoundDoubleDataByResolution(LocomotivePressureGaugeInfo.Resolution, LocomotivePressureGaugeInfo.EstimatedAccuracy);
                }
                else
                {
                    pd.AscNotTappedValue = double.NaN;
                }
                if (double.TryParse(pd.DescNotTappedValueString, out dValue))
                {
                    pd.DescNotTappedValue = dValue.RoundDoubleDataByResolution(LocomotivePressureGaugeInfo.Resolution, LocomotivePressureGaugeInfo.EstimatedAccuracy);
                }
                else
                {
                    pd.DescNotTappedValue = double.NaN;
                }
                if (double.TryParse(pd.AscTappedValueString, out dValue))
                {
                    pd.AscTappedValue = dValue.RoundDoubleDataByResolution(LocomotivePressureGaugeInfo.Resolution, LocomotivePressureGaugeInfo.EstimatedAccuracy);
                }
                else
                {
                    pd.AscTappedValue = double.NaN;
                }
                if (double.TryParse(pd.DescTappedValueString, out dValue))
                {
                    pd.DescTappedValue = dValue.RoundDoubleDataByResolution(LocomotivePressureGaugeInfo.Resolution, LocomotivePressureGaugeInfo.EstimatedAccuracy);
                }
                else
                {
                    pd.DescTappedValue = double.NaN;
                }
                //黑色修约
                if (UUTInfo.UUTType != null)
                {
                    if (UUTInfo.SubUUTType.UUTTypeID == 100100020)
                    {
                        if (double.TryParse(pd.AscNotTappedBlackValueString, out dValue))
                        {
                            pd.AscNotTappedBlackValue = dValue.RoundDoubleDataByResolution(LocomotivePressureGaugeInfo.Resolution, LocomotivePressureGaugeInfo.EstimatedAccuracy);
                        }
                        else
                        {
                            pd.AscNotTappedBlackValue = double.NaN;
                        }
                        if (double.TryParse(pd.DescNotTappedBlackValueString, out dValue))
                        {
                            pd.DescNotTappedBlackValue = dValue.RoundDoubleDataByResolution(LocomotivePressureGaugeInfo.Resolution, LocomotivePressureGaugeInfo.EstimatedAccuracy);
                        }
                        else
                        {
                            pd.DescNotTappedBlackValue = double.NaN;
                        }
                        if (double.TryParse(pd.AscTappedBlackValueString, out dValue))
                        {
                            pd.AscTappedBlackValue = dValue.RoundDoubleDataByResolution(LocomotivePressureGaugeInfo.Resolution, LocomotivePressureGaugeInfo.EstimatedAccuracy);
                        }
                        else
                        {
                            pd.AscTappedBlackValue = double.NaN;
                        }
                        if (double.TryParse(pd.DescTappedBlackValueString, out dValue))
                        {
                            pd.DescTappedBlackValue = dValue.RoundDoubleDataByResolution(LocomotivePressureGaugeInfo.Resolution, LocomotivePressureGaugeInfo.EstimatedAccuracy);
                        }
                        else
                        {
                            pd.DescTappedBlackValue = double.NaN;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 计算所有检定点误差，双针差值误差，并返回数据验证结果。
        /// </summary>
        /// <returns>若测试数据验证失败，返回失败信息，若成功，返回"";</returns>
        public string CalculateAllSetpoints()
        {
            // Set-point results are computed only when there is at least one row and every row
            // passes ValidData. Each result calculates first, the set points are rounded again,
            // and then the errors are evaluated and their message returned.
            string rst = string.Empty;
            LocomotivePressureGaugeInfo pressureGaugeInfo = this.UUTInfo as LocomotivePressureGaugeInfo;
            bool b = PressureData.Count > 0 && PressureData.All(spData => { return spData.ValidData(); });
            if (b)
            {
                foreach (LocomotivePressureGaugeSetPointFinalResult spResult in SetPointResult)
                {
                    spResult.Calculate();
                }
                Profile.RoundSetPoint(SetPointResult.Select(t => t.CalibrationPoint), this);
                rst = CalculateAllSetpointsError();//有效数据放入各个检定点内计算，最后用数据集里面的值填入表格
            }
            else
            {
                // With incomplete data, the reading-error and two-pointer items go back to
                // in-calibration. Hysteresis and tapped changes are reset only when enabled, so an
                // item marked NotCalibration keeps that status.
                TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) 
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration) 
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                TestItemOfTwoPointerReadingError = CalibrationRecordTestItemStatus.InCalibration;

                // Every result message shows "/" while no valid data has been calculated.
                TappedChangesResultMessage = TwoPointerReadingErrorResultMessage = HysteresisErrorResultMessage = ReadingErrorResultMessage = "/";
            }

            return rst;
        }

    }
}
