/*
 * Turns one imported ConST811 pressure-switch task, together with its UUT, into a
 * CalibrationRecord. The method parses the task's numeric strings and fills in calibration info
 * from the task, the logged-in user, global settings and database lookups. If the reference device
 * is not in the lab-device table, it registers it. It then builds a one-set-point pressure-switch
 * profile, fills as-found and as-left source-pressure readings for each repeat cycle from the
 * task's execute results, and runs Calculate to set the calibration result. A null return means
 * the task could not be converted, and the conversion can change shared GlobalParam accuracy
 * settings and persist them.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Threading;
using Telveria.FW.Common;
using Telveria.FW.DAO;
using Telveria.FW.Machine.Base;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using Telveria.FW.Machine.ConST811;
using Telveria.FW.Machine.IXVOTRA;
using Cal2.Util;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using System.Collections.ObjectModel;
using Telveria.FW.ApplicationData;
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Returns a filled record, or null when any required native string fails to parse or an
        /// exception escapes the main body; callers must treat null as a skipped task.
        /// </summary>
        CalibrationRecord ConvertConST811PressureSwitchTaskData(ConST811PressureSwitchTaskInfo task, UUT u)
        {
            // These six values are parsed from the task's native strings; the conversion stops
            // unless all six succeed, and Tolerance is read from ToleranceNativeValue rather than
            // a string property.
            double SetPoint;
            double InputMax;
            double InputMin;
            double OutputMax;
            double OutputMin;
            double Tolerance;

            try
            {
                // A parse failure returns null right away with no log entry and no message, unlike
                // the outer catch, so from the user's side such a task simply produces no record.
                if (!DataConverter.ICStringToDouble(task.UUTData.SetPointNativeString, out SetPoint))
                {
                    return null;
                }

                if (!DataConverter.ICStringToDouble(task.UUTData.InputMaxNativeString, out InputMax))
                {
                    return null;
                }
                if (!DataConverter.ICStringToDouble(task.UUTData.InputMinNativeString, out InputMin))
                {
                    return null;
                }
                if (!DataConverter.ICStringToDouble(task.UUTData.OutputMaxNativeString, out OutputMax))
                {
                    return null;
                }
                if (!DataConverter.ICStringToDouble(task.UUTData.OutputMinNativeString, out OutputMin))
                {
                    return null;
                }
                if (!DataConverter.ICStringToDouble(task.UUTData.ToleranceNativeValue, out Tolerance))
                {
                    return null;
                }

                CalibrationRecord ret = new CalibrationRecord();
                // Later code casts ret.UUTInfo back to PressureSwitchInfo many times, so those
                // casts depend on this assignment.
                ret.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo(u);

                ret.DataSource = CalRecordDataSource.Calibrator;

                ret.CalibrationInfo = new DomainModel.Calibration.CalibrationInfo();
                // SetDatetimeValueValid receives both the as-found and as-left dates, and the
                // resulting CalibrationDate later feeds the DueDate calculation.
                ret.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                ret.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                // The temperature value comes from the task, but its unit is the application's
                // default ambient unit, not something the task supplies.
                ret.CalibrationInfo.TemperatureUnit = DomainModel.Calibration.CalibrationInfo.AmbientTemperatureDefault.Unit.Display;

                ret.CalibrationInfo.Humidity = task.Humidity.ToString();

                // Atmosphere and its unit come from global settings, not from the imported task.
                ret.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                ret.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                ret.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;

                // The lab is the login user's default, looked up by NewUserID, while the verifier
                // name uses UserName.
                CalibrationLabInfo lab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                ret.CalibrationInfo.LabInfo = lab;

                // The task's reference serial number is matched against DeviceNo; a null result
                // leads to the registration block below.
                LabDevice ld = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);

                #region
                // Any failure while registering the device is swallowed so the conversion
                // continues. If Save throws, ld is already assigned, so the unsaved device still
                // reaches the device list; if the IApp cast yields null, reading LoginUser throws
                // before assignment and ld stays null.
                try
                {
                    // The new device gets a 12-month cyclic interval, category "1" and the task's
                    // serial number; its name, model and maker are copied from a fixed system
                    // device.
                    if (ld == null)//看看是否数据库和本地不一致
                    {
                        string Manufacturer = "";//厂家全称
                        string DeviceName = "";//设备名称
                        string DeviceModel = "";//设备型号

                        // Each field of the fixed system device is copied only when it is
                        // non-empty; if the device is missing, all three fields stay as empty
                        // strings.
                        ConfigurableDevice device = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");//选择设备
                        if (device != null)
                        {
                            if (!String.IsNullOrEmpty(device.DeviceName))
                                DeviceName = device.DeviceName;

                            if (!String.IsNullOrEmpty(device.DeviceModel))
                                DeviceModel = device.DeviceModel;

                            if (!String.IsNullOrEmpty(device.Manufacturer))
                                Manufacturer = device.Manufacturer;

                        }

                        IApp myApp = Application.Current as IApp;
                        ld = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = Manufacturer,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = DeviceName,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = DeviceModel,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Operator = myApp.LoginUser,
                            Remark = "",

                        };

                        LabDeviceDAO.Save(ld);
                    }
                }
                catch
                {

                }
                #endregion

                // The device list is created only when a device exists; otherwise
                // CalibrationDeviceList keeps whatever CalibrationInfo's constructor set.
                if (ld != null)
                {
                    ret.CalibrationInfo.CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<LabDevice>();
                    ret.CalibrationInfo.CalibrationDeviceList.Add(ld);
                }

                // The default profile for the UUT type is wrapped in one-element collections for
                // item initialization and settings loading. CalibrationItemList is read only after
                // both calls have run on it.
                ret.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(ret.UUTInfo.UUTType);
                CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration> { ret.UUTConfiguration });//初始化校准项目
                GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration> { ret.UUTConfiguration }, null);

                ret.CalibrationInfo.CalibrationItemConfig = ret.UUTConfiguration.CalibrationItemList;

                (ret.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).Accuracy = new Cal2.MetrologyBase.PressureAccuracy();
                (ret.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).Accuracy.Type = Cal2.MetrologyBase.AccuracyType.FullSpan;
                // Accuracy is always full-span; FSPercent is set from ToleranceSpan rounded to 7
                // digits only when ToleranceSpan is present. Otherwise it keeps PressureAccuracy's
                // default and AccuracyStr is left unset.
                if (u.ToleranceSpan.HasValue)
                {
                    (ret.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((double)u.ToleranceSpan.Value, 7);
                    (ret.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).AccuracyStr = ((ret.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).Accuracy).ToString();
                }

                // First serves as a membership test on the global accuracy list with a tolerance
                // of 0.00001. For example, FSPercent 0.5 against {0.25, 0.5} matches, but 0.3
                // makes First throw and the catch handles it.
                double percent = 0;
                try
                {
                    percent = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (ret.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).Accuracy.FSPercent) < .00001).First();
                }
                catch
                {
                    // An unmatched value is added to the shared custom accuracy list only when the
                    // UUT supplied ToleranceSpan. The whole list is then written as a ":"-joined
                    // string under CalSettings/CustomAccuracyList/PressureSwitch and saved.
                    if (u.ToleranceSpan.HasValue)
                    {
                        GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.Add((ret.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).Accuracy.FSPercent);


                        SystemSetDAO controller = new SystemSetDAO("", "CalSettings");
                        controller.SetValue("", "CalSettings", "CustomAccuracyList", "PressureSwitch",
                            GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));

                        controller.Save();
                    }
                }

                // Resolution is copied only when the UUT has one; otherwise PressureSwitchInfo
                // keeps its own value.
                if (u.Resolution.HasValue)
                {
                    (ret.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).Resolution = u.Resolution.Value;
                }

                SetRecordNo(ret, task);
                // The interval value and type come from the UUT; DueDate is computed only when an
                // interval value exists, from CalibrationDate and CalIntervalDateTypeObject.
                ret.CalibrationInfo.CalIntervalValue = u.CalInterval;
                ret.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType;
                ret.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                if (ret.CalibrationInfo.CalIntervalValue.HasValue)
                    ret.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(ret.CalibrationInfo.CalibrationDate, ret.CalibrationInfo.CalIntervalValue.Value, ret.CalibrationInfo.CalIntervalDateTypeObject);

                // The first industry norm supplies the record's code and name, and every norm in
                // the profile is wrapped into the serializable list.
                if (ret.UUTConfiguration.IndustryNorms != null && ret.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    ret.CalibrationInfo.IndustryNormCode = ret.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    ret.CalibrationInfo.IndustryNormName = ret.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                    ret.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm norm in ret.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(norm);
                        ret.CalibrationInfo.IndustryNormList.Add(industryNorm);
                    }
                }
                // These defaults are not read from the task: calibration business type, non-JJG
                // mode, the global service condition, and no regulation of the set point or
                // differential gap.
                ret.CalibrationInfo.BusinessType = DomainModel.TestConfiguration.BusinessType.Calibration;
                ret.JJGCalibrationMode = false;
                (ret.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                (ret.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;
                (ret.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;

                (ret.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).TripType = task.SwitchActionType == STActionType.High ? PressureSwitchTripType.High : PressureSwitchTripType.Low; ;



                // Both TripType above and the point's Type map SwitchActionType High to High and
                // any other value to Low. The dead band takes OutputMin and OutputMax, and the set
                // point is rounded to 7 digits.
                SwitchCalibrationPointInfo calPoint = new SwitchCalibrationPointInfo
                {
                    Unit = task.UUTData.InputUnitName,
                    SetPoint = DecimalDigitsRound.RoundDouble45(SetPoint, 7),
                    Type = task.SwitchActionType == STActionType.High ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low,
                    DeadBandMin = OutputMin,
                    DeadBandMax = OutputMax


                };


                DomainModel.Calibration.Profiles.PressureSwitchCalibrationProfile profile = new DomainModel.Calibration.Profiles.PressureSwitchCalibrationProfile();


                // The range is set only when both range values and the unit are present; otherwise
                // profile.Range is left unset.
                if (u.InputSignalLRV.HasValue && u.InputSignalURV.HasValue && !String.IsNullOrEmpty(u.InputSignalUnit))
                {
                    profile.Range = new Cal2.MetrologyBase.PressureRange(u.InputSignalLRV.Value, u.InputSignalURV.Value, Cal2.MetrologyBase.Unit.GetUnit(u.InputSignalUnit));
                }

                profile.IsTapping = task.Tapped == Tapping.Enable ? true : false;

                // The profile has one positive set point and no negative ones, and Cycles equals
                // task.Repeats, the same count the reading loops below use.
                profile.SetPointNumber = 1;
                profile.NegativeSetPointNumber = 0;
                profile.Cycles = task.Repeats;
                profile.Points.Add(calPoint);

                // As-found and as-left data share the same profile, UUT info and global gauge
                // accuracy, and each gets its own readings below.
                ret.AsFoundData = new Cal2.DomainModel.Calibration.TestData.ISO17025_PressureSwitch_TestData(ret.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                ret.AsLeftData = new Cal2.DomainModel.Calibration.TestData.ISO17025_PressureSwitch_TestData(ret.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                // Only tasks whose phase state is Executed count as performed; any other state
                // drops that phase's data further down.
                bool isAsFound = task.IsCalibratedAsFound == TaskExecuteState.Executed ? true : false;
                bool isAsLeft = task.IsCalibratedAsLeft == TaskExecuteState.Executed ? true : false;

                //添加Source pressure
                ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.PressureSwitchSetPointData> setPointDataAsFound = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.PressureSwitchSetPointData>();
                ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.PressureSwitchSetPointData> setPointDataAsLeft = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.PressureSwitchSetPointData>();

                // Readings are added only for ISO17025 profiles and an executed phase. With
                // Repeats = 3, cycles 1, 2 and 3 read indexes 0, 1 and 2 of the result keys; a
                // Repeats of zero or less adds nothing.
                if (ret.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025 && isAsFound)
                {
                    for (int j = 0; j < task.Repeats; j++)
                    {
                        var data24 = new Cal2.DomainModel.Calibration.SetPointData.ISO17025_PressureSwitchSetPointData(ret.AsFoundData, calPoint);
                        data24.CycleIndex = j + 1;
                        data24.SequenceNumber = 1;

                        data24.SetPoint = SetPoint;
                        // The stored set point ends up as the calibration point's 7-digit rounded
                        // value.
                        data24.SetPoint = DecimalDigitsRound.RoundDouble45(calPoint.SetPoint, 7);
                        if (u.ToleranceSpan.HasValue)
                        {
                            // The set-point tolerance is attached only when the UUT has
                            // ToleranceSpan, which ties this to the same condition used for the
                            // accuracy above.
                            data24.SetPointTolerance = Tolerance;
                        }

                        data24.CalibrationPoint = calPoint;
                        double setValue = double.NaN;
                        // A missing or unparseable execute-result entry for this cycle becomes NaN
                        // rather than failing the import, and the same applies to the reset value.
                        if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "setValueAsFound", j), out setValue))
                            data24.SetValue = setValue;
                        else
                            data24.SetValue = double.NaN;

                        if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "resetValueAsFound", j), out setValue))
                            data24.ResetValue = setValue;
                        else
                            data24.ResetValue = double.NaN;


                        (ret.AsFoundData as Cal2.DomainModel.Calibration.TestData.ISO17025_PressureSwitch_TestData).SourcePressureData.Add(data24);
                    }
                }

                // This mirrors the as-found loop, using the "AsLeft" result keys and
                // ret.AsLeftData as the parent.
                if (ret.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025 && isAsLeft)
                {
                    for (int j = 0; j < task.Repeats; j++)
                    {
                        var data24 = new Cal2.DomainModel.Calibration.SetPointData.ISO17025_PressureSwitchSetPointData(ret.AsLeftData, calPoint);
                        data24.CycleIndex = j + 1;
                        data24.SequenceNumber = 1;

                        data24.SetPoint = SetPoint;
                        data24.SetPoint = DecimalDigitsRound.RoundDouble45(calPoint.SetPoint, 7);
                        if (u.ToleranceSpan.HasValue)
                        {
                            data24.SetPointTolerance = Tolerance;
                        }

                        data24.CalibrationPoint = calPoint;
                        double setValue = double.NaN;
                        if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "setValueAsLeft", j), out setValue))
                            data24.SetValue = setValue;
                        else
                            data24.SetValue = double.NaN;

                        if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "resetValueAsLeft", j), out setValue))
                            data24.ResetValue = setValue;
                        else
                            data24.ResetValue = double.NaN;

                        (ret.AsLeftData as Cal2.DomainModel.Calibration.TestData.ISO17025_PressureSwitch_TestData).SourcePressureData.Add(data24);
                    }
                }

                // Phases that were not executed are nulled only after both data objects and loops
                // have run. The record then carries data only for the phases that were performed.
                if (!isAsLeft)
                {
                    ret.AsLeftData = null;
                }
                if (!isAsFound)
                {
                    ret.AsFoundData = null;
                }

                try
                {
                    // Each remaining phase gets the final UUTInfo and is calculated. When both
                    // phases exist, the as-left result overwrites the as-found result, and a
                    // calculation error is logged while the record is still returned.
                    if (ret.AsFoundData != null)
                    {
                        ret.AsFoundData.UUTInfo = ret.UUTInfo;
                        ret.AsFoundData.Calculate();
                        ret.CalibrationInfo.CalibrationResult = ret.AsFoundData.TestResult;
                    }
                    if (ret.AsLeftData != null)
                    {
                        ret.AsLeftData.UUTInfo = ret.UUTInfo;
                        ret.AsLeftData.Calculate();
                        ret.CalibrationInfo.CalibrationResult = ret.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }


                return ret;
            }
            catch (Exception ex)
            {
                // Any other failure is logged, and then a message naming the task is sent through
                // DispatcherBeginInvoke instead of being shown directly. The method then returns
                // null.
                Cal2Logger.Instance.Exception(ex);

                this.DispatcherBeginInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                }
                        );
                return null;
            }

        }
    }
}
