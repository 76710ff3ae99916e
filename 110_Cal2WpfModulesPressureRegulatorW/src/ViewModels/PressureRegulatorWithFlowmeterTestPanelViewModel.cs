/*
 * Drives the calibration panel for a pressure regulator with flowmeter. The panel's test data
 * holds four sections, High, Low, Flowmeter1 and Flowmeter2; the program view model's CurrentCal
 * picks the section for collecting and reading values, and CurrentDataTabIndex picks the section
 * for hand-edited set points. Readings reach NotTappedUUTValue, TappedUUTValue and UUTValue from
 * typed text, the dial control, the camera, or from the set point and reference pressure, and most
 * paths end by setting IsConfirmUUTValue. InitializeTestData must run before the collect and read
 * methods, because they cast UUTTestData to the four-section type and index into its set points.
 * EditUUTInfo stores a snapshot of the UUT info, and IsIndictorInfoChange later compares the
 * current info against it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.ViewModels
{
    /// <summary>
    /// 压力调节器含流量计校准界面的逻辑处理类
    /// </summary>
    public class PressureRegulatorWithFlowmeterTestPanelViewModel : UUTTestPanelViewModelBase
    {
        #region  变量声明
        /// <summary>
        /// 非高压数据页首次触发调零点状态修改时仅做初始化标记
        /// </summary>
        private bool _TabItem2Init;

        #region 数据页索引变量
        /// <summary>
        /// 当前测试数据Tabcontrol索引 0-- High; 1--Low; 2--Flowmeter1; 3--Flowmeter2
        /// </summary>
        private int _CurrentDataTabIndex;
        #endregion

        #region TappedUUTValue/NotTappedUUTValue相关属性变量
        #region IsNotTappedIndicationWithinTolerance
        /// <summary>
        /// 未施敲示值误差点合格与否指示
        /// </summary>
        public bool _IsNotTappedIndicationWithinTolerance;
        #endregion

        #region IsTappedIndicationWithinTolerance
        /// <summary>
        /// 施敲后示值误差点合格与否指示
        /// </summary>
        public bool _IsTappedIndicationWithinTolerance;
        #endregion
        #endregion

        #region 提示信息变量
        /// <summary>
        /// 氧表检定时额外的测试项
        /// </summary>
        public string _OtherTestMsgOxygenPressureGaugeItem;

        /// <summary>
        /// 表检远传装置时附加额外的测试项
        /// </summary>
        public string _OtherTestMsgTestIndicatorGaugeItem;

        /// <summary>
        /// 双针氧表
        /// </summary>
        public string _OtherTestMsgDoubleIndicatorItem;
        #endregion

        #region IDelegateCommand

        /// <summary>
        /// 未施敲UUT实测值获取命令
        /// </summary>
        public IDelegateCommand CollectNotTappedUUTValueCommand { get; private set; }

        /// <summary>
        /// 施敲UUT实测值获取命令
        /// </summary>
        public IDelegateCommand CollectTappedUUTValueCommand { get; private set; }

        /// <summary>
        /// 校准数据文本框失去焦点触发命令
        /// </summary>
        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }

        /// <summary>
        /// 校准数据文本框双击获取焦点触发命令
        /// </summary>
        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }

        /// <summary>
        /// 校准数据文本框失去键盘焦点触发命令
        /// </summary>
        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }

        /// <summary>
        /// 校准数据文本框鼠标离开 不可获得输入焦点
        /// </summary>
        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }

        /// <summary>
        /// 未施敲UUT实测值失去焦点命令
        /// </summary>
        public IDelegateCommand NotTappedUUTValueLostFocusCommand { get; private set; }

        /// <summary>
        /// 测试项1“调零点示值 是/否 通过” val改变触发命令
        /// </summary>
        public IDelegateCommand TestItemOfIsPassZeroErrorChangedCommand { get; private set; }

        /// <summary>
        /// 调零点示值从是到否手动修改调零点操作命令
        /// </summary>
        public IDelegateCommand NewZeroCalibrationStateManualChangeCommand { get; private set; }
        #endregion

        #region CurrentDataTabIndex
        /// <summary>
        /// 当前测试数据Tab页索引
        /// </summary>
        public int CurrentDataTabIndex
        {
            get { return _CurrentDataTabIndex; }
            set
            {
                // CalibrationDataLostFocus reads this index to decide which of the four test data
                // sections gets an edited set point, so it must match the tab the user is editing.
                SetPropertyValue<int>(ref _CurrentDataTabIndex, value, () => CurrentDataTabIndex);
            }
        }

        /// <summary>
        /// Shows the data tab of the pressure gauge under test: Low (1) while the low stage is
        /// calibrated, otherwise High (0).
        /// </summary>
        public void SetPressureSelectedIndex()
        {
            // If TestProgramViewModel is not a GeneralTestProgramViewModel, the null-conditional
            // yields null, which is not Low, so the High tab (0) is shown.
            CurrentDataTabIndex = (TestProgramViewModel as GeneralTestProgramViewModel)?.CurrentCal == CalibrationType.Low ? 1 : 0;
        }
        #endregion
        /// <summary>
        /// 实际点数据输入项的背景
        /// </summary>
        private Brush _BackgroundTappedUUTValue = Brushes.White;

        #endregion 变量声明

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uutInfo">为校准参数传递的UUT信息</param>
        /// <param name="testConfig">校准项配置</param>
        /// <param name="ptpViewModel">测试器ViewModel基类</param>
        public PressureRegulatorWithFlowmeterTestPanelViewModel
            (UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // Each command forwards to a private handler below; the DelegateCommand<Object> ones
            // receive the view's command parameter, which is a TextBox, a set point or a test data
            // section depending on the handler.
            CollectNotTappedUUTValueCommand = new DelegateCommand(CollectNotTappedUUTValue);
            CollectTappedUUTValueCommand = new DelegateCommand(CollectTappedUUTValue);
            CalibrationDataLostFocusCommand = new DelegateCommand<Object>(CalibrationDataLostFocus);
            CalibrationDataDoubleClickCommand = new DelegateCommand<Object>(CalibrationDataDoubleClick);
            CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<Object>(CalibrationDataLostKeyBoardFocus);
            CalibrationDataMouseLeaveCommand = new DelegateCommand<Object>(CalibrationDataMouseLeave);
            NotTappedUUTValueLostFocusCommand = new DelegateCommand(NotTappedUUTValueLostFocus);
            // TestItemOfIsPassZeroErrorChanged has an empty body, so this command currently does
            // nothing when invoked.
            TestItemOfIsPassZeroErrorChangedCommand = new DelegateCommand(TestItemOfIsPassZeroErrorChanged);
            NewZeroCalibrationStateManualChangeCommand = new DelegateCommand<Object>(ZeroCalibrationStateManualChange);
        }

        #endregion 构造函数

        #region TextBox的MouseLeave事件命令

        /// <summary>
        /// TextBox的MouseLeave事件命令
        /// </summary>
        /// <param name="obj"></param>
        private void CalibrationDataMouseLeave(Object obj)
        {
            // Together with the double-click and lost-keyboard-focus handlers, this forms a small
            // state cycle. Double-click makes the box editable, and on mouse leave it then becomes
            // focusable. Losing keyboard focus makes it read-only and unfocusable again, so only
            // another double-click reopens it.
            if (obj is TextBox)
            {
                TextBox txtBox = obj as TextBox;
                // Focusable becomes the inverse of IsReadOnly: a box left read-only by the
                // lost-focus handler can no longer take focus from clicks or tabbing.
                txtBox.Focusable = txtBox.IsReadOnly ? false : true;
            }
        }

        #endregion

        #region TextBox的LostKeyBoardFocus事件命令

        /// <summary>
        /// TextBox的LostKeyBoardFocus事件命令
        /// </summary>
        /// <param name="obj"></param>
        private void CalibrationDataLostKeyBoardFocus(Object obj)
        {
            if (obj is TextBox)
            {
                TextBox txtBox = obj as TextBox;
                // Alpha 0 makes the background fully transparent, so the read-only value blends
                // into the grid; the double-click handler restores an opaque white.
                txtBox.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                txtBox.TextAlignment = TextAlignment.Center;
                txtBox.IsReadOnly = true;
                txtBox.Focusable = false;
            }
        }

        #endregion TextBox的LostKeyBoardFocus事件命令

        #region TextBox的DoubleClick命令

        /// <summary>
        /// TextBox的DoubleClick命令
        /// </summary>
        /// <param name="obj"></param>
        private void CalibrationDataDoubleClick(Object obj)
        {
            if (obj is TextBox)
            {
                TextBox txtBox = obj as TextBox;
                // Opaque white, left alignment and SelectAll together mark the box as editable and
                // let typing replace the whole old value.
                txtBox.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                txtBox.TextAlignment = TextAlignment.Left;
                txtBox.IsReadOnly = false;
                txtBox.SelectAll();
            }
        }

        #endregion 点击响应

        #region 点击文本框实测值数据录入项失去焦点命令

        /// <summary>
        /// 点击文本框实测值数据录入项失去焦点命令
        /// </summary>
        /// <param name="sender"></param>
        private void CalibrationDataLostFocus(Object sender)
        {
            // The sender is the bound set point row, not the TextBox; any other parameter type is
            // ignored.
            RoundTripPressureRegulatorWithFlowmeterSetPointData curSetPoint =
                sender as RoundTripPressureRegulatorWithFlowmeterSetPointData;
            if (curSetPoint != null)
            {
                JJF1328_2011_WithFlowmeter_TestData testData = UUTTestData as JJF1328_2011_WithFlowmeter_TestData;
                // The work runs through DispatcherInvoke, so AssignmentData and the following
                // Calculate run as one step for the chosen section.
                DispatcherInvoke(() =>
                {
                    // Index 0 is High, 1 Low, 2 Flowmeter1 and 3 Flowmeter2; any other index
                    // leaves every section unchanged.
                    switch (CurrentDataTabIndex)
                    {
                        case 0:
                            testData.HighTestData.AssignmentData(curSetPoint);
                            testData.HighTestData.Calculate();
                            break;
                        case 1:
                            testData.LowTestData.AssignmentData(curSetPoint);
                            testData.LowTestData.Calculate();
                            break;
                        case 2:
                            testData.Flowmeter1TestData.AssignmentData(curSetPoint);
                            testData.Flowmeter1TestData.Calculate();
                            break;
                        case 3:
                            testData.Flowmeter2TestData.AssignmentData(curSetPoint);
                            testData.Flowmeter2TestData.Calculate();
                            break;
                    }
                });
            }
        }

        #endregion 点击文本框实测值数据录入项失去焦点命令

        #region 未施敲UUT实测值数据录入项失去焦点命令

        /// <summary>
        /// 未施敲UUT实测值数据录入项失去焦点命令
        /// </summary>
        private void NotTappedUUTValueLostFocus()
        {
            // The tapped reading starts as a copy of the not-tapped reading, so when no separate
            // tapped value is entered, both hold the same number.
            TappedUUTValue = NotTappedUUTValue;
        }

        #endregion 未施敲UUT实测值数据录入项失去焦点命令

        #region 实际点数据输入项的背景

        /// <summary>
        /// 实际点数据输入项的背景
        /// </summary>
        public Brush BackgroundTappedUUTValue
        {
            get { return _BackgroundTappedUUTValue; }
            set
            {
                SetPropertyValue<Brush>(ref _BackgroundTappedUUTValue, value, () => BackgroundTappedUUTValue);
            }
        }

        #endregion 实际点数据输入项的背景

        #region 初始化UUT校准测试数据
        /// <summary>
        /// 初始化UUT校准测试数据
        /// </summary>
        public override void InitializeTestData()
        {
            // Without a calibration profile, nothing is built and UUTTestData keeps its previous
            // value.
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                var pGaugeInfo = UUTInfo as PressureRegulatorWithFlowmeterInfo;
                // The method works on the result of Clone() rather than on the program's profile,
                // so the density default set below is written to that result.
                var calibrationProfile = TestProgramViewModel.CalibrationProfile?.Clone() as PressureRegulatorWithFlowmeterCalibrationProfile;
                // When no medium density is chosen, the first entry of the global density list is
                // used; First() throws if that list is empty.
                if (calibrationProfile.SMDensity == null)
                    calibrationProfile.SMDensity = GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.MediumDensityList.First();
                var info = UUTInfo as PressureRegulatorWithFlowmeterInfo;
                // Only configuration items whose ServiceCondition equals the UUT's
                // ServiceCondition are passed on, so a mismatch gives the test data an empty item
                // set.
                var calibrationItems = new System.Collections.ObjectModel.ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>
                    (TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where((t) =>
                    {
                        return t.ServiceCondition == pGaugeInfo.ServiceCondition;
                    }));
                // The test data is built from the UUT info, the adjusted profile and the global
                // accuracy setting, then given the filtered items; the collect and read methods
                // below depend on this object.
                UUTTestData = new JJF1328_2011_WithFlowmeter_TestData(info, calibrationProfile, GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy);
                UUTTestData.InitialCalibrationItems(calibrationItems);
            }
        }

        /// <summary>
        /// 在UUT校准过程中，数据的处理方法,适用于动态测试项
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
        }
        #endregion 初始化UUT校准测试数据

        #region 登录UUT信息对话框
        /// <summary>
        /// 登记“待校样机信息”
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // The current UUT info is rebuilt from its BuildInfo output, and that result is
            // rebuilt once more into _tempUUTBaseInfo. This field is the baseline
            // IsIndictorInfoChange compares against later.
            var info = UUTBaseInfo.LoadUUTInfo(base.UUTInfo.BuildInfo()) as PressureRegulatorWithFlowmeterInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(info.BuildInfo());
            // The editor works on a UUT converted from the baseline, so changes made in the dialog
            // reach UUTInfo only through the OK branch below.
            var tempInfo = (_tempUUTBaseInfo as PressureRegulatorWithFlowmeterInfo).ConvertToUUT();
            // The existing calibration profile data is carried over so that editing UUT details
            // does not drop it.
            if (UUTInfo.UUT != null) tempInfo.CalProfileData = UUTInfo.UUT.CalProfileData;
            var editVM = new EditUUTViewModel(tempInfo, null, base.TestConfiguration.Configuration, TestProgramViewModel.IsRecognizedDutInfo)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false,
                IsSaveToDatabase = !TestProgramViewModel.IsGen2Recognizer || !TestProgramViewModel.IsRecognizingMultipleDutInfo
            };
            //此处逻辑不要更改
            var editWin = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editVM, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
            // On cancel, or when no window is returned, dialogResult keeps the value the caller
            // passed in and UUTInfo is left as it was.
            if (editWin != null && editWin.Value == true)
            {
                dialogResult = true;

                // The edited UUT is turned back into typed info; if it is not a pressure regulator
                // with flowmeter, the cast gives null and the edit is not applied, although
                // dialogResult is already true.
                var temp = UUTBaseInfo.CreateInstance(tempInfo) as PressureRegulatorWithFlowmeterInfo;
                if (temp != null)
                {
                    UUTInfo = temp;
                    // The base class runs only after UUTInfo has been replaced, so it sees the
                    // edited info.
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }
        #endregion 登录UUT信息对话框

        #region “调零点示值是否通过val” 改变处理方法

        /// <summary>
        /// “调零点示值是否通过val” 改变处理方法
        /// </summary>
        private void TestItemOfIsPassZeroErrorChanged()
        {
        }
        #endregion

        #region 判断UUT信息是否改变重写方法
        /// <summary>
        /// 判断UUT信息是否改变重写方法
        /// </summary>
        /// <returns>bool</returns>
        public override bool IsIndictorInfoChange()
        {
            // The baseline is the snapshot stored by EditUUTInfo; the current info is rebuilt the
            // same way, via BuildInfo and LoadUUTInfo, so both sides are compared in the same
            // form.
            PressureRegulatorWithFlowmeterInfo uutInfo = _tempUUTBaseInfo as PressureRegulatorWithFlowmeterInfo;
            PressureRegulatorWithFlowmeterInfo info = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PressureRegulatorWithFlowmeterInfo;
            // Every check below runs even after a difference is found. Any single mismatch in
            // type, either range, accuracy, resolution, or either flowmeter's signal bounds and
            // tolerance settings makes the result true.
            Boolean isChange = false;

            if (uutInfo.SensorType.TypeID != info.SensorType.TypeID)
                isChange = true;
            if (uutInfo.Range != info.Range)
                isChange = true;
            if (uutInfo.Range2 != info.Range2)
                isChange = true;
            if (uutInfo.Accuracy != info.Accuracy)
                isChange = true;
            if (uutInfo.Accuracy2 != info.Accuracy2)
                isChange = true;
            if (uutInfo.Resolution != info.Resolution)
                isChange = true;
            if (uutInfo.Resolution2 != info.Resolution2)
                isChange = true;
            // Signal bounds are nullable, so two nulls compare equal, while a null against a
            // number counts as a change.
            double? v1 = uutInfo.ExtendInfo.Flowmeter1Info.InputSignalL;
            double? v2 = info.ExtendInfo.Flowmeter1Info.InputSignalL;
            if (v1 != v2)
                isChange = true;
            v1 = info.ExtendInfo.Flowmeter1Info.InputSignalU;
            v2 = uutInfo.ExtendInfo.Flowmeter1Info.InputSignalU;
            if (v1 != v2)
                isChange = true;
            if (uutInfo.ExtendInfo.Flowmeter1Info.SelectedToleranceType != info.ExtendInfo.Flowmeter1Info.SelectedToleranceType)
                isChange = true;
            if (uutInfo.ExtendInfo.Flowmeter1Info.ToleranceLevelSelectedItem != info.ExtendInfo.Flowmeter1Info.ToleranceLevelSelectedItem)
                isChange = true;

            v1 = uutInfo.ExtendInfo.Flowmeter2Info.InputSignalL;
            v2 = info.ExtendInfo.Flowmeter2Info.InputSignalL;
            if (v1 != v2)
                isChange = true;
            v1 = info.ExtendInfo.Flowmeter2Info.InputSignalU;
            v2 = uutInfo.ExtendInfo.Flowmeter2Info.InputSignalU;
            if (v1 != v2)
                isChange = true;
            if (uutInfo.ExtendInfo.Flowmeter2Info.SelectedToleranceType != info.ExtendInfo.Flowmeter2Info.SelectedToleranceType)
                isChange = true;
            if (uutInfo.ExtendInfo.Flowmeter2Info.ToleranceLevelSelectedItem != info.ExtendInfo.Flowmeter2Info.ToleranceLevelSelectedItem)
                isChange = true;

            // A result of false means every listed field matched, including both flowmeters'
            // settings.
            return isChange;
        }
        #endregion

        #region 重写UUT数据格式方法
        public override void SetUUTDataFormat()
        {
            // The display resolution is the UUT resolution scaled by the estimation factor and
            // rounded to 7 places; for example, a resolution of 0.1 with a factor of 0.1 gives
            // 0.01.
            double reduceFactor = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy;
            var uutInfo = UUTInfo as PressureRegulatorWithFlowmeterInfo;
            // Rounding to 7 places keeps the result within the format table below, which covers 0
            // to 7 decimals.
            double resolution = Math.Round(uutInfo.Resolution * reduceFactor, 7);
            int decimalBits = DecimalDigitsRound.GetDataDigits(resolution);
            // The digit count indexes this table directly; for example, 2 digits selects "0.00".
            string[] formats = { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            // The step interval drops the leading zero, so a rounded "0.01" becomes ".01"; a value
            // of 1 or more has no "0." and is left unchanged.
            UUTDataInputInterval = DecimalDigitsRound.Round(resolution, decimalBits).Replace("0.", ".");
            UUTDataInputFormat = formats[decimalBits];
        }
        #endregion

        #region  指针盘进入焦点时传入的消息
        public override DialControlGotFocusMessage CreateDialControlGotFocusMessage()
        {
            // The range, resolution, tolerance, set point and stop-pin fields are filled only for
            // the High or Low stage; for flowmeter stages, or when the program view model is not a
            // GeneralTestProgramViewModel, they keep the message's defaults.
            var message = new DialControlGotFocusMessage();
            var info = UUTInfo as PressureRegulatorWithFlowmeterInfo;
            double curSetPointValue = this.TestProgramViewModel.DialControlSetPoint;
            var gpvm = TestProgramViewModel as GeneralTestProgramViewModel;
            if (gpvm != null)
            {
                // The High stage uses the primary range, resolution and stop pin; the Low branch
                // uses the secondary ones (Range2, Resolution2, StopPin2).
                if (gpvm.CurrentCal == CalibrationType.High)
                {
                    message.RangeStart = info.Range.Down.P;
                    message.RangeEnd = info.Range.Up.P;
                    // The dial resolution is scaled by the dial pressure gauge estimation factor,
                    // while the set point below is rounded with the regulator's own factor.
                    message.Resolution = Math.Round(info.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7);
                    message.Tolerance = info.GetInnerDeviceTolerance(true, true);
                    // The set point is rounded to the UUT resolution, so the dial shows it at the
                    // same granularity as a reading.
                    message.SetPoint = DecimalDigitsRound.RoundDoubleDataByResolution(curSetPointValue, info.Resolution, GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy);
                    message.Shotpin = info.StopPin;
                }
                else if (gpvm.CurrentCal == CalibrationType.Low)
                {
                    // This mirrors the High branch, with the secondary range, resolution and stop
                    // pin, and the tolerance requested with false as its second argument.
                    message.RangeStart =info.Range2.Down.P;
                    message.RangeEnd = info.Range2.Up.P;
                    message.Resolution = Math.Round(info.Resolution2 * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7);
                    message.Tolerance = info.GetInnerDeviceTolerance(true, false);
                    message.SetPoint = DecimalDigitsRound.RoundDoubleDataByResolution(curSetPointValue, info.Resolution2, GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy);
                    message.Shotpin = info.StopPin2;
                }
            }
            // The live pressure is always included, even when no stage branch ran.
            message.CurrentPressureValue = CurrentPressureValue;
            return message;
        }
        #endregion

        #region 清空 NumericUpDown的背景方法重写
        public override void ClearNumericUpDownBackground()
        {
            // The tapped box is reset here, then the base class resets the boxes it manages.
            this.BackgroundTappedUUTValue = Brushes.White;
            base.ClearNumericUpDownBackground();
        }
        #endregion

        #region 设置 NumericUpDown的背景方法重写
        public override void SetNumericUpDownBackground(Int32 index)
        {
            // Only index 1, the tapped reading, gets the highlight; every other index clears the
            // tapped box's highlight before the base class handles the index.
            if (index == 1)
            {
                this.BackgroundTappedUUTValue = Brushes.DarkSeaGreen;
            }
            else
                this.BackgroundTappedUUTValue = Brushes.White;
            base.SetNumericUpDownBackground(index);
        }
        #endregion

        #region 根据值类型设置压力测试数值
        /// <summary>
        /// 根据值类型设置压力测试数值
        /// </summary>
        /// <param name="index">值类型索引</param>
        /// <param name="value">值类型大小</param>
        public override void SetNumericUpDownValue(Int32 index, Double value)
        {
            // Index 0 is not-tapped, 1 tapped and 2 the plain UUT value; any other index is
            // ignored.
            if (index == 0)
            {
                this.NotTappedUUTValue = value;
                // A not-tapped value is mirrored into the tapped value, in the same way as
                // NotTappedUUTValueLostFocus.
                TappedUUTValue = NotTappedUUTValue;
            }
            else if (index == 1)
            {
                this.TappedUUTValue = value;
            }
            else if (index == 2)
            {
                this.UUTValue = value;
            }
        }
        #endregion

        #region 获取被测设备测试点数值
        /// <summary>
        /// 获取被测设备测试点数值
        /// </summary>
        public void CollectNotTappedUUTValue()
        {
            // Only the High and Low stages are handled; flowmeter stages, or a program view model
            // of another type, return without changing anything.
            var gpvm = TestProgramViewModel as GeneralTestProgramViewModel;
            if (gpvm != null)
            {
                InnerDevice_PressureGauge_TestData curTestData = null;
                if (gpvm.CurrentCal == CalibrationType.High)
                {
                    curTestData = (UUTTestData as JJF1328_2011_WithFlowmeter_TestData).HighTestData;
                }
                else if (gpvm.CurrentCal == CalibrationType.Low)
                    curTestData = (UUTTestData as JJF1328_2011_WithFlowmeter_TestData).LowTestData;
                else
                    return;
                // PointIndex selects the set point and CycleIndex is 1-based, hence the minus one;
                // a CycleIndex of 0 would index -1.
                var curSetPoint = curTestData.SetPointResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
                //存在测试器值，自动填充UUT值，并触发其他UUT依赖存在的情况（如果是施敲，RealNotTappedUUTValue).
                var refReferencePressureBySPG = TestProgramViewModel.RealReferencePressure.P - curSetPoint.SetPoint;
                // Typed text wins. If it parses, it is stored and reformatted to the UUT's decimal
                // digits; if it does not parse, both the value and the text are left as they were.
                if (!String.IsNullOrEmpty(NotTappedUUTValueString))
                {
                    Double jj = 0;
                    if (Double.TryParse(NotTappedUUTValueString, out jj))
                    {
                        NotTappedUUTValue = jj;
                        NotTappedUUTValueString = DecimalDigitsRound.Round(jj, curTestData.UUTDecimalDigits);
                    }
                }
                else
                {
                    // With no text, the reading is mirrored around the set point: value = 2 × set
                    // point − reference. For example, with a set point of 10 and a reference of
                    // 10.2, the difference is 0.2 and the value is 9.8.
                    NotTappedUUTValue = curSetPoint.SetPoint - refReferencePressureBySPG;
                    NotTappedUUTValueString = DecimalDigitsRound.Round(NotTappedUUTValue, curTestData.UUTDecimalDigits);
                }
            }
        }
        #endregion

        #region 获取被测设备测试点数值
        /// <summary>
        /// 获取被测设备测试点数值
        /// </summary>
        public void CollectTappedUUTValue()
        {
            var gpvm = TestProgramViewModel as GeneralTestProgramViewModel;
            if (gpvm != null)
            {
                InnerDevice_PressureGauge_TestData curTestData = null;
                if (gpvm.CurrentCal == CalibrationType.High)
                {
                    curTestData = (UUTTestData as JJF1328_2011_WithFlowmeter_TestData).HighTestData;
                }
                else if (gpvm.CurrentCal == CalibrationType.Low)
                    curTestData = (UUTTestData as JJF1328_2011_WithFlowmeter_TestData).LowTestData;
                else
                    return;
                // The set point is chosen in the same way as in CollectNotTappedUUTValue, with the
                // same 1-based cycle index.
                var curSetPoint = curTestData.SetPointResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
                //存在测试器值，自动填充UUT值，并触发其他UUT依赖存在的情况（如果是施敲，RealNotTappedUUTValue）
                var refReferencePressureBySPG = TestProgramViewModel.RealReferencePressure.P - curSetPoint.SetPoint;
                // This flag records whether a tapped value was actually stored; an unparsable text
                // leaves it false, so nothing is confirmed.
                bool doRaising = false;
                if (!String.IsNullOrEmpty(TappedUUTValueString))
                {
                    Double jj = 0;
                    if (Double.TryParse(TappedUUTValueString, out jj))
                    {
                        TappedUUTValue = jj;
                        TappedUUTValueString = DecimalDigitsRound.Round(jj, curTestData.UUTDecimalDigits);
                        doRaising = true;
                    }
                }
                else
                {
                    TappedUUTValue = curSetPoint.SetPoint - refReferencePressureBySPG;
                    TappedUUTValueString = DecimalDigitsRound.Round(TappedUUTValue, curTestData.UUTDecimalDigits);
                    doRaising = true;
                }
                // In tapping mode the not-tapped reading is collected in the same step, which
                // fills or reformats it from its own text or from the set point.
                if (TestProgramViewModel.CalibrationProfile.IsTapping)
                {
                    CollectNotTappedUUTValue();
                }
                if (doRaising)
                {
                    // Without tapping there is only one reading per point, so the tapped value and
                    // its text also become the UUT value.
                    if (!TestProgramViewModel.CalibrationProfile.IsTapping)
                    {
                        UUTValue = TappedUUTValue;
                        UUTValueString = TappedUUTValueString;
                    }
                    var gptpvm = TestProgramViewModel as GeneralTestProgramViewModel;
                    // This return happens after the values above are stored, so those values
                    // remain but IsConfirmUUTValue is not set.
                    if (gptpvm != null && !gptpvm.IsCalOneWay && gptpvm.IsOneWayReverseCalRoundTrip) return;//单向反向校准不触发此处
                    IsConfirmUUTValue = true;
                }
            }
        }
        #endregion
        /// <summary>
        /// 获取被测设备测试点数值
        /// </summary>
        public void CollectFlowmeterUUTValue()
        {
            // Unlike the pressure collectors, no reading is assigned here; the method only checks
            // the stage and confirms the current UUT value.
            var gpvm = TestProgramViewModel as GeneralTestProgramViewModel;
            if (gpvm != null)
            {
                InnerDevice_Flowmeter_TestData curTestData = null;
                if (gpvm.CurrentCal == CalibrationType.Flowmeter1)
                {
                    curTestData = (UUTTestData as JJF1328_2011_WithFlowmeter_TestData).Flowmeter1TestData;
                }
                else if (gpvm.CurrentCal == CalibrationType.Flowmeter2)
                    curTestData = (UUTTestData as JJF1328_2011_WithFlowmeter_TestData).Flowmeter2TestData;
                // A stage other than Flowmeter1 or Flowmeter2 leaves curTestData null, and the
                // method returns without confirming.
                if (curTestData == null) return;
                // The set point lookup uses the same point index and 1-based cycle index as the
                // pressure stages and would fail in the same way on a bad index.
                var curSetPoint = curTestData.SetPointResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
                var refReferencePressureBySPG = gpvm.RealReferenceFlow.Value - curSetPoint.SetPoint;
                var gptpvm = TestProgramViewModel as GeneralTestProgramViewModel;
                // The return uses the same test as in CollectTappedUUTValue: a round trip that is
                // not one-way but is flagged as one-way reverse returns before confirming.
                if (gptpvm != null && !gptpvm.IsCalOneWay && gptpvm.IsOneWayReverseCalRoundTrip) return;//单向反向校准不触发此处
                IsConfirmUUTValue = true;
            }
        }

        #region 实现通过摄像头获取UUT值的方法
        /// <summary>
        /// 实现通过摄像头获取UUT值的方法
        /// </summary>
        /// <param name="isTapping">isTapping</param>
        /// <param name="isTappedValue">isTappedValue</param>
        public override void AutoReadValue(Boolean isTapping, Boolean isTappedValue)
        {
            // Sleep(200) blocks the calling thread for 200 ms before the camera value is read.
            System.Threading.Thread.Sleep(200);
            var gpvm = TestProgramViewModel as GeneralTestProgramViewModel;
            if (gpvm != null)
            {
                InnerDevice_PressureGauge_TestData calTestData = null;
                if (gpvm.CurrentCal == CalibrationType.High)
                {
                    calTestData = (UUTTestData as JJF1328_2011_WithFlowmeter_TestData).HighTestData;
                }
                else if (gpvm.CurrentCal == CalibrationType.Low)
                    calTestData = (UUTTestData as JJF1328_2011_WithFlowmeter_TestData).LowTestData;
                // The method returns only when there is no High or Low test data and no camera is
                // reading; with an active camera it goes on even without test data.
                if (calTestData == null && (ScanedCamera == null || !ScanedCamera.IsStartRreading))
                    return;
                // Three cases follow. Tapping with a tapped reading sets TappedUUTValue and
                // confirms. Tapping with a not-tapped reading sets NotTappedUUTValue without
                // confirming. Without tapping it sets UUTValue and confirms.
                if (isTapping)
                {
                    if (isTappedValue)
                    {
                        // The camera reading is used when the camera has started reading;
                        // otherwise the set point itself stands in as the reading, which gives a
                        // zero error.
                        if (ScanedCamera != null && ScanedCamera.IsStartRreading)
                            TappedUUTValue = ScanedCamera.ReadingValue;
                        else
                            TappedUUTValue = calTestData.SetPointResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                        IsConfirmUUTValue = true;
                    }
                    else
                    {
                        // The not-tapped reading follows the same camera-or-set-point rule but
                        // does not set IsConfirmUUTValue, so the step waits for the tapped
                        // reading.
                        if (ScanedCamera != null && ScanedCamera.IsStartRreading)
                            NotTappedUUTValue = ScanedCamera.ReadingValue;
                        else
                            NotTappedUUTValue =
                                    calTestData.SetPointResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                    }
                }

                else
                {
                    // This branch, without tapping, fills UUTValue by the same rule.
                    if (ScanedCamera != null && ScanedCamera.IsStartRreading)
                        UUTValue = ScanedCamera.ReadingValue;
                    else
                        UUTValue = calTestData.SetPointResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                    IsConfirmUUTValue = true;
                }

            }
        }
        #endregion

        #region 根据系统参数设置待校样机基准值的“小数位数”方法
        public override void SetReferenceDecimalDigitsOfTestData()
        {
            // The digits are set only for the four-section test data and only when the global
            // rounding method is MatchTheDigitCountOfTheReference; otherwise the existing digits
            // stay.
            if (UUTTestData is JJF1328_2011_WithFlowmeter_TestData testData)
            {
                var vm = TestProgramViewModel as GeneralTestProgramViewModel;
                // If the program view model is not a GeneralTestProgramViewModel, no digits are
                // changed.
                if (vm != null && GlobalParam.Instance.PressureRegulatorWithFlowmeter.ReferenceValueRoundMehtod == ReferenceValueRoundingMethod.MatchTheDigitCountOfTheReference)
                {
                    if (testData.HighTestData != null)
                    {
                        testData.HighTestData.ReferenceDecimalDigits = vm.PressureReferenceDigitDecimals;
                    }
                    if (testData.LowTestData != null)
                    {
                        var uutInfo = testData.UUTInfo as PressureRegulatorWithFlowmeterInfo;
                        if (uutInfo != null && uutInfo.Range != null && uutInfo.Range2 != null)
                        {
                            // With the same unit on both ranges, the Low stage takes the reference
                            // decimals unchanged.
                            if (uutInfo.Range.Unit == uutInfo.Range2.Unit)
                                testData.LowTestData.ReferenceDecimalDigits = vm.PressureReferenceDigitDecimals;
                            else
                            {
                                // With different units, the decimal count plus the integer digits
                                // of the High upper limit gives the total digit count; for
                                // example, 3 decimals and an upper limit of 160 give 3 + 3 = 6.
                                var digits = vm.PressureReferenceDigitDecimals + GetIntegerPartDigitCount(uutInfo.Range.Up.P);
                                var digits2 = uutInfo.Range2.GetRoundDigits(digits);
                                // Range2 converts that total into decimals for its own unit, and a
                                // negative result is raised to 0.
                                testData.LowTestData.ReferenceDecimalDigits = digits2 < 0 ? 0 : digits2;
                            }
                        }

                    }
                }
            }
        }

        private Int32 GetIntegerPartDigitCount(Double value)
        {
            // NaN and infinity have no integer part and count as 0 digits.
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return 0;
            }
            var truncatedValue = Math.Truncate(value); // 舍弃小数部分

            // Values whose integer part is 0 count as one digit, such as 0.7 or -0.5; this also
            // avoids Log10 of 0.
            if (truncatedValue >= -1 && truncatedValue < 1)
            {
                return 1;
            }

            var absoluteValue = Math.Abs(truncatedValue);
            // The sign is dropped, and floor(log10) + 1 counts the digits; for example, 123.4
            // truncates to 123, log10 gives about 2.09, so the result is 3, and -250 also gives 3.
            return (int)Math.Floor(Math.Log10(absoluteValue)) + 1;
        }
        #endregion

        #region 施敲操作方法
        public override void AutoTapping()
        {
            // The tap count and duration come from the camera parameters; when no tapper is
            // attached, nothing happens.
            if (ScanedCamera.TapperInstance != null)
                ScanedCamera.TapperInstance.Tap(ScanedCamera.CameraParameter.TappingCount, ScanedCamera.CameraParameter.TappingTime);
        }
        #endregion

        public override void ImportOtherItemTestData()
        {

        }

        #region 未施敲示值误差点合格与否指示

        /// <summary>
        /// 未施敲示值误差点合格与否指示
        /// </summary>
        public Boolean IsNotTappedIndicationWithinTolerance
        {
            get { return this._IsNotTappedIndicationWithinTolerance; }
            set
            {
                this.SetPropertyValue<Boolean>(ref this._IsNotTappedIndicationWithinTolerance, value, () => this.IsNotTappedIndicationWithinTolerance);
            }
        }

        #endregion

        #region 施敲后示值误差点于容差指示

        /// <summary>
        /// 施敲后示值误差点于容差指示
        /// </summary>
        public Boolean IsTappedIndicationWithinTolerance
        {
            get { return this._IsTappedIndicationWithinTolerance; }
            set
            {
                this.SetPropertyValue<Boolean>(ref this._IsTappedIndicationWithinTolerance, value, () => this.IsTappedIndicationWithinTolerance);
            }
        }

        #endregion

        #region 调零点示值从是到否改变操作
        /// <summary>
        /// 调零点示值从是到否手动修改调零点操作
        /// </summary>
        void ZeroCalibrationStateManualChange(object parameter)
        {
            // The parameter is a pressure test data section; any other object is ignored.
            var curTestData = parameter as InnerDevice_PressureGauge_TestData;
            if (curTestData != null)
            {
                // For a section that is not High, the first call only sets _TabItem2Init and
                // returns without writing a note; only later calls update that section's note.
                if (!curTestData.IsHigh && !_TabItem2Init)
                {
                    _TabItem2Init = true;
                    return;
                }
                var zeroTest = curTestData.TestItemOfIsPassZeroErrorWithCode;

                // The note is one of four global texts, chosen by pass or fail and by whether the
                // UUT has a stop pin; a null Shotpin is treated as no stop pin.
                if (zeroTest.IsPass == false)
                {
                    if (UUTInfo.UUT.Shotpin != null && UUTInfo.UUT.Shotpin.Value)
                    {
                        zeroTest.Note = GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark;
                    }
                    else
                    {
                        zeroTest.Note = GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark;
                    }
                }
                else
                {
                    if (UUTInfo.UUT.Shotpin != null && UUTInfo.UUT.Shotpin.Value)
                    {
                        zeroTest.Note = GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark;
                    }
                    else
                    {
                        zeroTest.Note = GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark;
                    }
                }
            }
        }
        #endregion 调零点示值从是到否改变操作

        #region 氧表检定\表检远传装置时产生的提示信息
        /// <summary>
        /// 氧表检定\表检远传装置时产生的提示信息 - 氧表检定时额外的测试项(只读属性)
        /// </summary>
        public String OtherTestMsgOxygenPressureGaugeItem
        {
            get
            {
                // The text is looked up on every read, and any '.' or '。' is trimmed from both
                // ends so the item can be joined into longer messages.
                return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIALPRESSUREGAUGE_OTHERTESTMSGOXYGENPRESSUREGAUGEITEM").Trim(new Char[] { '.', '。' });
            }
        }

        /// <summary>
        /// 氧表检定\表检远传装置时产生的提示信息 - 表检远传装置时附加额外的测试项(只读属性)
        /// </summary>
        public String OtherTestMsgTestIndicatorGaugeItem
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIALPRESSUREGAUGE_OTHERTESTMSGTESTINDICATORGAUGEITEM").Trim(new Char[] { '.', '。' });
            }
        }

        /// <summary>
        /// 氧表检定\表检远传装置时产生的提示信息 - 双针氧表(只读属性)
        /// </summary>
        public String OtherTestMsgDoubleIndicatorItem
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIALPRESSUREGAUGE_OTHERTESTMSGDOUBLEINDICATORITEM").Trim(new Char[] { '.', '。' });
            }
        }
        #endregion
    } //end：PressureRegulatorWithFlowmeterTestPanelViewModel类
} //end：namespace
