/*
 * Turns one ConST811 I/P converter task and its UUT into a CalibrationRecord that the importer can
 * store. It fills the calibration header from the task, the logged-in user and global settings,
 * and finds the reference device by serial number or registers it. It parses the UUT signal and
 * output ranges, adds an unknown accuracy grade to the saved custom list, and lays out the
 * calibration points. It then reads up and down readings per cycle from the task's result
 * dictionary into round-trip pairs for as-found and as-left, and calculates both. A parse failure
 * or an escaped exception yields null, and only the exception path shows a message.
 */
using Telveria.FW.ApplicationData;
using Telveria.FW.Common;
using Telveria.FW.Machine.Base;
using Telveria.FW.Machine.ConST811;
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
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using PressureRange = Cal2.MetrologyBase.PressureRange;
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Returns null without a message when any of the five range or tolerance strings fails to
        /// parse, and returns null after a message when an exception escapes; otherwise it returns
        /// the filled record. It can persist data on the way: a new LabDevice for an unknown
        /// reference serial and an updated custom accuracy list.
        /// </summary>
        private CalibrationRecord ConvertConST811IPConverterTaskData(ConST811IPConverterTaskInfo task, UUT u)
        {
            try
            {
                //校准记录相关
                var calRecord = new CalibrationRecord();
                // Later steps cast UUTInfo back to IPConvertersInfo many times, so this must stay
                // an IPConvertersInfo for the signal, accuracy and test data steps to work.
                calRecord.UUTInfo = new IPConvertersInfo(u);

                calRecord.DataSource = CalRecordDataSource.Calibrator;

                // 校准信息
                calRecord.CalibrationInfo = new CalibrationInfo();
                // The due date further down is computed from this date, so it depends on how
                // SetDatetimeValueValid reconciles the as-found and as-left dates.
                calRecord.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft); //使这两个时间显示相对合理
                calRecord.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                // Only the temperature number comes from the task; the unit is the default ambient
                // temperature unit, so a task measured in another unit is labelled with the
                // default.
                calRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                calRecord.CalibrationInfo.Humidity = task.Humidity.ToString();
                // Pressure and its unit come from stored global values, not from the task.
                calRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                calRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                calRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;

                // The lab is the default one for the logged-in user's ID, so two users importing
                // the same task can get different labs.
                var lab =
                    LaboratoryDAO.GetDefaultLaboratoryByVerifier(
                        GlobalParam.Instance.LoginUser.NewUserID);
                calRecord.CalibrationInfo.LabInfo = lab;
                //根据SN查看设备是否在在库设备中存在
                var sld = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                ////UUTConfiguration=校准项目
                calRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calRecord.UUTInfo.UUTType);
                // Both setup calls receive a one-element collection wrapping this profile, and
                // CalibrationItemList is read only after both have run; the same three steps are
                // repeated after the UUT signals are set.
                Cal2.DataAccess.Config.
                    CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calRecord.UUTConfiguration });
                calRecord.CalibrationInfo.CalibrationItemConfig = calRecord.UUTConfiguration.CalibrationItemList;
                // The empty catch below swallows any failure in the lookup or save, so conversion
                // continues and the device list is only attached if sld ended up non-null.
                try
                {
                    if (sld == null)
                    {
                    
                        // model1 copies deviceName1 while it is still empty, so the model stays
                        // empty unless the system device supplies one; a later name does not flow
                        // into it.
                        var manufacturer1 = "";
                        var deviceName1 = "";
                        var model1 = deviceName1;
                        // The same fixed ID is written to SystemDeviceID of the new device, so the
                        // created lab device points at the system device looked up here.
                        var cld = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (cld != null)
                        {
                            if (!string.IsNullOrEmpty(cld.DeviceName))
                                deviceName1 = cld.DeviceName;
                            if (!string.IsNullOrEmpty(cld.DeviceModel))
                                model1 = cld.DeviceModel;
                            if (!string.IsNullOrEmpty(cld.Manufacturer))
                                manufacturer1 = cld.Manufacturer;
                        }

                        
                        // If Application.Current is not an IApp, app is null and reading LoginUser
                        // throws inside the object initializer, before sld is assigned; the catch
                        // then leaves sld null and no device is attached.
                        var app = Application.Current as IApp;
                        // New devices get a 12-month cycle calibration interval and the task's
                        // reference serial as DeviceNo, so the next import of the same serial
                        // finds this device instead of creating another.
                        sld = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,

                            Manufacturer = manufacturer1,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = deviceName1,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = model1,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser
                        };
                        // If Save throws, sld already holds the unsaved object, and it is still
                        // added to the device list below.
                        LabDeviceDAO.Save(sld);
                    }
                }

                catch
                {
                }

                
                // The device list is created only here, so a failed lookup and creation leave
                // CalibrationDeviceList unset.
                if (sld != null)
                {
                    calRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    calRecord.CalibrationInfo.CalibrationDeviceList.Add(sld);
                }

                // These five values are parsed; the value kept in resolution is read from
                // ToleranceNativeValue and later stored as the UUT Resolution.
                double inputMin = 0, inputMax = 0, outputMin = 0, outputMax = 0, resolution = 0;
                if (!DataConverter.ICStringToDouble(task.UUTData.InputMinNativeString, out inputMin))
                    return null;
                if (!DataConverter.ICStringToDouble(task.UUTData.InputMaxNativeString, out inputMax))
                    return null;
                if (!DataConverter.ICStringToDouble(task.UUTData.OutputMinNativeString, out outputMin))
                    return null;
                if (!DataConverter.ICStringToDouble(task.UUTData.OutputMaxNativeString, out outputMax))
                    return null;
                if (!DataConverter.ICStringToDouble(task.UUTData.ToleranceNativeValue, out resolution))
                    return null;

                (calRecord.UUTInfo as IPConvertersInfo).InputSignal = new Signal();
                (calRecord.UUTInfo as IPConvertersInfo).InputSignal.Type = SignalType.ElectricSignal;
                (calRecord.UUTInfo as IPConvertersInfo).InputSignal.LRV = inputMin;
                (calRecord.UUTInfo as IPConvertersInfo).InputSignal.URV = inputMax;
                (calRecord.UUTInfo as IPConvertersInfo).InputSignal.Unit = task.UUTData.InputUnitName;
                (calRecord.UUTInfo as IPConvertersInfo).OutputSignal = new PressureRange(outputMin, outputMax, task.UUTData.OutputUnitName);
                (calRecord.UUTInfo as IPConvertersInfo).Range = new PressureRange(outputMin, outputMax, task.UUTData.OutputUnitName);
                (calRecord.UUTInfo as IPConvertersInfo).Resolution = resolution;
                (calRecord.UUTInfo as IPConvertersInfo).TransferFunction = Cal2.DomainModel.TransferFunction.Linear;
                (calRecord.UUTInfo as IPConvertersInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                // Re-running item setup after the input and output signals are set means the item
                // list reflects the configured UUT, and CalibrationItemConfig is refreshed from
                // it.
                Cal2.DataAccess.Config.
                    CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calRecord.UUTConfiguration });
                calRecord.CalibrationInfo.CalibrationItemConfig = calRecord.UUTConfiguration.CalibrationItemList;
                (calRecord.UUTInfo as IPConvertersInfo).Accuracy = new PressureAccuracy();
                (calRecord.UUTInfo as IPConvertersInfo).Accuracy.Type = AccuracyType.FullSpan;
                // Without a ToleranceSpan, FSPercent and AccuracyStr are not set here; with one,
                // it is rounded to seven decimals, e.g. 0.123456789 becomes 0.1234568.
                if (u.ToleranceSpan.HasValue)
                {
                    (calRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((double)u.ToleranceSpan.Value, 7);
                    (calRecord.UUTInfo as IPConvertersInfo).AccuracyStr = (calRecord.UUTInfo as IPConvertersInfo).Accuracy.ToString();
                }

                // First throws when no accuracy grade lies within 0.00001 of FSPercent, and the
                // catch treats that as a new grade; a null settings cast also lands in the catch.
                try
                {
                    var s1 = (GlobalParam.Instance.IPConverters.Accuracy as AccuracyGradesSetting).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {

                    // Only a tolerance taken from the UUT is added, so a missing ToleranceSpan
                    // never extends the custom list.
                    if (u.ToleranceSpan.HasValue)
                    {
                        (GlobalParam.Instance.IPConverters.Accuracy as AccuracyGradesSetting).CustomAccuracyList.Add((calRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent);
                        // The whole custom list, including the new value, is written under
                        // CalSettings as one string with values separated by colons and saved at
                        // once.
                        var sys1 = new SystemSetDAO("", "CalSettings");
                        sys1.SetValue("", "CalSettings", "CustomAccuracyList", "IPConverters", DataConverter.JoinWithIC((GlobalParam.Instance.IPConverters.Accuracy as AccuracyGradesSetting).CustomAccuracyList.ToArray(), ":"));
                        sys1.Save();
                    }
                }
                SetRecordNo(calRecord, task);
                // Interval value and type come from the UUT; the due date is computed only when a
                // value exists, from the calibration date and interval type.
                calRecord.CalibrationInfo.CalIntervalValue = u.CalInterval == null ? null : ((int?)u.CalInterval);
                calRecord.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType == null ? null : ((int?)u.CalIntervalDateType);
                calRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                if (calRecord.CalibrationInfo.CalIntervalValue.HasValue)
                    calRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calRecord.CalibrationInfo.CalibrationDate, calRecord.CalibrationInfo.CalIntervalValue.Value, calRecord.CalibrationInfo.CalIntervalDateTypeObject);
                // The first industry norm supplies the code and name shown on the record, while
                // every norm is copied into the serializable list.
                if (calRecord.UUTConfiguration.IndustryNorms != null && calRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calRecord.CalibrationInfo.IndustryNormCode = calRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calRecord.CalibrationInfo.IndustryNormName = calRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var i in calRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm n = new SerializableIndustryNorm(i);
                        calRecord.CalibrationInfo.IndustryNormList.Add(n);
                    }
                }

                calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

                calRecord.JJGCalibrationMode = false;

                // The same profile instance is passed to both the as-found and as-left test data
                // constructors below.
                var testdata = new IPConvertersCalibrationProfile();
                testdata.ElectricRange = (calRecord.UUTInfo as IPConvertersInfo).InputSignal;

                // The read loops take CalPoints values per cycle from CalPointsList, so the list
                // needs at least CalPoints entries or indexing throws and the outer catch returns
                // null.
                testdata.SetPointNumber = task.CalPoints; 

                // Counts negative set points; for example, the list -10, 0, 10 gives 1.
                testdata.NegativeSetPointNumber = task.CalPointsList.Where(t => (t < 0)).Count(); 

                testdata.Points = new ObservableCollection<CalibrationPointInfo>();
                for (int j = 0; j < task.CalPointsList.Count; j++)
                {
                    // Each point is rounded to seven decimals and numbered from 1 in list order.
                    var iPoint = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(task.CalPointsList[j], 7));
                    iPoint.SequenceNumber = j + 1;
                    testdata.Points.Add(iPoint);
                }
                testdata.Cycles = task.Repeats;

                calRecord.AsFoundData = new ISO17025_IPConverter_TestData(calRecord.UUTInfo as IPConvertersInfo, testdata, GlobalParam.Instance.IPConverters.Accuracy as AccuracyGradesSetting);
                calRecord.AsLeftData = new ISO17025_IPConverter_TestData(calRecord.UUTInfo as IPConvertersInfo, testdata, GlobalParam.Instance.IPConverters.Accuracy as AccuracyGradesSetting);

                // Only the Executed state counts; any other state leaves that side's data out of
                // the record.
                var UpAsFoundHave = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                var UpAsLeftHave = task.IsCalibratedAsLeft == TaskExecuteState.Executed;

                var upHave = false;

                // Presence is judged from cycle 1, point 0 only: the value must be non-empty and
                // must not contain "--". As-found keys decide when as-found ran; otherwise the
                // as-left keys decide. The flags are shared by both the as-found and as-left
                // loops.
                if (UpAsFoundHave)
                {
                    upHave = !string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult, string.Format("upStandardAsFound{0}", 1), 0)) && !GetStringDictionaryValue(task.ExecuteResult, string.Format("upStandardAsFound{0}", 1), 0).Contains("--");
                }
                else if (UpAsLeftHave)
                {
                    upHave = !string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult, string.Format("upStandardAsLeft{0}", 1), 0)) && !GetStringDictionaryValue(task.ExecuteResult, string.Format("upStandardAsLeft{0}", 1), 0).Contains("--");
                }

                var DownAsFoundHave = false;

                if (UpAsFoundHave)
                {
                    DownAsFoundHave = !string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult, string.Format("downStandardAsFound{0}", 1), 0)) && !GetStringDictionaryValue(task.ExecuteResult, string.Format("downStandardAsFound{0}", 1), 0).Contains("--");

                }
                else if (UpAsLeftHave)
                {
                    DownAsFoundHave = !string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult, string.Format("downStandardAsLeft{0}", 1), 0)) && !GetStringDictionaryValue(task.ExecuteResult, string.Format("downStandardAsLeft{0}", 1), 0).Contains("--");
                }

                // OneWay results when either direction is missing; for example, an up reading of
                // 4.0 with a down value of "--" gives OneWay, while both present gives Symmetric.
                var divideMethodOneway = false;
                divideMethodOneway = !upHave || !DownAsFoundHave;

                var upAsFoundList = new ObservableCollection<IPConvertersSetPointData>();
                var downAsFoundList = new ObservableCollection<IPConvertersSetPointData>();
                (calRecord.AsFoundData as ISO17025_IPConverter_TestData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                // The single & evaluates both sides but yields the same result as &&, so data is
                // read only for an ISO17025 profile with an executed as-found run.
                if (calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 & UpAsFoundHave)
                {
                    // The up and down lists restart for every cycle, so each cycle's pairs are
                    // built from that cycle's points alone before being appended to PressureData.
                    for (int j = 0; j < task.Repeats; j++)
                    {
                        upAsFoundList = new ObservableCollection<IPConvertersSetPointData>();
                        downAsFoundList = new ObservableCollection<IPConvertersSetPointData>();
                        var num = task.CalPoints;//每次的校点数目
                        // k runs over one cycle's block of global indices; with CalPoints 5 and j
                        // 2, k is 10 to 14 and item SequenceNumber is 11 to 15.
                        for (int k = j * num; k < j * num + num; k++)
                        {
                            CalibrationPointInfo item = new CalibrationPointInfo();
                            item.SequenceNumber = k + 1;
                            item.Unit = task.UUTData.InputUnitName;

                            var l = k;
                            // Reducing l this way equals k modulo CalPoints, giving the point
                            // index within the cycle; in the example above l runs 0 to 4 and
                            // selects the set point and the reading position.
                            while (l >= task.CalPoints)
                            {
                                l -= (task.CalPoints);
                            }
                            item.SetPoint = task.CalPointsList[l];
                            item.SetPoint = DecimalDigitsRound.RoundDouble45(item.SetPoint, 7);

                            // The single | evaluates both flags; the block is skipped only when
                            // neither direction has readings, leaving both lists empty and no
                            // pairs added.
                            if (upHave | DownAsFoundHave)
                            {
                                if (upHave)
                                {
                                    var setPointData = new IPConvertersSetPointData(calRecord.AsFoundData, item);

                                    // Up points are numbered 1 to num within each cycle, and
                                    // CycleIndex is 1-based.
                                    setPointData.SequenceNumber = k % num + 1;
                                    setPointData.CycleIndex = j + 1;

                                    //Ref value
                                    double value = double.NaN;
                                    // Keys take the 1-based cycle number, e.g. upStandardAsFound3
                                    // for the third cycle, and l selects the reading; text that
                                    // fails to parse becomes NaN, so a missing reading stays in
                                    // the record as NaN instead of stopping the import.
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("upStandardAsFound{0}", j + 1), l), out value))
                                        setPointData.RefValue = value;
                                    else
                                        setPointData.RefValue = double.NaN;

                                    //uut value
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("upReadingAsFound{0}", j + 1), l), out value))
                                        setPointData.UUTValue = value;
                                    else
                                        setPointData.UUTValue = double.NaN;

                                    //pressure value

                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("upPressureStandardAsFound{0}", j + 1), l), out value))
                                    {
                                        // The nominal text is formatted with the test data's
                                        // reference decimal digits; when parsing fails, only the
                                        // number is set to NaN and the text is left as it was.
                                        setPointData.NominalValue = value;
                                        setPointData.NominalValueString = DecimalDigitsRound.Round(setPointData.NominalValue, setPointData.TestData.ReferenceDecimalDigits);
                                    }
                                    else
                                        setPointData.NominalValue = double.NaN;

                                    // Up entries are appended in point order, matching the down
                                    // list position by position for the pairing below.
                                    upAsFoundList.Add(setPointData);
                                }

                                //down

                                if (DownAsFoundHave)
                                {
                                    var downsetPointData = new IPConvertersSetPointData(calRecord.AsFoundData, item);

                                    // Down points continue the numbering in reverse: with num 5,
                                    // points 0 to 4 get 10, 9, 8, 7, 6, so one up-and-down round
                                    // trip is numbered 1 to 10.
                                    downsetPointData.SequenceNumber = 2 * num - k % num;
                                    downsetPointData.CycleIndex = j + 1;

                                    //down
                                    //Ref value
                                    double dvalue = double.NaN;
                                    // Down keys follow the same pattern as up, e.g.
                                    // downStandardAsFound2 for cycle 2.
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("downStandardAsFound{0}", j + 1), l), out dvalue))
                                        downsetPointData.RefValue = dvalue;
                                    else
                                        downsetPointData.RefValue = double.NaN;

                                    //uut value
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("downReadingAsFound{0}", j + 1), l), out dvalue))
                                        downsetPointData.UUTValue = dvalue;
                                    else
                                        downsetPointData.UUTValue = double.NaN;

                                    //pressure value

                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("downPressureStandardAsFound{0}", j + 1), l), out dvalue))
                                    {
                                        downsetPointData.NominalValue = dvalue;
                                        downsetPointData.NominalValueString = DecimalDigitsRound.Round(downsetPointData.NominalValue, downsetPointData.TestData.ReferenceDecimalDigits);
                                    }
                                    else
                                        downsetPointData.NominalValue = double.NaN;


                                    // Down entries are appended in the same point order as up,
                                    // even though their sequence numbers run backwards.
                                    downAsFoundList.Add(downsetPointData);
                                }
                            }
                        }

                        for (int x = 0; x < Math.Max(upAsFoundList.Count, downAsFoundList.Count); x++)
                        {
                            // Pairs are built by position, so the up and down lists must line up
                            // one to one. When up or down readings are absent, each pair gets a
                            // null side for them.
                            var upObj = upHave ? upAsFoundList[x] : null;
                            // Indexing is guarded by the same flags that decided whether each list
                            // was filled, so an empty list is never indexed.
                            var downObj = DownAsFoundHave ? downAsFoundList[x] : null;
                            var o = new RoundTripIPConvertersSetPointData(calRecord.AsFoundData,
                                upObj
                                , downObj
                                );
                            (calRecord.AsFoundData as ISO17025_IPConverter_TestData).PressureData.Add(o);
                        }

                        // Set inside the cycle loop with the same value each time, so with zero
                        // repeats the division method is never assigned here.
                        calRecord.AsFoundData.Profile.DivisionMethod = divideMethodOneway
                            ? CalibrationPointDivisionMethod.OneWay
                            : CalibrationPointDivisionMethod.Symmetric;
                    }
                }

                (calRecord.AsLeftData as ISO17025_IPConverter_TestData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                // Mirrors the as-found block with AsLeft keys, but it reuses the up and down
                // presence flags computed earlier and the same list variables.
                if (calRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 & UpAsLeftHave)
                {
                    for (int j = 0; j < task.Repeats; j++)
                    {
                        upAsFoundList = new ObservableCollection<IPConvertersSetPointData>();
                        downAsFoundList = new ObservableCollection<IPConvertersSetPointData>();
                        // num again equals CalPoints, so the block arithmetic matches the as-found
                        // pass.
                        var num = task.CalPoints;
                        for (int k = j * num; k < j * num + num; k++)
                        {
                            CalibrationPointInfo item = new CalibrationPointInfo();
                            item.SequenceNumber = k + 1;
                            item.Unit = task.UUTData.InputUnitName;

                            var l = k;
                            while (l >= task.CalPoints)
                            {
                                l -= (task.CalPoints);
                            }
                            item.SetPoint = task.CalPointsList[l];
                            item.SetPoint = DecimalDigitsRound.RoundDouble45(item.SetPoint, 7);

                            if (upHave | DownAsFoundHave)
                            {
                                if (upHave)
                                {
                                    var setPointData = new IPConvertersSetPointData(calRecord.AsLeftData, item);

                                    setPointData.SequenceNumber = k % num + 1;
                                    setPointData.CycleIndex = j + 1;

                                    //Ref value
                                    double dvalue = double.NaN;
                                    // The as-left reference reading uses keys such as
                                    // upStandardAsLeft1 for the first cycle.
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("upStandardAsLeft{0}", j + 1), l), out dvalue))
                                        setPointData.RefValue = dvalue;
                                    else
                                        setPointData.RefValue = double.NaN;

                                    //uut value
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("upReadingAsLeft{0}", j + 1), l), out dvalue))
                                        setPointData.UUTValue = dvalue;
                                    else
                                        setPointData.UUTValue = double.NaN;

                                    //pressure value

                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("upPressureStandardAsLeft{0}", j + 1), l), out dvalue))
                                    {
                                        setPointData.NominalValue = dvalue;
                                        setPointData.NominalValueString = DecimalDigitsRound.Round(setPointData.NominalValue, setPointData.TestData.ReferenceDecimalDigits);
                                    }
                                    else
                                        setPointData.NominalValue = double.NaN;

                                    // As-left up entries go into the reused list variable, which
                                    // was reset at the start of this cycle.
                                    upAsFoundList.Add(setPointData);

                                }
                                //down

                                if (DownAsFoundHave)
                                {
                                    var downsetPointData = new IPConvertersSetPointData(calRecord.AsLeftData, item);

                                    // As in the as-found pass, down numbering counts down from 2 *
                                    // num.
                                    downsetPointData.SequenceNumber = 2 * num - k % num;
                                    downsetPointData.CycleIndex = j + 1;

                                    //Ref value
                                    double dvalue = double.NaN;
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("downStandardAsLeft{0}", j + 1), l), out dvalue))
                                    {
                                        downsetPointData.RefValue = dvalue;
                                        // NominalValueString is taken here from whatever
                                        // NominalValue holds before the pressure reading is
                                        // parsed; it is replaced by the formatted value when that
                                        // reading parses.
                                        downsetPointData.NominalValueString = downsetPointData.NominalValue.ToString();
                                    }
                                    else
                                        downsetPointData.RefValue = double.NaN;

                                    //uut value
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("downReadingAsLeft{0}", j + 1), l), out dvalue))
                                        downsetPointData.UUTValue = dvalue;
                                    else
                                        downsetPointData.UUTValue = double.NaN;

                                    //pressure value
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("downPressureStandardAsLeft{0}", j + 1), l), out dvalue))
                                    {
                                        downsetPointData.NominalValue = dvalue;
                                        // When the down pressure reading parses, the nominal text
                                        // is formatted with the reference decimal digits, as in
                                        // the other branches.
                                        downsetPointData.NominalValueString = DecimalDigitsRound.Round(downsetPointData.NominalValue, downsetPointData.TestData.ReferenceDecimalDigits);
                                    }
                                    else
                                        downsetPointData.NominalValue = double.NaN;

                                    downAsFoundList.Add(downsetPointData);
                                }
                            }
                        }

                        for (int x = 0; x < Math.Max(upAsFoundList.Count, downAsFoundList.Count); x++)
                        {
                            var upObj = upHave ? upAsFoundList[x] : null;
                            var downObj = DownAsFoundHave ? downAsFoundList[x] : null;
                            // Pairs reference AsLeftData, so their calculations use the as-left
                            // test data.
                            var o = new RoundTripIPConvertersSetPointData(calRecord.AsLeftData, upObj, downObj);
                            (calRecord.AsLeftData as ISO17025_IPConverter_TestData).PressureData.Add(o);
                        }

                        // Set on AsLeftData's profile inside the cycle loop, so it is assigned
                        // only when at least one repeat ran.
                        calRecord.AsLeftData.Profile.DivisionMethod = divideMethodOneway
                            ? CalibrationPointDivisionMethod.OneWay
                            : CalibrationPointDivisionMethod.Symmetric;
                    }
                }

                // Sides that were not executed are dropped entirely, discarding the empty
                // PressureData prepared for them.
                if (!UpAsLeftHave)
                {
                    calRecord.AsLeftData = null;
                }
                if (!UpAsFoundHave)
                {
                    calRecord.AsFoundData = null;
                }

                // Calculate errors are logged without failing the import, so a record can be
                // returned with CalibrationResult unset.
                try
                {
                    // Each side's UUTInfo is pointed at the record's UUT before calculating, so
                    // the ranges and accuracy set above are used.
                    if (calRecord.AsFoundData != null)
                    {
                        calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;
                        calRecord.AsFoundData.Calculate();

                        calRecord.CalibrationInfo.CalibrationResult = calRecord.AsFoundData.TestResult;
                    }

                    // When both sides ran, the as-left result overwrites the as-found one and
                    // becomes the record's result.
                    if (calRecord.AsLeftData != null)
                    {
                        calRecord.AsLeftData.UUTInfo = calRecord.UUTInfo;
                        calRecord.AsLeftData.Calculate();

                        calRecord.CalibrationInfo.CalibrationResult = calRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception e)
                {

                    Cal2Logger.Instance.Exception(e);
                }

                // The record is returned even when only some readings parsed, because unparsed
                // ones were stored as NaN.
                return calRecord;
            }
            catch (Exception e)
            {
                // The message is shown through the dispatcher with the task name and a localized
                // failure text, then the exception is logged and null is returned.
                DispatcherBeginInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(
                      LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                      string.Format("{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                });
                Cal2Logger.Instance.Exception(e);
                return null;

            }
        }
    }
}
