/*
 * Holds the settings shared by every acquisition channel and sub-channel, from identity and labels
 * through capabilities, sensor data, timing, cold-junction and filtering options to links with an
 * instrument and a saved profile. Almost every property routes its setter through
 * SetPropertyValue; the auto-properties RTDWireType and r do not. Subclasses supply Description,
 * and BindingDescription defaults to whatever Description the subclass returns.
 * HasMeasuringCapability is the one method with logic: it checks a gear against
 * MeasuringCapabilitys.
 */
using Cal2.Device.Base.Multimeters;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Data.Common;

namespace Cal2.Device.Base.TemperatureMultipexSwitch
{
    public abstract class DataAcquisitionChannelInfoBase : SimpleViewModel
    {
        string _ID;
        public string ID
        {
            get
            {
                return _ID;
            }
            set
            {
                SetPropertyValue(ref _ID, value, () => ID);
            }
        }

        /// <summary>
        /// Protected so subclass constructors can set the number without SetPropertyValue. The
        /// public setter does go through it.
        /// </summary>
        protected int _channelNumber;
        public int ChannelNumber
        {
            get
            {
                return _channelNumber;
            }
            set
            {
                SetPropertyValue(ref _channelNumber, value, () => ChannelNumber);
            }
        }

        /// <summary>
        /// The private field is assigned only by its initializer, and the setter below discards
        /// input, so the base Description is the empty string. DataAcquisitionChannelInfo and
        /// DataAcquisitionSubChannelInfo override it.
        /// </summary>
        string _Description = string.Empty;
        public virtual string Description
        {
            get
            {
                return _Description;
            }
            set { }
        }
        /// <summary>
        /// Reads Description through virtual dispatch. A subclass that overrides only Description,
        /// such as DataAcquisitionSubChannelInfo, therefore gets the same text here.
        /// </summary>
        public virtual string BindingDescription
        {
            get
            {
                return Description;
            }
            set { }
        }

        string _Label;
        public string Label
        {
            get
            {
                return _Label;
            }
            set
            {
                SetPropertyValue(ref _Label, value, () => Label);
            }
        }

        /// <summary>
        /// Starts null, not empty. HasMeasuringCapability treats null and empty alike.
        /// </summary>
        List<MeasuringGearBase> _MeasuringCapabilitys;
        public List<MeasuringGearBase> MeasuringCapabilitys
        {
            get
            {
                return _MeasuringCapabilitys;
            }
            set
            {
                SetPropertyValue(ref _MeasuringCapabilitys, value, () => MeasuringCapabilitys);
            }
        }

        List<RTDWireType> _WireCapabilitys;
        public List<RTDWireType> WireCapabilitys
        {
            get
            {
                return _WireCapabilitys;
            }
            set
            {
                SetPropertyValue(ref _WireCapabilitys, value, () => WireCapabilitys);
            }
        }

        bool _HasAutoColdJunctionCompensation;
        public bool HasAutoColdJunctionCompensation
        {
            get
            {
                return _HasAutoColdJunctionCompensation;
            }
            set
            {
                SetPropertyValue(ref _HasAutoColdJunctionCompensation, value, () => HasAutoColdJunctionCompensation);
            }
        }

        /// <summary>
        /// A capability matches only when both its runtime type and its ID equal the query's. A
        /// gear of another subclass with the same ID does not match, and neither does a gear of the
        /// same subclass with a different ID. A null or empty list returns false before any
        /// comparison. Example: with two capabilities of one gear type, a query of that type whose
        /// ID equals the second one's counts 1 and returns true.
        /// </summary>
        public bool HasMeasuringCapability(MeasuringGearBase type)
        {
            if (this.MeasuringCapabilitys == null || this.MeasuringCapabilitys.Count == 0)
                return false;
            else
                return this.MeasuringCapabilitys.Count(t => t.GetType() == type.GetType() && t.ID == type.ID) > 0;
        }

        bool _IsEnable;
        public bool IsEnable
        {
            get
            {
                return _IsEnable;
            }
            set
            {
                SetPropertyValue(ref _IsEnable, value, () => IsEnable);
            }
        }

