/*
 * Backs a window where the user finds UUTs and either returns them to the caller or adds them to
 * the test queue. UUTs can be found by a typed number (SearchNo), by the search flyout's
 * conditions (Search), or by a scanned barcode message (BarCode). Every search path rebuilds
 * UUTList and resets UUTSelectedItem and UUTSelectedItems. After that, the grid's selection
 * handler keeps UUTSelectedItems in step with the rows the user picks. OK turns that selection
 * into UUTBaseInfo objects and closes the window. AddUUTTestQueue sends the selection to
 * MyUUTTestQueueDAO and leaves the window open. When uUTType is set, it narrows the searches and
 * rejects scanned codes of any other type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Scanner;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    public class AddUUTTestQueueViewModel : ModuleViewModel
    {
        
        #region 字段

        private bool _IsShowServiceCondition = false;
        /// <summary>
        /// 是否显示安装日期和下次校准截至日期条件
        /// </summary>
        public bool IsShowServiceCondition
        {
            get { return _IsShowServiceCondition; }
            set { SetPropertyValue(ref  _IsShowServiceCondition, value, "IsShowServiceCondition"); }
        }

        private string _Title;

        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        private bool _IsConfirmSelection;

        public bool IsConfirmSelection
        {
            get { return _IsConfirmSelection; }
            set { SetPropertyValue(ref _IsConfirmSelection, value, "IsConfirmSelection"); }
        }

        /// <summary>
        /// Can-execute test for both OKCommand and AddUUTTestQueueCommand; it looks only at the
        /// single current row, not at UUTSelectedItems.
        /// </summary>
        public bool CanConfirm
        {
            get { return (UUTSelectedItem != null); }
        }

        private ObservableCollection<UUTView> _UUTList;

        public ObservableCollection<UUTView> UUTList
        {
            get { return _UUTList; }
            set { SetPropertyValue(ref _UUTList, value, "UUTList"); }
        }

        private UUTView _UUTSelectedItem;

        public UUTView UUTSelectedItem
        {
            get { return _UUTSelectedItem; }
            set { SetPropertyValue(ref _UUTSelectedItem, value, "UUTSelectedItem"); }
        }

        /// <summary>
        /// Replaced as a whole by the selection handler and after each search, never edited in
        /// place; the setter assigns the field directly instead of going through SetPropertyValue.
        /// </summary>
        private ObservableCollection<UUTView> _UUTSelectedItems;

        public ObservableCollection<UUTView> UUTSelectedItems
        {
            get { return _UUTSelectedItems; }
            set { _UUTSelectedItems = value; }
        }

        /// <summary>
        /// Number kinds offered for the typed-number lookup; SearchNo passes the chosen kind
        /// (NoSelectedItem) and the typed text (NoValue) to the query.
        /// </summary>
        private List<ScannerDataSubType> _NoList;

        public List<ScannerDataSubType> NoList
        {
            get { return _NoList; }
            set { SetPropertyValue(ref _NoList, value, "NoList"); }
        }

        private ScannerDataSubType _NoSelectedItem;

        public ScannerDataSubType NoSelectedItem
        {
            get { return _NoSelectedItem; }
            set { SetPropertyValue(ref _NoSelectedItem, value, "NoSelectedItem"); }
        }

        private string _NoValue;

        public string NoValue
        {
            get { return _NoValue; }
            set { SetPropertyValue(ref _NoValue, value, "NoValue"); }
        }

        /// <summary>
        /// Type the window is restricted to, or null for any type.
        /// </summary>
        private UUTType uUTType;

        /// <summary>
        /// Filled only by OK, for the caller to read after the window closes with true.
        /// </summary>
        private ObservableCollection<UUTBaseInfo> _SelectedTodoUUTList;

        public ObservableCollection<UUTBaseInfo> SelectedTodoUUTList
        {
            get { return _SelectedTodoUUTList; }
            set { SetPropertyValue(ref _SelectedTodoUUTList, value, "SelectedTodoUUTList"); }
        }
 

        private bool _OpenSearchFlyout;

        public bool OpenSearchFlyout
        {
            get { return _OpenSearchFlyout; }
            set { SetPropertyValue(ref _OpenSearchFlyout, value, "OpenSearchFlyout"); }
        }

        
 


        private UUTSearchViewModel _UUTSearchViewModel = new UUTSearchViewModel();
        public UUTSearchViewModel UUTSearchViewModel
        {
            get { return _UUTSearchViewModel; }
            set { SetPropertyValue(ref _UUTSearchViewModel, value, "UUTSearchViewModel"); }
        }
        #endregion


        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand AddUUTTestQueueCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }
        
        public IDelegateCommand SearchNoCommand { get; private set; }

        public IDelegateCommand UUTSelectionChangedCommand { get; private set; }

        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }

        public IDelegateCommand UUTSearchCommand { get; private set; }

        public IDelegateCommand UUTResetSearchCommand { get; private set; }


        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        public IDelegateCommand LoadedWindowCommand { get; private set; }

        public AddUUTTestQueueViewModel(UUTType uUTType,bool isConfirmSelection)
        {
            this.uUTType = uUTType;

            IsConfirmSelection = isConfirmSelection;
            // A null type shows the flyout's type picker and uses the bare search caption;
            // otherwise the type's name is appended to the title.
            if (uUTType == null)
            {
                UUTSearchViewModel.UUTTypeVisibility = true;
                Title =  LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UUTSEARCH");
            }
            else
                Title = string.Format("{0} - {1}", LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UUTSEARCH"), uUTType.Name);

            OKCommand = new DelegateCommand(OK, () => CanConfirm);

            CancelCommand = new DelegateCommand(Cancel);

            UUTSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(UUTSelectionChanged);

             
            AddUUTTestQueueCommand = new DelegateCommand(AddUUTTestQueue, () => CanConfirm);

            
            OpenSearchFlyoutCommand = new DelegateCommand(OpenSearchFlyoutMethod);

            UUTSearchCommand = new DelegateCommand<string>(Search);//按条件

            UUTResetSearchCommand = new DelegateCommand(ResetSearch);//重置

            SearchNoCommand = new DelegateCommand(SearchNo);//输入条码

            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);

            LoadedWindowCommand = new DelegateCommand(Window_Loaded);

            // The text-scanner subtypes are passed through GlobalParamDAO.GetAllNumber, whose
            // result replaces the list; the first entry is preselected when the list is not empty.
            NoList= ScannerDataSubType.GetTextScannerDataSubType();
            NoList = GlobalParamDAO.GetAllNumber(NoList);
            if (NoList!=null&&NoList.Count>0)
                NoSelectedItem = NoList[0];

            // True only when the product's company value is CompanyName.ServiceSpecific.
            IsShowServiceCondition = ACalProductInfo.Company == CompanyName.ServiceSpecific;

            // Leaves the flyout at its default conditions: date index 0 and a window from six
            // months ago to now.
            ResetSearch();
        }

        /// <summary>
        /// Runs the number search once the window has loaded, so the grid is filled without any
        /// input from the user.
        /// </summary>
        private void Window_Loaded()
        {
            SearchNo();
        }

        /// <summary>
        /// 确定选择多个UUT
        /// </summary>
        private void OK()
        {
            SelectedTodoUUTList = new ObservableCollection<UUTBaseInfo>();
            // The selected views are turned back into UUT entities; any entity for which
            // UUTBaseInfo.CreateInstance returns null is skipped, so the result can be shorter
            // than the selection.
            ObservableCollection<UUT> List = UUTViewDAO.GetUUTByUUTView(this.UUTSelectedItems);
            foreach(UUT item in List)
            {
                UUTBaseInfo info = UUTBaseInfo.CreateInstance(item);
                if (info != null)
                {
                    SelectedTodoUUTList.Add(info);
                }
            }
            this.RaiseCloseRequest(true);
        }


        /// <summary>
        /// 加到UUT队列窗口中
        /// </summary>
        public void AddUUTTestQueue()
        {
            try
            {
                // Does nothing when no rows are selected; otherwise the DAO's boolean result
                // chooses between the success and failure messages.
                if (UUTSelectedItems == null||UUTSelectedItems.Count==0) return;

                if (MyUUTTestQueueDAO.UpdateQueues(UUTSelectedItems))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_ADDTOUUTQUEUE_SUCCESS");
                }
                else
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_UUT_ADDTOUUTQUEUE_FAILED");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// UUT多选
        /// </summary>
        /// <param name="e"></param>
        private void UUTSelectionChanged(SelectionChangedEventArgs e)
        {
            // Rebuilt from the DataGrid's full SelectedItems on every change rather than from the
            // event's added or removed items, so it always mirrors the whole grid selection;
            // e.Source must be a DataGrid.
            UUTSelectedItems = new ObservableCollection<UUTView>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                UUTSelectedItems.Add((UUTView)(e.Source as DataGrid).SelectedItems[i]);
            }
        }
    
        private void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        private void SearchNo()
        {
            // The worker thread only sets the waiting flag and waits 400 ms; the query itself is
            // queued to the UI thread through DispatcherBeginInvoke, where UUTList is assigned.
            Thread th = new Thread(() =>
            {
                try
                {
                    IsWaittingStatus = true;
                    Thread.Sleep(400);
                    DispatcherBeginInvoke(() =>
                        {
                            UUTList = new ObservableCollection<UUTView>();
                            UUTList = UUTViewDAO.GetData(null, NoSelectedItem, NoValue, uUTType, new UUTView() { IsTemplate = false });
                            if (UUTList != null && UUTList.Count > 0)
                            {
                                UUTList = SequencingService.SetCollectionSequence(UUTList);
                                UUTSelectedItem = UUTList[0];
                            }
                            else
                                UUTSelectedItem = null;
                            // Always a one-element collection, holding null when nothing was
                            // found, so a new search drops any earlier multi-selection.
                            UUTSelectedItems = new ObservableCollection<UUTView>() { UUTSelectedItem };
                        });

                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            });
            // As a background thread it does not keep the process alive, and it gets the UI
            // language culture before it starts.
            th.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(th);
            th.Start();

        }


        /// <summary>
        /// Disposes the base view model and makes sure the close goes ahead.
        /// </summary>
        protected virtual void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            base.Dispose();
            e.Cancel = false;
        }

        public void OpenSearchFlyoutMethod()
        {
            // Toggles the flyout; only opening it calls the search view model's own open method.
            OpenSearchFlyout = !OpenSearchFlyout;
            if (OpenSearchFlyout)
            {
                UUTSearchViewModel.OpenSearchFlyoutMethod();
            }
        }

        public void Search()
        {
            try
            {
                Search("");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// selectedID picks which row becomes current after the search; an empty or unmatched ID
        /// falls back to the first row.
        /// </summary>
        public void Search(string selectedID)
        {
            string CalCondition = string.Empty;
            string ServiceCondition = string.Empty;
            // Both range strings are built only when a unit is chosen and both bounds are set,
            // otherwise they stay empty. With low 0, up 10 and unit V, CalCondition is "(0~10)V"
            // and ServiceCondition reverses the bounds to "(10~0)V".
            if (!string.IsNullOrEmpty(UUTSearchViewModel.UnitSelectedItem) && UUTSearchViewModel.RangeLow != null && UUTSearchViewModel.RangeUp != null)
            {
                CalCondition = string.Format("({0}~{1}){2}", UUTSearchViewModel.RangeLow, UUTSearchViewModel.RangeUp, UUTSearchViewModel.UnitSelectedItem);
                ServiceCondition = string.Format("({0}~{1}){2}", UUTSearchViewModel.RangeUp, UUTSearchViewModel.RangeLow, UUTSearchViewModel.UnitSelectedItem);
            }

            // A fixed type overrides whatever type the flyout holds, so the flyout cannot widen
            // the search.
            if (uUTType != null)
                UUTSearchViewModel.UUTTypeSelectedItem = uUTType;

                // The lower date is cut to midnight of its own day. The upper date is moved
                // forward a day and cut to midnight, so a top value of 14:20 on some day is passed
                // as 00:00 on the following day. The results are then filtered by the flyout's
                // category list.
                UUTList = UUTViewDAO.GetDataByCondition(null, UUTSearchViewModel.DateSelectedIndex,//入库日期
                                                                  UUTSearchViewModel.UUTTypeSelectedItem, //仪器类型
                                                            UUTSearchViewModel.CustomerText, //客户名称
                                                            UUTSearchViewModel.Name, //名称
                                                            UUTSearchViewModel.Model, //型号
                                                            UUTSearchViewModel.FactoryNo, //出厂编号
                                                            UUTSearchViewModel.SampleNo, //样本编号
                                                            UUTSearchViewModel.ConsignationNo, //委托编号
                                                            UUTSearchViewModel.ReserveNoOne, //备用1编号
                                                            UUTSearchViewModel.ReserveNoTwo, //备用2编号
                                                            CalCondition, //校准条件
                                                            ServiceCondition, //维护条件
                                                            UUTSearchViewModel.Operator, //保管人
                                                            UUTSearchViewModel.DatePickerLow.Date, //入库日期从
                                                            UUTSearchViewModel.DatePickerTop.AddDays(1).Date, //入库日期到
                                                            UUTSearchViewModel.IsOverdue, //校准已过期
                                                            UUTSearchViewModel.IsNullDueDate, //截止日期无
                                                            UUTSearchViewModel.CycleCalSelectedIndex,
                                                            UUTSearchViewModel.InstallLocation,
                                                            false);
                
                //筛选UUT类别
                UUTList = UUTViewDAO.FilterByUUTCategory(UUTList, UUTSearchViewModel.UUTCategoryList);

            if (UUTList != null && UUTList.Count > 0)
            {
                UUTList = SequencingService.SetCollectionSequence(UUTList);
                UUTView uutView = null;
                if (!string.IsNullOrEmpty(selectedID))
                    uutView = UUTList.FirstOrDefault(t => t.UUTID == selectedID);
                UUTSelectedItem = uutView == null ? UUTList[0] : uutView;
            }
            else
                UUTSelectedItem = null;

            UUTSelectedItems = new ObservableCollection<UUTView>() { UUTSelectedItem };
     
        }

        public void ResetSearch()
        {
            UUTSearchViewModel.ResetSearchCondition();
            UUTSearchViewModel.DateSelectedIndex = 0;
            // The default date window runs from six months before now up to now.
            UUTSearchViewModel.DatePickerTop = DateTime.Now;
            UUTSearchViewModel.DatePickerLow =  DateTime.Now.AddMonths(-6);
        }

        #region 消息处理

        /// <summary>
        /// Receives scanner messages published under MODULE_BARCODE; the work is marshalled onto
        /// the UI thread.
        /// </summary>
        [MessageMediatorTarget("MODULE_BARCODE")]
        public void BarCode(BarCodeMessage barCodeMsg)
        {
            DispatcherBeginInvoke(() =>
            {
                try
                {
                    // Ignored unless this window's view, under the key it is exported with, is the
                    // active one and the scanned data is of UUT type.
                    if (ModuleManager.Instance.CurrentModuleActivatedViewKey != "Cal2UI_TestProgram_AddUUTTestQueueView")
                        return;

                    BarCodeData barCode = barCodeMsg.Message as BarCodeData;
                    if (barCode.ScannerDataType != ScannerDataType.UUT)
                        return;

                    // The current rows are copied first, so they can be put back if the scan gives
                    // no usable match.
                    ObservableCollection<UUTView> oldUUTList = new ObservableCollection<UUTView>();
                    if (UUTList != null && UUTList.Count > 0)
                    {
                        foreach (UUTView view in UUTList)
                        {
                            oldUUTList.Add(view);
                        }
                    }

                    UUTList = new ObservableCollection<UUTView>();
                    var list = UUTViewDAO.GetUUTByBarcodeData(barCode);
                    if (list == null || list.Count == 0)
                    {
                        foreach (UUTView view in oldUUTList)
                        {
                            UUTList.Add(view);
                        }
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
                        return;
                    }

                    // Only the first match is used. If it is of the wrong type the earlier rows
                    // are put back before the method returns.
                    UUTView uut = list[0];
                    if (uUTType != null && uut.UUTTypeID != uUTType.UUTTypeID)
                    {
                        foreach (UUTView view in oldUUTList)
                        {
                            UUTList.Add(view);
                        }
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CODEISNOTRIGHT"));
                        return;
                    }
                    // The matched UUT goes first, followed by the earlier rows minus any with the
                    // same UUTID, so a rescan moves a row up instead of duplicating it. For
                    // example, rows A, B, C and a scan of B give B, A, C before resequencing.
                    UUTList.Add(uut);
                    if (oldUUTList != null && oldUUTList.Count > 0)
                    {
                        foreach (UUTView view in oldUUTList)
                        {
                            if (uut.UUTID != view.UUTID)
                            {
                                UUTList.Add(view);
                            }
                        }
                    }
                    UUTSelectedItem = uut;
                    // Resequencing runs after the selection is set, so the scanned UUT stays
                    // current.
                    UUTList = SequencingService.SetCollectionSequence(UUTList);
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
            });
        }

        #endregion


    }
}
