/*
 * Backs a dialog that lists calibration records as checkable rows and lets the user pick one or
 * many, then close to select or export them. The constructor wraps the records through
 * CalibrationRecordBinding. The mode chosen there decides whether checking is exclusive (single
 * mode) or free with a tri-state select-all. Checkbox, double-click and row-selection commands all
 * end in IsSelected on the rows, while IsSelecting mutes the checked-changed handler during bulk
 * updates. InitDataViewModeConfig switches a built instance into batch viewing, where grid
 * selection drives checks up to a limit. After the close request the caller reads
 * SelectedCalibrationRecordList and the export flags.
 */
namespace Cal2.Wpf.Modules.DataCenter.ViewModels
{
    using Cal2.DomainModel.Calibration;
    using Cal2.Util;
    using Cal2.Wpf.Business.ViewModels;
    using Cal2.DataAccess.DataClass;
    using Cal2.Core.Extensions;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;

    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Collections.ObjectModel;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class SelectCalRecordsViewModel : ViewModel
    {
        #region ICommand
        /// <summary>
        /// 退出
        /// </summary>
        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        public IDelegateCommand ExportRecordCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 导出选中数据
        /// </summary>
        public IDelegateCommand ExportSelecteRecordsCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 导出所有数据
        /// </summary>
        public IDelegateCommand ExportAllRecordsCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 记录选中状态改变
        /// </summary>
        public IDelegateCommand CalRecordCheckedChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 编辑数据
        /// </summary>
        public IDelegateCommand DoubleEditCalibrationRecordCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 批量数据列表选择事件
        /// </summary>
        public IDelegateCommand SelectionChangedCommand
        {
            get;
            private set;
        }
        #endregion

        #region -- Properties --

        private string _Title = string.Empty;
        /// <summary>
        /// 窗体标题
        /// </summary>
        public string Title
        {
            get
            {
                // An unset or empty title falls back to the localized default, so assigning an
                // empty string restores it.
                if (string.IsNullOrEmpty(this._Title)) return LanguageHelper.Instance.GetString("LANG_MODULE_QUICKGUIDE_SELECT_CAL_DATA");
                return this._Title;
            }

            set
            {
                this.SetPropertyValue<string>(ref this._Title, value, () => this.Title);
            }
        }

        private string _BtnOKContent = string.Empty;
        /// <summary>
        /// 退出按键显示内容
        /// </summary>
        public string BtnOKContent
        {
            get
            {
                // Same fallback as Title, using the localized select caption.
                if (string.IsNullOrEmpty(this._BtnOKContent)) return LanguageHelper.Instance.GetString("LANG_BUTTON_SELECT");
                return this._BtnOKContent;
            }

            set
            {
                this.SetPropertyValue<string>(ref this._BtnOKContent, value, () => this.BtnOKContent);
            }
        }

        /// <summary>
        /// Set in the constructor; read by the select-all setter and the checked-changed handler to
        /// choose exclusive or free checking.
        /// </summary>
        private bool _IsSingleSelectedMode;
        /// <summary>
        /// 单表选择模式
        /// </summary>
        public bool IsSingleSelectedMode
        {
            get
            {
                return this._IsSingleSelectedMode;
            }

            set
            {
                this.SetPropertyValue<bool>(ref this._IsSingleSelectedMode, value, () => this.IsSingleSelectedMode);
            }
        }

        private bool _IsShowMergeSingleFile;
        /// <summary>
        /// 下方显示选择时单表提示条
        /// </summary>
        public bool IsShowMergeSingleFile
        {
            get
            {
                return this._IsShowMergeSingleFile;
            }

            set
            {
                this.SetPropertyValue<bool>(ref this._IsShowMergeSingleFile, value, () => this.IsShowMergeSingleFile);
            }
        }

        /// <summary>
        /// Only OK reads this, and only outside batch mode.
        /// </summary>
        private bool _IsNeedSelectedRecordsHaveResults;
        /// <summary>
        /// 选中的记录是否需要检查有结果值
        /// </summary>
        public bool IsNeedSelectedRecordsHaveResults
        {
            get
            {
                return this._IsNeedSelectedRecordsHaveResults;
            }

            set
            {
                this.SetPropertyValue<bool>(ref this._IsNeedSelectedRecordsHaveResults, value, () => this.IsNeedSelectedRecordsHaveResults);
            }
        }

        private bool _IsMergeSingleFile;
        /// <summary>
        /// 是否合并至同一文件
        /// </summary>
        public bool IsMergeSingleFile
        {
            get
            {
                return this._IsMergeSingleFile;
            }

            set
            {
                this.SetPropertyValue<bool>(ref this._IsMergeSingleFile, value, () => this.IsMergeSingleFile);
            }
        }

        private bool? _IsSelectAll;
        /// <summary>
        /// 是否全选
        /// </summary>
        public bool? IsSelectAll
        {
            get
            {
                return this._IsSelectAll;
            }

            set
            {
                // Rows are only updated when SetPropertyValue returns true, so reassigning the
                // current value changes nothing.
                if (this.SetPropertyValue<bool?>(ref this._IsSelectAll, value, () => this.IsSelectAll))
                {
                    // In single mode select-all never touches rows, and null (indeterminate) only
                    // describes a mixed state, so neither pushes values down.
                    if (this.IsSingleSelectedMode) return;

                    if (!value.HasValue) return;

                    if (this.CalibrationRecordBindingList == null || this.CalibrationRecordBindingList.Count == 0) return;

                    // While this is true CalRecordCheckedChanged returns at once, so checkbox
                    // events raised by this loop cannot reset IsSelectAll to null midway.
                    IsSelecting = true;
                    foreach (var r in CalibrationRecordBindingList)
                    {
                        r.IsSelected = value.Value;
                    }
                    IsSelecting = false;
                }
            }
        }

        /// <summary>
        /// Plain flag with no change notification; the select-all setter raises and clears it
        /// around its loop.
        /// </summary>
        private bool _IsSelecting = false;
        /// <summary>
        /// 是否正在批量选中
        /// </summary>
        public bool IsSelecting
        {
            get
            {
                return _IsSelecting;
            }

            set
            {
                _IsSelecting = value;
            }
        }

        private ObservableCollection<CalibrationRecordBinding> _CalibrationRecordBindingList;
        /// <summary>
        /// 记录列表
        /// </summary>
        public ObservableCollection<CalibrationRecordBinding> CalibrationRecordBindingList
        {
            get
            {
                return this._CalibrationRecordBindingList;
            }

            set
            {
                this.SetPropertyValue<ObservableCollection<CalibrationRecordBinding>>(ref this._CalibrationRecordBindingList, value, () => this.CalibrationRecordBindingList);
            }
        }

        /// <summary>
        /// The grid's current row, separate from the checked rows; double-click and non-batch row
        /// selection toggle its check.
        /// </summary>
        private CalibrationRecordBinding _SelectedCalibrationRecordBinding;
        /// <summary>
        /// 选中行记录
        /// </summary>
        public CalibrationRecordBinding SelectedCalibrationRecordBinding
        {
            get
            {
                return this._SelectedCalibrationRecordBinding;
            }

            set
            {
                this.SetPropertyValue<CalibrationRecordBinding>(ref this._SelectedCalibrationRecordBinding, value, () => this.SelectedCalibrationRecordBinding);
            }
        }

        /// <summary>
        /// 选中的记录
        /// </summary>
        public ObservableCollection<CalibrationRecord> SelectedCalibrationRecordList
        {
            get
            {
                // Builds a fresh collection on each read, so changing it does not affect the rows;
                // with no rows it is empty, never null.
                if (this.CalibrationRecordBindingList == null || this.CalibrationRecordBindingList.Count == 0) return new ObservableCollection<CalibrationRecord>();

                // Holds the records of the checked rows in list order.
                return new ObservableCollection<CalibrationRecord>(this.CalibrationRecordBindingList.Where(t => t.IsSelected == true).Select(t => t.CalReacord));
            }
        }

        /// <summary>
        /// 是否在导出数据
        /// </summary>
        public bool IsExportRecord
        {
            // Set to false by OK in batch mode and to true by the two export commands; the caller
            // reads it after the close.
            get;
            private set;
        }

        /// <summary>
        /// 导出选中的数据
        /// </summary>
        public bool IsExportSelectedRecord
        {
            get;
            private set;
        }


        /// <summary>
        /// Set by InitDataViewModeConfig; makes OK skip the result check and SelectionChanged map
        /// grid selection onto checks.
        /// </summary>
        private bool _IsBatchDataMode;
        /// <summary>
        /// 是否为批量数据查看模式
        /// </summary>
        public bool IsBatchDataMode
        {
            get
            {
                return this._IsBatchDataMode;
            }

            set
            {
                this.SetPropertyValue<bool>(ref this._IsBatchDataMode, value, () => this.IsBatchDataMode);
            }
        }


        private bool _IsDataEditable;
        /// <summary>
        /// 是否数据可编辑
        /// </summary>
        public bool IsDataEditable
        {
            get
            {
                return this._IsDataEditable;
            }

            set
            {
                this.SetPropertyValue<bool>(ref this._IsDataEditable, value, () => this.IsDataEditable);
            }
        }

        /// <summary>
        /// InitDataViewModeConfig assigns this to SelectedLimitCount; until then the limit stays 0.
        /// </summary>
        public const int DEFAULT_SELECTED_LIMIT_COUNT = 15;

        private int _SelectedLimitCount;
        /// <summary>
        /// 限制选择数量
        /// </summary>
        public int SelectedLimitCount
        {
            get
            {
                return this._SelectedLimitCount;
            }
            set
            {
                this.SetPropertyValue<int>(ref this._SelectedLimitCount, value, () => this.SelectedLimitCount);
            }
        }

        /// <summary>
        /// Updated by SelectionChanged in batch mode and by InitDataViewModeConfig, not by checkbox
        /// or select-all changes.
        /// </summary>
        private int _SelectedCount;
        /// <summary>
        /// 已选择数量
        /// </summary>
        public int SelectedCount
        {
            get { return this._SelectedCount; }
            set { this.SetPropertyValue<int>(ref this._SelectedCount, value, () => this.SelectedCount); }
        }

        private bool _IsOpenExportMenu;
        /// <summary>
        /// 是否展开选择导出菜单
        /// </summary>
        public bool IsOpenExportMenu
        {
            get
            {
                return _IsOpenExportMenu;
            }

            set
            {
                this.SetPropertyValue<bool>(ref this._IsOpenExportMenu, value, () => this.IsOpenExportMenu);
            }
        }
        #endregion -- Properties --

        /// <summary>
        /// 能否操作
        /// </summary>
        public bool CanOperable
        {
            get
            {
                // At least one row must be checked; each read rebuilds the selected list.
                return (SelectedCalibrationRecordList != null && SelectedCalibrationRecordList.Count != 0);
            }
        }

        #region -- Construction --
        public SelectCalRecordsViewModel(ObservableCollection<CalibrationRecord> calRecords, bool isSingleSelectedMode)
        {
            #region Init ICommand.
            // OK and the export-menu toggle are guarded by CanOperable; the two direct export
            // commands have no guard.
            this.OKCommand = new DelegateCommand(this.OK, () => CanOperable);
            this.CalRecordCheckedChangedCommand = new DelegateCommand<CalibrationRecordBinding>(this.CalRecordCheckedChanged);
            this.DoubleEditCalibrationRecordCommand = new DelegateCommand<System.Windows.Input.MouseButtonEventArgs>(this.DoubleEditCalibrationRecord);
            this.SelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(this.SelectionChanged);
            this.ExportRecordCommand = new DelegateCommand(this.ExportRecord, () => CanOperable);
            this.ExportSelecteRecordsCommand = new DelegateCommand(this.ExportSelectedRecords);
            this.ExportAllRecordsCommand = new DelegateCommand(this.ExportAllRecords);
            #endregion

            // The mode must be stored before IsSelectAll, because the IsSelectAll setter reads it.
            this.IsSingleSelectedMode = isSingleSelectedMode;
            // The row list is still null here, so this only sets a header state that matches the
            // rows built next.
            if (this.IsSingleSelectedMode) this.IsSelectAll = null;
            else this.IsSelectAll = true;

            // Multi mode starts with every row checked, single mode with none.
            this.CalibrationRecordBindingList = CalibrationRecordBinding.CreateCalibrationRecordBinding(calRecords, !isSingleSelectedMode);
            if (this.CalibrationRecordBindingList != null && this.CalibrationRecordBindingList.Count > 0)
            {
                this.SelectedCalibrationRecordBinding = this.CalibrationRecordBindingList[0];
                // In single mode the first row becomes the only checked one; e.g. three records
                // start false, false, false, then row one turns true.
                if (this.IsSingleSelectedMode) this.SelectedCalibrationRecordBinding.IsSelected = true;
            }
        }

        /// <summary>
        /// Title and button text are assigned after the base constructor; null or empty keeps the
        /// localized defaults.
        /// </summary>
        public SelectCalRecordsViewModel(ObservableCollection<CalibrationRecord> calRecords, bool isSingleSelectedMode, string title, string btnOKContent)
            : this(calRecords, isSingleSelectedMode)
        {
            this.Title = title;
            this.BtnOKContent = btnOKContent;
        }

        public SelectCalRecordsViewModel(ObservableCollection<CalibrationRecord> calRecords, bool isSingleSelectedMode, string title, string btnOKContent, bool isShowMergeSingleFile)
            : this(calRecords, isSingleSelectedMode, title, btnOKContent)
        {
            this.IsShowMergeSingleFile = isShowMergeSingleFile;
        }
        #endregion -- Construction --
        #region -- Functions --
        /// <summary>
        /// 选择退出
        /// </summary>
        protected virtual void OK()
        {
            //是批量查看模式则首先退出，由调用者判定是否需要生成报告
            if (IsBatchDataMode)
            {
                // Clearing IsExportRecord marks this close as a plain select rather than an
                // export.
                IsExportRecord = false;
                RaiseCloseRequest(true);
                return;
            }

            // The check only runs when IsNeedSelectedRecordsHaveResults is set; a single failing
            // checked record is enough to keep the dialog open.
            if (this.IsNeedSelectedRecordsHaveResults && this.SelectedCalibrationRecordList != null)
            {
                //选中无结果的表格则提示并阻止操作（包括只选中为计算并无结果的）
                if (this.SelectedCalibrationRecordList.Any(r => r.CalibrationInfo.IsCalculation == false || r.CalibrationInfo.CalibrationResult == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.InCalibration))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_INCALIBRATINGRECORDSCANNOTGENERATECERT");
                    return;
                }
            }
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 选中记录修改后的命令，当单表选择时转换为互斥，否则批量选中
        /// </summary>
        protected virtual void CalRecordCheckedChanged(CalibrationRecordBinding checkedCalRecordBinding)
        {
            // Ignores calls raised while the select-all setter is updating rows.
            if (IsSelecting) return;

            //任一修改均取消全选
            this.IsSelectAll = null;
            // The null just assigned means a mixed state leaves the header indeterminate; the
            // setter stores null without touching rows.
            if (this.CalibrationRecordBindingList == null || this.CalibrationRecordBindingList.Count == 0) return;

            //发生修改时判定是否属于单表模式
            if (this.IsSingleSelectedMode)
            {
                // Unchecking in single mode can leave no row checked; checking clears all others,
                // so at most one stays checked.
                if (checkedCalRecordBinding.IsSelected)
                {
                    foreach (var t in this.CalibrationRecordBindingList)
                    {
                        if (t != checkedCalRecordBinding) t.IsSelected = false;
                    }
                }
            }
            else
            {
                // Both tests run. If every row is true the header becomes true, which reapplies
                // true to each row under IsSelecting. If every row is false it becomes false.
                // Otherwise it stays null.
                if (this.CalibrationRecordBindingList.All(t => t.IsSelected == true))
                {
                    this.IsSelectAll = true;
                }
                if (this.CalibrationRecordBindingList.All(t => t.IsSelected == false))
                {
                    this.IsSelectAll = false;
                }
            }
        }

        /// <summary>
        /// 编辑数据
        /// </summary>
        /// 201509.08 将双击编辑变更为双击选中
        protected void DoubleEditCalibrationRecord(System.Windows.Input.MouseButtonEventArgs e)
        {
            //修改双击行为成双击选中而非编辑
            if (e != null && e.OriginalSource != null && e.OriginalSource is System.Windows.FrameworkElement)    //判定是否为点击行
            {
                // Exact type match on the clicked element's DataContext, so double-clicks on
                // headers or other non-row elements do nothing.
                if ((e.OriginalSource as System.Windows.FrameworkElement).DataContext.GetType() != typeof(CalibrationRecordBinding)) return;
                if (this.SelectedCalibrationRecordBinding != null)
                {
                    // Toggles the grid's current row, not the clicked element's own item.
                    this.SelectedCalibrationRecordBinding.IsSelected = !this.SelectedCalibrationRecordBinding.IsSelected;
                }
            }
        }

        /// <summary>
        /// 编辑列表行变化时
        /// </summary>
        protected void SelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e == null) return;

