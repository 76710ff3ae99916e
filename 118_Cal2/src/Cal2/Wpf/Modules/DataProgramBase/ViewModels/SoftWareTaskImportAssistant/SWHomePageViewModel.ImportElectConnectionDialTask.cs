/*
 * Imports one electric-contact pressure gauge task from a table of string fields, addressed by
 * fixed numeric index, into a CalibrationRecord, then computes the record and saves it.
 * ImportElectConncetionDialTask fills the UUT information and loads a UUT profile by a fixed key.
 * It switches calibration items on or off from a '|'-separated status field, and builds as-found
 * test data from upward and downward readings for each cycle; as-left data is built the same way
 * only in calibration mode. Both data sets can also receive contact switching points, are
 * converted by ISODataToJJGDataTransferHelper, stamped with pass or fail statuses for each item,
 * and calculated. The method uses shared class state (uutTypeList, RecordNoPrefix,
 * ImportRecordNos) and writes back to defaultData and to the global custom accuracy list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.EmbedTools;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Microsoft.Win32;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.Util;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    public partial class SWHomePageViewModel : EmbedToolViewModel
    {
        #region ElectConncetionDial

        /// <summary>
        /// 导入电接点压力表任务
        /// </summary>
        public void ImportElectConncetionDialTask(SELVENO2000HashTable defaultData, CalibrationRecord calibrationRecord)
        {
            // Almost every step sits inside this try. A parse failure, a missing lookup or a null
            // outside the inner handlers jumps to the catch at the end, which shows a message and
            // logs; the record is then not saved and its number is not added to ImportRecordNos.
            try
            {
                #region uut

                // The UUT info is created as ElectricContactPressureGaugeInfo. Every later "as
                // ElectricContactPressureGaugeInfo" cast reads this same instance back from
                // calibrationRecord.UUTInfo, so those casts depend on this assignment coming
                // first.
                calibrationRecord.UUTInfo = new ElectricContactPressureGaugeInfo();
                // Looks up the type with ID 100105 in the class-level uutTypeList. If nothing
                // matches, FirstOrDefault returns null and reading Name on the next line throws,
                // which the outer catch reports as a failed import.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100105).FirstOrDefault();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // Fields are read by fixed index: 7 is the factory number, 12 the sample number, 9
                // the model, 18 the manufacturer and 19 the manufacture date. Any change to the
                // source table layout must be matched here.
                calibrationRecord.UUTInfo.FactoryNo = defaultData[7];
                calibrationRecord.UUTInfo.SampleNo = defaultData[12];
                calibrationRecord.UUTInfo.Model = defaultData[9];
                calibrationRecord.UUTInfo.Manufacturer = defaultData[18];
                // DateTime.Parse uses the current culture and throws on empty or unparseable text
                // in field 19, which ends the whole import through the outer catch.
                calibrationRecord.UUTInfo.ManufactureDate = DateTime.Parse(defaultData[19]);
                // Customer comes from field 4. The lines after it parse fields 20 and 21 into
                // Range, with field 22 as the unit, and parse field 23 as the resolution. Field 22
                // is also the unit given to every calibration point built later.
                calibrationRecord.UUTInfo.Customer = defaultData[4];
                (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).Range = new PressureRange(double.Parse(defaultData[20]), double.Parse(defaultData[21]), defaultData[22]);
                (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).Resolution = double.Parse(defaultData[23]);
                (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).WorkMeidum = defaultData[90];
                // Field 25 is trimmed and compared exactly. '首次检定' (first verification) gives
                // FirstCalibration and '使用中检定' (in-service verification) gives
                // InServiceCalibration. Any other text, including an empty field, gives
                // FollowUpCalibration.
                switch (defaultData[25].ToString().Trim())
                {
                    case "首次检定":
                        (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).ServiceCondition = ServiceConditionType.FirstCalibration;
                        break;
                    case "使用中检定":
                        (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).ServiceCondition = ServiceConditionType.InServiceCalibration;
                        break;
                    default:
                        (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).ServiceCondition = ServiceConditionType.FollowUpCalibration;
                        break;
                }

                (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).SensorType = PressureSensorType.G;

                #region uutconfig

                // Loads the UUT profile by a fixed key, then passes it in a one-item collection to
                // CalibrationItemHelper.Init and to GlobalParamDAO.LoadCalibrationItemsSetting.
                // Both calls run before CalibrationItemList is read below, so the item list edited
                // afterwards is the one they have prepared.
                calibrationRecord.UUTConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetUUTProfile("C48082ED3C1742C6990FAB500E227320");
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });

                #endregion

                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                // Where(...).All(...) works as a for-each here: the lambda sets SelectedStatus and
                // returns true, so All visits every matching item, and nothing changes if no item
                // has the code. TappedChanges, ReadingError and HysteresisError start as joined,
                // so they stay on whenever field 360 cannot be used.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges")
                    .All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError")
                    .All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError")
                    .All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });

                #region 不同厂家压力表项目特殊处理

                // electricContactJudge holds the eight status words split from field 360. The
                // flags below record which item groups joined; later they decide which result
                // fields are read, which statuses are written, and whether switching points and
                // insulation values are imported.
                string[] electricContactJudge = null;
                bool isAllElectricContactTestJudge1 = false;
                bool isAllElectricContactTestJudge2_3 = false;
                bool isAllElectricContactTestJudge3 = false;
                bool isAllElectricContactTestJudge4 = false;
                bool isAllElectricContactTestJudge5 = false;
                bool isAllElectricContactTestJudge6 = false;
                bool isAllElectricContactTestJudge6_2 = false;
                bool isAllElectricContactTestJudge7 = false;
                bool isAllElectricContactTestJudge8 = false;
                bool isAllElectricContactTestJudge9 = false;

                // Field 360 is a '|'-separated list of statuses, one per item group. A field that
                // is empty or only whitespace leaves the array null, so no item is overridden and
                // every flag stays false.
                if (defaultData[360].Trim() != string.Empty)
                {
                    // Splitting keeps empty parts, so 'A||B' gives three parts. The number of
                    // parts decides what happens next: eight are used as they are, seven are
                    // extended by one, and any other count is discarded.
                    electricContactJudge = defaultData[360].Trim().Split('|');

                    // Eight parts need no change, so this branch is empty and the split array is
                    // used as it is.
                    if (electricContactJudge.Length == 8)
                    { }
                    else if (electricContactJudge.Length == 7)
                    {
                        // Seven parts get '|合格' (pass) appended, and the change is written back
                        // into defaultData itself before the field is split again. Example:
                        // 'A|B|C|D|E|F|G' becomes 'A|B|C|D|E|F|G|合格', which has eight parts, so
                        // the last item group counts as present.
                        defaultData[360] = defaultData[360] + "|合格";
                        electricContactJudge = defaultData[360].Trim().Split('|');
                    }
                    else
                        electricContactJudge = null;
                }

                // Any other part count ended with a null array, which skips the whole block. A
                // part takes part when it is exactly '合格' (pass), '不合格' (fail) or '检定中' (in
                // verification); any other text, including an empty part, sets the mapped items to
                // NeverCalibration and clears the matching flag.
                if (electricContactJudge != null)
                {
                    //第一项外观及基本参数是否检定，false=未检定
                    if ((electricContactJudge[0].Equals("合格") || electricContactJudge[0].Equals("不合格")) || electricContactJudge[0].Equals("检定中"))
                    {
                        // Part 0 controls three items together: AppearanceCheck (flag 1),
                        // IndicatorSmothness (flag 2_3) and ZeroError (flag 3). They cannot be
                        // turned on or off one by one from this field.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isAllElectricContactTestJudge1 = true;
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "IndicatorSmothness")
                           .All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isAllElectricContactTestJudge2_3 = true;
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ZeroError")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isAllElectricContactTestJudge3 = true;
                    }
                    else
                    {
                        // Part 0 had no recognised status, so all three items are set to
                        // NeverCalibration and their flags end false. Those groups' result fields
                        // are then ignored below.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isAllElectricContactTestJudge1 = false;
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "IndicatorSmothness")
                           .All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isAllElectricContactTestJudge2_3 = false;
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ZeroError")
                           .All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isAllElectricContactTestJudge3 = false;
                    }
                    //第二项密封试验
                    if ((electricContactJudge[1].Equals("合格") || electricContactJudge[1].Equals("不合格")) || electricContactJudge[1].Equals("检定中"))
                    {
                        // Part 1 maps to OtherCheck and flag 4. Flag 4 later decides whether
                        // fields 107 to 109 are read and written into three separate statuses.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "OtherCheck")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isAllElectricContactTestJudge4 = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "OtherCheck")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isAllElectricContactTestJudge4 = false;
                    }
                    //第四项回程误差、重复性及回差试验
                    if ((electricContactJudge[2].Equals("合格") || electricContactJudge[2].Equals("不合格")) || electricContactJudge[2].Equals("检定中"))
                    {
                        // Part 2 maps to ReadingError. This assignment overrides the default set
                        // earlier, so an unrecognised part 2 turns the item off even though it
                        // started as joined.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isAllElectricContactTestJudge5 = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isAllElectricContactTestJudge5 = false;
                    }
                    //第五项静压变化试验
                    if ((electricContactJudge[3].Equals("合格") || electricContactJudge[3].Equals("不合格")) || electricContactJudge[3].Equals("检定中"))
                    {
                        // Part 3 maps to HysteresisError and overrides its earlier default in the
                        // same way.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isAllElectricContactTestJudge6 = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isAllElectricContactTestJudge6 = false;
                    }
                    //第六项电接点压力表特有试验项目
                    if ((electricContactJudge[4].Equals("合格") || electricContactJudge[4].Equals("不合格")) || electricContactJudge[4].Equals("检定中"))
                    {
                        // Part 4 maps to TappedChanges and also overrides its earlier default.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isAllElectricContactTestJudge6_2 = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isAllElectricContactTestJudge6_2 = false;
                    }
                    //第七项电接点动作值
                    if ((electricContactJudge[5].Equals("合格") || electricContactJudge[5].Equals("不合格")) || electricContactJudge[5].Equals("检定中"))
                    {
                        // Part 5 maps to ElectricContactReadingError. Its flag 7 decides whether
                        // contact switching points are imported from fields 870 to 896.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ElectricContactReadingError")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isAllElectricContactTestJudge7 = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ElectricContactReadingError")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isAllElectricContactTestJudge7 = false;
                    }
                    //第八项绝缘电阻
                    if ((electricContactJudge[6].Equals("合格") || electricContactJudge[6].Equals("不合格")) || electricContactJudge[6].Equals("检定中"))
                    {
                        // Part 6 maps to InsulationResistance. Its flag 8 decides whether the
                        // numeric value in field 390 is stored on the test data.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationResistance")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isAllElectricContactTestJudge8 = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationResistance")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isAllElectricContactTestJudge8 = false;
                    }
                    //第九项耐电压性能
                    if ((electricContactJudge[7].Equals("合格") || electricContactJudge[7].Equals("不合格")) || electricContactJudge[7].Equals("检定中"))
                    {
                        // Part 7 maps to InsulationStrength, with flag 9 controlling field 391.
                        // When field 360 had seven parts, this part is the appended '合格', so the
                        // item joins.
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationStrength")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        isAllElectricContactTestJudge9 = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationStrength")
                            .All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        isAllElectricContactTestJudge9 = false;
                    }
                }

                #endregion

                (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).StopPin = bool.Parse(defaultData[30]);
                // Uncertainty is copied from field 11 as text. StopPin, just above, uses
                // bool.Parse on field 30, which accepts only 'true' or 'false' in any letter case
                // and throws otherwise. The accuracy built next is of verification level, and its
                // FSPercent is field 10 passed through RoundDouble45 with 7.
                calibrationRecord.UUTInfo.Uncertainty = defaultData[11];
                (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(defaultData[10], 7);
                // AccuracyStr is the text form of the accuracy just built, so it must come after
                // FSPercent is assigned.
                calibrationRecord.UUTInfo.AccuracyStr = (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).Accuracy.ToString();

                #region 压力表精度等级处理：用于区分不同单位的压力表

                // Checks whether FSPercent matches one of the configured dial gauge accuracy
                // grades within 1e-05. First throws when nothing matches, and the catch then
                // treats the value as new. Example: with 1.6 in the list, an FSPercent of 1.6
                // matches and nothing is saved, while 1.2 is appended to CustomAccuracyList.
                try
                {
                    // The abs(difference) < 1e-05 test allows for small floating-point
                    // differences. The match is only tested for: an exception from First is the
                    // signal that the grade is missing.
                    var per = (GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).Accuracy.FSPercent) < 1e-05).First();
                }
                catch
                {
                    (GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting).CustomAccuracyList.Add((calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).Accuracy.FSPercent);

                    // Writes the whole custom list, joined with ':' by JoinWithIC, to the
                    // 'CalSettings' store under CustomAccuracyList and DialPressureGauge, and Save
                    // persists it. Later imports see the new grade, because the in-memory list was
                    // updated first.
                    SystemSetDAO sys = new SystemSetDAO("", "CalSettings");
                    sys.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge",
                        ((GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting).CustomAccuracyList.ToArray()).JoinWithIC(":"));
                    sys.Save();
                }

                #endregion

                #endregion

                #region calRec

                // The record number is the class-level RecordNoPrefix followed by field 1. Field 1
                // is also the value the outer failure message shows, so a failed import can be
                // traced back to its row.
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + defaultData[1];
                calibrationRecord.CalibrationInfo.CertificateNo = defaultData[2];
                // int.Parse throws on empty or non-integer text in field 26, which ends the
                // import. The interval value, a fixed date-type code and the interval type list
                // feed DueDate. DueDate is counted from the CalibrationDate the record already
                // holds, because this method does not set it.
                calibrationRecord.CalibrationInfo.CalIntervalValue = int.Parse(defaultData[26]);
                calibrationRecord.CalibrationInfo.CalIntervalDateType = 30;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate,
                                                                                                                calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                                                                                                                calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                // Field 45 is parsed separately for the calibration info and for the UUT info, so
                // both received dates hold the same value.
                calibrationRecord.CalibrationInfo.ReceivedDate = DateTime.Parse(defaultData[45]);
                calibrationRecord.UUTInfo.ReceivedDate = DateTime.Parse(defaultData[45]);
                //标准器依据
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // When the profile lists industry norms, the first one supplies the code and
                    // name on the record, and every norm is wrapped as a SerializableIndustryNorm
                    // in a new list. With a null or empty list, these fields keep whatever they
                    // held before.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm sn = new SerializableIndustryNorm(item);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(sn);
                    }
                }

                // Only a JJG-standard profile sets BusinessType to Verification and copies
                // GlobalParam.Instance.IsCalibrationMode into JJGCalibrationMode. For other
                // standards, both keep their earlier values.
                if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

                    if (GlobalParam.Instance.IsCalibrationMode)
                    {
                        calibrationRecord.JJGCalibrationMode = true;
                    }
                    else
                    {
                        calibrationRecord.JJGCalibrationMode = false;
                    }
                }

                #endregion

                #region calRecProfile

                // One profile instance is built here and passed to both test data constructors
                // below. The contact set points imported later are also attached to it. Range is
                // the UUT's own range object, and IsTapping is turned on.
                var calibrationProfile = new ElectricContactPressureGaugeCalibrationProfile();
                calibrationProfile.Range = (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).Range;
                calibrationProfile.IsTapping = true;
                //get setpoints
                var datapointList = new List<double>();
                // Set points come from fields 410 to 425, so there are at most 16, and reading
                // stops at the first field that does not parse. Example: '-0.1', '0', '0.5', '1',
                // '' gives four points. The table order is kept, with no sorting.
                for (int t = 410; t < 426; t++)
                {
                    double numPoint = double.NaN;
                    if (double.TryParse(defaultData[t], out numPoint))
                        datapointList.Add(numPoint);
                    else
                        break;
                }
                // Zero counts as a non-negative set point. For -0.1, 0, 0.5 and 1 this gives
                // SetPointNumber 3 and NegativeSetPointNumber 1. NegativeSetPointNumber later
                // decides which positions are read in reverse.
                calibrationProfile.SetPointNumber = datapointList.Where(t => t >= 0).Count();
                calibrationProfile.NegativeSetPointNumber = datapointList.Where(t => t < 0).Count();

                // Profile points keep table order, each value rounded by RoundDouble45 to 7, with
                // sequence numbers starting at 1.
                calibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                for (int i = 0; i < datapointList.Count; i++)
                {
                    var point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(datapointList[i], 7));
                    point.SequenceNumber = i + 1;
                    calibrationProfile.Points.Add(point);
                }
                // Cycles is parsed from field 31. The loop below parses the same field again on
                // every pass, so the profile and the data agree on the cycle count.
                calibrationProfile.Cycles = int.Parse(defaultData[31]);

                #endregion

                #region asFoundData

                // Both test data objects are built from the same UUT info, the same profile and
                // the same dial gauge accuracy settings. The as-left one is discarded after the
                // loop unless calibration mode is on.
                calibrationRecord.AsFoundData = new ElectricContactPressureGauge_TestData(calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting);
                calibrationRecord.AsLeftData = new ElectricContactPressureGauge_TestData(calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting);

                ObservableCollection<DialPressureGaugeSetPointData> pointListAsFounds = new ObservableCollection<DialPressureGaugeSetPointData>();
                ObservableCollection<DialPressureGaugeSetPointData> pointListAsLefts = new ObservableCollection<DialPressureGaugeSetPointData>();
                // 430 is the base index of the reading block. Relative to it, set points are at
                // -20 (fields 410 and up), loaded readings at +index2 + j*20 + cycle*40, unloaded
                // readings 40 further on, and the second term of the fallback sum 120 further on.
                int nextStart1 = 430;

                // Each cycle makes two passes. j = 0 builds the upward series and j = 1 the
                // downward series, each with one entry per set point.
                for (int cycle = 0; cycle < int.Parse(defaultData[31]); cycle++)
                {
                    #region 添加第二组及以上

                    for (int j = 0; j < 2; j++)
                    {
                        #region 添加电接点测试点

                        // Fresh lists for each pass hold that pass's entries. They are appended to
                        // SourcePressureData only after the pass, in the order the pass needs.
                        pointListAsFounds = new ObservableCollection<DialPressureGaugeSetPointData>();
                        pointListAsLefts = new ObservableCollection<DialPressureGaugeSetPointData>();

                        // Visits every parsed set point. The first NegativeSetPointNumber
                        // positions take the negative branch, and the rest take the positive
                        // branch.
                        for (int i = 0; i < datapointList.Count; i++)
                        {
                            int index2 = 0;
                            int temp = calibrationProfile.NegativeSetPointNumber;
                            // Negative set points are read in reverse order: index2 =
                            // NegativeSetPointNumber - i - 1. With two negative points, i = 0
                            // reads offset 1 and i = 1 reads offset 0. Apart from this index, both
                            // branches do the same work.
                            if (i < calibrationProfile.NegativeSetPointNumber)
                            {
                                index2 = temp - i - 1;
                                var point = new CalibrationPointInfo();
                                point.SequenceNumber = i + 1;
                                point.Unit = defaultData[22];
                                // The set point is parsed again from field 410 + index2 and then
                                // rounded. The list built earlier is not reused, so this parse
                                // throws only if the field has changed since then.
                                point.SetPoint = double.Parse(defaultData[nextStart1 - 20 + index2]);
                                point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);

                                // Each table position gives two entries that share one
                                // CalibrationPointInfo: one owned by AsFoundData and one owned by
                                // AsLeftData.
                                var deviceSetPointData = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                var deviceSetPointData_AsLeft = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                // Upward entries get i + 1, and downward entries get 2 * count -
                                // i. With four points, upward is 1 to 4 and downward i = 0..3
                                // gives 8, 7, 6, 5. The downward list is appended in reverse
                                // later, so its numbers arrive as 5 to 8.
                                if (j == 0)
                                {
                                    deviceSetPointData.SequenceNumber = i + 1;
                                    deviceSetPointData_AsLeft.SequenceNumber = i + 1;
                                }
                                else
                                {
                                    deviceSetPointData.SequenceNumber = 2 * datapointList.Count - i;
                                    deviceSetPointData_AsLeft.SequenceNumber = 2 * datapointList.Count - i;
                                }

                                // CycleIndex is 1-based: the first cycle is 1.
                                deviceSetPointData.CycleIndex = cycle + 1;
                                deviceSetPointData.CalibrationPoint = point;
                                deviceSetPointData_AsLeft.CycleIndex = cycle + 1;
                                deviceSetPointData_AsLeft.CalibrationPoint = point;

                                // RefValue is the unrounded value of the same field as the set
                                // point, so it can differ from SetPoint beyond the seventh digit.
                                // The NaN branch can only run if that field fails to parse, and
                                // the double.Parse just above would already have thrown in that
                                // case.
                                double pointValue = double.NaN;
                                if (double.TryParse(defaultData[nextStart1 - 20 + index2], out pointValue))
                                {
                                    deviceSetPointData.RefValue = pointValue;
                                    deviceSetPointData_AsLeft.RefValue = pointValue;
                                }
                                else
                                {
                                    deviceSetPointData.RefValue = double.NaN;
                                    deviceSetPointData_AsLeft.RefValue = double.NaN;
                                }
                                // The loaded reading is field 430 + index2 + j*20 + cycle*40.
                                // Example: cycle 0, downward pass j = 1, index2 = 2 reads field
                                // 452. Text that does not parse stores NaN and does not stop the
                                // import.
                                if (double.TryParse(defaultData[nextStart1 + index2 + j * 20 + cycle * 40], out pointValue))//电接点压力表被检表载荷后示值
                                {
                                    deviceSetPointData.TappedUUTValue = pointValue;
                                    deviceSetPointData_AsLeft.TappedUUTValue = pointValue;
                                }
                                else
                                {
                                    deviceSetPointData.TappedUUTValue = double.NaN;
                                    deviceSetPointData_AsLeft.TappedUUTValue = double.NaN;
                                }

                                // The try only guards the fallback parse below; if that fails, the
                                // empty catch leaves NotTappedUUTValue as the constructor set it.
                                try
                                {
                                    // The unloaded reading is 40 past the loaded one, at 470 +
                                    // index2 + j*20 + cycle*40. For cycle 0, j = 1, index2 = 2
                                    // this is field 492.
                                    if (double.TryParse(defaultData[nextStart1 + 40 + index2 + j * 20 + cycle * 40], out pointValue))//电接点压力表被检表卸载荷后示值
                                    {
                                        deviceSetPointData.NotTappedUUTValue = pointValue;
                                        deviceSetPointData_AsLeft.NotTappedUUTValue = pointValue;
                                    }
                                    else//采样太极系统
                                    {
                                        // When the unloaded field does not parse, the value is the
                                        // loaded reading plus field 550 + index2 + j*20 +
                                        // cycle*40. For the same example, that is field 452 plus
                                        // field 572.
                                        deviceSetPointData.NotTappedUUTValue = double.Parse(defaultData[nextStart1 + index2 + j * 20 + cycle * 40])
                                            + double.Parse(defaultData[nextStart1 + 120 + index2 + j * 20 + cycle * 40]);
                                        deviceSetPointData_AsLeft.NotTappedUUTValue = double.Parse(defaultData[nextStart1 + index2 + j * 20 + cycle * 40])
                                            + double.Parse(defaultData[nextStart1 + 120 + index2 + j * 20 + cycle * 40]);
                                    }
                                }
                                catch
                                { }

                                // Entries are added only after all their values are set, in
                                // set-point order for the current pass.
                                pointListAsFounds.Add(deviceSetPointData);
                                pointListAsLefts.Add(deviceSetPointData_AsLeft);
                            }
                            else
                            {
                                // Non-negative set points, zero included, read the table at their
                                // own position i.
                                index2 = i;
                                var point = new CalibrationPointInfo();
                                point.SequenceNumber = i + 1;
                                point.Unit = defaultData[22];
                                point.SetPoint = double.Parse(defaultData[nextStart1 - 20 + index2]);
                                point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);

                                var deviceSetPointData = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                var deviceSetPointData_AsLeft = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                if (j == 0)
                                {
                                    deviceSetPointData.SequenceNumber = i + 1;
                                    deviceSetPointData_AsLeft.SequenceNumber = i + 1;
                                }
                                else
                                {
                                    deviceSetPointData.SequenceNumber = 2 * datapointList.Count - i;
                                    deviceSetPointData_AsLeft.SequenceNumber = 2 * datapointList.Count - i;
                                }

                                deviceSetPointData.CycleIndex = cycle + 1;
                                deviceSetPointData.CalibrationPoint = point;
                                deviceSetPointData_AsLeft.CycleIndex = cycle + 1;
                                deviceSetPointData_AsLeft.CalibrationPoint = point;

                                double pointValue = double.NaN;
                                // As in the negative branch, RefValue is the unrounded field
                                // value, and it is NaN only when that field fails to parse.
                                if (double.TryParse(defaultData[nextStart1 - 20 + index2], out pointValue))
                                {
                                    deviceSetPointData.RefValue = pointValue;
                                    deviceSetPointData_AsLeft.RefValue = pointValue;
                                }
                                else
                                {
                                    deviceSetPointData.RefValue = double.NaN;
                                    deviceSetPointData_AsLeft.RefValue = double.NaN;
                                }
                                // Same offsets with index2 = i. With no negative points and four
                                // points, the upward pass of cycle 1 reads loaded values from
                                // fields 470 to 473.
                                if (double.TryParse(defaultData[nextStart1 + index2 + j * 20 + cycle * 40], out pointValue))//电接点压力表被检表载荷后示值
                                {
                                    deviceSetPointData.TappedUUTValue = pointValue;
                                    deviceSetPointData_AsLeft.TappedUUTValue = pointValue;
                                }
                                else
                                {
                                    deviceSetPointData.TappedUUTValue = double.NaN;
                                    deviceSetPointData_AsLeft.TappedUUTValue = double.NaN;
                                }
                                try
                                {
                                    // The unloaded value is read 40 fields further on, with the
                                    // same sum fallback and silent catch as the negative branch.
                                    if (double.TryParse(defaultData[nextStart1 + 40 + index2 + j * 20 + cycle * 40], out pointValue))//电接点压力表被检表卸载荷后示值
                                    {
                                        deviceSetPointData.NotTappedUUTValue = pointValue;
                                        deviceSetPointData_AsLeft.NotTappedUUTValue = pointValue;
                                    }
                                    else//采样太极系统
                                    {
                                        deviceSetPointData.NotTappedUUTValue = double.Parse(defaultData[nextStart1 + index2 + j * 20 + cycle * 40])
                                           + double.Parse(defaultData[nextStart1 + 120 + index2 + j * 20 + cycle * 40]);

                                        deviceSetPointData_AsLeft.NotTappedUUTValue = double.Parse(defaultData[nextStart1 + index2 + j * 20 + cycle * 40])
                                           + double.Parse(defaultData[nextStart1 + 120 + index2 + j * 20 + cycle * 40]);
                                    }
                                }
                                catch
                                { }
                                // Both the as-found and the as-left entry are added for every
                                // position; whether the as-left one is used is decided when the
                                // lists are appended.
                                pointListAsFounds.Add(deviceSetPointData);
                                pointListAsLefts.Add(deviceSetPointData_AsLeft);
                            }
                        }

                        #endregion

                        // The as-found profile's division method is set to Symmetric on every
                        // pass; the value is the same each time.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                        // Upward lists are appended in order, and downward lists from the last
                        // entry back to the first, so each cycle's data runs up through the set
                        // points and back down. As-left entries are added only in calibration
                        // mode, in the same step as their as-found partners, which keeps the two
                        // sequences aligned.
                        if (j == 0)
                        {
                            for (int index3 = 0; index3 < pointListAsFounds.Count; index3++)
                            {
                                (calibrationRecord.AsFoundData as ElectricContactPressureGauge_TestData).SourcePressureData.Add(pointListAsFounds[index3]);
                                if (GlobalParam.Instance.IsCalibrationMode)
                                    (calibrationRecord.AsLeftData as ElectricContactPressureGauge_TestData).SourcePressureData.Add(pointListAsLefts[index3]);
                            }
                        }
                        else
                        {
                            // index4 runs from Count - 1 down to 0. For four points, this appends
                            // sequence numbers 5, 6, 7 and 8, which belong to points 4, 3, 2 and
                            // 1.
                            for (int index4 = pointListAsFounds.Count - 1; index4 > -1; index4--)
                            {
                                (calibrationRecord.AsFoundData as ElectricContactPressureGauge_TestData).SourcePressureData.Add(pointListAsFounds[index4]);
                                if (GlobalParam.Instance.IsCalibrationMode)
                                    (calibrationRecord.AsLeftData as ElectricContactPressureGauge_TestData).SourcePressureData.Add(pointListAsLefts[index4]);
                            }
                        }
                    }

                    #endregion
                }

                // Outside calibration mode, AsLeftData is discarded here. The null check skips the
                // whole as-left block below, and only the as-found result reaches the record.
                if (!GlobalParam.Instance.IsCalibrationMode)
                {
                    calibrationRecord.AsLeftData = null;
                }

                #endregion

                #region 不同厂家压力表项目其他特殊处理

                // Post-processing has its own try. Any exception is logged and the method still
                // saves the record afterwards, possibly with the transform not done or some
                // statuses not set.
                try
                {
                    // Each pass flag is read from its own field only when its group joined. Only
                    // the exact text '不合格' (fail) makes a flag false; any other value, including
                    // an empty field, counts as passed.
                    bool isPassAppearanceCheck = false;
                    bool isPassFirstItem = false;
                    bool isPassSecondItem = false;
                    bool isPassThirdItem = false;
                    bool isPassFourthItem = false;
                    bool isPassIndicatorSmothnessItem = false;

                    bool isPassElectricContactFirstItem = false;
                    bool isPassElectricContactSecondItem = false;
                    bool isPassElectricContactThirdItem = false;

                    bool isPassInsulationStrengthItem = false;

                    // Group 1 reads field 68 for the appearance check and fields 363, 364 and 365
                    // for the first three items.
                    if (isAllElectricContactTestJudge1)
                    {
                        if (defaultData[68].Equals("不合格"))
                            isPassAppearanceCheck = false;
                        else
                            isPassAppearanceCheck = true;

                        if (defaultData[363].Equals("不合格"))
                            isPassFirstItem = false;
                        else
                            isPassFirstItem = true;

                        if (defaultData[364].Equals("不合格"))
                            isPassSecondItem = false;
                        else
                            isPassSecondItem = true;

                        if (defaultData[365].Equals("不合格"))
                            isPassThirdItem = false;
                        else
                            isPassThirdItem = true;
                    }

                    // Group 4 reads fields 107, 108 and 109. They are later written to the
                    // OxygenPressureGauge, TestIndicatorGauge and DoubleIndicator statuses, in
                    // that order.
                    if (isAllElectricContactTestJudge4)
                    {
                        if (defaultData[107].Equals("不合格"))
                            isPassElectricContactFirstItem = false;
                        else
                            isPassElectricContactFirstItem = true;

                        if (defaultData[108].Equals("不合格"))
                            isPassElectricContactSecondItem = false;
                        else
                            isPassElectricContactSecondItem = true;

                        if (defaultData[109].Equals("不合格"))
                            isPassElectricContactThirdItem = false;
                        else
                            isPassElectricContactThirdItem = true;
                    }
                    // Field 104 gives the indicator smoothness result, read only when part 0 of
                    // field 360 joined.
                    if (isAllElectricContactTestJudge2_3)
                    {
                        if (defaultData[104].Equals("不合格"))
                            isPassIndicatorSmothnessItem = false;
                        else
                            isPassIndicatorSmothnessItem = true;
                    }
                    // Field 105 gives the zero error result, under the same gate.
                    if (isAllElectricContactTestJudge3)
                    {
                        if (defaultData[105].Equals("不合格"))
                            isPassFourthItem = false;
                        else
                            isPassFourthItem = true;
                    }

                    // Field 391 gives the insulation strength result, read only when part 7
                    // joined.
                    if (isAllElectricContactTestJudge9)
                    {
                        if (defaultData[391].ToString() == "不合格")
                            isPassInsulationStrengthItem = false;
                        else
                            isPassInsulationStrengthItem = true;
                    }

                    // The as-found block and the as-left block below do the same steps on their
                    // own data: import contact switching points, convert to JJG test data, stamp
                    // the item statuses and calculate.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        #region 工艺变更：电接点压力表部分 保存电接点压力表自校表检定数据 02-15

                        try
                        {
                            // Switching points are imported only when part 5 of field 360 joined.
                            // If field 381 contains '直接作用式' (direct-acting), the type is
                            // DirectOperated; any other text gives OptimizedMagnetism. In this
                            // branch the adjust type is always ThreeAdjustment.
                            if (isAllElectricContactTestJudge7)
                            {
                                if (defaultData[381].Contains("直接作用式"))
                                    (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).InstrumentType = ElectricContactPressureGaugeType.DirectOperated;
                                else
                                    (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).InstrumentType = ElectricContactPressureGaugeType.OptimizedMagnetism;

                                (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.ThreeAdjustment;

                                var deviceLower = new ObservableCollection<CalibrationPointInfo>();
                                var deviceLowerItem = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
                                // Each block of switching data holds two set points at its start,
                                // two upward switching values 5 fields further on, and two
                                // downward values 10 further on.
                                int electricContactBeginIndex = 870;

                                // Field 377 selects the block. '上限值检定' (upper limit) reads
                                // 870-871, 875-876 and 880-881, and '下限值检定' (lower limit) reads
                                // 885-886, 890-891 and 895-896. Any other text reads both blocks,
                                // lower first with sequence numbers 1 and 2, then upper with 3 and
                                // 4.
                                switch (defaultData[377])
                                {
                                    case "上限值检定":
                                        electricContactBeginIndex = 870;
                                        for (int i = 0; i < 2; i++)
                                        {
                                            var point = new CalibrationPointInfo();
                                            point.SequenceNumber = i + 1;
                                            // Contact points use the UUT unit from field 22, like
                                            // the pressure points.
                                            point.Unit = defaultData[22];
                                            point.SetPoint = double.Parse(defaultData[electricContactBeginIndex + i]);
                                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                            deviceLower.Add(point);

                                            // Each entry is built from the point just added to
                                            // deviceLower and then given that same point as
                                            // CalibrationPoint. BindingSetPoint holds the rounded
                                            // set point as text.
                                            var deviceSetPointData = new ElectricContactPressureGaugeSetPointData(calibrationRecord.AsFoundData, deviceLower[deviceLower.Count - 1]);
                                            deviceSetPointData.CalibrationPoint = point;
                                            deviceSetPointData.CalibrationPoint.BindingSetPoint = point.SetPoint.ToString();
                                            deviceSetPointData.SequenceNumber = i + 1;
                                            deviceSetPointData.AscSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 5 + i]);
                                            deviceSetPointData.DescSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 10 + i]);
                                            deviceLowerItem.Add(deviceSetPointData);
                                        }
                                        // In upper-limit mode the same collection also becomes the
                                        // profile's upper-limit set points.
                                        calibrationProfile.ElectricContactUpperLimitSetPoints = deviceLower;
                                        break;
                                    // Lower-limit mode reads the 885 block and does not touch the
                                    // profile's upper-limit list.
                                    case "下限值检定":
                                        electricContactBeginIndex = 885;
                                        for (int i = 0; i < 2; i++)
                                        {
                                            var point = new CalibrationPointInfo();
                                            point.SequenceNumber = i + 1;
                                            point.Unit = defaultData[22];
                                            point.SetPoint = double.Parse(defaultData[electricContactBeginIndex + i]);
                                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                            deviceLower.Add(point);

                                            var deviceSetPointData = new ElectricContactPressureGaugeSetPointData(calibrationRecord.AsFoundData, deviceLower[deviceLower.Count - 1]);
                                            deviceSetPointData.CalibrationPoint = point;
                                            deviceSetPointData.CalibrationPoint.BindingSetPoint = point.SetPoint.ToString();
                                            deviceSetPointData.SequenceNumber = i + 1;
                                            deviceSetPointData.AscSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 5 + i]);
                                            deviceSetPointData.DescSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 10 + i]);
                                            deviceLowerItem.Add(deviceSetPointData);
                                        }
                                        break;
                                    default:
                                        electricContactBeginIndex = 885;
                                        for (int i = 0; i < 2; i++)
                                        {
                                            var point = new CalibrationPointInfo();
                                            point.SequenceNumber = i + 1;
                                            point.Unit = defaultData[22];
                                            point.SetPoint = double.Parse(defaultData[electricContactBeginIndex + i]);
                                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                            deviceLower.Add(point);

                                            var deviceSetPointData = new ElectricContactPressureGaugeSetPointData(calibrationRecord.AsFoundData, deviceLower[deviceLower.Count - 1]);
                                            deviceSetPointData.CalibrationPoint = point;
                                            deviceSetPointData.CalibrationPoint.BindingSetPoint = point.SetPoint.ToString();
                                            deviceSetPointData.SequenceNumber = i + 1;
                                            deviceSetPointData.AscSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 5 + i]);
                                            deviceSetPointData.DescSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 10 + i]);
                                            deviceLowerItem.Add(deviceSetPointData);
                                        }

                                        // In the combined case a new upper-limit list is created
                                        // and filled with only the two upper points, while
                                        // deviceLower keeps all four points.
                                        calibrationProfile.ElectricContactUpperLimitSetPoints = new ObservableCollection<CalibrationPointInfo>();
                                        electricContactBeginIndex = 870;

                                        for (int i = 0; i < 2; i++)
                                        {
                                            var point = new CalibrationPointInfo();
                                            // The upper points follow the two lower ones, so they
                                            // are numbered 3 and 4.
                                            point.SequenceNumber = i + 1 + 2;
                                            point.Unit = defaultData[22];
                                            point.SetPoint = double.Parse(defaultData[electricContactBeginIndex + i]);
                                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                            deviceLower.Add(point);

                                            var deviceSetPointData = new ElectricContactPressureGaugeSetPointData(calibrationRecord.AsFoundData, deviceLower[deviceLower.Count - 1]);
                                            deviceSetPointData.CalibrationPoint = point;
                                            deviceSetPointData.CalibrationPoint.BindingSetPoint = point.SetPoint.ToString();
                                            deviceSetPointData.SequenceNumber = i + 1 + 2;
                                            deviceSetPointData.AscSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 5 + i]);
                                            deviceSetPointData.DescSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 10 + i]);
                                            deviceLowerItem.Add(deviceSetPointData);
                                            calibrationProfile.ElectricContactUpperLimitSetPoints.Add(point);
                                        }
                                        break;
                                }

                                // After a completed switch the list holds two or four entries. The
                                // shared profile is then flagged for contact testing and given all
                                // the contact set points, and each entry is added to
                                // SourceElectricContactData. A parse failure inside the switch
                                // goes to the catch before this point, so no entries are added,
                                // although InstrumentType has already been set.
                                if (deviceLowerItem != null && deviceLowerItem.Count > 0)
                                {
                                    calibrationProfile.EnableElectricContactPointTestItem = true;
                                    calibrationProfile.ElectricContactSetPoints = deviceLower;

                                    foreach (var electricItem in deviceLowerItem)
                                    {
                                        (calibrationRecord.AsFoundData as ElectricContactPressureGauge_TestData).SourceElectricContactData.Add(electricItem);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors while importing switching points are logged, and as-found
                            // processing continues without them.
                            Cal2Logger.Instance.Exception(ex);
                        }

                        #endregion

                        // The record's UUT info is attached before the conversion.
                        // GetTransformTestData also receives the profile configuration, and its
                        // result replaces AsFoundData; any error text goes into errMsg.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        var errMsg = string.Empty;
                        calibrationRecord.AsFoundData = ISODataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration, ref errMsg);

                        // Statuses are written on the converted object, cast as
                        // JJG52_2013_TestIemData, so they must come after the conversion. Each
                        // status is written only when its group joined; otherwise it keeps the
                        // value the conversion produced.
                        if (isAllElectricContactTestJudge1)
                        {
                            if (isPassAppearanceCheck)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;

                            if (isPassFirstItem)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassFirstItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isPassSecondItem)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassSecondItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isPassThirdItem)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassThirdItem = CalibrationRecordTestItemStatus.UnPass;
                        }
                        // The two paired checks act as an if/else. With flag 3 set, ZeroError is
                        // Pass unless field 105 held '不合格', in which case it is UnPass; without
                        // flag 3, nothing is written.
                        if (isAllElectricContactTestJudge3 && isPassFourthItem)
                            (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassZeroError = CalibrationRecordTestItemStatus.Pass;
                        if (isAllElectricContactTestJudge3 && !isPassFourthItem)
                            (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassZeroError = CalibrationRecordTestItemStatus.UnPass;

                        // Indicator smoothness follows the same paired pattern, gated by flag 2_3
                        // and field 104.
                        if (isAllElectricContactTestJudge2_3 && isPassIndicatorSmothnessItem)
                            (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.Pass;
                        if (isAllElectricContactTestJudge2_3 && !isPassIndicatorSmothnessItem)
                            (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.UnPass;

                        // Group 4 results go into three separately named statuses, taken from
                        // fields 107, 108 and 109 in order.
                        if (isAllElectricContactTestJudge4)
                        {
                            if (isPassElectricContactFirstItem)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isPassElectricContactSecondItem)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isPassElectricContactThirdItem)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.UnPass;
                        }

                        // Insulation strength is written only when part 7 joined, from field 391.
                        if (isAllElectricContactTestJudge9)
                        {
                            if (isPassInsulationStrengthItem)
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.UnPass;
                        }

                        //电接点压力表--绝缘电阻数值一栏专门存储
                        if (isAllElectricContactTestJudge8)
                        {
                            // Insulation resistance is stored as a number only when field 390
                            // parses; otherwise it keeps the value the conversion set.
                            double insulationResistanceValue = 0;
                            if (double.TryParse(defaultData[390].ToString(), out insulationResistanceValue))
                                (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).InsulationResistanceValue = insulationResistanceValue;
                        }

                        // Calculate runs after every input is in place, and its TestResult becomes
                        // the record's result. In calibration mode, the as-left block overwrites
                        // that result.
                        calibrationRecord.AsFoundData.Calculate();

                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }

                    // This data is non-null only in calibration mode, because AsLeftData was
                    // cleared otherwise.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        #region 工艺变更：电接点压力表部分 保存电接点压力表自校表检定数据 02-15

                        try
                        {
                            // Repeats the switching import for the as-left data. InstrumentType
                            // and the adjust type are set again to the same values.
                            if (isAllElectricContactTestJudge7)
                            {
                                if (defaultData[381].Contains("直接作用式"))
                                    (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).InstrumentType = ElectricContactPressureGaugeType.DirectOperated;
                                else
                                    (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).InstrumentType = ElectricContactPressureGaugeType.OptimizedMagnetism;

                                (calibrationRecord.UUTInfo as ElectricContactPressureGaugeInfo).ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.ThreeAdjustment;

                                var deviceLower = new ObservableCollection<CalibrationPointInfo>();
                                var deviceLowerItem = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
                                int electricContactBeginIndex = 870;

                                // Field 377 selects the same blocks as in the as-found block: 870
                                // for upper limit, 885 for lower limit, and both for any other
                                // text.
                                switch (defaultData[377])
                                {
                                    case "上限值检定":
                                        electricContactBeginIndex = 870;
                                        for (int i = 0; i < 2; i++)
                                        {
                                            var point = new CalibrationPointInfo();
                                            point.SequenceNumber = i + 1;
                                            point.Unit = defaultData[22];
                                            point.SetPoint = double.Parse(defaultData[electricContactBeginIndex + i]);
                                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                            deviceLower.Add(point);

                                            var deviceSetPointData = new ElectricContactPressureGaugeSetPointData(calibrationRecord.AsFoundData, deviceLower[deviceLower.Count - 1]);
                                            deviceSetPointData.CalibrationPoint = point;
                                            deviceSetPointData.CalibrationPoint.BindingSetPoint = point.SetPoint.ToString();
                                            deviceSetPointData.SequenceNumber = i + 1;
                                            deviceSetPointData.AscSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 5 + i]);
                                            deviceSetPointData.DescSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 10 + i]);
                                            deviceLowerItem.Add(deviceSetPointData);
                                        }
                                        calibrationProfile.ElectricContactUpperLimitSetPoints = deviceLower;
                                        break;
                                    case "下限值检定":
                                        electricContactBeginIndex = 885;
                                        for (int i = 0; i < 2; i++)
                                        {
                                            var point = new CalibrationPointInfo();
                                            point.SequenceNumber = i + 1;
                                            point.Unit = defaultData[22];
                                            point.SetPoint = double.Parse(defaultData[electricContactBeginIndex + i]);
                                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                            deviceLower.Add(point);

                                            var deviceSetPointData = new ElectricContactPressureGaugeSetPointData(calibrationRecord.AsFoundData, deviceLower[deviceLower.Count - 1]);
                                            deviceSetPointData.CalibrationPoint = point;
                                            deviceSetPointData.CalibrationPoint.BindingSetPoint = point.SetPoint.ToString();
                                            deviceSetPointData.SequenceNumber = i + 1;
                                            deviceSetPointData.AscSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 5 + i]);
                                            deviceSetPointData.DescSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 10 + i]);
                                            deviceLowerItem.Add(deviceSetPointData);
                                        }
                                        break;
                                    default:
                                        electricContactBeginIndex = 885;
                                        for (int i = 0; i < 2; i++)
                                        {
                                            var point = new CalibrationPointInfo();
                                            point.SequenceNumber = i + 1;
                                            point.Unit = defaultData[22];
                                            point.SetPoint = double.Parse(defaultData[electricContactBeginIndex + i]);
                                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                            deviceLower.Add(point);

                                            var deviceSetPointData = new ElectricContactPressureGaugeSetPointData(calibrationRecord.AsLeftData, deviceLower[deviceLower.Count - 1]);
                                            deviceSetPointData.CalibrationPoint = point;
                                            deviceSetPointData.CalibrationPoint.BindingSetPoint = point.SetPoint.ToString();
                                            deviceSetPointData.SequenceNumber = i + 1;
                                            deviceSetPointData.AscSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 5 + i]);
                                            deviceSetPointData.DescSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 10 + i]);
                                            deviceLowerItem.Add(deviceSetPointData);
                                        }

                                        // The combined case replaces the shared profile's
                                        // upper-limit list again, with the same two upper points.
                                        calibrationProfile.ElectricContactUpperLimitSetPoints = new ObservableCollection<CalibrationPointInfo>();
                                        electricContactBeginIndex = 870;

                                        for (int i = 0; i < 2; i++)
                                        {
                                            var point = new CalibrationPointInfo();
                                            point.SequenceNumber = i + 1 + 2;
                                            point.Unit = defaultData[22];
                                            point.SetPoint = double.Parse(defaultData[electricContactBeginIndex + i]);
                                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                                            deviceLower.Add(point);

                                            var deviceSetPointData = new ElectricContactPressureGaugeSetPointData(calibrationRecord.AsLeftData, deviceLower[deviceLower.Count - 1]);
                                            deviceSetPointData.CalibrationPoint = point;
                                            deviceSetPointData.CalibrationPoint.BindingSetPoint = point.SetPoint.ToString();
                                            deviceSetPointData.SequenceNumber = i + 1 + 2;
                                            deviceSetPointData.AscSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 5 + i]);
                                            deviceSetPointData.DescSwitchingValue = double.Parse(defaultData[electricContactBeginIndex + 10 + i]);
                                            deviceLowerItem.Add(deviceSetPointData);
                                            calibrationProfile.ElectricContactUpperLimitSetPoints.Add(point);
                                        }
                                        break;
                                }

                                // Only SourceElectricContactData is filled here. The profile's
                                // contact flag and contact set points are set only in the as-found
                                // block.
                                if (deviceLowerItem != null && deviceLowerItem.Count > 0)
                                {
                                    foreach (var electricItem in deviceLowerItem)
                                    {
                                        (calibrationRecord.AsLeftData as ElectricContactPressureGauge_TestData).SourceElectricContactData.Add(electricItem);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // As in the as-found block, a switching-point error is logged and
                            // as-left processing continues.
                            Cal2Logger.Instance.Exception(ex);
                        }

                        #endregion

                        // As for the as-found data, the UUT info is attached, the data is
                        // converted, and AsLeftData is replaced with the result.
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        var errMsg = string.Empty;
                        calibrationRecord.AsLeftData = ISODataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsLeftData, calibrationRecord.UUTConfiguration, ref errMsg);

                        // The same flags and pass values are stamped here, so the as-left and
                        // as-found data report the same results for the items read from the table.
                        if (isAllElectricContactTestJudge1)
                        {
                            if (isPassAppearanceCheck)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;

                            if (isPassFirstItem)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassFirstItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isPassSecondItem)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassSecondItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isPassThirdItem)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassThirdItem = CalibrationRecordTestItemStatus.UnPass;
                        }

                        if (isAllElectricContactTestJudge3 && isPassFourthItem)
                            (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassZeroError = CalibrationRecordTestItemStatus.Pass;

                        if (isAllElectricContactTestJudge3 && !isPassFourthItem)
                            (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassZeroError = CalibrationRecordTestItemStatus.UnPass;

                        if (isAllElectricContactTestJudge2_3 && isPassIndicatorSmothnessItem)
                            (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.Pass;

                        if (isAllElectricContactTestJudge2_3 && !isPassIndicatorSmothnessItem)
                            (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.UnPass;

                        if (isAllElectricContactTestJudge4)
                        {
                            if (isPassElectricContactFirstItem)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isPassElectricContactSecondItem)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.UnPass;

                            if (isPassElectricContactThirdItem)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.UnPass;
                        }

                        if (isAllElectricContactTestJudge9)
                        {
                            if (isPassInsulationStrengthItem)
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.UnPass;
                        }

                        //电接点压力表--绝缘电阻数值一栏专门存储
                        if (isAllElectricContactTestJudge8)
                        {
                            // Insulation resistance from field 390 is stored only when it parses,
                            // as in the as-found block.
                            double insulationResistanceValue = 0;
                            if (double.TryParse(defaultData[390].ToString(), out insulationResistanceValue))
                                (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).InsulationResistanceValue = insulationResistanceValue;
                        }

                        // Calculated last, so in calibration mode the record's CalibrationResult
                        // comes from the as-left data.
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }

                    #endregion
                }
                catch (Exception ex)
                {
                    // Post-processing errors are only logged, and execution goes on to save the
                    // record.
                    Cal2Logger.Instance.Exception(ex);
                }

                // Saves the record even if post-processing failed. It is skipped only by an
                // exception thrown before this point; an exception from the save itself is handled
                // by the outer catch.
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                // Appends the record number in brackets, followed by two spaces, to the shared
                // ImportRecordNos. Example: prefix 'R' and field 1 '0012' add '[R0012]  '.
                ImportRecordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The message shows field 1 and the localized failure text, then the exception is
                // logged. After this, the method returns without saving, and other imports using
                // the same class state can continue.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    string.Format("{0} {1}", defaultData[1], LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(ex);
            }
        }

        #endregion

    }
}
