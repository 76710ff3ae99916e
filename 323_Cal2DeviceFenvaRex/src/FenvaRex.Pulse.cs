/*
 * Sets the device's pulse output and declares a table of pressure unit items with the types that
 * describe them. The full SetPluseSourceValue overload holds the shared locker and runs a fixed
 * sequence on _DeviceCommInstance. It stops any running pulse, sends the new edge, amplitude,
 * frequency and value, and then starts output again only when pulse is the current source type.
 * The three shorter overloads fill in defaults and forward to the full overload through an IPulse
 * cast.
 */
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Temperatures;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Selbera.Domain.Electricity;

namespace Cal2.Device.FenvaRex
{
    public partial class FenvaRex : Cal2.Device.Base.Multimeters.MultimeterBase, Cal2.Device.Interfaces.Pressure.IPressureGauge, Cal2.Device.Interfaces.Temperatures.IMultiChannelTemperatureCollector, Cal2.Device.Interfaces.Electrics.IHARTTransmitter, Cal2.Device.Interfaces.Electrics.IFieldbusTransmitter, Cal2.Device.Interfaces.Extends.ICalibratorTask, Cal2.Device.Interfaces.Electrics.IMultimeterAccuracyInfo, Cal2.Device.Interfaces.ICalibrationTaskCapability, Cal2.Device.Interfaces.Electrics.IPulse, Cal2.Device.Interfaces.Electrics.ITemperatureMultiSource
    {
        #region IPulse Members
        /// <summary>
        /// Each pressure entry has the same app number, PM type and data bits and differs only in
        /// unit name and decimal places, for example kPa with 2 decimals and Pa with 0.
        /// </summary>
        public static readonly ItemStruct[] All_PRESSURE_ITEM = new ItemStruct[]
        {
            new ItemStruct(50331648,FenvaRex.ItemType.ITEM_TYPE_PM,"Pa",6,0,"Pa"),
            new ItemStruct(50331648,FenvaRex.ItemType.ITEM_TYPE_PM,"kPa",6,2,"kPa"),
            new ItemStruct(50331648,FenvaRex.ItemType.ITEM_TYPE_PM,"MPa",6,4,"MPa"),
            new ItemStruct(50331648,FenvaRex.ItemType.ITEM_TYPE_PM,"psi",6,3,"psi"),
            new ItemStruct(50331648,FenvaRex.ItemType.ITEM_TYPE_PM,"bar",6,4,"bar"),
            new ItemStruct(50331648,FenvaRex.ItemType.ITEM_TYPE_PM,"mbar",6,1,"mbar"),
            new ItemStruct(50331648,FenvaRex.ItemType.ITEM_TYPE_PM,"inHg",6,3,"inHg"),
            new ItemStruct(50331648,FenvaRex.ItemType.ITEM_TYPE_PM,"mmHg",6,1,"mmHg"),
            new ItemStruct(50331648,FenvaRex.ItemType.ITEM_TYPE_PM,"inH2O",6,1,"inH2O"),
            new ItemStruct(50331648,FenvaRex.ItemType.ITEM_TYPE_PM,"mmH2O",6,0,"mmH2O"),
            new ItemStruct(50331648,FenvaRex.ItemType.ITEM_TYPE_PM,"kgf/cm2",6,4,"kgf/cm2"),
        };
        /// <summary>
        /// None is -1, so it cannot clash with the real categories, which run from 0 to 5.
        /// </summary>
        public enum ItemType
        {
            None = -1, // 0xFFFFFFFF
            ITEM_TYPE_E = 0,
            ITEM_TYPE_RTD = 1,
            ITEM_TYPE_TC = 2,
            ITEM_TYPE_PM = 3,
            ITEM_TYPE_HART = 4,
            ITEM_TYPE_VALUE = 5,
        }




