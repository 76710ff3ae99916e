/*
 * Groups rows under one UUT type: an ID, display name, image string and task count sit beside a
 * selection flag and the collection of ScanedTask rows. Each property stores through
 * SetPropertyValue, and nothing here computes one value from another.
 */
using System.Collections.ObjectModel;

using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    /// <summary>
    /// 任务达分类
    /// </summary>
    public class ScanedTaskType : SimpleViewModel 
    {
        #region
        private int _ScanedUUTID;
        public int ScanedUUTID
        {
            get { return _ScanedUUTID; }
            set
            {
                SetPropertyValue(ref _ScanedUUTID, value, () => ScanedUUTID);
            }
        }

        private string _ScanedUUTName;
        public string ScanedUUTName 
        {
            get { return _ScanedUUTName; }
            set
            {
                SetPropertyValue(ref _ScanedUUTName, value, () => ScanedUUTName);
            }
        }

        private string _ScanedUUTImage;
        public string ScanedUUTImage
        {
            get { return _ScanedUUTImage; }
            set
            {
                SetPropertyValue(ref _ScanedUUTImage, value, () => ScanedUUTImage);
            }
        }

        /// <summary>
        /// Stored, not derived from ScanedTaskList.Count. Nothing in this class keeps the two
        /// equal.
        /// </summary>
        private int _TaskCounts;
        public int TaskCounts
        {
            get { return _TaskCounts; }
            set
            {
                SetPropertyValue(ref _TaskCounts, value);
            }
        }

        /// <summary>
        /// Starts true and is independent of the IsSelected flags on the rows in ScanedTaskList.
        /// </summary>
        private bool _IsSelected = true;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                SetPropertyValue(ref _IsSelected, value);
            }
        }

        /// <summary>
        /// Begins as an empty collection, so it is not null unless a caller assigns null. The
        /// setter swaps in a whole new collection rather than changing the current one.
        /// </summary>
        private ObservableCollection<ScanedTask> _ScanedTaskList = new ObservableCollection<ScanedTask>();
        public ObservableCollection<ScanedTask> ScanedTaskList
        {
            get { return _ScanedTaskList; }
            set
            {
                SetPropertyValue(ref _ScanedTaskList, value, () => ScanedTaskList);
            }
        }
        #endregion


    }
}
