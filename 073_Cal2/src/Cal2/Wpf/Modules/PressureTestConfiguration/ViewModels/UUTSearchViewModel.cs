/*
 * Backs the dialog that searches stored UUT records by type, customer, name, model, numbers,
 * input-signal range and pressure unit, and lets the user check rows to return. The constructor
 * loads the category, customer and pressure-unit lists from the data layer. Search replaces
 * UUTInstrumentList with the ordered query result. Row clicks toggle IsChecked, and
 * GetCheckedDataCount rebuilds SelectedUUTInstrumentList and IsAllChecked from those flags. Select
 * takes the checked rows and asks to close with true, after which the opener reads
 * SelectedUUTInstrumentList.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using System.Windows.Input;
using Cal2.Windows.Interfaces;
using System.Linq;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    ///  UUT Search ViewModel
    /// </summary>
    [ExportViewModel("Cal2TestConfigurationUUTSearchVM")]
    public class UUTSearchViewModel : ViewModel
    {
        #region Properties

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, () => Title); }
        }

        #region UI显示控制属性

        /// <summary>
        /// 是否启用
        /// </summary>
        private bool _IsEnable;
        /// <summary>
        /// This flag starts false and is set by Search: true only when the query returned at least
        /// one row, false when it returned none or failed.
        /// </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, () => IsEnable); }
        }

        /// <summary>
        /// 列表是否全选
        /// </summary>
        private bool _IsAllChecked;
        /// <summary>
        /// Only GetCheckedDataCount sets this flag, to true when the list is non-empty and every
        /// row in it is checked.
        /// </summary>
        public bool IsAllChecked
        {
            get { return _IsAllChecked; }
            set { SetPropertyValue(ref _IsAllChecked, value, () => IsAllChecked); }
        }

        /// <summary>
        /// 是否允许选择
        /// </summary>
        public bool CanSelect
        {
            // Reading this property has side effects, because it first refreshes
            // SelectedUUTInstrumentList and IsAllChecked through GetCheckedDataCount.
            // SelectCommand uses it as its can-execute test. Before any search the selection list
            // is still the empty one from the constructor, so the result is false.
            get
            {
                GetCheckedDataCount();
                return SelectedUUTInstrumentList.Count > 0;
            }
        }

        #endregion

        #region UUT仪器条件属性

        /// <summary>
        /// UUT仪器类别
        /// </summary>
        private UUTType _UUTtype;
        /// <summary>
        /// The type is fixed in the constructor, and every search passes it as the first criterion.
        /// </summary>
        public UUTType UUTtype
        {
            get { return _UUTtype; }
            private set { _UUTtype = value; }
        }

        /// <summary>
        /// UUTs
        /// </summary>
        ObservableCollection<UUTCategory> _UUTCategorys = new ObservableCollection<UUTCategory>();

        /// <summary>
        /// The categories are loaded in the constructor, and Reset clears the selected category.
        /// </summary>
        public ObservableCollection<UUTCategory> UUTCategorys
        {
            get { return _UUTCategorys; }
            set
            {
                SetPropertyValue(ref _UUTCategorys, value, () => UUTCategorys);
            }
        }

        /// <summary>
        /// UUT选择
        /// </summary>
        private UUTCategory _UUTCategorySelectedItem;
        public UUTCategory UUTCategorySelectedItem
        {
            get { return _UUTCategorySelectedItem; }
            set { SetPropertyValue(ref _UUTCategorySelectedItem, value, () => UUTCategorySelectedItem); }
        }

        /// <summary>
        /// 送检客户
        /// </summary>
        private List<Customer> _Customers;

        public List<Customer> Customers
        {
            get { return _Customers; }
            set { SetPropertyValue(ref _Customers, value, () => Customers); }
        }

        /// <summary>
        /// 送检客户选择
        /// </summary>
        private Customer _CustomerSelectedItem;
        public Customer CustomerSelectedItem
        {
            get { return _CustomerSelectedItem; }
            set { SetPropertyValue(ref _CustomerSelectedItem, value, () => CustomerSelectedItem); }
        }

        /// <summary>
        /// 压力单位
        /// </summary>
        private List<Unit> _PressureUnitList;
        public List<Unit> PressureUnitList
        {
            get { return _PressureUnitList; }
            set { SetPropertyValue(ref _PressureUnitList, value, () => PressureUnitList); }
        }

        /// <summary>
        /// 压力单位选择
        /// </summary>
        private Unit _PressureUnitSelectedItem;
        /// <summary>
        /// The selection may be null, in which case Search passes an empty unit name.
        /// </summary>
        public Unit PressureUnitSelectedItem
        {
            get { return _PressureUnitSelectedItem; }
            set { SetPropertyValue(ref _PressureUnitSelectedItem, value, () => PressureUnitSelectedItem); }
        }

        /// <summary>
        /// UUT名称
        /// </summary>
        private string _UUTName;
        public string UUTName
        {
            get { return _UUTName; }
            set { SetPropertyValue(ref _UUTName, value, () => UUTName); }
        }

        /// <summary>
        /// 型号
        /// </summary>
        private string _Model;
        public string Model
        {
            get { return _Model; }
            set { SetPropertyValue(ref _Model, value, () => Model); }
        }

        /// <summary>
        /// 编号
        /// </summary>
        private string _FactoryNo;
        public string FactoryNo
        {
            get { return _FactoryNo; }
            set { SetPropertyValue(ref _FactoryNo, value, () => FactoryNo); }
        }

        /// <summary>
        /// 出厂编号
        /// </summary>
        private string _SampleNo;
        public string SampleNo
        {
            get { return _SampleNo; }
            set { SetPropertyValue(ref _SampleNo, value, () => SampleNo); }
        }

        /// <summary>
        /// 输入信号量程下限
        /// </summary>
        private double? _InputSignalLRV;
        /// <summary>
        /// Both bounds are passed to the query as they are, null included, and Reset sets both back
        /// to null.
        /// </summary>
        public double? InputSignalLRV
        {
            get { return _InputSignalLRV; }
            set { SetPropertyValue(ref _InputSignalLRV, value, () => InputSignalLRV); }
        }

        /// <summary>
        /// 输入信号量程上限
        /// </summary>
        private double? _InputSignalURV;
        public double? InputSignalURV
        {
            get { return _InputSignalURV; }
            set { SetPropertyValue(ref _InputSignalURV, value, () => InputSignalURV); }
        }

        #endregion

        /// <summary>
        /// UUT仪器列表
        /// </summary>
        private ObservableCollection<Cal2.DomainModel.UUT> _UUTInstrumentList;
        public ObservableCollection<Cal2.DomainModel.UUT> UUTInstrumentList
        {
            get { return _UUTInstrumentList; }
            set { SetPropertyValue(ref _UUTInstrumentList, value, () => UUTInstrumentList); }
        }

        /// <summary>
        /// UUT仪器选择
        /// </summary>
        private Cal2.DomainModel.UUT _UUTInstrumentSelectedItem;
        public Cal2.DomainModel.UUT UUTInstrumentSelectedItem
        {
            get { return _UUTInstrumentSelectedItem; }
            set { SetPropertyValue(ref _UUTInstrumentSelectedItem, value, () => UUTInstrumentSelectedItem); }
        }

        /// <summary>
        /// UUT仪器选择List
        /// </summary>
        private List<Cal2.DomainModel.UUT> _SelectedUUTInstrumentList;
        /// <summary>
        /// UUT仪器选择List
        /// </summary>
        public List<Cal2.DomainModel.UUT> SelectedUUTInstrumentList
        {
            // Select and every GetCheckedDataCount call overwrite this list. It starts as the
            // empty list created in the constructor.
            get { return _SelectedUUTInstrumentList; }
            set { SetPropertyValue(ref _SelectedUUTInstrumentList, value, () => SelectedUUTInstrumentList); }
        }

        #endregion

        #region 按钮事件

        /// <summary>
        /// Search按钮事件
        /// </summary>
        public IDelegateCommand SearchCommand { get; private set; }

        /// <summary>
        /// Reset按钮事件
        /// </summary>
        public IDelegateCommand ResetCommand { get; private set; }

        /// <summary>
        /// Select按钮事件
        /// </summary>
        public IDelegateCommand SelectCommand { get; private set; }

        /// <summary>
        /// SelectionChangedCommand and MouseDownCommand both toggle the check flag of the current
        /// row.
        /// </summary>
        public IDelegateCommand SelectionChangedCommand { get; private set; }

        public IDelegateCommand MouseDownCommand { get; private set; }

        #endregion

        /// <summary>
        /// UUT仪器搜索界面构造函数
        /// </summary>
        public UUTSearchViewModel(UUTType uutType)
        {
            //初始化UI
            IsEnable = false;
            // The list is created before anything reads it, so CanSelect and the opener's loop
            // work even when no search has run.
            SelectedUUTInstrumentList = new List<Cal2.DomainModel.UUT>();


            //初始化设备条件
            UUTtype = uutType;

            SearchCommand = new DelegateCommand(Search);
            ResetCommand = new DelegateCommand(Reset);
            // Select is enabled only while CanSelect is true, that is, while at least one row is
            // checked.
            SelectCommand = new DelegateCommand(Select, () => CanSelect);
            SelectionChangedCommand = new DelegateCommand(SelectionChanged);
            // The generic DelegateCommand is used so the mouse event args reach MouseDown, which
            // marks them handled.
            MouseDownCommand = new DelegateCommand<MouseButtonEventArgs>(MouseDown);

            //初始化设备分类列表
            UUTCategorys = UUTCategoryDAO.GetData();

            //初始化送检单位列表
            Customers = CustomerDAO.GetData().ToList();

            //初始化压力单位
            PressureUnitList = Unit.GetPressureUnits();
        }


        #region 按钮事件

        /// <summary>
        /// Search 按钮事件函数
        /// </summary>
        public void Search()
        {
            try
            {
                #region 设置搜索条件

                // unitName stays empty when no unit is selected: reading Name on a null selection
                // throws, and the empty catch swallows the exception.
                string unitName = string.Empty;
                try
                {
                    unitName = PressureUnitSelectedItem.Name;
                }
                catch {  }

                // The criteria are sent as entered, including empty strings and null bounds.
                UUTInstrumentList = UUTDAO.GetDataByCondition(UUTtype,
                                                              CustomerSelectedItem,
                                                              UUTName,
                                                              Model,
                                                              FactoryNo,
                                                              SampleNo,
                                                              InputSignalLRV,
                                                              InputSignalURV,
                                                              unitName);
                #endregion

                // SequencingService reorders the result, and the ordered collection replaces the
                // raw one before the row count is read.
                UUTInstrumentList = SequencingService.SetCollectionSequence(UUTInstrumentList);

                IsEnable = UUTInstrumentList.Count > 0;
            }
            catch (Exception e)
            {
                // Any failure in the query, the ordering or the count is reported, and the result
                // controls are disabled.
                ExceptionHelper.HandleException(e);
                IsEnable = false;
            }
        }

        /// <summary>
        /// 重置按钮函数
        /// </summary>
        public void Reset()
        {

            // Reset clears every criterion, including the category, but leaves UUTInstrumentList
            // and the check flags as they are. The chained assignment sets all four text fields to
            // empty.
            UUTCategorySelectedItem = null;
            CustomerSelectedItem = null;
            PressureUnitSelectedItem = null;

            InputSignalLRV = null;
            InputSignalURV = null;
            UUTName = Model = FactoryNo = SampleNo = string.Empty;
        }

        /// <summary>
        /// Select 按钮事件函数
        /// </summary>
        public void Select()
        {
            // Takes the rows whose IsChecked is true at this moment. When nothing is checked, the
            // method returns without closing the dialog.
            IEnumerable<Cal2.DomainModel.UUT> uutSelList = UUTInstrumentList.Where(t => t.IsChecked == true);
            if (uutSelList == null)
                return;

            SelectedUUTInstrumentList = uutSelList.ToList();

            if (SelectedUUTInstrumentList == null || SelectedUUTInstrumentList.Count == 0)
                return;

            // This line is reached only with at least one selection, so the close request carries
            // true.
            RaiseCloseRequest(SelectedUUTInstrumentList.Count > 0 ? true : null);
        }
        #endregion

        /// <summary>
        /// Flips the check flag of the newly selected row, then refreshes the selection list and
        /// IsAllChecked.
        /// </summary>
        public void SelectionChanged()
        {
            if (UUTInstrumentSelectedItem != null)
            {
                UUTInstrumentSelectedItem.IsChecked = !UUTInstrumentSelectedItem.IsChecked;
            }
            GetCheckedDataCount();
        }

        /// <summary>
        /// Applies the same toggle as SelectionChanged to the current row on a mouse press. Setting
        /// Handled marks the routed event as handled, so later handlers that do not ask for handled
        /// events skip this click.
        /// </summary>
        public void MouseDown(MouseButtonEventArgs e)
        {
            if (UUTInstrumentSelectedItem != null)
            {
                UUTInstrumentSelectedItem.IsChecked = !UUTInstrumentSelectedItem.IsChecked;
            }
            GetCheckedDataCount();
            e.Handled = true;
        }

        #region 内部函数

        /// <summary>
        /// 当全部列表项被选中的事件函数
        /// </summary>
        public void AllDataChecked()
        {
            // Checks every listed row without refreshing SelectedUUTInstrumentList, which catches
            // up at the next GetCheckedDataCount call, for example when CanSelect is read.
            SetChecked(true);
        }

        /// <summary>
        /// 当全部列表项不被选中的事件函数
        /// </summary>
        public void AllDataUnChecked()
        {
            // Unchecks all rows only when the last computed selection covers the whole list. For
            // example, with 5 rows and 5 selected every row is unchecked, while with 5 rows and 3
            // selected nothing changes.
            if (UUTInstrumentList != null && SelectedUUTInstrumentList != null &&
                UUTInstrumentList.Count == SelectedUUTInstrumentList.Count)
                SetChecked(false);
        }

        /// <summary>
        /// 设置列表项被选中状态
        /// </summary>
        /// <param name="result"></param>
        private void SetChecked(bool result)
        {
            // Precondition: a search has set UUTInstrumentList, because the loop reads its Count
            // directly.
            for (int index = 0; index < UUTInstrumentList.Count; index++)
                UUTInstrumentList[index].IsChecked = result;
        }

        /// <summary>
        /// 得到被选中的数据数量
        /// </summary>
        private void GetCheckedDataCount()
        {
            // Before any search the list is null, so IsAllChecked becomes false and
            // SelectedUUTInstrumentList keeps its previous value.
            if (UUTInstrumentList == null)
            {
                IsAllChecked = false;
                return;
            }

            IEnumerable<Cal2.DomainModel.UUT> uutSelList = UUTInstrumentList.Where(t => t.IsChecked == true);
            if (uutSelList == null)
            {
                IsAllChecked = false;
                return;
            }

            // The selection list is rebuilt from the check flags on every call, so it follows
            // toggles made anywhere. For example, 4 rows with 4 checked give IsAllChecked true. 4
            // rows with 1 checked, or with none, give false, and none also leaves an empty
            // selection list.
            SelectedUUTInstrumentList = uutSelList.ToList();
            if (SelectedUUTInstrumentList == null || SelectedUUTInstrumentList.Count == 0)
            {
                IsAllChecked = false;
                return;
            }

            if (SelectedUUTInstrumentList.Count == UUTInstrumentList.Count)
            {
                IsAllChecked = true;
                return;
            }
            else
            {
                IsAllChecked = false;
                return;
            }
        }

        #endregion
    }
}
