/*
 * Drives the data synchronisation tool window: the user picks UUT types in a tree, an optional
 * date range and what to synchronise, and DataSyncTool then runs on a background thread. OK asks
 * for confirmation with a count-down, then starts RunSyncTool on a new thread; IsWorking blocks a
 * second start while a run is active. RunSyncTool collects the checked type IDs, creates a fresh
 * DataSyncTool, relays its CurrentItem notifications into ProgressText, and on success writes a
 * system log entry and shows a message. Cancel aborts the running thread, or closes the window
 * when idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using System.Collections.ObjectModel;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using System.ComponentModel.Composition;
using System.Threading;
using Cal2.Wpf.ModuleBase.EmbedTools;
using System.Windows;
using Cal2.Core;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
namespace ACalSynchronousData
{
   
    /// <summary>
    /// NonShared makes MEF create a new instance for every import, so each opened tool starts with
    /// its own tree and options.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_ACalSynchronousData_ViewModel")]
    public class DataSyncToolHomePageViewModel : EmbedToolViewModel
    {
        #region fields
        /// <summary>
        /// Set and cleared only by RunSyncTool on the worker thread; it gates CanExecute and
        /// decides what Cancel does.
        /// </summary>
        private bool _IsWorking = false;
        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
        private List<UUTType> _CheckedUUTTypeList = null;
        private string _ProgressText;
        private DataSyncTool _SyncTool = null;
      
        private bool _IsEnableDateRange = false;
        private DateTime _DateOfStartTime;
        private DateTime _DateOfEndTime;

        private bool _IsSynchronizeFiledContent = true;
        private bool _IsSynchronizeCalResult = false;
        #endregion

        #region properties

        public override string View
        {
            // Key used to find the view; it matches the ExportUIVisualizer name on
            // DataSyncToolHomePageView.
            get { return "ACalSynchronousData.HomePageView"; }
        }

        /// <summary>
        /// Thread of the most recent Start; Abort acts on it.
        /// </summary>
        private Thread syncThread { get; set; }

        public bool IsWorking
        {
            get
            {
                return this._IsWorking;
            }
            set
            {
                SetPropertyValue(ref this._IsWorking, value, "IsWorking");
            }
        }    

        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get
            {
                return _UUTTypeNodeList;
            }
            set 
            {
                SetPropertyValue(ref _UUTTypeNodeList, value, "UUTTypeNodeList");
            }
        }

        public List<UUTType> CheckedUUTTypeList
        {
            get
            {
                return this._CheckedUUTTypeList;
            }
            set
            {
                SetPropertyValue(ref _CheckedUUTTypeList, value, () => this.CheckedUUTTypeList);
            }
        }


        #region OKCommand
        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }     

        /// <summary>
        /// Serves as the OK command's can-execute predicate: false while a run is active or when
        /// neither sync option is selected.
        /// </summary>
        public bool CanExecute
        {
            get
            {
                return !IsWorking && ValidInput;
            }
        }

        private bool ValidInput
        {
            get
            {
                if (IsWorking) return false;
                // At least one of the two sync options must be on.
                if (!IsSynchronizeFiledContent
                    && !IsSynchronizeCalResult) return false;
                return true;
            }
        }

        public string ProgressText
        {
            get
            {
                return _ProgressText;
            }
            set
            {
                SetPropertyValue(ref this._ProgressText, value, "ProgressText");
            }
        }

        /// <summary>
        /// Replaced with a new instance on every run, so progress counters start from zero.
        /// </summary>
        public DataSyncTool SyncTool
        {
            get
            {
                return _SyncTool;
            }
            set
            {
                SetPropertyValue(ref _SyncTool, value, "SyncTool");
            }
        }
        #endregion

        #region option of date range
        public bool IsEnableDateRange
        {
            get
            {
                return _IsEnableDateRange;
            }
            set
            {
                SetPropertyValue(ref this._IsEnableDateRange, value, () => this.IsEnableDateRange);
            }
        }


        public DateTime DateOfStartTime
        {
            get
            {
                return _DateOfStartTime;
            }
            set
            {
                SetPropertyValue(ref _DateOfStartTime, value, "DateOfStartTime");
            }
        }

        public DateTime DateOfEndTime
        {
            get
            {
                return _DateOfEndTime;
            }
            set
            {
                SetPropertyValue(ref _DateOfEndTime, value, "DateOfEndTime");
            }
        }
        #endregion

        #region option of synchronize type
        public bool IsSynchronizeFiledContent
        {
            get
            {
                return _IsSynchronizeFiledContent;
            }
            set
            {
                SetPropertyValue(ref _IsSynchronizeFiledContent, value, () => this.IsSynchronizeFiledContent);
                // Recalculation depends on field sync, so turning field sync off also turns
                // recalculation off.
                if (!value) IsSynchronizeCalResult = false;
            }
        }

        public bool IsSynchronizeCalResult
        {
            get
            {
                return _IsSynchronizeCalResult;
            }
            set
            {
                // Turning recalculation on needs the user's confirmation because stored results
                // may change; No or Cancel returns early, so the flag keeps its old value and no
                // change is raised.
                if (value)
                {
                    var ret = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                    "勾选后记录或证书的结果会被重新计算，这可能会导致与之前的计算结果存在差异！是否同步计算结果？");
                    if (ret == MessageBoxResult.No || ret == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }

                SetPropertyValue(ref _IsSynchronizeCalResult, value, () => this.IsSynchronizeCalResult);
                // The reverse rule: recalculation forces field sync on, so the two setters
                // together keep "recalculate implies field sync".
                if (value) IsSynchronizeFiledContent = true;
            }
        }
        #endregion

            #endregion
        #region methods
        public DataSyncToolHomePageViewModel()
        {
            // OK is enabled only while CanExecute is true.
            OKCommand = new DelegateCommand(Start, () => CanExecute);
            CancelCommand = new DelegateCommand(Cancel);

            //树形列表初始化
            UUTTypeNodeList = UUTTypeTreeViewHelper.GetUUTTypeNodeList(UUTTypePermissionLevel.PermissionNode);
            UUTTypeTreeViewHelper.ExpandAllNodes(UUTTypeNodeList);

            // Checks the root node by default; First() needs the tree to contain at least one
            // node.
            UUTTypeNodeList.First().IsChecked = true; //根节点默认被选中

            //日期范围初始化
            DateOfStartTime = new DateTime(2000, 1, 1);
            // Default range runs from 1 January 2000 up to today.
            DateOfEndTime = DateTime.Now;
           
        }

        public IDelegateCommand CancelCommand
        {
            get;
            private set;
        }
        private void Start()
        {
            // Confirmation with a 10-second count-down whose default is No; only an answer other
            // than No or Cancel goes on to start.
            var ret = ACalMessageBox.ShowQuestionWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_DATASYNCHRONOUNOTICETQ"),
                MessageBoxResult.No,  10);

            if (ret == MessageBoxResult.Cancel || ret == MessageBoxResult.No)
                return;

            // A run already in progress is not started again.
            if (IsWorking) return;
            syncThread = new Thread(RunSyncTool);
            // A background thread does not keep the process alive when the application exits.
            syncThread.IsBackground = true;
            // Applied before Start so that localized strings fetched on the worker use the
            // configured culture.
            LanguageHelper.Instance.SetNonUIThreadCulture(syncThread);
            syncThread.Start();
            
        }

        private void Cancel()
        {
            if (IsWorking)
            {
                Abort();
            }
            else
            {
                // When idle, Cancel closes the window with a false result through the dispatcher.
                DispatcherInvoke(() => this.RaiseCloseRequest(false));
            }
        }

        private void RunSyncTool()
        {
            PropertyObserver<DataSyncTool> observer = null;
            try
            {
                // Set on the worker thread; the finally block clears it on every exit path.
                IsWorking = true;

                List<long> uutTypeIDList = new List<long>();
                // Fills the list with the IDs of checked tree nodes; an empty list makes
                // DataSyncTool skip the type filter.
                UUTTypeTreeViewHelper.GetIsCheckedUUTTypeIDList(UUTTypeNodeList, uutTypeIDList);
                SyncTool = new DataSyncTool();
                observer = new PropertyObserver<DataSyncTool>(SyncTool);
                // DataSyncTool re-raises CurrentItem after each row, so this handler rebuilds
                // ProgressText per row as "heading : label", and the label already carries the
                // n/total counts.
                observer.RegisterHandler(t => t.CurrentItem, syscTool =>
                    {
                        ProgressText = string.Format("{0} : {1}",
                            SyncTool.CurrentItem, SyncTool.CurrentChildItemName,SyncTool.CurrentChildItemNum,SyncTool.CurrentChildItemCount);
                    });
                
                // The end date moves to midnight after the chosen day because DataSyncTool uses an
                // exclusive upper bound: an end of 5 March 14:30 becomes 6 March 00:00, so all of
                // 5 March is included.
                bool result = SyncTool.SynchronizeData(
                        uutTypeIDList,
                        IsSynchronizeFiledContent,
                        IsSynchronizeCalResult,
                        IsEnableDateRange,
                        DateOfStartTime,
                        DateOfEndTime.AddDays(1).Date);

                if (result)
                {
                    // Logged and announced only when both passes returned true; failures were
                    // already reported inside DataSyncTool.
                    AddSystemLog(uutTypeIDList,"LANG_SQLITEDB_IMPORT_SYNC_FIELDDATA");
                    DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION","LANG_MODULE_TOOLBOX_SYNCTOOL_DATASYNCHRONOUOK");
                        });
                }
                
            }
            catch (Exception ex)
            {
                // Exceptions escaping the run are logged, not shown.
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // Disposing the observer detaches the handler from the finished SyncTool.
                if (observer != null)
                {
                    observer.Dispose();
                }
                observer = null;
                // Runs after success, failure or abort alike, clearing progress and re-enabling
                // OK.
                ProgressText = "";
                IsWorking = false;
            }
        }

        private void Abort()
        {
            if (syncThread != null)
            {
                try
                {
                    // Abort raises ThreadAbortException on the worker, so its finally block still
                    // resets progress and IsWorking; an exception from Abort itself is ignored.
                    syncThread.Abort();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Writes one system log entry holding the current module name, the synchronised type names
        /// separated by spaces, and the localized operation text; does nothing when system logging
        /// is off.
        /// </summary>
        public void AddSystemLog(List<long> uutTypeIDList,string operationTypeResxName)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                string module = LanguageHelper.Instance.GetString(ModuleManager.Instance.CurrentModuleID);
                StringBuilder sbSourceUUTType=new StringBuilder();
                foreach (long uutTypeID in uutTypeIDList)
                {
                    // Each ID is narrowed to int for the type lookup.
                    sbSourceUUTType.Append(UUTTypeHelper.GetUUTType((int)uutTypeID).Name+"  ");
                }
                string operationType = LanguageHelper.Instance.GetString(operationTypeResxName);

                SystemLog log = SystemLog.CreateLog(module, sbSourceUUTType.ToString().Trim(), operationType, string.Empty, string.Empty);
                SystemLogDAO dao = new SystemLogDAO();
                dao.AddLog(log);
            }
        }
        #endregion
    }
}
