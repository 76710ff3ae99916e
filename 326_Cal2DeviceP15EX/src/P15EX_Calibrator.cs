/*
 * Adapts a single-channel DPCEX calibrator to the multimeter, pressure-gauge, accuracy-info and
 * measuring-capability interfaces. Each call is forwarded to DeviceCommInstance, and its iResponse
 * becomes a domain value, or Empty, null or false when IsCorrect is not set. SetMeasureGear picks
 * the measurement mode and stores the gear in PresentMeasuringGear only after the device confirms
 * the switch. Readings then come from GetMeasurementValue, or from GetMeasureValue_Switch for
 * switch gears, which keeps its history in the shared SwitchValue and samples pressure at each
 * change of state. Reads, zeroing and switch handling run under the private locker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Selbera.Comm.Core;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Selbera.Comm.Devices;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Electrics;
using Cal2.MetrologyBase.Electricity;
using Cal2.DomainModel.Temperatures;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Domain.Mechanics;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.MetrologyBase;
using Selbera.Comm.Data.Common;
using Pressure = Cal2.MetrologyBase.Pressure;
using PressureRange = Cal2.MetrologyBase.PressureRange;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using RangeType = Selbera.Comm.Devices.DPCEX.RangeType;

namespace Cal2.Device.P15EX
{
    /// <summary>
    /// Carries the same ConfigurableDevice key, "5000", as P15EX_DataLogger.
    /// </summary>
    [ConfigurableDevice("5000")]
    public class P15EX_Calibrator : P15EXBase,  IMultimeter
                                                , IPressureGauge
                                                , IMultimeterAccuracyInfo, IMeasuringCapability
    {

        /// <summary>
        /// Guards the device conversation and SwitchValue. C# locks are reentrant, so the nested
        /// acquisitions below do not block the same thread: GetMeasurementValue locks twice, and
        /// GetSwitchValue locks before GetMeasureValue_Switch locks again.
        /// </summary>
        private readonly object locker = new object();

        public P15EX_Calibrator()
        {
        }

        protected override string CurrentDeviceID
        {
            get { return "DPCEX_Calibrator"; }
        }

        /// <summary>
        /// Tells the base class which communication type this device uses; the data-logger variant
        /// names DPCEXDataLoggerDevice instead.
        /// </summary>
        protected override Type DeviceCommInstanceType
        {
            get { return typeof(DPCEXCalibratorDevice); }
        }

        #region 需要实现的方法

        /// <summary>
        /// Range and wire count come from ISolutionDeviceInterface.DeviceInfo, not from the gear.
        /// Is4000ohmMeasureRanges true selects the 4 kΩ command, otherwise the 400 Ω one is used.
        /// PresentMeasuringGear changes only on a confirmed response, so a failed switch keeps the
        /// previous gear.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            //爲了配合司仪Result控制IsCorrect 所以這裡使用iResponse
            iResponse lastStatus = new iResponse<Boolean>(); //这里也可以进行泛型转换为 iResponse<bool>

            OhmRanges ohmRange = ISolutionDeviceInterface.DeviceInfo.Is4000ohmMeasureRanges ?
                OhmRanges.Ohms4K : OhmRanges.Ohms400;
            // OhmMeasureWires is cast straight to OhmWires, so its numeric value must match an
            // OhmWires member.
            OhmWires ohmWire = (OhmWires)ISolutionDeviceInterface.DeviceInfo.OhmMeasureWires;

            if (ohmRange == OhmRanges.Ohms4K)
            {
                lastStatus = DeviceCommInstance.ChangeToMeasure_kOHM(ohmWire);

            }
            else
            {
                lastStatus = DeviceCommInstance.ChangeToMeasure_OHM(ohmWire);
            }

            if (lastStatus.IsCorrect)
            {
                this.PresentMeasuringGear = gear;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Slot 1 (Status1/ActionPressure1) holds the state and pressure before the latest change,
        /// and slot 2 holds those after it. Example: a first Close gives On in both slots with
        /// equal pressures. A later Open moves On and its pressure into slot 1 and stores Off with
        /// a fresh pressure in slot 2. A repeated Open only refreshes CurrentStatus.
        /// </summary>
        protected override SwitchValue GetMeasureValue_Switch()
        {
            lock (locker)
            {
                iResponse<OpenCloseState> lastStatus = DeviceCommInstance.GetMeasureValue_Switch();

                if (lastStatus.IsCorrect)
                {
                    // SwitchValue is created before the Unknow check, so it exists even when this
                    // call then returns null.
                    if (SwitchValue == null)
                    {
                        SwitchValue = new SwitchValue();
                    }

                    // An undetermined contact returns null and leaves the recorded history
                    // untouched.
                    if (lastStatus.Result == OpenCloseState.Unknow)
                    {
                        return null;
                    }

                    //SW初始化是打开  
                    SwitchStatus currentStatus = lastStatus.Result == OpenCloseState.Close ? SwitchStatus.On : SwitchStatus.Off;

                    // Status2 still Unknown means nothing has been recorded yet, so both slots are
                    // seeded alike and no transition is logged.
                    if (SwitchValue.Status2 == SwitchStatus.Unknown)
                    {
                        SwitchValue.Status1 = SwitchValue.Status2 = currentStatus;
                        // Pressure is read through ISolutionDeviceInterface cast to
                        // IPressureGauge. If that object does not implement the interface, the
                        // as-cast gives null and the call throws.
                        SwitchValue.ActionPressure1 = SwitchValue.ActionPressure2 = (ISolutionDeviceInterface as IPressureGauge).GetPressure();
                    }
                    else if (currentStatus != SwitchValue.Status2)
                    {
                        // Slot 2 must shift into slot 1 before slot 2 is overwritten, or the
                        // previous state is lost.
                        SwitchValue.Status1 = SwitchValue.Status2;
                        SwitchValue.ActionPressure1 = SwitchValue.ActionPressure2;

                        SwitchValue.Status2 = currentStatus;
                        SwitchValue.ActionPressure2 = (ISolutionDeviceInterface as IPressureGauge).GetPressure();
                    }

                    SwitchValue.CurrentStatus = currentStatus;
                    return SwitchValue;
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region IMultimeter接口

        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList { get { return base.SupportMeasureingGearList; } }
        MeasuringGearBase IMultimeter.PresentMeasuringGear { get { return base.PresentMeasuringGear; } }

        /// <summary>
        /// 獲取當前測試量的數值
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (locker)
            {
                lock (locker)
                {
                    //Calibrator单通道，不需要传入Channel类型
                    iResponse<ValueAndUnit> lastStatus = DeviceCommInstance.GetMeasureValue();

                    if (lastStatus.IsCorrect)
                    {
                        // The unit text goes through UnitConverterHelper.ConverterStrToUnit, and
                        // an unlisted symbol becomes Unit.unknown.
                        return PhysicalQuantity.CreateRightInstance(lastStatus.Result.Value, UnitConverterHelper.GetInstance().ConverterStrToUnit(lastStatus.Result.Unit));
                    }

                    return PhysicalQuantity.Empty;
                }
            }
        }

        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (locker)
            {
                return GetMeasureValue_Switch();
            }
        }

        /// <summary>
        /// Creates SwitchValue if absent, otherwise clears it, then always returns true.
        /// </summary>
        Boolean IMultimeter.ClearSwitchStatus()
        {
            lock (locker)
            {
                if (this.SwitchValue == null)
                {
                    this.SwitchValue = new MetrologyBase.Electricity.SwitchValue();
                }
                else
                {
                    this.SwitchValue.ClearStatus();
                }
                return true;
            }
        }

        /// <summary>
        /// Defaults to RTDWireType.Wire4 and forwards to the two-argument overload.
        /// </summary>
        Boolean IMultimeter.SetMeasureGear(MeasuringGearBase gear) { return ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire4); }

        /// <summary>
        /// Dispatches on the gear's runtime type to the matching base switch method. Any other type
        /// matches no branch and returns false without contacting the device. No lock is taken
        /// here.
        /// </summary>
        Boolean IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            bool flag = false;
            if (gear is CurrentMeasuringGear)
            {
                flag = ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                flag = ChangeToMeasure_V(gear);
            }
            else if (gear is ResistanceMeasuringGear)
            {
                flag = ChangeToMeasure_OHM(gear, wire);
            }
            else if (gear is SwitchMeasuringGear)
            {
                flag = ChangeToMeasure_Switch(gear);
            }
            return flag;
        }

       

        #endregion

        #region IPressureGauge接口

        /// <summary>
        /// 設置壓力的量程档
        /// </summary>
        /// <param name="channelType"></param>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            // Only stores the channel type in the base property; nothing is sent to the device.
            this.PressureChannelType = channelType;
        }

        /// <summary>
        /// 獲取壓力值，壓力值爲當前工程壓力值。
        /// 備注：PressureModelType不會對結果有影響
        /// </summary>
        Pressure IPressureGauge.GetPressure()
        {
            lock (locker)
            {
                // Always the ENG reading. The unit is passed on as its ToString text, and a failed
                // read gives Pressure.Empty.
                iResponse<Selbera.Domain.Mechanics.Pressure> lastStatus = DeviceCommInstance.GetPressure(PressureModelType.ENG);

                if (lastStatus.IsCorrect)
                {
                    Double pValue = lastStatus.Result.Value;
                    var unit = lastStatus.Result.Unit;

                    return new Pressure(pValue, unit.ToString());
                }
                else
                {
                    return Pressure.Empty;
                }
            }
        }

        /// <summary>
        /// 獲取壓力量程范圍。
        /// 備注：所有方法中涉及到PressureModelType字段的都不受此字段影響
        /// </summary>
        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (locker)
            {
                // Requests the FULL range in ENG mode and copies lower, upper and unit text into
                // the MetrologyBase range.
                iResponse<Selbera.Domain.Mechanics.PressureRange> lastStatus = DeviceCommInstance.GetPressureRange(PressureModelType.ENG, RangeType.FULL);

                if (lastStatus.IsCorrect)
                {
                    double lower = lastStatus.Result.LowerValue;
                    double upper = lastStatus.Result.UpperValue;
                    var unit = lastStatus.Result.Unit;

                    return new PressureRange(lower, upper, unit.ToString());
                }
                else
                {
                    return PressureRange.Empty;
                }
            }
        }

        /// <summary>
        /// 設置壓力單位。
        /// </summary>
        /// <param name="unit"></param>
        Boolean IPressureGauge.SetPressureUnit(string unit)
        {
            // Returns true without contacting the device, so the device keeps its current unit.
            lock (locker)
            {
                //暂时设置单位无效
                return true;
            }
        }

        

        /// <summary>
        /// 對壓力源進行歸零操作。
        /// 注意：在執行歸零操作之前先確認壓力是否安定
        /// </summary>
        Boolean IPressureGauge.Zero()
        {
            // The result is just the IsCorrect flag of the ENG zero command.
            lock (locker)
            {
                //自动归零
                iResponse lastStatus = DeviceCommInstance.PressureZero(PressureModelType.ENG);

                if (lastStatus.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 獲取壓力精度信息。
        /// 注意：此函數未實現
        /// </summary>
        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            // Returns null, so callers must cope with no accuracy object.
            return null;
        }

        #endregion

        #region IMultimeterAccuracyInfo接口

        /// <summary>
        /// Fixed text, one range per line: mV, V, mA, 400 Ω, 4000 Ω. Nothing is queried from the
        /// device.
        /// </summary>
        String IMultimeterAccuracyInfo.GetRangeInfo()
        {
            StringBuilder info = new StringBuilder();

            info.AppendLine("(-300~300)mV");
            info.AppendLine("(-30~30)V");
            info.AppendLine("(-30~30)mA");
            info.AppendLine("(0~400)Ω");
            info.AppendLine("(0~4000)Ω");
            return info.ToString();
        }

        /// <summary>
        /// 获取各量程下的精度信息
        /// </summary>
        String IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            // Five lines, one per range in GetRangeInfo, so the two strings line up by position.
            StringBuilder info = new StringBuilder();

            info.AppendLine("0.01%RDG+0.005%FS");
            info.AppendLine("0.01%RDG+0.005%FS");
            info.AppendLine("0.01%RDG+0.005%FS");
            info.AppendLine("0.01%RDG+0.005%FS");
            info.AppendLine("0.01%RDG+0.005%FS");
            return info.ToString();
        }

        #endregion

        /// <summary>
        /// Returns the IPressureGauge type as this device's DisplayRangeInfoInterface.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }
    }
}
