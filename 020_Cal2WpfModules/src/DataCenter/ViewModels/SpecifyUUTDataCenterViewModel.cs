/*
 * Opens the data center for a single UUT type, in a window with a close button. Only when a tree
 * node for that type exists does the constructor set the title, initialize the base view model
 * with the current module and select and expand that node. SetAuthoritys and RefreshToolBar then
 * hide creation, copy, calibration and UUT-type search controls and turn on upload mode. When the
 * window closes, the current page size is saved back to the paging settings.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels
{
    public class SpecifyUUTDataCenterViewModel : DataCenterViewModel
    {
        public IDelegateCommand OnWindowClosedCommand { get; }
        #region Constructor
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }
        private string _Title;

        public SpecifyUUTDataCenterViewModel(UUTType uutType)
        {
            IsSpecifyUUTDataCenter = true;
            IsShowClose = true;
            OnWindowClosedCommand = new DelegateCommand(OnWindowClosed);
            // Only the first node with the given type ID is used; when none is found, the title
            // stays unset and Initialize is not called here.
            TreeViewNode selectedUUTTypeNode = UUTTypeTreeViewHelper.GetFirstUUTTypeNode(UUTTypeNodeList, uutType.UUTTypeID);
            if (selectedUUTTypeNode != null)
            {
                Title = LanguageHelper.Instance.GetString("MODULE_CLASS_DATACENTER") + " - " + LanguageHelper.Instance.GetString(uutType.ResxName);
                #region Initializes parameters
                ModuleInfo moduleInfo = ModuleManager.Instance.GetModuleInfo(ModuleManager.Instance.CurrentModuleID);
                Initialize(System.Windows.Application.Current as IApp, moduleInfo);
                SelectedUUTTypeNode = selectedUUTTypeNode;
                SelectedUUTTypeNode.SelectAndExpand();
                #endregion Initializes parameters
            }
            // Applied whether or not a node was found.
            IsShowToolbarOfStartCalibration = false;

        }

        #endregion Constructor
        #region Initializes module
        public override void Initialize(IApp app, ModuleInfo moduleInfo)
        {
            base.Initialize(app, moduleInfo);
        }
        #endregion Initializes module

        #region Set authoritys
        public override void SetAuthoritys()
        {
            base.SetAuthoritys();
            #region Show button in Header
            IsShowNew = false;
            IsSupportCopy = false;
            IsShowStartCalibration = false;
            IsShowUUTTypeSearchCondition = false;
            #endregion Show button in Header

            #region Show button in ToolBar of the control
            IsUploadMode = true;
            #endregion Show button in ToolBar of the control
        }

        /// <summary>
        /// Refreshes the tool bar.
        /// </summary>
        public override void RefreshToolBar()
        {
            base.RefreshToolBar();
            // Copy is turned off again after the base refresh, so it stays off after every
            // refresh.
            IsSupportCopy = false;
        }
        #endregion Set authoritys

        #region Events

        private void OnWindowClosed()
        {
            // The stored config under this property's key takes the current page size; PagingInfo
            // is then registered under its own key, and all paging settings are written to the INI
            // file.
            string key = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => PagingInfo);
            PagingConfig pagingConfig = PagingConfigManager.Instance.GetPagingConfig(key);
            pagingConfig.ItemsCountPerPage = _PagingInfo.ItemsCountPerPage;
            PagingConfigManager.Instance.Register(PagingInfo.Key, PagingInfo);//分页设置放到对应的数据类行中
            PagingConfigManager.Instance.SaveToIni();
        }

        #endregion Events
    }
}