        /// <summary>
        /// Describes one selectable item: its app number, category, display name, data bits,
        /// decimal places and range unit string.
        /// </summary>
        public struct ItemStruct
        {
            public int AppNumber;
            public ItemType IType;
            public string NickName;
            public int DataBits;
            public int Decimals;
            public string RangeUnit;
            /// <summary>
            /// Copies each argument into the field of the same name, because a struct constructor
            /// must assign every field.
            /// </summary>
            public ItemStruct(int appNumber, ItemType iType, string nickName, int dataBits, int decimals, string rangeUnit)
            {
                AppNumber = appNumber;
                IType = iType;
                NickName = nickName;
                DataBits = dataBits;
                Decimals = decimals;
                RangeUnit = rangeUnit;
            }


        }





        /// <summary>
        /// The whole stop, configure and start sequence runs under locker, so concurrent callers
        /// cannot interleave commands to the comm instance. It returns false if a needed stop fails
        /// or if the device rejects the new settings.
        /// </summary>
        bool Cal2.Device.Interfaces.Electrics.IPulse.SetPluseSourceValue(Selbera.Comm.Data.Common.PulseEdge edge, Selbera.Domain.Electricity.Voltage amplitude, Selbera.Domain.Electricity.Frequency frequency, double value)
        {
            lock (locker)
            {
                // A nonzero pulse status is treated as output running, so output is stopped before
                // the new settings are sent. If the stop fails, nothing is sent.
                if (_DeviceCommInstance.GetPulseStatus().Result != 0U)
                {
                    if (!_DeviceCommInstance.StopPulse().IsCorrect)
                    {
                        return false;
                    }
                }
                Selbera.Comm.Devices.iResponse reponse = _DeviceCommInstance.ChangeToSource_Pulse(edge, amplitude, frequency, value);
                if (reponse.IsCorrect)
                {
                    // Output restarts only when pulse is the active source type. Otherwise the
                    // settings are sent, pulse is not started, and the method returns true.
                    if (((Cal2.Device.Interfaces.Electrics.IMultiSource)this).CurrentSourceType == Cal2.Device.Base.Multimeters.SourceType.Pluse)
                    {
                        return _DeviceCommInstance.StartPulse().IsCorrect;
                    }
                    return true;
                }
                return false;
            }

        }
        /// <summary>
        /// Uses a rising edge and a 5 V amplitude. For example, (1000, 10) sends 1000 Hz with value
        /// 10.
        /// </summary>
        bool Cal2.Device.Interfaces.Electrics.IPulse.SetPluseSourceValue(double frequencyValue, double value)
        {
            // The cast to IPulse is needed because the full overload is an explicit interface
            // implementation.
            return ((Cal2.Device.Interfaces.Electrics.IPulse)this).SetPluseSourceValue(Selbera.Comm.Data.Common.PulseEdge.Rising, new Selbera.Domain.Electricity.Voltage(5, Selbera.Domain.Unit.Parse("V")), new Selbera.Domain.Electricity.Frequency(frequencyValue, Selbera.Domain.Unit.Parse("Hz")), value);
        }

        /// <summary>
        /// Applies every default: rising edge, 5 V amplitude and 5000 Hz.
        /// </summary>
        bool Cal2.Device.Interfaces.Electrics.IPulse.SetPluseSourceValue(double value)
        {
            return ((Cal2.Device.Interfaces.Electrics.IPulse)this).SetPluseSourceValue(Selbera.Comm.Data.Common.PulseEdge.Rising, new Selbera.Domain.Electricity.Voltage(5, Selbera.Domain.Unit.Parse("V")), new Selbera.Domain.Electricity.Frequency(5000, Selbera.Domain.Unit.Parse("Hz")), value);
        }
        /// <summary>
        /// Frequency comes before amplitude in the arguments, and they are taken as Hz and V, so
        /// (2000, 12, 5) sends 2000 Hz at 12 V.
        /// </summary>
        bool Cal2.Device.Interfaces.Electrics.IPulse.SetPluseSourceValue(double frequencyValue, double amplitudeValue, double value)
        {
            return ((Cal2.Device.Interfaces.Electrics.IPulse)this).SetPluseSourceValue(Selbera.Comm.Data.Common.PulseEdge.Rising, new Selbera.Domain.Electricity.Voltage(amplitudeValue, Selbera.Domain.Unit.Parse("V")), new Selbera.Domain.Electricity.Frequency(frequencyValue, Selbera.Domain.Unit.Parse("Hz")), value);
        }



        #endregion
    }
}
