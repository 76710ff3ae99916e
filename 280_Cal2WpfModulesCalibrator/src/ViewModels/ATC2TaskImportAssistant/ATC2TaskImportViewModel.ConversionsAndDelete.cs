/*
 * Converts ATC device data into the application's own types and deletes records held on the
 * connected ATC device. SensorInfoToLabDevice uses ConvertSensorInfo to turn a device sensor
 * description into a database lab device. The two GetACalUUTType overloads and
 * GetT01InstrumentCategory map between device instrument categories and numeric UUT type IDs.
 * ClearData and DeleteData ask the user to confirm, then remove records from whichever list is
 * being queried. The device delete call runs first; only when it reports success is the bound
 * collection rebuilt on the dispatcher and reloaded through the matching Refresh method.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Devices;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Base;
using Selbera.Comm.Devices.ATCU;
using Selbera.Comm.Devices.ATCU.Data;
using Cal2.Device.Interfaces.Temperatures;
using Selbera.Domain;
using Task = Selbera.Comm.Devices.ATC.Task;
using RTDCVDSensor = Selbera.Comm.Devices.TCB_P.RTDCVDSensor;
using SPRTSensor = Selbera.Comm.Devices.TCB_P.SPRTSensor;
using StandardTCType = Selbera.Comm.Devices.TCB_P.StandardTCType;
using TCBStandardSensor = Selbera.Comm.Devices.TCB_P.TCBStandardSensor;
using TCSStandardSensor = Selbera.Comm.Devices.TCB_P.TCSStandardSensor;
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATC2TaskImportAssistant
{

    public partial class ATC2TaskImportViewModel : TaskImportBaseViewModel
    {
        #region 方法
        /// <summary>
        /// Returns the lab device for a device sensor: the stored one, updated, when its ID is
        /// already known, or a new unsaved one otherwise. isNew is true only in the second case. It
        /// returns null with isNew false when ConvertSensorInfo cannot map the sensor kind.
        /// </summary>
        public DomainModel.TestConfiguration.LabDevice SensorInfoToLabDevice(Selbera.Comm.Devices.TCB_P.TemperatureSensorInfo sensorInfo, out bool isNew)
        {
            // The context is opened only for the lookup and is disposed before the caller gets the
            // result.
            using (var cal2 = Cal2Context.CreateInstance(false))
            {
                isNew = false;
                Cal2.Device.Base.TemperatureSensorInfo calSensorInfo = ConvertSensorInfo(sensorInfo);
                if (calSensorInfo == null)
                    return null;
                var atcsSensorGUID = sensorInfo.Id.ToString();//atcs的标识
                var atcsSensorIDStr = ATC2DataBase.GetACalGUID(sensorInfo.Id);//带-格式
                // A stored device matches if its DeviceID equals either ID form, so records saved
                // under either form are found and not duplicated.
                var originalSensor = cal2.LabDevices.FirstOrDefault(t => t.DeviceID.Equals(atcsSensorGUID) || t.DeviceID.Equals(atcsSensorIDStr));
                DomainModel.TestConfiguration.LabDevice ret;
                if (originalSensor != null)
                {
                    // The existing row's sensor data and update time are overwritten in place;
                    // nothing is saved here.
                    originalSensor.UpdateTemperatureSensorInfo(calSensorInfo);
                    originalSensor.UpdateDate = DateTime.Now;
                    ret = originalSensor;
                }
                else
                {
                    isNew = true;
                    ret = DomainModel.TestConfiguration.LabDevice.CreateInstanceFromTemperatureSensorInfo(calSensorInfo);
                    // A new device always stores the form returned by GetACalUUTGUID, so later
                    // lookups match it through the second comparison.
                    ret.DeviceID = atcsSensorIDStr;
                }
                return ret;
            }
        }

        /// <summary>
        /// Maps a numeric UUT type ID back to the device instrument category, the reverse of
        /// GetACalUUTType(InstrumentCategory).
        /// </summary>
        public static Selbera.Comm.Devices.ATC.Task.Types.InstrumentCategory GetT01InstrumentCategory(UUTType uutType)
        {
            switch (uutType.UUTTypeID)
            {
                // Both thermocouple refinements map to Thermocouple. The generic ID 200088 is not
                // listed, so it falls to Undefined.
                case 200000:
                case 200100: return Task.Types.InstrumentCategory.Thermocouple;
                case 200200: return Task.Types.InstrumentCategory.IndustrialPlatinumCopperResistanceThermometers;
                case 200400: return Task.Types.InstrumentCategory.Thermistors;
                case 210020: return Task.Types.InstrumentCategory.BimetallicThermometers;
                case 210040: return Task.Types.InstrumentCategory.DigitalDisplayThermometer;
                case 210010: return Task.Types.InstrumentCategory.FilledSystemThermometer;
                case 210000: return Task.Types.InstrumentCategory.LiquidInGlassThermometers;
                case 210030: return Task.Types.InstrumentCategory.SurfaceThermometers;
                case 220010: return Task.Types.InstrumentCategory.TemperatureTransmitter;
                case 220000: return Task.Types.InstrumentCategory.TemperatureIndicationController;
                case 220020: return Task.Types.InstrumentCategory.TemperatureSwitch;
                case 210060: return Task.Types.InstrumentCategory.ThermometersForTransformerWindings;
            }
            // Reached for ID 0 (unknown) and for any ID not listed above.
            return Task.Types.InstrumentCategory.Undefined;
        }

        /// <summary>
        /// 将DIInstrument转为ACal的模块类型，目前仅考虑热电偶的情况，其他类型视情况支持
        /// </summary>
        public static UUTType GetACalUUTType(Task.Serialization.DIInstruments.DIInstrument dIInstrument)
        {
            // Starts from the category mapping. Only the generic thermocouple result, 200088, is
            // refined below; every other category is returned as mapped.
            var uutType= GetACalUUTType(dIInstrument.Category);
            //热电偶
            if (uutType.UUTTypeID == 200088)//热电偶
            {
                // The cast gives null when the instrument is not a thermocouple record; that case
                // takes the else branch and becomes base metal.
                var thermocouple = dIInstrument as Task.Serialization.DIInstruments.DIInstrumentTC;
                var precious = new List<Task.Types.TCType>() {
                     Task.Types.TCType.Tungsten3Percent26ReniumVs3Percent25Rhenium,//钨
                     Task.Types.TCType.PlatinumRhodium13VsPlatinum,

                    Task.Types.TCType.Platinum30RhodiumVsPlatinum6Rhodium
                };
                // For example, a PlatinumRhodium13VsPlatinum thermocouple becomes 200000 with the
                // noble metal name. A thermocouple of any type not in this list becomes 200100.
                if (thermocouple != null && precious.Contains(thermocouple.TCType))
                {
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_WORKINGNOBLEMETALTHERMOCOUPLES");
                    uutType.UUTTypeID = 200000;
                }
                else
                {
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_WORKINGBASEMETALTHERMOCOUPLES");
                    uutType.UUTTypeID = 200100;
                }
            }
            return uutType;
        }

        /// <summary>
        /// Builds a new UUTType in class 200 with a localized name and the ID for the category.
        /// Thermocouples get the generic 200088, which the DIInstrument overload splits into 200000
        /// or 200100.
        /// </summary>
        public static UUTType GetACalUUTType(Task.Types.InstrumentCategory category)
        {
            UUTType uutType = new UUTType() { ClassID = 200 };
            switch (category)
            {
                case Task.Types.InstrumentCategory.Thermocouple:
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMOCOUPLES");
                    uutType.UUTTypeID = 200088;
                    break;
                case Task.Types.InstrumentCategory.IndustrialPlatinumCopperResistanceThermometers:
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDUSTRYPLATINUMANDCOPPERRESISTANCETHERMOMETERS");
                    uutType.UUTTypeID = 200200;
                    break;
                case Task.Types.InstrumentCategory.Thermistors:
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMISTORS");
                    uutType.UUTTypeID = 200400;
                    break;
                case Task.Types.InstrumentCategory.BimetallicThermometers:
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS");
                    uutType.UUTTypeID = 210020;
                    break;
                case Task.Types.InstrumentCategory.DigitalDisplayThermometer:
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL_THERMOMETER");
                    uutType.UUTTypeID = 210040;
                    break;
                case Task.Types.InstrumentCategory.TemperatureTransmitter:
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURETRANSMITTER");
                    uutType.UUTTypeID = 220010;
                    break;
                case Task.Types.InstrumentCategory.FilledSystemThermometer:
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS");
                    uutType.UUTTypeID = 210010;
                    break;
                case Task.Types.InstrumentCategory.LiquidInGlassThermometers:
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LIQUID-IN-GLASSTHERMOMETERS");
                    uutType.UUTTypeID = 210000;
                    break;
                case Task.Types.InstrumentCategory.SurfaceThermometers:
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SURFACETHERMOMETERS");
                    uutType.UUTTypeID = 210030;
                    break;
                case Task.Types.InstrumentCategory.TemperatureSwitch:
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURESWITCH");
                    uutType.UUTTypeID = 220020;
                    break;
                case Task.Types.InstrumentCategory.TemperatureIndicationController:
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATUREINDICATIONCONTROLLER");
                    uutType.UUTTypeID = 220000;
                    break;
                case Task.Types.InstrumentCategory.ThermometersForTransformerWindings:
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS");
                    uutType.UUTTypeID = 210060;
                    break;
                // Any unmapped category, including Undefined, gets ID 0 and the generic unknown
                // name.
                default:
                    uutType.UUTTypeID = 0;
                    uutType.Name = LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN");
                    break;
            }
            return uutType;
        }


        /// <summary>
        /// 清除数据
        /// </summary>
        private void ClearData()
        {
            // Deletes every record of the list being queried, after the user confirms.
            try
            {
                if (ATC2deviceInstance != null)
                {
                    var caption = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    var text = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE");
                    // Answering anything but Yes skips the delete, but the finally block still
                    // closes the device.
                    if (ACalMessageBox.ShowQuestion(caption, text) == MessageBoxResult.Yes)
                    {
                        // Only one list is cleared. Test results take priority over DUTs, and DUTs
                        // over reference sensors, when more than one query flag is set.
                        if (QueryTestResult)
                        {
                            DeleteTestResult(true);
                        }
                        else if (QueryDUT)
                        {
                            DeleteDutList(true);
                        }
                        else if (QueryReferenseSensor)
                        {
                            DeleteRefSensorList(true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the prompt or the device calls is reported here and not rethrown.
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                // Runs on success, failure and cancel alike, so each delete leaves the device
                // connection closed.
                if (ATC2deviceInstance != null)
                    ATC2deviceInstance.Close();
            }
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        private void DeleteData()
        {
            // Same flow as ClearData, but passes false so only the rows marked IsSelected are
            // deleted, and it shows its own confirmation text.
            try
            {
                if (ATC2deviceInstance != null)
                {
                    if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") == MessageBoxResult.Yes)
                    {
                        if (QueryTestResult)
                        {
                            DeleteTestResult(false);
                        }
                        else if (QueryDUT)
                        {
                            DeleteDutList(false);
                        }
                        else if (QueryReferenseSensor)
                        {
                            DeleteRefSensorList(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                if (ATC2deviceInstance != null)
                    ATC2deviceInstance.Close();
            }
        }

        /// <summary>
        /// Deletes the given records, choosing the device command from the runtime type of the
        /// first element. An empty list matches no branch, so nothing is sent.
        /// </summary>
        private void DeleteTestResult(List<ATC2DataBase> datas)
        {
            List<string> idList = new List<string>();

            iResponse result = null;
            // Each branch reads IDs through an as-cast to the type of the first element.
            if (datas.FirstOrDefault() is ATC2TestResult)
            {
                idList = datas.Select(t => (t as ATC2TestResult).ResultID).ToList();
                // Results and instruments are deleted by an ID array; reference sensors below take
                // a single comma-joined string.
                result = ATC2deviceInstance.DeleteResults(new List<string>(idList).ToArray());
                if (result != null && result.IsCorrect)
                {
                    // Rebuilds the collection without the deleted IDs on the UI thread. The whole
                    // property is replaced, not edited in place, so bindings see the new instance.
                    DispatcherInvoke(new Action(() =>
                    {
                        IEnumerable<ATC2TestResult> newSource = TestResults.Where(t => !idList.Contains(t.ResultID));
                        TestResults = new ObservableCollection<ATC2TestResult>(newSource);
                    }));

                    // The reload runs after the local filter, so the list shown ends up matching
                    // what the device now holds.
                    RefreshTestResults();
                }
            }
            else if (datas.FirstOrDefault() is ATC2DutData)
            {
                idList = datas.Select(t => (t as ATC2DutData).DeviceID).ToList();
                result = ATC2deviceInstance.DeleteInstruments(new List<string>(idList).ToArray());
                if (result != null && result.IsCorrect)
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        IEnumerable<ATC2DutData> newSource = DutList.Where(t => !idList.Contains(t.DeviceID));
                        DutList = new ObservableCollection<ATC2DutData>(newSource);
                    }));

                    RefreshDutData();
                }
            }
            else if (datas.FirstOrDefault() is ATC2RefTempSensor)
            {
                idList = datas.Select(t => (t as ATC2RefTempSensor).DeviceID).ToList();
                // For example, IDs "a" and "b" are sent as "a,b".
                result = ATC2deviceInstance.SensorInfoDelete(string.Join(",", idList));
                if (result != null && result.IsCorrect)
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        IEnumerable<ATC2RefTempSensor> newSource = RefTempSensorList.Where(t => !idList.Contains(t.DeviceID));
                        RefTempSensorList = new ObservableCollection<ATC2RefTempSensor>(newSource);
                    }));

                    RefreshTemperatureSensorData();
                }
            } 
        }

        /// <summary>
        /// With deleteAll true, sends every loaded result ID; otherwise only those marked
        /// IsSelected. On success the removed rows are filtered out and results are reloaded.
        /// </summary>
        private void DeleteTestResult(bool deleteAll)
        {
            IEnumerable<string> idList;
            // idList is a deferred query. It is enumerated once for the device call and again
            // inside the dispatcher filter.
            if (!deleteAll)
                idList = TestResults.Where(t => t.IsSelected).Select(t => t.ResultID);
            else
                idList = TestResults.Select(t => t.ResultID);
            // An empty selection still sends an empty array to the device.
            var result = ATC2deviceInstance.DeleteResults(new List<string>(idList).ToArray());
            if (result.IsCorrect)
            {
                DispatcherInvoke(new Action(() =>
                {
                    IEnumerable<ATC2TestResult> newSource = TestResults.Where(t => !idList.Contains(t.ResultID));
                    TestResults = new ObservableCollection<ATC2TestResult>(newSource);
                }));

                RefreshTestResults();
            }
        }

        /// <summary>
        /// Same pattern as DeleteTestResult(bool), but for DUT instruments keyed by DeviceID and
        /// using DeleteInstruments.
        /// </summary>
        private void DeleteDutList(bool deleteAll)
        {
            IEnumerable<string> idList;
            if (!deleteAll)
                idList = DutList.Where(t => t.IsSelected).Select(t => t.DeviceID);
            else
                idList = DutList.Select(t => t.DeviceID);
            var result = ATC2deviceInstance.DeleteInstruments(new List<string>(idList).ToArray());
            if (result.IsCorrect)
            {
                DispatcherInvoke(new Action(() =>
                {
                    IEnumerable<ATC2DutData> newSource = DutList.Where(t => !idList.Contains(t.DeviceID));
                    DutList = new ObservableCollection<ATC2DutData>(newSource);
                }));

                RefreshDutData();
            }

        }

        /// <summary>
        /// Same pattern for reference sensors, except the device takes the IDs as one
        /// comma-separated string; with no IDs that string is empty.
        /// </summary>
        private void DeleteRefSensorList(bool deleteAll)
        {
            IEnumerable<string> idList;
            if (!deleteAll)
                idList = RefTempSensorList.Where(t => t.IsSelected).Select(t => t.DeviceID);
            else
                idList = RefTempSensorList.Select(t => t.DeviceID);
            var result = ATC2deviceInstance.SensorInfoDelete(string.Join(",", idList));
            if (result.IsCorrect)
            {
                DispatcherInvoke(new Action(() =>
                {
                    IEnumerable<ATC2RefTempSensor> newSource = RefTempSensorList.Where(t => !idList.Contains(t.DeviceID));
                    RefTempSensorList = new ObservableCollection<ATC2RefTempSensor>(newSource);
                }));

                RefreshTemperatureSensorData();
            }
        }

        public static bool IsVersionTooLow(string versionStr)
        {
            return false;
        }
        #endregion

        #region 重写
        /// <summary>
        /// Always true, so callers may call QueryCalibratorData on this view model.
        /// </summary>
        public override bool SupportQueryCalibratorData
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Hands the query straight to GetCalibratorData.
        /// </summary>
        public override void QueryCalibratorData()
        {
            GetCalibratorData();
        }
        /// <summary>
        /// Builds a new list on each read, holding the UUT type IDs this import accepts. It
        /// includes both thermocouple refinements, 200000 and 200100, but not the generic 200088.
        /// </summary>
        public virtual List<int> TASK_TYPE_IDS
        {
            get
            {
                return new List<int>() {200200,200100,200000,200400,220010,220000,220020, 210000, 210020, 210010
                , 210040   };
            }
        }
        /// <summary>
        /// Builds a new list of four fixed reference type identifier strings on each read. Derived
        /// classes may override it.
        /// </summary>
        public virtual List<string> REFERENCE_TYPE_IDS
        {
            get
            {
                return new List<string>() { "0F15ADB1334C4F56A00144ADF5F5079A", "8647FFF6537145499AEDA8238BDF37F5", "00475EDF9FB3470C8DC814A30593924B", "89852FE28CE446F4AF03A4EFFDBD6D82" };
            }
        }
        #endregion

        /// <summary>
        /// Copies the shared sensor fields, then adds a technical indicator for the sensor kind.
        /// Each handled kind sets a Range in the parsed unit, an InterfaceID taken from the
        /// interface type name, and IsSmartSensor copied from IsReadOnly.
        /// </summary>
        public static Cal2.Device.Base.TemperatureSensorInfo ConvertSensorInfo(Selbera.Comm.Devices.TCB_P.TemperatureSensorInfo xmasSensorInfo)
        {
            Cal2.Device.Base.TemperatureSensorInfo calSensorInfo = new Cal2.Device.Base.TemperatureSensorInfo();
            calSensorInfo.DueDate = xmasSensorInfo.NextCalDate;
            calSensorInfo.CalDate =  xmasSensorInfo.CalibrateDate;
            calSensorInfo.SerialNumber = xmasSensorInfo.SN;
            calSensorInfo.Name = xmasSensorInfo.Name;
            // The "N" format writes the ID as plain hex digits with no hyphens.
            calSensorInfo.Id = xmasSensorInfo.Id.ToString("N");
            if (xmasSensorInfo is RTDCVDSensor)
            {
                RTDCVDSensor rtd = xmasSensorInfo as RTDCVDSensor;
                // RTD sensors carry R0 and the A, B, C coefficients straight across.
                RTDTechnicalIndicator rtdTi = new RTDTechnicalIndicator();
                rtdTi.R0 = rtd.R0;
                rtdTi.a = rtd.A;
                rtdTi.b = rtd.B;
                rtdTi.c = rtd.C;
                rtdTi.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                rtdTi.InterfaceID = typeof(ICVDSensor).Name;
                calSensorInfo.TechnicalIndicator = rtdTi;
                calSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                return calSensorInfo;
            }
            if(xmasSensorInfo is SPRTSensor)
            {
                SPRTSensor sprt = xmasSensorInfo as SPRTSensor;
                // SPRT sensors carry Rtp and the a, b, c, a4, b4 coefficients straight across.
                SPRTTechnicalIndicator sprtTi = new SPRTTechnicalIndicator();
                sprtTi.Rtp =  sprt.Rtp;
                sprtTi.a = sprt.a;
                sprtTi.b =  sprt.b;
                sprtTi.c =  sprt.c;
                sprtTi.a4 =  sprt.a4;
                sprtTi.b4 =  sprt.b4; 
                sprtTi.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                sprtTi.InterfaceID = typeof(IPlatinumThermalResistance).Name;

                calSensorInfo.TechnicalIndicator = sprtTi;
                calSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                return calSensorInfo;
            }
            if (xmasSensorInfo is TCSStandardSensor)
            {
                TCSStandardSensor tcs = xmasSensorInfo as TCSStandardSensor;
                var stcTi = new STCTechnicalIndicator();
                // An S-type standard sensor with no parameter type cannot be mapped and gives
                // null.
                if (tcs.ParamType == StandardTCType.None)
                    return null;
                try
                {
                    // Parameters are read by position, not by key: index 0 is zinc, index 1 is
                    // aluminum or antimony, index 2 is copper. Fewer than three entries throws,
                    // and the catch turns that into null.
                    List<KeyValuePair<double, double>> paramList = tcs.SensorParameter.ToList();
                    stcTi.Zinc = paramList[0].Value;
                    // For example, a GoldPlatinum sensor with values [z, x, c] sets Aluminum = x
                    // and Antimony = 0. Any other type sets Antimony = x and Aluminum = 0.
                    stcTi.Aluminum = tcs.ParamType == StandardTCType.GoldPlatinum ? paramList[1].Value : 0;
                    stcTi.Antimony = tcs.ParamType == StandardTCType.GoldPlatinum ? 0 : paramList[1].Value;
                    stcTi.Copper = paramList[2].Value;
                }
                catch
                {
                    return null;
                }
                stcTi.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                stcTi.InterfaceID = typeof(ISThermocouple).Name;
                calSensorInfo.TechnicalIndicator = stcTi;
                calSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                calSensorInfo.Name = tcs.Name;
                return calSensorInfo;
            }
            if (xmasSensorInfo is TCBStandardSensor)
            {
                TCBStandardSensor tcb = xmasSensorInfo as TCBStandardSensor;
                var btcTi = new BTCTechnicalIndicator();

                try
                {
                    // The five values go by position to C1100 through C1500. A list with fewer
                    // than five entries gives null through the catch.
                    List<KeyValuePair<double, double>> paramList = tcb.SensorParameter.ToList();
                    btcTi.C1100 = paramList[0].Value;
                    btcTi.C1200 = paramList[1].Value;
                    btcTi.C1300 = paramList[2].Value;
                    btcTi.C1400 = paramList[3].Value;
                    btcTi.C1500 = paramList[4].Value;

                }
                catch
                {
                    return null;

                }
                btcTi.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                btcTi.InterfaceID = typeof(IBThermocouple).Name;
                calSensorInfo.TechnicalIndicator = btcTi;
                calSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                calSensorInfo.Name = tcb.Name;
                return calSensorInfo;
            }
            // Sensor kinds other than RTD-CVD, SPRT, S and B thermocouple fall through to here.
            // Callers such as SensorInfoToLabDevice then give null for those kinds and for the
            // early returns above.
            return null;
        }

        /// <summary>
        /// Wire4 and Wire3 map to their matching RTD wire types; any other wire value, including
        /// undefined ones, becomes Wire2.
        /// </summary>
        public static DomainModel.Temperatures.RTDWireType WireConvert(Task.Types.Wire wire)
        {
            DomainModel.Temperatures.RTDWireType wireType;
            if (wire == Task.Types.Wire.Wire4)
                wireType = DomainModel.Temperatures.RTDWireType.Wire4;
            else if (wire == Task.Types.Wire.Wire3)
                wireType = DomainModel.Temperatures.RTDWireType.Wire3;
            else
                wireType = DomainModel.Temperatures.RTDWireType.Wire2;
            return wireType;
        }
    }
}
