/*
 * A WPF view model for one unit-under-test panel in an electric contact dial pressure gauge test
 * program. The view's commands call its handlers, which collect not-tapped and tapped readings,
 * switch calibration text boxes between display and edit modes, and open the device editors. A
 * reading comes from a typed string, a camera reader or the current set point and is stored in
 * NotTappedUUTValue, TappedUUTValue or UUTValue before IsConfirmUUTValue is raised. Contact
 * detection depends on call order: ResetSwitchStatus clears the state and arms a flag, the next
 * valid SwitchValue is stored as OccurringSwitchValue, and IsSwitchActioned compares later values
 * with that stored one. SetCalRecordData places the current test data into the record's as-found
 * and as-left slots, and it can merge in data from an earlier as-found record for test items that
 * are disabled.
 */
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Others;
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
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// Overrides the base panel hooks (data setup, UUT editing, input format, numeric box handling,
    /// record assignment, auto reading and tapping) for this gauge type. It casts UUTInfo to
    /// ElectricContactPressureGaugeInfo and UUTTestData to ISO17025_DialPressureGauge_TestData
    /// wherever it reads their specific members.
    /// </summary>
    public class ISO17025_ElectricContactTestPanelViewModel : UUTTestPanelViewModelBase
    {
        private double _DescNotTappedUUTValue;

        private double _DescTappedUUTValue;

        private string _DescNotTappedUUTValueString;

        private string _DescTappedUUTValueString;

        private SwitchValue _SwitchValue;

        private SwitchValue _OccurringSwitchValue;

        /// <summary>
        /// Starts white so the tapped input box has the same look that ClearNumericUpDownBackground
        /// restores.
        /// </summary>
        private System.Windows.Media.Brush _BackgroundTappedUUTValue = System.Windows.Media.Brushes.White;

        /// <summary>
        /// Only ResetSwitchStatus sets this to true, and the SwitchValue setter clears it after the
        /// first valid value arrives. As a result, only the first valid reading after a reset
        /// becomes the OccurringSwitchValue reference.
        /// </summary>
        private bool _NeedUpdateOccurringSwitchValue = false;

        /// <summary>
        /// Returns to Unknown in ResetSwitchStatus. IsSwitchActioned compares it with the switch
        /// value's Status2 (or Status2L) before it accepts an action.
        /// </summary>
        private SwitchStatus _FirstSwitchStatus = SwitchStatus.Unknown;

        /// <summary>
        /// 编辑数字万表
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand EditMultimeterInfoCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 偏心压力多路开关
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand EditPressureMultiplexSwitchCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 采集原始UUT的压力度数（通断点时用）
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand CollectNotTappedUUTValueCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 采集原始UUT的压力度数（通断点时用）
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand CollectTappedUUTValueCommand
        {
            get;
            private set;
        }

        public Cal2.Windows.Interfaces.IDelegateCommand NotTappedUUTValueLostFocusCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 校准数据失去焦点 操作结果
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand CalibrationDataLostFocusCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 校准数据双击操作
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand CalibrationDataDoubleClickCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 校准数据窗体失去焦点时操作
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand CalibrationDataLostKeyBoardFocusCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 校准数据 鼠标移开操作
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand CalibrationDataMouseLeaveCommand
        {
            get;
            private set;
        }


        /// <summary>
        ///通断点时用
        /// </summary>
        public double DescNotTappedUUTValue
        {
            get { return _DescNotTappedUUTValue; }
            set { SetPropertyValue(ref _DescNotTappedUUTValue, value, () => DescNotTappedUUTValue); }
        }

        /// <summary>
        /// 通断点加压时用
        /// </summary>
        public double DescTappedUUTValue
        {
            get { return _DescTappedUUTValue; }
            set { SetPropertyValue(ref _DescTappedUUTValue, value, () => DescTappedUUTValue); }
        }

        /// <summary>
        ///  通断点显示值界面显示
        /// </summary>
        public string DescNotTappedUUTValueString
        {
            get { return _DescNotTappedUUTValueString; }
            set { SetPropertyValue(ref _DescNotTappedUUTValueString, value, () => DescNotTappedUUTValueString); }
        }

        /// <summary>
        /// 通断点显示值界面显示
        /// </summary>
        public string DescTappedUUTValueString
        {
            get { return _DescTappedUUTValueString; }
            set { SetPropertyValue(ref _DescTappedUUTValueString, value, () => DescTappedUUTValueString); }
        }

        public System.Windows.Media.Brush BackgroundTappedUUTValue
        {
            get { return _BackgroundTappedUUTValue; }
            set { SetPropertyValue(ref _BackgroundTappedUUTValue, value, () => BackgroundTappedUUTValue); }
        }

        /// <summary>
        /// A plain setter with no change notification. It is read only inside IsSwitchActioned,
        /// which needs no binding refresh.
        /// </summary>
        public SwitchStatus FirstSwitchStatus
        {
            get { return _FirstSwitchStatus; }
            set { _FirstSwitchStatus = value; }
        }

        /// <summary>
        /// 开关状态
        /// </summary>
        public SwitchValue SwitchValue
        {
            get
            {
                return _SwitchValue;
            }
            set
            {
                // The follow-up work runs only when SetPropertyValue reports the assignment as a
                // change.
                if (this.SetPropertyValue(ref this._SwitchValue, value, () => SwitchValue))
                {
                    // IsSwitchOn is computed from SwitchValue, so bindings to it are refreshed
                    // here.
                    this.RaisePropertyChanged(() => this.IsSwitchOn);
                    // After a reset, the first non-null valid value is cloned into
                    // OccurringSwitchValue and given its occurring status from the live value. The
                    // flag is then cleared so later readings cannot replace this reference.
                    if (_NeedUpdateOccurringSwitchValue && this._SwitchValue != null && this._SwitchValue.IsValid())
                    {
                        OccurringSwitchValue = this._SwitchValue.Clone() as SwitchValue;
                        OccurringSwitchValue.CalculateOccurringStatus(this._SwitchValue);
                        _NeedUpdateOccurringSwitchValue = false;
                    }
                }
            }
        }
        /// <summary>
        /// 开关发生状态
        /// </summary>
        public SwitchValue OccurringSwitchValue
        {
            get { return _OccurringSwitchValue; }
            set { this.SetPropertyValue(ref this._OccurringSwitchValue, value, () => this.OccurringSwitchValue); }
        }

        /// <summary>
        /// 开关状态
        /// </summary>
        public bool IsSwitchOn
        {
            get
            {
                // A null SwitchValue gives a null status, which is not On, so the property reads
                // false until a switch value arrives.
                return this.SwitchValue?.CurrentStatus == SwitchStatus.On;
            }
        }

        /// <summary>
        /// 是否能编辑万表信息
        /// </summary>
        public bool CanEditMultimeterInfo
        {
            get
            {
                // Serves as the CanExecute guard for both device edit commands. Editing is blocked
                // when no test program is attached and while a calibration is running.
                if (this.TestProgramViewModel == null)
                    return false;
                return !this.TestProgramViewModel.IsCalibratingStatus();
            }
        }

        private DomainModel.TestConfiguration.ConfigurableDevice _WorkingMultimeter;
        /// <summary>
        /// 使用的万表
        /// </summary>
        public DomainModel.TestConfiguration.ConfigurableDevice WorkingMultimeter
        {
            get
            { return this._WorkingMultimeter; }
            set
            { if (this.SetPropertyValue(ref this._WorkingMultimeter, value, "WorkingMultimeter")) { } }
        }

        /// <summary>
        /// 测量项的索引
        /// </summary>
        private int _SelectedTestItemIndex;
        public int SelectedTestItemIndex
        {
            get
            {
                return this._SelectedTestItemIndex;
            }
            set
            {
                this.SetPropertyValue<int>(ref this._SelectedTestItemIndex, value, () => SelectedTestItemIndex);
            }
        }

        /// <summary>
        /// 是否打开了通道菜单
        /// </summary>
        bool _IsOpenChannelMenu;
        public bool IsOpenChannelMenu
        {
            get
            {
                return _IsOpenChannelMenu;
            }
            set
            {
                this.SetPropertyValue(ref this._IsOpenChannelMenu, value, () => IsOpenChannelMenu);
            }
        }

        /// <summary>
        /// 是否自动设定已连接源表输出
        /// </summary>
        bool _IsControllerAutoCalibration;
        public bool IsControllerAutoCalibration
        {
            get
            {
                return this._IsControllerAutoCalibration;
            }
            set
            {
                this.SetPropertyValue(ref this._IsControllerAutoCalibration, value, () => IsControllerAutoCalibration);
            }
        }

        /// <summary>
        /// 正压上下限是否在允差范围内
        /// </summary>
        public bool _IsNotTappedIndicationWithinTolerance;

        /// <summary>
        /// 负压上下限是否在允差范围内
        /// </summary>
        public bool _IsTappedIndicationWithinTolerance;

        public bool IsNotTappedIndicationWithinTolerance
        {
            get
            {
                return _IsNotTappedIndicationWithinTolerance;
            }
            set
            { this.SetPropertyValue(ref this._IsNotTappedIndicationWithinTolerance, value, () => IsNotTappedIndicationWithinTolerance); }
        }

        public bool IsTappedIndicationWithinTolerance
        {
            get
            {
                return _IsTappedIndicationWithinTolerance;
            }
            set
            { this.SetPropertyValue(ref this._IsTappedIndicationWithinTolerance, value, () => IsTappedIndicationWithinTolerance); }
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <param name="testConfig"></param>
        /// <param name="ptpViewModel"></param>
        public ISO17025_ElectricContactTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // Both edit commands share the CanEditMultimeterInfo guard. The remaining commands
            // have no guard and can always execute.
            this.EditMultimeterInfoCommand = new DelegateCommand(new Action(this.EditMultimeterInfo), () => this.CanEditMultimeterInfo);
            this.EditPressureMultiplexSwitchCommand = new DelegateCommand(new Action(this.EditPressureMultiplexSwitchInfo), () => this.CanEditMultimeterInfo);
            this.CollectNotTappedUUTValueCommand = new DelegateCommand(new Action(this.CollectNotTappedUUTValue));
            this.CollectTappedUUTValueCommand = new DelegateCommand(new Action(this.CollectTappedUUTValue));
            this.CalibrationDataLostFocusCommand = new DelegateCommand<object>(new Action<object>(this.CalibrationDataLostFocus));
            this.CalibrationDataDoubleClickCommand = new DelegateCommand<object>(new Action<object>(this.CalibrationDataDoubleClick));
            this.CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(new Action<object>(this.CalibrationDataLostKeyBoardFocus));
            this.CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(new Action<object>(this.CalibrationDataMouseLeave));
            this.NotTappedUUTValueLostFocusCommand = new DelegateCommand(new Action(this.NotTappedUUTValueLostFocus));
        }

        private void EditMultimeterInfo()
        {
            this.TestProgramViewModel.EditLabDeviceInfo(this.WorkingMultimeter);
        }

        private void EditPressureMultiplexSwitchInfo()
        {
            this.TestProgramViewModel.EditPressureMultiplexSwitch();
        }

        /// <summary>
        /// Keeps focusability in step with the read-only state. A box stays unfocusable while
        /// locked and becomes focusable once a double-click has made it editable.
        /// </summary>
        private void CalibrationDataMouseLeave(object obj)
        {
            if (obj is System.Windows.Controls.TextBox)
            {
                System.Windows.Controls.TextBox textBox = obj as System.Windows.Controls.TextBox;
                textBox.Focusable = !textBox.IsReadOnly;
            }
        }

        /// <summary>
        /// Puts an edited calibration box back into display mode: transparent background (alpha 0),
        /// centred text, read-only and unfocusable. CalibrationDataDoubleClick reverses this.
        /// </summary>
        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            if (obj is System.Windows.Controls.TextBox)
            {
                System.Windows.Controls.TextBox textBox = obj as System.Windows.Controls.TextBox;
                textBox.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 255, 255));
                textBox.TextAlignment = System.Windows.TextAlignment.Center;
                textBox.IsReadOnly = true;
                textBox.Focusable = false;
            }
        }

        /// <summary>
        /// Switches a calibration box into edit mode: opaque white, left aligned, writable and with
        /// its whole text selected. Focusable is not changed here, so CalibrationDataMouseLeave is
        /// the handler that turns it back on.
        /// </summary>
        private void CalibrationDataDoubleClick(object obj)
        {
            if (obj is System.Windows.Controls.TextBox)
            {
                System.Windows.Controls.TextBox textBox = obj as System.Windows.Controls.TextBox;
                textBox.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                textBox.TextAlignment = System.Windows.TextAlignment.Left;
                textBox.IsReadOnly = false;
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Acts only when the command parameter is a round-trip set point row. Any other sender is
        /// ignored.
        /// </summary>
        private void CalibrationDataLostFocus(object sender)
        {
            if (sender is RoundTripDialPressureGaugeSetPointData)
            {
                // Runs through the dispatcher, in this order: the edited row is written into the
                // test data, its results are recalculated, and its finish time is stamped with the
                // current local time.
                base.DispatcherInvoke(() =>
                {
                    (base.UUTTestData as ISO17025_DialPressureGauge_TestData).AssignmentData(sender as RoundTripDialPressureGaugeSetPointData);
                    (sender as RoundTripDialPressureGaugeSetPointData).Calculate();
                    (sender as RoundTripDialPressureGaugeSetPointData).FinishTestDate = new DateTime?(DateTime.Now);
                });
            }
        }

        /// <summary>
        /// When focus leaves the not-tapped box, its value is also copied into the tapped value.
        /// This matches SetNumericUpDownValue index 0 and keeps both readings equal unless a
        /// separate tapped value is entered.
        /// </summary>
        private void NotTappedUUTValueLostFocus()
        {
            TappedUUTValue = NotTappedUUTValue;
        }

        /// <summary>
        /// 初始化测试数据
        /// </summary>
        public override void InitializeTestData()
        {
            // Without a calibration profile nothing happens, and UUTTestData keeps whatever it
            // held before.
            if (this.TestProgramViewModel.CalibrationProfile != null)
            {
                var Info = this.UUTInfo as ElectricContactPressureGaugeInfo;
                // Builds fresh test data from the UUT info, the active profile and the global dial
                // gauge accuracy setting. Any earlier test data for this panel is replaced.
                this.UUTTestData = new ISO17025_DialPressureGauge_TestData(this.UUTInfo as ElectricContactPressureGaugeInfo, this.TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);          

                //新增修改标准表配置 PTP-236
                if (TestConfiguration?.Configuration?.CalibrationItemList?.Count > 0)
                {
                    UUTTestData?.InitialCalibrationItems(TestConfiguration.Configuration.CalibrationItemList);
                }

                // Rounds the set point of every calibration point in the new pressure data through
                // the active profile.
                this.TestProgramViewModel.CalibrationProfile.RoundSetPoint((this.UUTTestData as ISO17025_DialPressureGauge_TestData).PressureData.Select(t => t.CalibrationPoint));
            }
        }

        /// <summary>
        /// 编辑UUT数据
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // Rebuilds the UUT info from its BuildInfo output. _tempUUTBaseInfo holds the state
            // before editing and is the baseline that IsIndictorInfoChange compares against later.
            var uutInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as ElectricContactPressureGaugeInfo;
            this._tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(uutInfo.BuildInfo());
            var uut = ((_tempUUTBaseInfo as ElectricContactPressureGaugeInfo).ConvertToUUT());

            // Carries the existing calibration profile data over to the UUT that the dialog edits.
            if (this.UUTInfo.UUT != null)
                uut.CalProfileData = UUTInfo.UUT.CalProfileData;

            var viewmodel = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };

            // dialogResult is set and UUTInfo is changed only when the dialog returns true. If the
            // dialog is cancelled, both stay untouched.
            if (ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", viewmodel, this.TestProgramViewModel.View, this.TestProgramViewModel.MyWindow) == true)
            {
                dialogResult = true;
                // Rebuilds info from the edited UUT. If the result is not an
                // ElectricContactPressureGaugeInfo, nothing is applied, although dialogResult has
                // already been set to true.
                uutInfo = UUTBaseInfo.CreateInstance(uut) as ElectricContactPressureGaugeInfo;
                if (uutInfo != null)
                {
                    this.UUTInfo = uutInfo;
                    // If the edit changed the contact adjust type, the profile takes the new type
                    // and its electric contact set points are divided again, so the points match
                    // the new type.
                    if (this.TestProgramViewModel.CalibrationProfile != null && uutInfo.ElectricContactAdjustType != (this.TestProgramViewModel.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactAdjustType)
                    {
                        (this.TestProgramViewModel.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactAdjustType = uutInfo.ElectricContactAdjustType;
                        (this.TestProgramViewModel.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile).AutoDivideElectricContactSetPoints();
                    }
                    // The base edit logic runs only after UUTInfo and the profile have been
                    // updated.
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        public override bool IsIndictorInfoChange()
        {
            // The baseline comes from EditUUTInfo, so that method should run before this one. The
            // result is true if any of the six compared fields differs between the pre-edit
            // snapshot and the current UUTInfo.
            var uutInfo1 = _tempUUTBaseInfo as ElectricContactPressureGaugeInfo;
            var uutInfo2 = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as ElectricContactPressureGaugeInfo;
            var ifindictorinfochange = false;
            if (uutInfo1.SensorType != uutInfo2.SensorType)
                ifindictorinfochange = true;
            if (uutInfo1.Range != uutInfo2.Range)
                ifindictorinfochange = true;
            if (uutInfo1.Accuracy != uutInfo2.Accuracy)
                ifindictorinfochange = true;
            if (uutInfo1.Resolution != uutInfo2.Resolution)
                ifindictorinfochange = true;
            if (uutInfo1.InstrumentType != uutInfo2.InstrumentType)
                ifindictorinfochange = true;
            if (uutInfo1.ElectricContactAdjustType != uutInfo2.ElectricContactAdjustType)
                ifindictorinfochange = true;
            return ifindictorinfochange;
        }

        /// <summary>
        /// 输入的数据格式
        /// </summary>
        public override void SetUUTDataFormat()
        {
            // The input step is the dial resolution scaled by the estimated accuracy factor. For
            // example, resolution 0.5 with a factor of 0.2 gives 0.1. If GetDataDigits returns 1
            // for that value, the format becomes "0.0" and the interval ".1".
            var estimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
            var uutInfo = UUTInfo as ElectricContactPressureGaugeInfo;
            // Rounding to 7 decimals keeps the digit count within the 0 to 7 range covered by the
            // format table below.
            var value = Math.Round(uutInfo.Resolution * estimatedAccuracy, 7);
            var digits = DecimalDigitsRound.GetDataDigits(value);
            var paramsArr = new string[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            // Stripping the "0." prefix turns a rounded string such as "0.1" into ".1".
            this.UUTDataInputInterval = DecimalDigitsRound.Round(value, digits).Replace("0.", ".");
            this.UUTDataInputFormat = paramsArr[digits];
        }

        public override void CloseDevice()
        {
            // The multimeter connection is closed only when a working multimeter and its
            // communication instance exist. Otherwise the call does nothing.
            if (this.WorkingMultimeter != null && this.WorkingMultimeter.CommInstance != null)
                this.WorkingMultimeter.CommInstance.Close();
        }

        public override DialControlGotFocusMessage CreateDialControlGotFocusMessage()
        {
            var message = new DialControlGotFocusMessage();

            var uutinfo = UUTInfo as ElectricContactPressureGaugeInfo;
            message.RangeStart = uutinfo.Range.Down.P;
            message.RangeEnd = uutinfo.Range.Up.P;
            // Uses the same resolution times estimated-accuracy step as SetUUTDataFormat, so the
            // dial control and the numeric input move in the same increments.
            message.Resolution = Math.Round(uutinfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7);

            //获取压力仪表的Tolerance的基本误差要折合到当前度数
            message.Tolerance = uutinfo.GetTolerance(TestProgramViewModel.DialControlSetPoint, RefValue);
            // The set point is rounded to the gauge resolution before it is sent. The tolerance
            // above is scaled to this same set point and the reference value.
            message.SetPoint = DecimalDigitsRound.RoundDoubleDataByResolution(TestProgramViewModel.DialControlSetPoint, uutinfo.Resolution, GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
            message.Shotpin = uutinfo.StopPin;
            // On a tapping profile the dial shows the not-tapped reading, otherwise the plain UUT
            // value. The choice is also stored in CurrentPressureValue. CalibrationProfile must
            // not be null here.
            this.CurrentPressureValue = this.TestProgramViewModel.CalibrationProfile.IsTapping?this.NotTappedUUTValue:this.UUTValue;
            message.CurrentPressureValue = this.CurrentPressureValue;
            return message;
        }


        /// <summary>
        /// 清除数字框背景颜色
        /// 清除两个数字框部分
        /// </summary>
        public override void ClearNumericUpDownBackground()
        {
            // Resets this panel's own tapped box first, then lets the base clear its boxes.
            this.BackgroundTappedUUTValue = System.Windows.Media.Brushes.White;
            base.ClearNumericUpDownBackground();
        }

        /// <summary>
        /// 设置输入完数值的数字框背景颜色
        /// </summary>
        /// <param name="index">哪个数字框输入完毕的索引值</param>
        public override void SetNumericUpDownBackground(int index)
        {
            // Index 1 is the tapped box. Any other index resets that box to white while the base
            // colours its own box.
            if (index == 1)
            {
                this.BackgroundTappedUUTValue = System.Windows.Media.Brushes.DarkSeaGreen;
            }
            else
            {
                this.BackgroundTappedUUTValue = System.Windows.Media.Brushes.White;
            }
            base.SetNumericUpDownBackground(index);
        }

        /// <summary>
        /// 设置数字框的值
        /// </summary>
        /// <param name="index">数字框编号</param>
        /// <param name="value">值</param>
        public override void SetNumericUpDownValue(int index, double value)
        {
            // Index mapping: 0 sets the not-tapped reading and copies it into the tapped reading,
            // 1 sets only the tapped reading, and 2 sets UUTValue. Any other index is ignored.
            if (index == 0)
            {
                this.NotTappedUUTValue = value;
                //非通断点为100%偏心后即为百分度数
                this.TappedUUTValue = this.NotTappedUUTValue;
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

        public override void SetCalRecordData(TestDataType dataType)
        {
            // A plain as-found or as-left entry uses the current test data as it is. The combined
            // case below has to decide where as-found data comes from.
            if (dataType == TestDataType.AsFound)
            {
                //录入的asfound
                this.CalRecord.AsFoundData = this.UUTTestData;
            }
            else if (dataType == TestDataType.AsLeft)
            {
                this.CalRecord.AsLeftData = this.UUTTestData;
            }
            else if (dataType == TestDataType.AsFoundAndAsLeft)
            {
                //asleft在前
                var previousAsLeftData = this.CalRecord.AsLeftData;
                // The previous as-left was captured before this overwrite, so the checks below can
                // still tell whether the record already held data.
                this.CalRecord.AsLeftData = this.UUTTestData;

                //从数据库导入时是as left在前
                //导入失败的asLeft，asFound，和Now创建的都满足
                //do得到CalRecord的TestItemDataCollection数组；TestItemDataCollection是asFoundData,TestItemDataCollection则是asLeftData
                var calRecord = this.CalRecord;
                // If the record held neither as-found nor as-left data, earlier data can only come
                // from the source calibration data. Without that, the current data is stored as
                // as-found as well.
                if (calRecord.AsFoundData == null && previousAsLeftData == null)
                {
                    if (calRecord.SourceCalData == null)
                    {
                        this.CalRecord.AsFoundData = this.UUTTestData;
                        return;
                    }
                    else
                    {
                        // Only the local calRecord is replaced by the record created from the
                        // source data. this.CalRecord itself keeps its own object, which still
                        // receives the results.
                        calRecord = CalibrationDataDAO.CreateCalibrationRecord(calRecord.SourceCalData);
                        if (calRecord.AsFoundData == null && calRecord.AsLeftData == null)
                        {
                            this.CalRecord.AsFoundData = this.UUTTestData;
                            return;
                        }
                    }
                }

                // An earlier record with only one side filled offers nothing to merge, so the
                // current data also becomes as-found. For example, a record with a previous
                // as-left but no as-found ends here.
                if (calRecord.AsFoundData == null || calRecord.AsLeftData == null)
                {
                    this.CalRecord.AsFoundData = this.UUTTestData;
                    return;
                }
                else
                {
                    // Both sides exist, so as-found starts as a clone of the current data. Each
                    // disabled test item then takes its profile settings and readings from the
                    // earlier as-found record, while enabled items keep this run's results.
                    var testData = calRecord.AsFoundData;
                    var copyAsFoundProfile = (testData.Profile.Clone() as ElectricContactPressureGaugeCalibrationProfile);
                    var copyAsFoundTestData = this.UUTTestData.Clone() as ISO17025_DialPressureGauge_TestData;
                    var dialProfile = copyAsFoundTestData.Profile as ElectricContactPressureGaugeCalibrationProfile;

                    // With the pressure test item disabled, cycles, set point counts and point
                    // lists come from the earlier as-found profile.
                    if (!dialProfile.EnablePressureTestItem)
                    {
                        dialProfile.Cycles = copyAsFoundProfile.Cycles;
                        dialProfile.SetPointNumber = copyAsFoundProfile.SetPointNumber;
                        dialProfile.NegativeSetPointNumber = copyAsFoundProfile.NegativeSetPointNumber;
                        dialProfile.Points = copyAsFoundProfile.Points;
                        dialProfile.TestProgramPoints = copyAsFoundProfile.TestProgramPoints;
                    }

                    // With the electric contact test item disabled, the contact set point count
                    // and both contact set point lists come from the earlier profile.
                    if (!dialProfile.EnableElectricContactPointTestItem)
                    {
                        dialProfile.ElectricContactSetPointNumber = copyAsFoundProfile.ElectricContactSetPointNumber;
                        dialProfile.ElectricContactSetPoints = copyAsFoundProfile.ElectricContactSetPoints;
                        dialProfile.ElectricContactUpperLimitSetPoints = copyAsFoundProfile.ElectricContactUpperLimitSetPoints;
                    }

                    if (!dialProfile.EnablePressureTestItem)
                    {
                        System.Collections.ObjectModel.ObservableCollection<RoundTripDialPressureGaugeSetPointData> pressureData = null;
                        // Older ElectricContactPressureGauge_TestData is converted into round-trip
                        // pressure rows. ISO17025 data is used directly, and any other type leaves
                        // the clone's own rows in place.
                        if (testData is ElectricContactPressureGauge_TestData)
                            pressureData = (testData as ElectricContactPressureGauge_TestData).ConvertToSymmetricPressureData(copyAsFoundTestData);
                        else if (testData is ISO17025_DialPressureGauge_TestData)
                        {
                            pressureData = (testData as ISO17025_DialPressureGauge_TestData).PressureData;
                        }
                        // A null or empty list keeps the clone's own pressure rows. After a
                        // replacement, the grouping is rebuilt by CycleIndex so the grouped view
                        // matches the new rows.
                        if (pressureData != null && pressureData.Count > 0)
                        {
                            copyAsFoundTestData.PressureData = pressureData;
                            copyAsFoundTestData.GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(copyAsFoundTestData.PressureData, "CycleIndex");
                        }
                    }
                    if (!dialProfile.EnableElectricContactPointTestItem)
                    {
                        System.Collections.ObjectModel.ObservableCollection<ElectricContactPressureGaugeSetPointData> electricContactPressureData = null;

                        if (testData is ElectricContactPressureGauge_TestData)
                            electricContactPressureData = (testData as ElectricContactPressureGauge_TestData).SourceElectricContactData;
                        else if (testData is ISO17025_DialPressureGauge_TestData)
                        {
                            electricContactPressureData = (testData as ISO17025_DialPressureGauge_TestData).ElectricContactPressureData;
                        }
                        // Here only null is rejected, so an empty contact list from the earlier
                        // record still replaces the clone's list.
                        if (electricContactPressureData != null)
                        {
                            copyAsFoundTestData.ElectricContactPressureData = electricContactPressureData;
                        }
                    }
                    // The merged clone becomes as-found, while as-left stays the unmerged current
                    // data.
                    this.CalRecord.AsFoundData = copyAsFoundTestData;
                }
            }
        }

        /// <summary>
        /// 获取电信号的类型: SW, I, V
        /// </summary>
        /// <returns></returns>
        public override string GetOutputSignalType()
        {
            // The output signal of this gauge type is always reported as a switch signal ("SW").
            return "SW";
        }

        public void CollectNotTappedUUTValue()
        {
            // PointIndex selects the point and CycleIndex is 1-based, so the current cycle's row
            // is at CycleIndex - 1.
            var dataItem = (UUTTestData as ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
            // The deviation is the real reference pressure minus the set point. For example, a
            // reference of 10.2 at set point 10 gives 0.2.
            var deviationValue = TestProgramViewModel.RealReferencePressure.P - dataItem.SetPoint;
            if (!string.IsNullOrEmpty(this.NotTappedUUTValueString))
            {
                double value = 0.0;
                // Parsable typed text is stored and reformatted to the UUT's decimal digits. Text
                // that does not parse leaves both the value and the text unchanged.
                if (double.TryParse(this.NotTappedUUTValueString, out value))
                {
                    this.NotTappedUUTValue = value;
                    this.NotTappedUUTValueString = DecimalDigitsRound.Round(value, UUTTestData.UUTDecimalDigits);
                }
            }
            else
            {
                // Empty text falls back to the set point. Under DUTTargetingWithFix the deviation
                // is subtracted, so set point 10 with deviation 0.2 gives 9.8.
                this.NotTappedUUTValue = TestProgramViewModel.CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix ?
                    dataItem.SetPoint - deviationValue : dataItem.SetPoint;
                this.NotTappedUUTValueString = DecimalDigitsRound.Round(this.NotTappedUUTValue, UUTTestData.UUTDecimalDigits);
            }
        }

        public void CollectTappedUUTValue()
        {
            // Uses the same row and deviation rules as CollectNotTappedUUTValue, with one
            // addition: it tracks whether a usable tapped value was obtained.
            var dataItem = (UUTTestData as ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];
            var deviationValue = TestProgramViewModel.RealReferencePressure.P - dataItem.SetPoint;
            // Stays false only when typed text fails to parse. In that case the reading is not
            // confirmed below.
            bool isValid = false;
            if (!string.IsNullOrEmpty(this.TappedUUTValueString))
            {
                double value = 0.0;
                if (double.TryParse(this.TappedUUTValueString, out value))
                {
                    this.TappedUUTValue = value;
                    this.TappedUUTValueString = DecimalDigitsRound.Round(value, UUTTestData.UUTDecimalDigits);
                    isValid = true;
                }
            }
            else
            {
                this.TappedUUTValue = TestProgramViewModel.CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix ?
                    dataItem.SetPoint - deviationValue : dataItem.SetPoint;
                this.TappedUUTValueString = DecimalDigitsRound.Round(this.TappedUUTValue, UUTTestData.UUTDecimalDigits);
                isValid = true;
            }

            //通断点采集不通断点压力值
            if (TestProgramViewModel.CalibrationProfile.IsTapping)
            {
                // On a tapping profile, the not-tapped reading is collected in the same action,
                // from its own text box or from the set point.
                CollectNotTappedUUTValue();
            }

            if (isValid)
            {
                // Without tapping, the tapped reading is the only reading, so it also becomes the
                // main UUT value and its display text.
                if (!TestProgramViewModel.CalibrationProfile.IsTapping)
                {
                    UUTValue = TappedUUTValue;
                    UUTValueString = TappedUUTValueString;
                }
                // The tapped reading is confirmed in every case except one: an electric contact
                // program that is not one-way but is in one-way reverse round-trip mode. In that
                // mode the empty branch leaves IsConfirmUUTValue unchanged.
                var dialProgram = TestProgramViewModel as ElectricContactPressureGaugeTestProgramViewModel;
                if (dialProgram != null)
                {
                    if (!dialProgram.IsCalOneWay && dialProgram.IsOneWayReverseCalRoundTrip)
                    {

                    }
                    else
                        IsConfirmUUTValue = true;
                }
                else
                    IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// 自动读取数值
        /// </summary>
        public override void AutoReadValue(bool isTapping, bool isTappedValue)
        {
            // Blocks the calling thread for 200 ms before it reads.
            System.Threading.Thread.Sleep(200);
            // Tapping with isTappedValue true sets and confirms the tapped reading. Tapping with
            // it false sets only the not-tapped reading, so confirmation waits for the tapped one.
            // Without tapping, UUTValue is set and confirmed.
            if (isTapping)
            {
                if (isTappedValue)
                {
                    // A camera that is actively reading supplies the value. Otherwise the current
                    // point and cycle's set point is used as the reading.
                    if (ScanedCamera != null && ScanedCamera.IsStartRreading)
                        this.TappedUUTValue = ScanedCamera.ReadingValue;
                    else
                        this.TappedUUTValue = (UUTTestData as ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                    IsConfirmUUTValue = true;
                }
                else
                {
                    // The not-tapped reading uses the same camera-or-set-point source but is not
                    // confirmed.
                    if (ScanedCamera != null && ScanedCamera.IsStartRreading)
                        this.NotTappedUUTValue = ScanedCamera.ReadingValue;
                    else
                        this.NotTappedUUTValue = (UUTTestData as ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                }
            }
            else
            {
                // Without tapping, the single reading goes to UUTValue from the camera or the set
                // point.
                if (ScanedCamera != null && ScanedCamera.IsStartRreading)
                    this.UUTValue = ScanedCamera.ReadingValue;
                else
                    this.UUTValue = (UUTTestData as ISO17025_DialPressureGauge_TestData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1].SetPoint;
                IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// 自动敲击
        /// </summary>
        public override void AutoTapping()
        {
            // With the newer recognizer, the auto reader bound to this panel is looked up. Tapping
            // happens only if that reader's recognizer also implements IIntegratedTapper, using
            // the count, interval and strength from the test configuration.
            if (this.TestProgramViewModel.IsGen2Recognizer)
            {
                IInstrumentRecognizer recognizer = null;
                // Reader view models are matched by reference to this panel, so each panel taps
                // only its own gauge.
                var reader = this.TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (reader != null)
                    recognizer = reader.Reader;
                if (recognizer != null && recognizer is IIntegratedTapper)
                {
                    (recognizer as IIntegratedTapper).Tap(this.TestConfiguration.IntegratedTapperProfile.TappingCount, this.TestConfiguration.IntegratedTapperProfile.TappingInterval, this.TestConfiguration.IntegratedTapperProfile.TappingStrength);
                }
            }
            else
            {
                // Otherwise the camera's tapper is used with the camera's own count and time. With
                // no camera or no tapper, nothing happens.
                if (this.ScanedCamera != null && this.ScanedCamera.TapperInstance != null)
                    this.ScanedCamera.TapperInstance.Tap(this.ScanedCamera.CameraParameter.TappingCount, this.ScanedCamera.CameraParameter.TappingTime);
            }
        }

        /// <summary>
        /// 导入其它项测试数据
        /// </summary>
        public override void ImportOtherItemTestData()
        {
            // Nothing is imported when there is no other-item data.
            if (this.OtherItemTestData != null)
            {
                // If no test data exists yet, it is built first. The profile is chosen in this
                // order: the program's active profile, a profile parsed from the UUT's stored
                // profile data, and a new empty electric contact profile.
                if (this.UUTTestData == null)
                {
                    CalibrationProfileBase profile = new ElectricContactPressureGaugeCalibrationProfile();
                    if (this.TestProgramViewModel.CalibrationProfile != null)
                    {
                        profile = this.TestProgramViewModel.CalibrationProfile;
                    }
                    else if (UUTInfo.UUT != null && UUTInfo.UUT.CalProfileData != null)
                    {
                        profile = CalibrationProfileBase.GetUUTCalibrationProfile(UUTInfo.UUT.CalProfileData);
                        // Only a parsed profile of a derived type gets environment info, the
                        // current date and the logged-in user as verifier. A plain
                        // CalibrationProfileBase is left as parsed.
                        if (profile.GetType() != typeof(CalibrationProfileBase))
                        {
                            DataAccess.GlobalDAO.GetEnvironmentInfo(profile);
                            profile.CalibrationDate = DateTime.Now;
                            profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                        }
                    }
                    this.UUTTestData = new ISO17025_DialPressureGauge_TestData(this.UUTInfo as ElectricContactPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                }

                // Runs on existing or newly built test data. Either way the import goes into
                // UUTTestData.
                this.UUTTestData.ImportOtherItemTestData(this.OtherItemTestData);
            }
        }

        public void ResetSwitchStatus()
        {
            // The working multimeter's switch status is cleared first, so earlier contact events
            // are not seen again.
            if (this.WorkingMultimeter != null)
            {
                (this.WorkingMultimeter.CommInstance as Cal2.Device.Interfaces.Electrics.IMultimeter).ClearSwitchStatus();
            }
            //不同点的股状态不一样
            if (this.TestProgramViewModel.EnabledParallelCollector)
            {
                // With the parallel collector, the selected board's channel at the selected
                // position has its original status reset. First requires such a channel to exist.
                var data = this.SelectedParallelCollectorBoardParameterInfo.ChannelInfoList.Where(p => p.Positioin == this.SelectedParallelCollectorChannelParameterInfo.Positioin).First().ChannelDataInfo;
                data.OriginalStatus = SwitchStatus.Unknown;
            }

            // Setting null clears SwitchValue and refreshes IsSwitchOn. The null check in the
            // setter stops this value from becoming the reference.
            this.SwitchValue = null;
            this.FirstSwitchStatus = SwitchStatus.Unknown;
            // Arms the snapshot last, so the next valid SwitchValue becomes the new
            // OccurringSwitchValue.
            this._NeedUpdateOccurringSwitchValue = true;
        }

        public bool IsSwitchActioned(out List<Cal2.MetrologyBase.Pressure> actionedPressures)
        {
            // actionedPressures is always a new list. It gets one entry for each channel that
            // passes its check, which makes at most two with the multiplex switch and one without.
            bool isOk = false;
            actionedPressures = new List<Cal2.MetrologyBase.Pressure>();
            // With no switch reading since the last reset, this reports true with an empty
            // pressure list.
            if (this.SwitchValue == null)
            {
                return true;
            }
            // With the pressure multiplex switch, the parity of the 1-based point decides which
            // channel is checked. This parity is used only when the profile has more than one
            // contact set point; otherwise isEven stays -1 and both channels are checked.
            if (this.TestProgramViewModel.EnabledPressureMultiplexSwitch)
            {
                //经过观察（从正压的第二个设定值经过负压达到正压最后一个设定值时）：
                //有些会出现点2的测试值与点1的负压值接近(偶数)，或者点2的测试值与点1的正压值接近（奇数）
                //所以偶数时要判断是否有输出从SwitchStatus.On->SwitchStatus.OFF
                //奇数时要判断是否有输出从SwitchStatus.OFF->SwitchStatus.On
                int isEven = -1;
                var electronicContactProfile = this.TestProgramViewModel?.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;
                if (electronicContactProfile != null)
                {
                    if (electronicContactProfile.ElectricContactSetPoints?.Count > 1)
                    {
                        // PointIndex 0 gives index 1 and parity 1, so only the positive channel is
                        // checked. PointIndex 1 gives parity 0, so only the L channel is checked.
                        int? index = this.TestProgramViewModel?.PointIndex + 1;
                        if (index.HasValue)
                        {
                            isEven = index.Value % 2;
                        }
                    }
                }
                //正压
                if (isEven == -1 || isEven == 1 ||
                    ((this.TestProgramViewModel.WorkingPressureMultiplexSwitch?.CommInstance as IPressureSwitchOfChannelCount)?.IsAutoGetChannelCount ?? false))
                {
                    // The positive channel also runs when the multiplex switch reports its channel
                    // count automatically. An action counts only when the switch reports an
                    // occurrence and its current status matches the stored occurring status.
                    if (this.SwitchValue.IsOccurred && this.OccurringSwitchValue != null &&
                        this.SwitchValue.CurrentStatus == this.OccurringSwitchValue.CurrentStatus)
                    {
                        // Under the multiplex switch, an Unknown first status is accepted as well
                        // as a match with Status2.
                        if (FirstSwitchStatus == SwitchStatus.Unknown ||
                            FirstSwitchStatus == SwitchValue.Status2)
                        {
                            isOk = true;
                            // The action pressure is converted to the UUT range unit before it is
                            // recorded in the list and in the stored occurring value.
                            var actionPressure = Cal2.MetrologyBase.Pressure.ConvertTo(this.SwitchValue.ActionPressure2, (UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);
                            actionedPressures.Add(actionPressure);
                            this.OccurringSwitchValue.ActionPressure2 = actionPressure;
                        }
                    }
                }
                //负压
                if (isEven == -1 || isEven == 0)
                {
                    // The L channel uses its own occurrence flag, statuses and action pressure.
                    // The result is still written into the stored value's ActionPressure2.
                    if (this.SwitchValue.IsOccurredL && this.OccurringSwitchValue != null &&
                        this.SwitchValue.CurrentStatusL == this.OccurringSwitchValue.CurrentStatusL)
                    {
                        if (FirstSwitchStatus == SwitchStatus.Unknown ||
                            FirstSwitchStatus == SwitchValue.Status2L)
                        {
                            isOk = true;
                            var actionPressure = Cal2.MetrologyBase.Pressure.ConvertTo(this.SwitchValue.ActionPressure2L, (UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);
                            actionedPressures.Add(actionPressure);
                            this.OccurringSwitchValue.ActionPressure2 = actionPressure;
                        }
                    }
                }
            }
            else
            {
                // Without the multiplex switch, only the main channel is checked.
                if (this.SwitchValue.IsOccurred && this.OccurringSwitchValue != null &&
                    this.SwitchValue.CurrentStatus == this.OccurringSwitchValue.CurrentStatus)
                {
                    // Here the first status must equal Status2 exactly, so an Unknown first status
                    // passes only if Status2 is also Unknown.
                    if (FirstSwitchStatus == SwitchValue.Status2)
                    {
                        isOk = true;
                        var actionPressure = Cal2.MetrologyBase.Pressure.ConvertTo(this.SwitchValue.ActionPressure2, (UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);
                        actionedPressures.Add(actionPressure);
                        this.OccurringSwitchValue.ActionPressure2 = actionPressure;
                    }
                }
            }

            // True when at least one checked channel recorded an action pressure.
            return isOk;
        }
    }
}
