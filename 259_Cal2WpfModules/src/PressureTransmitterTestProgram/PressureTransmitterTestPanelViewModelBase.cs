/*
 * View model base for one unit-under-test panel in a pressure transmitter test program. The
 * UUTInfo override, the constructor, EditUUTInfo and SelectedIndexChange each refresh the flags
 * the view binds to (IsHARTDevice, IsElectricSignalData, UUTUnitString) from the current
 * PressureTransmitterInfo. Delegate commands built in the constructor switch calibration-data text
 * boxes between a read-only display state and an editing state. The working multimeter is unlocked
 * when calibration stops, and it is closed either by CloseDevice or, for A11 panels, by
 * CloseUUTTestPanel. Derived panels supply test data through CreateTestData and react to
 * static-pressure edits through two virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.Device.Base;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro.Controls;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Comm.HartProtocal;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram
{
    public abstract class PressureTransmitterTestPanelViewModelBase : UUTTestPanelViewModelBase
    {
        private ObservableCollection<HART> _HARTProcessItemList;
        private bool _IsHARTDevice;
        private bool _IsHARTProcessEnable = true;
        private PressureTransmitterCommType _TransmitterCommType = PressureTransmitterCommType.Unknow;

        /// <summary>
        /// Called by ImportOtherItemTestData when no UUTTestData exists yet, with the chosen
        /// calibration profile and the global pressure transmitter accuracy setting.
        /// </summary>
        protected abstract Cal2.DomainModel.Calibration.TestData.TestDataBase CreateTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy);

        public ObservableCollection<HART> HARTProcessItemList
        {
            get { return _HARTProcessItemList; }
            set { SetPropertyValue(ref _HARTProcessItemList, value, "HARTProcessItemList"); }
        }

        public bool IsHARTDevice
        {
            get { return _IsHARTDevice; }
            set { SetPropertyValue(ref _IsHARTDevice, value, "IsHARTDevice"); }
        }

        public bool IsHARTProcessEnable
        {
            get
            {
                return _IsHARTProcessEnable;
            }
            set
            {
                SetPropertyValue(ref _IsHARTProcessEnable, value, "IsHARTProcessEnable");
            }
        }

        /// <summary>
        /// The setter assigns the backing field without raising change notification. CloseDevice
        /// and CloseUUTTestPanel branch on this value to decide which of them closes the
        /// multimeter.
        /// </summary>
        public PressureTransmitterCommType TransmitterCommType
        {
            get
            {
                return _TransmitterCommType;
            }
            set
            {
                _TransmitterCommType = value;
            }
        }

        public HartIdentifier HartIdentifier { get; set; }
        public string CommAddress { get; set; }
        public byte[] Address64 = new byte[8];

        public IDelegateCommand StaticPressureTypeSelectedChangedCommand { get; private set; }
        public IDelegateCommand StaticPressureTextChangedCommand { get; private set; }

        private List<StaticPressureType> _StaticPressureTypeList;
        public List<StaticPressureType> StaticPressureTypeList
        {
            get { return _StaticPressureTypeList; }
            set { SetPropertyValue(ref _StaticPressureTypeList, value, "StaticPressureTypeList"); }
        }

        private bool _IsShowUpperRangeValue;
        public bool IsShowUpperRangeValue
        {
            get { return _IsShowUpperRangeValue; }
            set { SetPropertyValue(ref _IsShowUpperRangeValue, value, "IsShowUpperRangeValue"); }
        }

        /// <summary>
        /// Working copy for static-pressure input, starting as a lower-value change. Derived panels
        /// use it from the two static-pressure hooks.
        /// </summary>
        protected StaticPressureSetPointData TempStaticPressureData = new StaticPressureSetPointData()
        {
            StaticPressureValueChangeType = StaticPressureType.LowerValueChange
        };

        /// <summary>
        /// Default static pressure of 1 MPa, available to derived panels.
        /// </summary>
        protected Pressure TempStaticPressure = new Pressure(1, "MPa");

        /// <summary>
        /// Empty hook run by StaticPressureTypeSelectedChangedCommand; derived panels override it.
        /// </summary>
        protected virtual void StaticPressureTypeSelectedChanged()
        {
        }

        /// <summary>
        /// Empty hook run by StaticPressureTextChangedCommand; derived panels override it.
        /// </summary>
        protected virtual void StaticPressureTextChanged()
        {
        }

        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }
        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }
        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }
        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }
        private bool _IsElectricSignalData;

        public bool IsElectricSignalData
        {
            get { return _IsElectricSignalData; }
            set { SetPropertyValue(ref _IsElectricSignalData, value, "IsElectricSignalData"); }
        }
        public override UUTBaseInfo UUTInfo
        {
            get
            {
                return base.UUTInfo;
            }
            // A null value resets the panel to electric-signal mode with an empty unit string. Any
            // other value is read as a PressureTransmitterInfo for the signal flag, the unit and
            // the IsHARTDevice test.
            set
            {
                base.UUTInfo = value;
                if (value == null)
                {
                    IsElectricSignalData = true;
                    UUTUnitString = "";
                }
                else
                {
                    var p = value as PressureTransmitterInfo;
                    IsElectricSignalData = p.IsElectricSignalData;
                    // IsHARTDevice is true only when the transmitter type ID equals 10030020. The
                    // constructor and EditUUTInfo use the same comparison.
                    IsHARTDevice = p.TransmitterType.UUTTypeID == 10030020;
                    UUTUnitString = p.GetOutputSignalUnit();
                }
            }
        }

        /// <summary>
        /// The constructor casts uutInfo to PressureTransmitterInfo directly, so it expects a
        /// transmitter info here. The HART process item list is filled only when the type check
        /// passes.
        /// </summary>
        public PressureTransmitterTestPanelViewModelBase(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            IsHARTDevice= ((PressureTransmitterInfo)uutInfo).TransmitterType.UUTTypeID == 10030020;
            if (IsHARTDevice)
            {
                HARTProcessItemList = HART.GetHARTProcessTypeItems();
            }

            EditMultimeterInfoCommand = new DelegateCommand(EditMultimeterInfo, () => CanEditMultimeterInfo);
            StaticPressureTypeList = StaticPressureType.GetLowerStaticPressureTypeItem();
            StaticPressureTypeSelectedChangedCommand = new DelegateCommand(StaticPressureTypeSelectedChanged);
            StaticPressureTextChangedCommand = new DelegateCommand(StaticPressureTextChanged);
            CalibrationDataLostFocusCommand = new DelegateCommand<object>(CalibrationDataLostFocus);
            CalibrationDataDoubleClickCommand = new DelegateCommand<object>(CalibrationDataDoubleClick);
            CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(CalibrationDataLostKeyBoardFocus);
            CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(CalibrationDataMouseLeave);
        }

        /// <summary>
        /// On mouse leave, focusability follows the read-only state. A box that was double-clicked
        /// into editing stays focusable, while a read-only box cannot take focus.
        /// </summary>
        private void CalibrationDataMouseLeave(object obj)
        {
            if (obj is TextBox)
            {
                TextBox ctl = obj as TextBox;
                ctl.Focusable = !ctl.IsReadOnly;
            }
        }

        /// <summary>
        /// Restores the display state after editing ends: read-only, unfocusable, centred text and
        /// a fully transparent background (alpha 0).
        /// </summary>
        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            if (obj is TextBox)
            {
                TextBox ctl = obj as TextBox;
                ctl.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 255, 255));
                ctl.TextAlignment = TextAlignment.Center;
                ctl.IsReadOnly = true;
                ctl.Focusable = false;
            }
        }

        /// <summary>
        /// Enters the editing state. It makes the box writable with a white background and
        /// left-aligned text, then selects all text so typing replaces the old value.
        /// </summary>
        private void CalibrationDataDoubleClick(object obj)
        {
            if (obj is TextBox)
            {
                TextBox ctl = obj as TextBox;
                ctl.IsReadOnly = false;
                ctl.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                ctl.TextAlignment = TextAlignment.Left;
                ctl.SelectAll();
            }
        }

        /// <summary>
        /// Empty hook run by CalibrationDataLostFocusCommand, with the sender as the command
        /// parameter; derived panels override it.
        /// </summary>
        protected virtual void CalibrationDataLostFocus(object sender)
        {

        }

        /// <summary>
        /// Reassigning HARTProcessItem to itself runs that property's setter again. The unit string
        /// and signal flag are then read back from the transmitter info.
        /// </summary>
        public void SelectedIndexChange()
        {
            PressureTransmitterInfo pressure = UUTInfo as PressureTransmitterInfo;
            pressure.HARTProcessItem = pressure.HARTProcessItem;
            UUTUnitString = pressure.OutputSignal.Unit;
            IsElectricSignalData = pressure.IsElectricSignalData;
        }

        /// <summary>
        /// handleNumericUpDownGetFocus is true only while this panel makes itself the current focus
        /// panel and updates input backgrounds. Any focus event that arrives during that work, or
        /// one not raised by a NumericUpDown, is only marked handled.
        /// </summary>
        protected override void GotUUTDataInputFocus(RoutedEventArgs e)
        {
            NumericUpDown numericUpDown = e.Source as NumericUpDown;
            if (numericUpDown == null || handleNumericUpDownGetFocus == true)
            {
                e.Handled = true;
            }
            else
            {
                handleNumericUpDownGetFocus = true;
                TestProgramViewModel.CurrentFocusUUTPanel = this;
                TestProgramViewModel.SetDataInputBackground();
                e.Handled = true;
                handleNumericUpDownGetFocus = false;
            }
        }

        /// <summary>
        /// The multimeter keyboard is unlocked only for a real (not virtual) instrument that is
        /// enabled and online. The base stop logic runs after that.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            var multi = WorkingMultimeter?.CommInstance;
            if (multi != null && multi.IsVirtualed == false && multi.Enabled && multi.Online)
            {
                multi.LockKeyboard(false);
            }
            base.OnStoppingCalibration();
        }

        /// <summary>
        /// For A11 panels, it counts every A11 panel, this one included, whose multimeter uses the
        /// same serial port. The port is closed only when that count is below 2, so other A11
        /// panels on the port keep their connection. Example: two A11 panels on one port give a
        /// count of 2, and the port stays open.
        /// </summary>
        public override void CloseUUTTestPanel()
        {
            if (TransmitterCommType == PressureTransmitterCommType.A11)
            {
                if (WorkingMultimeter.CommInstance.Online)
                {
                    int i = 0;
                    foreach (PressureTransmitterTestPanelViewModelBase item in TestProgramViewModel.UUTTestPanels)
                    {
                        if (item.TransmitterCommType == PressureTransmitterCommType.A11)
                        {
                            if (item.WorkingMultimeter.CurrentCommunicationConfig.SerialPort.Equals(WorkingMultimeter.CurrentCommunicationConfig.SerialPort))
                                i++;
                        }
                    }
                    if (i < 2)
                    {
                        if (WorkingMultimeter.CommInstance != null)
                        {
                            WorkingMultimeter.CommInstance.Close();
                        }
                    }
                }
            }
            base.CloseUUTTestPanel();
        }

        /// <summary>
        /// Works on a reloaded copy of the UUT info. _tempUUTBaseInfo keeps the pre-edit state that
        /// IsIndictorInfoChange later compares against.
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            PressureTransmitterInfo uutInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PressureTransmitterInfo;
            // The TDAP flag, device address and DC info are captured before the dialog. They are
            // not restored by rebuilding the info from the edited UUT, so they are reapplied
            // afterwards.
            bool tdap = uutInfo.IsTDAPDevice;
            string tdapAdress = uutInfo.DeviceAddress;
            TdapDCInfo tdapDCInfo = uutInfo.TdapDCInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(uutInfo.BuildInfo());
            Cal2.DomainModel.UUT uut = (_tempUUTBaseInfo as PressureTransmitterInfo).ConvertToUUT();
            // Copies the current calibration profile data onto the UUT shown in the dialog.
            if (UUTInfo.UUT!=null)
                uut.CalProfileData = UUTInfo.UUT.CalProfileData;
            EditUUTViewModel inputModel = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", inputModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
            // Nothing changes unless the dialog returns true. When it does, assigning UUTInfo runs
            // the overridden setter, which refreshes the unit and signal flags before the HART
            // list is rebuilt and the base edit logic runs.
            if (result.HasValue && result.Value)
            {
                dialogResult = true;
                uutInfo = UUTBaseInfo.CreateInstance(uut) as PressureTransmitterInfo;
                if (uutInfo != null)
                {
                    UUTInfo = uutInfo;
                    if (tdap)
                    {
                        UUTInfo.IsTDAPDevice = tdap;
                        UUTInfo.DeviceAddress = tdapAdress;
                        UUTInfo.TdapDCInfo = tdapDCInfo;
                    }
                    IsHARTDevice = uutInfo.TransmitterType.UUTTypeID == 10030020;
                    if (IsHARTDevice)
                    {
                        HARTProcessItemList = HART.GetHARTProcessTypeItems();
                    }
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        /// <summary>
        /// Serves as the CanExecute condition of EditMultimeterInfoCommand. It is false when there
        /// is no test program view model or while calibration is running.
        /// </summary>
        public bool CanEditMultimeterInfo
        {
            get
            {
                if (TestProgramViewModel == null)
                    return false;
                return !TestProgramViewModel.IsCalibratingStatus();
            }
        }

        public ConfigurableDevice WorkingMultimeter
        {
            get { return _WorkingMultimeter; }
            set { SetPropertyValue(ref _WorkingMultimeter, value, "WorkingMultimeter"); }
        }
        public IDelegateCommand EditMultimeterInfoCommand { get; private set; }

        private ConfigurableDevice _WorkingMultimeter = null;
        private void EditMultimeterInfo()
        {
            TestProgramViewModel.EditLabDeviceInfo(WorkingMultimeter);
        }
        #region 测试面板上，采集数据按钮选择菜单开始

        private bool _IsOpenChannelMenu = false;

        public bool IsOpenChannelMenu
        {
            get { return _IsOpenChannelMenu; }
            set
            {
                SetPropertyValue(ref _IsOpenChannelMenu, value, () => IsOpenChannelMenu);
            }
        }
        /// <summary>
        /// A11 panels are skipped here because CloseUUTTestPanel closes their shared port. Other
        /// panels close the multimeter only when it exists and is online.
        /// </summary>
        public override void CloseDevice()
        {
            if (TransmitterCommType != PressureTransmitterCommType.A11)
            {
                if (WorkingMultimeter != null && WorkingMultimeter.CommInstance != null &&
                    WorkingMultimeter.CommInstance.Online)
                    WorkingMultimeter.CommInstance.Close();
            }
        }

        #endregion 测试面板上，采集数据按钮选择菜单结束
        /// <summary>
        /// When UUTTestData is missing, it is created first. The test program's profile is
        /// preferred, then the profile stored with the UUT, and a new PressureCalibrationProfile is
        /// used only when neither is available.
        /// </summary>
        public override void ImportOtherItemTestData()
        {
            if (OtherItemTestData != null)
            {
                if (UUTTestData == null)
                {
                    CalibrationProfileBase profile = new PressureCalibrationProfile();
                    if (TestProgramViewModel.CalibrationProfile != null)
                    {
                        profile = TestProgramViewModel.CalibrationProfile;
                    }
                    else
                    {
                        if (UUTInfo.UUT != null && UUTInfo.UUT.CalProfileData != null)
                        {
                            profile = CalibrationProfileBase.GetUUTCalibrationProfile(UUTInfo.UUT.CalProfileData);
                            // Only a profile whose runtime type is more specific than
                            // CalibrationProfileBase gets environment data, the current date and
                            // the logged-in user's name as verifier.
                            if (profile.GetType() != typeof(CalibrationProfileBase))
                            {
                                GlobalDAO.GetEnvironmentInfo(profile);
                                profile.CalibrationDate = DateTime.Now;
                                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                            }
                        }
                    }
                    UUTTestData = CreateTestData(UUTInfo as PressureTransmitterInfo, profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                }
                UUTTestData.ImportOtherItemTestData(OtherItemTestData);
            }
        }

        /// <summary>
        /// Waits 200 ms, then takes a reading from the panel's recognizer. Gen2 programs use the
        /// auto-reader assigned to this panel, and other programs use the scanned camera. Without
        /// an active recognizer, the value is taken from stored data instead.
        /// </summary>
        public void AutoReadValue(ObservableCollection<CalibrationPointInfo> currentCalPoints)
        {
            Thread.Sleep(200);
            IInstrumentRecognizer instumentRecognizer = null;
            if (TestProgramViewModel.IsGen2Recognizer)
            {
                AutoReaderViewModel arvm = TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (arvm != null)
                    instumentRecognizer = arvm.Reader;
            }
            else
            {
                instumentRecognizer = ScanedCamera.CameraInstance;
            }

            if (instumentRecognizer != null && instumentRecognizer.IsStartReading)
            {
                #region 获取识别器值

                // The accepted window is the set point plus or minus the smaller gap to its
                // neighbouring points. Example: with points 0, 2, 4, 6 and a current point of 4,
                // both gaps are 2, so readings from 2 to 6 pass. A missing neighbour counts as a
                // gap of 0, so at the last point only an exact reading passes.
                var prev = currentCalPoints.LastOrDefault(t => t.SetPoint < TestProgramViewModel.CurrentSetPoint.SetPoint);
                var next = currentCalPoints.FirstOrDefault(t => t.SetPoint > TestProgramViewModel.CurrentSetPoint.SetPoint);
                var minus = prev == null ? 0 : TestProgramViewModel.CurrentSetPoint.SetPoint - prev.SetPoint;
                var subtr = next == null ? 0 : next.SetPoint - TestProgramViewModel.CurrentSetPoint.SetPoint;
                double minStep = minus > subtr ? subtr : minus;
                int retryIndex = 0;
                double readValue = double.NaN;
                string uutString = string.Empty;
                int uutDataPlaces = DataConverter.GetPointPlaces((UUTInfo as PressureGaugeInfo).Resolution.ToString());
                // Up to three attempts are made. A reading is accepted when its decimal places
                // match the resolution and it lies inside the window. If no attempt passes, the
                // last reading is still used as UUTValue.
                while (retryIndex < 3)
                {
                    readValue = AutoReaderValueOptimizer.GetRecognizeValue(instumentRecognizer, UUTInfo, MeterType.DialPressureGauge, true,
                        ReadingModeOfIntelligentRecognizer.Analysis, TestConfiguration.IntegratedTapperProfile.CollectCount, TestProgramViewModel.CurrentSetPoint.SetPoint);
                    uutString = DataConverter.DoubleToICString(readValue);
                    if (DataConverter.GetPointPlaces(uutString) == uutDataPlaces &&
                        readValue >= (TestProgramViewModel.CurrentSetPoint.SetPoint - minStep)
                        && readValue <= (TestProgramViewModel.CurrentSetPoint.SetPoint + minStep))
                    {
                        break;
                    }
                    retryIndex++;
                }
                UUTValue = readValue;

                #endregion 获取识别器值
                // The recognizer image ID is saved after the value has been taken.
                NotTappedUUTValueImageFileID = SaveCameraImage(instumentRecognizer);
            }
            else
            {
                // Fallback path: it finds the JJG882_2019 data row for the current set point in
                // the previous cycle (CycleIndex - 1) and uses that row's set point as the UUT
                // value.
                double cuurentSetpoint = UUTTestData.Profile.Points[TestProgramViewModel.PointIndex].SetPoint;
                RoundTripPressureTransmitterSetPointData rootItem = (UUTTestData as JJG882_2019_TestData).PressureData.Where(t => t.SetPoint == cuurentSetpoint
                    && t.CycleIndex == TestProgramViewModel.CycleIndex - 1).FirstOrDefault();
                UUTValue = rootItem.SetPoint;
            }
            // Both branches end by confirming the value and clearing the collecting flag.
            IsConfirmUUTValue = true;
            IsCollectingData = false;
        }

        /// <summary>
        /// Returns true when the value or the set point is NaN. For a transmitter, the tolerance is
        /// evaluated at the set point and scaled by toleranceMultiple; other UUT types use the base
        /// check.
        /// </summary>
        public override bool IsRecognizerValueWithinTolerance(ref double value, double setPoint, int toleranceMultiple = 1)
        {
            bool result = true;
            if (!double.IsNaN(value) && !double.IsNaN(setPoint))
            {
                PressureTransmitterInfo pressureTransmitterInfo = UUTInfo as PressureTransmitterInfo;
                if (pressureTransmitterInfo != null)
                {
                    var tolerance = pressureTransmitterInfo.GetTolerance(setPoint, setPoint);
                    result = IsWithinTolerance(value, setPoint, tolerance, toleranceMultiple);
                }
                else
                {
                    result = base.IsRecognizerValueWithinTolerance(ref value, setPoint, toleranceMultiple);
                }
            }

            return result;
        }

        /// <summary>
        /// Compares the pre-edit snapshot from EditUUTInfo with a fresh reload of the current info.
        /// Any difference in sensor type, range, accuracy, resolution, output signal, transmitter
        /// type, HART process item or transfer function returns true.
        /// </summary>
        public override bool IsIndictorInfoChange()
        {
            PressureTransmitterInfo tempUUTBaseInfo = _tempUUTBaseInfo as PressureTransmitterInfo;
            PressureTransmitterInfo uutBaseInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PressureTransmitterInfo;
            bool resule = false;
            if (tempUUTBaseInfo.SensorType != uutBaseInfo.SensorType)
                resule = true;
            if (tempUUTBaseInfo.Range != uutBaseInfo.Range)
                resule = true;
            if (tempUUTBaseInfo.Accuracy != uutBaseInfo.Accuracy)
                resule = true;
            if (tempUUTBaseInfo.Resolution != uutBaseInfo.Resolution)
                resule = true;
            if (tempUUTBaseInfo.OutputSignal != uutBaseInfo.OutputSignal)
                resule = true;
            if (tempUUTBaseInfo.TransmitterType.UUTTypeID != uutBaseInfo.TransmitterType.UUTTypeID)
                resule = true;
            if (tempUUTBaseInfo.HARTProcessItem.ID != uutBaseInfo.HARTProcessItem.ID)
                resule = true;
            if (tempUUTBaseInfo.TransferFunction.ID != uutBaseInfo.TransferFunction.ID)
                resule = true;
            return resule;
        }

        /// <summary>
        /// The resolution is rounded to 7 places first so that float noise does not inflate the
        /// digit count. The digit count then indexes strFormat, which is valid for 0 to 7. Example:
        /// if the digit count is 2, the format is "0.00" and a rounded "0.05" becomes the interval
        /// ".05".
        /// </summary>
        public override void SetUUTDataFormat()
        {
            PressureTransmitterInfo uut = UUTInfo as PressureTransmitterInfo;
            double uutResolution = Math.Round(uut.Resolution, 7);//去掉类似0.049999999999
            int digits = DecimalDigitsRound.GetDataDigits(uutResolution);
            string[] strFormat = { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            UUTDataInputInterval = DecimalDigitsRound.Round(uutResolution, digits).Replace("0.", ".");
            UUTDataInputFormat = strFormat[digits];
        }

        /// <summary>
        /// NaN becomes an empty string. Any other value is rounded to as many decimals as the UUT
        /// resolution has.
        /// </summary>
        public string RoundUUTValue(double d)
        {
            if (double.IsNaN(d))
                return string.Empty;
            PressureTransmitterInfo uut = UUTInfo as PressureTransmitterInfo;
            int uutDataPlaces = DecimalDigitsRound.GetDataDigits(uut.Resolution);
            return DecimalDigitsRound.Round(d, uutDataPlaces);
        }

        /// <summary>
        /// Returns the output signal unit only for electric-signal data, otherwise an empty string.
        /// </summary>
        public override string GetOutputSignalType()
        {
            PressureTransmitterInfo transmitter = UUTInfo as PressureTransmitterInfo;
            if (transmitter.IsElectricSignalData)
                return transmitter.OutputSignal.Unit;
            return "";
        }
        /// <summary>
        /// This panel always reports no power supply configuration.
        /// </summary>
        public override PhysicalQuantity GetPowerSupplyConfiguration()
        {
            return PhysicalQuantity.Empty;
        }
    }
}
