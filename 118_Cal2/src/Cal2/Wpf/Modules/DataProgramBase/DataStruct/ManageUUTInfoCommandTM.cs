/*
 * Opens a UUT selection dialog for a calibration record. When the user confirms a selection, the
 * first chosen UUT becomes the record's UUTInfo and an optional callback runs.
 */
using Cal2.DomainModel.Calibration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.ModuleBase;
using System;

namespace Cal2.Wpf.Modules.DataProgramBase.DataStruct
{
    public class ManageUUTInfoCommandTM : ViewModel
    {
        public IDelegateCommand ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue<IDelegateCommand>(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }
        private IDelegateCommand _ManageUUTInfoCommand;

        /// <summary>
        /// These are held from construction: the visualizer and view name are passed unchanged to
        /// ModuleManager.ShowView, calRecord is the record that gets updated, and callback may be
        /// null.
        /// </summary>
        IUIVisualizer uiVisualizer = null;
        CalibrationRecord calRecord = null;
        Action callback = null;
        string View = string.Empty;

        public ManageUUTInfoCommandTM(IUIVisualizer iUIVisualizer, CalibrationRecord calRe, string view, Action callbackFunction = null)
        {
            ManageUUTInfoCommand = new DelegateCommand(ManageUUTInfo);
            uiVisualizer = iUIVisualizer;
            calRecord = calRe;
            View = view;
            callback = callbackFunction;
        }

        public void ManageUUTInfo()
        {
            // The dialog view model is built for the record's current UUT type, so calRecord and
            // its UUTConfiguration must be non-null.
            AddUUTTestQueueViewModel vm = new AddUUTTestQueueViewModel(calRecord.UUTConfiguration.CurrentUUTType, true);
          
            var result = ModuleManager.Instance.ShowView(uiVisualizer, "Cal2UI_TestProgram_AddUUTTestQueueView", vm, View, MyViewWindow);
            // A null or false dialog result, or a null or empty selection, leaves the record
            // unchanged and skips the callback.
            if (result.HasValue && result.Value)
            {
                var list = vm.SelectedTodoUUTList;
                if (list != null && list.Count > 0)
                {
                    double resolution = double.NaN;
                    if (list[0] is Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo)
                    {
                        resolution = (list[0] as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Resolution;
                    }
                    // Only the first selected item is used, and any further selections are
                    // ignored.
                    calRecord.UUTInfo = list[0];
                    if (!double.IsNaN(resolution))
                    {
                        (calRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Resolution = resolution;
                    }
                    // The received date is copied to CalibrationInfo only when the UUT has one, so
                    // a UUT without a date does not clear a date already on the record.
                    if (calRecord.UUTInfo.ReceivedDate.HasValue)
                    {
                        calRecord.CalibrationInfo.ReceivedDate = calRecord.UUTInfo.ReceivedDate;
                    }
                    if (callback != null)
                    {
                        callback();
                    }
                }
            }
        }
    }
}
