/*
 * Backs a screen for managing device models. Selecting a type-tree node resets the search criteria
 * and starts a background query that fills a paged list. Row selection in the grid then enables or
 * disables the add, copy, edit, delete and confirm commands. Two digital-multimeter type IDs are
 * sent to a separate multimeter dialog, and every other type uses the generic model editor.
 * Confirm has two paths: it can open the batch-create wizard flyout, or it can hand back a cloned,
 * non-template device through ResultDuts and a close request. When the wizard closes, a worker
 * thread can show a timed result dialog by polling the bound ModalDialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Extensions;
using Cal2.DomainModel;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using Cal2.Wpf.Business;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.Wpf.Modules.CalibratorBase.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Views;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    /// <summary>
    /// 设备型号管理工具 VM
    /// </summary>
    public class UcDutModelManagementToolViewModel : Wpf.ModuleBase.ModuleViewModel
    {
        /// <summary>
        /// Holds the hosting view. Confirm's batch-create branch assigns it from the command
        /// parameter, and the wizard close handler uses it to look up the result-content resource.
        /// </summary>
        private Views.UcDutModelManagementToolView _View;//对应View

        #region Service

        /// <summary>
        /// Filled by MEF composition through the Import attribute, and used to show the generic and
        /// multimeter edit dialogs. It stays null if the instance is not composed.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;//界面上映射器   

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public UcDutModelManagementToolViewModel()
        {
            // The grid's SelectionChanged event is routed here so that UUTSelectedItems follows
            // the grid's multi-selection, which every can-execute predicate below depends on.
            UUTSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(UUTSelectionChanged);
            // Confirm can run only while IsEnableConfirm holds. DoubleEdit calls Confirm directly
            // and so does not go through this predicate.
            ConfirmCommand = new DelegateCommand<object>(Confirm, param => IsEnableConfirm);
            RefreshCommand = new DelegateCommand(Refresh);
            OpenSearchFlyoutCommand = new DelegateCommand(OpenSearchFlyoutMethod);
            SearchCommand = new DelegateCommand(Search);
            ResetSearchCommand = new DelegateCommand(ResetSearch);
            // SelectedAddCommand and AddCommand share the IsEnableAdd predicate, and SelectedAdd
            // only forwards to Add.
            SelectedAddCommand = new DelegateCommand(SelectedAdd, () => IsEnableAdd);
            AddCommand = new DelegateCommand(Add, () => IsEnableAdd);
            // Copy and Edit need exactly one selected row (IsEnableEdit). Delete accepts any
            // non-empty selection.
            CopyCommand = new DelegateCommand(Copy, () => IsEnableEdit);
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            EditCommand = new DelegateCommand(Edit, () => IsEnableEdit);
            DeleteCommand = new DelegateCommand(Delete, () => HasSelectItem);
            AddOneMultimeterModelCommand = new DelegateCommand(AddOneMultimeterModel);
            // _QuickModuleNavigator is created by its field initializer, which runs before this
            // constructor body, so it is already set when the method group is bound here.
            NavigateToUUTManagementCommand = new DelegateCommand(_QuickModuleNavigator.NavigateToUUTManagement);
            // Paging starts out reusing the SearchCommand instance, so a page change reruns Search
            // with no row to preselect. Search assigns the same command again when it finishes.
            PagingRefreshCommand = SearchCommand;

            // The wizard view model is created once for the lifetime of this instance. Confirm
            // reconfigures it each time before the flyout opens.
            this.UcBatchCreateDutWithModelWizardViewModel = new UcBatchCreateDutWithModelWizardViewModel();
            // The wizard's CloseRequest is subscribed once here. Every wizard close goes through
            // OnCloseUcBatchCreateDutWithModelWizardView, which in turn closes this view model.
            this.UcBatchCreateDutWithModelWizardViewModel.CloseRequest += new EventHandler<CloseRequestEventArgs>(OnCloseUcBatchCreateDutWithModelWizardView);

            // Sets the IsShow* permission flags from the running application, so
            // Application.Current has to implement IApp when this is constructed.
            SetAuthoritys();
        }

        /// <summary>
        /// 对应View
        /// </summary>
        public Views.UcDutModelManagementToolView View
        {
            get { return _View; }
            set { _View = value; }
        }

        #region 当前业务模块和操作类型

        /// <summary>
        /// With these defaults (BatchDut plus Create), Confirm opens the batch-create wizard unless
        /// the caller sets other values before use.
        /// </summary>
        private BusinessModuleType _SourceBusinessModuleType = BusinessModuleType.BatchDut;
        /// <summary>
        /// 源业务模块类型
        /// 如：批量设备管理,如果没有设置,则即为设备管理
        /// </summary>
        public BusinessModuleType SourceBusinessModuleType
        {
            get { return _SourceBusinessModuleType; }
            set { SetPropertyValue(ref _SourceBusinessModuleType, value, () => SourceBusinessModuleType); }
        }

        /// <summary>
        /// Confirm only returns a single device to the caller when this is Select and the module
        /// type is OneDut. Any other combination besides BatchDut plus Create makes Confirm do
        /// nothing after its existence check.
        /// </summary>
        private ItemOperationType _SourceItemOperationType = ItemOperationType.Create;
        /// <summary>
        /// 源项目操作类型
        /// 如：选择设备型号，默认即为创建设备型号
        /// </summary>
        public ItemOperationType SourceItemOperationType
        {
            get { return _SourceItemOperationType; }
            set { SetPropertyValue(ref _SourceItemOperationType, value, () => SourceItemOperationType); }
        }

        #endregion

        #region 树形控件,UUTType列表,形控件选中的节点

        /// <summary>
        /// Drives the query: Search passes this node to the DAO as the type filter.
        /// </summary>
        Wpf.CommonResx.Treeview.TreeViewNode _SelectedUUTTypeNode;
        /// <summary>
        /// 选中的uuttype树形结构节点
        /// </summary>
        public Wpf.CommonResx.Treeview.TreeViewNode SelectedUUTTypeNode
        {
            get { return _SelectedUUTTypeNode; }
            set
            {
                // The body runs only when SetPropertyValue reports a change. Criteria from the
                // previous node are cleared before Refresh, so the new node's list is not filtered
                // by stale search fields.
                if (SetPropertyValue(ref _SelectedUUTTypeNode, value, () => SelectedUUTTypeNode))
                {
                    ResetSearch();//重置搜索
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Add and IsEnableAdd read this type: its ClassID gives the classification of a new model,
        /// and its UUTTypeID decides whether the multimeter dialog is used.
        /// </summary>
        private Cal2.Wpf.ModuleBase.UUTType _SelectedDutType;
        /// <summary>
        /// 选中的型号
        /// </summary>
        public Cal2.Wpf.ModuleBase.UUTType SelectedDutType
        {
            get { return _SelectedDutType; }
            set { SetPropertyValue(ref _SelectedDutType, value, () => SelectedDutType); }
        }

        /// <summary>
        /// After a model is saved, Refresh(UUT) and Add move the tree selection back to this node
        /// and expand it.
        /// </summary>
        private Wpf.CommonResx.Treeview.TreeViewNode _FirstUUTTypeNode;
        /// <summary>
        /// 第一个型号节点
        /// </summary>
        public Wpf.CommonResx.Treeview.TreeViewNode FirstUUTTypeNode
        {
            get { return _FirstUUTTypeNode; }
            set { SetPropertyValue(ref _FirstUUTTypeNode, value, () => FirstUUTTypeNode); }
        }

        #endregion

        #region 列表数据

        /// <summary>
        /// Search replaces the whole collection twice, first with the server query result and then
        /// with the client-side category filter result, instead of editing it in place.
        /// </summary>
        private ObservableCollection<UUTView> _UUTList;
        /// <summary>
        /// 设备列表
        /// </summary>
        public ObservableCollection<UUTView> UUTList
        {
            get { return _UUTList; }
            set { SetPropertyValue(ref _UUTList, value, "UUTList"); }
        }

        /// <summary>
        /// The single current row. Confirm, Copy, Edit and DoubleEdit load the full model from the
        /// database by its UUTID.
        /// </summary>
        private UUTView _UUTSelectedItem;
        /// <summary>
        /// 选中的设备项目
        /// </summary>
        public UUTView UUTSelectedItem
        {
            get { return _UUTSelectedItem; }
            set { SetPropertyValue(ref _UUTSelectedItem, value, "UUTSelectedItem"); }
        }

        /// <summary>
        /// The grid's full multi-selection. Edit and confirm need exactly one entry, and Delete
        /// removes and logs every entry.
        /// </summary>
        private ObservableCollection<UUTView> _UUTSelectedItems;
        /// <summary>
        /// 选中的设备项目
        /// </summary>
        public ObservableCollection<UUTView> UUTSelectedItems
        {
            get { return _UUTSelectedItems; }
            set { SetPropertyValue(ref _UUTSelectedItems, value, "UUTSelectedItems"); }
        }

        /// <summary>
        /// 获取当前选择的是否可以确定
        /// </summary>
        public bool IsEnableConfirm
        {
            get
            {
                // True only when exactly one row is selected and its classification is not
                // ELECTRICAL_INSTRUMENTS. For example, one electrical-instrument row gives false,
                // and one row of any other class gives true.
                return IsEnableEdit && UUTSelectedItems.FirstOrDefault().UUTClassID != UUTClassificationConstant.ELECTRICAL_INSTRUMENTS;
            }
        }

        /// <summary>
        /// 是否允许添加设备型号
        /// </summary>
        public bool IsEnableAdd
        {
            // 如果不存在子节点或子节点不是万用表时可以新建设备
            get
            {
                // Adding is allowed on a leaf node, or on any node whose type is not class 700.
                // Adding stays disabled until both SelectedUUTTypeNode and SelectedDutType are
                // set.
                return SelectedUUTTypeNode != null && SelectedDutType != null
                    && (SelectedUUTTypeNode.Nodes.Count <= 0 || SelectedDutType.ClassID != 700);
            }
        }

        private bool _IsEnableEdit = false;
        /// <summary>
        /// 是否允许编辑
        /// </summary>
        public bool IsEnableEdit
        {
            get
            {
                // Counts the selection. For example, 0 rows gives false, 1 row gives true, and 2
                // rows gives false.
                return UUTSelectedItems != null && UUTSelectedItems.Count == 1;
            }
            set { SetPropertyValue(ref _IsEnableEdit, value, "IsEnableEdit"); }
        }

        /// <summary>
        /// 当前有选择项，删除
        /// </summary>
        public bool HasSelectItem
        {
            get
            {
                // Delete is enabled for one or more selected rows, in contrast to the exactly-one
                // rule used for edit.
                return UUTSelectedItems != null && UUTSelectedItems.Count > 0;
            }
        }

        private bool _OpenSearchFlyout = false;
        /// <summary>
        /// 搜索弹框是否打开
        /// </summary>
        public bool OpenSearchFlyout
        {
            get { return _OpenSearchFlyout; }
            set
            {
                // The flag is stored first. Each time it becomes true, the search view model is
                // asked to prepare its flyout.
                SetPropertyValue(ref _OpenSearchFlyout, value, "OpenSearchFlyout");

                if (_OpenSearchFlyout)
                {
                    UUTSearchViewModel.OpenSearchFlyoutMethod();
                }
            }
        }

        /// <summary>
        /// The shared criteria object. Search reads every field from it, ResetSearch writes
        /// defaults into it, and the flyout binds to it.
        /// </summary>
        private UUTSearchViewModel _UUTSearchViewModel = new UUTSearchViewModel();
        /// <summary>
        /// UUT搜索VM
        /// </summary>
        public UUTSearchViewModel UUTSearchViewModel
        {
            get { return _UUTSearchViewModel; }
            set { SetPropertyValue(ref _UUTSearchViewModel, value, "UUTSearchViewModel"); }
        }

        /// <summary>
        /// Set and cleared through MaskOperation while Delete runs, so the screen is covered during
        /// the background delete.
        /// </summary>
        private bool _IsShowOperateMask = false;
        /// <summary>
        /// 是否显示操作遮罩
        /// </summary>
        public bool IsShowOperationMask
        {
            get { return _IsShowOperateMask; }
            set { SetPropertyValue(ref _IsShowOperateMask, value, () => IsShowOperationMask); }
        }

        private bool _IsShowSelectedAddMenu = false;
        /// <summary>
        /// 是否显示选择的添加操作菜单
        /// </summary>
        public bool IsShowSelectedAddMenu
        {
            get { return _IsShowSelectedAddMenu; }
            set { SetPropertyValue(ref _IsShowSelectedAddMenu, value, () => IsShowSelectedAddMenu); }
        }

        /// <summary>
        /// 项目改变命令
        /// </summary>
        public IDelegateCommand UUTSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 项目改变改变
        /// </summary>
        /// <param name="e"></param>
        private void UUTSelectionChanged(SelectionChangedEventArgs e)
        {
            // Reads the grid that raised the event. OfType keeps only UUTView rows and drops any
            // other item the grid holds.
            var items = (e.Source as DataGrid).SelectedItems;
            // A new collection is assigned instead of changing the old one, so the setter raises a
            // change notification for UUTSelectedItems.
            UUTSelectedItems = new ObservableCollection<UUTView>(items.OfType<UUTView>());
            // Marking the routed event as handled keeps this SelectionChanged from bubbling up to
            // enclosing selector controls.
            e.Handled = true;
        }

        /// <summary>
        /// 确定命令
        /// </summary>
        public IDelegateCommand ConfirmCommand { get; private set; }

        /// <summary>
        /// 确定
        /// </summary>
        private void Confirm(object param)
        {
            //判断是否存在此模型
            var uut = UUTDAO.GetDataByUUTID(UUTSelectedItem.UUTID);

            // Null means the model was deleted after the list was loaded. The user is asked
            // whether to reload. Yes reloads with no preselection, and either answer ends Confirm.
            if (uut == null)
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEDMESSAGE")) != System.Windows.MessageBoxResult.Yes)
                    return;

                //刷新
                this.Refresh("");
                return;
            }

            //如果是批量设备管理的新建设备
            if (SourceBusinessModuleType == BusinessModuleType.BatchDut && SourceItemOperationType == ItemOperationType.Create)
            {
                // The parameter is expected to be the view itself, either from ConfirmCommand's
                // parameter or found by DoubleEdit. Its window becomes the owner for later
                // dialogs.
                var view = param as UcDutModelManagementToolView;
                this.View = view;
                this.MyViewWindow = Window.GetWindow(view);

                // The wizard gets its control embedded in this view and the freshly loaded model
                // as the source for the devices it creates.
                this.UcBatchCreateDutWithModelWizardViewModel.View = view.ucBatchCreateDutWithModelWizard;
                this.UcBatchCreateDutWithModelWizardViewModel.SetSourceDutModel(uut);

                // The flyout title is the localized batch-add text, a dash, and the model's type.
                // For example, it reads "<batch text> - <type text>".
                BatchCreateDutWithModelWizardHeader = string.Format("{0} - {1}", LanguageHelper.Instance.GetString("LANG_MODULE_UUT_BATCHADDUUTS"), uut.CurrentUUTType);
                OpenCreateDutWithModelFlyout();
            }
            else
            {
                //如果是选择设备型号,则   返回此设备型号
                if (SourceBusinessModuleType == BusinessModuleType.OneDut && SourceItemOperationType == ItemOperationType.Select)
                {
                    //还原为新建UUT.由于树形控件采用节点绑定标记是否为更改,所以这里需要对项目克隆操作
                    var resultUut = Cal2.Core.Extensions.ObjectCloner.Clone(uut);
                    // Clearing UUTID makes the clone a new record. Clearing the template and model
                    // flags makes it an ordinary device instead of a model.
                    resultUut.UUTID = null;
                    resultUut.IsTemplate = false;
                    resultUut.IsDutModel = false;
                    // The caller reads ResultDuts once this view model closes. It holds exactly
                    // one device on this path.
                    ResultDuts = new ObservableCollection<DomainModel.UUT>() { resultUut };
                    RaiseCloseRequest(true);
                }
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }

        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            // Refresh() calls Refresh(""), which calls Search(""): a reload that selects the first
            // row.
            Refresh("");
        }

        /// <summary>
        /// 刷新并定位
        /// </summary>
        /// <param name="selectedID"></param>
        public void Refresh(string selectedID)
        {
            // A non-empty ID makes Search select the matching row after reloading. If the ID is
            // not found, it falls back to the first row.
            Search(selectedID);
        }

        /// <summary>
        /// 刷新并定位
        /// </summary>
        /// <param name="uut"></param>
        public void Refresh(DomainModel.UUT uut)
        {
            // Does nothing for a null model or a model without a type.
            if (uut != null && uut.CurrentUUTType != null)
            {
                // The previous node is kept so the code can tell whether the assignment below
                // started a search of its own.
                var lastUUTTypeNode = SelectedUUTTypeNode;

                // If FirstUUTTypeNode differs from the current node, this assignment resets the
                // criteria and starts a search through the property setter.
                SelectedUUTTypeNode = FirstUUTTypeNode;

                if (SelectedUUTTypeNode != null)
                    SelectedUUTTypeNode.SelectAndExpand();

                // The same node means the setter did not change anything and no search ran, so an
                // explicit refresh with the model's ID is needed to reload and select it.
                if (lastUUTTypeNode == SelectedUUTTypeNode)
                {
                    Refresh(uut.UUTID);
                }
                else
                {
                    // A different node means the setter already started a search, so only the
                    // selection is taken from the list as it is now.
                    if (UUTList != null)
                        UUTSelectedItem = UUTList.FirstOrDefault(t => t.UUTID == uut.UUTID);
                }
            }
        }

        /// <summary>
        /// 添加(操作按钮,添加命令)
        /// </summary>
        public IDelegateCommand SelectedAddCommand { get; private set; }

        /// <summary>
        /// 添加
        /// </summary>
        private void SelectedAdd()
        {
            // Forwards unchanged. The menu entry and the toolbar button both end up in Add.
            Add();
        }

        /// <summary>
        /// 添加
        /// </summary>
        public IDelegateCommand AddCommand { get; private set; }
        /// <summary>
        /// 添加
        /// </summary>
        private void Add()
        {
            try
            {
                // A blank model is prefilled with the classification and type of the selected tree
                // type, so the editor opens already typed.
                DomainModel.UUT cur = new DomainModel.UUT();
                var lastUUTTypeNode = SelectedUUTTypeNode;

                if (SelectedUUTTypeNode != null && SelectedDutType != null)
                {
                    var type = SelectedDutType;
                    if (type != null)
                    {
                        // The classification is looked up from the type's ClassID.
                        cur.CurrentUUTClassification = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(type.ClassID);
                        cur.CurrentUUTType = type;
                    }
                }

                // The editor receives this delegate so it can reload this list by model.
                RefreshUUTHandler refreshAction = new RefreshUUTHandler(Refresh);

                //万用表单独处理
                if (SelectedDutType.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD || SelectedDutType.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP)
                {
                    AddMultimeterModel(SelectedDutType.UUTTypeID);
                    return;
                }

                EditDutModelViewModel newEditDutViewModel = new EditDutModelViewModel(cur, refreshAction) { Title = LanguageHelper.Instance.GetString("LANG_MODULE_MODELMANAGEMENT_NEWDUTMODEL") };
                // The generic editor is shown by view name, owned by the window captured in
                // Confirm. Only an explicit true result counts as saved.
                var result = _uiVisualizer.ShowDialog("EditDutModelView", newEditDutViewModel, this.MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    // The same node-reselection logic as Refresh(UUT), applied to the newly saved
                    // model's ID.
                    SelectedUUTTypeNode = FirstUUTTypeNode;

                    if (SelectedUUTTypeNode != null)
                        SelectedUUTTypeNode.SelectAndExpand();

                    // An unchanged node means no search has run yet, so the new ID is reloaded
                    // explicitly.
                    if (lastUUTTypeNode == SelectedUUTTypeNode)
                    {
                        Refresh(newEditDutViewModel.UUT.UUTID);
                    }
                    else
                    {
                        if (UUTList != null)
                            UUTSelectedItem = UUTList.FirstOrDefault(t => t.UUTID == newEditDutViewModel.UUT.UUTID);
                    }
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.HandleException(err);
            }
        }

        /// <summary>
        /// 复制
        /// </summary>
        public IDelegateCommand CopyCommand { get; private set; }
        /// <summary>
        /// 复制设备
        /// </summary>
        private void Copy()
        {
            // Any exception from loading, dialogs or the refresh is passed to ExceptionHelper
            // instead of leaving the command.
            try
            {
                //判断是否存在此模型
                var uut = UUTDAO.GetDataByUUTID(UUTSelectedItem.UUTID);

                // Same deleted-model check as Confirm: if the row no longer exists, the user is
                // offered a reload and the copy does not go ahead.
                if (uut == null)
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEDMESSAGE")) != System.Windows.MessageBoxResult.Yes)
                        return;

                    //刷新
                    this.Refresh("");
                    return;
                }

                // Multimeter models are copied through the multimeter dialog in Create mode with
                // the loaded model as source.
                if (UUTSelectedItem.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD || UUTSelectedItem.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP)
                {
                    CopyMultimeterModel(uut);
                    return;
                }

                // The generic editor is opened on the loaded model with a second argument of true.
                // The title reuses the new-model text.
                EditDutModelViewModel copyEditDutViewModel = new EditDutModelViewModel(uut, true) { Title = LanguageHelper.Instance.GetString("LANG_MODULE_MODELMANAGEMENT_NEWDUTMODEL") };
                var result = _uiVisualizer.ShowDialog("EditDutModelView", copyEditDutViewModel, this.MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    // After a saved copy, the list reloads and selects the model the editor
                    // reports.
                    Refresh(copyEditDutViewModel.UUT.UUTID);
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.HandleException(err);
            }
        }

        /// <summary>
        /// 双击编辑
        /// </summary>
        public IDelegateCommand DoubleEditCommand { get; private set; }
        /// <summary>
        /// 双击 DataGrid编辑
        /// </summary>
        /// <param name="e"></param>
        public void DoubleEdit(MouseButtonEventArgs e)
        {
            // Double-clicks on the grid's scrolling area or on a column header are swallowed, so
            // they neither edit nor confirm.
            if (e.MouseDevice.DirectlyOver is ScrollViewer
                || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else
            {
                //万用表单独处理
                if ((UUTSelectedItem.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD || UUTSelectedItem.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP) && IsEnableEdit)
                {
                    // Without edit permission, the double-click on a multimeter row is consumed
                    // with no effect.
                    if (!IsShowEdit)
                    {
                        e.Handled = true;
                        return;
                    }

                    // The model is reloaded from the database so the editor never works on the
                    // possibly stale grid row.
                    var uut = UUTDAO.GetDataByUUTID(UUTSelectedItem.UUTID);

                    if (uut == null)
                    {
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEDMESSAGE")) != System.Windows.MessageBoxResult.Yes)
                            return;

                        //刷新
                        this.Refresh("");
                        return;
                    }

                    EditMultimeterModel(uut);
                    e.Handled = true;
                }
                else
                {
                    //双击执行确定命令
                    var target = e.Source as System.Windows.DependencyObject;
                    var view = target.FindVisualParent<UcDutModelManagementToolView>();
                    Confirm(view);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 编辑
        /// </summary>
        public IDelegateCommand EditCommand { get; private set; }

        /// <summary>
        /// 编辑
        /// </summary>
        public void Edit()
        {
            // Edit is public, so the permission check applies however it is invoked, not only
            // through the button.
            if (!IsShowEdit)
                return;

            try
            {
                //判断是否存在此模型
                var uut = UUTDAO.GetDataByUUTID(UUTSelectedItem.UUTID);

                // The same deleted-model check as Copy and Confirm.
                if (uut == null)
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEDMESSAGE")) != System.Windows.MessageBoxResult.Yes)
                        return;

                    //刷新
                    this.Refresh("");
                    return;
                }

                //万用表单独处理
                if (UUTSelectedItem.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD || UUTSelectedItem.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP)
                {
                    EditMultimeterModel(uut);
                    return;
                }

                // Opens the generic editor on the database copy with the edit title. A saved
                // result reloads and reselects that model.
                EditDutModelViewModel editDutViewModel = new EditDutModelViewModel(uut) { Title = LanguageHelper.Instance.GetString("LANG_MODULE_MODELMANAGEMENT_EDITDUTMODEL") };
                var result = _uiVisualizer.ShowDialog("EditDutModelView", editDutViewModel, this.MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    Refresh(editDutViewModel.UUT.UUTID);
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.HandleException(err);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public IDelegateCommand DeleteCommand { get; private set; }

        /// <summary>
        /// 删除
        /// </summary>
        public void Delete()
        {
            // Nothing is deleted unless the user answers Yes.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) != System.Windows.MessageBoxResult.Yes)
                return;

            // The delete runs on a thread-pool task. The mask and the refresh are marshalled or
            // threaded on their own.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    MaskOperation(true);

                    // The list reloads only when the DAO reports success. The log entry on the
                    // next step is written whatever the result was.
                    if (UUTViewDAO.Delete(UUTSelectedItems))
                        this.Refresh("");

                    UUTSystemLogHelper.AddSystemLog(UUTSelectedItems, "MODULE_SYSTEM_SYSTEMLOG_DELETEUUT");
                }
                catch (Exception err)
                {
                    ExceptionHelper.HandleException(err);
                }
                finally
                {
                    // The mask is removed in finally, so an exception does not leave the screen
                    // covered.
                    MaskOperation(false);
                }
            });
        }

        /// <summary>
        /// 操作遮罩
        /// </summary>
        /// <param name="isMaskOrCancel"></param>
        private void MaskOperation(bool isMaskOrCancel)
        {
            // The mask and busy flags are set through the dispatcher because MaskOperation is
            // called from the delete task.
            DispatcherInvoke(() =>
            {
                IsShowOperationMask = isMaskOrCancel;
                IsWaittingStatus = isMaskOrCancel;
            });
        }

        /// <summary>
        /// 高级筛选
        /// </summary>
        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }
        /// <summary>
        /// 高级筛选(场景条件栏搜索图标)
        /// </summary>
        public void OpenSearchFlyoutMethod()
        {
            // Each call flips the flyout state. Opening it also prepares the search view model's
            // flyout through the property setter.
            OpenSearchFlyout = !OpenSearchFlyout;

            if (OpenSearchFlyout)
            {
                UUTSearchViewModel.OpenSearchFlyoutMethod();
            }
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public IDelegateCommand SearchCommand { get; private set; }
        /// <summary>
        /// 搜索
        /// </summary>
        public void Search()
        {
            // A search with no row to preselect, so the first result row is selected.
            Search("");
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="selectedUUTID"></param>
        public void Search(string selectedUUTID)
        {
            // The query runs on a dedicated thread so the UI stays responsive while the DAO is
            // called.
            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                try
                {
                    // Shows the busy state until the finally block clears it.
                    IsWaittingStatus = true;

                    // The tree selection is captured once here, so a null node passes no type
                    // filter.
                    Wpf.CommonResx.Treeview.TreeViewNode curSelectedUUTType = null;

                    if (SelectedUUTTypeNode != null)
                    {
                        curSelectedUUTType = SelectedUUTTypeNode;
                    }

                    //量程范围
                    string rangeLowString = string.Empty;
                    string rangeUpString = string.Empty;
                    // A range filter is built only when a unit and both bounds are set. Otherwise
                    // both strings stay empty.
                    if (string.IsNullOrEmpty(UUTSearchViewModel.UnitSelectedItem) == false && UUTSearchViewModel.RangeLow != null && UUTSearchViewModel.RangeUp != null)
                    {
                        // Both orders of the bounds are built. For example, RangeLow 0, RangeUp 10
                        // and unit V give "(0~10)V" and "(10~0)V".
                        rangeLowString = string.Format("({0}~{1}){2}", UUTSearchViewModel.RangeLow, UUTSearchViewModel.RangeUp, UUTSearchViewModel.UnitSelectedItem);
                        rangeUpString = string.Format("({0}~{1}){2}", UUTSearchViewModel.RangeUp, UUTSearchViewModel.RangeLow, UUTSearchViewModel.UnitSelectedItem);
                    }

                    // The end date is moved to midnight of the following day. For example, an end
                    // picker at 14:30 on some day becomes 00:00 of the next day, so that whole end
                    // day is covered. The trailing literal arguments are fixed values.
                    UUTList = UUTViewDAO.GetDataByCondition(UUTSearchViewModel.SearchConditionWithUUTType, PagingInfo, UUTSearchViewModel.DateSelectedIndex, curSelectedUUTType,
                        UUTSearchViewModel.CustomerText, UUTSearchViewModel.Name, UUTSearchViewModel.Model, UUTSearchViewModel.FactoryNo, UUTSearchViewModel.SampleNo, UUTSearchViewModel.ConsignationNo
                        , UUTSearchViewModel.ReserveNoOne, UUTSearchViewModel.ReserveNoTwo, rangeLowString, rangeUpString, UUTSearchViewModel.Operator, UUTSearchViewModel.DatePickerLow.Date, (UUTSearchViewModel.DatePickerTop.AddDays(1)).Date
                        , UUTSearchViewModel.IsOverdue, UUTSearchViewModel.IsNullDueDate, UUTSearchViewModel.CycleCalSelectedIndex, UUTSearchViewModel.InstallLocation,
                        UUTSearchViewModel.IsTemplate, UUTSearchViewModel.Manufacturer, "", "", -1, "");

                    //客户端根据UUT类别二次查询
                    UUTList = UUTViewDAO.FilterByUUTCategory(UUTList, UUTSearchViewModel.UUTCategoryList);

                    //不要放进上面的判断,否则查询条件的监听会调用搜索两次
                    DispatcherInvoke(() =>
                    {
                        // Selection order: the row matching selectedUUTID if there is one,
                        // otherwise the first row. An empty list clears the selection.
                        if (UUTList != null && UUTList.Count > 0)
                        {
                            UUTView lastSelected = null;
                            if (!string.IsNullOrEmpty(selectedUUTID))
                                lastSelected = UUTList.FirstOrDefault(t => t.UUTID == selectedUUTID);//选择的时候
                            UUTSelectedItem = (lastSelected == null) ? UUTList[0] : lastSelected;
                        }
                        else
                            UUTSelectedItem = null;
                    });

                    // The multi-selection is rebuilt to match the single selection, so the edit,
                    // delete and confirm predicates see one row, or none for an empty list.
                    if (UUTSelectedItem != null)
                    {
                        UUTSelectedItems = new ObservableCollection<UUTView>() { UUTSelectedItem };
                    }
                    else
                    {
                        UUTSelectedItems = new ObservableCollection<UUTView>();
                    }
                }
                catch (Exception err)
                {
                    // Errors are reported on the UI thread, because the handler may show dialogs.
                    DispatcherInvoke(() =>
                    {
                        ExceptionHelper.HandleException(err);
                    });
                }
                finally
                {
                    // The busy state is cleared whether the query succeeded or failed.
                    IsWaittingStatus = false;
                }
            });
            // The worker gets the UI language, so localized strings looked up on it match the
            // screen.
            Wpf.ModuleBase.Localization.LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            // As a background thread, it does not keep the process alive if the application exits
            // during a query.
            thread.IsBackground = true;
            thread.Start();

            // Points the pager back at SearchCommand after each search.
            PagingRefreshCommand = SearchCommand;
        }

        /// <summary>
        /// 重置查询选项
        /// </summary>
        public IDelegateCommand ResetSearchCommand { get; private set; }

        /// <summary>
        /// 重置查询选项
        /// </summary>
        private void ResetSearch()
        {
            // Defaults after clearing: date index 0, and a window from three months back plus one
            // day up to now. The template flag is set true and passed to the query.
            UUTSearchViewModel.ResetSearchCondition();
            UUTSearchViewModel.DateSelectedIndex = 0;
            UUTSearchViewModel.DatePickerTop = DateTime.Now;
            // For example, if now falls on the 15th, the lower bound is the 16th three months
            // earlier.
            UUTSearchViewModel.DatePickerLow = DateTime.Now.AddMonths(-3).AddDays(1);
            UUTSearchViewModel.IsTemplate = true;
        }

        /// <summary>
        /// Set by Confirm before the wizard flyout opens, from the batch-add text and the model
        /// type.
        /// </summary>
        private string _BatchCreateDutWithModelWizardHeader;
        /// <summary>
        /// 批量创建设备向导的标题
        /// </summary>
        public string BatchCreateDutWithModelWizardHeader
        {
            get { return _BatchCreateDutWithModelWizardHeader; }
            set { SetPropertyValue(ref _BatchCreateDutWithModelWizardHeader, value, () => BatchCreateDutWithModelWizardHeader); }
        }

        /// <summary>
        /// Created in the constructor. Confirm gives it the embedded view and the source model
        /// before each opening.
        /// </summary>
        UcBatchCreateDutWithModelWizardViewModel _UcBatchCreateDutWithModelWizardViewModel;
        /// <summary>
        /// 批量创建设备向导的ViewModel
        /// </summary>
        public UcBatchCreateDutWithModelWizardViewModel UcBatchCreateDutWithModelWizardViewModel
        {
            get { return _UcBatchCreateDutWithModelWizardViewModel; }
            set { SetPropertyValue(ref _UcBatchCreateDutWithModelWizardViewModel, value, () => this.UcBatchCreateDutWithModelWizardViewModel); }
        }

        /// <summary>
        /// Bound to the flyout's open state. Only the open and close helpers below change it.
        /// </summary>
        private bool _IsOpenCreateDutWithModel;
        /// <summary>
        /// 选项卡状态
        /// </summary>
        public bool IsOpenCreateDutWithModel
        {
            get { return _IsOpenCreateDutWithModel; }
            set { SetPropertyValue(ref _IsOpenCreateDutWithModel, value, () => IsOpenCreateDutWithModel); }
        }

        /// <summary>
        /// Filled either by Confirm's select path with one clone, or from the wizard's results when
        /// the wizard closes.
        /// </summary>
        private ObservableCollection<DomainModel.UUT> _ResultDuts;
        /// <summary>
        /// 返回给批量设备界面的结果Duts
        /// </summary>
        public ObservableCollection<DomainModel.UUT> ResultDuts
        {
            get { return _ResultDuts; }
            set { SetPropertyValue(ref _ResultDuts, value, () => ResultDuts); }
        }

        /// <summary>
        /// The number of devices the wizard returned, shown by the result content that uses this
        /// instance as its DataContext.
        /// </summary>
        private int _BatchCreateDutCount = 0;
        /// <summary>
        /// 创建成功的设备数
        /// </summary>
        public int BatchCreateDutCount
        {
            get { return _BatchCreateDutCount; }
            set { SetPropertyValue(ref _BatchCreateDutCount, value, () => BatchCreateDutCount); }
        }
        /// <summary>
        /// The key of a resource in the view's resources that provides the content of the result
        /// dialog.
        /// </summary>
        private const string _BatchCreateDutResultContentKey = "BatchCreateDutResultContent";
        /// <summary>
        /// Seconds the result dialog counts down before it closes itself with its default result.
        /// </summary>
        private const int _DefaultCreateResultWaitSecond = 5;
        private QuickModuleNavigator _QuickModuleNavigator = new QuickModuleNavigator();

        /// <summary>
        /// Bound by the view. NavigateToUUTManagementCommand calls the navigator's
        /// device-management navigation.
        /// </summary>
        private bool _IsShowNavigateToUUTManagement;
        /// <summary>
        /// 是否显示导航设备管理
        /// </summary>
        public bool IsShowNavigateToUUTManagement
        {
            get { return _IsShowNavigateToUUTManagement; }
            set { SetPropertyValue(ref _IsShowNavigateToUUTManagement, value, () => IsShowNavigateToUUTManagement); }
        }

        /// <summary>
        /// 导航设备管理命令
        /// </summary>
        public IDelegateCommand NavigateToUUTManagementCommand { get; private set; }

        /// <summary>
        /// 打开批量创建设备弹框
        /// </summary>
        public void OpenCreateDutWithModelFlyout()
        {
            // Opens the flyout only when it is closed, so repeated calls have no further effect.
            if (IsOpenCreateDutWithModel == false)
            {
                IsOpenCreateDutWithModel = !IsOpenCreateDutWithModel;
            }
        }

        /// <summary>
        /// 关闭批量创建设备弹框
        /// </summary>
        public void CloseCreateDutWithModelFlyout()
        {
            // Closes the flyout only when it is open, so repeated calls have no further effect.
            if (IsOpenCreateDutWithModel == true)
            {
                IsOpenCreateDutWithModel = !IsOpenCreateDutWithModel;
            }
        }

        /// <summary>
        /// 关闭创建设备向导事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCloseUcBatchCreateDutWithModelWizardView(object sender, CloseRequestEventArgs e)
        {
            // The flyout is closed on the calling thread before the background work starts.
            CloseCreateDutWithModelFlyout();

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // Takes the wizard's created devices as this view model's result, so the caller
                // receives them after the close request.
                ResultDuts = this.UcBatchCreateDutWithModelWizardViewModel.ResultDuts;
                BatchCreateDutCount = ResultDuts.Count;

                // The result dialog is shown only when the wizard was entered from device
                // management. Otherwise the view model closes straight away.
                if (this.UcBatchCreateDutWithModelWizardViewModel.IsUUTManagementEntry)
                {
                    FrameworkElement batchCreateDutResultContent = null;
                    // The resource lookup and the DataContext assignment go through the dispatcher
                    // because these UI elements belong to the UI thread. The captured variable is
                    // read after DispatcherInvoke returns.
                    DispatcherInvoke(() =>
                    {
                        batchCreateDutResultContent = View.FindResource(_BatchCreateDutResultContentKey) as FrameworkElement;
                        batchCreateDutResultContent.DataContext = this;
                    });

                    ContentModalDialogContentViewModel contentModel = new ContentModalDialogContentViewModel { Content = batchCreateDutResultContent };

                    // The Yes and No buttons are collapsed and have no content. Close, with result
                    // Cancel, is the only visible choice.
                    ACalMessageBoxButton navigateToDutCatButton = new ACalMessageBoxButton()
                    {
                        Content = null,
                        ClickResult = System.Windows.MessageBoxResult.Yes,
                        IsDefault = false,
                        Visibility = Visibility.Collapsed
                    };

                    ACalMessageBoxButton navigateToUUTCatColButton = new ACalMessageBoxButton()
                    {
                        Content = null,
                        ClickResult = System.Windows.MessageBoxResult.No,
                        IsDefault = false,
                        Visibility = Visibility.Collapsed
                    };

                    ACalMessageBoxButton cancelButton = new ACalMessageBoxButton()
                    {
                        Content = LanguageHelper.Instance.GetString("LANG_BUTTON_CLOSE"),
                        ClickResult = System.Windows.MessageBoxResult.Cancel,
                        IsDefault = true,
                        Visibility = Visibility.Visible
                    };

                    // Called from the task thread, so ShowModalQuestion takes the bound
                    // ModalDialog path. With no click, Cancel is returned after the countdown.
                    ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), contentModel, navigateToDutCatButton
                        , navigateToUUTCatColButton, cancelButton, System.Windows.MessageBoxResult.Cancel, _DefaultCreateResultWaitSecond);
                }

                // Raised after any result dialog has finished, so the caller reads ResultDuts and
                // BatchCreateDutCount once this view model closes.
                RaiseCloseRequest(true);
            });
        }

        private bool _IsShowSearch;
        /// <summary>
        /// 是否显示搜索
        /// </summary>
        public bool IsShowSearch
        {
            get { return _IsShowSearch; }
            set { SetPropertyValue(ref _IsShowSearch, value, "IsShowSearch"); }
        }

        private bool _IsShowNew;
        /// <summary>
        /// 是否显示新建
        /// </summary>
        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set { SetPropertyValue(ref _IsShowNew, value, "IsShowNew"); }
        }

        private bool _IsShowCopy;
        /// <summary>
        /// 是否显示复制
        /// </summary>
        public bool IsShowCopy
        {
            get { return _IsShowCopy; }
            set { SetPropertyValue(ref _IsShowCopy, value, "IsShowCopy"); }
        }

        private bool _IsShowEdit;
        /// <summary>
        /// 是否显示编辑
        /// </summary>
        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set { SetPropertyValue(ref _IsShowEdit, value, "IsShowEdit"); }
        }

        private bool _IsShowDelete;
        /// <summary>
        /// 是否显示删除
        /// </summary>
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { SetPropertyValue(ref _IsShowDelete, value, "IsShowDelete"); }
        }

        /// <summary>
        /// 设置权限
        /// </summary>
        public override void SetAuthoritys()
        {
            // Application.Current has to implement IApp. Each IsShow* flag comes from one
            // permission key, used as written.
            IApp app = Application.Current as IApp;
            IsShowSearch = app.HasAuthority("Auth_Module_Customer_Search");
            IsShowNew = app.HasAuthority("Auth_Module_Customer_New");
            // Copy permission is not checked separately: it follows the new-item permission.
            IsShowCopy = IsShowNew;
            IsShowEdit = app.HasAuthority("Auth_Module_Customer_Edit");
            IsShowDelete = app.HasAuthority("Auth_Module_Customer_Delete");
        }

        /// <summary>
        /// The paging control binds here. The constructor and Search both point it at
        /// SearchCommand.
        /// </summary>
        private IDelegateCommand _PagingRefreshCommand;
        /// <summary>
        /// 分页刷新事件命令
        /// </summary>
        public IDelegateCommand PagingRefreshCommand
        {
            get { return _PagingRefreshCommand; }
            set { SetPropertyValue(ref _PagingRefreshCommand, value, () => PagingRefreshCommand); }
        }

        private object _PagingRefreshCommandParameter = null;
        /// <summary>
        /// 分页刷新事件命令参数
        /// </summary>
        public object PagingRefreshCommandParameter
        {
            get { return _PagingRefreshCommandParameter; }
            set { SetPropertyValue(ref _PagingRefreshCommandParameter, value, () => PagingRefreshCommandParameter); }
        }

        private PagingConfig _PagingInfo;
        /// <summary>
        /// 分页配置信息
        /// </summary>
        public PagingConfig PagingInfo
        {
            get
            {
                // Loaded once, on first read. The key is generated from this property's
                // expression, and the config is cached in the field after that.
                if (_PagingInfo == null)
                {
                    string pagingConfigName = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(pagingConfigName);
                }

                return _PagingInfo;
            }
            set { SetPropertyValue(ref _PagingInfo, value, () => PagingInfo); }
        }

        /// <summary>
        /// 模态框VM
        /// </summary>
        private ModalDialogViewModel _ModalDialog = new ModalDialogViewModel();
        /// <summary>
        /// 模态框VM
        /// </summary>
        public ModalDialogViewModel ModalDialog
        {
            // Bound by the view on the background path of ShowModalQuestion. WaitDialogResult
            // polls its IsOpen and Result.
            get { return _ModalDialog; }
            set { SetPropertyValue(ref _ModalDialog, value, () => ModalDialog); }
        }

        /// <summary>
        /// 显示模态框对话框
        /// </summary>
        /// <param name="title"></param>
        /// <param name="contentViewModel"></param>
        /// <param name="btn1"></param>
        /// <param name="btn2"></param>
        /// <param name="btn3"></param>
        /// <param name="defaultbutton"></param>
        /// <param name="countdownSeconds"></param>
        /// <returns></returns>
        public MessageBoxResult ShowModalQuestion(string title, ModalDialogContentViewModelBase contentViewModel, ACalMessageBoxButton btn1, ACalMessageBoxButton btn2, ACalMessageBoxButton btn3, MessageBoxResult defaultbutton, int countdownSeconds)
        {
            // On the UI thread, a blocking message box is used, with the content view model's
            // ToString as text. Off that thread, the dialog is raised through binding and the
            // thread polls for the answer.
            if (MyViewWindow.Dispatcher.Thread.ManagedThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                string content = contentViewModel.ToString();
                return ACalMessageBox.ShowQuestion(title, content, new System.Collections.Generic.List<ACalMessageBoxButton>() { btn1, btn2, btn3 }, defaultbutton, countdownSeconds);
            }
            else
            {
                // Replacing ModalDialog lets the view show the question through binding while this
                // worker thread waits.
                ModalDialog = ModalDialogViewModel.GetQuestionDialog(title, contentViewModel, btn1, btn2, btn3, defaultbutton);
                return WaitDialogResult(countdownSeconds);
            }
        }

        /// <summary>
        /// 等待对话框响应
        /// </summary>
        /// <param name="countdown"></param>
        /// <returns></returns>
        private MessageBoxResult WaitDialogResult(int countdown)
        {
            // Polls once a second while the dialog is open. A countdown of 0 or less waits until
            // IsOpen is cleared, with no timeout.
            DateTime startTime = DateTime.Now;
            ModalDialog.CountdownValue = "";
            BeforeWaitDialog();

            while (ModalDialog.IsOpen)
            {
                var seconds = (DateTime.Now - startTime);
                if (countdown > 0)
                {
                    // For example, with a countdown of 5, the label shows 5, 4, 3 and so on. On
                    // the first poll after more than five seconds, the default result is taken.
                    if (seconds.TotalSeconds > countdown)
                    {
                        ModalDialog.Result = ModalDialog.DefaultResult;
                        break;
                    }

                    // The remaining seconds shown to the user: the countdown minus the whole
                    // seconds elapsed.
                    ModalDialog.CountdownValue = (countdown - (int)seconds.TotalSeconds).ToString();
                }

                System.Threading.Thread.Sleep(1000);
            }

            // IsOpen is cleared here too, so the dialog also closes when the timeout picked the
            // default.
            ModalDialog.IsOpen = false;

            return ModalDialog.Result;
        }

        /// <summary>
        /// 显示对话框前的操作
        /// </summary>
        protected virtual void BeforeWaitDialog()
        {
        }

        /// <summary>
        /// 添加一个万用表型号命令
        /// </summary>
        public IDelegateCommand AddOneMultimeterModelCommand
        {
            get;
            private set;
        }
        
        /// <summary>
        /// 添加一个万用表型号
        /// </summary>
        private void AddOneMultimeterModel()
        {
            // Opens the multimeter dialog with this fixed type ID, without needing a tree
            // selection.
            AddMultimeterModel(700010);
        }

        /// <summary>
        /// 添加万用表
        /// </summary>
        /// <param name="uutTypeID"></param>
        private void AddMultimeterModel(int uutTypeID)
        {
            // The dialog's view and owner come from the multimeter view model and this instance,
            // not from the captured window.
            OperatorMultimeterModelViewModel modelViewModel = new OperatorMultimeterModelViewModel(uutTypeID);

            var result = _uiVisualizer.ShowDialog(modelViewModel.View, modelViewModel, this);
            if (result.HasValue && result.Value)
            {
                // After a save, the list reloads and the new model is selected from the list as it
                // currently stands.
                this.Refresh(modelViewModel.UUT.UUTID);

                if (UUTList != null)
                    UUTSelectedItem = UUTList.FirstOrDefault(t => t.UUTID == modelViewModel.UUT.UUTID);
            }
        }

        /// <summary>
        /// 复制万用表型号
        /// </summary>
        /// <param name="uut"></param>
        private void CopyMultimeterModel(DomainModel.UUT uut)
        {
            // A copy reuses the multimeter dialog in Create mode, seeded with the source model.
            OperatorMultimeterModelViewModel modelViewModel = new OperatorMultimeterModelViewModel(ItemOperationType.Create, uut);

            var result = _uiVisualizer.ShowDialog(modelViewModel.View, modelViewModel, this);
            if (result.HasValue && result.Value)
            {
                this.Refresh(modelViewModel.UUT.UUTID);
            }
        }

        /// <summary>
        /// 编辑万用表
        /// </summary>
        /// <param name="uut"></param>
        private void EditMultimeterModel(DomainModel.UUT uut)
        {
            // Editing uses the same dialog in Edit mode. A saved result reloads and selects the
            // edited model's ID.
            OperatorMultimeterModelViewModel modelViewModel = new OperatorMultimeterModelViewModel(ItemOperationType.Edit, uut);

            var result = _uiVisualizer.ShowDialog(modelViewModel.View, modelViewModel, this);
            if (result.HasValue && result.Value)
            {
                this.Refresh(modelViewModel.UUT.UUTID);
            }
        }

        #endregion
    }
}
