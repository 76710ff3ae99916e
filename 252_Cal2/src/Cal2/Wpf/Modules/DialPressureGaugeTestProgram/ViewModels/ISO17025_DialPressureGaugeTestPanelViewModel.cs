/*
 * Drives one unit's panel in an ISO 17025 dial pressure gauge test. At each set point and cycle it
 * records the gauge reading (the UUT value) and the reference pressure, with a not-tapped and a
 * tapped variant when the calibration profile taps. Values come from typed text, from the set
 * point or the live reference pressure, or from a camera or recognizer read, and corrections keep
 * recognizer readings close to the set point. Every collect method looks up the current row at
 * PointIndex and at CycleIndex - 1, so CycleIndex must be at least 1 before they run. Most paths
 * end by setting IsConfirmUUTValue, which marks the reading for the current point as complete.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.InstrumentRecognizer;
using System.Linq.Expressions;
using System.Windows.Controls;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Others;
using System.Threading;
using Cal2.Wpf.Modules.TestProgramBase;
using TestData = Cal2.DomainModel.Calibration.TestData;
namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// Panel view model that adds not-tapped and tapped reading pairs, TextBox edit behaviour for
    /// the results grid and recognizer-based reading on top of the shared UUT panel base.
    /// </summary>
    public class ISO17025_DialPressureGaugeTestPanelViewModel : UUTTestPanelViewModelBase
    {
        public IDelegateCommand CollectNotTappedUUTValueCommand { get; private set; }
        public IDelegateCommand CollectTappedUUTValueCommand { get; private set; }
        public IDelegateCommand CollectNotTappedRefValueCommand { get; private set; }
        public IDelegateCommand CollectTappedRefValueCommand { get; private set; }
        public IDelegateCommand NotTappedUUTValueLostFocusCommand { get; private set; }
        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }
        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }
        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }
        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }
        /// <summary>
        /// Reference pressure read before tapping. CollectNotTappedRefValue fills it only under
        /// DUTTargeting; the stable-value and next-point collectors also fill it when a reading
        /// arrives.
        /// </summary>
        private double _NotTappedRefValue;
        private double _TappedRefValue;
        /// <summary>
        /// Text form of the not-tapped reference. A non-empty value here overrides the live
        /// reference pressure when CollectNotTappedRefValue runs.
        /// </summary>
        private string _NotTappedRefValueString;
        private string _TappedRefValueString;
        public bool _IsNotTappedIndicationWithinTolerance;
        public bool _IsTappedIndicationWithinTolerance;
        /// <summary>
        /// Starts white. SetNumericUpDownBackground changes it only for index 1.
        /// </summary>
        private Brush _BackgroundTappedUUTValue = Brushes.White;

        public ISO17025_DialPressureGaugeTestPanelViewModel(UUTBaseInfo uutInfo, DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // The commands without a parameter run collect actions. The generic ones take the
            // event source, either a TextBox or a set point data row.
            this.CollectNotTappedUUTValueCommand = new DelegateCommand(this.CollectNotTappedUUTValue);
            this.CollectTappedUUTValueCommand = new DelegateCommand(this.CollectTappedUUTValue);
            this.CollectNotTappedRefValueCommand = new DelegateCommand(this.CollectNotTappedRefValue);
            this.CollectTappedRefValueCommand = new DelegateCommand(this.CollectTappedRefValue);
            this.CalibrationDataLostFocusCommand = new DelegateCommand<object>(CalibrationDataLostFocus);
            this.CalibrationDataDoubleClickCommand = new DelegateCommand<object>(CalibrationDataDoubleClick);
            this.CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(CalibrationDataLostKeyBoardFocus);
            this.CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(CalibrationDataMouseLeave);
            this.NotTappedUUTValueLostFocusCommand = new DelegateCommand(NotTappedUUTValueLostFocus);
        }

        public double NotTappedRefValue
        {
            get 
            {
                return this._NotTappedRefValue;
            }
            set
            {
                SetPropertyValue<double>(ref _NotTappedRefValue, value, () => NotTappedRefValue);
            }
        }

        public double TappedRefValue
        {
            get
            {
                return this._TappedRefValue;
            }
            set
            {
                SetPropertyValue<double>(ref _TappedRefValue, value, () => TappedRefValue);
            }
        }

        public string NotTappedRefValueString
        {
            get
            {
                return this._NotTappedRefValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _NotTappedRefValueString, value, () => NotTappedRefValueString);
            }
        }

        public string TappedRefValueString
        {
            get
            {
                return this._TappedRefValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _TappedRefValueString, value, () => TappedRefValueString);
            }
        }

        #region Event Handler
        /// <summary>
        /// Once the mouse leaves, a box can take focus only while it is editable, so read-only
        /// result cells can't be tabbed into.
        /// </summary>
        private void CalibrationDataMouseLeave(object obj)
        {
            if (obj is TextBox)
            {
                TextBox t = obj as TextBox;
                t.Focusable = t.IsReadOnly ? false : true;
            }
        }

        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            if (obj is TextBox)
            {
                TextBox t = obj as TextBox;
                // Alpha 0 makes the background transparent, so the cell looks like plain text
                // again after editing.
                t.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                t.TextAlignment = TextAlignment.Center;
                // Restores the read-only state that CalibrationDataDoubleClick lifts. The two
                // handlers form an edit-on-double-click cycle.
                t.IsReadOnly = true;
                t.Focusable = false;
            }
        }

        private void CalibrationDataDoubleClick(object obj)
        {
            if (obj is TextBox)
            {
                TextBox t = obj as TextBox;
                // Opaque white, left-aligned text and a full selection mark the cell as being
                // edited and let typing replace its whole value.
                t.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                t.TextAlignment = TextAlignment.Left;
                t.IsReadOnly = false;
                t.SelectAll();
            }
        }

        /// <summary>
        /// The parameter is the row that lost focus, not a control. Other senders are ignored.
        /// </summary>
        private void CalibrationDataLostFocus(object sender)
        {
            if (sender is RoundTripDialPressureGaugeSetPointData)
            {
                // Runs on the dispatcher. AssignmentData on the whole test data runs before
                // Calculate on the edited row, so the row is recalculated after the test data has
                // been updated.
                DispatcherInvoke(new Action(() =>
                {
                    (UUTTestData as TestData.ISO17025_DialPressureGauge_TestData).AssignmentData();
                    (sender as RoundTripDialPressureGaugeSetPointData).Calculate();
                }));
            }
        }

        /// <summary>
        /// Copies the not-tapped entry into the tapped value as a starting figure, so an operator
        /// only needs to change it if tapping moved the needle.
        /// </summary>
        private void NotTappedUUTValueLostFocus()
        {
            TappedUUTValue = NotTappedUUTValue;
        }
        #endregion

        public Brush BackgroundTappedUUTValue
        {
            get
            {
                return _BackgroundTappedUUTValue;
            }
            set
            {
                SetPropertyValue<Brush>(ref _BackgroundTappedUUTValue, value, "BackgroundTappedUUTValue");
            }
        }

        /// <summary>
        /// With no calibration profile this does nothing, and UUTTestData keeps whatever it held
        /// before.
        /// </summary>
        public override void InitializeTestData()
        {
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                DialPressureGaugeInfo info = UUTInfo as DialPressureGaugeInfo;
                // Builds the test data from the gauge info, the profile and the global dial gauge
                // accuracy. The collect methods later cast UUTTestData back to this type.
                UUTTestData = new TestData.ISO17025_DialPressureGauge_TestData(UUTInfo as DialPressureGaugeInfo, TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);


                // Calibration items are applied only when the configuration has at least one. A
                // null configuration or list skips this step.
                if (TestConfiguration?.Configuration?.CalibrationItemList?.Count > 0)
                {
                    UUTTestData?.InitialCalibrationItems(TestConfiguration.Configuration.CalibrationItemList);
                }
                // Rounds the profile's set points using the calibration points of every pressure
                // row in the new test data.
                TestProgramViewModel.CalibrationProfile.RoundSetPoint((UUTTestData as TestData.ISO17025_DialPressureGauge_TestData).PressureData.Select(t => t.CalibrationPoint));
            }
        }

        /// <summary>
        /// dialogResult becomes true only when the dialog returns true. A cancelled or closed
        /// dialog leaves dialogResult and UUTInfo as they were.
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // The dialog works on objects rebuilt from BuildInfo rather than on UUTInfo itself.
            // _tempUUTBaseInfo keeps the state from before the edit for IsIndictorInfoChange.
            DialPressureGaugeInfo tempUUTInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as DialPressureGaugeInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(tempUUTInfo.BuildInfo());
            DomainModel.UUT tempUUT = (_tempUUTBaseInfo as DialPressureGaugeInfo).ConvertToUUT();
            // Carries the current calibration profile data over, because the rebuilt UUT would
            // otherwise lack it.
            if (UUTInfo.UUT != null)
                tempUUT.CalProfileData = UUTInfo.UUT.CalProfileData;

            EditUUTViewModel viewModel = new EditUUTViewModel(tempUUT, null, TestConfiguration.Configuration, TestProgramViewModel.IsRecognizedDutInfo)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false,
                IsSaveToDatabase = !TestProgramViewModel.IsGen2Recognizer || !TestProgramViewModel.IsRecognizingMultipleDutInfo,
            };
            bool? editUUTResult = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", viewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
            if (editUUTResult.HasValue && editUUTResult.Value)
            {
                dialogResult = true;
                // The edited UUT replaces UUTInfo, and the base handling runs, only if it converts
                // back into a DialPressureGaugeInfo. Otherwise dialogResult stays true but nothing
                // is applied.
                tempUUTInfo = UUTBaseInfo.CreateInstance(tempUUT) as DialPressureGaugeInfo;
                if (tempUUTInfo != null)
                {
                    UUTInfo = tempUUTInfo;
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        /// <summary>
        /// Reports whether sensor type, range, accuracy or resolution differ between the info saved
        /// before the last edit and the current UUTInfo. It relies on _tempUUTBaseInfo having been
        /// set, for example by EditUUTInfo.
        /// </summary>
        public override bool IsIndictorInfoChange()
        {
            DialPressureGaugeInfo tempUUTBaseInfo = _tempUUTBaseInfo as DialPressureGaugeInfo;
            DialPressureGaugeInfo uutBaseInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as DialPressureGaugeInfo;
            bool b = false;
            if (tempUUTBaseInfo.SensorType.TypeID != uutBaseInfo.SensorType.TypeID)
                b = true;
            if (tempUUTBaseInfo.Range != uutBaseInfo.Range)
                b = true;
            if (tempUUTBaseInfo.Accuracy != uutBaseInfo.Accuracy)
                b = true;
            if (tempUUTBaseInfo.Resolution != uutBaseInfo.Resolution)
                b = true;
            return b;
        }

        /// <summary>
        /// Works out the input step and display format for UUT readings from the resolution times
        /// the default estimated accuracy, rounded to 7 decimals.
        /// </summary>
        public override void SetUUTDataFormat()
        {
            double scale = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
            DialPressureGaugeInfo uutInfo = UUTInfo as DialPressureGaugeInfo;
            // For example, a resolution of 0.2 and a scale of 0.5 give an interval of 0.1.
            double interval = Math.Round(uutInfo.Resolution * scale, 7);
            int digits = DecimalDigitsRound.GetDataDigits(interval);
            // The format is picked by decimal count, so digits must lie between 0 and 7. If
            // GetDataDigits gives 1 for the interval, the format is "0.0".
            string[] s = { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            // Drops the leading zero from the rounded interval, so "0.1" is shown as ".1".
            UUTDataInputInterval = DecimalDigitsRound.Round(interval, digits).Replace("0.", ".");
            UUTDataInputFormat = s[digits];
        }

        /// <summary>
        /// Gives the dial input control the gauge's range, reading step, tolerance, set point and
        /// stop pin, plus the value it should currently show.
        /// </summary>
        public override Wpf.ModuleBase.Messaging.DialControlGotFocusMessage CreateDialControlGotFocusMessage()
        {
             Wpf.ModuleBase.Messaging.DialControlGotFocusMessage dialControlGotFocusMsg = new Wpf.ModuleBase.Messaging.DialControlGotFocusMessage();

             DialPressureGaugeInfo uutInfo = UUTInfo as DialPressureGaugeInfo;
             dialControlGotFocusMsg.RangeStart = uutInfo.Range.Down.P;
             dialControlGotFocusMsg.RangeEnd = uutInfo.Range.Up.P;
             dialControlGotFocusMsg.Resolution = Math.Round((uutInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy), 7);
             dialControlGotFocusMsg.Tolerance = uutInfo.GetTolerance(TestProgramViewModel.DialControlSetPoint, RefValue);
             // The set point is rounded to the same resolution-times-estimated-accuracy step that
             // the reading input uses.
             dialControlGotFocusMsg.SetPoint = DecimalDigitsRound.RoundDoubleDataByResolution(TestProgramViewModel.DialControlSetPoint, uutInfo.Resolution, GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
             dialControlGotFocusMsg.Shotpin = uutInfo.StopPin;
             // With tapping the dial starts from the not-tapped reading, and without tapping from
             // the single UUTValue. The value is also stored in CurrentPressureValue.
             CurrentPressureValue = (TestProgramViewModel.CalibrationProfile.IsTapping) ? NotTappedUUTValue : UUTValue;
             dialControlGotFocusMsg.CurrentPressureValue = CurrentPressureValue;
             return dialControlGotFocusMsg;
        }

        public override void ClearNumericUpDownBackground()
        {
            BackgroundTappedUUTValue = Brushes.White;
            base.ClearNumericUpDownBackground();
        }

        /// <summary>
        /// Index 1 is the tapped-reading input, which this class highlights itself. The base call
        /// handles the other indices.
        /// </summary>
        public override void SetNumericUpDownBackground(int index)
        {
            if (index == 1)
            {
                BackgroundTappedUUTValue = Brushes.DarkSeaGreen;
            }
            else
            {
                BackgroundTappedUUTValue = Brushes.White;
            }
            base.SetNumericUpDownBackground(index);
        }

        /// <summary>
        /// Index 0 is the not-tapped reading, and it also seeds the tapped one. Index 1 is the
        /// tapped reading and index 2 the untapped UUTValue. Any other index is ignored.
        /// </summary>
        public override void SetNumericUpDownValue(int index, double value)
        {
            if (index == 0)
            {
                NotTappedUUTValue = value;
                TappedUUTValue = NotTappedUUTValue;
            }
            else if (index == 1)
            {
                TappedUUTValue = value;
            }
            else if (index == 2)
            {
                UUTValue = value;
            }
        }

        /// <summary>
        /// Fills the not-tapped UUT reading for the current row. Typed text wins and is
        /// re-formatted to UUTDecimalDigits; text that does not parse changes nothing.
        /// </summary>
        public void CollectNotTappedUUTValue()
        {
            RoundTripDialPressureGaugeSetPointData data = (UUTTestData as TestData.ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
            if (!string.IsNullOrEmpty(NotTappedUUTValueString))
            {
                double d = 0d;
                //当手动输入时
                if (double.TryParse(NotTappedUUTValueString, out d))
                {
                    NotTappedUUTValue = d;
                    NotTappedUUTValueString = DecimalDigitsRound.Round(d, UUTTestData.UUTDecimalDigits);
                }
            }
            else
            {
                // With no text under DUTTargetingWithFix, the reading mirrors the reference error
                // around the set point. For example, set point 10 and reference 10.2 give an error
                // of 0.2 and a reading of 9.8.
                if (TestProgramViewModel.CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix)
                {
                    double error = TestProgramViewModel.RealReferencePressure.P - data.SetPoint;
                    NotTappedUUTValue = data.SetPoint - error;
                    NotTappedUUTValueString = DecimalDigitsRound.Round(NotTappedUUTValue, UUTTestData.UUTDecimalDigits);
                }
                else
                {
                    // In any other method an empty entry takes the set point itself as the
                    // reading.
                    double dutValue = NotTappedUUTValue;
                    string dutValueString = NotTappedUUTValueString;
                    SetSetPointAsDutValue(data, ref dutValue, ref dutValueString);
                    NotTappedUUTValue = dutValue;
                    NotTappedUUTValueString = dutValueString;
                }
            }
        }

        /// <summary>
        /// Same sources as the not-tapped collector, but it also tracks whether a value was set, so
        /// that the reading can be confirmed.
        /// </summary>
        public void CollectTappedUUTValue()
        {
            RoundTripDialPressureGaugeSetPointData data = (UUTTestData as TestData.ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
            bool isConfirmValue = false;
            if (!string.IsNullOrEmpty(TappedUUTValueString))
            {
                double d = 0d;
                // Text that does not parse leaves the tapped values as they were and is not
                // confirmed. The not-tapped collector below still runs if the profile taps.
                if (double.TryParse(TappedUUTValueString, out d))
                {
                    TappedUUTValue = d;
                    TappedUUTValueString = DecimalDigitsRound.Round(d, UUTTestData.UUTDecimalDigits);
                    isConfirmValue = true;
                }
            }
            else
            {
                if (TestProgramViewModel.CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix)
                {
                    double error = TestProgramViewModel.RealReferencePressure.P - data.SetPoint;
                    TappedUUTValue = data.SetPoint - error;
                    TappedUUTValueString = DecimalDigitsRound.Round(TappedUUTValue, UUTTestData.UUTDecimalDigits);
                    isConfirmValue = true;
                }
                else
                {
                    double dutValue = TappedUUTValue;
                    string dutValueString = TappedUUTValueString;
                    SetSetPointAsDutValue(data, ref dutValue, ref dutValueString);
                    TappedUUTValue = dutValue;
                    TappedUUTValueString = dutValueString;
                    isConfirmValue = true;
                }
            }

            // With tapping, one tapped collection also fills the not-tapped reading, so both
            // halves of the pair come from one action.
            if (TestProgramViewModel.CalibrationProfile.IsTapping)
            {
                CollectNotTappedUUTValue();
            }

            if (isConfirmValue)
            {
                // Without tapping, the tapped reading is the only reading, so it is copied into
                // UUTValue and UUTValueString.
                if (!TestProgramViewModel.CalibrationProfile.IsTapping)
                {
                    UUTValue = TappedUUTValue;
                    UUTValueString = TappedUUTValueString;
                }

                ISO17025_GeneralTestProgramViewModel gtpvm = this.TestProgramViewModel as ISO17025_GeneralTestProgramViewModel;
                // On a general program that calibrates a round trip with one-way reverse, and not
                // one way only, the method returns here and does not set IsConfirmUUTValue.
                if (gtpvm != null && !gtpvm.IsCalOneWay && gtpvm.IsOneWayReverseCalRoundTrip) return;
                IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// Used only under DUTTargeting, where the gauge is brought to the set point and the
        /// reference is measured. Other methods return at once.
        /// </summary>
        public void CollectNotTappedRefValue()
        {
            if (TestProgramViewModel.CalibrationProfile.CalibrationMethod != PressureCalibrationMethod.DUTTargeting)
                return;

            RoundTripDialPressureGaugeSetPointData data = (UUTTestData as TestData.ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
            // Typed reference text wins and is formatted to ReferenceDecimalDigits. An empty entry
            // takes the live reference pressure.
            if (!string.IsNullOrEmpty(NotTappedRefValueString))
            {
                double d = 0d;
                if (double.TryParse(NotTappedRefValueString, out d))
                {
                    NotTappedRefValue = d;
                    NotTappedRefValueString = DecimalDigitsRound.Round(d, UUTTestData.ReferenceDecimalDigits);
                }
            }
            else
            {
                NotTappedRefValue = TestProgramViewModel.RealReferencePressure.P;
                NotTappedRefValueString = DecimalDigitsRound.Round(NotTappedRefValue, UUTTestData.ReferenceDecimalDigits);
            }

            // The gauge reading is set to the set point even when the reference text fails to
            // parse.
            NotTappedUUTValue = data.SetPoint;
            NotTappedUUTValueString = DecimalDigitsRound.Round(NotTappedUUTValue, UUTTestData.UUTDecimalDigits);
        }

        /// <summary>
        /// Mirror of CollectNotTappedRefValue for the tapped reference. It also confirms the
        /// reading and, when tapping, fills the not-tapped reference as well.
        /// </summary>
        public void CollectTappedRefValue()
        {
            if (TestProgramViewModel.CalibrationProfile.CalibrationMethod != PressureCalibrationMethod.DUTTargeting)
                return;

            RoundTripDialPressureGaugeSetPointData data = (UUTTestData as TestData.ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
            bool isConfirmValue = false;
            if (!string.IsNullOrEmpty(TappedRefValueString))
            {
                double d = 0d;
                if (double.TryParse(TappedRefValueString, out d))
                {
                    TappedRefValue = d;
                    TappedRefValueString = DecimalDigitsRound.Round(d, UUTTestData.ReferenceDecimalDigits);
                    isConfirmValue = true;
                }
            }
            else
            {
                TappedRefValue = TestProgramViewModel.RealReferencePressure.P;
                TappedRefValueString = DecimalDigitsRound.Round(TappedRefValue, UUTTestData.ReferenceDecimalDigits);
                isConfirmValue = true;
            }

            TappedUUTValue = data.SetPoint;
            TappedUUTValueString = DecimalDigitsRound.Round(TappedUUTValue, UUTTestData.UUTDecimalDigits);

            if (TestProgramViewModel.CalibrationProfile.IsTapping)
            {
                CollectNotTappedRefValue();
            }

            if (isConfirmValue)
            {
                if (!TestProgramViewModel.CalibrationProfile.IsTapping)
                {
                    // Without tapping the tapped reference becomes the single RefValue.
                    RefValue = TappedRefValue;
                    RefValueString = TappedRefValueString;
                }

                // The same one-way reverse round-trip check as in CollectTappedUUTValue, applied
                // through GeneralTestProgramViewModel.
                GeneralTestProgramViewModel gtpvm = this.TestProgramViewModel as GeneralTestProgramViewModel;
                if (gtpvm != null && !gtpvm.IsCalOneWay && gtpvm.IsOneWayReverseCalRoundTrip) return;
                IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// Writes the row's set point and its string form, rounded to UUTDecimalDigits, into the
        /// caller's value pair.
        /// </summary>
        private void SetSetPointAsDutValue(RoundTripDialPressureGaugeSetPointData dpgData, ref double dutValue, ref string dutValueString)
        {
            dutValue = dpgData.SetPoint;
            dutValueString = DecimalDigitsRound.Round(dutValue, UUTTestData.UUTDecimalDigits);
        }

        /// <summary>
        /// The 200 ms sleep blocks the calling thread before reading. A Gen2 setup uses the reader
        /// that belongs to this panel, and any other setup uses the shared scanned camera.
        /// </summary>
        public override void AutoReadValue(bool isTapping, bool isTappedValue)
        {
            Thread.Sleep(200);
            IInstrumentRecognizer ir = null;
            if (TestProgramViewModel.IsGen2Recognizer)
            {
                AutoReaderViewModel avm = TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (avm != null)
                    ir = avm.Reader;
            }
            else
            {
                ir = ScanedCamera.CameraInstance;
            }
            // Gen2 reads are retried and corrected against the current set point. The other path
            // takes the camera's reading as it is.
            if (TestProgramViewModel.IsGen2Recognizer)
            {
                double setPoint = TestProgramViewModel.CurrentSetPoint.SetPoint;
                if (isTapping)
                {
                    if (isTappedValue)
                    {
                        if (ir != null && ir.IsStartReading)
                        {
                            // Keeps the not-tapped reading from before the pair correction, to
                            // tell whether the correction changed it.
                            var notTappedValue = NotTappedUUTValue;
                            var tj = RetryWhenAbnormalReading(ir);
                            // The tapped reading is corrected on its own first. The pair
                            // correction then may move whichever of the two readings lies further
                            // from the set point.
                            var tk = GetRecognizerCorrectionValue(tj, setPoint);
                            var t = NotTappedUUTValue;
                            ModifyVauleByToleranceOfTapped(ref t, ref tk, setPoint);
                            TappedUUTValue = tk;
                            NotTappedUUTValue = t;

                            // An image name records the raw and final values when they differ. For
                            // example, a raw 10.3 kept as 10.1 gives "10.3_10.1"; an unchanged
                            // reading gives an empty name.
                            ImageFileName = (tj == TappedUUTValue) ? string.Empty : string.Format("{0}_{1}", tj, TappedUUTValue);
                            TappedUUTValueImageFileID = SaveCameraImage(ir);

                            // If the pair correction moved the not-tapped reading, its image from
                            // the earlier read is renamed as old_new. The id is replaced only when
                            // the rename returns one.
                            if (notTappedValue != NotTappedUUTValue)
                            {
                                ImageFileName = String.Format("{0}_{1}", notTappedValue, NotTappedUUTValue);
                                string fileId = ChangeCameraImageName(NotTappedUUTValueImageFileID, ImageFileName);
                                if (!string.IsNullOrEmpty(fileId))
                                {
                                    NotTappedUUTValueImageFileID = fileId;
                                }
                            }
                        }
                        else
                        {
                            // With no active reader, the set point stands in for the tapped
                            // reading and the point is still confirmed.
                            TappedUUTValue = (UUTTestData as TestData.ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                        }
                        IsConfirmUUTValue = true;
                    }
                    else
                    {
                        // A not-tapped read does not confirm the point. The tapped read that
                        // follows does that.
                        if (ir != null && ir.IsStartReading)
                        {
                            var pz = RetryWhenAbnormalReading(ir);
                            NotTappedUUTValue = GetRecognizerCorrectionValue(pz, setPoint);

                            ImageFileName = (pz == NotTappedUUTValue) ? string.Empty : string.Format("{0}_{1}", pz, NotTappedUUTValue);
                            NotTappedUUTValueImageFileID = SaveCameraImage(ir);
                        }
                        else
                        {
                            NotTappedUUTValue = (UUTTestData as TestData.ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                        }
                    }
                }
                else
                {
                    // With no tapping, one reading fills UUTValue and its image is filed under the
                    // not-tapped image id, which serves as the single image slot. With no reader
                    // reading, the set point stands in.
                    if (ir != null && ir.IsStartReading)
                    {
                    var qb = RetryWhenAbnormalReading(ir);
                    UUTValue = GetRecognizerCorrectionValue(qb, setPoint);

                    ImageFileName = (qb == UUTValue) ? string.Empty : string.Format("{0}_{1}", qb, UUTValue);
                    NotTappedUUTValueImageFileID = SaveCameraImage(ir);
                    }
                    else
                    {
                        UUTValue = (UUTTestData as TestData.ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                    }

                    IsConfirmUUTValue = true;
                }
            }
            else
            {
                // Gen1 path: ScanedCamera.ReadingValue is used without retry or tolerance
                // correction, and its image goes to the not-tapped image id.
                if (ir != null && ir.IsStartReading)
                {
                    UUTValue = ScanedCamera.ReadingValue;
                    NotTappedUUTValueImageFileID = SaveCameraImage(ir);
                }
                else
                {
                    UUTValue = (UUTTestData as TestData.ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                }
                IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// Stores a reading that was pushed in from outside. It counts as present only if the value
        /// is not NaN and the image has at least one byte; otherwise the set point is used and no
        /// reference or image is recorded.
        /// </summary>
        public void CollectValueOnStable(double value, byte[] imageData, bool isTapping, bool isTappedValue)
        {
            RoundTripDialPressureGaugeSetPointData data = (UUTTestData as TestData.ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];

            bool calcMethodFix = TestProgramViewModel.CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix;
            double sp = data.SetPoint;
            double rp = TestProgramViewModel.RealReferencePressure.P;
            // Under DUTTargetingWithFix the reference is the set point, and the gauge reading is
            // mirrored as in the manual path. For example, set point 10 and reference 10.2 give a
            // reading of 9.8 and a reference of 10.
            double refp = calcMethodFix ? sp : rp;
            double uutValue = sp;

            bool isHaveValue = !double.IsNaN(value) && imageData != null && imageData.Length > 0;

            if (isHaveValue)
            {
                RefValue = rp;
                ImageFileName = string.Empty;
                // Without the fix method the supplied value is used as the reading, and RefValue
                // always takes the real reference pressure.
                uutValue = calcMethodFix ? sp - (rp - sp) : value;
            }

            if (isTapping)
            {
                if (isTappedValue)
                {
                    if (isHaveValue)
                    {
                        TappedRefValue = refp;
                        TappedUUTValueImageFileID = SaveCameraImage(imageData);
                    }
                    TappedUUTValue = uutValue;
                    IsConfirmUUTValue = true;
                }
                else
                {
                    if (isHaveValue)
                    {
                        NotTappedRefValue = refp;
                        NotTappedUUTValueImageFileID = SaveCameraImage(imageData);
                    }
                    NotTappedUUTValue = uutValue;
                }
            }
            else
            {
                if (isHaveValue)
                {
                    // Without tapping, both reference fields get the same value and the image goes
                    // to the not-tapped slot.
                    TappedRefValue = NotTappedRefValue = refp;
                    NotTappedUUTValueImageFileID = SaveCameraImage(imageData);
                }
                UUTValue = uutValue;
                IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// Same storage rules as CollectValueOnStable, but the reading comes from this panel's Gen2
        /// reader. The method returns without changes if there is no Gen2 reader for this panel.
        /// </summary>
        public void CollectValueOnNextPoint(bool isTapping, bool isTappedValue)
        {
            IInstrumentRecognizer ir = null;
            if (TestProgramViewModel.IsGen2Recognizer)
            {
                AutoReaderViewModel avm = TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (avm != null)
                    ir = avm.Reader;
            }
            if (ir == null)
                return;

            double value = double.NaN;
            // Up to three reads, stopping at the first one that is not NaN. If all three are NaN,
            // the set point is stored as the reading.
            for (int i = 0; i < 3; i++)
            {
                value = AutoReaderValueOptimizer.GetRecognizeValue(ir, UUTInfo, MeterType.DialPressureGauge, true, ReadingModeOfIntelligentRecognizer.Analysis, TestConfiguration.IntegratedTapperProfile.CollectCount);
                if (!double.IsNaN(value))
                {
                    break;
                }
            }

            bool isRecognized = !double.IsNaN(value);
            RoundTripDialPressureGaugeSetPointData data = (UUTTestData as TestData.ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];

            bool calcMethodFix = TestProgramViewModel.CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix;
            double sp = data.SetPoint;
            double rp = TestProgramViewModel.RealReferencePressure.P;
            double refp = calcMethodFix ? sp : rp;
            double uutValue = sp;

            if (isRecognized)
            {
                RefValue = rp;
                ImageFileName = string.Empty;
                uutValue = calcMethodFix ? sp - (rp - sp) : value;
            }

            if (isTapping)
            {
                if (isTappedValue)
                {
                    if (isRecognized)
                    {
                        TappedRefValue = refp;
                        TappedUUTValueImageFileID = SaveCameraImage(ir);
                    }
                    TappedUUTValue = uutValue;
                    IsConfirmUUTValue = true;
                }
                else
                {
                    if (isRecognized)
                    {
                        NotTappedRefValue = refp;
                        NotTappedUUTValueImageFileID = SaveCameraImage(ir);
                    }
                    NotTappedUUTValue = uutValue;
                }
            }
            else
            {
                if (isRecognized)
                {
                    TappedRefValue = NotTappedRefValue = refp;
                    NotTappedUUTValueImageFileID = SaveCameraImage(ir);
                }
                UUTValue = uutValue;
                IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// Returns the first reading that is within tolerance, possibly corrected. Failing that, it
        /// returns the last raw reading that was not NaN, and NaN if there was none, or if there is
        /// no reader or current set point.
        /// </summary>
        private double RetryWhenAbnormalReading(IInstrumentRecognizer ir)
        {
            if (ir == null || TestProgramViewModel?.CurrentSetPoint == null) return double.NaN;
            double setPoint = TestProgramViewModel.CurrentSetPoint.SetPoint;
            double value = double.NaN;
            double realValue = double.NaN;
            DateTime? timeStamp = null;
            int i = 0;
            // Each pass takes one recognizer result; a result whose time stamp is not newer than
            // the last one seen is skipped but still counts as an attempt, so the loop ends after
            // three attempts even if the recognizer keeps returning the same stamp.
            while (i < 3)
            {
                var result = AutoReaderValueOptimizer.GetRecognizeResult(ir, UUTInfo, MeterType.DialPressureGauge, true, ReadingModeOfIntelligentRecognizer.Analysis, TestConfiguration.IntegratedTapperProfile.CollectCount);
                DateTime? newTime = result.TimeStamp;
                if (newTime != null && timeStamp != null && newTime <= timeStamp)
                {
                    i++;
                    continue;
                }
                if (newTime != null)
                    timeStamp = newTime;

                i++;
                if (double.IsNaN(result.Value))
                    continue;
                value = result.Value;
                var tmpValue = value;
                // The first attempt must lie within one tolerance. Later attempts may lie within
                // five, so that a retry is less likely to throw away a usable reading.
                var multipleTolerance = (i == 1) ? 1 : 5;
                if (IsRecognizerValueWithinTolerance(ref tmpValue, setPoint, multipleTolerance))
                {
                    realValue = tmpValue;
                    break;
                }
            }
            if (!double.IsNaN(realValue))
                return realValue;
            if (!Double.IsNaN(value))
                return value;
            return double.NaN;
        }
        /// <summary>
        /// Taps the gauge before a tapped reading. Gen2 taps only if this panel's reader is also an
        /// integrated tapper, using the tapper profile's count, interval and strength. Otherwise
        /// the scanned camera's tapper is used with the camera parameters, and nothing happens if
        /// there is none.
        /// </summary>
        public override void AutoTapping()
        {
            if (TestProgramViewModel.IsGen2Recognizer)
            {
                IInstrumentRecognizer ir = null;
                AutoReaderViewModel avm = TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (avm != null)
                    ir = avm.Reader;
                if (ir != null && ir is IIntegratedTapper)
                {
                    (ir as IIntegratedTapper).Tap(TestConfiguration.IntegratedTapperProfile.TappingCount, TestConfiguration.IntegratedTapperProfile.TappingInterval, TestConfiguration.IntegratedTapperProfile.TappingStrength);
                }
            }
            else
            {
                (ScanedCamera?.TapperInstance)?.Tap(ScanedCamera.CameraParameter.TappingCount, ScanedCamera.CameraParameter.TappingTime);
            }
        }

        /// <summary>
        /// Clears the chart first, so an invalid or missing range leaves an empty chart with the
        /// axes and titles not set.
        /// </summary>
        public override void InitialGraph()
        {
            ChartPoint = null;
            DialPressureGaugeInfo info = UUTInfo as DialPressureGaugeInfo;
            if (info.Range == null || !info.Range.IsValidRange())
                return;

            SetHorizontalByPressureGaugeRange(info);
            SetVerticalRangeByAccuracy(info);

            ChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(info.UUTType.UUTTypeID).ResxName));
            ChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), info.Range.Unit.ToString());
            ChartVerTitle = CombineVerticalHeader(info.Range.Unit.ToString());
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
        }

        /// <summary>
        /// Rebuilds the chart points only when test data of this type has pressure rows. Otherwise
        /// the previous points stay.
        /// </summary>
        public override void RefreshGraph()
        {
            TestData.ISO17025_DialPressureGauge_TestData uutData = UUTTestData as TestData.ISO17025_DialPressureGauge_TestData;

            if (uutData == null || uutData.PressureData == null || uutData.PressureData.Count == 0)
                return;

            ChartPoint = TestData.ISO17025_DialPressureGauge_TestData.GetChartPointList(uutData);
        }

        public bool IsNotTappedIndicationWithinTolerance
        {
            get 
            { 
                return _IsNotTappedIndicationWithinTolerance; 
            }
            set 
            { 
                SetPropertyValue<bool>(ref _IsNotTappedIndicationWithinTolerance, value, "IsNotTappedIndicationWithinTolerance"); 
            }
        }

        public bool IsTappedIndicationWithinTolerance
        {
            get 
            { 
                return _IsTappedIndicationWithinTolerance; 
            }
            set 
            { 
                SetPropertyValue<bool>(ref _IsTappedIndicationWithinTolerance, value, "IsTappedIndicationWithinTolerance"); 
            }
        }

        /// <summary>
        /// Changes the reading only when both inputs are numbers, the reading lies outside the
        /// gauge tolerance at the set point, and recognizer estimated accuracy is enabled. The step
        /// passed for correction is that accuracy times the resolution.
        /// </summary>
        public override double GetRecognizerCorrectionValue(double value, double setPoint)
        {
            if (!double.IsNaN(value) && !double.IsNaN(setPoint))
            {
                DialPressureGaugeInfo uutInfo = UUTInfo as DialPressureGaugeInfo;
                if (uutInfo != null)
                {
                    double tolerance = uutInfo.GetTolerance(setPoint, setPoint);
                    if (!IsWithinTolerance(value, setPoint, tolerance) && GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.IsEnabled)
                    {
                        value = CalculateCorrectionValue(value, setPoint, GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy * uutInfo.Resolution, tolerance);
                    }
                }
                else
                {
                    value = base.GetRecognizerCorrectionValue(value, setPoint);
                }
            }
            return value;
        }

        /// <summary>
        /// Tests the reading against toleranceMultiple times the tolerance. If that fails, it
        /// corrects the value through the ref parameter and tests once more. A NaN reading or set
        /// point returns true and leaves the value as it is.
        /// </summary>
        public override bool IsRecognizerValueWithinTolerance(ref double value, double setPoint, int toleranceMultiple = 1)
        {
            var ret = true;
            if (!double.IsNaN(value) && !double.IsNaN(setPoint))
            {
                DialPressureGaugeInfo uutInfo = UUTInfo as DialPressureGaugeInfo;
                if (uutInfo != null)
                {
                    double tolerance = uutInfo.GetTolerance(setPoint, setPoint);
                    ret = IsWithinTolerance(value, setPoint, tolerance, toleranceMultiple);
                    if (!ret && GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.IsEnabled)
                    {
                        value = CalculateCorrectionValue(value, setPoint, GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy * uutInfo.Resolution, tolerance);
                        ret = IsWithinTolerance(value, setPoint, tolerance, toleranceMultiple);
                    }
                }
                else
                {
                    ret = base.IsRecognizerValueWithinTolerance(ref value, setPoint, toleranceMultiple);
                }
            }
            return ret;
        }

        /// <summary>
        /// Moves at most one reading, by one step of resolution times recognizer estimated accuracy
        /// toward the set point, when the tapped and not-tapped readings differ by more than the
        /// allowed tapping change. NaN inputs or missing data change nothing.
        /// </summary>
        protected override void ModifyVauleByToleranceOfTapped(ref double notTappedValue, ref double tappedValue, double setPoint)
        {
            if (double.IsNaN(notTappedValue) || double.IsNaN(tappedValue) || double.IsNaN(setPoint))
                return;

            TestData.ISO17025_DialPressureGauge_TestData uutData = UUTTestData as TestData.ISO17025_DialPressureGauge_TestData;
            if (uutData == null)
                return;
            DialPressureGaugeInfo uutInfo = UUTInfo as DialPressureGaugeInfo;
            if (uutInfo == null)
                return;

            double toleranceOfTapped = uutData.ToleranceOfTappedChanges;
            // With no configured limit, half the absolute tolerance is used. For example, a
            // tolerance of 1.0 allows a tapping change of 0.5.
            if (double.IsNaN(toleranceOfTapped))
            {
                double tolerance = uutInfo.GetTolerance(setPoint, setPoint);
                toleranceOfTapped = Math.Round(Math.Abs(tolerance) / 2d, 8);
            }

            if (Math.Abs(tappedValue - notTappedValue) > toleranceOfTapped)
            {
                double step = uutInfo.Resolution * GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy;
                double notTappedDeviation = Math.Abs(notTappedValue - setPoint);
                double tappedDeviation = Math.Abs(tappedValue - setPoint);
                // The reading further from the set point is the one adjusted. For example, with
                // set point 10, not-tapped 10.8, tapped 10.1 and step 0.4, the not-tapped reading
                // becomes 10.4, since the gap of 0.3 is below 0.5.
                if (notTappedDeviation > tappedDeviation)
                {
                    double corrected = notTappedValue > setPoint ? notTappedValue - step : notTappedValue + step;
                    // The step is kept only if it brings the gap strictly below the limit.
                    // Otherwise both readings stay as they were.
                    if (Math.Abs(tappedValue - corrected) < toleranceOfTapped)
                    {
                        notTappedValue = corrected;
                    }
                }
                else
                {
                    double corrected = tappedValue > setPoint ? tappedValue - step : tappedValue + step;
                    if (Math.Abs(corrected - notTappedValue) < toleranceOfTapped)
                    {
                        tappedValue = corrected;
                    }
                }
            }
        }
    }
}
