/*
 * Wraps one task result header read from the device so it can be listed and selected in the HPC
 * task dialogs. TaskDeleteViewModel uses IsSelected to pick which TaskResultInstance IDs to delete
 * and sorts kept results by TaskResultInstance.ResultType; it does not consult the string
 * ResultType here.
 */
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    using Cal2.Windows.Mvvm;
    using Selbera.Comm.Devices;
    using Selbera.Comm.Devices.HPCTask;
    public class TaskResultInfo : SimpleViewModel
    {
        #region variable
        /// <summary>
        /// Starts false; TaskDeleteViewModel's constructor sets it true for every result it lists,
        /// and its rollback clears it again.
        /// </summary>
        private bool _IsSelected = false;
        private DITestResultInfoHeader _TaskResultInstance;
        private string _ResultName = string.Empty;
        private string _ResultType = string.Empty;
        #endregion

        #region Construct
        public TaskResultInfo()
        { }
        #endregion

        #region property
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { this.SetPropertyValue(ref _IsSelected, value, () => this.IsSelected); }
        }

        /// <summary>
        /// 任务结果本身实例
        /// </summary>
        public DITestResultInfoHeader TaskResultInstance
        {
            get { return _TaskResultInstance; }
            set { this.SetPropertyValue(ref _TaskResultInstance, value, () => TaskResultInstance); }
        }

        /// <summary>
        /// 任务结果名称
        /// </summary>
        public string ResultName
        {
            get { return _ResultName; }
            set { this.SetPropertyValue(ref _ResultName, value, () => this.ResultName); }
        }
        
        /// <summary>
        /// 任务结果类型(找到/没找到)，用于显示
        /// </summary>
        public string ResultType
        {
            get { return _ResultType; }
            set { this.SetPropertyValue(ref _ResultType, value, () => this.ResultType); }
        }
        #endregion
    }
}
