/*
 * Holds one lab device found by a scan: its serial number, model and maker, the pressure ranges or
 * temperature range it reported, its device configuration and communication settings, and a check
 * flag and sequence number. Every setter goes through SetPropertyValue. Both range setters also
 * raise a change notice for RangeString, because that text is built from the two ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Communications;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    using Environment = System.Environment;
    public class ScanLabDevice : SimpleViewModel, ICheckedObject, ISequencedObject
    {
        private string _DeviceSN;
        public string DeviceSN { get { return _DeviceSN; } set { SetPropertyValue(ref _DeviceSN, value, "DeviceSN"); } }

        private string _Model;
        public string Model { get { return _Model; } set { SetPropertyValue(ref _Model, value, () => Model); } }

        private string _Manufacturer;
        public string Manufacturer { get { return _Manufacturer; } set { SetPropertyValue(ref _Manufacturer, value, () => Manufacturer); } }

        /// <summary>
        /// Starts as an empty list so that RangeString and PressureGauge_Range can read it before
        /// any scan has set it.
        /// </summary>
        private List<PressureRange> _PressureGauge_Ranges = new List<PressureRange>();
        /// <summary>
        /// Only replacing the whole list refreshes RangeString. Adding items to the current list
        /// goes through no setter.
        /// </summary>
        public List<PressureRange> PressureGauge_Ranges { get { return _PressureGauge_Ranges; } set { SetPropertyValue(ref _PressureGauge_Ranges, value, "PressureGauge_Ranges"); RaisePropertyChanged("RangeString"); } }

        /// <summary>
        /// The first scanned pressure range, Empty when none was read (the lab device editor
        /// takes one range).
        /// </summary>
        public PressureRange PressureGauge_Range { get { return PressureGauge_Ranges.FirstOrDefault() ?? PressureRange.Empty; } }

        /// <summary>
        /// Starts as Empty so that RangeString can call IsEmpty without a null check.
        /// </summary>
        private TemperatureRange _TemperatureController_Range = TemperatureRange.Empty;
        public TemperatureRange TemperatureController_Range { get { return _TemperatureController_Range; } set { SetPropertyValue(ref _TemperatureController_Range, value, "TemperatureController_Range"); RaisePropertyChanged("RangeString"); } }

        public string RangeString
        {
            get
            {
                var s = string.Empty;
                // A non-empty temperature range takes priority, and the pressure ranges are shown
                // only when it is empty. For example, two pressure ranges give two lines, and an
                // empty list gives an empty string.
                if (!TemperatureController_Range.IsEmpty())
                {
                    s = TemperatureController_Range.ToString();
                }
                else
                {
                    s = string.Join(Environment.NewLine, PressureGauge_Ranges.Select(i => i.ToString()));
                }
                return s;
            }
        }

        private ConfigurableDevice _DeviceInfo;
        public ConfigurableDevice DeviceInfo { get { return _DeviceInfo; } set { SetPropertyValue(ref _DeviceInfo, value, "DeviceInfo"); } }

        private CommunicationConfiguration _CommConfig;
        public CommunicationConfiguration CommConfig { get { return _CommConfig; } set { SetPropertyValue(ref _CommConfig, value, "CommConfig"); } }

        private bool _IsChecked;
        public bool IsChecked { get { return _IsChecked; } set { SetPropertyValue(ref _IsChecked, value, "IsChecked"); } }

        private int _SequenceNumber;
        public int SequenceNumber { get { return _SequenceNumber; } set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); } }
    }
}
