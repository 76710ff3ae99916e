/*
 * Drives one precision pressure gauge panel during a calibration run. It builds
 * JJG49_2013_TestData for the gauge and fills the untapped, tapped or plain reading from operator
 * input, the set point, or an instrument recognizer, then marks the reading confirmed. Recognizer
 * readings pass through RetryWhenAbnormalReading, then GetRecognizerCorrectionValue, and under
 * tapping ModifyVauleByToleranceOfTapped may shift one value of the pair. Most methods index
 * UUTTestData's PressureDataFinalResult by TestProgramViewModel.PointIndex and CycleIndex - 1, so
 * CycleIndex is 1-based and must be at least 1. Grid cells switch between display and edit mode
 * through TextBox commands, and losing focus commits a row.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.DataAccess;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using Cal2.Util;
using MeterType = Cal2.Device.Base.AutoCamera.MeterType;
using ReadingModeOfIntelligentRecognizer = Cal2.Device.Base.InstrumentRecognizer.ReadingModeOfIntelligentRecognizer;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// 精度规校准点测试
    /// </summary>
    public class PrecisePressureGaugeTestPanelViewModel : UUTTestPanelViewModelBase
    {
        /// <summary>
        /// Commands bound from the view; the constructor wires each one to a private handler or
        /// collect method of this class.
        /// </summary>
        public IDelegateCommand CollectNotTappedUUTValueCommand { get; private set; }
        public IDelegateCommand CollectTappedUUTValueCommand { get; private set; }
        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }
        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }
        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }
        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }
        public IDelegateCommand NotTappedUUTValueLostFocusCommand { get; private set; }

        /// <summary>
        /// Backing fields for the two tolerance flag properties further down; only writes through
        /// those properties raise change notification.
        /// </summary>
        public bool _IsNotTappedIndicationWithinTolerance = false;
        public bool _IsTappedIndicationWithinTolerance = false;

        /// <summary>
        /// Highlight of the tapped-value input: SetNumericUpDownBackground sets it to DarkSeaGreen
        /// for index 1 and White otherwise, and ClearNumericUpDownBackground resets it to White.
        /// </summary>
        private Brush _BackgroundTappedUUTValue = Brushes.White;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <param name="testConfig"></param>
        /// <param name="ptpViewModel"></param>
        public PrecisePressureGaugeTestPanelViewModel(UUTBaseInfo uutInfo, Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // The parameterless commands collect readings; the object-typed commands receive a
            // TextBox, except the lost-focus command, which receives the row's set point data.
            this.CollectNotTappedUUTValueCommand = new DelegateCommand(CollectNotTappedUUTValue);
            this.CollectTappedUUTValueCommand = new DelegateCommand(CollectTappedUUTValue);
            this.CalibrationDataLostFocusCommand = new DelegateCommand<object>(CalibrationDataLostFocus);
            this.CalibrationDataDoubleClickCommand = new DelegateCommand<object>(CalibrationDataDoubleClick);
            this.CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(CalibrationDataLostKeyBoardFocus);
            this.CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(CalibrationDataMouseLeave);
            this.NotTappedUUTValueLostFocusCommand = new DelegateCommand(NotTappedUUTValueLostFocus);

        }

        /// <summary>
        /// Lets a cell take focus only while it is editable, so a read-only cell stays out of the
        /// focus order once the mouse leaves it.
        /// </summary>
        private void CalibrationDataMouseLeave(object obj)
        {
            if (obj is TextBox)
            {
                var txtBox = obj as TextBox;
                txtBox.Focusable = !txtBox.IsReadOnly;
            }
        }

        /// <summary>
        /// Returns a cell to display mode: the background alpha is 0 (fully transparent), text is
        /// centered, and the box becomes read-only and unfocusable; CalibrationDataDoubleClick is
        /// the reverse step.
        /// </summary>
        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            if (obj is TextBox)
            {
                var txtBox = obj as TextBox;
                txtBox.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                txtBox.TextAlignment = TextAlignment.Center;
                txtBox.IsReadOnly = true;
                txtBox.Focusable = false;
            }
        }

        /// <summary>
        /// Puts a cell into edit mode with an opaque white background and left alignment; SelectAll
        /// lets typed input replace the whole value.
        /// </summary>
        private void CalibrationDataDoubleClick(object obj)
        {
            if (obj is TextBox)
            {
                var txtBox = obj as TextBox;
                txtBox.IsReadOnly = false;
                txtBox.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                txtBox.TextAlignment = TextAlignment.Left;
                txtBox.SelectAll();
            }
        }

        /// <summary>
        /// Commits an edited row; the argument is the row's set point data, and any other type is
        /// ignored.
        /// </summary>
        private void CalibrationDataLostFocus(object sender)
        {

            if (sender is RoundTripDialPressureGaugeSetPointData)
            {
                // Order matters: the data is assigned and recalculated before the finish time is
                // stamped, so the completion check and the zero-point annotation both see the
                // recalculated row.
                DispatcherInvoke(() =>
                {
                    (UUTTestData as JJG49_2013_TestData).AssignmentData(sender as RoundTripDialPressureGaugeSetPointData);
                    (sender as RoundTripDialPressureGaugeSetPointData).Calculate();

                    (sender as RoundTripDialPressureGaugeSetPointData).FinishTestDate = DateTime.Now;
                    (TestProgramViewModel as PrecisePressureGaugeTestProgramViewModel).IsCalibratUUtFinshed();
                    (TestProgramViewModel as PrecisePressureGaugeTestProgramViewModel).ZeroCalibrationAutomaticAnnotation(this, sender as RoundTripDialPressureGaugeSetPointData);
                });
            }
        }

        /// <summary>
        /// Seeds the tapped field with the untapped reading when the operator leaves the untapped
        /// box, so an unchanged tapped value equals the untapped one.
        /// </summary>
        private void NotTappedUUTValueLostFocus()
        {
            TappedUUTValue = NotTappedUUTValue;
        }

        public Brush BackgroundTappedUUTValue
        {
            get { return _BackgroundTappedUUTValue; }
            set
            {
                SetPropertyValue(ref _BackgroundTappedUUTValue, value, "BackgroundTappedUUTValue");
            }
        }

        /// <summary>
        /// Test data is built only when a calibration profile is selected; otherwise UUTTestData
        /// keeps its current value.
        /// </summary>
        public override void InitializeTestData()
        {
            if (TestProgramViewModel.CalibrationProfile != null)
            {

                var pGaugeInfo = UUTInfo as PrecisionPressureGaugeInfo;
                // A common precision gauge uses the Accuracy grade table; every other gauge type
                // uses Accuracy_300.
                AccuracyGradesSetting grade = pGaugeInfo.PrecisionGaugeType == PrecisionPressureGaugeType.CommonPrecisionGauge ? GlobalParam.Instance.PrecisionPressureGauge.Accuracy : GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300;
                this.UUTTestData = new JJG49_2013_TestData(pGaugeInfo, TestProgramViewModel.CalibrationProfile, grade);


                // Only calibration items whose ServiceCondition equals the gauge's are loaded,
                // copied into a new ObservableCollection.
                UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            }
        }

        /// <summary>
        /// Uses the record's stored data, preferring AsLeftData over AsFoundData, and builds fresh
        /// test data only when there is no record or it holds neither.
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            var pGaugeInfo = UUTInfo as PrecisionPressureGaugeInfo;
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                AccuracyGradesSetting grade = pGaugeInfo.PrecisionGaugeType == PrecisionPressureGaugeType.CommonPrecisionGauge ? GlobalParam.Instance.PrecisionPressureGauge.Accuracy : GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300;
                OtherItemTestData = new JJG49_2013_TestData(pGaugeInfo, TestProgramViewModel.CalibrationProfile, grade);
            }
            else
            {
                if (CalRecord.AsLeftData != null) OtherItemTestData = CalRecord.AsLeftData;
                else OtherItemTestData = CalRecord.AsFoundData;
            }
            // UUTInfo is reassigned even on stored data, so the items loaded next are filtered
            // against the current gauge info.
            OtherItemTestData.UUTInfo = pGaugeInfo;
            OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        } 

        /// <param name="dialogResult"></param>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // The info is passed through BuildInfo/LoadUUTInfo twice to get detached copies;
            // _tempUUTBaseInfo keeps the pre-edit snapshot that IsIndictorInfoChange compares
            // against later.
            var precisePressureGaugeInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PrecisionPressureGaugeInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(precisePressureGaugeInfo.BuildInfo());
            var uut = (_tempUUTBaseInfo as PrecisionPressureGaugeInfo).ConvertToUUT();

            // Carries the stored calibration profile data into the editable UUT, which
            // ConvertToUUT built from the copy.
            if (null != UUTInfo.UUT) //檢定信息数据赋值
                uut.CalProfileData = UUTInfo.UUT.CalProfileData;
            // Saving to the database is turned off only while a Gen2 recognizer is recognizing
            // several DUTs at once.
            var viewModel = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, TestProgramViewModel.IsRecognizedDutInfo)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false,
                IsSaveToDatabase = !(this.TestProgramViewModel.IsGen2Recognizer && this.TestProgramViewModel.IsRecognizingMultipleDutInfo)
            };
            // dialogResult is set only when the dialog returns true; cancel or null leaves the
            // caller's value unchanged.
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", viewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
            if (result != null && result.Value == true)
            {
                dialogResult = true;
                // If the edited UUT does not yield a PrecisionPressureGaugeInfo, UUTInfo is kept
                // and the base edit step is skipped, even though dialogResult is already true.
                precisePressureGaugeInfo = (UUTBaseInfo.CreateInstance(uut) as PrecisionPressureGaugeInfo);
                if (precisePressureGaugeInfo != null)
                {
                    this.UUTInfo = precisePressureGaugeInfo;
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        /// <returns></returns>
        public override bool IsIndictorInfoChange()
        {
            // Depends on EditUUTInfo having stored _tempUUTBaseInfo first. A difference in any one
            // of the five compared fields (sensor type, range, accuracy, resolution, gauge type)
            // reports a change.
            var oldINfo = _tempUUTBaseInfo as PrecisionPressureGaugeInfo;
            var curInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PrecisionPressureGaugeInfo;
            bool isChanged = false;
            if (oldINfo.SensorType.TypeID != curInfo.SensorType.TypeID) isChanged = true;
            if (oldINfo.Range != curInfo.Range) isChanged = true;
            if (oldINfo.Accuracy != curInfo.Accuracy) isChanged = true;
            if (oldINfo.Resolution != curInfo.Resolution) isChanged = true;
            if (oldINfo.PrecisionGaugeType != curInfo.PrecisionGaugeType) isChanged = true;
            return isChanged;
        }

        public override void SetUUTDataFormat()
        {
            // The input step is the gauge resolution times the default estimated accuracy, rounded
            // to 7 decimals.
            double estimationAccuracy = GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy;//BUG：0002529
            var pGaugeInfo = UUTInfo as PrecisionPressureGaugeInfo;
            double inputInterval = Math.Round(pGaugeInfo.Resolution * estimationAccuracy, 7);//BUG：0002529

            #region  #12292
            // For the 300-box gauge type the resolution is taken as 1, so the step equals the
            // estimated accuracy alone.
            if (pGaugeInfo.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
            {
                inputInterval = Math.Round(1 * estimationAccuracy, 7);
            }
            #endregion  #12292            
            int digits = DecimalDigitsRound.GetDataDigits(inputInterval);
            // The format is picked by the digit count, so digits must fall in 0–7; for example, 3
            // digits gives "0.000".
            string[] uutDataInputFormat = new string[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            // Removes the leading zero of the step text, e.g. a resolution of 0.1 with an
            // estimated accuracy of 0.25 gives a step of 0.025, shown as ".025".
            UUTDataInputInterval = DecimalDigitsRound.Round(inputInterval, digits).Replace("0.", ".");
            UUTDataInputFormat = uutDataInputFormat[digits];
        }
        
        /// <returns></returns>
        public override DialControlGotFocusMessage CreateDialControlGotFocusMessage()
        {
            DialControlGotFocusMessage message = new DialControlGotFocusMessage();
            var pGaugeInfo = UUTInfo as PrecisionPressureGaugeInfo;
            // The dial is bounded by the gauge range in pressure units (lower and upper P).
            message.RangeStart = pGaugeInfo.Range.Down.P;
            message.RangeEnd = pGaugeInfo.Range.Up.P;
            double estimationAccuracy = GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy; //BUG：0002529
            // The dial resolution follows the same rule as SetUUTDataFormat, including the 300-box
            // case below.
            message.Resolution = Math.Round(pGaugeInfo.Resolution * estimationAccuracy, 7);//BUG：0002529
            #region #12292
            if (pGaugeInfo.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
            {
                message.Resolution = Math.Round(1 * estimationAccuracy, 7);
            }
            #endregion #12292

            // Tolerance is evaluated at the dial's current set point with RefValue as the
            // reference.
            message.Tolerance = pGaugeInfo.GetTolerance(TestProgramViewModel.DialControlSetPoint, RefValue);
            // The set point is converted to a scale value and then rounded by the gauge resolution
            // and default estimated accuracy.
            message.SetPoint = DecimalDigitsRound.RoundDoubleDataByResolution(pGaugeInfo.PressureToScaleValue(TestProgramViewModel.DialControlSetPoint), pGaugeInfo.Resolution, GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy);
            message.Shotpin = pGaugeInfo.StopPin;
            // Under tapping the dial starts from the untapped reading, otherwise from the plain
            // reading; the panel keeps the same value in CurrentPressureValue.
            CurrentPressureValue = TestProgramViewModel.CalibrationProfile.IsTapping ? NotTappedUUTValue : UUTValue;
            message.CurrentPressureValue = CurrentPressureValue;
            return message;
        }

        public override void ClearNumericUpDownBackground()
        {

            // The tapped highlight is cleared here because the base class only resets its own
            // fields.
            BackgroundTappedUUTValue = Brushes.White;
            base.ClearNumericUpDownBackground();
        }

        /// <param name="index"></param>
        public override void SetNumericUpDownBackground(int index)
        {
            // Index 1 is the tapped field; every other index clears its highlight before the base
            // class handles the remaining fields.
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

        /// <param name="index"></param>
        /// <param name="value"></param>
        public override void SetNumericUpDownValue(int index, double value)
        {
            // Index 0 sets the untapped reading and copies it to the tapped one, index 1 the
            // tapped reading, index 2 the plain reading; other indexes are ignored.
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

        public void CollectNotTappedUUTValue()
        {
            // The row is the set point data for the current point and 1-based cycle.
            var setPointResult = (UUTTestData as JJG49_2013_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex];
            var setPointData = setPointResult.SetPointDataList[TestProgramViewModel.CycleIndex - 1];
            // Offset of the measured reference pressure from the nominal set point, used for
            // DUTTargetingWithFix.
            var twoPoints = TestProgramViewModel.RealReferencePressure.P - setPointData.SetPoint;

            // Typed text wins when it parses, and the text is then reformatted to
            // UUTDecimalDigits; non-empty text that fails to parse leaves the value and text
            // unchanged.
            if (!String.IsNullOrEmpty(NotTappedUUTValueString))
            {
                double val = 0;
                if (Double.TryParse(NotTappedUUTValueString, out val))
                {
                    NotTappedUUTValue = val;
                    NotTappedUUTValueString = DecimalDigitsRound.Round(val, UUTTestData.UUTDecimalDigits);
                }
            }
            else
            {
                // With empty text the set point is used; under DUTTargetingWithFix the offset is
                // mirrored, e.g. set point 10 and reference 10.02 give 9.98.
                NotTappedUUTValue = TestProgramViewModel.CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix ? setPointData.SetPoint - twoPoints : setPointData.SetPoint;
                NotTappedUUTValueString = DecimalDigitsRound.Round(NotTappedUUTValue, UUTTestData.UUTDecimalDigits);
            }
        }

        public void CollectTappedUUTValue()
        {
            var setPointResult = (UUTTestData as JJG49_2013_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex];
            var setPointData = setPointResult.SetPointDataList[TestProgramViewModel.CycleIndex - 1];
            var twoPoints = TestProgramViewModel.RealReferencePressure.P - setPointData.SetPoint;
            // isDone stays false only when non-empty text fails to parse, which blocks the copy to
            // UUTValue and the confirmation below.
            bool isDone = false;
            if (!String.IsNullOrEmpty(TappedUUTValueString))
            {
                double val = 0;
                if (Double.TryParse(TappedUUTValueString, out val))
                {
                    TappedUUTValue = val;
                    TappedUUTValueString = DecimalDigitsRound.Round(val, UUTTestData.UUTDecimalDigits);
                    isDone = true;
                }
            }
            else
            {
                // Same fallback as CollectNotTappedUUTValue: the set point, or under
                // DUTTargetingWithFix the set point minus the reference offset.
                TappedUUTValue = TestProgramViewModel.CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix ? setPointData.SetPoint - twoPoints : setPointData.SetPoint;
                TappedUUTValueString = DecimalDigitsRound.Round(TappedUUTValue, UUTTestData.UUTDecimalDigits);
                isDone = true;
            }

            // Under tapping one collect action fills both readings, the tapped one above and the
            // untapped one here.
            if (TestProgramViewModel.CalibrationProfile.IsTapping)
            {
                CollectNotTappedUUTValue();
            }

            if (isDone)
            {
                if (!TestProgramViewModel.CalibrationProfile.IsTapping)
                {
                    // Without tapping the tapped field serves as input only, and its value becomes
                    // the plain reading.
                    UUTValue = TappedUUTValue;
                    UUTValueString = TappedUUTValueString;
                }

                //对于记录单程正程+反程往返测试的，在单程反程时，不自动进入下一个点，由人工判断指针指示是否稳定后点击下一个点
                var ptp = TestProgramViewModel as PrecisePressureGaugeTestProgramViewModel;
                if (ptp != null && !ptp.IsCalOneWay && ptp.IsOneWayReverseCalRoundTrip)
                {
                    return;
                }
                // Reached only when the round-trip one-way reverse case above did not return.
                IsConfirmUUTValue = true;
            }
        }

        /// <param name="isTapping"></param>
        /// <param name="isTappedValue"></param>
        public override void AutoReadValue(bool isTapping, bool isTappedValue)
        {
            // Blocks the calling thread for 200 ms before the reader is chosen.
            Thread.Sleep(200);

            // A Gen2 panel uses the reader of its own AutoReaderViewModel, which may be absent;
            // otherwise the shared scanned camera is used.
            IInstrumentRecognizer ir = null;
            if (TestProgramViewModel.IsGen2Recognizer)
            {
                AutoReaderViewModel autoReaderVM = TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (autoReaderVM != null) ir = autoReaderVM.Reader;
            }
            else
            {
                ir = ScanedCamera.CameraInstance;
            }

            // Gen2 has three paths (tapped reading under tapping, untapped reading under tapping,
            // plain reading); each falls back to the row's set point when no reader is reading.
            if (TestProgramViewModel.IsGen2Recognizer)
            {
                if (isTapping)//开启振动时
                {
                    if (isTappedValue)//有振动 处理振动后的读数修正逻辑
                    {
                        if (ir != null && ir.IsStartReading)
                        {
                            // Snapshot of the untapped value before the pair is adjusted, so a
                            // changed value can rename the untapped image saved earlier.
                            var notTapped = NotTappedUUTValue;
                            var readValue = RetryWhenAbnormalReading(ir);
                            var tappedValue = GetRecognizerCorrectionValue(readValue, TestProgramViewModel.CurrentSetPoint.SetPoint);
                            var notTappedValue = NotTappedUUTValue;

                            // May move one of the two readings by one estimated-accuracy step
                            // toward the set point; see ModifyVauleByToleranceOfTapped.
                            ModifyVauleByToleranceOfTapped(ref notTappedValue, ref tappedValue, TestProgramViewModel.CurrentSetPoint.SetPoint);

                            TappedUUTValue = tappedValue;
                            NotTappedUUTValue = notTappedValue;

                            // ImageFileName holds "raw_corrected" when correction changed the
                            // read, and is empty otherwise; it is set before SaveCameraImage is
                            // called.
                            if (readValue != TappedUUTValue)
                            {
                                ImageFileName = String.Format("{0}_{1}", readValue, TappedUUTValue);
                            }
                            else
                            {
                                ImageFileName = String.Empty;
                            }

                            TappedUUTValueImageFileID = SaveCameraImage(ir);

                            // When the untapped value was adjusted, its image is renamed; an empty
                            // returned ID keeps the old one.
                            if (notTapped != NotTappedUUTValue)
                            {
                                ImageFileName = String.Format("{0}_{1}", notTapped, NotTappedUUTValue);
                                var fileID = ChangeCameraImageName(NotTappedUUTValueImageFileID, ImageFileName);

                                if (!string.IsNullOrEmpty(fileID))
                                {
                                    NotTappedUUTValueImageFileID = fileID;
                                }
                            }

                        }
                        else
                        {
                            TappedUUTValue = (UUTTestData as JJG49_2013_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                        }
                        // Confirmation follows the tapped reading only; the untapped branch below
                        // leaves it for the later tapped read.
                        IsConfirmUUTValue = true;
                    }
                    else//无振动情况下 自动读取精度规表值时 添加读数修正逻辑
                    {
                        if (ir != null && ir.IsStartReading)
                        {
                            var val = RetryWhenAbnormalReading(ir);
                            //处理非异常情况下可能出现的认不出的情况
                            NotTappedUUTValue = GetRecognizerCorrectionValue(val, TestProgramViewModel.CurrentSetPoint.SetPoint);

                            if (val != NotTappedUUTValue)
                            {
                                ImageFileName = String.Format("{0}_{1}", val, NotTappedUUTValue);
                            }
                            else
                            {
                                ImageFileName = String.Empty;
                            }

                            // The untapped image ID is stored here; the tapped branch stores its
                            // own in TappedUUTValueImageFileID.
                            NotTappedUUTValueImageFileID = SaveCameraImage(ir);
                        }
                        else
                        {
                            NotTappedUUTValue = (UUTTestData as JJG49_2013_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                        }
                    }
                }
                else
                {
                    // Without tapping, the set point is used when no reader is reading.
                    if (ir != null && ir.IsStartReading)
                    {
                    // A plain reading gets the same retry and correction, but its image ID goes
                    // into the untapped slot.
                    var val = RetryWhenAbnormalReading(ir);
                    UUTValue = GetRecognizerCorrectionValue(val, TestProgramViewModel.CurrentSetPoint.SetPoint);

                    if (val != UUTValue)
                    {
                        ImageFileName = String.Format("{0}_{1}", val, UUTValue);
                    }
                    else
                    {
                        ImageFileName = String.Empty;
                    }

                    NotTappedUUTValueImageFileID = SaveCameraImage(ir);
                    }
                    else
                    {
                        UUTValue = (UUTTestData as JJG49_2013_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                    }

                    IsConfirmUUTValue = true;
                }
            }
            else
            {
                // Non-Gen2 readers take ScanedCamera.ReadingValue directly, with no retry or
                // tolerance correction.
                if (ir != null && ir.IsStartReading)
                {
                    UUTValue = ScanedCamera.ReadingValue;
                    NotTappedUUTValueImageFileID = SaveCameraImage(ir);
                }
                else
                {
                    UUTValue = (UUTTestData as JJG49_2013_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                }
                IsConfirmUUTValue = true;
            }
        }

        /// <param name="ir"></param>
        /// <returns></returns>
        private double RetryWhenAbnormalReading(IInstrumentRecognizer ir)
        {
            // Returns NaN when there is no reader or no current set point, so callers fall back to
            // their own handling.
            if (ir == null || TestProgramViewModel?.CurrentSetPoint == null)
                return double.NaN;

            var setPoint = TestProgramViewModel.CurrentSetPoint.SetPoint;
            double first = double.NaN, success = double.NaN, last = double.NaN;

            // Up to three attempts: NaN reads are skipped, the first attempt is judged at 1×
            // tolerance, and retries at 5×.
            for (int i = 0; i < 3; i++)
            {
                first = AutoReaderValueOptimizer.GetRecognizeValue(ir, UUTInfo, MeterType.PrecisionPressureGauge, true,
                    ReadingModeOfIntelligentRecognizer.Analysis, //分表程识别取值改为连续值取读数方式 NBUG-0000036 
                    TestConfiguration.IntegratedTapperProfile.CollectCount);

                if (double.IsNaN(first))
                    continue;

                // The check may correct read by ref; last keeps the raw value, so a fallback
                // return is uncorrected.
                var read = first;
                last = first;
                int toleranceMulti = i == 0 ? 1 : 5;

                //如果是精度规，并且设置了识别机最大允许误差，则探测识别值是否在设置了最大允许误差的范围内
                if (IsRecognizerValueWithinTolerance(ref read, setPoint, toleranceMulti))
                {
                    // The first value that passes wins, e.g. attempt 1 outside 1×, attempt 2 NaN,
                    // attempt 3 inside 5× returns attempt 3's corrected value.
                    success = read;
                    break;
                }
            }

            // When every attempt was NaN, "last" still holds NaN and falls through to the final
            // NaN return. The success branch always wins over a later non-NaN last.
            if (!double.IsNaN(success)) return success;
            else if (!double.IsNaN(last)) return last;
            else return double.NaN;
        }

        public override void AutoTapping()
        {
            // Gen2 taps only when the panel's reader also implements IIntegratedTapper, using the
            // integrated tapper profile; otherwise the camera's tapper is used with the camera
            // parameters, and nothing happens without one.
            if (TestProgramViewModel.IsGen2Recognizer)
            {
                IInstrumentRecognizer ir = null;
                AutoReaderViewModel autoReaderVM = TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (autoReaderVM != null) ir = autoReaderVM.Reader;
                if (ir != null && ir is IIntegratedTapper)
                {
                    (ir as IIntegratedTapper).Tap(TestConfiguration.IntegratedTapperProfile.TappingCount, TestConfiguration.IntegratedTapperProfile.TappingInterval, TestConfiguration.IntegratedTapperProfile.TappingStrength);
                }
            }
            else
            {
                if (ScanedCamera != null && ScanedCamera.TapperInstance != null)
                    ScanedCamera.TapperInstance.Tap(ScanedCamera.CameraParameter.TappingCount, ScanedCamera.CameraParameter.TappingTime);
            }
        }

        public override void ImportOtherItemTestData()
        {
            // Nothing is imported when there is no other-item data.
            if (OtherItemTestData != null)
            {
                if (UUTTestData == null)
                {
                    // Profile precedence: the program's profile, then the one stored with the UUT,
                    // then a new default PressureCalibrationProfile.
                    CalibrationProfileBase calibrationProfile = new PressureCalibrationProfile();
                    if (TestProgramViewModel.CalibrationProfile != null)
                    {
                        calibrationProfile = TestProgramViewModel.CalibrationProfile;
                    }
                    else
                    {
                        if (UUTInfo.UUT != null && UUTInfo.UUT.CalProfileData != null)
                        {
                            calibrationProfile = CalibrationProfileBase.GetUUTCalibrationProfile(
                                 UUTInfo.UUT.CalProfileData);

                            // Only a derived profile type gets environment info, the current date
                            // and the logged-in verifier filled in.
                            if (calibrationProfile.GetType() !=
                                typeof(CalibrationProfileBase))
                            {
                                GlobalDAO.GetEnvironmentInfo(calibrationProfile);
                                calibrationProfile.CalibrationDate = DateTime.Now;
                                calibrationProfile.Verifier =
                                    GlobalParam.Instance.LoginUser.FullName;
                            }
                        }
                    }

                    var pGaugeInfo = UUTInfo as PrecisionPressureGaugeInfo;   // 精确压力计 
                    AccuracyGradesSetting grade = pGaugeInfo.PrecisionGaugeType == PrecisionPressureGaugeType.CommonPrecisionGauge ? GlobalParam.Instance.PrecisionPressureGauge.Accuracy : GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300;
                    UUTTestData = new JJG49_2013_TestData(pGaugeInfo, calibrationProfile, grade);
                }

                // Imported into the new or existing test data; an existing UUTTestData is kept as
                // is.
                UUTTestData.ImportOtherItemTestData(OtherItemTestData);
            }
        }

        #region (Properties)
        public bool IsNotTappedIndicationWithinTolerance
        {
            get { return _IsNotTappedIndicationWithinTolerance; }
            set
            {
                SetPropertyValue(ref _IsNotTappedIndicationWithinTolerance, value, "IsNotTappedIndicationWithinTolerance");
            }
        }

        public bool IsTappedIndicationWithinTolerance
        {
            get { return _IsTappedIndicationWithinTolerance; }
            set
            {
                SetPropertyValue(ref _IsTappedIndicationWithinTolerance, value, "IsTappedIndicationWithinTolerance");
            }
        }
        #endregion

        /// <summary>
        /// 精度规单独实现
        /// </summary>
        /// <param name="value"></param>
        /// <param name="setPoint"></param>
        /// <returns></returns>
        public override double GetRecognizerCorrectionValue(double value, double setPoint)
        {
            // NaN inputs pass through unchanged.
            if (!Double.IsNaN(value) && !Double.IsNaN(setPoint))
            {
                var precionInfo = UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo;
                if (precionInfo != null)
                {
                    // Tolerance is taken at the set point, using the set point as its own
                    // reference.
                    double tole = precionInfo.GetTolerance(setPoint, setPoint);
                    if (!IsWithinTolerance(value, setPoint, tole))
                    {
                        // Correction happens only when the recognizer estimated accuracy setting
                        // is enabled, with a step of estimated accuracy times resolution; the
                        // result is not checked against tolerance again here.
                        if (GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.IsEnabled)
                            value = CalculateCorrectionValue(value, setPoint, GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy * precionInfo.Resolution, tole);
                    }
                }
                else
                {
                    // Gauges that are not precision pressure gauges use the base correction.
                    value = base.GetRecognizerCorrectionValue(value, setPoint);
                }
            }
            return value;
        }

        /// <summary>
        /// 精度规单独实现
        /// </summary>
        /// <param name="value"></param>
        /// <param name="setPoint"></param>
        /// <param name="toleranceMultiple"></param>
        /// <returns></returns>
        public override bool IsRecognizerValueWithinTolerance(ref double value, double setPoint, int toleranceMultiple = 1)
        {
            // Stays true for NaN inputs, so NaN counts as within tolerance here.
            var is_w = true; // 是否在误差内 is_within
            if (!Double.IsNaN(value) && !Double.IsNaN(setPoint))
            {
                var info = UUTInfo as PrecisionPressureGaugeInfo;
                if (info != null)
                {
                    double tole = info.GetTolerance(setPoint, setPoint);
                    // toleranceMultiple widens the band; RetryWhenAbnormalReading passes 5 on
                    // retries.
                    is_w = IsWithinTolerance(value, setPoint, tole, toleranceMultiple);
                    if (!is_w)
                    {
                        // 测量值的纠正的时候, 
                        //          如果值减去 估计精度*分辨率 【1/4分辨率】是在误差带内 
                        //          或者 加上 估计精度*分辨率 【1/4分辨率】是在误差带内
                        if (GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.IsEnabled)
                            value = CalculateCorrectionValue(value, setPoint, GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy * info.Resolution, tole);
                        // Checked again after correction; value keeps the corrected number through
                        // the ref parameter even when the result is still false.
                        is_w = IsWithinTolerance(value, setPoint, tole, toleranceMultiple);
                    }
                }
                else
                {
                    is_w = base.IsRecognizerValueWithinTolerance(ref value, setPoint, toleranceMultiple);
                }
            }
            return is_w;
        }

        #region TrimToleranceOfTapped 调校同轴振动一次值
        /// <summary>
        /// 修正振动开启时一次值属于不同点的情况
        /// </summary>
        /// <param name="notTappedValue"></param>
        /// <param name="tappedValue"></param>
        /// <param name="setPoint"></param>
        protected override void ModifyVauleByToleranceOfTapped(ref double notTappedValue, ref double tappedValue, double setPoint)
        {
            // Acts only on non-NaN inputs with JJG49_2013_TestData and PrecisionPressureGaugeInfo;
            // otherwise both values are left as they are.
            if (!Double.IsNaN(notTappedValue) && !Double.IsNaN(tappedValue) && !Double.IsNaN(setPoint)
                && UUTTestData is JJG49_2013_TestData ptData && UUTInfo is PrecisionPressureGaugeInfo info)
            {
                // The allowed tapped change is computed on demand the first time it is NaN.
                if (Double.IsNaN(ptData.ToleranceOfTappedChanges)) ptData.CalculateToleranceOfPressureData();
                var tot = ptData.ToleranceOfTappedChanges;
                if (Math.Abs(tappedValue - notTappedValue) > tot)
                {
                    // One correction step is resolution times the recognizer estimated accuracy.
                    var resolution = info.Resolution * GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy;
                    var nts = Math.Abs(notTappedValue - setPoint);
                    var tas = Math.Abs(tappedValue - setPoint);

                    // The reading farther from the set point moves one step toward it, and ties
                    // move the tapped one; the move is kept only if the pair then differs by
                    // strictly less than the allowed change. E.g. set point 10, untapped 10.10,
                    // tapped 10.00, allowed 0.06, step 0.05: untapped becomes 10.05, a difference
                    // of 0.05.
                    if (nts > tas)
                    {
                        var temp = notTappedValue > setPoint ? notTappedValue - resolution : notTappedValue + resolution;
                        if (Math.Abs(tappedValue - temp) < tot)
                        {
                            notTappedValue = temp;
                        }
                    }
                    else
                    {
                        var temp = tappedValue > setPoint ? tappedValue - resolution : tappedValue + resolution;
                        if (Math.Abs(temp - notTappedValue) < tot)
                        {
                            tappedValue = temp;
                        }
                    }
                }
            }
        }
        #endregion

    }
}
