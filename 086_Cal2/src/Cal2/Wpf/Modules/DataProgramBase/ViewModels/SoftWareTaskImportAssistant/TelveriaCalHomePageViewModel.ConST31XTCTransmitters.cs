/*
 * Turns one imported calibrator task and its UUT into a CalibrationRecord for a
 * thermocouple-transmitter process calibration. The record's calibration info is filled from the
 * task, from global settings and from the logged-in user. It then loads the default UUT profile
 * and its calibration items and builds a TCTransmittersCalibrationProfile from the UUT input
 * range, the task's CJC settings and its calibration points. The reference instrument is looked up
 * by serial number in the lab device table and added there if missing. Up and down readings for
 * each executed phase are parsed into set-point data, and phases that were not executed are
 * dropped before Calculate runs. On any failure outside the Calculate step, the user sees an
 * import-failed message and the method returns null.
 */
using Telveria.FW.Common;
using Telveria.FW.Machine.IXVOTRA;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    #region Process
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        #region 电流表（上进压）

        /// <summary>
        /// Builds the record in a fixed order: calibration info and dates, UUT profile and items,
        /// then profile, test data, reference device, readings, and finally calculation. The test
        /// data needs the profile and decimal digits to exist before readings are added. It depends
        /// on GlobalParam.Instance, on the current Application implementing IApp, and on the data
        /// access layer.
        /// </summary>
        private CalibrationRecord ConvertConST31XTCTransmittersTaskData(IXVOTRACalTask task, UUT u)
        {

            // When IsNeedCreatJsonDataFile is set, the whole task is serialized to JSON and
            // written to DefaultJsonDataFilePath as UTF-8, replacing any earlier dump. This runs
            // before the try, so a serialization or file error reaches the caller rather than the
            // import-failed message below.
            if (IsNeedCreatJsonDataFile)
            {
                string jsonData = JsonConvert.SerializeObject(task);
                System.IO.File.WriteAllText(DefaultJsonDataFilePath, jsonData, Encoding.UTF8);
            }

            // Any exception in this block, such as a reading list shorter than CalPoints or a
            // database error, goes to the outer catch, which reports the task name and returns
            // null.
            try
            {

                CalibrationRecord returnValue = new CalibrationRecord();

                #region 参数赋值
                //参数设置
                returnValue.UUTInfo = new TCTransmittersGaugeInfo(u);

                // Marks the record as coming from the calibrator rather than from manual entry.
                returnValue.DataSource = CalRecordDataSource.Calibrator;
                returnValue.CalibrationInfo = new Cal2.DomainModel.Calibration.CalibrationInfo();
                // SetDatetimeValueValid picks the calibration date from the as-found and as-left
                // dates. The due date further down is computed from this value.
                returnValue.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                returnValue.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                returnValue.CalibrationInfo.Humidity = task.Humidity.ToString();
                // Atmosphere and its unit come from global settings, not from the task, so every
                // imported record gets the currently configured value.
                returnValue.CalibrationInfo.Atmosphere = Cal2.DataAccess.GlobalDAO.GetAtmosphereValue();
                returnValue.CalibrationInfo.AtmosphereUnit = Cal2.DataAccess.GlobalDAO.GetAtmosphereUnit();
                // Verifier and default laboratory both depend on GlobalParam.Instance.LoginUser,
                // so a user must be logged in before an import.
                returnValue.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                CalibrationLabInfo lab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                returnValue.CalibrationInfo.LabInfo = lab;

                //校准记录单编号
                SetRecordNo(returnValue, task);

                // A null u.CalInterval leaves CalIntervalValue null, which skips the due-date
                // calculation.
                returnValue.CalibrationInfo.CalIntervalValue = (int?)u.CalInterval;
                returnValue.CalibrationInfo.CalIntervalDateType =
                    (int?)u.CalIntervalDateType;
                // CalIntervalTypes holds the selectable interval types, and
                // CalIntervalDateTypeObject supplies the unit used with CalIntervalValue when the
                // due date is computed.
                returnValue.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is set only when the UUT has a calibration interval.
                if (returnValue.CalibrationInfo.CalIntervalValue.HasValue)
                    returnValue.CalibrationInfo.DueDate =
                        CalibrationIntervalDateType.GetCalRecordDueDatetime(returnValue.CalibrationInfo.CalibrationDate, returnValue.CalibrationInfo.CalIntervalValue.Value, returnValue.CalibrationInfo.CalIntervalDateTypeObject);

                // The default UUT profile is chosen by the UUTType of the gauge info built from u.
                // Its calibration item list becomes the record's item configuration below.
                returnValue.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(returnValue.UUTInfo.UUTType);

                // Both calls receive a one-element collection holding this profile. They run
                // before CalibrationItemList is copied into CalibrationInfo, so the record gets
                // the items as loaded with their settings.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { returnValue.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { returnValue.UUTConfiguration }, null);

                returnValue.CalibrationInfo.CalibrationItemConfig
                    = returnValue.UUTConfiguration.CalibrationItemList;

                // The first industry norm becomes the record's default code and name. When the
                // profile has no norms, these fields and IndustryNormList are left unset.
                if (returnValue.UUTConfiguration.IndustryNorms != null &&
                    returnValue.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    returnValue.CalibrationInfo.IndustryNormCode = returnValue.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Code;
                    returnValue.CalibrationInfo.IndustryNormName = returnValue.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Name;

                    //In calRecord overview page industry norm combobox selection change event,
                    //need use the ID to query from database..
                    returnValue.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    // Each norm is wrapped as a SerializableIndustryNorm in profile order, so the
                    // first list entry matches the default code and name.
                    foreach (var item in returnValue.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm norm = new SerializableIndustryNorm(item);
                        returnValue.CalibrationInfo.IndustryNormList.Add(norm);
                    }
                }

                // Fixes the record as a calibration job and turns on JJG calibration mode.
                returnValue.CalibrationInfo.BusinessType = BusinessType.Calibration;

                returnValue.JJGCalibrationMode = true;

                // The profile carries the measuring range, CJC settings, point count, division
                // method and points. It is passed to both test data objects.
                TCTransmittersCalibrationProfile profile = new TCTransmittersCalibrationProfile();

                // The range, unit and CJC are set only when u has both input signal limits and a
                // temperature unit. Otherwise these profile fields keep their constructor
                // defaults.
                if (u != null && u.InputSignalLRV != null && u.InputSignalURV != null && u.TemperatureUnitObject != null)
                {
                    profile.DownValue = u.InputSignalLRV.Value;
                    profile.UpValue = u.InputSignalURV.Value;
                    profile.ValueUnit = u.TemperatureUnitObject.Display;

                    // CJC mode Int_Ref maps to the inner CJC mode, and every other task mode maps
                    // to fixed. CJCNativeValue is converted to a float and stored as CJCValue in
                    // either case.
                    profile.CJCModeSelected = task.CJCMode == CJCModeEnum.Int_Ref ? DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Inner : DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Fixed;
                    profile.CJCValue = Cal2.Util.DataConverter.ToFloat(task.CJCNativeValue);
                }
                //校准点数设置
                if (task != null)
                {
                    // SetPointNumber takes task.CalPoints, which is also the count the as-found
                    // and as-left loops iterate over.
                    profile.SetPointNumber = task.CalPoints;
                }

                //点分布为对称
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                //循环设 1
                profile.Cycles = 1;

                //设置点初始化
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // Profile points come from every entry of CalPointsList, numbered from 1. For
                // example, a list of three temperatures gives points with sequence numbers 1, 2
                // and 3. Each value is rounded by RoundDouble45 with a precision argument of 7,
                // matching the set points built later.
                for (int pointIndex = 0; pointIndex < task.CalPointsList.Count; pointIndex++)
                {
                    var point = new CalibrationPointInfo(Util.DecimalDigitsRound.RoundDouble45(task.CalPointsList[pointIndex], 7));
                    point.SequenceNumber = pointIndex + 1;
                    profile.Points.Add(point);
                }
                profile.Cycles = 1;

                //校前试验数据
                returnValue.AsFoundData = new Process_TC_Transmitters_TestData(returnValue.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (returnValue.AsFoundData as Process_TC_Transmitters_TestData).SourceProcessData = new ObservableCollection<TCTransmitters_SetPointData>();

                //校后试验数据
                returnValue.AsLeftData = new Process_TC_Transmitters_TestData(returnValue.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (returnValue.AsLeftData as Process_TC_Transmitters_TestData).SourceProcessData = new ObservableCollection<TCTransmitters_SetPointData>();

                // Display precision is derived from the UUT resolution. Reference values get one
                // more decimal digit than UUT values, so if GetDataDigits returns 2, UUT strings
                // use 2 digits and reference digits are 3. Both phases take the as-found digit
                // count, so their settings are equal. With no resolution, the test data defaults
                // stay in place.
                if (u.Resolution != null)
                {
                    int digits = Cal2.Util.DecimalDigitsRound.GetDataDigits((double)u.Resolution);

                    returnValue.AsFoundData.UUTDecimalDigits = digits;
                    returnValue.AsLeftData.UUTDecimalDigits = digits;
                    returnValue.AsFoundData.ReferenceDecimalDigits = returnValue.AsFoundData.UUTDecimalDigits + 1;
                    returnValue.AsLeftData.ReferenceDecimalDigits = returnValue.AsFoundData.UUTDecimalDigits + 1;
                }

                LabDevice lb = null;

                // The reference instrument is matched to an existing lab device by the serial
                // number in task.ReferData.
                lb = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);

                try
                {
                    // When no lab device has that serial number, a new one is created from the
                    // fixed system device ID with a 12-month periodic calibration interval and
                    // saved. Later imports with the same serial then find it through the lookup
                    // above.
                    if (lb == null)
                    {
                        #region 添加数字压力计
                        string lRDeviceManufacturer = "";
                        string lRDeviceName = "";
                        string lRDeviceModel = string.Empty;

                        //获取数字压力计的信息
                        ConfigurableDevice foundLRDevice = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        // Name, model and manufacturer are copied from the configured device only
                        // when they are non-empty. Otherwise the new lab device gets empty
                        // strings.
                        if (foundLRDevice != null)
                        {
                            if (!string.IsNullOrEmpty(foundLRDevice.DeviceName))
                                lRDeviceName = foundLRDevice.DeviceName;

                            if (!string.IsNullOrEmpty(foundLRDevice.DeviceModel))
                                lRDeviceModel = foundLRDevice.DeviceModel;

                            if (!string.IsNullOrEmpty(foundLRDevice.Manufacturer))
                                lRDeviceManufacturer = foundLRDevice.Manufacturer;
                        }

                        // The operator is the LoginUser of the running application, read through
                        // the IApp interface.
                        var app = System.Windows.Application.Current as IApp;

                        lb = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = lRDeviceManufacturer,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = lRDeviceName,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = lRDeviceModel,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser,
                        };


                        // Exceptions from building or saving the device are swallowed. If Save
                        // throws, lb still holds the new device and is attached to the record. If
                        // building it throws, lb stays null and no device list is set.
                        LabDeviceDAO.Save(lb);
                        #endregion
                    }
                }
                catch
                {

                }

                if (lb != null)
                {
                    returnValue.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    returnValue.CalibrationInfo.CalibrationDeviceList.Add(lb);
                }


                // A phase counts as calibrated only when the task reports it as Executed. Only
                // executed phases get set-point data and survive to calculation.
                bool Is_As_Found_Calibrated = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                bool Is_As_Left_Calibrated = task.IsCalibratedAsLeft == TaskExecuteState.Executed;
                // NoUpList and NoDownList are true when the first up or down process reading is
                // non-empty. The as-found lists are checked when as-found ran, and the as-left
                // lists only otherwise. Indexing [0] on an empty list throws into the outer catch.
                bool NoUpList = false;
                if (Is_As_Found_Calibrated)
                {
                    NoUpList = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                }
                else if (Is_As_Left_Calibrated)
                {
                    NoUpList = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                }
                bool NoDownList = false;
                if (Is_As_Found_Calibrated)
                {
                    NoDownList = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                }
                else if (Is_As_Left_Calibrated)
                {
                    NoDownList = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                }
                // NoDataFlag is true when either first reading is empty, or when neither phase was
                // executed.
                bool NoDataFlag = !NoUpList || !NoDownList;
                #region As Found

                if (Is_As_Found_Calibrated)
                {
                    // One set point is built per calibration point. CalPointsList and all four
                    // as-found reading lists must hold at least CalPoints entries.
                    for (int pointIndex = 0; pointIndex < task.CalPoints; pointIndex++)
                    {
                        TCTransmitters_SetPointData setPoint =
                            new TCTransmitters_SetPointData(returnValue.AsFoundData);
                        setPoint.SequenceNumber = pointIndex + 1;
                        //设定值
                        setPoint.SetPoint = task.CalPointsList[pointIndex];
                        // The set point gets the same precision-7 rounding as the profile points,
                        // so a raw value and its profile point agree.
                        setPoint.SetPoint = DecimalDigitsRound.RoundDouble45(setPoint.SetPoint, 7);

                        CalibrationPointInfo point = new CalibrationPointInfo();
                        point.SequenceNumber = pointIndex + 1;
                        point.Unit = task.UUTData.InputUnitName;
                        point.SetPoint = task.CalPointsList[pointIndex];
                        point.SetPoint = Cal2.Util.DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                        // The record's UUT info is attached to the test data here, and again just
                        // before Calculate.
                        returnValue.AsFoundData.UUTInfo = returnValue.UUTInfo;
                        // Each set point holds exactly one cycle of readings.
                        int uPFunctionCycleCount = 1;

                        for (int cyc = 0; cyc < uPFunctionCycleCount; cyc++)
                        {

                            TCTransmitters_SingleCyclePointData pointData =
                                new TCTransmitters_SingleCyclePointData(returnValue.AsFoundData, point);
                            pointData.SequenceNumber = point.SequenceNumber;
                            // CycleIndex takes the cycle count, not the loop variable, so every
                            // reading here gets CycleIndex 1.
                            pointData.CycleIndex = uPFunctionCycleCount;
                            pointData.CalibrationPoint = point;
                            //加点时的数据

                            double value = double.NaN;

                            // Every reading follows one pattern. A parsed value is stored and also
                            // formatted with the UUT decimal digits. An unparsable string stores
                            // NaN and leaves the formatted string unset. Up lists fill the Asc
                            // fields and down lists fill the Desc fields.
                            if (Cal2.Util.DataConverter.ICStringToDouble(task.AsFoundUpStandardList[pointIndex], out value))
                            {
                                pointData.AscRefValue = value;
                                pointData.AscRefValueStr = DecimalDigitsRound.Round(pointData.AscRefValue, returnValue.AsFoundData.UUTDecimalDigits);

                            }
                            else
                            {
                                pointData.AscRefValue = double.NaN;
                            }

                            // The UUT output for the upward pass comes from AsFoundUpProcessList,
                            // in step with the reference value at the same index.
                            if (Cal2.Util.DataConverter.ICStringToDouble(task.AsFoundUpProcessList[pointIndex], out value))
                            {
                                pointData.AscUUTValue = value;
                                pointData.AscUUTValueStr = DecimalDigitsRound.Round(pointData.AscUUTValue, returnValue.AsFoundData.UUTDecimalDigits);

                            }
                            else
                            {
                                pointData.AscUUTValue = double.NaN;
                            }

                            // The reference reading for the downward pass uses the same index, so
                            // each down reading pairs with its up reading at that set point.
                            if (Cal2.Util.DataConverter.ICStringToDouble(task.AsFoundDownStandardList[pointIndex], out value))
                            {
                                pointData.DescRefValue = value;
                                pointData.DescRefValueStr = DecimalDigitsRound.Round(pointData.DescRefValue, returnValue.AsFoundData.UUTDecimalDigits);

                            }
                            else
                            {
                                pointData.DescRefValue = double.NaN;
                            }

                            if (Cal2.Util.DataConverter.ICStringToDouble(task.AsFoundDownProcessList[pointIndex], out value))
                            {
                                pointData.DescUUTValue = value;
                                pointData.DescUUTValueStr = DecimalDigitsRound.Round(pointData.DescUUTValue, returnValue.AsFoundData.UUTDecimalDigits);

                            }
                            else
                            {
                                pointData.DescUUTValue = double.NaN;
                            }


                            // The set point gets its single cycle and is then appended to
                            // SourceProcessData in calibration-point order.
                            setPoint.SetPointDataList.Add(pointData);
                        }

                        (returnValue.AsFoundData as Process_TC_Transmitters_TestData).SourceProcessData.Add(setPoint);
                    }
                }



                #endregion

                #region As Left
                // Mirrors the as-found block, but reads the AsLeft lists and fills AsLeftData.
                // Those lists must also hold at least CalPoints entries.
                if (Is_As_Left_Calibrated)
                {
                    for (int pointIndex = 0; pointIndex < task.CalPoints; pointIndex++)
                    {
                        TCTransmitters_SetPointData setPoint
                            = new TCTransmitters_SetPointData(returnValue.AsLeftData);
                        setPoint.SequenceNumber = pointIndex + 1;
                        //设定值
                        setPoint.SetPoint = task.CalPointsList[pointIndex];
                        setPoint.SetPoint = DecimalDigitsRound.RoundDouble45(setPoint.SetPoint, 7);

                        CalibrationPointInfo point = new CalibrationPointInfo();
                        point.SequenceNumber = pointIndex + 1;
                        point.Unit = task.UUTData.InputUnitName;
                        point.SetPoint = task.CalPointsList[pointIndex];
                        point.SetPoint = Cal2.Util.DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                        returnValue.AsLeftData.UUTInfo = returnValue.UUTInfo;

                        int uPFunctionCycleCount = 1;

                        for (int cyc = 0; cyc < uPFunctionCycleCount; cyc++)
                        {

                            TCTransmitters_SingleCyclePointData pointData =
                                new TCTransmitters_SingleCyclePointData(returnValue.AsLeftData, point);
                            pointData.SequenceNumber = point.SequenceNumber;
                            pointData.CycleIndex = uPFunctionCycleCount;
                            pointData.CalibrationPoint = point;
                            //加点时的数据
                            double value = double.NaN;

                            // The as-left strings are formatted with AsLeftData's UUT digits,
                            // which were set equal to the as-found digits above.
                            if (Cal2.Util.DataConverter.ICStringToDouble(task.AsLeftUpStandardList[pointIndex], out value))
                            {
                                pointData.AscRefValue = value;
                                pointData.AscRefValueStr = DecimalDigitsRound.Round(pointData.AscRefValue, returnValue.AsLeftData.UUTDecimalDigits);

                            }
                            else
                            {
                                pointData.AscRefValue = double.NaN;
                            }

                            if (Cal2.Util.DataConverter.ICStringToDouble(task.AsLeftUpProcessList[pointIndex], out value))
                            {
                                pointData.AscUUTValue = value;
                                pointData.AscUUTValueStr = DecimalDigitsRound.Round(pointData.AscUUTValue, returnValue.AsLeftData.UUTDecimalDigits);

                            }
                            else
                            {
                                pointData.AscUUTValue = double.NaN;
                            }

                            if (Cal2.Util.DataConverter.ICStringToDouble(task.AsLeftDownStandardList[pointIndex], out value))
                            {
                                pointData.DescRefValue = value;
                                pointData.DescRefValueStr = DecimalDigitsRound.Round(pointData.DescRefValue, returnValue.AsLeftData.UUTDecimalDigits);

                            }
                            else
                            {
                                pointData.DescRefValue = double.NaN;
                            }

                            if (Cal2.Util.DataConverter.ICStringToDouble(task.AsLeftDownProcessList[pointIndex], out value))
                            {
                                pointData.DescUUTValue = value;
                                pointData.DescUUTValueStr = DecimalDigitsRound.Round(pointData.DescUUTValue, returnValue.AsLeftData.UUTDecimalDigits);

                            }
                            else
                            {
                                pointData.DescUUTValue = double.NaN;
                            }


                            // Each as-left set point gets one cycle, in the same order as the
                            // as-found data.
                            setPoint.SetPointDataList.Add(pointData);
                        }

                        (returnValue.AsLeftData as Process_TC_Transmitters_TestData).SourceProcessData.Add(setPoint);
                    }
                }

                #endregion

                // Phases that were not executed are set to null, so only real data is calculated
                // and saved. If neither phase ran, both are null and CalibrationResult stays
                // unset.
                if (!Is_As_Left_Calibrated)
                {
                    returnValue.AsLeftData = null;
                }

                if (!Is_As_Found_Calibrated)
                {
                    returnValue.AsFoundData = null;
                }
                #endregion

                // A failure in Calculate is only logged, and the record is still returned without
                // a result.
                try
                {
                    if (returnValue.AsFoundData != null)
                    {
                        returnValue.AsFoundData.UUTInfo = returnValue.UUTInfo;
                        // Calculate needs the UUT info attached first. Its TestResult becomes the
                        // record's result.
                        returnValue.AsFoundData.Calculate();
                        returnValue.CalibrationInfo.CalibrationResult = returnValue.AsFoundData.TestResult;
                    }

                    if (returnValue.AsLeftData != null)
                    {
                        returnValue.AsLeftData.UUTInfo = returnValue.UUTInfo;
                        // As-left is calculated after as-found, so when both phases ran, the
                        // as-left TestResult overwrites the as-found one and decides the record's
                        // result.
                        returnValue.AsLeftData.Calculate();
                        returnValue.CalibrationInfo.CalibrationResult = returnValue.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                return returnValue;
            }
            catch (Exception ex)
            {
                // The failure message, built from the task name and a localized text, is queued
                // through DispatcherBeginInvoke instead of being shown directly.
                DispatcherBeginInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(
                        LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format("{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                });
                Cal2Logger.Instance.Exception(ex);
                // A null return tells the caller this task could not be converted; the exception
                // itself has already been logged.
                return null;
            }
        }

        #endregion
    }
    #endregion
}
