/*
 * Drives one locomotive pressure gauge's panel in a calibration run. It builds or imports the
 * JJG193_2007_TestData record, formats and highlights the numeric entry boxes, and fills
 * indication values in one of three ways: from typed strings, from a value derived from the
 * reference pressure, or from an instrument recognizer. The focus handler maps each entry box name
 * to an index from 0 to 9 in TestProgramViewModel.CurrentNumericUpDownIndex, and
 * SetNumericUpDownBackground and SetNumericUpDownValue read the same numbering, so the three must
 * stay in step. Recognizer readings pass through RetryWhenAbnormalReading and
 * GetRecognizerCorrectionValue, and tapped readings also pass through
 * ModifyVauleByToleranceOfTapped, before they are stored. EditUUTInfo keeps a snapshot in
 * _tempUUTBaseInfo that IsIndictorInfoChange later compares against.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration.SetPointData;
using System.Windows.Media;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration;
using Cal2.Device.Base.AutoCamera;
using System.Runtime.InteropServices;
using System.Threading;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.DomainModel.Calibration.Profiles;
using System.Windows;
using Cal2.DataAccess;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Metro.Controls;
using Cal2.Device.Interfaces.Others;

namespace Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// Most members override base hooks and cast UUTInfo to LocomotivePressureGaugeInfo and
    /// UUTTestData to JJG193_2007_TestData, so they expect the panel to be built for this gauge
    /// type.
    /// </summary>
    public class LocomotivePressureGaugeTestPanelViewModel : UUTTestPanelViewModelBase
    {
        #region Command
        /// <summary>
        /// The collect commands take no parameter and run CollectNotTappedUUTValue or
        /// CollectTappedUUTValue directly.
        /// </summary>
        public IDelegateCommand CollectNotTappedUUTValueCommand { get; private set; }
        public IDelegateCommand CollectTappedUUTValueCommand { get; private set; }
        /// <summary>
        /// These four commands receive the bound element as object. The TextBox handlers toggle an
        /// in-place edit mode, and the lost-focus handler recomputes results for a set-point row.
        /// </summary>
        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }
        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }
        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }
        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }

        /// <summary>
        /// These copy the not-tapped value into the matching final value when the entry box loses
        /// focus, the same mirroring that SetNumericUpDownValue does for indices 0, 3 and 4.
        /// </summary>
        public IDelegateCommand NotTappedUUTValueLostFocusCommand { get; private set; }
        public IDelegateCommand NotTappedUUTValueBlackLostFocusCommand { get; private set; }

        //原来的需要弃用 下面是新的背景色
        private Brush _BackgroundNotTappedUUTValue = Brushes.White;
        /// <summary>
        /// White is the idle state restored by ClearNumericUpDownBackground, and DarkSeaGreen marks
        /// the box chosen by SetNumericUpDownBackground.
        /// </summary>
        private Brush _BackgroundNotTappedUUTValueBlack = Brushes.White;
        private Brush _BackgroundUUTValueBlack = Brushes.White;
        #endregion

        #region Constructor
        /// <summary>
        /// Only wires commands; test data is built later by InitializeTestData or
        /// ImportOtherItemTestData.
        /// </summary>
        public LocomotivePressureGaugeTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            this.CollectNotTappedUUTValueCommand = new DelegateCommand(CollectNotTappedUUTValue);
            this.CollectTappedUUTValueCommand = new DelegateCommand(CollectTappedUUTValue);
            this.CalibrationDataLostFocusCommand = new DelegateCommand<object>(CalibrationDataLostFocus);
            this.CalibrationDataDoubleClickCommand = new DelegateCommand<object>(CalibrationDataDoubleClick);
            this.CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(CalibrationDataLostKeyBoardFocus);
            this.CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(CalibrationDataMouseLeave);
            this.NotTappedUUTValueLostFocusCommand = new DelegateCommand(NotTappedUUTValueLostFocus);
            this.NotTappedUUTValueBlackLostFocusCommand = new DelegateCommand(NotTappedUUTValueBlackLostFocus);
        }

        #endregion

        #region DataBinding Properties

        private double _NotTappedUUTValueBalck;
        public double NotTappedUUTValueBlack
        {
            get
            {
                return _NotTappedUUTValueBalck;
            }
            set
            {
                this.SetPropertyValue<double>(ref _NotTappedUUTValueBalck, value, "NotTappedUUTValueBlack");
                // Also pushes the value into CurrentPressureValue, which
                // CreateDialControlGotFocusMessage copies into the dial message, so the dial sees
                // the latest black-pointer entry.
                this.CurrentPressureValue = value;
            }
        }

        private string _NotTappedUUTValueBlackString;
        public string NotTappedUUTValueBlackString
        {
            get
            {
                return _NotTappedUUTValueBlackString;
            }
            set
            {
                this.SetPropertyValue<string>(ref _NotTappedUUTValueBlackString, value, "NotTappedUUTValueBlackString");
            }
        }

        private double _UUTValueBlack;
        public double UUTValueBlack
        {
            get
            {
                return _UUTValueBlack;
            }
            set
            {
                this.SetPropertyValue<double>(ref _UUTValueBlack, value, "UUTValueBlack");
                // Like NotTappedUUTValueBlack, this updates CurrentPressureValue as a side effect
                // of every assignment.
                this.CurrentPressureValue = value;
            }
        }
        private string _UUTValueBlackString;
        public string UUTValueBlackString
        {
            get
            {
                return _UUTValueBlackString;
            }
            set
            {
                this.SetPropertyValue<string>(ref _UUTValueBlackString, value, "UUTValueBlackString");
            }
        }
        public Brush BackgroundNotTappedUUTValue
        {
            get
            {
                return _BackgroundNotTappedUUTValue;
            }
            set
            {
                this.SetPropertyValue(ref _BackgroundNotTappedUUTValue, value, "BackgroundNotTappedUUTValue");
            }
        }

        public Brush BackgroundNotTappedUUTValueBlack
        {
            get
            {
                return _BackgroundNotTappedUUTValueBlack;
            }
            set
            {
                this.SetPropertyValue(ref _BackgroundNotTappedUUTValueBlack, value, "BackgroundNotTappedUUTValueBlack");
            }
        }
        public Brush BackgroundUUTValueBlack
        {
            get
            {
                return _BackgroundUUTValueBlack;
            }
            set
            {
                this.SetPropertyValue(ref _BackgroundUUTValueBlack, value, "BackgroundUUTValueBlack");
            }
        }

        /// <summary>
        /// True when the sub UUT type ID equals the one marked as a general gauge; it is recomputed
        /// at the end of InitializeTestData and of EditUUTInfo.
        /// </summary>
        private bool _IsGeneralGaugeType;
        public bool IsGeneralGaugeType
        {
            get
            {
                return _IsGeneralGaugeType;
            }
            set
            {
                this.SetPropertyValue<bool>(ref _IsGeneralGaugeType, value, "IsGeneralGaugeType");
            }
        }
        #endregion
        #region Base Action

        /// <summary>
        /// 初始化实验数据
        /// </summary>
        public override void InitializeTestData()
        {
            // Without a calibration profile, UUTTestData is left as it was, but IsGeneralGaugeType
            // below is still refreshed.
            if (this.TestProgramViewModel.CalibrationProfile != null)
            {
                LocomotivePressureGaugeInfo pGaugeInfo = this.UUTInfo as LocomotivePressureGaugeInfo;
                this.UUTTestData = new JJG193_2007_TestData(pGaugeInfo, this.TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.LocomotivePressureGauge.Accuracy);
                // Only calibration items whose ServiceCondition equals the gauge's are loaded, so
                // a gauge whose condition matches no item gets an empty item list.
                this.UUTTestData.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(this.TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
              
            }
            this.IsGeneralGaugeType = this.UUTInfo.SubUUTType.UUTTypeID == 100100010;    //一般压力表
        }

        /// <summary>
        /// 初始化其他数据
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            LocomotivePressureGaugeInfo pGaugeInfo = this.UUTInfo as LocomotivePressureGaugeInfo;
            // Existing record data is preferred over a fresh record: AsLeftData first, then
            // AsFoundData. A new JJG193_2007_TestData is built only when there is no record or the
            // record holds neither.
            if (this.CalRecord == null || (this.CalRecord.AsLeftData == null && this.CalRecord.AsFoundData == null))
            {
                this.OtherItemTestData = new JJG193_2007_TestData(pGaugeInfo, this.TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.LocomotivePressureGauge.Accuracy);
            }
            else
            {
                if (this.CalRecord.AsLeftData != null)
                    this.OtherItemTestData = this.CalRecord.AsLeftData;
                else
                    this.OtherItemTestData = this.CalRecord.AsFoundData;
            }
            //把界面信息清成一样，方便取出数据导入
            this.OtherItemTestData.UUTInfo = pGaugeInfo;
            // Uses the same ServiceCondition filter as InitializeTestData, after the record's
            // UUTInfo has been replaced with the current gauge info.
            this.OtherItemTestData.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(this.TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }

        /// <summary>
        /// 编辑UUT Info
        /// </summary>
        /// <param name="dialogResult"></param>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            //编辑压力表时, 编辑前的UUTInfo
            LocomotivePressureGaugeInfo pMeterInfoCopy = UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as LocomotivePressureGaugeInfo;

            // The pre-edit gauge info, rebuilt through BuildInfo and LoadUUTInfo, is stored in
            // _tempUUTBaseInfo for IsIndictorInfoChange, and the dialog edits a UUT converted from
            // it.
            this._tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(pMeterInfoCopy.BuildInfo());
            LocomotivePressureGaugeInfo pMeterInfo = this._tempUUTBaseInfo as LocomotivePressureGaugeInfo;
            Cal2.DomainModel.UUT uut = pMeterInfo.ConvertToUUT();
            // Carries the current UUT's calibration profile data onto the UUT the dialog edits.
            if (this.UUTInfo.UUT != null)
                uut.CalProfileData = this.UUTInfo.UUT.CalProfileData;

            EditUUTViewModel vm = new EditUUTViewModel(uut, null, this.TestConfiguration.Configuration, false);
            vm.Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT");
            vm.IsShowOKBtn = true;
            // Type editing is switched off; the result is converted back with CreateInstance and
            // accepted only as a LocomotivePressureGaugeInfo.
            vm.IsEnableEditUUTType = false;
            vm.IsTestProgramEntry = true;
            vm.IsShowEditBatchButton = false;
            bool? dialog = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, this.TestProgramViewModel.View, this.TestProgramViewModel.MyWindow);
            // Only an OK result (true) applies changes. A false or null result leaves UUTInfo and
            // dialogResult untouched.
            if (dialog.HasValue && dialog.Value)
            {
                dialogResult = true;
                LocomotivePressureGaugeInfo temp = UUTBaseInfo.CreateInstance(uut) as LocomotivePressureGaugeInfo;
                // If the edited UUT does not convert to this gauge type, dialogResult is already
                // true, but UUTInfo and the base update are skipped.
                if (temp != null)
                {
                    this.UUTInfo = temp;
                    base.EditUUTInfo(ref dialogResult);
                }
            }
            this.IsGeneralGaugeType = this.UUTInfo.SubUUTType.UUTTypeID == 100100010;    //一般压力表
        }

        /// <summary>
        /// 改变压力表信息
        /// </summary>
        /// <returns></returns>
        public override bool IsIndictorInfoChange()
        {
            // Compares the snapshot taken by EditUUTInfo with a rebuilt copy of the current info,
            // so the result depends on EditUUTInfo having run first.
            LocomotivePressureGaugeInfo oldUUTInfo = this._tempUUTBaseInfo as LocomotivePressureGaugeInfo;
            LocomotivePressureGaugeInfo newUUTInfo = UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as LocomotivePressureGaugeInfo;

            bool flag = false;
            // A difference in any one of sensor type ID, range, accuracy or resolution makes the
            // result true; all other fields are ignored.
            if (oldUUTInfo.SensorType.TypeID != newUUTInfo.SensorType.TypeID)
                flag = true;
            if (oldUUTInfo.Range != newUUTInfo.Range)
                flag = true;
            if (oldUUTInfo.Accuracy != newUUTInfo.Accuracy)
                flag = true;
            if (oldUUTInfo.Resolution != newUUTInfo.Resolution)
                flag = true;
            return flag;
        }
        #endregion

        #region 设置UUT数据输入的精度
        public override void SetUUTDataFormat()
        {
            double tmpAccuracy = GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy;
            LocomotivePressureGaugeInfo tmp_UUTInfo = this.UUTInfo as LocomotivePressureGaugeInfo;
            // The input step is resolution times the default estimated accuracy, rounded to 7
            // places, the longest format in formatArray. Example: resolution 0.1 and accuracy 0.2
            // give 0.02; if GetDataDigits returns 2, the format is "0.00" and the interval "0.02"
            // becomes ".02".
            double calFactor = Math.Round(tmp_UUTInfo.Resolution * tmpAccuracy, 7);
            int dataDigits = DecimalDigitsRound.GetDataDigits(calFactor);

            // Indexed by digit count, so dataDigits must lie between 0 and 7.
            string[] formatArray = { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };

            this.UUTDataInputInterval = DecimalDigitsRound.Round(calFactor, dataDigits).Replace("0.", ".");
            this.UUTDataInputFormat = formatArray[dataDigits];
        }
        #endregion

        #region IEDigit得到和失去焦点

        protected override void GotUUTDataInputFocus(RoutedEventArgs e)
        {
            NumericUpDown ned = e.Source as NumericUpDown;
            // handleNumericUpDownGetFocus blocks re-entry while this handler runs; events whose
            // source is not a NumericUpDown are marked handled and ignored.
            if (ned == null || this.handleNumericUpDownGetFocus)
            {
                e.Handled = true;
                return;
            }
            this.handleNumericUpDownGetFocus = true;
            #region 设置当前点与当前测量示值，及可移动指针索引
            // Grouped by what SetNumericUpDownValue writes: 0 and 3 are not-tapped, 1, 2, 5 and 7
            // are the main value, and 4, 6 and 8 are black-pointer values. Any other box gets 9.
            if (ned.Name.Equals("nudNotTappedUUTValue"))
            {
                this.CurrentPressureValue = this.NotTappedUUTValue;
                this.TestProgramViewModel.CurrentNumericUpDownIndex = 0;
            }
            else if (ned.Name.Equals("nudTappedUUTValue"))
            {
                this.CurrentPressureValue = this.UUTValue;
                this.TestProgramViewModel.CurrentNumericUpDownIndex = 1;
            }
            else if (ned.Name.Equals("nudUUTValue"))
            {
                this.CurrentPressureValue = this.UUTValue;
                this.TestProgramViewModel.CurrentNumericUpDownIndex = 2;
            }
            else if (ned.Name.Equals("nudNotTappedUUTValueRed"))
            {
                this.CurrentPressureValue = this.NotTappedUUTValue;
                this.TestProgramViewModel.CurrentNumericUpDownIndex = 3;
            }
            else if (ned.Name.Equals("nudNotTappedUUTValueBlack"))
            {
                this.CurrentPressureValue = this.UUTValueBlack;
                this.TestProgramViewModel.CurrentNumericUpDownIndex = 4;
            }
            else if (ned.Name.Equals("nudTappedUUTValueRed"))
            {
                this.CurrentPressureValue = this.UUTValue;
                this.TestProgramViewModel.CurrentNumericUpDownIndex = 5;
            }
            else if (ned.Name.Equals("nudTappedUUTValueBlack"))
            {
                this.CurrentPressureValue = this.UUTValueBlack;
                this.TestProgramViewModel.CurrentNumericUpDownIndex = 6;
            }
            else if (ned.Name.Equals("nudUUTValueRed"))
            {
                this.CurrentPressureValue = this.UUTValue;
                this.TestProgramViewModel.CurrentNumericUpDownIndex = 7;
            }
            else if (ned.Name.Equals("nudUUTValueBlack"))
            {
                this.CurrentPressureValue = this.UUTValueBlack;
                this.TestProgramViewModel.CurrentNumericUpDownIndex = 8;
            }
            else
            {
                // For index 9, SetNumericUpDownBackground only clears highlights and
                // SetNumericUpDownValue writes nothing.
                this.TestProgramViewModel.CurrentNumericUpDownIndex = 9;
            }
            #endregion
            //标准器联动
            this.TestProgramViewModel.DialControlFocusUUTPanel = this;
            // Marks this panel as the dial control's target and disables the dial control.
            this.TestProgramViewModel.DisableDialControl = true;
            e.Handled = true;
            // Cleared last so that the next focus event is processed again.
            this.handleNumericUpDownGetFocus = false;
        }

        public override DialControlGotFocusMessage CreateDialControlGotFocusMessage()
        {
            DialControlGotFocusMessage msg = new DialControlGotFocusMessage();
            LocomotivePressureGaugeInfo tmp_UUTInfo = this.UUTInfo as LocomotivePressureGaugeInfo;
            msg.RangeStart = tmp_UUTInfo.Range.Down.P;
            msg.RangeEnd = tmp_UUTInfo.Range.Up.P;
            // Resolution uses the same resolution times DefaultEstimatedAccuracy product as
            // SetUUTDataFormat, and the set point is rounded with the same pair.
            msg.Resolution = Math.Round(tmp_UUTInfo.Resolution * GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy, 7);
            // Tolerance is taken at the dial set point together with the current reference value.
            msg.Tolerance = tmp_UUTInfo.GetTolerance(this.TestProgramViewModel.DialControlSetPoint, this.RefValue);
            msg.SetPoint = DecimalDigitsRound.RoundDoubleDataByResolution(this.TestProgramViewModel.DialControlSetPoint, tmp_UUTInfo.Resolution, GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy);
            msg.Shotpin = tmp_UUTInfo.StopPin;
            msg.CurrentPressureValue = this.CurrentPressureValue;
            return msg;
        }
        #endregion

        #region 改变NumericUpDown的背景颜色
        /// <summary>
        /// Resets this panel's three extra brushes, then lets the base reset its own.
        /// </summary>
        public override void ClearNumericUpDownBackground()
        {
            this.BackgroundNotTappedUUTValue = Brushes.White;
            this.BackgroundNotTappedUUTValueBlack = Brushes.White;
            this.BackgroundUUTValueBlack = Brushes.White;
            base.ClearNumericUpDownBackground();
        }

        public override void SetNumericUpDownBackground(int index)
        {
            // Clearing first removes the previous highlight. An index with no branch below, such
            // as 9, leaves everything white.
            this.ClearNumericUpDownBackground();
            if (index == 0 || index == 3)
            {
                this.BackgroundNotTappedUUTValue = Brushes.DarkSeaGreen;
            }
            else if (index == 1 || index == 2 || index == 5 || index == 7)
            {
                this.BackgroundUUTValue = Brushes.DarkSeaGreen;
            }
            else if (index == 4)
            {
                this.BackgroundNotTappedUUTValueBlack = Brushes.DarkSeaGreen;
            }
            else if (index == 6 || index == 8)
            {
                this.BackgroundUUTValueBlack = Brushes.DarkSeaGreen;
            }
        }
        #endregion

        #region 设置NumericUpDown的数据
        public override void SetNumericUpDownValue(int index, double value)
        {
            if (index == 0 || index == 3)
            {
                // Not-tapped indices mirror the value into the final value. For example, index 4
                // with 1.2 sets both NotTappedUUTValueBlack and UUTValueBlack to 1.2, while the
                // other indices write only the final value.
                this.NotTappedUUTValue = value;
                this.UUTValue = this.NotTappedUUTValue;
            }
            else if (index == 1 || index == 2 || index == 5 || index == 7)
            {
                this.UUTValue = value;
            }
            else if (index == 4)
            {
                this.NotTappedUUTValueBlack = value;
                this.UUTValueBlack = this.NotTappedUUTValueBlack;
            }
            else if (index == 6 || index == 8)
            {
                this.UUTValueBlack = value;
            }
        }
        #endregion

        private void CalibrationDataMouseLeave(object obj)
        {
            if (obj is TextBox)
            {
                TextBox box = obj as TextBox;
                // A box becomes focusable only while it is writable, so only a box opened by
                // double-click keeps focus after the mouse leaves.
                box.Focusable = !box.IsReadOnly;
            }
        }

        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            if (obj is TextBox)
            {
                TextBox box = obj as TextBox;
                // Ends in-place editing: alpha 0 makes the background transparent, the text is
                // centred, and the box turns read-only and unfocusable until the next
                // double-click.
                box.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                box.TextAlignment = TextAlignment.Center;
                box.IsReadOnly = true;
                box.Focusable = false;
            }
        }

        private void CalibrationDataDoubleClick(object obj)
        {
            if (obj is TextBox)
            {
                TextBox box = obj as TextBox;
                // Enters edit mode: the box becomes writable with an opaque white background,
                // left-aligned text and all text selected.
                box.IsReadOnly = false;
                box.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                box.TextAlignment = TextAlignment.Left;
                box.SelectAll();
            }
        }

        private void CalibrationDataLostFocus(object sender)
        {
            // Only set-point rows trigger work. On the dispatcher the row is written into
            // UUTTestData and results are recalculated; the row is then stamped with the finish
            // time, and the program checks whether the UUT is finished.
            if (sender is RoundTripLocomotivePressureGaugeSetPointData)
            {
                DispatcherInvoke(new Action(() =>
                {
                    this.UUTTestData.AssignmentData(sender as RoundTripLocomotivePressureGaugeSetPointData);
                    this.UUTTestData.Calculate();
                    (sender as RoundTripLocomotivePressureGaugeSetPointData).FinishTestDate = DateTime.Now;
                    (base.TestProgramViewModel as GeneralTestProgramViewModel).IsCalibratUUtFinshed();

                }));
            }
        }

        private void NotTappedUUTValueLostFocus()
        {
            this.UUTValue = this.NotTappedUUTValue;
        }

        private void NotTappedUUTValueBlackLostFocus()
        {
            this.UUTValueBlack = this.NotTappedUUTValueBlack;
        }

        #region Methods Collect
        /// <summary>
        /// 采集被检表不轻拍状态下的示值
        /// </summary>
        public void CollectNotTappedUUTValue()
        {
            LocomotivePressureGaugeSetPointFinalResult tmpSetPointResult = (this.UUTTestData as JJG193_2007_TestData).SetPointResult[this.TestProgramViewModel.PointIndex];
            // PointIndex selects the set point, and CycleIndex is 1-based, hence the -1.
            RoundTripLocomotivePressureGaugeSetPointData sp = tmpSetPointResult.SetPointDataList[this.TestProgramViewModel.CycleIndex - 1];
            //得到示值误差
            double errorValue = this.TestProgramViewModel.RealReferencePressure.P - sp.SetPoint;

            // With an empty string, the value is the set point minus (reference − set point).
            // Example: set point 1.00 and reference 1.02 give an error of 0.02 and a value of
            // 0.98. A non-empty string that does not parse leaves both the value and the string
            // unchanged.
            if (!string.IsNullOrEmpty(this.NotTappedUUTValueString))
            {
                double value = 0;
                if (double.TryParse(this.NotTappedUUTValueString, out value))
                {
                    this.NotTappedUUTValue = value;
                    // Rewrites the string rounded to UUTDecimalDigits.
                    this.NotTappedUUTValueString = DecimalDigitsRound.Round(value, this.UUTTestData.UUTDecimalDigits);
                }
            }
            else
            {
                this.NotTappedUUTValue = sp.SetPoint - errorValue;
                this.NotTappedUUTValueString = DecimalDigitsRound.Round(this.NotTappedUUTValue, this.UUTTestData.UUTDecimalDigits);
            }
        }

        public void CollectTappedUUTValue()
        {
            LocomotivePressureGaugeSetPointFinalResult tmpSetPointResult = (this.UUTTestData as JJG193_2007_TestData).SetPointResult[this.TestProgramViewModel.PointIndex];
            RoundTripLocomotivePressureGaugeSetPointData sp = tmpSetPointResult.SetPointDataList[this.TestProgramViewModel.CycleIndex - 1];
            //得到示值误差
            double errorValue = this.TestProgramViewModel.RealReferencePressure.P - sp.SetPoint;

            // isInput becomes true only when a value was actually set, either parsed or derived,
            // so an unparseable string leaves IsConfirmUUTValue unset.
            bool isInput = false;
            if (!string.IsNullOrEmpty(this.TappedUUTValueString))
            {
                double value = 0;
                if (double.TryParse(this.TappedUUTValueString, out value))
                {
                    this.TappedUUTValue = value;
                    this.TappedUUTValueString = DecimalDigitsRound.Round(value, this.UUTTestData.UUTDecimalDigits);
                    isInput = true;
                }
            }
            else
            {
                this.TappedUUTValue = sp.SetPoint - errorValue;
                this.TappedUUTValueString = DecimalDigitsRound.Round(this.TappedUUTValue, this.UUTTestData.UUTDecimalDigits);
                isInput = true;
            }

            // With tapping enabled, the not-tapped value is collected in the same call. Without
            // tapping, the tapped value becomes the final UUTValue below.
            if (this.TestProgramViewModel.CalibrationProfile.IsTapping)
            {
                this.CollectNotTappedUUTValue();
            }
            if (isInput)
            {
                if (!this.TestProgramViewModel.CalibrationProfile.IsTapping)
                {
                    this.UUTValue = this.TappedUUTValue;
                    this.UUTValueString = this.TappedUUTValueString;
                }
                GeneralTestProgramViewModel gtm = this.TestProgramViewModel as GeneralTestProgramViewModel;
                // When the program is not one-way and IsOneWayReverseCalRoundTrip is set, the
                // value is stored but not confirmed here.
                if (gtm != null && !gtm.IsCalOneWay && gtm.IsOneWayReverseCalRoundTrip) return;
                this.IsConfirmUUTValue = true;
            }
        }
        #endregion

        public override void AutoReadValue(bool isTapping, bool isTappedValue)
        {
            // Blocks the calling thread for 200 ms before reading. Gen2 recognizers come from the
            // AutoReaderVmList entry bound to this panel; otherwise the scanned camera is used.
            Thread.Sleep(200);
            IInstrumentRecognizer ir = null;
            if (this.TestProgramViewModel.IsGen2Recognizer)
            {
                var autoReaderVm = this.TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (autoReaderVm != null)
                    ir = autoReaderVm.Reader;
            }
            else
            {
                ir = this.ScanedCamera.CameraInstance;
            }
            // The Gen2 path branches on tapping into a tapped reading, a not-tapped reading, or a
            // single final reading. Whenever no reader is active, the value falls back to the set
            // point of the current point and cycle.
            if (this.TestProgramViewModel.IsGen2Recognizer)
            {
                if (isTapping)
                {
                    if (isTappedValue)
                    {
                        if (ir != null && ir.IsStartReading)
                        {
                            // Keeps the not-tapped value from before adjustment so its saved image
                            // can be renamed if ModifyVauleByToleranceOfTapped changes it.
                            var tempValueNotTap = this.NotTappedUUTValue;
                            //轻拍后的采集不需要LCD涂黑 
                            var valueTap = RetryWhenAbnormalReading(ir);
                            var newValueTap = GetRecognizerCorrectionValue(valueTap, this.TestProgramViewModel.CurrentSetPoint.SetPoint);
                            var valueNotTap = this.NotTappedUUTValue;
                            // Either reading may be moved one correction step toward the set point
                            // when their difference exceeds the tapping tolerance.
                            ModifyVauleByToleranceOfTapped(ref valueNotTap, ref newValueTap, this.TestProgramViewModel.CurrentSetPoint.SetPoint);
                            this.TappedUUTValue = newValueTap;
                            this.NotTappedUUTValue = valueNotTap;

                            //保存图片
                            if (valueTap != this.TappedUUTValue)
                            {
                                // Records the raw and stored values as "raw_stored" when they
                                // differ, for example "1.05_1.02", and stays empty otherwise.
                                this.ImageFileName = string.Format("{0}_{1}", valueTap, this.TappedUUTValue);
                            }
                            else
                            {
                                this.ImageFileName = string.Empty;
                            }
                            this.TappedUUTValueImageFileID = this.SaveCameraImage(ir);
                            //不轻拍图片更名

                            if (tempValueNotTap != this.NotTappedUUTValue)
                            {
                                this.ImageFileName = string.Format("{0}_{1}", tempValueNotTap, this.NotTappedUUTValue);
                                // Renames the earlier not-tapped image to the new name; the ID is
                                // replaced only when a non-empty name comes back.
                                string newName = this.ChangeCameraImageName(NotTappedUUTValueImageFileID, this.ImageFileName);
                                if (!string.IsNullOrEmpty(newName))
                                {
                                    this.NotTappedUUTValueImageFileID = newName;
                                }
                            }                            
                        }
                        else
                        {
                            // With no active reader, the tapped value falls back to the current
                            // set point.
                            this.TappedUUTValue = (this.UUTTestData as JJG193_2007_TestData).SetPointResult[this.TestProgramViewModel.PointIndex].SetPointDataList[this.TestProgramViewModel.CycleIndex - 1].SetPoint;
                        }
                        // Only the tapped branch sets IsConfirmUUTValue; the not-tapped branch
                        // below leaves it unset.
                        this.IsConfirmUUTValue = true;
                    }
                    else
                    {
                        if (ir != null && ir.IsStartReading)
                        {
                            // The not-tapped reading is corrected against the set point only; it
                            // is compared with a tapped value only when the tapped branch runs.
                            var valueNotTap = RetryWhenAbnormalReading(ir);
                            this.NotTappedUUTValue = GetRecognizerCorrectionValue(valueNotTap, this.TestProgramViewModel.CurrentSetPoint.SetPoint);

                            //保存图片
                            if (valueNotTap != this.NotTappedUUTValue)
                            {
                                this.ImageFileName = string.Format("{0}_{1}", valueNotTap, this.NotTappedUUTValue);
                            }
                            else
                            {
                                this.ImageFileName = string.Empty;
                            }
                            this.NotTappedUUTValueImageFileID = this.SaveCameraImage(ir);
                        }
                        else
                        {
                            this.NotTappedUUTValue = (this.UUTTestData as JJG193_2007_TestData).SetPointResult[this.TestProgramViewModel.PointIndex].SetPointDataList[this.TestProgramViewModel.CycleIndex - 1].SetPoint;
                        }
                    }
                }
                else
                {
                    // Without tapping, the set point is used when no reader is reading.
                    if (ir != null && ir.IsStartReading)
                    {
                    var value = RetryWhenAbnormalReading(ir);
                    this.UUTValue = GetRecognizerCorrectionValue(value, this.TestProgramViewModel.CurrentSetPoint.SetPoint);

                    //保存图片
                    if (value != this.UUTValue)
                    {
                        this.ImageFileName = string.Format("{0}_{1}", value, this.UUTValue);
                    }
                    else
                    {
                        this.ImageFileName = string.Empty;
                    }
                    this.NotTappedUUTValueImageFileID = this.SaveCameraImage(ir);
                    }
                    else
                    {
                        this.UUTValue = (this.UUTTestData as JJG193_2007_TestData).SetPointResult[this.TestProgramViewModel.PointIndex].SetPointDataList[this.TestProgramViewModel.CycleIndex - 1].SetPoint;
                    }
                    this.IsConfirmUUTValue = true;
                }
            }
            else
            {
                if (ir != null && ir.IsStartReading)
                {
                    // The older camera path takes the camera's ReadingValue directly, with no
                    // retry, correction or tapped/not-tapped split.
                    this.UUTValue = this.ScanedCamera.ReadingValue;
                    this.NotTappedUUTValueImageFileID = this.SaveCameraImage(ir);
                }
                else
                {
                    this.UUTValue = (this.UUTTestData as JJG193_2007_TestData).SetPointResult[this.TestProgramViewModel.PointIndex].SetPointDataList[this.TestProgramViewModel.CycleIndex - 1].SetPoint;
                }
                this.IsConfirmUUTValue = true;
            }
        }

        private double RetryWhenAbnormalReading(IInstrumentRecognizer ir)
        {
            // Returns NaN when there is no recognizer or no current set point.
            if (ir == null ||this.TestProgramViewModel?.CurrentSetPoint == null)
                return double.NaN;

            #region 判断示值异常，重新识别
            //第一次返回值
            double value1 = double.NaN;
            //第一次重试读数值
            double retryValue1 = double.NaN;            

            double setPoint = this.TestProgramViewModel.CurrentSetPoint.SetPoint;

            // Makes up to three reads. The first passes toleranceMultiple 1 to the tolerance check
            // and the retries pass 5. The first read that passes, after any correction, is
            // returned.
            for (int i = 0; i < 3; i++)
            {
                var read = AutoReaderValueOptimizer.GetRecognizeValue(ir, this.UUTInfo
                    , MeterType.DialPressureGauge, true
                    , ReadingModeOfIntelligentRecognizer.Analysis, this.TestConfiguration.IntegratedTapperProfile.CollectCount);

                // A NaN read is skipped and does not overwrite value1.
                if (double.IsNaN(read))
                {
                }
                else
                {
                    value1 = read;
                    var newValue1 = value1;
                    var toleranceMultiple = i == 0 ? 1 : 5;
                    // newValue1 may be corrected by the call and is returned on success, while
                    // value1 keeps the raw read for the fallback.
                    if (IsRecognizerValueWithinTolerance(ref newValue1, setPoint, toleranceMultiple))
                    {
                        retryValue1 = newValue1;
                        break;
                    }
                }
            }

            // value1 holds the last non-NaN attempt, so a NaN third read falls back to an earlier
            // reading.
            if (!double.IsNaN(retryValue1))
                return retryValue1;
            if (!double.IsNaN(value1))
                return value1;
            #endregion

            return double.NaN;
        }

        public override void AutoTapping()
        {
            if (this.TestProgramViewModel.IsGen2Recognizer)
            {
                IInstrumentRecognizer ir = null;
                var autoReaderVm = this.TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (autoReaderVm != null)
                    ir = autoReaderVm.Reader;
                // Only a reader that also implements IIntegratedTapper can tap; otherwise nothing
                // happens. Count, interval and strength come from the integrated tapper profile.
                if (ir != null && ir as IIntegratedTapper != null)
                    (ir as IIntegratedTapper).Tap(this.TestConfiguration.IntegratedTapperProfile.TappingCount, 
                        this.TestConfiguration.IntegratedTapperProfile.TappingInterval, 
                        this.TestConfiguration.IntegratedTapperProfile.TappingStrength);
            }
            else
            {
                // The older camera setup taps through its own tapper using the camera parameters,
                // converting TappingTime to double.
                if (this.ScanedCamera.TapperInstance != null)
                    this.ScanedCamera.TapperInstance.Tap(this.ScanedCamera.CameraParameter.TappingCount, Convert.ToDouble(this.ScanedCamera.CameraParameter.TappingTime));
            }
        }

        /// <summary>
        /// 把已有实验数据赋给当前实验数据
        /// </summary>
        public override void ImportOtherItemTestData()
        {
            // Nothing is imported without OtherItemTestData. A missing UUTTestData is built first,
            // with the profile chosen in this order: the program's profile, then one rebuilt from
            // the UUT's stored CalProfileData, then a new default
            // LocomotivePressureGaugeCalibrationProfile.
            if (this.OtherItemTestData != null)
            {
                if (this.UUTTestData == null)
                {
                    CalibrationProfileBase ev = new LocomotivePressureGaugeCalibrationProfile();
                    if (this.TestProgramViewModel.CalibrationProfile != null)
                    {
                        ev = this.TestProgramViewModel.CalibrationProfile;
                    }
                    else
                    {
                        //如果不是从自动流程进入的情况下，重新生成一次校准条件
                        if (this.UUTInfo.UUT != null && this.UUTInfo.UUT.CalProfileData != null)
                        {
                            ev = CalibrationProfileBase.GetUUTCalibrationProfile(this.UUTInfo.UUT.CalProfileData);   //首先从UUT对应表中重新载入条件
                            // When the rebuilt profile is a derived type rather than the base
                            // class itself, its environment info is reloaded, and its date and
                            // verifier are set to now and to the logged-in user.
                            if (ev.GetType() != typeof(CalibrationProfileBase))  //如果载入条件不存在(兼容旧数据)
                            {
                                GlobalDAO.GetEnvironmentInfo(ev);
                                ev.CalibrationDate = DateTime.Now;
                                ev.Verifier = GlobalParam.Instance.LoginUser.FullName;
                            }
                        }
                    }
                    this.UUTTestData = new JJG193_2007_TestData(this.UUTInfo as LocomotivePressureGaugeInfo, ev, GlobalParam.Instance.LocomotivePressureGauge.Accuracy);
                }
                this.UUTTestData.ImportOtherItemTestData(this.OtherItemTestData);
            }
        }

        #region IsWithinTolerance相关
        public bool _IsNotTappedIndicationWithinTolerance;
        public bool IsNotTappedIndicationWithinTolerance
        {
            get
            {
                return _IsNotTappedIndicationWithinTolerance;
            }
            set
            {
                this.SetPropertyValue<bool>(ref _IsNotTappedIndicationWithinTolerance, value, "IsNotTappedIndicationWithinTolerance");
            }
        }

        public bool _IsTappedIndicationWithinTolerance;
        public bool IsTappedIndicationWithinTolerance
        {
            get
            {
                return _IsTappedIndicationWithinTolerance;
            }
            set
            {
                this.SetPropertyValue<bool>(ref _IsTappedIndicationWithinTolerance, value, "IsTappedIndicationWithinTolerance");
            }
        }
        #endregion

        public override double GetRecognizerCorrectionValue(double value, double setPoint)
        {
            // A NaN value or set point passes through unchanged. Correction applies only when the
            // reading is outside tolerance at the set point and the recognizer estimated accuracy
            // setting is enabled. The correction step is EstimatedAccuracy times Resolution.
            if (!double.IsNaN(value) && !double.IsNaN(setPoint))
            {
                var uutInfo = this.UUTInfo as LocomotivePressureGaugeInfo;
                if (uutInfo != null)
                {
                    //仅保留一般压力表的矫正
                    var tol = uutInfo.GetTolerance(setPoint, double.NaN);
                    if (!IsWithinTolerance(value, setPoint, tol) && GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.IsEnabled)
                    {
                        //修正识别器识别值
                        value = CalculateCorrectionValue(value, setPoint
                            , GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy * uutInfo.Resolution
                            , tol);
                    }
                }
                else
                {
                    // Gauge info of another type falls back to the base correction.
                    value = base.GetRecognizerCorrectionValue(value, setPoint);
                }
            }

            return value;
        }

        public override bool IsRecognizerValueWithinTolerance(ref double value, double setPoint
            , int toleranceMultiple = 1)
        {
            // Starts true, so a NaN value or set point counts as within tolerance and value is
            // left as is.
            bool isWithinTolerance = true;
            if (!double.IsNaN(value) && !double.IsNaN(setPoint))
            {
                var uutInfo = this.UUTInfo as LocomotivePressureGaugeInfo;
                if (uutInfo != null)
                {
                    //公差及精准度需要加载精度修正的公差
                    var tol = uutInfo.GetTolerance(setPoint, double.NaN);
                    isWithinTolerance = IsWithinTolerance(value, setPoint, tol, toleranceMultiple);
                    if (!isWithinTolerance && GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.IsEnabled)
                    {
                        //修正识别器识别值
                        value = CalculateCorrectionValue(value, setPoint
                            , GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy * uutInfo.Resolution
                            , tol);
                        // A failing value is corrected once and rechecked with the same multiple.
                        // Because value is passed by ref, the caller gets the corrected reading
                        // even when it still fails.
                        isWithinTolerance = IsWithinTolerance(value, setPoint, tol, toleranceMultiple);
                    }
                }
                else
                {
                    isWithinTolerance = base.IsRecognizerValueWithinTolerance(ref value, setPoint, toleranceMultiple);
                }
            }

            return isWithinTolerance;
        }

        protected override void ModifyVauleByToleranceOfTapped(ref double notTappedValue, ref double tappedValue, double setPoint)
        {
            if (!double.IsNaN(notTappedValue) && !double.IsNaN(tappedValue) && !double.IsNaN(setPoint))
            {
                var uutTestData = this.UUTTestData as JJG193_2007_TestData;
                var uutInfo = this.UUTInfo as LocomotivePressureGaugeInfo;
                if (uutTestData != null && uutInfo != null)
                {
                    double tappingTolerance;
                    // IsWithin90 picks ToleranceOfTappedChanges0 when true and
                    // ToleranceOfTappedChanges90 otherwise. Whichever is picked is computed lazily
                    // through CalculateToleranceOfPressureData while it is still NaN.
                    if (uutInfo.Range.IsWithin90(setPoint))
                    {
                        if (double.IsNaN(uutTestData.ToleranceOfTappedChanges0))
                        {
                            uutTestData.CalculateToleranceOfPressureData();
                        }

                        tappingTolerance = uutTestData.ToleranceOfTappedChanges0;
                    }
                    else
                    {
                        if (double.IsNaN(uutTestData.ToleranceOfTappedChanges90))
                        {
                            uutTestData.CalculateToleranceOfPressureData();
                        }

                        tappingTolerance = uutTestData.ToleranceOfTappedChanges90;
                    }

                    // Only when the tapped change exceeds the tolerance is one reading moved one
                    // step toward the set point, and the move is kept only if the new difference
                    // is strictly below the tolerance. Example: set point 1.00, not-tapped 1.05,
                    // tapped 1.00, tolerance 0.03, step 0.03: the difference of 0.05 fails,
                    // not-tapped moves to 1.02, and 0.02 passes.
                    if (Math.Abs(tappedValue - notTappedValue) > tappingTolerance)
                    {
                        //轻拍变动量超差时，按分辨力乘以识别器预估精度修正识别值
                        //将需求公差超差的分辨力识别值调整到公差范围内
                        var correctionVaule = uutInfo.Resolution * GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy;
                        var notTappedErrorValue = Math.Abs(notTappedValue - setPoint);
                        var tappedErrorValue = Math.Abs(tappedValue - setPoint);
                        // The reading farther from the set point is the one adjusted; when both
                        // errors are equal, the tapped value is adjusted.
                        if (notTappedErrorValue > tappedErrorValue)
                        {
                            double valueNotTapCo;
                            if (notTappedValue > setPoint)
                            {
                                valueNotTapCo = notTappedValue - correctionVaule;
                            }
                            else
                            {
                                valueNotTapCo = notTappedValue + correctionVaule;
                            }

                            if (Math.Abs(tappedValue - valueNotTapCo) < tappingTolerance)
                            {
                                notTappedValue = valueNotTapCo;
                            }
                        }
                        else
                        {
                            double valueTapCo;
                            if (tappedValue > setPoint)
                            {
                                valueTapCo = tappedValue - correctionVaule;
                            }
                            else
                            {
                                valueTapCo = tappedValue + correctionVaule;
                            }

                            if (Math.Abs(valueTapCo - notTappedValue) < tappingTolerance)
                            {
                                tappedValue = valueTapCo;
                            }
                        }
                    }
                }
            }
        }
    }
}
