/*
 * Lets the user choose, from a tree of UUT types, which ones are left unchecked, and stores that
 * choice in the settings INI file under the "Auth" section. Initialize must run before the dialog
 * opens, because it builds the static tree that every instance shares and then unchecks the IDs
 * read from the "UnFollowFunction" key. Show opens the dialog through the resolved IUIVisualizer.
 * OK stays enabled only while at least one node is checked. Save writes the unchecked IDs back to
 * the file and also sets "EnabledFollowFunction" to "1", which is the value HasFollowFunction
 * tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Core.Services;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Business.ViewModels
{
    [Serializable]
    public class FollowFunctionViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        /// <summary>
        /// Recomputed on every query by walking the shared tree, so it is true as soon as at least
        /// one node is checked.
        /// </summary>
        public bool CanSave
        {
            get
            {
                List<string> checkedID = new List<string>();
                UUTTypeTreeViewHelper.GetIsCheckedUUTTypeIDList(UUTTypeNodeList, checkedID);
                return checkedID.Count > 0;
            }
        }

        #region//正在处理的工装类型
        /// <summary>
        /// Static, so all dialog instances read and edit the same tree; Initialize replaces it.
        /// </summary>
        static ObservableCollection<TreeViewNode> _UUTTypeNodeList;
        public static ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get
            {
                return _UUTTypeNodeList;
            }
            set
            {
                _UUTTypeNodeList = value;
            }
        }
        List<string> _SelectedUUTTypeIDs;
        public List<string> SelectedUUTTypeIDs
        {
            get
            {
                return _SelectedUUTTypeIDs;
            }
        }
        #endregion
        #region //构造函数&方法
        public FollowFunctionViewModel()
        {
            // The OK command asks CanSave each time it checks whether it may run.
            OKCommand = new DelegateCommand(Save, () => { return this.CanSave; });
            CancelCommand = new DelegateCommand(Cancel);
        }

        #region 初始化
        /// <summary>
        /// 初始化
        /// </summary>
        public static void Initialize()
        {
            // Order matters: the tree is rebuilt first, and only then are the stored IDs unchecked
            // on the new nodes.
            UUTTypeNodeList = UUTTypeTreeViewHelper.GetUUTTypeNodeList(UUTTypePermissionLevel.All, false);
            List<string> unFollowResourceIDs = GetUnFollowFunction();
            UUTTypeTreeViewHelper.SetIsUnCheckedUUTTypeIDList(UUTTypeNodeList, unFollowResourceIDs);
        }
        /// <summary>
        /// 获取不受控制项目
        /// </summary>
        public static List<string> GetUnFollowFunction()
        {
            string strUnFollowFunction = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Auth", "UnFollowFunction");
            // A missing or empty key yields null rather than an empty list, and Initialize passes
            // that null on unchanged.
            if (string.IsNullOrEmpty(strUnFollowFunction)) return null;
            // The value is split on commas with no trimming, so "a,b" gives ["a","b"] but "a, b"
            // gives ["a"," b"].
            return new List<string>(strUnFollowFunction.Split(','));
        }
        /// <summary>
        /// 是否开启工装款式功能
        /// </summary>
        public static bool HasFollowFunction
        {
            get
            {
                string strEnabledFollowFunction = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Auth", "EnabledFollowFunction");
                // Only the exact text "1" turns the feature on.
                return strEnabledFollowFunction.Equals("1");
            }
        }


        /// <summary>
        /// 弹出工装款式功能设置对话框
        /// </summary>
        public static bool Show(System.Windows.Window parentWnd)
        {
            FollowFunctionViewModel viewModel = new FollowFunctionViewModel();
            IUIVisualizer uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            bool? ret = uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_FollowFunctionView", viewModel, parentWnd);
            // A null dialog result counts as false, the same as Cancel.
            return ret.HasValue && ret.Value;
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            _SelectedUUTTypeIDs = new List<string>();
            // The IDs collected here are the unchecked ones, and they are what gets written as the
            // UnFollowFunction list.
            UUTTypeTreeViewHelper.GetIsUnCheckedUUTTypeIDList(UUTTypeNodeList, _SelectedUUTTypeIDs);
            // 选择的资源ID
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Auth", "UnFollowFunction", string.Join(",", SelectedUUTTypeIDs));
            // Any save also switches the feature on.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Auth", "EnabledFollowFunction", "1");

            // Closing with true makes Show return true.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel()
        {
            RaiseCloseRequest(false);
        }


        #endregion
        #endregion
    }
}
