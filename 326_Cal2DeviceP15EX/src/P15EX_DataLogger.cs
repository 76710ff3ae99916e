/*
 * Adapts a DPCEX data logger to the same interfaces as P15EX_Calibrator, but expresses the
 * measurement mode as a list of logger channels rather than a mode command. GetGearChannelTypes
 * maps a gear to that list. SetMeasureGear sends the list with SetChannelList and, on success,
 * stores the gear in PresentMeasuringGear. GetMeasurementValue rebuilds the list from the stored
 * gear on every read, so SetMeasureGear must succeed before readings reflect the intended
 * quantity. Switch readings update the shared SwitchValue history, and device calls run under the
 * private locker.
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
using PressureUnit = Selbera.Domain.Mechanics.PressureUnit;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using RangeType = Selbera.Comm.Devices.DPCEX.RangeType;

namespace Cal2.Device.P15EX
{
    /// <summary>
    /// Shares the ConfigurableDevice key "5000" with P15EX_Calibrator.
    /// </summary>
    [ConfigurableDevice("5000")]
    public class P15EX_DataLogger : P15EXBase, IMultimeter
                                                , IPressureGauge
                                                , IMultimeterAccuracyInfo, IMeasuringCapability
    {

        /// <summary>
        /// Guards device calls and SwitchValue. Locks are reentrant, so GetSwitchValue locking
        /// before GetMeasureValue_Switch locks again does not block.
        /// </summary>
        private readonly object locker = new object();

        public P15EX_DataLogger()
        {
        }

        protected override string CurrentDeviceID
        {
            get { return "DPCEX_DataLogger"; }
        }

        /// <summary>
        /// GetMeasurementValue, SetMeasureGear and SetPressureUnit cast DeviceCommInstance to this
        /// type. If it is not one, the as-cast gives null and those calls throw.
        /// </summary>
        protected override Type DeviceCommInstanceType
        {
            get { return typeof(DPCEXDataLoggerDevice); }
        }

        #region 需要实现的方法

        /// <summary>
        /// Picks the 4 kΩ or 400 Ω command from DeviceInfo.Is4000ohmMeasureRanges and sends
        /// DeviceInfo.OhmMeasureWires as the wire count. The gear is recorded only on a confirmed
        /// response. This class's IMultimeter.SetMeasureGear uses channel lists and does not call
        /// this method.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            //爲了配合司仪Result控制IsCorrect 所以這裡使用iResponse
            iResponse lastStatus = new iResponse<Boolean>(); //这里也可以进行泛型转换为 iResponse<bool>

            OhmRanges ohmRange = ISolutionDeviceInterface.DeviceInfo.Is4000ohmMeasureRanges ?
                OhmRanges.Ohms4K : OhmRanges.Ohms400;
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
        /// Slot 1 holds the state and pressure before the latest change, and slot 2 holds those
        /// after it. Example: reads Close, Close, Open give On/On with equal pressures after the
        /// first read and no change after the second. After the third, Status1 is On with the old
        /// pressure and Status2 is Off with a fresh pressure.
        /// </summary>
        protected override SwitchValue GetMeasureValue_Switch()
        {
            lock (locker)
            {
                iResponse<OpenCloseState> lastStatus = DeviceCommInstance.GetMeasureValue_Switch();

                if (lastStatus.IsCorrect)
                {
                    if (SwitchValue == null)
                    {
                        SwitchValue = new SwitchValue();
                    }

                    // An undetermined contact returns null and leaves the history unchanged,
                    // though SwitchValue has already been created.
                    if (lastStatus.Result == OpenCloseState.Unknow)
                    {
                        return null;
                    }

                    //SW初始化是打开  
                    SwitchStatus currentStatus = lastStatus.Result == OpenCloseState.Close ? SwitchStatus.On : SwitchStatus.Off;

                    // Unknown in Status2 marks an empty history, so both slots are seeded and no
                    // transition is logged.
                    if (SwitchValue.Status2 == SwitchStatus.Unknown)
                    {
                        SwitchValue.Status1 = SwitchValue.Status2 = currentStatus;
                        // Pressure comes through ISolutionDeviceInterface as IPressureGauge,
                        // sampled when the first state is seen.
                        SwitchValue.ActionPressure1 = SwitchValue.ActionPressure2 = (ISolutionDeviceInterface as IPressureGauge).GetPressure();
                    }
                    else if (currentStatus != SwitchValue.Status2)
                    {
                        // Slot 2 shifts into slot 1 before being overwritten, or the previous
                        // state would be lost.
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
            // The channel list is built and read under one lock, so a concurrent SetMeasureGear
            // cannot change the gear mid-read.
            lock (locker)
            {
                // With no gear set, or a gear of an unrecognised type, the list is empty.
                List<ChannelType> lstChannel = GetGearChannelTypes(PresentMeasuringGear);
                iResponse<MeasureStruct> lastStatus = (DeviceCommInstance as DPCEXDataLoggerDevice).GetMeasureValue(lstChannel);

                if (lastStatus.IsCorrect)
                {
                    var GetMeasureResult = lastStatus.Result.Electricity.Value;
                    var UnitConverter = UnitConverterHelper.GetInstance();
                    var Unit = lastStatus.Result.Electricity.Unit;

                    // Only the Electricity part of the MeasureStruct is used. Its unit's Display
                    // text is mapped by ConverterStrToUnit, and unlisted symbols become
                    // Unit.unknown.
                    return PhysicalQuantity.CreateRightInstance(GetMeasureResult, UnitConverter.ConverterStrToUnit(Unit.Display));
                }

                // A failed read returns PhysicalQuantity.Empty, not null.
                return PhysicalQuantity.Empty;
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
        /// Starts the switch history over: creates SwitchValue if absent, otherwise clears it, and
        /// always returns true.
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

        Boolean IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            // Built outside the lock, since GetGearChannelTypes only inspects the gear.
            var lstChannel = GetGearChannelTypes(gear);

            lock (locker)
            {
                // PresentMeasuringGear changes only after the logger accepts the list, so after a
                // failure, reads keep using the old gear's channels.
                iResponse lastStatus = (DeviceCommInstance as DPCEXDataLoggerDevice).SetChannelList(lstChannel);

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
        }

        /// <summary>
        /// Maps a gear to logger channels by runtime type. Example: VoltageMeasuringGear.U100mV
        /// gives [U100mV] and any other voltage gear gives [V]. A resistance gear gives [OhmCh1,
        /// OhmCh2], a current gear [MA] and a switch gear [SW]. Null or any other type gives an
        /// empty list.
        /// </summary>
        private List<ChannelType> GetGearChannelTypes(MeasuringGearBase gear)
        {
            var lstChannel = new List<ChannelType>();
            if (gear is CurrentMeasuringGear)
            {
                lstChannel.Add(ChannelType.MA);
            }
            else if (gear is VoltageMeasuringGear)
            {
                if (gear == VoltageMeasuringGear.U100mV)
                {
                    lstChannel.Add(ChannelType.U100mV);
                }
                else
                {
                    lstChannel.Add(ChannelType.V);
                }
            }
            else if (gear is ResistanceMeasuringGear)
            {
                lstChannel.Add(ChannelType.OhmCh1);
                lstChannel.Add(ChannelType.OhmCh2);

            }
            else if (gear is SwitchMeasuringGear)
            {
                lstChannel.Add(ChannelType.SW);
            }

            return lstChannel;
        }

        #endregion

        #region IPressureGauge接口

        /// <summary>
        /// 設置壓力的量程档
        /// </summary>
        /// <param name="channelType"></param>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            // Only stored in the base property; the device is not contacted.
            this.PressureChannelType = channelType;
        }

        /// <summary>
        /// 獲取壓力值，壓力值爲當前工程壓力值。
        /// </summary>
        Pressure IPressureGauge.GetPressure()
        {
            lock (locker)
            {
                // Reads the ENG pressure and passes the unit as its ToString text; failure gives
                // Pressure.Empty.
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
        /// </summary>
        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (locker)
            {
                // Requests the FULL range in ENG mode; failure gives PressureRange.Empty.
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
            lock (locker)
            {
                // Unlike the calibrator, this sends the unit to the logger, so the string must be
                // one PressureUnit.Parse accepts.
                iResponse lastStatus = (DeviceCommInstance as DPCEXDataLoggerDevice).SetPressureUnit(PressureUnit.Parse(unit));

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
        /// 對壓力源進行歸零操作。
        /// 注意：在執行歸零操作之前先確認壓力是否安定
        /// </summary>
        Boolean IPressureGauge.Zero()
        {
            lock (locker)
            {
                // True only when the ENG zero command reports IsCorrect.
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
        /// Fixed text listing mV, V, mA, 400 Ω and 4000 Ω, one per line, not read from the device.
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
            StringBuilder info = new StringBuilder();

            // One accuracy line per range in GetRangeInfo, in the same order.
            info.AppendLine("0.01%RDG+0.005%FS");
            info.AppendLine("0.01%RDG+0.005%FS");
            info.AppendLine("0.01%RDG+0.005%FS");
            info.AppendLine("0.01%RDG+0.005%FS");
            info.AppendLine("0.01%RDG+0.005%FS");
            return info.ToString();
        }

        #endregion

        /// <summary>
        /// Returns IPressureGauge as the display range interface.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }
    }
}
