/*
 * Window that shows or collapses its manufacturer and model columns to match the view model's
 * IsGPIB flag. When the window loads, it subscribes to the view model's property changes and
 * applies the current flag. After that, each IsGPIB change is passed through the dispatcher before
 * the columns are updated.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.LabDevices.ViewModels;

namespace Cal2.Wpf.Modules.LabDevices.Views
{
    [ExportUIVisualizer("Cal2UI_LabDevice_ScanReferenceView")]
    public partial class ScanLabDeviceView : MetroWindow
    {
        public ScanLabDeviceView()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {                
                // DataContext is read at Loaded rather than in the constructor. Any context that
                // is not a ScanLabDeviceViewModel leaves the columns as the XAML sets them.
                if (DataContext is ScanLabDeviceViewModel vm)
                {
                    vm.PropertyChanged += Vm_PropertyChanged;
                    UpdateColumnsVisibility(vm.IsGPIB);
                }
            };
        }

        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ScanLabDeviceViewModel.IsGPIB) &&
                sender is ScanLabDeviceViewModel vm)
            {
                // Dispatcher.Invoke runs the update on the window's thread, which covers property
                // changes raised from another thread.
                Dispatcher.Invoke(new Action(() => UpdateColumnsVisibility(vm.IsGPIB)));
            }
        }

        private void UpdateColumnsVisibility(bool show)
        {
            // For example, true gives Visible for both columns, and false gives Collapsed, which
            // removes them from the layout.
            var vis = show ? Visibility.Visible : Visibility.Collapsed;
            colManufacturer.Visibility = vis;
            colModel.Visibility = vis;
        }
    }
}
