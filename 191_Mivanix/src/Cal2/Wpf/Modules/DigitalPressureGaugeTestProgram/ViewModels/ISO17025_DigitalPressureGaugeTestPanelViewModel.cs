/*
 * Drives one digital pressure gauge panel of the ISO 17025 pressure test program.
 * InitializeTestData builds the panel's test data from the program's calibration profile, the
 * global gauge accuracy and the atmospheric info AtmInfo. Readings come from an image recognizer
 * when one is reading, and otherwise from the current set point; SetUUTDataFormat and the Round
 * methods shape them by the gauge's resolution. Editable cells start as read-only TextBoxes that a
 * double-click opens for input and losing keyboard focus closes again, while lost-focus commands
 * on the bound data objects rerun the calculations on the dispatcher. EditUUTInfo keeps a pre-edit
 * copy in _tempUUTBaseInfo, which IsIndictorInfoChange later compares against the edited UUTInfo.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Metro.Controls;
using Process = System.Diagnostics.Process;
using Cal2.Wpf.Modules.UUT;
using System.Diagnostics;
using System.Windows.Ink;
using System.Runtime.CompilerServices;
using Cal2Chart.Helper;
using Microsoft.Research.DynamicDataDisplay.Charts;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels
{
    public class ISO17025_DigitalPressureGaugeTestPanelViewModel : UUTTestPanelViewModelBase
    {
        #region Parameters

        #region User paramters

        #region UI variable

        #region Command

        public IDelegateCommand CalibrationDataLostFocusCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CalibrationDataDoubleClickCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CalibrationDataMouseLeaveCommand
        {
            get;
            private set;
        }

        public IDelegateCommand BarometerDataLostFocusCommand
        {
            get;
            private set;
        }

        public IDelegateCommand BarometerDataDoubleClickCommand
        {
            get;
            private set;
        }

        public IDelegateCommand BarometerDataLostKeyBoardFocusCommand
        {
            get;
            private set;
        }

        public IDelegateCommand BarometerDataDataMouseLeaveCommand
        {
            get;
            private set;
        }

        public IDelegateCommand EditAtmInfoCommand
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// True once InitializeTestData or another path has set UUTTestData, since earlier data can
        /// only be read into an existing test data object.
        /// </summary>
        public bool CanGetCalibrationDataLastTime
        {
            get { return UUTTestData != null; }
        }

        private ConfigurableDevice _WorkingDigitalPressureGauge;
        public ConfigurableDevice WorkingDigitalPressureGauge
        {
            get { return _WorkingDigitalPressureGauge; }
            set { SetPropertyValue<ConfigurableDevice>(ref this._WorkingDigitalPressureGauge, value, () => WorkingDigitalPressureGauge); }
        }

        /// <summary>
        /// False when there is no device, no communication instance, or when that instance is
        /// virtual; only a real link counts as automatic communication.
        /// </summary>
        public bool CanAutoCommunication
        {
            get
            {
                if (WorkingDigitalPressureGauge == null || WorkingDigitalPressureGauge.CommInstance == null || WorkingDigitalPressureGauge.CommInstance.IsVirtualed)
                    return false;
                return true;
            }
        }

        public int address;
        public string MAC;

        private PressureCalibrationData _UserCalibrationData;
        public PressureCalibrationData UserCalibrationData
        {
            get { return _UserCalibrationData; }
            set { SetPropertyValue<PressureCalibrationData>(ref this._UserCalibrationData, value, () => UserCalibrationData); }
        }

        private bool _IsSupportGetHistoryCalibrationData;
        public bool IsSupportGetHistoryCalibrationData
        {
            get { return _IsSupportGetHistoryCalibrationData; }
            set { SetPropertyValue<bool>(ref this._IsSupportGetHistoryCalibrationData, value, () => IsSupportGetHistoryCalibrationData); }
        }

        private bool _IsExistHistoryUserCalibrationData = false;
        public bool IsExistHistoryUserCalibrationData
        {
            get { return _IsExistHistoryUserCalibrationData; }
            set { SetPropertyValue<bool>(ref this._IsExistHistoryUserCalibrationData, value, () => IsExistHistoryUserCalibrationData); }
        }

        private bool _IsParticipateCalibration = true;
        public bool IsParticipateCalibration
        {
            get { return _IsParticipateCalibration; }
            set { SetPropertyValue<bool>(ref this._IsParticipateCalibration, value, () => IsParticipateCalibration); }
        }

        #region Atm info

        private bool _IsSupportCancelZero;
        public bool IsSupportCancelZero
        {
            get { return _IsSupportCancelZero; }
            set { SetPropertyValue<bool>(ref this._IsSupportCancelZero, value, () => IsSupportCancelZero); }
        }

        private double _UUTAtmValue;
        public double UUTAtmValue
        {
            get { return _UUTAtmValue; }
            set { SetPropertyValue<double>(ref this._UUTAtmValue, value, () => UUTAtmValue); }
        }

        private string _UUTAtmValueString;
        public string UUTAtmValueString
        {
            get { return _UUTAtmValueString; }
            set { SetPropertyValue<string>(ref this._UUTAtmValueString, value, () => UUTAtmValueString); }
        }
        
        private double _UUTAtmOriginalValue;
        public double UUTAtmOriginalValue
        {
            get { return _UUTAtmOriginalValue; }
            set { SetPropertyValue<double>(ref this._UUTAtmOriginalValue, value, () => UUTAtmOriginalValue); }
        }

        /// <summary>
        /// Starts as a new instance, so AtmInfo is non-null until something assigns null;
        /// InitializeTestData hands the instance current at that moment to the test data.
        /// </summary>
        private AtmInfoOfDigitalPressureGauge _AtmInfo = new AtmInfoOfDigitalPressureGauge();
        public AtmInfoOfDigitalPressureGauge AtmInfo
        {
            get { return _AtmInfo; }
            set { SetPropertyValue<AtmInfoOfDigitalPressureGauge>(ref this._AtmInfo, value, () => AtmInfo); }
        }
        #endregion
        #endregion

        /// <summary>
        /// Re-entry guard for GotUUTDataInputFocus; it is set only while that handler updates the
        /// program view model, then cleared again.
        /// </summary>
        private bool handleNumericUpDownGetFocus = false;

        #endregion

        #endregion

        #region Constructors
        public ISO17025_DigitalPressureGaugeTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig,
            PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            this.CalibrationDataLostFocusCommand = new DelegateCommand<object>(this.CalibrationDataLostFocus);
            this.CalibrationDataDoubleClickCommand = new DelegateCommand<object>(this.CalibrationDataDoubleClick);
            this.CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(this.CalibrationDataLostKeyBoardFocus);
            this.CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(this.CalibrationDataMouseLeave);
            this.BarometerDataLostFocusCommand = new DelegateCommand(this.BarometerDataLostFocus);
            this.BarometerDataDoubleClickCommand = new DelegateCommand<object>(this.BarometerDataDoubleClick);
            this.BarometerDataLostKeyBoardFocusCommand = new DelegateCommand<object>(this.BarometerDataLostKeyBoardFocus);
            this.BarometerDataDataMouseLeaveCommand = new DelegateCommand<object>(this.BarometerDataDataMouseLeave);
            // The atmospheric info dialog is available only while CanEditUUTInfo is true; the
            // other commands have no can-execute condition.
            this.EditAtmInfoCommand = new DelegateCommand(this.EditAtmInfo, () => CanEditUUTInfo);
        }

        #endregion

        #region Methods

        #region UI method

        /// <summary>
        /// Makes a TextBox focusable again only while it is editable, so a read-only cell the
        /// pointer leaves cannot take focus, while one opened by a double-click stays reachable.
        /// </summary>
        private void CalibrationDataMouseLeave(object obj)
        {
            if (obj is System.Windows.Controls.TextBox)
            {
                System.Windows.Controls.TextBox tbox = obj as System.Windows.Controls.TextBox;
                tbox.Focusable = !tbox.IsReadOnly;
            }
        }

        /// <summary>
        /// Closes the edit state opened by CalibrationDataDoubleClick: transparent background,
        /// centred text, read-only and not focusable, so the cell looks like plain table text
        /// again.
        /// </summary>
        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            if (obj is System.Windows.Controls.TextBox)
            {
                System.Windows.Controls.TextBox tbox = obj as System.Windows.Controls.TextBox;
                tbox.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                tbox.TextAlignment = TextAlignment.Center;
                tbox.IsReadOnly = true;
                tbox.Focusable = false;
            }
        }

        /// <summary>
        /// Opens a calibration cell for typing: writable, white background, left-aligned, with all
        /// text selected so the first key press replaces the old value.
        /// </summary>
        private void CalibrationDataDoubleClick(object obj)
        {
            if (obj is System.Windows.Controls.TextBox)
            {
                System.Windows.Controls.TextBox tbox = obj as System.Windows.Controls.TextBox;
                tbox.IsReadOnly = false;
                tbox.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                tbox.TextAlignment = TextAlignment.Left;
                tbox.SelectAll();
            }
        }

        /// <summary>
        /// The parameter here is the bound set point data object, not the TextBox. The whole test
        /// data is reassigned first and only then the single point is recalculated, so the point
        /// works from updated data; both run through DispatcherInvoke.
        /// </summary>
        private void CalibrationDataLostFocus(object sender)
        {
            if (sender is RoundTripDigitalPressureGaugeSetPointData)
            {
                DispatcherInvoke(() =>
                {
                    UUTTestData.AssignmentData();
                    RoundTripDigitalPressureGaugeSetPointData sp = sender as RoundTripDigitalPressureGaugeSetPointData;
                    sp.Calculate();
                });
            }
        }

        private void BarometerDataDataMouseLeave(object obj)
        {
            if (obj is System.Windows.Controls.TextBox)
            {
            }
        }

        /// <summary>
        /// Barometer cells mark editing with a border rather than a background; this removes the
        /// border and returns the cell to centred read-only text, without changing Focusable as the
        /// calibration variant does.
        /// </summary>
        private void BarometerDataLostKeyBoardFocus(object obj)
        {
            if (obj is System.Windows.Controls.TextBox)
            {
                System.Windows.Controls.TextBox tbox = obj as System.Windows.Controls.TextBox;
                tbox.BorderThickness = new Thickness(0);
                tbox.BorderBrush = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                tbox.TextAlignment = TextAlignment.Center;
                tbox.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Shows a one-unit grey border and makes the barometer cell writable with its text
        /// selected.
        /// </summary>
        private void BarometerDataDoubleClick(object obj)
        {
            if (obj is System.Windows.Controls.TextBox)
            {
                System.Windows.Controls.TextBox tbox = obj as System.Windows.Controls.TextBox;
                tbox.IsReadOnly = false;
                tbox.BorderThickness = new Thickness(1);
                tbox.BorderBrush = new SolidColorBrush(Color.FromRgb(192, 192, 192));
                tbox.TextAlignment = TextAlignment.Left;
                tbox.SelectAll();
            }
        }

        /// <summary>
        /// Same pattern as CalibrationDataLostFocus, but the sender is the whole ISO17025 test data
        /// object, so Calculate runs over all of it after AssignmentData.
        /// </summary>
        private void BarometerDataLostFocus(object sender)
        {
            if (sender is ISO17025_DigitalPressureGauge_TestData)
            {
                DispatcherInvoke(() =>
                {
                    UUTTestData.AssignmentData();
                    (sender as ISO17025_DigitalPressureGauge_TestData).Calculate();
                });
            }
        }

        #endregion

        /// <summary>
        /// Does nothing without a calibration profile, leaving UUTTestData as it was. Calibration
        /// items are applied only when the configuration holds at least one; then the profile
        /// rounds the calibration point of every pressure data entry, so the set points shown match
        /// the profile's rounding.
        /// </summary>
        public override void InitializeTestData()
        {
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                DigitalPressureGaugeInfo pressureGaugeInfo = this.UUTInfo as DigitalPressureGaugeInfo;
                this.UUTTestData = new ISO17025_DigitalPressureGauge_TestData(this.UUTInfo as PressureGaugeInfo, TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy, AtmInfo);

                if (this.TestConfiguration?.Configuration?.CalibrationItemList?.Count > 0)
                {
                    this.UUTTestData?.InitialCalibrationItems(this.TestConfiguration.Configuration.CalibrationItemList);
                }

                TestProgramViewModel.CalibrationProfile.RoundSetPoint((UUTTestData as ISO17025_DigitalPressureGauge_TestData).PressureData.Select(t => t.CalibrationPoint));
            }
        }

        /// <summary>
        /// The current UUTInfo is rebuilt from its built info into dupMaterialInfo and again into
        /// _tempUUTBaseInfo, which holds the pre-edit state that IsIndictorInfoChange compares
        /// against. Existing CalProfileData is carried onto the converted UUT shown in the dialog.
        /// On OK, dialogResult becomes true, but UUTInfo is replaced and the base edit runs only
        /// when the edited UUT yields DigitalPressureGaugeInfo.
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            DigitalPressureGaugeInfo dupMaterialInfo = UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as DigitalPressureGaugeInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(dupMaterialInfo.BuildInfo());
            Cal2.DomainModel.UUT uut = (_tempUUTBaseInfo as DigitalPressureGaugeInfo).ConvertToUUT();

            if (this.UUTInfo.UUT != null)
                uut.CalProfileData = this.UUTInfo.UUT.CalProfileData;

            var editUUTViewModel = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, TestProgramViewModel.IsRecognizedDutInfo)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false,
            };

            var result = ModuleManager.Instance.ShowView(_uiVisualizer, SystemConfiguraionProvider.Instance.GetViewName("EditUUTView"), editUUTViewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);

            if (result.HasValue && result.Value)
            {
                dialogResult = true;
                dupMaterialInfo = UUTBaseInfo.CreateInstance(uut) as DigitalPressureGaugeInfo;

                if (dupMaterialInfo != null)
                {
                    this.UUTInfo = dupMaterialInfo;
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        /// <summary>
        /// Reports a change when any one of sensor type, range, accuracy or resolution differs
        /// between the pre-edit snapshot and a reload of the current UUTInfo; other fields are
        /// ignored. It reads _tempUUTBaseInfo, so it depends on EditUUTInfo having run first.
        /// </summary>
        public override bool IsIndictorInfoChange()
        {
            DigitalPressureGaugeInfo tempUUTBaseInfo = this._tempUUTBaseInfo as DigitalPressureGaugeInfo;
            DigitalPressureGaugeInfo uutInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as DigitalPressureGaugeInfo;
            bool ret = false;

            if (tempUUTBaseInfo.SensorType != uutInfo.SensorType)
                ret = true;

            if (tempUUTBaseInfo.Range != uutInfo.Range)
                ret = true;

            if (tempUUTBaseInfo.Accuracy != uutInfo.Accuracy)
                ret = true;

            if (tempUUTBaseInfo.Resolution != uutInfo.Resolution)
                ret = true;

            return ret;
        }

        /// <summary>
        /// The resolution is rounded to 7 decimals, and the digit count picks both the input step
        /// and the display format. For example, if digits comes back as 2 and Round gives "0.01",
        /// the interval becomes ".01" and the format "0.00". strFormats is indexed by digits and
        /// holds entries for 0 through 7.
        /// </summary>
        public override void SetUUTDataFormat()
        {
            DigitalPressureGaugeInfo uutInfo = this.UUTInfo as DigitalPressureGaugeInfo;

            double d = Math.Round(uutInfo.Resolution, 7);
            int digits = DecimalDigitsRound.GetDataDigits(d);
            string[] strFormats = { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };

            this.UUTDataInputInterval = DecimalDigitsRound.Round(d, digits).Replace("0.", ".");
            this.UUTDataInputFormat = strFormats[digits];
        }

        /// <summary>
        /// NaN yields an empty string so blank cells stay empty; otherwise the value is rounded to
        /// as many decimals as the gauge resolution has.
        /// </summary>
        public string RoundUUTValue(double d)
        {
            if (double.IsNaN(d))
                return "";

            DigitalPressureGaugeInfo uutInfo = this.UUTInfo as DigitalPressureGaugeInfo;
            int digits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
            return DecimalDigitsRound.Round(d, digits);
        }

        /// <summary>
        /// Uses the atmospheric reference resolution instead of the gauge resolution; empty when
        /// the value is NaN, AtmInfo is null or its resolution is unset (NaN).
        /// </summary>
        public string RoundAtmUUTValue(double p)
        {
            if (double.IsNaN(p) || AtmInfo == null || double.IsNaN(AtmInfo.Resolution))
                return "";

            int digits = DecimalDigitsRound.GetDataDigits(AtmInfo.Resolution);
            return DecimalDigitsRound.Round(p, digits);
        }

        /// <summary>
        /// Atmospheric info counts as usable only with a non-empty pressure range and numeric
        /// resolution and tolerance.
        /// </summary>
        public bool ValidAtmInfo()
        {
            if (AtmInfo == null || AtmInfo.PressureRange == null || AtmInfo.PressureRange.IsEmpty() || 
                double.IsNaN(AtmInfo.Resolution) || double.IsNaN(AtmInfo.Tolerance))
                return false;

            return true;
        }

        /// <summary>
        /// In adjustment mode the gauge connection is left open, so it remains available while
        /// adjusting.
        /// </summary>
        public override void CloseDevice()
        {
            if (!TestProgramViewModel.IsInAdjustmentMode)
            {
                if (WorkingDigitalPressureGauge != null && WorkingDigitalPressureGauge.CommInstance != null)
                    WorkingDigitalPressureGauge.CommInstance.Close();
            }
        }

        /// <summary>
        /// Chart points and horizontal range are cleared first, so a missing or invalid range
        /// leaves an empty chart instead of the previous gauge's axes. Horizontal and vertical
        /// ranges come from the gauge range and accuracy, and the titles use the range unit.
        /// </summary>
        public override void InitialGraph()
        {
            ChartPoint = null;
            HorizontalRange = null;
            DigitalPressureGaugeInfo uutInfo = this.UUTInfo as DigitalPressureGaugeInfo;
            if (uutInfo.Range == null || !uutInfo.Range.IsValidRange())
                return;

            this.SetHorizontalByPressureGaugeRange(uutInfo);
            this.SetVerticalRangeByAccuracy(uutInfo);

            ChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE"),
                LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(uutInfo.UUTType.UUTTypeID).ResxName));
            ChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), uutInfo.Range.Unit.ToString());
            ChartVerTitle = CombineVerticalHeader(uutInfo.Range.Unit.ToString());
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
        }

        /// <summary>
        /// With no pressure data, ChartPoint keeps its current value (null right after
        /// InitialGraph); otherwise it is rebuilt from all of the test data.
        /// </summary>
        public override void RefreshGraph()
        {
            ISO17025_DigitalPressureGauge_TestData testData = this.UUTTestData as ISO17025_DigitalPressureGauge_TestData;
            if (testData == null || testData.PressureData == null || testData.PressureData.Count == 0)
                return;

            ChartPoint = ISO17025_DigitalPressureGauge_TestData.GetChartPointList(testData);
        }

        /// <summary>
        /// Marks the event handled on every path. A source that is not a NumericUpDown, or a call
        /// arriving while the flag is set, returns at once; otherwise this panel becomes the
        /// program's focused panel and input backgrounds are refreshed.
        /// </summary>
        protected override void GotUUTDataInputFocus(RoutedEventArgs e)
        {
            NumericUpDown nud = e.Source as NumericUpDown;

            //解决同一时间调用n+1个e.Handled=true方法造成死循环的问题。
            if (nud == null || handleNumericUpDownGetFocus)
            {
                e.Handled = true;
                return;
            }

            handleNumericUpDownGetFocus = true;
            TestProgramViewModel.CurrentFocusUUTPanel = this;
            TestProgramViewModel.SetDataInputBackground();
            e.Handled = true;
            handleNumericUpDownGetFocus = false;
        }

        /// <summary>
        /// Waits 200 ms, then picks a recognizer: with Gen2 recognition, the auto reader bound to
        /// this panel, otherwise the scanned camera instance. Reading through the recognizer
        /// happens only when it exists and is reading.
        /// </summary>
        public void AutoReadValue()
        {
            Thread.Sleep(200);
            IInstrumentRecognizer recognizer = null;

            if (TestProgramViewModel.IsGen2Recognizer)
            {
                AutoReaderViewModel autoReaderVM = TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (autoReaderVM != null)
                    recognizer = autoReaderVM.Reader;
            }
            else
            {
                recognizer = ScanedCamera.CameraInstance;
            }

            if (recognizer != null && recognizer.IsStartReading == true)
            {
                double recogValue = double.NaN, recognizedValue = double.NaN;

                double setPoint = this.TestProgramViewModel.CurrentSetPoint.SetPoint;

                // Up to three attempts; the first non-NaN value within five times the tolerance of
                // the set point is kept and ends the loop.
                for (int i = 0; i < 3; i++)
                {
                    recogValue = AutoReaderValueOptimizer.GetRecognizeValue(recognizer, this.UUTInfo, MeterType.DigitalPressureGauge,
                        true, ReadingModeOfIntelligentRecognizer.Analysis,
                        this.TestConfiguration.IntegratedTapperProfile.CollectCount, setPoint);

                    if (!double.IsNaN(recogValue))
                    {
                        double temp = recogValue;
                        if (this.IsRecognizerValueWithinTolerance(ref temp, setPoint, 5))
                        {
                            recognizedValue = temp;
                            break;
                        }
                    }
                }

                // Priority: the accepted value, else the final attempt's raw value, else NaN. If
                // the final attempt is NaN, an earlier out-of-tolerance value is not used.
                if (!double.IsNaN(recognizedValue))
                {
                    this.UUTValue = recognizedValue;
                }
                else if (!double.IsNaN(recogValue))
                {
                    this.UUTValue = recogValue;
                }
                else
                {
                    this.UUTValue = double.NaN;
                }

                // The camera image is saved whatever value was chosen, even NaN.
                this.NotTappedUUTValueImageFileID = this.SaveCameraImage(recognizer);
            }
            else
            {
                // With no active recognizer, the reading is the set point itself. CycleIndex - 1
                // maps the program's cycle counter onto the data's CycleIndex: cycle 1 matches
                // entries with CycleIndex 0 at the current profile set point.
                double ptSetPoint = this.UUTTestData.Profile.Points[this.TestProgramViewModel.PointIndex].SetPoint;
                RoundTripDigitalPressureGaugeSetPointData SetPoint = (this.UUTTestData as ISO17025_DigitalPressureGauge_TestData)
                    .PressureData.Where(t => t.SetPoint == ptSetPoint && t.CycleIndex == this.TestProgramViewModel.CycleIndex - 1).FirstOrDefault();
                this.UUTValue = SetPoint.SetPoint;
            }

            // Set on both paths, so every automatic reading is marked as confirmed.
            this.IsConfirmUUTValue = true;
        }

        /// <summary>
        /// Returns true when either value is NaN, as ret starts true and nothing is checked. For
        /// digital gauge info the tolerance is taken at the set point and scaled by
        /// toleranceMultiple inside IsWithinTolerance; other info types use the base check. value
        /// is passed on by reference only to the base check.
        /// </summary>
        public override bool IsRecognizerValueWithinTolerance(ref double value, double setPoint, int toleranceMultiple = 1)
        {
            bool ret = true;

            if (!double.IsNaN(value) && !double.IsNaN(setPoint))
            {
                DigitalPressureGaugeInfo uutInfo = this.UUTInfo as DigitalPressureGaugeInfo;

                if (uutInfo != null)
                {
                    double tol = uutInfo.GetTolerance(setPoint, setPoint);
                    ret = this.IsWithinTolerance(value, setPoint, tol, toleranceMultiple);
                }
                else
                {
                    ret = base.IsRecognizerValueWithinTolerance(ref value, setPoint, toleranceMultiple);
                }
            }

            return ret;
        }

        /// <summary>
        /// The dialog edits through its own view model built from AtmInfo; AtmInfo is replaced by
        /// the dialog's result only on OK. Any exception is logged and not rethrown, so a failed
        /// dialog leaves AtmInfo unchanged.
        /// </summary>
        private void EditAtmInfo()
        {
            try
            {
                EditDigitalPressureGaugeAtmInfoViewModel viewModel = new EditDigitalPressureGaugeAtmInfoViewModel(this.AtmInfo);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_TestProgram_EditDigitalPressureGaugeAtmInfoView", viewModel);

                if (result.HasValue && result.Value == true)
                {
                    this.AtmInfo = viewModel.AtmInfo;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion
    }
}
