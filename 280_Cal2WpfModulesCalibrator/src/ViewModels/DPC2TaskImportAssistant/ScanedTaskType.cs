/*
 * Groups scanned task rows that share one UUTType, with a selection flag that starts true and a
 * task count.
 */
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public class ScanedTaskType : SimpleViewModel
    {
       

        private int _TaskCounts;
        private UUTType _ScanedUUTType = new UUTType();

        public UUTType ScanedUUTType
        {
            get { return _ScanedUUTType; }
            set { this.SetPropertyValue(ref _ScanedUUTType , value, "ScanedUUTType"); }
        }

        /// <summary>
        /// Stored on its own, not computed from ScanedTaskList, so whoever fills the list must set
        /// the count to match; it stays zero until set.
        /// </summary>
        public int TaskCounts
        {
            get { return _TaskCounts; }
            set { this.SetPropertyValue(ref _TaskCounts, value, "TaskCounts"); }
        }

        private bool _IsSelected = true;

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { this.SetPropertyValue(ref _IsSelected, value, "IsSelected"); }
        }

        /// <summary>
        /// The list starts empty rather than null.
        /// </summary>
        private ObservableCollection<ScanedTask> _ScanedTaskList = new ObservableCollection<ScanedTask>();

        public ObservableCollection<ScanedTask> ScanedTaskList {
            get { return _ScanedTaskList; }
            set { this.SetPropertyValue(ref _ScanedTaskList, value, () => ScanedTaskList); }
        }
    }
}
