/*
 * Converts one imported calibrator task for an RTD indicator into a CalibrationRecord for the
 * given UUT, as one part of the partial TelveriaCalHomePageViewModel. The method fills the
 * calibration info from the task, global settings and the logged-in user, loads the default UUT
 * profile and its calibration items, and builds a single profile that the as-found and as-left
 * test data share. It resolves the reference lab device by the task's serial number and creates
 * one when none is found. It then copies per-point standard and UUT readings for each executed
 * phase, drops any phase that was not executed, and runs Calculate so the record carries a result.
 * Any exception outside the calculation step shows a localized message and yields null.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telveria.FW.Common;
using Telveria.FW.Machine.IXVOTRA;
using System.Text;
using Newtonsoft.Json;

namespace  Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// The task's CalPointsList and its eight up/down standard and process string lists are
        /// indexed by point, so each must hold at least task.CalPoints entries for the phases that
        /// were executed. If a list is shorter, the exception reaches the outer catch and the
        /// method returns null.
        /// </summary>
        private CalibrationRecord ConvertConST31XRTDInditorTaskData(IXVOTRACalTask task, UUT u)
        {
            // When the flag is set, the whole task is serialized with Json.NET and written to
            // DefaultJsonDataFilePath in UTF-8, replacing any existing file. This runs before the
            // try block, so an I/O error here propagates out of the method instead of producing
            // the failure message.
            if(IsNeedCreatJsonDataFile)
            {
                var jsondata = JsonConvert.SerializeObject(task);
                System.IO.File.WriteAllText(DefaultJsonDataFilePath, jsondata, Encoding.UTF8);
            }

            try
            {
                CalibrationRecord cr = new CalibrationRecord();
                cr.UUTInfo = new RTDIndicatorGaugeInfo(u);
                cr.DataSource = CalRecordDataSource.Calibrator;
                cr.CalibrationInfo = new CalibrationInfo();
                cr.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                // Temperature and humidity are stored as text produced by ToString, not as
                // numbers.
                cr.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                cr.CalibrationInfo.Humidity = task.Humidity.ToString();
                cr.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                cr.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                cr.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                // The verifier is the user name, but the default laboratory is looked up by the
                // user's NewUserID.
                var laboratoryInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                cr.CalibrationInfo.LabInfo = laboratoryInfo;
                SetRecordNo(cr, task);
                // The nullable interval and interval type are cast to int? with null preserved. A
                // UUT without an interval therefore gets no DueDate below.
                cr.CalibrationInfo.CalIntervalValue = u.CalInterval == null ? (int?)null : (int)u.CalInterval;
                cr.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType == null ? (int?)null : (int)u.CalIntervalDateType;
                cr.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is set only when the UUT has a calibration interval.
                if (cr.CalibrationInfo.CalIntervalValue.HasValue)
                    cr.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(cr.CalibrationInfo.CalibrationDate, cr.CalibrationInfo.CalIntervalValue.Value, cr.CalibrationInfo.CalIntervalDateTypeObject);
                // The profile is chosen by UUT type. Init and LoadCalibrationItemsSetting each
                // receive a one-element collection wrapping this same configuration object, so
                // they must run before CalibrationItemList is copied into the calibration info.
                cr.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(cr.UUTInfo.UUTType);
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>{ cr.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { cr.UUTConfiguration },null);
                cr.CalibrationInfo.CalibrationItemConfig = cr.UUTConfiguration.CalibrationItemList;

                // The first norm supplies the code and name, and every norm is wrapped into the
                // serializable list. With no norms, these three fields stay unset.
                if (cr.UUTConfiguration.IndustryNorms != null && cr.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    cr.CalibrationInfo.IndustryNormCode = cr.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    cr.CalibrationInfo.IndustryNormName = cr.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    cr.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm item in cr.UUTConfiguration.IndustryNorms)
                    {
                        var ind = new SerializableIndustryNorm(item);
                        cr.CalibrationInfo.IndustryNormList.Add(ind);
                    }
                }

                cr.CalibrationInfo.BusinessType = BusinessType.Calibration;
                cr.JJGCalibrationMode = true;


                var profile = new RTDIndicatorCalibrationProfile();
                // The range and unit are taken from the UUT only when LRV, URV and unit are all
                // present. Otherwise the profile keeps whatever defaults its constructor gives.
                if (u.InputSignalLRV.HasValue && u.InputSignalURV.HasValue && !String.IsNullOrEmpty(u.InputSignalUnit))
                {
                    profile.UpValue = (double)u.InputSignalURV.Value;
                    profile.DownValue = (double)u.InputSignalLRV.Value;
                    profile.ValueUnit = u.InputSignalUnit;
                }
                // SetPointNumber counts only non-negative points, while Points holds every point.
                // For example, CalPointsList [-1, 0, 50, 100] gives SetPointNumber 3 but four
                // Points with sequence numbers 1 to 4.
                profile.SetPointNumber = task.CalPointsList.Where(t => t >= 0).Count();
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                for (int i = 0; i < task.CalPointsList.Count; i++)
                {
                    // Each profile point is rounded with RoundDouble45 to 7 digits, the same
                    // rounding applied to the set points built below.
                    var p = new CalibrationPointInfo(task.CalPointsList[i].RoundDouble45(7));
                    p.SequenceNumber = i + 1;
                    profile.Points.Add(p);
                }

                profile.Cycles = 1;
                // The as-found and as-left data receive the same profile instance and the global
                // digital pressure gauge accuracy. SourceProcessData is replaced with an empty
                // collection so the loops below fill it.
                cr.AsFoundData = new Process_RTD_Indicator_TestData(cr.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                ((Process_RTD_Indicator_TestData)cr.AsFoundData).SourceProcessData = new ObservableCollection<RTDIndicator_SetPointData>();

                cr.AsLeftData = new Process_RTD_Indicator_TestData(cr.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                ((Process_RTD_Indicator_TestData)cr.AsLeftData).SourceProcessData = new ObservableCollection<RTDIndicator_SetPointData>();

                if (u.Resolution != null)
                {
                    // Both phases share the digit counts, and the reference gets one digit more
                    // than the UUT. For example, if the resolution yields 2 UUT digits, the
                    // reference digits become 3. Without a resolution, both keep their defaults.
                    cr.AsFoundData.UUTDecimalDigits = cr.AsLeftData.UUTDecimalDigits = ((double)u.Resolution.Value).GetDataDigits();
                    cr.AsFoundData.ReferenceDecimalDigits = cr.AsLeftData.ReferenceDecimalDigits = cr.AsFoundData.UUTDecimalDigits + 1;
                }

                #region 设备部分
                // If no lab device has the task's reference serial number, a new one is built from
                // the fixed system device ID. It copies that system device's name, model and
                // manufacturer, leaving empty strings where they are missing, is given a 12-month
                // cycle and is saved.
                var device = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                try
                {
                    if (device == null)
                    {
                        var manu = "";
                        var deviceName = "";
                        var deviceModel = "";
                        var refData = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");//默认标准设备
                        if (refData != null)
                        {
                            if (!String.IsNullOrEmpty(refData.DeviceName))
                                deviceName = refData.DeviceName;
                            if (!String.IsNullOrEmpty(refData.DeviceModel))
                                deviceModel = refData.DeviceModel;
                            if (!String.IsNullOrEmpty(refData.Manufacturer))
                                manu = refData.Manufacturer;
                        }
                        var app = Application.Current as IApp;
                        device = new LabDevice
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = Cal2.DomainModel.Common.CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manu,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = deviceName,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = deviceModel,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser,

                        };
                        LabDeviceDAO.Save(device);
                    }
                }
                catch { }
                // Exceptions from the lookup or creation are swallowed. The device is non-null
                // here when it was found or when the new object was built, even if saving it
                // threw, and only then is the device list created.
                if (device != null)
                {
                    cr.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    cr.CalibrationInfo.CalibrationDeviceList.Add(device);
                }
                #endregion

                // Only a state of Executed counts as calibrated. Any other TaskExecuteState leaves
                // that phase's data unfilled and later nulled.
                var isCalAsFound = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                var isCalAsLeft = task.IsCalibratedAsLeft == TaskExecuteState.Executed;

                // The up and down checks inspect the first entry of the as-found lists when
                // as-found ran, and otherwise the as-left lists. An empty list throws here and
                // ends in the outer catch.
                bool bUpDataExit = false;
                if (isCalAsFound)
                {
                    bUpDataExit = !String.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                }
                else if (isCalAsLeft)
                {
                    bUpDataExit = !String.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                }
                bool bDoownDataExit = false;
                if (isCalAsFound)
                {
                    bDoownDataExit = !String.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                }
                else if (isCalAsLeft)
                {
                    bDoownDataExit = !String.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                }
                var ishasUpDownData = !(bUpDataExit && bDoownDataExit);

                // One set point is built per calibration point, numbered from 1. The loop runs to
                // task.CalPoints, not to the length of CalPointsList.
                if (isCalAsFound)
                {
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        var si = new RTDIndicator_SetPointData(cr.AsFoundData);
                        si.SequenceNumber = i + 1;
                        si.SetPoint = task.CalPointsList[i];
                        si.SetPoint = si.SetPoint.RoundDouble45(7);
                        // This point is a fresh object, separate from profile.Points. It carries
                        // the task's input unit and the same 7-digit rounded set point.
                        var p = new CalibrationPointInfo();
                        p.SequenceNumber = i + 1;
                        p.Unit = task.UUTData.InputUnitName;
                        p.SetPoint = task.CalPointsList[i];
                        p.SetPoint = p.SetPoint.RoundDouble45(7);
                        // With cycleCount fixed at 1, the inner loop runs once and CycleIndex is
                        // 1.
                        int cycleCount = 1;
                        for (int j = 0; j < cycleCount; j++)
                        {
                            var sip = new RTDIndicator_SingleCyclePointData(cr.AsFoundData, p);
                            sip.SequenceNumber = p.SequenceNumber;
                            sip.CycleIndex = cycleCount;
                            sip.CalibrationPoint = p;
                            double d = double.NaN;
                            // A reading that parses is stored with its display string rounded to
                            // UUTDecimalDigits; this UUT digit count is used for reference values
                            // too. A reading that fails to parse becomes NaN and its string is
                            // left unset, so one bad entry does not stop the import.
                            if (DataConverter.ICStringToDouble(task.AsFoundUpStandardList[i], out d))
                            {
                                sip.AscRefValue = d;
                                sip.AscRefValueStr = DecimalDigitsRound.Round(sip.AscRefValue, cr.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                sip.AscRefValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[i], out d))
                            {
                                sip.AscUUTValue = d;
                                sip.AscUUTValueStr = DecimalDigitsRound.Round(sip.AscUUTValue, cr.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                sip.AscUUTValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsFoundDownStandardList[i], out d))
                            {
                                sip.DescRefValue = d;
                                sip.DescRefValueStr = DecimalDigitsRound.Round(sip.DescRefValue, cr.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                sip.DescRefValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[i], out d))
                            {
                                sip.DescUUTValue = d;
                                sip.DescUUTValueStr = DecimalDigitsRound.Round(sip.DescUUTValue, cr.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                sip.DescUUTValue = double.NaN;

                            si.SetPointDataList.Add(sip);
                        }
                        ((Process_RTD_Indicator_TestData)cr.AsFoundData).SourceProcessData.Add(si);
                    }
                }

                // The as-left phase mirrors the as-found loop but reads the AsLeft lists and
                // attaches its points to AsLeftData.
                if (isCalAsLeft)
                {
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        var si = new RTDIndicator_SetPointData(cr.AsLeftData);
                        si.SequenceNumber = i + 1;
                        si.SetPoint = task.CalPointsList[i];
                        si.SetPoint = si.SetPoint.RoundDouble45(7);
                        var p = new CalibrationPointInfo();
                        p.SequenceNumber = i + 1;
                        p.Unit = task.UUTData.InputUnitName;
                        p.SetPoint = task.CalPointsList[i];
                        p.SetPoint = p.SetPoint.RoundDouble45(7);
                        int cycleCount = 1;
                        for (int j = 0; j < cycleCount; j++)
                        {
                            var sip = new RTDIndicator_SingleCyclePointData(cr.AsLeftData, p);
                            sip.SequenceNumber = p.SequenceNumber;
                            sip.CycleIndex = cycleCount;
                            sip.CalibrationPoint = p;
                            double d = double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsLeftUpStandardList[i], out d))
                            {
                                sip.AscRefValue = d;
                                sip.AscRefValueStr = DecimalDigitsRound.Round(sip.AscRefValue, cr.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                sip.AscRefValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[i], out d))
                            {
                                sip.AscUUTValue = d;
                                sip.AscUUTValueStr = DecimalDigitsRound.Round(sip.AscUUTValue, cr.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                sip.AscUUTValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsLeftDownStandardList[i], out d))
                            {
                                sip.DescRefValue = d;
                                sip.DescRefValueStr = DecimalDigitsRound.Round(sip.DescRefValue, cr.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                sip.DescRefValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[i], out d))
                            {
                                sip.DescUUTValue = d;
                                sip.DescUUTValueStr = DecimalDigitsRound.Round(sip.DescUUTValue, cr.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                sip.DescUUTValue = double.NaN;

                            si.SetPointDataList.Add(sip);
                        }

                        ((Process_RTD_Indicator_TestData)cr.AsLeftData).SourceProcessData.Add(si);
                    }
                }
                // Test data for a phase that was not executed is discarded. If neither phase ran,
                // both are null and no CalibrationResult is set.
                if (!isCalAsLeft)
                {
                    cr.AsLeftData = null;
                }
                if (!isCalAsFound)
                {
                    cr.AsFoundData = null;
                }
                try
                {
                    // UUTInfo is assigned before Calculate so the calculation sees the record's
                    // UUT. When both phases exist, the as-left result overwrites the as-found one.
                    // For example, a found result of failed and a left result of passed leaves the
                    // record as passed.
                    if (cr.AsFoundData != null)
                    {
                        cr.AsFoundData.UUTInfo = cr.UUTInfo;
                        cr.AsFoundData.Calculate();
                        cr.CalibrationInfo.CalibrationResult = cr.AsFoundData.TestResult;
                    }
                    if (cr.AsLeftData != null)
                    {
                        cr.AsLeftData.UUTInfo = cr.UUTInfo;
                        cr.AsLeftData.Calculate();
                        cr.CalibrationInfo.CalibrationResult = cr.AsLeftData.TestResult;
                    }

                }
                catch (Exception ex)
                {
                    // Calculation errors are only logged. The record is still returned, possibly
                    // without a CalibrationResult.
                    Cal2Logger.Instance.Exception(ex);
                }
                return cr;
            }
            catch (Exception ex)
            {
                // Any other failure queues an information box naming the task with the localized
                // import-failure text, logs the exception and returns null instead of a partly
                // built record.
                DispatcherBeginInvoke(new Action(() => ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")))));
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }
    }
}
