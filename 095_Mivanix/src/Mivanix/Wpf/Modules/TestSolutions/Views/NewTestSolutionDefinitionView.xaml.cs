/*
 * Lets the user define a test solution by dragging devices between lists. A drop on the solution
 * list adds a fresh copy of the device to the solution. A drop on an interface slot's list makes
 * the device part of the solution if needed, links it to that interface, and also puts it into
 * other empty slots whose interfaces the device declares. Both drop handlers change the
 * collections themselves and set e.Cancel before returning. A double-click removes the selected
 * device from a config list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
using Cal2.Metro.Controls.Dialogs;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Core;
using Cal2.Windows;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces;
using Cal2.Util;
using Cal2.Wpf.Modules.TestSolutions.Presenters;
using Cal2.UserPlugs.UserPlugsBase;

namespace Cal2.Wpf.Modules.TestSolutions.Views
{
    /// <summary>
    /// NewTestSolutionDefinitionView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemProfiles_NewTestSolutionDefinitionView")]
    public partial class NewTestSolutionDefinitionView : MetroWindow
    {
        /// <summary>
        /// First throws if solutionListbox carries no ItemsControlDragDropBehavior, so the XAML
        /// must attach one.
        /// </summary>
        public NewTestSolutionDefinitionView()
        {
            InitializeComponent();
            // The drop handlers are hooked in code (the behaviours' DropInitiated is not written in the XAML).
            System.Windows.Interactivity.Interaction.GetBehaviors(solutionListbox).OfType<ItemsControlDragDropBehavior>().First().DropInitiated += SolutionItemsControlDragDropBehavior_DropInitiated;
        }

        /// <summary>
        /// Hooks the drop handler of an interface slot's drag-drop behaviour (once, however often the list loads).
        /// </summary>
        private void configListbox_Loaded(object sender, RoutedEventArgs e)
        {
            // Behaviours are read from the ListBox that raised Loaded, so each interface slot's
            // list gets its own hook.
            foreach (ItemsControlDragDropBehavior behavior in System.Windows.Interactivity.Interaction.GetBehaviors((ListBox)sender).OfType<ItemsControlDragDropBehavior>())
            {
                behavior.DropInitiated -= ConfigItemsControlDragDropBehavior_DropInitiated;
                behavior.DropInitiated += ConfigItemsControlDragDropBehavior_DropInitiated;
            }
        }

        private void SolutionItemsControlDragDropBehavior_DropInitiated(object sender, DragDropEventArgs e)
        {
            ListBox sourceItemsControl = e.Source as ListBox;
            ListBox destinationItemsControl = e.Destination as ListBox;
            // Drops within the same list, and drops coming from configListbox, are refused and
            // leave the solution unchanged.
            if (sourceItemsControl == destinationItemsControl || sourceItemsControl.Name.Equals("configListbox")) 
            {
                e.Cancel = true;
                return;
            }

            ObservableCollection<ConfigurableDevice> solution2ConfigDevices = destinationItemsControl.ItemsSource as ObservableCollection<ConfigurableDevice>;
            ConfigurableDevice currDevice = e.Item as ConfigurableDevice;
            // The dropped device is cloned and given a new InnerConfigID. The source list keeps
            // its own instance, and repeated drops give separate solution entries.
            currDevice = currDevice.Clone() as ConfigurableDevice;
            currDevice.InnerConfigID = Cal2Guid.NewGuid();
            solution2ConfigDevices.Add(currDevice);
            // Renumbers every entry from 1 in list order. For example, adding a third device to
            // two existing ones yields 1, 2, 3.
            int count = 1;
            foreach (ConfigurableDevice item in solution2ConfigDevices)
            {
                item.SequenceNumber = count++;
            }
            e.Cancel = true;
        }

        private void ConfigItemsControlDragDropBehavior_DropInitiated(object sender, DragDropEventArgs e)
        {
            ListBox sourceItemsControl = e.Source as ListBox;
            ListBox destinationItemsControl = e.Destination as ListBox;

            ConfigurableDevice currDevice = e.Item as ConfigurableDevice;
            // A device dragged from sysListbox must first become a solution entry. An existing
            // entry with the same ID is reused, except for ProcessCalibrator and
            // MultifunctionCalibrationSource types, which never match and always get a new copy.
            // Devices dragged from any other list are used as they are.
            if (sourceItemsControl.Name == "sysListbox")
            {
                ObservableCollection<ConfigurableDevice> solution2ConfigDevices = solutionListbox.ItemsSource as ObservableCollection<ConfigurableDevice>;
                bool isExist = false;
                foreach (ConfigurableDevice item in solution2ConfigDevices)
                {
                    if (currDevice.ID == item.ID && currDevice.DeviceType != Device.Base.DeviceType.ProcessCalibrator && currDevice.DeviceType != Device.Base.DeviceType.MultifunctionCalibrationSource) 
                    {
                        currDevice = item;
                        isExist = true;
                        break;
                    }
                }
                // The new copy gets its own InnerConfigID, is appended to the solution list, and
                // the list is renumbered the same way as in the solution drop handler.
                if (isExist == false)
                {
                    currDevice = currDevice.Clone() as ConfigurableDevice;
                    currDevice.InnerConfigID = Cal2Guid.NewGuid();
                    solution2ConfigDevices.Add(currDevice);
                    int count = 1;
                    foreach (ConfigurableDevice item in solution2ConfigDevices)
                    {
                        item.SequenceNumber = count++;
                    }
                }
            }


            // Get the attribute needs
            Type currDeviceType = TypeLoader.GetTypeWithCache(currDevice.AssemblyEntry);
            // The device's declared interfaces come from the type loaded through AssemblyEntry. If
            // there are none, no slot is changed.
            ObservableCollection<DeviceInterfaceAttribute> interfaceAttrList = DeviceInterfaceHelper.GetDefinedInterfaces(currDeviceType);
            if (interfaceAttrList != null && interfaceAttrList.Count > 0)
            {
                // The interface being dropped on is found from the ListBoxItem that contains the
                // destination list. attrib is null when the device does not declare that
                // interface, and then nothing is linked.
                ListBoxItem currInterfaceLBI = TreeHelper.TryFindParent<ListBoxItem>(destinationItemsControl);
                InterfaceDeviceConfigViewModel currInterfaceVM = currInterfaceLBI.Content as InterfaceDeviceConfigViewModel;
                DeviceInterfaceAttribute attrib = interfaceAttrList.FirstOrDefault(attr => attr.InterfaceID.Equals(currInterfaceVM.InterfaceInfo.InterfaceID));
                if (attrib != null)
                {
                    ObservableCollection<ConfigurableDevice> solution2ConfigDevices = destinationItemsControl.ItemsSource as ObservableCollection<ConfigurableDevice>;
                    foreach (ConfigurableDevice item in solution2ConfigDevices)
                    {
                        // Matching is by InnerConfigID, so the same solution entry is never put
                        // into one slot twice. In that case the handler returns before
                        // auto-filling other slots.
                        if (item.InnerConfigID.Equals(currDevice.InnerConfigID))
                        {
                            e.Cancel = true;
                            return;
                        }
                    }

                    // When this license check passes and the target interface ID is in
                    // FilteringDeviceIntefaceIDList, the device is not added to this slot, but the
                    // loop below still runs.
                    if (ACalProductInfo.SoftLicense.CheckSubSystemVersion(ACalProductInfo.SoftwareVersion, Cal2.Dongles.Client.Interfaces.LicenseModuleType.L08461D22, Cal2.Dongles.Client.Interfaces.WelteNixwareVersion.ACalV2P4) && Cal2.Wpf.Business.Helper.TestSolutionAuthorityHelper.FilteringDeviceIntefaceIDList.Contains(attrib.InterfaceID))
                    {
                        
                    }
                    else
                    {
                        solution2ConfigDevices.Add(currDevice);
                    }

                    // The outer ListBox holding all interface slots supplies their view models. If
                    // its ItemsSource is not that collection type, no other slot is filled.
                    ListBox currInterfaceLB = TreeHelper.TryFindParent<ListBox>(destinationItemsControl);
                    ObservableCollection<InterfaceDeviceConfigViewModel> interfaceDevicesList = currInterfaceLB.ItemsSource as ObservableCollection<InterfaceDeviceConfigViewModel>;
                    if (interfaceDevicesList != null)
                    {
                        foreach (InterfaceDeviceConfigViewModel interfaceDeviceVM in interfaceDevicesList)
                        {

                            // The same license and ID filter keeps listed interfaces from being
                            // auto-filled.
                            if (ACalProductInfo.SoftLicense.CheckSubSystemVersion(ACalProductInfo.SoftwareVersion, Cal2.Dongles.Client.Interfaces.LicenseModuleType.L08461D22, Cal2.Dongles.Client.Interfaces.WelteNixwareVersion.ACalV2P4) && Cal2.Wpf.Business.Helper.TestSolutionAuthorityHelper.FilteringDeviceIntefaceIDList.Contains(interfaceDeviceVM.InterfaceInfo.InterfaceID))
                            {
                                continue;
                            }

                            // Other slots are filled only when they are still empty and the device
                            // declares their interface. The device with this ID is never placed in
                            // slots other than the one it was dropped on.
                            if (interfaceDeviceVM.InterfaceInfo.InterfaceID != currInterfaceVM.InterfaceInfo.InterfaceID && currDevice.ID != "F5D6FF4BF0A94E55851B8A8C1499EA30")
                            {
                                if (interfaceDeviceVM.InterfaceSolutionDevices.Count == 0)
                                {
                                    DeviceInterfaceAttribute currAttrib = interfaceAttrList.FirstOrDefault(attr => attr.InterfaceID.Equals(interfaceDeviceVM.InterfaceInfo.InterfaceID));
                                    if (currAttrib != null)
                                    {
                                        interfaceDeviceVM.InterfaceSolutionDevices.Add(currDevice);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Cancel is set on every path out of this handler, after any collection changes have
            // been made here.
            e.Cancel = true;
        }

        /// <summary>
        /// Removes the selected device from the list that raised the double-click. With no
        /// selection, Remove gets null and the list is left unchanged.
        /// </summary>
        private void configListbox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBox source = e.Source as ListBox;
            ObservableCollection<ConfigurableDevice> solution2ConfigDevices = source.ItemsSource as ObservableCollection<ConfigurableDevice>;
            ConfigurableDevice currDevice = source.SelectedItem as ConfigurableDevice;
            solution2ConfigDevices.Remove(source.SelectedItem as ConfigurableDevice);
        }
    }
}
