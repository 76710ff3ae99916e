/*
 * Builds one dial pressure gauge calibration record from an imported key-value table and saves it.
 * The method fills in the gauge description and picks which calibration items join, using a
 * pipe-separated conclusion string. It reads set points from the numbered keys "410" to "425". It
 * then reads tapped and untapped readings for every cycle, rising and falling, into as-found data
 * and, in calibration mode, as-left data. Each data set is converted by
 * ISODataToJJGDataTransferHelper, given the manual check verdicts and calculated, and its
 * TestResult is copied to the record before saving. The item flags set early decide which verdicts
 * are written later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    /// <summary>
    /// 软件任务导入对应的ViewModel。
    /// </summary>
    public partial class SWHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// 导入通用压力表任务。
        /// </summary>
        public void ImportCommonDialTask(SELVENO2000HashTable defaultData, CalibrationRecord calibrationRecord)
        {
            // An exception not caught by an inner handler ends up here, such as a failed date,
            // number or bool parse, a UUT type id not found, or a failed save. The handler shows
            // the record number with a failure message and returns, so neither the save nor the
            // ImportRecordNos update is reached.
            try
            {
                #region -- 填报UUTInfo通用信息 --
                // A new DialPressureGaugeInfo replaces whatever UUTInfo the record held. Every "as
                // DialPressureGaugeInfo" cast below relies on the object being this type.
                calibrationRecord.UUTInfo = new DialPressureGaugeInfo();
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100100).FirstOrDefault();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                // FirstOrDefault on the line above returns null when uutTypeList has no entry with
                // that id. Reading Name here then throws, and the outer handler reports the import
                // as failed.
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;

                // The table is indexed by the Chinese field captions of the imported task. Text
                // fields are copied as they are, without trimming.
                calibrationRecord.UUTInfo.FactoryNo = defaultData["编号"];
                calibrationRecord.UUTInfo.SampleNo = defaultData["样机编号"];
                calibrationRecord.UUTInfo.Model = defaultData["型号规格"];
                calibrationRecord.UUTInfo.Manufacturer = defaultData["生产厂家"];
                // DateTime.Parse uses the current culture. An empty or unparseable manufacture
                // date throws and aborts the whole import through the outer handler.
                calibrationRecord.UUTInfo.ManufactureDate = DateTime.Parse(defaultData["出厂年月"]);
                calibrationRecord.UUTInfo.Customer = defaultData["委托单位"];
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range = new PressureRange(double.Parse(defaultData["量程下限"]), double.Parse(defaultData["量程上限"]), defaultData["单位"]);
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Resolution = double.Parse(defaultData["分度值"]);
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).WorkMeidum = defaultData["工作介质"];
                // Only the two exact texts, after trimming, map to first or in-service
                // verification. Any other text, including an empty one, falls to
                // FollowUpCalibration.
                switch (defaultData["检定类型_图片说明"].ToString().Trim())
                {
                    case "首次检定":
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = ServiceConditionType.FirstCalibration;
                        break;
                    case "使用中检定":
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = ServiceConditionType.InServiceCalibration;
                        break;
                    default:
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = ServiceConditionType.FollowUpCalibration;
                        break;
                }
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.G;
                // The configuration is loaded by a fixed profile id, so every import through this
                // method uses the item list and industry norms stored under that id.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetUUTProfile("FA99E73604174A6496F8B9C0CCCCAA0C");
                // Init and LoadCalibrationItemsSetting each take a collection, so the single
                // configuration is wrapped in a new one-element ObservableCollection for each
                // call. The item list is read on the line after both calls have run.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                // Where plus All acts as a for-each: the lambda sets the status and returns true,
                // so All never stops early and every item with the code is updated. TappedChanges,
                // ReadingError and HysteresisError start as joined here, and the conclusion string
                // below may switch them to NeverCalibration.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                {
                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                    return true;
                });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").All(t =>
                {
                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                    return true;
                });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError").All(t =>
                {
                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                    return true;
                });
                #endregion

                // These flags record which items the conclusion string selected. They stay false
                // when that string is empty or has an unexpected part count, and then none of
                // those items gets a verdict in the result section.
                bool IsSelectTestItemOfAppearanceCheck = false, IsSelectTestItemOfOtherCheck = false, IsSelectTestItemOfReadingError = false,
                IsSelectTestItemOfHysteresisError = false, IsSelectTestItemOfTappedChanges = false, IsSelectTestItemOfZeroError = false, IsSelectTestItemOfIndicatorSmothness = false;
                // Verdicts for the checks stored as one item status each. They are read only when
                // the matching item was selected.
                bool UUTCheckWithAppearanceCheck = false, UUTCheckWithIndicatorSmothness = false, UUTCheckWithZeroError = false;


                #region -- 检定条目勾选，检定结论判断 --
                // Stays null unless the conclusion field splits into 7 or 8 parts. A null array
                // skips the whole item selection block.
                string[] TestItemsOfResult = null;

                if (defaultData["检定结论"].Trim() != string.Empty)
                {
                    // Example: "不合格|合格|合格|合格|合格|合格|合格" splits into 7 parts, gets "|合格" appended
                    // and is split again into 8. A string with 8 parts is kept as is, and any
                    // other count is dropped.
                    TestItemsOfResult = defaultData["检定结论"].Trim().Split(new[] { '|' });
                    if (TestItemsOfResult.Length == 8)
                    {
                    }
                    else if (TestItemsOfResult.Length == 7)
                    {
                        //"不合格|合格|合格|合格|合格|合格|合格"是7个选项
                        //"不合格|合格|合格|合格|合格|合格|合格|检定中"是8个选项
                        //如果是7个选项，添加一个"合格"
                        defaultData["检定结论"] += string.Format("|合格");
                        // Splitting the updated field again yields the 8-part array. The appended
                        // text also stays in defaultData.
                        TestItemsOfResult = defaultData["检定结论"].Trim().Split(new[] { '|' });

                    }
                    else
                    {
                        // Discarding the array leaves every IsSelectTestItemOf flag false and
                        // keeps the three items joined earlier unchanged.
                        TestItemsOfResult = null;
                    }
                }

                // Only positions 0 to 4 of the array are read. A position counts as selected when
                // it holds "合格", "不合格" or "检定中". Any other text, for example an empty part between
                // two separators, sets the matching items to NeverCalibration.
                if (TestItemsOfResult != null)
                {
                    // Position 0 governs three items at once: AppearanceCheck, IndicatorSmothness
                    // and ZeroError.
                    if (TestItemsOfResult[0].Equals("合格") || TestItemsOfResult[0].Equals("不合格") || TestItemsOfResult[0].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        IsSelectTestItemOfAppearanceCheck = true;

                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "IndicatorSmothness").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        IsSelectTestItemOfIndicatorSmothness = true;

                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ZeroError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        IsSelectTestItemOfZeroError = true;
                    }
                    else
                    {
                        // Writing NeverCalibration explicitly overwrites whatever status the
                        // loaded configuration gave these items.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        IsSelectTestItemOfAppearanceCheck = false;

                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "IndicatorSmothness").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        IsSelectTestItemOfIndicatorSmothness = false;

                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ZeroError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        IsSelectTestItemOfZeroError = false;
                    }
                    // Position 1 governs OtherCheck, whose verdicts come from the oxygen, test
                    // device and double pointer fields further down.
                    if (TestItemsOfResult[1].Equals("合格") || TestItemsOfResult[1].Equals("不合格") || TestItemsOfResult[1].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "OtherCheck").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        IsSelectTestItemOfOtherCheck = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "OtherCheck").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        IsSelectTestItemOfOtherCheck = false;
                    }
                    // Positions 2 to 4 can override the JoinCalibration that ReadingError,
                    // HysteresisError and TappedChanges received before the array was read.
                    if (TestItemsOfResult[2].Equals("合格") || TestItemsOfResult[2].Equals("不合格") || TestItemsOfResult[2].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        IsSelectTestItemOfReadingError = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        IsSelectTestItemOfReadingError = false;
                    }
                    if (TestItemsOfResult[3].Equals("合格") || TestItemsOfResult[3].Equals("不合格") || TestItemsOfResult[3].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        IsSelectTestItemOfHysteresisError = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        IsSelectTestItemOfHysteresisError = false;
                    }
                    if (TestItemsOfResult[4].Equals("合格") || TestItemsOfResult[4].Equals("不合格") || TestItemsOfResult[4].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        IsSelectTestItemOfTappedChanges = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        IsSelectTestItemOfTappedChanges = false;
                    }
                }
                #endregion

                #region -- 压力校准数据 --
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).StopPin = bool.Parse(defaultData["止销"]);
                // The uncertainty text is stored as it is, with no parsing.
                calibrationRecord.UUTInfo.Uncertainty = defaultData["检定不确定度"];
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(defaultData["量程上限等级"], 7);
                // AccuracyStr is taken after FSPercent is set, so the text reflects the imported
                // grade.
                calibrationRecord.UUTInfo.AccuracyStr = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.ToString();

                // This try acts as a lookup: First throws when no configured grade lies within
                // 0.00001 of the imported one, and the catch then registers the grade as custom.
                // Example: an imported 1.6 that equals a listed 1.6 finds a match, and nothing is
                // written.
                try
                {
                    var data = (GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    (GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting).CustomAccuracyList.Add((calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent);
                    // The custom list, now holding the new grade, is joined with ":" and written
                    // under "CustomAccuracyList" for "DialPressureGauge" in "CalSettings". Save is
                    // then called.
                    SystemSetDAO systemsetdao = new SystemSetDAO("", "CalSettings");
                    systemsetdao.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", (GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting).CustomAccuracyList.ToArray().JoinWithIC(":"));
                    systemsetdao.Save();
                }
                #region --校准记录基本信息--

                // RecordNoPrefix is prepended to the imported record number. The error message in
                // the outer handler uses the raw field without the prefix.
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + defaultData["记录编号"];
                calibrationRecord.CalibrationInfo.CertificateNo = defaultData["证书编号"];

                #region -- CalDate --

                // int.Parse throws on an empty or non-numeric interval and aborts the import.
                calibrationRecord.CalibrationInfo.CalIntervalValue = int.Parse(defaultData["检定周期"]);
                calibrationRecord.CalibrationInfo.CalIntervalDateType = 30;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date uses the CalibrationDate the record already holds, since this
                // method never assigns it. It also uses the interval value assigned above, read
                // back through Value.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                #endregion

                // The received date is parsed twice and stored on both the calibration info and
                // the gauge info.
                calibrationRecord.CalibrationInfo.ReceivedDate = DateTime.Parse(defaultData["收件日期"]);
                calibrationRecord.UUTInfo.ReceivedDate = DateTime.Parse(defaultData["收件日期"]);

                // When the profile has norms, the first one supplies the record's norm code and
                // name, and every norm is copied into a fresh SerializableIndustryNorm list. With
                // no norms, these fields keep whatever the record held.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

                    foreach (IndustryNorm industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                    }
                }

                // Only JJG profiles get the Verification business type and a JJGCalibrationMode
                // copied from GlobalParam.Instance.IsCalibrationMode. That same global flag later
                // decides whether as-left data is kept.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    #region -- 校准模式 --

                    if (GlobalParam.Instance.IsCalibrationMode)
                    {
                        calibrationRecord.JJGCalibrationMode = true;
                    }
                    else
                    {
                        calibrationRecord.JJGCalibrationMode = false;
                    }

                    #endregion

                }

                #endregion

                #endregion

                #region -- 校准点 --
                // One profile instance is passed to both test data constructors below. Its Range
                // is the gauge range set above.
                PressureCalibrationProfile profile = new PressureCalibrationProfile();
                profile.Range = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range;

                //是否为拍表
                profile.IsTapping = true;
                //分析开始字符串
                List<double> data_DotArr = new List<double>();
                // Reads set points from keys "410" to "425" in order and stops at the first value
                // that does not parse. At most 16 points are taken, and a gap ends the list.
                // Example: "410"=0, "411"=1, "412"=2 and an empty "413" give three points.
                for (int i = 410; i < 426; i++)
                {
                    double currentValue = double.NaN;
                    if (double.TryParse(defaultData[i.ToString()], out currentValue))
                        data_DotArr.Add(currentValue);
                    else
                        break;
                }

                // Non-negative and negative points are counted separately. The negative count
                // drives the key reversal in the reading loop.
                profile.SetPointNumber = data_DotArr.Where(t => t >= 0).Count();

                profile.NegativeSetPointNumber = data_DotArr.Where(t => t < 0).Count();

                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                for (int i = 0; i < data_DotArr.Count; i++)
                {
                    // Each point is rounded with the same helper as the grade and numbered from 1
                    // in table order.
                    CalibrationPointInfo calibrationPoint = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(data_DotArr[i], 7));
                    calibrationPoint.SequenceNumber = i + 1;
                    profile.Points.Add(calibrationPoint);
                }

                // Cycles comes from the repeat count. The reading loop parses the same field again
                // for its own bound.
                profile.Cycles = int.Parse(defaultData["重复性次数"]);

                #endregion

                #region --检定数据--

                // Both test data objects are built before any readings exist, so each set-point
                // data object below can be attached to one of them.
                calibrationRecord.AsFoundData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting);
                calibrationRecord.AsLeftData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting);

                #region -- SELVENO700S校验数据 --

                #region -- 加压数据比较点 --

                // These collections are replaced at the start of every rising or falling pass, so
                // each pass collects one row per set point.
                ObservableCollection<DialPressureGaugeSetPointData> checkPressureData = new ObservableCollection<DialPressureGaugeSetPointData>();
                ObservableCollection<DialPressureGaugeSetPointData> checkPressureDataTypeB = new ObservableCollection<DialPressureGaugeSetPointData>();

                // Key layout, traced from the arithmetic below. Set points are at firstIndex - 20
                // + shift, which is 410 onward. Tapped readings are at firstIndex + shift +
                // raiseIndex*20 + cycleIndex*40, untapped readings are 40 keys later, and a
                // fallback value sits 120 keys past the tapped key. Example: cycle 1, falling pass
                // and shift 2 read tapped key 492, untapped key 532 and fallback key 612.
                int firstIndex = 430;

                // The bound re-parses the repeat count on every iteration. With 2 cycles and 6
                // points, the loops produce 2 * 2 * 6 = 24 as-found rows.
                for (int cycleIndex = 0; cycleIndex < int.Parse(defaultData["重复性次数"]); cycleIndex++)
                {
                    // raiseIndex 0 is the rising pass and 1 the falling pass, and each cycle runs
                    // both.
                    for (int raiseIndex = 0; raiseIndex < 2; raiseIndex++)
                    {
                        checkPressureData = new ObservableCollection<DialPressureGaugeSetPointData>();
                        checkPressureDataTypeB = new ObservableCollection<DialPressureGaugeSetPointData>();
                        for (int i = 0; i < data_DotArr.Count; i++)
                        {
                            int shiftIndex = 0;
                            int cacheIndex = profile.NegativeSetPointNumber;
                            // The first N points, where N is the negative count, read their keys
                            // in reverse within the first N keys. A point at i >= N reads offset
                            // i.
                            if (i < profile.NegativeSetPointNumber)
                            {
                                // Example: with two negative points, i = 0 gets shift 1 and i = 1
                                // gets shift 0.
                                shiftIndex = (cacheIndex - i - 1);
                                CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                                calibrationPoint.SequenceNumber = i + 1;
                                calibrationPoint.Unit = defaultData["单位"];
                                // This key parsed successfully during the scan at the top, so
                                // Parse here succeeds. The rounded value becomes the set point,
                                // while RefValue below keeps the unrounded one.
                                calibrationPoint.SetPoint = double.Parse(defaultData[(firstIndex - 20 + shiftIndex).ToString()]);
                                calibrationPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);

                                // Two data objects share one calibrationPoint, one tied to
                                // AsFoundData and one to AsLeftData. Both receive identical
                                // values.
                                DialPressureGaugeSetPointData testPointData = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                                DialPressureGaugeSetPointData testPointDataTypeB = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPoint);
                                if (raiseIndex == 0)
                                {
                                    testPointData.SequenceNumber = i + 1;
                                    testPointDataTypeB.SequenceNumber = i + 1;
                                }
                                else
                                {
                                    // Falling points are numbered down from 2 * Count. With 6
                                    // points, i = 0 gets 12 and i = 5 gets 7, and the falling rows
                                    // are later added in reverse, so each cycle's list runs 1 to
                                    // 12.
                                    testPointData.SequenceNumber = data_DotArr.Count * 2 - i;
                                    testPointDataTypeB.SequenceNumber = data_DotArr.Count * 2 - i;
                                }

                                // CycleIndex is 1-based.
                                testPointData.CycleIndex = cycleIndex + 1;
                                testPointData.CalibrationPoint = calibrationPoint;

                                testPointDataTypeB.CycleIndex = cycleIndex + 1;
                                testPointDataTypeB.CalibrationPoint = calibrationPoint;

                                double vl = double.NaN;


                                // RefValue re-reads the set point key, so it holds the value as
                                // imported, not rounded. It is NaN if the key does not parse.
                                if (double.TryParse(defaultData[(firstIndex - 20 + shiftIndex).ToString()], out vl))
                                {
                                    testPointData.RefValue = vl;
                                    testPointDataTypeB.RefValue = vl;
                                }
                                else
                                {
                                    testPointData.RefValue = double.NaN;
                                    testPointDataTypeB.RefValue = double.NaN;

                                }

                                // A tapped reading that does not parse is stored as NaN, and the
                                // point is still added.
                                if (double.TryParse(defaultData[(firstIndex + shiftIndex + raiseIndex * 20 + cycleIndex * 40).ToString()], out vl))
                                {
                                    testPointData.TappedUUTValue = vl;
                                    testPointDataTypeB.TappedUUTValue = vl;
                                }
                                else
                                {
                                    testPointData.TappedUUTValue = double.NaN;
                                    testPointDataTypeB.TappedUUTValue = double.NaN;
                                }
                                // When the untapped key does not parse, the untapped value is the
                                // tapped reading plus the value 120 keys past the tapped key. If
                                // either Parse throws, the empty catch lets the point be added
                                // without this code assigning NotTappedUUTValue.
                                try
                                {
                                    if (double.TryParse(defaultData[(firstIndex + 40 + shiftIndex + raiseIndex * 20 + cycleIndex * 40).ToString()], out vl))
                                    {
                                        testPointData.NotTappedUUTValue = vl;
                                        testPointDataTypeB.NotTappedUUTValue = vl;
                                    }
                                    else
                                    {
                                        testPointData.NotTappedUUTValue =
                                            double.Parse(defaultData[(firstIndex + shiftIndex + raiseIndex * 20 + cycleIndex * 40).ToString()]) +
                                            double.Parse(defaultData[(firstIndex + 120 + shiftIndex + raiseIndex * 20 + cycleIndex * 40).ToString()]);

                                        testPointDataTypeB.NotTappedUUTValue = double.Parse(defaultData[(firstIndex + shiftIndex + raiseIndex * 20 + cycleIndex * 40).ToString()]) +
                                                                                double.Parse(defaultData[(firstIndex + 120 + shiftIndex + raiseIndex * 20 + cycleIndex * 40).ToString()]);

                                    }
                                }
                                catch (Exception)
                                {

                                }

                                // Rows go to the pass's temporary collections. They reach
                                // SourcePressureData only after every point of the pass is built.
                                checkPressureData.Add(testPointData);
                                checkPressureDataTypeB.Add(testPointDataTypeB);
                            }
                            else
                            {
                                // Non-negative points use offset i directly. Apart from this, the
                                // branch repeats the negative-point branch step for step.
                                shiftIndex = (i);
                                CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                                calibrationPoint.SequenceNumber = i + 1;
                                calibrationPoint.Unit = defaultData["单位"];
                                calibrationPoint.SetPoint = double.Parse(defaultData[(firstIndex - 20 + shiftIndex).ToString()]);
                                calibrationPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);

                                DialPressureGaugeSetPointData testPointData = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                                DialPressureGaugeSetPointData testPointDataTypeB = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPoint);
                                if (raiseIndex == 0)
                                {
                                    testPointData.SequenceNumber = i + 1;
                                    testPointDataTypeB.SequenceNumber = i + 1;
                                }
                                else
                                {
                                    testPointData.SequenceNumber = data_DotArr.Count * 2 - i;
                                    testPointDataTypeB.SequenceNumber = data_DotArr.Count * 2 - i;
                                }

                                testPointData.CycleIndex = cycleIndex + 1;
                                testPointData.CalibrationPoint = calibrationPoint;

                                testPointDataTypeB.CycleIndex = cycleIndex + 1;
                                testPointDataTypeB.CalibrationPoint = calibrationPoint;

                                double vl = double.NaN;


                                if (double.TryParse(defaultData[(firstIndex - 20 + shiftIndex).ToString()], out vl))
                                {
                                    testPointData.RefValue = vl;
                                    testPointDataTypeB.RefValue = vl;
                                }
                                else
                                {
                                    testPointData.RefValue = double.NaN;
                                    testPointDataTypeB.RefValue = double.NaN;

                                }

                                if (double.TryParse(defaultData[(firstIndex + shiftIndex + raiseIndex * 20 + cycleIndex * 40).ToString()], out vl))
                                {
                                    testPointData.TappedUUTValue = vl;
                                    testPointDataTypeB.TappedUUTValue = vl;
                                }
                                else
                                {
                                    testPointData.TappedUUTValue = double.NaN;
                                    testPointDataTypeB.TappedUUTValue = double.NaN;
                                }
                                try
                                {
                                    if (double.TryParse(defaultData[(firstIndex + 40 + shiftIndex + raiseIndex * 20 + cycleIndex * 40).ToString()], out vl))
                                    {
                                        testPointData.NotTappedUUTValue = vl;
                                        testPointDataTypeB.NotTappedUUTValue = vl;
                                    }
                                    else
                                    {
                                        testPointData.NotTappedUUTValue =
                                            double.Parse(defaultData[(firstIndex + shiftIndex + raiseIndex * 20 + cycleIndex * 40).ToString()]) +
                                            double.Parse(defaultData[(firstIndex + 120 + shiftIndex + raiseIndex * 20 + cycleIndex * 40).ToString()]);

                                        testPointDataTypeB.NotTappedUUTValue = double.Parse(defaultData[(firstIndex + shiftIndex + raiseIndex * 20 + cycleIndex * 40).ToString()]) +
                                                                      double.Parse(defaultData[(firstIndex + 120 + shiftIndex + raiseIndex * 20 + cycleIndex * 40).ToString()]);

                                    }
                                }
                                catch (Exception)
                                {

                                }

                                checkPressureData.Add(testPointData);
                                checkPressureDataTypeB.Add(testPointDataTypeB);

                            }

                        }
                        // Symmetric division is assigned to the as-found profile on every pass,
                        // always with the same value.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                        // Rising rows are appended in table order. As-left rows are appended only
                        // in calibration mode.
                        if (raiseIndex == 0)
                        {
                            for (int j = 0; j <= checkPressureData.Count - 1; j++)
                            {
                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(checkPressureData[j]);
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(checkPressureDataTypeB[j]);
                                }
                            }
                        }
                        else
                        {
                            // Iterating from the last index down reverses the falling pass. Its
                            // rows enter with SequenceNumber Count + 1 up to 2 * Count, so each
                            // cycle holds the rise followed by the fall back down.
                            for (int j = checkPressureData.Count - 1; j > -1; j--)
                            {
                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(checkPressureData[j]);
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(checkPressureDataTypeB[j]);
                                }
                            }
                        }
                    }
                }

                // Outside calibration mode, the as-left data received no rows and is dropped. Only
                // the as-found result is then calculated below.
                if (!GlobalParam.Instance.IsCalibrationMode)
                {
                    calibrationRecord.AsLeftData = null;
                }

                #endregion
                #endregion
                #endregion

                #region -- SELVENO700S检定结论（绝对压力） --
                #region -- SELVENO700S检定结论（绝对压力） --
                // Exceptions in the verdict and calculation steps are logged here, and the import
                // continues to the save. The record can therefore be saved without its result
                // being updated by this block.
                try
                {
                    // Verdicts for the checks stored as separate fields. The first, second and
                    // third items come from the identification, appearance and function fields,
                    // and the others from the double pointer, test device error and oxygen gauge
                    // fields.
                    bool isSelectPassFirstItem = false, isSelectPassSecondItem = false, isSelectPassThirdItem = false,
               isSelectPassDoubleIndicatorItem = false, isSelectPassTestIndicatorGaugeItem = false, isSelectPassOxygenPressureGaugeItem = false;

                    #region --检定条目勾选结果--
                    // 外观检查
                    if (IsSelectTestItemOfAppearanceCheck)
                    {
                        // Each check passes unless its field is exactly "不合格", with no trimming,
                        // so an empty field counts as a pass. The "资料" field sets the overall
                        // appearance verdict.
                        if (defaultData["资料"].Equals("不合格"))
                            UUTCheckWithAppearanceCheck = false;
                        else
                            UUTCheckWithAppearanceCheck = true;

                        if (defaultData["标识"].Equals("不合格"))
                            isSelectPassFirstItem = false;
                        else
                            isSelectPassFirstItem = true;

                        if (defaultData["外观"].Equals("不合格"))
                            isSelectPassSecondItem = false;
                        else
                            isSelectPassSecondItem = true;

                        if (defaultData["功能"].Equals("不合格"))
                            isSelectPassThirdItem = false;
                        else
                            isSelectPassThirdItem = true;

                    }

                    // 平稳性
                    if (IsSelectTestItemOfIndicatorSmothness)
                    {
                        if (defaultData["平稳性"].Equals("不合格"))
                            UUTCheckWithIndicatorSmothness = false;
                        else
                            UUTCheckWithIndicatorSmothness = true;
                    }

                    // 零位误差
                    if (IsSelectTestItemOfZeroError)
                    {
                        if (defaultData["指针式压力表的零位误差"].Equals("不合格"))
                            UUTCheckWithZeroError = false;
                        else
                            UUTCheckWithZeroError = true;
                    }

                    // 其他
                    if (IsSelectTestItemOfOtherCheck)
                    {
                        // These three fields are read only when position 1 of the conclusion
                        // selected OtherCheck.
                        if (defaultData["氧气表测试项目"].Equals("不合格"))
                            isSelectPassOxygenPressureGaugeItem = false;
                        else
                            isSelectPassOxygenPressureGaugeItem = true;

                        if (defaultData["检定装置示值误差"].Equals("不合格"))
                            isSelectPassTestIndicatorGaugeItem = false;
                        else
                            isSelectPassTestIndicatorGaugeItem = true;

                        if (defaultData["双针结构"].Equals("不合格"))
                            isSelectPassDoubleIndicatorItem = false;
                        else
                            isSelectPassDoubleIndicatorItem = true;

                    }
                    #endregion
                    //校准结果
                    #region -- 校准结果判定 --

                    if (calibrationRecord.AsFoundData != null)
                    {

                        // The imported gauge info is attached before the conversion, which
                        // receives this object.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        string removeFullStopResult = string.Empty;

                        // The helper receives the data and the configuration, and its return value
                        // replaces AsFoundData. The casts to JJG52_2013_TestIemData below expect
                        // that type; a null cast result throws, and the handler above logs it.
                        calibrationRecord.AsFoundData = ISODataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration, ref removeFullStopResult);

                        // Appearance verdicts are written only if the item was selected, and then
                        // pass and fail are both written explicitly.
                        if (IsSelectTestItemOfAppearanceCheck)
                        {
                            if (UUTCheckWithAppearanceCheck)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;

                            if (isSelectPassFirstItem)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassFirstItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isSelectPassSecondItem)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassSecondItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isSelectPassThirdItem)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassThirdItem = CalibrationRecordTestItemStatus.UnPass;

                        }

                        // Zero error and smoothness verdicts are written only when the item was
                        // selected. Otherwise the converted data keeps its own value for them.
                        if (IsSelectTestItemOfZeroError && UUTCheckWithZeroError)
                            (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassZeroError = CalibrationRecordTestItemStatus.Pass;

                        if (IsSelectTestItemOfZeroError && !UUTCheckWithZeroError)
                            (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassZeroError = CalibrationRecordTestItemStatus.UnPass;

                        if (IsSelectTestItemOfIndicatorSmothness & UUTCheckWithIndicatorSmothness)
                            (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.Pass;

                        if (IsSelectTestItemOfIndicatorSmothness && !UUTCheckWithIndicatorSmothness)
                            (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.UnPass;

                        //对应原系统的“其他”
                        //doubleIndicator 双针结构
                        //zeroErrorIndicator 检定装置示值误差
                        //oxygenPressureGauge 氧气
                        if (IsSelectTestItemOfOtherCheck)
                        {
                            if (isSelectPassOxygenPressureGaugeItem)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isSelectPassTestIndicatorGaugeItem)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isSelectPassDoubleIndicatorItem)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.UnPass;
                        }


                        // Calculate runs after all verdicts are written. Its TestResult then
                        // becomes the record's result.
                        calibrationRecord.AsFoundData.Calculate();

                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;

                    }



                    #endregion

                    #region -- 校准结果判定 --
                    // This block runs only in calibration mode, since AsLeftData was set to null
                    // otherwise. It repeats the as-found steps on the as-left data.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        string removeFullStopResult = string.Empty;

                        calibrationRecord.AsLeftData = ISODataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsLeftData, calibrationRecord.UUTConfiguration, ref removeFullStopResult);

                        if (IsSelectTestItemOfAppearanceCheck)
                        {
                            if (UUTCheckWithAppearanceCheck)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;

                            if (isSelectPassFirstItem)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassFirstItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isSelectPassSecondItem)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassSecondItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isSelectPassThirdItem)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassThirdItem = CalibrationRecordTestItemStatus.UnPass;

                        }

                        if (IsSelectTestItemOfZeroError && UUTCheckWithZeroError)
                            (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassZeroError = CalibrationRecordTestItemStatus.Pass;

                        if (IsSelectTestItemOfZeroError && !UUTCheckWithZeroError)
                            (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassZeroError = CalibrationRecordTestItemStatus.UnPass;

                        if (IsSelectTestItemOfIndicatorSmothness & UUTCheckWithIndicatorSmothness)
                            (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.Pass;

                        if (IsSelectTestItemOfIndicatorSmothness && !UUTCheckWithIndicatorSmothness)
                            (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.UnPass;

                        //对应原系统的“其他”
                        //doubleIndicator 双针结构
                        //zeroErrorIndicator 检定装置示值误差
                        //oxygenPressureGauge 氧气
                        if (IsSelectTestItemOfOtherCheck)
                        {
                            if (isSelectPassOxygenPressureGaugeItem)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isSelectPassTestIndicatorGaugeItem)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isSelectPassDoubleIndicatorItem)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.UnPass;
                        }


                        calibrationRecord.AsLeftData.Calculate();

                        // This is written after the as-found result, so in calibration mode the
                        // record keeps the as-left TestResult.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;

                    }



                    #endregion
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                #endregion

                #endregion

                // Saving happens even when the verdict block above logged an exception.
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);

                // Each saved record number is appended in brackets followed by two spaces. For
                // example, a record number R1 adds "[R1]  ".
                ImportRecordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The message shows the raw record number field, without RecordNoPrefix.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", defaultData["记录编号"], LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(ex);
                return;
            }
        }
    }

}
