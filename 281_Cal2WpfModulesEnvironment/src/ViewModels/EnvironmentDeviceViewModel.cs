/*
 * Backs the environment device screen: it loads all devices on a background thread, keeps a single
 * current device and a multi-selection from the grid, and exposes commands for refresh, new, edit,
 * double-click edit and delete. New and Edit open the device dialog through the imported
 * visualizer. On success they reload the list with the saved device's ID so it is selected again.
 * Delete acts on the multi-selection that SelectionChanged builds, then rewrites an enable flag in
 * system settings to match the remaining devices.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Environment.ViewModels
{
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2ModuleConfigEnvironmentDeviceVM")]
    public class EnvironmentDeviceViewModel : ModuleViewModel
    {
        /// <summary>
        /// Filled by MEF composition rather than the constructor, so it is null while the
        /// constructor runs; only New and Edit use it, to show the device dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand NewCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DoubleEditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand SelectionChangedCommand { get; private set; }
        public IDelegateCommand RefreshDataCommand { get; private set; }

        #region .Constructor & Destructor

        public EnvironmentDeviceViewModel()
        {
            RefreshCommand = new DelegateCommand(Refresh);
            NewCommand = new DelegateCommand(New);
            // Edit and Delete are enabled only through CanEdit, which requires a loaded, non-empty
            // device list.
            EditCommand = new DelegateCommand(Edit, () => CanEdit);
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            DeleteCommand = new DelegateCommand(Delete, () => CanEdit);
            SelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(SelectionChanged);
            RefreshDataCommand = new DelegateCommand(RefreshData);

            // Starts the background load, so the constructor returns before DeviceList is
            // populated.
            Refresh("");
            RefreshData();
        }

        #endregion

        public bool CanEdit
        {
            get { return (this.DeviceList != null) && (DeviceList.Count > 0); }
        }

        public ObservableCollection<EnvironmentDeviceInfo> DeviceList
        {
            get { return _DeviceList;}
            set { SetPropertyValue(ref _DeviceList, value, () => DeviceList); }
        }

        public EnvironmentDeviceInfo DeviceSelectedItem
        {
            get { return _DeviceSelectedItem;}
            set { SetPropertyValue(ref _DeviceSelectedItem, value, () => DeviceSelectedItem); }
        }

        /// <summary>
        /// Plain setter: assigning this property raises no change notification, unlike the other
        /// bound properties.
        /// </summary>
        public ObservableCollection<EnvironmentDeviceInfo> DeviceSelectedItems
        {
            get { return _DeviceSelectedItems; }
            set { _DeviceSelectedItems = value; }
        }

        public ObservableCollection<Environment_BarometricPressure> BPList
        {
            get { return _BPList; }
            set { SetPropertyValue(ref _BPList, value, () => BPList); }
        }

        public ObservableCollection<Environment_TemperatureAndHumidity> TAndHList
        {
            get { return _TAndHList; }
            set { SetPropertyValue(ref _TAndHList, value, () => TAndHList); }
        }

        public bool IsBP
        {
            get { return _IsBP; }
            set { SetPropertyValue(ref _IsBP, value, () => IsBP); }
        }

        public ObservableCollection<ChartTuple<DateTime, double>> BPChartData
        {
            get { return _BPChartData; }
            set
            {
                SetPropertyValue(ref _BPChartData,
                                 value,
                                 () => BPChartData);
            }
        }

        public ObservableCollection<ChartTuple<DateTime, double>> TemperatureChartData
        {
            get { return _TemperatureChartData; }
            set
            {
                SetPropertyValue(ref _TemperatureChartData,
                                 value,
                                 () => TemperatureChartData);
            }
        }

        public ObservableCollection<ChartTuple<DateTime, double>> HumidityChartData
        {
            get { return _HumidityChartData; }
            set
            {
                SetPropertyValue(ref _HumidityChartData,
                                 value,
                                 () => HumidityChartData);
            }
        }

        /// <summary>
        /// Chart collections start empty so bindings see a collection, while the device and reading
        /// lists start null until assigned.
        /// </summary>
        private ObservableCollection<ChartTuple<DateTime, double>> _BPChartData = new ObservableCollection<ChartTuple<DateTime, double>>();
        private ObservableCollection<ChartTuple<DateTime, double>> _TemperatureChartData = new ObservableCollection<ChartTuple<DateTime, double>>();
        private ObservableCollection<ChartTuple<DateTime, double>> _HumidityChartData = new ObservableCollection<ChartTuple<DateTime, double>>();

        #region .Method

        /// <summary>
        /// Parameterless overload; it reloads with no device to reselect, so the first device in
        /// sequence becomes current.
        /// </summary>
        public void Refresh()
        {
            Refresh("");
        }

        /// <summary>
        /// Reloads on a worker thread: it fetches all devices, orders them through
        /// SequencingService, then picks the current item. For example, selectedID "" selects
        /// DeviceList[0], while an ID present in the list selects that device. If no device has
        /// that ID, First throws and the handler runs, leaving the previous selection in place.
        /// </summary>
        public void Refresh(string selectedID)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    // Raised for the whole load and cleared in finally, so the busy state ends
                    // even when loading fails.
                    IsWaittingStatus = true;
                    this.DeviceList = EnvironmentDeviceDAO.GetAllDevice();
                    // Replaces the fetched list with the sequenced one, so bindings are notified
                    // twice.
                    this.DeviceList = SequencingService.SetCollectionSequence(DeviceList);

                    EnvironmentDeviceInfo lastSelectedItem = null;
                    if (!string.IsNullOrEmpty(selectedID))
                    {
                        lastSelectedItem = DeviceList.First(t => t.DeviceID == selectedID);
                    }

                    if (DeviceList == null || DeviceList.Count == 0)
                        DeviceSelectedItem = null;
                    else
                        DeviceSelectedItem = lastSelectedItem == null ? DeviceList[0] : lastSelectedItem;

                    // The multi-selection is reset to just the current item; with an empty list it
                    // holds a single null entry.
                    DeviceSelectedItems = new ObservableCollection<EnvironmentDeviceInfo>()
                    {
                        DeviceSelectedItem
                    };
                }
                catch (Exception ex)
                { ExceptionHelper.HandleException(ex); }
                finally { IsWaittingStatus = false; }
            });
            // A background thread does not keep the process alive. Its culture is set before Start
            // so localized text produced on it matches the UI.
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        private void New()
        {
            try
            {
                // Passes null where Edit passes an existing device record.
                NewEnvironmentDeviceViewModel viewModel = new NewEnvironmentDeviceViewModel(null);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_NewEnvironmentDeviceView", viewModel);
                // ShowDialog returns a nullable bool; only true triggers a reload, while false or
                // null leaves the list as it is.
                if (result.HasValue && result.Value)
                {
                    Refresh(viewModel.Device.DeviceID);
                }
            }
            catch (Exception ex)
            { ExceptionHelper.HandleException(ex); }
        }

        private void Edit()
        {
            try
            {
                // Re-reads the device from storage by ID instead of trusting the grid item. If it
                // is gone, the user is told and the list reloads. A null DeviceSelectedItem throws
                // here, and the exception goes to the handler.
                EnvironmentDeviceInfo tempModel = EnvironmentDeviceDAO.GetDataByDeviceID(DeviceSelectedItem.DeviceID);
                if (tempModel == null)
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEDMESSAGE");
                    Refresh("");
                    return;
                }
                NewEnvironmentDeviceViewModel viewModel = new NewEnvironmentDeviceViewModel(tempModel);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_NewEnvironmentDeviceView", viewModel);
                if (result.HasValue && result.Value)
                {
                    Refresh(viewModel.Device.DeviceID);
                }
            }
            catch (Exception ex)
            { ExceptionHelper.HandleException(ex); }
        }

        public void DoubleEdit(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader) //滚动条或则header不处理双击事件
            {
                e.Handled = true;
                return;
            }
            // Edits only when there are devices; marking the event handled stops the double-click
            // from bubbling further.
            if (DeviceList != null && DeviceList.Count > 0)
            {
                Edit();
                e.Handled = true;
            }
        }

        private void Delete()
        {
            try
            {
                // Any answer other than Yes cancels the delete.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes)
                    return;

                // Deletes every device in the multi-selection, not only DeviceSelectedItem.
                if (EnvironmentDeviceDAO.Delete(DeviceSelectedItems))
                {
                    // After deletion, checks whether any enabled device remains. The stored
                    // setting becomes "1" if so and "0" otherwise, and is saved before the list
                    // reloads.
                    bool HasEnabled = EnvironmentDeviceDAO.HasEnableDevice();

                    SystemSetDAO sd = new SystemSetDAO("", "CalSettings", "EnableEnvionmentDevice");
                    sd.SetValue("", "CalSettings", "", "EnableEnvironmentDevice", HasEnabled ? "1" : "0");
                    sd.Save();

                    Refresh("");
                }
            }
            catch (Exception ex)
            { ExceptionHelper.HandleException(ex); }
        }

        /// <summary>
        /// Rebuilds the multi-selection from the grid's SelectedItems on every change, then calls
        /// RefreshData. If the event source is not a DataGrid, the "as" cast yields null, the loop
        /// throws, and the empty catch discards the error.
        /// </summary>
        private void SelectionChanged(SelectionChangedEventArgs e)
        {
            try
            {
                DeviceSelectedItems = new ObservableCollection<EnvironmentDeviceInfo>();
                for (int i = 0; i < (e.Source as System.Windows.Controls.DataGrid).SelectedItems.Count; i++)
                {
                    DeviceSelectedItems.Add((EnvironmentDeviceInfo)((e.Source as System.Windows.Controls.DataGrid).SelectedItems[i]));
                }
                RefreshData();
            }
            catch
            { }
        }

        private void RefreshData()
        {
        }

        #endregion

        #region IModuleVMAuth 成员

        /// <summary>
        /// 快捷键权限，界面显示Icon等，需要模块实现
        /// </summary>
        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set { SetPropertyValue(ref _IsShowNew, value, () => IsShowNew); }
        }

        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set { SetPropertyValue(ref _IsShowEdit, value, () => IsShowEdit); }
        }

        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { SetPropertyValue(ref _IsShowDelete, value, () => IsShowDelete); }
        }

        /// <summary>
        /// 校正界面权限
        /// </summary>
        public override void SetAuthoritys()
        {
            // Grants all three toolbar actions with no condition; until this runs, the flags keep
            // their default of false.
            IsShowNew = true;
            IsShowEdit = true;
            IsShowDelete = true;
        }

        #endregion

        private ObservableCollection<EnvironmentDeviceInfo> _DeviceList;
        private EnvironmentDeviceInfo _DeviceSelectedItem;
        private ObservableCollection<EnvironmentDeviceInfo> _DeviceSelectedItems;
        private ObservableCollection<Environment_BarometricPressure> _BPList;
        private ObservableCollection<Environment_TemperatureAndHumidity> _TAndHList;
        private bool _IsBP;

        /// <summary>
        /// Backing fields for the show flags, which SetAuthoritys sets.
        /// </summary>
        private bool _IsShowNew;
        private bool _IsShowEdit;
        private bool _IsShowDelete;
    }
}
