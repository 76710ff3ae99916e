/*
 * Maps numeric type codes from PCB task data to calibrator categories and sensor types. It also
 * turns a segmented temperature error description into a UUT tolerance and runs an import of the
 * selected items on a background task. GetToleranceInfo either uses a stored calibration level
 * found by id, or parses the segment strings into a custom, full-span or fixed tolerance on the
 * UUT passed by ref. ImportData runs a per-item import delegate and updates progress through
 * DispatcherInvoke. It then offers to overwrite data that already exists, optionally deletes the
 * source data of the successes, shows a summary and closes the device connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Cal2.Device.Base;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Helpers;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Wpf.Modules.UUT;
using Selbera.Comm.Devices.ATC.Task;
using Selbera.Comm.Devices.ATC.Task.Serialization;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Types;
using Newtonsoft.Json;
using Cal2.Device.Interfaces;
using System.IO.Compression;
using System.Dynamic;
using System.Collections;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.Uncertainty;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Devices.TAU;
using Selbera.Domain;
using Cal2.Wpf.Modules.Calibrator.Views;
using Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant;
using Selbera.Comm.Core;
using Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant;
using Cal2.Wpf.Modules.CalibratorBase.ViewModels;
using Selbera.Domain.DataProcessing;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    using Environment = System.Environment;
    public partial class PCBTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Maps task type codes to instrument categories. Two codes, 200100 and 200000, share one
        /// category, so this table has no exact inverse. A code missing here has no category.
        /// </summary>
        public static readonly Dictionary<int, InstrumentCategory> TASK_TYPE_DICTIONARY =
            new Dictionary<int, InstrumentCategory>()
            {
                {200200, InstrumentCategory.er},
                {200100, InstrumentCategory.ev},
                {200000, InstrumentCategory.ev},
                {200400, InstrumentCategory.vr},
                {220010, InstrumentCategory.ir},
                {220020, InstrumentCategory.ier},
                {210000, InstrumentCategory.vl},
                {210020, InstrumentCategory.iel},
                {210010, InstrumentCategory.il},
                {210040, InstrumentCategory.vel},
                {220000, InstrumentCategory.it}
            };

        /// <summary>
        /// Maps RTD type codes to sensor types, many to one. Ten codes give PT100_385DIN, three
        /// give CU10_427 and two give PT1000_385, so a sensor type cannot be turned back into a
        /// single code from this table. The code 20029999 maps to User.
        /// </summary>
        public static readonly Dictionary<int, RTDSensorType> RTD_TYPE_DICTIONARY =
            new Dictionary<int, RTDSensorType>()
            {
                {20020000, RTDSensorType.PT100_385DIN},
                {20021010, RTDSensorType.PT100_385DIN},
                {20021015, RTDSensorType.PT100_385DIN},
                {20021020, RTDSensorType.PT100_385DIN},
                {20021030, RTDSensorType.PT100_385DIN},
                {20021040, RTDSensorType.PT100_385DIN},
                {20021050, RTDSensorType.PT100_385DIN},
                {20021060, RTDSensorType.PT100_385DIN},
                {20021070, RTDSensorType.PT100_385DIN},
                {20021080, RTDSensorType.PT100_385DIN},
                {20020020, RTDSensorType.PT100_391},
                {20020025, RTDSensorType.PT100_392},
                {20020030, RTDSensorType.PT100_3916},
                {20020040, RTDSensorType.PT100_4},
                {20022030, RTDSensorType.PT25_3916_ECM},
                {20022010, RTDSensorType.PT1000_385},
                {20022020, RTDSensorType.PT1000_385},
                {20023000, RTDSensorType.CU10_427},
                {20023010, RTDSensorType.CU10_427},
                {20023020, RTDSensorType.CU10_V},
                {20023030, RTDSensorType.NI120_672},
                {20023040, RTDSensorType.CU10_427},
                {20029999, RTDSensorType.User}
            };

        /// <summary>
        /// Maps the fifteen thermocouple type codes to TCType. TC_TYPE_ACL_DICTIONARY holds the
        /// exact reverse of every pair.
        /// </summary>
        public static readonly Dictionary<int, TCType> TC_TYPE_DICTIONARY = new Dictionary<int, TCType>()
            {
                {20011001, TCType.TC_J},
                {20000003, TCType.TC_S},
                {20011002, TCType.TC_T},
                {20011003, TCType.TC_U},
                {20010003, TCType.TC_R},
                {20011004, TCType.TC_B},
                {20010004, TCType.TC_B2},
                {20010001, TCType.TC_K},
                {20011005, TCType.TC_N},
                {20011006, TCType.TC_L},
                {20010002, TCType.TC_E},
                {20000002, TCType.TC_T2},
                {20000001, TCType.TC_K2},
                {20010005, TCType.TC_N2},
                {20011007, TCType.TC_C}
            };

        /// <summary>
        /// Reverse of TC_TYPE_DICTIONARY, pair for pair, used to turn a TCType back into its code.
        /// When a thermocouple code is added or changed, both tables must change together, or a
        /// round trip gives a different code or a missing key.
        /// </summary>
        public static readonly Dictionary<TCType, int> TC_TYPE_ACL_DICTIONARY = new Dictionary<TCType, int>()
            {
                {TCType.TC_J, 20011001},
                {TCType.TC_S, 20000003},
                {TCType.TC_T, 20011002},
                {TCType.TC_U, 20011003},
                {TCType.TC_R, 20010003},
                {TCType.TC_B, 20011004},
                {TCType.TC_B2, 20010004},
                {TCType.TC_K, 20010001},
                {TCType.TC_N, 20011005},
                {TCType.TC_L, 20011006},
                {TCType.TC_E, 20010002},
                {TCType.TC_T2, 20000002},
                {TCType.TC_K2, 20000001},
                {TCType.TC_N2, 20010005},
                {TCType.TC_C, 20011007}
            };

        /// <summary>
        /// Maps the two thermistor type codes to ThermistorType.
        /// </summary>
        public static readonly Dictionary<int, ThermistorType> THERMISTOR_TYPE_DICTIONARY =
            new Dictionary<int, ThermistorType>()
            {
                {20040010, ThermistorType.Standard},
                {20040020, ThermistorType.Fluke5611A}
            };


        /// <summary>
        /// Maps the four switch codes to switch categories.
        /// </summary>
        public static readonly Dictionary<int, SwitchCategory> SWITCH_CATEGORY_DICTIONARY =
            new Dictionary<int, SwitchCategory>()
            {
                { 22000010, SwitchCategory.Relay},
                { 22000020, SwitchCategory.SWMode},
                { 22000030, SwitchCategory.Pulse},
                { 22000040, SwitchCategory.Signal}
            };

       
        /// <summary>
        /// Fills the temperature tolerance of uut from one error description. A calibration level
        /// stored under dITErrorDataInfo.Id takes precedence, and the segment strings are parsed
        /// only when no level is found. Returns true whenever it finishes. Input too short for the
        /// splitting or indexing below raises an exception rather than returning false.
        /// </summary>
        public static bool GetToleranceInfo(DITErrorDataInfo dITErrorDataInfo, ref Cal2.DomainModel.UUT uut)
        {
            var flag = false;
            // A non-null level means the UUT uses that level as its accuracy, and the segment
            // strings are not read at all.
            var uutCalLevel = TemperatureUUTCalibrationLevelDAO.GetDataByLevelID(dITErrorDataInfo.Id);
            if (uutCalLevel != null)
            {
                uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.ACalLevel;
                uut.TemperatureCalibrationLevel = uutCalLevel;
                
            }
            else
            {
                // Each segment string is split on single spaces: token 1 is the tolerance
                // expression and token 2 the unit, so the first segment needs at least three
                // tokens. The unit of the first segment is set on the UUT and used for every range
                // built below.
                var toleranceStr = dITErrorDataInfo.SegmentErrorStrs[0].Split(' ')[1];
                var unit = dITErrorDataInfo.SegmentErrorStrs[0].Split(' ')[2];
                uut.TemperatureUnitObject = Unit.Parse(unit);
                // More than one segment, or an expression that depends on |t|, cannot be stored as
                // one fixed or full-span number, so it becomes a custom table with one entry per
                // segment.
                if (dITErrorDataInfo.SegmentErrorStrs.Count() > 1 || toleranceStr.Contains("|t|"))
                {
                    uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.Custom;
                    uut.CustomTemperatureTolerance = new CustomTemperatureTolerance();
                    uut.CustomTemperatureTolerance.Tolerances = new ObservableCollection<TemperatureTolerance>();
                    for (var k = 0; k < dITErrorDataInfo.SegmentErrorStrs.Count(); k++)
                    {
                        var tolerance = new TemperatureTolerance();
                        // Segment k spans SegmentPoints[k] to SegmentPoints[k + 1], so
                        // SegmentPoints needs one more entry than SegmentErrorStrs. For two
                        // segments, points a, b and c give the ranges a to b and b to c.
                        tolerance.Range = new TemperatureRange(dITErrorDataInfo.SegmentPoints[k], dITErrorDataInfo.SegmentPoints[k + 1], uut.TemperatureUnitObject);
                        tolerance.Type = TemperatureToleranceType.Temperature;
                        tolerance.FormulaType = TemperatureToleranceFormulaType.Formula;
                        var tolerance1 = dITErrorDataInfo.SegmentErrorStrs[k].Split(' ')[1];
                        // tolerance2 is the text before the first '*'; with no '*' it is the whole
                        // expression.
                        var tolerance2 = tolerance1.Split('*')[0];
                        // Without '*', the expression is kept unchanged as the down formula and
                        // the up formula is "0". For example, "0.5" gives Down "0.5" and Up "0".
                        if (!tolerance1.Contains("*"))
                        {
                            tolerance.DownToleranceFormula = tolerance1;
                            tolerance.UpToleranceFormula = "0";
                        }
                        else
                        {
                            // With "a+b*...", the number before '+' goes to the down formula and
                            // the number after it to the up formula, each parsed and turned back
                            // into text. For example, "0.3+0.005*|t|" gives Down 0.3 and Up 0.005,
                            // in the form ToString gives those doubles.
                            if (tolerance2.Contains("+"))
                            {
                                tolerance.DownToleranceFormula = tolerance2.Trim('(').Split('+')[0].ICStringToDouble().ToString();
                                tolerance.UpToleranceFormula = tolerance2.Split('+')[1].ICStringToDouble().ToString();
                            }
                            else
                            {
                                // With only a coefficient, such as "0.005*|t|", Down is "0" and Up
                                // is the parsed coefficient. A leading '(' is trimmed before
                                // parsing.
                                tolerance.DownToleranceFormula = "0";
                                tolerance.UpToleranceFormula = tolerance2.Trim('(').ICStringToDouble().ToString();
                            }
                            
                        }
                        uut.CustomTemperatureTolerance.Tolerances.Add(tolerance);
                    }
                    // The finished table is also serialized into ToleranceCustomData, so that
                    // field holds exactly the segments added above.
                    uut.ToleranceCustomData = uut.CustomTemperatureTolerance.WriteToBuffer();
                    
                }
                else
                {
                    // A single segment without |t| is either a percentage of full span or a plain
                    // number, and both go into ToleranceFullSpan. "1.5%FS" stores 1.5 with type
                    // FullSpan, and "0.5" stores 0.5 with type FixedValue, so the accuracy type
                    // tells them apart.
                    if (toleranceStr.Contains("FS"))
                    {
                        uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
                        uut.ToleranceFullSpan = toleranceStr.Split('%')[0].ICStringToDouble();
                    }
                    else if (!toleranceStr.Contains("|t|"))
                    {
                        uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
                        uut.ToleranceFullSpan = toleranceStr.ICStringToDouble();
                    }
                    else
                    {

                    }
                }
            }
            
            // The result is the same whichever branch ran.
            flag= true;
            return flag;
        }

        /// <summary>
        /// 导入方法
        /// </summary>
        /// <param name="dataList">数据列表</param>
        /// <param name="importDataFunction">导入单个数据的方法</param>
        public void ImportData(IEnumerable<PCBDataBase> dataList, Func<PCBDataBase, ImportResultType> importDataFunction)
        {
            // Starts the import of the selected items on a background task and returns at once.
            // Progress, dialogs and the final summary arrive later through DispatcherInvoke.
            // importDataFunction is called once per selected item, in list order, from that task,
            // and the task reads IsSelected again as it walks dataList.
            var importedDatas = dataList.AsParallel().Where(t => t.IsSelected).ToList();
            // When any selected item has IsOverWrite set, deletion later covers every successfully
            // imported item, not only the flagged ones.
            var isEnableDelete = dataList.AsParallel().Any(t => t.IsSelected && t.IsOverWrite);
            // With nothing selected, the user gets a notice and no flags, progress or device
            // connection are touched.
            if (!importedDatas.Any())
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_NotChecked"));
                return;
            }
            // The status and cursor flags are set through the dispatcher before the work starts;
            // the task's finally block clears the cursor flag again.
            Action coursorAction=()=>{StatusFlag = 2;CoursorFlag = true;};
            DispatcherInvoke(coursorAction);
            ImportShowInfo = "";
            ImportShowDetail = "";
            EnableToolbar = false;
            // BarMaxValue counts the selected items, and the loop raises BarCurrentValue only for
            // selected ones. For 3 selected items out of 10, the progress runs from 1/3 to 3/3.
            BarMaxValue = dataList.Count(t => t.IsSelected);
            // The task is created unstarted and only started at the end of the method, so all the
            // setup above is done before any item is imported.
            Task importTask = new Task(() =>
                {
                  try
                  {
                    if (dataList.Any())
                    {
                        var importSuccessDatas = new List<PCBDataBase>();
                        foreach (var data in dataList)
                        {
                            if (!data.IsSelected)
                            {
                                continue;
                            }
                            BarCurrentValue++;
                            DispatcherInvoke(() =>
                                {
                                    ImportShowInfo = string.Format("{0}({1}/{2})", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), BarCurrentValue.ToString(), BarMaxValue.ToString());
                                    ImportShowDetail = data.GetDeviceInfo();
                                });
                            // Success counts the item and keeps it for the later delete, and
                            // Failed adds its device info to the failure list. Any other result
                            // goes into neither, so that item shows up in neither the success
                            // total nor the failure list.
                            switch (importDataFunction(data))
                            {
                                case ImportResultType.Success:
                                    importSuccessedCount++;
                                    importSuccessDatas.Add(data);
                                    break;
                                case ImportResultType.Failed:
                                    importFailInfos.Add(data.GetDeviceInfo());
                                    break;
                            }
                        }
                        #region 有已存在的数据时使用强制覆盖重新导入
                        // Second pass for entries still held in AlreadyExistingDataInfos and
                        // AlreadyExistingResults after the first pass. The user sees them listed
                        // and decides whether to overwrite them.
                        if (AlreadyExistingDataInfos.Count > 0)
                        {
                            var overwriteOldData = MessageBoxResult.No;
                            var msg = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_DATAALREADYEXISTING");
                            msg += "\r\n" + string.Join("\r\n", AlreadyExistingDataInfos) + "\r\n";
                            msg += "\r\n" + LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_OVERWIRTEOLDDATA");
                            // overwriteOldData is read right after this call, so the dialog answer
                            // must be set by the time DispatcherInvoke returns. It starts as No,
                            // so a dialog that did not run counts as declining.
                            DispatcherInvoke(() =>
                            {
                                overwriteOldData = ACalMessageBox.ShowQuestion(
                                    LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), msg);
                            });
                            // Yes or OK starts the overwrite. Any other answer leaves both pending
                            // lists as they are and goes straight to the summary.
                            if (overwriteOldData == MessageBoxResult.Yes || overwriteOldData == MessageBoxResult.OK)
                            {
                                // Progress restarts from zero for the overwrite pass.
                                BarCurrentValue = 0;
                                BarMaxValue = AlreadyExistingDataInfos.Count();
                                // Each pending result is saved by its runtime type: test results
                                // as calibration records, and UUTs and lab devices through their
                                // DAOs. A result of any other type is skipped and not counted.
                                foreach (var result in AlreadyExistingResults)
                                {
                                    BarCurrentValue++;
                                    if (result is PCBTestResult)
                                    {
                                        DispatcherInvoke(() =>
                                        {
                                            ImportShowInfo =
                                                string.Format(
                                                    "{0}({1}/{2})",
                                                    LanguageHelper.Instance.GetString(
                                                        "TASKIMPORTASSISTANT_IMPORTINGDATA"),
                                                    BarCurrentValue.ToString(),
                                                    BarMaxValue.ToString());
                                            ImportShowDetail = (result as PCBTestResult).GetDeviceInfo();
                                        });
                                        // The record is built with labInfo and saved for the data
                                        // center. The UUT of the result is saved as well only when
                                        // SaveDUTWhileSaveRecord is set, and that save does not
                                        // change the count.
                                        var record = CreateCalibrationRecord(labInfo, result as PCBTestResult, false);
                                        if (record != null && CalibrationDataBAO.SaveForDataCenter(record))
                                        {
                                            if (SaveDUTWhileSaveRecord)
                                                SaveUUTByResult(result as PCBTestResult);
                                            importSuccessDatas.Add(result as PCBTestResult);
                                            importSuccessedCount++;
                                        }
                                        else
                                        {
                                            importFailInfos.Add(ImportShowDetail);
                                        }
                                    }
                                    else if (result is Cal2.DomainModel.UUT)
                                    {
                                        var uut = result as Cal2.DomainModel.UUT;
                                        DispatcherInvoke(() =>
                                        {
                                            ImportShowInfo =
                                                string.Format(
                                                    "{0}({1}/{2})",
                                                    LanguageHelper.Instance.GetString(
                                                        "TASKIMPORTASSISTANT_IMPORTINGDATA"),
                                                    BarCurrentValue.ToString(),
                                                    BarMaxValue.ToString());
                                            ImportShowDetail = string.Format("{0} {1} {2}",
                                                uut.CurrentUUTType.Name, uut.Name, uut.FactoryNo);
                                        });

                                        if (UUTDAO.Save((Cal2.DomainModel.UUT)result, false))
                                        {
                                            // The source item matches when either the ACal GUID
                                            // made from its DeviceID or the DeviceID itself equals
                                            // the UUT id, so both id forms are found. The item
                                            // joins the success list for the later delete.
                                            var data = dataList.FirstOrDefault(t => PCBDataBase.GetACalGUID(t.DeviceID) == uut.UUTID || t.DeviceID == uut.UUTID);
                                            importSuccessDatas.Add(data);
                                            importSuccessedCount++;
                                        }
                                        else
                                        {
                                            importFailInfos.Add(ImportShowDetail);
                                        }
                                    }
                                    else if (result is LabDevice)
                                    {
                                        var labDevice = result as LabDevice;
                                        DispatcherInvoke(() =>
                                        {
                                            ImportShowInfo =
                                                string.Format(
                                                    "{0}({1}/{2})",
                                                    LanguageHelper.Instance.GetString(
                                                        "TASKIMPORTASSISTANT_IMPORTINGDATA"),
                                                    BarCurrentValue.ToString(),
                                                    BarMaxValue.ToString());
                                            ImportShowDetail = string.Format("{0} {1} {2}", labDevice.LabDeviceNo,
                                                labDevice.DeviceName, labDevice.DeviceNo);
                                        });
                                        if (LabDeviceDAO.Save(labDevice, false))
                                        {
                                            // Found the same way as for UUTs, by comparing against
                                            // the lab device's DeviceID.
                                            var data = dataList.FirstOrDefault(t => PCBDataBase.GetACalGUID(t.DeviceID) == labDevice.DeviceID || t.DeviceID == labDevice.DeviceID);
                                            importSuccessDatas.Add(data);
                                            importSuccessedCount++;
                                        }
                                        else
                                        {
                                            importFailInfos.Add(ImportShowDetail);
                                        }
                                    }
                                    
                                }
                                // Both pending lists are emptied only after an accepted overwrite
                                // pass, so after declining they still hold this run's entries.
                                AlreadyExistingResults.Clear();
                                AlreadyExistingDataInfos.Clear();
                            }
                        }
                        #endregion
                        // If at least one item was imported, a summary is shown with the success
                        // count and any failure lines; otherwise only a general failure message
                        // appears.
                        if (importSuccessedCount > 0)
                        {
                            // Source data is deleted only for the items in importSuccessDatas, and
                            // only when a selected item asked for overwrite.
                            if (isEnableDelete)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ImportShowInfo = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DELETEDATA");
                                });
                                DeleteTestResult(importSuccessDatas);
                            }
                            DispatcherInvoke(()=> { IsBarVisibleFlag = false; });
                            // StatusFlag 3 marks a run with at least one success; 4 marks a run
                            // with none, or one that threw.
                            StatusFlag = 3;
                            var msg = string.Format("{0} {1} {2}\r\n", LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFINISH"),
                                importSuccessedCount, LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_TASKCOUNTS"));
                            if (importFailInfos.Count > 0)
                            {
                                // Failures are listed one per line under a header that carries
                                // their count.
                                msg += Environment.NewLine + string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_IMPORT_FAIL_INFO"),
                                importFailInfos.Count);
                                msg += Environment.NewLine + string.Join(Environment.NewLine, importFailInfos);
                            }
                            DispatcherInvoke(() =>
                            {
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                            });

                        }
                        else
                        {
                            DispatcherInvoke(() => { IsBarVisibleFlag = false; });
                            StatusFlag = 4;
                            var info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                            var msg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                            DispatcherInvoke(() =>
                            {
                                ACalMessageBox.ShowInfo(info, msg);
                            });
                        }
                    }
                  }
                  catch (Exception)
                  {
                        // Any exception from an import step, a save or the deletion ends the run
                        // with the same general failure message as a run with no successes. The
                        // exception itself is dropped, and successes from earlier items are not
                        // reported.
                        DispatcherInvoke(() => { IsBarVisibleFlag = false; });
                        StatusFlag = 4;
                        var info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        var msg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowInfo(info, msg);
                        });
                  }
                  finally
                  {
                        // The toolbar, cursor and progress are reset on every outcome before the
                        // device connection is closed.
                        EnableToolbar = true;
                        CoursorFlag = false;
                        // Progress goes back to 0 of 0 so the next run starts clean.
                        BarMaxValue = 0;
                        BarCurrentValue = 0;
                        DeviceInstance.Close();
                  }
            });
            // The method does not wait for the task, so the caller gets control back while the
            // import is still running.
            importTask.Start();
        }
    }
}
