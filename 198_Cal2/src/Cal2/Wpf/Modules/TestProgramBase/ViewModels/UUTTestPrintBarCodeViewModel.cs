/*
 * Backs a dialog that lists UUTs for barcode printing, starting with every item checked. The OK
 * command is enabled only while at least one item is checked, and it is evaluated through
 * CanConfirm and UUTSelectedItems. Confirm and Cancel close the dialog with a true or false
 * result. Closing the window disposes the view model. The caller can read the checked items from
 * UUTSelectedItems.
 */
using System;
using Cal2.Core;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.UUTInfo;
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
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class UUTTestPrintBarCodeViewModel : ViewModel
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
        /// <summary>
        /// 确定命令
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        /// <summary>
        /// 取消命令
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }
        /// <summary>
        /// 窗口关闭命令
        /// </summary>
        public IDelegateCommand OnClosingWindowCommand { get; private set; }
        /// <summary>
        /// UUT类型
        /// </summary>
        private UUTType uUTType;

        private ObservableCollection<UUTBaseInfo> _PrintBarCodeUUTList;
        /// <summary>
        /// 打印条码UUT
        /// </summary>
        public ObservableCollection<UUTBaseInfo> PrintBarCodeUUTList
        {
            get { return _PrintBarCodeUUTList; }
            set
            {
                SetPropertyValue(ref _PrintBarCodeUUTList, value, () => PrintBarCodeUUTList);
            }
        }
        /// <summary>
        /// 当前页是否可以确定
        /// </summary>
        public bool CanConfirm
        {
            get
            {
                // When the list is empty, UUTSelectedItems is null, so the lifted comparison null
                // > 0 yields false rather than throwing. For example, with 3 items of which 1 is
                // unchecked, Count() gives 2, so the result is true.
                return UUTSelectedItems?.Count() > 0;
            }
        }
        /// <summary>
        /// 选中的UUT集合
        /// </summary>
        public IEnumerable<UUTBaseInfo> UUTSelectedItems
        {
            get
            {
                if (PrintBarCodeUUTList?.Count > 0)
                {
                    // Returns a deferred query, so each read re-filters the current IsChecked
                    // flags. Toggling a checkbox therefore changes the result without any extra
                    // bookkeeping.
                    return PrintBarCodeUUTList.Where(t => t.IsChecked);
                }
                return null;
            }
        }
        #endregion
        #region 方法
        private void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        private void Confirm()
        {
            this.RaiseCloseRequest(true);
        }
        /// <summary>
        /// 关闭时触发
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnClosingWindow(CancelEventArgs e)
        {
            // The view model is disposed before the close is allowed. Setting Cancel to false lets
            // the window close instead of blocking it.
            this.Dispose();
            e.Cancel = false;
        }
        #endregion

        #region 构造方法
        public UUTTestPrintBarCodeViewModel(IEnumerable<UUTBaseInfo> uUTBaseInfos, UUTType uUTType)
        {
            // Sets IsChecked on each item passed in before they are wrapped in the collection, so
            // the dialog opens with everything selected.
            uUTBaseInfos.ForEach(t => t.IsChecked = true);
            Title = $"{LanguageHelper.Instance.GetString("LANG_MODULE_UUT_PRINTQRCODE")} - {uUTType.Name}";
            this.uUTType = uUTType;
            OKCommand = new DelegateCommand(Confirm, () => CanConfirm);
            CancelCommand = new DelegateCommand(Cancel);
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
            PrintBarCodeUUTList = new ObservableCollection<UUTBaseInfo>(uUTBaseInfos);
        }
        #endregion
    }

}
