/*
 * Handles choosing and applying the calibration profile and driving the DUT pressure controller
 * for the general pressure-controller test program. OpenCalibrationProfile rebuilds the UUT list
 * and picks a starting profile: a clone of the current one, or else the one stored in the first
 * UUT. It shows the profile dialog and, on confirmation, calls InitCalibrationProfile and then
 * StartCalibrate. InitCalibrationProfile syncs test items with the configuration item list, saves
 * the serialized profile into each UUT and picks the visible data tabs. DUTControlPressure and
 * ExecuteDUTOverPressure both go through SetDUTTargetPressure, and they share
 * DUTRealControllerValue and the flags _IsNeedRefreshProfile and _IsProfileFromUUT.
 */
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows;

namespace Cal2.Wpf.Modules.PressureControllerTestProgram.ViewModels
{
    /// <summary>
    /// 通用测试软件控制器ViewModel
    /// </summary>
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region 方法
        /// <summary>
        /// 选择检定规程
        /// </summary>
        /// <returns>是否正确选取</returns>
        public override bool OpenCalibrationProfile()
        {
            // If the UUT info fails validation, the method returns false at once and leaves the
            // configuration and the profile untouched.
            if (!ValidUUTInfo())
                return false;
            // The save-option flags set further down are written to this object, which is the live
            // CalibrationProfile and not the clone that the dialog receives.
            TestConfiguration.Profile = this.CalibrationProfile;

            PressureControllerCalibrationProfile profile = null;
            if (this.CalibrationProfile != null)
            {
                // The dialog works on a clone. The as cast yields null when the clone is not a
                // PressureControllerCalibrationProfile, and that case falls through to the UUT
                // fallback below.
                profile = this.CalibrationProfile.Clone() as PressureControllerCalibrationProfile;
            }
            // UUTObjects is cleared and refilled from the panels on every call, so it always
            // mirrors the current panel list and its order.
            TestConfiguration.UUTObjects.Clear();
            foreach (UUTTestPanelViewModelBase item in UUTTestPanels)
            {
                TestConfiguration.UUTObjects.Add(item.UUTInfo);
            }
            // Fallback when there is no current profile or the clone cast failed. The profile
            // comes from the binary profile data of the first panel's UUT, and it is used only
            // when that UUT and its data exist.
            if (profile == null)
            {
                if (UUTTestPanels != null && UUTTestPanels.Count > 0)
                {
                    if (UUTTestPanels[0].UUTInfo.UUT != null && UUTTestPanels[0].UUTInfo.UUT.CalProfileData != null)
                    {
                        var tempProfile = Cal2.Util.SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), UUTTestPanels[0].UUTInfo.UUT.CalProfileData) as CalibrationProfileBase;
                        // Environment info, the current time and the logged-in user's full name
                        // are stamped on the deserialized profile before the cast. If the stored
                        // profile is another type, profile stays null and the dialog gets null.
                        DataAccess.GlobalDAO.GetEnvironmentInfo(tempProfile);
                        tempProfile.CalibrationDate = DateTime.Now;
                        tempProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                        profile = tempProfile as PressureControllerCalibrationProfile;
                    }
                }
            }
            // With the global setting on, as-left is chosen only if every panel has a record with
            // valid as-found data. For example, panel A valid and panel B with no record chooses
            // as-found. With no panels at all the loop never runs and as-left stays true.
            if (GlobalParam.Instance.SetCalibrationModeInProfile)
            {
                bool isAsLeftMode = true;
                foreach (UUTTestPanelViewModelBase item in UUTTestPanels)
                {
                    if (item.CalRecord == null || item.CalRecord.AsFoundData == null || !item.CalRecord.AsFoundData.IsValidData())
                    {
                        isAsLeftMode = false;
                        break;
                    }
                }
                // Only the chosen flag is set to true; the other save option keeps whatever value
                // it already had.
                if (TestConfiguration.Profile != null)
                {
                    if (isAsLeftMode)
                    {
                        TestConfiguration.Profile.IsAsLeftSaveOption = true;
                    }
                    else
                    {
                        TestConfiguration.Profile.IsAsFoundSaveOption = true;
                    }
                }
            }
            
            // The dialog view model receives the shared configuration and the starting profile,
            // which may still be null at this point.
            PressureControllerProfileWindowViewModel viewModel = new PressureControllerProfileWindowViewModel(TestConfiguration, profile);
            viewModel.IsCalibrationMode = IsCalibrationMode;
            // ShowView returns a nullable bool. Only an explicit true counts as confirmation;
            // false or null makes the method return false and skip the rest.
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UIPressureControllerProfileView", viewModel, this.View, this.MyWindow);
            if (result.HasValue && result.Value == true)
            {
                // The confirmed profile becomes both the configuration profile and
                // CalibrationProfile, so later code that reads either one sees the same object.
                TestConfiguration.Profile = viewModel.Profile;
                CalibrationProfile = viewModel.Profile;
                // These flags must be cleared before InitCalibrationProfile runs. Clearing
                // _IsNeedRefreshProfile keeps the dialog result instead of rebuilding from UUT
                // data, and clearing _IsProfileFromUUT skips copying item selections from the
                // configuration into the profile.
                _IsNeedRefreshProfile = false;
                _IsProfileFromUUT = false;
                InitCalibrationProfile();
                BusinessType = viewModel.BusinessType;
                TestConfiguration.WorkMedium = viewModel.WorkMedium;
                // The chart control is taken from the view's WinForms host before calibration
                // starts. This requires MyWindow to be a GeneralTestProgramView whose host child
                // is a UcChart.
                chartInstance = (this.MyWindow as Views.GeneralTestProgramView).chartWinFormHost.Child as UcChart;
                StartCalibrate();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 初始化校准规程
        /// </summary>
        /// <returns>是否正确配置规程</returns>
        public override bool InitCalibrationProfile()
        {
            // All profile work here needs at least one panel whose UUT carries stored profile
            // data. Otherwise only the base implementation runs.
            if (UUTTestPanels != null && UUTTestPanels.Count > 0)
            {
                if (UUTTestPanels[0].UUTInfo.UUT != null && UUTTestPanels[0].UUTInfo.UUT.CalProfileData != null)
                {
                    PressureControllerCalibrationProfile profile;
                    // In refresh mode the profile is rebuilt from the first UUT's stored data. A
                    // profile window view model is built without being shown and its Profile is
                    // used. In the other mode the current CalibrationProfile is kept.
                    if (_IsNeedRefreshProfile)
                    {
                        TestConfiguration.UUTObjects.Clear();
                        foreach (UUTTestPanelViewModelBase item in UUTTestPanels)
                        {
                            TestConfiguration.UUTObjects.Add(item.UUTInfo);
                        }
                        var uutProfile = Cal2.Util.SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), UUTTestPanels[0].UUTInfo.UUT.CalProfileData) as CalibrationProfileBase;

                        var viewModel = new PressureControllerProfileWindowViewModel(TestConfiguration, uutProfile as PressureControllerCalibrationProfile);
                        profile = viewModel.Profile;
                        TestConfiguration.Profile = profile;
                        CalibrationProfile = profile;
                    }
                    else
                    {
                        profile = CalibrationProfile as PressureControllerCalibrationProfile;
                    }

                    // The refresh flag works only once per call. It is set back to true here, so
                    // the next call rebuilds from UUT data unless OpenCalibrationProfile clears it
                    // again.
                    _IsNeedRefreshProfile = true;
                    // For a profile from the UUT, each configuration item with the first UUT's
                    // service condition and status JoinCalibration enables and checks the test
                    // item whose TestItemID equals its Code. Items are only switched on here,
                    // never off.
                    if (_IsProfileFromUUT)
                    {
                        foreach (var item in TestConfiguration.Configuration.CalibrationItemList)
                        {
                            if (item.ServiceCondition == UUTTestPanels[0].UUTInfo.UUT.ServiceCondition)
                            {
                                if (item.Code == profile.TestItemOfIndicatorError.TestItemID)
                                {
                                    if (item.SelectedStatus == CalibrationItemConfig.JoinCalibration)
                                    {
                                        profile.TestItemOfIndicatorError.Enabled = true;
                                        profile.TestItemOfIndicatorError.IsChecked = true;
                                    }
                                }
                                if (item.Code == profile.TestItemOfControlStability.TestItemID)
                                {
                                    if (item.SelectedStatus == CalibrationItemConfig.JoinCalibration)
                                    {
                                        profile.TestItemOfControlStability.Enabled = true;
                                        profile.TestItemOfControlStability.IsChecked = true;
                                    }
                                }
                                if (item.Code == profile.TestItemOfOverUnderShoot.TestItemID)
                                {
                                    if (item.SelectedStatus == CalibrationItemConfig.JoinCalibration)
                                    {
                                        profile.TestItemOfOverUnderShoot.Enabled = true;
                                        profile.TestItemOfOverUnderShoot.IsChecked = true;
                                    }
                                }
                                if (item.Code == profile.TestItemOfStableDurationTime.TestItemID)
                                {
                                    if (item.SelectedStatus == CalibrationItemConfig.JoinCalibration)
                                    {
                                        profile.TestItemOfStableDurationTime.Enabled = true;
                                        profile.TestItemOfStableDurationTime.IsChecked = true;
                                    }
                                }
                                if (item.Code == profile.TestItemOfControlResponseTime.TestItemID)
                                {
                                    if (item.SelectedStatus == CalibrationItemConfig.JoinCalibration)
                                    {
                                        profile.TestItemOfControlResponseTime.Enabled = true;
                                        profile.TestItemOfControlResponseTime.IsChecked = true;
                                    }
                                }
                                if (item.Code == profile.TestItemOfStability.TestItemID)
                                {
                                    if (item.SelectedStatus == CalibrationItemConfig.JoinCalibration)
                                    {
                                        profile.TestItemOfStability.Enabled = true;
                                        profile.TestItemOfStability.IsChecked = true;
                                    }
                                }
                            }
                        }
                    }
                    // Every panel gets the same CalibrationProfile plus a serialized copy in its
                    // UUT. Each panel is wrapped in its own try, so a failure on one panel is
                    // handled and the others still run.
                    foreach (var item in this.UUTTestPanels)
                    {
                        try
                        {
                            item.UUTInfo.DUTProfile = this.CalibrationProfile;
                            if (item.UUTInfo.UUT != null)
                            {
                                item.UUTInfo.UUT.CalProfileData = Cal2.Util.SerializerFactory.BinarySerialize(this.CalibrationProfile).GetBuffer();
                                if (!string.IsNullOrEmpty(item.UUTInfo.UUT.UUTID))
                                {
                                    // The UUT is saved only when it has a UUTID and a stored
                                    // record with that ID already exists. A UUT with no stored
                                    // record is updated in memory only.
                                    var uutEntity = DataAccess.DataClass.UUTDAO.GetDataByUUTID(item.UUTInfo.UUT.UUTID);
                                    if (uutEntity != null)
                                    {
                                        item.UUTInfo.UUT.UpdateDate = DateTime.Now;
                                        DataAccess.DataClass.UUTDAO.Save(item.UUTInfo.UUT);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
                        }
                    }
                    // Both data areas are collapsed first and then reopened. Indicator error or
                    // stability shows the measure tab and selects index 0. Any of the four control
                    // items shows the control tab, and selects index 1 only when the measure tab
                    // stays hidden. If neither applies, FunctionTabIndex keeps its old value.
                    this.MeasureDataVisibility = this.ControlDataVisibility = Visibility.Collapsed;
                    if (profile.TestItemOfIndicatorError.IsShowTestItem || profile.TestItemOfStability.IsShowTestItem)
                    {
                        this.MeasureDataVisibility = Visibility.Visible;
                        this.FunctionTabIndex = 0;
                    }
                    if (profile.TestItemOfControlStability.IsShowTestItem ||
                        profile.TestItemOfOverUnderShoot.IsShowTestItem ||
                        profile.TestItemOfStableDurationTime.IsShowTestItem ||
                        profile.TestItemOfControlResponseTime.IsShowTestItem)
                    {
                        this.ControlDataVisibility = Visibility.Visible;
                        if (this.MeasureDataVisibility == Visibility.Collapsed)
                            this.FunctionTabIndex = 1;
                    }

                    // The profile is written back into the configuration. Each item with the first
                    // UUT's service condition becomes JoinCalibration if its test item is shown
                    // and NeverCalibration if not, so the configuration mirrors the profile.
                    foreach (var item in TestConfiguration.Configuration.CalibrationItemList)
                    {
                        if (item.ServiceCondition == UUTTestPanels[0].UUTInfo.UUT.ServiceCondition)
                        {
                            if (item.Code == profile.TestItemOfIndicatorError.TestItemID)
                            {
                                item.SelectedStatus = profile.TestItemOfIndicatorError.IsShowTestItem ? CalibrationItemConfig.JoinCalibration : CalibrationItemConfig.NeverCalibration;
                            }
                            if (item.Code == profile.TestItemOfControlStability.TestItemID)
                            {
                                item.SelectedStatus = profile.TestItemOfControlStability.IsShowTestItem ? CalibrationItemConfig.JoinCalibration : CalibrationItemConfig.NeverCalibration;
                            }
                            if (item.Code == profile.TestItemOfOverUnderShoot.TestItemID)
                            {
                                item.SelectedStatus = profile.TestItemOfOverUnderShoot.IsShowTestItem ? CalibrationItemConfig.JoinCalibration : CalibrationItemConfig.NeverCalibration;
                            }
                            if (item.Code == profile.TestItemOfStableDurationTime.TestItemID)
                            {
                                item.SelectedStatus = profile.TestItemOfStableDurationTime.IsShowTestItem ? CalibrationItemConfig.JoinCalibration : CalibrationItemConfig.NeverCalibration;
                            }
                            if (item.Code == profile.TestItemOfControlResponseTime.TestItemID)
                            {
                                item.SelectedStatus = profile.TestItemOfControlResponseTime.IsShowTestItem ? CalibrationItemConfig.JoinCalibration : CalibrationItemConfig.NeverCalibration;
                            }
                            if (item.Code == profile.TestItemOfStability.TestItemID)
                            {
                                item.SelectedStatus = profile.TestItemOfStability.IsShowTestItem ? CalibrationItemConfig.JoinCalibration : CalibrationItemConfig.NeverCalibration;
                            }
                        }
                    }
                }
            }
            // The base implementation runs on every path, including when no panel or no stored
            // profile data was found, and its result is returned.
            return base.InitCalibrationProfile();
        }

        /// <summary>
        /// 设压
        /// </summary>
        /// <param name="targetPressure">目标压力点</param>
        /// <param name="controlDelay">设压后等待时间</param>
        /// <returns>是否设置成功</returns>
        public virtual ControlPressureStatus DUTControlPressure(Pressure targetPressure, int controlDelay = 1000)
        {
            // With no controller or a virtual one, nothing is sent, there is no delay, and OK is
            // returned.
            if (DUTPressureController != null && !DUTPressureController.CommInstance.IsVirtualed)
            {
                try
                {
                    this.SetDUTTargetPressure(targetPressure);
                }
                catch (PressureControllerSetPressureException ex)
                {
                    // An out-of-range setpoint becomes a question on the UI thread. Yes returns
                    // Skip, so the point is skipped. Any other answer returns Error. All other
                    // set-pressure exception types are rethrown to the caller.
                    if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                    {
                        MessageBoxResult result = System.Windows.MessageBoxResult.None;
                        DispatcherInvoke(() =>
                        {
                            string promptInfo = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                            result = ACalMessageBox.ShowQuestion(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), promptInfo);
                        });
                        if (result == MessageBoxResult.Yes)
                            return ControlPressureStatus.Skip;
                        else
                            return ControlPressureStatus.Error;
                    }
                    else
                        throw ex;
                }

                // The wait after setting is at least 100 ms. For example, controlDelay 50 becomes
                // 100, and the default 1000 stays 1000.
                if(controlDelay<100) controlDelay = 100;
                Thread.Sleep(controlDelay);
                // One live reading is taken and its current pressure is converted into the unit of
                // the profile range. For example, 100 kPa with a range in MPa becomes 0.1 MPa. The
                // result is stored in DUTRealControllerValue for the display and the stability
                // checks.
                var pcmv = (DUTPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                pcmv.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcmv.CurrentPressure.P, pcmv.CurrentPressure.Unit, CalibrationProfile.Range.Unit),CalibrationProfile.Range.Unit.Name);
                DUTRealControllerValue = pcmv;
                return ControlPressureStatus.OK;
            }
            return ControlPressureStatus.OK;
        }

        /// <summary>
        /// 设置被检压力控制器目标压力
        /// </summary>
        /// <param name="targetPressure">目标压力点</param>
        /// <returns>是否设置成功</returns>
        public virtual bool SetDUTTargetPressure(Pressure targetPressure)
        {
            // In system test mode no command reaches the device and the call reports success.
            if (SystemTestDevice.IsTestMode)
                return true;

            if (DUTPressureController != null && !DUTPressureController.CommInstance.IsVirtualed)
            {
                // The loop runs until the set succeeds or an exception leaves it. A false return
                // from SetTargetPressure is turned into a Communication exception so that both
                // failures take the same handling path.
                while (true)
                {
                    try
                    {
                        if (!(DUTPressureController.CommInstance as IPressureController).SetTargetPressure(targetPressure))
                        {
                            throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.Communication);
                        }
                        else
                        {
                            return true;
                        }
                    }
                    catch (PressureControllerSetPressureException pcEx)
                    {
                        // Once the program is finished, stopping or stopped, a failure ends the
                        // attempt quietly with false instead of prompting.
                        if (IsTestProgramFinishedOrStoppingOrStopped)
                            return false;
                        if (!IsTestProgramFinishedOrStoppingOrStopped)
                        {
                            // A communication failure asks the user whether to retry. No throws
                            // UserException, and any other answer goes round the loop and sends
                            // the setpoint again.
                            if (pcEx.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.Communication)
                            {
                                MessageBoxResult result = System.Windows.MessageBoxResult.None;
                                DispatcherInvoke(() =>
                                {
                                    string promptInfo = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLERRORRETRY");
                                    result = ACalMessageBox.ShowQuestion(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), promptInfo);
                                });

                                if (result == MessageBoxResult.No)
                                {
                                    throw new UserException();
                                }
                            }
                            else
                            {
                                // Out-of-range errors go back to the caller; DUTControlPressure
                                // turns them into Skip or Error. Any other error type shows its
                                // message as a warning and then throws MachineException.
                                if (pcEx.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                                {
                                    throw pcEx;
                                }
                                else
                                {
                                    DispatcherInvoke(() =>
                                    {
                                        string promptInfo = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLERRORREASON") + pcEx.Message;
                                        ACalMessageBox.ShowWarningAndError(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), promptInfo);
                                    });
                                    throw new MachineException();
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 执行过载点检定
        /// </summary>
        public virtual void ExecuteDUTOverPressure()
        {
            // The overload step runs only when the profile enables over-pressure and system test
            // mode is off; otherwise the method does nothing.
            if (CalibrationProfile.IsOverPressure && !SystemTestDevice.IsTestMode)
            {
                // The overload point is setpoint × (1 + OverPercent/100). For example, setpoint 10
                // with OverPercent 12 gives 11.2, which rounds to 11 at 0 decimals. A negative
                // decimal setting is treated as 0.
                double overPoint = CurrentSetPoint.SetPoint * (1 + CalibrationProfile.OverPercent * 0.01);
                    this.ProgramStatus = TestProgramStatus.OverPressure;
                overPoint = Math.Round(overPoint, DUTPressureControllerDigitDecimals >= 0 ? DUTPressureControllerDigitDecimals : 0);
                // The overload pressure uses the unit of the range's lower bound. It replaces
                // CurrentSetPoint, so anything that reads the current point afterwards sees the
                // overload value.
                Pressure overPressure = new Pressure(overPoint, CalibrationProfile.Range.Down.SUnit);
                CurrentSetPoint = new CalibrationPointInfo(overPressure);
                if (DUTPressureController != null && !DUTPressureController.CommInstance.IsVirtualed)
                {
                    // A false result means the program is stopping, so the method returns without
                    // waiting for stability. Exceptions from the set call are not caught here.
                    if (!SetDUTTargetPressure(overPressure)) return;

                    // After a fixed 500 ms wait, one live reading is taken, converted to the range
                    // unit and stored, just as DUTControlPressure does.
                    Thread.Sleep(500);
                    var pcmv = (DUTPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                    pcmv.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcmv.CurrentPressure.P, pcmv.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                    DUTRealControllerValue = pcmv;



                    //检查稳定
                    bool isStable = false;
                    // Polls every 0.2 s. Stopping returns at once, while redo, next, previous or
                    // pausing leaves the loop. Otherwise it waits until the stable state has held
                    // without a break for OverDuration seconds. For example, with OverDuration 10,
                    // stable at 3 s, unstable at 8 s and stable again at 9 s, it exits at 19 s.
                    DateTime stableTime = DateTime.Now;
                    while (true)
                    {
                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                        if (this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                            this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                            this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                            this.ProgramStatus == TestProgramStatus.Pausing) break;

                        Cal2.Util.DispatcherSleeper.Sleep(0.2);

                        // A missing or faulted reading skips the pass without resetting the
                        // stability timer or the stable state.
                        if (this.DUTRealControllerValue == null || this.DUTRealControllerValue.IsFault) continue;

                        // The control state is only ever set to true here, when the reading
                        // reports Control mode; it is never cleared in this loop.
                        if (this.DUTRealControllerValue.ControlMode == PressureControlMode.Control
                            || this.DUTRealControllerValue.ControlMode == PressureControlMode.Control)
                        {
                            this.DUTPressureControllerControlState = true;
                        }
                        this.DUTPressureControllerStableState = this.DUTRealControllerValue.StableState;

                        // The timer starts on the first stable pass and is kept while readings
                        // stay stable. Any unstable reading clears isStable, so the next stable
                        // pass starts counting from zero again.
                        if (this.DUTPressureControllerStableState)
                        {
                            if (!isStable)
                            {
                                isStable = true;
                                stableTime = DateTime.Now;
                            }

                        }
                        else
                        {
                            isStable = false;
                        }
                        if (isStable)
                        {
                            if ((DateTime.Now - stableTime).TotalSeconds >= CalibrationProfile.OverDuration)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // With no controller or a virtual one, a message holding the overload pressure
                    // is shown and the method returns without any stability wait.
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PLEASEHANDLEOVERPRESSURETEST"), overPressure.ToString()));
                    });
                }
            }
        }

        /// <summary>
        /// 根据规程中压控小数位处理数据流测量数据（多显）
        /// </summary>
        /// <param name="data">测量数据</param>
        /// <returns>规程中压控小数位处理后的数据</returns>
        public string RoundDUTPressureControllerData(double data)
        {
            // A negative decimal setting formats with no decimals, so 12.6 becomes "13". Otherwise
            // DecimalDigitsRound.Round applies the configured number of decimals.
            if (DUTPressureControllerDigitDecimals < 0)
                return data.ToString("F0");
            return Cal2.Util.DecimalDigitsRound.Round(data, DUTPressureControllerDigitDecimals);
        }
        #endregion

        /// <summary>
        /// 令移动点到稳定控制项
        /// </summary>
        private void MoveToStableControl()
        {
            ((this.MyWindow) as Views.GeneralTestProgramView).dgTestItemOfControlStability.Focus();
        }

        /// <summary>
        /// 令移动点到稳定时间项
        /// </summary>
        private void MoveToStabilityTimeControl()
        {
            ((this.MyWindow) as Views.GeneralTestProgramView).dgTestItemOfStableDurationTime.Focus();
        }

        /// <summary>
        /// 令移动点到控制响应时间项
        /// </summary>
        private void MoveToResponseControl()
        {
            ((this.MyWindow) as Views.GeneralTestProgramView).dgTestItemOfControlResponseTime.Focus();
        }

        /// <summary>
        /// 令移动点到输入界面
        /// </summary>
        private void MoveToDataInputView()
        {
            // Requires MyWindow to be a GeneralTestProgramView. The text box gets keyboard focus
            // first, and then it is registered as the focused element of the flyout's focus scope.
            var ctrl = ((this.MyWindow) as Views.GeneralTestProgramView);
            ctrl.ucCalDataInput.TxtDataInputPanelFocus.Focus();
            // Setting the flyout's focused element gives the flyout logical focus on the input
            // box, so focus returns there when the flyout becomes active again.
            System.Windows.Input.FocusManager.SetFocusedElement(ctrl.DataInputFlyout, ctrl.ucCalDataInput.TxtDataInputPanelFocus);
        }
    }
}
