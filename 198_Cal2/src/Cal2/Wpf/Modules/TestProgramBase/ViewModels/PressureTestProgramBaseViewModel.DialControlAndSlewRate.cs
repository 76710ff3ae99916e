/*
 * Configures the pressure controller's slew rate and moves dial-control and data-entry focus
 * across the UUT test panels for a pressure test program. It also builds UUT objects from
 * camera-recognized gauge data. For slew rate, the mode overload works out a rate per second, from
 * a switch set point, a caller value or the gauge tolerance, and then passes it to the overload
 * that drives the controller. The dial-control methods keep a focused panel and a numeric field
 * index, and each change to either restarts the dial control on the dispatcher. For auto
 * recognition, a UUT is created from the last saved UUT or from defaults, filled from the
 * recognizer, and then added as a panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// Injected through MEF and passed to the view and sub-window helpers that open the
        /// controller-settings and remark dialogs.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;
        private UUTTestPanelViewModelBase _DialControlFocusUUTPanel;
        private int _CurrentNumericUpDownIndex;
        /// <summary>
        /// True while a reference data input has keyboard focus, so dial input is suppressed during
        /// that time.
        /// </summary>
        private bool _DisableDialControl = false;
        /// <summary>
        /// Holds the last mode the controller accepted; it is only updated after a successful set,
        /// so a failed call leaves the previous mode recorded.
        /// </summary>
        private SlewRateMode _CurrentSlewRateMode = SlewRateMode.Fast;
        /// <summary>
        /// Focus used by the per-DUT data-input walk, kept apart from the dial-control focus so the
        /// two sequences do not disturb each other.
        /// </summary>
        private UUTTestPanelViewModelBase _CurrentFocusUUTPanel;









        /// <summary>
        /// Device whose communication instance is cast to IPressureController for slew-rate calls
        /// and checked by the settings command; null means no controller is driven.
        /// </summary>
        public ConfigurableDevice WorkingPressureController { get; set; }

        #region SlewRate

        /// <summary>
        /// Works out a PressureSlewRate for the mode and sends it on. Fast mode leaves ChangeRate
        /// null, so the controller goes to its maximum. Other modes get a per-second rate from a
        /// switch set point, from setSlewrate for Military1362, or from the gauge tolerance.
        /// </summary>
        protected bool SetSlewrate(SlewRateMode mode, double? setSlewrate = null)
        {
            // ChangeRate starts null, so the check below is always true here and only the mode
            // decides whether a rate is computed.
            PressureSlewRate slewRate = new PressureSlewRate()
            {
                Mode = mode,
                ChangeRate = null
            };

            if (slewRate.ChangeRate == null && slewRate.Mode != SlewRateMode.Fast)
            {
                double? tempSlewrate = null;

                // Pressure switches can carry a custom low control rate on the profile; the rate
                // then comes from the current set point and not from the tolerance.
                if (TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES)
                {
                    SwitchCalibrationPointInfo pressureSwitchSetPoint = CurrentSetPoint as SwitchCalibrationPointInfo;
                    PressureSwitchCalibrationProfile pressureSwitchProfile = TestConfiguration.Profile as PressureSwitchCalibrationProfile;

                    if (pressureSwitchProfile != null && pressureSwitchProfile.IsCustomLowSlewrateValue && pressureSwitchSetPoint != null)
                    {
                        // A high/low set point keeps separate rates: the up stroke uses the high
                        // set point rate and the down stroke uses the low set point rate. Any
                        // other stroke leaves the rate unset.
                        if (pressureSwitchSetPoint.IsHighLowSetPoint)
                        {
                            PressureSwitchHighLowCalibrationPointInfo pressureSwitchHighLowSetPoint = pressureSwitchSetPoint as PressureSwitchHighLowCalibrationPointInfo;

                            if (pressureSwitchHighLowSetPoint != null)
                            {
                                if (CurrentStroke.Stroke == TestStroke.Up)
                                {
                                    tempSlewrate = pressureSwitchHighLowSetPoint.HighSetPointLowControlSlewrateValue;
                                }
                                else if (CurrentStroke.Stroke == TestStroke.Down)
                                {
                                    tempSlewrate = pressureSwitchHighLowSetPoint.LowSetPointLowControlSlewrateValue;
                                }
                            }
                        }
                        else
                        {
                            tempSlewrate = pressureSwitchSetPoint.LowControlSlewrateValue;
                        }
                    }
                }

                // 1362 軍品式壓力計
                if (TestConfiguration.UUTType.UUTTypeID == UUTTypes.Military1362)
                {
                    // A caller-supplied rate replaces any switch value, but only for this UUT
                    // type; for every other type setSlewrate is ignored.
                    if (setSlewrate != null)
                    {
                        tempSlewrate = setSlewrate;
                    }
                }

                // The unit of the first panel's gauge range is used for every rate, so all panels
                // are assumed to share it.
                PressureGaugeInfo pressureGaugeInfo = UUTTestPanels.FirstOrDefault()?.UUTInfo as PressureGaugeInfo;
                Unit unit = pressureGaugeInfo?.Range.Unit;

                ChangeRate<Pressure> changeRate = new ChangeRate<Pressure>();

                // A one-second period makes each Value below a rate per second in the gauge unit.
                changeRate.Period = TimeSpan.FromSeconds(1);

                // An explicit rate is the slow rate: Slow uses it as is and Normal doubles it, so
                // a switch value of 0.05 gives 0.05 in Slow and 0.1 in Normal.
                if (tempSlewrate != null && tempSlewrate.HasValue)
                {
                    if (slewRate.Mode == SlewRateMode.Slow)
                    {
                    }
                    else if (slewRate.Mode == SlewRateMode.Normal)
                    {
                        tempSlewrate = tempSlewrate * 2;
                    }

                    // The same Value is used for Slow, Normal and any other non-Fast mode once the
                    // scaling above has been applied.
                    changeRate.Value = new Pressure(tempSlewrate.Value, unit.Name);

                    slewRate.ChangeRate = changeRate;
                }
                else
                {
                    // With no explicit rate, the rate comes from the tolerance: a tolerance of 0.5
                    // gives 0.05 per second in Slow and 0.1 in Normal, and any other non-Fast mode
                    // uses the full 0.5.
                    double? tolerance = pressureGaugeInfo?.GetTolerance();

                    if (tolerance != null && unit != null)
                    {
                        double value = tolerance.Value;

                        if (slewRate.Mode == SlewRateMode.Slow)
                        {
                            value = tolerance.Value / 10 * 1;
                        }
                        else if (slewRate.Mode == SlewRateMode.Normal)
                        {
                            value = tolerance.Value / 10 * 2;
                        }

                        changeRate.Value = new Pressure(value, unit.Name);

                        slewRate.ChangeRate = changeRate;
                    }
                }
            }

            // If neither source gave a value (no tolerance or no unit), ChangeRate stays null and
            // the controller call below receives a null rate.
            return SetSlewrate(slewRate);
        }

        /// <summary>
        /// Applies a slew rate to the working controller and returns whether it was accepted. On
        /// failure it shows a warning or error dialog on the UI thread, unless the test program is
        /// finishing, stopping or stopped.
        /// </summary>
        protected bool SetSlewrate(PressureSlewRate pressureSlewRate)
        {
            bool isSuccess = true;

            // Test mode, no controller or a virtual one skip the device call entirely and count as
            // success.
            if (SystemTestDevice.IsTestMode)
            {
                return isSuccess;
            }

            if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed)
            {
                return isSuccess;
            }

            IPressureController InstrumentPressureController = WorkingPressureController.CommInstance as IPressureController;

            // Controllers with no slew-rate support are skipped, but step controllers still go on
            // and have their mode recorded below.
            if (InstrumentPressureController.SlewRateType == SlewRateType.None && !(InstrumentPressureController is IStepPressureController))
            {
                return isSuccess;
            }

            // A missing mode is treated as Slow.
            SlewRateMode mode = pressureSlewRate.Mode ?? SlewRateMode.Slow;

            Pressure slewrate = pressureSlewRate.ChangeRate == null ? null : pressureSlewRate.ChangeRate.Value;

            try
            {
                // Level controllers take only the mode, so the computed rate is ignored; Value
                // controllers take a number, or go to their maximum in Fast mode.
                if (InstrumentPressureController.SlewRateType == SlewRateType.Level)
                {
                    if (!InstrumentPressureController.SetSlewrate(mode))
                    {
                        isSuccess = false;
                    }
                }
                else if (InstrumentPressureController.SlewRateType == SlewRateType.Value)
                {
                    // Fast is not sent as a number: the controller is told to use its maximum
                    // rate.
                    if (mode == SlewRateMode.Fast)
                    {
                        if (!InstrumentPressureController.SetMaxSlewrateValue())
                        {
                            isSuccess = false;
                        }
                    }
                    else
                    {
                        if (!InstrumentPressureController.SetSlewrateValue(slewrate))
                        {
                            isSuccess = false;
                        }
                    }
                }

                // A step controller with SlewRateType None reaches here without any device call
                // and still counts as success.
                if (isSuccess)
                {
                    _CurrentSlewRateMode = mode;
                }
                else
                {
                    // No dialog while the program is ending, so a failing controller during
                    // shutdown does not leave a modal box open.
                    if (!IsTestProgramFinishedOrStoppingOrStopped)
                    {
                        DispatcherInvoke(new Action(() =>
                        {
                            string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETSLEWRATEERROR");
                            string targetValueMsg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TARGETVALUE");
                            string slewrateMsg = String.Empty;

                            if (slewrate != null && !slewrate.IsEmpty())
                            {
                                slewrateMsg = String.Format("{0}: {1}", targetValueMsg, slewrate);
                            }

                            message = message + System.Environment.NewLine + slewrateMsg;

                            ACalMessageBox.ShowWarningAndError(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                        }));
                    }
                }
            }
            catch (Exception exc)
            {
                // The exception dialog adds the exception message to the same text that the
                // warning path builds.
                if (!IsTestProgramFinishedOrStoppingOrStopped)
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETSLEWRATEERROR");
                        string targetValueMsg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TARGETVALUE");
                        string slewrateMsg = String.Empty;

                        if (slewrate != null && !slewrate.IsEmpty())
                        {
                            slewrateMsg = String.Format("{0}: {1}", targetValueMsg, slewrate);
                        }

                        message = message + System.Environment.NewLine + slewrateMsg + System.Environment.NewLine + exc.Message;

                        ACalMessageBox.ShowError(message);
                    }));

                    // isSuccess only drops to false inside this branch, so an exception while the
                    // program is finishing or stopped is swallowed and the method returns true.
                    isSuccess = false;
                }
            }

            return isSuccess;
        }
        #endregion SlewRate

        #region DialControl

        public IDelegateCommand ReferenceGotFocusCommand { get; private set; }

        public IDelegateCommand ReferenceLostFocusCommand { get; private set; }

        /// <summary>
        /// Implemented by each concrete test program to create a panel for one UUT.
        /// </summary>
        protected abstract void AddUUTPanel(UUTBaseInfo uut);

        private DialControl _DialControlInstance;
        public DialControl DialControlInstance
        {
            get
            {
                return _DialControlInstance;
            }
            // The setter logs whether the control is attached, since the focus handlers below use
            // it without a null check.
            set
            {
                _DialControlInstance = value;

                Cal2Logger.Instance.Debug(_DialControlInstance != null ? "_DialControlInstance != null" : "_DialControlInstance == null");
            }
        }

        public UUTTestPanelViewModelBase DialControlFocusUUTPanel
        {
            get
            {
                return _DialControlFocusUUTPanel;
            }
            // When the focused panel really changes, dial control is restarted on the UI thread
            // unless the control already has focus.
            set
            {
                if (SetPropertyValue(ref _DialControlFocusUUTPanel, value, "DialControlFocusUUTPanel"))
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        if (!DialControlInstance.IsFocused)
                            DialControlInstance.StartDialControl();
                    }));
                }

            }
        }

        public bool DisableDialControl
        {
            get
            {
                return _DisableDialControl;
            }
            set
            {
                SetPropertyValue(ref _DisableDialControl, value, "DisableDialControl");
            }
        }

        public int CurrentNumericUpDownIndex
        {
            get
            {
                return _CurrentNumericUpDownIndex;
            }
            // Same restart rule as the panel setter. Setting panel and index one after the other
            // can raise two restarts, but the IsFocused check keeps a focused control from
            // restarting.
            set
            {
                if (SetPropertyValue(ref _CurrentNumericUpDownIndex, value, "CurrentNumericUpDownIndex"))
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        if (!DialControlInstance.IsFocused)
                            DialControlInstance.StartDialControl();
                    }));
                }
            }
        }

        /// <summary>
        /// Needs at least one panel. It starts on the first panel, at field 0 for tapping profiles
        /// and field 2 otherwise, and then gives the dial control focus and starts it.
        /// </summary>
        public virtual void InitDialControl()
        {
            DispatcherInvoke(new Action(() =>
            {
                DialControlFocusUUTPanel = UUTTestPanels[0];
                CurrentNumericUpDownIndex = CalibrationProfile.IsTapping ? 0 : 2;

                DialControlInstance.Focus();

                DialControlInstance.StartDialControl();
            }));
        }

        /// <summary>
        /// Writes a dial value into the current field of the focused panel only; if no panel has
        /// focus (null after the last step), nothing is written.
        /// </summary>
        public void SetCurrentNumericUpDownValue(double d)
        {
            foreach (UUTTestPanelViewModelBase uutTestPanel in UUTTestPanels)
            {
                if (uutTestPanel == DialControlFocusUUTPanel)
                {
                    uutTestPanel.SetNumericUpDownValue(CurrentNumericUpDownIndex, d);

                    break;
                }
            }
        }

        /// <summary>
        /// Moves dial focus to the next input. In tapping mode, field 0 is filled on every panel,
        /// then field 1 on every panel. Otherwise field 2 is filled panel by panel. Focus ends as
        /// null with index -1.
        /// </summary>
        public virtual void GoNextDataInputItem()
        {
            try
            {
                // With two panels in tapping mode the walk is (P0,0), (P1,0), (P0,1), (P1,1), then
                // (null,-1). An index other than 0 or 1 changes nothing.
                if (CalibrationProfile.IsTapping)
                {
                    if (CurrentNumericUpDownIndex == 0)
                    {
                        for (Int32 i = 0; i < UUTTestPanels.Count; i++)
                        {
                            if (UUTTestPanels[i] == DialControlFocusUUTPanel)
                            {
                                if (i + 1 < UUTTestPanels.Count)
                                {
                                    DialControlFocusUUTPanel = UUTTestPanels[i + 1];
                                }
                                else
                                {
                                    // After the last panel in the first tapping pass, focus wraps
                                    // to the first panel for the second field.
                                    DialControlFocusUUTPanel = UUTTestPanels[0];

                                    CurrentNumericUpDownIndex = 1;
                                }

                                return;
                            }
                        }
                    }
                    else if (CurrentNumericUpDownIndex == 1)
                    {
                        for (Int32 i = 0; i < UUTTestPanels.Count; i++)
                        {
                            if (UUTTestPanels[i] == DialControlFocusUUTPanel)
                            {
                                if (i + 1 < UUTTestPanels.Count)
                                {
                                    DialControlFocusUUTPanel = UUTTestPanels[i + 1];
                                }
                                else
                                {
                                    // The end of the second pass ends dial input; index -1 matches
                                    // no field when the highlight is refreshed.
                                    DialControlFocusUUTPanel = null;

                                    CurrentNumericUpDownIndex = -1;
                                }

                                return;
                            }
                        }
                    }
                }
                else
                {
                    // If the focused panel is not found in the list (for example it is already
                    // null), the loop ends without a change and only the highlight is refreshed.
                    for (Int32 i = 0; i < UUTTestPanels.Count; i++)
                    {
                        if (UUTTestPanels[i] == DialControlFocusUUTPanel)
                        {
                            if (i + 1 < UUTTestPanels.Count)
                            {
                                DialControlFocusUUTPanel = UUTTestPanels[i + 1];

                                CurrentNumericUpDownIndex = 2;
                            }
                            else
                            {
                                DialControlFocusUUTPanel = null;

                                CurrentNumericUpDownIndex = -1;
                            }

                            return;
                        }
                    }
                }
            }
            finally
            {
                // Runs on every path, including the early returns, so the highlight always follows
                // the new focus.
                SetCurrentNumericUpDownBackground();
            }
        }

        /// <summary>
        /// Clears every panel first so only the focused panel's current field stays highlighted;
        /// with null focus nothing is highlighted.
        /// </summary>
        public void SetCurrentNumericUpDownBackground()
        {
            ClearNumericUpDownBackground();

            foreach (UUTTestPanelViewModelBase uutTestPanel in UUTTestPanels)
            {
                if (uutTestPanel == DialControlFocusUUTPanel)
                {
                    uutTestPanel.SetNumericUpDownBackground(CurrentNumericUpDownIndex);
                }
            }
        }

        public void ClearNumericUpDownBackground()
        {
            foreach (UUTTestPanelViewModelBase uutTestPanel in UUTTestPanels)
            {
                uutTestPanel.ClearNumericUpDownBackground();
            }
        }

        /// <summary>
        /// Bindable set point for the dial control that raises a change notification only when the
        /// value differs.
        /// </summary>
        public double DialControlSetPoint
        {
            get
            {
                return _DialControlSetPoint;
            }
            set
            {
                SetPropertyValue(ref _DialControlSetPoint, value, "DialControlSetPoint");
            }
        }

        /// <summary>
        /// Opens the dial-control help file through the shell, and does nothing if the file does
        /// not exist.
        /// </summary>
        private void HelpDialControl()
        {
            if (!File.Exists(Cal2FileSystem.Instance.DialControlHelpFile))
                return;
            Process.Start(Cal2FileSystem.Instance.DialControlHelpFile);
        }

        /// <summary>
        /// While a reference field is being edited, dial control is disabled so dial input does not
        /// go into the panels' fields.
        /// </summary>
        private void GotReferenceDataInputFocus(RoutedEventArgs e)
        {
            DisableDialControl = true;
        }

        /// <summary>
        /// Turns dial control back on when the reference field loses focus.
        /// </summary>
        private void LoseReferenceDataInputFocus(RoutedEventArgs e)
        {
            DisableDialControl = false;
        }
        #endregion DialControl

        /// <summary>
        /// Panel that currently takes per-DUT data input; null once the walk has passed the last
        /// panel.
        /// </summary>
        public UUTTestPanelViewModelBase CurrentFocusUUTPanel
        {
            get
            {
                return _CurrentFocusUUTPanel;
            }
            set
            {
                SetPropertyValue(ref _CurrentFocusUUTPanel, value, "CurrentFocusUUTPanel");
            }
        }

        /// <summary>
        /// Highlights field 0 of the focused DUT panel and clears all other panels.
        /// </summary>
        public void SetDataInputBackground()
        {
            foreach (UUTTestPanelViewModelBase uutTestPanel in UUTTestPanels)
            {
                if (uutTestPanel == CurrentFocusUUTPanel)
                {
                    uutTestPanel.SetNumericUpDownBackground(0);
                }
                else
                {
                    uutTestPanel.ClearNumericUpDownBackground();
                }
            }
        }

        /// <summary>
        /// Overridable entry point for the data-input panel; by default it only sets up the manual
        /// pressure control panel.
        /// </summary>
        public virtual void InitDataInputPanel()
        {
            InitializeManualControlPressurePanel();
        }

        /// <summary>
        /// Moves data-input focus to the next DUT panel, or to null after the last one. The finally
        /// block then refreshes the highlight and raises DUTDataInputFocuse, if it is set, even
        /// when focus did not move.
        /// </summary>
        public void GoNextDataInputDUT()
        {
            try
            {
                for (Int32 i = 0; i < UUTTestPanels.Count; i++)
                {
                    if (UUTTestPanels[i] == CurrentFocusUUTPanel)
                    {
                        if (i + 1 < UUTTestPanels.Count)
                        {
                            CurrentFocusUUTPanel = UUTTestPanels[i + 1];
                        }
                        else
                        {
                            CurrentFocusUUTPanel = null;
                        }

                        return;
                    }
                }
            }
            finally
            {
                SetDataInputBackground();

                if (DUTDataInputFocuse != null)
                    DUTDataInputFocuse();
            }

        }

        /// <summary>
        /// False without a real, connected controller; otherwise the settings can be opened only
        /// when calibration is not running.
        /// </summary>
        public virtual bool CanPressureControllerSettings
        {
            get
            {
                if (WorkingPressureController == null || WorkingPressureController.CommInstance == null || WorkingPressureController.CommInstance.IsVirtualed)
                    return false;

                return !IsCalibratingStatus();
            }
        }

        /// <summary>
        /// Opens the controller settings view for the current UUT type, in the advanced form when
        /// the conditions below hold.
        /// </summary>
        private void PressureControllerSettings()
        {
            bool showAdvancedSetting = false;
            // Advanced settings require a step controller and a pressure switch or Level UUT type;
            // any other combination uses the basic form of the same view.
            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && WorkingPressureController.CommInstance is IStepPressureController && TestConfiguration != null && (TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES || TestConfiguration.UUTType.UUTTypeID == UUTTypes.Level))
                showAdvancedSetting = true;

            if (showAdvancedSetting)
            {
                PressureControllerSettingViewModel viewModel = new PressureControllerSettingViewModel(false, TestConfiguration.UUTType, showAdvancedSetting, WorkingPressureController.CommInstance as IStepPressureController);
                ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_PressureControllerSettingView", viewModel, View, MyWindow);
            }
            else
            {
                PressureControllerSettingViewModel viewModel = new PressureControllerSettingViewModel(false, TestConfiguration.UUTType);
                ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_PressureControllerSettingView", viewModel, View, MyWindow);
            }
        }

        /// <summary>
        /// Shows the calibration remark dialog with one entry per panel (its name and remark) and
        /// writes the edited notes back.
        /// </summary>
        private void EditCalRemark()
        {
            IEnumerable<DUTNoteInfo> infoList = UUTTestPanels.Select(t => new DUTNoteInfo(t.PanelName, t.CalRemark));

            CalibrationRemarkViewModel viewModel = new CalibrationRemarkViewModel(infoList.ToList());

            bool? isSuccess = ShowSubWindow(_uiVisualizer, "Cal2UI_TestProgram_CalibrationRemarkView", viewModel);

            // Notes are written back only when the dialog returns true, by position, so NoteList
            // must keep the order and count of UUTTestPanels.
            if (isSuccess != null && (bool)isSuccess)
            {
                Int32 i = 0;

                foreach (DUTNoteInfo item in viewModel.NoteList)
                {
                    UUTTestPanels[i].CalRemark = item.Note;

                    i++;
                }
            }
        }

        /// <summary>
        /// Any exception from stopping the audio player is ignored, so it is safe to call when
        /// nothing is playing.
        /// </summary>
        public void StopAlarmAudio()
        {
            try
            {
                AudioHelper.PlayerStop();
            }
            catch
            {
            }
        }

        #region Auto Recognition
        /// <summary>
        /// Returns a UUT template for a new entry. It copies the last updated UUT of the current
        /// type when asked and one exists; otherwise it builds a new UUT with type defaults.
        /// </summary>
        public virtual UUT CreateUUTObject(bool isBaseLatserUUT = true)
        {
            UUT _UUT = null;

            // When isBaseLatserUUT is false, this lookup is skipped and the UUT is always built
            // from defaults.
            if (isBaseLatserUUT)
            {
                _UUT = UUTDAO.GetLastUpdateUUT(TestConfiguration.Configuration.CurrentUUTType);
            }

            if (_UUT != null)
            {
                _UUT.IsLatestUUT = true;

                _UUT.SetAddStatus();

                // The copied UUT is marked as latest and set to add status. Its stored profile is
                // dropped so the profile can be rebuilt for the new entry.
                _UUT.CalProfileData = null;
            }
            else
            {
                // A fresh UUT gets the configured classification and type, gauge (G) sensor type
                // and Shotpin set to true.
                _UUT = new UUT();

                _UUT.CurrentUUTClassification = TestConfiguration.Configuration.CurrentUUTClassification;

                _UUT.CurrentUUTType = TestConfiguration.Configuration.CurrentUUTType;

                _UUT.PressureSensorType = PressureSensorType.G;

                _UUT.Shotpin = true;

                // The ACal, ACal530 and ACal550 types switch the sensor type to A.
                if (TestConfiguration.UUTType.UUTTypeID == UUTTypes.ACal || TestConfiguration.UUTType.UUTTypeID == UUTTypes.ACal530 || TestConfiguration.UUTType.UUTTypeID == UUTTypes.ACal550)
                {
                    _UUT.PressureSensorType = PressureSensorType.A;
                }
            }

            return _UUT;
        }

        /// <summary>
        /// Builds a UUT and fills it from recognizer data. The last saved UUT is used as the base
        /// only in the traditional model or when stations are not supported. If the result has a
        /// full range and unit, a serialized calibration profile is attached.
        /// </summary>
        public virtual UUT CreateUUTObject(RecognizedDutInfo dutInfoFromRecognizer, AutoReaderViewModel autoReader = null, bool checkDutInfo = true)
        {
            UUT _UUT = CreateUUTObject(TestConfiguration.UsingTraditionalModel || !IsSupportStation);

            // For dial pressure gauges the scale multiplier switch follows the global setting;
            // with no recognizer data this block and the filling below are skipped.
            if (dutInfoFromRecognizer != null && _UUT.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE)
            {
                _UUT.EnableScaleMultiplier = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier && (_UUT != null ? _UUT.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE : false);

                // In the traditional or no-station case, a multiplier copied from the last UUT is
                // reset to 1 when the multiplier is enabled.
                if(TestConfiguration.UsingTraditionalModel || !IsSupportStation)
                    if (_UUT.EnableScaleMultiplier) _UUT.ScaleMultiplier = 1;
            }

            if (dutInfoFromRecognizer != null)
            {
                SetUUTDefault(_UUT, dutInfoFromRecognizer, checkDutInfo);

                // The profile is only built when LRV, URV and unit are all present, so a partial
                // recognition leaves CalProfileData as set earlier.
                if (_UUT.InputSignalLRV.HasValue && _UUT.InputSignalURV.HasValue && !String.IsNullOrEmpty(_UUT.InputSignalUnit))
                {
                    CalibrationProfileBase UUTCalProfile = new UUTCalProfileHelper(_UUT, null, false, true, true, MyViewWindow).Profile;

                    if (UUTCalProfile != null)
                    {
                        _UUT.CalProfileData = SerializerFactory.BinarySerialize(UUTCalProfile).GetBuffer();
                    }
                }
            }

            return _UUT;
        }

        /// <summary>
        /// Copies recognized values into the UUT, but only for dial, precise dial and locomotive
        /// gauges; other types and null recognizer data leave the UUT unchanged.
        /// </summary>
        public void SetUUTDefault(UUT tempUUT, RecognizedDutInfo dutInfoFromRecognizer, bool checkDutInfo = true)
        {
            double accuracyValue;

            if (dutInfoFromRecognizer != null)
            {
                if (tempUUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE ||
                    tempUUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE ||
                    tempUUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
                {
                    // With checking on, NaN numbers and empty strings are skipped, so values
                    // already held from the last UUT are kept. With checking off, LRV, URV and
                    // resolution are copied even when NaN, and text is copied when only non-null.
                    if (checkDutInfo)
                    {
                        if (!Double.IsNaN(dutInfoFromRecognizer.Lrv))
                        {
                            tempUUT.InputSignalLRV = dutInfoFromRecognizer.Lrv;
                        }

                        if (!Double.IsNaN(dutInfoFromRecognizer.Urv))
                        {
                            tempUUT.InputSignalURV = dutInfoFromRecognizer.Urv;
                        }

                        if (!Double.IsNaN(dutInfoFromRecognizer.Resolution))
                        {
                            tempUUT.Resolution = dutInfoFromRecognizer.Resolution;
                        }

                        if (dutInfoFromRecognizer?.Name?.Value != null && !String.IsNullOrEmpty(dutInfoFromRecognizer.Name.Value.ToString()))
                        {
                            tempUUT.Name = dutInfoFromRecognizer.Name.Value.ToString();
                        }

                        if (dutInfoFromRecognizer?.Sn?.Value != null && !String.IsNullOrEmpty(dutInfoFromRecognizer.Sn.Value.ToString()))
                        {
                            tempUUT.FactoryNo = dutInfoFromRecognizer.Sn.Value.ToString();
                        }

                        if (dutInfoFromRecognizer?.Manufacturer?.Value != null && !String.IsNullOrEmpty(dutInfoFromRecognizer.Manufacturer.Value.ToString()))
                        {
                            tempUUT.ManufacturerName = dutInfoFromRecognizer.Manufacturer.Value.ToString();
                        }

                        double? tempAccuracy = null;

                        // A recognized accuracy is used only if its text parses as a number. If it
                        // is present but does not parse, no default is applied and it counts as
                        // missing.
                        if (dutInfoFromRecognizer.Accuracy?.Value != null && DataConverter.ICStringToDouble(dutInfoFromRecognizer.Accuracy.Value.ToString(), out accuracyValue))
                        {
                            tempAccuracy = accuracyValue;
                        }
                        else if (dutInfoFromRecognizer.Accuracy == null && Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsUseDefaultWhenAccuracyMissing && IsConSTSoftware)
                        {
                            // A default accuracy is only used when the recognizer gave no accuracy
                            // at all, the global option is on and IsConSTSoftware is true. The
                            // precise gauge chooses its default by front or back subtype; other
                            // subtypes get none.
                            switch (tempUUT.CurrentUUTType.UUTTypeID)
                            {
                                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
                                    tempAccuracy = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy.DefaultAccuracy;
                                    break;
                                case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE:
                                    if (tempUUT.UUTSubType.UUTTypeID == UUTTypes.Precision200_Back)
                                    {
                                        tempAccuracy = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy.DefaultAccuracy;
                                    }
                                    else if (tempUUT.UUTSubType.UUTTypeID == UUTTypes.Precision200_Front)
                                    {
                                        tempAccuracy = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.DefaultAccuracy;
                                    }
                                    break;
                                case UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE:
                                    tempAccuracy = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.LocomotivePressureGauge.Accuracy.DefaultAccuracy;
                                    break;
                                default:
                                    break;
                            }
                        }

                        // Outside ConST software the accuracy is a full-span tolerance; in ConST
                        // software it selects a verification level.
                        if (tempAccuracy.HasValue)
                        {
                            if (!IsConSTSoftware)
                            {
                                tempUUT.SelectedToleranceType = AccuracyType.FullSpan;
                                tempUUT.ToleranceFullSpan = tempAccuracy.Value;
                            }
                            else
                            {
                                tempUUT.SelectedToleranceType = AccuracyType.VerificationLevel;
                                tempUUT.ToleranceLevelSelectedItem = tempAccuracy.Value;
                            }
                        }
                        else if (!tempAccuracy.HasValue)
                        {
                            // A missing accuracy clears the full-span tolerance outside ConST
                            // software, while in ConST software the earlier level is kept.
                            if (!IsConSTSoftware)
                            {
                                tempUUT.SelectedToleranceType = AccuracyType.FullSpan;
                                tempUUT.ToleranceFullSpan = null;
                            }
                        }

                        if (dutInfoFromRecognizer?.Unit?.Value != null && !String.IsNullOrEmpty(dutInfoFromRecognizer.Unit.Value.ToString()))
                        {
                            tempUUT.InputSignalUnitObject = Unit.GetUnit(dutInfoFromRecognizer.Unit.Value.ToString());
                        }
                    }
                    else
                    {
                        // Unchecked copy: NaN range or resolution values are written as they are.
                        tempUUT.InputSignalLRV = dutInfoFromRecognizer.Lrv;

                        tempUUT.InputSignalURV = dutInfoFromRecognizer.Urv;

                        tempUUT.Resolution = dutInfoFromRecognizer.Resolution;

                        if (dutInfoFromRecognizer?.Name?.Value != null)
                        {
                            tempUUT.Name = dutInfoFromRecognizer.Name.Value.ToString();
                        }

                        if (dutInfoFromRecognizer?.Sn?.Value != null)
                        {
                            tempUUT.FactoryNo = dutInfoFromRecognizer.Sn.Value.ToString();
                        }

                        if (dutInfoFromRecognizer?.Manufacturer?.Value != null)
                        {
                            tempUUT.ManufacturerName = dutInfoFromRecognizer.Manufacturer.Value.ToString();
                        }

                        double? tempAccuracy = null;

                        if (dutInfoFromRecognizer.Accuracy?.Value != null && DataConverter.ICStringToDouble(dutInfoFromRecognizer.Accuracy.Value.ToString(), out accuracyValue))
                        {
                            tempAccuracy = accuracyValue;
                        }
                        else if (dutInfoFromRecognizer.Accuracy == null && Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsUseDefaultWhenAccuracyMissing && IsConSTSoftware)
                        {
                            switch (tempUUT.CurrentUUTType.UUTTypeID)
                            {
                                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
                                    tempAccuracy = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy.DefaultAccuracy;
                                    break;
                                case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE:
                                    if(tempUUT.UUTSubType.UUTTypeID == UUTTypes.Precision200_Back)
                                    {
                                        tempAccuracy = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy.DefaultAccuracy;
                                    }
                                    else if (tempUUT.UUTSubType.UUTTypeID == UUTTypes.Precision200_Front)
                                    {
                                        tempAccuracy = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.DefaultAccuracy;
                                    }
                                    break;
                                case UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE:
                                    tempAccuracy = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.LocomotivePressureGauge.Accuracy.DefaultAccuracy;
                                    break;
                                default:
                                    break;
                            }
                        }

                        if (tempAccuracy.HasValue)
                        {
                            if (!IsConSTSoftware)
                            {
                                tempUUT.SelectedToleranceType = AccuracyType.FullSpan;
                                tempUUT.ToleranceFullSpan = tempAccuracy.Value;
                            }
                            else
                            {
                                tempUUT.SelectedToleranceType = AccuracyType.VerificationLevel;
                                tempUUT.ToleranceLevelSelectedItem = tempAccuracy.Value;
                            }
                        }
                        else if (!tempAccuracy.HasValue)
                        {
                            if (!IsConSTSoftware)
                            {
                                tempUUT.SelectedToleranceType = AccuracyType.FullSpan;
                                tempUUT.ToleranceFullSpan = null;
                            }
                        }

                        if (dutInfoFromRecognizer?.Unit?.Value != null && !String.IsNullOrEmpty(dutInfoFromRecognizer.Unit.Value.ToString()))
                        {
                            tempUUT.InputSignalUnitObject = Unit.GetUnit(dutInfoFromRecognizer.Unit.Value.ToString());
                        }
                    }

                    // Shotpin is true when either range end equals 0: 0 to 1.6 gives true, and
                    // -0.1 to 0.9 gives false. A null end does not compare equal to 0.
                    tempUUT.Shotpin = (tempUUT.InputSignalLRV == 0 || tempUUT.InputSignalURV == 0);
                }
            }
        }

        /// <summary>
        /// Creates a UUT from optional recognizer data and adds it through AddUUT. If the add
        /// succeeds it returns the last panel in UUTTestPanels, otherwise null.
        /// </summary>
        public UUTTestPanelViewModelBase AddUUTPanel(AutoReaderViewModel autoReader, RecognizedDutInfo dutInfoFromRecognizer = null)
        {
            UUT _UUT = CreateUUTObject(dutInfoFromRecognizer, autoReader);

            if (AddUUT(_UUT))
            {
                return UUTTestPanels.LastOrDefault();
            }

            return null;
        }
        #endregion Auto Recognition
    }
}
