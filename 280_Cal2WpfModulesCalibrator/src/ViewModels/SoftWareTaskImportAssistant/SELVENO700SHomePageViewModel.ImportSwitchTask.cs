/*
 * Builds one pressure switch calibration record from a single row of a SELVENO2000HashTable and
 * saves it. Values are read both by named FN fields and by fixed numeric indices. The method fills
 * the device info and then loads the fixed profile and its calibration items. It parses a
 * pipe-separated status string to decide which items join, builds set points and per-cycle
 * switching readings, and converts the test data through the JJG transfer helper before
 * calculating the result. It reads uutTypeList, RecordNoPrefix and GlobalParam, and appends to
 * ImportRecordNos. Any exception outside the synthesis block shows a message with the row's record
 * number, logs it, and skips the save.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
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
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    public partial class SELVENO700SHomePageViewModel : EmbedToolViewModel
    {
        #region 数据迁移

        /// <summary>
        ///     导入压力开关数据
        /// </summary>
        /// <param name="defaultData"></param>
        /// <param name="calibrationRecord"></param>
        public void ImportSwitchTask(SELVENO2000HashTable defaultData, CalibrationRecord calibrationRecord)
        {
            // Everything up to the save sits in this try, so a failed parse anywhere (a date, the
            // cycle count) abandons the whole row: the catch at the end shows a message and logs,
            // and nothing is saved.
            try
            {
                // A fresh PressureSwitchInfo replaces whatever UUTInfo the record held; the later
                // casts to PressureSwitchInfo rely on this exact type.
                calibrationRecord.UUTInfo = new PressureSwitchInfo();
                // Picks the type whose ID is 100400 from uutTypeList; FirstOrDefault yields null
                // when no entry matches, and the Name read just below depends on a match.
                calibrationRecord.UUTInfo.UUTType =
                    uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100400).FirstOrDefault();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // The plain identification fields are copied as raw strings from the row without
                // trimming or validation.
                calibrationRecord.UUTInfo.FactoryNo = defaultData[FN.工厂编号];
                calibrationRecord.UUTInfo.SampleNo = defaultData[FN.送检编号];
                calibrationRecord.UUTInfo.Model = defaultData[FN.型号];
                calibrationRecord.UUTInfo.Manufacturer = defaultData[FN.制造单位];
                // DateTime.Parse throws on an empty or unparseable date, which sends the whole row
                // to the outer catch.
                calibrationRecord.UUTInfo.ManufactureDate = DateTime.Parse(defaultData[FN.出厂日期]);
                calibrationRecord.UUTInfo.Customer = defaultData[FN.委托单位];
                (calibrationRecord.UUTInfo as PressureSwitchInfo).WorkMeidum = defaultData[FN.压力工作介质];
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Range =
                    new PressureRange(DataConverter.ICStringToDouble(defaultData[FN.压力测量范围LES]),
                        DataConverter.ICStringToDouble(defaultData[FN.压力测量范围UES]),
                        defaultData[FN.压力单位]);
                (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.G;
                // The device profile is fetched by a fixed identifier, so every imported switch
                // row uses the same configuration.
                calibrationRecord.UUTConfiguration =
                    UUTProfileDAO.GetUUTProfile("C82F249FBC6B47AFBD483A07D17AE4A1");
                // Both initialisation calls run on the loaded configuration before its
                // CalibrationItemList is read below, so that the item list is prepared when it is
                // assigned.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>
                {
                    calibrationRecord.UUTConfiguration
                });
                GlobalParamDAO.LoadCalibrationItemsSetting(
                    new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration },
                    null);
                // The item list assigned here is the one the status string below switches on or
                // off, looked up by each item's Code.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig =
                    calibrationRecord.UUTConfiguration.CalibrationItemList;
                //检定信息
                string[] arrt = null;
                //后续的2000里判断是否要检查检定项目
                bool isPerformAppearCheck = false;
                // Each of these flags starts false and stays false when the status string is empty
                // or has an unexpected number of parts; in that case no set points or extra
                // readings are read later.
                bool isPerformPressControlRange = false;
                bool isPerformRetest = false;
                bool isPerformSetpointDeviation = false;
                bool isPerformDifferentCurrent = false;
                bool isPerformInsulationMeasure = false;
                bool isPerformVoltageTest = false;
                // The status string holds one entry per calibration item, separated by '|'; a
                // blank field leaves arrt null and the item selection untouched.
                if (defaultData[FN.数据CST2000].Trim() != string.Empty)
                {
                    arrt = defaultData[FN.数据CST2000].Trim().Split('|');
                    // Seven parts is the expected form and is used as is.
                    if (arrt.Length == 7)
                    {
                    }
                    else if (arrt.Length == 6)
                    {
                        // A six-part string gets "合格" appended and is written back into the row,
                        // so the seventh item is treated as performed. For example
                        // "合格|合格|不合格||合格|合格" becomes a seven-part array whose last entry is "合格".
                        defaultData[FN.数据CST2000] = defaultData[FN.数据CST2000] + "|合格";
                        arrt = defaultData[FN.数据CST2000].Trim().Split('|');
                    }
                    else
                    {
                        // Any other part count discards the string, so every item keeps the status
                        // it was loaded with.
                        arrt = null;
                    }
                }
                // Parts map by position: 0 AppearanceCheck, 1 PressureControlRange, 2
                // RepeatabilityError, 3 SetPointDeviation, 4 DifferentialGap, 5
                // InsulationResistance, 6 InsulationStrength.
                if (arrt != null)
                {
                    // An item joins when its part is exactly pass, fail or in progress ("合格",
                    // "不合格", "检定中"). Any other text, including an empty part, marks it as never
                    // calibrated.
                    if (arrt[0].Equals("合格") || arrt[0].Equals("不合格") || arrt[0].Equals("检定中"))
                    {
                        // All is used only to run the lambda on every item with this Code: the
                        // lambda always returns true, so enumeration never stops early and each
                        // match gets the new status.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck")
                            .All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                return true;
                            });
                        // This flag later decides whether the two fields at indices 701 and 702
                        // are checked.
                        isPerformAppearCheck = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck")
                            .All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                return true;
                            });
                        isPerformAppearCheck = false;
                    }

                    // The control range flag later enables reading the range bounds at 99 and 100
                    // and the tolerances at 711 and 712.
                    if (arrt[1].Equals("合格") || arrt[1].Equals("不合格") || arrt[1].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "PressureControlRange")
                            .All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                return true;
                            });
                        isPerformPressControlRange = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "PressureControlRange")
                            .All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                return true;
                            });
                        isPerformPressControlRange = false;
                    }

                    // The repeatability flag is set here but no later step in this method reads
                    // it.
                    if (arrt[2].Equals("合格") || arrt[2].Equals("不合格") || arrt[2].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "RepeatabilityError")
                            .All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                return true;
                            });
                        isPerformRetest = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "RepeatabilityError")
                            .All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                return true;
                            });
                        isPerformRetest = false;
                    }

                    // This flag selects the six-point layout that starts at index 420, unless the
                    // differential gap flag is also set.
                    if (arrt[3].Equals("合格") || arrt[3].Equals("不合格") || arrt[3].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "SetPointDeviation")
                            .All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                return true;
                            });
                        isPerformSetpointDeviation = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "SetPointDeviation")
                            .All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                return true;
                            });
                        isPerformSetpointDeviation = false;
                    }

                    // The differential gap flag takes precedence over set point deviation when
                    // choosing where set points and readings are read from.
                    if (arrt[4].Equals("合格") || arrt[4].Equals("不合格") || arrt[4].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "DifferentialGap")
                            .All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                return true;
                            });
                        isPerformDifferentCurrent = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "DifferentialGap")
                            .All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                return true;
                            });
                        isPerformDifferentCurrent = false;
                    }
                    // The insulation resistance flag later enables reading the three resistance
                    // values at indices 690 to 692.
                    if (arrt[5].Equals("合格") || arrt[5].Equals("不合格") || arrt[5].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationResistance")
                           .All(t =>
                           {
                               t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                               return true;
                           });
                        isPerformInsulationMeasure = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationResistance")
                            .All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                return true;
                            });
                        isPerformInsulationMeasure = false;
                    }

                    // The insulation strength flag later enables checking field 69.
                    if (arrt[6].Equals("合格") || arrt[6].Equals("不合格") || arrt[6].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationStrength")
                           .All(t =>
                           {
                               t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                               return true;
                           });
                        isPerformVoltageTest = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationStrength")
                            .All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                return true;
                            });
                        isPerformVoltageTest = false;
                    }
                }
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent =
                    DecimalDigitsRound.RoundDouble45(defaultData[FN.精度等级], 7);
                (calibrationRecord.UUTInfo as PressureSwitchInfo).AccuracyStr =
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.ToString();
                // First throws when no standard accuracy lies within 0.00001 of the imported
                // value. The catch uses that to register the value as a custom accuracy. For
                // example 0.5 matches a listed 0.500004, but 0.3 with no near entry is added.
                try
                {
                    double di =
                        GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable().Where(
                            t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent) <
                                 0.00001).First();
                }
                catch
                {
                    // The new value is appended to the global custom list and the whole list is
                    // persisted, joined with ':' under CalSettings / CustomAccuracyList /
                    // SwitchPressureGauge, so it survives a restart.
                    GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.Add(
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent);
                    SystemSetDAO systemSetDao = new SystemSetDAO("", "CalSettings");
                    systemSetDao.SetValue("", "CalSettings", "CustomAccuracyList", "SwitchPressureGauge",
                        GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.AsEnumerable().ToArray()
                            .JoinWithIC(":"));
                    // Save writes the setting immediately, so each unmatched row triggers its own
                    // write.
                    systemSetDao.Save();
                }
                //所用测量不确定度
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Uncertainty = defaultData[FN.唯一性号];
                //分辨力
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution =
                    DataConverter.ICStringToDouble(defaultData[FN.最小示数值]);
                //可解释为:开关形式，被检开关主要用于何种场合。主要用于：报警、调节、保护、程控、现场和远控、测绘和计算机等。
                switch (defaultData[FN.压力开关类型].ToString())
                {
                    // The switch type text must match exactly; any unlisted or empty value falls
                    // to the default DiaphragmType.
                    case "膜盒式":
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SwitchType =
                            PressureSwitchType.DiaphragmCapsuleType;
                        break;
                    case "波纹管式":
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SwitchType =
                            PressureSwitchType.SylphonBellowsType;
                        break;
                    case "弹簧管式":
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SwitchType =
                            PressureSwitchType.BourdonTubeType;
                        break;
                    case "活塞式":
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SwitchType =
                            PressureSwitchType.PistonType;
                        break;
                    default:
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).SwitchType =
                            PressureSwitchType.DiaphragmType;
                        break;
                }

                // Service condition: "使用中" gives in-service, "修理后" gives follow-up, and anything
                // else, including empty, gives first calibration.
                switch (defaultData[FN.仪表冲击类型].ToString())
                {
                    case "使用中":
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition =
                            ServiceConditionType.InServiceCalibration;
                        break;
                    case "修理后":
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition =
                            ServiceConditionType.FollowUpCalibration;
                        break;

                    default:
                        (calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition =
                            ServiceConditionType.FirstCalibration;
                        break;
                }

                // Only the exact text "可调" makes the set point adjustable; every other value,
                // including empty, counts as not adjustable.
                if (defaultData[FN.压开动作型式].ToString().Equals("可调"))
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.Regulate;
                else
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;

                // The differential gap adjustability chosen here later decides whether four
                // min/max gap readings or two plain switching values are read per cycle.
                if (defaultData[FN.压关动作型式].ToString().Equals("可调"))
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.Regulate;
                else
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;
                // Only "下切换值" gives a low trip; any other text gives high, and the trip type later
                // sets each set point's control type.
                if (defaultData[FN.开关状态].ToString().Equals("下切换值"))
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).TripType = PressureSwitchTripType.Low;
                else
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).TripType = PressureSwitchTripType.High;

                //检定信息
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + defaultData[FN.记录号];
                // The certificate number is copied unchanged, while the record number above gets
                // RecordNoPrefix in front.
                calibrationRecord.CalibrationInfo.CertificateNo = defaultData[FN.证书编号];
                // The interval defaults to 12 and is replaced only when the 检定周期 field parses as
                // an int; "abc" or an empty field keeps 12.
                calibrationRecord.CalibrationInfo.CalIntervalValue = 12;
                int calInterval;
                if (int.TryParse(defaultData[FN.检定周期], out calInterval))
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = calInterval;
                }
                // The interval value and date type are assigned before the due date is computed
                // from them. CalibrationDate is not set in this method, so the due date counts
                // from whatever date the record already holds.
                calibrationRecord.CalibrationInfo.CalIntervalDateType = 30;
                calibrationRecord.CalibrationInfo.CalIntervalTypes =
                    Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
                calibrationRecord.CalibrationInfo.DueDate =
                    Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(
                        calibrationRecord.CalibrationInfo.CalibrationDate,
                        calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                        calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                // The same 送检日期 text is parsed twice, for the calibration info and for the device
                // info; a bad value throws into the outer catch.
                calibrationRecord.CalibrationInfo.ReceivedDate = DateTime.Parse(defaultData[FN.送检日期]);
                calibrationRecord.UUTInfo.ReceivedDate = DateTime.Parse(defaultData[FN.送检日期]);
                // Only the first industry norm supplies the record's norm code and name, while
                // every norm is copied into the serializable list.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null &&
                    calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode =
                        calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName =
                        calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    // A new list replaces any earlier one, so the record ends up with exactly the
                    // profile's norms.
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm item in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm serializableNorm = new SerializableIndustryNorm(item);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableNorm);
                    }
                }
                // Every imported switch record is typed as a verification business record.
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                //判定该数据标准方法,是哪种检定方法JJG536-1994,JJG2017-2006或JJG1036-2008
                if (GlobalParam.Instance.IsCalibrationMode)
                {
                    // This flag follows the global mode and also decides, further down, whether
                    // AsLeftData is kept.
                    calibrationRecord.JJGCalibrationMode = true; //按JJG2017-2006及JJG1036-2008检定
                }
                else
                {
                    calibrationRecord.JJGCalibrationMode = false; //按JJG536-1994检定
                }
                PressureSwitchCalibrationProfile profile;
                // A new profile is built per row and takes the device range; its point list starts
                // empty and is filled below.
                profile = new PressureSwitchCalibrationProfile();
                profile.Range = (calibrationRecord.UUTInfo as PressureSwitchInfo).Range;
                profile.IsTapping = false;
                // int.Parse throws when the cycle count field is empty or not an integer, which
                // abandons the row via the outer catch.
                profile.Cycles = int.Parse(defaultData[FN.循环次数]);
                // These are the base indices of the two raw data blocks: set point deviation data
                // starts at 420 and differential gap data at 585.
                int fa49Start = 420;
                int fa49End = 585;
                // With neither flag set no points are added, so the reading loops below do nothing
                // and both test data sets stay empty.
                if (isPerformDifferentCurrent)
                {
                    //5个定值点
                    for (int i = 0; i < 5; i++)
                    {
                        SwitchCalibrationPointInfo point = new SwitchCalibrationPointInfo();
                        // Each point takes the row's pressure unit, the same unit used for the
                        // device range.
                        point.Unit = defaultData[FN.压力单位];
                        double SCP;
                        // Set points are read from consecutive fields starting at the block base.
                        // The first field that does not parse ends the list, so a gap leaves fewer
                        // than five points and drops any later ones.
                        if (double.TryParse(defaultData[fa49End + i], out SCP))
                        {
                            point.SetPoint = SCP;
                            // The set point is rounded to 7 decimals, matching the rounding
                            // applied to the accuracy value.
                            point.SetPoint = point.SetPoint.RoundDouble45(7);
                            // A high trip device gets high set point control and any other trip
                            // type gets low.
                            point.Type =
                                (calibrationRecord.UUTInfo as PressureSwitchInfo).TripType == PressureSwitchTripType.High
                                    ? PressureSwitchSetPointControlType.High
                                    : PressureSwitchSetPointControlType.Low;
                            profile.Points.Add(point);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else if (isPerformSetpointDeviation)
                {
                    //6个定值点
                    for (int i = 0; i < 6; i++)
                    {
                        // In the deviation layout up to six set points are read from fields 420 to
                        // 425; as in the gap layout, the first field that does not parse stops the
                        // list.
                        SwitchCalibrationPointInfo point = new SwitchCalibrationPointInfo();
                        point.Unit = defaultData[FN.压力单位];
                        double SCP;
                        if (double.TryParse(defaultData[fa49Start + i], out SCP))
                        {
                            point.SetPoint = SCP;
                            point.SetPoint = point.SetPoint.RoundDouble45(7);
                            point.Type =
                                (calibrationRecord.UUTInfo as PressureSwitchInfo).TripType == PressureSwitchTripType.High
                                    ? PressureSwitchSetPointControlType.High
                                    : PressureSwitchSetPointControlType.Low;
                            profile.Points.Add(point);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                // The counts come from the points actually read. For example set points -0.1, 0.2
                // and 0.5 give SetPointNumber 3 and NegativeSetPointNumber 1. With no points both
                // keep the profile's initial values.
                if (profile.Points != null && profile.Points.Count > 0)
                {
                    profile.SetPointNumber = profile.Points.Count;
                    profile.NegativeSetPointNumber =
                        profile.Points.AsEnumerable().Where(t => t.SetPoint < 0).Count();
                }
                // Both as-found and as-left data are built from the same profile and use the
                // global digital pressure gauge accuracy.
                calibrationRecord.AsFoundData =
                    new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo,
                        profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                calibrationRecord.AsLeftData =
                    new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo,
                        profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                //检定数据
                for (int i = 0; i < profile.Points.Count; i++)
                {
                    // Points and cycles produce one entry per (point, cycle) pair; 5 points with 3
                    // cycles give 15 entries, numbered with 1-based SequenceNumber and CycleIndex.
                    for (int j = 0; j < profile.Cycles; j++)
                    {
                        PressureSwitchSetPointData PCBPcbdata = new PressureSwitchSetPointData(
                            calibrationRecord.AsFoundData, profile.Points[i]);
                        PCBPcbdata.CycleIndex = j + 1;
                        PCBPcbdata.SequenceNumber = i + 1;
                        PCBPcbdata.SetPoint = profile.Points[i].SetPoint;
                        PCBPcbdata.SetPoint = profile.Points[i].SetPoint.RoundDouble45(7);
                        PCBPcbdata.CalibrationPoint = profile.Points[i];
                        // Every reading that fails to parse is stored as NaN rather than left
                        // unset.
                        double d = double.NaN;
                        if (isPerformDifferentCurrent)
                        {
                            if ((calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap ==
                                RegulateType.Regulate)
                            {
                                // Readings are laid out with a stride of 3 per point plus the
                                // cycle index. Relative to 585, min gap highs start at +5, max gap
                                // highs at +20, min gap lows at +35 and max gap lows at +50. For
                                // point i=2, cycle j=1 the min gap high is at 585+5+6+1=597 and
                                // the min gap low at 627.
                                if (double.TryParse(defaultData[fa49End + 5 + i * 3 + j], out d))
                                    PCBPcbdata.HighSwitchingValueOfMinDifferentialGap = d;
                                else
                                    PCBPcbdata.HighSwitchingValueOfMinDifferentialGap = double.NaN;
                                if (double.TryParse(defaultData[fa49End + 35 + i * 3 + j], out d))
                                    PCBPcbdata.LowSwitchingValueOfMinDifferentialGap = d;
                                else
                                    PCBPcbdata.LowSwitchingValueOfMinDifferentialGap = double.NaN;
                                if (double.TryParse(defaultData[fa49End + 20 + i * 3 + j], out d))
                                    PCBPcbdata.HighSwitchingValueOfMaxDifferentialGap = d;
                                else
                                    PCBPcbdata.HighSwitchingValueOfMaxDifferentialGap = double.NaN;
                                if (double.TryParse(defaultData[fa49End + 50 + i * 3 + j], out d))
                                    PCBPcbdata.LowSwitchingValueOfMaxDifferentialGap = d;
                                else
                                    PCBPcbdata.LowSwitchingValueOfMaxDifferentialGap = double.NaN;
                            }
                            else
                            {
                                // For a non-adjustable gap only one high and one low value are
                                // read per cycle, from the same +5 and +35 offsets that hold the
                                // min gap pair in the adjustable case.
                                if (double.TryParse(defaultData[fa49End + 5 + i * 3 + j], out d))
                                    PCBPcbdata.HighSwitchingValue = d;
                                else
                                    PCBPcbdata.HighSwitchingValue = double.NaN;
                                if (double.TryParse(defaultData[fa49End + 35 + i * 3 + j], out d))
                                    PCBPcbdata.LowSwitchingValue = d;
                                else
                                    PCBPcbdata.LowSwitchingValue = double.NaN;
                            }
                        }
                        else if (isPerformSetpointDeviation)
                        {
                            // The deviation layout reads from 420+10+i*3+j; for point i=1, cycle
                            // j=2 that is index 435.
                            if (double.TryParse(defaultData[fa49Start + 10 + i * 3 + j], out d))
                                PCBPcbdata.HighSwitchingValue = d;
                            else
                                PCBPcbdata.HighSwitchingValue = double.NaN;
                            if (double.TryParse(defaultData[fa49Start + 10 + i * 3 + j], out d))
                                PCBPcbdata.LowSwitchingValue = d;
                            else
                                PCBPcbdata.LowSwitchingValue = double.NaN;
                        }

                        (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(
                            PCBPcbdata);
                        (calibrationRecord.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(
                            PCBPcbdata);
                    }
                }
                //检验模式下，默认不模拟修改
                if (!GlobalParam.Instance.IsCalibrationMode)
                {
                    // Outside calibration mode the as-left data is dropped, so only the as-found
                    // data is transformed, calculated and saved.
                    calibrationRecord.AsLeftData = null;
                }
                // These four flags start false and are only evaluated for items that were enabled;
                // any field text other than the exact "不合格", including empty, counts as passed.
                bool isAInsuRESPass = false;
                bool isBInsuRESPass = false;
                bool isDInsuRESPass = false;
                bool isEInsuRESPass = false;
                if (isPerformAppearCheck)
                {
                    if (defaultData[701].Equals("不合格"))
                        isAInsuRESPass = false;
                    else
                        isAInsuRESPass = true;
                    if (defaultData[702].Equals("不合格"))
                        isBInsuRESPass = false;
                    else
                        isBInsuRESPass = true;
                }
                if (isPerformInsulationMeasure)
                {
                    if (defaultData[68].Equals("不合格"))
                        isDInsuRESPass = false;
                    else
                        isDInsuRESPass = true;
                }
                if (isPerformVoltageTest)
                {
                    if (defaultData[69].Equals("不合格"))
                        isEInsuRESPass = false;
                    else
                        isEInsuRESPass = true;
                }
                //合成数据
                try
                {
                    // Any exception in this block is logged by the inner catch and does not stop
                    // the record from being saved.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        // The device info is attached before the transform, which receives this
                        // test data object together with the device configuration.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        string strError =
                            string.Empty;
                        // The transfer helper returns a new test data object that replaces
                        // AsFoundData; the extra values below are written onto that result as
                        // JJG544_2011_TestData. Its error text is not used.
                        calibrationRecord.AsFoundData =
                            (TestDataBase)TestDataToJJGDataTransferHelper.GetTransformTestData(
                                calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration,
                                out strError);
                        if (isPerformInsulationMeasure)
                        {
                            // Each of the three resistance values is set only when its field
                            // parses, otherwise the transformed data keeps its own value.
                            double IMR = double.NaN;
                            if (double.TryParse(defaultData[690], out IMR))
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).
                                    InsulationResistanceFirstValue = IMR;
                            if (double.TryParse(defaultData[691], out IMR))
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).
                                    InsulationResistanceSecondValue = IMR;
                            if (double.TryParse(defaultData[692], out IMR))
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).
                                    InsulationResistanceThirdValue = IMR;
                        }
                        if (isPerformPressControlRange)
                        {
                            double PCR = double.NaN;
                            // The lower control range bound is read from field 100 and the upper
                            // from field 99.
                            if (double.TryParse(defaultData[100], out PCR))
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).
                                    PressureControlRangeLower = PCR;
                            if (double.TryParse(defaultData[99], out PCR))
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).
                                    PressureControlRangeUpper = PCR;
                            // The tolerances are percentages of the full span. For a range of 0 to
                            // 10 with 1.5 in field 711, the lower tolerance becomes 10 * 1.5 / 100
                            // = 0.15.
                            double pcvl = DataConverter.ICStringToDouble(defaultData[FN.压力测量范围UES]) -
                                          DataConverter.ICStringToDouble(defaultData[FN.压力测量范围LES]);
                            if (double.TryParse(defaultData[711], out PCR))
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).
                                    ToleranceOfPressureControlRangeLower = pcvl * PCR / 100;
                            if (double.TryParse(defaultData[712], out PCR))
                                (calibrationRecord.AsFoundData as JJG544_2011_TestData).
                                    ToleranceOfPressureControlRangeUpper = pcvl * PCR / 100;
                        }
                        // Calculate runs only after all extra values are written, and its
                        // TestResult becomes the record's calibration result.
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult =
                            calibrationRecord.AsFoundData.TestResult;
                    }
                    if (calibrationRecord.AsLeftData != null)
                    {
                        // The as-left branch repeats the as-found steps on its own transformed
                        // copy, using the same fields.
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        string strError =
                            string.Empty;
                        calibrationRecord.AsLeftData =
                            (TestDataBase)TestDataToJJGDataTransferHelper.GetTransformTestData(
                                calibrationRecord.AsLeftData, calibrationRecord.UUTConfiguration,
                                out strError);
                        if (isPerformInsulationMeasure)
                        {
                            double IMR = double.NaN;
                            if (double.TryParse(defaultData[690], out IMR))
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).
                                    InsulationResistanceFirstValue = IMR;
                            if (double.TryParse(defaultData[691], out IMR))
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).
                                    InsulationResistanceSecondValue = IMR;
                            if (double.TryParse(defaultData[692], out IMR))
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).
                                    InsulationResistanceThirdValue = IMR;
                        }
                        if (isPerformPressControlRange)
                        {
                            double PCR = double.NaN;
                            if (double.TryParse(defaultData[100], out PCR))
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).
                                    PressureControlRangeLower = PCR;
                            if (double.TryParse(defaultData[99], out PCR))
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).
                                    PressureControlRangeUpper = PCR;
                            double pcvl = DataConverter.ICStringToDouble(defaultData[FN.压力测量范围UES]) -
                                          DataConverter.ICStringToDouble(defaultData[FN.压力测量范围LES]);
                            if (double.TryParse(defaultData[711], out PCR))
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).
                                    ToleranceOfPressureControlRangeLower = pcvl * PCR / 100;
                            if (double.TryParse(defaultData[712], out PCR))
                                (calibrationRecord.AsLeftData as JJG544_2011_TestData).
                                    ToleranceOfPressureControlRangeUpper = pcvl * PCR / 100;
                        }
                        calibrationRecord.AsLeftData.Calculate();
                        // When as-left data exists, its result is assigned last and so replaces
                        // the as-found result.
                        calibrationRecord.CalibrationInfo.CalibrationResult =
                            calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // Only synthesis and calculation failures land here; they are logged silently
                    // and the record continues to be saved with whatever was computed.
                    Cal2Logger.Instance.Exception(ex);
                }
                // The record is saved only after all fields and results are set; a failure in
                // anything above the inner try never reaches this line.
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // Each saved record number is appended in brackets followed by two spaces, for
                // example "[ABC1]  ", building a running list across imported rows.
                ImportRecordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The message box runs through the dispatcher, naming the row by its raw 记录号 field
                // (without the prefix) followed by the localized import failure text.
                this.DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format("{0} {1}", defaultData[FN.记录号],
                            LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                }));
                // The exception is logged after the message is queued, so every failed row
                // produces both a user message and a log entry.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        #endregion
    }
}
