/*
 * Runs a data import between two database connections for one module, with progress text shown in
 * the view. The constructor stores the connections and module ID; the view's LoadedCommand then
 * starts Import on a new thread. Import creates the sync tool, watches its CurrentItem to refresh
 * ProgressText, and runs the one migration mapped to the module ID. When the migration finishes,
 * the view is asked to close with true; if it throws, it is asked to close with false.
 */
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.Wpf.Business.DataSync;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;

namespace Cal2.Wpf.Business.ViewModels
{
    public class ImportProgressShowViewModel : ViewModel
    {
        #region 变量定义
        private string _ProgressText;
        private ACalDataSyncTool _Tool;
        #endregion
        #region 命令定义
        public IDelegateCommand LoadedCommand { get; private set; }
        #endregion
        #region 属性定义
        public string Title { get; set; }

        public string SourceDbConnectString { get; set; }

        public string TargetDBConnectString { get; set; }

        public string ProgressText
        {
            get { return _ProgressText; }
            set { SetPropertyValue(ref _ProgressText, value, "ProgressText"); }
        }

        public ACalDataSyncTool Tool
        {
            get { return _Tool; }
            set { SetPropertyValue(ref _Tool, value, "Tool"); }
        }

        private string moduleID { get; set; }
        #endregion
        #region 构造函数
        public ImportProgressShowViewModel(string sourceDbConnectString, string targetDBConnectString, string moduleid)
        {
            Title = LanguageHelper.Instance.GetString("LANG_SQLITEDB_IMPORT_DATAFILE");
            LoadedCommand = new DelegateCommand(Loaded);
            SourceDbConnectString = sourceDbConnectString;
            TargetDBConnectString = targetDBConnectString;
            moduleID = moduleid;
            // The "calculating" text is shown until the tool first reports a CurrentItem.
            ProgressText = LanguageHelper.Instance.GetString("LANG_SQLITEDB_EXPORT_CALCULATING");
        }
        #endregion
        #region 方法定义
        /// <summary>
        /// 加载时执行
        /// </summary>
        private void Loaded()
        {
            // A separate thread keeps the migration from blocking the UI thread, which is why
            // Import must marshal UI work back through DispatcherInvoke.
            System.Threading.Thread th = new System.Threading.Thread(Import);
            th.Start();
        }
        /// <summary>
        /// 开始导入操作
        /// </summary>
        private void Import()
        {
            try
            {
                // The fourth argument is the negation of the network check, so it is true only for
                // a non-network login.
                Tool = new ACalDataSyncTool(this.SourceDbConnectString, this.TargetDBConnectString, true, !DataAccess.Cal2Context.IsLoginNetworkVersion());

                if (DataAccess.Cal2Context.IsLoginNetworkVersion())
                {
                    Tool.TargetDbConfiguration = DataAccess.Cal2Context.ServerConfiguration;
                }
                // Each time CurrentItem changes, ProgressText becomes "item : child", for example
                // "A : B" when CurrentItem is "A" and the child name is "B".
                PropertyObserver<ACalDataSyncTool> obtool = new PropertyObserver<ACalDataSyncTool>(Tool);
                obtool.RegisterHandler(t => t.CurrentItem, syncTool => { ProgressText = string.Format("{0} : {1}", Tool.CurrentItem, Tool.CurrntChildItemName); });

                // Each key must be distinct, because Add throws on a duplicate. Values may repeat,
                // so the DataCenter and TestCenter keys both run MigrateCalibrationData.
                Dictionary<string, Action> deletrgate = new Dictionary<string, Action>();
                deletrgate.Add("Module_UUT", Tool.MigrateDUT);
                deletrgate.Add("Module_ONLY_UUT", Tool.MigrateOnlyDUT);
                deletrgate.Add("MODULE_LABPROFILES_LABDEVICE", Tool.MigrateReferences);
                deletrgate.Add("Module_Class_DataCenter", Tool.MigrateCalibrationData);
                deletrgate.Add("Module_Class_CalCertificates", Tool.MigrateCertificateData);
                deletrgate.Add("Module_Class_Uncertainty", Tool.MigrateUncertaintyData);
                deletrgate.Add("Module_Uncertainty_Data", Tool.SyncUncertaintyRecord);
                deletrgate.Add("Module_Uncertainty_Model", Tool.SyncUncertaintyModel);
                deletrgate.Add("Module_Uncertainty_Component", Tool.SyncUncertaintyComponent);
                deletrgate.Add("Module_Class_TestCenter", Tool.MigrateCalibrationData);

                // An unknown module ID ends Import here, without any migration.
                if (!deletrgate.ContainsKey(this.moduleID)) return;
                deletrgate[this.moduleID]();

                this.DispatcherInvoke(() => { this.RaiseCloseRequest(true); });
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                // The exception is logged first, and the close request with false is then sent to
                // the UI thread.
                this.DispatcherInvoke(() => { this.RaiseCloseRequest(false); });
            }
        }
        #endregion 方法定义
    }
}
