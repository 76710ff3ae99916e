/*
 * Runs the test panel for a pressure switch under test. It builds or imports JJG544_2011_TestData
 * for the chosen calibration profile, decides which control-range and differential-gap sections
 * the view shows, and turns live switch readings into recorded switching pressures. Readings come
 * in through the SwitchValue property. ResetSwitchStatus arms a flag so that the next valid
 * reading is cloned into OccurringSwitchValue as the baseline. IsSwitchActioned compares later
 * readings with that baseline and with FirstSwitchStatus, and WriteDownSwitchActionValue stores
 * the second-channel pressure into the low or high switching value of a set point, so the calls
 * must run in the order reset, feed readings, check, write.
 */
#region using
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;

using Cal2.DataAccess;
using Cal2.Device;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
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
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.Modules.UUT.ViewModels;

using System.Windows.Controls;
using System.Windows.Media;
using Cal2.Wpf.Helpers;
#endregion

namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.ViewModels
{
    /// <summary>
    /// Each instance serves one unit under test and relies on the owning pressure test program view
    /// model for the profile, point index, cycle count and which switch-reading devices are
    /// enabled.
    /// </summary>
    public class PressureSwitchTestPanelViewModel : Cal2.Wpf.Modules.TestProgramBase.ViewModels.UUTTestPanelViewModelBase
    {
        #region Field

        /// <summary>
        /// Is need update the Occuring switch value flag
        /// </summary>
        private bool _NeedUpdateOccurringSwitchValue = false;


        /// <summary>
        /// 第一次第一个开关状态
        /// </summary>
        private SwitchStatus _FirstSwitchStatus = SwitchStatus.Unknown;

        /// <summary>
        /// 当前状态的开关值
        /// </summary>
        private SwitchValue _SwitchValue;



        /// <summary>
        /// 开关值发生了的开关值
        /// </summary>
        private SwitchValue _OccurringSwitchValue;

        /// <summary>
        /// 当前状态开关值锁定对象。
        /// </summary>
        private Object _SwitchValueLock = new Object();

        /// <summary>
        /// 用来显示的开关动作列表
        /// </summary>
        private ObservableCollection<SwitchActionValue> _SwitchValueList = new ObservableCollection<SwitchActionValue>();

        /// <summary>
        /// 只显示原始数据的标志
        /// </summary>
        private bool _IsOnlyShowOriginalData = GlobalParam.Instance.PressureSwitch.IsOnlyShowOriginalData;

        /// <summary>
        /// 是否是显示压力控制范围的压力开关
        /// </summary>
        private bool _IsShowPressureControlRange;

        /// <summary>
        /// Flag for indicates if running max differential gap process.
        /// </summary>
        private bool _IsRunningMaxDifferentialGapProcess;

        /// <summary>
        /// ViewContentVisibilityControl sets this and _IsShowUnRegulateDifferentGap from the
        /// DifferentialGap item and the switch's RegulateDifferentGap.
        /// </summary>
        private bool _IsShowRegulateDifferentGap;

        /// <summary>
        /// Derived in the IsShowRegulateDifferentGap setter, not set by
        /// ViewContentVisibilityControl directly.
        /// </summary>
        private bool _IsShowRegulateDifferentGapItem;

        private bool _IsShowUnRegulateDifferentGap;

        /// <summary>
        /// The selectedTestItem's Index
        /// </summary>
        private int _SelectedTestItemIndex = 1;

        /// <summary>
        /// 开关校准所使用的万用表.
        /// </summary>
        private ConfigurableDevice _WorkingMultimeter;

        private bool _IsOpenChannelMenu;

        #endregion

        #region Property

        public IDelegateCommand EditMultimeterInfoCommand { get; private set; }

        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }

        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }

        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }

        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }


        public SwitchStatus FirstSwitchStatus
        {
            get { return _FirstSwitchStatus; }
            set { _FirstSwitchStatus = value; }
        }

        /// <summary>
        /// 设置当前状态的开关值。当开关值发生了，那进行一次赋值
        /// </summary>
        public SwitchValue SwitchValue
        {
            get { return _SwitchValue; }
            set
            {
                // The setter notifies IsSwitchOn and considers a baseline capture only when
                // SetPropertyValue reports a change.
                if (SetPropertyValue(ref _SwitchValue , value , "SwitchValue"))
                {
                    RaisePropertyChanged(() => IsSwitchOn);

                    if (_NeedUpdateOccurringSwitchValue && _SwitchValue != null && _SwitchValue.IsValid())
                    {
                        lock (_SwitchValueLock)
                        {
                            // The flag is tested again inside the lock because another reading may
                            // have captured the baseline and cleared it between the outer check
                            // and taking the lock.
                            if (_NeedUpdateOccurringSwitchValue)
                            {
                                // The baseline is a clone, so later readings assigned to
                                // SwitchValue leave it untouched. CalculateOccurringStatus then
                                // works out its occurring status from the reading it was cloned
                                // from.
                                this.OccurringSwitchValue = _SwitchValue.Clone() as SwitchValue;
                                this.OccurringSwitchValue.CalculateOccurringStatus(_SwitchValue);
                              
                                _NeedUpdateOccurringSwitchValue = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 真正的 开关值发生了。
        /// 
        /// 当前状态的开关值发生了
        /// </summary>
        public SwitchValue OccurringSwitchValue
        {
            get { return _OccurringSwitchValue; }
            set
            {
                SetPropertyValue(ref _OccurringSwitchValue, value, () => OccurringSwitchValue);
            }
        }

        /// <summary>
        /// The data for show SwitchValue.
        /// </summary>
        public ObservableCollection<SwitchActionValue> SwitchValueList
        {
            get { return _SwitchValueList; }
            set
            {
                SetPropertyValue(ref _SwitchValueList, value, "SwitchValueList");
            }
        }

        /// <summary>
        /// Reads false both when no reading is present (SwitchValue null) and when the current
        /// status is anything other than On.
        /// </summary>
        public Boolean IsSwitchOn { 
            get
            { 
                return SwitchValue?.CurrentStatus == SwitchStatus.On; 
            } 
            }

        public bool IsOnlyShowOriginalData 
        {
            get { return _IsOnlyShowOriginalData; }
            set {
                SetPropertyValue(ref _IsOnlyShowOriginalData, value, "IsOnlyShowOriginalData");
            }

        }

        public bool IsShowPressureControlRange
        {
            get { return _IsShowPressureControlRange; }
            set
            {
                SetPropertyValue(ref _IsShowPressureControlRange, value, () => IsShowPressureControlRange);
            }
        }

        /// <summary>
        /// Gets or sets the flag for indicates if running max differential gap process.
        /// </summary>
        public bool IsRunningMaxDifferentialGapProcess
        {
            get { return _IsRunningMaxDifferentialGapProcess; }
            set
            {
                SetPropertyValue(ref _IsRunningMaxDifferentialGapProcess, value, () => IsRunningMaxDifferentialGapProcess);
            }
        }

        public bool IsShowRegulateDifferentGap
        {
            get { return _IsShowRegulateDifferentGap; }
            set
            {
                SetPropertyValue(ref _IsShowRegulateDifferentGap, value, () => IsShowRegulateDifferentGap);

                // The item flag is true only when the regulated gap is shown and the view is not
                // limited to original data. For example, true with IsOnlyShowOriginalData false
                // gives true. It takes IsOnlyShowOriginalData as it stands at the moment this
                // setter runs.
                if( IsShowRegulateDifferentGap && !IsOnlyShowOriginalData)
                    IsShowRegulateDifferentGapItem = true;
                else
                    IsShowRegulateDifferentGapItem = false;
            }
        }



        public bool IsShowRegulateDifferentGapItem
        {
            get { return _IsShowRegulateDifferentGapItem; }
            set
            {
                SetPropertyValue(ref _IsShowRegulateDifferentGapItem, value, "IsShowRegulateDifferentGapItem");
            }
        }

        public bool IsShowUnRegulateDifferentGap
        {
            get { return _IsShowUnRegulateDifferentGap; }
            set
            {
                // When only original data is shown, any request to show the unregulated gap is
                // stored as false, so the view never shows that section in that mode.
                if( IsOnlyShowOriginalData)
                {
                    value = false;
                }
                SetPropertyValue(ref _IsShowUnRegulateDifferentGap, value, "IsShowUnRegulateDifferentGap");
            }
        }

        /// <summary>
        /// 获取选中的测试项(试验项目)索引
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

        public bool CanEditMultimeterInfo
        {
            get
            {
                // With no test program view model the multimeter cannot be edited; otherwise
                // editing is allowed only while the program is not calibrating.
                if (TestProgramViewModel == null)
                    return false;

                return !TestProgramViewModel.IsCalibratingStatus();
            }
        }

        /// <summary>
        /// The Working Multimeter.
        /// </summary>
        public ConfigurableDevice WorkingMultimeter
        {
            get { return _WorkingMultimeter; }
            set
            {
                if (SetPropertyValue(ref _WorkingMultimeter, value, "WorkingMultimeter"))
                {
                }
            }
        }

        public bool IsOpenChannelMenu
        {
            get { return _IsOpenChannelMenu; }
            set
            {
                SetPropertyValue(ref _IsOpenChannelMenu , value , () => IsOpenChannelMenu);
            }
        }
        #endregion

        #region Ctor

        public PressureSwitchTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // The command's CanExecute reads CanEditMultimeterInfo each time it is queried, so it
            // follows the calibrating state.
            EditMultimeterInfoCommand = new DelegateCommand(EditMultimeterInfo, () => CanEditMultimeterInfo);

            // The four calibration-data commands form an inline edit cycle for TextBox cells.
            // Double-click opens a cell, losing keyboard focus closes it, mouse leave keeps
            // focusability in step with read-only state, and lost focus on a set point row
            // recalculates that row.
            this.CalibrationDataLostFocusCommand = new DelegateCommand<object>(CalibrationDataLostFocus);
            
            this.CalibrationDataDoubleClickCommand = new DelegateCommand<object>(CalibrationDataDoubleClick);

            this.CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(CalibrationDataLostKeyBoardFocus);

            this.CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(CalibrationDataMouseLeave);
        }

        #endregion

        #region Method

        #region Private Method
        private void CalibrationDataMouseLeave(Object obj)
        {
            if(obj is TextBox)
            {
                TextBox tb = obj as TextBox;

                // Focusable follows IsReadOnly: a read-only box becomes unfocusable and an
                // editable one stays focusable.
                tb.Focusable = tb.IsReadOnly ? false : true;
            }
        }

        private void CalibrationDataLostKeyBoardFocus(Object obj) 
        {
            if (obj is TextBox)
            {
                TextBox tb = obj as TextBox;
               // Alpha 0 gives a fully transparent background, the read-only look that
               // CalibrationDataDoubleClick reverses with opaque white, left alignment and editing
               // enabled.
               tb.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                tb.TextAlignment = TextAlignment.Center;
                tb.IsReadOnly = true;
                tb.Focusable = false;
            }
        }

        private void CalibrationDataDoubleClick(Object obj) 
        {
            if(obj is TextBox)
            {
                TextBox tb = obj as TextBox;
                tb.IsReadOnly = false;
                tb.Background = new SolidColorBrush(Color.FromRgb(255,255,255));
                tb.TextAlignment = TextAlignment.Left;
                // Selecting all the text lets a new value replace the old one straight away.
                tb.SelectAll();
            }
        }

        private void CalibrationDataLostFocus(Object sender)
        {
            // Only set point data rows are handled and other senders are ignored. Inside
            // DispatcherInvoke the row is first assigned into the test data, then recalculated,
            // then stamped with the current time as its finish date.
            if(sender is RoundTripPressureSwitchSetPointData)
            {
                DispatcherInvoke(() => {
                    (this.UUTTestData as JJG544_2011_TestData).AssignmentData(sender as RoundTripPressureSwitchSetPointData);
                    (sender as RoundTripPressureSwitchSetPointData).Calculate();
                    (sender as RoundTripPressureSwitchSetPointData).FinishTestDate = DateTime.Now;

                });
            }
        }
        #endregion

        #region Override Member

        private void EditMultimeterInfo()
        {
            // The owning test program view model does the editing, on whatever device
            // WorkingMultimeter holds at the time.
            base.TestProgramViewModel.EditLabDeviceInfo(WorkingMultimeter);
        }

        public override void InitializeTestData()
        {
            // Without a calibration profile no test data is built, but the visibility flags below
            // are still refreshed.
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                PressureSwitchInfo pGaugeInfo = UUTInfo as PressureSwitchInfo;

                base.UUTTestData = new JJG544_2011_TestData(pGaugeInfo, (TestProgramViewModel.CalibrationProfile as PressureSwitchCalibrationProfile), GlobalParam.Instance.PressureSwitch.Accuracy);

                // Only calibration items whose ServiceCondition matches the switch's are passed,
                // wrapped in a new collection.
                UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            }

            // 更新压力控制范围等信息的视图显示状态.
            ViewContentVisibilityControl();
        }

       

        public override void InitializeOtherItemTestData()
        {
            PressureSwitchInfo pGaugeInfo = UUTInfo as PressureSwitchInfo;

            // A missing record, or a record with neither as-left nor as-found data, gets fresh
            // test data; otherwise as-left data takes precedence over as-found.
            if ((this.CalRecord == null) || ((this.CalRecord.AsLeftData == null) && (this.CalRecord.AsFoundData == null)))
            {
                base.OtherItemTestData = new JJG544_2011_TestData(pGaugeInfo, (TestProgramViewModel.CalibrationProfile as PressureSwitchCalibrationProfile), GlobalParam.Instance.PressureSwitch.Accuracy);
            }
            else
            {
                if (this.CalRecord.AsLeftData != null)
                    base.OtherItemTestData = this.CalRecord.AsLeftData;
                else
                    base.OtherItemTestData = this.CalRecord.AsFoundData;

            }

            // UUTInfo is assigned even on stored record data so the item set and later
            // calculations follow the current switch info.
            OtherItemTestData.UUTInfo = pGaugeInfo;

            OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }

        public override void EditUUTInfo(ref bool dialogResult)
        {
            // 弹出编辑被检对象对话框
            PressureSwitchInfo tempUUTInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PressureSwitchInfo;

            // _tempUUTBaseInfo keeps a rebuilt snapshot of the info from before the dialog.
            // IsIndictorInfoChange later compares it with the current UUTInfo.
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(tempUUTInfo.BuildInfo());

            Cal2.DomainModel.UUT pUUT = (_tempUUTBaseInfo as PressureSwitchInfo).ConvertToUUT();
            if (UUTInfo.UUT != null)            // 校准记录校准信息在编辑被检器具时。不需要编辑。在编辑校准记录那块去编辑。
                pUUT.CalProfileData = UUTInfo.UUT.CalProfileData;
            EditUUTViewModel vm = new EditUUTViewModel(pUUT, null, base.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton=false
            };

            // The result is nullable, and only an explicit true counts as confirmation; false or
            // null leaves UUTInfo unchanged.
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm,parentViewKey:TestProgramViewModel.View,owner: TestProgramViewModel.MyWindow);

            if (result.HasValue && result.Value)
            {
                // dialogResult is set to true as soon as the dialog is confirmed, before the type
                // check on the rebuilt info.
                dialogResult = true;
                tempUUTInfo = UUTBaseInfo.CreateInstance(pUUT) as PressureSwitchInfo;
                if (tempUUTInfo != null)        // NOTE: 还是要检查，因为受保护的属性，并不一定会一直保证类型正确性.
                {
                    // UUTInfo is replaced before ViewContentVisibilityControl runs because that
                    // method reads the new regulate settings from it. The base call comes last.
                    this.UUTInfo = tempUUTInfo;
                    // 更新压力控制范围等信息的视图显示状态.
                    ViewContentVisibilityControl();

                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        private void ViewContentVisibilityControl()
        {
            PressureSwitchInfo pGaugeInfo = UUTInfo as PressureSwitchInfo;

            // Both checks find the item by Code among those for the switch's ServiceCondition and
            // compare its selected status by StatusID. The control range is shown only when that
            // item is in calibration and the set point is regulated.
            if ((base.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition).Where(t => t.Code == "PressureControlRange").FirstOrDefault().SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                && (pGaugeInfo.RegulateSetPoint == RegulateType.Regulate))
            {
                this.IsShowPressureControlRange = true;
            }
            else
                this.IsShowPressureControlRange = false;

            // When DifferentialGap is in calibration, exactly one of the regulated and unregulated
            // sections is shown, chosen by RegulateDifferentGap; otherwise both are hidden. Going
            // through the properties also updates IsShowRegulateDifferentGapItem and applies the
            // original-data rule.
            if ((base.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition).Where(t => t.Code == "DifferentialGap").FirstOrDefault().SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID))
            {
                if (pGaugeInfo.RegulateDifferentGap == RegulateType.Regulate)
                {
                    this.IsShowRegulateDifferentGap = true;
                    this.IsShowUnRegulateDifferentGap = false;
                } else
                {
                    this.IsShowRegulateDifferentGap = false;
                    this.IsShowUnRegulateDifferentGap = true;
                }
            }
            else
            {
                this.IsShowRegulateDifferentGap = false;
                this.IsShowUnRegulateDifferentGap = false;
            }
        }

        public override bool IsIndictorInfoChange()
        {
            // Compares the pre-edit snapshot stored by EditUUTInfo with a reload of the current
            // UUTInfo, so EditUUTInfo must have run first. Any difference among the ten fields
            // checked returns true, and NormalState is compared by ID.
            PressureSwitchInfo tempUUTInfo = _tempUUTBaseInfo as PressureSwitchInfo;
            PressureSwitchInfo pGaugeInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PressureSwitchInfo;             // 动态类型.

            bool rtn = false;

            if (tempUUTInfo.SensorType != pGaugeInfo.SensorType)
                rtn = true;

            if (tempUUTInfo.Range != pGaugeInfo.Range)
                rtn = true;

            if (tempUUTInfo.Accuracy != pGaugeInfo.Accuracy)
                rtn = true;

            if (tempUUTInfo.Resolution != pGaugeInfo.Resolution)
                rtn = true;

            if (tempUUTInfo.NormalState.ID != pGaugeInfo.NormalState.ID)
                rtn = true;

            if (tempUUTInfo.RegulateDifferentGap != pGaugeInfo.RegulateDifferentGap)
                rtn = true;

            if (tempUUTInfo.RegulateSetPoint != pGaugeInfo.RegulateSetPoint)
                rtn = true;

            if (tempUUTInfo.SetPointRange != pGaugeInfo.SetPointRange)
                rtn = true;

            if (tempUUTInfo.SwitchType != pGaugeInfo.SwitchType)
                rtn = true;

            if (tempUUTInfo.TripType != pGaugeInfo.TripType)
                rtn = true;

            return rtn;
        }

        public override void CloseDevice()
        {
            // Only the multimeter's communication instance is closed, and only when both the
            // device and its instance exist.
            if (WorkingMultimeter != null && WorkingMultimeter.CommInstance != null)
                WorkingMultimeter.CommInstance.Close();
        }

        public override string GetOutputSignalType()
        {
            // Returns a fixed code whatever the switch configuration.
            return "SW";
        }

        public override void ImportOtherItemTestData()
        {
            if (OtherItemTestData != null)
            {
                // Test data is created only when none exists; existing UUTTestData receives the
                // import directly.
                if (this.UUTTestData == null)
                {
                    // The profile is chosen in this order: the program's current profile, then the
                    // profile stored with the UUT, and otherwise this new default.
                    CalibrationProfileBase cbProfile = new PressureSwitchCalibrationProfile();

                    if (TestProgramViewModel.CalibrationProfile != null )
                    {
                        cbProfile = TestProgramViewModel.CalibrationProfile;
                    }
                    else if (UUTInfo.UUT != null && UUTInfo.UUT.CalProfileData != null)
                    {
                        cbProfile = CalibrationProfileBase.GetUUTCalibrationProfile(UUTInfo.UUT.CalProfileData);

                        // A stored profile that resolves to a subtype rather than the base class
                        // is brought up to date: environment data is re-read, and the calibration
                        // date and verifier become now and the logged-in user.
                        if (cbProfile.GetType()  != typeof(CalibrationProfileBase))
                        {


                            // “器具档案”中保存的温湿度数据取不出来，这块重取。
                            Cal2.DataAccess.GlobalDAO.GetEnvironmentInfo(cbProfile);
                            cbProfile.CalibrationDate = DateTime.Now;
                            cbProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                        }


                    }

                    this.UUTTestData = new JJG544_2011_TestData(UUTInfo as PressureSwitchInfo, cbProfile, GlobalParam.Instance.PressureSwitch.Accuracy);
                }
                // The import always goes into UUTTestData, whether it existed before or was just
                // created.
                UUTTestData.ImportOtherItemTestData(OtherItemTestData);
            }
        }

        #endregion

        /// <summary>
        /// Reset the SwitchStatus.
        /// </summary>
        public void ResetSwitchStatus()
        {
            // With the pressure multiplex switch no device state is cleared here. Otherwise a
            // present multimeter has its switch status cleared through IMultimeter.
            if (TestProgramViewModel.EnabledPressureMultiplexSwitch)
            {
                // 手动进行，这里不需要进行什么操作
            }
            else if (WorkingMultimeter != null)
            {
                (WorkingMultimeter.CommInstance as IMultimeter).ClearSwitchStatus();
            }
            if (TestProgramViewModel.EnabledParallelCollector)
            {
                // Finds the channel at the selected channel's position on the selected board;
                // First throws if none matches. Resetting its OriginalStatus to Unknown makes the
                // collector start from an unknown state.
                ParallelCollectorChannelInfo channel = base.SelectedParallelCollectorBoardParameterInfo.ChannelInfoList
                    .Where(p => p.Positioin == base.SelectedParallelCollectorChannelParameterInfo.Positioin).First().ChannelDataInfo;
                channel.OriginalStatus = SwitchStatus.Unknown;
            }

            SwitchValue tempSwitch = new SwitchValue(base.ChannelNum);
            if (this.SwitchValue != null)
            {
                tempSwitch.CurrentStatus = this.SwitchValue.CurrentStatus;
                tempSwitch.CurrentStatusL = this.SwitchValue.CurrentStatusL;
            }
            // SwitchValue is set to null before the flag is raised, so the null assignment cannot
            // capture a baseline and the next valid reading does.
            this.SwitchValue = null;
            FirstSwitchStatus = SwitchStatus.Unknown;
            
            _NeedUpdateOccurringSwitchValue = true;
        }

        /// <summary>
        /// 开关是否动作.
        /// </summary>
        /// <returns></returns>
        public bool IsSwitchActioned(out SwitchValue actionedSwitchValue)
        {
            bool rtn = false;
            actionedSwitchValue = new SwitchValue();

            // A null SwitchValue, which is the state right after ResetSwitchStatus, returns false,
            // because no reading has arrived yet. actionedSwitchValue is then a fresh SwitchValue
            // carrying no pressures, not a null.
            if (this.SwitchValue ==null)  return false;
            // In multiplex-switch mode, i selects the channel to check: -1 checks both, 1 the main
            // channel and 0 the L channel.
            if (TestProgramViewModel.EnabledPressureMultiplexSwitch)
            {
                int i = -1;
                if(TestProgramViewModel?.CalibrationProfile is PressureSwitchCalibrationProfile tPressureSwitchCalibrationProfile)
                {
                    if (!tPressureSwitchCalibrationProfile.IsManual)
                    {
                        // For an automatic profile with more than one test point, i is (PointIndex
                        // + 1) % 2. PointIndex 0 gives 1 (main channel), 1 gives 0 (L channel) and
                        // 2 gives 1 again. A manual profile, a single point or no switch profile
                        // leaves i at -1.
                        if (tPressureSwitchCalibrationProfile.TestProgramPoints?.Count > 1 && TestProgramViewModel?.PointIndex + 1 is { } tGetPointIndex)   i = tGetPointIndex % 2;
                    }
                }
                // A device that reports IsAutoGetChannelCount has its main channel checked
                // whatever i is.
                if ((i==-1||i==1)||((TestProgramViewModel.WorkingPressureMultiplexSwitch?.CommInstance is IPressureSwitchOfChannelCount tIPressureSwitchOfChannelCount)&&tIPressureSwitchOfChannelCount.IsAutoGetChannelCount))
                {
                    // A change counts only when the reading has occurred, its current status still
                    // equals the baseline's, and FirstSwitchStatus is Unknown or equals Status2.
                    if (this.SwitchValue.IsOccurred && this.OccurringSwitchValue !=null && this.SwitchValue.CurrentStatus == this.OccurringSwitchValue.CurrentStatus)
                    {
                            if (FirstSwitchStatus == SwitchStatus.Unknown || FirstSwitchStatus == this.SwitchValue.Status2)
                            {
                                rtn = true;
                                actionedSwitchValue = SwitchValueConvertTo(this.SwitchValue, (this.UUTInfo as PressureSwitchInfo).Range.Unit);
                                // The converted second-channel pressure is written back into the
                                // baseline, which is where WriteDownSwitchActionValue reads the
                                // value to record.
                                this.OccurringSwitchValue.ActionPressure2 = actionedSwitchValue.ActionPressure2;
                        }
                        
                    }
                }
                // When both channels qualify with i at -1, this L-channel result overwrites the
                // main-channel one.
                if (i ==-1|| i == 0)
                {
                    if (this.SwitchValue.IsOccurredL && this.OccurringSwitchValue!=null && this.SwitchValue.CurrentStatusL == this.OccurringSwitchValue.CurrentStatusL)
                    {
                            if (FirstSwitchStatus == SwitchStatus.Unknown || FirstSwitchStatus == this.SwitchValue.Status2L)
                            {
                                rtn = true;
                                actionedSwitchValue = SwitchValueConvertTo(this.SwitchValue, (this.UUTInfo as PressureSwitchInfo).Range.Unit);

                                // The L channel's pressure goes into the baseline's
                                // ActionPressure2 field, so the recorder reads the same field for
                                // either channel.
                                this.OccurringSwitchValue.ActionPressure2 = actionedSwitchValue.ActionPressure2L;
                            }
                        
                    }
                }
               
            }
            else
            {
                // Without the multiplex switch only the main channel is checked, and
                // FirstSwitchStatus must equal Status2 exactly; Unknown is not accepted as a match
                // here.
                if (this.SwitchValue.IsOccurred && this.OccurringSwitchValue != null && this.SwitchValue.CurrentStatus == this.OccurringSwitchValue.CurrentStatus)
                {
                    if (FirstSwitchStatus == this.SwitchValue.Status2)
                    {
                        rtn = true;
                        actionedSwitchValue = SwitchValueConvertTo(this.SwitchValue, (this.UUTInfo as PressureSwitchInfo).Range.Unit);
                        this.OccurringSwitchValue.ActionPressure2 = actionedSwitchValue.ActionPressure2;
                    }
                }
            }

            return rtn;
        }

        /// <summary>
        /// Convert the switchValue actionPressure to the speciafic uint value.
        /// </summary>
        /// <param name="sourceSwitchValue"></param>
        /// <param name="targetUnit"></param>
        /// <returns></returns>
        private SwitchValue SwitchValueConvertTo(SwitchValue sourceSwitchValue, Unit targetUnit)
        {
            // Works on a clone so the source reading keeps its own units; each of the four action
            // pressures, for both channels, is converted to targetUnit.
            SwitchValue targetSV = sourceSwitchValue.Clone() as SwitchValue;
            targetSV.ActionPressure1 = Pressure.Empty;
            targetSV.ActionPressure1 = Pressure.ConvertTo(sourceSwitchValue.ActionPressure1, targetUnit);
            targetSV.ActionPressure1L = Pressure.Empty;
            targetSV.ActionPressure1L = Pressure.ConvertTo(sourceSwitchValue.ActionPressure1L, targetUnit);
            targetSV.ActionPressure2 = Pressure.Empty;
            targetSV.ActionPressure2 = Pressure.ConvertTo(sourceSwitchValue.ActionPressure2, targetUnit);
            targetSV.ActionPressure2L = Pressure.Empty;
            targetSV.ActionPressure2L = Pressure.ConvertTo(sourceSwitchValue.ActionPressure2L, targetUnit);
            return targetSV;
        }

        public void WriteDownSwitchActionValue(int setPointIndex, int cycleIndex, PressureSwitchTestStroke currentStroke, SwitchValue actionedSwitchValue)
        {
            JJG544_2011_TestData tJJG544_2011_TestData = UUTTestData as JJG544_2011_TestData;
            int tCycleCount = this.TestProgramViewModel.CycleCount;
            // PressureData is laid out set point by set point, each with CycleCount cycles. With 3
            // cycles, set point 2, cycle 1 is element 2 * 3 + 1 = 7.
            RoundTripPressureSwitchSetPointData tRoundTripPressureSwitchSetPointData = tJJG544_2011_TestData.PressureData[setPointIndex * tCycleCount + cycleIndex];
            WriteDownSwitchActionValue(ref tRoundTripPressureSwitchSetPointData,currentStroke,actionedSwitchValue);
        }

        public void WriteDownSwitchActionValue(ref RoundTripPressureSwitchSetPointData spData, PressureSwitchTestStroke currentStroke, SwitchValue actionedSwitchValue)
        {
            // Nothing is recorded when no switch source is active: no multimeter, no parallel
            // collector and no pressure multiplex switch.
            if (WorkingMultimeter == null && !TestProgramViewModel.EnabledParallelCollector &&! TestProgramViewModel.EnabledPressureMultiplexSwitch) return;
            
            // A null argument asks IsSwitchActioned for a value. If no action is found it stays
            // null and the method returns without writing.
            if (actionedSwitchValue == null)
            {
                SwitchValue p = null;
                if (IsSwitchActioned(out p))
                {
                    actionedSwitchValue = p;
                }
            }
            if (actionedSwitchValue == null) return;

            // 用第二个压力来作为记录动作值，压力开关校准规程改为：以开关量第二路的变化作为固定值，偏差的计算方式与其他校准规程保持一致
            double pressureVal = OccurringSwitchValue.ActionPressure2.P;

                // The stored pressure comes from OccurringSwitchValue, not from
                // actionedSwitchValue, because IsSwitchActioned put the converted value there.
                // Descending strokes fill the low switching value and ascending ones the high, the
                // max-gap flag picks the pair, and other strokes write nothing.
                if (currentStroke.Stroke == TestStroke.Desc)
                {
                    if (IsRunningMaxDifferentialGapProcess)
                    {
                        spData.LowSwitchingValueOfMaxDifferentialGap = pressureVal;
                    }
                    else
                    {
                        spData.LowSwitchingValueOfMinDifferentialGap = pressureVal;
                    }
                }
                else if (currentStroke.Stroke == TestStroke.Asc)
                {
                    if (IsRunningMaxDifferentialGapProcess)
                    {
                        spData.HighSwitchingValueOfMaxDifferentialGap = pressureVal;
                    }
                    else
                    {
                        spData.HighSwitchingValueOfMinDifferentialGap = pressureVal;
                    }
                }
        }

        #endregion
    }
}
