/*
 * Holds the input for one lab device in a batch-create grid: it wraps a LabDevice and keeps it in
 * step with the pickers bound to it. The constructor reads the shared static lists on
 * BatchCreateLabDeviceViewModel to choose a starting device type, configurable device, manage
 * category and calibration interval. Choosing a device type rebuilds the configurable-device list,
 * and each selection setter writes its choice back into LabDevice. The date commands recompute the
 * due date or the calibration date from the interval, and Error and the indexer report empty
 * required fields as localized messages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    [Serializable]
    public class BatchLabDeviceInput : SimpleViewModel
    {
        public BatchLabDeviceInput() : this(new LabDevice())
        {
        }

        public BatchLabDeviceInput(LabDevice labDevice)
        {
            // LabDevice is assigned first because every setter called below writes into it.
            LabDevice = labDevice;
            // An existing SystemDeviceID is matched against the shared device list so that the
            // pickers open on the device's current type and device.
            if (!String.IsNullOrEmpty(LabDevice.SystemDeviceID))
            {
                for (int i = 0; i < BatchCreateLabDeviceViewModel.SystemConfigurableDevice.Count; i++)
                {
                    if (BatchCreateLabDeviceViewModel.SystemConfigurableDevice[i].ID == LabDevice.SystemDeviceID)
                    {
                        SelectedDeviceType = BatchCreateLabDeviceViewModel.SystemConfigurableDevice[i].DeviceType;
                        SelectedConfigurableDevice = BatchCreateLabDeviceViewModel.SystemConfigurableDevice[i];
                        break;
                    }
                }
            }

            // This fallback covers three cases: no SystemDeviceID, no match, or a matched device
            // whose DeviceType is null. In each case the first listed type is used, and its setter
            // then selects that type's earliest device.
            if (SelectedDeviceType == null)
            {
                if (BatchCreateLabDeviceViewModel.DeviceTypeList.Count > 0)
                    SelectedDeviceType = BatchCreateLabDeviceViewModel.DeviceTypeList[0];
            }

            if (BatchCreateLabDeviceViewModel.ManageCategoryList.Count > 0)
                SelectedManageCategory = BatchCreateLabDeviceViewModel.ManageCategoryList[0];

            // The device is defaulted to a 12-month interval only when it has no interval type or
            // None; an interval it already has is kept.
            if (BatchCreateLabDeviceViewModel.CalIntervalTypes.Count > 0 && (LabDevice.CalIntervalDateTypeObject == null || 
                LabDevice.CalIntervalDateTypeObject == CalibrationIntervalDateType.None))
            {
                LabDevice.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                LabDevice.CalIntervalValue = 12;
            }

            // The backing field starts false, so this assignment always counts as a change and
            // also writes true into LabDevice.IsCycleCal.
            IsCycleCal = true;
        }

        private LabDevice _LabDevice;
        public LabDevice LabDevice
        {
            get { return _LabDevice; }
            set { SetPropertyValue(ref _LabDevice, value, () => LabDevice); }
        }

        private DeviceType _selectedDeviceType;
        public DeviceType SelectedDeviceType
        {
            get { return _selectedDeviceType; }
            set
            {
                // The list is rebuilt only when SetPropertyValue returns true, so assigning the
                // same type again keeps the current list and selection.
                if (SetPropertyValue(ref _selectedDeviceType, value, () => SelectedDeviceType))
                {
                    // The old selection is captured before the list is replaced so that it can be
                    // kept if the new type still offers it.
                    var selectedConfigurableDeviceBackup = SelectedConfigurableDevice;
                    ConfigurableDevice = new ObservableCollection<ConfigurableDevice>();
                    if (SelectedDeviceType != null)
                    {
                        for (int i = 0; i < BatchCreateLabDeviceViewModel.SystemConfigurableDevice.Count; i++)
                        {
                            // This one fixed device ID is never offered, whatever its type.
                            if (BatchCreateLabDeviceViewModel.SystemConfigurableDevice[i].ID == "0DF8DB28DC4A40819770AFD087147092")
                                continue;
                            var availibleLabDeviceTypes = LabDeviceClassification.GetAvailibleLabDeviceTypes();
                            // A device is offered only if its DeviceTypeID appears in some
                            // classification returned by GetAvailibleLabDeviceTypes.
                            if (availibleLabDeviceTypes.Any(t => t.DeviceTypes.Any(y => y.ID == BatchCreateLabDeviceViewModel.SystemConfigurableDevice[i].DeviceTypeID)) == false)
                                continue;

                            if (BatchCreateLabDeviceViewModel.SystemConfigurableDevice[i].DeviceType != null && BatchCreateLabDeviceViewModel.SystemConfigurableDevice[i].DeviceType.ID == SelectedDeviceType.ID)
                                ConfigurableDevice.Add(BatchCreateLabDeviceViewModel.SystemConfigurableDevice[i]);
                        }
                    }
                    else
                    {
                        ConfigurableDevice = new ObservableCollection<ConfigurableDevice>();
                    }
                    // When no device matches, SelectedConfigurableDevice is cleared here.
                    if (ConfigurableDevice.Count > 0)
                    {
                        // Sorting by CreateDate makes First() pick the oldest device. For example,
                        // with the old selection A and a new list of B (older) and A, A stays
                        // selected; if A is absent, B is chosen.
                        ConfigurableDevice = new ObservableCollection<ConfigurableDevice>(ConfigurableDevice.OrderBy(device => device.CreateDate));
                        var configurableDevice = ConfigurableDevice.FirstOrDefault(d => d.ID == selectedConfigurableDeviceBackup?.ID);
                        if (configurableDevice == null)
                        {
                            configurableDevice = this.ConfigurableDevice.First();
                        }
                        SelectedConfigurableDevice = configurableDevice;
                    }
                    else
                    {
                        SelectedConfigurableDevice = null;
                    }
                }
            }
        }

        private ObservableCollection<ConfigurableDevice> _configurableDevice = new ObservableCollection<ConfigurableDevice>();
        public ObservableCollection<ConfigurableDevice> ConfigurableDevice
        {
            get { return _configurableDevice; }
            set { SetPropertyValue(ref _configurableDevice, value, () => ConfigurableDevice); }
        }

        private ConfigurableDevice _selectedConfigurableDevice;
        public ConfigurableDevice SelectedConfigurableDevice
        {
            get { return _selectedConfigurableDevice; }
            set
            {
                // Only a real change reaches LabDevice. Clearing the selection also clears
                // SystemDeviceID, so the stored ID always follows the picker.
                if (SetPropertyValue(ref _selectedConfigurableDevice, value, () => SelectedConfigurableDevice))
                {
                    if (value == null)
                    {
                        LabDevice.SystemDeviceID = null;
                    }
                    else
                    {
                        LabDevice.SystemDeviceID = value.ID;
                    }
                }
            }
        }

        private ReferenceCategory _SelectedManageCategory;
        public ReferenceCategory SelectedManageCategory
        {
            get { return _SelectedManageCategory; }
            set
            {
                if (SetPropertyValue(ref _SelectedManageCategory, value, () => SelectedManageCategory))
                {
                    // A null category leaves the NewCategoryID already on LabDevice untouched.
                    if (value != null)
                    {
                        LabDevice.NewCategoryID = value.NewCategoryID;
                    }
                }
            }
        }

        private bool _IsCycleCal;
        public bool IsCycleCal
        {
            get { return _IsCycleCal; }
            set
            {
                if (SetPropertyValue(ref _IsCycleCal, value, () => IsCycleCal))
                {
                    // LabDevice.IsCycleCal is nullable, while this wrapper always holds a definite
                    // bool.
                    LabDevice.IsCycleCal = value;
                }
            }
        }

        /// <summary>
        /// Each read builds a new command. It does nothing unless cyclic calibration is on and the
        /// interval value, calibration date and interval type are all set.
        /// </summary>
        public IDelegateCommand CalIntervalChangedCommand
        {
            get
            {
                return new DelegateCommand(new Action(() =>
                {
                    if (LabDevice.IsCycleCal != null && LabDevice.IsCycleCal.Value &&
                        LabDevice.CalIntervalValue != null && LabDevice.CalDate != null &&
                        LabDevice.CalIntervalDateTypeObject != null)
                    {
                        // The due date is derived from the calibration date through
                        // GetCalRecordDueDatetime. The change is raised on LabDevice itself so
                        // that bindings to its nested fields read the new DueDate.
                        DateTime dueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(LabDevice.CalDate.Value, LabDevice.CalIntervalValue.Value, LabDevice.CalIntervalDateTypeObject);
                        LabDevice.DueDate = dueDate;
                        RaisePropertyChanged(() => LabDevice);
                    }
                }));
            }
        }

        /// <summary>
        /// The guard and the calculation are the same as in CalIntervalChangedCommand, triggered
        /// instead by a new calibration date.
        /// </summary>
        public IDelegateCommand CalDateChangedCommand
        {
            get
            {
                return new DelegateCommand(new Action(() =>
                {
                    if (LabDevice.IsCycleCal != null && LabDevice.IsCycleCal.Value &&
                        LabDevice.CalIntervalValue != null && LabDevice.CalDate != null &&
                        LabDevice.CalIntervalDateTypeObject != null)
                    {
                        DateTime dueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(LabDevice.CalDate.Value, LabDevice.CalIntervalValue.Value, LabDevice.CalIntervalDateTypeObject);
                        LabDevice.DueDate = dueDate;
                        RaisePropertyChanged(() => LabDevice);
                    }
                }));
            }
        }

        /// <summary>
        /// 根到期日计算校准日期
        /// </summary>
        public IDelegateCommand DueDateChangedCommand
        {
            get
            {
                return new DelegateCommand(new Action(() =>
                {
                    // This runs in the other direction from CalDateChangedCommand and needs
                    // DueDate rather than CalDate.
                    if (LabDevice.IsCycleCal != null && LabDevice.IsCycleCal.Value &&
                        LabDevice.CalIntervalValue != null && LabDevice.DueDate != null &&
                        LabDevice.CalIntervalDateTypeObject != null)
                    {
                        DateTime calDate;
                        if (LabDevice.CalIntervalDateTypeObject == CalibrationIntervalDateType.Year)
                        {
                            // One interval is subtracted and one day added back. For example, a
                            // 1-year interval with a due date on the 31st of a month gives a
                            // calibration date on the 1st of the next month, one year earlier.
                            calDate = LabDevice.DueDate.Value.AddYears(-LabDevice.CalIntervalValue.Value).AddDays(1);
                            LabDevice.CalDate = calDate;
                            RaisePropertyChanged(() => LabDevice);
                        }
                        else if (LabDevice.CalIntervalDateTypeObject == CalibrationIntervalDateType.Months)
                        {
                            // AddMonths clamps to the last day of a shorter month before the extra
                            // day is added.
                            calDate = LabDevice.DueDate.Value.AddMonths(-LabDevice.CalIntervalValue.Value).AddDays(1);
                            LabDevice.CalDate = calDate;
                            RaisePropertyChanged(() => LabDevice);
                        }
                        else if (LabDevice.CalIntervalDateTypeObject == CalibrationIntervalDateType.Days)
                        {
                            // With 30 Days, a due date on day D gives a calibration date of D
                            // minus 29. Interval types other than Year, Months and Days leave
                            // CalDate unchanged.
                            calDate = LabDevice.DueDate.Value.AddDays(-LabDevice.CalIntervalValue.Value).AddDays(1);
                            LabDevice.CalDate = calDate;
                            RaisePropertyChanged(() => LabDevice);
                        }
                    }
                }));
            }
        }

        private bool _IsSaveFailed;
        public bool IsSaveFailed
        {
            get { return _IsSaveFailed; }
            set { SetPropertyValue(ref _IsSaveFailed, value, () => IsSaveFailed); }
        }

        public string Error
        {
            get
            {
                // The four fields are checked in this order, and their messages are joined in the
                // same order.
                List<string> properties = new List<string>() { "SelectedDeviceType", "SelectedConfigurableDevice", "DeviceName", "DeviceNo" };
                List<string> errors = properties.Select(c => this[c]).Where(e => !string.IsNullOrWhiteSpace(e)).ToList();

                if (errors.Count > 0)
                {
                    // The result is the localized header followed by the non-empty messages joined
                    // with ", ". It is null when every field passes.
                    string header = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INTERFACEINFORMATIONERRORPLEASEALTER");
                    string separator = " ";
                    return header + separator + string.Join(", ", errors);
                }
                else
                    return null;
            }
        }

        public string this[string columnName]
        {
            get
            {
                // A column name outside these four yields null, meaning no error.
                if (columnName == "SelectedDeviceType")
                {
                    if (SelectedDeviceType == null)
                    {
                        string message = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICETYPE");
                        return message;
                    }
                }
                else if (columnName == "SelectedConfigurableDevice")
                {
                    if (SelectedConfigurableDevice == null)
                    {
                        string message = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICETYPE");
                        return message;
                    }
                }
                else if (columnName == "DeviceName")
                {
                    // DeviceName and DeviceNo are read from the wrapped LabDevice, not from this
                    // view model.
                    if (string.IsNullOrEmpty(LabDevice.DeviceName))
                    {
                        string message = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICENAME");
                        return message;
                    }
                }
                else if (columnName == "DeviceNo")
                {
                    if (string.IsNullOrEmpty(LabDevice.DeviceNo))
                    {
                        string message = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICENO");
                        return message;
                    }
                }
                return null;
            }
        }

        public BatchLabDeviceInput Clone()
        {
            var result = Cal2.Util.CloneHelper.CloneObjectWithExpression<BatchLabDeviceInput, BatchLabDeviceInput>.CloneObject(this);
            // The copy's LabDevice is replaced with the result of CloneLabDevice, so its technical
            // indicators are rebuilt from XML.
            result.LabDevice = CloneLabDevice();
            return result;
        }

        public LabDevice CloneLabDevice()
        {
            var labDevice = Cal2.Core.Extensions.ObjectCloner.Clone(LabDevice);
            // The source indicators are serialized once. The same XML is loaded into the copy's
            // TechnicalIndicatorManager and stored as its TechnicalSpecification, so both hold
            // identical content.
            string xmlSource = LabDevice.TechnicalIndicatorManager.BuildXml();
            labDevice.TechnicalIndicatorManager.LoadXml(xmlSource);
            labDevice.TechnicalSpecification = xmlSource;
            return labDevice;
        }
    }
}