        string _SensorName;
        public string SensorName
        {
            get
            {
                return _SensorName;
            }
            set
            {
                SetPropertyValue(ref _SensorName, value, () => SensorName);
            }
        }

        /// <summary>
        /// Defaults to the empty string, unlike SensorName, which starts null.
        /// </summary>
        string _SensorSN = string.Empty;
        public string SensorSN
        {
            get
            {
                return _SensorSN;
            }
            set
            {
                SetPropertyValue(ref _SensorSN, value, () => SensorSN);
            }
        }

        MeasuringGearBase _MeasuringItem;
        public MeasuringGearBase MeasuringItem
        {
            get
            {
                return _MeasuringItem;
            }
            set
            {
                SetPropertyValue(ref _MeasuringItem, value, () => MeasuringItem);
            }
        }

        MeasuringGearBase _Gear;
        public MeasuringGearBase Gear
        {
            get
            {
                return _Gear;
            }
            set
            {
                SetPropertyValue(ref _Gear, value, () => Gear);
            }
        }

        /// <summary>
        /// Defaults to 3000 and, as a ushort, cannot exceed 65535. The setter names the property as
        /// a string literal, which must be kept in step with any rename.
        /// </summary>
        ushort _ChannelReadingDealy = 3000;
        public ushort ChannelReadingDealy
        {
            get
            {
                return _ChannelReadingDealy;
            }
            set
            {
                SetPropertyValue(ref _ChannelReadingDealy, value, "ChannelReadingDealy");
            }
        }

        /// <summary>
        /// Typed as object, so using it requires a cast to whichever instrument class the caller
        /// expects.
        /// </summary>
        object _Instrument;
        public object Instrument
        {
            get
            {
                return _Instrument;
            }
            set
            {
                SetPropertyValue(ref _Instrument, value, () => Instrument);
            }
        }

        /// <summary>
        /// An auto-property, so unlike its neighbours a change here does not go through
        /// SetPropertyValue. Its type is byte, not the RTDWireType type held by WireCapabilitys, so
        /// the class does not check it against that list.
        /// </summary>
        public byte RTDWireType
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to 200. Like ChannelReadingDealy, its setter passes the name as a string
        /// literal.
        /// </summary>
        ushort _CompensateInterval = 200;
        public ushort CompensateInterval
        {
            get
            {
                return _CompensateInterval;
            }
            set
            {
                SetPropertyValue(ref _CompensateInterval, value, "CompensateInterval");
            }
        }

        /// <summary>
        /// DUTResistanceUpperValue and DUTVoltageUpperValue start at 0, and this class never
        /// compares anything against them.
        /// </summary>
        double _DUTResistanceUpperValue;
        public double DUTResistanceUpperValue
        {
            get
            {
                return _DUTResistanceUpperValue;
            }
            set
            {
                SetPropertyValue(ref _DUTResistanceUpperValue, value, () => DUTResistanceUpperValue);
            }
        }

        public double r
        {
            get;
            set;
        }

        /// <summary>
        /// CJCType and CJCFixedValue sit beside HasAutoColdJunctionCompensation with no rule tying
        /// them together, so any combination can be set.
        /// </summary>
        CJCType _CJCType;
        public CJCType CJCType
        {
            get
            {
                return _CJCType;
            }
            set
            {
                SetPropertyValue(ref _CJCType, value, () => CJCType);
            }
        }

        double _CJCFixedValue;
        public double CJCFixedValue
        {
            get
            {
                return _CJCFixedValue;
            }
            set
            {
                SetPropertyValue(ref _CJCFixedValue, value, () => CJCFixedValue);
            }
        }

        /// <summary>
        /// The only boolean field in this class that starts true.
        /// </summary>
        bool _EnableTCOffDetection = true;
        public bool EnableTCOffDetection
        {
            get
            {
                return _EnableTCOffDetection;
            }
            set
            {
                SetPropertyValue(ref _EnableTCOffDetection, value, () => EnableTCOffDetection);
            }
        }

        double _DUTVoltageUpperValue;
        public double DUTVoltageUpperValue
        {
            get
            {
                return _DUTVoltageUpperValue;
            }
            set
            {
                SetPropertyValue(ref _DUTVoltageUpperValue, value, () => DUTVoltageUpperValue);
            }
        }

