/*
 * Builds a CalibrationRecord from one IXVOTRACalTask and its UUT, for a device with an electric
 * input signal and a pressure output, and returns null when a range value fails to parse or any
 * step throws. It first fills in the environment, the lab and the reference device; the reference
 * device is looked up by serial number and is created and saved when it is not found. It then sets
 * the UUT ranges, accuracy, interval and norms and builds a single-cycle profile from the task's
 * set points. As-found and as-left readings are parsed into up and down set-point rows and paired
 * into round-trip rows, and each executed phase is calculated so that its result becomes the
 * record's calibration result. Side effects are saving a new lab device and persisting an
 * unmatched accuracy to the CalSettings custom accuracy list.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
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
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Common;
using Newtonsoft.Json;
using Telveria.FW.Machine.Base;
using Telveria.FW.Machine.IXVOTRA;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel: EmbedToolViewModel
    {
        /// <summary>
        /// There are two failure paths with different visibility. If any of the five range strings
        /// fails to parse, the method returns null without a message. Any exception escaping the
        /// outer try shows a localized information box naming the task, is logged, and also yields
        /// null. Callers must therefore handle a null record.
        /// </summary>
        private DomainModel.Calibration.CalibrationRecord ConvertConST31XIPConverterTaskData(IXVOTRACalTask task, UUT u)
        {
            try
            {
                CalibrationRecord ccr = new CalibrationRecord();
                // The UUT info is created as IPConvertersInfo, and every later cast of ccr.UUTInfo
                // to that type depends on this assignment.
                ccr.UUTInfo = new IPConvertersInfo(u);
                ccr.DataSource = CalRecordDataSource.Calibrator;
                ccr.CalibrationInfo = new CalibrationInfo();

                // The date comes from the as-found and as-left task dates, and the due date
                // calculation further down reads it back.
                ccr.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                // Temperature and humidity are stored as text. The temperature unit is the default
                // ambient unit, not one taken from the task.
                ccr.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                ccr.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                ccr.CalibrationInfo.Humidity = task.Humidity.ToString();
                ccr.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                ccr.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                // Verifier, lab and the new device's operator all come from the logged-in user, so
                // a user must be logged in before this runs.
                ccr.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                CalibrationLabInfo lab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                ccr.CalibrationInfo.LabInfo = lab;

                // The task's reference serial number decides whether an existing lab device is
                // reused or a new one is created in the region below.
                var existingDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                // The default UUT profile for the UUT type is used. Its StandardType must be
                // ISO17025 for any readings to be imported further down.
                ccr.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(ccr.UUTInfo.UUTType);

                // The calibration item setup runs here on the default profile and again after the
                // signals are set. Each pass reassigns CalibrationItemConfig from the list it
                // leaves.
                CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration> { ccr.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration> { ccr.UUTConfiguration });
                ccr.CalibrationInfo.CalibrationItemConfig = ccr.UUTConfiguration.CalibrationItemList;

                #region  校准设备

                LabDevice calDevice = existingDevice;

                try
                {
                    // Only when no lab device has this serial number is one built, from the system
                    // device with the fixed ID, with a 12-month cycle, and saved.
                    if (calDevice == null)
                    {
                        string strManufacture = "";
                        var dic = DeviceDAO.GetSpecifyDevice( "CDFEA4C0B867400D9E106D8011AB2123");
                        string strModel = "";
                        string stDeviceName = "";
                        // A missing system device or empty fields leave the name, model and
                        // manufacturer as empty strings instead of failing.
                        if (dic != null)
                        {
                            if (!string.IsNullOrEmpty(dic.DeviceName))
                                stDeviceName = dic.DeviceName;
                            if (!string.IsNullOrEmpty(dic.DeviceModel))
                                strModel = dic.DeviceModel;
                            if (!string.IsNullOrEmpty(dic.Manufacturer))
                                strManufacture = dic.Manufacturer;
                        }

                        var app = Application.Current as IApp;
                        calDevice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123" ,
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = strManufacture,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = stDeviceName,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = strModel,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser
                        };
                        // Exceptions while building or saving the device are swallowed, so a
                        // failed save leaves calDevice null and the import goes on.
                        LabDeviceDAO.Save(calDevice);
                    }
                }
                catch
                {
                }

                // The device list is only created when a device was found or built. Otherwise
                // CalibrationDeviceList keeps whatever CalibrationInfo starts with.
                if (calDevice != null)
                {
                    ccr.CalibrationInfo.CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<LabDevice>();
                    ccr.CalibrationInfo.CalibrationDeviceList.Add(calDevice);
                }

                #endregion

                double vcMin;
                double vcMax;
                double outMin;
                double outMax;
                double resolution;

                // The input range, output range and tolerance must all parse. The first failure
                // ends the import with null, before any readings are touched.
                if (!DataConverter.ICStringToDouble(task.UUTData.InputMinNativeString, out vcMin))
                    return null;
                if (!DataConverter.ICStringToDouble(task.UUTData.InputMaxNativeString, out vcMax))
                    return null;
                if (!DataConverter.ICStringToDouble(task.UUTData.OutputMinNativeString, out outMin))
                    return null;
                if (!DataConverter.ICStringToDouble(task.UUTData.OutputMaxNativeString, out outMax))
                    return null;

                // The tolerance string feeds the UUT Resolution, not the accuracy. The accuracy
                // comes from u.ToleranceSpan further down.
                if (!DataConverter.ICStringToDouble(task.UUTData.ToleranceNativeValue, out resolution))
                    return null;

                (ccr.UUTInfo as IPConvertersInfo).InputSignal = new Signal();
                (ccr.UUTInfo as IPConvertersInfo).InputSignal.Type = SignalType.ElectricSignal;
                (ccr.UUTInfo as IPConvertersInfo).InputSignal.LRV = vcMin;
                (ccr.UUTInfo as IPConvertersInfo).InputSignal.URV = vcMax;
                (ccr.UUTInfo as IPConvertersInfo).InputSignal.Unit = task.UUTData.InputUnitName;
                (ccr.UUTInfo as IPConvertersInfo).OutputSignal = new PressureRange(outMin, outMax, task.UUTData.OutputUnitName);

                (ccr.UUTInfo as IPConvertersInfo).Range = new PressureRange(outMin, outMax, task.UUTData.OutputUnitName);
                (ccr.UUTInfo as IPConvertersInfo).Resolution = resolution;

                (ccr.UUTInfo as IPConvertersInfo).TransferFunction = TransferFunction.Linear;

                (ccr.UUTInfo as IPConvertersInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

                // This reruns the item setup and reassigns CalibrationItemConfig now that the
                // input signal, output range and resolution are on the UUT info.
                CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration> { ccr.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration> { ccr.UUTConfiguration });
                ccr.CalibrationInfo.CalibrationItemConfig = ccr.UUTConfiguration.CalibrationItemList;

                (ccr.UUTInfo as IPConvertersInfo).Accuracy = new PressureAccuracy();
                (ccr.UUTInfo as IPConvertersInfo).Accuracy.Type = AccuracyType.FullSpan;

                // The accuracy is full span. ToleranceSpan is rounded to 7 digits as FSPercent,
                // and AccuracyStr is taken from the accuracy's text. Without ToleranceSpan,
                // FSPercent and AccuracyStr are left as constructed.
                if (u.ToleranceSpan.HasValue)
                {
                    (ccr.UUTInfo as IPConvertersInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(u.ToleranceSpan.Value, 7);
                    (ccr.UUTInfo as IPConvertersInfo).AccuracyStr = (ccr.UUTInfo as IPConvertersInfo).Accuracy.ToString();
                }

                #region 修改系统全局参数文件

                try
                {
                    // First() throws when no listed accuracy is within 0.00001 of FSPercent, and
                    // that exception is what drives the catch. For example, with AccuracyList
                    // {0.1, 0.25, 0.5} and FSPercent 0.25 a match is found and nothing is saved.
                    var v = (GlobalParam.Instance.IPConverters.Accuracy).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (ccr.UUTInfo as IPConvertersInfo).Accuracy.FSPercent) < 0.00001).First();

                }
                catch
                {
                    // For an unmatched value the accuracy is appended to the in-memory custom
                    // list. The whole list, joined with ':', is then written to the CalSettings
                    // store under IPConverters and saved. Without a ToleranceSpan nothing is
                    // added.
                    if (u.ToleranceSpan.HasValue)
                    {

                        (GlobalParam.Instance.IPConverters.Accuracy).CustomAccuracyList.Add((ccr.UUTInfo as IPConvertersInfo).Accuracy.FSPercent);
                        SystemSetDAO ssDao = new SystemSetDAO("", "CalSettings");
                        ssDao.SetValue("", "CalSettings", "CustomAccuracyList", "IPConverters", DataConverter.JoinWithIC((GlobalParam.Instance.IPConverters.Accuracy).CustomAccuracyList.ToArray(), ":"));
                        ssDao.Save();

                    }

                }
                #endregion

                // The record number is assigned once the UUT info, dates and lab are in place.
                SetRecordNo(ccr, task);




                // Null CalInterval or CalIntervalDateType on the UUT stay null on the record and
                // are not given a default.
                ccr.CalibrationInfo.CalIntervalValue = u.CalInterval == null ? (int?)null : (int)u.CalInterval;
                ccr.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType == null ? (int?)null : (int)u.CalIntervalDateType;
                ccr.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // When the UUT has no calibration interval the due date is left empty.
                if (ccr.CalibrationInfo.CalIntervalValue.HasValue)
                    ccr.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(ccr.CalibrationInfo.CalibrationDate, (int)ccr.CalibrationInfo.CalIntervalValue, ccr.CalibrationInfo.CalIntervalDateTypeObject);

                #region 加载行业规范

                // The first norm of the profile supplies the record's norm code and name, and
                // every norm is wrapped into IndustryNormList. With no norms, none of these fields
                // are set.
                if (ccr.UUTConfiguration.IndustryNorms != null && ccr.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    ccr.CalibrationInfo.IndustryNormCode = ccr.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    ccr.CalibrationInfo.IndustryNormName = ccr.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    ccr.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
                    foreach (var t in ccr.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(t);
                        ccr.CalibrationInfo.IndustryNormList.Add(industryNorm);
                    }
                }
                #endregion  

                ccr.CalibrationInfo.BusinessType = BusinessType.Calibration;
                ccr.JJGCalibrationMode = false;
                // One profile object serves both phases. Its Points follow CalPointsList order, so
                // Points[index] further down is the same set point as CalPointsList[index].
                var cp = new IPConvertersCalibrationProfile();

                cp.ElectricRange = (ccr.UUTInfo as IPConvertersInfo).InputSignal;
                cp.SetPointNumber = task.CalPoints;
                // This counts the negative set points. For example, CalPointsList {-10, 0, 50,
                // 100} gives NegativeSetPointNumber 1 and SetPointNumber task.CalPoints.
                cp.NegativeSetPointNumber = task.CalPointsList.Where(t => t < 0).Count();
                cp.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                for (int i = 0; i < task.CalPointsList.Count; i++)
                {
                    var p = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(task.CalPointsList[i], 7));
                    p.SequenceNumber = i + 1;
                    cp.Points.Add(p);
                }

                // Cycles is 1, matching the single pass of the j loops below.
                cp.Cycles = 1;

                // Both test data objects are built from the same profile object and the global
                // accuracy setting. A phase that was not executed is set to null further down.
                ccr.AsFoundData = new ISO17025_IPConverter_TestData(ccr.UUTInfo as IPConvertersInfo, cp, GlobalParam.Instance.IPConverters.Accuracy as AccuracyGradesSetting);
                ccr.AsLeftData = new ISO17025_IPConverter_TestData(ccr.UUTInfo as IPConvertersInfo, cp, GlobalParam.Instance.IPConverters.Accuracy as AccuracyGradesSetting);

                // A phase counts only when its execute state is Executed. Any other state drops
                // that phase.
                bool asFound = task.IsCalibratedAsFound == Telveria.FW.Common.TaskExecuteState.Executed;
                bool asLeft = task.IsCalibratedAsLeft == Telveria.FW.Common.TaskExecuteState.Executed;
                // Up and down are decided from the first process reading only. The as-found lists
                // decide when as-found ran; the as-left lists are consulted only when as-found did
                // not run. Both phases then use the same flags.
                bool up = false;
                if (asFound)
                {
                    if (task.AsFoundUpProcessList.Count > 0)
                    {
                        up = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                    }
                }
                else if (asLeft)
                {
                    if (task.AsLeftUpProcessList.Count > 0)
                    {
                        up = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                    }
                }
                bool down = false;
                if (asFound)
                {
                    if (task.AsFoundDownProcessList.Count > 0)
                    {
                        down = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                    }
                }
                else if (asLeft)
                {
                    if (task.AsLeftDownProcessList.Count > 0)
                    {
                        down = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                    }
                }


                // The profile becomes one-way when either direction has no first reading,
                // including when neither does; only both directions give Symmetric.
                bool oneWay = !up || !down;

                ObservableCollection<IPConvertersSetPointData> temp = new ObservableCollection<IPConvertersSetPointData>();
                ObservableCollection<IPConvertersSetPointData> tempReverse = new ObservableCollection<IPConvertersSetPointData>();

                (ccr.AsFoundData as ISO17025_IPConverter_TestData).PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripIPConvertersSetPointData>();



                // Readings are imported only for an ISO17025 profile. For other standards the
                // phase keeps an empty PressureData but still goes through Calculate.
                if (ccr.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && asFound)
                {

                    for (int j = 0; j < 1; j++)
                    {
                        temp = new ObservableCollection<IPConvertersSetPointData>();
                        tempReverse = new ObservableCollection<IPConvertersSetPointData>();

                        // task.CalPoints sets the number of rows read per direction. CalPointsList
                        // and every reading list must hold at least this many entries, or indexing
                        // throws into the outer catch.
                        int l = task.CalPoints;


                        for (int i = j * l; i < j * l + l; i++)
                        {
                            var cpInfo = new CalibrationPointInfo();
                            cpInfo.SequenceNumber = i + 1;
                            cpInfo.Unit = task.UUTData.InputUnitName;
                            int index = i;
                            // With a single cycle i is always below CalPoints, so index equals i.
                            // The subtraction folds later cycles back onto the same set points.
                            while (index >= task.CalPoints)
                                index -= task.CalPoints;
                            cpInfo.SetPoint = task.CalPointsList[index];
                            cpInfo.SetPoint = DecimalDigitsRound.RoundDouble45(cpInfo.SetPoint, 7);
                            if (up | down)
                            {

                                if (up)
                                {
                                    var setPointData = new IPConvertersSetPointData(ccr.AsFoundData, cpInfo);
                                    // Up rows are numbered 1 to l in set-point order. Down rows
                                    // continue from 2l back to l+1. With l = 5, up i=0..4 gives
                                    // 1..5 and down i=0 gives 10, i=4 gives 6.
                                    setPointData.SequenceNumber = i % l + 1;
                                    setPointData.CycleIndex = j + 1;
                                    double parsedValue = double.NaN;
                                    // An unparseable reference or UUT reading becomes NaN instead
                                    // of aborting, so a single bad value does not drop the task.
                                    if (DataConverter.ICStringToDouble(task.AsFoundUpStandardList[index], out parsedValue))
                                        setPointData.RefValue = parsedValue;
                                    else
                                        setPointData.RefValue = double.NaN;

                                    if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[index], out parsedValue))
                                        setPointData.UUTValue = parsedValue;
                                    else
                                        setPointData.UUTValue = double.NaN;
                                    // The nominal value is the profile set point run through
                                    // EMFToPressure. RefEMF runs the reference reading through the
                                    // same conversion, and both strings use the test data's
                                    // reference digit count.
                                    setPointData.NominalValue = (ccr.UUTInfo as IPConvertersInfo).EMFToPressure(ccr.AsFoundData.Profile.Points[index].SetPoint);
                                    setPointData.NominalValueString = DecimalDigitsRound.Round(setPointData.NominalValue, setPointData.TestData.ReferenceDecimalDigits);
                                    setPointData.RefEMF = (ccr.UUTInfo as IPConvertersInfo).EMFToPressure(setPointData.RefValue);
                                    setPointData.RefEMFString = DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);
                                    temp.Add(setPointData);
                                }

                                if (down)
                                {
                                    var setPointData1 = new IPConvertersSetPointData(ccr.AsFoundData, cpInfo);
                                    // Down rows use the same set point as the up row at this
                                    // index, so the pairing below matches readings taken at one
                                    // point.
                                    setPointData1.SequenceNumber = 2 * l - i % l;
                                    setPointData1.CycleIndex = j + 1;
                                    double parsedValue1 = double.NaN;
                                    if (DataConverter.ICStringToDouble(task.AsFoundDownStandardList[index], out parsedValue1))
                                        setPointData1.RefValue = parsedValue1;
                                    else
                                        setPointData1.RefValue = double.NaN;

                                    if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[index], out parsedValue1))
                                        setPointData1.UUTValue = parsedValue1;
                                    else
                                        setPointData1.UUTValue = double.NaN;
                                    setPointData1.NominalValue = (ccr.UUTInfo as IPConvertersInfo).EMFToPressure(ccr.AsFoundData.Profile.Points[index].SetPoint);
                                    setPointData1.NominalValueString = DecimalDigitsRound.Round(setPointData1.NominalValue, setPointData1.TestData.ReferenceDecimalDigits);
                                    setPointData1.RefEMF = (ccr.UUTInfo as IPConvertersInfo).EMFToPressure(setPointData1.RefValue);
                                    setPointData1.RefEMFString = DecimalDigitsRound.Round(setPointData1.RefEMF, setPointData1.TestData.ReferenceDecimalDigits);
                                    tempReverse.Add(setPointData1);
                                }
                            }




                        }

                        // Up and down readings are paired by position into round-trip rows. The
                        // row count follows whichever direction has more readings.
                        for (int i = 0; i < Math.Max(temp.Count, tempReverse.Count); i++)
                        {
                            var up1 = up ? temp[i] : null;
                            var down1 = down ? tempReverse[i] : null;
                            var roundTrip = new RoundTripIPConvertersSetPointData(ccr.AsFoundData, up1, down1);
                            (ccr.AsFoundData as ISO17025_IPConverter_TestData).PressureData.Add(roundTrip);
                        }


                        // The division method is set on the profile object shared with the as-left
                        // data, so a later as-left pass sets it again to the same value.
                        ccr.AsFoundData.Profile.DivisionMethod = oneWay ? CalibrationPointDivisionMethod.OneWay : CalibrationPointDivisionMethod.Symmetric;
                    }
                }


                (ccr.AsLeftData as ISO17025_IPConverter_TestData).PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripIPConvertersSetPointData>();
                // This is the as-left counterpart of the as-found import. It reads the as-left
                // lists but uses the up/down flags chosen earlier.
                if (ccr.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && asLeft)
                {

                    for (int j = 0; j < 1; j++)
                    {
                        temp = new ObservableCollection<IPConvertersSetPointData>();
                        tempReverse = new ObservableCollection<IPConvertersSetPointData>();

                        int l = task.CalPoints;


                        for (int i = j * l; i < j * l + l; i++)
                        {
                            var cpInfo = new CalibrationPointInfo();
                            cpInfo.SequenceNumber = i + 1;
                            cpInfo.Unit = task.UUTData.InputUnitName;
                            int index = i;
                            // As in the as-found pass, index equals i for the single cycle.
                            while (index >= task.CalPoints)
                                index -= task.CalPoints;
                            cpInfo.SetPoint = task.CalPointsList[index];
                            cpInfo.SetPoint = DecimalDigitsRound.RoundDouble45(cpInfo.SetPoint, 7);
                            if (up | down)
                            {

                                if (up)
                                {
                                    var setPointData = new IPConvertersSetPointData(ccr.AsLeftData, cpInfo);
                                    setPointData.SequenceNumber = i % l + 1;
                                    setPointData.CycleIndex = j + 1;
                                    double parsedValue = double.NaN;
                                    if (DataConverter.ICStringToDouble(task.AsLeftUpStandardList[index], out parsedValue))
                                        setPointData.RefValue = parsedValue;
                                    else
                                        setPointData.RefValue = double.NaN;

                                    if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[index], out parsedValue))
                                        setPointData.UUTValue = parsedValue;
                                    else
                                        setPointData.UUTValue = double.NaN;
                                    setPointData.NominalValue = (ccr.UUTInfo as IPConvertersInfo).EMFToPressure(ccr.AsLeftData.Profile.Points[index].SetPoint);
                                    setPointData.NominalValueString = DecimalDigitsRound.Round(setPointData.NominalValue, setPointData.TestData.ReferenceDecimalDigits);
                                    setPointData.RefEMF = (ccr.UUTInfo as IPConvertersInfo).EMFToPressure(setPointData.RefValue);
                                    setPointData.RefEMFString = DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);
                                    temp.Add(setPointData);
                                }

                                if (down)
                                {
                                    var setPointData1 = new IPConvertersSetPointData(ccr.AsLeftData, cpInfo);
                                    // As in as-found, with l = 5 the down rows get numbers 10 for
                                    // i=0 down to 6 for i=4.
                                    setPointData1.SequenceNumber = 2 * l - i % l;
                                    setPointData1.CycleIndex = j + 1;
                                    double parsedValue1 = double.NaN;
                                    if (DataConverter.ICStringToDouble(task.AsLeftDownStandardList[index], out parsedValue1))
                                    {
                                        setPointData1.RefValue = parsedValue1;
                                        // The value written here is replaced a few lines below,
                                        // where NominalValueString is recomputed from the
                                        // converted set point.
                                        setPointData1.NominalValueString = setPointData1.NominalValue.ToString();
                                    }
                                    else
                                        setPointData1.RefValue = double.NaN;

                                    if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[index], out parsedValue1))
                                        setPointData1.UUTValue = parsedValue1;
                                    else
                                        setPointData1.UUTValue = double.NaN;
                                    setPointData1.NominalValue = (ccr.UUTInfo as IPConvertersInfo).EMFToPressure(ccr.AsLeftData.Profile.Points[index].SetPoint);
                                    setPointData1.NominalValueString = DecimalDigitsRound.Round(setPointData1.NominalValue, setPointData1.TestData.ReferenceDecimalDigits);
                                    setPointData1.RefEMF = (ccr.UUTInfo as IPConvertersInfo).EMFToPressure(setPointData1.RefValue);
                                    setPointData1.RefEMFString = DecimalDigitsRound.Round(setPointData1.RefEMF, setPointData1.TestData.ReferenceDecimalDigits);
                                    tempReverse.Add(setPointData1);
                                }
                            }




                        }

                        for (int i = 0; i < Math.Max(temp.Count, tempReverse.Count); i++)
                        {
                            var up1 = up ? temp[i] : null;
                            var down1 = down ? tempReverse[i] : null;
                            var roundTrip = new RoundTripIPConvertersSetPointData(ccr.AsLeftData, up1, down1);
                            (ccr.AsLeftData as ISO17025_IPConverter_TestData).PressureData.Add(roundTrip);
                        }


                        ccr.AsLeftData.Profile.DivisionMethod = oneWay ? CalibrationPointDivisionMethod.OneWay : CalibrationPointDivisionMethod.Symmetric;
                    }
                }

                // Phases that were not executed are removed, so the record holds only the as-found
                // or as-left data that actually ran.
                if (!asLeft)
                {
                    ccr.AsLeftData = null;
                }
                if (!asFound)
                {
                    ccr.AsFoundData = null;
                }

                // The UUT info is attached before Calculate. When both phases ran, the as-left
                // result overwrites the as-found one as the record's result.
                try
                {
                    if (ccr.AsFoundData != null)
                    {
                        ccr.AsFoundData.UUTInfo = ccr.UUTInfo;
                        ccr.AsFoundData.Calculate();
                        ccr.CalibrationInfo.CalibrationResult = ccr.AsFoundData.TestResult;
                    }

                    if (ccr.AsLeftData != null)
                    {
                        ccr.AsLeftData.UUTInfo = ccr.UUTInfo;
                        ccr.AsLeftData.Calculate();
                        ccr.CalibrationInfo.CalibrationResult = ccr.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // A calculation failure is only logged, so the record is still returned,
                    // without a result from the failing phase.
                    Cal2Logger.Instance.Exception(ex);
                }
                return ccr;
            }
            catch (Exception ex)
            {
                // The message box is queued through DispatcherBeginInvoke rather than shown
                // inline, and names the task whose import failed.
                DispatcherBeginInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                });
                Cal2Logger.Instance.Exception(ex);
                return null;
            }


        }


    }
}
