/*
 * Lets the user tick lab devices in a list of all enabled devices, and keeps a second collection,
 * StandardDeviceList, of the ticked ones. Refurbish reloads the list from LabDeviceDAO and hooks
 * each device's IsSelectionChangedMethod back to LabDeviceIsSelectionChanged. It then re-ticks
 * devices whose DeviceID is in the current standard list. From then on, that callback adds or
 * removes a device as its IsSelect flips. The create, edit and batch-create dialogs go through the
 * imported IUIVisualizer and call Refurbish after a confirmed save. Save and Cancel close the view
 * with true or false.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    public class LabDeviceBrowserViewModel : ViewModel
    {
        #region Flied
        private ObservableCollection<LabDevice> _LabDeviceList;
        private LabDevice _SelectedLabDevice;
        private ObservableCollection<LabDevice> _StandardDeviceList;
        /// <summary>
        /// Set to true only while Refurbish assigns the default SelectedLabDevice, so
        /// SelectionChanged and MouseDown leave IsSelect alone during that assignment. The
        /// IsDefault setter raises no change notification.
        /// </summary>
        private bool _IsDefault;
        private bool _IsOpenCreateSubMenu;
        #endregion

        #region Property
        /// <summary>
        /// 標準機
        /// </summary>
        public ObservableCollection<LabDevice> LabDeviceList
        {
            get
            {
                return _LabDeviceList;
            }
            set
            {
                SetPropertyValue(ref _LabDeviceList, value, () => LabDeviceList);
            }
        }

        /// <summary>
        /// 選擇的標準機
        /// </summary>
        public LabDevice SelectedLabDevice
        {
            get
            {
                return _SelectedLabDevice;
            }
            set
            {
                SetPropertyValue(ref _SelectedLabDevice, value, () => SelectedLabDevice);
            }
        }

        /// <summary>
        /// 標準機
        /// </summary>
        public ObservableCollection<LabDevice> StandardDeviceList
        {
            get
            {
                return _StandardDeviceList;
            }
            set
            {
                SetPropertyValue(ref _StandardDeviceList, value, () => StandardDeviceList);
            }
        }

        /// <summary>
        /// 是否初始化
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return _IsDefault;
            }
            set
            {
                _IsDefault = value;
            }
        }

        /// <summary>
        /// 文件或記錄單是否存在
        /// </summary>
        public bool CanEditOrSelected
        {
            get
            {
                // Gates EditLabDeviceCommand and SaveLabDeviceCommand. It is false for a null or
                // empty list, and in that case SelectedLabDevice is the new empty LabDevice that
                // Refurbish selected.
                return LabDeviceList != null && LabDeviceList.Count > 0;
            }
        }
        /// <summary> 
        /// 名稱改變Property 執行緒
        /// </summary>
        public IDelegateCommand SelectionChangedCommand { get; private set; }

        /// <summary>
        ///  滑鼠點擊執行緒
        /// </summary>
        public IDelegateCommand MouseDownCommand { get; private set; }

        /// <summary>
        /// 新增 執行緒
        /// </summary>
        public IDelegateCommand NewCommand { get; private set; }

        /// <summary>
        /// 編輯標準機 執行緒
        /// </summary>
        public IDelegateCommand EditLabDeviceCommand { get; private set; }

        /// <summary>
        /// 儲存標準機 執行緒
        /// </summary>
        public IDelegateCommand SaveLabDeviceCommand { get; private set; }

        /// <summary>
        /// 取消標準機 執行緒
        /// </summary>
        public IDelegateCommand CancelLabDeviceCommand { get; private set; }

        /// <summary>
        /// 雙擊 執行緒
        /// </summary>
        public IDelegateCommand DoubleClickCommand { get; private set; }

        /// <summary>
        /// Filled by MEF composition, not by the constructor, so the constructor never uses it.
        /// NewLabDevice, EditLabDevice and the batch-create command all need it in place before
        /// they run.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion Property

        #region Methods

        /// <summary>
        /// 初始化
        /// </summary>
        public LabDeviceBrowserViewModel(ObservableCollection<LabDevice> standardDeviceList)
        {
            NewCommand = new DelegateCommand(NewLabDevice);
            EditLabDeviceCommand = new DelegateCommand(EditLabDevice, () => CanEditOrSelected);
            SaveLabDeviceCommand = new DelegateCommand(Save, () => CanEditOrSelected);
            CancelLabDeviceCommand = new DelegateCommand(Cancel);
            SelectionChangedCommand = new DelegateCommand(SelectionChanged);
            MouseDownCommand = new DelegateCommand<MouseButtonEventArgs>(MouseDown);
            DoubleClickCommand = new DelegateCommand(DoubleClick);

            // Stored before Refurbish runs, because Refurbish rebuilds this list from the freshly
            // loaded devices by matching DeviceID.
            StandardDeviceList = standardDeviceList;
            Refurbish();
        }

        /// <summary>
        /// Select Changed 控制
        /// </summary>
        public void SelectionChanged()
        {
            if (SelectedLabDevice != null)
            {
                // Flips the tick of the newly selected device on every selection change, except
                // while IsDefault is set.
                if (!IsDefault)
                {
                    SelectedLabDevice.IsSelect = !SelectedLabDevice.IsSelect;
                }
            }
        }

        /// <summary>
        /// Select Changed 控制
        /// </summary>
        public void MouseDown(MouseButtonEventArgs e)
        {
            if (SelectedLabDevice != null)
            {
                if (!IsDefault)
                {
                    SelectedLabDevice.IsSelect = !SelectedLabDevice.IsSelect;
                }
            }
            // Marks the event handled even when nothing was toggled, which stops it from routing
            // further.
            e.Handled = true;
        }
        /// <summary>
        /// 更新 
        /// </summary>
        private void Refurbish()
        {
            // Replaces the whole list with new instances from the data layer. Ticks held on the
            // previous instances are not carried over directly; they are restored below from
            // StandardDeviceList by DeviceID.
            LabDeviceList = LabDeviceDAO.GetAllEnabledLabDevice();

            if (LabDeviceList != null && LabDeviceList.Count > 0)
            {
                foreach (LabDevice labDevice in LabDeviceList)
                {
                    // Each loaded instance reports its IsSelect changes back to this view model,
                    // so StandardDeviceList follows the ticks.
                    labDevice.IsSelectionChangedMethod = new IsSelectedChangedDelegate(this.LabDeviceIsSelectionChanged);
                }
            }

            if (StandardDeviceList != null && StandardDeviceList.Count > 0)
            {
                // Rebuilds the standard list from the loaded instances. For example, incoming IDs
                // 3 and 7 with only device 3 enabled yield a list holding just the loaded device
                // 3, ticked. IDs with no enabled match are dropped, and when nothing was loaded
                // the result is empty.
                ObservableCollection<LabDevice> standardList = new ObservableCollection<LabDevice>();
                for (int i = 0; i < StandardDeviceList.Count; i++)
                {
                    if (LabDeviceList != null && LabDeviceList.Count > 0)
                    {
                        LabDevice tmpLabDevice = LabDeviceList.Where(t => t.DeviceID == StandardDeviceList[i].DeviceID).FirstOrDefault();
                        if (tmpLabDevice != null)
                        {
                            tmpLabDevice.IsSelect = true;
                            standardList.Add(tmpLabDevice);
                        }
                    }
                }
                StandardDeviceList = standardList;
            }

            // Ticks each loaded device whose DeviceID appears in the standard list, stopping the
            // inner scan at the first match for each standard entry.
            if (StandardDeviceList != null && LabDeviceList != null)
            {
                for (int j = 0; j < StandardDeviceList.Count; j++)
                {
                    for (int i = 0; i < LabDeviceList.Count; i++)
                    {
                        if (LabDeviceList[i].DeviceID == StandardDeviceList[j].DeviceID)
                        {
                            LabDeviceList[i].IsSelect = true;
                            break;
                        }
                    }
                }
            }


            // IsDefault wraps the default selection so that assigning SelectedLabDevice here
            // cannot flip a device's tick. With no devices loaded, a new empty LabDevice is
            // selected.
            IsDefault = true;
            if (LabDeviceList != null && LabDeviceList.Count > 0)
                SelectedLabDevice = LabDeviceList[0];
            else
                SelectedLabDevice = new LabDevice();

            IsDefault = false;
        }


        /// <summary>
        /// 選取狀態改變時更新標準機清單
        /// </summary>
        public void LabDeviceIsSelectionChanged(LabDevice labDevice)
        {

            try
            {

                // Created on demand, because the constructor may have received null.
                if (StandardDeviceList == null)
                    StandardDeviceList = new ObservableCollection<LabDevice>();


                // Matches by DeviceID rather than by reference, so a device already present as
                // another instance is neither added twice nor missed on removal.
                LabDevice tmpLabDevice = StandardDeviceList.Where(t => t.DeviceID == labDevice.DeviceID).FirstOrDefault();

                if (labDevice.IsSelect)
                {
                    if (tmpLabDevice == null)
                        StandardDeviceList.Add(labDevice);
                }
                else
                {
                    if (tmpLabDevice != null)
                        StandardDeviceList.Remove(tmpLabDevice);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 新增標準機-非由一般選單
        /// </summary>
        private void NewLabDevice()
        {
            try
            {
                // Passes a new device with IsDelete false to the dialog. The list reloads only
                // when the dialog returns true; a null or false result leaves everything as it
                // was.
                LabDevice newLabDevice = new LabDevice() { IsDelete = false };
                NewLabDeviceViewModelV2 viewModel = new NewLabDeviceViewModelV2(newLabDevice);
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWCALIBRATORDEVICE");
                bool? isSave = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", viewModel);
                if (isSave.HasValue && isSave.Value)
                {
                    Refurbish();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 編輯標準機-非由一般選單
        /// </summary>
        private void EditLabDevice()
        {
            try
            {
                // Fetches the device again by DeviceID instead of handing the listed instance to
                // the dialog. After a confirmed save, Refurbish reloads the list and re-ticks the
                // standard devices by DeviceID.
                LabDevice lastSelectLabDevice = LabDeviceDAO.GetLabDeviceByDeviceID(SelectedLabDevice.DeviceID);
                NewLabDeviceViewModelV2 viewModel = new NewLabDeviceViewModelV2(lastSelectLabDevice);
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITCALIBRATORDEVICE");
                viewModel.IsShowEditRecordButton = true;
                bool? isSave = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", viewModel);
                if (isSave.HasValue && isSave.Value)
                {
                    Refurbish();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 雙擊編輯標準機
        /// </summary>
        private void DoubleClick()
        {
            // Runs the same edit path as EditLabDeviceCommand, but DoubleClickCommand was created
            // without the CanEditOrSelected condition.
            EditLabDevice();
        }

        /// <summary>
        /// 確定
        /// </summary>
        private void Save()
        {
            // Closes the view reporting true and leaves StandardDeviceList as currently ticked.
            // Cancel reports false but does not undo ticks already applied to StandardDeviceList.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        #endregion Methods

        /// <summary>
        /// Open state of the create submenu, toggled by OpenCreateSubMenuCommand.
        /// </summary>
        public bool IsOpenCreateSubMenu
        {
            get
            {
                return _IsOpenCreateSubMenu;
            }
            set
            {
                SetPropertyValue(ref _IsOpenCreateSubMenu, value, () => IsOpenCreateSubMenu);
            }
        }

        public DelegateCommand OpenCreateSubMenuCommand
        {
            // Every read of this property builds a new command instance; executing it flips
            // IsOpenCreateSubMenu.
            get { return new DelegateCommand(() => { IsOpenCreateSubMenu = !IsOpenCreateSubMenu; }); }
        }

        /// <summary>
        /// 批次建立 Command
        /// </summary>
        public DelegateCommand BatchCreateLabDevicesCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Unlike the single-device dialogs, this one is shown with MyViewWindow passed
                    // to ShowDialog. It reloads the list only on a true result.
                    BatchCreateLabDeviceViewModel viewModel = new BatchCreateLabDeviceViewModel();
                    bool? isSave = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_BatchCreateLabDevice", viewModel, MyViewWindow);
                    if (isSave.HasValue && isSave.Value)
                    {
                        Refurbish();
                    }
                });
            }
        }
    }
}
