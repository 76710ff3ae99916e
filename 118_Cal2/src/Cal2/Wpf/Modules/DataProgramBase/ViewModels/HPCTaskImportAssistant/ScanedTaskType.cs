/*
 * Groups the scanned tasks of one UUTType for the import list, with a task count and a group-wide
 * select-all flag. The select-all command reads the checkbox that raised the event and copies its
 * checked state into IsSelected of every ScanedTask in ScanedTaskList, for unchecking as well as
 * checking. SettingMode and IsSettingVisible are plain bindable flags with no logic in this class.
 */
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    using Cal2.Windows.Mvvm;
    using Cal2.Windows.Interfaces;
    using Cal2.Wpf.ModuleBase;
    public class ScanedTaskType : SimpleViewModel
    {
        public IDelegateCommand IsAllSelectedChangedCommand { get; private set; }
        #region variable
        private UUTType _ScanedUUTType = new UUTType();
        private int _TaskCounts;
        private ObservableCollection<ScanedTask> _ScanedTaskList = new ObservableCollection<ScanedTask>();
        /// <summary>
        /// Starts true to match ScanedTask.IsSelected, which also starts true.
        /// </summary>
        private bool _IsAllSelected = true;
        private bool _SettingMode = false;
        private bool _IsSettingVisible = false;
        #endregion

        #region construct
        public ScanedTaskType()
        {
            IsAllSelectedChangedCommand = new DelegateCommand<RoutedEventArgs>(IsAllSelectedChanged);
        }
        #endregion

        #region public_property
        public UUTType ScanedUUTType
        {
            get { return _ScanedUUTType; }
            set { this.SetPropertyValue(ref _ScanedUUTType, value, () => this.ScanedUUTType); }
        }
        public int TaskCounts
        {
            get { return _TaskCounts; }
            set { this.SetPropertyValue(ref _TaskCounts, value, () => this.TaskCounts); }
        }
        public ObservableCollection<ScanedTask> ScanedTaskList
        {
            get { return _ScanedTaskList; }
            set { this.SetPropertyValue(ref _ScanedTaskList, value, () => this.ScanedTaskList); }
        }
        public bool IsAllSelected
        {
            get { return _IsAllSelected; }
            set { this.SetPropertyValue(ref _IsAllSelected, value, () => this.IsAllSelected); }
        }
        public bool SettingMode
        {
            get { return _SettingMode; }
            set { this.SetPropertyValue(ref _SettingMode, value, () => this.SettingMode); }
        }
        public bool IsSettingVisible
        {
            get { return _IsSettingVisible; }
            set { this.SetPropertyValue(ref _IsSettingVisible, value, () => this.IsSettingVisible); }
        }
        #endregion

        #region Command
        public void IsAllSelectedChanged(RoutedEventArgs e)
        {
            // The event source must be a CheckBox with a non-null IsChecked; any other source, or
            // a box in the indeterminate state, throws here.
            CheckBox box = e.Source as CheckBox;
            var t = box.IsChecked.Value;
            CheckCancel(t);
        }
        #endregion

        #region help
        private void CheckCancel(bool isdo)
        {

            // A null or empty list is left alone; otherwise every task gets the same value, e.g.
            // unchecking with three tasks sets all three IsSelected to false.
            if (ScanedTaskList != null && ScanedTaskList.Count > 0)
            {
                for (int i = 0; i < ScanedTaskList.Count; i++)
                {
                    ScanedTaskList[i].IsSelected = isdo;
                }
            }
        }

        #endregion

    }
}
