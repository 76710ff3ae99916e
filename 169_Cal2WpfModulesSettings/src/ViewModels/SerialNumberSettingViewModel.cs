/*
 * Lists the serial numbers of one serial type and lets the user create, edit and delete them
 * through dialogs, logging each change. The constructor wires the commands, loads the serial types
 * and selects the first one. That selection's setter starts RefreshData, which reloads and orders
 * the list on a background thread and then picks the first row on the UI thread. New and Edit open
 * the same dialog through the imported _uiVisualizer and reload only when it returns true. Delete
 * works on SelectedItemList, which SelectionChanged rebuilds from the grid's current
 * multi-selection.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using DataGrid = System.Windows.Controls.DataGrid;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using Cal2.Wpf.Modules.Settings.ViewModels.SerialNumberWizard;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    [ExportViewModel("Cal2ModuleSerialNumberSettingsVM")]
    public class SerialNumberSettingViewModel : ModuleViewModel
    {
        public SerialNumberSettingViewModel()
        {
            RefreshCommand = new DelegateCommand(Refresh);
            NewCommand = new DelegateCommand(New);
            EditCommand = new DelegateCommand(Edit);
            DeleteCommand = new DelegateCommand(Delete);
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            SelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(SelectionChanged);

            SettingsCommand = new DelegateCommand(Settings);

            // LoadSerialTypes must return at least one type, because the first entry is indexed
            // without a count check. On a new instance the backing field is still null, so the
            // first type is always chosen, and its setter starts the first RefreshData from inside
            // the constructor.
            SerialTypeList = SerialNumberHelper.LoadSerialTypes();
            if (SerialTypeSelectedItem == null)
            {
                SerialTypeSelectedItem = SerialTypeList[0];
            }
        }

        /// <summary>
        /// Writes one entry only when GlobalParam.Instance.IsRecordSystemLog is set.
        /// operationTypeResxName is a resource key that gets localized, while the other two
        /// arguments are raw text appended after localized labels.
        /// </summary>
        public void AddSystemLog(string operationTypeResxName, string serialNumTypeTemp, string serialNumContentTemp)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog log = new SystemLog();
                string module = LanguageHelper.Instance.GetString("MODULE_CLASS_SETTINGS");
                string function = LanguageHelper.Instance.GetString("MODULE_SETTINGS_SERIALNUMBER");
                string operationType = LanguageHelper.Instance.GetString(operationTypeResxName);
                string serialNumType = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_SERIALNUMBER_SERIALTYPE") + ":  " + serialNumTypeTemp;
                // The leading comma and spaces make this part read as a continuation of the type
                // text. For type "A" and content "[12]" the parts are "<type label>:  A" and ",
                // <string label>:  [12]".
                string serialNumContent = ",    " + LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_SERIALNUMBER_SERIALNUMBERSTRING") + ":  " + serialNumContentTemp;
                log = SystemLog.CreateLog(module, function, operationType, serialNumType, serialNumContent);
                SystemLogDAO dao = new SystemLogDAO();
                dao.AddLog(log);
            }
        }

        #region Properties
        private ObservableCollection<SerialNumber> _SerialNumberList;
        public ObservableCollection<SerialNumber> SerialNumberList
        {
            get { return _SerialNumberList; }
            set { SetPropertyValue(ref _SerialNumberList, value, "SerialNumberList"); }
        }

        private SerialNumber _SelectedItem;
        public SerialNumber SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                SetPropertyValue(ref _SelectedItem, value, "SelectedItem");
            }
        }

        private ObservableCollection<SerialNumber> _SelectedItemList = new ObservableCollection<SerialNumber>();
        public ObservableCollection<SerialNumber> SelectedItemList
        {
            get { return _SelectedItemList; }
            set
            {
                SetPropertyValue(ref _SelectedItemList, value, "SelectedItemList");
            }
        }

        private List<SerialType> _SerialTypeList = new List<SerialType>();
        public List<SerialType> SerialTypeList
        {
            get
            {
                return _SerialTypeList;
            }
            set
            {
                SetPropertyValue(ref _SerialTypeList, value, "SerialTypeList");
            }
        }

        private SerialType _SerialTypeSelectedItem;
        public SerialType SerialTypeSelectedItem
        {
            get
            {
                return _SerialTypeSelectedItem;
            }
            set
            {
                // RefreshData runs only when SetPropertyValue returns true, so choosing the type
                // that is already selected does not reload. Exceptions thrown while starting the
                // load are discarded here; failures inside the background work are handled by
                // RefreshData itself.
                if (SetPropertyValue(ref _SerialTypeSelectedItem, value, "SerialTypeSelectedItem"))
                {
                    try
                    {
                        RefreshData();
                    }
                    catch { }
                }
            }
        }
        #endregion

        #region Commands
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand NewCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DoubleEditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }
        public IDelegateCommand ResetCommand { get; private set; }
        public IDelegateCommand FlyoutLostFocusCommand { get; private set; }
        public IDelegateCommand FlyoutMouseLeaveCommand { get; private set; }
        public IDelegateCommand FlyoutMouseEnterCommand { get; private set; }
        public IDelegateCommand SelectionChangedCommand { get; private set; }
        public IDelegateCommand SettingsCommand { get; private set; }
        #endregion

        #region Properties

        private bool _IsClassficationAndTypeShown;
        public bool IsClassficationAndTypeShown
        {
            get { return _IsClassficationAndTypeShown; }
            set
            {
                SetPropertyValue(ref _IsClassficationAndTypeShown, value, "IsClassficationAndTypeShown");
            }
        }

        private bool _IsSerialFieldShown;
        public bool IsSerialFieldShown
        {
            get { return _IsSerialFieldShown; }
            set
            {
                SetPropertyValue(ref _IsSerialFieldShown, value, "IsSerialFieldShown");
            }
        }

        private bool _IsShowUUTName;
        public bool IsShowUUTName
        {
            get
            {
                return _IsShowUUTName;
            }
            set
            {
                SetPropertyValue(ref _IsShowUUTName, value, "IsShowUUTName");
            }
        }

        #endregion

        #region
        public void Refresh()
        {
            RefreshData();
        }

        /// <summary>
        /// The MEF container fills this through [Import] after construction. It is null during the
        /// constructor, and only the command handlers use it.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Returns as soon as the worker thread starts, and the list, column flags and selection
        /// are updated later. A caller that logs or acts right after RefreshData therefore does so
        /// before the reload finishes.
        /// </summary>
        public void RefreshData()
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    // Raised on the worker and cleared in finally, so the flag drops back to false
                    // even when loading throws.
                    IsWaittingStatus = true;

                    // The list is assigned twice: first the raw rows for the selected type, then
                    // the collection returned by SequencingService.SetCollectionSequence, which is
                    // what the view ends up showing.
                    SerialNumberList = SerialNumberDAO.GetDataBySerialType(SerialTypeSelectedItem.SerialTypeID);

                    SerialNumberList = SequencingService.SetCollectionSequence(SerialNumberList);

                    // Only type ID 100 shows the UUT name and the classification and type columns.
                    // The serial field is shown for every type, since both branches set it to
                    // true.
                    IsShowUUTName = (SerialTypeSelectedItem.SerialTypeID == 100) ? true : false;

                    if (SerialTypeSelectedItem.SerialTypeID == 100)
                    {
                        IsClassficationAndTypeShown = true;
                        IsSerialFieldShown = true;
                    }
                    else
                    {
                        IsClassficationAndTypeShown = false;
                        IsSerialFieldShown = true;
                    }

                    // Selecting the first row is marshalled to the UI thread through
                    // DispatcherInvoke. An empty or null list leaves SelectedItem as it was.
                    DispatcherInvoke(() =>
                    {
                        if (SerialNumberList != null && SerialNumberList.Count > 0)
                            SelectedItem = SerialNumberList[0];
                    });

                }
                catch (Exception e)
                {
                    ExceptionHelper.HandleException(e);
                }
                finally
                {
                    IsWaittingStatus = false;
                }

            });

            // A background thread does not keep the process alive on exit. LanguageHelper applies
            // its culture setting to the thread before Start, so the setting is in place for the
            // whole run.
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);

            thread.Start();
        }

        public void New()
        {
          // Unlike Edit, no existing record is passed here, only the selected type; the same
          // dialog key is used with a different title.
          SerialNumberFeatureViewModel model = new SerialNumberFeatureViewModel(null,SerialTypeSelectedItem);
                model.Title = LanguageHelper.Instance.GetString("LANG_BUTTON_NEW");

            var retValue = _uiVisualizer.ShowDialog("Cal2_Settings_NewSerialNumber", model);
            // ShowDialog returns a nullable bool, and only an explicit true reloads and logs. The
            // bracketed number comes from model.SerialNumber and is logged while the background
            // reload is still running.
            if (retValue.HasValue && retValue.Value)
            {
                RefreshData();
                //Add  system log
                AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", SerialTypeSelectedItem.Name, "[" + model.SerialNumber.CurrentSerialNumberString + "]");
            }
        }

        public void Edit()
        {
            try
            {
                // The record is re-read by NewSerialNumberID rather than edited straight from
                // SelectedItem, so a row deleted since the last load is caught. In that case the
                // user is told, the list reloads and no dialog opens.
                SerialNumber serial = SerialNumberDAO.GetDataBySerialNumberID(SelectedItem.NewSerialNumberID);
                if (serial == null)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEDMESSAGE"));
                RefreshData();
                return;
            }

            SerialNumberFeatureViewModel model = new SerialNumberFeatureViewModel(serial, SerialTypeSelectedItem);
                model.Title = LanguageHelper.Instance.GetString("LANG_BUTTON_EDIT");

            var retValue = _uiVisualizer.ShowDialog("Cal2_Settings_NewSerialNumber", model);
            // On true the list reloads and the edit is logged with the number as it stands in the
            // dialog's model.
            if (retValue.HasValue && retValue.Value)
            {
                RefreshData();
                //Add  system log
                AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", SerialTypeSelectedItem.Name, "[" + model.SerialNumber.CurrentSerialNumberString + "]");
            }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void DoubleEdit(MouseButtonEventArgs e)
        {
            // A double-click on the scroll area or on a column header is swallowed without
            // editing, and any other double-click edits the selected row. Handled is set in both
            // cases, so the event goes no further.
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else
            {
                Edit();
                e.Handled = true;
            }
        }

        public void Delete()
        {
            try
            {
            // Nothing is deleted unless the answer is Yes. With an empty SelectedItemList the
            // question is still asked, nothing is removed, and the list is reloaded.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("Cal2_Settings_NewSerialNumber"), LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_DELETEMESSAGE"))
                    != System.Windows.MessageBoxResult.Yes)
                    return;

                // Rows are deleted and logged one at a time. If a delete throws, rows already
                // removed stay removed, the reload is skipped, and the exception goes to
                // ExceptionHelper.
                foreach (SerialNumber serialObj in SelectedItemList)
                {
                    SerialNumberDAO.Delete(serialObj.NewSerialNumberID);
                    //Add  system log
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", SerialTypeSelectedItem.Name, "[" + serialObj.CurrentSerialNumberString + "]");

                }
                RefreshData();

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Settings()
        {
            SerialNumberAdvanceSettingsViewModel vm = new SerialNumberAdvanceSettingsViewModel();
            // The dialog result is ignored. The advanced settings view model writes and persists
            // its own values when its OK runs.
            var retValue = _uiVisualizer.ShowDialog("Cal2_Settings_SerialNumber_AdvanceSettings", vm);
        }
        #endregion

        /// <summary>
        /// Rebuilds SelectedItemList from the grid's full SelectedItems rather than from
        /// AddedItems, so deselections are reflected too. Any exception, such as a source that is
        /// not a DataGrid or a row that is not a SerialNumber, is discarded, and the list can be
        /// left partly filled.
        /// </summary>
        private void SelectionChanged(SelectionChangedEventArgs e)
        {
            try
            {
                if (e.AddedItems != null)
                {
                    if (SelectedItemList != null)
                        SelectedItemList.Clear();
                    foreach (var row in (e.Source as DataGrid).SelectedItems)
                    {
                        SelectedItemList.Add((SerialNumber)row);
                    }
                }
            }
            catch { }
        }

        #region Authority

        private bool _IsShowNew;
        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set { SetPropertyValue(ref _IsShowNew, value, () => IsShowNew); }
        }

        private bool _IsShowEdit;
        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set { SetPropertyValue(ref _IsShowEdit, value, () => IsShowEdit); }
        }

        private bool _IsShowDelete;
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { SetPropertyValue(ref _IsShowDelete, value, () => IsShowDelete); }
        }

        /// <summary>
        /// Turns on New, Edit and Delete unconditionally; no user or role is checked here.
        /// </summary>
        public override void SetAuthoritys()
        {
            IsShowNew = true;
            IsShowEdit = true;
            IsShowDelete = true;
        }

        #endregion
    }
}
