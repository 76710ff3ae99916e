/*
 * Lets the user pick the measurement standards for a calibration record through a modal management
 * view and replaces the record's measurement standard list with the selection. The view model is
 * created in list mode with a localized title and the UUT type ID, so it can narrow what is
 * offered. Selected items are passed through SequencingService.SetCollectionSequence before being
 * added to the record. Errors are passed to ExceptionHelper.
 */
using System;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.Controls;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.DataAccess.Config;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels
{
    public class ManageMeasurementStandardInfoCommandTM : ViewModel
    {
        IDelegateCommand _ManageMeasurementStandardInfoCommand;
        public IDelegateCommand ManageMeasurementStandardInfoCommand
        {
            get
            {
                return _ManageMeasurementStandardInfoCommand;
            }
            set
            {
                SetPropertyValue(ref _ManageMeasurementStandardInfoCommand, value, () => this.ManageMeasurementStandardInfoCommand);
            }
        }
        /// <summary>
        /// Stored as text because the management view model takes it as a string; the constructor
        /// converts the integer, e.g. 3 becomes "3".
        /// </summary>
        public string UUTTypeID
        {
            get;
            set;
        }
        IUIVisualizer uiVisualizer = null;
        CalibrationRecord calRecord = null;
        string parentViewKey = string.Empty;
        public ManageMeasurementStandardInfoCommandTM(IUIVisualizer iUIVisualizer, CalibrationRecord calRe, string parentView,int uutTypeID)
        {
            this.ManageMeasurementStandardInfoCommand = new DelegateCommand(this.ManageMeasurementStandardInfo);
            this.uiVisualizer = iUIVisualizer;
            this.calRecord = calRe;
            this.parentViewKey = parentView;
            this.UUTTypeID = uutTypeID.ToString();
        }

        //管理参校套件
        public void ManageMeasurementStandardInfo()
        {
            try
            {
                // With no record there is nowhere to write a selection, so the dialog is not
                // shown.
                if (calRecord == null)
                {
                    return;
                }

                var vm = new MeasurementStandardManagementViewModel(calRecord.CalibrationInfo.MeasurementStandarList)
                {
                    IsListMode = true,
                    Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MEASUREMENT_STANDARDINFO"),
                    UUTTypeID= UUTTypeID
                };

                // Shown directly through the visualizer's ShowDialog, owned by this view model's
                // window, rather than through ModuleManager.
                var isOK = uiVisualizer.ShowDialog("MeasurementStandarManagementView", vm,this.MyViewWindow);

                if (isOK.HasValue && isOK.Value)
                {

                    // A missing list is created and an existing one is cleared, so the record ends
                    // up holding only the newly chosen standards.
                    if (calRecord.CalibrationInfo.MeasurementStandarList == null)
                    {
                        calRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
                    }
                    else
                    {
                        calRecord.CalibrationInfo.MeasurementStandarList.Clear();
                    }
                    
                    var selectedStandardDevices = vm.GetSelectedItems();


                    // Sequencing runs on the selected items before they are added, so the list
                    // receives them as that call leaves them.
                    SequencingService.SetCollectionSequence(selectedStandardDevices);

                    foreach (var selectedDevice in selectedStandardDevices)
                    {
                        calRecord.CalibrationInfo.MeasurementStandarList.Add(selectedDevice);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
    }
}
