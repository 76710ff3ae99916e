/*
 * Turns a ConST811 dial pressure gauge task and its UUT into a CalibrationRecord whose data source
 * is marked as the calibrator. It fills in the environment, verifier and lab info, finds or
 * creates the reference lab device by serial number, and loads the default UUT profile with its
 * calibration item settings. An accuracy that is not in the standard list is stored as a custom
 * accuracy in the persisted settings. A pressure profile is built from the task's calibration
 * points. For ISO17025 profiles, the ExecuteResult strings for the executed As Found and As Left
 * phases become per-cycle rising and falling set-point data, which is then calculated into the
 * record's result. Any failure shows a message through the dispatcher, is logged, and returns
 * null.
 */
using Telveria.FW.ApplicationData;
using Telveria.FW.Common;
using Telveria.FW.DAO;
using Telveria.FW.Machine.IXVOTRA;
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
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Media;
using System.Text;
using System.Windows;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.Views;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using PressureRange = Cal2.MetrologyBase.PressureRange;
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// 转换因通信获取的数字压力表数据
        /// </summary>
        private CalibrationRecord ConvertConST811DialPressureGaugeTaskData(ConST811DialPressureGaugeTaskInfo task, UUT u)
        {
            // The outer try covers the whole conversion, so any exception not caught by an inner
            // handler turns into a null return and a user message. One example is an index past
            // the end of CalPointsList.
            try
            {
                CalibrationRecord calibrationRecord = new CalibrationRecord();
                // The UUT info is a DialPressureGaugeInfo built from u. The later casts of UUTInfo
                // to DialPressureGaugeInfo depend on this assignment.
                calibrationRecord.UUTInfo = new DialPressureGaugeInfo(u);
                calibrationRecord.DataSource = CalRecordDataSource.Calibrator;

                #region//交流信息
                calibrationRecord.CalibrationInfo = new CalibrationInfo();
                // The calibration date is derived from both the As Found and As Left dates through
                // SetDatetimeValueValid. The due date computed further down starts from this
                // value.
                calibrationRecord.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                // Temperature and humidity are stored as strings. The temperature unit comes from
                // the default ambient temperature and is not read from the task.
                calibrationRecord.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                calibrationRecord.CalibrationInfo.Humidity = task.Humidity.ToString();

                // Atmosphere value and unit come from the global settings, not from the task data.
                calibrationRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                calibrationRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                // Both the verifier name and the default laboratory come from the currently
                // logged-in user.
                calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                CalibrationLabInfo Lab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                calibrationRecord.CalibrationInfo.LabInfo = Lab;

                // The reference standard used in the task is matched to a lab device by its serial
                // number.
                LabDevice device = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                // Lookup failures and creation failures are swallowed here, so the conversion goes
                // on either way. The device is assigned before Save, so if Save throws, the
                // unsaved device object still ends up in the device list.
                try
                {
                    if (device == null)
                    {
                        // All three strings start empty. They stay empty unless the configurable
                        // device read below supplies a non-empty value.
                        String manufacturers = "";
                        String model = "";
                        String strdeviceName = model;

                        //不管通用数字压力表信息是否存在，就尝试建立通用数字压力表信息
                        ConfigurableDevice generalDevice = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        // Each field of the configurable device overrides the empty default only
                        // when that field is non-empty. Without the device, the new lab device
                        // gets empty name, model and manufacturer.
                        if (generalDevice != null)
                        {
                            if (!string.IsNullOrEmpty(generalDevice.DeviceName)) strdeviceName = generalDevice.DeviceName;
                            if (!string.IsNullOrEmpty(generalDevice.DeviceModel)) model = generalDevice.DeviceModel;
                            if (!string.IsNullOrEmpty(generalDevice.Manufacturer)) manufacturers = generalDevice.Manufacturer;
                        }

                        var app = System.Windows.Application.Current as IApp;
                        // The auto-created device gets a cyclic 12-month calibration interval,
                        // creation and update times of now, category "1", and the fixed system
                        // device ID used in the lookup above. The serial number from the task
                        // becomes its device number.
                        device = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manufacturers,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = strdeviceName,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = model,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser
                        };
                        LabDeviceDAO.Save(device);
                    }
                }
                catch
                {
                }

                // The device list is created only when a device was found or created. If it is
                // still null, CalibrationDeviceList keeps whatever value CalibrationInfo starts
                // with.
                if (device != null)
                {
                    calibrationRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    calibrationRecord.CalibrationInfo.CalibrationDeviceList.Add(device);
                }
                #endregion

                #region//uut设置

                // The default UUT profile for this UUT type is fetched. It is wrapped in a
                // one-element collection so the shared item-initialisation and settings loaders
                // can be applied to it.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });

                // The calibration info takes the profile's calibration item list object directly.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                //当前校数据添加不明确准确度等级时解析并加载设置
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;

                //添加准确度信息
                if (u.ToleranceSpan != null)
                {
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((double)u.ToleranceSpan, 7);
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.ToString();
                }
                // The UUT accuracy was just forced to a full-span type, with FSPercent taken from
                // ToleranceSpan rounded at 7 digits. First throws when no standard accuracy lies
                // within 0.00001 of FSPercent. The catch below uses that exception as the "not
                // found" signal. For example, with 0.25 in the list and FSPercent 0.25 it returns
                // normally; FSPercent 0.3 with no 0.3 entry goes to the catch.
                try
                {
                    var geradvalue = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where
                        (t => Math.Abs(t - (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    //存储自定义准确度等级设置
                    if (u.ToleranceSpan != null)
                    {
                        // The unmatched accuracy is added to the in-memory custom list. The whole
                        // list is then written to CalSettings under
                        // CustomAccuracyList/DialPressureGauge, joined with a colon, and saved at
                        // once.
                        GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent);
                        SystemSetDAO dao = new SystemSetDAO("", "CalSettings");
                        dao.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge",
                            DataConverter.JoinWithIC(GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                        dao.Save();
                    }
                }

                // The record number is assigned from the task through SetRecordNo, after the UUT
                // info and configuration are in place.
                SetRecordNo(calibrationRecord, task);

                // The interval value and interval date type are copied from the UUT only when
                // present; otherwise they stay null.
                calibrationRecord.CalibrationInfo.CalIntervalValue = u.CalInterval != null ? (int?)u.CalInterval : null;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType != null ? (int?)u.CalIntervalDateType : null;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is set only when the UUT has a calibration interval.
                if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                    calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate,
                        calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                //添加行业规范
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // The first industry norm supplies the record's norm code and name. Every norm
                    // in the profile, including the first, is then copied into a serializable
                    // list.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm norm in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm seriaIndustryNorm = new SerializableIndustryNorm(norm);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(seriaIndustryNorm);
                    }
                }
                // Imported records are always tagged as calibration business with
                // JJGCalibrationMode turned off.
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                calibrationRecord.JJGCalibrationMode = false;
                #endregion

                #region 建立校准信息profile
                PressureCalibrationProfile profile = new PressureCalibrationProfile();

                //添加数据设定
                if (u.InputSignalLRV != null && u.InputSignalURV != null && !string.IsNullOrEmpty(u.InputSignalUnit))
                {
                    // The range is set only when both limits and a unit are present. Otherwise the
                    // profile keeps its constructed default range.
                    profile.Range = new PressureRange((double)u.InputSignalLRV, (double)u.InputSignalURV, Unit.GetUnit(u.InputSignalUnit));
                }
                profile.IsTapping = task.Tapped == Tapping.Enable ? true : false;
                // Points are split by sign, and zero counts as non-negative. For example, points
                // [-1, 0, 5, 10] give SetPointNumber 3 and NegativeSetPointNumber 1.
                profile.SetPointNumber = task.CalPointsList.Where(t => t >= 0).Count();
                profile.NegativeSetPointNumber = task.CalPointsList.Where(t => t < 0).Count();
                profile.Points = new ObservableCollection<CalibrationPointInfo>();

                // Profile points follow the task's point order. Sequence numbers start at 1, and
                // each value is rounded with RoundDouble45 at 7 digits.
                for (int i = 0; i < task.CalPointsList.Count; i++)
                {
                    CalibrationPointInfo calPoint = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(task.CalPointsList[i], 7));
                    calPoint.SequenceNumber = i + 1;
                    profile.Points.Add(calPoint);
                }

                // Each repeat in the task becomes one cycle of the profile.
                profile.Cycles = task.Repeats;
                #endregion

                #region//TestData
                //获取设定数据和被测设备数据
                calibrationRecord.AsFoundData = new DialPressureGauge_TestData((calibrationRecord.UUTInfo as DialPressureGaugeInfo), profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                // Both phases share the same profile and global accuracy settings. A phase that
                // was not executed is set to null further down.
                calibrationRecord.AsLeftData = new DialPressureGauge_TestData((calibrationRecord.UUTInfo as DialPressureGaugeInfo), profile, GlobalParam.Instance.DialPressureGauge.Accuracy);

                //判断任务类型 As Found数据、As Left数据
                bool isAsFound = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                // A phase counts only when its task execute state is Executed.
                bool isAsLeft = task.IsCalibratedAsLeft == TaskExecuteState.Executed;
                //设备数据中是否包含升降压力标准设备值信息
                bool hasStandardValue = false;
                // Rising-direction data is detected from cycle 1, index 0 of the As Found result,
                // or of the As Left result when As Found was not executed. A missing value, an
                // empty string or one containing "--" means there is no rising data. These flags
                // then drive both phase loops.
                if (isAsFound)
                {
                    hasStandardValue = !string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult, "upStandardAsFound" + 1, 0)) &&
                        !GetStringDictionaryValue(task.ExecuteResult, "upStandardAsFound" + 1, 0).Contains("--") ? true : false;
                }
                else if (isAsLeft)
                {
                    hasStandardValue = !string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult, "upStandardAsLeft" + 1, 0)) &&
                        !GetStringDictionaryValue(task.ExecuteResult, "upStandardAsLeft" + 1, 0).Contains("--") ? true : false;
                }
                bool hasStandardDownValue = false;
                // The falling direction is detected the same way, from the downStandard key of
                // cycle 1, index 0.
                if (isAsFound)
                {
                    hasStandardDownValue = !string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult, "downStandardAsFound" + 1, 0)) &&
                        !GetStringDictionaryValue(task.ExecuteResult, "downStandardAsFound" + 1, 0).Contains("--") ? true : false;
                }
                else if (isAsLeft)
                {
                    hasStandardDownValue = !string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult, "downStandardAsLeft" + 1, 0)) &&
                        !GetStringDictionaryValue(task.ExecuteResult, "downStandardAsLeft" + 1, 0).Contains("--") ? true : false;
                }
                // Two-way data needs both directions. If either one is missing, the record is
                // one-way, and falling values are never appended to SourcePressureData.
                bool isOneWay = !hasStandardValue || !hasStandardDownValue;
                bool isTapping = task.Tapped == Tapping.Enable ? true : false;
                ObservableCollection<DialPressureGaugeSetPointData> asFoundSetPointDataUpCollection = new ObservableCollection<DialPressureGaugeSetPointData>();
                ObservableCollection<DialPressureGaugeSetPointData> asFoundSetPointDataDownCollection = new ObservableCollection<DialPressureGaugeSetPointData>();

                //需要分循环获取数据 数据格式统一处理
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && isAsFound)
                {
                    // Data is built only for ISO17025 profiles. For other standard types the
                    // executed phase objects stay as constructed, with no source pressure data
                    // added.
                    for (int i = 0; i < task.Repeats; i++)
                    {
                        // Fresh collections for each cycle keep this cycle's readings separate, so
                        // each cycle is appended as one block: rising points ascending, then
                        // falling points.
                        asFoundSetPointDataUpCollection = new ObservableCollection<DialPressureGaugeSetPointData>();
                        asFoundSetPointDataDownCollection = new ObservableCollection<DialPressureGaugeSetPointData>();
                        // j runs over one cycle's block of indices. For example, with CalPoints 5
                        // and Repeats 2, cycle 0 covers j 0..4 and cycle 1 covers j 5..9.
                        for (int j = (int)(i * task.CalPoints); j < i * task.CalPoints + task.CalPoints; j++)
                        {
                            CalibrationPointInfo calPoint = new CalibrationPointInfo();
                            // This point's sequence number keeps counting across cycles, so j 5..9
                            // gives 6..10. The set-point data numbers below restart in every
                            // cycle.
                            calPoint.SequenceNumber = j + 1;
                            calPoint.Unit = task.UUTData.InputUnitName;
                            int k = j;
                            // k is j reduced into 0..CalPoints-1, the point index within the
                            // cycle. For example, with CalPoints 5, j 7 gives k 2. CalPointsList
                            // must have at least CalPoints entries for the lookup below.
                            while (k >= (int)task.CalPoints)
                            {
                                k = k - (int)task.CalPoints;
                            }
                            calPoint.SetPoint = task.CalPointsList[k];
                            calPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calPoint.SetPoint, 7);

                            //设定点数据 有升压
                            if (hasStandardValue)
                            {
                                DialPressureGaugeSetPointData dialPressureGaugeSetPointData = new DialPressureGaugeSetPointData((calibrationRecord.AsFoundData as DialPressureGauge_TestData), calPoint);
                                // Rising points are numbered 1..CalPoints within the cycle. With
                                // CalPoints 5 and j 7, the number is 3.
                                dialPressureGaugeSetPointData.SequenceNumber = j % ((int)task.CalPoints) + 1;
                                dialPressureGaugeSetPointData.CycleIndex = i + 1;
                                dialPressureGaugeSetPointData.CalibrationPoint = calPoint;

                                double doubleValue = Double.NaN;
                                // Each reading is looked up by a key made of the direction, kind,
                                // phase and cycle number (for example "upStandardAsFound2" for
                                // cycle index 1), at point index k. A string that does not parse
                                // becomes NaN.
                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "upStandardAsFound" + (i + 1), (int)k), out doubleValue))
                                    dialPressureGaugeSetPointData.RefValue = doubleValue;
                                else
                                    dialPressureGaugeSetPointData.RefValue = Double.NaN;

                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "upReadingAsFound" + (i + 1), (int)k), out doubleValue))
                                    dialPressureGaugeSetPointData.TappedUUTValue = doubleValue;
                                else
                                    dialPressureGaugeSetPointData.TappedUUTValue = Double.NaN;
                                if (isTapping)
                                {
                                    // The tapping value is stored as an offset, so the untapped
                                    // reading is that offset plus the tapped reading. For example,
                                    // a reading of 10.02 with a tapping value of 0.01 gives 10.03.
                                    // Without tapping, NotTappedUUTValue is not set.
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "upTappingAsFound" + (i + 1), (int)k), out doubleValue))
                                        dialPressureGaugeSetPointData.NotTappedUUTValue = doubleValue + dialPressureGaugeSetPointData.TappedUUTValue;
                                    else
                                        dialPressureGaugeSetPointData.NotTappedUUTValue = Double.NaN;
                                }
                                asFoundSetPointDataUpCollection.Add(dialPressureGaugeSetPointData);
                            }
                            //设定点数据 有降压
                            if (hasStandardDownValue)
                            {
                                DialPressureGaugeSetPointData dialPressureGaugeSetPointDownData = new DialPressureGaugeSetPointData((calibrationRecord.AsFoundData as DialPressureGauge_TestData), calPoint);
                                // Falling points get numbers from 2*CalPoints down to CalPoints+1.
                                // With CalPoints 5, k 0 gets 10 and k 4 gets 6, so after the
                                // reversal below the falling run is numbered 6..10, right after
                                // the rising 1..5.
                                dialPressureGaugeSetPointDownData.SequenceNumber = 2 * (int)(task.CalPoints) - j % ((int)task.CalPoints);
                                dialPressureGaugeSetPointDownData.CycleIndex = i + 1;
                                dialPressureGaugeSetPointDownData.CalibrationPoint = calPoint;

                                double doubleValue = Double.NaN;
                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "downStandardAsFound" + (i + 1), (int)k), out doubleValue))
                                    dialPressureGaugeSetPointDownData.RefValue = doubleValue;
                                else
                                    dialPressureGaugeSetPointDownData.RefValue = Double.NaN;

                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "downReadingAsFound" + (i + 1), (int)k), out doubleValue))
                                    dialPressureGaugeSetPointDownData.TappedUUTValue = doubleValue;
                                else
                                    dialPressureGaugeSetPointDownData.TappedUUTValue = Double.NaN;
                                if (isTapping)
                                {
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "downTappingAsFound" + (i + 1), (int)k), out doubleValue))
                                        dialPressureGaugeSetPointDownData.NotTappedUUTValue = doubleValue + dialPressureGaugeSetPointDownData.TappedUUTValue;
                                    else
                                        dialPressureGaugeSetPointDownData.NotTappedUUTValue = Double.NaN;
                                }
                                asFoundSetPointDataDownCollection.Add(dialPressureGaugeSetPointDownData);
                            }

                        }
                        (calibrationRecord.AsFoundData as DialPressureGauge_TestData).Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int j = 0; j < asFoundSetPointDataUpCollection.Count; j++)
                        {
                            (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(asFoundSetPointDataUpCollection[j]);
                        }
                        //双向
                        if (!isOneWay)
                        {
                            (calibrationRecord.AsFoundData as DialPressureGauge_TestData).Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            // Falling data is appended in reverse of collection order, so the
                            // highest point comes first, as in a descending pressure run.
                            for (int j = asFoundSetPointDataDownCollection.Count - 1; j > -1; j--)
                            {
                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(asFoundSetPointDataDownCollection[j]);
                            }
                        }
                    }
                }

                // The As Left pass mirrors the As Found pass. It reuses the same local collections
                // but reads the AsLeft keys and fills AsLeftData. Its direction flags are the ones
                // detected above, which come from the As Found keys when As Found was executed.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && isAsLeft)
                {
                    for (int i = 0; i < task.Repeats; i++)
                    {
                        asFoundSetPointDataUpCollection = new ObservableCollection<DialPressureGaugeSetPointData>();
                        asFoundSetPointDataDownCollection = new ObservableCollection<DialPressureGaugeSetPointData>();
                        for (int j = (int)(i * task.CalPoints); j < i * task.CalPoints + task.CalPoints; j++)
                        {
                            CalibrationPointInfo calPoint = new CalibrationPointInfo();
                            calPoint.SequenceNumber = j + 1;
                            calPoint.Unit = task.UUTData.InputUnitName;
                            int k = j;
                            while (k >= (int)task.CalPoints)
                            {
                                k = k - (int)task.CalPoints;
                            }
                            calPoint.SetPoint = task.CalPointsList[k];
                            calPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calPoint.SetPoint, 7);

                            //设定点数据 有升压
                            if (hasStandardValue)
                            {
                                DialPressureGaugeSetPointData dialPressureGaugeSetPointData = new DialPressureGaugeSetPointData((calibrationRecord.AsLeftData as DialPressureGauge_TestData), calPoint);
                                dialPressureGaugeSetPointData.SequenceNumber = j % ((int)task.CalPoints) + 1;
                                dialPressureGaugeSetPointData.CycleIndex = i + 1;
                                dialPressureGaugeSetPointData.CalibrationPoint = calPoint;

                                double doubleValue = Double.NaN;
                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "upStandardAsLeft" + (i + 1), (int)k), out doubleValue))
                                    dialPressureGaugeSetPointData.RefValue = doubleValue;
                                else
                                    dialPressureGaugeSetPointData.RefValue = Double.NaN;

                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "upReadingAsLeft" + (i + 1), (int)k), out doubleValue))
                                    dialPressureGaugeSetPointData.TappedUUTValue = doubleValue;
                                else
                                    dialPressureGaugeSetPointData.TappedUUTValue = Double.NaN;
                                if (isTapping)
                                {
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "upTappingAsLeft" + (i + 1), (int)k), out doubleValue))
                                        dialPressureGaugeSetPointData.NotTappedUUTValue = doubleValue + dialPressureGaugeSetPointData.TappedUUTValue;
                                    else
                                        dialPressureGaugeSetPointData.NotTappedUUTValue = Double.NaN;
                                }
                                asFoundSetPointDataUpCollection.Add(dialPressureGaugeSetPointData);
                            }
                            //设定点数据 有降压
                            if (hasStandardDownValue)
                            {
                                DialPressureGaugeSetPointData dialPressureGaugeSetPointDownData = new DialPressureGaugeSetPointData((calibrationRecord.AsLeftData as DialPressureGauge_TestData), calPoint);
                                dialPressureGaugeSetPointDownData.SequenceNumber = 2 * (int)(task.CalPoints) - j % ((int)task.CalPoints);
                                dialPressureGaugeSetPointDownData.CycleIndex = i + 1;
                                dialPressureGaugeSetPointDownData.CalibrationPoint = calPoint;

                                double doubleValue = Double.NaN;
                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "downStandardAsLeft" + (i + 1), (int)k), out doubleValue))
                                    dialPressureGaugeSetPointDownData.RefValue = doubleValue;
                                else
                                    dialPressureGaugeSetPointDownData.RefValue = Double.NaN;

                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "downReadingAsLeft" + (i + 1), (int)k), out doubleValue))
                                    dialPressureGaugeSetPointDownData.TappedUUTValue = doubleValue;
                                else
                                    dialPressureGaugeSetPointDownData.TappedUUTValue = Double.NaN;
                                if (isTapping)
                                {
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, "downTappingAsLeft" + (i + 1), (int)k), out doubleValue))
                                        dialPressureGaugeSetPointDownData.NotTappedUUTValue = doubleValue + dialPressureGaugeSetPointDownData.TappedUUTValue;
                                    else
                                        dialPressureGaugeSetPointDownData.NotTappedUUTValue = Double.NaN;
                                }
                                asFoundSetPointDataDownCollection.Add(dialPressureGaugeSetPointDownData);
                            }

                        }
                        (calibrationRecord.AsLeftData as DialPressureGauge_TestData).Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int j = 0; j < asFoundSetPointDataUpCollection.Count; j++)
                        {
                            (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(asFoundSetPointDataUpCollection[j]);
                        }

                        //双向
                        if (!isOneWay)
                        {
                            (calibrationRecord.AsLeftData as DialPressureGauge_TestData).Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            // As in the As Found pass, the falling set-point data is appended
                            // highest point first after the rising block of the same cycle.
                            for (int j = asFoundSetPointDataDownCollection.Count - 1; j > -1; j--)
                            {
                                (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(asFoundSetPointDataDownCollection[j]);
                            }
                        }
                    }

                }

                // A phase that was not executed is dropped, so calculation and the saved record
                // cover only the executed phases.
                if (!isAsLeft)
                {
                    calibrationRecord.AsLeftData = null;
                }

                if (!isAsFound)
                {
                    calibrationRecord.AsFoundData = null;
                }

                try
                {
                    // Each remaining phase gets the final UUT info before Calculate. As Left is
                    // calculated second, so when both phases exist its TestResult becomes the
                    // record's result.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();    //计算检定值
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();    //计算检定值
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ee)
                {
                    // A calculation error is only logged, and the record is still returned without
                    // a result from the phase that failed.
                    Cal2Logger.Instance.Exception(ee);
                }
                #endregion

                return calibrationRecord;
            }
            catch (Exception ex)
            {
                // The message is queued on the dispatcher rather than shown directly. It names the
                // task so the user can see which import failed.
                DispatcherBeginInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                }));

                Cal2Logger.Instance.Exception(ex);
                // A null return signals failure, and the caller has to check for it.
                return null;
            }
        }




    }
}
