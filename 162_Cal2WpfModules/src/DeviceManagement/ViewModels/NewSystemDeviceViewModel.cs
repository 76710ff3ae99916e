/*
 * Backs the dialog that creates or edits a system-level ConfigurableDevice. The constructor
 * decides new versus existing from the device ID. For an existing device, it reads the device
 * class named by AssemblyEntry through reflection to fill the device type and interface lists.
 * SelectDevice does the same for a library the user picks from disk, and it also writes
 * AssemblyEntry. Save stamps dates and type, persists through DeviceDAO and closes the dialog with
 * a true result only when the save succeeds, while Browse reloads the logo from an embedded
 * resource of the device's library.
 */
using Cal2.Core;
using Cal2.DataAccess.Config;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.SystemDevices.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using Cal2.Wpf.Modules.SystemDevices.Views;
using Microsoft.Win32;

namespace Cal2.Wpf.Modules.DeviceManagement.ViewModels
{
    [ExportViewModel("Cal2ModuleConfigNewSystemDeviceViewModel")]
    public class NewSystemDeviceViewModel : global::Cal2.Windows.Mvvm.ViewModel
    {
        private string _title;

        public string Title
        {
            get { return _title; }
            set { _title = value; SetPropertyValue(ref _title, value, "Title"); }
        }

        /// <summary>
        /// Command get for Save Command
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand SelectDeviceCommand { get; private set; }

        public IDelegateCommand BrowseCommand { get; private set; }

        #region Properties

        /// <summary>
        /// Gets/Sets the Cal Device
        /// </summary>
        private ConfigurableDevice _CalibrationDevice = null;
        public ConfigurableDevice CalibrationDevice
        {
            get
            {
                return _CalibrationDevice;
            }
            set
            {
                SetPropertyValue(ref _CalibrationDevice, value, "CalibrationDevice");
            }
        }

        private bool _IsNew = false;
        /// <summary>
        /// Gets/Sets the IsNew
        /// </summary>
        public bool IsNew
        {
            get
            {
                return _IsNew;
            }
            set
            {
                SetPropertyValue(ref _IsNew, value, "IsNew");
            }
        }

        /// <summary>
        /// Gates OKCommand: a device needs a name, a manufacturer and an AssemblyEntry.
        /// AssemblyEntry is only filled by choosing a library in SelectDevice or is already present
        /// on an existing device.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if (this.CalibrationDevice == null || string.IsNullOrEmpty(this.CalibrationDevice.DeviceName) || string.IsNullOrEmpty(this.CalibrationDevice.Manufacturer) ||
                    string.IsNullOrEmpty(CalibrationDevice.AssemblyEntry))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Holds at most one entry, the BelongDeviceType of the device class's
        /// ConfigurableDeviceAttribute; Save uses its first entry as the device's type.
        /// </summary>
        private ObservableCollection<DeviceType> _DeviceGroupTypeList = null;
        /// <summary>
        /// Gets or sets DeviceGroupTypeList.
        /// </summary>
        public ObservableCollection<DeviceType> DeviceGroupTypeList
        {
            get
            {
                return _DeviceGroupTypeList;
            }
            set
            {
                SetPropertyValue(ref _DeviceGroupTypeList, value, "DeviceGroupTypeList");
            }
        }

        /// <summary>
        /// Interfaces declared by the device class, grouped by GroupName in the view; it stays null
        /// for a new device until a library is chosen.
        /// </summary>
        private ObservableCollection<DeviceInterfaceAttribute> _ImplementInterfaces = null;
        public ObservableCollection<DeviceInterfaceAttribute> ImplementInterfaces
        {
            get
            {
                return _ImplementInterfaces;
            }
            set
            {
                SetPropertyValue(ref _ImplementInterfaces, value, "ImplementInterfaces");
            }
        }

        #endregion Properties

