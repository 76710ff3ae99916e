/*
 * Checks and saves a new or edited temperature calibration task from the wizard's current
 * selections, and offers a shortcut-editing mode. SaveData is the shared path for both the save
 * and start commands: it copies the selected UUT type and configuration into Task, rebuilds the
 * profile's test items from the enabled item view models, runs ValidInput, and only then writes
 * the task through CalibrationTaskDataDAO. ValidInput applies rules that depend on the selected
 * UUT type and stops at the first failure, usually after queueing a message box. When the
 * auto-divide set point menu is open, both commands save the range tools instead of closing the
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

using System.Linq;

using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Linq.Expressions;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Core;
using Cal2.Windows.Mvvm;

using Cal2.Wpf.ModuleBase.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public partial class NewTemperatureCalTaskViewModel : ViewModel
    {
        #region Private Method
        /// <summary>
        /// 验证输入数据的有效性
        /// </summary>
        /// <returns></returns>
        private bool ValidInput()
        {
            // Each failing rule in this method queues its message through DispatcherBeginInvoke
            // and returns false at once, so at most one message appears per attempt. The rules
            // read Task.CalProfile, which SaveData must rebuild before calling here.
            if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_SPRT)
            {
                // If the profile has no resistor item, every SPRT set point count check below is
                // skipped.
                var testPoints = Task.CalProfile.GetTestItem(TemperatureCalibrationItemType.Resistor);
                if (testPoints != null && Task.UUTList != null)
                {
                    foreach (var uut in Task.UUTList)
                    {
                        // Each UUT is cast to SPRTInfo here, because the SPRT checks read its
                        // high-range and low-range types.
                        var uutSprt = uut as SPRTInfo;
                        if (uutSprt.HRType == SPRT_HR_Type.A6B6C6D6W660_323)
                        {
                            // The number of set points at or above zero that is needed depends on
                            // the high-range type: A6B6C6D6W660_323 needs 4, A7B7C7 or None needs
                            // 3, and A8B8 or A9B9 needs 2. A zero set point
                            // counts toward the high range.
                            if (testPoints.Points.Count(t => t.SetPoint >= 0) < 4)
                            {
                                DispatcherBeginInvoke(() =>
                                ACalMessageboxView.Show(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                    LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_SPRT_UNABLETOINDEXING"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Information)
                                    );
                                return false;
                            }
                        }
                        else if (uutSprt.HRType == SPRT_HR_Type.A7B7C7 || uutSprt.HRType == SPRT_HR_Type.None)
                        {
                            if (testPoints.Points.Count(t => t.SetPoint >= 0) < 3)
                            {
                                DispatcherBeginInvoke(() =>
                                ACalMessageboxView.Show(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                    LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_SPRT_UNABLETOINDEXING"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Information)
                                    );
                                return false;
                            }
                        }
                        else if (uutSprt.HRType == SPRT_HR_Type.A8B8 || uutSprt.HRType == SPRT_HR_Type.A9B9) 
                        {
                            if (testPoints.Points.Count(t => t.SetPoint >= 0) < 2)
                            {
                                DispatcherBeginInvoke(() =>
                                ACalMessageboxView.Show(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                    LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_SPRT_UNABLETOINDEXING"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Information)
                                    );
                                return false;
                            }
                        }

                        // The low-range type is checked on its own, after the high-range check, so
                        // one UUT has to meet both rules. A4B4 needs at least two negative set
                        // points.
                        if (uutSprt.LRType == SPRT_LR_Type.A4B4)
                        {
                            if (testPoints.Points.Count(t => t.SetPoint < 0) < 2)
                            {
                                DispatcherBeginInvoke(() =>
                                ACalMessageboxView.Show(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                    LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_SPRT_UNABLETOINDEXING"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Information)
                                    );
                                return false;
                            }
                        }
                        else if (uutSprt.LRType == SPRT_LR_Type.A5B5)
                        {
                            // For A5B5 this check fails only when both counts are short. For
                            // example, no negative points with three points at or above zero
                            // passes, while no negative points with one point at or above zero
                            // fails.
                            if (testPoints.Points.Count(t => t.SetPoint < 0) < 1 && testPoints.Points.Count(t => t.SetPoint >= 0) < 2)
                            {
                                DispatcherBeginInvoke(() =>
                                ACalMessageboxView.Show(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                    LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_SPRT_UNABLETOINDEXING"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Information)
                                    );
                                return false;
                            }
                        }

                    }
                }
            }
            if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_STDS)
            {
                var testPointsAll = Task.CalProfile.GetTestItem(TemperatureCalibrationItemType.Resistor);
                if (testPointsAll != null)
                {

                    // Each resistor point must have a reference whose SystemDeviceID is this one
                    // fixed value. A null reference also fails the check.
                    if (testPointsAll.Points.Any(point => (point.Reference == null) || point.Reference.SystemDeviceID != "0F15ADB1334C4F56A00144ADF5F5079A"))
                    {
                        DispatcherBeginInvoke(() =>
                            ACalMessageboxView.Show(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                                             LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALSTC_MUSTUSESTC"),
                                                                             MessageBoxButton.OK,
                                                                             MessageBoxImage.Information));
                        return false;
                    }
                }
            }

            if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_CHEAP_METAL_TC)
            {
                // Applies only to this one calibration configuration ID. If any UUT's level ID
                // differs from the given level ID, the user is asked whether to continue.
                if (SelectedUUTConfiguration.ID == "55F2FB22AF624B67A75336ACCAD34E97")
                {
                    if (Task.UUTList.Any(t => t.Level.LevelID != "393DB6ECA83B4DE3B7E320A253B61592"))
                    {
                        // This prompt is shown synchronously rather than through the dispatcher,
                        // because its result decides the outcome. OK lets validation go on to the
                        // later checks; Cancel stops the save.
                        if (ACalMessageboxView.ShowResult(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NOTMATCHJJF1991LEVEL_TIPS"),
                                MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
                        {
                            return false;
                        }
                    }
                }
            }

            if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_TRANSMITTER)
            {
                if (Task.UUTList != null)
                {
                    // A transmitter batch with a single UUT has nothing to compare, so these
                    // checks need at least two.
                    if (Task.UUTList.Count > 1)
                    {
                        var firstUUT = Task.UUTList.FirstOrDefault() as TemperatureTransmitterInfo;
                        if (firstUUT != null)
                        {
                            // Every UUT is compared against the first one. All must share its
                            // sub-type ID, and the next check requires the same output signal type
                            // ID.
                            if (Task.UUTList.Any(uut => uut.SubUUTType.UUTTypeID != firstUUT.SubUUTType.UUTTypeID))
                            {
                                DispatcherBeginInvoke(() => ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_ENTERSOLUTIONCENTER"),
                                                                                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DIFFTYPETRANSMITTERS_CANNOTCALTOGETHER")));
                                return false;
                            }
                            if (Task.UUTList.Any(uut => (uut as TemperatureTransmitterInfo).OutputSignal.Type.ID != firstUUT.OutputSignal.Type.ID))
                            {
                                DispatcherBeginInvoke(() => ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_ENTERSOLUTIONCENTER"),
                                                                                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TRANSMITTERSWITHDIFFOUTPUTSIGNALS_CANNOTCALTOGETHER")));
                                return false;
                            }
                        }
                    }
                }
            }

            if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH || SelectedUUTType.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE)
            {

                var msg = new StringBuilder();
                // UpdateTaskTestItemProfile fills msg with the reason when it fails. The failure
                // text is shown to the user as it is.
                if (!UpdateTaskTestItemProfile(out msg))
                {
                    DispatcherBeginInvoke(() =>
                        ACalMessageboxView.Show(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            msg.ToString(),
                            MessageBoxButton.OK,
                            MessageBoxImage.Information));
                    return false;
                }

                // The two references must be different devices and use the same ElectricUnit.
                // These checks run only when both references are set.
                if ((Reference != null) && (Reference2 != null) && (Reference.DeviceID == Reference2.DeviceID))
                {
                    DispatcherBeginInvoke(() =>
                        ACalMessageboxView.Show(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTSOLUTION_REFERENCE_REPEAT"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Information));
                    return false;
                }

                if ((Reference != null) && (Reference2 != null) && (Reference.ElectricUnit != Reference2.ElectricUnit))
                {
                    DispatcherBeginInvoke(() =>
                        ACalMessageboxView.Show(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTSOLUTION_REFERENCE_REPEATOUTPUT"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Information));
                    return false;
                }

                var errorSetPoints = new List<String>();
                // Collects the set point temperature of every point in an enabled item that lacks
                // an enabled test solution or an enabled reference, so that one message can list
                // them all.
                foreach (var tiVM in TestItemViewModels)
                {
                    if (tiVM.TestItem.IsEnable && tiVM.TestItem.Points != null)
                    {
                        foreach (var testPointProgram in tiVM.TestItem.Points)
                        {
                            if (!testPointProgram.EnabledTaskTestSolution || !testPointProgram.EnabledTaskReference)
                            {
                                errorSetPoints.Add(testPointProgram.BindingCalPointTemperature.ToString());
                            }
                        }
                    }
                }

                if (errorSetPoints.Count > 0)
                {
                    // The points are joined with "  ,  ". For example, failing points 100 and 200
                    // give "100  ,  200", which is placed into the localized format after a
                    // newline argument.
                    DispatcherBeginInvoke(() =>
                            ACalMessageboxView.Show(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTSOLUTION_REFERENCE_RANGE_ERROR"), System.Environment.NewLine, String.Join("  ,  ", errorSetPoints)),
                                MessageBoxButton.OK,
                                MessageBoxImage.Information));
                    return false;
                }
            }

            if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH)
            {
                var msg = new StringBuilder();
                // For the multiplex channel switch, the profile update runs for its effect on the
                // task. Its result and message do not block the save.
                UpdateTaskTestItemProfile(out msg);
            }

            if (IsShowCertificateData)
            {
                foreach (var uut in Task.UUTList)
                {
                    var dutProf = uut.DUTProfile as TemperatureDUTCalibrationProfile;
                    // When certificate data is shown, every UUT must have a temperature DUT
                    // profile with certificate data that reports itself valid. A null profile or
                    // null data fails the check.
                    if (dutProf == null || dutProf.CertData == null || !dutProf.CertData.IsValidData())
                    {
                        DispatcherBeginInvoke(() =>
                            ACalMessageboxView.Show(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CERT_VALUE_INPUT_ERROR"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Information));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 开始校准
        /// </summary>
        private void StartCalibration()
        {
            // Both branches run only after a successful save. With the auto-divide menu open, the
            // range tools are saved and the dialog stays open.
            if (SaveData())
            {
                if (IsOpenAutoDivideSetPointMenu)
                {
                    SaveAutoDividRangeTools();
                }
                else
                {
                    // The flag is set before RaiseCloseRequest so that whoever handles the close
                    // can tell "start" from a plain save.
                    SelectedStartCalibration = true;
                    RaiseCloseRequest(true);
                }
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        private void Save()
        {
            // With the auto-divide menu open, this command saves only the range tools and does not
            // call SaveData.
            if (IsOpenAutoDivideSetPointMenu)
            {
                SaveAutoDividRangeTools();
            }
            else
            {
                SelectedStartCalibration = false;

                if (SaveData())
                {
                    // After the task is stored, the links between its calibration data and records
                    // are refreshed using the task ID.
                    CalibrationDataBAO.RefreshRelationshipCalDataAndRecords(Task.TaskID);

                    // For UUT types that are not lab devices, the indicator's auto-divide point
                    // profile is also stored, keyed by the selected UUT's type ID.
                    if (!SelectedUUTType.IsLabDeviceTemperatureUUTType() && SelectedUUT != null)
                        CalibrationPointProfileDAO.NewSaveForTemperature(TestItemOfIndicator.AutoDividePointProfile, SelectedUUT.UUTType.UUTTypeID);
                    RaiseCloseRequest(true);
                }
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        private bool SaveData()
        {
            // The selections are copied into Task before validation, because ValidInput and the
            // DAO save both read them from Task.
            Task.UUTType = SelectedUUTType;
            Task.CalConfiguration = SelectedUUTConfiguration;
            Task.CalConfigurationID = SelectedUUTConfiguration.ID;

            Task.CalProfile.IsAdvancedConfigMode = IsAdvancedConfigMode;

            if (Task.IsCalibrationHARTTransmitter())
                Task.SetHARTTransmitterProcessValue();

            if (Task.CalProfile != null)
            {
                // The item list is replaced rather than updated. Only view models whose item is
                // enabled are written back, so disabled items drop out of the saved profile.
                Task.CalProfile.TestItems = new List<TemperatureCalibrationItem>();
                foreach (var tiVM in TestItemViewModels)
                {
                    if (tiVM.TestItem.IsEnable)
                    {
                        // Each enabled item takes the task's calibration settings before it is
                        // stored.
                        tiVM.TestItem.ImportCalParameter(Task.CalSetting);

                        if (tiVM.TestItem.Type == TemperatureCalibrationItemType.ResistorAscendDescend)
                        {
                            // The ascend/descend resistor item needs its scan current settings
                            // pushed down to every point.
                            SynCurrentPoints(tiVM);
                        }
                        else if (tiVM.TestItem.Type == TemperatureCalibrationItemType.TransHART)
                        {
                            if(Task.UUTList != null && Task.UUTList.Count > 0 )
                            {
                                // This is true only when every UUT is a
                                // TransformerWindingThermometerInfo with the teletransmission
                                // signal off. For example, one such UUT with the signal on keeps
                                // the HART item enabled.
                                var allUnableIndexing = Task.UUTList.All(t => t is TransformerWindingThermometerInfo && !(t as TransformerWindingThermometerInfo).IsEnabledTeletransmissionSignal);
                                if (allUnableIndexing) tiVM.TestItem.IsEnable = false;
                                // The item can only be off here after the line above disabled it,
                                // and then every UUT is a TransformerWindingThermometerInfo. The
                                // disabled item is still passed to SetTestItem below.
                                if(!tiVM.TestItem.IsEnable) Task.UUTList.ToList().ForEach(t => (t as TransformerWindingThermometerInfo).IsEnabledTeletransmissionSignal = false); 
                            }
                        }

                        Task.CalProfile.SetTestItem(tiVM.TestItem);

                        foreach (var testPointProgram in tiVM.TestItem.Points)
                        {
                            if (IsAdvancedConfigMode)
                            {
                                // In advanced mode each point keeps the ID of its own chosen test
                                // solution.
                                if (testPointProgram.SelectedTestSolution != null)
                                    testPointProgram.TestSolutionID = testPointProgram.SelectedTestSolution.ID;
                            }

                            //如果不启用设置参数的话，则清空参数
                            if (!EnableControlTemperatureRate)
                            {
                                // Both the ascending and descending rate flags are cleared
                                // together in one chained assignment.
                                testPointProgram.EnableAscControlTemperatureRate = testPointProgram.EnableDescControlTemperatureRate = false;
                            }
                        }
                    }
                }

                // In simple mode the profile-level test solution ID is set only for the multiplex
                // channel switch type.
                if (!Task.CalProfile.IsAdvancedConfigMode && SelectedTestSolution != null)
                {
                    if(SelectedUUTType.UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH)
                    {
                        Task.CalProfile.TestSolutionID = SelectedTestSolution.ID;
                    }
                }
                    
            }

            // Validation runs after the profile is rebuilt, so a failed check leaves the in-memory
            // changes in Task but writes nothing.
            if (!ValidInput())
            {
                return false;
            }
            else
            {
                UpdateUUTListInfo();
                if (IsNew || Task.IsCopy)
                {
                    // A new or copied task moves to Pending if it had no status. A shortcut is
                    // always forced to Pending.
                    if (Task.Status == TemperatureCalTaskStatus.None || IsShortcut)
                        Task.Status = TemperatureCalTaskStatus.Pending;

                    // The task name serial number is advanced only for ordinary tasks, not for
                    // shortcuts.
                    if (Task.TaskNameSerialNumber != null && !IsShortcut)
                        SerialNumberDAO.Update(Task.TaskNameSerialNumber);
                }

                // If the DAO save fails, the environment info is not written and the caller does
                // not close.
                if (!CalibrationTaskDataDAO.Save(Task))
                {
                    return false;
                }

                //保存环境信息
                GlobalDAO.SaveEnvironmentInfoToIniFile(Task.CalProfile);
                return true;
            }
        }

        //将校准项目的扫描电流设置同步到每个校准点
        public void SynCurrentPoints(TemperatureCalibrationItemViewModel tiVM)
        {
            // Each point is cast to ThermalSimulationCalPointInfo and the item to
            // ThermalSimulationCalibrationItem. The item's CurrentPoints are assigned to every
            // point.
            foreach (var testPointProgram in tiVM.TestItem.Points)
            {
                (testPointProgram as ThermalSimulationCalPointInfo).CurrentPoints =
                    (tiVM.TestItem as ThermalSimulationCalibrationItem).CurrentPoints;
            }
        }

        private void UpdateUUTListInfo()
        {
            // Only for this configuration ID, the first UUT receives the task's work medium and
            // its top and bottom horizontal depths, provided it is a TemperatureLabDeviceDUTInfo.
            if (SelectedUUTConfiguration.ID == "E49A4E6A5EA44A3D95EDEB2540C6605E")
            {
                var tld = Task.UUTList.FirstOrDefault() as TemperatureLabDeviceDUTInfo;
                if (tld != null)
                {
                    tld.WorkMeidum = Task.WorkMedium;
                    tld.TopHorizontalPlantDepth = Task.TopHorizontalPlantDepth;
                    tld.BottomHorizontalPlantDepth = Task.BottomHorizontalPlantDepth;
                }
            }
        }

        protected void OnClosingWindow(CancelEventArgs e)
        {
            // After Dispose, the collect, wait, collect sequence lets objects whose finalizers
            // have just run be reclaimed in the second pass.
            Dispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// 选择的被校类型已改变
        /// </summary>
        /// <param name="args"></param>
        private void UUTTypeSelectionChanged(SelectionChangedEventArgs args)
        {
            // The selection is synchronized only while creating a new task.
            if (!IsNew) return;
            var source = args.Source as ComboBox;
            // SelectedItem and SelectedValue are compared as object references. When they differ,
            // SelectedValue is set to the selected item so that both refer to the same object.
            if (source == null || source.SelectedItem == source.SelectedValue) return;
            source.SelectedValue = source.SelectedItem;
        }

        /// <summary>
        /// 是否启用快捷校准快捷方式
        /// </summary>
        public bool IsShortcut
        {
            // Shortcut mode changes SaveData: the status is forced to Pending and the serial
            // number update is skipped.
            get { return _IsShortcut; }
            set { SetPropertyValue(ref _IsShortcut, value, () => IsShortcut); }
        }
        #endregion

        /// <summary>
        /// Switches the dialog into shortcut mode and sets the add or edit title from isNew, along
        /// with the shortcut wording for step three.
        /// </summary>
        public void ShortcutInit(bool isNew, string remark = "")
        {
            this.IsShortcut = true;
            if (isNew)
                this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_MYSHORTCUT_ADD");
            else
                this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_MYSHORTCUT_EDIT");

            StepThree = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STEP2CONFIGURECALIBRATIONPROCESS_SHORTCUT");

            // An empty or null remark, which is the default, leaves Task.Remark unchanged.
            if (!String.IsNullOrEmpty(remark))
            {
                Task.Remark = remark;
            }
        }
    }
}
