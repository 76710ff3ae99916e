/*
 * Lets the user pick which in-use number setting names calibrator tasks and set the
 * IsUpdateTaskNotMap flag. The constructor reloads the stored settings with GlobalParamDAO before
 * reading GlobalParam, then offers only the settings whose IsUsing flag is true. OK copies both
 * choices into GlobalParam, saves them and closes with true. Cancel closes with false and writes
 * nothing.
 */
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Wpf.Modules.Settings.ViewModels.TaskManagement
{
    [ExportViewModel("Cal2_CalibratorTaskManagementConfigViewModel")]
    public class CalibratorTaskManagementConfigViewModel : ModuleViewModel
    {
        public CalibratorTaskManagementConfigViewModel()
        {
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancle);

            // Runs before the GlobalParam reads below, so the dialog starts from the stored values
            // and not from in-memory changes that were never saved.
            GlobalParamDAO.LoadCalibratorTaskManagementSetting();

            // The list keeps this fixed order, FactoryNo, SampleNo, ConsignationNo, DUTNo,
            // ReserveNoOne, ReserveNoTwo, with settings not in use dropped.
            TaskNameNoSettings = new ObservableCollection<NumberSetting>(
                        new List<NumberSetting> { 
                            GlobalParam.Instance.FactoryNoSetting,
                            GlobalParam.Instance.SampleNoSetting,
                            GlobalParam.Instance.ConsignationNoSetting,
                         GlobalParam.Instance.DUTNoSetting,
                         GlobalParam.Instance.ReserveNoOneSetting,
                         GlobalParam.Instance.ReserveNoTwoSetting}
                          .Where(setting => setting.IsUsing));
            // The stored selection is taken as it is, even when its IsUsing flag is now false and
            // it is missing from TaskNameNoSettings.
            SelectedTaskNameNoSetting = GlobalParam.Instance.SelectedTaskNameNoSetting;

            IsUpdateTaskNotMap = GlobalParam.Instance.IsUpdateTaskNotMap;
        }



        #region Commands
        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }
        #endregion

        #region Properties

        private ObservableCollection<NumberSetting> _TaskNameNoSettings;
        public ObservableCollection<NumberSetting> TaskNameNoSettings
        {
            get { return _TaskNameNoSettings; }
            set { SetPropertyValue(ref _TaskNameNoSettings, value, () => TaskNameNoSettings); }
        }

        private NumberSetting _SelectedTaskNameNoSetting;
        public NumberSetting SelectedTaskNameNoSetting
        {
            get { return _SelectedTaskNameNoSetting; }
            set { SetPropertyValue(ref _SelectedTaskNameNoSetting, value, () => SelectedTaskNameNoSetting); }
        }

        private bool _IsUpdateTaskNotMap;
        public bool IsUpdateTaskNotMap
        {
            get { return _IsUpdateTaskNotMap; }
            set { SetPropertyValue(ref _IsUpdateTaskNotMap, value, () => IsUpdateTaskNotMap); }
        }

        #endregion

        #region Methods

        private void OK()
        {
            // Both values go into GlobalParam first so that SaveCalibratorTaskManagementSetting
            // persists them. Closing with true follows the save call unconditionally.
            GlobalParam.Instance.SelectedTaskNameNoSetting = SelectedTaskNameNoSetting;
            GlobalParam.Instance.IsUpdateTaskNotMap = IsUpdateTaskNotMap;
            GlobalParamDAO.SaveCalibratorTaskManagementSetting();
            RaiseCloseRequest(true);
        }

        private void Cancle()
        {
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
