/*
 * Holds one scanned task for the HPC task import screens: the instrument's brief info, an order
 * number, two selection flags and three lists of TaskResultInfo. TaskDeleteViewModel reads
 * ResultList when it deletes in task mode and FoundResultList with LeftResultList in result mode,
 * and it shares the same TaskResultInfo objects with these lists. After a result deletion it
 * refills these lists and marks the first remaining entry of each selected.
 */
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    using System.Collections.ObjectModel;
    using Cal2.Windows.Mvvm;
    using Selbera.Comm.Devices;
    using Selbera.Comm.Devices.HPCTask;

    /// <summary>
    /// 扫描任务每个任务体
    /// </summary>
    public class ScanedTask : SimpleViewModel
    {
        #region variable
        private DIInstrumentBriefInfo _TaskInstrument;
        private int _RankNumber;
        /// <summary>
        /// Both selection flags start true, so a newly created task counts as chosen until
        /// something clears it.
        /// </summary>
        private bool _IsFirstCheckFlag = true;
        private bool _IsSelected = true;
        private bool _IsHaveReadTask =  false;

        /// <summary>
        /// Each list starts as an empty collection, so code such as TaskDeleteViewModel can read
        /// Count without a null check as long as no caller assigns null.
        /// </summary>
        private ObservableCollection<TaskResultInfo> _FoundResultList = new ObservableCollection<TaskResultInfo>();
        private ObservableCollection<TaskResultInfo> _LeftResultList = new ObservableCollection<TaskResultInfo>();
        private ObservableCollection<TaskResultInfo> _ResultList = new ObservableCollection<TaskResultInfo>();
        #endregion

        #region property
        /// <summary>
        /// 任务本身实例类
        /// </summary>
        public DIInstrumentBriefInfo TaskInstrument
        {
            get { return _TaskInstrument; }
            set { this.SetPropertyValue(ref _TaskInstrument, value, () => TaskInstrument); }
        }

        /// <summary>
        /// 先后顺序
        /// </summary>
        public int RankNumber
        {
            get { return _RankNumber; }
            set { this.SetPropertyValue(ref _RankNumber, value, () => RankNumber); }
        }

        /// <summary>
        /// 判断是否第一次选择 防止DataGrid选中事件不起作用
        /// </summary>
        public bool IsFirstCheckFlag
        {
            get { return _IsFirstCheckFlag; }
            set { this.SetPropertyValue(ref _IsFirstCheckFlag, value, () => IsFirstCheckFlag); }
        }

        /// <summary>
        /// 判断任务是否被选择
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { this.SetPropertyValue(ref _IsSelected, value, () => IsSelected); }
        }

        //是否包含任务结果
        public bool IsHaveReadTask
        {
            get { return _IsHaveReadTask; }
            // Unlike the other properties, this setter writes the field directly and does not go
            // through SetPropertyValue.
            set { _IsHaveReadTask = value; }
        }

        /// <summary>
        /// 找到的任务结果
        /// </summary>
        public ObservableCollection<TaskResultInfo> FoundResultList
        {
            get { return _FoundResultList; }
            set { this.SetPropertyValue(ref _FoundResultList, value, () => FoundResultList); }
        }

        /// <summary>
        /// 没找到的任务结果
        /// </summary>
        public ObservableCollection<TaskResultInfo> LeftResultList
        {
            get { return _LeftResultList; }
            set { this.SetPropertyValue(ref _LeftResultList, value, () => LeftResultList); }
        }

        /// <summary>
        /// 表示任务结果
        /// </summary>
        public ObservableCollection<TaskResultInfo> ResultList
        {
            get { return _ResultList; }
            // The setter replaces the whole collection; TaskDeleteViewModel swaps ResultList this
            // way, so anything still holding the old collection keeps the old contents.
            set { this.SetPropertyValue(ref _ResultList, value, () => ResultList); }
        }
        #endregion

        #region construct
        public ScanedTask()
        { }
        #endregion
    }
}
