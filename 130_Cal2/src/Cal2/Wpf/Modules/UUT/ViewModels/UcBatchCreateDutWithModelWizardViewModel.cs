/*
 * Builds a batch of new device records from one source model and saves or hands them back as a
 * group. SetSourceDutModel is the entry point: it restores the last wizard settings, clones the
 * source into ResultDuts, applies the batch-edit values and then fills serial numbers. Row count,
 * customer, consignation number and name edits each rewrite every row. The
 * _IsUIChangeBatchEditValue flag stops the setters from touching rows while settings load. Save
 * timestamps the rows, stores them, writes back the last serial numbers used and always persists
 * the wizard settings. Confirm only marks the rows temporary and closes.
 */
#region 命名空间
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Extensions;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Binding = System.Windows.Data.Binding;
using System.Windows.Input;
using static Cal2.Util.CloneHelper;
#endregion

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    using CsvHelper = Cal2.Util.CsvHelper;
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 批量添加(带型号/复制器号)向导视图模型类
    /// </summary>
    public class UcBatchCreateDutWithModelWizardViewModel : ViewModel
    {
        #region 构造函数

        /// <summary>
        /// 构造函数：创建命令并初始化
        /// </summary>
        public UcBatchCreateDutWithModelWizardViewModel()
        {
            // Commands are created before Initialize so they exist whatever Initialize does. Each
            // is bound to its private handler further down.
            SaveCommand = new DelegateCommand(Save);
            ConfirmCommand = new DelegateCommand(Confirm);
            ResultDutsKeyDownCommand = new DelegateCommand<KeyEventArgs>(ResultDutsKeyDown);
            ApplySerialNumberCommand = new DelegateCommand(ApplySerialNumber);
            SelfserviceNumberingCommand = new DelegateCommand<int>(SelfserviceNumbering);
            ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);
            // Initialize only loads the numbering settings. The device rows are built later, when
            // SetSourceDutModel is called.
            Initialize();
        }

        #endregion

        #region 属性

        /// <summary>
        /// 获取或设置关联的视图界面实例
        /// </summary>
        public UcBatchCreateDutWithModelWizardView View
        {
            get
            {
                // The getter returns the cached view. All grid access goes through
                // _ResultDutsDataGrid instead.
                return _View;
            }
            set
            {
                _View = value;
                // Caches the result grid so UpdateResultDuts can scroll the last row into view.
                // Assigning null here would throw, because value is dereferenced.
                _ResultDutsDataGrid = value.dgResultDuts;
            }
        }
        /// <summary>
        /// Stays null until View is assigned; UpdateResultDuts checks for null before scrolling.
        /// </summary>
        private DataGrid _ResultDutsDataGrid { get; set; }

        /// <summary>
        /// 获取或设置与源器号对应的数据源
        /// </summary>
        public ObservableCollection<UUT> SourceDutModels
        {
            get
            {
                return _SourceDutModels;
            }
            set
            {
                // Holds a one-item collection wrapping SourceDutModel, built in SetSourceDutModel,
                // so the source can be shown in a grid.
                SetPropertyValue(ref _SourceDutModels, value, () => SourceDutModels);
            }
        }

        /// <summary>
        /// 获取或设置源器号
        /// </summary>
        public UUT SourceDutModel
        {
            get
            {
                return _SourceDutModel;
            }
            set
            {
                // Set by SetSourceDutModel to a cleaned clone. It is the fallback template for new
                // rows and the base for serial numbering.
                SetPropertyValue(ref _SourceDutModel, value, () => SourceDutModel);
            }
        }

        /// <summary>
        /// 获取或设置保存之前授权处理的委托
        /// </summary>
        public Predicate<object> BeforeSaving { get; set; }

        /// <summary>
        /// 获取或设置结果器号集合项数量（亦即执行添加的器号数量）
        /// </summary>
        public int ResultDutsCount
        {
            get
            {
                return _ResultDutsCount;
            }
            set
            {
                // The stored count can be below 1; UpdateResultDuts raises it to
                // DefaultRresultDutsCount when it resizes the rows.
                SetPropertyValue(ref _ResultDutsCount, value, () => ResultDutsCount);
                // During LoadConfig the flag is false, so restoring the saved count does not
                // resize rows. SetSourceDutModel sizes them itself once the source clone exists.
                if (_IsUIChangeBatchEditValue)
                {
                    // For example, changing 3 to 5 with no row selected appends two clones of
                    // SourceDutModel. Changing 5 to 3 removes the last two rows.
                    UpdateResultDuts();
                }
            }
        }

        /// <summary>
        /// 获取或设置与器号编号配置对应的数据源
        /// </summary>
        public ObservableCollection<NumberSetting> DutNumberSettings
        {
            get
            {
                return _DutNumberSettings;
            }
            set
            {
                // Filled by Initialize with only the settings whose IsUsing is true.
                SetPropertyValue(ref _DutNumberSettings, value, () => DutNumberSettings);
            }
        }

        /// <summary>
        /// 获取或设置与批量编辑字段值对应的器号模型原始文本内容
        /// </summary>
        public string BatchEditFieldValuesText
        {
            get
            {
                return _BatchEditFieldValuesText;
            }
            set
            {
                // SetSourceDutModel resets this to an empty string for each new source model.
                SetPropertyValue(ref _BatchEditFieldValuesText, value, () => BatchEditFieldValuesText);
            }
        }

        /// <summary>
        /// 获取或设置客户集合
        /// </summary>
        public List<Customer> Customers
        {
            get
            {
                return _Customers;
            }
            set
            {
                // Loaded from CustomerDAO in SetSourceDutModel. Customer names typed in the wizard
                // are matched against this list.
                SetPropertyValue(ref _Customers, value, () => Customers);
            }
        }

        /// <summary>
        /// 获取或设置批量编辑客户名称
        /// </summary>
        public string BatchEditCustomerName
        {
            get
            {
                return _BatchEditCustomerName;
            }
            set
            {
                // The stored text always updates. Rows only change when the flag allows it, so
                // values restored by LoadConfig are applied later by ApplyBatchEditValues.
                SetPropertyValue(ref _BatchEditCustomerName, value, () => BatchEditCustomerName);
                if (_IsUIChangeBatchEditValue)
                {
                    // Rows are rewritten on every change of the text, so each keystroke can select
                    // or create a different customer.
                    CreateOrSelectCustomerByCustomerName(value);
                }
            }
        }

        /// <summary>
        /// 通过客户名称查世或创建新客户对象
        /// </summary>
        private void CreateOrSelectCustomerByCustomerName(string customerName)
        {
            // The match is exact and case-sensitive on Name. If several customers share a name,
            // the first one in list order is used.
            var existingCustomer = Customers.FirstOrDefault(c => c.Name == customerName);
            if (existingCustomer != null) // 客户库有该客户记录
            {
                // A clone is assigned so that edits on a row do not change the shared entry in
                // Customers. Passing true rebuilds ResultDuts so bound views refresh.
                var cloneCustomer = existingCustomer.Clone();
                this.BatchEditPropertyValue("Customer", cloneCustomer, true);
            }
            else // 客户库无该客户记录
            {
                // No customer matched, so an unsaved Customer carrying only the typed name is put
                // on every row.
                var newCustomer = new Customer()
                {
                    Name = customerName
                };

                /* DUT.CustomerText是被映射的委客属性,只要改变它就会自已处理 */
                this.BatchEditPropertyValue("Customer", newCustomer, true); // 这里customerName已有值了,所以第三个参数为真或假都没关系

                // 创建并记录新客户名称
                this.BatchEditPropertyValue("CustomerText", customerName, true);
            }
            // An empty name first goes through the branch above, which creates a nameless
            // customer. This block then clears Customer and NewCustomerID on every row, so the
            // rows end with no customer.
            if (string.IsNullOrEmpty(customerName))
            {
                foreach (var dut in this.ResultDuts)
                {
                    dut.Customer = null;
                    dut.NewCustomerID = null;
                }
            }
        }

        /// <summary>
        /// 获取或设置批量编辑托工编号
        /// </summary>
        public string BatchEditConsignationNo
        {
            get
            {
                return _BatchEditConsignationNo;
            }
            set
            {
                SetPropertyValue(ref _BatchEditConsignationNo, value, () => BatchEditConsignationNo);
                if (_IsUIChangeBatchEditValue)
                {
                    // Writes the same consignation number into every row's ConsignationNo through
                    // BatchEditPropertyValue.
                    this.BatchEditPropertyValue("ConsignationNo", value);
                }
            }
        }

        /// <summary>
        /// 获取或设置器号名称集合
        /// </summary>
        public ObservableCollection<string> DutNames
        {
            get
            {
                return _DutNames;
            }
            set
            {
                // Reloaded per device type in SetSourceDutModel. ManageDictionary replaces it
                // after UUTName dictionary entries are edited.
                SetPropertyValue(ref _DutNames, value, () => DutNames);
            }
        }

        /// <summary>
        /// 获取或设置批量编辑器号名称
        /// </summary>
        public string BatchEditDutName
        {
            get
            {
                return _BatchEditDutName;
            }
            set
            {
                SetPropertyValue(ref _BatchEditDutName, value, () => BatchEditDutName);
                if (_IsUIChangeBatchEditValue)
                {
                    // Writes the same Name into every row. Unlike the customer edit, the
                    // collection is not rebuilt.
                    this.BatchEditPropertyValue("Name", value);
                }
            }
        }

        /// <summary>
        /// 获取或设置结果器号对象集合
        /// </summary>
        public ObservableCollection<UUT> ResultDuts
        {
            get
            {
                return _ResultDuts;
            }
            set
            {
                // Rows are clones, so edits here never reach SourceDutModel.
                // BatchEditPropertyValue can replace the whole collection instance.
                SetPropertyValue(ref _ResultDuts, value, () => ResultDuts);
            }
        }

        /// <summary>
        /// 获取或设置当前选择的结果器号对象
        /// </summary>
        public UUT SelectedResultDut
        {
            get
            {
                return _SelectedResultDut;
            }
            set
            {
                // When a row is selected, UpdateResultDuts clones it instead of the source model,
                // so new rows copy what the user last edited.
                SetPropertyValue(ref _SelectedResultDut, value, () => SelectedResultDut);
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 自定义初始化
        /// </summary>
        public void Initialize()
        {
            // Reads the global list once. Later changes to the global settings are not reflected
            // here.
            var numberSettings = GlobalParam.Instance.NumberSettingList;
            DutNumberSettings = new ObservableCollection<NumberSetting>();
            foreach (var item in numberSettings)
            {
                // Settings with IsUsing false are left out of DutNumberSettings.
                if (item.IsUsing)
                    DutNumberSettings.Add(item);
            }
        }

        /// <summary>
        /// 设置源器号模型
        /// </summary>
        /// <param name="sourceDutModel">原始(克隆)的器号模型</param>
        public void SetSourceDutModel(UUT sourceDutModel)
        {
            // Must run first: it sets ResultDutsCount and the batch-edit texts that the steps
            // below rely on. Malformed stored JSON makes JObject.Parse inside it throw.
            LoadConfig();

            // The clone protects the caller's model. The lines below clear its identity and flags;
            // every row cloned from it inherits these cleared values.
            SourceDutModel = sourceDutModel.Clone();

            SourceDutModel.UUTID = null;
            SourceDutModel.IsTemplate = false;
            SourceDutModel.IsDutModel = false;
            SourceDutModel.FactoryNo = string.Empty;

            // 绑定新的源数据集合
            SourceDutModels = new ObservableCollection<UUT>() { SourceDutModel };

            // 清空器号批量编辑字段原始文本内容
            BatchEditFieldValuesText = string.Empty;

            // 是否已经应用过器号原始编号
            _IsAppliedSerialNumber = false;
            // 加载器号序列编号数据以进行判断按钮“自设器号编号”是否要显示出现
            serialNumberList = SerialNumberDAO.GetUUTSerialNumber(serialFieldIDList, SourceDutModel.CurrentUUTClassification.ClassID, SourceDutModel.CurrentUUTType.UUTTypeID, SourceDutModel.Name, false);
            // The button appears when the lookup returns at least one non-null entry.
            // ApplySerialNumber needs at least one entry per serialFieldIDList ID, so the button
            // can show while applying does nothing.
            this.IsShowApplySerialNumber = serialNumberList != null && serialNumberList.Any(s => s != null);

            // 更新结果器号集合
            ResultDuts = new ObservableCollection<UUT>();
            // A fresh empty collection is filled to the restored count. A stored 0 leaves it empty
            // here, and UpdateResultDuts inside ApplyBatchEditValues then raises it to 1.
            int resultDutsCount = this.ResultDutsCount;
            // Rows are cloned from SourceDutModel at this point, because nothing is selected in
            // the new collection.
            SetCollectionItemsCount(ResultDuts, resultDutsCount, this.SourceDutModel);

            // 设置所有器号的编号
            ResultDuts.SetCollectionSequence();

            // 加载客户资料集合
            Customers = CustomerDAO.GetData().ToList();

            //更新器号名称集合
            DutNames = UUTDAO.GetUUTNameList(this.SourceDutModel.UUTTypeID);

            // 应用批量编辑值
            ApplyBatchEditValues();

            // 应用器号原始编号
            ApplySerialNumber();

        }

        /// <summary>
        /// 更新结果器号集合
        /// </summary>
        public void UpdateResultDuts()
        {
            // Reads the current count; Math.Max below clamps it so at least
            // DefaultRresultDutsCount rows remain.
            int resultDutsCount = this.ResultDutsCount;
            // With DefaultRresultDutsCount at 1, a requested count of 0 still leaves one row. The
            // property itself keeps 0, but SaveConfig stores ResultDuts.Count.
            resultDutsCount = Math.Max(resultDutsCount, DefaultRresultDutsCount);

            // Added rows copy the selected row when there is one. Without a selection they copy
            // SourceDutModel.
            var cloneSourceItem = SelectedResultDut;
            if (cloneSourceItem == null)
            {
                cloneSourceItem = SourceDutModel;
            }

            // Serial numbers are not advanced for the added rows; they keep whatever values the
            // cloned row had.
            SetCollectionItemsCount(ResultDuts, resultDutsCount, cloneSourceItem);

            /* 将最后项滚动到可见视图 */
            ResultDuts.SetCollectionSequence(); // 设置序号
            var dg = _ResultDutsDataGrid;
            if (dg != null)
            {
                UUT endItem = ResultDuts.LastOrDefault();
                // ScrollIntoView receives null when the collection is empty.
                dg.ScrollIntoView(endItem);
            }
        }
        #endregion

        #region 保存命令
        /// <summary>
        /// 获取保存命令
        /// </summary>
        public IDelegateCommand SaveCommand { get; private set; }

        /// <summary>
        /// 保存
        /// </summary>
        private void Save()
        {
            // Runs the BeforeSaving check and stamps CreateDate and UpdateDate on every row. A
            // false result skips the store and leaves the wizard open.
            if (this.DataProcessBeforeSave(ResultDuts))
            {
                // All rows are stored in one call. Serial-number records are written only after
                // this call reports success.
                bool result = UUTDAO.Save(ResultDuts.ToList());

                if (result)
                {
                    // Only when ApplySerialNumber completed are the last-used serial numbers
                    // written back. Self-service numbering alone never updates these records.
                    if (_IsAppliedSerialNumber)
                    {
                        // 保存新的器号序列编号记录
                        SerialNumber serialNumberOfFactoryNo = ResultDuts.Where(u => u.FactoryNoSerialNumber != null).OrderByDescending(u => u.FactoryNoSerialNumber.DataBegin).Select(u => u.FactoryNoSerialNumber).FirstOrDefault();
                        SerialNumber serialNumberOfSampleNo = ResultDuts.Where(u => u.SampleNoSerialNumber != null).OrderByDescending(u => u.SampleNoSerialNumber.DataBegin).Select(u => u.SampleNoSerialNumber).FirstOrDefault();
                        SerialNumber serialNumberOfConsignationNo = ResultDuts.Where(u => u.ConsignationNoSerialNumber != null).OrderByDescending(u => u.ConsignationNoSerialNumber.DataBegin).Select(u => u.ConsignationNoSerialNumber).FirstOrDefault();
                        SerialNumber serialNumberOfReserveNoOne = ResultDuts.Where(u => u.ReserveNoOneSerialNumber != null).OrderByDescending(u => u.ReserveNoOneSerialNumber.DataBegin).Select(u => u.ReserveNoOneSerialNumber).FirstOrDefault();
                        SerialNumber serialNumberOfReserveNoTwo = ResultDuts.Where(u => u.ReserveNoTwoSerialNumber != null).OrderByDescending(u => u.ReserveNoTwoSerialNumber.DataBegin).Select(u => u.ReserveNoTwoSerialNumber).FirstOrDefault();
                        SerialNumber serialNumberOfDUTNo = ResultDuts.Where(u => u.DUTNoSerialNumber != null).OrderByDescending(u => u.DUTNoSerialNumber.DataBegin).Select(u => u.DUTNoSerialNumber).FirstOrDefault();

                        // The list always has six slots in a fixed field order. A field that no
                        // row numbered contributes a null slot.
                        var serialNumbers = new ObservableCollection<SerialNumber>() { serialNumberOfFactoryNo, serialNumberOfSampleNo, serialNumberOfConsignationNo, serialNumberOfReserveNoOne, serialNumberOfReserveNoTwo, serialNumberOfDUTNo };
                        SerialNumberDAO.Update(serialNumbers);
                    }

                    // Writes the system log entry before the close request.
                    UUTSystemLogHelper.AddSystemLog(ResultDuts, "LANG_MODULE_UUT_BATCHPRESSUREADDUUTS");
                    // Requests closing with a true result, only after a successful store.
                    RaiseCloseRequest(true);
                }
            }

            /* 保存配置文件 */
            SaveConfig();

        }

        /// <summary>
        /// 是否从器号管理添加器号
        /// </summary>
        public bool IsUUTManagementEntry
        {
            get { return _IsUUTManagementEntry; }
            // Raises change notification only; no logic in this class reads the flag.
            set { SetPropertyValue(ref _IsUUTManagementEntry, value, () => IsUUTManagementEntry); }
        }

        #endregion

        #region 确认命令
        /// <summary>
        /// 获取确认命令
        /// </summary>
        public IDelegateCommand ConfirmCommand { get; private set; }

        /// <summary>
        /// 确认
        /// </summary>
        private void Confirm()
        {
            // Uses the same BeforeSaving check and timestamps as Save, but nothing is stored and
            // the wizard settings are not saved.
            if (!this.DataProcessBeforeSave(ResultDuts)) return;
            foreach (var dut in this.ResultDuts)
            {
                // Rows are only marked temporary and returned to the caller through the close
                // request.
                dut.IsTemporaryUUT = true;
            }
            RaiseCloseRequest(true);

        }
        #endregion

        #region ResultDutsKeyDownCommand

        /// <summary>
        /// 获取与结果器号集合对应的键按下事件绑定命令
        /// </summary>
        public IDelegateCommand ResultDutsKeyDownCommand { get; private set; }

        /// <summary>
        /// 结果器号集合键按下事件处理器：<para/>
        /// 以便在结果器号集合中实现 Ctrl+V 与 Shift+Insert 组合键粘贴剪辑板中的数据行
        /// </summary>
        /// <param name="e"></param>
        private void ResultDutsKeyDown(KeyEventArgs e)
        {
            // Keyboard.Modifiers is tested with HasFlag, so extra modifiers still match.
            // Ctrl+Shift+V, for example, also pastes.
            if ((Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && e.Key == Key.V) || (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) && e.Key == Key.Insert))
            {
                var clipboardDatasText = Clipboard.GetText();

                // The clipboard text is parsed as CSV. Each parsed row and column is later written
                // to one grid row and column.
                DataTable dt = CsvHelper.CsvToDataTable(clipboardDatasText);

                // Pasting starts at the cell that raised the key event. If the source is not a
                // DataGridCell, nothing is pasted.
                var dc = e.OriginalSource as DataGridCell;

                if (dc != null)
                {
                    PasteDataTableToRelativeDataGridCell(dt, dc);
                }

            }
        }
        #endregion

        #region 保存之前处理

        /// <summary>
        /// 保存前为每一个对象赋予时间戳（用以解决集合提交时序号错乱的问题）；在保存之间通过授权交由用户进行处理；<para/>
        /// / delegate function of authorization（数据验证）
        /// </summary>
        private bool DataProcessBeforeSave(IEnumerable<UUT> duts)
        {
            // Defaults to true, so rows go through when no BeforeSaving delegate is set.
            var result = true;

            if (BeforeSaving != null)
            {
                // The delegate receives this view model and can read ResultDuts to validate it.
                result = BeforeSaving(this);
            }

            if (!result) return result;

            // A single base time is used so that all rows in one batch fall within seconds of each
            // other.
            var startingTime = DateTime.Now; // 使CreateDate字段值基本相同的话，就可以自动进入始序预约
            var index = -1;
            // The direction decides whether the first added row gets the latest or the earliest
            // time.
            var dir = GlobalParam.Instance.IsSameAsAddedDutList ? -1 : 1; /* 目的是要让时间大小与添加顺序一致！ */
            foreach (var dut in duts)
            {
                index++;
                // For three rows at base time t: with dir 1 they get t, t+1s and t+2s; with dir -1
                // they get t, t-1s and t-2s. Both CreateDate and UpdateDate get the same value.
                dut.CreateDate = dut.UpdateDate = startingTime.AddSeconds(index * dir);
            }

            return true;
        }
        #endregion

        #region 私有方法

        #region 通用接口

        /// <summary>
        /// 集合扩容或收缩
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="targetCollection">目标集合对象</param>
        /// <param name="targetCollectionItemsCount">目标集合项数量</param>
        /// <param name="cloneSourceItem">用于克隆的源对象</param>
        private void SetCollectionItemsCount<T>(ICollection<T> targetCollection, int targetCollectionItemsCount, T cloneSourceItem)
        {
            // The current count is the baseline. Rows are always removed from or appended at the
            // end, so existing leading rows and their edits stay put.
            var increasement = targetCollection.Count();

            if (targetCollectionItemsCount < increasement) // 集合为收缩状态
            {
                // Removes items from the end. For 5 items and a target of 3, j is 2: i=0 removes
                // index 4 and i=1 removes index 3.
                for (int j = increasement - targetCollectionItemsCount, i = 0; i < j; i++)
                {
                    var index = increasement - 1 - i;
                    var descentCollectionItem = targetCollection.ElementAt(index);
                    targetCollection.Remove(descentCollectionItem);
                }
            }
            else if (targetCollectionItemsCount > increasement) // 集合为扩容状态
            {
                for (int j = targetCollectionItemsCount - increasement, i = 0; i < j; i++)
                {
                    // Each added item is an independent clone of cloneSourceItem. For 3 items and
                    // a target of 5, two clones are appended.
                    var increaseCollectionItem = cloneSourceItem.Clone();
                    targetCollection.Add(increaseCollectionItem);
                }
            }
        }

        /// <summary>
        /// 粘贴一组数据到移动选定单元格之下
        /// </summary>
        /// <param name="dataTable">原始数据表</param>
        /// <param name="relativeDataGridCell">与之匹配的数据网格单元格</param>
        private void PasteDataTableToRelativeDataGridCell(DataTable dataTable, DataGridCell relativeDataGridCell)
        {
            var dataGridCell = relativeDataGridCell;
            // The owning grid is found from the cell's visual tree. Its item and column counts
            // bound the paste.
            var dataGrid = dataGridCell.FindVisualParent<DataGrid>();
            int dataGridItemsCount = dataGrid.Items.Count;

            var dataGridRow = DataGridRow.GetRowContainingElement(dataGridCell);
            // Row and column indexes of the clicked cell are the top-left anchor for the pasted
            // block.
            int rowIndex = dataGridRow.GetIndex();
            int dataGridColumnsCount = dataGrid.Columns.Count;

            var dataGridColumn = dataGridCell.Column;
            int colIndex = dataGrid.Columns.IndexOf(dataGridColumn);

            // 创建数据表列标准与网格控件列的映射关系
            var dataColumnMappingInfos = CreateDataColumnMappingInfo(dataTable, dataGrid, rowIndex, colIndex);

            /* 接下去循环粘贴剪辑板中的原始数据 */
            int controlRowIndex = rowIndex;
            // Clipboard rows are written to consecutive grid rows below the anchor. Extra
            // clipboard rows beyond the last grid row are dropped, and no rows are added.
            foreach (DataRow dataRow in dataTable.Rows) // 行迭代
            {
                int controlColIndex = colIndex;
                foreach (DataColumn dataColumn in dataTable.Columns) // 列迭代
                {
                    // 网格控件目标单元格
                    DataGridCell targetDataGridCell = null;
                    DataColumnMappingInfo dataColumnMappingInfo;
                    // Source columns with no mapping entry, such as those past the grid's right
                    // edge, are skipped for this row.
                    if (dataColumnMappingInfos.TryGetValue(dataColumn, out dataColumnMappingInfo))
                    {
                        var targetControlColumnIndex = dataColumnMappingInfo.TargetControlColumnIndex;
                        targetDataGridCell = DataGridHelper.GetCell(dataGrid, controlRowIndex, targetControlColumnIndex);
                    }
                    // Read-only cells are never written. Cells whose content is not a TextBlock
                    // with a plain Binding on Text are also skipped.
                    if (targetDataGridCell != null && !targetDataGridCell.IsReadOnly)
                    {
                        TextBlock tbContent = targetDataGridCell.Content as TextBlock;
                        var modelObject = tbContent?.DataContext;
                        var bindingExpression = tbContent?.GetBindingExpression(TextBlock.TextProperty);
                        var binding = bindingExpression?.ParentBindingBase as Binding;
                        if (modelObject != null && bindingExpression != null && binding != null)
                        {
                            /* 源数据值 */
                            var sourcePropertyValue = dataRow[dataColumn];
                            /* 绑定通道的属性路径，属性路径支持点运算符 */
                            DotOperatorHelper.SetPropertyValue(modelObject, binding.Path.Path, sourcePropertyValue);
                            // Refreshes the displayed text from the model, because the value was
                            // written to the model rather than through the binding.
                            bindingExpression.UpdateTarget();
                        }
                    }
                    /* 下一列 */
                    var nextColIndex = controlColIndex + 1;
                    // Limits the pasted columns to the columns from the anchor to the grid's right
                    // edge. For an anchor in column 3 of 5, at most two values per row are
                    // applied.
                    if (nextColIndex < dataGridColumnsCount)
                    {
                        controlColIndex = nextColIndex;
                    }
                    else
                    {
                        break;
                    }
                }
                /* 下一行 */
                var nextRowIndex = controlRowIndex + 1;
                // For example, with 4 grid rows and the anchor on row 2, only the first two
                // clipboard rows are pasted.
                if (nextRowIndex < dataGridItemsCount)
                {
                    controlRowIndex = nextRowIndex;
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 创建数据表列标准与网格控件列的映射关系表
        /// </summary>
        /// <param name="sourceDataTable">源数据表</param>
        /// <param name="targetDataGridControl">目标网格控件</param>
        /// <param name="firstControlRowIndex">网格控件映射行参考点</param>
        /// <param name="firstControlColumnIndex">网格控件映射列参考点</param>
        /// <returns>表格于控制列数据标准模型</returns>
        private Dictionary<DataColumn, DataColumnMappingInfo> CreateDataColumnMappingInfo(DataTable sourceDataTable, DataGrid targetDataGridControl, int firstControlRowIndex, int firstControlColumnIndex)
        {
            var result = new Dictionary<DataColumn, DataColumnMappingInfo>();

            // The row offsets stay 0, so only the anchor row is used to probe for cells. The
            // source column advances one step per successful mapping.
            int sourceRowIndex = 0, relativeRowIndex = 0, sourceColumnIndex = 0, relativeColumnIndex = 0;
            int sourceDataTableColumnsCount = sourceDataTable.Columns.Count;
            int targetDataGridColumnsCount = targetDataGridControl.Columns.Count;
            // Counts grid columns skipped because GetCell returned no cell. Skipped columns shift
            // later source columns right without using up a source column.
            int relativeColIndex = 0;

            while (true)
            {
                /* 计算相对参考位置 */
                int sourceDataTableRowIndex = sourceRowIndex + relativeRowIndex;
                int sourceDataTableColumnIndex = sourceColumnIndex + relativeColumnIndex;
                int targetDataGridControlRowIndex = firstControlRowIndex + relativeRowIndex;
                int targetDataGridControlColumnIndex = firstControlColumnIndex + relativeColumnIndex + relativeColIndex;

                /* 以下排除越界情况 */
                if (sourceDataTableColumnIndex >= sourceDataTableColumnsCount)
                {
                    // Mapping stops once every source column has been paired.
                    break;
                }
                if (targetDataGridControlColumnIndex >= targetDataGridColumnsCount)
                {
                    // Mapping also stops at the grid's last column, leaving any remaining source
                    // columns unmapped.
                    break;
                }

                var targetDataGridCell = DataGridHelper.GetCell(targetDataGridControl, targetDataGridControlRowIndex, targetDataGridControlColumnIndex);
                // With the anchor in grid column 2 and no cell in column 3, source column 0 maps
                // to column 2 and source column 1 maps to column 4.
                if (targetDataGridCell == null)
                {
                    relativeColIndex++;
                    continue;
                }


                /* 数据表源列索引为key */
                var dataColumn = sourceDataTable.Columns[sourceDataTableColumnIndex];
                DataColumnMappingInfo dataColumnMappingInfo = new DataColumnMappingInfo();
                dataColumnMappingInfo.SourceDataColumn = dataColumn;
                dataColumnMappingInfo.SourceDataColumnIndex = sourceDataTableColumnIndex;

                /* 网格控件列 */
                DataGridColumn targetDataGridColumn = targetDataGridControl.Columns[targetDataGridControlColumnIndex];
                dataColumnMappingInfo.TargetControlColumn = targetDataGridColumn;
                dataColumnMappingInfo.TargetControlColumnIndex = targetDataGridControlColumnIndex;

                // Keys are the DataTable's own column objects, so the paste loop finds them by
                // reference.
                result.Add(dataColumn, dataColumnMappingInfo);

                // Moves on to the next source column and the next grid column.
                relativeColumnIndex++;
                continue;
            }

            return result;
        }

        #endregion

        #region 配置文件

        /// <summary>
        /// 读取配置
        /// </summary>
        private void LoadConfig()
        {
            // Turning the flag off makes the property assignments below only store values, without
            // rewriting or resizing rows.
            _IsUIChangeBatchEditValue = false;

            // The whole wizard state is one JSON text stored in a single INI value in the user's
            // settings file. A missing or empty value starts from an empty object.
            var dutModelWizardSettingsText = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, SECTION_USERHABITS, KEY_DUTMODELWIZARDSETTINGS);
            if (string.IsNullOrEmpty(dutModelWizardSettingsText))
            {
                _DutModelWizardSettings = new JObject();
            }
            else
            {
                _DutModelWizardSettings = JObject.Parse(dutModelWizardSettingsText);
            }

            var wizardSettingsJToken = _DutModelWizardSettings[OBJECT_WIZARDSETTINGS];
            if (wizardSettingsJToken == null)
            {
                // Guarantees the WizardSettings object exists, because SaveConfig casts it to
                // JObject and writes into it.
                _DutModelWizardSettings[OBJECT_WIZARDSETTINGS] = new JObject();
            }
            // The "$.." path searches the tree recursively, so values SaveConfig nested under
            // WizardSettings and BatchEdit are found. A missing count falls back to
            // DefaultRresultDutsCount, which is 1.
            var resultDutsCountJToken = _DutModelWizardSettings.SelectToken("$.." + OBJECT_RESULTDUTSCOUNT);
            this.ResultDutsCount = resultDutsCountJToken == null ? DefaultRresultDutsCount : resultDutsCountJToken.Value<int>();
            var textJToken = _DutModelWizardSettings.SelectToken("$.." + OBJECT_CUSTOMERNAME);
            // Missing entries become null. ApplyBatchEditValues skips null or whitespace values,
            // so rows keep the source model's values.
            this.BatchEditCustomerName = textJToken == null ? null : textJToken.Value<string>();
            var consignationNoJToken = _DutModelWizardSettings.SelectToken("$.." + OBJECT_CONSIGNATIONNO);
            this.BatchEditConsignationNo = consignationNoJToken == null ? null : consignationNoJToken.Value<string>();
            var dutNameJToken = _DutModelWizardSettings.SelectToken("$.." + OBJECT_DUTNAME);
            this.BatchEditDutName = dutNameJToken == null ? null : dutNameJToken.Value<string>();

            // Restored only after all four properties are set. Later edits from the UI again
            // update the rows immediately.
            _IsUIChangeBatchEditValue = true;

        }

        /// <summary>
        /// 保存配置
        /// </summary>
        private void SaveConfig()
        {
            /* 首先获得器号添加向导设置 */
            var jo = _DutModelWizardSettings[OBJECT_WIZARDSETTINGS] as JObject;

            /* 将用户修改的配置写进对象 */
            jo[OBJECT_RESULTDUTSCOUNT] = this.ResultDuts.Count;

            // A new BatchEdit object replaces the previous one each time, so the saved batch-edit
            // values always mirror the current texts.
            var joBatchEdit = new JObject();
            jo[OBJECT_BATCHEDIT] = joBatchEdit;
            joBatchEdit[OBJECT_CUSTOMERNAME] = BatchEditCustomerName;
            joBatchEdit[OBJECT_CONSIGNATIONNO] = this.BatchEditConsignationNo;
            joBatchEdit[OBJECT_DUTNAME] = this.BatchEditDutName;

            /* 写到文件 */
            var dutModelWizardSettingValue = _DutModelWizardSettings.ToString(Formatting.None);
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, SECTION_USERHABITS, KEY_DUTMODELWIZARDSETTINGS, dutModelWizardSettingValue);

        }
        #endregion

        #region 批量编辑

        /// <summary>
        /// 应用批量编辑值
        /// </summary>
        public void ApplyBatchEditValues()
        {
            // Resizes the rows first, so the batch edits below reach every row, including ones
            // just added.
            this.UpdateResultDuts();

            // Null, empty and whitespace-only values are skipped, so rows keep the source model's
            // fields. The setters, by contrast, apply any value.
            if (!string.IsNullOrWhiteSpace(this.BatchEditCustomerName))
            {
                this.CreateOrSelectCustomerByCustomerName(this.BatchEditCustomerName);
            }
            if (!string.IsNullOrWhiteSpace(this.BatchEditConsignationNo))
            {
                this.BatchEditPropertyValue("ConsignationNo", this.BatchEditConsignationNo);
            }
            if (!string.IsNullOrWhiteSpace(this.BatchEditDutName))
            {
                this.BatchEditPropertyValue("Name", this.BatchEditDutName);
            }
        }

        #endregion

        #region 器号原始编号
        /// <summary>
        /// 是否显示“应用器号原始编号”按钮
        /// </summary>
        public bool IsShowApplySerialNumber
        {
            // Set by SetSourceDutModel from the serial-number lookup.
            get { return _IsShowApplySerialNumber; }
            set { SetPropertyValue(ref _IsShowApplySerialNumber, value, () => IsShowApplySerialNumber); }
        }

        /// <summary>
        /// 获取“应用器号原始编号”命令
        /// </summary>
        public IDelegateCommand ApplySerialNumberCommand { get; private set; }

        /// <summary>
        /// 应用器号原始编号方法
        /// </summary>
        private void ApplySerialNumber()
        {
            // Uses the list loaded by SetSourceDutModel, and queries again only if that lookup
            // returned null.
            if (serialNumberList == null)
            {
                serialNumberList = SerialNumberDAO.GetUUTSerialNumber(serialFieldIDList, SourceDutModel.CurrentUUTClassification.ClassID, SourceDutModel.CurrentUUTType.UUTTypeID, SourceDutModel.Name, false);
            }
            // Requires at least as many entries as serialFieldIDList has IDs. With fewer, the
            // method returns without changing rows or setting _IsAppliedSerialNumber.
            if (serialNumberList == null || serialNumberList.Count < serialFieldIDList.Count) return; // 判断时：需为6个或6个以上；

            // 为避免对源对象的原始编号值进行改变，将源对象克隆一份
            var cloneDut = SourceDutModel.Clone();
            SerialNumber.SetTextFunctionHandler(serialNumberList, new TextFunctionAssist(cloneDut));

            // List positions 0 to 5 are assigned, in that order, to FactoryNo, SampleNo,
            // ConsignationNo, ReserveNoOne, ReserveNoTwo and DUTNo. Each run starts from fresh
            // clones of the list entries.
            cloneDut.FactoryNoSerialNumber = CloneObjectWithExpression<SerialNumber, SerialNumber>.CloneObject(serialNumberList[0]);
            cloneDut.SampleNoSerialNumber = CloneObjectWithExpression<SerialNumber, SerialNumber>.CloneObject(serialNumberList[1]);
            cloneDut.ConsignationNoSerialNumber = CloneObjectWithExpression<SerialNumber, SerialNumber>.CloneObject(serialNumberList[2]);
            cloneDut.ReserveNoOneSerialNumber = CloneObjectWithExpression<SerialNumber, SerialNumber>.CloneObject(serialNumberList[3]);
            cloneDut.ReserveNoTwoSerialNumber = CloneObjectWithExpression<SerialNumber, SerialNumber>.CloneObject(serialNumberList[4]);
            cloneDut.DUTNoSerialNumber = CloneObjectWithExpression<SerialNumber, SerialNumber>.CloneObject(serialNumberList[5]);

            // 将克隆器号赋以集合中的器号
            SetDutCollectionSerialNumber(ResultDuts, cloneDut);

            // Tells Save to write the last-used serial numbers back after a successful store.
            _IsAppliedSerialNumber = true;
        }

        /// <summary>
        /// 设置器号
        /// </summary>
        /// <param name="targetDuts">目标器号集合</param>
        /// <param name="snDut">通过原始设置的器号</param>
        /// <returns>器号</returns>
        private void SetDutCollectionSerialNumber(IEnumerable<UUT> targetDuts, UUT snDut)
        {
            // A null or empty collection, or a null template, leaves all rows unchanged.
            if (targetDuts != null && targetDuts.Count() > 0 && snDut != null)
            {
                SerialNumber serialNumber =null;
                // One pass per row. For each of the six fields, the row gets a clone of the
                // template's current serial number, its text and a handler.
                foreach (var dut in targetDuts)
                {
                    // A new helper is built for each row from the template as it stands at that
                    // point in the numbering.
                    TextFunctionAssist textFunctionAssist = new TextFunctionAssist(snDut);

                    // 器号编号

                    serialNumber = snDut.FactoryNoSerialNumber;
                    if (serialNumber != null)
                    {
                        // The row keeps its own clone, so advancing the template below does not
                        // change the serial number already stored on this row.
                        dut.FactoryNoSerialNumber = CloneObjectWithExpression<SerialNumber, SerialNumber>.CloneObject(serialNumber);
                        dut.FactoryNoSerialNumber.TextFunctionHandler = textFunctionAssist;
                        // The field text is the current serial string. The template then steps to
                        // NextSerialNumber, so the following row gets the next string.
                        dut.FactoryNo = dut.FactoryNoSerialNumber.CurrentSerialNumberString;
                        snDut.FactoryNoSerialNumber = snDut.FactoryNoSerialNumber.NextSerialNumber;
                    }


                    // 样本号编号
                    serialNumber = snDut.SampleNoSerialNumber;
                    // A field whose template serial number is null is skipped, leaving that field
                    // on every row as it was.
                    if (serialNumber != null)
                    {
                        dut.SampleNoSerialNumber = CloneObjectWithExpression<SerialNumber, SerialNumber>.CloneObject(serialNumber);
                        dut.SampleNoSerialNumber.TextFunctionHandler = textFunctionAssist;
                        dut.SampleNo = dut.SampleNoSerialNumber.CurrentSerialNumberString;
                        snDut.SampleNoSerialNumber = snDut.SampleNoSerialNumber.NextSerialNumber;
                    }


                    // 托工单号编号

                    serialNumber = snDut.ConsignationNoSerialNumber;
                    if (serialNumber != null)
                    {
                        dut.ConsignationNoSerialNumber = CloneObjectWithExpression<SerialNumber, SerialNumber>.CloneObject(serialNumber);
                        dut.ConsignationNoSerialNumber.TextFunctionHandler = textFunctionAssist;
                        dut.ConsignationNo = dut.ConsignationNoSerialNumber.CurrentSerialNumberString;
                        snDut.ConsignationNoSerialNumber = snDut.ConsignationNoSerialNumber.NextSerialNumber;
                    }


                    // 备用编号1编号

                    serialNumber = snDut.ReserveNoOneSerialNumber;
                    if (serialNumber != null)
                    {
                        dut.ReserveNoOneSerialNumber = CloneObjectWithExpression<SerialNumber, SerialNumber>.CloneObject(serialNumber);
                        dut.ReserveNoOneSerialNumber.TextFunctionHandler = textFunctionAssist;
                        dut.ReserveNoOne = dut.ReserveNoOneSerialNumber.CurrentSerialNumberString;
                        snDut.ReserveNoOneSerialNumber = snDut.ReserveNoOneSerialNumber.NextSerialNumber;
                    }


                    // 备用编号2编号

                    serialNumber = snDut.ReserveNoTwoSerialNumber;
                    if (serialNumber != null)
                    {
                        dut.ReserveNoTwoSerialNumber = CloneObjectWithExpression<SerialNumber, SerialNumber>.CloneObject(serialNumber);
                        dut.ReserveNoTwoSerialNumber.TextFunctionHandler = textFunctionAssist;
                        dut.ReserveNoTwo = dut.ReserveNoTwoSerialNumber.CurrentSerialNumberString;
                        snDut.ReserveNoTwoSerialNumber = snDut.ReserveNoTwoSerialNumber.NextSerialNumber;
                    }


                    // 器号编号

                    serialNumber = snDut.DUTNoSerialNumber;
                    if (serialNumber != null)
                    {
                        dut.DUTNoSerialNumber = CloneObjectWithExpression<SerialNumber, SerialNumber>.CloneObject(serialNumber);
                        dut.DUTNoSerialNumber.TextFunctionHandler = textFunctionAssist;
                        dut.DUTNo = dut.DUTNoSerialNumber.CurrentSerialNumberString;
                        // After the loop, each template field holds the number after the last one
                        // used.
                        snDut.DUTNoSerialNumber = snDut.DUTNoSerialNumber.NextSerialNumber;
                    }
                }
            }
        }
        #endregion

        #region 批量编辑:私有方法
        /// <summary>
        /// 批量编辑属性值
        /// </summary>
        /// <param name="propertyPath">属性路径</param>
        /// <param name="propertyValue">属性值</param>
        /// <param name="forceNotify">是否强制通知</param>
        private void BatchEditPropertyValue(string propertyPath, object propertyValue, bool forceNotify = false)
        {
            // An empty or null collection is left untouched, and no refresh happens even when
            // forceNotify is true.
            if (this.ResultDuts != null && this.ResultDuts.Count > 0)
            {
                foreach (var dut in this.ResultDuts)
                {
                    // Writes the value through a property path that may be dotted, the same way
                    // paste writes bound values.
                    DotOperatorHelper.SetPropertyValue(dut, propertyPath, propertyValue);
                }
                if (forceNotify)
                {
                    // Swapping in a new collection instance raises change notification for
                    // ResultDuts, which makes bound grids reload every row.
                    this.ResultDuts = new ObservableCollection<UUT>(this.ResultDuts);
                }
            }
        }

        #endregion

        #region 自设器号编号
        /// <summary>
        /// 获取“自设器号编号”命令
        /// </summary>
        public IDelegateCommand SelfserviceNumberingCommand { get; private set; }

        /// <summary>
        /// 自设置编号方法
        /// </summary>
        /// <param name="parameter"></param>
        private void SelfserviceNumbering(int serialFieldID)
        {
            // The dialog is told the current row count. It returns one string per row the user
            // numbered.
            SelfserviceNumberingViewModel vm = new SelfserviceNumberingViewModel(serialFieldID);
            int itemCount = this.ResultDuts.Count;
            vm.ResultItemsCount = itemCount;
            // Shown through the imported dialog service. Nothing changes unless the dialog returns
            // true.
            bool? dialogResult = _uiVisualizer.ShowDialog("SelfserviceNumberingView", vm);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                var resultSerialNumbersStringFragments = vm.ResultSerialNumbersStringFragments;
                string fieldName = null;
                // Maps the field ID to a property name. The IDs are the same six held in
                // serialFieldIDList; any other ID leaves fieldName null and changes nothing.
                switch (serialFieldID)
                {
                    /* "SERIALNUMBER_FACTORYNO": 
                     * "器号编号"
                     */
                    case 100:
                        fieldName = "FactoryNo";
                        break;
                    /* "SERIALNUMBER_SAMPLENO": 
                     * "样本号编号"
                     */
                    case 200:
                        fieldName = "SampleNo";
                        break;
                    /* "SERIALNUMBER_CONSIGNATIONNO": 
                     * "托工单号编号"
                     */
                    case 300:
                        fieldName = "ConsignationNo";
                        break;
                    /* "SERIALNUMBER_RESERVENOONE": 
                     * "备用编号1编号"
                     */
                    case 700:
                        fieldName = "ReserveNoOne";
                        break;
                    /* "SERIALNUMBER_RESERVENOTWO": 
                     * "备用编号2编号"
                     */
                    case 800:
                        fieldName = "ReserveNoTwo";
                        break;
                    /* "SERIALNUMBER_DUTNO": 
                     * "器号编号"
                     */
                    case 1300:
                        fieldName = "DUTNo";
                        break;
                }
                if (fieldName != null)
                {
                    // More strings than rows grows the row count first; with the flag on, the
                    // setter adds cloned rows at once.
                    if (this.ResultDutsCount < resultSerialNumbersStringFragments.Count)
                    {
                        this.ResultDutsCount = resultSerialNumbersStringFragments.Count;
                    }
                    // Assigns strings to rows by index. With fewer strings than rows, the
                    // remaining rows keep their values.
                    for (int i = 0; i < this.ResultDuts.Count && i < resultSerialNumbersStringFragments.Count; i++)
                    {
                        var dut = this.ResultDuts[i];
                        var value = resultSerialNumbersStringFragments[i];
                        // Unlike ApplySerialNumber, this sets _IsAppliedSerialNumber to nothing,
                        // so Save does not write serial-number records for these values.
                        DotOperatorHelper.SetPropertyValue(dut, fieldName, value);
                    }
                }
            }
        }
        #endregion

        #region 管理字符值

        /// <summary>
        /// 获取或设置器号字段类别集合
        /// </summary>
        public List<DictionaryCategory> DictionaryCategories
        {
            get
            {
                return _DictionaryCategories;
            }
            set
            {
                // Initialised from DictionaryCategory.GetDictionaryCategories when the instance is
                // created.
                SetPropertyValue(ref _DictionaryCategories, value, () => this.DictionaryCategories);
            }
        }

        /// <summary>
        /// 获取“管理字符值”命令
        /// </summary>
        public IDelegateCommand ManageDictionaryCommand { get; private set; }

        /// <summary>
        /// 管理字典值处理方法
        /// </summary>
        private void ManageDictionary(DictionaryCategory category)
        {
            // By default the dictionary is scoped to the source model's device type.
            var uutTypeID = this.SourceDutModel.UUTTypeID;
            if (category == DictionaryCategory.Manufacturer || category == DictionaryCategory.InstallMode || category == DictionaryCategory.InstallLocation) // 与器号类型无关的字典类别
            {
                // These three categories are passed a null type so the dialog is not scoped to the
                // device type.
                uutTypeID = null;
            }
            /* 管理器号字段封装类型（如器号名称） */
            var vm = new SystemDictionaryManagementViewModel(category , uutTypeID) ;
            /* 管理字段封装对象如器号“MA508” */
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", vm, MyViewWindow);

            // Values are reloaded even if the dialog was cancelled, so the name list reflects
            // whatever the dialog's SystemDics holds.
            var nNames = new ObservableCollection<string>(vm.SystemDics.Select(t => t.Value).ToList());
            if (category == DictionaryCategory.UUTName)
            {
                // Only UUTName edits refresh this wizard's data; the other categories have no list
                // to refresh here.
                this.DutNames = nNames;
            }
        } 
        #endregion

        #endregion

        #region 辅助类型
        /// <summary>
        /// One entry per pasted source column, pairing it with the grid column and index it writes
        /// to.
        /// </summary>
        private class DataColumnMappingInfo
        {
            public DataColumn SourceDataColumn;
            public int SourceDataColumnIndex;
            public DataGridColumn TargetControlColumn;
            /// <summary>
            /// The paste loop reads only this index to locate target cells.
            /// </summary>
            public int TargetControlColumnIndex;
        }
        #endregion

        #region 字段
        private UcBatchCreateDutWithModelWizardView _View;
        private ObservableCollection<UUT> _SourceDutModels;
        private UUT _SourceDutModel;
        private int _ResultDutsCount;
        private ObservableCollection<NumberSetting> _DutNumberSettings;
        private string _BatchEditFieldValuesText;
        private List<Customer> _Customers;
        private string _BatchEditCustomerName;
        private string _BatchEditConsignationNo;
        private ObservableCollection<string> _DutNames;
        private string _BatchEditDutName;
        private ObservableCollection<UUT> _ResultDuts;
        private UUT _SelectedResultDut;

        /// <summary>
        /// INI section and key under which the whole wizard state is stored as one JSON value.
        /// </summary>
        private const string SECTION_USERHABITS = "UserHabits";
        private const string KEY_DUTMODELWIZARDSETTINGS = "DutModelWizardSettings";
        private JObject _DutModelWizardSettings;
        /// <summary>
        /// Property names used inside that JSON. LoadConfig finds them recursively, and SaveConfig
        /// nests them under WizardSettings and BatchEdit.
        /// </summary>
        private const string OBJECT_WIZARDSETTINGS = "WizardSettings";
        private const string OBJECT_RESULTDUTSCOUNT = "ResultDutsCount";
        private const string OBJECT_BATCHEDIT = "BatchEdit";
        private const string OBJECT_CUSTOMERNAME = "CustomerName";
        private const string OBJECT_CONSIGNATIONNO = "ConsignationNo";
        private const string OBJECT_DUTNAME = "DutName";

        #region 初始待校
        /// <summary>
        /// 是否是从器号管理添加器号
        /// </summary>
        private bool _IsUUTManagementEntry;
        #endregion

        #region 器号原始编号
        private bool _IsShowApplySerialNumber;
        /// <summary>
        /// Filled by SetSourceDutModel and reused by ApplySerialNumber. ApplySerialNumber assigns
        /// positions 0 to 5 to the six numbered fields.
        /// </summary>
        ObservableCollection<SerialNumber> serialNumberList;
        /// <summary>
        /// The six numbering field IDs passed to the lookup. The same IDs appear as the cases in
        /// SelfserviceNumbering, and their count is the minimum list length ApplySerialNumber
        /// needs.
        /// </summary>
        ObservableCollection<int> serialFieldIDList = new ObservableCollection<int>() {100,200,300,700,800,1300 };
        #endregion

        /// <summary>
        /// 界面对话框服务
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        #endregion

        #region 默认属性

        #region DefaultRresultDutsCount:默认结果器号数
        /// <summary>
        /// 获取默认结果集合数量
        /// </summary>
        public int DefaultRresultDutsCount
        {
            // Fixed at 1. It is the minimum row count kept by UpdateResultDuts and the fallback
            // count when no setting is stored.
            get;
            private set;
        } = 1;
        #endregion

        #region MaxRresultDutsCount:最大结果集合数
        /// <summary>
        /// 获取允许添加的器号数的最大值
        /// </summary>
        public int MaxRresultDutsCount
        {
            get;
            private set;
        } = 999;
        #endregion

        #region IsUIChangeBatchEditValue:是否允许使批量编辑器号值同步变化
        /// <summary>
        /// 用来解决：当一个批量编辑字段值变化时，其它批量编辑值亦随之发生变化的问题:<para/>
        /// 当加载配置时，暂时不以其它字段对批量编辑字段值有影响;
        /// </summary>
        private bool _IsUIChangeBatchEditValue = true;
        #endregion

        #region 器号原始编号
        /// <summary>
        /// 匹配当前配置方案的原始编号
        /// </summary>
        private bool _IsAppliedSerialNumber = false;

        #endregion

        #region 字段类型

        /// <summary>
        /// 字段类型字典类型集合
        /// </summary>
        private List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();
        #endregion
        #endregion
    }
}