            // Batch mode maps grid selection onto checks; other modes flip the current row's check
            // on every selection change.
            if (IsBatchDataMode)
            {
                var selectedItems = e.AddedItems.OfType<CalibrationRecordBinding>().ToList();

                if (selectedItems != null && selectedItems.Count != 0)
                {
                    this.CalibrationRecordBindingList.ToList().ForEach(t =>
                    {
                        // The count is taken again for each row, so the limit applies as rows are
                        // checked; e.g. with limit 15, 14 checked and three rows added, only the
                        // first of them in list order is checked.
                        var batchNumber = this.CalibrationRecordBindingList.Count(x => x.IsSelected);
                        // Rows are matched by SequenceNumber rather than by reference.
                        if (selectedItems.Any(o => o.SequenceNumber == t.SequenceNumber) && batchNumber < SelectedLimitCount)
                        {
                            t.IsSelected = true;
                        }
                    }
                    );
                }

                // Deselected rows are unchecked regardless of the limit.
                var removedItems = e.RemovedItems.OfType<CalibrationRecordBinding>().ToList();

                if (removedItems != null && removedItems.Count != 0)
                {
                    this.CalibrationRecordBindingList.ToList().ForEach(t =>
                        {
                            if (removedItems.Any(o => o.SequenceNumber == t.SequenceNumber)) t.IsSelected = false;
                        }
                    );
                }

                // Recounted from the rows, so added rows that the limit skipped are not counted.
                SelectedCount = this.CalibrationRecordBindingList.Count(x => x.IsSelected);
            }
            else
            {
                // Each selection change flips the check of the newly current row.
                this.SelectedCalibrationRecordBinding.IsSelected = !this.SelectedCalibrationRecordBinding.IsSelected;
            }
        }

        /// <summary>
        /// 设置数据查看模式配置
        /// </summary>
        /// <param name="isDataEditable">数据是否可编辑</param>
        public void InitDataViewModeConfig(bool isDataEditable = true)
        {
            // 批量数据查看模式
            this.IsBatchDataMode = true;
            // 全不选
            this.IsSelectAll = false;
            // 非点击导出按钮
            this.IsExportRecord = false;
            // 不展示单表信息
            this.IsShowMergeSingleFile = false;
            // 设置数据编辑模式
            this.IsDataEditable = isDataEditable;

            // Called on a built instance. Setting IsSelectAll to false above unchecks every row in
            // multi mode, where it was true. In single mode the setter leaves rows alone. The
            // first row is then checked and counted as one.
            this.SelectedCalibrationRecordBinding = this.CalibrationRecordBindingList?.FirstOrDefault();
            //第一行默认选中
            if (this.SelectedCalibrationRecordBinding != null)
            {
                this.SelectedCalibrationRecordBinding.IsSelected = true;
                this.SelectedCount = 1;
                // Positions for every row are computed from the first row's temperature task.
                UpdateCalRecordIndex();
            }

            // Calling this again resets the limit to the default.
            this.SelectedLimitCount = DEFAULT_SELECTED_LIMIT_COUNT;
        }

        /// <summary>
        /// 更新测量状态在批量数据视图中的结果状态
        /// </summary>
        private void UpdateCalRecordIndex()
        {
            // An exception anywhere in the lookup is caught and dropped, leaving any indexes
            // already written in place.
            try
            {
                // Loads all records of the current row's temperature task once; each row's
                // position is looked up in that list.
                var allTemperatureTaskRecords = CalibrationDataDAO.GetCalibrationRecordByTemperatureTaskID(this.SelectedCalibrationRecordBinding.CalReacord.TemperatureTaskID).ToList();
                this.CalibrationRecordBindingList.ForEach(t =>
                {
                    var index = allTemperatureTaskRecords.FindIndex(r => r.RecordID == t.CalReacord.RecordID);
                    // Stores a 1-based position as text; e.g. a record third in the task gets "3",
                    // and one not found (index -1) gets "0".
                    t.CalReacord.IndexInTemperatureTask = (index + 1).ToString();
                });
            }
            catch { }
        }

        /// <summary>
        /// 点击导出数据
        /// </summary>
        protected virtual void ExportRecord()
        {
            // Only opens or closes the export menu; the actual choice comes from the two export
            // commands.
            this.IsOpenExportMenu = !this.IsOpenExportMenu;
        }

        /// <summary>
        /// 点击导出选中数据
        /// </summary>
        protected virtual void ExportSelectedRecords()
        {
            // The caller reads IsExportRecord and IsExportSelectedRecord after the close to decide
            // what to export.
            this.IsExportRecord = true;
            this.IsExportSelectedRecord = true;
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 点击导出所有数据
        /// </summary>
        protected virtual void ExportAllRecords()
        {
            // Same close path as the selected export, with IsExportSelectedRecord false meaning
            // all rows.
            this.IsExportRecord = true;
            this.IsExportSelectedRecord = false;
            RaiseCloseRequest(true);
        }
        #endregion -- Functions --
    }
}
