/*
 * Shows the calibration records of one thermohygrometer calibration task and opens a chosen record
 * in its data program view as a modal dialog. The constructor stores the task and records and
 * binds OpenUUTDataCommand to OpenUUTData. When run, OpenUUTData locates the view model named by
 * the task's data program, fills it from the record, and shows it through the UI visualizer.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels
{
    public class UUTListViewModel :ViewModel
    {

        private ThermohygrometerCalTask _Task;
        public IDelegateCommand OpenUUTDataCommand { get; private set; }
        
        public ThermohygrometerCalTask Task
        {
            get { return _Task; }
            set
            {
                SetPropertyValue(ref _Task, value, "Task");
            }
        }

        private ObservableCollection<CalibrationRecord> _Records;
        public ObservableCollection<CalibrationRecord> Records
        {
            get { return _Records; }
            set
            {
                SetPropertyValue(ref _Records, value, "Records");
            }
        }
        /// <summary>
        /// Filled by MEF composition if this instance is composed; OpenUUTData otherwise resolves
        /// it from the service locator on first use.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        public UUTListViewModel(ThermohygrometerCalTask task, ObservableCollection<CalibrationRecord> records)
        {
            Task = task;
            Records = records;
            OpenUUTDataCommand = new DelegateCommand<CalibrationRecord>(OpenUUTData);
        }

        public void OpenUUTData(CalibrationRecord record)
        {
            // The task configuration's data program is the key for finding the matching view
            // model.
            var v = Task.CalConfiguration.DataProcessorDefinition.DataProgram;
            object cal2ViewObject;
            // If no view model is registered for this data program, the command does nothing and
            // no dialog opens.
            if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(v, out cal2ViewObject)) return;
            var cal2ViewModel = cal2ViewObject as DataProgramViewModelBase;
            
            // Records already judged Pass or UnPass get item selection editing turned off; any
            // other result leaves the flag as the located view model has it.
            if (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                cal2ViewModel.IsEnableEditSelectItem = false;
            }
            cal2ViewModel.CreateByCalibrationRecord(record);

            // The resolved visualizer is cached in the field, so later calls skip the lookup.
            if (_uiVisualizer == null)
            {
                _uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            }
            // Passes this view model as the dialog's owner.
            _uiVisualizer.ShowDialog(cal2ViewModel.View, cal2ViewModel, this);
        }
    }
}
