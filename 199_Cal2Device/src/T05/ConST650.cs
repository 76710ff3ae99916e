/*
 * Declares the device class, tagged with the ConfigurableDevice key "6530". It derives from
 * PCBBase and implements the interfaces whose members are spread across the partial files. It
 * supplies "PCB" as the device ID and the Selbera PCB type as the communication class type, and
 * accepts only the PCS_T_05 and PCS_T_06 models. For current commutation it reports hardware
 * handling with no command support, and every commutation call throws NotSupportedException.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.PCB;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.PCB;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.PCB;
using Selbera.Comm.Devices.PCB.Data;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using System;
using PCBBase = Cal2.Device.PCB.PCBBase;

namespace Cal2.Device.T05
{
    [ConfigurableDevice("6530")]
    public partial class ConST650 
        : PCBBase
        , IMultiChannelTemperatureCollector
        , IGetDataAcquisitionChannelProfile
        , ISetDataAcquisitionChannelProfile
        , IReadingMultiChannelData
        , IEffectiveReadingTemperatureSwitchValue
        , ICurrentCommutation
        , I24VPower
        , ISharingDevice
        , IHARTTransmitter 
        , IFieldbusTransmitter
        , IMultimeterAccuracyInfo
        , IAutoMeasuringWire3RTD
    {
        public ConST650()
        {

        }
        protected override string CurrentDeviceID
        {
            get
            {
                return "PCB";
            }
        }
        protected override Type DeviceCommInstanceType
        {
            get
            {
                return typeof(Selbera.Comm.Devices.PCB.PCB);
            }
        }
        /// <summary>
        /// Any model other than PCS_T_05 or PCS_T_06 is rejected.
        /// </summary>
        public override bool CheckDeviceMode(DeviceModel deviceModel)
        {
            if (deviceModel == DeviceModel.PCS_T_05 || deviceModel == DeviceModel.PCS_T_06)
            {
                return true;
            }
            return false;
        }
        #region ICurrentCommutation 成员
        /// <summary>
        /// Together with the zero default delay and IsSupportCurrentCommutationCommand returning
        /// false, this reports that direction switching happens in hardware and cannot be
        /// commanded.
        /// </summary>
        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            get { return true; }
        }
        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            get { return 0; }
        }
        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            get { return false; }
        }
        /// <summary>
        /// Always reports NeedlessCommutation, so callers never need to change direction.
        /// </summary>
        public DirectionOfCurrent CurrentDirection
        {
            get { return DirectionOfCurrent.NeedlessCommutation; }
        }

        /// <summary>
        /// Both CurrentCommunicate overloads throw, in line with IsSupportCurrentCommutationCommand
        /// returning false. Callers should check that flag before calling either one.
        /// </summary>
        bool ICurrentCommutation.CurrentCommunicate()
        {
            throw new NotSupportedException();
        }

        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Also throws, so multimeter compatibility cannot be queried through this device.
        /// </summary>
        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
