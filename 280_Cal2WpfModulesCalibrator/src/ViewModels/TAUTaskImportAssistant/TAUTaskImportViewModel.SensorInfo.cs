/*
 * Turns sensor descriptions from two sources into the calibrator's own sensor and lab-device
 * objects, using two static tables that map thermocouple letter codes and TAU switch categories to
 * integer codes. GeSensorInfo_TF takes "name,serial" strings and resolves each one to a LabDevice:
 * first from the device store by serial number, then from stored sensor info by name, and finally
 * from a matching temperature converter's defaults. ConvertSensorInfo maps a TAU
 * communication-layer sensor object onto a TemperatureSensorInfo, choosing a technical-indicator
 * type from the runtime sensor class. Both methods fill a TechnicalIndicator with a range and, for
 * most sensor kinds, an InterfaceID.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Core;
using Selbera.Comm.Data.TAU;
using Selbera.Comm.Devices.TAU;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant.Data;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using TemperatureSensorInfo = Cal2.Device.Base.TemperatureSensorInfo;
using Convert = System.Convert;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant
{
    /// <summary>
    ///   TAU量测数据导入界面的VM
    /// </summary>
    public partial class TAUTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 0. 字段定义，私有方法定义

        /// <summary>
        ///   热电偶类型与分度号类型的对应关系
        /// </summary>
        public static readonly Dictionary<string, int> TC_TYPE_ACL_DICTIONARY = new Dictionary<string, int>
            {
                {"A", 20011001},
                {"B", 20000003},
                {"C", 20011002},
                {"D", 20011003},
                {"E", 20010003},
                {"G", 20011004},
                {"J", 20010004},
                {"K", 20010001},
                {"L", 20011005},
                {"LR", 20011006},
                {"N", 20010002},
                {"R", 20000002},
                {"S", 20000001},
                {"T", 20010005},
                {"U", 20011007}
            };

        /// <summary>
        ///   电偶开关类型与开关分度号的对应关系
        /// </summary>
        public static readonly Dictionary<Selbera.Comm.Data.TAU.SwitchCategory, int> SWITCH_TYPE_ACL_DICTIONARY = new Dictionary<Selbera.Comm.Data.TAU.SwitchCategory, int>
                {
                    {Selbera.Comm.Data.TAU.SwitchCategory.Switch125V, 22000010},
                    {Selbera.Comm.Data.TAU.SwitchCategory.Switch25V, 22000020},
                    {Selbera.Comm.Data.TAU.SwitchCategory.Offset10mv, 22000030}
                };


        /// <summary>
        /// Builds one entry per input string, in input order, with a null placeholder for each
        /// empty string. Other strings add an entry only when a LabDevice is found or created, so a
        /// string that yields no device adds nothing.
        /// </summary>
        private List<LabDevice> GeSensorInfo_TF(List<string> sensorInfos)
        {
            List<LabDevice> devices = new List<LabDevice>();
            foreach (string sensorInfo in sensorInfos)
            {
                if (string.IsNullOrEmpty(sensorInfo))
                {
                    devices.Add(null);
                    continue;
                }
                // Only the first two comma-separated fields are read: the sensor name, then the
                // serial number. "Pt100,12345" gives name "Pt100" and serial "12345"; "Pt100"
                // alone gives a null serial, and the serial lookup is skipped.
                string[] infos = sensorInfo.Split(new char[] { ',' });

                LabDevice labDevice = null;

                string sensorName = infos.FirstOrDefault();
                string sensorSN = infos.Length > 1 ? infos[1] : null;

                if (!string.IsNullOrEmpty(sensorSN))
                {
                    // A device already stored under this serial number is reused as is and takes
                    // precedence over any name-based lookup below.
                    labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(infos[1]);
                }
                if (labDevice != null)
                {
                    devices.Add(labDevice);
                }
                else
                {
                    // Serial lookup failed or there was no serial, so stored sensor info is
                    // searched by name and serial.
                    TemperatureSensorInfo sensorInfoEntity = GeSensorInfoBySensorName(sensorName, sensorSN);
                    if (sensorInfoEntity == null)
                    {
                        //如果按设备名称无法找到传感器信息，
                        //则去查看是否有对应的converter，有则创建sensorInfoEntit，并设置其技术指标
                        //如果SN号和名称也不对应相关的converter，就直接创建LabDevice忽略掉。
                        var converter = TSensorConverterHelper.GetAllConversions().FirstOrDefault(t =>
                                           t.Name == sensorName || t.Name == sensorSN);

                        // The converter is matched when its Name equals either the sensor name or
                        // the serial number, and the first such converter is used.
                        if (converter != null)
                        {
                            TSensorTechnicalIndicator tchIndicator = null;
                            //如果是铂电阻转换器
                            if (converter is PtRTDConverterBase)
                            {
                                // For platinum RTD converters the range and the R0, a, b and c
                                // coefficients come from the converter's default conversion
                                // arguments.
                                tchIndicator = new RTDTechnicalIndicator();
                                var conversionArgs = converter.GetSensorDefaultArgs() as RTDConversionArgs;
                                tchIndicator.Range = new TemperatureRange(conversionArgs.TMin, conversionArgs.TMax, conversionArgs.TUnit);
                                (tchIndicator as RTDTechnicalIndicator).R0 = conversionArgs.R0;
                                (tchIndicator as RTDTechnicalIndicator).a = conversionArgs.a;
                                (tchIndicator as RTDTechnicalIndicator).b = conversionArgs.b;
                                (tchIndicator as RTDTechnicalIndicator).c = conversionArgs.c;
                            }
                            //如果是标准铂电阻转换器
                            else if (converter is SPRTConverter)
                            {
                                // SPRT converters carry no default arguments here; the indicator
                                // gets a fixed range of -200 to 420 °C, four-wire connection and
                                // fixed low- and high-range types.
                                tchIndicator = new SPRTTechnicalIndicator();
                                (tchIndicator as SPRTTechnicalIndicator).Range = new TemperatureRange(-200, 420, TemperatureUnit.C);
                                (tchIndicator as SPRTTechnicalIndicator).WireType = RTDWireType.Wire4;
                                (tchIndicator as SPRTTechnicalIndicator).LRType = SPRT_LR_Type.WZPB2_80;
                                (tchIndicator as SPRTTechnicalIndicator).HRType = SPRT_HR_Type.HITT;
                            }
                            //如果是热电偶转换器
                            else if (converter is TC_S_Converter)
                            {
                                // S-type thermocouple converters get a fixed range of -50 to
                                // 1768.1 °C and no other coefficients.
                                tchIndicator = new STCTechnicalIndicator();
                                (tchIndicator as STCTechnicalIndicator).Range = new TemperatureRange(-50, 1768.1, TemperatureUnit.C);
                            }
                            //如果是热电偶转换器
                            else if (converter is TC_B_Converter)
                            {
                                // B-type thermocouple converters get a fixed range of 0 to 1820
                                // °C.
                                tchIndicator = new BTCTechnicalIndicator();
                                (tchIndicator as BTCTechnicalIndicator).Range = new TemperatureRange(0, 1820, TemperatureUnit.C);
                            }
                            // Stays null when the matched converter is none of the four handled
                            // kinds, in which case sensorInfoEntity also stays null.
                            if (tchIndicator != null)
                            {
                                // The interface name is chosen by indicator type: SPRT gives
                                // IPlatinumThermalResistance, RTD gives ICVDSensor, and every
                                // other indicator built above, the B-type one included, gives
                                // ISThermocouple.
                                tchIndicator.InterfaceID = tchIndicator is SPRTTechnicalIndicator ? typeof(IPlatinumThermalResistance).Name : tchIndicator is RTDTechnicalIndicator ? typeof(ICVDSensor).Name : typeof(ISThermocouple).Name;
                                sensorInfoEntity = new TemperatureSensorInfo
                                {
                                    TechnicalIndicator = tchIndicator
                                };
                            }
                        }
                        // sensorInfoEntity may still be null here when no converter matched; the
                        // result is added only if the factory returns a device. A device built on
                        // this path is added to the list but not saved.
                        labDevice = LabDevice.CreateInstanceFromTemperatureSensorInfo(sensorInfoEntity);
                        if (labDevice != null)
                        {
                            devices.Add(labDevice);
                        }
                    }
                    else
                    {
                        // Sensor info was found by name, so the new device is both saved through
                        // LabDeviceDAO and added to the list; a later run can then find it by
                        // serial number.
                        labDevice = LabDevice.CreateInstanceFromTemperatureSensorInfo(sensorInfoEntity);
                        if (labDevice != null)
                        {
                            LabDeviceDAO.Save(labDevice);
                            devices.Add(labDevice);
                        }
                    }
                }
            }
            // Callers should expect null entries for empty input strings.
            return devices;
        }

        #endregion

        #region 2. 与TAUDataReader相关的工具方法

        /// <summary>
        ///   转换XMAS11 Comm的温度传感器信息 到 Cal2.Device.Base.TemperatureSensorInfo
        /// </summary>
        /// <param name="xmasSensorInfo"> SELBERA Comm的温度传感器信息 TemperatureSensorInfo </param>
        /// <returns> Cal2.Device.Base.TemperatureSensorInfo </returns>
        public static TemperatureSensorInfo ConvertSensorInfo(Selbera.Comm.Devices.TAU.TemperatureSensorInfo xmasSensorInfo)
        {
            // A null input gives a null result, with no exception.
            if (xmasSensorInfo == null) return null;

            // Dates, serial number, name and Id are copied for every sensor kind before the
            // type-specific indicator is chosen.
            TemperatureSensorInfo tSensorInfo = new TemperatureSensorInfo
                                                    {
                                                        DueDate = xmasSensorInfo.NextCalDate,
                                                        CalDate = xmasSensorInfo.CalibrateDate,
                                                        SerialNumber = xmasSensorInfo.SN,
                                                        Name = xmasSensorInfo.Name,
                                                        Id = xmasSensorInfo.Id.ToString("N"),
                                                    };

            // The type tests run in order and the first match wins; a sensor of no listed type
            // falls through to the final return of null.
            if (xmasSensorInfo is RTDCVDSensor)
            {
                RTDCVDSensor cvdSensorInfo = xmasSensorInfo as RTDCVDSensor;

                RTDTechnicalIndicator technicalIndicator = new RTDTechnicalIndicator();

                // A CVD sensor supplies its own R0 and A, B, C coefficients, which are copied
                // straight into the RTD indicator.
                technicalIndicator.R0 = cvdSensorInfo.R0; ;
                technicalIndicator.a = cvdSensorInfo.A;
                technicalIndicator.b = cvdSensorInfo.B;
                technicalIndicator.c = cvdSensorInfo.C;

                // Every branch builds the range from the sensor's own TMin and TMax and the unit
                // parsed from its unit id, and sets IsSmartSensor from the sensor's IsReadOnly
                // flag.
                technicalIndicator.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                technicalIndicator.InterfaceID = typeof(ICVDSensor).Name;
                tSensorInfo.TechnicalIndicator = technicalIndicator;
                tSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;

                tSensorInfo.Name = ((RTDCVDSensor)cvdSensorInfo).Name;
                return tSensorInfo;
            }
            else if (xmasSensorInfo is RTDSensor)
            {
                // A plain RTD sensor names only a base sensor type, so its coefficients are taken
                // from a converter rather than from the sensor.
                RTDSensor rtdXmasSensor = xmasSensorInfo as RTDSensor;

                RTDTechnicalIndicator technicalIndicator = new RTDTechnicalIndicator();
                // The base sensor's UUT type id is found by matching BaseSensorName against the
                // sub-types of UUT type 200200; that id selects the RTD converter whose default
                // arguments provide R0, a, b and c.
                var subUUTTypeList = UUTTypeHelper.GetUUTType(200200).SubUUTTypeList;
                int baseSensorUUTTypeID = subUUTTypeList.FirstOrDefault(t => t.Name == rtdXmasSensor.BaseSensorName).UUTTypeID;
                RTDConverterBase rTDConverter = TSensorConverterHelper.GetRTDConversion(baseSensorUUTTypeID);
                RTDConversionArgs arg = rTDConverter.GetSensorDefaultArgs() as RTDConversionArgs;

                technicalIndicator.R0 = arg.R0;
                technicalIndicator.a = arg.a;
                technicalIndicator.b = arg.b;
                technicalIndicator.c = arg.c;

                // The range still comes from the TAU sensor, not from the converter defaults.
                technicalIndicator.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                technicalIndicator.InterfaceID = typeof(ICVDSensor).Name;
                tSensorInfo.TechnicalIndicator = technicalIndicator;
                tSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;

                tSensorInfo.Name = rtdXmasSensor.Name;
                return tSensorInfo;
            }
            else if (xmasSensorInfo is SPRTSensor)
            {
                SPRTSensor sprtXmasSensor = xmasSensorInfo as SPRTSensor;

                SPRTTechnicalIndicator technicalIndicator = new SPRTTechnicalIndicator();

                // The SPRT's Rtp and its a, b, c, a4 and b4 coefficients are copied one to one.
                technicalIndicator.Rtp = sprtXmasSensor.Rtp;
                technicalIndicator.a = sprtXmasSensor.a;
                technicalIndicator.b = sprtXmasSensor.b;
                technicalIndicator.c = sprtXmasSensor.c;
                technicalIndicator.a4 = sprtXmasSensor.a4;
                technicalIndicator.b4 = sprtXmasSensor.b4;
                // A low-range type of 2 is mapped to Others; any other value is parsed from its
                // numeric text, so it becomes the SPRT_LR_Type member with that underlying number.
                // The high-range type is parsed the same way with no special case.
                if (sprtXmasSensor.LRType == 2) technicalIndicator.LRType = SPRT_LR_Type.Others;
                else technicalIndicator.LRType = (SPRT_LR_Type)Enum.Parse(typeof(SPRT_LR_Type), sprtXmasSensor.LRType.ToString());
                technicalIndicator.HRType = (SPRT_HR_Type)Enum.Parse(typeof(SPRT_HR_Type), sprtXmasSensor.HRType.ToString());
                technicalIndicator.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                technicalIndicator.InterfaceID = typeof(IPlatinumThermalResistance).Name;
                tSensorInfo.TechnicalIndicator = technicalIndicator;
                tSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;

                tSensorInfo.Name = ((SPRTSensor)sprtXmasSensor).Name;
                return tSensorInfo;
            }
            else if (xmasSensorInfo is TCSStandardSensor)
            {
                TCSStandardSensor tcsStandardXmasSensor = xmasSensorInfo as TCSStandardSensor;

                STCTechnicalIndicator technicalIndicator = new STCTechnicalIndicator();
                // An S-type parameter set makes the whole conversion return null.
                if (tcsStandardXmasSensor.ParamType == StandardTCType.SType) return null;
                try
                {
                    // Parameters are read by position: index 0 is zinc, index 1 is aluminium for
                    // R-type sets or antimony for other types, and index 2 is copper. For an
                    // R-type list [z, x, y] this gives Zinc z, Aluminum x, Antimony 0 and Copper
                    // y.
                    var paraCol = ((TCSStandardSensor)tcsStandardXmasSensor).SensorParameter.ToList();
                    technicalIndicator.Zinc = paraCol[0].Value;
                    technicalIndicator.Aluminum = tcsStandardXmasSensor.ParamType == StandardTCType.RType ? paraCol[1].Value : 0;
                    technicalIndicator.Antimony = tcsStandardXmasSensor.ParamType == StandardTCType.RType ? 0 : paraCol[1].Value;
                    technicalIndicator.Copper = paraCol[2].Value;
                }
                catch
                {
                    // Any exception while reading the parameters, such as a list with fewer than
                    // three entries, makes the whole conversion return null rather than produce a
                    // partly filled indicator.
                    return null;
                }
                technicalIndicator.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                technicalIndicator.InterfaceID = typeof(ISThermocouple).Name;
                tSensorInfo.TechnicalIndicator = technicalIndicator;
                tSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;

                tSensorInfo.Name = ((TCSStandardSensor)tcsStandardXmasSensor).Name;
                return tSensorInfo;
            }
            else if (xmasSensorInfo is TCBStandardSensor)
            {
                TCBStandardSensor tcbStandardXmasSensor = xmasSensorInfo as TCBStandardSensor;

                BTCTechnicalIndicator technicalIndicator = new BTCTechnicalIndicator();
                try
                {
                    // Five positional parameters fill the C1100 to C1500 values, in that order:
                    // index 0 gives C1100 and index 4 gives C1500.
                    var paraCol = ((TCBStandardSensor)tcbStandardXmasSensor).SensorParameter.ToList();
                    technicalIndicator.C1100 = paraCol[0].Value;
                    technicalIndicator.C1200 = paraCol[1].Value;
                    technicalIndicator.C1300 = paraCol[2].Value;
                    technicalIndicator.C1400 = paraCol[3].Value;
                    technicalIndicator.C1500 = paraCol[4].Value;
                }
                catch
                {
                    // A list shorter than five entries makes the indexing throw, and the
                    // conversion then returns null.
                    return null;
                }

                technicalIndicator.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                // The B-type thermocouple uses IBThermocouple as its interface name.
                technicalIndicator.InterfaceID = typeof(IBThermocouple).Name;
                tSensorInfo.TechnicalIndicator = technicalIndicator;
                tSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;

                tSensorInfo.Name = tcbStandardXmasSensor.Name;
                return tSensorInfo;
            }
            else if (xmasSensorInfo is NTCSensor)
            {
                NTCSensor ntcSensorInfo = xmasSensorInfo as NTCSensor;

                // A B-parameter NTC thermistor is recorded as NTC with IsSteinhartHart false, and
                // stores B, the reference resistance Rn and the reference temperature Tn.
                ThermistorThermometerIndicator technicalIndicator = new ThermistorThermometerIndicator();
                technicalIndicator.IsNTC = true;
                technicalIndicator.IsSteinhartHart = false;

                technicalIndicator.Bp = ntcSensorInfo.B;
                technicalIndicator.Rtn = ntcSensorInfo.Rn;
                technicalIndicator.Tn = ntcSensorInfo.Tn;

                // No InterfaceID is assigned in this branch.
                technicalIndicator.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));

                tSensorInfo.TechnicalIndicator = technicalIndicator;
                tSensorInfo.Name = ((NTCSensor)ntcSensorInfo).Name;
                tSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                return tSensorInfo;
            }
            else if (xmasSensorInfo is NTC_SH2Sensor)
            {
                NTC_SH2Sensor ntcSensorInfo = xmasSensorInfo as NTC_SH2Sensor;

                // Marked as NTC with IsSteinhartHart true; the sensor's a, b and c go into
                // ParameterA, ParameterB and ParameterC instead of the B, Rn and Tn values of the
                // branch above.
                ThermistorThermometerIndicator technicalIndicator = new ThermistorThermometerIndicator();
                technicalIndicator.IsNTC = true;
                technicalIndicator.IsSteinhartHart = true;

                technicalIndicator.ParameterA = ntcSensorInfo.a;
                technicalIndicator.ParameterB = ntcSensorInfo.b;
                technicalIndicator.ParameterC = ntcSensorInfo.c;

                technicalIndicator.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));

                tSensorInfo.TechnicalIndicator = technicalIndicator;
                tSensorInfo.Name = ntcSensorInfo.Name;
                tSensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                return tSensorInfo;
            }

            // Reached by any sensor type not tested above; callers get null, the same result as
            // for a null input.
            return null;
        }



        #endregion
    }
}
