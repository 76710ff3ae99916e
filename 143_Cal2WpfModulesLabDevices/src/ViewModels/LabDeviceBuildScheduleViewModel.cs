/*
 * Attaches lab devices to a schedule, either an existing one picked from a list or a new one
 * created in a nested editor dialog, and then records the action in the system log. The
 * constructor loads and orders the schedule list and keeps both device collections. Save, bound to
 * OKCommand, reads IsAll and IsNewSchedule to choose the devices and the path, closes the dialog
 * with the outcome and calls AddSystemLog.
 */
using System;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Core.Services;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel;
using Cal2.Device.Base;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    public class LabDeviceBuildScheduleViewModel : ViewModel
    {

        public IDelegateCommand OKCommand { get; private set; }

        public LabDeviceBuildScheduleViewModel(System.Collections.ObjectModel.ObservableCollection<LabDeviceView> allUUTs, System.Collections.ObjectModel.ObservableCollection<LabDeviceView> selectedUUTs)
        {
            // No can-execute predicate is given, so OK is always enabled.
            OKCommand = new DelegateCommand(Save);
            LabDeviceScheduleList = Cal2.DataAccess.Config.LabDeviceScheduleDAO.GetAllSchedules();
            // The sequenced collection returned by SequencingService replaces the loaded one, so
            // the list and its first entry follow that order.
            LabDeviceScheduleList = Cal2.Core.Services.SequencingService.SetCollectionSequence<LabDeviceSchedule>(LabDeviceScheduleList);
            // A null or empty list leaves no default schedule; otherwise the first sequenced
            // schedule is preselected.
            if (LabDeviceScheduleList == null || LabDeviceScheduleList.Count == 0) LabDeviceScheduleSelectedItem = null;
            else LabDeviceScheduleSelectedItem = LabDeviceScheduleList[0];
            _AllLabDevices = allUUTs;
            _SelectedLabDevices = selectedUUTs;
        }

        /// <summary>
        /// Writes one entry whose description names the schedule and, when labdeviceNumTemp is
        /// non-empty, appends the device numbers. operationTypeResxName is a resource key resolved
        /// through LanguageHelper.
        /// </summary>
        private void AddSystemLog(string operationTypeResxName, string scheduleNameTemp, string labdeviceNumTemp)
        {
            // Nothing is logged unless the global log switch is on.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog systemlog = new SystemLog();
                string moduleClass = LanguageHelper.Instance.GetString("MODULE_CLASS_LABMANAGEMENT");
                string moduleName = LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE");
                string operationType = LanguageHelper.Instance.GetString(operationTypeResxName);
                string description = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NAME") + ":  " + scheduleNameTemp;
                string operation = "";
                // The device part is left out when Save had no devices and labDeviceNoStr stayed
                // empty.
                if (!string.IsNullOrEmpty(labdeviceNumTemp))
                {
                    operation = ",     " + LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_LABDEVICENUM") + ":  " + labdeviceNumTemp;
                }
                systemlog = SystemLog.CreateLog(moduleClass, moduleName, operationType, description, operation);
                SystemLogDAO systemLogDAO = new SystemLogDAO();
                systemLogDAO.AddLog(systemlog);
            }
        }
        /// <summary>
        /// Picks the devices, then either opens the new-schedule editor or builds onto the selected
        /// schedule, closes this dialog and logs. An exception before RaiseCloseRequest leaves the
        /// dialog open and goes to ExceptionHelper.
        /// </summary>
        private void Save()
        {
            try
            {
                System.Collections.ObjectModel.ObservableCollection<LabDeviceView> labdevs = new System.Collections.ObjectModel.ObservableCollection<LabDeviceView>();
                if (IsAll)
                    labdevs = _AllLabDevices;
                else labdevs = _SelectedLabDevices;
                string labDeviceNoStr = "";
                foreach (LabDeviceView labdevTemp in labdevs)
                {
                    // Builds the device text for the log: devices 7 and 9 give "[7]  [9]  ".
                    labDeviceNoStr = labDeviceNoStr + "[" + labdevTemp.DeviceNo + "]  ";
                }

                if (IsNewSchedule)
                {
                    // The editor receives null in place of a schedule, plus the chosen devices.
                    // After a successful dialog, its LabDeviceSchedule supplies the name for the
                    // log.
                    LabDeviceScheduleEditorViewModel labdeviceScheduleEditorVM = new LabDeviceScheduleEditorViewModel(null,labdevs);
                    labdeviceScheduleEditorVM.Title =LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_NEWSCHEDULE");
                    bool? isSave = _uiVisualizer.ShowDialog("Cal2UI_Schedules_LabDeviceScheduleEditorView",  labdeviceScheduleEditorVM);

                    // Only an explicit true closes this dialog and logs; false or null returns
                    // with it still open.
                    if (isSave.HasValue && isSave.Value)
                    {
                        RaiseCloseRequest(true);
                        //添加系统log
                        AddSystemLog("LANG_MODULE_LABDEVICE_BUILDSCHEDULE", labdeviceScheduleEditorVM.LabDeviceSchedule.Name, labDeviceNoStr);
                    }
                    // Returning here keeps the new-schedule path from also calling BuildSchedule
                    // on the selected item.
                    return;
                }

                bool b = LabDeviceScheduleDAO.BuildSchedule(LabDeviceScheduleSelectedItem, labdevs);
               RaiseCloseRequest(b);
               //添加系统log
                AddSystemLog("LANG_MODULE_LABDEVICE_BUILDSCHEDULE", LabDeviceScheduleSelectedItem.Name, labDeviceNoStr);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, () => Title); }
        }
        public System.Collections.ObjectModel.ObservableCollection<LabDeviceSchedule> LabDeviceScheduleList
        {
            get { return _LabDeviceScheduleList; }
            set { SetPropertyValue(ref _LabDeviceScheduleList, value, () => LabDeviceScheduleList); }
        }
        public LabDeviceSchedule LabDeviceScheduleSelectedItem
        {
            get { return _LabDeviceScheduleSelectedItem; }
            set { SetPropertyValue(ref _LabDeviceScheduleSelectedItem, value, () => LabDeviceScheduleSelectedItem); }
        }
        public bool IsNewSchedule
        {
            get { return _IsNewSchedule; }
            set { SetPropertyValue(ref _IsNewSchedule, value, () => IsNewSchedule); }
        }
        public bool IsAll
        {
            get { return _IsAll; }
            set { SetPropertyValue(ref _IsAll, value, () => IsAll); }
        }

        #region 变量
        private string _title;
        private System.Collections.ObjectModel.ObservableCollection<LabDeviceSchedule> _LabDeviceScheduleList;
        private LabDeviceSchedule _LabDeviceScheduleSelectedItem;
        /// <summary>
        /// With these defaults, the dialog starts in new-schedule mode applied to all devices.
        /// </summary>
        private bool _IsNewSchedule = true;
        private bool _IsAll = true;
        private System.Collections.ObjectModel.ObservableCollection<LabDeviceView> _AllLabDevices;
        private System.Collections.ObjectModel.ObservableCollection<LabDeviceView> _SelectedLabDevices;
        /// <summary>
        /// Filled by MEF when the instance is composed; only the new-schedule branch of Save uses
        /// it.
        /// </summary>
        [System.ComponentModel.Composition.Import]
        private IUIVisualizer _uiVisualizer = null;
        #endregion
    }
}
