/*
 * Builds one pressure transmitter calibration record from a single imported task row and saves it.
 * The row is a SELVENO2000HashTable read by numeric field position. The method first fills the UUT
 * info, loads a fixed UUT profile and picks which calibration items take part from a
 * pipe-separated status field. It then sets record numbers, due date and norms, and builds a
 * set-point profile. Next it fills as-found readings cycle by cycle, with as-left readings too in
 * calibration mode, converts them to JJG test data, applies the check outcomes and calls
 * Calculate. Finally it saves the record and appends its number to ImportRecordNos.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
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
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.Views.SoftWareTaskImportAssistant;


namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    public partial class SWHomePageViewModel : EmbedToolViewModel
    {
        #region 导入
        /// <summary>
        /// 导入压变数据
        /// </summary>
        public void ImportTransmitterTask(SELVENO2000HashTable defaultData, CalibrationRecord calibrationRecord)
        {
            // The outer try covers the whole import. Any parse error or null reference before the
            // save, such as a bad date in field 19 or a missing UUT type, skips
            // CalibrationDataDAO.SaveForDataCenter. It shows a message naming field 1 and logs the
            // exception, so one bad row never stops the caller from moving on to the next.
            try
            {
                // A new PressureTransmitterInfo replaces any UUT info the incoming record had. The
                // later `as PressureTransmitterInfo` casts all rely on this object being in place.
                calibrationRecord.UUTInfo = new PressureTransmitterInfo();
                // Looks up the UUT type by id in uutTypeList. If FirstOrDefault finds nothing it
                // returns null, and reading Name on the next line then throws into the outer
                // catch, so the row is not imported.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100300).FirstOrDefault();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                // The UUT name comes from the matched type, not from the row.
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // Each defaultData[n] is a fixed column of the imported row. The same positions
                // must be kept if the import format is touched, because nothing here checks a
                // header.
                calibrationRecord.UUTInfo.FactoryNo = defaultData[7];
                calibrationRecord.UUTInfo.SampleNo = defaultData[12];
                calibrationRecord.UUTInfo.Model = defaultData[9];
                calibrationRecord.UUTInfo.Manufacturer = defaultData[18];
                // DateTime.Parse throws on an empty or malformed field 19, which aborts the whole
                // row through the outer catch. It does not fall back to a default date.
                calibrationRecord.UUTInfo.ManufactureDate = DateTime.Parse(defaultData[19]);
                calibrationRecord.UUTInfo.Customer = defaultData[4];
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Range = new PressureRange(double.Parse(defaultData[20]), double.Parse(defaultData[21]), defaultData[22]);
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = double.Parse(defaultData[23]);
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).WorkMeidum = defaultData[90];
                // A substring test, so any text in field 15 containing 线性 selects Linear. Every
                // other value, including an empty string, selects Square.
                if (defaultData[15].Contains("线性"))
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = TransferFunction.Linear;
                else
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = TransferFunction.Square;
                // The output signal is parsed separately inside its own try, so a bad signal field
                // degrades to a default rather than failing the import.
                Signal signal = new Signal();
                string[] values;
                try
                {
                    // Field 28 is split on single spaces. Exactly four tokens are read as lower
                    // value, a separator, upper value and unit; for example "4 ~ 20 mA" gives LRV
                    // 4, URV 20 and unit mA, with the second token ignored. Two spaces in a row
                    // produce an empty token and change the count.
                    values = defaultData[28].ToString().Split(' ');
                    if (values.Length == 4)
                    {
                        signal.Type = SignalType.ElectricSignal;
                        signal.LRV = double.Parse(values[0]);
                        signal.URV = double.Parse(values[2]);
                        signal.Unit = values[3];
                    }
                    else
                    {
                        // Any token count other than four is treated as a pressure output whose
                        // span and unit repeat the UUT range fields 20, 21 and 22.
                        signal.Type = SignalType.Pressure;
                        signal.LRV = double.Parse(defaultData[20]);
                        signal.URV = double.Parse(defaultData[21]);
                        signal.Unit = defaultData[22].ToString();
                    }
                }
                catch (Exception ex)
                {
                    // On any parse failure, or if field 28 is null, the signal falls back to an
                    // electric 4–20 mA output and the exception is only logged.
                    signal.Type = SignalType.ElectricSignal;
                    signal.LRV = 4;
                    signal.URV = 20;
                    signal.Unit = "mA";
                    Cal2Logger.Instance.Exception(ex);
                }
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal = signal;
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030010).FirstOrDefault();
                // The trimmed field 25 must match 首次检定 or 使用中检定 exactly. Anything else, including
                // an empty value, becomes FollowUpCalibration.
                switch (defaultData[25].ToString().Trim())
                {
                    case "首次检定":
                        {
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).ServiceCondition = ServiceConditionType.FirstCalibration;
                            break;
                        }
                    case "使用中检定":
                        {
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).ServiceCondition = ServiceConditionType.InServiceCalibration;
                            break;
                        }
                    default:
                        {
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).ServiceCondition = ServiceConditionType.FollowUpCalibration;
                            break;
                        }
                }
                // Only the exact text 差压变送器 selects sensor type D; every other value selects G.
                switch (defaultData[30].ToString().Trim())
                {
                    case "差压变送器":
                        {
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.D;
                            break;
                        }
                    default:
                        {
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.G;
                            break;
                        }
                }
                // The UUT configuration is always loaded from this one fixed profile id, whatever
                // the row contains. Everything below that reads UUTConfiguration, including the
                // item list, the norms and StandardType, therefore comes from that profile.
                calibrationRecord.UUTConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetUUTProfile("C6E9C88967B840D4880879B64D376046");

                #region 设置检定项目
                // Init and LoadCalibrationItemsSetting each get a one-element collection wrapping
                // this configuration. They must run before CalibrationItemList is read on the next
                // lines, so that the list reflects the stored item settings.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
                // The status changes made below go through CalibrationItemConfig, which is
                // assigned the configuration's own CalibrationItemList here.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                // All is used only to visit items: because the lambda returns true, every item
                // with a matching Code is reached and its SelectedStatus set. Replacing it with
                // Any or First would stop after the first match. ReadingError and HysteresisError
                // are set to JoinCalibration on every import.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").All(t =>
                {
                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                    return true;
                });
                //02剔除回程误差
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError").All(t =>
                {
                    t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                    return true;
                });
                #endregion
                //压变检定项目
                string[] calItems = null;
                // These flags record which optional check items take part. They gate the reading
                // of the pass/fail fields later on, and all stay false when field 360 is empty or
                // malformed.
                bool isAppearanceCheck = false, isTightness = false, isInsulationResistance = false, isInsulationStrength = false,isStaticPressureItem = false;
                // Field 360 is a pipe-separated list of per-item statuses. Positions 0, 1, 2, 3
                // and 6 are read below.
                if (defaultData[360].Trim() != string.Empty)
                {
                    calItems = defaultData[360].Trim().Split(new char[] { '|' });
                    // Seven parts are used as they are. A six-part value gets a seventh part "合格"
                    // appended, which writes the longer string back into defaultData[360] in the
                    // caller's table, and is split again.
                    if (calItems.Length == 7)
                    {
                    }
                    else if (calItems.Length == 6)
                    {
                        defaultData[360] += "|合格";
                        calItems = defaultData[360].Trim().Split(new char[] { '|' });
                    }
                    else
                    {
                        // Any other part count drops the list. The five optional items then keep
                        // whatever status LoadCalibrationItemsSetting gave them, and their flags
                        // stay false.
                        calItems = null;
                    }
                }
                // Each optional item joins the calibration when its status part is exactly 合格, 不合格
                // or 检定中. Any other text, including empty, sets it to NeverCalibration. Position 0
                // drives AppearanceCheck, 1 Tightness, 2 InsulationResistance, 3
                // InsulationStrength and 6 StaticPressure.
                if (calItems != null)
                {
                    if (calItems[0].Equals("合格") || calItems[0].Equals("不合格") || calItems[0].Equals("检定中"))
                    {
                        //04允许剔除外观检查项目
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        isAppearanceCheck = true;
                    }
                    else
                    {
                        //05强制剔除外观检查项目
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        isAppearanceCheck = false;
                    }
                    //06气密性检查项目
                    if (calItems[1].Equals("合格") || calItems[1].Equals("不合格") || calItems[1].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "Tightness").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        isTightness = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "Tightness").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        isTightness = false;
                    }
                    //07绝缘电阻
                    if (calItems[2].Equals("合格") || calItems[2].Equals("不合格") || calItems[2].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationResistance").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        isInsulationResistance = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationResistance").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        isInsulationResistance = false;
                    }
                    //08绝缘强度
                    if (calItems[3].Equals("合格") || calItems[3].Equals("不合格") || calItems[3].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationStrength").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        isInsulationStrength = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "InsulationStrength").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        isInsulationStrength = false;
                    }
                   
                    //09静压影响
                    if (calItems[6].Equals("合格") || calItems[6].Equals("不合格") || calItems[6].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "StaticPressure").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                            return true;
                        });
                        isStaticPressureItem = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "StaticPressure").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                            return true;
                        });
                        isStaticPressureItem = false;
                    }

                }

                #region 装置配置
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Uncertainty = defaultData[11];
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy = new PressureAccuracy { Type = AccuracyType.VerificationLevel, FSPercent = DecimalDigitsRound.RoundDouble45(defaultData[10], 7) };
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.ToString();
                //获取精度等级
                try
                {
                    // First throws InvalidOperationException when no standard accuracy in
                    // AccuracyList lies within 0.00001 of the imported FSPercent. That exception
                    // is what routes control into the catch below.
                    double AccuracyGraded = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    // An accuracy that is not a standard grade is added to CustomAccuracyList on
                    // the shared GlobalParam instance. The whole list is then persisted under
                    // CalSettings, joined with ":", so the value stays available after a restart.
                    GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent);
                    SystemSetDAO set = new SystemSetDAO("", "CalSettings");
                    set.SetValue("", "CalSettings", "CustomAccuracyList", "PressureTransmitter", DataConverter.JoinWithIC(GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    set.Save();
                }
                #endregion

                #region 记录号
                // The record number is RecordNoPrefix followed by field 1. Field 1 on its own is
                // also what the failure message shows.
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + defaultData[1];
                calibrationRecord.CalibrationInfo.CertificateNo = defaultData[2];
                // int.Parse throws on a non-integer interval in field 26, which aborts the row.
                // The interval type is then fixed at 30 before the due date is computed from it.
                calibrationRecord.CalibrationInfo.CalIntervalValue = int.Parse(defaultData[26]);
                calibrationRecord.CalibrationInfo.CalIntervalDateType = 30;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is derived from the CalibrationDate the incoming record already
                // holds, plus the interval value and type set just above.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                // The same received date from field 45 is written to both the calibration info and
                // the UUT info.
                calibrationRecord.CalibrationInfo.ReceivedDate = DateTime.Parse(defaultData[45]);
                calibrationRecord.UUTInfo.ReceivedDate = DateTime.Parse(defaultData[45]);
                // When the profile lists industry norms, the first one becomes the record's norm
                // code and name. Every norm is wrapped in a SerializableIndustryNorm for
                // IndustryNormList. With no norms, these fields are left untouched.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var solution in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        var solu = new SerializableIndustryNorm(solution);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(solu);
                    }
                }
                //设置为检定
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // Only JJG profiles are marked as verification. JJGCalibrationMode simply
                    // mirrors the global IsCalibrationMode setting.
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    if (GlobalParam.Instance.IsCalibrationMode)
                        calibrationRecord.JJGCalibrationMode = true;
                    else
                        calibrationRecord.JJGCalibrationMode = false;

                }
                #endregion

                #region 配制风标准源
                // The profile is built from the imported set points rather than from the UUT
                // profile. Its range is shared with the UUT info, and IsTapping is set to true.
                PressureCalibrationProfile profile = new PressureCalibrationProfile();
                profile.Range = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Range;
                profile.IsTapping = true;
                // Up to 15 set points are read from fields 410 through 424, stopping at the first
                // field that is not a number. For example, "-50", "0", "50", "100", "" gives four
                // values, with SetPointNumber 3 and NegativeSetPointNumber 1.
                List<double> values1 = new List<double>();
                double temp;
                for (int i = 410; i < 425; i++)
                {
                    temp = double.NaN;
                    if (double.TryParse(defaultData[i], out temp))
                        values1.Add(temp);
                    else
                        break;
                }
                // Zero counts as a positive set point. The negative count computed here also
                // controls the reversed index mapping in the reading loop below.
                profile.SetPointNumber = values1.Where(t => t >= 0).Count();
                profile.NegativeSetPointNumber = values1.Where(t => t < 0).Count();
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // Profile points keep the order in which the fields were read, rounded to 7
                // digits. SequenceNumber runs from 1.
                for (int i = 0; i < values1.Count; i++)
                {
                    double a = DecimalDigitsRound.RoundDouble45(values1[i], 7);
                    CalibrationPointInfo point = new CalibrationPointInfo(a);
                    point.SequenceNumber = i + 1;
                    profile.Points.Add(point);
                }
                // The cycle count comes from field 33. The reading loop re-parses the same field
                // on each test of its condition.
                profile.Cycles = int.Parse(defaultData[33]);
                #endregion

                #region 填充数据
                // Two separate test data objects are built from the same UUT info, profile and
                // global accuracy settings. As-left data is kept only in calibration mode.
                calibrationRecord.AsFoundData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                calibrationRecord.AsLeftData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                // a2m collects the points for the as-found data and a2n the matching points for
                // the as-left data. Both are rebuilt for each direction of each cycle.
                ObservableCollection<PressureTransmitterSetPointData> a2m = new ObservableCollection<PressureTransmitterSetPointData>();
                ObservableCollection<PressureTransmitterSetPointData> a2n = new ObservableCollection<PressureTransmitterSetPointData>();

                // Field positions used below are all offsets from 430. Set points are at 410 plus
                // index, reference EMF at 430 plus index, and UUT readings at 450 + index + 20·j +
                // 40·i. For cycle i = 1, downward pass j = 1 and index 3, the reading is field
                // 513.
                int HeaderStartIndex = 430;

                // For each cycle i, pass j = 0 builds the upward series and pass j = 1 builds the
                // downward series over the same set points.
                for (int i = 0; i < int.Parse(defaultData[33]); i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        a2m = new ObservableCollection<PressureTransmitterSetPointData>();
                        a2n = new ObservableCollection<PressureTransmitterSetPointData>();
                        for (int k = 0; k < values1.Count; k++)
                        {
                            // index selects which of the 20-wide field groups is read for point k.
                            // In the negative branch it runs in reverse; in the other branch it
                            // equals k.
                            int index = 0;
                            int negativeSetPointNumber = profile.NegativeSetPointNumber;
                            // The first NegativeSetPointNumber positions read their fields in
                            // reverse order. With two negatives, k = 0 reads index 1, k = 1 reads
                            // index 0, and k = 2 onwards read index k. The two branches differ
                            // only in how index is computed.
                            if (k < profile.NegativeSetPointNumber)
                            {
                                index = negativeSetPointNumber - k - 1;

                                CalibrationPointInfo cp = new CalibrationPointInfo();
                                cp.SequenceNumber = k + 1;
                                cp.Unit = defaultData[22];
                                // double.Parse throws on a non-numeric set-point field, aborting
                                // the row. The TryParse of the same field a few lines below then
                                // always succeeds, so RefValue equals the unrounded set point.
                                cp.SetPoint = double.Parse(defaultData[HeaderStartIndex - 20 + index]);
                                cp.SetPoint = DecimalDigitsRound.RoundDouble45(cp.SetPoint, 7);

                                //标值（压变预处理）
                                var data1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cp);
                                var data2 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cp);

                                // Upward points are numbered 1..N and downward points 2N−k. With N
                                // = 5, the downward pass gives k = 4 → 6 and k = 0 → 10, so the
                                // sequence continues from 6 to 10.
                                if (j == 0)
                                {
                                    data1.SequenceNumber = k + 1;
                                    data2.SequenceNumber = k + 1;
                                }
                                else
                                {
                                    data1.SequenceNumber = 2 * values1.Count - k;
                                    data2.SequenceNumber = 2 * values1.Count - k;
                                }
                                data1.CycleIndex = i + 1;
                                data1.CalibrationPoint = cp;
                                data2.CycleIndex = i + 1;
                                data2.CalibrationPoint = cp;

                                // Reference value, reference EMF and UUT reading each fall back to
                                // NaN when their field is not numeric. One missing reading
                                // therefore does not abort the import. The as-found and as-left
                                // objects share the same CalibrationPointInfo instance.
                                double refValue;
                                //风标准数据
                                if (double.TryParse(defaultData[HeaderStartIndex - 20 + index], out refValue))
                                {
                                    data1.RefValue = refValue;
                                    data2.RefValue = refValue;
                                }
                                else
                                {
                                    data1.RefValue = double.NaN;
                                    data2.RefValue = double.NaN;
                                }
                                if (double.TryParse(defaultData[HeaderStartIndex + index], out refValue))
                                {
                                    data1.RefEMF = refValue;
                                    data2.RefEMF = refValue;
                                }
                                else
                                {
                                    data1.RefEMF = double.NaN;
                                    data2.RefEMF = double.NaN;
                                }
                                //被检数据
                                if (double.TryParse(defaultData[HeaderStartIndex + index + 20 + j * 20 + i * 40], out refValue))
                                {
                                    data1.UUTValue = refValue;
                                    data2.UUTValue = refValue;
                                }
                                else
                                {
                                    data1.UUTValue = double.NaN;
                                    data2.UUTValue = double.NaN;
                                }
                                a2m.Add(data1);
                                a2n.Add(data2);
                            }
                            else
                            {
                                // Non-negative positions use index = k directly. The set point is
                                // read from field 410 + k, which is where the profile point with
                                // the same k came from.
                                index = k;


                                CalibrationPointInfo cp = new CalibrationPointInfo();
                                cp.SequenceNumber = k + 1;
                                cp.Unit = defaultData[22];
                                cp.SetPoint = double.Parse(defaultData[HeaderStartIndex - 20 + index]);
                                cp.SetPoint = DecimalDigitsRound.RoundDouble45(cp.SetPoint, 7);
                                //标值（压变预处理）
                                var data1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cp);
                                var data2 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cp);
                                if (j == 0)
                                {
                                    data1.SequenceNumber = k + 1;
                                    data2.SequenceNumber = k + 1;
                                }
                                else
                                {
                                    data1.SequenceNumber = 2 * values1.Count - k;
                                    data2.SequenceNumber = 2 * values1.Count - k;
                                }
                                data1.CycleIndex = i + 1;
                                data1.CalibrationPoint = cp;
                                data2.CycleIndex = i + 1;
                                data2.CalibrationPoint = cp;
                                double refValue;
                                //风标准数据
                                if (double.TryParse(defaultData[HeaderStartIndex - 20 + index], out refValue))
                                {
                                    data1.RefValue = refValue;
                                    data2.RefValue = refValue;
                                }
                                else
                                {
                                    data1.RefValue = double.NaN;
                                    data2.RefValue = double.NaN;
                                }
                                if (double.TryParse(defaultData[HeaderStartIndex + index], out refValue))
                                {
                                    data1.RefEMF = refValue;
                                    data2.RefEMF = refValue;
                                }
                                else
                                {
                                    data1.RefEMF = double.NaN;
                                    data2.RefEMF = double.NaN;
                                }
                                //被检数据
                                if (double.TryParse(defaultData[HeaderStartIndex + index + 20 + j * 20 + i * 40], out refValue))
                                {
                                    data1.UUTValue = refValue;
                                    data2.UUTValue = refValue;
                                }
                                else
                                {
                                    data1.UUTValue = double.NaN;
                                    data2.UUTValue = double.NaN;
                                }
                                a2m.Add(data1);
                                a2n.Add(data2);
                            }
                        }
                        // Each direction of each cycle sets the division method to Symmetric again
                        // on the as-found profile.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                        // The upward series is appended in build order. The downward series is
                        // appended from the last element back, so the source data ends up ordered
                        // by SequenceNumber within each cycle (1..N, then N+1..2N).
                        if (j == 0)
                        {
                            for (int l = 0; l < a2m.Count; l++)
                            {
                                (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(a2m[l]);
                                // As-left points are appended only in calibration mode. Otherwise
                                // the as-left object stays empty and is discarded after the loop.
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(a2n[l]);
                                }
                            }
                        }
                        else
                        {
                            for (int l = a2m.Count - 1; l > -1; l--)
                            {
                                (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(a2m[l]);
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(a2n[l]);
                                }
                            }
                        }
                    }
                }
                // Outside calibration mode the record carries only as-found data, and all later
                // as-left steps are skipped by the null checks.
                if (!GlobalParam.Instance.IsCalibrationMode)
                {
                    calibrationRecord.AsLeftData = null;
                }
                #endregion

                // This inner try covers the conversion, the check results and Calculate. A failure
                // here is only logged, and the record is still saved below with whatever state it
                // reached.
                try
                {
                    #region 外观检查
                    // Pass flags default to false and are read only for items whose flag was set
                    // from field 360.
                    bool isPassFirstItem = false, isPassSecondItem = false, isPassThirdItem = false, isPassFourthItem = false, isPassTightness=false, isPassInsulationResistance = false,isPassInsulationStrength=false;
                    // Any value other than exactly 不合格 counts as a pass, including an empty field.
                    // A null field makes Equals throw into the inner catch.
                    if (isAppearanceCheck)
                    {
                        if (defaultData[65].Equals("不合格"))
                            isPassFirstItem = false;
                        else
                            isPassFirstItem = true;
                        if (defaultData[363].Equals("不合格"))
                            isPassSecondItem = false;
                        else
                            isPassSecondItem = true;
                        if (defaultData[364].Equals("不合格"))
                            isPassThirdItem = false;
                        else
                            isPassThirdItem = true;
                        if (defaultData[365].Equals("不合格"))
                            isPassFourthItem = false;
                        else
                            isPassFourthItem = true;
                    }

                    // Tightness reads field 368, insulation resistance field 67 and insulation
                    // strength field 68, each under the same rule as the appearance fields.
                    if (isTightness)
                    {
                        if (defaultData[368].Equals("不合格"))
                            isPassTightness = false;
                        else
                            isPassTightness = true;
                    }
                    if (isInsulationResistance)
                    {
                        if (defaultData[67].Equals("不合格"))
                            isPassInsulationResistance = false;
                        else
                            isPassInsulationResistance = true;
                    }
                    if (isInsulationStrength)
                    {
                        if (defaultData[68].Equals("不合格"))
                            isPassInsulationStrength = false;
                        else
                            isPassInsulationStrength = true;
                    }
                    // The UUT info is attached before conversion. GetTransformTestData then
                    // returns a replacement object, and the code that follows treats it as
                    // JJG882_2004_TestData.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        string message1 = string.Empty;
                        calibrationRecord.AsFoundData = ISODataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration, ref message1);
                        // The four appearance fields map in shifted order: field 65 sets
                        // TestItemOfAppearanceCheck, 363 sets IsPassFirstItem, 364 sets
                        // IsPassSecondItem and 365 sets IsPassThirdItem.
                        if (isAppearanceCheck)
                        {
                            if (isPassFirstItem)
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassSecondItem)
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).IsPassFirstItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassThirdItem)
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).IsPassSecondItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassFourthItem)
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).IsPassThirdItem = CalibrationRecordTestItemStatus.UnPass;
                        }
                        // Items that do not take part are not written at all, so they keep
                        // whatever status the conversion produced.
                        if (isTightness && isPassTightness)
                            (calibrationRecord.AsFoundData as JJG882_2004_TestData).IsPassTightness = CalibrationRecordTestItemStatus.Pass;
                        if (isTightness && !isPassTightness)
                            (calibrationRecord.AsFoundData as JJG882_2004_TestData).IsPassTightness = CalibrationRecordTestItemStatus.UnPass;

                        if (isInsulationResistance)
                        {
                            if (isPassInsulationResistance)
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (isInsulationStrength)
                        {
                            if (isPassInsulationStrength)
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.UnPass;
                        }
                        //静压影响
                        if (isStaticPressureItem)
                        {
                            // bool.TryParse accepts only "True" or "False" in any letter case. Any
                            // other text in field 99 leaves the flag false and selects the
                            // lower-value-change layout.
                            bool isStaticPressure = false;
                            bool.TryParse(defaultData[99].ToString(), out isStaticPressure);
                            // Range-change mode reads lower and upper values at atmosphere from
                            // fields 650 and 651, and under static pressure from 660 and 661.
                            // Fields that do not parse leave the property at its default.
                            if (isStaticPressure)
                            {
                                StaticPressureSetPointData staticPressureValue = new StaticPressureSetPointData();//静压影响
                                staticPressureValue.StaticPressureValueChangeType = StaticPressureType.RangeValueChange;
                                double lowerUnderAtmosphereValue = 0;
                                if (double.TryParse(defaultData[650], out lowerUnderAtmosphereValue))
                                    staticPressureValue.LowerUnderAtmosphereValue = lowerUnderAtmosphereValue;
                                if (double.TryParse(defaultData[651], out lowerUnderAtmosphereValue))
                                    staticPressureValue.UpperUnderAtmosphereValue = lowerUnderAtmosphereValue;
                                if (double.TryParse(defaultData[660], out lowerUnderAtmosphereValue))
                                    staticPressureValue.LowerUnderStaticPressure = lowerUnderAtmosphereValue;
                                if (double.TryParse(defaultData[661], out lowerUnderAtmosphereValue))
                                    staticPressureValue.UpperUnderStaticPressure = lowerUnderAtmosphereValue;
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).StaticPressureValue = staticPressureValue;
                            }
                            else
                            {
                                // Lower-change mode reads only the lower value at atmosphere from
                                // field 655 and under static pressure from field 656.
                                StaticPressureSetPointData staticPressureValue = new StaticPressureSetPointData();//静压影响
                                staticPressureValue.StaticPressureValueChangeType = StaticPressureType.LowerValueChange;
                                double lowerUnderAtmosphereValue = 0;
                                if (double.TryParse(defaultData[655], out lowerUnderAtmosphereValue))
                                    staticPressureValue.LowerUnderAtmosphereValue = lowerUnderAtmosphereValue;
                                if (double.TryParse(defaultData[656], out lowerUnderAtmosphereValue))
                                    staticPressureValue.LowerUnderStaticPressure = lowerUnderAtmosphereValue;
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).StaticPressureValue = staticPressureValue;
                            }
                            // The static pressure from field 104 is stored in the UUT range unit
                            // from field 22. The tolerance comes from field 97, and either is set
                            // only when its field parses.
                            double toleranceOfCenter = 0;
                            if (double.TryParse(defaultData[104], out toleranceOfCenter))
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).StaticPressure = new Pressure(toleranceOfCenter, defaultData[22]);
                            if (double.TryParse(defaultData[97], out toleranceOfCenter))
                                (calibrationRecord.AsFoundData as JJG882_2004_TestData).ToleranceOfStaticPressure = toleranceOfCenter;
                        }
                        (calibrationRecord.AsFoundData as JJG882_2004_TestData).Calculate();
                        // Calculate must run after all check statuses and static pressure data are
                        // set, because the result copied here is read from the calculated test
                        // data.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    // In calibration mode the as-left data repeats every as-found step with the
                    // same flags and fields. Its result overwrites the as-found result on the
                    // record.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        string message2 = string.Empty;
                        calibrationRecord.AsLeftData = ISODataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsLeftData, calibrationRecord.UUTConfiguration, ref message2);
                        if (isAppearanceCheck)
                        {
                            if (isPassFirstItem)
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassSecondItem)
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).IsPassFirstItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassThirdItem)
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).IsPassSecondItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassFourthItem)
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).IsPassThirdItem = CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (isTightness && isPassTightness)
                            (calibrationRecord.AsLeftData as JJG882_2004_TestData).IsPassTightness = CalibrationRecordTestItemStatus.Pass;
                        if (isTightness && !isPassTightness)
                            (calibrationRecord.AsLeftData as JJG882_2004_TestData).IsPassTightness = CalibrationRecordTestItemStatus.UnPass;

                        if (isInsulationResistance)
                        {
                            if (isPassInsulationResistance)
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (isInsulationStrength)
                        {
                            if (isPassInsulationStrength)
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                            else
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.UnPass;
                        }
                        //静压影响
                        if (isStaticPressureItem)
                        {
                            bool isStaticPressure = false;
                            bool.TryParse(defaultData[99].ToString(), out isStaticPressure);
                            if (isStaticPressure)
                            {
                                StaticPressureSetPointData staticPressureValue = new StaticPressureSetPointData();//静压影响
                                staticPressureValue.StaticPressureValueChangeType = StaticPressureType.RangeValueChange;
                                double lowerUnderAtmosphereValue = 0;
                                if (double.TryParse(defaultData[650], out lowerUnderAtmosphereValue))
                                    staticPressureValue.LowerUnderAtmosphereValue = lowerUnderAtmosphereValue;
                                if (double.TryParse(defaultData[651], out lowerUnderAtmosphereValue))
                                    staticPressureValue.UpperUnderAtmosphereValue = lowerUnderAtmosphereValue;
                                if (double.TryParse(defaultData[660], out lowerUnderAtmosphereValue))
                                    staticPressureValue.LowerUnderStaticPressure = lowerUnderAtmosphereValue;
                                if (double.TryParse(defaultData[661], out lowerUnderAtmosphereValue))
                                    staticPressureValue.UpperUnderStaticPressure = lowerUnderAtmosphereValue;
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).StaticPressureValue = staticPressureValue;
                            }
                            else
                            {
                                StaticPressureSetPointData staticPressureValue = new StaticPressureSetPointData();//静压影响
                                staticPressureValue.StaticPressureValueChangeType = StaticPressureType.LowerValueChange;
                                double lowerUnderAtmosphereValue = 0;
                                if (double.TryParse(defaultData[655], out lowerUnderAtmosphereValue))
                                    staticPressureValue.LowerUnderAtmosphereValue = lowerUnderAtmosphereValue;
                                if (double.TryParse(defaultData[656], out lowerUnderAtmosphereValue))
                                    staticPressureValue.LowerUnderStaticPressure = lowerUnderAtmosphereValue;
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).StaticPressureValue = staticPressureValue;
                            }
                            double toleranceOfCenter = 0;
                            if (double.TryParse(defaultData[104], out toleranceOfCenter))
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).StaticPressure = new Pressure(toleranceOfCenter, defaultData[22]);
                            if (double.TryParse(defaultData[97], out toleranceOfCenter))
                                (calibrationRecord.AsLeftData as JJG882_2004_TestData).ToleranceOfStaticPressure = toleranceOfCenter;
                        }
                        (calibrationRecord.AsLeftData as JJG882_2004_TestData).Calculate();
                        // When as-left data exists, the record's final result is the as-left test
                        // result.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                // The save runs even when the inner try failed, but not when the outer try failed.
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                // Each imported record number is appended in brackets followed by two spaces,
                // building up the list of rows imported so far.
                ImportRecordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The message shows the raw field 1 rather than the prefixed record number,
                // followed by the localized import-failure text.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", defaultData[1], LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion
    }
}
