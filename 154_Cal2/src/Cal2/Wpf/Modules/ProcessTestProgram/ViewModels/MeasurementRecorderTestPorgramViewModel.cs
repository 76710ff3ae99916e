/*
 * Drives a multichannel measurement recorder test program on top of the process test program base.
 * The constructor selects the recorder view, marks the program multichannel and shows the manual
 * control button. Opening a profile sets ChannelCount from the recorder profile. Every UUT,
 * whether added singly, in batch or through the add dialog, gets its own
 * MeasurementRecorderTestPanelViewModel in UUTTestPanels. The manual reset step derives the
 * control value from the current set point and the panel that is calibrating.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.UUTInfo;
namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// 测量记录仪测试程序
    /// </summary>
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared), ExportViewModel("Cal2ProcessMeasurementRecorderTestProgramVM")]
    public class MeasurementRecorderTestPorgramViewModel : ProcessTestProgramBaseViewModel
    {
        #region 构造函数

        /// <summary>
        /// 构造方法
        /// </summary>
        public MeasurementRecorderTestPorgramViewModel()
        {
            _View = "Cal2UI_ProcessTestProgram_MeasurementRecorderView"; //说明是Multichannel
            IsMultichannel = true;
            IsShowManualControlProcessButton = true;
        }
        #endregion

        #region Public Function

        /// <summary>
        /// 引发关闭校准时的事件
        /// </summary>
        public override void OnStoppingCalibration()
        {
            // The base handling runs first, then the stop is passed to each panel; every entry is
            // treated as a ProcessUUTTestPanelViewModelBase.
            base.OnStoppingCalibration();
            foreach (var item in UUTTestPanels)
            {
                (item as ProcessUUTTestPanelViewModelBase).OnStoppingCalibration();
            }
        }

        /// <summary>
        /// 初始化用户PANEL页面
        /// </summary>
        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();
            // The multimeters are assigned only after the base initialization has completed.
            SetUUTMultimeters();
        }

        /// <summary>
        /// 打开校准文件信息。
        /// </summary>
        /// <returns></returns>
        public override bool OpenCalibrationProfile()
        {
            var isOpen = base.OpenCalibrationProfile();

            // ChannelCount becomes -1 when the profile could not be opened, so the value never
            // comes from a profile that failed to open.
            if (isOpen)
                ChannelCount = (CalibrationProfile as Pro_MeasurementRecorderCalibrationProfile).ChannelsCount;
            else
                ChannelCount = -1;

            return isOpen;
        }

        #endregion Public Function
        #region Protected Function

        /// <summary>
        /// 执行控件步进
        /// </summary>
        protected override void ExecuteResetControlProcess()
        {
            // Nothing happens without panels or a current set point.
            if (UUTTestPanels != null && UUTTestPanels.Count > 0 && CurrentSetPoint != null)
            {
                // Only the first panel whose IsCalibrating is true is used; if no panel is
                // calibrating, the step is skipped.
                var currentTestPanel = UUTTestPanels.FirstOrDefault(t => (t as ProcessUUTTestPanelViewModelBase).IsCalibrating);
                if (currentTestPanel != null)
                {
                    ManualControlProcessValue = CurrentSetPoint.SetPoint;
                    // Linear-scale UUTs, and UUT info of any other type, keep the plain set point.
                    // For example, with set point 50 and SetpointDeviation 0.5 on a nonlinear
                    // recorder with IsConverselyCalibration set, a Down stroke gives 49.5 and any
                    // other stroke gives 50.5.
                    if (currentTestPanel.UUTInfo is Pro_MeasurementRecorderInfo uutInfo && uutInfo.ScaleType == ProcessScaleType.NonlinearScale)
                    {
                        var profile = CalibrationProfile as Pro_MeasurementRecorderCalibrationProfile;
                        if (profile.IsConverselyCalibration)
                        {
                            if ((currentTestPanel as MeasurementRecorderTestPanelViewModel).CurrentTestStroke == MetrologyBase.TestStroke.Down)
                                ManualControlProcessValue -= profile.SetpointDeviation;
                            else
                                ManualControlProcessValue += profile.SetpointDeviation;
                        }
                    }
                    // The adjusted value is only applied when ExecuteManualControlProcess runs.
                    ExecuteManualControlProcess();
                }
            }
        }

        /// <summary>
        /// 批量创建UUT
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                // The add dialog works on the current TestConfiguration.
                var addUutViewModel = new AddUUTViewModel(TestConfiguration);
                var result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", addUutViewModel);
                // Only an explicit true result adds the listed UUTs; false or a null result
                // (dialog closed) adds nothing.
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(addUutViewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                // Any failure while showing the dialog or adding UUTs is handed to ExceptionHelper
                // rather than propagated.
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 添加UUT
        /// </summary>
        protected override void AddUUT(Cal2.DomainModel.UUT uut)
        {
            // AddUUTPanel is passed to the edit dialog as its refresh callback.
            RefreshUUTHandler refreshHandler = AddUUTPanel;
            var newUutViewModel = new EditUUTViewModel(uut, refreshHandler, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true, //标识为从测试程序进入的编辑窗口
                IsEnableEditUUTType = false //不允许编辑被检设备类型信息
            };
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, typeof(EditUUTView).Name, newUutViewModel, View, MyWindow);

            if (result.HasValue && result.Value)
            {
                // A missing resolution only raises a warning; the UUT is still added below.
                if (!newUutViewModel.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                // In single mode the edited UUT becomes one panel. In batch mode each UUT in
                // BatchUUTList becomes a panel, and a null or empty list adds none.
                if (!newUutViewModel.IsBatchMode)
                {

                    AddUUTPanel(newUutViewModel.UUT);
                }
                else
                {
                    if (newUutViewModel.BatchUUTList != null && newUutViewModel.BatchUUTList.Count > 0)
                    {
                        foreach (var item in newUutViewModel.BatchUUTList)
                        {
                            AddUUTPanel(item);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 创建测试界面
        /// </summary>
        /// <param name="uutInfo">被检设备信息</param>
        /// <returns></returns>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // Builds the same panel type as AddUUTPanel but does not add it to UUTTestPanels.
            return new MeasurementRecorderTestPanelViewModel(uutInfo, TestConfiguration, this);
        }

        /// <summary>
        /// 添加用户PANEL
        /// </summary>
        /// <param name="uut">被检设备</param>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // The panel receives this program so it can reach the shared test program state.
            var result = new MeasurementRecorderTestPanelViewModel(uut, TestConfiguration, this);
            UUTTestPanels.Add(result);
        }

        public override void SetIsOpenDataInputPanel()
        {
            var currentProfile = CalibrationProfile as Pro_MeasurementRecorderCalibrationProfile;
            // The data input panel is opened only for a recorder profile with
            // IsConverselyCalibration set while IsSwitchCalibration is false; in every other case
            // IsOpenDataInputPanel is left unchanged, never reset to false here.
            if (currentProfile != null && !IsSwitchCalibration)
            {
                if (currentProfile.IsConverselyCalibration)//反行程校准
                {
                    IsOpenDataInputPanel = true;
                }
            }
        }
        #endregion Protected Function
    }
}
