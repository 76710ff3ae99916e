/*
 * Gives views one method per shortcut, each of which switches the shell to a module or opens a
 * dialog. Navigation methods all go through NavigateTo, which wraps a module key and an argument
 * in a NavigationMessage and sends it via SendMessage inside DispatcherInvoke. Dialog methods all
 * go through ShowDialog, which locates a view model by key via the service locator's
 * IViewModelLocator and passes it, with a view key and the imported IUIVisualizer, to
 * ModuleManager.ShowView. ShowDialog then disposes that view model. The only field is that
 * visualizer, which MEF fills through the Import attribute.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using System.Windows;
using Cal2.Device.Base;
using Cal2.UserPlugin;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// Derives from the MVVM ViewModel base to use its DispatcherInvoke and SendMessage.
    /// </summary>
    public class QuickModuleNavigator:Cal2.Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// 导航到首页
        /// </summary>
        public void NavigateToHomePage()
        {
            NavigateTo("Module_Class_Home", "");
        }

        /// <summary>
        /// 导航到校准中心
        /// </summary>
        public void NavigateToTestCenter()
        {
            NavigateTo("Module_Class_TestCenter", "");
        }

        /// <summary>
        /// 显示压力解决方案订阅界面
        /// </summary>
        public void ShowPresureTestSolutionLibraryDialog()
        {
            // The five solution-library dialogs share one view key and differ only in their view
            // model key, so the same view is shown over five different view models.
            ShowDialog("Cal2UI_SystemProfiles_TestSolutionSubScriptionView", "Cal2_PressureTestSolutionSubScriptionViewModel");
        }
        /// <summary>
        /// 显示温度解决方案订阅界面
        /// </summary>
        public void ShowTemperatureTestSolutionLibraryDialog()
        {
            ShowDialog("Cal2UI_SystemProfiles_TestSolutionSubScriptionView", "Cal2_TemperatureTestSolutionSubScriptionViewModel");
        }
        /// <summary>
        /// 显示温湿度解决方案订阅窗口
        /// </summary>
        public void ShowThermohygrometerTestSolutionLibraryDialog()
        {
            ShowDialog("Cal2UI_SystemProfiles_TestSolutionSubScriptionView", "Cal2_ThermohygrometerTestSolutionSubScriptionViewModel");
        }
        /// <summary>
        /// 显示场均匀性解决方案订阅窗口
        /// </summary>
        public void ShowTemperatureFieldTestSolutionLibraryDialog()
        {
            ShowDialog("Cal2UI_SystemProfiles_TestSolutionSubScriptionView", "Cal2_TemperatureFieldTestSolutionSubScriptionViewModel");
        }
        /// <summary>
        /// 显示过程解决方案订阅窗口
        /// </summary>
        public void ShowProcessTestSolutionLibraryDialog()
        {
            ShowDialog("Cal2UI_SystemProfiles_TestSolutionSubScriptionView", "Cal2_ProcessTestSolutionSubScriptionViewModel");
        }
        /// <summary>
        /// 导航到温度我参与的校准界面
        /// </summary>
        public void NavigateToMyTemperatureCalTaskList()
        {
            // The message argument pairs a number with a flag. Here the flag is true, while
            // NavigateToMyTemperatureSolutionList sends the same number with false, so the flag
            // alone tells those two requests apart.
            NavigateTo("Module_Class_TestCenter", new NavigationToCalCenterMessageArgs(200,true));
        }
        /// <summary>
        /// 导航到温湿度我参与的校准界面
        /// </summary>
        public void NavigateToMyThermohygrometerCalTaskList()
        {
            NavigateTo("Module_Class_TestCenter", new NavigationToCalCenterMessageArgs(600, true));
        }
        /// <summary>
        /// 导航到温场我参与的校准界面
        /// </summary>
        public void NavigateToMyTempfieldCalTaskList()
        {
            NavigateTo("Module_Class_TestCenter", new NavigationToCalCenterMessageArgs(500, true));
        }
        /// <summary>
        /// 导航到压力解决方案列表
        /// </summary>
        public void NavigateToMyPressureSolutionList()
        {
            // This method and the three process-list methods below pass null for the flag instead
            // of true or false.
            NavigateTo("Module_Class_TestCenter", new NavigationToCalCenterMessageArgs(100, null));
        }
        /// <summary>
        /// 导航到温度解决方案列表
        /// </summary>
        public void NavigateToMyTemperatureSolutionList()
        {
            NavigateTo("Module_Class_TestCenter", new NavigationToCalCenterMessageArgs(200, false));
        }
        /// <summary>
        /// 导航到温湿度解决方案列表
        /// </summary>
        public void NavigateToMyThermohygrometerSolutionList()
        {
            NavigateTo("Module_Class_TestCenter", new NavigationToCalCenterMessageArgs(600, false));
        }
        /// <summary>
        /// 导航到温度均匀性解决方案列表
        /// </summary>
        public void NavigateToMyTemperatureFieldTestSolutionList()
        {
            NavigateTo("Module_Class_TestCenter", new NavigationToCalCenterMessageArgs(500,false));
        }
        /// <summary>
        /// 导航到温度过程解决方案列表
        /// </summary>
        public void NavigateToMyTemperatureProcessSolutionList()
        {
            NavigateTo("Module_Class_TestCenter", new NavigationToCalCenterMessageArgs(400, null));
        }
        /// <summary>
        /// 导航到流量过程解决方案列表
        /// </summary>
        public void NavigateToMyFlowProcessSolutionList()
        {
            NavigateTo("Module_Class_TestCenter", new NavigationToCalCenterMessageArgs(420, null));
        }
        /// <summary>
        /// 导航到回路过程解决方案列表
        /// </summary>
        public void NavigateToMyLoopProcessSolutionList()
        {
            NavigateTo("Module_Class_TestCenter", new NavigationToCalCenterMessageArgs(430, null));
        }

        /// <summary>
        /// 显示创建温度校准任务对话框
        /// </summary>
        public void ShowNewTemperatureTaskDialog()
        {
            ShowDialog("Cal2UINewTemperatureCalTaskView", "Cal2_QuickNavigatorNewTemperatureCalTaskViewModel");
        }
        /// <summary>
        /// 显示创建温场校准任务对话框
        /// </summary>
        public void ShowNewTempfieldTaskDialog()
        {
            ShowDialog("Cal2UINewTempFieldCalTaskView", "Cal2_QuickNavigatorNewTempfieldCalTaskViewModel");
        }

        /// <summary>
        /// 导航到校验仪
        /// </summary>
        public void NavigateToCalibrator()
        {
            // Both overloads send the same module key. This one sends an empty string as the
            // argument; the other forwards a CalibratorModuleMessage unchanged.
            NavigateTo("MODULE_MYTASKS_CALIBRATORTASK","");
        }
        /// <summary>
        /// 导航到校验仪
        /// </summary>
        public void NavigateToCalibrator(CalibratorModuleMessage msg)
        {
            NavigateTo("MODULE_MYTASKS_CALIBRATORTASK", msg);
        }

        public void ShowCalibratorConfigDialog()
        {
            ShowDialog("Cal2UI_Settings_TaskManagement_CalibratorTaskManagementConfigView", "Cal2_CalibratorTaskManagementConfigViewModel");
        }
        #region 仪表待校
        /// <summary>
        /// Filled by MEF composition. ShowDialog hands it to ModuleManager.ShowView as it is, so it
        /// stays null if this instance was never composed.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// 导航到数据中心界面
        /// </summary>
        public void NavigateToDataCenter()
        {
            NavigateTo("Module_Class_DataCenter", "");
        }
        /// <summary>
        /// 显示导出数据界面
        /// </summary>
        public void ShowExportDataDialog()
        {
            ShowDialog("Cal2UI_DataCenter_ExportDataView", "Cal2ModuleExportDataViewModel");
        }

        public void NavigateToUUTManagement()
        {
            NavigateTo("Module_UUT", "");
        }
        public void NavigateToMyUUTTestQueue()
        {
            NavigateTo("MODULE_MYUUTTESTQUEUE", "");
        }
        public void NavigateToUUTReminder()
        {
            NavigateTo("Module_UUTReminder", "");
        }
        public void NavigateToUUTSchedules()
        {
            NavigateTo("Module_UUTSchedule", "");
        }
        public void NavigateToDutModelManagement()
        {
            NavigateTo("Module_DutModelManagement", "");
        }
        public void ShowAddUUTDialog()
        {
            ShowDialog("EditUUTView", "Cal2_EditUUTViewModel");
        }
        #endregion
        #region 参考设备
        public void NavigateToReferences()
        {
            NavigateTo("MODULE_LABPROFILES_LABDEVICE", "");
        }
        public void NavigateToTemperatureSensor()
        {
            // Sends a DeviceType value, boxed as the message argument, instead of a string.
            NavigateTo("MODULE_LABPROFILES_LABDEVICE", DeviceType.TemperatureSensor);
        }
        public void ShowNewReferenceDialog()
        {
            ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", "Cal2_NewLabDeviceViewModelV2");
        }
        public void NavigateToReferenceReminder()
        {
            NavigateTo("Module_LabDeviceReminder", "");
        }
        public void NavigateToReferenceSchedules()
        {
            NavigateTo("Module_ReferenceSchedule", "");
        }
        #endregion

        #region 校准室
        public void NavigateToCalibrationLaboratory()
        {
            NavigateTo("Module_CalibrationLaboratory", "");
        }
        #endregion

        #region 自定义模板中心
        public void NavigateToUserTemplateCenter()
        {
            NavigateTo("Module_CustomCertTemplate", "");
        }
        public void OpenCustomTemplateHelpFile()
        {
            // Delegates to the static helper, which starts the help file only if it exists.
            OpenCustomTemplateHelpFileHelper.OpenCustomTemplateHelpFile();
        }
        #endregion

        #region 系统配置
        public void NavigateToSerialNumber()
        {
            NavigateTo("Module_Settings_SerialNumber", "");
        }
        public void NavigateToCalibrationSettings()
        {
            NavigateTo("Module_Settings_Calibration", "");
        }
        public void NavigateToBarcode()
        {
            NavigateTo("Module_Settings_DBCode","");
        }
        public void ShowTemperatureCalSettingsDialog()
        {
            ShowDialog("Cal2UI_Temperature_UUTCalParameter_Management_View", "Cal2_TemperatureUUTCalParameterManagementViewModel");
        }
        public void ShowThermohygrometerCalSettingsDialog()
        {
            ShowDialog("Cal2UI_Thermohygrometer_UUTCalParameter_Management_View", "Cal2_ThermohygrometerUUTCalParameterManagementViewModel");
        }
        public void ShowCompensatingWiresSettings()
        {
            ShowDialog("Cal2UI_Temperature_CompensatingCable_Management_View", "Cal2_TemperatureCompensatingCableManagementViewModel");
        }

        #endregion

        #region 解决方案配置
        public void NavigateToUserTestSolutions()
        {
            NavigateTo("MODULE_LABPROFILES_LABSOLUTIONS","");
        }
        public void NavigateToUUTConfigurationProfiles()
        {
            NavigateTo("Module_MyProfileSettingsView", "");
        }
        #endregion
        #region 我的设置
        public void ShowCalPlaceDialog()
        {
            ShowDialog("Cal2UI_BaseData_CalPlaceManagementView", "Cal2_CalPlaceManagementViewModel");
        }
        public void ShowMeasurementStandardDialog()
        {
            ShowDialog("MeasurementStandarManagementView", "Cal2_ManagementStandardMangementViewModel");
        }
        public void NavigateToUserManagement()
        {
            NavigateTo("Module_System_Users", "");
        }
        public void NavigateToMyInformation()
        {
            NavigateTo("Cal2UI_Users_EditMyInformationView","");
        }
        public void ShowMySettingsDialog()
        {
            ShowDialog("Cal2UI_App_MySettingView", "Cal2_MySettingViewModel");
        }
        #endregion



        #region 模块快速导航
        /// <summary>
        /// 导航到模块
        /// </summary>
        /// <param name="moduleKey">The module key.</param>
        /// <param name="obj">参数</param>
        private void NavigateTo(string moduleKey, object obj)
        {
            // The message is built outside the dispatcher call and captured by the lambda, so
            // SendMessage runs on the dispatcher with this same instance. It is sent under msg.Key
            // rather than the moduleKey argument.
            NavigationMessage msg = new NavigationMessage(moduleKey, obj);
            DispatcherInvoke(new Action(() =>
            {
                SendMessage(msg.Key, msg);
            }));
        }
        #endregion
        #region 显示各种界面或设置
        /// <summary>
        /// 显示界面
        /// </summary>
        /// <param name="viewKey">视图名</param>
        /// <param name="viewModelKey">视图对应的视图模型名</param>
        private void ShowDialog(string viewKey, string viewModelKey)
        {
            object _viewModel;
            // If the locator cannot find the key, the method returns without showing anything.
            if (!Cal2.Core.Services.ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(viewModelKey, out _viewModel))
                return;
            ModuleManager.Instance.ShowView(_uiVisualizer, viewKey, _viewModel, null);
            // The view model is disposed as soon as ShowView returns, so it is only valid for the
            // duration of that call. The type check skips objects that are not the base ViewModel
            // type.
            if (_viewModel != null && _viewModel is Cal2.Windows.Mvvm.ViewModel)
                (_viewModel as Cal2.Windows.Mvvm.ViewModel).Dispose();
            _viewModel = null;
        }
        #endregion
    }
}
