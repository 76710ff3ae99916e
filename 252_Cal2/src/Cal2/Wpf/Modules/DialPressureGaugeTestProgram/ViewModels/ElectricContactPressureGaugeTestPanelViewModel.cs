/*
 * Runs the panel for one electric-contact pressure gauge in a calibration test program. Readings
 * come from typed text, the camera recognizer or the nominal set point, and land in
 * NotTappedUUTValue, TappedUUTValue or UUTValue; setting IsConfirmUUTValue then marks a reading as
 * accepted. Contact switching follows a fixed order: ResetSwitchStatus clears the state and arms a
 * one-shot flag, the next valid SwitchValue becomes the baseline OccurringSwitchValue, and
 * IsSwitchActioned compares later values against that baseline. Test data is a
 * JJG52_2013_TestIemData built from the calibration profile, and SetCalRecordData stores it in the
 * calibration record as found, as left or both.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Util;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// 电接点压力表的相关操作
    /// </summary>
    public class ElectricContactPressureGaugeTestPanelViewModel : UUTTestPanelViewModelBase
    {
        /// <summary>
        /// 编辑万用表信息命令
        /// </summary>
        public IDelegateCommand EditMultimeterInfoCommand { get; private set; }

        /// <summary>
        /// 编辑电接点压力多路切换器命令
        /// </summary>
        public IDelegateCommand EditPressureMultiplexSwitchCommand { get; private set; }

        /// <summary>
        /// 采集非施压状态表值命令
        /// </summary>
        public IDelegateCommand CollectNotTappedUUTValueCommand { get; private set; }

        /// <summary>
        /// 采集施压状态表值命令
        /// </summary>
        public IDelegateCommand CollectTappedUUTValueCommand { get; private set; }

        /// <summary>
        /// 非施压状态表值按键焦点丢失命令
        /// </summary>
        public IDelegateCommand NotTappedUUTValueLostFocusCommand { get; private set; }

        #region 校准值相关
        /// <summary>
        /// 校准值按键焦点丢失命令
        /// </summary>
        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }

        /// <summary>
        /// 校准值按键双击命令
        /// </summary>
        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }

        /// <summary>
        /// 校准值按键失去焦点命令
        /// </summary>
        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }

        /// <summary>
        /// 校准值鼠标离开命令
        /// </summary>
        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }

        /// <summary>
        /// 检测项目“零值误差”勾选状态发生变化时所触发的事件
        /// </summary>
        public IDelegateCommand TestItemOfIsPassZeroErrorChangedCommand { get; private set; }
        #endregion

        #region 属性相关

        /// <summary>
        /// 背景的颜色
        /// </summary>
        private Brush _BackgroundTappedUUTValue = Brushes.White;

        #region  非施压状态

        /// <summary>
        /// 被测表非施压状态名义值
        /// </summary>
        private double _DescNotTappedUUTValue;

        /// <summary>
        /// 被测表非施压状态名义值
        /// </summary>
        public double DescNotTappedUUTValue
        {
            get
            {
                return _DescNotTappedUUTValue;
            }
            set
            {
                SetPropertyValue(ref _DescNotTappedUUTValue, value, () => DescNotTappedUUTValue);
            }
        }
        #endregion

        #region 施压状态
        /// <summary>
        /// 被测表施压状态名义值
        /// </summary>
        private double _DescTappedUUTValue;

        /// <summary>
        /// 被测表施压状态名义值
        /// </summary>
        public double DescTappedUUTValue
        {
            get
            {
                return _DescTappedUUTValue;
            }
            set
            {
                SetPropertyValue(ref _DescTappedUUTValue, value, () => DescTappedUUTValue);
            }
        }
        #endregion

        #region 非施压状态的表值
        /// <summary>
        /// 非施压状态名义值
        /// </summary>
        private string _DescNotTappedUUTValueString;

        /// <summary>
        /// 非施压状态名义值
        /// </summary>
        public string DescNotTappedUUTValueString
        {
            get
            {
                return _DescNotTappedUUTValueString;
            }
            set
            {
                SetPropertyValue(ref _DescNotTappedUUTValueString, value, () => DescNotTappedUUTValueString);
            }
        }
        #endregion

        #region 施压状态的表值
        
        /// <summary>
        /// 施压状态名义值
        /// </summary>
        private string _DescTappedUUTValueString;

        /// <summary>
        /// 施压状态名义值
        /// </summary>
        public string DescTappedUUTValueString
        {
            get
            {
                return _DescTappedUUTValueString;
            }
            set
            {
                SetPropertyValue(ref _DescTappedUUTValueString, value, () => DescTappedUUTValueString);
            }
        }

        /// <summary>
        /// Brush bound to the tapped-value input. SetNumericUpDownBackground and
        /// ClearNumericUpDownBackground are the members here that change it, so its colour follows
        /// the control index that the test program highlights.
        /// </summary>
        public Brush BackgroundTappedUUTValue
        {
            get
            {
                return _BackgroundTappedUUTValue;
            }

            set
            {
                SetPropertyValue(ref _BackgroundTappedUUTValue, value, () => BackgroundTappedUUTValue);
            }
        }
        #endregion

        #endregion

        #region 电接点示值状态与压力

        /// <summary>
        /// One-shot flag. ResetSwitchStatus sets it, and the SwitchValue setter clears it after
        /// copying the first valid value into OccurringSwitchValue. Later updates therefore leave
        /// that baseline alone until the next reset.
        /// </summary>
        private bool _NeedUpdateOccurringSwitchValue = false;

        /// <summary>
        /// Starts as Unknown and goes back to Unknown in ResetSwitchStatus. IsSwitchActioned
        /// compares it with Status2 or Status2L to decide whether a contact change counts as the
        /// awaited action.
        /// </summary>
        private SwitchStatus _FirstSwitchStatus = SwitchStatus.Unknown;

        /// <summary>
        /// 第一个示值状态
        /// </summary>
        public SwitchStatus FirstSwitchStatus
        {
            get
            {
                return _FirstSwitchStatus;
            }
            set
            {
                // Plain assignment with no property-changed notification, unlike the other
                // properties here, so a bound view only sees the new value when it reads the
                // property again.
                _FirstSwitchStatus = value;
            }
        }

        private SwitchValue _SwitchValue;

        /// <summary>
        /// 接点状态
        /// </summary>
        public SwitchValue SwitchValue
        {
            get
            {
                return _SwitchValue;
            }
            set
            {
                // The block runs only when SetPropertyValue reports a change, so assigning the
                // same reference again neither re-raises IsSwitchOn nor takes a baseline.
                if (SetPropertyValue(ref _SwitchValue, value, () => SwitchValue))
                {
                    // IsSwitchOn is computed from SwitchValue, so it has to be announced whenever
                    // SwitchValue changes.
                    RaisePropertyChanged(() => IsSwitchOn);
                    // A baseline is taken only while the reset flag is armed and the new value is
                    // non-null and valid. A null or invalid reading leaves the flag armed for the
                    // next one.
                    if (_NeedUpdateOccurringSwitchValue && _SwitchValue != null && _SwitchValue.IsValid())
                    {
                        // Cloning gives the baseline its own object, so live updates to
                        // SwitchValue do not alter it. CalculateOccurringStatus then derives the
                        // occurring state from the live value.
                        OccurringSwitchValue = _SwitchValue.Clone() as SwitchValue;

                        OccurringSwitchValue.CalculateOccurringStatus(_SwitchValue);

                        _NeedUpdateOccurringSwitchValue = false;
                    }
                }
            }
        }

        private SwitchValue _OccurringSwitchValue;

        /// <summary>
        /// 出现的接点状态
        /// </summary>
        public SwitchValue OccurringSwitchValue
        {
            get
            {
                return _OccurringSwitchValue;
            }
            set
            {
                SetPropertyValue(ref _OccurringSwitchValue, value, () => OccurringSwitchValue);
            }
        }

        /// <summary>
        /// 接点是否吸合
        /// </summary>
        public bool IsSwitchOn
        {
            get
            {
                // The null-conditional makes a missing SwitchValue read as off rather than throw.
                return SwitchValue?.CurrentStatus == SwitchStatus.On;
            }
        }

        #endregion


        /// <summary>
        /// Measuring device for the contacts. CloseDevice closes its CommInstance, and
        /// ResetSwitchStatus casts that instance to IMultimeter to clear its latched switch status.
        /// </summary>
        private ConfigurableDevice _WorkingMultimeter;

        /// <summary>
        /// 获取是否可以编辑万用表信息
        /// </summary>
        public bool CanEditMultimeterInfo
        {
            // Serves as the can-execute test for both edit commands: they are unavailable when no
            // test program is attached or while it reports a calibration in progress.
            get
            {
                if (TestProgramViewModel == null)
                    return false;

                return (!TestProgramViewModel.IsCalibratingStatus());
            }
        }

        /// <summary>
        /// 获取或设置万用表
        /// </summary>
        /// <value>
        /// 万用表
        /// </value>
        public ConfigurableDevice WorkingMultimeter
        {
            get
            {
                return _WorkingMultimeter;
            }

            set
            {
                SetPropertyValue(ref _WorkingMultimeter, value, () => WorkingMultimeter);
            }
        }


        /// <summary>
        /// Index of the selected test item, kept for binding. Changing it only raises a property
        /// change.
        /// </summary>
        private int _SelectedTestItemIndex;

        /// <summary>
        /// 选择的检测项目索引
        /// </summary>
        public int SelectedTestItemIndex
        {
            get
            {
                return _SelectedTestItemIndex;
            }

            set
            {
                SetPropertyValue(ref _SelectedTestItemIndex, value, () => SelectedTestItemIndex);
            }
        }

        /// <summary>
        /// Bound flag for whether the channel menu is open. It is stored and announced, with no
        /// further logic.
        /// </summary>
        private bool _IsOpenChannelMenu;

        /// <summary>
        /// 获取或设置是否 打开通道菜单
        /// </summary>
        public bool IsOpenChannelMenu
        {
            get
            {
                return _IsOpenChannelMenu;
            }

            set
            {
                SetPropertyValue(ref _IsOpenChannelMenu, value, () => IsOpenChannelMenu);
            }
        }


        /// <summary>
        /// Bound flag for controller auto calibration. It is stored and announced, with no further
        /// logic.
        /// </summary>
        private bool _IsControllerAutoCalibration;

        /// <summary>
        /// 获取或设置是否 控制器自动校准
        /// </summary>
        /// <value>
        /// 控制器自动校准
        /// </value>
        public bool IsControllerAutoCalibration
        {
            get
            {
                return _IsControllerAutoCalibration;
            }

            set
            {
                SetPropertyValue(ref _IsControllerAutoCalibration, value, () => IsControllerAutoCalibration);
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="uutInfo">
        /// 被测表信息
        /// </param>
        /// <param name="testConfig">
        /// 检测程序配置
        /// </param>
        /// <param name="ptpViewModel">
        /// 压力检测程序基础视图模型
        /// </param>
        public ElectricContactPressureGaugeTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // Both device-edit commands share the CanEditMultimeterInfo guard, so neither the
            // multimeter nor the multiplex switch can be edited during calibration.
            EditMultimeterInfoCommand = new DelegateCommand(EditMultimeterInfo, () => CanEditMultimeterInfo);
            EditPressureMultiplexSwitchCommand = new DelegateCommand(EditPressureMultiplexSwitchInfo, () => CanEditMultimeterInfo);
            CollectNotTappedUUTValueCommand = new DelegateCommand(CollectNotTappedUUTValue);
            CollectTappedUUTValueCommand = new DelegateCommand(CollectTappedUUTValue);
            // These commands take an object parameter: the view passes either the TextBox itself
            // or the set-point data row that the handler switches on.
            CalibrationDataLostFocusCommand = new DelegateCommand<object>(CalibrationDataLostFocus);
            CalibrationDataDoubleClickCommand = new DelegateCommand<object>(CalibrationDataDoubleClick);
            CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(CalibrationDataLostKeyBoardFocus);
            CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(CalibrationDataMouseLeave);
            NotTappedUUTValueLostFocusCommand = new DelegateCommand(NotTappedUUTValueLostFocus);
            TestItemOfIsPassZeroErrorChangedCommand = new DelegateCommand(TestItemOfIsPassZeroErrorChanged);
        }

        /// <summary>
        /// Hands the current multimeter to the test program's shared lab-device editor. A null
        /// WorkingMultimeter is passed through unchanged.
        /// </summary>
        private void EditMultimeterInfo()
        {
            TestProgramViewModel.EditLabDeviceInfo(WorkingMultimeter);
        }

        /// <summary>
        /// The multiplex switch is edited entirely by the test program. This panel only forwards
        /// the request.
        /// </summary>
        private void EditPressureMultiplexSwitchInfo()
        {
            TestProgramViewModel.EditPressureMultiplexSwitch();
        }
        /// <summary>
        /// 校准值文本框鼠标移出事件
        /// </summary>
        /// <param name="obj"></param>
        private void CalibrationDataMouseLeave(object obj)
        {
            // A read-only box is made non-focusable when the mouse leaves. It regains focusability
            // only after a double-click has made it editable.
            if (obj is TextBox)
            {
                TextBox textBox = obj as TextBox;

                textBox.Focusable = !textBox.IsReadOnly;
            }
        }

        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            //校准值按键失去焦点 (因为双击 View_UserControlDoubleClick下TextBlock失去焦点 才触发这个事件) ---    修改此按键属性 恢复到View.xml中初始化样式
            if (obj is TextBox)
            {
                TextBox textBox = obj as TextBox;
                // Restores the idle look: fully transparent background (alpha 0), centred text,
                // read-only and non-focusable. This is the exact reverse of
                // CalibrationDataDoubleClick.
                textBox.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                textBox.TextAlignment = TextAlignment.Center;
                textBox.IsReadOnly = true;
                textBox.Focusable = false;
            }
        }

        /// <summary>
        /// 校准值控件 双击事件
        /// </summary>
        /// <param name="obj">校准值按键</param>
        private void CalibrationDataDoubleClick(object obj)
        {
            if (obj is TextBox)
            {
                TextBox textBox = obj as TextBox;
                // Switches to the editing look with an opaque white background and left alignment.
                // Selecting all text makes the first keystroke replace the old value.
                textBox.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                textBox.TextAlignment = TextAlignment.Left;
                textBox.IsReadOnly = false;
                textBox.SelectAll();
            }
        }
        /// <summary>
        /// 校准值文本框失去焦点
        /// </summary>
        /// <param name="sender"></param>
        private void CalibrationDataLostFocus(object sender)
        {
            // The sender is the data row that was edited, and its type picks the path. A
            // round-trip pressure row is copied into the test data, recalculated and time-stamped,
            // then passed to the program's zero-calibration annotation. An electric-contact row
            // gets the same copy and calculation but no annotation. Any other sender is ignored.
            if (sender is RoundTripDialPressureGaugeSetPointData)
            {
                // The row work is queued through the base class's dispatcher helpers. The pressure
                // branch uses DispatcherInvoke and the contact branch uses DispatcherBeginInvoke.
                DispatcherInvoke(new Action(() =>
                {
                    ((UUTTestData as JJG52_2013_TestIemData) as TestDataBase).AssignmentData((sender as RoundTripDialPressureGaugeSetPointData) as SetPointDataBase);
                    (sender as RoundTripDialPressureGaugeSetPointData as SetPointDataBase).Calculate();
                    (sender as RoundTripDialPressureGaugeSetPointData as SetPointDataBase).FinishTestDate = DateTime.Now;

                    (TestProgramViewModel as ElectricContactPressureGaugeTestProgramViewModel).ZeroCalibrationAutomaticAnnotation(this, sender as RoundTripDialPressureGaugeSetPointData);
                }));
            }
            else if (sender is ElectricContactPressureGaugeSetPointData)
            {
                DispatcherBeginInvoke(new Action(() =>
                {
                    ((UUTTestData as JJG52_2013_TestIemData) as TestDataBase).AssignmentData((sender as ElectricContactPressureGaugeSetPointData) as SetPointDataBase);

                    // The start time is written only once, so editing the same row again keeps the
                    // original start. The finish time is refreshed on every edit.
                    if (!(sender as ElectricContactPressureGaugeSetPointData as SetPointDataBase).StartTestDate.HasValue)
                        (sender as ElectricContactPressureGaugeSetPointData as SetPointDataBase).StartTestDate = DateTime.Now;

                    (sender as ElectricContactPressureGaugeSetPointData as SetPointDataBase).Calculate();
                    (sender as ElectricContactPressureGaugeSetPointData as SetPointDataBase).FinishTestDate = DateTime.Now;
                }));
            }
        }

        /// <summary>
        /// 非施压状态表值按键焦点丢失命令
        /// </summary>
        private void NotTappedUUTValueLostFocus()
        {
            // Leaving the non-tapped field copies its value into the tapped field, so the tapped
            // reading starts out equal to the non-tapped one.
            TappedUUTValue = NotTappedUUTValue;
        }

        /// <summary>
        /// 检测项目“零值误差”勾选状态发生变化时所触发的事件
        /// </summary>
        private void TestItemOfIsPassZeroErrorChanged()
        {
        }

        /// <summary>
        /// 初始化测试数据
        /// </summary>
        public override void InitializeTestData()
        {
            // Test data is built only when the program has a calibration profile; otherwise
            // UUTTestData keeps its previous value.
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                var pGaugeInfo = UUTInfo as ElectricContactPressureGaugeInfo;
                UUTTestData = new JJG52_2013_TestIemData(UUTInfo as ElectricContactPressureGaugeInfo, TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                // Only calibration items whose ServiceCondition equals the gauge's own condition
                // are loaded. An item for another condition never appears in the test data.
                UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            }
        }

        /// <summary>
        /// 初始化其它检测项目的测试数据
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            var pGaugeInfo = UUTInfo as ElectricContactPressureGaugeInfo;
            // Uses fresh data when there is no record, or when the record has neither as-left nor
            // as-found data. Otherwise as-left data takes priority over as-found data.
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
                OtherItemTestData = new JJG52_2013_TestIemData(UUTInfo as ElectricContactPressureGaugeInfo, TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
            else
            {
                if (CalRecord.AsLeftData != null)
                    OtherItemTestData = CalRecord.AsLeftData;
                else
                    OtherItemTestData = CalRecord.AsFoundData;
            }
            // The gauge info is reassigned even on data loaded from a record, so the other-item
            // data refers to the current gauge before its items are filtered.
            OtherItemTestData.UUTInfo = pGaugeInfo;
            OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }

        /// <summary>
        /// 编辑被检表信息
        /// </summary>
        /// <param name="dialogResult">
        /// 为真则检测表信息被编辑，为假则相反
        /// </param>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // Building and reloading the info yields a separate copy. _tempUUTBaseInfo keeps that
            // pre-edit snapshot for IsIndictorInfoChange to compare against after editing.
            var uutInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as ElectricContactPressureGaugeInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(uutInfo.BuildInfo());

            // The dialog edits a UUT object made from the snapshot. Saved calibration-profile data
            // is carried over so the dialog does not drop it.
            var oldUUT = (_tempUUTBaseInfo as ElectricContactPressureGaugeInfo).ConvertToUUT();

            if (UUTInfo.UUT != null)
                oldUUT.CalProfileData = UUTInfo.UUT.CalProfileData;

            // Dialog settings: OK button shown, gauge type locked, opened from a test program, and
            // no batch editing.
            var editViewModel = new EditUUTViewModel(oldUUT, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };

            // ShowView returns a nullable result, and only an explicit true applies the edit.
            // False or null leaves UUTInfo and dialogResult untouched.
            var showResult = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editViewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);

            if (showResult == true)
            {
                dialogResult = true;
                // The edited UUT is turned back into gauge info. If the result is not an
                // electric-contact gauge, nothing is replaced, although dialogResult is already
                // true.
                uutInfo = UUTBaseInfo.CreateInstance(oldUUT) as ElectricContactPressureGaugeInfo;
                if (uutInfo != null)
                {
                    UUTInfo = uutInfo;

                    // A changed contact adjust type is written into the profile, and the contact
                    // set points are divided again to match it. With no profile this step is
                    // skipped.
                    if (TestProgramViewModel.CalibrationProfile != null && uutInfo.ElectricContactAdjustType != (TestProgramViewModel.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactAdjustType)
                    {
                        (TestProgramViewModel.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactAdjustType = uutInfo.ElectricContactAdjustType;
                        (TestProgramViewModel.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile).AutoDivideElectricContactSetPoints();
                    }
                    // The base edit logic runs only after a valid gauge info has replaced UUTInfo.
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        /// <summary>
        /// 判断指示部件信息是否已更改
        /// </summary>
        /// <returns>
        /// 是否已更改：true [变更]，false [未变更]
        /// </returns>
        public override bool IsIndictorInfoChange()
        {
            // Compares the snapshot taken in EditUUTInfo with the current info on six fields:
            // sensor type, range, accuracy, resolution, instrument type and contact adjust type.
            // Every check runs, and any single difference returns true. EditUUTInfo must have run
            // first so the snapshot exists.
            var uutInfo = _tempUUTBaseInfo as ElectricContactPressureGaugeInfo;
            var newUutInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as ElectricContactPressureGaugeInfo;
            bool isChange = false;
            if (uutInfo.SensorType != newUutInfo.SensorType)
                isChange = true;
            if (uutInfo.Range != newUutInfo.Range)
                isChange = true;
            if (uutInfo.Accuracy != newUutInfo.Accuracy)
                isChange = true;
            if (uutInfo.Resolution != newUutInfo.Resolution)
                isChange = true;
            if (uutInfo.InstrumentType != newUutInfo.InstrumentType)
                isChange = true;
            if (uutInfo.ElectricContactAdjustType != newUutInfo.ElectricContactAdjustType)
                isChange = true;
            return isChange;
        }

        /// <summary>
        /// 设置被检表数据格式
        /// </summary>
        public override void SetUUTDataFormat()
        {
            // The input step is the gauge resolution times the default estimated accuracy, rounded
            // to 7 decimals. For example, resolution 0.5 and accuracy 0.2 give 0.1. With one
            // decimal digit, the format becomes "0.0" and the rounded text "0.1" becomes the
            // interval ".1".
            var defaultEstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
            var uut = UUTInfo as ElectricContactPressureGaugeInfo;
            var resolution = Math.Round(uut.Resolution * defaultEstimatedAccuracy, 7);
            var resolutionDigits = DecimalDigitsRound.GetDataDigits(resolution);
            // The table covers 0 to 7 decimal digits, which matches the 7-decimal rounding of the
            // step above.
            var format = new[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            // The leading "0." becomes ".", so a step such as 0.1 is written as ".1" for the input
            // control.
            UUTDataInputInterval = DecimalDigitsRound.Round(resolution, resolutionDigits).Replace("0.", ".");
            UUTDataInputFormat = format[resolutionDigits];
        }

        /// <summary>
        /// 关闭设备
        /// </summary>
        public override void CloseDevice()
        {
            // The multimeter connection is closed only if both the device and its comm instance
            // exist. No other device is closed here.
            if (WorkingMultimeter != null && WorkingMultimeter.CommInstance != null)
                WorkingMultimeter.CommInstance.Close();
        }

        /// <summary>
        /// 创建压力控制器获得焦点时的消息
        /// </summary>
        /// <returns>压力控制器获得焦点时的消息</returns>
        public override DialControlGotFocusMessage CreateDialControlGotFocusMessage()
        {
            // Fills the dial-control message from the gauge: range ends in pressure, step size,
            // the tolerance at the current set point, the set point rounded to the resolution
            // step, and the stop-pin flag.
            var dialControlGotFocusMessage = new DialControlGotFocusMessage();
            var uut = UUTInfo as ElectricContactPressureGaugeInfo;
            dialControlGotFocusMessage.RangeStart = uut.Range.Down.P;
            dialControlGotFocusMessage.RangeEnd = uut.Range.Up.P;
            dialControlGotFocusMessage.Resolution = Math.Round(uut.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7);
            dialControlGotFocusMessage.Tolerance = uut.GetTolerance(TestProgramViewModel.DialControlSetPoint, RefValue);
            dialControlGotFocusMessage.SetPoint = DecimalDigitsRound.RoundDoubleDataByResolution(TestProgramViewModel.DialControlSetPoint, uut.Resolution, GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
            dialControlGotFocusMessage.Shotpin = uut.StopPin;
            // With tapping enabled, the non-tapped reading is the current pressure; otherwise the
            // plain UUT value is. The result is also kept in CurrentPressureValue.
            CurrentPressureValue = TestProgramViewModel.CalibrationProfile.IsTapping ? NotTappedUUTValue : UUTValue;

            dialControlGotFocusMessage.CurrentPressureValue = CurrentPressureValue;

            return dialControlGotFocusMessage;
        }

        /// <summary>
        /// 清除数字表控件背景颜色
        /// </summary>
        public override void ClearNumericUpDownBackground()
        {
            BackgroundTappedUUTValue = Brushes.White;
            base.ClearNumericUpDownBackground();
        }

        /// <summary>
        /// 设置数字表控件背景颜色
        /// </summary>
        /// <param name="index">颜色的数组下标</param>
        public override void SetNumericUpDownBackground(int index)
        {
            // Index 1 is the tapped-value control. Any other index leaves this panel's tapped
            // brush white, and the base class handles its own controls.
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
        /// 设置数字表控件数值
        /// </summary>
        /// <param name="index">数字表控件实例数组下标</param>
        /// <param name="value">控件数值</param>
        public override void SetNumericUpDownValue(int index, double value)
        {
            // Maps control indices to values: 0 sets the non-tapped value and copies it into the
            // tapped one, 1 sets only the tapped value, 2 sets the plain UUT value, and any other
            // index is ignored.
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
        /// 设置校准记录数据
        /// </summary>
        /// <param name="dataType">校准数据类型</param>
        public override void SetCalRecordData(TestDataType dataType)
        {
            // As-found and as-left each store the current test data directly. The combined case
            // always stores the current data as as-left, then chooses what becomes as-found below.
            if (dataType == TestDataType.AsFound)
            {
                CalRecord.AsFoundData = UUTTestData;
            }
            else if (dataType == TestDataType.AsLeft)
            {
                CalRecord.AsLeftData = UUTTestData;
            }
            else if (dataType == TestDataType.AsFoundAndAsLeft)//1.2.4中的单程
            {
                CalRecord.AsLeftData = UUTTestData;

                // This local may be swapped for a record rebuilt from SourceCalData, but every
                // write still goes to the CalRecord property.
                var calRecord = CalRecord;

                // With no as-found data and no source data, the current data serves as both
                // as-found and as-left.
                if (calRecord.AsFoundData == null)
                {
                    if (calRecord.SourceCalData == null)
                    {
                        CalRecord.AsFoundData = UUTTestData;
                        return;
                    }
                    else
                    {
                        // The record is rebuilt from the source data. If it holds neither side,
                        // the current data becomes as-found as well.
                        calRecord = CalibrationDataDAO.CreateCalibrationRecord(calRecord.SourceCalData);
                        if (calRecord.AsFoundData == null && calRecord.AsLeftData == null)
                        {
                            CalRecord.AsFoundData = UUTTestData;
                            return;
                        }
                    }
                }

                // If only one side is present, whether in the live record or the rebuilt one,
                // there is nothing to merge, so the current data becomes as-found.
                if (calRecord.AsFoundData == null || calRecord.AsLeftData == null)
                {
                    CalRecord.AsFoundData = UUTTestData;
                    return;
                }

                #region 加载然后填充数据参数 从asfound 拿教育数据来填充到asleft数据中
                
                // Both sides exist, so a merged as-found is built. The as-found data supplies
                // every test item that the current profile has switched off.
                var tmpAsFoundData = calRecord.AsFoundData;
                // Profile settings are read from the cloned as-found profile and written into the
                // profile of the cloned current data, so the stored as-left data is not edited
                // here.
                var tmpAsFoundProfile = tmpAsFoundData.Profile.Clone() as ElectricContactPressureGaugeCalibrationProfile;
                var tmpAsLeftData = (UUTTestData as JJG52_2013_TestIemData).Clone() as JJG52_2013_TestIemData;

                var tmpAsLeftProfile = tmpAsLeftData.Profile as ElectricContactPressureGaugeCalibrationProfile;
                // When the pressure test item is off in the current profile, its cycles, positive
                // and negative point counts and point lists are taken from as-found.
                if (!tmpAsLeftProfile.EnablePressureTestItem)
                {
                    tmpAsLeftProfile.Cycles = tmpAsFoundProfile.Cycles;
                    tmpAsLeftProfile.SetPointNumber = tmpAsFoundProfile.SetPointNumber;
                    tmpAsLeftProfile.NegativeSetPointNumber = tmpAsFoundProfile.NegativeSetPointNumber;
                    tmpAsLeftProfile.Points = tmpAsFoundProfile.Points;
                    tmpAsLeftProfile.TestProgramPoints = tmpAsFoundProfile.TestProgramPoints;
                }
                // When the contact test item is off, the contact point count, set points and
                // upper-limit set points are taken from as-found.
                if (!tmpAsLeftProfile.EnableElectricContactPointTestItem)
                {
                    tmpAsLeftProfile.ElectricContactSetPointNumber = tmpAsFoundProfile.ElectricContactSetPointNumber;
                    tmpAsLeftProfile.ElectricContactSetPoints = tmpAsFoundProfile.ElectricContactSetPoints;
                    tmpAsLeftProfile.ElectricContactUpperLimitSetPoints = tmpAsFoundProfile.ElectricContactUpperLimitSetPoints;
                }

                if (!tmpAsLeftProfile.EnablePressureTestItem)
                {
                    ObservableCollection<RoundTripDialPressureGaugeSetPointData> converttedPressureData = null;
                    // Older ElectricContactPressureGauge_TestData is converted to symmetric
                    // pressure data shaped by the clone. JJG52 data already holds PressureData and
                    // is used directly.
                    if (tmpAsFoundData is ElectricContactPressureGauge_TestData)
                        converttedPressureData = (tmpAsFoundData as ElectricContactPressureGauge_TestData).ConvertToSymmetricPressureData(tmpAsLeftData);
                    else if (tmpAsFoundData is JJG52_2013_TestIemData)
                    {
                        converttedPressureData = (tmpAsFoundData as JJG52_2013_TestIemData).PressureData;
                    }
                    // Only a non-empty result replaces the pressure data. The grouped list is then
                    // rebuilt by CycleIndex so that grouping matches the new rows.
                    if (converttedPressureData != null && converttedPressureData.Count > 0)
                    {
                        tmpAsLeftData.PressureData = converttedPressureData;
                        tmpAsLeftData.GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(tmpAsLeftData.PressureData, "CycleIndex");
                    }
                }
                if (!tmpAsLeftProfile.EnableElectricContactPointTestItem)
                {
                    ObservableCollection<ElectricContactPressureGaugeSetPointData> converttedEletcContactData = null;
                    if (tmpAsFoundData is ElectricContactPressureGauge_TestData)
                        converttedEletcContactData = (tmpAsFoundData as ElectricContactPressureGauge_TestData).SourceElectricContactData;
                    else if (tmpAsFoundData is JJG52_2013_TestIemData)
                    {
                        converttedEletcContactData = (tmpAsFoundData as JJG52_2013_TestIemData).ElectricContactPressureData;
                    }
                    // Contact data needs only a non-null result, so an empty collection from
                    // as-found still replaces the clone's contact data.
                    if (converttedEletcContactData != null)
                    {
                        tmpAsLeftData.ElectricContactPressureData = converttedEletcContactData;
                    }
                }
                #endregion
                
                // The merged clone becomes as-found, while as-left remains the data stored at the
                // start of this branch.
                CalRecord.AsFoundData = tmpAsLeftData;

            }
        }

        /// <summary>
        /// 获取输出信号类型
        /// </summary>
        /// <returns>
        /// 输出信号类型：SW [开关信号]
        /// </returns>
        public override string GetOutputSignalType()
        {
            // Electric-contact gauges report the fixed signal type "SW", a switch signal.
            return "SW";
        }

        /// <summary>
        /// 采集非施压状态表值
        /// </summary>
        public void CollectNotTappedUUTValue()
        {
            // Picks the row for the current point and cycle. CycleIndex counts from 1 and the list
            // from 0, hence the minus one. The standard error is the real reference pressure minus
            // the nominal set point.
            var pressureData = (UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];

            var stdPointError = TestProgramViewModel.RealReferencePressure.P - pressureData.SetPoint;

            if (!string.IsNullOrEmpty(NotTappedUUTValueString))
            {
                double value = 0;
                // Text that does not parse leaves both the value and the text unchanged. Parsed
                // text is stored and then rewritten rounded to the gauge's decimal digits.
                if (double.TryParse(NotTappedUUTValueString, out value))
                {
                    NotTappedUUTValue = value;
                    NotTappedUUTValueString = value.Round(UUTTestData.UUTDecimalDigits);
                }
            }
            else
            {
                // Empty text is filled with the set point, or with the set point minus the
                // standard error under DUTTargetingWithFix. Example: set point 1.0 and reference
                // 1.02 give an error of 0.02 and a value of 0.98.
                NotTappedUUTValue = (TestProgramViewModel.CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix ? pressureData.SetPoint - stdPointError : pressureData.SetPoint);
                NotTappedUUTValueString = NotTappedUUTValue.Round(UUTTestData.UUTDecimalDigits);
            }
        }

        /// <summary>
        /// 采集施压状态表值
        /// </summary>
        public void CollectTappedUUTValue()
        {
            // Uses the same row selection and error as CollectNotTappedUUTValue. isValid stays
            // false only when text is present but cannot be parsed.
            var pressureData = (UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1];

            var stdPointError = TestProgramViewModel.RealReferencePressure.P - pressureData.SetPoint;

            bool isValid = false;

            if (!string.IsNullOrEmpty(TappedUUTValueString))
            {
                double value = 0;
                if (double.TryParse(TappedUUTValueString, out value))
                {
                    TappedUUTValue = value;
                    TappedUUTValueString = value.Round(UUTTestData.UUTDecimalDigits);
                    isValid = true;
                }
            }
            else
            {
                TappedUUTValue = (TestProgramViewModel.CalibrationProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix ? pressureData.SetPoint - stdPointError : pressureData.SetPoint);
                TappedUUTValueString = TappedUUTValue.Round(UUTTestData.UUTDecimalDigits);
                isValid = true;
            }

            // With tapping, the non-tapped reading is collected as well, from its own text. This
            // happens even when the tapped text could not be parsed.
            if (TestProgramViewModel.CalibrationProfile.IsTapping)
            {
                CollectNotTappedUUTValue();
            }

            if (isValid)
            {
                // Without tapping, the tapped reading is the final UUT value and replaces both
                // UUTValue and its text.
                if (!TestProgramViewModel.CalibrationProfile.IsTapping)
                {
                    UUTValue = TappedUUTValue;
                    UUTValueString = TappedUUTValueString;
                }

                #region 电接点示值完成后如触发了单程流程的完成 则提示点击下一步应由采集UUT表值执行
                //电接点示值完成后如触发了单程流程的完成 则提示点击下一步应由采集UUT表值执行
                var etpvm = TestProgramViewModel as ElectricContactPressureGaugeTestProgramViewModel;

                // The early return applies only when the test program is an
                // ElectricContactPressureGaugeTestProgramViewModel. With any other program type, a
                // valid value is always confirmed.
                if (etpvm != null)
                {
                    if (!etpvm.IsCalOneWay && etpvm.IsOneWayReverseCalRoundTrip)
                        return;
                }

                #endregion

                // Marks the collected value as accepted. An unparsable tapped entry never reaches
                // this point.
                IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// 自动读值
        /// </summary>
        /// <param name="isTapping">
        /// 为真则是施压，为假则相反
        /// </param>
        /// <param name="isTappedValue">
        /// 为真则捕获施压状态下的值，为假则捕获非施压状态下的值
        /// </param>
        public override void AutoReadValue(bool isTapping, bool isTappedValue)
        {
            // Waits 200 ms on the calling thread before choosing a reader.
            Thread.Sleep(200);

            IInstrumentRecognizer camera = null;

            // Gen2 programs use the reader registered for this panel, if any. Otherwise the shared
            // scanned camera is used.
            if (TestProgramViewModel.IsGen2Recognizer)
            {
                var reader = TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (reader != null)
                    camera = reader.Reader;
            }
            else
                camera = ScanedCamera.CameraInstance;

            if (TestProgramViewModel.IsGen2Recognizer)
            {
                // Gen2 with tapping: the tapped reading is recognized and corrected, then paired
                // with the non-tapped reading. Without a running camera, the nominal set point is
                // used instead. Only the tapped step confirms, so a non-tapped reading alone does
                // not.
                if (isTapping)
                {
                    if (isTappedValue)
                    {
                        if (camera != null && camera.IsStartReading)
                        {
                            TappedUUTValue = GetRecognizerCorrectionValue(AutoReaderValueOptimizer.GetRecognizeValue(camera, UUTInfo, MeterType.DialPressureGauge, true, ReadingModeOfIntelligentRecognizer.Analysis, TestConfiguration.IntegratedTapperProfile.CollectCount), TestProgramViewModel.CurrentSetPoint.SetPoint);
                            TappedUUTValueImageFileID = SaveCameraImage(camera);

                            var notTappedValue = NotTappedUUTValue;
                            var tappedValue = TappedUUTValue;
                            // The pair is adjusted in local copies through ref parameters, then
                            // written back to both properties.
                            ModifyVauleByToleranceOfTapped(ref notTappedValue, ref tappedValue, TestProgramViewModel.CurrentSetPoint.SetPoint);

                            TappedUUTValue = tappedValue;
                            NotTappedUUTValue = notTappedValue;
                        }
                        else
                        {
                            TappedUUTValue = ((UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1] as SetPointDataBase).SetPoint;
                        }
                        IsConfirmUUTValue = true;
                    }
                    else
                    {
                        if (camera != null && camera.IsStartReading)
                        {
                            NotTappedUUTValue = GetRecognizerCorrectionValue(AutoReaderValueOptimizer.GetRecognizeValue(camera, UUTInfo, MeterType.DialPressureGauge, true, ReadingModeOfIntelligentRecognizer.Analysis, TestConfiguration.IntegratedTapperProfile.CollectCount), TestProgramViewModel.CurrentSetPoint.SetPoint);
                            NotTappedUUTValueImageFileID = SaveCameraImage(camera);
                        }
                        else
                        {
                            NotTappedUUTValue = ((UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1] as SetPointDataBase).SetPoint;
                        }
                    }
                }
                else
                {
                    // Gen2 without tapping: the corrected reading goes to UUTValue, while the
                    // image id is stored in NotTappedUUTValueImageFileID.
                    UUTValue = GetRecognizerCorrectionValue(AutoReaderValueOptimizer.GetRecognizeValue(camera, UUTInfo, MeterType.DialPressureGauge, true, ReadingModeOfIntelligentRecognizer.Analysis, TestConfiguration.IntegratedTapperProfile.CollectCount), TestProgramViewModel.CurrentSetPoint.SetPoint);
                    NotTappedUUTValueImageFileID = SaveCameraImage(camera);
                    IsConfirmUUTValue = true;
                }
            }
            else
            {
                // Legacy camera path: the camera's own reading value is taken without recognizer
                // correction, falling back to the set point when the camera is not reading. Either
                // way the value is confirmed.
                if (camera != null && camera.IsStartReading)
                {
                    UUTValue = ScanedCamera.ReadingValue;
                    NotTappedUUTValueImageFileID = SaveCameraImage(camera);
                }
                else
                {
                    UUTValue = ((UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[TestProgramViewModel.PointIndex].SetPointDataList[TestProgramViewModel.CycleIndex - 1] as SetPointDataBase).SetPoint;
                }
                IsConfirmUUTValue = true;
            }
        }

        /// <summary>
        /// 自动施压
        /// </summary>
        public override void AutoTapping()
        {
            // Gen2 taps only when this panel's reader implements IIntegratedTapper, using the
            // count, interval and strength from the tapper profile.
            if (TestProgramViewModel.IsGen2Recognizer)
            {
                IInstrumentRecognizer reader = null;
                var tmpReader = TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (tmpReader != null)
                    reader = tmpReader.Reader;

                if (reader != null && reader is IIntegratedTapper)
                {
                    (reader as IIntegratedTapper).Tap(TestConfiguration.IntegratedTapperProfile.TappingCount, TestConfiguration.IntegratedTapperProfile.TappingInterval, TestConfiguration.IntegratedTapperProfile.TappingStrength);
                }
            }
            else
            {
                // The legacy path taps with the camera parameters' count and time, and only if a
                // camera and tapper exist.
                if (ScanedCamera != null && ScanedCamera.TapperInstance != null)
                    ScanedCamera.TapperInstance.Tap(ScanedCamera.CameraParameter.TappingCount, ScanedCamera.CameraParameter.TappingTime);
            }
        }

        /// <summary>
        /// 导入检测项目数据
        /// </summary>
        public override void ImportOtherItemTestData()
        {
            //静态导入检测项目数据中的采集信息认为UUTTestData信息
            if (OtherItemTestData != null)
            {
                // When no test data exists yet, it is created first. The profile comes from the
                // program; failing that, from the UUT's saved profile data; otherwise a new empty
                // electric-contact profile is used.
                if (UUTTestData == null)
                {
                    CalibrationProfileBase profile = new ElectricContactPressureGaugeCalibrationProfile();//检校配置对象
                    if (TestProgramViewModel.CalibrationProfile != null)
                    {
                        profile = TestProgramViewModel.CalibrationProfile;//不来自检校档案
                    }
                    else
                    {
                        if (UUTInfo.UUT != null && UUTInfo.UUT.CalProfileData != null)
                        {
                            profile = CalibrationProfileBase.GetUUTCalibrationProfile(UUTInfo.UUT.CalProfileData);//来自检校档案：解析已保存的文件
                            // Environment, date and verifier are filled in only when parsing
                            // produced a concrete profile type, not the plain base class.
                            if (profile.GetType() != typeof(CalibrationProfileBase))
                            {
                                GlobalDAO.GetEnvironmentInfo(profile);

                                profile.CalibrationDate = DateTime.Now;
                                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                            }
                        }
                    }
                    UUTTestData = new JJG52_2013_TestIemData(UUTInfo as ElectricContactPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);

                }
                // The other-item data is always imported into whichever test data now exists.
                UUTTestData.ImportOtherItemTestData(OtherItemTestData);
            }
        }

        /// <summary>
        /// 非施压状态下的表值是否在允许误差内
        /// </summary>
        public bool _IsNotTappedIndicationWithinTolerance;

        /// <summary>
        /// 非施压状态下的表值是否在允许误差内
        /// </summary>
        public bool IsNotTappedIndicationWithinTolerance
        {
            get
            {
                return _IsNotTappedIndicationWithinTolerance;
            }
            set
            {
                SetPropertyValue(ref _IsNotTappedIndicationWithinTolerance, value, () => IsNotTappedIndicationWithinTolerance);
            }
        }

        /// <summary>
        /// 施压状态下的表值是否在允许误差内
        /// </summary>
        public bool _IsTappedIndicationWithinTolerance;

        /// <summary>
        /// 施压状态下的表值是否在允许误差内
        /// </summary>
        public bool IsTappedIndicationWithinTolerance
        {
            get
            {
                return _IsTappedIndicationWithinTolerance;
            }
            set
            {
                SetPropertyValue(ref _IsTappedIndicationWithinTolerance, value, () => IsTappedIndicationWithinTolerance);
            }
        }

        /// <summary>
        /// 重置接点状态
        /// </summary>
        public void ResetSwitchStatus()
        {
            // Clears the multimeter's latched switch status. ResetSwitchStatus must run before
            // IsSwitchActioned can detect a fresh action.
            if (WorkingMultimeter != null)
            {
                (WorkingMultimeter.CommInstance as IMultimeter).ClearSwitchStatus();
            }

            if (TestProgramViewModel.EnabledParallelCollector)
            {
                // With a parallel collector, the channel whose Positioin matches the selected
                // channel has its original status reset to Unknown. A matching channel is expected
                // to exist.
                var cbChannelInfo = SelectedParallelCollectorBoardParameterInfo.ChannelInfoList.Where(p => p.Positioin == SelectedParallelCollectorChannelParameterInfo.Positioin).First().ChannelDataInfo;
                cbChannelInfo.OriginalStatus = SwitchStatus.Unknown;
            }

            // Clearing SwitchValue before arming the flag means the null assignment takes no
            // baseline. The next valid reading then becomes OccurringSwitchValue.
            SwitchValue = null;
            FirstSwitchStatus = SwitchStatus.Unknown;
            _NeedUpdateOccurringSwitchValue = true;
        }

        /// <summary>
        /// 电接点是否动作
        /// </summary>
        /// <param name="actionedPressures">动作时压力列表</param>
        public bool IsSwitchActioned(out List<Pressure> actionedPressures, bool isUpper)
        {
            // With no SwitchValue, the method returns true and an empty list. Each detected action
            // adds one pressure, so the list holds up to two entries.
            var result = false;

            actionedPressures = new List<Pressure>();

            if (SwitchValue == null)
                return true;

            // With the multiplex switch, a three-adjustment profile checks only one contact per
            // call: non-L fields when isUpper is false, L fields when it is true. Other profiles
            // check both contacts.
            if (TestProgramViewModel.EnabledPressureMultiplexSwitch)
            {
                var needTestLower = true;
                var vm = TestProgramViewModel?.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;
                if (vm != null)
                {
                    if (vm.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                    {
                        needTestLower = false;
                    }
                }

                if (needTestLower || !isUpper)
                {
                        // An action counts when the contact has occurred, a baseline exists and
                        // the current state matches the baseline's state. FirstSwitchStatus must
                        // still be Unknown or equal Status2.
                        if (SwitchValue.IsOccurred && OccurringSwitchValue != null && SwitchValue.CurrentStatus == OccurringSwitchValue.CurrentStatus)
                        {
                            if (FirstSwitchStatus == SwitchStatus.Unknown || FirstSwitchStatus == SwitchValue.Status2)
                            {
                                result = true;
                                // The action pressure is converted into the gauge range's unit
                                // before it is listed and written back into the baseline.
                                var actualPressure = Pressure.ConvertTo(SwitchValue.ActionPressure2, (UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);
                                actionedPressures.Add(actualPressure);
                                OccurringSwitchValue.ActionPressure2 = actualPressure;
                            }
                        }
                }
                
                if (needTestLower || isUpper)
                {
                    if (SwitchValue.IsOccurredL && OccurringSwitchValue != null && SwitchValue.CurrentStatusL == OccurringSwitchValue.CurrentStatusL)
                    {
                        
                        // Lower-suffixed fields use the same test, and the converted pressure is
                        // stored in the baseline's ActionPressure2 as well.
                        if (FirstSwitchStatus == SwitchStatus.Unknown || FirstSwitchStatus == SwitchValue.Status2L)
                        {
                            result = true;
                            var actualPressure = Pressure.ConvertTo(SwitchValue.ActionPressure2L, (UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);
                            actionedPressures.Add(actualPressure);
                            OccurringSwitchValue.ActionPressure2 = actualPressure;
                        }
                    }
                }
            }
            else
            {
                // Without the multiplex switch, only the main contact is checked.
                // FirstSwitchStatus must equal Status2 exactly, so Unknown passes only if Status2
                // is Unknown.
                if (SwitchValue.IsOccurred && OccurringSwitchValue != null && SwitchValue.CurrentStatus == OccurringSwitchValue.CurrentStatus)
                {
                    if (FirstSwitchStatus == SwitchValue.Status2)
                    {
                        result = true;
                        var actualPressure = Pressure.ConvertTo(SwitchValue.ActionPressure2, (UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);
                        actionedPressures.Add(actualPressure);
                        OccurringSwitchValue.ActionPressure2 = actualPressure;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取校正识别器的值
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="setPoint">设定点</param>
        /// <returns>校正后的值</returns>
        public override double GetRecognizerCorrectionValue(double value, double setPoint)
        {
            // A NaN value or set point is returned unchanged. Gauge info uses the gauge tolerance,
            // and other info types defer to the base class.
            if (!(double.IsNaN(value) || double.IsNaN(setPoint)))
            {
                var uut = UUTInfo as ElectricContactPressureGaugeInfo;
                if (uut != null)
                {
                    var tolerance = uut.GetTolerance(setPoint, double.NaN);
                    // Correction happens only when the reading is outside tolerance and recognizer
                    // estimated accuracy is enabled. The step is estimated accuracy times
                    // resolution, for example 0.2 × 0.5 = 0.1.
                    if (!IsWithinTolerance(value, setPoint, tolerance) && GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.IsEnabled)
                    {
                        value = CalculateCorrectionValue(value, setPoint, GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy * uut.Resolution, tolerance);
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
        /// A NaN value or set point counts as within tolerance. Otherwise the reading is tested
        /// against the gauge tolerance times toleranceMultiple.
        /// </summary>
        public override bool IsRecognizerValueWithinTolerance(ref double value, double setPoint, int toleranceMultiple = 1)
        {
            var result = true;
            if (!(double.IsNaN(value) || double.IsNaN(setPoint)))
            {
                var uut = UUTInfo as ElectricContactPressureGaugeInfo;
                if (uut != null)
                {
                    var tolerance = uut.GetTolerance(setPoint, double.NaN);
                    result = IsWithinTolerance(value, setPoint, tolerance, toleranceMultiple);
                    // A failing reading is corrected when estimated accuracy is enabled and then
                    // tested again. The corrected value is returned through ref even if it still
                    // fails.
                    if (!result && GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.IsEnabled)
                    {
                        value = CalculateCorrectionValue(value, setPoint, GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy * uut.Resolution, tolerance);

                        result = IsWithinTolerance(value, setPoint, tolerance, toleranceMultiple);
                    }
                }
                else
                {
                    result = base.IsRecognizerValueWithinTolerance(ref value, setPoint, toleranceMultiple);
                }
            }
            return result;
        }

        protected override void ModifyVauleByToleranceOfTapped(ref double notTappedValue, ref double tappedValue, double setPoint)
        {
            // A NaN in any input, or missing test data or gauge info, leaves both values
            // untouched.
            if (!(double.IsNaN(notTappedValue) || double.IsNaN(tappedValue) || double.IsNaN(setPoint)))
            {
                var testData = UUTTestData as JJG52_2013_TestIemData;
                var uut = UUTInfo as ElectricContactPressureGaugeInfo;
                if (testData != null && uut != null)
                {
                    double toleranceOfTappedChanges = 0;
                    // The allowed tapped change depends on whether the set point is within 90 per
                    // cent of the range. Each tolerance is calculated on first use, while still
                    // NaN.
                    if (uut.Range.IsWithin90(setPoint))
                    {

                        if (double.IsNaN(testData.ToleranceOfTappedChanges0))
                        {
                            testData.CalculateToleranceOfPressureData();
                        }
                        toleranceOfTappedChanges = testData.ToleranceOfTappedChanges0;
                    }
                    else
                    {
                        if (double.IsNaN(testData.ToleranceOfTappedChanges90))
                        {
                            testData.CalculateToleranceOfPressureData();
                        }
                        toleranceOfTappedChanges = testData.ToleranceOfTappedChanges90;
                    }

                    // Nothing changes unless the two readings differ by more than the allowed
                    // change.
                    if (Math.Abs(tappedValue - notTappedValue) > toleranceOfTappedChanges)
                    {
                        // The reading farther from the set point moves one step toward it; on a
                        // tie, the tapped reading moves. The step is resolution times recognizer
                        // estimated accuracy.
                        var tolerance = uut.Resolution * GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy;
                        var notTappedValueErr = Math.Abs(notTappedValue - setPoint);
                        var tappedValueErr = Math.Abs(tappedValue - setPoint);
                        if (notTappedValueErr > tappedValueErr)
                        {
                            double notTappedValueTmp;
                            if (notTappedValue > setPoint)
                            {
                                notTappedValueTmp = notTappedValue - tolerance;
                            }
                            else
                            {
                                notTappedValueTmp = notTappedValue + tolerance;
                            }
                            // The shifted value is kept only if the gap becomes strictly smaller
                            // than the allowed change. Example: set point 1.0, allowed 0.05, step
                            // 0.02, tapped 1.00. Non-tapped 1.06 becomes 1.04 (gap 0.04), but 1.08
                            // only reaches 1.06 (gap 0.06) and is left as is.
                            if (Math.Abs(tappedValue - notTappedValueTmp) < toleranceOfTappedChanges)
                            {
                                notTappedValue = notTappedValueTmp;
                            }
                        }
                        else
                        {
                            double tappedValueTmp;
                            if (tappedValue > setPoint)
                            {
                                tappedValueTmp = tappedValue - tolerance;
                            }
                            else
                            {
                                tappedValueTmp = tappedValue + tolerance;
                            }
                            // This mirrors the non-tapped case for the tapped reading, with the
                            // same strict test against the allowed change.
                            if (Math.Abs(tappedValueTmp - notTappedValue) < toleranceOfTappedChanges)
                            {
                                tappedValue = tappedValueTmp;
                            }
                        }
                    }
                }
            }
        }
    }
}
