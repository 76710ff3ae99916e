/*
 * Converts calibrator data into this application's domain types and deletes records on the
 * connected calibrator. Sensor records read from the device go through ConvertSensorInfo into a
 * TemperatureSensorInfo, which SensorInfoToLabDevice then matches to an existing LabDevice or
 * turns into a new one. Two switch tables map instrument categories and UUT type ids in both
 * directions. The delete methods send the chosen ids to DeviceInstance and rebuild the bound
 * collection on the dispatcher only after the device accepts the request. The two user commands
 * close DeviceInstance when they finish, whether or not anything was deleted.
 */
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ATC.Task;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Types;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    public partial class PCBTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Finds the lab device for a calibrator sensor or builds a new one, and sets isNew to say
        /// which. The context is disposed before returning, so nothing is saved here and the caller
        /// must persist the returned entity. A sensor that cannot be converted gives null.
        /// </summary>
        public LabDevice SensorInfoToLabDevice(Selbera.Comm.Devices.PCB.Data.TemperatureSensorInfo sensorInfo, out bool isNew)
        {
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                // isNew is an out parameter, so it must be set before the early null return below.
                isNew = false;
                //TemperatureSensorInfo to LabDevice
                TemperatureSensorInfo devSensor = ConvertSensorInfo(sensorInfo);
                if (devSensor == null)
                    return null;
                // Two id forms are matched. One is the plain ToString of the device id. The other
                // is the form from PCBDataBase.GetACalGUID. A new device is always stored with the
                // second form.
                string atcsSensorGUID = sensorInfo.Id.ToString();
                string atcsSensorIDStr = PCBDataBase.GetACalGUID(sensorInfo.Id);
                LabDevice sensorLabdevice = c.LabDevices.FirstOrDefault(t => t.DeviceID.Equals(atcsSensorGUID) || t.DeviceID.Equals(atcsSensorIDStr));
                if (sensorLabdevice != null)
                {
                    // An existing device keeps its DeviceID. Only its sensor data and update time
                    // are refreshed.
                    sensorLabdevice.UpdateTemperatureSensorInfo(devSensor);
                    sensorLabdevice.UpdateDate = DateTime.Now;
                }
                else
                {
                    isNew = true;
                    sensorLabdevice = LabDevice.CreateInstanceFromTemperatureSensorInfo(devSensor);
                    sensorLabdevice.DeviceID = atcsSensorIDStr;
                }
                return sensorLabdevice;
            }
        }

        /// <summary>
        /// Maps a UUT type id back to an instrument category. For every category except φEMF, this
        /// reverses GetACalUUTType(InstrumentCategory); for example, 210060 gives
        /// TransformerWindingThermometer. The generic thermocouple id 200088 is not listed, so it
        /// falls to Unknow. The two refined thermocouple ids, 200000 and 200100, both give φEMF.
        /// </summary>
        public static InstrumentCategory GetT01InstrumentCategory(UUTType uutType)
        {
            switch (uutType.UUTTypeID)
            {
                // 200000 and 200100 are the ids that GetACalUUTType(DIInstrument) gives after it
                // refines a thermocouple.
                case 200000:
                case 200100:
                    return InstrumentCategory.φEMF;
                case 200200:
                    return InstrumentCategory.RP;
                case 200400:
                    return InstrumentCategory.RT;
                case 210000:
                    return InstrumentCategory.ThermometerWithExpansionMethod;
                case 210010:
                    return InstrumentCategory.ThermometersOfManometricType;
                case 210020:
                    return InstrumentCategory.BITypeThermometer;
                case 210030:
                    return InstrumentCategory.SurfaceThermometer;
                case 210040:
                    return InstrumentCategory.DigitalIndicationThermometers;
                case 210060:
                    return InstrumentCategory.TransformerWindingThermometer;
                case 220000:
                    return InstrumentCategory.ThermalIndicatorOrController;
                case 220010:
                    return InstrumentCategory.TemperatureTransmitter;
                case 220020:
                    return InstrumentCategory.TemperatureSwitch;
                // Any id not listed, including 0 from an unknown category, gives Unknow.
                default:
                    return InstrumentCategory.Unknow;
            }
        }

        /// <summary>
        /// Builds the UUT type from the instrument's category. A thermocouple type is then split
        /// into one of two ids depending on its TC type.
        /// </summary>
        public static UUTType GetACalUUTType(DIInstrument dIInstrument)
        {
            UUTType type = GetACalUUTType(dIInstrument.Category);
            // 200088 is the id that GetACalUUTType(InstrumentCategory) gives for φEMF.
            if (type.UUTTypeID == 200088) //温度仪表-热电偶
            {
                //-12 -1 -11 是特殊情况
                var tc = dIInstrument as Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments.DIInstrumentTC;
                // S, R and B are the TC types that select the 200000 branch. Every other TC type
                // selects 200100.
                List<TCType> workNobleMetalTcTypes = new List<TCType>() { TCType.S, TCType.R, TCType.B};

                // An instrument with category φEMF that is not a DIInstrumentTC gives a null tc,
                // so it also takes the 200100 branch.
                if (tc != null && workNobleMetalTcTypes.Contains(tc.TCType))
                {
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_WORKINGNOBLEMETALTHERMOCOUPLES");
                    type.UUTTypeID = 200000;
                }
                else
                {
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_WORKINGBASEMETALTHERMOCOUPLES");
                    type.UUTTypeID = 200100;
                }
            }
            return type;
        }

        /// <summary>
        /// Returns a new UUTType on each call. ClassID is always 200. Name is a localized string,
        /// and UUTTypeID is a fixed id per category.
        /// </summary>
        public static UUTType GetACalUUTType(InstrumentCategory category)
        {
            UUTType type = new UUTType() { ClassID = 200 };
            switch (category)
            {
                case InstrumentCategory.φEMF:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMOCOUPLES");
                    type.UUTTypeID = 200088;
                    break;
                case InstrumentCategory.RP:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDUSTRYPLATINUMANDCOPPERRESISTANCETHERMOMETERS");
                    type.UUTTypeID = 200200;
                    break;
                case InstrumentCategory.RT:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMISTORS");
                    type.UUTTypeID = 200400;
                    break;
                case InstrumentCategory.BITypeThermometer:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS");
                    type.UUTTypeID = 210020;
                    break;
                case InstrumentCategory.DigitalIndicationThermometers:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL_THERMOMETER");
                    type.UUTTypeID = 210040;
                    break;
                case InstrumentCategory.TemperatureTransmitter:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURETRANSMITTER");
                    type.UUTTypeID = 220010;
                    break;
                case InstrumentCategory.ThermometersOfManometricType:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS");
                    type.UUTTypeID = 210010;
                    break;
                case InstrumentCategory.ThermometerWithExpansionMethod:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LIQUID-IN-GLASSTHERMOMETERS");
                    type.UUTTypeID = 210000;
                    break;
                case InstrumentCategory.SurfaceThermometer:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SURFACETHERMOMETERS");
                    type.UUTTypeID = 210030;
                    break;
                case InstrumentCategory.TemperatureSwitch:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURESWITCH");
                    type.UUTTypeID = 220020;
                    break;
                case InstrumentCategory.ThermalIndicatorOrController:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATUREINDICATIONCONTROLLER");
                    type.UUTTypeID = 220000;
                    break;
                case InstrumentCategory.TransformerWindingThermometer:
                    type.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS");
                    type.UUTTypeID = 210060;
                    break;
                // Categories not listed here, Unknow among them, get id 0 and the localized
                // unknown name.
                default:
                    type.UUTTypeID = 0;
                    type.Name = LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN");
                    break;
            }
            return type;
        }

        /// <summary>
        /// Deletes every record in the list currently being queried, after the user confirms.
        /// deleteAll is true, so the selection is ignored.
        /// </summary>
        private void ClearData()
        {
            try
            {
                if (DeviceInstance != null)
                {
                    string titleStr = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    string msgStr = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE");
                    if (ACalMessageBox.ShowQuestion(titleStr, msgStr) == System.Windows.MessageBoxResult.Yes)
                    {
                        // Only the first true flag is acted on, in this order: test results, then
                        // DUTs, then reference sensors.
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
                // A failed delete is reported through ExceptionHelper rather than thrown. The
                // device is still closed in the finally block.
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                // The device connection is closed after every call, even when the user answers No.
                if (DeviceInstance != null)
                    DeviceInstance.Close();
            }
        }

        /// <summary>
        /// Same flow as ClearData, but passes false so that only the rows marked IsSelected are
        /// deleted.
        /// </summary>
        private void DeleteData()
        {
            try
            {
                if (DeviceInstance != null)
                {
                    if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") == System.Windows.MessageBoxResult.Yes)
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
                if (DeviceInstance != null)
                    DeviceInstance.Close();
            }
        }

        /// <summary>
        /// Picks the delete call from the runtime type of the first item. Every item is then cast
        /// to that type. An empty list matches no branch and does nothing.
        /// </summary>
        private void DeleteTestResult(List<PCBDataBase> datas)
        {
            List<string> idList = new List<string>();
            iResponse response = null;
            if (datas.FirstOrDefault() is PCBTestResult)
            {
                idList = datas.Select(t => (t as PCBTestResult).ResultID).ToList();

                // Test results and DUTs are sent as an id array. Reference sensors are sent below
                // as one comma-joined string.
                response = DeviceInstance.DeleteResults(new List<string>(idList).ToArray());
                // The local collection changes only when the device returns a response that
                // reports IsCorrect.
                if (response != null && response.IsCorrect)
                {
                    // The replacement collection is built on the dispatcher because the property
                    // is bound to the UI. It keeps every item whose id was not deleted.
                    DispatcherInvoke(() =>
                        {
                            var items = TestResults.Where(t =>
                                {
                                    return !idList.Contains(t.ResultID);
                                });
                            TestResults = new ObservableCollection<PCBTestResult>(items);
                        });
                    RefreshTestResults();
                }
            }
            else if (datas.FirstOrDefault() is PCBDUTData)
            {
                idList = datas.Select(t => (t as PCBDUTData).DeviceID).ToList();
                response = DeviceInstance.DeleteInstruments(new List<string>(idList).ToArray());

                if (response != null && response.IsCorrect)
                {
                    DispatcherInvoke(() =>
                        {
                            var items = DutList.Where(t =>
                                {
                                    return !idList.Contains(t.DeviceID);
                                });
                            DutList = new ObservableCollection<PCBDUTData>(items);
                        });
                    RefreshDutData();
                }
            }
            else if (datas.FirstOrDefault() is PCBRefTempSensor)
            {
                idList = datas.Select(t => (t as PCBRefTempSensor).DeviceID).ToList();
                response = DeviceInstance.SensorInfoDelete(string.Join(",", idList));
                if (response != null && response.IsCorrect)
                {
                    DispatcherInvoke(() =>
                        {
                            var items = RefTempSensorList.Where(t =>
                                {
                                    return !idList.Contains(t.DeviceID);
                                });
                            RefTempSensorList = new ObservableCollection<PCBRefTempSensor>(items);
                        });
                    RefreshTemperatureSensorData();
                }
            }
        }

        /// <summary>
        /// Sends the ids of the selected test results, or of all test results when deleteAll is
        /// true, to the device. On success it rebuilds TestResults without them and refreshes.
        /// </summary>
        private void DeleteTestResult(bool deleteAll)
        {
            IEnumerable<string> idList;
            if (!deleteAll)
            {
                // idList is a deferred query over TestResults. It is first run when copied into
                // the array below.
                idList = TestResults.Where(t => t.IsSelected).Select(t => t.ResultID);
            }
            else
            {
                idList = TestResults.Select(t => t.ResultID);
            }
            iResponse response = DeviceInstance.DeleteResults(new List<string>(idList).ToArray());
            if (response.IsCorrect)
            {
                DispatcherInvoke(() =>
                    {
                        // idList is run again here, against the old TestResults. The
                        // ObservableCollection constructor reads every item before the property is
                        // replaced, so both runs see the same items.
                        var items = TestResults.Where(t =>
                            {
                                return !idList.Contains(t.ResultID);
                            });
                        TestResults = new ObservableCollection<PCBTestResult>(items);
                    });
                RefreshTestResults();
            }
        }

        /// <summary>
        /// Same pattern as DeleteTestResult, applied to DutList and keyed by DeviceID through
        /// DeleteInstruments.
        /// </summary>
        private void DeleteDutList(bool deleteAll)
        {
            IEnumerable<string> idList;
            if (!deleteAll)
            {
                idList = DutList.Where(t => t.IsSelected).Select(t => t.DeviceID);
            }
            else
            {
                idList = DutList.Select(t => t.DeviceID);
            }
            iResponse response = DeviceInstance.DeleteInstruments(new List<string>(idList).ToArray());
            if (response.IsCorrect)
            {
                DispatcherInvoke(() =>
                    {
                        var items = DutList.Where(t =>
                            {
                                return !idList.Contains(t.DeviceID);
                            });
                        DutList = new ObservableCollection<PCBDUTData>(items);
                    });
                RefreshDutData();
            }
        }

        /// <summary>
        /// Same pattern, applied to RefTempSensorList. The ids go to SensorInfoDelete as one
        /// comma-separated string; for example, ids "A" and "B" become "A,B".
        /// </summary>
        private void DeleteRefSensorList(bool deleteAll)
        {
            IEnumerable<string> idList;
            if (!deleteAll)
            {
                idList = RefTempSensorList.Where(t => t.IsSelected).Select(t => t.DeviceID);
            }
            else
            {
                idList = RefTempSensorList.Select(t => t.DeviceID);
            }
            iResponse response = DeviceInstance.SensorInfoDelete(string.Join(",",idList));
            if (response.IsCorrect)
            {
                DispatcherInvoke(() =>
                {
                    var items = RefTempSensorList.Where(t =>
                    {
                        return !idList.Contains(t.DeviceID);
                    });
                    RefTempSensorList = new ObservableCollection<PCBRefTempSensor>(items);
                });
                RefreshTemperatureSensorData();
            }
        }

        /// <summary>
        /// Always returns false, whatever string is passed.
        /// </summary>
        public static bool IsVersionTooLow(string versionStr)
        {
            return false;
        }

        /// <summary>
        /// Always true for this view model, so the calibrator query is offered.
        /// </summary>
        public override bool SupportQueryCalibratorData
        {
            get { return true; }
        }

        /// <summary>
        /// The query is handed to GetCalibratorData.
        /// </summary>
        public override void QueryCalibratorData()
        {
            GetCalibratorData();
        }

        /// <summary>
        /// Builds a new list of 11 UUT type ids on each get. Of the ids that GetACalUUTType can
        /// produce, 210030, 210060 and 200088 are not in it. The property is virtual so a derived
        /// view model can supply its own set.
        /// </summary>
        public virtual List<int> TASK_TYPE_IDS { 
            get { return new List<int> { 200200, 200100, 200000, 200400,
                                            220010, 220000, 220020,
                                            210000, 210020, 210010, 210040 }; } 
        }

        /// <summary>
        /// Returns a new list of four fixed id strings on each get, so a caller that changes the
        /// list does not affect later reads.
        /// </summary>
        public virtual List<string> REFERENCE_TYPE_IDS
        {
            get
            {
                List<string> temperatures = new List<string>(){"0F15ADB1334C4F56A00144ADF5F5079A",
                                                               "8647FFF6537145499AEDA8238BDF37F5",
                                                               "00475EDF9FB3470C8DC814A30593924B",
                                                               "89852FE28CE446F4AF03A4EFFDBD6D82"
                                                            };
                return temperatures;
            }
        }

        /// <summary>
        /// Maps a calibrator sensor record to TemperatureSensorInfo by its runtime type. The common
        /// fields are copied first. Each of four recognised types then attaches its own technical
        /// indicator, carrying the temperature range, the interface name and the smart-sensor flag.
        /// Any other type, or a parameter list too short for its type, gives null.
        /// </summary>
        public static TemperatureSensorInfo ConvertSensorInfo(Selbera.Comm.Devices.PCB.Data.TemperatureSensorInfo xmasSensorInfo)
        {
            TemperatureSensorInfo acalSensorInfo = new TemperatureSensorInfo();
            acalSensorInfo.DueDate = xmasSensorInfo.NextCalDate;
            acalSensorInfo.CalDate = (DateTime)xmasSensorInfo.CalibrateDate;
            acalSensorInfo.SerialNumber = xmasSensorInfo.SN;
            acalSensorInfo.Name = xmasSensorInfo.Name;
            // The "N" format gives the id as 32 digits without hyphens. This differs from the
            // plain ToString that SensorInfoToLabDevice uses for its lookup.
            acalSensorInfo.Id = xmasSensorInfo.Id.ToString("N");
            if (xmasSensorInfo is Selbera.Comm.Devices.PCB.Data.RTDCVDSensor)
            {
                var tempSensor = xmasSensorInfo as Selbera.Comm.Devices.PCB.Data.RTDCVDSensor;
                Cal2.MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator ti = new Cal2.MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator();
                ti.R0 = tempSensor.R0;
                ti.a = tempSensor.A;
                ti.b = tempSensor.B;
                ti.c = tempSensor.C;
                // The range comes from TMin and TMax in the unit that TemperatureUnitId parses to.
                ti.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Selbera.Domain.Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                // InterfaceID stores the interface's type name, here ICVDSensor, rather than the
                // type itself.
                ti.InterfaceID = typeof(ICVDSensor).Name;
                acalSensorInfo.TechnicalIndicator = ti;
                // TechnicalIndicator is the ti just assigned, so this sets the flag on ti.
                // IsReadOnly on the device record becomes IsSmartSensor.
                acalSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                return acalSensorInfo;
            }
            else if (xmasSensorInfo is Selbera.Comm.Devices.PCB.Data.SPRTSensor)
            {
                var tempSensor = xmasSensorInfo as Selbera.Comm.Devices.PCB.Data.SPRTSensor;
                SPRTTechnicalIndicator ti = new SPRTTechnicalIndicator();
                ti.Rtp = tempSensor.Rtp;
                ti.a = tempSensor.a;
                ti.b = tempSensor.b;
                ti.c = tempSensor.c;
                ti.a4 = tempSensor.a4;
                ti.b4 = tempSensor.b4;
                ti.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Selbera.Domain.Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                ti.InterfaceID = typeof(IPlatinumThermalResistance).Name;
                acalSensorInfo.TechnicalIndicator = ti;
                acalSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                return acalSensorInfo;
            }
            else if (xmasSensorInfo is Selbera.Comm.Devices.PCB.Data.TCSStandardSensor)
            {
                var tempSensor = xmasSensorInfo as Selbera.Comm.Devices.PCB.Data.TCSStandardSensor;
                STCTechnicalIndicator ti = new STCTechnicalIndicator();
                // A sensor whose ParamType is 某热电偶偶丝不匹配 gets no indicator and is rejected as null.
                if (tempSensor.ParamType == Selbera.Comm.Devices.PCB.Data.StandardTCType.某热电偶偶丝不匹配)
                    return null;
                try
                {
                    // Parameters are read by position and only their values are kept. Index 0 is
                    // Zinc, index 1 is Aluminum or Antimony, and index 2 is Copper.
                    List<KeyValuePair<double, double>> list = tempSensor.SensorParameter.ToList();
                    ti.Zinc = list[0].Value;
                    // When ParamType is 某经复核合格的热电偶丝1套, index 1 fills Aluminum and Antimony is 0.
                    // For any other type it is the other way round.
                    ti.Aluminum = tempSensor.ParamType == Selbera.Comm.Devices.PCB.Data.StandardTCType.某经复核合格的热电偶丝1套 ? list[1].Value : 0;
                    ti.Antimony = tempSensor.ParamType == Selbera.Comm.Devices.PCB.Data.StandardTCType.某经复核合格的热电偶丝1套 ? 0 : list[1].Value;
                    ti.Copper = list[2].Value;
                }
                catch
                {
                    return null;
                }
                ti.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Selbera.Domain.Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                ti.InterfaceID = typeof(ISThermocouple).Name;
                acalSensorInfo.TechnicalIndicator = ti;
                acalSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                acalSensorInfo.Name = tempSensor.Name;
                return acalSensorInfo;
            }
            else if (xmasSensorInfo is Selbera.Comm.Devices.PCB.Data.TCBStandardSensor)
            {
                var tempSensor = xmasSensorInfo as Selbera.Comm.Devices.PCB.Data.TCBStandardSensor;
                BTCTechnicalIndicator ti = new BTCTechnicalIndicator();
                try
                {
                    // Five values are needed, in order, for C1100 through C1500. A shorter list
                    // throws and the catch below returns null.
                    List<KeyValuePair<double, double>> list = tempSensor.SensorParameter.ToList();
                    ti.C1100 = list[0].Value;
                    ti.C1200 = list[1].Value;
                    ti.C1300 = list[2].Value;
                    ti.C1400 = list[3].Value;
                    ti.C1500 = list[4].Value;
                }
                catch
                {
                    return null;
                }
                ti.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Selbera.Domain.Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                ti.InterfaceID = typeof(IBThermocouple).Name;
                acalSensorInfo.TechnicalIndicator = ti;
                acalSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                acalSensorInfo.Name = tempSensor.Name;
                return acalSensorInfo;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Four maps to Wire4 and Three maps to Wire3. Every other Wire value maps to Wire2.
        /// </summary>
        public static Cal2.DomainModel.Temperatures.RTDWireType WireConvert(Selbera.Comm.Devices.ATC.Task.Types.Wire wire)
        {
            Cal2.DomainModel.Temperatures.RTDWireType re_wire;
            if (wire == Wire.Four)
                re_wire = Cal2.DomainModel.Temperatures.RTDWireType.Wire4;
            else if (wire == Wire.Three)
                re_wire = Cal2.DomainModel.Temperatures.RTDWireType.Wire3;
            else
                re_wire = Cal2.DomainModel.Temperatures.RTDWireType.Wire2;
            return re_wire;
        }
    }
}
