/*
 * Loads all enabled environment devices and splits them by device type into a temperature/humidity
 * gauge list and a barometric pressure gauge list, so the user can mark which gauges belong to the
 * lab and which are watched. Refresh first reloads the stored settings, then takes the monitor
 * parameter from GlobalParam.Instance and builds both lists from the device list. Save copies the
 * flagged device IDs back into that same parameter object, puts it back on GlobalParam.Instance
 * and persists it. A successful save also broadcasts an update message. The constructor runs
 * Refresh without a message box, and RefreshCommand runs it with one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Common;
using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.Modules.Environment.ViewModels
{
    [ExportViewModel("Cal2ModuleMyLabMonitoringDeviceVM")]
    public class MyLabMonitoringDeviceViewModel : ModuleViewModel
    {
        public IDelegateCommand SaveCommand { get; private set; }
        public IDelegateCommand RefreshCommand { get; private set; }

        #region Properties

        /// <summary>
        /// True when at least one device in either list has its lab flag set, and a null list
        /// counts as zero. For example, two flagged temperature/humidity gauges and no pressure
        /// list give 2 + 0 &gt; 0, so it is true. In this class, a change to CanSave is raised only
        /// from the two selection setters.
        /// </summary>
        public bool CanSave
        {
            get {
                int MyCount1 = 0;
                if (MyTemperatureAndHumidityGaugeList != null) MyCount1 = MyTemperatureAndHumidityGaugeList.Count(t => t.IsMyLabTemperatureHumidityGauge);
                int MyCount2 = 0;
                if (MyBarometricPressureGaugeList != null) MyCount2 = MyBarometricPressureGaugeList.Count(t => t.IsMyLabBarometricPressureGauge);
                return MyCount1 + MyCount2 > 0;
            }
        }
        
        /// <summary>
        /// Holds only the enabled devices whose type is a temperature/humidity gauge. It is null,
        /// not empty, when no such device exists.
        /// </summary>
        private ObservableCollection<EnvironmentDeviceInfo> _MyTemperatureAndHumidityGaugeList;
        public ObservableCollection<EnvironmentDeviceInfo> MyTemperatureAndHumidityGaugeList
        {
            get { return _MyTemperatureAndHumidityGaugeList; }
            set
            {
                SetPropertyValue(ref _MyTemperatureAndHumidityGaugeList, value, "MyTemperatureAndHumidityGaugeList");
            }
        }

        /// <summary>
        /// Holds only the enabled barometric pressure gauges. It is null when there are none, and
        /// Save and CanSave both test for that.
        /// </summary>
        private ObservableCollection<EnvironmentDeviceInfo> _MyBarometricPressureGaugeList;
        public ObservableCollection<EnvironmentDeviceInfo> MyBarometricPressureGaugeList
        {
            get { return _MyBarometricPressureGaugeList; }
            set
            {
                SetPropertyValue(ref _MyBarometricPressureGaugeList, value, "MyBarometricPressureGaugeList");
            }
        }

        /// <summary>
        /// Refresh sets this to the first list item. A real change also raises CanSave, so the
        /// bound Save command can re-query whether it may run.
        /// </summary>
        private EnvironmentDeviceInfo _SelectedTemperatureAndHumidityGauge;
        public EnvironmentDeviceInfo SelectedTemperatureAndHumidityGauge
        {
            get { return _SelectedTemperatureAndHumidityGauge; }
            set
            {
                if (SetPropertyValue(ref _SelectedTemperatureAndHumidityGauge, value, "SelectedTemperatureAndHumidityGauge"))
                {
                    RaisePropertyChanged("CanSave");
                }
            }
        }

        private EnvironmentDeviceInfo _SelectedBarometricPressureGauge;
        public EnvironmentDeviceInfo SelectedBarometricPressureGauge
        {
            get { return _SelectedBarometricPressureGauge; }
            set
            {
                if (SetPropertyValue(ref _SelectedBarometricPressureGauge, value, "SelectedBarometricPressureGauge"))
                {
                    RaisePropertyChanged("CanSave");
                }
            }
        }

        /// <summary>
        /// Refresh points this at the object held by GlobalParam.Instance. Save then replaces its
        /// four ID lists and assigns it back there before saving.
        /// </summary>
        private MyEnvironmentMonitorParameter _MyEnvironmentMonitorParameter;
        public MyEnvironmentMonitorParameter MyEnvironmentMonitorParameter
        {
            get { return _MyEnvironmentMonitorParameter; }
            set
            {
                SetPropertyValue(ref _MyEnvironmentMonitorParameter, value, "MyEnvironmentMonitorParameter");
            }
        }
    
        #endregion

        #region Constructor

        public MyLabMonitoringDeviceViewModel()
        {
            // The lambda reads CanSave each time the command checks whether it can run, so the
            // check reflects the current device flags.
            SaveCommand = new DelegateCommand(Save, () => CanSave);
            RefreshCommand = new DelegateCommand(Redo);

            // The first load shows no confirmation. Any failure goes to ExceptionHelper, so
            // construction still completes.
            Refresh(false);
        }

        /// <summary>
        /// Settings are loaded before the parameter is read, so the view model gets the stored
        /// values rather than the ones already in memory.
        /// </summary>
        public void Refresh(bool showMsg)
        {
            try
            {
                ObservableCollection<EnvironmentDeviceInfo> MyEnvironmentDeviceList = EnvironmentDeviceDAO.GetAllEnabledDevice();
                GlobalParamDAO.LoadMySettings();
                MyEnvironmentMonitorParameter = GlobalParam.Instance.MyEnvironmentMonitorParameter;

                // Clearing the lists first means a device type with no devices ends up with a null
                // list, not the list from the previous load.
                MyTemperatureAndHumidityGaugeList = MyBarometricPressureGaugeList = null;
                SelectedTemperatureAndHumidityGauge = SelectedBarometricPressureGauge = null;
                // The Where filter is deferred, so Count() and the collection constructor each run
                // it over the device list.
                IEnumerable<EnvironmentDeviceInfo> MyList = MyEnvironmentDeviceList.Where(t => t.DeviceTypeObject.IsTemperatureAndHumidityGauge());
                if (MyList != null && MyList.Count() > 0)
                {
                    MyTemperatureAndHumidityGaugeList = new ObservableCollection<EnvironmentDeviceInfo>(MyList);
                    // Pre-selects the first gauge. Setting the selection also raises CanSave.
                    SelectedTemperatureAndHumidityGauge = MyTemperatureAndHumidityGaugeList[0];
                }
                MyList = MyEnvironmentDeviceList.Where(t => t.DeviceTypeObject.IsBarometricPressureGauge());
                if (MyList != null && MyList.Count() > 0)
                {
                    MyBarometricPressureGaugeList = new ObservableCollection<EnvironmentDeviceInfo>(MyList);
                    SelectedBarometricPressureGauge = MyBarometricPressureGaugeList[0];
                }

                // Runs after both lists are built, with the full device list and the loaded
                // parameter. The gauge collections hold the same device objects, so anything this
                // call sets on those objects shows in the bound lists.
                EnvironmentDeviceInfo.InitialMyEnvironmentDeviceParameter(MyEnvironmentDeviceList, MyEnvironmentMonitorParameter);

                // Shows only when the user asked for the reload, which is the Redo path.
                if (showMsg) ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RELOADSUCCESSFUL"));
            }
            catch (Exception ee)
            {
                // Exceptions are handed off here and not rethrown, so a failed load leaves
                // whatever lists were already assigned.
                ExceptionHelper.HandleException(ee);
            }
        }

        #endregion

        #region Action
        /// <summary>
        /// Returns at once when neither list exists. Otherwise each ID sequence is null for a
        /// missing list, so the matching parameter list is left empty. Each of the four lists is
        /// replaced, not merged. For example, temperature/humidity gauges A (lab and watching) and
        /// B (watching) with no pressure list give lab IDs [A], watched IDs [A, B], and two empty
        /// pressure lists.
        /// </summary>
        private void Save()
        {
            if (MyTemperatureAndHumidityGaugeList == null && MyBarometricPressureGaugeList == null) return;
            IEnumerable<string> MyTemperatureHumidityDeviceIDList = MyTemperatureAndHumidityGaugeList?.Where(t => t.IsMyLabTemperatureHumidityGauge).Select(t => t.DeviceID);
            IEnumerable<string> MyBarometricPressureDeviceIDList = MyBarometricPressureGaugeList?.Where(t => t.IsMyLabBarometricPressureGauge).Select(t => t.DeviceID);
            IEnumerable<string> MyWatchingTemperatureHumidityDeviceIDList = MyTemperatureAndHumidityGaugeList?.Where(t => t.IsWatchingTemperatureHumidityGauge).Select(t => t.DeviceID);
            IEnumerable<string> MyWatchingBarometricPressureDeviceIDList = MyBarometricPressureGaugeList?.Where(t => t.IsWatchingBarometricPressureGauge).Select(t => t.DeviceID);

            MyEnvironmentMonitorParameter.MyTemperatureHumidityDeviceIDList = new List<string>();
            if (MyTemperatureHumidityDeviceIDList != null) MyEnvironmentMonitorParameter.MyTemperatureHumidityDeviceIDList.AddRange(MyTemperatureHumidityDeviceIDList);

            MyEnvironmentMonitorParameter.MyBarometricPressureDeviceIDList = new List<string>();
            if (MyBarometricPressureDeviceIDList != null) MyEnvironmentMonitorParameter.MyBarometricPressureDeviceIDList.AddRange(MyBarometricPressureDeviceIDList);

            MyEnvironmentMonitorParameter.WatchingTemperatureHumidityDeviceIDList = new List<string>();
            if (MyWatchingTemperatureHumidityDeviceIDList != null) MyEnvironmentMonitorParameter.WatchingTemperatureHumidityDeviceIDList.AddRange(MyWatchingTemperatureHumidityDeviceIDList);

            MyEnvironmentMonitorParameter.WatchingBarometricPressureDeviceIDList = new List<string>();
            if (MyWatchingBarometricPressureDeviceIDList != null) MyEnvironmentMonitorParameter.WatchingBarometricPressureDeviceIDList.AddRange(MyWatchingBarometricPressureDeviceIDList);

            // Assigned back before saving, so SaveMySettings persists the lists built just above.
            GlobalParam.Instance.MyEnvironmentMonitorParameter = MyEnvironmentMonitorParameter;
            if (GlobalParamDAO.SaveMySettings())
            {
                // Other modules are told about the new settings only when the save succeeds.
                SendMessage("ENVIRONMENTINFO_UPDATE_MESSAGE", new EnvironmentInfoUpdateMessage(true));

                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_DATACENTER_SAVESUCCESSFULLY");
            }
            else
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_DATACENTER_SAVEFAILED");
            }

            // The close request is raised after either outcome, so a failed save also closes the
            // view.
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// Backs RefreshCommand. It reloads and then confirms with a message box.
        /// </summary>
        private void Redo()
        {
            Refresh(true);
        }

        #endregion

        #region Imports and exports

        /// <summary>
        /// Filled in by MEF composition through the Import attribute.
        /// </summary>
        [Import]
        private Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        #endregion
    }
}
