/*
 * Runs a temperature calibration program for resistance-thermometer UUTs. It adds a
 * lead-resistance step for three-wire sensors and an optional reference Rtp measurement before the
 * first set point. BeforeCalibratingFirstSetPoint may ask for a measured Rtp and cache it per
 * reference device in DicActualRtp. Where the switch and multimeter cannot handle three-wire leads
 * themselves, it then creates the commands, loads the last unit and waits while a lead-resistance
 * window bound to this object is open. That window's commands measure each checked UUT's lead
 * resistance on a background thread, or accept typed values, convert them to the chosen unit and
 * save them with the calibration task. During set points, the write overrides copy collected
 * resistances, Ra/Rb and the cached Rtp into JJG229_2010_TestData, and the retry and exception
 * overrides judge readings by converting them to temperature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram;


using Cal2.Windows.Mvvm;
using Selbera.Domain;

using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;

using Cal2.DataAccess.DataClass;

using System.Threading;
using System.ComponentModel.Composition;
using Cal2.DomainModel.TestConfiguration;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.RTD
{
    /// <summary>
    /// 铂电阻校准（使用三线制接法）
    /// </summary>
    [ExportViewModel("Cal2Temperature_RTDTestProgramVM")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
    public class RTDTestProgramViewModel : RTDTestProgramViewModelBase
    {
        #region 私有成员变量
        /// <summary>
        /// Single-channel lead measurement is the default. StartCalibrationLineResistance runs the
        /// single-channel loop and the dual-channel loop for each of these flags that is set.
        /// </summary>
        private bool _SingleChannelMethod = true;
        private bool _DualChannelMethod;
        private bool _ManualMethod;
        private bool _Step1;
        private bool _Step2;
        private bool _IsTesting = false;
        private Unit _RUnit;
        private string _RUnitStr = "Ω";
        /// <summary>
        /// Raw text for the "set all" value; it is parsed only in SetDefaultRValue.
        /// </summary>
        private string _DefaultRValueStr;
        private int _CurrentSelectIndex;
        private bool _IsShowCheckBox = false;
        private bool _IsNextStep;
        private bool _StartRemind;
        /// <summary>
        /// Becomes true whenever a lead resistance is typed, set or measured, and false after a
        /// successful save. It is a plain field, so changing it raises no property notification.
        /// </summary>
        public bool ToSave = false;
        /// <summary>
        /// Measured Rtp per reference device, keyed by LabDevice.DeviceID. The Rtp dialog fills it
        /// and WriteDutTestDataToSetPointData reads it, so one measurement serves every later set
        /// point that uses that device.
        /// </summary>
        private Dictionary<string, PhysicalQuantity> _DicActualRtp = new Dictionary<string, PhysicalQuantity>();
        #endregion
        #region 普通属性
        /// <summary>
        /// Key of the view resolved for this program; ListView below names the list variant the
        /// same way.
        /// </summary>
        public override string View
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_RTD_TestProgramUserControl";
            }
        }
        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_RTD_TestProgramUserControl_ListView";
            }
        }
        /// <summary>
        /// WriteCurrentSetPointDataToTestData casts each panel's TestData to this type and skips
        /// panels of any other type.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJG229_2010_TestData);
            }
        }
        public bool SingleChannelMethod
        { 
            get { return _SingleChannelMethod; }
            set { SetPropertyValue( ref _SingleChannelMethod ,  value, () => SingleChannelMethod ); }
        }
        public bool DualChannelMethod
        { 
            get { return _DualChannelMethod;}
            set { SetPropertyValue( ref _DualChannelMethod , value , () => DualChannelMethod );}
        }
        /// <summary>
        /// When set, the start command returns at once and leaves typed values untouched.
        /// </summary>
        public bool ManualMethod
        { 
            get { return _ManualMethod ;}
            set { SetPropertyValue( ref _ManualMethod , value , () => ManualMethod );}
        }

        public IDelegateCommand StartCalibrationLineResistanceCommand { get; private set; }
        public IDelegateCommand SaveLineResistanceCommand { get; private set; }
        public IDelegateCommand StopCalibrationLineResistanceCommand { get; private set; }
        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }
        public IDelegateCommand SetDefaultRValueCommand { get; private set; }
        public IDelegateCommand RUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AllCheckedChangedCommand { get; private set; }

        //增加Closing事件
        public IDelegateCommand ClosingCommand { get; private set; }

        /// <summary>
        /// 第一步,先添加引线电阻
        /// </summary>
        public bool Step1
        {
            get { return _Step1; }
            set
            {
                SetPropertyValue(ref _Step1, value, () => Step1);
                RaisePropertyChanged(()=>Step1);
            }
        }
        /// <summary>
        /// 第二步弹框测试并显示面板
        /// </summary>
        public bool Step2
        {
            get { return _Step2; }
            set
            {
                SetPropertyValue(ref _Step2, value, () => Step2);
                RaisePropertyChanged(()=>Step2);
            }
        }
        /// <summary>
        /// 是单通道测试还是双通道测试中
        /// </summary>
        public bool IsTesting
        {
            get { return _IsTesting; }
            set { SetPropertyValue(ref _IsTesting, value, () => IsTesting); }
        }
        /// <summary>
        /// 引线电阻单位
        /// </summary>
        public Unit RUnit
        {
            get { return _RUnit; }
            set
            {
                _RUnit = value;
            }
        }
        /// <summary>
        /// The setter raises the notification first, then parses the text. Text that Unit cannot
        /// parse makes RUnit Unit.unknown, and values saved afterwards carry that unit.
        /// </summary>
        public string RUnitStr
        {
            get { return _RUnitStr; }
            set
            {
                SetPropertyValue(ref _RUnitStr, value, () => RUnitStr);
                Unit unit;
                if (Unit.TryParse(value, out unit))
                    RUnit = unit;
                else
                    RUnit = Unit.unknown;
            }
        }
        public string DefaultRValueStr
        {
            get { return _DefaultRValueStr; }
            set { SetPropertyValue(ref _DefaultRValueStr, value, () => DefaultRValueStr); }
        }

        public bool IsShowCheckBox
        {
            get { return _IsShowCheckBox; }
            set { SetPropertyValue(ref _IsShowCheckBox, value, () => IsShowCheckBox); }
        }
        /// <summary>
        /// 判断所有的DUT是否都有引线电阻值
        /// </summary>
        public bool AllUUtsHaveLRValue
        {
            get
            {
                // Every panel must hold an RTDInfo. An empty panel list gives true, since All
                // holds for no elements.
                return DUTTestPanelList.All(t => (t.UUTInfo as RTDInfo).RChannel != Resistance.Empty);
            }
        }
        /// <summary>
        /// 当前选中checkbox标记
        /// </summary>
        public int CurrentSelectIndex
        {
            // Zero-based position in DUTTestPanelList of the UUT being measured, counting
            // unchecked panels too. For example, measuring the third panel sets 2 even when the
            // first panel is unchecked.
            get { return _CurrentSelectIndex; }
            set { SetPropertyValue(ref _CurrentSelectIndex, value, () => CurrentSelectIndex); }
        }
        /// <summary>
        /// 第一步是否测量引线电阻，还是右键
        /// </summary>
        public bool IsNextStep
        {
            get { return _IsNextStep; }
            set { SetPropertyValue(ref _IsNextStep, value, () => IsNextStep); }
        }
        public bool StartRemind
        {
            get { return _StartRemind; }
            set { SetPropertyValue(ref _StartRemind, value, () => StartRemind); }
        }
        /// <summary>
        /// 标准器的实测Rtp值，修改Rtp值时反算T值
        /// </summary>
        public Dictionary<string, PhysicalQuantity> DicActualRtp { get => _DicActualRtp; set => SetPropertyValue(ref _DicActualRtp, value, () => DicActualRtp); }
        #endregion
        #region 方法扩展点

        /// <summary>
        /// 第一个校准点运行之前执行的方法
        /// </summary>
        /// <returns></returns>
        public override bool BeforeCalibratingFirstSetPoint()
        {
            // The Rtp prompt applies only when the set point's reference is a general temperature
            // sensor.
            if (CurrentSetPoint.ReferenceFeature == TemperatureReferenceFeature.GeneralTemperatureSensor)
            {
                LabDevice deviceInfo = CurrentSetPoint.Reference;
                // 此处判断一下是不是恒温锅900C或700C外筒，并且标准温度等级是B87D7985C8C34A5AAEA6CA334B4D53F9,并且没有这台设备的缓存，才出现这样的提示。
                List<RTDInfo> uuts = DUTTestPanelList.Select(t => t.UUTInfo as RTDInfo).ToList();
                // The prompt needs three conditions: the reference's system ID matches the fixed
                // value, at least one UUT has the given calibration-level accuracy, and no Rtp is
                // cached yet for this DeviceID. Because of the cache check, a device whose Rtp was
                // stored is never asked about again while this view model lives.
                if (deviceInfo.SystemDeviceID == "00475EDF9FB3470C8DC814A30593924B" && uuts.Any(t => t.Accuracy.Type == TemperatureAccuracyType.ACalLevel && t.Accuracy.Level.LevelID == "B87D7985C8C34A5AAEA6CA334B4D53F9") && !DicActualRtp.ContainsKey(deviceInfo.DeviceID))
                {
                    var result = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RTPTEST_TESTRTPORNOT"));
                    if (result == System.Windows.MessageBoxResult.Yes || result == System.Windows.MessageBoxResult.OK)
                    {
                        // The Rtp dialog is shown through DispatcherInvoke. The lead-resistance
                        // window below instead uses DispatcherBeginInvoke plus a wait loop.
                        DispatcherInvoke(() =>
                        {
                            UcReferenceRtpTestViewModel ucPideali = new UcReferenceRtpTestViewModel(this, StandardTestDataPanel.ChannelInfo, CurrentSetPoint.Reference);
                            var x = uiVisualizer.ShowDialog("Cal2UI_TemperatureTestProgram_UcReferenceRtpTestView", ucPideali, MyViewWindow);
                            // ShowDialog returns a nullable bool, and only an explicit true stores
                            // the Rtp. Null or false leaves the cache empty, so the question comes
                            // back the next time this method runs.
                            if (x != null && x.Value)
                            {
                                DicActualRtp.Add(deviceInfo.DeviceID, ucPideali.Rtp);
                            }
                            // The panel flags that ReadReferenceRtpValue clears are restored
                            // whether or not a value was stored.
                            IsShowDUTDataPanels = true;
                            IsShowSetPoint = true;
                            IsOpenDataCollectionPanel = false;
                        });
                    }
                }
            }
            // The lead-resistance step needs a multimeter implementing IMultimeter and a multiplex
            // switch. Without both it is skipped and the method still returns true.
            if (WorkingMultimeter != null && WorkingMultimeter.CommInstance is IMultimeter && WorkingMultiplexChannelSwitch != null)
            {
                IAutoMeasuringWire3RTD multiplexSwitch = WorkingMultiplexChannelSwitch.CommInstance as IAutoMeasuringWire3RTD;
                IAutoMeasuringWire3RTD multimeterInstance = WorkingMultimeter.CommInstance as IAutoMeasuringWire3RTD;
                // A multimeter that measures lead resistance in hardware makes the manual step
                // unnecessary.
                bool hardwareMeasuringWirewoundResistance = multimeterInstance != null && multimeterInstance.HardwareMeasuringWirewoundResistance;
                int wiring3count = DUTTestPanelList.Count(t => (t.UUTInfo as RTDInfo).WireType == RTDWireType.Wire3);
                bool isshow = true;
                // Resets the wizard: step 1 visible, step 2 hidden, and IsNextStep false so that
                // closing without advancing stops calibration (see Closing).
                Step1 = true;
                Step2 = false;
                IsNextStep = false;
                StartRemind = true;

                // The window opens only if four things hold: the switch implements
                // IAutoMeasuringWire3RTD, it cannot change wiring by command, at least one UUT is
                // three-wire, and the multimeter lacks hardware lead measurement. For example, two
                // three-wire UUTs on such a switch with a plain multimeter open the window.
                if (multiplexSwitch != null && !multiplexSwitch.IsSupportChangingChannelWiringMethodCommand && wiring3count > 0 && !hardwareMeasuringWirewoundResistance)
                {
                    // Commands are created before the view takes this object as DataContext, so
                    // its buttons bind to non-null commands. The last saved unit is loaded so the
                    // unit selector starts on it.
                    IniteCommand();
                    LoadLastLeadResistance();
                    // ShowDialog blocks inside the queued action, and isshow is cleared only after
                    // the window closes.
                    DispatcherBeginInvoke(() =>
                    {
                        Views.RTD.UcMeasuringLeadResistanceProgramView view = new Views.RTD.UcMeasuringLeadResistanceProgramView();
                        view.DataContext = this;
                        view.ShowDialog();
                        isshow = false;
                    });
                    // The calling thread waits here until the window closes, so the first set
                    // point starts only after lead resistances are handled.
                    do
                    {
                    } while (isshow);
                }
            }
            // Always true. Stopping is done through Closing calling StopCalibration, not through
            // this return value.
            return true;
        }

        /// <summary>
        /// 读取标准器温度
        /// </summary>
        public void ReadReferenceRtpValue()
        {
            // Does nothing unless a task is running.
            if (!IsTaskRunning())
                return;
            try
            {
                IsCollectionPanelClickRedo = false;
                IsCollectionPanelClickOk = false;
                IsShowDUTDataPanels = false;
                IsShowSetPoint = false;
                // One standard reading per cycle. For example, Cycles = 3 collects readings with
                // CollectionIndex 1, 2 and 3.
                int cycles = CurrentCalibrationItem.Cycles;

                // A fresh collection sized for the cycles replaces any earlier readings on the
                // standard panel.
                StandardTestDataPanel.CollectDataList = new CollectionDataMuster(StandardTestDataPanel, cycles);
                IsOpenDataCollectionPanel = true;
                Thread.Sleep(500);
                for (int cycle = 1; cycle < cycles + 1; cycle++)
                {
                    // Checked before every cycle so cancelling stops between readings; the finally
                    // block still resets the flags.
                    if (!IsContinueRunningTask())
                        return;
                    isAppliedChannelReadingDelay = true;
          
                    // An existing entry with this cycle's index is marked as collecting while the
                    // read runs.
                    var collectionDataRTD = StandardTestDataPanel.CollectDataList.FirstOrDefault(t => t.CollectionIndex == cycle);
                    if (collectionDataRTD != null)
                        collectionDataRTD.IsCollecting = true;
                    CollectionDataBase refChannelData = this.ReadStandardValue(false);
                    // 当标准通道数据显示面板中的参考数据为null时，说明采集中断。
                    if (refChannelData != null)
                    {
                        // The reading is tagged with its cycle number and added on the UI thread.
                        refChannelData.CollectionIndex = cycle;
                        DispatcherInvoke(() => StandardTestDataPanel.CollectDataList.Add(refChannelData));
                    }
                    else
                    {
                        // On an interrupted read the entry's collecting mark is cleared so it does
                        // not stay marked.
                        if (collectionDataRTD != null)
                            collectionDataRTD.IsCollecting = false;
                    }
                    // The scan is stopped after every cycle, whether the read succeeded or not.
                    StopSimpleDAQScan();
                }
            }
            finally
            {
                // Runs on early returns too, leaving the collection flags cleared.
                IsCollectionPanelClickRedo = false;
                IsCollectionPanelClickOk = false;
                isAppliedChannelReadingDelay = false;
            }
        }
        /// <summary>
        /// 向当前检定点数据中加入当前测试的激励源数据(克隆基础数据)
        /// </summary>
        /// <param name="dutPanel"></param>
        /// <param name="dataType"></param>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // Panels whose test data is not JJG229_2010_TestData are skipped without writing
            // anything.
            var testData = dutPanel.TestData as JJG229_2010_TestData;
            if (testData == null) return;
            // 从向被测仪表测量校准项中获取指示数据
            var testResultData = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            // 需要适用上级的设置，重复此操作
            if (testResultData == null)
            {
                // Syncs the item with the task profile and looks once more. If the set point is
                // still missing, the method returns without writing.
                testData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                testResultData = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }
            // CurrentGroupIndex is one-based. Group 2 with two round-trip entries uses element
            // [1]; group 2 with only one entry returns here.
            if (testResultData == null || testResultData.RoundTripSetPointData == null || testResultData.RoundTripSetPointData.Count < CurrentGroupIndex) return;
            TemperatureDUTRoundTripSetPointDataBase roundTripSpData = testResultData.RoundTripSetPointData[CurrentGroupIndex - 1];
            // Builds new indicator data from the round-trip entry and the panel. It is assigned to
            // the panel before SetIndicatorPointData links it into the round-trip entry, and then
            // SetCalRecordData records it for the given data type.
            TemperatureIndicatorSetPointDataBase tmpSPData = BuildSetPointIndicatorData(roundTripSpData, dutPanel);
            dutPanel.CurrentSetPointData = tmpSPData;
            SetIndicatorPointData(roundTripSpData, tmpSPData);
            dutPanel.SetCalRecordData(dataType);
        }
        /// <summary>
        /// 向检定点数据中写入当前被考核通道的数据（RTD温度传感器）
        /// </summary>
        /// <param name="spData">检定点数据</param>
        /// <param name="dutPanel"></param>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            // Only RTDSetPointData is handled. Other types, or a panel without collected data,
            // leave spData unchanged.
            var sp = spData as RTDSetPointData;
            if (sp != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // Collection index i maps to the same index in UUTData, Ra and Rb, so those must
                // have at least DataCount entries. Null values leave the existing entry as it was.
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    var collectData = dutPanel.CollectDataList[i] as CollectionDataRTD;
                    if (collectData != null)
                    {
                        if (collectData.ElectricalValue != null)
                            sp.UUTData[i].Value = collectData.ElectricalValue.Value;
                        if (collectData.Ra != null)
                            sp.Ra[i].Value = collectData.Ra.Value;
                        if (collectData.Rb != null)
                            sp.Rb[i].Value = collectData.Rb.Value;
                    }
                }
                // The Rtp is written on every call. Without a cached entry for the reference it is
                // set to Empty, so an earlier value does not carry over.
                if (CurrentSetPoint.Reference != null && DicActualRtp.ContainsKey(this.CurrentSetPoint.Reference.DeviceID))
                    sp.ActualRtp = DicActualRtp[this.CurrentSetPoint.Reference.DeviceID];
                else
                    sp.ActualRtp = PhysicalQuantity.Empty;

            }
        }
        #endregion
        #region 功能性方法
        /// <summary>
        /// 注册命令
        /// </summary>
        public void IniteCommand()
        {
            // The commands exist only after this runs. Each call from
            // BeforeCalibratingFirstSetPoint replaces the previous instances.
            StartCalibrationLineResistanceCommand = new DelegateCommand(StartCalibrationLineResistance);
            SaveLineResistanceCommand = new DelegateCommand(SaveLineResistance);
            StopCalibrationLineResistanceCommand = new DelegateCommand(StopCalibrationLineResistance);
            //设定全部
            SetDefaultRValueCommand = new DelegateCommand(SetDefaultRValue);
            //内容改变事件
            CalibrationDataLostFocusCommand = new DelegateCommand<object>(CalibrationDataLostFocus);
            //引线电阻单位改变事件
            RUnitSelectionChangedCommand = new DelegateCommand(RunitSetectionChanded);
            //用来全选
            AllCheckedChangedCommand = new DelegateCommand(AllCheckedChanged);
            //关闭事件
            ClosingCommand = new DelegateCommand(Closing);
        }

        /// <summary>
        /// Closing always saves the typed lead resistances. Unless IsNextStep has been set true, it
        /// also stops the calibration.
        /// </summary>
        private void Closing(object obj)
        {
            SaveLineResistance();
            if (!IsNextStep)
            {
                StopCalibration(false, false, true);
            }
        }
        /// <summary>
        /// 全选按钮事件 RtdTestProgram.xaml
        /// </summary>
        /// <param name="obj"></param>
        private void AllCheckedChanged(object obj)
        {
            // Expects the CheckBox itself as the parameter and copies its state onto every UUT
            // that has info.
            var checkbox = obj as System.Windows.Controls.CheckBox;
            foreach (var dut in DUTTestPanelList)
            {
                if (dut.UUTInfo != null)
                {
                    RTDInfo uut = dut.UUTInfo as RTDInfo;
                    uut.IsChecked = checkbox.IsChecked.Value;
                }
            }
        }
        /// <summary>
        /// 引线电阻列表下拉框事件 RtdTestProgram.xaml
        /// </summary>
        /// <param name="obj"></param>
        void RunitSetectionChanded(object obj)
        {
            // Changes only the displayed RValue; RChannel keeps its own unit. For example,
            // RChannel 0.5 Ω with RUnit set to milliohm would show RValue 500. Panels with an
            // empty RChannel are skipped.
            foreach (var dut in DUTTestPanelList)
            {
                if (dut.UUTInfo != null)
                {
                    RTDInfo uut = dut.UUTInfo as RTDInfo;
                    Resistance r = uut.RChannel;
                    if (r != Resistance.Empty)
                    {
                        PhysicalQuantity resistance = r.ToOtherUnit(RUnit);
                        uut.RValue = resistance.Value;
                    }
                }
            }
        }
        /// <summary>
        /// 引线电阻设定全部按钮 RtdTestProgram.xaml
        /// </summary>
        /// <param name="obj"></param>
        void SetDefaultRValue(object obj)
        {
            // Blank text only shows a message and changes no UUT.
            if (string.IsNullOrWhiteSpace(DefaultRValueStr))
                ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_DESC_DEFAULTVALUE"), 10);
            else
            {
                int CheckCount = DUTTestPanelList.Count(t => t.UUTInfo.IsChecked == true);
                if (CheckCount == 0)
                    ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_SELECT_DUT"), 0);
                else
                {
                    foreach (var dut in DUTTestPanelList)
                    {
                        RTDInfo uut = dut.UUTInfo as RTDInfo;
                        if ((dut.UUTInfo as RTDInfo).IsChecked == true)
                        {
                            double rvalue = double.NaN;
                            // The same text is parsed for every checked UUT. Unparsable text sets
                            // NaN on all checked UUTs rather than keeping their old values.
                            // RChannel is untouched until SaveLineResistance.
                            if (double.TryParse(DefaultRValueStr, out rvalue))
                                uut.RValue = rvalue;
                            else
                                uut.RValue = double.NaN;
                            // Always yields true: true stays true and false becomes true.
                            ToSave = ToSave ? ToSave : !ToSave;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 设置单个UUIT引线电阻,当单位改变时，当前显示值也会跟着改变 RtdTestProgram.xaml
        /// </summary>
        /// <param name="obj"></param>
        void CalibrationDataLostFocus(object obj)
        {
            // The parameter must be a TemperatureDUTTestPanel whose UUTInfo is an RTDInfo.
            TemperatureDUTTestPanel dut = obj as TemperatureDUTTestPanel;
            if (dut.UUTInfo != null)
            {
                RTDInfo uut = dut.UUTInfo as RTDInfo;
                string rvaluestr = uut.RValueStr;
                double rvalue = double.NaN;
                // On success RValue and RChannel's unit are updated. RChannel's value itself is
                // written only by SaveLineResistance from RValueStr.
                if (double.TryParse(rvaluestr, out rvalue))
                {
                    uut.RValue = rvalue;
                    uut.RChannel.Unit = RUnit;
                }
                else
                    uut.RValue = double.NaN;
                ToSave = ToSave ? ToSave : !ToSave;
            }
        }
        /// <summary>
        /// 引线电阻测量中制停止 RtdTestProgram.xaml
        /// </summary>
        /// <param name="obj"></param>
        void StopCalibrationLineResistance(object obj)
        {
            // Clearing IsTesting makes the measuring thread return before the next UUT.
            Step1 = false;
            Step2 = false;
            IsTesting = false;
        }
        /// <summary>
        /// 保存当前测试过程中的线电阻信息 RtdTestProgram.xaml
        /// </summary>
        public void SaveLineResistance()
        {
            try
            {
                // For each UUT, RValueStr is parsed into RChannel with the current RUnit. Text
                // that cannot be parsed stores NaN with Unit.unknown.
                foreach (var dut in DUTTestPanelList)
                {
                    if (dut.UUTInfo != null)
                    {
                        RTDInfo uut = dut.UUTInfo as RTDInfo;
                        string rvaluestr = uut.RValueStr;
                        double rvalue = double.NaN;
                        if (double.TryParse(rvaluestr, out rvalue))
                        {
                            uut.RChannel.Value = rvalue;
                            uut.RChannel.Unit = RUnit;
                        }
                        else
                        {
                            uut.RChannel.Value = double.NaN;
                            uut.RChannel.Unit = Unit.unknown;
                        }
                    }
                }
                // The whole calibration task is persisted after all UUTs are updated. On failure a
                // message is shown and ToSave keeps its value.
                if (CalibrationTaskDataDAO.Save(CalibrationTask) == false)
                    ShowModalInfo(LanguageHelper.Instance.GetString("LANG_COMMON_SAVEFAILED"));
                else
                {
                    // Always yields false: true becomes false and false stays false.
                    ToSave = ToSave ? !ToSave : ToSave;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not shown to the user.
                Cal2Logger.Instance.Exception(ex);
            }
        }
        /// <summary>
        /// 引线电阻 开始测量 RtdTestProgram.xaml
        /// </summary>
        void StartCalibrationLineResistance()
        {
            try
            {
                // Measurement runs on its own thread, and properties such as IsTesting and
                // CurrentSelectIndex are set from that thread.
                Thread run = new Thread(() =>
                {
                    // With the manual method the thread ends at once and typed values remain.
                    if (ManualMethod)//手动测量
                        return;
                    int CheckCount = DUTTestPanelList.Count(t => t.UUTInfo.IsChecked == true);
                    if (CheckCount == 0)
                        ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_SELECT_DUT"), 0);
                    else
                    {
                        // IsTesting true lets the stop command end the loops.
                        IsTesting = true;
                        Step1 = true;
                        StartRemind = false;
                        // Advanced for every panel, checked or not, so it matches the panel's list
                        // position.
                        int index = -1;
                        ICurrentCommutation multiplexSwitch = WorkingMultiplexChannelSwitch.CommInstance as ICurrentCommutation;
                        ICurrentCommutation multimeterInstance = WorkingMultimeter.CommInstance as ICurrentCommutation;
                        //万用表支持换相
                        bool hardwareCurrentCommutation = multimeterInstance != null && multimeterInstance.HardwareCurrentCommutation;
                        //需要适用软件换相法之外的其它测试法引线。
                        bool isSoftHandOverRemeasure = !hardwareCurrentCommutation && multiplexSwitch.IsCompatibleWithSpecifiedMultimeter(WorkingMultimeter.CommInstance) && multiplexSwitch.IsSupportCurrentCommutationCommand;
                        
                        // A zero reversing delay turns software commutation off. For example, with
                        // delay 0 a plain multimeter reading is taken even if the switch supports
                        // commutation.
                        if (CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.DelayOfReversingCurrent == 0)
                        {
                            isSoftHandOverRemeasure = false;
                        }
                        if (SingleChannelMethod)
                        {
                            foreach (var dut in DUTTestPanelList)
                            {
                                index++;
                                if (!IsTesting)
                                    return;
                                if (dut.UUTInfo.IsChecked == false)
                                    continue;
                                CurrentSelectIndex = index;
                                // Selects the 100 Ω range before switching to each UUT's channel.
                                SetMultimeterMeasuringGear(ResistanceMeasuringGear.R100ohm);
                                MultiplexChangeChannel(dut.ChannelInfo);
                                // With hardware commutation, waits DelayOfReversingCurrent
                                // milliseconds before reading.
                                if (hardwareCurrentCommutation)
                                    Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.DelayOfReversingCurrent);
                                var resistance = isSoftHandOverRemeasure ? MeasureRTDWithCommutate(multiplexSwitch) : GetMultimeterMeasuringValue();
                                // The reading is converted to RUnit and stored both as the
                                // displayed value and as RChannel.
                                resistance = resistance.ToOtherUnit(RUnit);
                                (dut.UUTInfo as RTDInfo).RValue = resistance.Value;
                                (dut.UUTInfo as RTDInfo).RChannel = resistance as Resistance;
                            }
                        }
                        if (DualChannelMethod)
                        {
                            foreach (var dut in DUTTestPanelList)
                            {
                                index++;
                                if (!IsTesting)
                                    return;
                                if (dut.UUTInfo.IsChecked == false)
                                    continue;
                                CurrentSelectIndex = index;
                                // The dual method shifts channel numbers 2–6 up by five before
                                // switching and shifts them back after measuring. For example,
                                // channel 3 is measured on 8 and then restored to 3; channel 1 is
                                // left as is.
                                if (dut.ChannelInfo.ChannelNumber >= 2 && dut.ChannelInfo.ChannelNumber <= 6)
                                    dut.ChannelInfo.ChannelNumber = dut.ChannelInfo.ChannelNumber + 5;
                                SetMultimeterMeasuringGear(ResistanceMeasuringGear.R100ohm);
                                MultiplexChangeChannel(dut.ChannelInfo);
                                if (hardwareCurrentCommutation)
                                    Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.DelayOfReversingCurrent);
                                var resistance = isSoftHandOverRemeasure ? MeasureRTDWithCommutate(multiplexSwitch) : GetMultimeterMeasuringValue();
                                resistance = resistance.ToOtherUnit(RUnit);
                                (dut.UUTInfo as RTDInfo).RValue = resistance.Value;
                                (dut.UUTInfo as RTDInfo).RChannel = resistance as Resistance;
                                if (dut.ChannelInfo.ChannelNumber >= 7 && dut.ChannelInfo.ChannelNumber <= 11)
                                    dut.ChannelInfo.ChannelNumber = dut.ChannelInfo.ChannelNumber - 5;
                            }
                        }
                        // After all checked UUTs are measured, marks unsaved data and moves to
                        // step 2. A stop via IsTesting returns earlier and leaves the flags as the
                        // stop command set them.
                        ToSave = ToSave ? ToSave : !ToSave;
                        IsTesting = false;
                        Step1 = false;
                        Step2 = true;
                    }
                });
                run.Start();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        /// <summary>
        /// 读取子任务的引线电阻信息 RtdTestProgram.xaml
        /// </summary>
        void LoadLastLeadResistance()
        {
            // With no panels, RUnitStr keeps its previous value.
            if (DUTTestPanelList != null && DUTTestPanelList.Count > 0)
            {
                //尝试默认使用上一次测量的引线电阻的单位类别
                RTDInfo uut = DUTTestPanelList[0].UUTInfo as RTDInfo;
                // The first panel's RChannel unit decides the unit for all UUTs. Names[1] is used
                // when the unit has more than one name, otherwise "Ω". Setting RUnitStr also sets
                // RUnit by parsing.
                Unit unit = uut.RChannel.Unit;
                if (unit.Names != null && unit.NamesCount > 1)
                    RUnitStr = uut.RChannel.Unit.Names[1];
                else
                    RUnitStr = "Ω";
            }
        }
        #endregion
        #region 类方法
        /// <summary>
        /// Supplied by MEF through [Import]; used to show the Rtp dialog.
        /// </summary>
        [Import]
        private IUIVisualizer uiVisualizer = null;
        #endregion

        protected override bool IsNeedRetryMeasureDUTPanel(DataAcquisitionChannelData data, DataAcquisitionChannelInfoBase channelInfo, TemperatureDUTTestPanel dutPanel)
        {
            // Any exception means no retry. The reading is converted to ohms, then to temperature
            // through the UUT's sensor converter, in the calibration point's unit.
            try
            {
                if (dutPanel != null)
                {
                    RTDInfo uut = dutPanel.UUTInfo as RTDInfo;
                    TSensorConverterBase converter = uut?.GetConverter();
                    Temperature temperature = converter?.EtoT(data.ChannelData.ToOtherUnit(Selbera.Domain.Electricity.ResistanceUnit.Ohm).Value, CurrentSetPoint.BindingCalPointTemperature.Unit);
                    // A reading that converts to an empty temperature is always retried.
                    if (temperature != null && temperature.IsEmpty())
                        return true;
                    // Deviation from the standard temperature, or from the calibration point when
                    // there is no standard reading yet. An empty deviation is retried.
                    PhysicalQuantity range = temperature - (StandardTemperature == null || StandardTemperature.IsEmpty() ? CurrentSetPoint.BindingCalPointTemperature : StandardTemperature);
                    if (range.IsEmpty())
                        return true;
                    bool needRetry = false;
                    // With MultipleTolerance, the deviation divided by the multiple must lie
                    // inside the UUT's tolerance range. For example, multiple 3 and deviation 0.9
                    // give 0.3, which passes a ±0.35 range. A missing tolerance range means no
                    // retry.
                    if (CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.OutliersProcessingType.ID == DataCollectorOutliersProcessingTypes.MultipleTolerance.ID)
                    {
                        double multipleValue = CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.OutliersProcessingMultipleValue;
                        TemperatureRange temperatureRange = GetDUTToleranceRange(dutPanel, CurrentSetPoint.BindingCalPointTemperature);
                        if (temperatureRange == null || temperatureRange.IsEmpty())
                            return false;
                        range.Value /= multipleValue;
                        needRetry = !temperatureRange.Contains(range);
                    }
                    else
                    {
                        // With a fixed limit, the limit is converted to the deviation's unit and
                        // equality already triggers a retry. For example, limit 0.5 and deviation
                        // −0.5 give a retry.
                        PhysicalQuantity fixRange = (CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.OutliersProcessingFixedValue).ToOtherUnit(range.Unit);
                        needRetry = Math.Abs(range.Value) >= fixRange.Value;
                    }
                    return needRetry;
                }
                return false;
            }
            catch { return false; }
        }

        /// <summary>
        /// Marks the reading as an exception when it converts to an empty temperature. Otherwise
        /// IsExistException is left unchanged, and errors are swallowed.
        /// </summary>
        protected override void AutoDeterminationExceptionData(DataAcquisitionChannelData data, TemperatureDUTTestPanel dutPanel)
        {
            try
            {
                if (dutPanel != null)
                {
                    RTDInfo uut = dutPanel.UUTInfo as RTDInfo;
                    TSensorConverterBase converter = uut?.GetConverter();
                    Temperature temperature = converter?.EtoT(data.ChannelData.ToOtherUnit(Selbera.Domain.Electricity.ResistanceUnit.Ohm).Value, CurrentSetPoint.BindingCalPointTemperature.Unit);
                    if (temperature != null && temperature.IsEmpty())
                    {
                        data.IsExistException = true;
                    }
                }
            }
            catch
            {
            }
        }
    }
}
