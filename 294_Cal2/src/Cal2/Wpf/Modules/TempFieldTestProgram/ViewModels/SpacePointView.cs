/*
 * Serializable view model for one measuring point. It keeps the point's tag, position, model ID
 * and sequence number, and links the point to a selected probe. It also carries live current,
 * maximum and minimum readings as PhysicalQuantity values, each mirrored into a display string
 * that shows "---" when the reading is null or empty. The lab device behind the probe is fetched
 * lazily through LabDeviceDAO and forgotten whenever the probe changes. BindingString is a
 * computed label that the Probe and IsCollecting setters re-announce.
 */
using System;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration;

namespace Cal2.Wpf.Modules.TempFieldTestProgram.ViewModels
{
    [Serializable]
    public class SpacePointView : SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// Tag, position and model ID go through the property setters. Probe starts null, so it
        /// must be assigned before Sensor is read, because the Sensor getter dereferences Probe.
        /// </summary>
        public SpacePointView(String tag, string position, string mdoelID)
        {
            this.Tag = tag;
            this.Position = position;
            this.ModelID = mdoelID;
        }

        private string _ModelID;
        public string ModelID
        {
            get { return _ModelID; }
            set
            {
                SetPropertyValue(ref _ModelID, value, () => this.ModelID);
            }
        }

        private string _Tag;
        public string Tag
        {
            get { return _Tag; }
            set
            {
                SetPropertyValue(ref _Tag, value, () => this.Tag);
            }
        }

        private string _Position;
        public string Position
        {
            get { return _Position; }
            set
            {
                SetPropertyValue(ref _Position, value, () => this.Position);
            }
        }