        TemperatureSwitchType _SwitchType;
        public TemperatureSwitchType SwitchType
        {
            get
            {
                return _SwitchType;
            }
            set
            {
                SetPropertyValue(ref _SwitchType, value, () => SwitchType);
            }
        }

        byte _PowerSupply;
        public byte PowerSupply
        {
            get
            {
                return _PowerSupply;
            }
            set
            {
                SetPropertyValue(ref _PowerSupply, value, () => PowerSupply);
            }
        }

        int _CurrentCalItemType;
        public int CurrentCalItemType
        {
            get
            {
                return _CurrentCalItemType;
            }
            set
            {
                SetPropertyValue(ref _CurrentCalItemType, value, () => CurrentCalItemType);
            }
        }

        DataAcquisitionRate _Rate;
        public DataAcquisitionRate Rate
        {
            get
            {
                return _Rate;
            }
            set
            {
                SetPropertyValue(ref _Rate, value, () => Rate);
            }
        }

        byte _Times;
        public byte Times
        {
            get
            {
                return _Times;
            }
            set
            {
                SetPropertyValue(ref _Times, value, () => Times);
            }
        }

        int _LeaveOutExtremums;
        public int LeaveOutExtremums
        {
            get
            {
                return _LeaveOutExtremums;
            }
            set
            {
                SetPropertyValue(ref _LeaveOutExtremums, value, () => LeaveOutExtremums);
            }
        }

        DataCollectorFilteringMethod _DataFilterMethod;
        public DataCollectorFilteringMethod DataFilterMethod
        {
            get
            {
                return _DataFilterMethod;
            }
            set
            {
                SetPropertyValue(ref _DataFilterMethod, value, () => DataFilterMethod);
            }
        }

        /// <summary>
        /// Links the live channel to a DataAcquisitionChannelProfile, which records the board
        /// serial, board number and type, channel number and associated instrument as separate
        /// values.
        /// </summary>
        DataAcquisitionChannelProfile _ChannelProfile;
        public DataAcquisitionChannelProfile ChannelProfile
        {
            get
            {
                return _ChannelProfile;
            }
            set
            {
                SetPropertyValue(ref _ChannelProfile, value, () => ChannelProfile);
            }
        }


        /// <summary>
        /// InstrumentInfo1 to InstrumentInfo4 are four string slots that start null. This class
        /// gives them no meaning and never reads them itself.
        /// </summary>
        string _InstrumentInfo1;
        public string InstrumentInfo1
        {
            get
            {
                return _InstrumentInfo1;
            }
            set
            {
                SetPropertyValue(ref _InstrumentInfo1, value, () => InstrumentInfo1);
            }
        }

        string _InstrumentInfo2;
        public string InstrumentInfo2
        {
            get
            {
                return _InstrumentInfo2;
            }
            set
            {
                SetPropertyValue(ref _InstrumentInfo2, value, () => InstrumentInfo2);
            }

        }

        string _InstrumentInfo3;
        public string InstrumentInfo3
        {
            get
            {
                return _InstrumentInfo3;
            }
            set
            {
                SetPropertyValue(ref _InstrumentInfo3, value, () => InstrumentInfo3);
            }
        }

        string _InstrumentInfo4;
        public string InstrumentInfo4
        {
            get
            {
                return _InstrumentInfo4;
            }
            set
            {
                SetPropertyValue(ref _InstrumentInfo4, value, () => InstrumentInfo4);
            }
        }


        /// <summary>
        /// UUTType and SubUUTType pass their names as strings, so those literals must follow any
        /// rename. Note that this backing field is the lower-case _uutType.
        /// </summary>
        UUTType _uutType;
        public UUTType UUTType
        {
            get { return _uutType; }
            set
            {
                SetPropertyValue(ref _uutType, value, "UUTType");
            }
        }

        UUTType _SubUUTType;
        public UUTType SubUUTType
        {
            get { return _SubUUTType; }
            set
            {
                SetPropertyValue(ref _SubUUTType, value, "SubUUTType");
            }
        }


    }
}
