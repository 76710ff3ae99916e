/*
 * Groups the scanned tasks of one UUT class for display, holding its ID, name, count and task
 * list. It offers a select-all command that copies a check box state onto each task's IsSelected.
 */
using Cal2.Windows.Interfaces;
using System.Collections.ObjectModel;
using Selbera.Comm.Data.DPC;
using System.Windows.Controls;
using System.Windows;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    /// <summary>
    /// 设备的名字的
    /// </summary>
    public class DeviceTaskType : SimpleViewModel
    {
        #region Properties

        private int _ScanedUUTClass;

        private string _ScanedUUTClassName = string.Empty;

        private int _TaskCounts;

        /// <summary>
        /// Starts as an empty collection, so CheckCancel normally has a list to walk. The setter
        /// can still assign null.
        /// </summary>
        private ObservableCollection<Task22X> _ScanedTaskList = new ObservableCollection<Task22X>();

        /// <summary>
        /// Starts true, like Task22X.IsSelected.
        /// </summary>
        private bool _IsAllSelected = true;

        public IDelegateCommand IsAllSelectedChangedCommand { get; private set; }

        /// <summary>
        /// 一类的ID
        /// </summary>
        public int ScanedUUTClass
        {
            get { return _ScanedUUTClass; }
            set { SetPropertyValue<int>(ref _ScanedUUTClass, value, "ScanedUUTClass"); }
        }

        /// <summary>
        /// 一类的字符串 名称
        /// </summary>
        public string ScanedUUTClassName
        {
            get { return _ScanedUUTClassName; }
            set { SetPropertyValue<string>(ref _ScanedUUTClassName, value, "ScanedUUTClassName"); }
        }

        /// <summary>
        /// 任务的数量
        /// </summary>
        public int TaskCounts
        {
            get { return _TaskCounts; }
            set { SetPropertyValue<int>(ref _TaskCounts, value, "TaskCounts"); }
        }

        /// <summary>
        /// 一类设备的轮询到的任务
        /// </summary>
        public ObservableCollection<Task22X> ScanedTaskList
        {
            get { return _ScanedTaskList; }
            set { SetPropertyValue<ObservableCollection<Task22X>>(ref _ScanedTaskList, value, "ScanedTaskList"); }
        }

        /// <summary>
        /// 一类设备的轮询任务中是否全选中
        /// </summary>
        public bool IsAllSelected
        {
            get { return _IsAllSelected; }
            set { SetPropertyValue<bool>(ref _IsAllSelected, value, "IsAllSelected"); }
        }

        #endregion Properties

        #region 构造函数

        public DeviceTaskType()
        {
            // The command passes the routed event arguments of the check box event into
            // IsAllSelectedChanged.
            IsAllSelectedChangedCommand = new DelegateCommand<RoutedEventArgs>(IsAllSelectedChanged);
        }

        #endregion 构造函数

        #region 全选命令

        /// <summary>
        /// e.Source must be a CheckBox whose IsChecked is not null. Otherwise the cast gives null
        /// or .Value throws before any task changes.
        /// </summary>
        public void IsAllSelectedChanged(RoutedEventArgs e)
        {
            CheckCancel((e.Source as CheckBox).IsChecked.Value);
        }

        /// <summary>
        /// Sets IsSelected on every task to isdo. A null or empty list is left alone, and
        /// IsAllSelected itself is not changed here.
        /// </summary>
        private void CheckCancel(bool isdo)
        {
            if (ScanedTaskList != null && ScanedTaskList.Count > 0)
            {
                for (int num = 0; num < ScanedTaskList.Count; num++)
                {
                    ScanedTaskList[num].IsSelected = isdo;
                }
            }
        }

        #endregion 全选命令
    }
}