        public NewSystemDeviceViewModel(ConfigurableDevice device)
        {
            
            // IsNew must be computed before the ID is assigned further down, otherwise every
            // device would count as existing.
            IsNew = string.IsNullOrEmpty(device.ID);

            if (!IsNew)
            {
                // Only existing devices are inspected here, since a new device has no
                // AssemblyEntry yet.
                Type deviceType = TypeLoader.GetTypeWithCache(device.AssemblyEntry);
                // Passing false ignores attributes inherited from base classes, and only the first
                // matching attribute is used below.
                object[] attributes = deviceType.GetCustomAttributes(typeof(ConfigurableDeviceAttribute), false);
                if (attributes != null && attributes.Length > 0)
                {
                    ConfigurableDeviceAttribute configurableDeviceAttribute = attributes[0] as ConfigurableDeviceAttribute;
                    DeviceGroupTypeList = new ObservableCollection<DeviceType>() { configurableDeviceAttribute.BelongDeviceType };
                }

                ImplementInterfaces = Cal2.Device.Interfaces.DeviceInterfaceHelper.GetDefinedInterfaces(deviceType);
                var collView = CollectionViewSource.GetDefaultView(ImplementInterfaces);
                // The grouping is attached to the default view of this exact collection, so
                // replacing ImplementInterfaces needs the grouping added again, as SelectDevice
                // does.
                collView.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
            }

            // CanSave is evaluated by the command's can-execute check each time rather than
            // stored.
            OKCommand = new DelegateCommand(Save, () => CanSave);

            BrowseCommand = new DelegateCommand(Browse);

            SelectDeviceCommand = new DelegateCommand(SelectDevice);

            if (IsNew)
            {
                // A new device gets its ID now, before the dialog is shown; it is still persisted
                // only through Save with IsNew true.
                device.ID = Cal2Guid.NewGuid();
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWSYSTEMDEVICE");
            }
            else
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITSYSTEMDEVICE");
            }

