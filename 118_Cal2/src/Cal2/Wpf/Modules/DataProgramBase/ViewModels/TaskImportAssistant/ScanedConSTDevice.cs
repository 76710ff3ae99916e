/*
 * Holds one calibrator found by the port scan, for the scan list. The constructor creates a
 * ConSTBaseDevice from the given connection settings. The scan sends commands through it and later
 * closes or disposes its connection. IsSelected and Version are bound properties that
 * ScanDeviceViewModel sets.
 */
using System;
using System.Windows;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.APC;
using Selbera.Comm.Instrument;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Common.Exception;


using Selbera.Comm.Devices;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public class ScanedConSTDevice : SimpleViewModel
    {
        #region constructor
        public ScanedConSTDevice(CommSettings settings)
        {
	        // The device is created but no command is sent here; the scan code sends the first
	        // command.
	        _DeviceInstance = new ConSTBaseDevice(settings);
        }
        #endregion

        #region field
        private ConSTBaseDevice _DeviceInstance;
        public ConSTBaseDevice DeviceInstance
        {
            get { return _DeviceInstance; }
            set
            {
                SetPropertyValue(ref _DeviceInstance, value, "DeviceInstance");
            }
        }
        /// <summary>
        /// Set by ScanDeviceViewModel.SelectedDeviceChanged, which clears it on every other device,
        /// so at most one entry in the list is marked.
        /// </summary>
        private bool _IsSelected=false;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                SetPropertyValue(ref _IsSelected, value, "IsSelected");
            }
        }

        /// <summary>
        /// Filled from APCBase.GetVersion during the scan; null for a device that has not been
        /// read.
        /// </summary>
        private string _Version;
        public string Version
        {
            get { return _Version; }
            set
            {
                SetPropertyValue(ref _Version, value, "Version");
            }
        }
        #endregion
    }
}
