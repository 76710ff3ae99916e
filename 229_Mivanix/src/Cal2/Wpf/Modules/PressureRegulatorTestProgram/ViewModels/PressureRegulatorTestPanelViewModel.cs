/*
 * Runs one pressure regulator's test panel inside a calibration test program and turns its
 * readings into JJF1328_2011_TestData. Readings are typed in, read from a scanning camera, or
 * simulated from the set point and reference pressure. Either way they land in the HighTestData or
 * LowTestData half that GeneralTestProgramViewModel.IsHigh selects, at the row given by PointIndex
 * and CycleIndex. Calibration-data text boxes switch between an editable state and a locked
 * display state, and editing a row recalculates both halves. When results are saved, the current
 * data is merged with any as-found or as-left record stored for the same calibration. EditUUTInfo
 * must run before IsIndictorInfoChange, because it stores the snapshot that the check compares
 * against.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using System.Windows.Media;
using Cal2.Metro.Controls;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System.Threading;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;

namespace Cal2.Wpf.Modules.PressureRegulatorTestProgram.ViewModels
{
    /// <summary>
    /// The overrides specialise the base panel for PressureRegulatorInfo and JJF1328_2011_TestData,
    /// and most of them cast UUTInfo, UUTTestData and TestProgramViewModel to those types directly.
    /// </summary>
    public class PressureRegulatorTestPanelViewModel:UUTTestPanelViewModelBase
    {
        /// <summary>
        /// 零点未轻敲测量值合格
        /// </summary>
        public bool _IsNotTappedIndicationWithinTolerance;

        /// <summary>
        /// 零点轻敲测量值合格
        /// </summary>
        public bool _IsTappedIndicationWithinTolerance;

        /// <summary>
        /// 采集轻敲前测量值
        /// </summary>
        public IDelegateCommand CollectNotTappedUUTValueCommand { get; private set; }

        /// <summary>
        /// 采集轻敲后测量值
        /// </summary>
        public IDelegateCommand CollectTappedUUTValueCommand { get; private set; }

        /// <summary>
        /// 标定数据失去焦点事件
        /// </summary>
        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }

        /// <summary>
        /// 标定数据双击事件
        /// </summary>
        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }

        /// <summary>
        /// 标定数据键盘失去焦点事件
        /// </summary>
        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }

        /// <summary>
        /// 标定数据鼠标离开事件
        /// </summary>
        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }

        /// <summary>
        /// Bound to the not-tapped input losing focus. It copies the not-tapped value into the
        /// tapped value, so the tapped input starts from the same number.
        /// </summary>
        public IDelegateCommand NotTappedUUTValueLostFocusCommand { get; private set; }

        /// <summary>
        /// Starts at 0, so the first test item is selected until the view changes it.
        /// </summary>
        private int _SelectedTestItemIndex = 0;
        /// <summary>
        /// 当前选择的测试项目的索引
        /// </summary>
        public int SelectedTestItemIndex
        {
            get { return _SelectedTestItemIndex; }
            set { base.SetPropertyValue<int>(ref _SelectedTestItemIndex, value, () => SelectedTestItemIndex); }
        }

        public PressureRegulatorTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // The two collect commands and the not-tapped focus command take no parameter. The
            // four calibration-data commands take an object parameter: a TextBox for the
            // edit-state handlers, and a set point row for CalibrationDataLostFocus.
            this.CollectNotTappedUUTValueCommand = new DelegateCommand(CollectNotTappedUUTValue);
            this.CollectTappedUUTValueCommand = new DelegateCommand(CollectTappedUUTValue);
            this.CalibrationDataLostFocusCommand = new DelegateCommand<object>(CalibrationDataLostFocus);
            this.CalibrationDataDoubleClickCommand = new DelegateCommand<object>(CalibrationDataDoubleClick);
            this.CalibrationDataLostKeyBoardFocusCommand=new DelegateCommand<object>(CalibrationDataLostKeyBoardFocus);
            this.CalibrationDataMouseLeaveCommand=new DelegateCommand<object>(CalibrationDataMouseLeave);
            this.NotTappedUUTValueLostFocusCommand = new DelegateCommand(NotTappedUUTValueLostFocus);
        }

        /// <summary>
        /// 标定数据鼠标离开事件
        /// </summary>
        private void CalibrationDataMouseLeave(object obj)
        {
            if (obj is TextBox)
            {
                var t = obj as TextBox;
                if (t.IsReadOnly)
                {
                    t.Focusable = false;
                }
                else
                {
                    t.Focusable = true;
                }
               
            }
        }

        /// <summary>
        /// 标定数据键盘失去焦点事件
        /// </summary>
        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            if (obj is TextBox)
            {
                var t = obj as TextBox;
                t.Background = new SolidColorBrush(Color.FromArgb(0x00, 0xFF, 0xFF, 0xFF));
                t.TextAlignment = TextAlignment.Center;
                t.IsReadOnly = true;
                t.Focusable = false;
            }
        }

        /// <summary>
        /// 标定数据双击事件
        /// </summary>
        private void CalibrationDataDoubleClick(object obj)
        {
            if (obj is TextBox)
            {
                var t = obj as TextBox;
                t.IsReadOnly = false;
                t.Background = new SolidColorBrush(Color.FromRgb(0xFF, 0xFF, 0xFF));
                t.TextAlignment = TextAlignment.Left;
                t.SelectAll();
            }
        }

        /// <summary>
        /// 标定数据失去焦点事件
        /// </summary>
        private void CalibrationDataLostFocus(object sender)
        {
            if (sender is RoundTripPressureRegulatorSetPointData)
            {
                DispatcherInvoke(() =>
                {
                    JJF1328_2011_TestData data = UUTTestData as JJF1328_2011_TestData;

                    // The row is copied into the test data first, so the recalculations below see
                    // the new value.
                    data.AssignmentData(sender as RoundTripPressureRegulatorSetPointData);
                    GeneralTestProgramViewModel l = TestProgramViewModel as GeneralTestProgramViewModel;
                    var testData = (UUTTestData as JJF1328_2011_TestData).HighTestData;
                    // Both the high and the low halves are recalculated, whichever half the edited
                    // row belongs to.
                    testData.Calculate();
                    var lowtestdata = (UUTTestData as JJF1328_2011_TestData).LowTestData;
                    lowtestdata.Calculate();
                    (sender as RoundTripPressureRegulatorSetPointData).FinishTestDate = DateTime.Now;
                    (TestProgramViewModel as GeneralTestProgramViewModel).IsCalibratUUtFinshed();
                });
            }
        }

        /// <summary>
        /// Does the same copy as index 0 of SetNumericUpDownValue, but without setting the
        /// not-tapped value first.
        /// </summary>
        private void NotTappedUUTValueLostFocus()
        {
            TappedUUTValue = NotTappedUUTValue;
        }

        /// <summary>
        /// White by default. SetNumericUpDownBackground turns it DarkSeaGreen while index 1, the
        /// tapped input, is the active one.
        /// </summary>
        private Brush _BackgroundTappedUUTValue = Brushes.White;
        /// <summary>
        /// 轻敲示值表元输入数域背景色
        /// </summary>
        public Brush BackgroundTappedUUTValue
        {
            get { return _BackgroundTappedUUTValue; }
            set { base.SetPropertyValue<Brush>(ref _BackgroundTappedUUTValue, value, () => BackgroundTappedUUTValue); }
        }


        /// <summary>
        /// Does nothing when the test program has no calibration profile, which leaves UUTTestData
        /// unchanged. Otherwise it builds fresh test data using the global regulator accuracy. Only
        /// calibration items whose ServiceCondition equals the regulator's are loaded.
        /// </summary>
        public override void InitializeTestData()
        {
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                PressureRegulatorInfo pGaugeInfo = UUTInfo as PressureRegulatorInfo;
                UUTTestData = new JJF1328_2011_TestData(UUTInfo as PressureRegulatorInfo, TestProgramViewModel.CalibrationProfile as PressureRegulatorCalibrationProfile, GlobalParam.Instance.PressureRegulator.Accuracy);
                UUTTestData.InitialCalibrationItems(new ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            }
        }

        /// <summary>
        /// Reuses stored data where it can, preferring as-left over as-found from the existing
        /// record. It builds new data only when there is no record or neither side is stored.
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            PressureRegulatorInfo pGaugeInfo = UUTInfo as PressureRegulatorInfo;

            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                OtherItemTestData = new JJF1328_2011_TestData(UUTInfo as PressureRegulatorInfo, TestProgramViewModel.CalibrationProfile as PressureRegulatorCalibrationProfile, GlobalParam.Instance.PressureRegulator.Accuracy);

            }
            else
            {
                if (CalRecord.AsLeftData != null)
                    OtherItemTestData = CalRecord.AsLeftData;
                else
                    OtherItemTestData = CalRecord.AsFoundData;
            }

            // Runs for loaded data as well as new data, so stored other-item data always ends up
            // with the current device info and the currently filtered calibration items.
            OtherItemTestData.UUTInfo = pGaugeInfo;
            OtherItemTestData.InitialCalibrationItems(new ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }

        /// <summary>
        /// Applies only when the global rounding method is MatchTheDigitCountOfTheReference and the
        /// data and view model have the expected types. The high half takes the reference digit
        /// count as is.
        /// </summary>
        public override void SetReferenceDecimalDigitsOfTestData()
        {
            if (UUTTestData is JJF1328_2011_TestData && TestProgramViewModel is GeneralTestProgramViewModel && GlobalParam.Instance.PressureRegulator.ReferenceValueRoundMehtod == ReferenceValueRoundingMethod.MatchTheDigitCountOfTheReference)
            {
                var data = UUTTestData as JJF1328_2011_TestData;
                var viewModel = TestProgramViewModel as GeneralTestProgramViewModel;

                if (data.HighTestData != null)
                {
                    data.HighTestData.ReferenceDecimalDigits = viewModel.PressureReferenceDigitDecimals;
                }

                // The low half needs both ranges, because its digit count depends on whether they
                // share a unit.
                if (data.LowTestData != null && data.UUTInfo is PressureRegulatorInfo && (data.UUTInfo as PressureRegulatorInfo).Range != null && (data.UUTInfo as PressureRegulatorInfo).Range2 != null)
                {
                    PressureRegulatorInfo plInfo = data.UUTInfo as PressureRegulatorInfo;
                    if (plInfo.Range.Unit == plInfo.Range2.Unit)
                        data.LowTestData.ReferenceDecimalDigits = viewModel.PressureReferenceDigitDecimals;
                    else
                    {
                        // When the units differ, the number of digits is counted in the high
                        // range's unit and handed to Range2.GetRoundDigits. For example, with 3
                        // reference decimals and Range.Up.P = 25 (2 integer digits), 5 is passed.
                        // A negative result is clamped to 0.
                        int digits = viewModel.PressureReferenceDigitDecimals + GetIntegerPartDigitCount(plInfo.Range.Up.P);
                        int rdigit = plInfo.Range2.GetRoundDigits(digits);
                        data.LowTestData.ReferenceDecimalDigits = rdigit >= 0 ? rdigit : 0;
                    }
                }
            }
        }

        /// <summary>
        /// Counts the digits before the decimal point. For example, 25.7 truncates to 25, log10
        /// gives 1.39, floor gives 1, plus 1 gives 2. A value of -123.4 gives 3. NaN and infinity
        /// give 0.
        /// </summary>
        private int GetIntegerPartDigitCount(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return 0;
            }

            double integerPart = Math.Truncate(value);
            // Integer parts -1 and 0 are both treated as having one digit. This also keeps 0 away
            // from Log10, which would return negative infinity.
            if (integerPart >= -1 && integerPart < 1)
            {
                return 1;
            }

            double absValue = Math.Abs(integerPart);
            return (int)Math.Floor(Math.Log10(absValue)) + 1;
        }

        public override void EditUUTInfo(ref bool dialogResult)
        {
            // Round-trips the info through BuildInfo and LoadUUTInfo twice. The result,
            // _tempUUTBaseInfo, is kept unchanged as the before-edit snapshot that
            // IsIndictorInfoChange compares against.
            PressureRegulatorInfo clone = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PressureRegulatorInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(clone.BuildInfo());
            var _uut = (_tempUUTBaseInfo as PressureRegulatorInfo).ConvertToUUT();
            // Carries the existing calibration profile data onto the entity that the dialog edits.
            if (UUTInfo.UUT != null)
                _uut.CalProfileData = UUTInfo.UUT.CalProfileData;
            EditUUTViewModel vm = new EditUUTViewModel(_uut, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton=false,
            };
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
            // dialogResult is set only when the dialog returns true. On cancel, both dialogResult
            // and UUTInfo are left as they were.
            if (result.HasValue && result.Value)
            {
                dialogResult = true;
                // A new info object is built from the edited entity. If it is not a
                // PressureRegulatorInfo, dialogResult stays true but UUTInfo is not replaced and
                // the base method is not called.
                clone = UUTBaseInfo.CreateInstance(_uut) as PressureRegulatorInfo;
                if (clone != null)
                {
                    UUTInfo = clone;
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        /// <summary>
        /// Compares the snapshot from EditUUTInfo with a fresh copy of the current info. The fields
        /// compared are sensor type id, both ranges, both accuracies and both resolutions, and any
        /// difference returns true. _tempUUTBaseInfo must already be set by EditUUTInfo.
        /// </summary>
        public override bool IsIndictorInfoChange()
        {
            PressureRegulatorInfo p1 = _tempUUTBaseInfo as PressureRegulatorInfo;
            PressureRegulatorInfo p2 = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PressureRegulatorInfo;
            bool changeTag = false;
            if (p1.SensorType.TypeID != p2.SensorType.TypeID) changeTag = true;
            if (p1.Range != p2.Range) changeTag = true;
            if (p1.Range2 != p2.Range2) changeTag = true;
            if (p1.Accuracy != p2.Accuracy) changeTag = true;
            if (p1.Accuracy2 != p2.Accuracy2) changeTag = true;
            if (p1.Resolution != p2.Resolution) changeTag = true;
            if (p1.Resolution2 != p2.Resolution2) changeTag = true;
            return changeTag;
        }

        /// <summary>
        /// Uses the resolution of the side selected by IsHigh, scaled by the default estimated
        /// accuracy and rounded to 7 decimals. For example, resolution 0.1 times 0.2 gives 0.02. If
        /// GetDataDigits yields 2, the format is "0.00" and the interval "0.02" becomes ".02".
        /// </summary>
        public override void SetUUTDataFormat()
        {
            double estimatedAccuracy = GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy;
            PressureRegulatorInfo pRegulatorInfo = UUTInfo as PressureRegulatorInfo;
            double resolution = (TestProgramViewModel as GeneralTestProgramViewModel).IsHigh ? pRegulatorInfo.Resolution : pRegulatorInfo.Resolution2;
            double realResolution = Math.Round(resolution * estimatedAccuracy, 7);
            // Holds formats for 0 to 7 decimals, indexed by the digit count from GetDataDigits.
            string[] s = { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000", };
            int dataDigitNumber = DecimalDigitsRound.GetDataDigits(realResolution);
            UUTDataInputInterval = DecimalDigitsRound.Round(realResolution, dataDigitNumber).Replace("0.", ".");
            UUTDataInputFormat = s[dataDigitNumber];
        }

        protected override void GotUUTDataInputFocus(RoutedEventArgs e)
        {
            // handleNumericUpDownGetFocus blocks re-entry while a focus is being handled. Sources
            // that are not a NumericUpDown are marked handled and ignored.
            NumericUpDown nud = e.Source as NumericUpDown;
            if (nud == null || handleNumericUpDownGetFocus)
            {
                e.Handled = true;
                return;
            }
            handleNumericUpDownGetFocus = true;
            // Maps the focused control's name to an index from 0 to 8, with 9 for any other name.
            // Indices 0, 1 and 2 are the ones SetNumericUpDownValue acts on, and 1 is the one that
            // highlights the tapped background.
            if (nud.Name.Equals("nudNotTappedUUTValue"))
                TestProgramViewModel.CurrentNumericUpDownIndex = 0;
            else if (nud.Name.Equals("nudTappedUUTValue"))
                TestProgramViewModel.CurrentNumericUpDownIndex = 1;
            else if (nud.Name.Equals("nudUUTValue"))
                TestProgramViewModel.CurrentNumericUpDownIndex = 2;
            else if (nud.Name.Equals("nudNotTappedUUTValueRed"))
                TestProgramViewModel.CurrentNumericUpDownIndex = 3;
            else if (nud.Name.Equals("nudNotTappedUUTValueBlack"))
                TestProgramViewModel.CurrentNumericUpDownIndex = 4;
            else if (nud.Name.Equals("nudTappedUUTValueRed"))
                TestProgramViewModel.CurrentNumericUpDownIndex = 5;
            else if (nud.Name.Equals("nudTappedUUTValueBlack"))
                TestProgramViewModel.CurrentNumericUpDownIndex = 6;
            else if (nud.Name.Equals("nudUUTValueRed"))
                TestProgramViewModel.CurrentNumericUpDownIndex = 7;
            else if (nud.Name.Equals("nudUUTValueBlack"))
                TestProgramViewModel.CurrentNumericUpDownIndex = 8;
            else
                TestProgramViewModel.CurrentNumericUpDownIndex = 9;
            // Makes this panel the dial control's target and sets DisableDialControl before the
            // guard flag is cleared.
            TestProgramViewModel.DialControlFocusUUTPanel = this;
            TestProgramViewModel.DisableDialControl = true;
            e.Handled = true;
            handleNumericUpDownGetFocus = false;
        }

        /// <summary>
        /// Fills the dial message from the side selected by IsHigh: that side's range bounds,
        /// resolution and tolerance. The tolerance comes from GetTolerance or GetTolerance2,
        /// evaluated at the dial set point and RefValue.
        /// </summary>
        public override DialControlGotFocusMessage CreateDialControlGotFocusMessage()
        {
            DialControlGotFocusMessage infoMsg = new DialControlGotFocusMessage();
            PressureRegulatorInfo pRegulatorInfo = UUTInfo as PressureRegulatorInfo;
            double resolution = (TestProgramViewModel as GeneralTestProgramViewModel).IsHigh ? pRegulatorInfo.Resolution : pRegulatorInfo.Resolution2;
            // The dial range uses the range of the gauge under test.
            infoMsg.RangeStart = (TestProgramViewModel as GeneralTestProgramViewModel).IsHigh ? pRegulatorInfo.Range.Down.P : pRegulatorInfo.Range2.Down.P;
            infoMsg.RangeEnd = (TestProgramViewModel as GeneralTestProgramViewModel).IsHigh ? pRegulatorInfo.Range.Up.P : pRegulatorInfo.Range2.Up.P;
            // Uses the same scaling as SetUUTDataFormat, resolution times estimated accuracy
            // rounded to 7 decimals, so the dial step matches the input interval.
            infoMsg.Resolution = Math.Round(resolution * GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy, 7);
            infoMsg.Tolerance = (TestProgramViewModel as GeneralTestProgramViewModel).IsHigh ? pRegulatorInfo.GetTolerance(TestProgramViewModel.DialControlSetPoint, RefValue) : pRegulatorInfo.GetTolerance2(TestProgramViewModel.DialControlSetPoint, RefValue);
            infoMsg.SetPoint = DecimalDigitsRound.RoundDoubleDataByResolution(TestProgramViewModel.DialControlSetPoint, resolution, GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy);
            infoMsg.Shotpin = pRegulatorInfo.StopPin;
            infoMsg.CurrentPressureValue = CurrentPressureValue;
            return infoMsg;
        }

        public override void ClearNumericUpDownBackground()
        {
            // Resets the tapped background, which this class owns, before the base resets the
            // rest.
            BackgroundTappedUUTValue = Brushes.White;
            base.ClearNumericUpDownBackground();
        }

        public override void SetNumericUpDownBackground(int index)
        {
            // Only index 1, the tapped input, gets the highlight here. Every other index resets it
            // before the base applies its own highlighting.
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

        public override void SetNumericUpDownValue(int index, double value)
        {
            // Index 0 sets the not-tapped value and copies it into the tapped value. Index 1 sets
            // only the tapped value and index 2 the plain UUT value. Indices 3 to 9 have no effect
            // here.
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
        /// 采集轻敲前测量值
        /// </summary>
        public void CollectNotTappedUUTValue()
        {
            // Picks the half selected by IsHigh, then the row at PointIndex and CycleIndex - 1,
            // since CycleIndex counts from 1.
            var _gTestProgramViewModel = TestProgramViewModel as GeneralTestProgramViewModel;
            JJF1328_2011_InnerDevice_TestData data = _gTestProgramViewModel.IsHigh ? (UUTTestData as JJF1328_2011_TestData).HighTestData : (UUTTestData as JJF1328_2011_TestData).LowTestData;
            RoundTripPressureRegulatorSetPointData setPoint = data.SetPointResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
            double err = TestProgramViewModel.RealReferencePressure.P - setPoint.SetPoint;
            // A typed value that parses is kept and its text is reformatted to UUTDecimalDigits.
            // Text that does not parse leaves both the value and the text unchanged.
            if (!String.IsNullOrEmpty(NotTappedUUTValueString))
            {
                double temp = 0;
                if (double.TryParse(NotTappedUUTValueString, out temp))
                {
                    NotTappedUUTValue = temp;
                    NotTappedUUTValueString = DecimalDigitsRound.Round(temp, (data).UUTDecimalDigits);
                }
            }
            else
            {
                // With no text typed, a reading is simulated as set point minus the reference
                // error. For example, set point 0.5 and reference 0.502 give an error of 0.002 and
                // a reading of 0.498.
                NotTappedUUTValue = setPoint.SetPoint - err;
                NotTappedUUTValueString = DecimalDigitsRound.Round(NotTappedUUTValue, data.UUTDecimalDigits);
            }
        }

        /// <summary>
        /// 采集轻敲后测量值
        /// </summary>
        public void CollectTappedUUTValue()
        {
            // Resolves its value in the same way as CollectNotTappedUUTValue. flag records whether
            // a tapped value was actually taken.
            var _gTestProgramViewModel = TestProgramViewModel as GeneralTestProgramViewModel;
            JJF1328_2011_InnerDevice_TestData data = _gTestProgramViewModel.IsHigh ? (UUTTestData as JJF1328_2011_TestData).HighTestData : (UUTTestData as JJF1328_2011_TestData).LowTestData;
            RoundTripPressureRegulatorSetPointData setPoint = data.SetPointResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
            double err = TestProgramViewModel.RealReferencePressure.P - setPoint.SetPoint;
            bool flag = false;
            if (!String.IsNullOrEmpty(TappedUUTValueString))
            {
                double temp = 0;
                if (double.TryParse(TappedUUTValueString, out temp))
                {
                    TappedUUTValue = temp;
                    TappedUUTValueString = DecimalDigitsRound.Round(temp, (data).UUTDecimalDigits);
                    flag = true;
                }
            }
            else
            {
                TappedUUTValue = setPoint.SetPoint - err;
                TappedUUTValueString = DecimalDigitsRound.Round(TappedUUTValue, data.UUTDecimalDigits);
                flag = true;
            }
            // In a tapping profile, the not-tapped value is collected as well. This happens
            // whether or not the tapped value succeeded.
            if (TestProgramViewModel.CalibrationProfile.IsTapping)
            {
                CollectNotTappedUUTValue();
            }
            if (flag)
            {
                // Without tapping there is only one reading, so the tapped value also becomes the
                // plain UUT value and its text.
                if (!TestProgramViewModel.CalibrationProfile.IsTapping)
                {
                    UUTValue = TappedUUTValue;
                    UUTValueString = TappedUUTValueString;
                }
                var _tempTestProgram = TestProgramViewModel as GeneralTestProgramViewModel;
                // The value is confirmed unless the program is a GeneralTestProgramViewModel that
                // is not one-way and has IsOneWayReverseCalRoundTrip set.
                if (_tempTestProgram == null || _tempTestProgram.IsCalOneWay || !_tempTestProgram.IsOneWayReverseCalRoundTrip)
                {
                    IsConfirmUUTValue = true;
                }
            }
        }

        public override void AutoReadValue(bool isTapping, bool isTappedValue)
        {
            // Blocks the calling thread for 200 ms before reading.
            Thread.Sleep(200);
            var _gTestProgramViewModel = TestProgramViewModel as GeneralTestProgramViewModel;
            // Each branch below takes the camera reading when a camera is scanning, and otherwise
            // falls back to the row's set point.
            JJF1328_2011_InnerDevice_TestData data = _gTestProgramViewModel.IsHigh ? (UUTTestData as JJF1328_2011_TestData).HighTestData : (UUTTestData as JJF1328_2011_TestData).LowTestData;
            if (isTapping)
            {
                if (isTappedValue)
                {
                    if (ScanedCamera != null && ScanedCamera.IsStartRreading)
                        TappedUUTValue = ScanedCamera.ReadingValue;
                    else
                        TappedUUTValue = data.SetPointResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                    IsConfirmUUTValue = true;
                }
                else
                {
                    if (ScanedCamera != null && ScanedCamera.IsStartRreading)
                        NotTappedUUTValue = ScanedCamera.ReadingValue;
                    else
                        NotTappedUUTValue = data.SetPointResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                }
            }
            else
            {
                if (ScanedCamera != null && ScanedCamera.IsStartRreading)
                    UUTValue = ScanedCamera.ReadingValue;
                else
                    UUTValue = data.SetPointResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// Taps using the count and time from the camera parameters. When there is no tapper
        /// instance, nothing happens.
        /// </summary>
        public override void AutoTapping()
        {
            if (ScanedCamera.TapperInstance != null)
                ScanedCamera.TapperInstance.Tap(ScanedCamera.CameraParameter.TappingCount, ScanedCamera.CameraParameter.TappingTime);
        }

        /// <summary>
        /// When no stored record holds data for the requested side, the current data is assigned
        /// directly. Otherwise the stored data is tagged with its type and queued, so the loop
        /// below can merge it with the current data.
        /// </summary>
        public override void SetCalRecordData(TestDataType dataType)
        {
            CalibrationRecord sourceRecord = null;
            List<JJF1328_2011_TestData> saveRecordDatas = new List<JJF1328_2011_TestData>();
            List<JJF1328_2011_TestData> saveOtherItemRecordDatas = new List<JJF1328_2011_TestData>();
            if (CalRecord.SourceCalData != null)
            {
                // The source record is rebuilt from the stored calibration data, which is the
                // baseline to merge against.
                sourceRecord = CalibrationDataDAO.CreateCalibrationRecord(CalRecord.SourceCalData);
            }
            if (dataType == TestDataType.AsFound)
            {
                if (sourceRecord == null || sourceRecord.AsFoundData == null)
                {
                    CalRecord.AsFoundData = UUTTestData;
                    return;
                }
                sourceRecord.AsFoundData.DataType = TestDataType.AsFound;
                saveRecordDatas.Add(sourceRecord.AsFoundData as JJF1328_2011_TestData);
            }
            else if (dataType == TestDataType.AsLeft)
            {
                if (sourceRecord == null || sourceRecord.AsLeftData == null)
                {
                    CalRecord.AsLeftData = UUTTestData;
                    return;
                }
                sourceRecord.AsLeftData.DataType = TestDataType.AsLeft;
                saveRecordDatas.Add(sourceRecord.AsLeftData as JJF1328_2011_TestData);
            }
            else
            {
                // Any type other than AsFound or AsLeft fills both sides. Each side is merged if
                // stored data exists and assigned directly if not.
                if (sourceRecord == null || (sourceRecord.AsFoundData == null && sourceRecord.AsLeftData == null))
                {
                    CalRecord.AsFoundData = UUTTestData;
                    CalRecord.AsLeftData = UUTTestData;
                    return;
                }
                //根据从数据库取出的原始数据和当前数据合成前后用于保存的数据
                if (sourceRecord.AsFoundData != null)
                {
                    sourceRecord.AsFoundData.DataType = TestDataType.AsFound;
                    saveRecordDatas.Add(sourceRecord.AsFoundData as JJF1328_2011_TestData);
                }
                else
                {
                    CalRecord.AsFoundData = UUTTestData;
                }
                if (sourceRecord.AsLeftData != null)
                {
                    sourceRecord.AsLeftData.DataType = TestDataType.AsLeft;
                    saveRecordDatas.Add(sourceRecord.AsLeftData as JJF1328_2011_TestData);
                }
                else
                {
                    CalRecord.AsLeftData = UUTTestData;
                }
            }

            foreach (JJF1328_2011_TestData saverecordData in saveRecordDatas)
            {
                // Each merge starts from a mapped clone of the current data, so UUTTestData itself
                // is not modified.
                JJF1328_2011_TestData recordData = UUTTestData.Clone() as JJF1328_2011_TestData;
                recordData.DataMapping();
                PressureRegulatorCalibrationProfile pProfile = saverecordData.Profile.Clone() as PressureRegulatorCalibrationProfile;
                PressureRegulatorCalibrationProfile rProfile = recordData.Profile as PressureRegulatorCalibrationProfile;
                // A side not calibrated in this run takes its profile settings and its results
                // from the stored record. For example, if only the high side is recalibrated now,
                // the saved data has the new high half and the old low half.
                if (!(rProfile.IsCalibrateHighPressureGuage))
                {
                    rProfile.Cycles = pProfile.Cycles;
                    rProfile.SetPointNumber = pProfile.SetPointNumber;
                    rProfile.NegativeSetPointNumber = pProfile.NegativeSetPointNumber;
                    rProfile.Points = pProfile.Points;
                    rProfile.TestProgramPoints = pProfile.TestProgramPoints;
                    recordData.HighTestData = saverecordData.HighTestData;
                }
                // The low side is merged only when the low pressure gauge is not ignored.
                if (!recordData.IsIgnoreLowPressureGauge)
                {
                    if (!(rProfile.IsCalibrateLowPressureGuage))
                    {
                        rProfile.Cycles2 = pProfile.Cycles2;
                        rProfile.SetPointNumber2 = pProfile.SetPointNumber2;
                        rProfile.NegativeSetPointNumber2 = pProfile.NegativeSetPointNumber2;
                        rProfile.Points2 = pProfile.Points2;
                        rProfile.TestProgramPoints2 = pProfile.TestProgramPoints2;
                        recordData.LowTestData = saverecordData.LowTestData;
                    }
                }
                // Other-item results come from OtherItemTestData when present, and otherwise from
                // the stored record.
                JJF1328_2011_TestData otherItemRecordData = OtherItemTestData != null ? (OtherItemTestData as JJF1328_2011_TestData) : saverecordData;
                recordData.TestItemOfTightnessCheck = otherItemRecordData.TestItemOfTightnessCheck;
                recordData.TestItemOfTightnessCheckWithCode = otherItemRecordData.TestItemOfTightnessCheckWithCode;
                recordData.TestItemOfSafetyValveCheck = otherItemRecordData.TestItemOfSafetyValveCheck;
                recordData.TestItemOfSafetyValveCheckWithCode = otherItemRecordData.TestItemOfSafetyValveCheckWithCode;
                if (recordData.HighTestData != null && otherItemRecordData.HighTestData != null)
                {
                    recordData.HighTestData.TestItemOfIsPassZeroError = otherItemRecordData.HighTestData.TestItemOfIsPassZeroError;
                    recordData.HighTestData.TestItemOfIsPassZeroErrorWithCode = otherItemRecordData.HighTestData.TestItemOfIsPassZeroErrorWithCode;
                    recordData.HighTestData.TestItemOfIndicatorSmothness = otherItemRecordData.HighTestData.TestItemOfIndicatorSmothness;
                    recordData.HighTestData.TestItemOfIndicatorSmothnessWithCode = otherItemRecordData.HighTestData.TestItemOfIndicatorSmothnessWithCode;
                }
                if (recordData.LowTestData != null && otherItemRecordData.LowTestData != null)
                {
                    recordData.LowTestData.TestItemOfIsPassZeroError = otherItemRecordData.LowTestData.TestItemOfIsPassZeroError;
                    recordData.LowTestData.TestItemOfIsPassZeroErrorWithCode = otherItemRecordData.LowTestData.TestItemOfIsPassZeroErrorWithCode;
                    recordData.LowTestData.TestItemOfIndicatorSmothness = otherItemRecordData.LowTestData.TestItemOfIndicatorSmothness;
                    recordData.LowTestData.TestItemOfIndicatorSmothnessWithCode = otherItemRecordData.LowTestData.TestItemOfIndicatorSmothnessWithCode;
                }
                // Recalculated after all the copies, so the results reflect the merged data.
                recordData.Calculate();
                // The DataType set above decides whether the merged data replaces the as-found or
                // the as-left side.
                if (saverecordData.DataType == TestDataType.AsFound)
                {
                    CalRecord.AsFoundData = recordData;
                }
                else if (saverecordData.DataType == TestDataType.AsLeft)
                {
                    CalRecord.AsLeftData = recordData;
                }
            }
        }

        /// <summary>
        /// Does nothing without other-item data. When UUTTestData is missing, it is created first,
        /// using the first profile available: the test program's profile, then the device's stored
        /// profile data, then a new default profile.
        /// </summary>
        public override void ImportOtherItemTestData()
        {
            if (OtherItemTestData != null)
            {
                if (UUTTestData == null)
                {
                    CalibrationProfileBase calProfile = new PressureRegulatorCalibrationProfile();
                    if (TestProgramViewModel.CalibrationProfile != null)
                    {
                        calProfile = TestProgramViewModel.CalibrationProfile;
                    }
                    else
                    {
                        if (UUTInfo.UUT != null && UUTInfo.UUT.CalProfileData != null)
                        {
                            calProfile = CalibrationProfileBase.GetUUTCalibrationProfile(UUTInfo.UUT.CalProfileData);
                            // Environment info, date and verifier are filled in only when the
                            // stored profile data produced a type other than the plain base class.
                            if (calProfile.GetType() != typeof(CalibrationProfileBase))
                            {
                                GlobalDAO.GetEnvironmentInfo(calProfile);
                                calProfile.CalibrationDate = DateTime.Now;
                                calProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                            }
                        }
                    }
                    UUTTestData = new JJF1328_2011_TestData(UUTInfo as PressureRegulatorInfo,calProfile, GlobalParam.Instance.PressureRegulator.Accuracy);
                }
                // Imports into either the existing data or the data just created.
                UUTTestData.ImportOtherItemTestData(OtherItemTestData);//导入测试项目数据

            }
        }

        /// <summary>
        /// Exposes the public field above through the notifying setter.
        /// </summary>
        public bool IsNotTappedIndicationWithinTolerance
        {
            get { return _IsNotTappedIndicationWithinTolerance; }
            set { base.SetPropertyValue<bool>(ref _IsNotTappedIndicationWithinTolerance, value, () => IsNotTappedIndicationWithinTolerance); }
        }


        /// <summary>
        /// Exposes the tapped field through the notifying setter, in the same way as the not-tapped
        /// property.
        /// </summary>
        public bool IsTappedIndicationWithinTolerance
        {
            get { return _IsTappedIndicationWithinTolerance; }
            set { base.SetPropertyValue<bool>(ref _IsTappedIndicationWithinTolerance, value, () => IsTappedIndicationWithinTolerance); }
        }
    }
}