            CalibrationDevice = device;
        }

        private void Save()
        {
            try
            {
                ObservableCollection<DeviceInterfaceAttribute> checkedInterface = new ObservableCollection<DeviceInterfaceAttribute>();
                for (int index = 0; index < this.ImplementInterfaces.Count; ++index)
                {
                    if (ImplementInterfaces[index].IsChecked)
                        checkedInterface.Add(ImplementInterfaces[index]);
                }
                if (IsNew)
                {
                    // CreateDate is set once, on the first save; UpdateDate is refreshed on every
                    // save.
                    CalibrationDevice.CreateDate = DateTime.Now;
                }
                CalibrationDevice.UpdateDate = DateTime.Now;
                CalibrationDevice.IsUserDevice = false;
                // Stays Unknown unless DeviceGroupTypeList holds an entry, whose first element
                // then overrides it.
                CalibrationDevice.DeviceType = DeviceType.Unknown;

                if (DeviceGroupTypeList != null && DeviceGroupTypeList.Count > 0)
                {
                    CalibrationDevice.DeviceType = DeviceGroupTypeList[0];
                }

                

                // The dialog closes with a true result only when the save reports success, and
                // SystemDeviceViewModel reloads its list on that result; a false result or an
                // exception leaves the dialog open.
                if (DeviceDAO.Save(this.CalibrationDevice, IsNew))
                {
                    this.RaiseCloseRequest(true);
                }
            }
            catch (Exception e)
            {
                // Any exception from the interface loop, DeviceDAO or the close request goes to
                // ExceptionHelper instead of escaping the command.
                ExceptionHelper.HandleException(e);
            }
        }

        private void Browse()
        {
            if (this.CalibrationDevice == null)
                return;

            // The logo is looked up in the library that defines the device class, so AssemblyEntry
            // must already resolve to a type.
            Type deviceType = TypeLoader.GetTypeWithCache(this.CalibrationDevice.AssemblyEntry);
            if (deviceType != null)
            {
                Assembly assembly = deviceType.Assembly;

                try
                {
                    // The resource name is the library's simple name, then .Logo., then
                    // LogoImageID; for library Lib and ID a.png that is Lib.Logo.a.png.
                    using (Stream resStream = assembly.GetManifestResourceStream(deviceType.Assembly.GetName().Name + ".Logo." + this.CalibrationDevice.LogoImageID))
                    {
                        // A missing resource yields a null stream and leaves the current logo
                        // untouched.
                        if (resStream != null)
                        {
                            BinaryReader br = new BinaryReader(resStream);
                            // The whole stream is read in one call, so its length must fit in an
                            // int.
                            CalibrationDevice.LogoPicture = CalibrationDevice.GetImage(br.ReadBytes((int)resStream.Length));
                        }
                    }
                }
                catch
                {
                    // Any failure while reading or decoding clears the logo rather than keeping
                    // the old one.
                    CalibrationDevice.LogoPicture = null;
                }
            }
        }

        private void SelectDevice()
        {
            OpenFileDialog dialog=new OpenFileDialog( );
            bool? result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Cleared before loading, so once a file is accepted the old interface list is
                // gone, even if no device class is then found.
                this.ImplementInterfaces = null;
                Assembly deviceAssembly = null;
                try
                {
                    // A file that can't be loaded as an assembly is ignored without a message.
                    deviceAssembly = Assembly.LoadFrom(dialog.FileName);
                }
                catch
                {
                }

                if (deviceAssembly == null)
                    return;

                // GetTypes throws if some types in the library cannot be loaded; the action then
                // ends silently.
                Type[] allTypes;
                try
                {
                    allTypes = deviceAssembly.GetTypes();
                }
                catch (ReflectionTypeLoadException)
                {
                    return;
                }
                Dictionary<string, Type> deviceTypeDites = new Dictionary<string, Type>();
                for (int j = 0; j < allTypes.Length; j++)
                {
                    object[] attributes = allTypes[j].GetCustomAttributes(typeof(ConfigurableDeviceAttribute), false);
                    if (attributes != null && attributes.Length > 0)
                    {
                        // Keys are short type names, which are what the selection dialog shows and
                        // returns.
                        deviceTypeDites.Add(allTypes[j].Name, allTypes[j]);
                    }
                }
                Type deviceType = null;
                // With zero device classes the action ends. With one, that class is taken
                // directly. With several, the user picks in SelectSystemDeviceView, and cancelling
                // it leaves deviceType null.
                if (deviceTypeDites.Count == 0)
                {
                    return;
                }
                else if (deviceTypeDites.Count == 1)
                {
                    deviceType = deviceTypeDites.FirstOrDefault().Value;
                }
                else
                {
                    SelectSystemDeviceView selectSystemDeviceView = new SelectSystemDeviceView(deviceTypeDites.Keys.ToList());
                    result = selectSystemDeviceView.ShowDialog();
                    if (result.HasValue && result.Value)
                        deviceType = deviceTypeDites[selectSystemDeviceView.SelectedDevice];
                }

                if (deviceType == null)
                    return;

                object[] deviceAttributes = deviceType.GetCustomAttributes(typeof(ConfigurableDeviceAttribute), false);
                if (deviceAttributes != null && deviceAttributes.Length > 0)
                {
                    ConfigurableDeviceAttribute attribute = deviceAttributes[0] as ConfigurableDeviceAttribute;
                    if (attribute != null)
                    {
                        DeviceGroupTypeList = new ObservableCollection<DeviceType>() { attribute.BelongDeviceType };
                        // Keeps the first two comma-separated parts of the assembly-qualified
                        // name, the full type name and the assembly name. For example, 'Ns.Meter,
                        // MeterLib, Version=..., Culture=..., PublicKeyToken=...' becomes
                        // 'Ns.Meter, MeterLib', the value the constructor later hands to
                        // TypeLoader.
                        string[] summary = deviceType.AssemblyQualifiedName.Split(new char[] { ',' });
                        if (summary != null && summary.Length > 1)
                        {
                            CalibrationDevice.AssemblyEntry = summary[0] + "," + summary[1];
                            ImplementInterfaces = Cal2.Device.Interfaces.DeviceInterfaceHelper.GetDefinedInterfaces(deviceType);
                            var collView = CollectionViewSource.GetDefaultView(ImplementInterfaces);
                            collView.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
                        }
                    }
                }
            }
        }

    }
}
