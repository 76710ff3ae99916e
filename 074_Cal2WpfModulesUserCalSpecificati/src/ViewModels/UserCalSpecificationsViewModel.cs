/*
 * View model for the user calibration specification list: it loads the user-defined UUT
 * configurations on a worker thread, orders them by sequence number and exposes them as a view
 * grouped by classification name for the grid. Selection flows in two ways:
 * SelectedUUTConfiguration drives editing, navigation and the Edit/Delete command gates, while
 * UUTConfigurationSelectedItems, filled by the grid's selection-changed command, drives deletion.
 * New and Edit open a dialog and reload through Refresh when it returns true. Delete only flags
 * records with IsDelete and saves them. Other commands switch menus, navigate to the profile and
 * template modules, export the system templates and import certificate templates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUTProfiles.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using MessageBoxButton = Cal2.Wpf.ModuleBase.ACalMessageBoxButton;

namespace Cal2.Wpf.Modules.UserCalSpecifications.ViewModels
{
    using Environment = System.Environment;
    /// <summary>
    /// 用户校准规范模块的ViewModel类。
    /// </summary>
    [ExportViewModel("Cal2ModuleUserCalSpecificationsVM")]
    public class UserCalSpecificationsViewModel : ModuleBase.ModuleViewModel
    {
        #region InjectionProperty

        /// <summary>
        /// UI展示器对象实例。
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #region 自动导航

        /// <summary>
        /// 模块之间切换的帮助类。
        /// </summary>
        private QuickModuleNavigator quickModuleNavigator = null;

        #endregion 自动导航

        #endregion InjectionProperty

        #region Command

        /// <summary>
        /// 刷新UUTCalibrationItem。
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }

        /// <summary>
        /// 新建UUTCalibrationItem。
        /// </summary>
        public IDelegateCommand NewCommand { get; private set; }

        /// <summary>
        /// 编辑UUTCalibrationItem。
        /// </summary>
        public IDelegateCommand EditCommand { get; private set; }

        /// <summary>
        /// 删除UUTCalibrationItem。
        /// </summary>
        public IDelegateCommand DeleteCommand { get; private set; }

        /// <summary>
        /// 双击打开下载条目点击相应的动作。
        /// </summary>
        public IDelegateCommand DoubleEditCommand { get; private set; }

        /// <summary>
        /// 配置方案命令。
        /// </summary>
        public IDelegateCommand ConfigurationProfileCommand { get; private set; }

        /// <summary>
        /// 设置默认校准规范命令。
        /// </summary>
        public IDelegateCommand GoToSetDefaultCalibrationProfileCommand { get; private set; }

        /// <summary>
        /// 设置校准项目配置方案命令。
        /// </summary>
        public IDelegateCommand GoToSetCalibrationItemProfileCommand { get; private set; }

        /// <summary>
        /// 跳转到用户模版中心命令。
        /// </summary>
        public IDelegateCommand GoToUserTemplateCenterCommand { get; private set; }

        /// <summary>
        /// 用戶模板命令。
        /// </summary>
        public IDelegateCommand UserTemplatesCommand { get; private set; }

        /// <summary>
        /// 导出系统模板
        /// </summary>
        public IDelegateCommand ExportSystemTemplateCommand { get; private set; }

        /// <summary>
        /// 导入证书主体模板
        /// </summary>
        public IDelegateCommand ImportCertificateBodyTemplateCommand { get; private set; }

        /// <summary>
        /// 导入证书封面模板
        /// </summary>
        public IDelegateCommand ImportCertificateCoverTemplateCommand { get; private set; }

        /// <summary>
        /// 帮助命令。
        /// </summary>
        public IDelegateCommand HelpCommand { get; private set; }

        /// <summary>
        /// 修改模板帮助Word文档命令。
        /// </summary>
        public IDelegateCommand OpenTemplatesModifyHelperFileCommand { get; private set; }

        /// <summary>
        /// Listview选择发生变化时发生。
        /// </summary>
        public IDelegateCommand ConfigurationSelectionChangedCommand { get; private set; }

        #endregion Command

        #region Constructor

        /// <summary>
        /// 构造函数。
        /// </summary>
        public UserCalSpecificationsViewModel()
        {
            // Edit and Delete are gated by CanEdit, which looks only at SelectedUUTConfiguration,
            // although Delete itself works on UUTConfigurationSelectedItems.
            RefreshCommand = new DelegateCommand(Refresh);
            NewCommand = new DelegateCommand(New);
            EditCommand = new DelegateCommand(Edit, () => CanEdit);
            DeleteCommand = new DelegateCommand(Delete, () => CanEdit);
            // Bound to the grid's double click; the event args are needed to inspect what the
            // mouse is over and to mark the event handled.
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            ConfigurationProfileCommand = new DelegateCommand(ConfigurationProfile);
            GoToSetDefaultCalibrationProfileCommand = new DelegateCommand(GoToSetDefaultCalibrationProfile);
            GoToSetCalibrationItemProfileCommand = new DelegateCommand(GoToSetCalibrationItemProfile);
            GoToUserTemplateCenterCommand = new DelegateCommand(GoToUserTemplateCenter);
            UserTemplatesCommand = new DelegateCommand(UserTemplates);
            ExportSystemTemplateCommand = new DelegateCommand(ExportSystemTemplate);
            ImportCertificateBodyTemplateCommand = new DelegateCommand(ImportCertificateBodyTemplate);
            ImportCertificateCoverTemplateCommand = new DelegateCommand(ImportCertificateCoverTemplate);
            HelpCommand = new DelegateCommand(Help);
            OpenTemplatesModifyHelperFileCommand = new DelegateCommand(OpenTemplatesModifyHelperFile);
            // Takes the DataGrid selection-changed args so the full multi-selection can be copied
            // into UUTConfigurationSelectedItems.
            ConfigurationSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(ConfigurationSelectionChanged);

            // The template tree is built before Refresh starts its worker, and the navigator is
            // created before any navigation command can run. Refresh comes last, after every
            // command and helper it may touch exists.
            UserTemplateTypeNodeList = GetUserTemplateTypeNodeList();
            //自动导航
            quickModuleNavigator = new QuickModuleNavigator();
            // Returns at once; the list is filled later on a background thread, so the properties
            // are still null right after construction.
            Refresh();
        }

        #endregion Constructor

        #region Method

        /// <summary>
        /// 用户操作系统日志对象(添加)。
        /// </summary>
        /// <param name="operationTypeResxName">操作类型资源Key。</param>
        /// <param name="solutionCodeTemp">方案ID。</param>
        public void AddSystemLog(string operationTypeResxName, string solutionCodeTemp)
        {
            // Nothing is written unless system logging is switched on globally; the comparison
            // with true is the same as testing the flag.
            if (GlobalParam.Instance.IsRecordSystemLog == true)
            {
                // This instance is replaced by the result of SystemLog.CreateLog below, so only
                // the factory's object is saved.
                SystemLog log = new SystemLog();
                string operationClass = LanguageHelper.Instance.GetString("MODULE_CLASS_SETTINGS");
                string operationCategory = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_LABDEVICESOLUTION");
                string operationType = LanguageHelper.Instance.GetString(operationTypeResxName);
                // The object text joins the localized label and the code in brackets, e.g. code
                // S01 gives the label, a colon, three spaces and "[S01]".
                string operationObject = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_SOLUTIONSNO") + ":" + "   [" + solutionCodeTemp + "]";
                // The reason is left empty, because these operations do not ask the user for one.
                string reason = "";
                log = SystemLog.CreateLog(operationClass, operationCategory, operationType, operationObject, reason);
                //操作日志写入数据库
                SystemLogDAO systemLogDAO = new SystemLogDAO();
                systemLogDAO.AddLog(log);
            }
        }

        #region command

        /// <summary>
        /// 刷新UUTCalibrationItem。
        /// </summary>
        private void Refresh()
        {
            // Loading runs on a new thread so the database read does not block the UI. Anything
            // bound to a view object is built later inside DispatcherInvoke.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // Raises the busy state for the view while loading. The finally block clears
                    // it whether the load succeeds or throws.
                    IsWaittingStatus = true;
                    // The cache is cleared before the read so that the following
                    // GetAllUserDefinitionProfiles call does not return the entries cached before
                    // an edit or delete.
                    UUTProfileDAO.ClearUUTConfigurationsCache();
                    UUTConfigurationList = UUTProfileDAO.GetAllUserDefinitionProfiles();

                    // Sequence numbers are assigned on the fetched collection before it is sorted
                    // by SequenceNumber below.
                    SequencingService.SetCollectionSequence(UUTConfigurationList);

                    // The selection is taken from the list as SequencingService leaves it, before
                    // the reorder, and only when at least one profile exists.
                    if (UUTConfigurationList != null && UUTConfigurationList.Count > 0)
                        SelectedUUTConfiguration = UUTConfigurationList[0];
                    // A new collection is built instead of sorting in place, which replaces the
                    // bound list and raises its change notification again.
                    UUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTConfigurationList.OrderBy(t => t.SequenceNumber).ToList()); //默认配置设置在头部显示

                    // The collection view and the other module's refresh must be created on the UI
                    // thread, so this part is marshalled through the dispatcher.
                    this.DispatcherInvoke(() =>
                    {
                        //刷新校准规范方案界面对象。
                        if (MyProfileSettingsViewModel.Instance != null)
                            MyProfileSettingsViewModel.Instance.Refresh();

                        // A new ListCollectionView wraps the sorted list on each refresh. Grouping
                        // and the current position therefore start fresh each time.
                        GroupedUUTConfigurationList = new ListCollectionView(UUTConfigurationList);
                        // A new ListCollectionView makes its first item current; moving to -1
                        // leaves the view with no current item.
                        GroupedUUTConfigurationList.MoveCurrentToPosition(-1);
                        // Groups by the nested property path, so profiles sharing a classification
                        // name appear under one group header in the order of the sorted list.
                        GroupedUUTConfigurationList.GroupDescriptions.Add(new PropertyGroupDescription("CurrentUUTClassification.Name"));
                    });
                }
                catch (Exception ex)
                {
                    // Any failure in loading or in building the view is passed to the common
                    // handler, and the thread then ends without updating the list.
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            }));
            // As a background thread, it does not keep the process alive if the application closes
            // during a load.
            thread.IsBackground = true;
            // The culture is set on the thread object before Start, the only point where it can be
            // set for the worker before its code runs.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        /// <summary>
        /// 新建UUTCalibrationItem。
        /// </summary>
        private void New()
        {
            try
            {
                // The parameterless constructor puts the shared dialog into create mode; Edit
                // passes an existing profile instead.
                NewUserCalSpecificationViewModel vm = new NewUserCalSpecificationViewModel();
                // ShowDialog returns a nullable bool, and only an explicit true reloads the list;
                // false or null leave it as it is.
                bool? result = _uiVisualizer.ShowDialog("Module_NewUserCalSpecification", vm);
                if (result.HasValue && result.Value == true)
                {
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 编辑UUTCalibrationItem。
        /// </summary>
        private void Edit()
        {
            try
            {
                // DoubleEdit checks the selection too, but the command itself can be run with
                // nothing selected, so it returns here without opening a dialog.
                if (SelectedUUTConfiguration == null) return;
                // The profile is loaded from UUTProfileDAO by ID rather than passing the grid
                // item, so the dialog gets the profile as the DAO returns it.
                UUTConfiguration uutConfig = UUTProfileDAO.GetUUTProfile(SelectedUUTConfiguration.ID);
                NewUserCalSpecificationViewModel vm = new NewUserCalSpecificationViewModel(uutConfig);
                bool? result = _uiVisualizer.ShowDialog("Module_NewUserCalSpecification", vm);
                if (result.HasValue && result.Value == true)
                {
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 删除UUTCalibrationItem。
        /// </summary>
        private void Delete()
        {
            try
            {
                // Uses the multi-selection collected by ConfigurationSelectionChanged, not
                // SelectedUUTConfiguration.
                if (UUTConfigurationSelectedItems == null || UUTConfigurationSelectedItems.Count == 0) return;

                // Selected profiles are split into three lists: default configurations, which are
                // kept, profiles to delete, and the industry norms of those profiles, which are
                // deleted along with them.
                ObservableCollection<UUTConfiguration> configurationsDeleteNot = new ObservableCollection<UUTConfiguration>();
                ObservableCollection<UUTConfiguration> configurationsDelete = new ObservableCollection<UUTConfiguration>();
                ObservableCollection<IndustryNorm> deleteIndustryNorms = new ObservableCollection<IndustryNorm>();

                foreach (UUTConfiguration uutConfig in UUTConfigurationSelectedItems)
                {
                    // A default configuration is never flagged for deletion. It is only collected
                    // so the user can be told afterwards.
                    if (uutConfig.IsDefaultConfiguration)
                        configurationsDeleteNot.Add(uutConfig);
                    else
                    {
                        deleteIndustryNorms.AddRange(uutConfig.IndustryNorms);
                        configurationsDelete.Add(uutConfig);
                    }
                }

                // Confirmation is asked only after the split. A No answer returns before any flag
                // is set, so nothing is changed.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes)
                    return;

                // Deletion is a soft delete: the IsDelete flag is set and the records are saved
                // through Update. ToList is used to get ForEach, which ObservableCollection lacks.
                configurationsDelete.ToList().ForEach(t => t.IsDelete = true);
                deleteIndustryNorms.ToList().ForEach(t => t.IsDelete = true);
                UUTProfileDAO.Update(configurationsDelete);
                // Profiles are saved before their norms. An exception in either call skips the
                // messages and the refresh and goes to the handler.
                IndustryNormDAO.Update(deleteIndustryNorms);

                //验证是否默认方案被删除。
                if (configurationsDeleteNot.Count != 0)
                {
                    // With exactly one default configuration, msg stays a single line break. With
                    // two or more, each name is added on its own line after a marker character,
                    // e.g. D1 and D2 give a break, then D1, then D2.
                    string msg = Environment.NewLine;
                    if (configurationsDeleteNot.Count > 1)
                        configurationsDeleteNot.ToList().ForEach(t => msg += string.Format("{0}{1}{2}", "ꔷ ", t.Name, Environment.NewLine));
                    // Two custom buttons: OK just closes the box, while the default Yes button
                    // opens the default profile settings.
                    MessageBoxButton buttonGoTo = new MessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_OK"), ClickResult = MessageBoxResult.OK };
                    MessageBoxButton buttonServiceSettings = new MessageBoxButton() { Content = LanguageHelper.Instance.GetString("LANG_MODULE_USERCONFIGURATION_DEFAULTNORMIDENTIFICATION"), ClickResult = MessageBoxResult.Yes, IsDefault = true };
                    MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USERCONFIGURATION_DELETEDEFAULTUUTCONFIGURATIONTIP"), msg),
                                                                            new List<MessageBoxButton>() { buttonGoTo, buttonServiceSettings }, MessageBoxResult.OK);//弹出提示对话框
                    // Choosing the settings button navigates away and returns without Refresh, so
                    // this list is reloaded only when the user stays here.
                    if (result == MessageBoxResult.Yes)
                    {
                        //自动导航
                        GoToSetDefaultCalibrationProfile();
                        return;
                    }
                }

                // Reached when no defaults were selected or the user pressed OK, so the deleted
                // profiles disappear from the grid.
                Refresh();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 双击打开下载条目点击相应的动作。
        /// </summary>
        /// <param name="e"></param>
        private void DoubleEdit(MouseButtonEventArgs e)
        {
            //解决拖拽右边最大化按钮空白处还会触发事件以及点击datagridHeader表头还会触发事件
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                // Double clicks on the scroll area or a column header are swallowed here, so they
                // never open the editor.
                e.Handled = true;
                return;
            }

            // The double click opens the editor only when a row is selected, and the event is
            // marked handled only in that case.
            if (SelectedUUTConfiguration != null)
            {
                //编辑配置方案。
                Edit();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 配置方案。
        /// </summary>
        private void ConfigurationProfile()
        {
            // Only sets the flag; the view shows the profile menu from it.
            this.IsShowCalProfileMenu = true;
        }

        /// <summary>
        /// 跳转到用户模版中心。
        /// </summary>
        private void GoToUserTemplateCenter()
        {
            //自动导航
            quickModuleNavigator.NavigateToUserTemplateCenter();
            // The template center's list is refreshed only if that view model already has an
            // instance after navigation.
            if (CustomTemplateViewModel.Instance != null)
            {
                CustomTemplateViewModel.Instance.RefreshUserTemplateList();
            }
        }

        /// <summary>
        /// 设置默认校准规范 。
        /// </summary>
        private void GoToSetDefaultCalibrationProfile()
        {
            //自动导航
            quickModuleNavigator.NavigateToUUTConfigurationProfiles();
            if (MyProfileSettingsViewModel.Instance != null)
            {
                // Tab 0 is the one that shows default profiles. Setting it before the selection
                // puts the matched profile on the visible tab.
                MyProfileSettingsViewModel.Instance.TabControlIndex = 0;
                //选中
                if (this.SelectedUUTConfiguration != null)
                    MyProfileSettingsViewModel.Instance.SelectedUUTConfiguration = MyProfileSettingsViewModel.Instance.UUTConfigurationList.Where(t => t.ID == this.SelectedUUTConfiguration.ID).FirstOrDefault();
            }
        }

        /// <summary>
        /// 设置校准项目配置方案。
        /// </summary>
        private void GoToSetCalibrationItemProfile()
        {
            //自动导航
            quickModuleNavigator.NavigateToUUTConfigurationProfiles();

            if (MyProfileSettingsViewModel.Instance != null)
            {
                // Tab 1 holds calibration item profiles, and the match is searched in its
                // JJGUUTConfigurationList rather than UUTConfigurationList.
                MyProfileSettingsViewModel.Instance.TabControlIndex = 1;
                //选中
                if (this.SelectedUUTConfiguration != null)
                    MyProfileSettingsViewModel.Instance.UUTConfigurationSelectedItem = MyProfileSettingsViewModel.Instance.JJGUUTConfigurationList.Where(t => t.ID == this.SelectedUUTConfiguration.ID).FirstOrDefault();
            }
        }

        /// <summary>
        /// 获取用户模板类型节点根集合
        /// </summary>
        /// <returns></returns>
        private List<TemplateTypeTreeviewNode> GetUserTemplateTypeNodeList()
        {
            // The loaded tree is returned as a one-element list, so the root itself can be the
            // single top node of a bound tree view.
            List<TemplateTypeTreeviewNode> nodeList = new List<TemplateTypeTreeviewNode>();
            // The static flag is set just before the reload, so that the load runs with the
            // current uncertainty settings: the new system must be enabled and the trial level
            // must equal 1.
            TemplateTypeManager.IsShowUncertainty = GlobalParam.Instance.IsEnableNewUncertaintySystem && GlobalParam.GetTrialUncertaintyLevel() == 1;
            // reload: true asks the manager to build the tree again instead of reusing an earlier
            // load.
            TemplateTypeTreeviewNode rootNode = TemplateTypeManager.LoadUserTemplateTypeTree(reload: true);
            nodeList.Add(rootNode);

            return nodeList;
        }

        /// <summary>
        /// 模版
        /// </summary>
        private void UserTemplates()
        {
            // Only sets the flag; the view opens the template menu from it.
            IsShowUserTemplateMenu = true;
        }

        /// <summary>
        /// 导出系统模板
        /// </summary>
        private void ExportSystemTemplate()
        {
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            folderDialog.ShowNewFolderButton = true;
            folderDialog.Description = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_GUIDE_EXPORTSYSTEMTEMPLATE");
            // Only Cancel stops the export; the path chosen in any other case is used.
            if (folderDialog.ShowDialog() == DialogResult.Cancel)
                return;

            //系统自带模板nodeList
            TemplateTypeManager.IsShowUncertainty = GlobalParam.Instance.IsEnableNewUncertaintySystem && GlobalParam.GetTrialUncertaintyLevel() == 1;
            TemplateTypeTreeviewNode systemRootNode = TemplateTypeManager.LoadUserTemplateTypeTree(reload: true);
            // The first child of the reloaded root is taken as the system template branch, and
            // only that branch is exported.
            TemplateTypeTreeviewNode systemTemplateNode = systemRootNode.Nodes[0] as TemplateTypeTreeviewNode;
            TemplateTypeHelper.ExportSystemTemplateFiles(systemTemplateNode, folderDialog.SelectedPath);

            //打开指定目录
            Process.Start(folderDialog.SelectedPath);
        }

        /// <summary>
        /// 导入证书主体模板
        /// </summary>
        private void ImportCertificateBodyTemplate()
        {
            ImportCertificateBodyTemplateViewModel vm = new ImportCertificateBodyTemplateViewModel();
            // The dialog gets the tree built in the constructor, not a fresh load, so it shows the
            // template types as they were then.
            vm.Initialize(UserTemplateTypeNodeList);

            // On true, the dialog's ImportSuccessfulFiles is shown; false or null return without
            // any message.
            bool? result = _uiVisualizer.ShowDialog("Cal2ModuleImportCertificateBodyTemplateView", vm);

            if (!result.HasValue || !result.Value)
                return;

            // Only successes are reported, because the failure list is passed as null.
            ShowImportResultDialog(vm.ImportSuccessfulFiles, null);


        }

        /// <summary>
        /// 导入证书封面模板
        /// </summary>
        private void ImportCertificateCoverTemplate()
        {
            ImportCertificateCoverTemplateViewModel vm = new ImportCertificateCoverTemplateViewModel();
            // Uses the same cached template tree as the body import. The view can hide this
            // command through IsShowImportCertificateCoverMenuItem.
            vm.Initialize(UserTemplateTypeNodeList);

            bool? result = _uiVisualizer.ShowDialog("Cal2ModuleImportCertificateCoverTemplateView", vm);

            if (!result.HasValue || !result.Value)
                return;

            // As for the body import, only successful files are listed.
            ShowImportResultDialog(vm.ImportSuccessfulFiles, null);
        }

        /// <summary>
        /// 帮助
        /// </summary>
        private void Help()
        {
            // Each call flips the flag, so the same command both opens and closes the help menu.
            IsShowHelp = !IsShowHelp;
        }

        /// <summary>
        /// 打开模板帮助文件
        /// </summary>
        private void OpenTemplatesModifyHelperFile()
        {
            OpenCustomTemplateHelpFileHelper.OpenCustomTemplateHelpFile();
        }

        /// <summary>
        /// 显示导入的结果
        /// </summary>
        /// <param name="importSuccessfulFiles"></param>
        /// <param name="importFaildFiles"></param>
        private void ShowImportResultDialog(List<DocumentData> importSuccessfulFiles, List<DocumentData> importFaildFiles)
        {
            // The text starts with a completion line, and each non-empty list adds a count line
            // followed by one file name per line. For example, two successes a and b give the
            // header, the count line formatted with 2, then a and b.
            StringBuilder resultInfo = new StringBuilder();
            resultInfo.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_IMPORTCOMPLETE"));
            //导入成功文件
            if (importSuccessfulFiles != null && importSuccessfulFiles.Count > 0)
            {
                string successInfo = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_SUCCESSCOUNT"), importSuccessfulFiles.Count);
                resultInfo.AppendLine(successInfo);
                foreach (DocumentData file in importSuccessfulFiles)
                {
                    resultInfo.AppendLine(file.FileName);
                }
            }

            //导入失败文件
            if (importFaildFiles != null && importFaildFiles.Count > 0)
            {
                string failInfo = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_FAILCOUNT"), importFaildFiles.Count);
                resultInfo.AppendLine(failInfo);
                foreach (DocumentData file in importFaildFiles)
                {
                    resultInfo.AppendLine(file.FileName);
                }
            }

            // A null or empty list adds nothing, so with no files only the completion line is
            // shown.
            string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            ACalMessageBox.ShowInfo(title, resultInfo.ToString());
        }

        /// <summary>
        /// Listview选择发生变化时发生。
        /// </summary>
        /// <param name="e">传入参数。</param>
        private void ConfigurationSelectionChanged(SelectionChangedEventArgs e)
        {
            // The source is cast to DataGrid to read its full SelectedItems, since the event args
            // list only the rows added or removed.
            var lv = (e.Source as System.Windows.Controls.DataGrid).SelectedItems;
            // OfType keeps only UUTConfiguration rows and drops anything else in the selection. A
            // new collection is assigned each time so the change is notified.
            UUTConfigurationSelectedItems = new ObservableCollection<UUTConfiguration>(lv.OfType<UUTConfiguration>());
            // Marked handled so the selection change stops here and does not bubble on to parent
            // handlers.
            e.Handled = true;
        }

        #endregion command

        #endregion Method

        #region Member
        #region UUTConfigurationList
        /// <summary>
        /// Assigned several times during each Refresh, on the worker thread, and always replaced
        /// whole rather than edited in place.
        /// </summary>
        private ObservableCollection<UUTConfiguration> _UUTConfigurationList;
        /// <summary>
        /// UUTConfigurations列表。
        /// </summary>
        public ObservableCollection<UUTConfiguration> UUTConfigurationList
        {
            get { return _UUTConfigurationList; }
            set { SetPropertyValue(ref _UUTConfigurationList, value, () => UUTConfigurationList); }
        }
        #endregion UUTConfigurationList

        #region SelectedUUTConfiguration(被选中的UUTConfiguration)

        /// <summary>
        /// Set to the first profile by Refresh and otherwise by the view. CanEdit, Edit, DoubleEdit
        /// and both profile navigations read it.
        /// </summary>
        private UUTConfiguration _SelectedUUTConfiguration;
        /// <summary>
        /// 被选中的UUTConfiguration
        /// </summary>
        public UUTConfiguration SelectedUUTConfiguration
        {
            get { return _SelectedUUTConfiguration; }
            set
            {
                SetPropertyValue(ref _SelectedUUTConfiguration, value, () => SelectedUUTConfiguration);
            }
        }

        #endregion

        #region GroupedUUTConfigurationList

        /// <summary>
        /// Rebuilt on the UI thread on each refresh; it wraps UUTConfigurationList and adds
        /// grouping by classification name.
        /// </summary>
        private ListCollectionView _GroupedUUTConfigurationList;
        /// <summary>
        /// 当前已排分组选中的测试方案列表。
        /// </summary>
        public ListCollectionView GroupedUUTConfigurationList
        {
            get { return _GroupedUUTConfigurationList; }
            set { SetPropertyValue(ref _GroupedUUTConfigurationList, value, () => GroupedUUTConfigurationList); }
        }

        #endregion GroupedUUTConfigurationList

        #region UUTConfigurationSelectedItems

        /// <summary>
        /// Written only by ConfigurationSelectionChanged and read by Delete. It is null until the
        /// grid first reports a selection.
        /// </summary>
        private ObservableCollection<UUTConfiguration> _UUTConfigurationSelectedItems;
        /// <summary>
        /// UUT配置选中项。
        /// </summary>
        public ObservableCollection<UUTConfiguration> UUTConfigurationSelectedItems
        {
            get { return _UUTConfigurationSelectedItems; }
            set { SetPropertyValue(ref _UUTConfigurationSelectedItems, value, () => UUTConfigurationSelectedItems); }
        }
        #endregion UUTConfigurationSelectedItems

        #region CanEdit(编辑按钮开关)

        /// <summary>
        /// 编辑按钮开关。
        /// </summary>
        public bool CanEdit
        {
            get
            {
                // Computed on each read, so the Edit and Delete commands follow the current
                // SelectedUUTConfiguration when their CanExecute is checked.
                bool canEdit = SelectedUUTConfiguration != null ? true : false;
                return canEdit;
            }
        }

        #endregion

        #region IsEnabled

        private bool _IsEnabled = true;
        /// <summary>
        /// 实时修改实验室设置配置状态。
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                SetPropertyValue(ref _IsEnabled, value, () => IsEnabled);
            }
        }
        #endregion

        private bool _IsShowUserTemplateMenu;
        /// <summary>
        /// 是否显示选择校准规范用户模版菜单
        /// </summary>
        public bool IsShowUserTemplateMenu
        {
            get { return _IsShowUserTemplateMenu; }
            set { SetPropertyValue(ref _IsShowUserTemplateMenu, value, () => IsShowUserTemplateMenu); }
        }

        private bool _IsShowCalProfileMenu;
        /// <summary>
        /// 是否显示选择校准规范方案菜单
        /// </summary>
        public bool IsShowCalProfileMenu
        {
            get { return _IsShowCalProfileMenu; }
            set { SetPropertyValue(ref _IsShowCalProfileMenu, value, () => IsShowCalProfileMenu); }
        }

        private bool isNeedRefreshConfigrationProfile = false;

        public bool IsShowImportCertificateCoverMenuItem
        {
            // Computed on each read from the product info; true only when the company equals
            // CompanyName.BJ.
            get { return ACalProductInfo.Company == CompanyName.BJ; }
        }

        private bool _IsShowHelp;
        /// <summary>
        /// 是否显示帮助菜单
        /// </summary>
        public bool IsShowHelp
        {
            get { return _IsShowHelp; }
            set { SetPropertyValue(ref _IsShowHelp, value, () => IsShowHelp); }
        }

        /// <summary>
        /// Filled once in the constructor and passed to both import dialogs.
        /// </summary>
        private List<TemplateTypeTreeviewNode> _UserTemplateTypeNodeList;
        /// <summary>
        /// 模板类型节点集合
        /// </summary>
        public List<TemplateTypeTreeviewNode> UserTemplateTypeNodeList
        {
            get { return _UserTemplateTypeNodeList; }
            set { SetPropertyValue(ref _UserTemplateTypeNodeList, value, () => UserTemplateTypeNodeList); }
        }
        #endregion

    }

}
