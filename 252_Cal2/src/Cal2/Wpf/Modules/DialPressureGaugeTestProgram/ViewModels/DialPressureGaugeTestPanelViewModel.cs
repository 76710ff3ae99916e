/*
 * Drives one dial pressure gauge panel during a calibration run. InitializeTestData builds a
 * JJG52_2013_TestIemData from the calibration profile. At each point, gauge and reference readings
 * arrive in one of three ways: typed in and locked through the Collect* commands, read by a
 * recognizer in AutoReadValue or CollectValueOnNextPoint, or pushed in through
 * CollectValueOnStable. CalibrationProfile.IsTapping decides whether a reading goes into the
 * not-tapped/tapped pair or into the plain UUTValue, and IsConfirmUUTValue marks the point as
 * done. Every collector addresses the current row as PointIndex and CycleIndex - 1, so the test
 * program view model must set both before any reading is taken.
 */
namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
	using System;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using Cal2.DataAccess;
	using Cal2.Device.Base;
	using Cal2.Device.Base.AutoCamera;
	using Cal2.Device.Base.InstrumentRecognizer;
	using Cal2.Device.Interfaces.Pressure;
	using Cal2.Device.Interfaces.Others;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.TestConfiguration.TestProgram;
    using Cal2.MetrologyBase;
    using Cal2.UserPlugin;
    using Cal2.Util;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.Modules.TestProgramBase;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
    using Cal2.Wpf.Modules.UUT.ViewModels;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.ModuleBase.Messaging;

    /// <summary>
    /// 表压计数字显示等控件的TestProgramViewModel类
    /// </summary>
    public class DialPressureGaugeTestPanelViewModel : UUTTestPanelViewModelBase
    {
        #region 字段
        /// <summary>
        /// 验证阀门是否正确
        /// </summary>
        private bool _IsVacuumDirectionCheckPass = true;

        /// <summary>
        /// 颤动UUT显示值输入控件背景色
        /// </summary>
        private Brush _BackgroundTappedUUTValue = Brushes.White;

        /// <summary>
        /// Reference readings locked before and after tapping. The string forms hold what the user
        /// typed and are rewritten rounded to ReferenceDecimalDigits once they are parsed.
        /// </summary>
        private double _NotTappedRefValue;
        private double _TappedRefValue;
        private string _NotTappedRefValueString;
        private string _TappedRefValueString;

        public string _OtherTestMsgOxygenPressureGaugeItem;
        public string _OtherTestMsgTestIndicatorGaugeItem;
        public string _OtherTestMsgDoubleIndicatorItem;
        #endregion
        #region 属性
        /// <summary>
        /// Bindable flag set through the base SetPropertyValue. Its backing field starts as true.
        /// </summary>
        public bool IsVacuumDirectionCheckPass
        {
            get { return _IsVacuumDirectionCheckPass; }
            set { SetPropertyValue(ref _IsVacuumDirectionCheckPass, value, () => IsVacuumDirectionCheckPass); }
        }

        /// <summary>
        /// 锁定待测设备显示值命令
        /// </summary>
        public Windows.Interfaces.IDelegateCommand CollectNotTappedUUTValueCommand { get; private set; }

        /// <summary>
        /// 锁定待测设备显示值命令
        /// </summary>
        public Windows.Interfaces.IDelegateCommand CollectTappedUUTValueCommand { get; private set; }

        /// <summary>
        /// 锁定不颤动标准值命令
        /// </summary>
        public Windows.Interfaces.IDelegateCommand CollectNotTappedRefValueCommand { get; private set; }

        /// <summary>
        /// 锁定标准器显示值命令
        /// </summary>
        public Windows.Interfaces.IDelegateCommand CollectTappedRefValueCommand { get; private set; }

        /// <summary>
        /// 使numericUpDown内容失去焦点命令
        /// </summary>
        public Windows.Interfaces.IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }

        /// <summary>
        /// Together with the command below, this forms an edit cycle for a TextBox cell: a double
        /// click makes the cell editable, losing keyboard focus locks it again, and mouse leave
        /// keeps its focusability in step with its read-only state.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }     //双击

        public Windows.Interfaces.IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }     //使键盘失去焦点

        public Windows.Interfaces.IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }     //光标离开

        /// <summary>
        /// 未颤被检表示值使文本框失去焦点命令
        /// </summary>
        public Windows.Interfaces.IDelegateCommand NotTappedUUTValueLostFocusCommand { get; private set; }

        /// <summary>
        /// 零位误差变化
        /// </summary>
        public Windows.Interfaces.IDelegateCommand TestItemOfIsPassZeroErrorChangedCommand { get; private set; }
        #endregion
        #region 构造
        /// <summary>
        /// Wires each command to its handler. The collect actions take no parameter. The cell
        /// handlers use DelegateCommand&lt;object&gt;, so the view passes them the TextBox, or the
        /// edited row in the case of CalibrationDataLostFocus.
        /// </summary>
        public DialPressureGaugeTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            #region 命令

            this.CollectNotTappedUUTValueCommand = new Windows.Mvvm.DelegateCommand(this.CollectNotTappedUUTValue);
            this.CollectTappedUUTValueCommand = new Windows.Mvvm.DelegateCommand(this.CollectTappedUUTValue);

            this.CollectNotTappedRefValueCommand = new Windows.Mvvm.DelegateCommand(this.CollectNotTappedRefValue);
            this.CollectTappedRefValueCommand = new Windows.Mvvm.DelegateCommand(this.CollectTappedRefValue);

            this.CalibrationDataLostFocusCommand = new Windows.Mvvm.DelegateCommand<object>(this.CalibrationDataLostFocus);
            this.CalibrationDataDoubleClickCommand = new Windows.Mvvm.DelegateCommand<object>(this.CalibrationDataDoubleClick);
            this.CalibrationDataLostKeyBoardFocusCommand = new Windows.Mvvm.DelegateCommand<object>(this.CalibrationDataLostKeyBoardFocus);
            this.CalibrationDataMouseLeaveCommand = new Windows.Mvvm.DelegateCommand<object>(this.CalibrationDataMouseLeave);
            this.NotTappedUUTValueLostFocusCommand = new Windows.Mvvm.DelegateCommand(this.NotTappedUUTValueLostFocus);
            this.TestItemOfIsPassZeroErrorChangedCommand = new Windows.Mvvm.DelegateCommand(this.TestItemOfIsPassZeroErrorChanged);
            #endregion
        }
        #endregion

        /// <summary>
        /// 表示值鼠标离开时触发事件
        /// </summary>
        /// <param name="obj"></param>
        private void CalibrationDataMouseLeave(object obj)
        {
            // The command parameter is expected to be the TextBox itself; any other parameter is
            // ignored.
            TextBox tb = obj as TextBox;
            if (tb != null)
            {
                // A read-only cell cannot take focus, so a cell stays focusable only while it is
                // in edit mode after a double click.
                tb.Focusable = !tb.IsReadOnly;
            }
        }

        /// <summary>
        /// 表示值控键盘失焦
        /// </summary>
        /// <param name="obj"></param>
        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            TextBox tb = obj as TextBox;
            if (tb != null)
            {
                // Alpha 0 makes the background transparent. Centered text and read-only mode undo
                // what CalibrationDataDoubleClick set, which returns the cell to display mode.
                tb.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                tb.TextAlignment = TextAlignment.Center;
                tb.IsReadOnly = true;
                tb.Focusable = false;
            }
        }
        /// <summary>
        /// 双击表示值
        /// </summary>
        /// <param name="obj"></param>
        private void CalibrationDataDoubleClick(object obj)
        {
            TextBox tb = obj as TextBox;
            if (tb != null)
            {
                // Opaque white, left alignment and SelectAll put the cell into edit mode, so typed
                // text replaces the whole old value.
                tb.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                tb.TextAlignment = TextAlignment.Left;
                tb.IsReadOnly = false;
                tb.SelectAll();
            }
        }
        /// <summary>
        /// 表示值控件失焦
        /// </summary>
        /// <param name="sender"></param>
        private void CalibrationDataLostFocus(object sender)
        {
            // Only a RoundTripDialPressureGaugeSetPointData row is handled; any other parameter
            // does nothing.
            if (sender is RoundTripDialPressureGaugeSetPointData)
            {
                // The order matters. The edited row is copied into the test data, then
                // recalculated and timestamped, and only then does the program view model check
                // whether the gauge is finished and annotate zero calibration. The casts require
                // UUTTestData to be a JJG52_2013_TestIemData and TestProgramViewModel to be a
                // GeneralTestProgramViewModel.
                DispatcherInvoke(() =>
                {
                    (UUTTestData as JJG52_2013_TestIemData).AssignmentData(sender as RoundTripDialPressureGaugeSetPointData);
                    (sender as RoundTripDialPressureGaugeSetPointData).Calculate();
                    (sender as RoundTripDialPressureGaugeSetPointData).FinishTestDate = DateTime.Now;
                    (TestProgramViewModel as GeneralTestProgramViewModel).IsCalibratUUtFinshed();
                    (TestProgramViewModel as GeneralTestProgramViewModel).ZeroCalibrationAutomaticAnnotation(this, sender as RoundTripDialPressureGaugeSetPointData, true);
                });
            }
        }
        /// <summary>
        /// 被检表示值失去焦点
        /// </summary>
        private void NotTappedUUTValueLostFocus()
        {
            // Seeds the tapped input with the not-tapped reading, so the operator only adjusts it
            // by the change seen after tapping.
            this.TappedUUTValue = this.NotTappedUUTValue;
        }

        #region 标准器示值

        /// <summary>
        /// Written by CollectNotTappedRefValue, CollectValueOnStable and CollectValueOnNextPoint;
        /// in the non-tapping path of the last two it is set together with TappedRefValue.
        /// </summary>
        public double NotTappedRefValue
        {
            get { return this._NotTappedRefValue; }
            set { SetPropertyValue(ref _NotTappedRefValue, value, () => NotTappedRefValue); }
        }

        public double TappedRefValue
        {
            get { return this._TappedRefValue; }
            set { SetPropertyValue(ref _TappedRefValue, value, () => TappedRefValue); }
        }

        public string NotTappedRefValueString
        {
            get { return this._NotTappedRefValueString; }
            set { SetPropertyValue(ref _NotTappedRefValueString, value, () => NotTappedRefValueString); }
        }

        public string TappedRefValueString
        {
            get { return this._TappedRefValueString; }
            set { SetPropertyValue(ref _TappedRefValueString, value, () => TappedRefValueString); }
        }

        /// <summary>
        /// 被检表颤动后NumericUpDown的背景色
        /// </summary>
        public Brush BackgroundTappedUUTValue
        {
            // Highlight of the tapped input box. SetNumericUpDownBackground and
            // ClearNumericUpDownBackground switch it between DarkSeaGreen and White.
            get { return this._BackgroundTappedUUTValue; }
            set { SetPropertyValue(ref _BackgroundTappedUUTValue, value, () => BackgroundTappedUUTValue); }
        }
        #endregion

        /// <summary>
        /// 初始化被检表示值据
        /// </summary>
        public override void InitializeTestData()
        {
            // Without a calibration profile nothing is built, and UUTTestData keeps whatever it
            // held before.
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                // UUTInfo must be a DialPressureGaugeInfo. The range check below tolerates null,
                // but the ServiceCondition filter at the end dereferences pGaugeInfo.
                var pGaugeInfo = UUTInfo as DialPressureGaugeInfo;        //根据表压表信息实例化

                //new add 检查校准环境压力单位档位是否一致（检测仪器的档位在前面已经转换了 避免重复转换）
                PressureCalibrationProfile tempCProfile = TestProgramViewModel.CalibrationProfile?.Clone() as PressureCalibrationProfile;

                // Works on the result of Clone() rather than on the program's profile. When both
                // ranges exist and compare unequal, the gauge range is put into the profile and
                // PointsUnitTransfer is called, so the test points follow the gauge's range before
                // the test data is built.
                if (pGaugeInfo != null && tempCProfile != null && tempCProfile.Range != null && pGaugeInfo.Range != null && tempCProfile.Range != pGaugeInfo.Range)
                {
                    //calibrationProfile 和 Attribute的档位不一致 转换
                    var fromUnit = pGaugeInfo.Range.Unit;
                    tempCProfile.Range = pGaugeInfo.Range;
                    tempCProfile.PointsUnitTransfer();
                }
                // The gauge accuracy comes from the global dial gauge settings. Only calibration
                // items whose ServiceCondition matches the gauge are then loaded into the new test
                // data.
                UUTTestData = new JJG52_2013_TestIemData(UUTInfo as DialPressureGaugeInfo, tempCProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);


                //初始化校准测试项(筛选该被检表使用的项目)
                UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(
                    TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            }
        }

        /// <summary>
        /// 初始化辅助测试项数据
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            // Unlike InitializeTestData, this method runs even without a profile check, and it
            // reuses saved record data when there is any.
            DialPressureGaugeInfo pGaugeInfo = UUTInfo as DialPressureGaugeInfo;

            // With no record, or a record that has neither as-left nor as-found data, fresh test
            // data is built from the uncloned program profile. Otherwise as-left data is preferred
            // over as-found data.
            if (this.CalRecord == null || (this.CalRecord.AsLeftData == null && this.CalRecord.AsFoundData == null))
            {
                OtherItemTestData = new JJG52_2013_TestIemData(UUTInfo as DialPressureGaugeInfo, TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
            }
            else
            {
                if (this.CalRecord.AsLeftData != null)
                    OtherItemTestData = this.CalRecord.AsLeftData;
                else
                    OtherItemTestData = this.CalRecord.AsFoundData;
            }
            // The reused or new data is pointed at the current gauge info, so a record loaded
            // earlier refers to this panel's gauge.
            OtherItemTestData.UUTInfo = pGaugeInfo;

            // Uses the same ServiceCondition filter as InitializeTestData, so both test data sets
            // hold the same set of items.
            this.OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }

        /// <summary>
        /// 被检表信息的定义
        /// </summary>
        /// <remarks>注意，要调用此方法，一般情况说明被检表编辑界面已经初始化完毕</remarks>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // The info is round-tripped through BuildInfo/LoadUUTInfo twice. _tempUUTBaseInfo
            // keeps the values from before the edit, and IsIndictorInfoChange later compares
            // against it.
            DialPressureGaugeInfo tempUUTInfo = UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as DialPressureGaugeInfo;
            this._tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(tempUUTInfo.BuildInfo());

            // The editor works on a UUT. The existing CalProfileData is carried over so the edited
            // gauge keeps its calibration profile.
            UUT tempUUT = (this._tempUUTBaseInfo as DialPressureGaugeInfo).ConvertToUUT();

            if (this.UUTInfo.UUT != null)
                tempUUT.CalProfileData = this.UUTInfo.UUT.CalProfileData;

            // IsSaveToDatabase is false only when a Gen2 recognizer is in use and it is
            // recognizing several gauges at once; in every other combination the edit is saved.
            EditUUTViewModel viewModel = new EditUUTViewModel(tempUUT, null, TestConfiguration.Configuration, TestProgramViewModel.IsRecognizedDutInfo)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false,
                IsSaveToDatabase = !TestProgramViewModel.IsGen2Recognizer || !TestProgramViewModel.IsRecognizingMultipleDutInfo
            };

            // ShowView returns a nullable bool, and only an explicit true counts as acceptance. On
            // cancel or null, dialogResult and UUTInfo are left as they were.
            bool? flag = ModuleManager.Instance.ShowView(this._uiVisualizer, "EditUUTView", viewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
            if (flag.HasValue && flag.Value == true)
            {
                dialogResult = true;

                // If the edited UUT does not produce a DialPressureGaugeInfo, dialogResult is
                // still true, but UUTInfo is not replaced and the base step is skipped.
                tempUUTInfo = UUTBaseInfo.CreateInstance(tempUUT) as DialPressureGaugeInfo;
                if (tempUUTInfo != null)
                {
                    this.UUTInfo = tempUUTInfo;
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        private void TestItemOfIsPassZeroErrorChanged()
        {

        }

        /// <summary>
        /// Call only after EditUUTInfo has stored the pre-edit snapshot in _tempUUTBaseInfo.
        /// Returns true when any of sensor type, range, accuracy or resolution differs from a fresh
        /// reload of the current info.
        /// </summary>
        public override bool IsIndictorInfoChange()
        {
            DialPressureGaugeInfo oldUUTInfo = this._tempUUTBaseInfo as DialPressureGaugeInfo;
            DialPressureGaugeInfo newPGaugeInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as DialPressureGaugeInfo;
            bool flag = false;

            if (oldUUTInfo.SensorType.TypeID != newPGaugeInfo.SensorType.TypeID)      //传感器类型改变
                flag = true;
            if (oldUUTInfo.Range != newPGaugeInfo.Range)      //量程改变
                flag = true;
            if (oldUUTInfo.Accuracy != newPGaugeInfo.Accuracy)     // 准确度改变
                flag = true;
            if (oldUUTInfo.Resolution != newPGaugeInfo.Resolution)     //分辨力改变
                flag = true;

            return flag;
        }
        /// <summary>
        /// 设置被检表的数据格式控制信息
        /// </summary>
        public override void SetUUTDataFormat()
        {
            // The input step is Resolution × DefaultEstimatedAccuracy, rounded to 7 places. For
            // example, 0.02 × 0.1 gives 0.002.
            double estimateAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
            DialPressureGaugeInfo info = UUTInfo as DialPressureGaugeInfo;

            double defaultValue = Math.Round(info.Resolution * estimateAccuracy, 7);
            int digits = DecimalDigitsRound.GetDataDigits(defaultValue);
            // format[digits] needs digits to be between 0 and 7, which matches the 7-place
            // rounding above; a digits value of 3 selects "0.000".
            string[] format = new string[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };

            // The leading zero is dropped, so a rounded "0.002" becomes ".002" for the input
            // interval.
            UUTDataInputInterval = DecimalDigitsRound.Round(defaultValue, digits).Replace("0.", ".");
            UUTDataInputFormat = format[digits];
        }

        /// <summary>
        /// 创建DialControlGotFocus消息
        /// </summary>
        /// <returns></returns>
        public override DialControlGotFocusMessage CreateDialControlGotFocusMessage()
        {
            // Packs everything the dial control needs when it gains focus: the range ends, the
            // input step, the tolerance, the rounded set point, the stop pin and the value
            // currently shown.
            DialControlGotFocusMessage gotFocusMessage = new DialControlGotFocusMessage();

            DialPressureGaugeInfo info = UUTInfo as DialPressureGaugeInfo;
            gotFocusMessage.RangeStart = info.Range.Down.P;
            gotFocusMessage.RangeEnd = info.Range.Up.P;

            gotFocusMessage.Resolution = Math.Round(info.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7);
            double setPoint = TestProgramViewModel.DialControlSetPoint;
            var generalVm = TestProgramViewModel as GeneralTestProgramViewModel;
            // When the profile and the gauge share a range but not a unit, the set point is
            // converted into the gauge unit before the tolerance and rounding use it. The
            // conversion's out flag is discarded.
            if (generalVm != null && generalVm.IsSameRangeDifferentUnit && info.Range.Unit != null && TestProgramViewModel.CalibrationProfile?.Range.Unit != null)
            {
                bool dummy;
                setPoint = generalVm.PointUnitTransfer(setPoint, TestProgramViewModel.CalibrationProfile.Range.Unit, info.Range.Unit, out dummy);
            }
            gotFocusMessage.Tolerance = info.GetTolerance(setPoint, RefValue);
            gotFocusMessage.SetPoint = DecimalDigitsRound.RoundDoubleDataByResolution(setPoint, info.Resolution, GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
            gotFocusMessage.Shotpin = info.StopPin;
            // In tapping mode the control shows the not-tapped reading; otherwise it shows
            // UUTValue. The value is also stored in CurrentPressureValue.
            CurrentPressureValue = TestProgramViewModel.CalibrationProfile.IsTapping ? NotTappedUUTValue : UUTValue;
            gotFocusMessage.CurrentPressureValue = CurrentPressureValue;
            return gotFocusMessage;
        }

        /// <summary>
        /// 清空NumericUpDown的背景色
        /// </summary>
        public override void ClearNumericUpDownBackground()
        {
            // Resets this panel's own tapped-input highlight before the base clears the rest.
            this.BackgroundTappedUUTValue = Brushes.White;
            base.ClearNumericUpDownBackground();
        }

        /// <summary>
        /// 设置NumericUpDown的背景色
        /// </summary>
        /// <param name="index"></param>
        public override void SetNumericUpDownBackground(int index)
        {
            // Index 1 is the tapped input box. Any other index turns it white here and leaves the
            // remaining highlighting to the base.
            if (index == 1)
            {
                this.BackgroundTappedUUTValue = Brushes.DarkSeaGreen;
            }
            else
            {
                this.BackgroundTappedUUTValue = Brushes.White;
            }

            base.SetNumericUpDownBackground(index);
        }

        /// <summary>
        /// 设置NumericUpDown的值
        /// </summary>
        /// <param name="index">输入控件序号</param>
        /// <param name="value">要设置的值</param>
        public override void SetNumericUpDownValue(int index, double value)
        {
            // Index 0 also copies the value into the tapped input, as NotTappedUUTValueLostFocus
            // does. Indices other than 0, 1 and 2 are ignored.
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
        /// 锁定待测设备显示值
        /// </summary>
        public void CollectNotTappedUUTValue()
        {
            // Current row: PointIndex selects the point, and CycleIndex is 1-based, hence the - 1.
            var setPointData = (UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];

            // offset is how far the real reference pressure sits from the set point.
            double offset = TestProgramViewModel.RealReferencePressure.P - setPointData.SetPoint;
            // Typed text takes precedence. If it does not parse, the values are left unchanged.
            if (!string.IsNullOrEmpty(NotTappedUUTValueString))
            {
                double val = 0.0;
                if (double.TryParse(NotTappedUUTValueString, out val))
                {
                    NotTappedUUTValue = val;
                    NotTappedUUTValueString = DecimalDigitsRound.Round(val, UUTTestData.UUTDecimalDigits);
                }
            }
            else
            {
                // With no text, DUTTargeting takes the set point as the reading. Any other method
                // reflects the offset: set point 1.000 and reference 1.004 give offset 0.004 and a
                // reading of 0.996.
                NotTappedUUTValue = (TestProgramViewModel.CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting) ? setPointData.SetPoint : setPointData.SetPoint - offset;
                NotTappedUUTValueString = DecimalDigitsRound.Round(NotTappedUUTValue, UUTTestData.UUTDecimalDigits);
            }
        }

        /// <summary>
        /// 锁定待测设备显示值
        /// </summary>
        public void CollectTappedUUTValue()
        {
            var setPointData = (UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];

            double offset = TestProgramViewModel.RealReferencePressure.P - setPointData.SetPoint;
            // Becomes true only when a tapped value was actually taken, so text that fails to
            // parse confirms nothing.
            bool hasConfirmed = false;
            if (!string.IsNullOrEmpty(TappedUUTValueString))
            {
                double val = 0.0;
                if (double.TryParse(TappedUUTValueString, out val))
                {
                    TappedUUTValue = val;
                    TappedUUTValueString = DecimalDigitsRound.Round(val, UUTTestData.UUTDecimalDigits);
                    hasConfirmed = true;
                }
            }
            else
            {
                TappedUUTValue = (TestProgramViewModel.CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting) ? setPointData.SetPoint : setPointData.SetPoint - offset;
                TappedUUTValueString = DecimalDigitsRound.Round(TappedUUTValue, UUTTestData.UUTDecimalDigits);
                hasConfirmed = true;
            }
            // In tapping mode the not-tapped value is locked from its own text in the same step.
            if (TestProgramViewModel.CalibrationProfile.IsTapping)
            {
                CollectNotTappedUUTValue();
            }
            if (hasConfirmed)
            {
                // Without tapping there is only one reading per point, so the tapped value becomes
                // the plain UUTValue.
                if (!TestProgramViewModel.CalibrationProfile.IsTapping)
                {
                    UUTValue = TappedUUTValue;
                    UUTValueString = TappedUUTValueString;
                }

                var generalViewModel = TestProgramViewModel as GeneralTestProgramViewModel;
                // When calibration is not one-way but IsOneWayReverseCalRoundTrip is set, the
                // method returns before IsConfirmUUTValue is set.
                if (generalViewModel != null && !generalViewModel.IsCalOneWay && generalViewModel.IsOneWayReverseCalRoundTrip)
                    return;

                IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// 锁定不颤动标准值
        /// </summary>
        public void CollectNotTappedRefValue()
        {
            // Reference values are locked only under DUTTargeting. In that mode the gauge value is
            // taken as the set point and the reference is what gets recorded.
            if (TestProgramViewModel.CalibrationProfile.CalibrationMethod != PressureCalibrationMethod.DUTTargeting)
                return;

            var setPointData = (UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
            // Typed reference text takes precedence over the live reference pressure; text that
            // fails to parse leaves the reference unchanged.
            if (!string.IsNullOrEmpty(NotTappedRefValueString))
            {
                double val = 0.0;
                if (double.TryParse(NotTappedRefValueString, out val))
                {
                    NotTappedRefValue = val;
                    NotTappedRefValueString = DecimalDigitsRound.Round(val, UUTTestData.ReferenceDecimalDigits);
                }
            }
            else
            {
                NotTappedRefValue = TestProgramViewModel.RealReferencePressure.P;
                NotTappedRefValueString = DecimalDigitsRound.Round(NotTappedRefValue, UUTTestData.ReferenceDecimalDigits);
            }
            // Whatever path the reference took, the not-tapped gauge value is forced to the set
            // point.
            NotTappedUUTValue = setPointData.SetPoint;
            NotTappedUUTValueString = DecimalDigitsRound.Round(NotTappedUUTValue, UUTTestData.UUTDecimalDigits);
        }

        /// <summary>
        /// 锁定标准器显示值
        /// </summary>
        public void CollectTappedRefValue()
        {
            if (TestProgramViewModel.CalibrationProfile.CalibrationMethod != PressureCalibrationMethod.DUTTargeting)
                return;
           // Same row addressing as the other collectors: PointIndex, with CycleIndex as a 1-based
           // cycle.
           var setPointData = (UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
            bool hasConfirmed = false;
            if (!string.IsNullOrEmpty(TappedRefValueString))
            {
                double val = 0.0;
                if (double.TryParse(TappedRefValueString, out val))
                {
                    TappedRefValue = val;
                    TappedRefValueString = DecimalDigitsRound.Round(val, UUTTestData.ReferenceDecimalDigits);
                    hasConfirmed = true;
                }
            }
            else
            {
                TappedRefValue = TestProgramViewModel.RealReferencePressure.P;
                TappedRefValueString = DecimalDigitsRound.Round(TappedRefValue, UUTTestData.ReferenceDecimalDigits);
                hasConfirmed = true;
            }
            // The tapped gauge value is forced to the set point, in the same way as
            // CollectNotTappedRefValue does for the not-tapped value.
            TappedUUTValue = setPointData.SetPoint;
            TappedUUTValueString = DecimalDigitsRound.Round(TappedUUTValue, UUTTestData.UUTDecimalDigits);
            // In tapping mode the not-tapped reference is locked in the same step.
            if (TestProgramViewModel.CalibrationProfile.IsTapping)
            {
                CollectNotTappedRefValue();
            }
            if (hasConfirmed)
            {
                // Without tapping, the single reference reading becomes the plain RefValue.
                if (!TestProgramViewModel.CalibrationProfile.IsTapping)
                {
                    this.RefValue = TappedRefValue;
                    this.RefValueString = TappedRefValueString;
                }

                var generalViewModel = TestProgramViewModel as GeneralTestProgramViewModel;
                // Uses the same round-trip early return as CollectTappedUUTValue, which skips
                // confirmation.
                if (generalViewModel != null && !generalViewModel.IsCalOneWay && generalViewModel.IsOneWayReverseCalRoundTrip)
                    return;

                IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// AutoReadValue
        /// </summary>
        /// <param name="isTapping">是否颤动点</param>
        /// <param name="isTappedValue">是否为颤动值</param>
        public override void AutoReadValue(bool isTapping, bool isTappedValue)
        {
            // Blocks the calling thread for 200 ms before any reading is taken.
            Thread.Sleep(200);

            IInstrumentRecognizer recognizer = null;
            // A Gen2 reader is looked up by this panel in AutoReaderVmList; otherwise the camera
            // from ScanedCamera is used.
            if (TestProgramViewModel.IsGen2Recognizer)
            {
                var vm = TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (vm != null)
                    recognizer = vm.Reader;
            }
            else
            {
                recognizer = ScanedCamera.CameraInstance;
            }

            if (TestProgramViewModel.IsGen2Recognizer)
            {
                var pGaugeInfo = UUTInfo as DialPressureGaugeInfo;

                // Converts the set point from the profile unit to the gauge unit, so correction
                // works in the gauge's own units. This requires a GeneralTestProgramViewModel.
                double setPoint = (TestProgramViewModel as GeneralTestProgramViewModel).PointUnitTransfer(TestProgramViewModel.CurrentSetPoint.SetPoint, TestProgramViewModel.CalibrationProfile.Range.Unit, pGaugeInfo.Range?.Unit, out bool dummy);
                if (isTapping)
                {
                    // The tapped reading comes after the not-tapped one has already been stored.
                    // The original not-tapped value is kept so that a later adjustment can be
                    // detected.
                    if (isTappedValue)
                    {
                        if (recognizer != null && recognizer.IsStartReading)
                        {
                            double tappedValue = NotTappedUUTValue;
                            double value = RetryWhenAbnormalReading(recognizer);
                            double correctedValue = GetRecognizerCorrectionValue(value, setPoint);
                            double correctedValue1 = NotTappedUUTValue;
                            // May move either reading one step toward the set point when tapped
                            // and not-tapped differ by more than the allowed change.
                            this.ModifyVauleByToleranceOfTapped(ref correctedValue1, ref correctedValue, setPoint);
                            TappedUUTValue = correctedValue;
                            NotTappedUUTValue = correctedValue1;
                            // When correction changed the raw reading, ImageFileName becomes
                            // "raw_corrected", for example "1.02_1"; otherwise it is cleared
                            // before SaveCameraImage runs.
                            if (value != TappedUUTValue)
                            {
                                this.ImageFileName = string.Format("{0}_{1}", value, TappedUUTValue);
                            }
                            else
                            {
                                this.ImageFileName = string.Empty;
                            }
                            TappedUUTValueImageFileID = this.SaveCameraImage(recognizer);

                            // If the adjustment moved the not-tapped value, the image saved for it
                            // earlier is renamed "old_new". The file ID is replaced only when the
                            // rename returns a non-empty ID.
                            if (tappedValue != NotTappedUUTValue)
                            {
                                this.ImageFileName = string.Format("{0}_{1}", tappedValue, NotTappedUUTValue);
                                string notTappedUUTValueImageFileID = this.ChangeCameraImageName(NotTappedUUTValueImageFileID, this.ImageFileName);
                                if (!string.IsNullOrEmpty(notTappedUUTValueImageFileID))
                                {
                                    NotTappedUUTValueImageFileID = notTappedUUTValueImageFileID;
                                }
                            }
                        }
                        else
                        {
                            // With no reading recognizer, the set point stands in as the tapped
                            // reading.
                            TappedUUTValue = (UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                        }

                        // Only the tapped reading confirms the point; the not-tapped branch below
                        // does not set IsConfirmUUTValue.
                        IsConfirmUUTValue = true;
                    }
                    else
                    {
                        // Reads the not-tapped value and corrects it against the converted set
                        // point; ImageFileName follows the same "raw_corrected" rule before the
                        // image is saved.
                        if (recognizer != null && recognizer.IsStartReading)
                        {
                            double value = RetryWhenAbnormalReading(recognizer);
                            NotTappedUUTValue = GetRecognizerCorrectionValue(value, setPoint);
                            if (value != NotTappedUUTValue)
                            {
                                this.ImageFileName = string.Format("{0}_{1}", value, NotTappedUUTValue);
                            }
                            else
                            {
                                this.ImageFileName = string.Empty;
                            }
                            NotTappedUUTValueImageFileID = this.SaveCameraImage(recognizer);
                        }
                        else
                        {
                            NotTappedUUTValue = (UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                        }
                    }
                }
                else
                {
                    // Without a reading recognizer the set point stands in as the gauge value.
                    if (recognizer != null && recognizer.IsStartReading)
                    {
                        // The single non-tapping reading is corrected as above, and its image is
                        // stored in the not-tapped image slot.
                        double value = RetryWhenAbnormalReading(recognizer);
                        UUTValue = GetRecognizerCorrectionValue(value, setPoint);
                        if (value != UUTValue)
                        {
                            this.ImageFileName = string.Format("{0}_{1}", value, UUTValue);
                        }
                        else
                        {
                            this.ImageFileName = string.Empty;
                        }
                        NotTappedUUTValueImageFileID = this.SaveCameraImage(recognizer);
                    }
                    else
                    {
                        UUTValue = (UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                    }
                    IsConfirmUUTValue = true;
                }
            }
            else
            {
                // A first-generation camera supplies ReadingValue directly, with no retry,
                // tolerance check or correction.
                if (recognizer != null && recognizer.IsStartReading)
                {
                    UUTValue = ScanedCamera.ReadingValue;
                    NotTappedUUTValueImageFileID = this.SaveCameraImage(recognizer);
                }
                else
                {
                    UUTValue = (UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                }

                IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// 数据稳定时采集的值 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="imageData"></param>
        /// <param name="isTapping"></param>
        /// <param name="isTappedValue"></param>
        public void CollectValueOnStable(double value, byte[] imageData, bool isTapping, bool isTappedValue)
        {
            // The caller supplies the reading and its image. The current row is addressed as in
            // the other collectors.
            var setPointData = (UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
            // Under DUTTargetingWithFix, the reference is recorded as the set point and the gauge
            // value mirrors the reference offset. Set point 2.0 with reference 2.006 gives a gauge
            // value of 1.994.
            bool isCalMethodBySetPoint = TestProgramViewModel.CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix;
            double setPoint = setPointData.SetPoint;
            double refRealValue = TestProgramViewModel.RealReferencePressure.P;

            double refValue_ = isCalMethodBySetPoint ? setPoint : refRealValue;
            double temUUTValue = setPoint;

            // A reading counts only when the value is not NaN and the image is non-empty.
            // Otherwise the set point is stored as the gauge value, with no reference and no
            // image.
            bool hasReadingValue = !double.IsNaN(value) && (imageData != null && imageData.Length != 0);
            if (hasReadingValue)
            {
                // RefValue always takes the real reference here, even when refValue_ is the set
                // point.
                RefValue = refRealValue;
                ImageFileName = string.Empty;
                temUUTValue = isCalMethodBySetPoint ? setPoint - (refRealValue - setPoint) : value;
            }
            if (isTapping)
            {
                if (isTappedValue)
                {
                    if (hasReadingValue)
                    {
                        TappedRefValue = refValue_;
                        TappedUUTValueImageFileID = SaveCameraImage(imageData);
                    }
                    TappedUUTValue = temUUTValue;
                    IsConfirmUUTValue = true;
                }
                else
                {
                    if (hasReadingValue)
                    {
                        NotTappedRefValue = refValue_;
                        NotTappedUUTValueImageFileID = SaveCameraImage(imageData);
                    }
                    NotTappedUUTValue = temUUTValue;
                }
            }
            else
            {
                if (hasReadingValue)
                {
                    // Without tapping, one reference fills both the tapped and not-tapped slots,
                    // and the image goes to the not-tapped slot.
                    TappedRefValue = NotTappedRefValue = refValue_;
                    NotTappedUUTValueImageFileID = SaveCameraImage(imageData);
                }
                UUTValue = temUUTValue;
                IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// 到目标数据点采集的值 
        /// </summary>
        /// <param name="isTapping"></param>
        /// <param name="isTappedValue"></param>
        public void CollectValueOnNextPoint(bool isTapping, bool isTappedValue)
        {
            // Works only with a Gen2 reader bound to this panel. Otherwise it returns without
            // changing anything, and no point is confirmed.
            IInstrumentRecognizer recognizer = null;
            if (TestProgramViewModel.IsGen2Recognizer)
            {
                var vm = TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (vm != null)
                    recognizer = vm.Reader;
            }

            if (recognizer == null)
                return;

            double setPoint_ = double.NaN;
            // Makes up to three recognition attempts and stops at the first reading that is not
            // NaN.
            for (int i = 0; i < 3; i++)
            {
                setPoint_ = AutoReaderValueOptimizer.GetRecognizeValue(recognizer, UUTInfo, MeterType.DialPressureGauge, true,
                  ReadingModeOfIntelligentRecognizer.Analysis,
                  TestConfiguration.IntegratedTapperProfile.CollectCount);
                if (!double.IsNaN(setPoint_))
                {
                    break;
                }
            }

            bool hasReadingValue = !double.IsNaN(setPoint_);

            // From here on the logic matches CollectValueOnStable, with setPoint_ as the reading
            // and the image taken from the recognizer.
            var setPointData = (UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
            bool isCalMethodBySetPoint = TestProgramViewModel.CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix;
            double setPoint = setPointData.SetPoint;
            double refRealValue = TestProgramViewModel.RealReferencePressure.P;

            double refValue_ = isCalMethodBySetPoint ? setPoint : refRealValue;
            double temUUTValue = setPoint;

            if (hasReadingValue)
            {
                RefValue = refRealValue;
                ImageFileName = string.Empty;
                temUUTValue = isCalMethodBySetPoint ? setPoint - (refRealValue - setPoint) : setPoint_;
            }
            if (isTapping)
            {
                if (isTappedValue)
                {
                    if (hasReadingValue)
                    {
                        TappedRefValue = refValue_;
                        TappedUUTValueImageFileID = SaveCameraImage(recognizer);
                    }
                    TappedUUTValue = temUUTValue;
                    IsConfirmUUTValue = true;
                }
                else
                {
                    if (hasReadingValue)
                    {
                        NotTappedRefValue = refValue_;
                        NotTappedUUTValueImageFileID = SaveCameraImage(recognizer);
                    }
                    NotTappedUUTValue = temUUTValue;
                }
            }
            else
            {
                if (hasReadingValue)
                {
                    TappedRefValue = NotTappedRefValue = refValue_;
                    NotTappedUUTValueImageFileID = SaveCameraImage(recognizer);
                }
                UUTValue = temUUTValue;
                IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// Returns NaN when there is no recognizer or no current set point.
        /// </summary>
        private double RetryWhenAbnormalReading(IInstrumentRecognizer ir)
        {
            if (ir == null || TestProgramViewModel?.CurrentSetPoint == null)
                return double.NaN;

            // The set point stays in profile units here, because IsRecognizerValueWithinTolerance
            // converts it.
            double setPoint = TestProgramViewModel.CurrentSetPoint.SetPoint;

            double value = double.NaN;
            double correctedValue = double.NaN;

            DateTime? prevTimestamp = null;
            int i = 0;
            // Takes up to three results, and every pass uses up one attempt.
            while (i < 3)
            {
                var result = AutoReaderValueOptimizer.GetRecognizeResult(ir, UUTInfo, MeterType.DialPressureGauge, true,
                    ReadingModeOfIntelligentRecognizer.Analysis, TestConfiguration.IntegratedTapperProfile.CollectCount);
                var curTimestamp = new DateTime?(result.TimeStamp);
                // A result whose timestamp is not newer than the previous one is a repeated frame;
                // it is skipped but still counts toward the three attempts, so a stalled frame
                // cannot keep this loop running.
                if (curTimestamp.HasValue && prevTimestamp.HasValue && (curTimestamp.Value <= prevTimestamp.Value))
                {
                    i++;
                    continue;
                }
                else if (curTimestamp.HasValue)
                    prevTimestamp = curTimestamp;

                i++;
                // A NaN result uses up its attempt without replacing the last good value.
                if (double.IsNaN(result.Value))
                    continue;
                value = result.Value;

                double value_ = value;
                // The first counted attempt must fall within 1× tolerance; later attempts are
                // accepted within 5×. The value_ passed by ref may come back corrected.
                int toleranceMultiple = i == 1 ? 1 : 5;
                if (IsRecognizerValueWithinTolerance(ref value_, setPoint, toleranceMultiple))
                {
                    correctedValue = value_;
                    break;
                }
            }

            // Prefers a value accepted by the tolerance check, then the last raw non-NaN value,
            // then NaN. For example, readings outside tolerance, then NaN, then 1.08 outside 5×
            // tolerance return the raw 1.08.
            return !double.IsNaN(correctedValue) ? correctedValue : !double.IsNaN(value) ? value : double.NaN;
        }

        /// <summary>
        /// AutoTapping
        /// </summary>
        public override void AutoTapping()
        {
            // A Gen2 reader taps only if it also implements IIntegratedTapper, using the count,
            // interval and strength from the profile. A legacy camera taps with its own
            // parameters. Nothing happens when neither is available.
            if (TestProgramViewModel.IsGen2Recognizer)
            {
                IInstrumentRecognizer tapper = null;
                var vm = TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (vm != null)
                    tapper = vm.Reader;

                if (tapper != null && tapper is IIntegratedTapper)
                {
                    (tapper as IIntegratedTapper).Tap(TestConfiguration.IntegratedTapperProfile.TappingCount, TestConfiguration.IntegratedTapperProfile.TappingInterval, TestConfiguration.IntegratedTapperProfile.TappingStrength);
                }
            }
            else
            {
                if (this.ScanedCamera != null && this.ScanedCamera.TapperInstance != null)
                    this.ScanedCamera.TapperInstance.Tap(this.ScanedCamera.CameraParameter.TappingCount, this.ScanedCamera.CameraParameter.TappingTime);
            }
        }

        #region 报文相关内容
        /// <summary>
        /// 导入辅助测试项数据
        /// </summary>
        public override void ImportOtherItemTestData()
        {
            // Without other-item data nothing is imported.
            if (OtherItemTestData != null)
            {
                // Builds UUTTestData first if it does not exist yet, so the import always has a
                // target.
                if (UUTTestData == null)
                {
                    // Profile choice, in order: the program's profile; else one rebuilt from the
                    // gauge's stored CalProfileData; else an empty PressureCalibrationProfile.
                    CalibrationProfileBase calibrationProfile = new PressureCalibrationProfile();

                    if (TestProgramViewModel.CalibrationProfile != null)    //new add 兼容表压表
                    {
                        calibrationProfile = TestProgramViewModel.CalibrationProfile;
                    }
                    else
                    {
                        if (UUTInfo.UUT != null && UUTInfo.UUT.CalProfileData != null)
                        {
                            calibrationProfile = CalibrationProfileBase.GetUUTCalibrationProfile(UUTInfo.UUT.CalProfileData);

                            // A rebuilt profile of a derived type gets the environment info, the
                            // current time as its calibration date and the logged-in user as
                            // verifier.
                            if (calibrationProfile.GetType() != typeof(CalibrationProfileBase))  //说明是表压表的新规范
                            {
                                GlobalDAO.GetEnvironmentInfo(calibrationProfile);
                                calibrationProfile.CalibrationDate = DateTime.Now;
                                calibrationProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                            }
                        }
                    }

                    UUTTestData = new JJG52_2013_TestIemData(UUTInfo as DialPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                }
                UUTTestData.ImportOtherItemTestData(OtherItemTestData);
            }
        }
        #endregion


        /// <summary>
        /// Bindable tolerance flags for the not-tapped and tapped indications, each backed by the
        /// public field declared after it.
        /// </summary>
        public bool IsNotTappedIndicationWithinTolerance
        {
            get { return _IsNotTappedIndicationWithinTolerance; }
            set { SetPropertyValue(ref _IsNotTappedIndicationWithinTolerance, value, () => IsNotTappedIndicationWithinTolerance); }
        }
        public bool _IsNotTappedIndicationWithinTolerance;

        public bool IsTappedIndicationWithinTolerance
        {
            get { return _IsTappedIndicationWithinTolerance; }
            set { SetPropertyValue(ref _IsTappedIndicationWithinTolerance, value, () => IsTappedIndicationWithinTolerance); }
        }
        public bool _IsTappedIndicationWithinTolerance;

        /// <summary>
        /// A NaN value or set point is returned unchanged. The set point is used as given, so
        /// callers pass it already in gauge units.
        /// </summary>
        public override double GetRecognizerCorrectionValue(double value, double setPoint)
        {
            if (!double.IsNaN(value) && !double.IsNaN(setPoint))
            {
                var info = UUTInfo as DialPressureGaugeInfo;
                if (info != null)
                {
                    // Tolerance is taken at the set point, with the set point also used as the
                    // reference value.
                    double tolerance = info.GetTolerance(setPoint, setPoint);
                    // A value within tolerance is kept. Outside tolerance it is corrected with a
                    // step of EstimatedAccuracy × Resolution, but only when recognizer estimation
                    // is enabled; otherwise the raw value is returned.
                    if (!IsWithinTolerance(value, setPoint, tolerance))
                    {
                        if (GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.IsEnabled)
                        {
                            value = CalculateCorrectionValue(value, setPoint, GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy * info.Resolution, tolerance);
                        }
                    }
                }
                else
                {
                    // For non-dial gauge info, the base correction is used.
                    value = base.GetRecognizerCorrectionValue(value, setPoint);
                }
            }

            return value;
        }

        public override bool IsRecognizerValueWithinTolerance(ref double value, double setPoint, int toleranceMultiple = 1)
        {
            bool dummy;
            // Converts the set point from the profile unit to the gauge unit first, so callers
            // pass it in profile units.
            setPoint = (TestProgramViewModel as GeneralTestProgramViewModel).PointUnitTransfer(setPoint, TestProgramViewModel.CalibrationProfile.Range.Unit,
                (UUTInfo as DialPressureGaugeInfo)?.Range?.Unit, out dummy);
            // If either value is NaN, the check is skipped and the method returns true.
            bool isTrue = true;
            if (!double.IsNaN(value) && !double.IsNaN(setPoint))
            {
                var info = UUTInfo as DialPressureGaugeInfo;
                if (info != null)
                {
                    double tolerance = info.GetTolerance(setPoint, setPoint);
                    // toleranceMultiple widens the band. After a correction the value is checked
                    // again, and the corrected value is returned through ref even if it is still
                    // outside.
                    isTrue = IsWithinTolerance(value, setPoint, tolerance, toleranceMultiple);
                    if (!isTrue)
                    {
                        if (GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.IsEnabled)
                        {
                            value = CalculateCorrectionValue(value, setPoint, GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy * info.Resolution, tolerance);
                            isTrue = IsWithinTolerance(value, setPoint, tolerance, toleranceMultiple);
                        }
                    }
                }
                else
                {
                    isTrue = base.IsRecognizerValueWithinTolerance(ref value, setPoint, toleranceMultiple);
                }
            }

            return isTrue;
        }

        /// <summary>
        /// 修改颤动校准点的读数
        /// 校验行变化值超出拆线两侧变化值极值时做特殊处理
        /// </summary>
        /// <param name="notTappedValue"></param>
        /// <param name="tappedValue"></param>
        /// <param name="setPoint"></param>
        protected override void ModifyVauleByToleranceOfTapped(ref double notTappedValue, ref double tappedValue, double setPoint)
        {
            // If any input is NaN, both readings are left unchanged.
            if (!double.IsNaN(notTappedValue) && !double.IsNaN(tappedValue) && !double.IsNaN(setPoint))
            {
                var uutTestData = UUTTestData as JJG52_2013_TestIemData;
                var uutInfo = UUTInfo as DialPressureGaugeInfo;
                if (uutTestData != null && uutInfo != null)
                {
                    double mTACD;
                    // The allowed tapping change comes from one of two limits, chosen by
                    // Range.IsWithin90. A limit still NaN triggers
                    // CalculateToleranceOfPressureData before it is read.
                    if (uutInfo.Range.IsWithin90(setPoint))
                    {
                        if (double.IsNaN(uutTestData.ToleranceOfTappedChanges0))
                        {
                            uutTestData.CalculateToleranceOfPressureData();
                        }
                        mTACD = uutTestData.ToleranceOfTappedChanges0;
                    }
                    else
                    {
                        if (double.IsNaN(uutTestData.ToleranceOfTappedChanges90))
                        {
                            uutTestData.CalculateToleranceOfPressureData();
                        }
                        mTACD = uutTestData.ToleranceOfTappedChanges90;
                    }

                    // Nothing changes while the tapped and not-tapped readings differ by no more
                    // than the limit.
                    if (Math.Abs(tappedValue - notTappedValue) > mTACD)
                    {
                        double resolutionEx = uutInfo.Resolution * GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy;
                        var notTappedDiff = Math.Abs(notTappedValue - setPoint);
                        var tappedDiff = Math.Abs(tappedValue - setPoint);
                        // Moves the reading farther from the set point one step toward it, and
                        // keeps the move only if the gap drops below the limit. With set point
                        // 1.0, limit 0.02 and step 0.01, a not-tapped 0.975 against a tapped 1.00
                        // becomes 0.985, a gap of 0.015, which is kept. A not-tapped 0.97 becomes
                        // 0.98, a gap of 0.02, which is not below the limit, so it is discarded.
                        if (notTappedDiff > tappedDiff)
                        {
                            double notTappedValueTemp;
                            if (notTappedValue > setPoint)
                            {
                                notTappedValueTemp = notTappedValue - resolutionEx;
                            }
                            else
                            {
                                notTappedValueTemp = notTappedValue + resolutionEx;
                            }
                            if (Math.Abs(tappedValue - notTappedValueTemp) < mTACD)
                            {
                                notTappedValue = notTappedValueTemp;
                            }
                        }
                        else
                        {
                            double tappedValueTemp;

                            if (tappedValue > setPoint)
                            {
                                tappedValueTemp = tappedValue - resolutionEx;
                            }
                            else
                            {
                                tappedValueTemp = tappedValue + resolutionEx;
                            }
                            if (Math.Abs(tappedValueTemp - notTappedValue) < mTACD)
                            {
                                tappedValue = tappedValueTemp;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Localized message text with ASCII and full-width periods trimmed from both ends, so it
        /// can be embedded mid-sentence.
        /// </summary>
        public string OtherTestMsgOxygenPressureGaugeItem
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIALPRESSUREGAUGE_OTHERTESTMSGOXYGENPRESSUREGAUGEITEM").Trim(new char[] { '.', '。' });
            }
        }
        public string OtherTestMsgTestIndicatorGaugeItem
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIALPRESSUREGAUGE_OTHERTESTMSGTESTINDICATORGAUGEITEM").Trim(new char[] { '.', '。' });
            }
        }
        public string OtherTestMsgDoubleIndicatorItem
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIALPRESSUREGAUGE_OTHERTESTMSGDOUBLEINDICATORITEM").Trim(new char[] { '.', '。' });
            }
        }

        /// <summary>
        /// Only JJG52_2013_TestIemData is unbound; any other test data is ignored.
        /// </summary>
        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            var uutTestData = testDataBase as JJG52_2013_TestIemData;
            if (uutTestData != null)
            {
                uutTestData.UnBindingTestItemStatus();
            }
        }
    }
}
