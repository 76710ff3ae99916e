/*
 * Translates temperature-sensor records between the device protocol's types and the application's
 * TemperatureSensorInfo, in both directions. The two static overloads read a device record and
 * choose the indicator by the runtime type of the sensor payload. A CVD resistance sensor becomes
 * an RTDTechnicalIndicator, an SPRT sensor becomes an SPRTTechnicalIndicator, and any other
 * payload gives null. The instance overload goes the other way: it builds a
 * TemperatureSensorInfoData whose payload, range and calibration span come from the application
 * record. The payload's read-only flag and the indicator's IsSmartSensor are mapped onto each
 * other in both directions.
 */
using System;
using Cal2.Device.Base;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Selbera.Comm.Devices.ATC.Data;
using RTDCVDSensor = Selbera.Comm.Devices.TCB_P.RTDCVDSensor;
using SPRTSensor = Selbera.Comm.Devices.TCB_P.SPRTSensor;
using TemperatureSensorInfoData = Selbera.Comm.Devices.TCB_P.TemperatureSensorInfoData;

namespace Cal2.Device.T01
{
    /// <summary>
    /// ATC设备的父类
    /// </summary>
    public partial class T01Base
    {
        #region ITemperatureSensor members


        #region Static Methods

        /// <summary>
        /// 将Xmas协议定义的传感器信息转换普通传感器信息
        /// </summary>
        /// <param name="xmasSensor"></param>
        /// <returns></returns>
        public static Cal2.Device.Base.TemperatureSensorInfo ConvertSensorInfo(TemperatureSensorInfoData xmasSensor, bool isExternalSensor)
        {
            Cal2.Device.Base.TemperatureSensorInfo sensor = new Cal2.Device.Base.TemperatureSensorInfo();

            // spInfo is the same object as Base64Data. It is dereferenced here, before any type
            // check, so the record must carry a payload.
            var spInfo = xmasSensor.Base64Data;

            sensor.DueDate = spInfo.NextCalDate;
            sensor.SerialNumber = xmasSensor.SerialNumber;
            sensor.Name = xmasSensor.Name;

            Guid tempGuid;
            if (Guid.TryParse(xmasSensor.ID, out tempGuid))
            {
                // Id is stored in the hyphen-free "N" form, so
                // 0f8fad5b-d9cb-469f-a165-70867728950e becomes 0f8fad5bd9cb469fa16570867728950e.
                // An ID that does not parse leaves Id at whatever the new object holds.
                sensor.Id = tempGuid.ToString("N");
            }
            // The payload's runtime type selects the indicator. The CVD test comes first, and a
            // payload matching neither type falls through to null.
            if (xmasSensor.Base64Data is RTDCVDSensor)
            {
                RTDCVDSensor sensorExpand = xmasSensor.Base64Data as RTDCVDSensor;
                RTDTechnicalIndicator indicator = new RTDTechnicalIndicator();
                //铜热电阻技术指标
                indicator.R0 = sensorExpand.R0;
                indicator.a = sensorExpand.A;
                indicator.b = sensorExpand.B;
                indicator.c = sensorExpand.C;
                // The range keeps the unit reported in MeasureRange, with no conversion on the way
                // in.
                indicator.Range = new TemperatureRange(xmasSensor.MeasureRange.LowerValue, xmasSensor.MeasureRange.UpperValue, xmasSensor.MeasureRange.Unit);
                // InterfaceID holds only the interface's simple name, without its namespace.
                indicator.InterfaceID = typeof(ICVDSensor).Name;
                sensor.TechnicalIndicator = indicator;

                // IsSmartSensor is set through sensor.TechnicalIndicator, so it must come after
                // the indicator is assigned. It mirrors the payload's IsReadOnly.
                sensor.TechnicalIndicator.IsSmartSensor = spInfo.IsReadOnly;

                return sensor;
            }
            else if (xmasSensor.Base64Data is SPRTSensor)
            {
                SPRTSensor sensorExpand = xmasSensor.Base64Data as SPRTSensor;
                // Only Rtp, a, b, c, a4 and b4 are read here. The reverse conversion also writes
                // d, W660_323, LRType and HRType, but those are left as the new indicator sets
                // them.
                SPRTTechnicalIndicator indicator = new SPRTTechnicalIndicator();
                //普通铂热电阻技术指标
                indicator.Rtp = sensorExpand.Rtp;
                indicator.a = sensorExpand.a;
                indicator.b = sensorExpand.b;
                indicator.c = sensorExpand.c;
                indicator.a4 = sensorExpand.a4;
                indicator.b4 = sensorExpand.b4;
                indicator.Range = new TemperatureRange(xmasSensor.MeasureRange.LowerValue, xmasSensor.MeasureRange.UpperValue, xmasSensor.MeasureRange.Unit);
                indicator.InterfaceID = typeof(IPlatinumThermalResistance).Name;
                sensor.TechnicalIndicator = indicator;

                sensor.TechnicalIndicator.IsSmartSensor = spInfo.IsReadOnly;

                return sensor;
            }
            else
            {
                //检具没有这项功能，暂时不支持
                return null;
            }
        }
        /// <summary>
        /// Same mapping for the other device record form, whose Id is already a GUID and whose
        /// range unit is parsed from a unit ID.
        /// </summary>
        public static Cal2.Device.Base.TemperatureSensorInfo ConvertSensorInfo(Selbera.Comm.Devices.TCB_P.TemperatureSensorInfo xmasSensorInfo)
        {
            Cal2.Device.Base.TemperatureSensorInfo sensor = new Cal2.Device.Base.TemperatureSensorInfo();

            // Unlike the first overload, this one also fills CalDate. Every field is read straight
            // from the record rather than from a nested payload.
            sensor.DueDate = xmasSensorInfo.NextCalDate;
            sensor.CalDate = xmasSensorInfo.CalibrateDate;
            sensor.SerialNumber = xmasSensorInfo.SN;
            sensor.Name = xmasSensorInfo.Name;
            // Id is already a Guid, so it is always formatted in "N" form with no parse step and
            // no failure path.
            sensor.Id = xmasSensorInfo.Id.ToString("N");
            // The record itself is tested against the sensor types. It must be an instance of the
            // derived CVD or SPRT class to produce a result.
            if (xmasSensorInfo is RTDCVDSensor)
            {
                RTDCVDSensor sensorExpand = xmasSensorInfo as RTDCVDSensor;
                RTDTechnicalIndicator indicator = new RTDTechnicalIndicator();
                //铜热电阻技术指标
                indicator.R0 = sensorExpand.R0;
                indicator.a = sensorExpand.A;
                indicator.b = sensorExpand.B;
                indicator.c = sensorExpand.C;
                // The unit is parsed from the numeric TemperatureUnitId rather than carried as a
                // unit object. TMin and TMax are taken as they stand.
                indicator.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Selbera.Domain.Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                indicator.InterfaceID = typeof(ICVDSensor).Name;
                sensor.TechnicalIndicator = indicator;

                sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;

                return sensor;
            }
            else if (xmasSensorInfo is SPRTSensor)
            {
                SPRTSensor sensorExpand = xmasSensorInfo as SPRTSensor;
                SPRTTechnicalIndicator indicator = new SPRTTechnicalIndicator();
                //普通铂热电阻技术指标
                indicator.Rtp = sensorExpand.Rtp;
                indicator.a = sensorExpand.a;
                indicator.b = sensorExpand.b;
                indicator.c = sensorExpand.c;
                indicator.a4 = sensorExpand.a4;
                indicator.b4 = sensorExpand.b4;
                indicator.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Selbera.Domain.Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                indicator.InterfaceID = typeof(IPlatinumThermalResistance).Name;
                sensor.TechnicalIndicator = indicator;

                sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;

                return sensor;
            }
            else
            {
                //检具没有这项功能，暂时不支持
                return null;
            }
        }
        /// <summary>
        /// 将温标器内置的传感器信息转换为Xmas协议定义格式
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        protected TemperatureSensorInfoData ConvertSensorInfo(Cal2.Device.Base.TemperatureSensorInfo sensor)
        {
            // A missing or unparsable Id leaves id at Guid.Empty, and the checks below treat that
            // as no ID. In that case the payload and the record keep their own default IDs.
            Guid id = Guid.Empty;
            Guid.TryParse(sensor.Id, out id);

            TemperatureSensorInfoData dataType = new TemperatureSensorInfoData();

            // Each supported branch must set dataType.Base64Data, because the shared steps after
            // the chain write into it. The unsupported branches return before reaching those
            // steps.
            if (sensor.TechnicalIndicator is RTDTechnicalIndicator)
            {
                RTDCVDSensor sensorExpand = new RTDCVDSensor();

                if (id != Guid.Empty)
                {
                    sensorExpand.Id = id;
                }

                sensorExpand.SN = sensor.SerialNumber;
                // The payload's Name takes the sensor's Model, while the outer record's Name takes
                // sensor.Name further down.
                sensorExpand.Name = sensor.Model;

                var indicator = sensor.TechnicalIndicator as RTDTechnicalIndicator;
                // The range passes through ToOtherUnit with TemperatureUnit.C before TMin, TMax
                // and MeasureRange are taken from it, so all three describe the same converted
                // range.
                var range = indicator.Range.ToOtherUnit(Selbera.Domain.Thermology.TemperatureUnit.C);
                sensorExpand.R0 = indicator.R0;
                sensorExpand.A = indicator.a;
                sensorExpand.B = indicator.b;
                sensorExpand.C = indicator.c;
                sensorExpand.TMin = range.Lower.Value;
                sensorExpand.TMax = range.Upper.Value;
                sensorExpand.Type = Selbera.Comm.Devices.TCB_P.SensorType.RTDCVDSensor;

                // MeasureRange is rebuilt from the converted values rather than reusing the
                // indicator's range object.
                dataType.MeasureRange = new Selbera.Domain.Thermology.TemperatureRange(range.Lower.Value, range.Upper.Value, range.Unit);
                dataType.Base64Data = sensorExpand;
                //传递单位
                dataType.Base64Data.ElectricalUnitId = 1281; //Ω单位的值
            }
            else if (sensor.TechnicalIndicator is SPRTTechnicalIndicator)
            {
                SPRTSensor sensorExpand = new SPRTSensor();

                if (id != Guid.Empty)
                {
                    sensorExpand.Id = id;
                }

                sensorExpand.SN = sensor.SerialNumber;
                sensorExpand.Name = sensor.Model;

                var indicator = sensor.TechnicalIndicator as SPRTTechnicalIndicator;
                var range = indicator.Range.ToOtherUnit(Selbera.Domain.Thermology.TemperatureUnit.C);

                // The range types are narrowed to byte by cast, which keeps only the low eight
                // bits of the underlying value.
                sensorExpand.LRType = (byte)indicator.LRType;
                sensorExpand.HRType = (byte)indicator.HRType;
                sensorExpand.Rtp = indicator.Rtp;
                sensorExpand.a = indicator.a;
                sensorExpand.b = indicator.b;
                sensorExpand.c = indicator.c;
                sensorExpand.d = indicator.d;
                sensorExpand.W660_323 = indicator.W660_323;
                sensorExpand.a4 = indicator.a4;
                sensorExpand.b4 = indicator.b4;
                sensorExpand.TMin = range.Lower.Value;
                sensorExpand.TMax = range.Upper.Value;
                sensorExpand.Type = Selbera.Comm.Devices.TCB_P.SensorType.SPRTSensor;

                dataType.MeasureRange = new Selbera.Domain.Thermology.TemperatureRange(range.Lower.Value, range.Upper.Value, range.Unit);
                dataType.Base64Data = sensorExpand;
                //传递单位
                dataType.Base64Data.ElectricalUnitId = 1281; //Ω单位的值
            }
            else if (sensor.TechnicalIndicator is STCTechnicalIndicator)
            {
                // STC indicators are recognised but not converted; they return null just like any
                // unsupported indicator.
                return null;
            }
            else
            {
                //不支持
                return null;
            }

            // The record's ID uses the default hyphenated Guid text, while the payload holds the
            // Guid value itself.
            if (id != Guid.Empty)
            {
                dataType.ID = id.ToString();
            }

            dataType.Name = sensor.Name;
            dataType.SerialNumber = sensor.SerialNumber;

            dataType.IsSmart = sensor.TechnicalIndicator.IsSmartSensor;

            // Without CalDate, neither the calibration date nor IndateDays is written. IndateDays
            // also needs both parts of the calibration interval.
            if (sensor.CalDate.HasValue)
            {
                dataType.Base64Data.CalibrateDate = sensor.CalDate.Value;
                if (sensor.CalIntervalValue.HasValue && sensor.CalIntervalDateType.HasValue)
                {
                    DateTime date = CalibrationIntervalDateType.GetCalRecordDueDatetime(sensor.CalDate.Value, sensor.CalIntervalValue.Value, CalibrationIntervalDateType.Parse(sensor.CalIntervalDateType.Value));
                    // IndateDays is the whole-day span from calibration to the computed due date.
                    // TimeSpan.Days drops any partial day, so a due date 364 days and 23 hours
                    // later gives 364.
                    dataType.Base64Data.IndateDays = (date - sensor.CalDate.Value).Days;
                }
            }
            // TemperatureUnitId takes the converted range's unit value, so it agrees with TMin and
            // TMax.
            dataType.Base64Data.TemperatureUnitId = dataType.MeasureRange.Unit.Value;

            // IsReadOnly and IsSmart both copy IsSmartSensor, the inverse of the mapping in the
            // static overloads.
            dataType.Base64Data.IsReadOnly = sensor.TechnicalIndicator.IsSmartSensor;
            return dataType;
        }


        #endregion


        #endregion
    }
}
