/*
 * Holds the editable configuration of a pressure scanner, and its live readings, as view-model
 * objects. The extended info keeps a flat channel list, a multi-group flag and a list of channel
 * groups. Each group carries its own sensor type, input range and unit, resolution, tolerance
 * level, channel number bounds and channel list. Stored properties are written through the base
 * SetPropertyValue with a lambda naming the property. A group's range object and range text, and a
 * channel's names, are worked out on each read. Live data pairs a channel number with a Pressure
 * reading.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
namespace Cal2.MetrologyBase
{
    #region PressureScannerExtendInfo
    [Serializable]
    public class PressureScannerExtendInfo : SimpleViewModel
    {
        /// <summary>
        /// This flat channel list is separate from the lists held by each group in ChannelGroups,
        /// and nothing here keeps the two in step.
        /// </summary>
        private ObservableCollection<PressureScannerChannelInfo> _Channels = new ObservableCollection<PressureScannerChannelInfo>();
        public ObservableCollection<PressureScannerChannelInfo> Channels
        {
            get
            {
                return _Channels;
            }
            set
            {
                base.SetPropertyValue(ref _Channels, value, () => this.Channels);
            }
        }
        /// <summary>
        /// Defaults to false. Nothing in this class ties it to whether ChannelGroups has entries.
        /// </summary>
        private bool _IsMultiGroup = false;
        public bool IsMultiGroup
        {
            get
            {
                return _IsMultiGroup;
            }
            set
            {
                base.SetPropertyValue(ref _IsMultiGroup, value, () => this.IsMultiGroup);
            }
        }
        private ObservableCollection<PressureScannerChannelGroup> _ChannelGroups = new ObservableCollection<PressureScannerChannelGroup>();
        public ObservableCollection<PressureScannerChannelGroup> ChannelGroups
        {
            get
            {
                return _ChannelGroups;
            }
            set
            {
                base.SetPropertyValue(ref _ChannelGroups, value, () => this.ChannelGroups);
            }
        }
        /// <summary>
        /// The collections are created by their field initializers, so a new instance starts with
        /// empty lists rather than null.
        /// </summary>
        public PressureScannerExtendInfo()
            : base()
        {
        }
    }
    #endregion

    #region PressureScannerChannelGroup
    [Serializable]
    public class PressureScannerChannelGroup : SimpleViewModel
    {
        private string _GroupID;
        public string GroupID
        {
            get
            {
                return _GroupID;
            }
            set
            {
                base.SetPropertyValue(ref _GroupID, value, () => this.GroupID);
            }
        }
        /// <summary>
        /// Built fresh on each read from the input signal fields. It is a real range only when both
        /// bounds hold a non-NaN value and the unit is set and not empty; any missing piece gives
        /// PressureRange.Empty. No order between the two bounds is checked.
        /// </summary>
        public PressureRange RangeObject
        {
            get
            {
                if (InputSignalLRV.HasValue && InputSignalURV.HasValue && InputSignalUnitObject != null &&
                    (!double.IsNaN(InputSignalLRV.Value)) && (!double.IsNaN(InputSignalURV.Value)) && (!Unit.IsEmpty(InputSignalUnitObject)))
                {
                    return new PressureRange(InputSignalLRV.Value, InputSignalURV.Value, InputSignalUnitObject.ToString());
                }
                else
                    return PressureRange.Empty;
            }
        }
        /// <summary>
        /// Applies the same check as RangeObject but returns text. For bounds 0 and 100 and a unit
        /// whose text is kPa, it yields (0～100)kPa with a full-width tilde. Any missing or NaN
        /// piece gives an empty string.
        /// </summary>
        public string RangeText
        {
            get
            {
                if (InputSignalLRV.HasValue && InputSignalURV.HasValue && InputSignalUnitObject != null &&
                    (!double.IsNaN(InputSignalLRV.Value)) && (!double.IsNaN(InputSignalURV.Value)) && (!Unit.IsEmpty(InputSignalUnitObject)))
                {
                    return string.Format("({0}～{1}){2}", InputSignalLRV.Value, InputSignalURV.Value, InputSignalUnitObject.ToString());
                }
                else
                    return string.Empty;
            }
        }
        private PressureSensorType _PressureSensorType;
        public PressureSensorType PressureSensorType
        {
            get
            {
                return _PressureSensorType;
            }
            set
            {
                base.SetPropertyValue(ref _PressureSensorType, value, () => this.PressureSensorType);
            }
        }
        private double? _InputSignalLRV;
        public double? InputSignalLRV
        {
            get
            {
                return _InputSignalLRV;
            }
            set
            {
                base.SetPropertyValue(ref _InputSignalLRV, value, () => this.InputSignalLRV);
            }
        }
        private double? _InputSignalURV;
        public double? InputSignalURV
        {
            get
            {
                return _InputSignalURV;
            }
            set
            {
                base.SetPropertyValue(ref _InputSignalURV, value, () => this.InputSignalURV);
            }
        }
        private Unit _InputSignalUnitObject;
        public Unit InputSignalUnitObject
        {
            get
            {
                return _InputSignalUnitObject;
            }
            set
            {
                base.SetPropertyValue(ref _InputSignalUnitObject, value, () => this.InputSignalUnitObject);
            }
        }
        private double? _UUTResolution;
        public double? UUTResolution
        {
            get
            {
                return _UUTResolution;
            }
            set
            {
                base.SetPropertyValue(ref _UUTResolution, value, () => this.UUTResolution);
            }
        }
        /// <summary>
        /// Stored as a plain double; no allowed range is checked here.
        /// </summary>
        private double _ToleranceLevelSelectedItem;
        public double ToleranceLevelSelectedItem
        {
            get
            {
                return _ToleranceLevelSelectedItem;
            }
            set
            {
                base.SetPropertyValue(ref _ToleranceLevelSelectedItem, value, () => this.ToleranceLevelSelectedItem);
            }
        }
        private ObservableCollection<PressureScannerChannelInfo> _Channels = new ObservableCollection<PressureScannerChannelInfo>();
        public ObservableCollection<PressureScannerChannelInfo> Channels
        {
            get
            {
                return _Channels;
            }
            set
            {
                base.SetPropertyValue(ref _Channels, value, () => this.Channels);
            }
        }
        /// <summary>
        /// The start and end channel numbers are independent nullable values. Neither their order
        /// nor their match with the Channels list is checked here.
        /// </summary>
        private int? _ChannelStartNumber;
        public int? ChannelStartNumber
        {
            get
            {
                return _ChannelStartNumber;
            }
            set
            {
                base.SetPropertyValue(ref _ChannelStartNumber, value, () => this.ChannelStartNumber);
            }
        }
        private int? _ChannelEndNumber;
        public int? ChannelEndNumber
        {
            get
            {
                return _ChannelEndNumber;
            }
            set
            {
                base.SetPropertyValue(ref _ChannelEndNumber, value, () => this.ChannelEndNumber);
            }
        }
    }
    #endregion

    #region PressureScannerChannelInfo
    /// <summary>
    /// One scanner channel, addressed by number. Newly created channels start checked.
    /// </summary>
    [Serializable]
    public class PressureScannerChannelInfo : SimpleViewModel
    {
        private int _ChannelNumber;
        public int ChannelNumber
        {
            get
            {
                return _ChannelNumber;
            }

            set
            {
                base.SetPropertyValue(ref _ChannelNumber, value, () => this.ChannelNumber);
            }
        }

        public string ChannelName
        {
            get
            {
                // Computed on each read from the number; for example, channel 3 gives CH3.
                return "CH" + ChannelNumber.ToString();
            }
        }

        public string ChannelDisplayName
        {
            get
            {
                // The localized template is fetched on every read and filled with the channel
                // number as its first argument.
                return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STRCHANNELNAME"), ChannelNumber);
            }
        }
        private bool _IsChecked = true;
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }

            set
            {
                base.SetPropertyValue(ref _IsChecked, value, () => this.IsChecked);
            }
        }
    }
    #endregion

    #region RealTime
    /// <summary>
    /// A single reading for one channel. It has no Serializable attribute, unlike the configuration
    /// classes above.
    /// </summary>
    public class PressureScannerLiveData : SimpleViewModel
    {
        private int _ChannelNumber;
        private Pressure _ChannelPressure;

        public PressureScannerLiveData(int channelNumber, Pressure p)
        {
            // The constructor fills the fields directly and so bypasses SetPropertyValue; only
            // later changes go through the setters.
            _ChannelNumber = channelNumber;
            _ChannelPressure = p;
        }

        public int ChannelNumber
        {
            get
            {
                return _ChannelNumber;
            }

            set
            {
                base.SetPropertyValue(ref _ChannelNumber, value, () => this.ChannelNumber);
            }
        }

        public Pressure ChannelPressure
        {
            get
            {
                return _ChannelPressure;
            }

            set
            {
                base.SetPropertyValue(ref _ChannelPressure, value, () => this.ChannelPressure);
            }
        }
    }
    #endregion
}
