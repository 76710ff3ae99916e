/*
 * Backs a dialog for choosing UUTs of one type from the stored test queue. Refresh reloads the
 * queue from MyUUTTestQueueDAO and restores the previous selection by UUTID, falling back to the
 * first row. It also resets the multi-selection to that single row. List selection events keep
 * UUTSelectedItems in sync, and Remove and Clear change the stored queue after a Yes answer and
 * then refresh. Confirm turns the selected rows into UUTBaseInfo objects in SelectedTodoUUTList
 * before closing with true. Barcode scans received while the queue view is active select the
 * scanned UUT and update the queue.
 */
using System;
using Cal2.Core;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.ComponentModel;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.MetrologyBase.Scanner;
using System.Linq;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class UUTTestQueueWindowViewModel : ViewModel
    {
        #region 属性

        private string _Title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue(ref _Title, value, () => Title);
            }
        }
        private string _ConfirmButtonInfo;
        /// <summary>
        /// 确定按钮文本
        /// </summary>
        public string ConfirmButtonInfo
        {
            get { return _ConfirmButtonInfo; }
            set
            {
                SetPropertyValue(ref _ConfirmButtonInfo, value, () => ConfirmButtonInfo);
            }
        }
        /// <summary>
        /// UUT SelectionChanged命令
        /// </summary>
        public IDelegateCommand UUTSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 确定命令
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        /// <summary>
        /// 取消命令
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }
        /// <summary>
        /// 删除To-doUUT命令
        /// </summary>
        public IDelegateCommand RemoveToDoUUTCommand { get; private set; }
        /// <summary>
        /// 清空To-doUUT命令
        /// </summary>
        public IDelegateCommand ClearToDoUUTCommand { get; private set; }
        /// <summary>
        /// 窗口关闭命令
        /// </summary>
        public IDelegateCommand OnClosingWindowCommand { get; private set; }
        /// <summary>
        /// UUT类型
        /// </summary>
        private UUTType uUTType;

        private ObservableCollection<MyUUTTestQueueView> _TodoUUTList;
        /// <summary>
        /// To-do UUT
        /// </summary>
        public ObservableCollection<MyUUTTestQueueView> TodoUUTList
        {
            get { return _TodoUUTList; }
            set
            {
                SetPropertyValue(ref _TodoUUTList, value, () => TodoUUTList);
            }
        }
        /// <summary>
        /// 当前页是否可以确定
        /// </summary>
        public bool CanConfirm
        {
            get
            {
                // This depends only on the single SelectedTodoUUT, not on UUTSelectedItems. OK,
                // Remove and Clear share this predicate, so all three stay disabled while nothing
                // has been selected, for example after loading an empty queue.
                return SelectedTodoUUT != null;
            }
        }
        /// <summary>
        /// 选中的UUT集合
        /// </summary>
        public ObservableCollection<MyUUTTestQueueView> UUTSelectedItems { get; set; }

        private MyUUTTestQueueView _SelectedTodoUUT;
        /// <summary>
        /// 选中的ToDoUUT
        /// </summary>
        public MyUUTTestQueueView SelectedTodoUUT
        {
            get { return _SelectedTodoUUT; }
            set
            {
                SetPropertyValue(ref _SelectedTodoUUT, value, () => SelectedTodoUUT);
            }
        }

        private ObservableCollection<UUTBaseInfo> _SelectedTodoUUTList;
        /// <summary>
        /// 选中的ToDoUUT
        /// </summary>
        public ObservableCollection<UUTBaseInfo> SelectedTodoUUTList
        {
            get { return _SelectedTodoUUTList; }
            set
            {
                SetPropertyValue(ref _SelectedTodoUUTList, value, () => SelectedTodoUUTList);
            }
        }
        #endregion
        #region 方法
        /// <summary>
        /// Only a Yes answer proceeds. The list is reloaded only when ClearAll reports success, and
        /// any exception is passed to ExceptionHelper instead of escaping the command.
        /// </summary>
        private void ClearToDoUUT()
        {
            try
            {
                var result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE"));
                if (result != System.Windows.MessageBoxResult.Yes)
                    return;
                var flag = MyUUTTestQueueDAO.ClearAll();
                if (flag)
                    Refresh();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void RemoveToDoUUT()
        {
            try
            {
                var result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE"));
                if (result != System.Windows.MessageBoxResult.Yes)
                    return;
                // This removes every row in the multi-selection UUTSelectedItems, not just
                // SelectedTodoUUT.
                var flag = MyUUTTestQueueDAO.RemoveItem(UUTSelectedItems);
                if (flag)
                    Refresh();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Refresh()
        {
            var selectedID = SelectedTodoUUT != null ? SelectedTodoUUT.UUTID : "";
            TodoUUTList = MyUUTTestQueueDAO.GetMyTestQueues(uUTType.UUTTypeID);
            SequencingService.SetCollectionSequence(TodoUUTList);
            if (TodoUUTList != null && TodoUUTList.Count > 0)
            {
                MyUUTTestQueueView model = null;
                if (!string.IsNullOrEmpty(selectedID))
                    model = TodoUUTList.FirstOrDefault(t => t.UUTID == selectedID);
                // For example, if UUT "A" was selected but no longer appears in the reloaded
                // queue, FirstOrDefault returns null and the first row is selected instead.
                SelectedTodoUUT = model == null ? TodoUUTList[0] : model;
                // Earlier multi-selection is discarded here. When the reloaded queue is empty,
                // this block is skipped, so SelectedTodoUUT and UUTSelectedItems keep their
                // previous values.
                UUTSelectedItems = new ObservableCollection<MyUUTTestQueueView> { SelectedTodoUUT };
            }
        }

        private void UUTSelectionChanged(SelectionChangedEventArgs e)
        {
            //同步选中的项
            foreach (MyUUTTestQueueView item in e.RemovedItems)
            {
                if (UUTSelectedItems.Contains(item))
                {
                    UUTSelectedItems.Remove(item);
                }
            }
            foreach (MyUUTTestQueueView item in e.AddedItems)
            {
                if (!UUTSelectedItems.Contains(item))
                {
                    UUTSelectedItems.Add(item);
                }
            }
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        private void Confirm()
        {
            try
            {
                // With nothing selected, an info message is shown and the dialog stays open. No
                // close result is raised.
                if (UUTSelectedItems == null || UUTSelectedItems.Count == 0)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SELECTUUTUNDERUNDO"));
                    return;
                }
                // The queue rows are resolved into full UUTBaseInfo records. This happens before
                // the true close request, so the result is already filled when the dialog closes.
                SelectedTodoUUTList = UUTDAO.GetUUTInfoList(UUTSelectedItems);
                this.RaiseCloseRequest(true);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// 关闭时触发
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnClosingWindow(CancelEventArgs e)
        {
            // The view model is disposed first. Setting Cancel to false then lets the window
            // close.
            this.Dispose();
            e.Cancel = false;
        }
        #endregion

        #region 构造方法
        public UUTTestQueueWindowViewModel(UUTType uUTType)
        {
            Title = $"{LanguageHelper.Instance.GetString("MODULE_MYUUTTESTQUEUE")} - {uUTType.Name}";
            this.uUTType = uUTType;
            ConfirmButtonInfo = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIRMSELECTION");
            UUTSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(UUTSelectionChanged);
            OKCommand = new DelegateCommand(Confirm, () => CanConfirm);
            CancelCommand = new DelegateCommand(Cancel);
            RemoveToDoUUTCommand = new DelegateCommand(RemoveToDoUUT, () => CanConfirm);
            ClearToDoUUTCommand = new DelegateCommand(ClearToDoUUT, () => CanConfirm);
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
            // This must run after uUTType is assigned because Refresh reads uUTType.UUTTypeID. The
            // initial load also sets the first selection.
            Refresh();
        }
        #endregion

        #region 消息

        /// <summary>
        /// The handler receives mediator messages keyed by this name. Its work is queued through
        /// DispatcherBeginInvoke because it replaces collections bound to the view.
        /// </summary>
        [MessageMediatorTargetAttribute("MODULE_BARCODE")]
        public void BarCode(BarCodeMessage barCodeMsg)
        {
            DispatcherBeginInvoke(() =>
            {
                try
                {
                    // Scans are ignored unless the queue view is the active module view. This
                    // keeps other screens' scans from changing this queue.
                    if (ModuleManager.Instance.CurrentModuleActivatedViewKey != "Cal2UI_TestProgram_UUTTestQueueView")
                        return;
                    var data = barCodeMsg.Message as BarCodeData;
                    // Only scans classified as UUT codes are processed here.
                    if (data.ScannerDataType != ScannerDataType.UUT)
                        return;
                    var uutViewList = UUTViewDAO.GetUUTByBarcodeData(data, null);
                    if (uutViewList == null || uutViewList.Count == 0)
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
                        return;
                    }
                    // When several UUTs match the barcode, only the first one is used.
                    var uutView = uutViewList[0];
                    // A UUT of a different type than this dialog's uUTType is rejected with an
                    // error.
                    if (uutView.UUTTypeID != uUTType.UUTTypeID)
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CODEISNOTRIGHT"));
                        return;
                    }
                    // The matching queue row, if any, is selected. Refresh later reads that
                    // selection's UUTID to keep it selected after reloading.
                    for (int i = 0; i < TodoUUTList.Count; i++)
                    {
                        if (TodoUUTList[i].UUTID == uutView.UUTID)
                        {
                            SelectedTodoUUT = TodoUUTList[i];
                            break;
                        }
                    }
                    // The scanned UUT is written to the stored queue. The list reloads only when
                    // the update reports success.
                    if (MyUUTTestQueueDAO.UpdateQueues(new ObservableCollection<UUTView> { uutView }))
                    {
                        Refresh();
                    }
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
