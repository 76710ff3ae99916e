/*
 * Drives one instrument through a DPC communication object as a multimeter, signal source, zeroing
 * unit, 24 V supply, and HART or fieldbus transmitter interface, and reports its identity as a
 * solution device. Most members are explicit interface implementations: they translate the
 * caller's request into one or two DPC commands and reduce the iResponse to a bool, a
 * PhysicalQuantity or a string. Each command path takes the shared locker, so calls from different
 * threads reach the instrument one at a time. _DeviceCommInstance starts as null and every command
 * method dereferences it, so it must be assigned before any of them runs. SetSourceType records
 * _CurrentSourceType, and SetSourceValue reads that value to decide whether to stop and restart
 * pulse output.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Base.Attributes;
using Selbera.Comm.Data.DPC;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Cal2.MetrologyBase.Electricity;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase;
using Selbera.Comm.Data.Common;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Cal2.Wpf.ModuleBase;
using System.Threading;
using Cal2.Device.Interfaces.Extends;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;

namespace Cal2.Device.FenvaRex
{
    [ConfigurableDevice("6560")]
    public partial class FenvaRex : MultimeterBase, IPressureGauge, ISolutionDevice, IDevice, IDisposable,
        IMultiChannelTemperatureCollector, IGetDataAcquisitionChannelProfile, ISetDataAcquisitionChannelProfile,
        IReadingMultiChannelData, IInnerColdJunctionCompensator, ISharingDevice, ICurrentCommutation,
        IAutoMeasuringWire3RTD, IDataAcquisitionRate, IMultimeter, IMultiSource, IMultiZero, I24VPower,
        IHARTTransmitter, IFieldbusTransmitter, ICalibratorTask, IMultimeterAccuracyInfo,
        ICalibrationTaskCapability, IPulse, ITemperatureMultiSource
    {
        #region IMultiChannelTemperatureCollector 温度和功能

        #region interface define

        /// <summary>
        /// Auto-property that starts as Unknown; nothing in this class reads or changes it, so its
        /// value is whatever callers last assigned.
        /// </summary>
        public PressureChannelType PressureChannelType
        {
            get;
            set;
        } = PressureChannelType.Unknown;
        #endregion

        #endregion

        /// <summary>
        /// 本设备通讯仪器实质
        /// </summary>
        private DPC _DeviceCommInstance = null;

        /// <summary>
        /// Holds this same object typed as ISolutionDevice, so code can reach the explicit
        /// ISolutionDevice members without casting each time.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// The constructor replaces this default instance with the configuration loaded under the
        /// "FenvaRex" key, so the initializer value never outlives construction.
        /// </summary>
        private Cal2.Device.Communications.SerialPortConfig _SerialPortConfig = new Cal2.Device.Communications.SerialPortConfig();

        /// <summary>
        /// SupportSourceTypes hands out this list itself, not a copy, so a caller that edits it
        /// changes what the device reports afterwards.
        /// </summary>
        private List<SourceType> _SupportSourceTypes = new List<SourceType>()
        {
            SourceType.Frequency ,
            SourceType.MilliAmpere ,
            SourceType.MillVolt ,
            SourceType.Pluse ,
            SourceType.Resistance ,
            SourceType.Voltage,
            SourceType.Voltage24
        };
        /// <summary>
        /// Changes only when SetSourceType gets a successful response, so a failed switch leaves
        /// the previously confirmed source type in place.
        /// </summary>
        private SourceType _CurrentSourceType = SourceType.Unknown;
        /// <summary>
        /// 开关值信息
        /// </summary>
        private SwitchValue _SwitchValue;

        /// <summary>
        /// The name given here matches the DeviceID string and the serial-port key; the
        /// ISolutionDevice.DeviceInfo setter can replace the whole object.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new Cal2.Device.Base.DeviceInfo.DeviceInfoBase("FenvaRex");
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private MeasuringGearBase _PresentMeasuringGear;
        private List<MeasuringGearBase> _SupportMeasureingGearList;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private Thread SyncDataUploadThread;
        private CommSettings _CommSettings;
        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;
        private List<UUTType> _SupportUUTTaskTypes;
        /// <summary>
        /// Default value that the ISolutionDevice.SyncReceiveInterval property exposes; the setter
        /// stores any int without checking its range.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        /// <summary>
        /// Both serial port and network are listed as available communication modes.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.SerialPort,
            CommunicationMode.Network
        };
        private string MemoryStr = string.Empty;
        private List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate>()
        {
            DataAcquisitionRate.Slow,
            DataAcquisitionRate.MediumUnableFilter,
            DataAcquisitionRate.Fast
        };
        /// <summary>
        /// Starts at MediumUnableFilter, the middle of the three rates listed in _MyRates.
        /// </summary>
        private DataAcquisitionRate _PresentRate = DataAcquisitionRate.MediumUnableFilter;
        /// <summary>
        /// All 100xxx and 3xxxxx IDs here also appear as keys of TASK_TYPE_DICTIONARY; the 400xxx
        /// IDs appear only in this list.
        /// </summary>
        private readonly List<int> TASK_TYPE_IDS = new List<int>()
        {
            100100, 100110, 100200, 100300, 100400, 1001100,
            320010, 320020, 320040, 320030,
            330010, 330040, 330020, 330030,
            300010, 300030, 300020,
            310010, 310030, 310020,
            400020, 400010, 400030, 400050, 400060, 400070, 400080, 400040
        };

        /// <summary>
        /// Maps each task type ID to the InstrumentType that performs it; for example 320010 gives
        /// MeasureItemThermocouple and 330010 gives SourceItemThermocouple, so measure and source
        /// variants use different ID blocks.
        /// </summary>
        private readonly Dictionary<int, InstrumentType> TASK_TYPE_DICTIONARY = new Dictionary<int, InstrumentType>()
        {
            { 100100, InstrumentType.MeasureItemTemperature },
            { 100110, InstrumentType.MeasureItemTemperature },
            { 100200, InstrumentType.MeasureItemTemperature },
            { 100300, InstrumentType.MeasureItemTemperatureCurrent },
            { 100400, InstrumentType.MeasureItemTemperatureResistance },
            { 1001100, InstrumentType.MeasureItemTemperatureStandard },
            { 320010, InstrumentType.MeasureItemThermocouple },
            { 320020, InstrumentType.MeasureItemRTD },
            { 320040, InstrumentType.MeasureItemPulse },
            { 320030, InstrumentType.MeasureItemFrequency },
            { 330010, InstrumentType.SourceItemThermocouple },
            { 330040, InstrumentType.SourceItemPulse },
            { 330020, InstrumentType.SourceItemRTD },
            { 330030, InstrumentType.SourceItemFrequency },
            { 300010, InstrumentType.MeasureItemVoltage },
            { 300030, InstrumentType.MeasureItemResistance },
            { 300020, InstrumentType.MeasureItemCurrent },
            { 310010, InstrumentType.SourceItemVoltage },
            { 310030, InstrumentType.SourceItemResistance },
            { 310020, InstrumentType.SourceItemCurrent }
        };
        /// <summary>
        /// Null until InitializeDevice sets it to PluseMeasuringGear.AutoRange.
        /// </summary>
        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get
            {
                return _PresentMeasuringGear;
            }
        }
        /// <summary>
        /// Returns the list built in the constructor itself, so changes made by a caller persist
        /// inside the device.
        /// </summary>
        public List<MeasuringGearBase> SupportMeasureingGearList
        {
            get
            {
                return _SupportMeasureingGearList;
            }
        }
        /// <summary>
        /// The serial port settings are loaded under the "FenvaRex" key, the same string used for
        /// DeviceID and the device info name.
        /// </summary>
        public FenvaRex()
        {
            // Must run before anything uses ISolutionDeviceInterface, which is why it comes first
            // in the constructor.
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("FenvaRex");
            // Each measuring family starts with its AutoRange entry, followed by fixed ranges in
            // rising order; frequency, switch and pulse have only AutoRange.
            _SupportMeasureingGearList = new List<MeasuringGearBase>()
            {
                VoltageMeasuringGear.AutoRange,
                VoltageMeasuringGear.U100mV,
                VoltageMeasuringGear.U1V,
                VoltageMeasuringGear.U10V,
                VoltageMeasuringGear.U100V,
                VoltageMeasuringGear.U1000V,
                ResistanceMeasuringGear.AutoRange,
                ResistanceMeasuringGear.R100ohm,
                ResistanceMeasuringGear.R1Kohm,
                ResistanceMeasuringGear.R10Kohm,
                ResistanceMeasuringGear.R100Kohm,
                CurrentMeasuringGear.AutoRange,
                CurrentMeasuringGear.I10mA,
                CurrentMeasuringGear.I100mA,
                CurrentMeasuringGear.I1A,
                CurrentMeasuringGear.I3A,
                FrequencyMeasuringGear.AutoRange,
                SwitchMeasuringGear.AutoRange,
                PluseMeasuringGear.AutoRange
            };
        }
        /// <summary>
        /// Takes the lock so a reading cannot interleave with a gear change or source command from
        /// another thread.
        /// </summary>
        Cal2.MetrologyBase.PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (locker)
            {
                return GetMeasureValueInner();
            }
        }

        /// <summary>
        /// Forwards with RTDWireType.Wire4 as the default wiring; only the resistance branch of the
        /// overload uses the wire argument.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
        {
            return ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire4);
        }
        /// <summary>
        /// The gear's runtime class selects the ChangeToMeasure_* routine; a gear of any other
        /// class matches no branch and the method returns false without contacting the instrument.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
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
            else if (gear is FrequencyMeasuringGear)
            {
                flag = ChangeToMeasure_Frequency(gear);
            }
            else if (gear is PluseMeasuringGear)
            {
                flag = ChangeToMeasure_Pluse(gear);
            }
            else if (gear is SwitchMeasuringGear)
            {
                flag = ChangeToMeasure_Switch(gear);
            }
            return flag;
        }

        #region 开关

        /// <summary>
        /// Reads the switch state under the lock through GetMeasureValue_Switch.
        /// </summary>
        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (locker)
            {
                return GetMeasureValue_Switch();
            }
        }

        /// <summary>
        /// Creates _SwitchValue on first use and otherwise clears the existing object, keeping the
        /// same instance; it returns true in both cases because no instrument command is sent.
        /// </summary>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (locker)
            {
                if (_SwitchValue == null)
                    _SwitchValue = new SwitchValue();
                else
                    _SwitchValue.ClearStatus();
                return true;
            }
        }
        #endregion
        #region IMultiZero 零值
        /// <summary>
        /// Reports false, so callers are told not to call CloseZero after OpenZero.
        /// </summary>
        bool IMultiZero.IsNeedCloseZero
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Sends one zero-measurement command and returns whether the instrument acknowledged it.
        /// </summary>
        bool IMultiZero.OpenZero()
        {
            lock (locker)
            {
                return _DeviceCommInstance.MeasureZero().IsCorrect;
            }
        }

        /// <summary>
        /// Returns false without sending any command.
        /// </summary>
        bool IMultiZero.CloseZero()
        {
            return false;
        }

        #endregion
        #region IMultiSource 信号源
        List<SourceType> IMultiSource.SupportSourceTypes
        {
            get
            {
                return _SupportSourceTypes;
            }
        }


        SourceType IMultiSource.CurrentSourceType
        {
            get
            {
                return _CurrentSourceType;
            }
        }


        /// <summary>
        /// Answers from a fixed chain of checks, not from _SupportSourceTypes; Voltage24 returns
        /// true here although SetSourceType has no branch for it.
        /// </summary>
        bool IMultiSource.IsContainSourceType(SourceType type)
        {
            if (type == SourceType.Frequency)
                return true;
            else if (type == SourceType.MilliAmpere)
                return true;
            else if (type == SourceType.MillVolt)
                return true;
            else if (type == SourceType.Pluse)
                return true;
            else if (type == SourceType.Resistance)
                return true;
            else if (type == SourceType.Voltage)
                return true;
            else if (type == SourceType.Voltage24)
                return true;


            return false;
        }

        /// <summary>
        /// Chooses one DPC switch command from the requested type; for milliamperes the supply mode
        /// picks inner or external power, and for resistance the ohm range picks the kΩ or Ω
        /// command.
        /// </summary>
        bool IMultiSource.SetSourceType(SourceType type)
        {
            lock (locker)
            {
                // Placeholder response that every handled branch overwrites; unhandled types,
                // Voltage24 included, return false before it is read.
                iResponse response = new iResponse<bool>();
                if (type == SourceType.Frequency)
                    response = _DeviceCommInstance.ChangeToSource_Hz();
                else if (type == SourceType.MilliAmpere)
                {
                    if (GetPowerSupplyMode() == PowerSupplyMode.Internal)
                        response = _DeviceCommInstance.ChangeToSource_mAByInnerPower();
                    else
                        response = _DeviceCommInstance.ChangeToSource_mAByExternalPower();
                }
                else if (type == SourceType.MillVolt)
                    response = _DeviceCommInstance.ChangeToSource_mV();
                else if (type == SourceType.Pluse)
                    response = _DeviceCommInstance.ChangeToSource_Pulse();
                else if (type == SourceType.Resistance)
                {
                    if (GetOhmSourceRanges() == OhmRanges.OHM_AMPLIFY)
                        response = _DeviceCommInstance.ChangeToSource_kOHM();
                    else
                        response = _DeviceCommInstance.ChangeToSource_OHM();
                }
                else if (type == SourceType.Voltage)
                    response = _DeviceCommInstance.ChangeToSource_V();
                else
                    return false;

                // _CurrentSourceType is updated only after the instrument confirms the switch, so
                // it reflects the last successful change.
                if (response.IsCorrect)
                {
                    _CurrentSourceType = type;
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 输出信号值，电压输出限定在0～12V之间。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        bool IMultiSource.SetSourceValue(PhysicalQuantity value)
        {
            // Order of steps: stop any running pulse, check the voltage bound, switch the source
            // to match the value's unit, write the value, and restart pulse output when the source
            // is pulse.
            lock (locker)
            {

                if (((IMultiSource)this).CurrentSourceType == SourceType.Pluse)
                {
                    // The pulse is stopped before any new value is written; if the stop command
                    // fails the method returns false and writes nothing.
                    if (_DeviceCommInstance.GetPulseStatus().Result != PulseSignalState.Stopped)
                    {
                        if (!_DeviceCommInstance.StopPulse().IsCorrect)
                        {
                            return false;
                        }
                    }
                }
                // Only a unit whose display text upper-cases to exactly "V" is bound-checked; for
                // example 15 V is rejected, while a value in mV upper-cases to "MV" and skips this
                // check.
                if (value.Unit.Display.ToUpper() == "V")
                {
                    if (value.Value > 12 || value.Value < 0)
                        return false;
                }
                // ChangeSourceType gets the unit's display text, so the unit of the value decides
                // the source function; if it fails nothing is written.
                if (!ChangeSourceType(value.Unit.Display))
                    return false;
                iResponse response = _DeviceCommInstance.SetSourceValue(value.Value);
                if (response.IsCorrect)
                {
                    // Reads CurrentSourceType again after ChangeSourceType, so the restart
                    // decision follows the type in effect after the switch.
                    if (((IMultiSource)this).CurrentSourceType == SourceType.Pluse)
                    {
                        return _DeviceCommInstance.StartPulse().IsCorrect;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns null when the read fails, unlike GetSourceValues, which returns a list holding
        /// PhysicalQuantity.Empty.
        /// </summary>
        PhysicalQuantity IMultiSource.GetSourceValue()
        {
            lock (locker)
            {
                iResponse<ValueAndUnit> response = _DeviceCommInstance.GetSourceValue();
                if (response.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(response.Result.Value, UnitConverter(response.Result.Unit));
                }
            }
            return null;
        }

        /// <summary>
        /// The instrument reports one source value, so a successful read yields a one-element list.
        /// </summary>
        List<PhysicalQuantity> IMultiSource.GetSourceValues()
        {
            lock (locker)
            {
                iResponse<ValueAndUnit> response = _DeviceCommInstance.GetSourceValue();
                if (response.IsCorrect)
                {
                    return new List<PhysicalQuantity>() { PhysicalQuantity.CreateRightInstance(response.Result.Value, UnitConverter(response.Result.Unit)) };
                }
            }
            return new List<PhysicalQuantity>() { PhysicalQuantity.Empty };
        }

        /// <summary>
        /// The two-argument overload returns false without contacting the instrument.
        /// </summary>
        bool IMultiSource.SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency)
        {
            return false;
        }

        bool IMultiSource.SupportStandbyFunction
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Writes 0 as the source value in the current source mode and reports whether the
        /// instrument accepted it; SupportStandbyFunction still reports false.
        /// </summary>
        bool IMultiSource.Standby()
        {
            lock (locker)
            {
                iResponse response = _DeviceCommInstance.SetSourceValue(0);
                if (response.IsCorrect)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region I24VPower 24V功能
        /// <summary>
        /// This call takes the lock, like the other instrument commands here.
        /// </summary>
        bool I24VPower.Open24V(bool open)
        {
            lock (locker)
            {
                // true maps to Power24VState.Open and false to Power24VState.Close.
                iResponse response = _DeviceCommInstance.Set24VState(open ? Power24VState.Open : Power24VState.Close);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region IFieldbusTransmitter 现场总线功能
        /// <summary>
        /// The transmitter type ID decides how the connection is checked; reConnect and the
        /// cancellation source are not read here.
        /// </summary>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, CancellationTokenSource cancellationTokenSource)
        {
            lock (locker)
            {
                bool flag = false;
                switch (transmitterTypeID)
                {
                    // These three IDs count as connected at once, with no command sent to the
                    // instrument.
                    case 10030010:
                    case 22001010:
                    case 40002010:
                        flag = true;
                        break;
                    // These three IDs need a HART online check, and the result of that check is
                    // returned; any ID not listed returns false.
                    case 10030020:
                    case 22001020:
                    case 40002020:
                        iResponse response = _DeviceCommInstance.IsHARTOnline();
                        if (response.IsCorrect)
                        {
                            flag = true;
                        }
                        break;
                }
                return flag;
            }
        }

        /// <summary>
        /// Accepts only four IDs: 10030010 and 40002010 are online at once, 10030020 and 40002020
        /// need a HART online check, and any other ID, 22001010 and 22001020 included, gives false.
        /// </summary>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (locker)
            {
                bool flag = false;
                switch (transmitterTypeID)
                {
                    case 10030010:
                    case 40002010:
                        flag = true;
                        break;
                    case 10030020:
                    case 40002020:
                        iResponse response = _DeviceCommInstance.IsHARTOnline();
                        if (response.IsCorrect)
                        {
                            flag = true;
                        }
                        break;
                }
                return flag;
            }
        }
        #endregion

        #region IHARTTransmitter HART变送器功能

        /// <summary>
        /// One process-info query serves all four variables; the ID only chooses which field
        /// becomes the result.
        /// </summary>
        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (locker)
            {
                iResponse<HartTransmitterProcessValue> response = _DeviceCommInstance.GetHartDeviceProcessInfo();
                if (response.IsCorrect)
                {
                    // PV keeps the unit the transmitter reports, while AO and LOOP are given in mA
                    // and Percent in %; AO reads the AO field and LOOP reads the CA field.
                    if (hartProcessTypeID == DomainModel.HART.PV.ID)
                    {
                        return PhysicalQuantity.CreateRightInstance(response.Result.PV.Value, response.Result.PV.Unit.ToString());
                    }
                    else if (hartProcessTypeID == DomainModel.HART.AO.ID)
                    {
                        return PhysicalQuantity.CreateRightInstance(response.Result.AO, "mA");
                    }
                    else if (hartProcessTypeID == DomainModel.HART.LOOP.ID)
                    {
                        return PhysicalQuantity.CreateRightInstance(response.Result.CA, "mA");
                    }
                    else if (hartProcessTypeID == DomainModel.HART.Percent.ID)
                    {
                        return PhysicalQuantity.CreateRightInstance(response.Result.Percent, "%");
                    }
                }
                // Reached when the query fails or the ID matches none of the four HART variables.
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Returns true without sending a command to the instrument, whatever ID and value are
        /// passed.
        /// </summary>
        bool IHARTTransmitter.SetHARTParameter(string parameterID, string parameterValue)
        {
            lock (locker)
            {
                return true;
            }
        }

        /// <summary>
        /// Forwards the display item to the instrument and returns whether the command was
        /// acknowledged.
        /// </summary>
        bool IHARTTransmitter.SetHartProcessDisplay(HartProcessItem item)
        {
            lock (locker)
            {
                iResponse response = _DeviceCommInstance.SetHartProcessDisplay(item);
                return response.IsCorrect;
            }
        }
        /// <summary>
        /// The transmitter type ID is not read; the result comes from one full HART device-info
        /// query and is null when that query fails or yields no data.
        /// </summary>
        DomainModel.TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (locker)
            {
                iResponse<FullHartDeviceInfo> response = _DeviceCommInstance.GetFullHartDeviceInfo();
                if (response.IsCorrect && response.Result != null)
                {
                    var hartDeviceInfo = response.Result;
                    DomainModel.TransmitterDeviceInfo transmitterDeviceInfo = new DomainModel.TransmitterDeviceInfo();
                    var unit = UnitConverter(hartDeviceInfo.MainUnit);
                    // The main unit string is converted and then parsed as a TemperatureUnit, so
                    // this range expects the device's main unit to be a temperature unit.
                    transmitterDeviceInfo.DUTRange = new Cal2.MetrologyBase.Temperatures.TemperatureRange(hartDeviceInfo.InputRangeLower, hartDeviceInfo.InputRangeUpper, Selbera.Domain.Thermology.TemperatureUnit.Parse(UnitConverter(hartDeviceInfo.MainUnit)));
                    transmitterDeviceInfo.Manufacturer = hartDeviceInfo.Manufacturer;
                    transmitterDeviceInfo.Tag = hartDeviceInfo.Tag;
                    transmitterDeviceInfo.Name = hartDeviceInfo.Model;
                    // Only the code "0" means a linear transfer function; any other value,
                    // including an empty string, is treated as square.
                    transmitterDeviceInfo.TransferFunction = hartDeviceInfo.Function == "0" ? DomainModel.TransferFunction.Linear : DomainModel.TransferFunction.Square;
                    transmitterDeviceInfo.SerialNumber = hartDeviceInfo.DeviceNo;
                    transmitterDeviceInfo.Resolution = hartDeviceInfo.Resolution;
                    return transmitterDeviceInfo;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns true without sending any command to the instrument.
        /// </summary>
        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            return true;
        }
        #endregion

        #region ISolutionDevice 解决方案设备
        /// <summary>
        /// Same string as the serial-port key and the DeviceInfo name.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return "FenvaRex"; }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return _ISubDevices;
            }
            set
            {
                _ISubDevices = value;
            }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return _HostDevice;
            }
            set
            {
                _HostDevice = value;
            }
        }

        /// <summary>
        /// Existence is asked of the communication layer under the lock.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (locker)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return _DeviceInfo;
            }
            set
            {
                _DeviceInfo = value;
            }
        }

        /// <summary>
        /// Always false, and ErrorMsgList below hands out a new collection on each read, so this
        /// class keeps no error state.
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A new collection is built with argument 1 on every read, so anything a caller adds to it
        /// is lost on the next read.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// Shared lock for all instrument commands; it is private, so outside code cannot take it
        /// and block the device.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// GetDeviceCode, GetDeviceType and GetDeviceVersion share one pattern: a single query
        /// under the lock, returning String.Empty on failure instead of null.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (locker)
            {
                iResponse<string> response = _DeviceCommInstance.GetCode();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return String.Empty;
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (locker)
            {
                iResponse<string> response = _DeviceCommInstance.GetDevType();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return String.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (locker)
            {
                iResponse<string> response = _DeviceCommInstance.GetVersion();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Sends no command and ignores the argument; it only sets the present gear to pulse auto
        /// range and returns true.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (locker)
            {
                // The mapping is inverted: locking sends OpenCloseState.Close and unlocking sends
                // OpenCloseState.Open.
                iResponse response = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Close : OpenCloseState.Open);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true without any instrument command.
        /// </summary>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// Sends the restart command; success means only that the instrument acknowledged it.
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (locker)
            {
                iResponse response = _DeviceCommInstance.Restart();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Subscriptions are kept in _OnInstrumentComm; adding or removing a handler has no other
        /// effect.
        /// </summary>
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }



        /// <summary>
        /// Getter and setter go straight to _SyncReceiveInterval, which starts at 300.
        /// </summary>
        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return _SyncReceiveInterval;
            }
            set
            {
                _SyncReceiveInterval = value;
            }
        }
        #endregion
    }
}
