/*
 * Exposes a P26e device's built-in ATM barometer and its user calibration through
 * device-independent interfaces. Each call becomes a request on the shared _DeviceCommInstance
 * from P26Base, and failed responses become empty values, null or false. Every method that talks
 * to the device holds _lock, so barometer reads, calibration writes and restores never interleave
 * on the link. Calibration data is either read from the device as multi-point or single-point
 * records and converted into PressureCalibrationData, or built from PressureCalibrationData and
 * written back after the old points are cleared. Unlike ConST218A, this class derives from P26Base
 * directly and does not override Open here.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.P26.Base;
using Cal2.MetrologyBase;
using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Drivers.DriverInstaller;
using Selbera.Comm.Devices.DPG2;
using Selbera.Comm.Devices.DPG2.DPG4;
using UserCalibrationData = Selbera.Comm.Devices.DPC2.UserCalibrationData;
using UserCalibrationPoint = Selbera.Comm.Devices.DPC2.UserCalibrationPoint;
#pragma warning disable 1591
namespace Cal2.Device.P26
{
    [ConfigurableDevice("4000")]
    public class ConST211A : P26Base, ISolutionDevice, IDevice, IDigitalBarometer, IInstallDriver, IUSBLanlaNorommPort, IATMUserCalibration
    {
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "P26e";
            }
        }

        public ConST211A()
            : base()
        {
            // Replaces whatever DeviceInfo the base constructor set with the P26e description, so
            // it must run after base().
            _DeviceInfo = new DeviceInfoBase("P26e");
        }

        #region IDigitalBarometer

        /// <summary>
        /// 判断是否存在ATM模块
        /// </summary>
        /// <returns>bool，True存在，False不存在</returns>
        bool IDigitalBarometer.IsExist()
        {
            lock (_lock)
            {
                // Reports presence only when the response is valid and the ATM state is Open; a
                // failed request counts as absent.
                var action = _DeviceCommInstance.GetATM();
                return action.IsCorrect && action.Result == OpenCloseState.Open;
            }
        }

        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (_lock)
            {
                // Switches the device's sub view to the pneumatic display; the result only says
                // whether the device accepted the request.
                return _DeviceCommInstance.SetSubViewDisplayInfo(SubViewType.Pneumatic).IsCorrect;
            }
        }

        /// <summary>
        /// 获取ATM模块的序列号信息
        /// </summary>
        /// <returns>ATM模块的序列号信息</returns>
        string IDigitalBarometer.GetSerialNumber()
        {
            lock (_lock)
            {
                var action = _DeviceCommInstance.GetAutomSN();

                if (action.IsCorrect) return action.Result;
                else return string.Empty;
            }
        }

        /// <summary>
        /// 获取ATM模块的型号信息
        /// </summary>
        /// <returns>ATM模块的型号信息</returns>
        string IDigitalBarometer.GetModel()
        {
            lock (_lock)
            {
                // No model query is sent; an empty string is returned whatever the device state.
                return string.Empty;
            }
        }

        /// <summary>
        /// 设置ATM模块的压力单位
        /// </summary>
        /// <param name="unit">压力单位</param>
        /// <returns>true设定成功；false设定失败</returns>
        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (_lock)
            {
                // The unit text is parsed into a pressure unit before anything is sent, so the
                // string must be a unit name that PressureUnit.Parse accepts.
                var action = _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (action.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 获取ATM模块测量的压力值
        /// </summary>
        /// <returns>Pressure</returns>
        Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (_lock)
            {
                var action = _DeviceCommInstance.GetAtmValue();
                if (action.IsCorrect)
                {
                    // Value and unit come straight from the device reading; the unit's display
                    // text becomes the Pressure unit string.
                    double value = action.Result.Value;
                    Selbera.Domain.Unit unit = action.Result.Unit;
                    return new Pressure(value, unit.Display);
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// 获取ATM模块的量程 
        /// </summary>
        /// <returns>PressureRange</returns>
        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (_lock)
            {
                var action = _DeviceCommInstance.GetATMRange();
                if (action.IsCorrect)
                {
                    // The range keeps the device's lower and upper bounds in that order and
                    // carries the unit's display text.
                    double down = action.Result.LowerValue;
                    double up = action.Result.UpperValue;
                    Selbera.Domain.Unit unit = action.Result.Unit;
                    return new PressureRange(down, up, unit.Display);
                }
                return PressureRange.Empty;
            }
        }

        #endregion
        #region IATMUserCalibration
        /// <summary>
        /// 支持的ATM校准类型(多点、单点）
        /// </summary>
        /// <returns>ATMCalibrationType列表</returns>
        List<ATMCalibrationType> IATMUserCalibration.GetSupportedCalibrationType()
        {
            return new List<ATMCalibrationType>() { ATMCalibrationType.MultiPoint, ATMCalibrationType.SinglePoint };
        }
        /// <summary>
        /// 从设备中读取出当前已进行的校准数据
        /// </summary>
        /// <returns>PressureCalibrationData，如果未进行校准，将返回空 </returns>
        PressureCalibrationData IATMUserCalibration.GetCalibraionData()
        {
            lock (_lock)
            {

                // Multi-point data is tried first, and single-point is tried only when the
                // multi-point Result is null; IsCorrect is not checked, so any non-null Result is
                // used as is.
                var multiResult = _DeviceCommInstance.GetATMMultiPointUserCalibrationData().Result;
                if (multiResult == null)
                {
                    multiResult = _DeviceCommInstance.GetATMSinglePointUserCalibrationData().Result;
                }
                #region 转换

                // A record with no points is treated like no calibration at all and returns null.
                if (multiResult != null
                    && multiResult.CalDatas != null
                    && multiResult.CalDatas.Count > 0)
                {
                    PressureCalibrationData ret = new PressureCalibrationData();
                    ret.CalibrationDate = multiResult.CalDate;
                    ret.Datas = new System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.PressureCalibrationPointData>();
                    for (var i = 0; i < multiResult.CalDatas.Count; i++)
                    {
                        var item = multiResult.CalDatas[i];
                        // Each point takes its unit from the reference pressure only; the actual
                        // pressure's unit is not carried over.
                        ret.Datas.Add(new Cal2.MetrologyBase.PressureCalibrationPointData()
                        {
                            Index = item.Index,
                            ReferenceValue = item.ReferencePressure.Value,
                            ActualValue = item.ActualPressure.Value,
                            StrUnit = item.ReferencePressure.Unit.Display
                        });
                    }
                    return ret;
                }
                else
                {
                    return null;
                }
                #endregion
            }
        }
        /// <summary>
        /// 针对传入的校准类型，获取原始值
        /// </summary>
        /// <param name="type">ATMCalibrationType</param>
        /// <returns>Pressure</returns>
        Pressure IATMUserCalibration.GetOriginalValue(ATMCalibrationType type)
        {
            lock (_lock)
            {
                // Only SinglePoint selects the single-point raw value; MultiPoint and any other
                // enum value request the multi-point raw value.
                var action = _DeviceCommInstance.GetAtmRawValue(type == ATMCalibrationType.SinglePoint ? AtmCalType.SinglePoint : AtmCalType.MultiPoint);
                if (action.IsCorrect)
                {
                    double value = action.Result.Value;
                    Selbera.Domain.Unit unit = action.Result.Unit;
                    return new Pressure(value, unit.Display);
                }
                return Pressure.Empty;
            }
        }
        /// <summary>
        /// 根据校准类型获取设备默认的校准点数据
        /// </summary>
        /// <param name="type">ATMCalibrationType</param>
        /// <returns>PressureCalibrationPointData列表，列表的长度对应用设备校准的点数</returns>
        List<PressureCalibrationPointData> IATMUserCalibration.GetDefaultCalibrationPoints(ATMCalibrationType type)
        {
            // The defaults are fixed here, not read from the device: multi-point gives 60 and 110
            // kPa, single-point gives 110 kPa, and any other type gives an empty list.
            if (type == ATMCalibrationType.MultiPoint)
            {
                return new List<PressureCalibrationPointData>()
                {
                    new PressureCalibrationPointData(){Index=1,SetPointValue=60,ReferenceValue=60,StrUnit="kPa"},
                    new PressureCalibrationPointData(){Index=2,SetPointValue=110,ReferenceValue=110,StrUnit="kPa"},
                };
            }
            else if (type == ATMCalibrationType.SinglePoint)
            {
                return new List<PressureCalibrationPointData>()
                {
                    new PressureCalibrationPointData(){Index=1,SetPointValue=110,ReferenceValue=110,StrUnit="kPa"},
                };
            }
            else
            {
                return new List<PressureCalibrationPointData>();
            }
        }
        /// <summary>
        /// 把外部生成的校准数据，直接写入到校准器中
        /// </summary>
        /// <param name="calData">PressureCalibrationData</param>
        /// <returns>是否写入成功</returns>
        bool IATMUserCalibration.SetCalibrationData(PressureCalibrationData calData)
        {
            lock (_lock)
            {
                if (!(calData != null
                    && calData.Datas != null)
                    || calData.Datas.Count < 0) return false;
                // Existing points are cleared before the write, and the result of this clear is
                // ignored, so the write still proceeds even if the clear fails.
                _DeviceCommInstance.RestoreATMUserCalibrationData(); // 先清除已有的校准点
                #region 一个个点的写入
                UserCalibrationData data = new UserCalibrationData();
                // A missing calibration date is replaced with the current local time.
                if (calData.CalibrationDate != null) data.CalDate = (DateTime)calData.CalibrationDate;
                else data.CalDate = DateTime.Now;
                data.CalDatas = new List<UserCalibrationPoint>();
                for (var i = 0; i < calData.Datas.Count; i++)
                {
                    var item = calData.Datas[i];
                    // Points without a reference or actual value are skipped, but Index keeps the
                    // original position. For example, inputs [A, incomplete, C] are written as
                    // indices 1 and 3.
                    if (item.ReferenceValue != null
                        && item.ActualValue != null)
                    {
                        data.CalDatas.Add(new UserCalibrationPoint()
                        {
                            Index = i + 1,
                            ReferencePressure = new Selbera.Domain.Mechanics.Pressure((double)item.ReferenceValue, Selbera.Domain.Unit.Parse(item.StrUnit)),
                            ActualPressure = new Selbera.Domain.Mechanics.Pressure((double)item.ActualValue, Selbera.Domain.Unit.Parse(item.StrUnit))
                        });
                    }
                }
                // Both pressures of a point use the unit parsed from that point's StrUnit; the
                // return value is the device's acceptance of the single combined record.
                var action = _DeviceCommInstance.SetATMUserCalibrationData(data);
                return action.IsCorrect;
                #endregion
            }
        }
        /// <summary>
        /// 恢复默认的计量。将计量校准变为出厂校准
        /// </summary>
        /// <returns>是否成功</returns>
        bool IATMUserCalibration.RestoreCalibrationData()
        {
            lock (_lock)
            {
                // Clears the user points so the factory calibration applies again, and returns
                // whether the device accepted the request.
                var action = _DeviceCommInstance.RestoreATMUserCalibrationData();
                return action.IsCorrect;
            }
        }
        #endregion

        #region IInstallDriver
        /// <summary>
        /// Automatic installation is reported as disabled, and AutoInstallDriver returns true
        /// without doing anything, so callers see success with no install.
        /// </summary>
        bool IInstallDriver.EnableAutoInstallDriver
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Status and manual install are delegated to the static DriverInstaller rather than to
        /// _DeviceCommInstance, and neither takes _lock.
        /// </summary>
        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return DriverInstaller.GetDeviceStatus();
        }
        bool IInstallDriver.AutoInstallDriver()
        {
            return true;
        }
        void IInstallDriver.ManualInstallDriver()
        {
            DriverInstaller.ManualInstallDriver();
        }
        #endregion

    }
}