        private int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => this.SequenceNumber);
            }
        }

        private bool _IsTemperaturePoint;
        public bool IsTemperaturePoint
        {
            get { return _IsTemperaturePoint; }
            set
            {
                SetPropertyValue(ref _IsTemperaturePoint, value, () => this.IsTemperaturePoint);
            }
        }

        private string _VerifyValue = null;
        public string VerifyValue
        {
            get { return _VerifyValue; }
            set
            {
                SetPropertyValue(ref _VerifyValue, value, () => this.VerifyValue);
            }
        }

        /// <summary>
        /// The sensor and the live readings are marked NonSerialized, so formatters that honour the
        /// attribute do not persist them; only the point's identity, flags and probe travel with
        /// it.
        /// </summary>
        [NonSerialized]
        private LabDevice _Sensor;
        [NonSerialized]
        private PhysicalQuantity _CurrentChannelData;
        [NonSerialized]
        private String _CurrentChannelDataString = "---";
        [NonSerialized]
        private PhysicalQuantity _MaxValue = PhysicalQuantity.Empty;
        [NonSerialized]
        private String _MaxValueString = "---";
        [NonSerialized]
        private PhysicalQuantity _MinValue = PhysicalQuantity.Empty;
        [NonSerialized]
        private String _MinValueString = "---";

        /// <summary>
        /// Lazily resolved device for the current probe. The cached value is reused until the Probe
        /// setter clears it.
        /// </summary>
        public LabDevice Sensor
        {
            get {
                if (_Sensor == null)
                {
                    // A virtual probe has no lab device, so the result stays null, and the check
                    // runs again on every read.
                    if (Probe.IsVirtualProbe)
                        _Sensor = null;
                    else
                        _Sensor = LabDeviceDAO.GetLabDeviceByDeviceID(Probe.ID);
                }
                return _Sensor;
            }
            set
            {
                SetPropertyValue(ref _Sensor, value, () => this.Sensor);
            }
        }

        public PhysicalQuantity CurrentChannelData
        {
            get { return _CurrentChannelData; }
            set
            {
                SetPropertyValue(ref _CurrentChannelData, value, () => this.CurrentChannelData);

                // The display string is rewritten on every assignment, even when SetPropertyValue
                // finds the value unchanged; both null and an empty quantity show "---".
                if (value == null || value.IsEmpty())
                    this.CurrentChannelDataString = "---";
                else
                    this.CurrentChannelDataString = value.ToString();
            }
        }

        public string CurrentChannelDataString
        {
            get { return _CurrentChannelDataString; }
            set
            {
                SetPropertyValue(ref _CurrentChannelDataString, value, () => this.CurrentChannelDataString);
            }
        }

        public PhysicalQuantity MaxValue
        {
            get { return _MaxValue; }
            set
            {
                SetPropertyValue(ref _MaxValue, value, () => this.MaxValue);

                // Same mirroring as CurrentChannelData: "---" for a null or empty maximum,
                // otherwise the quantity's ToString text.
                if (value == null || value.IsEmpty())
                    this.MaxValueString = "---";
                else
                    this.MaxValueString = value.ToString();
            }
        }

        public String MaxValueString
        {
            get { return _MaxValueString; }
            set
            {
                SetPropertyValue(ref _MaxValueString, value, () => this.MaxValueString);
            }
        }

        public PhysicalQuantity MinValue
        {
            get { return _MinValue; }
            set
            {
                SetPropertyValue(ref _MinValue, value, () => this.MinValue);

                // Same mirroring for the minimum, so the bound text and the quantity always change
                // together.
                if (value == null || value.IsEmpty())
                    this.MinValueString = "---";
                else
                    this.MinValueString = value.ToString();
            }
        }

        public String MinValueString
        {
            get { return _MinValueString; }
            set
            {
                SetPropertyValue(ref _MinValueString, value, () => this.MinValueString);
            }
        }

        private TempFieldProbeView _Probe;
        public TempFieldProbeView Probe
        {
            get { return _Probe; }
            set
            {
                // Only a real change resets the cached sensor and refreshes the label. Reassigning
                // the same probe keeps the already loaded device.
                if (SetPropertyValue(ref _Probe, value, () => this.Probe))
                {
                    // Dropping the cache makes the next Sensor read look up the device of the new
                    // probe instead of returning the previous probe's device.
                    _Sensor = null;
                    this.RaisePropertyChanged("BindingString");
                }
            }
        }

        private string _Brush = null;
        public string Brush
        {
            get { return _Brush; }
            set
            {
                SetPropertyValue(ref _Brush, value, () => this.Brush);
            }
        }

        private bool _IsShow = true;
        public bool IsShow
        {
            get { return _IsShow; }
            set
            {
                SetPropertyValue(ref _IsShow, value, () => this.IsShow);
            }
        }

        /// <summary>
        /// Built fresh on every read with no backing field. In this class only the Probe and
        /// IsCollecting setters raise its change notification, so changes inside the probe are not
        /// reflected until one of those fires.
        /// </summary>
        public string BindingString
        {
            get
            {
                string _str = String.Empty;

                if (Probe != null)
                {
                    // Example layout: channel info with box number, two spaces, sub-type name, a
                    // comma, then the localized correction-value label, a colon and the probe's
                    // correction value text.
                    _str = string.Format("{0}  {1}, {2}:{3}", 
                        Probe.ChannelInfoWithBoxNo, 
                        Probe.SubTypeName,
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CORRECTIONVALUE"),
                        Probe.CorrectionValue.BindingString);
                }
                else
                {
                    // Without a probe, the label asks the user to select a channel while
                    // collecting is on, and shows the localized "none" text otherwise.
                    if (IsCollecting)
                    {
                        _str = LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_PLEASESELECTCHANNEL");
                    }
                    else
                    {
                        _str = LanguageHelper.Instance.GetString("LANG_COMMON_NONE");
                    }
                }
                return _str;
            }
        }

        private bool _IsCollecting;
        public bool IsCollecting
        {
            get { return _IsCollecting; }
            set
            {
                // The label depends on IsCollecting only when no probe is set, but it is
                // re-announced on every real change.
                if (SetPropertyValue(ref _IsCollecting, value, () => this.IsCollecting))
                {
                    this.RaisePropertyChanged("BindingString");
                }
            }
        }
    }
}
