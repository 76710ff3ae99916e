/*
 * Models a probe placed on a channel of a data collection box, either taken from a registered lab
 * device or a virtual humidity probe that turns an electrical signal into relative humidity.
 * Instances are binary-serialized into a solution's probe list, so the NonSerialized fields
 * (occupied flag, sub-type name cache, channel profile) come back as defaults after loading. The
 * device constructor reads the probe technical indicator to fill correction value, unit, sub-type
 * and wire type, and Copy duplicates the stored settings; the virtual subclass adds the two ranges
 * used by ConverterToHumidity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Core.Interfaces;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using System.Linq.Expressions;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel
{
    [Serializable]
    public class TempFieldProbeView : SimpleViewModel, ISequencedObject
    {
        #region 字段

        private int _sequenceNumber;
        private string _ID;
        private int _SubTypeID;
        private string _DeviceTypeID;
        private TempFieldProbeCorrectionValue _CorrectionValue;
        private string _Unit;
        /// <summary>
        /// Defaults to two-wire; the device constructor changes it only for RTD probes.
        /// </summary>
        private int _WireType = 2;
        private string _ChannelInfo;
        private string _BoxIndex;
        private string _SupportBoxID;
        private bool _IsVirtualProbe;
        /// <summary>
        /// Runtime-only flag: not serialized, so it is false after deserialization.
        /// </summary>
        [NonSerialized]
        private bool _IsOccupied = false;
        #endregion 字段

        #region 属性

        [NotMapped]
        public int SequenceNumber
        {
            get { return _sequenceNumber; }
            set { SetPropertyValue(ref _sequenceNumber, value, () => SequenceNumber); }
        }

        public IDelegateCommand CloseCommand { get; private set; }

        /// <summary>
        /// 探头编号
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set
            {
                SetPropertyValue(ref _ID, value, () => ID);
            }
        }

        /// <summary>
        /// 探头类型 - 温度子类型
        /// </summary>
        public int SubTypeID
        {
            get { return _SubTypeID; }
            set { SetPropertyValue(ref _SubTypeID, value, () => SubTypeID); }
        }

        /// <summary>
        /// 探头类型 - 设备类型编号
        /// </summary>
        public string SystemDeviceTypeID
        {
            get { return _DeviceTypeID; }
            set
            {
                SetPropertyValue(ref _DeviceTypeID, value, () => SystemDeviceTypeID);
            }
        }

        /// <summary>
        /// 矫正值 - 线性化Value
        /// </summary>
        public TempFieldProbeCorrectionValue CorrectionValue
        {
            get { return _CorrectionValue; }
            set
            {
                SetPropertyValue(ref _CorrectionValue, value, () => CorrectionValue);
            }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return _Unit; }
            set
            {
                SetPropertyValue(ref _Unit, value, () => Unit); ;
            }
        }

        /// <summary>
        /// 2代表二线制，3代表三线制，4代表四线制，默认为2
        /// </summary>
        public int WireType
        {
            get
            {
                return _WireType;
            }
            set
            {
                SetPropertyValue(ref _WireType, value, () => WireType);
            }
        }

        /// <summary>
        /// 通道信息
        /// </summary>
        public string ChannelInfo
        {
            get { return _ChannelInfo; }
            set
            {
                SetPropertyValue(ref _ChannelInfo, value, () => ChannelInfo);
            }
        }

        /// <summary>
        /// 带通道信息的
        /// </summary>
        public string ChannelInfoWithBoxNo
        {
            // Plain concatenation with no separator: BoxIndex "2" and ChannelInfo "CH05" give
            // "2CH05"; it raises no change notification of its own when either part changes.
            get
            {
                return BoxIndex + ChannelInfo;
            }
        }

        /// <summary>
        /// 板盒索引
        /// </summary>
        public string BoxIndex
        {
            get { return _BoxIndex; }
            set { SetPropertyValue(ref _BoxIndex, value, () => BoxIndex); }
        }

         public string SupportBoxID
         {
             get { return _SupportBoxID; }
             set { SetPropertyValue(ref _SupportBoxID, value, () => SupportBoxID); }
         }

        /// <summary>
        /// 是否是虚拟探头
        /// </summary>
         public bool IsVirtualProbe
        {
            get { return _IsVirtualProbe; }
            set { SetPropertyValue(ref _IsVirtualProbe, value, () => IsVirtualProbe); }
        }

        [NonSerialized]
        private string _SubTypeName;
        public string SubTypeName
        {
            get
            {
                // The name is worked out on a read that finds it empty: -9999 marks a humidity
                // probe and gives "Hum", and any other ID is looked up as a temperature sub-type.
                // A failed lookup leaves it null and is retried on the next read; once set, it is
                // not refreshed if SubTypeID changes.
                if (string.IsNullOrEmpty(_SubTypeName))
                {
                    if (SubTypeID == -9999)
                    {
                        _SubTypeName = "Hum";
                    }
                    else
                    {
                        var tempUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetTemperatureSubUUTType(SubTypeID);
                        if (tempUUTType != null)
                        {
                            _SubTypeName = tempUUTType.Name;
                        }
                    }
                }
                return _SubTypeName;
            }
        }

        /// <summary>
        /// 已经被占用
        /// </summary>
        public bool IsOccupied
        {
            get { return _IsOccupied; }
            set { SetPropertyValue(ref _IsOccupied, value, () => IsOccupied); }
        }

        /// <summary>
        /// Not serialized; a loaded probe has no channel profile until one is assigned again.
        /// </summary>
        [NonSerialized]
        private DataAcquisitionChannelInfoBase _ChannelProfile;


        /// <summary>
        /// Channel Profile
        /// </summary>
        public DataAcquisitionChannelInfoBase ChannelProfile
        {
            get { return _ChannelProfile; }
            set
            {
                if (SetPropertyValue(ref _ChannelProfile, value, () => ChannelProfile))
                {
                }
            }
        }

        #endregion 属性

        /// <summary>
        /// Used by Copy and by the virtual subclass; leaves every field at its default.
        /// </summary>
        public TempFieldProbeView()
        {
        }

        /// <summary>
        /// A probe made from a registered lab device, placed on a channel of a box: the device's ID
        /// and system device type and, from its probe technical indicator, the correction value,
        /// the unit, the sub-type (-9999 for a humidity probe) and the wire type (an RTD probe's
        /// own, two-wire for the others, as the virtual probes are stored).
        /// </summary>
        public TempFieldProbeView(LabDevice labDevice, string channelInfo, string supportBoxID)
        {
            ID = labDevice.DeviceID;
            SystemDeviceTypeID = labDevice.SystemDeviceID;
            ChannelInfo = channelInfo;
            SupportBoxID = supportBoxID;
            ProbeTechnicalIndicatorBase ti = labDevice.TechnicalIndicatorManager.GetTempFieldProbeIndicator();
            // Without a probe indicator only the identity, channel and box are set; Unit and
            // SubTypeID stay unset and WireType stays 2.
            if (ti == null)
            {
                return;
            }
            CorrectionValue = ti.CorrectionValue;
            if (ti is WiredHumidityProbeTechnicalIndicator)
            {
                Unit = "%RH";
                SubTypeID = -9999;
                // Humidity probes return here, before the wire-type step, so they keep the
                // two-wire default.
                return;
            }
            SensorProbeTechnicalIndicator sensor = ti as SensorProbeTechnicalIndicator;
            if (sensor != null)
            {
                if (sensor.Range != null)
                {
                    // Unit and sub-type are each taken only when the sensor indicator has the
                    // matching range or graduation type.
                    Unit = sensor.Range.Unit.Display;
                }
                if (sensor.GraduationType != null)
                {
                    SubTypeID = sensor.GraduationType.UUTTypeID;
                }
            }
            WiredRTDProbeTechnicalIndicator rtd = ti as WiredRTDProbeTechnicalIndicator;
            // Every indicator reaching this line that is not an RTD one ends as two-wire.
            WireType = rtd != null ? rtd.WireType.Value : 2;
        }

        /// <summary>
        /// Carries over the stored settings; BoxIndex, IsOccupied, ChannelProfile and the cached
        /// sub-type name are not copied, and CorrectionValue is assigned as is.
        /// </summary>
        public virtual TempFieldProbeView Copy()
        {
            var view = new TempFieldProbeView();
            view.CorrectionValue = CorrectionValue;
            view.ID = ID;
            view.SequenceNumber = SequenceNumber;
            view.SystemDeviceTypeID = SystemDeviceTypeID;
            view.Unit = Unit;
            view.WireType = WireType;
            view.ChannelInfo = ChannelInfo;
            view.SubTypeID = SubTypeID;
            view.IsVirtualProbe = IsVirtualProbe;
            view.SupportBoxID = SupportBoxID;
            return view;
        }
    }

    /// <summary>
    /// 虚拟湿度探头
    /// </summary>
    [Serializable]
    public class VirtualHumidityProbeView : TempFieldProbeView
    {
        /// <summary>
        /// As ConverterToHumidity uses them, the Input bounds are the humidity range in %RH and the
        /// Output bounds are the electrical signal range, in OutputUnit.
        /// </summary>
        private double _InputRangeLower;
        private double _InputRangeUpper;
        private double _OutputRangeLower;
        private double _OutputRangeUpper;
        /// <summary>
        /// Unit text of the electrical signal, parsed by ConverterToHumidity; the incoming quantity
        /// must be convertible to it.
        /// </summary>
        private string _OutputUnit;

        public double InputRangeLower
        {
            get { return _InputRangeLower; }
            set { SetPropertyValue(ref _InputRangeLower, value, () => InputRangeLower); }
        }

        public double InputRangeUpper
        {
            get { return _InputRangeUpper; }
            set { SetPropertyValue(ref _InputRangeUpper, value, () => InputRangeUpper); }
        }

        public double OutputRangeLower
        {
            get { return _OutputRangeLower; }
            set { SetPropertyValue(ref _OutputRangeLower, value, () => OutputRangeLower); }
        }

        public double OutputRangeUpper
        {
            get { return _OutputRangeUpper; }
            set { SetPropertyValue(ref _OutputRangeUpper, value, () => OutputRangeUpper); }
        }

        public string OutputUnit
        {
            get { return _OutputUnit; }
            set { SetPropertyValue(ref _OutputUnit, value, () => OutputUnit); }
        }

        public VirtualHumidityProbeView()
            : base()
        {
            // A virtual probe has no device ID, uses the -9999 humidity sub-type marker and
            // four-wire connection, and reads in %RH.
            this.ID = string.Empty;
            this.SubTypeID = -9999;
            WireType = 4;
            Unit = "%RH";
            IsVirtualProbe = true;
        }

        /// <summary>
        /// Copies the same base settings as the base Copy, plus the two ranges and OutputUnit, so
        /// the copy converts signals the same way.
        /// </summary>
        public override TempFieldProbeView Copy()
        {
            var view = new VirtualHumidityProbeView();
            view.CorrectionValue = CorrectionValue;
            view.ID = ID;
            view.SequenceNumber = SequenceNumber;
            view.SystemDeviceTypeID = SystemDeviceTypeID;
            view.Unit = Unit;
            view.WireType = WireType;
            view.ChannelInfo = ChannelInfo;
            view.SubTypeID = SubTypeID;
            view.IsVirtualProbe = IsVirtualProbe;
            view.SupportBoxID = SupportBoxID;

            view.InputRangeLower = InputRangeLower;
            view.InputRangeUpper = InputRangeUpper;
            view.OutputRangeLower = OutputRangeLower;
            view.OutputRangeUpper = OutputRangeUpper;
            view.OutputUnit = OutputUnit;
            return view;
        }

        /// <summary>
        /// 将传入的电信号单位，转换为相对湿度
        /// </summary>
        public PhysicalQuantity ConverterToHumidity(PhysicalQuantity electricity)
        {
            // The signal is first converted to OutputUnit so it matches the Output range; if that
            // yields an empty quantity, an empty result is returned.
            PhysicalQuantity newElectricity = electricity.ToOtherUnit(Selbera.Domain.Unit.Parse(OutputUnit));
            if (PhysicalQuantity.IsEmpty(newElectricity))
                return PhysicalQuantity.Empty;
            // Linear mapping from the signal range to the humidity range: with Input 0 to 100,
            // Output 4 to 20 mA and a 12 mA signal, 0 + (100 / 16) × (12 − 4) = 50 %RH. Signals
            // outside the range are extrapolated, not clamped, so 24 mA gives 125 %RH; equal
            // Output bounds make the double division produce infinity or NaN.
            double humidity = InputRangeLower + ((InputRangeUpper - InputRangeLower) / (OutputRangeUpper - OutputRangeLower)) * (newElectricity.Value - OutputRangeLower);
            return PhysicalQuantity.CreateRightInstance(humidity, "%RH");
        }
    }
}
