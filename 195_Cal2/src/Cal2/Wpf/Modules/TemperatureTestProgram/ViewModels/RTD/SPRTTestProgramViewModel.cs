/*
 * Drives the SPRT calibration screen. It prepares collection slots for each device-under-test
 * panel and configures the multichannel collector's channels, optionally in proportional
 * measurement mode after asking the user. Manual readings run on background threads and post their
 * results back through the dispatcher. Each result is routed by its slot: the regular data list,
 * the RTP list, or the two self-heating slots marked with indices -1 and -2. The proportional-mode
 * and alternate-current flags are shared state: every SetChannelProfile call passes them, and
 * collection switches the current before reading. Stored values are copied into SPRT set-point
 * data, and stopping calibration turns proportional mode off before the base stop runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.RTD
{
    /// <summary>
    /// NonShared makes the composition container create a fresh instance for every import, so flags
    /// such as the working-current state belong to one screen only.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_SPRTTestProgramVM")]
    public class SPRTTestProgramViewModel :RTDTestProgramViewModelBase
    {
        /// <summary>
        /// True once the device has accepted a profile requested with the alternate-current
        /// argument set to true; false again after a profile is written with false, as
        /// SetProportionalMeasurement always does.
        /// </summary>
        private bool _IsSqureRooting2Current = false;

        /// <summary>
        /// 是否能够进行2mA切3mA
        /// </summary>
        private bool _IsCanSetSqureRooting2Current = false;

        /// <summary>
        /// 使用比例测量模式，绘制H类分度表时将使用比例测量，绘制非H类通过5片DMM进行测量
        /// </summary>
        private bool _IsUsingSetMeasurementMode = false;
        

        public override string View
        {
            get { return "Cal2UI_TemperatureTestProgram_SPRT_TestProgramUserControl"; }
        }

        public override string ListView
        {
            get { return "Cal2UI_TemperatureTestProgram_SPRT_TestProgramUserControl_ListView"; }
        }

        /// <summary>
        /// Panels are expected to carry JJG160_2007_TestData; WriteCurrentSetPointDataToTestData
        /// casts to this type and does nothing for any other.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof (JJG160_2007_TestData); }
        }

        /// <summary>
        /// Derived once in InitDUTTestPanel from the first panel's test data; true when that panel
        /// does not use the default UUT configuration.
        /// </summary>
        private bool _IsJJG;

        /// <summary>
        /// 是否为JJG
        /// </summary>
        public bool IsJJG
        {
            get { return _IsJJG; }
            set
            {
                SetPropertyValue(ref _IsJJG, value, "IsJJG");
            }
        }


        public bool IsSquareRooting2Current
        {
            get { return _IsSqureRooting2Current; }
            set { SetPropertyValue(ref _IsSqureRooting2Current, value, () => IsSquareRooting2Current); }
        }

        public bool IsCanSetSqureRooting2Current
        {
            get { return _IsCanSetSqureRooting2Current; }
            set { SetPropertyValue(ref _IsCanSetSqureRooting2Current, value, () => IsCanSetSqureRooting2Current); }
        }

        public bool IsUsingSetMeasurementMode
        {
            get { return _IsUsingSetMeasurementMode; }
            set { SetPropertyValue(ref _IsUsingSetMeasurementMode, value, () => IsUsingSetMeasurementMode); }
        }

        public SPRTTestProgramViewModel()
        {
            // Wires the manual RTP reading, the working-current toggle and the reading under the
            // alternate current to their handlers.
            ManualCollectRtpDataCommand = new DelegateCommand(ManualCollectRtpData);
            SwitchingWorkingCurrentCommand = new DelegateCommand(SwitchingWorkingCurrent);

            ManualCollectDUTRoot2mADataCommand = new DelegateCommand(ManualCollectDutRoot2mAData);
            
            IsShowErrorChart = false;
        }


        public IDelegateCommand SelfHeatingEffectUnder1mAApplyToOthersCommand { private set; get; }

        public IDelegateCommand SelfHeatingEffectUnder2mAApplyToOthersCommand { private set; get; }

        public IDelegateCommand SwitchingWorkingCurrentCommand { private set; get; }
        
        public IDelegateCommand ManualCollectRtpDataCommand { get; private set; }

        public IDelegateCommand ManualCollectDUTDataSelfHeatingEffectCommand { private set; get; }

        public IDelegateCommand ManualCollectDUTRoot2mADataCommand { private set; get; }


        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                return "ManualCollectDataProcessOfIndicator";
            }
        }

        #region //手动采集数据

        

        public override void ManualCollectDutData(object obj)
        {
            // Only a CollectionDataBase that is not already collecting is accepted, so repeated
            // clicks while a read is running are ignored.
            var collect = obj as CollectionDataBase;
            if (collect == null || collect.IsCollecting)
                return;

            var currentDUTPanel = collect.currentTestPanel as TemperatureDUTTestPanel;
            // If the device was left on the alternate current, it is switched back before a
            // regular reading. SetmACurrent runs on this thread, so the switch finishes before
            // CollectData starts its read thread.
            if (WorkingMultiChannelTemperatureCollector != null)
            {
                var smc = WorkingMultiChannelTemperatureCollector.CommInstance as ISuperMeasurementMode;
                if (IsSquareRooting2Current && IsCanSetSqureRooting2Current && smc != null && currentDUTPanel != null)
                    SetmACurrent(currentDUTPanel, smc, false);
            }

            CollectData(collect, currentDUTPanel);
        }

        /// <summary>
        /// Serialises device reads: every manual collection thread takes this lock around
        /// ReadDutElectricy, so two quick requests on different slots read one after the other
        /// rather than at the same time.
        /// </summary>
        private object _mcrdLock=new object();

        /// <summary>
        /// 开始采集数据
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="dutpanel"></param>
        private void CollectData(CollectionDataBase oldValue, TemperatureDUTTestPanel dutpanel)
        {
            // Starts one background read and routes its result by CollectionIndex. Indices -1 and
            // -2 are the self-heating slots created in InitCollectData, and their existing object
            // is updated in place. Any other index adds a new reading to the panel's
            // CollectDataList, tagged with the slot's index. Manual collection is disabled through
            // the dispatcher and re-enabled in finally, whether the read returns null or throws.
            DispatcherBeginInvoke(() =>
            {
                IsCanManualCollectData = false;
            });

            if (oldValue.CollectionIndex == -1 || oldValue.CollectionIndex == -2)   //自热效应
            {
                // IsCollecting is set on the calling thread before the thread starts. A second
                // click on the same slot is therefore rejected, and ManualCollectDutRoot2mAData's
                // wait loop sees true from the start.
                oldValue.IsCollecting = true;
                var th = new Thread(() =>
                {
                    try
                    {
                        lock (_mcrdLock)
                        {
                            var newValue = ReadDutElectricy(dutpanel);
                            if (newValue != null)
                            {
                                // Only the value and its text are copied, so the self-heating slot
                                // object itself stays the same.
                                DispatcherBeginInvoke(() =>
                                {
                                    oldValue.ElectricalValue = newValue.ElectricalValue;
                                    oldValue.ElectricalValueString = newValue.ElectricalValueString;
                                });
                            }
                        }
                    }
                    finally
                    {
                        DispatcherBeginInvoke(() =>
                        {
                            oldValue.IsCollecting = false;
                            IsCanManualCollectData = true;
                        });
                    }
                });

                // Background threads do not keep the process alive if the application exits during
                // a read.
                th.IsBackground = true;
                th.Start();
            }
            else
            {
                oldValue.IsCollecting = true;
                var th = new Thread(() =>
                {
                    try
                    {
                        lock (_mcrdLock)
                        {
                            var newValue = ReadDutElectricy(dutpanel);
                            if (newValue != null)
                            {
                                DispatcherBeginInvoke(() =>
                                {
                                    // The new reading takes the requesting slot's index so it
                                    // lines up with the cycle it was requested for.
                                    newValue.CollectionIndex = oldValue.CollectionIndex;
                                    dutpanel.CollectDataList.Add(newValue);
                                });
                            }
                        }
                    }
                    finally
                    {
                        DispatcherBeginInvoke(() =>
                        {
                            oldValue.IsCollecting = false;
                            IsCanManualCollectData = true;
                        });
                    }
                });

                th.IsBackground = true;
                th.Start();

            }


        }

        /// <summary>
        /// Same flow as a regular DUT reading, but each result is appended to the panel's
        /// RtpDataList. WriteDutTestDataToSetPointData copies that list into RtpData when the set
        /// point has IsCalRtp.
        /// </summary>
        private void ManualCollectRtpData(object obj)
        {
            var newVal1 = obj as CollectionDataBase;
            if (newVal1 == null || newVal1.IsCollecting)
                return;

            // The panel is captured from the slot before the thread starts, and the background
            // read uses that captured panel.
            var currentDUTPanel = newVal1.currentTestPanel as TemperatureDUTTestPanel;
            
            // WorkingMultiChannelTemperatureCollector may be null here,
            // as in ManualCollectDutData.
            var smc = WorkingMultiChannelTemperatureCollector != null ? WorkingMultiChannelTemperatureCollector.CommInstance as ISuperMeasurementMode : null;
            if (IsSquareRooting2Current && IsCanSetSqureRooting2Current && smc != null && currentDUTPanel != null)
                SetmACurrent(currentDUTPanel, smc, false);

            newVal1.IsCollecting = true;
            IsCanManualCollectData = false;
            var th = new Thread(() =>
            {
                try
                {
                    lock (_mcrdLock)
                    {
                        var newValue = ReadDutElectricy(currentDUTPanel);
                        if (newValue != null)
                        {
                            DispatcherBeginInvoke(() =>
                            {
                                newValue.CollectionIndex = newVal1.CollectionIndex;
                                currentDUTPanel.RtpDataList.Add(newValue);
                            });
                        }
                    }
                }
                finally
                {
                    DispatcherBeginInvoke(() =>
                    {
                        newVal1.IsCollecting = false;
                        IsCanManualCollectData = true;
                    });
                }
            });

            th.IsBackground = true;
            th.Start();



        }

        public override CollectionDataBase ReadDutElectricy(TemperatureDUTTestPanel dutPanel)
        {
            // The reading is a four-wire RTD measurement on the panel's channel, using the gear
            // stored in the panel's SPRTInfo.
            var sprtinfo=dutPanel.UUTInfo as SPRTInfo;

            CollectionDataBase newValue = null;

            // Without a channel assignment nothing is read and null is returned. The collect
            // methods then add nothing but still release the slot in finally.
            if (dutPanel.ChannelInfo != null)
            {

                newValue = ReadRTDElectricy(RTDWireType.Wire4, dutPanel, dutPanel.ChannelInfo, null, sprtinfo.PresentMeasuringGear,
                    false);
            }
            
            return newValue;
        }

        #endregion

        public override void InitDUTTestPanel()
        {
            base.InitDUTTestPanel();

            // Only the first panel is checked; the result applies to the whole screen.
            IsJJG = !DUTTestPanelList.FirstOrDefault().TestData.IsDefaultUUTConfiguration;
        }

        public override void InitCollectData(GeneralTemperatureTaskCalPointInfo point)
        {

            // DispatcherInvoke waits for the UI thread, so all new lists exist before this method
            // returns; every muster is sized by the calibration item's Cycles.
            DispatcherInvoke(() =>
            {
                //初始化
                StdTestPanelList.All(t =>
                {
                    // All with a predicate that always returns true serves as a loop over every
                    // standard panel.
                    t.CollectDataList = new CollectionDataMuster(t, CurrentCalibrationItem.Cycles);
                    return true;
                });

                CoolTestDataPanel.CollectDataList = new CollectionDataMuster(CoolTestDataPanel, CurrentCalibrationItem.Cycles);

                foreach (var dutpanel in DUTTestPanelList)
                {
                    dutpanel.CollectDataList = new CollectionDataMuster(dutpanel, CurrentCalibrationItem.Cycles);

                    // RTP readings get their own list of the same size, so index i in both lists
                    // refers to the same cycle when the data is written to the set point.
                    dutpanel.RtpDataList = new CollectionDataMuster(dutpanel, CurrentCalibrationItem.Cycles);


                    dutpanel.IsSPRT = true;
                    dutpanel.SupportAutoReadingDutData = true;
                    // The negative indices mark these slots for CollectData, which updates them in
                    // place instead of adding to CollectDataList; -1 is the 1mA slot and -2 the
                    // 2mA slot.
                    dutpanel.SelfHeatingEffectUnder1mACollectData = new CollectionDataRTD(dutpanel) { CollectionIndex = -1 };    //代表自热效应
                    dutpanel.SelfHeatingEffectUnder2mACollectData = new CollectionDataRTD(dutpanel) { CollectionIndex = -2 };    //代表自热效应


                }
            });

        }


        public override void InitCurrentSetPoint(bool initializeTestSolution)
        {
            base.InitCurrentSetPoint(initializeTestSolution);
            // When there is no collector, the previous value of IsCanSetSqureRooting2Current is
            // kept.
            if (WorkingMultiChannelTemperatureCollector != null)
                IsCanSetSqureRooting2Current = WorkingMultiChannelTemperatureCollector.CommInstance is ISuperMeasurementMode;
        }

        /// <summary>
        /// Prepares the channels for the current set point in order. It reads the multiplexer
        /// channel profiles, optionally chooses proportional mode, and ensures a valid channel
        /// setting, asking the user through the configuration dialog if needed. Then it writes the
        /// profile to the device. A false result at any step stops the preparation.
        /// </summary>
        public override bool InitializeCurrentSetPointChannelProfile()
        {
            var templist = GetMultiplexChannelDeviceChannelProfile();
            if (templist == null)
                return false;

            // Proportional mode is reset on every call, so it is on only when the user agrees
            // again for this set point.
            IsUsingSetMeasurementMode = false;
            //设备支持比例测量模式，则提示用户是否使用比例测量模式
            if (WorkingMultiChannelTemperatureCollector != null && WorkingMultiChannelTemperatureCollector.CommInstance is ISuperMeasurementMode)
            {
                var answer = ShowModalQuestion(
                    LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_SPRT_USINGPROPORTIONALMEASUREMENT"));
                // Both OK and Yes count as agreement; any other answer leaves proportional mode
                // off.
                if (answer == MessageBoxResult.OK || answer == MessageBoxResult.Yes)
                {
                    IsUsingSetMeasurementMode = true;
                    ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_SPRT_SPRTCHANNELPROFILE"), 30);
                    foreach (var dut in DUTTestPanelList)
                    {

                        // In proportional mode every DUT panel is pointed at channel 1 of the
                        // front-panel board, so all panels share that channel.
                        dut.SetChannelInfo(templist.FirstOrDefault(t => t.BoardType == DataAcquisitionBoardType.FrontPanel).Channels.FirstOrDefault(t => t.ChannelNumber == 1));
                    }
                }
            }

            //无SPRT通路，通过一个辅助提示用户切换通路
            if (VerifyChannelSetting() == false)
            {
                bool isExitingSmartConnection = false;
                bool xOk = false;
                // DispatcherInvoke waits for the dialog to finish on the UI thread, so xOk and
                // isExitingSmartConnection are filled before they are read.
                DispatcherInvoke(() =>
                {
                    xOk = ConfigDataAcquisitionChannel(false, out isExitingSmartConnection);
                });
                if (xOk == false)
                    return false;

                // The setting is verified again after the dialog. A failed recheck shows an error
                // and stops, even when the dialog itself returned true.
                if (VerifyChannelSetting() == false)
                {
                    ShowModalError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_VERIFY_CHANNEL_CONFIG"));
                    return false;
                }

                // After leaving an existing smart connection the thread pauses 2000 ms before the
                // profile is written.
                if (isExitingSmartConnection)
                    Thread.Sleep(2000);
            }


            return WriteChannelProfile();

        }


        /// <summary>
        /// 写入通道信息列表到设备
        /// </summary>
        public override bool WriteChannelProfile()
        {
            // Writing always goes through SetProportionalMeasurement with the mode chosen in
            // InitializeCurrentSetPointChannelProfile.
            return SetProportionalMeasurement(IsUsingSetMeasurementMode);
        }



        /// <summary>
        /// 设置比例法测量
        /// </summary>
        /// <param name="isUsingSetMeasurementMode"></param>
        /// <returns></returns>
        private bool SetProportionalMeasurement(bool isUsingSetMeasurementMode)
        {
            //没有DAC板
            if (WorkingMultiChannelTemperatureCollector == null)
                return true;

            // Devices without the proportional-measurement interface cannot switch current, so the
            // switch flag is cleared and the base class writes the profile instead.
            var smc = WorkingMultiChannelTemperatureCollector.CommInstance as ISuperMeasurementMode;
            if (smc == null)
            {
                IsCanSetSqureRooting2Current = false;
                return base.WriteChannelProfile();
            }

            // Only panels that need configuration and have a channel are written; if none qualify,
            // nothing is sent and the call counts as success.
            var tlist = new List<DataAcquisitionChannelInfoBase>();

            foreach (var dp in DUTTestPanelList)
            {
                if (dp.IsNeedConfigChannel && dp.ChannelInfo != null)
                {
                    tlist.Add(dp.ChannelInfo);
                }
            }

            if (tlist.Count == 0)
                return true;


            // For smart-connection devices the task name gets a time suffix: task "T1" at 14:30:05
            // becomes "T1-143005". Every channel in the list carries that name in InstrumentInfo1.
            SmartConnectionTaskName = CalibrationTask.TaskName;
            if (WorkingMultiChannelTemperatureCollector.CommInstance is ISmartConnection)
            {
                SmartConnectionTaskName = CalibrationTask.TaskName +"-"+ DateTime.Now.ToString("HHmmss");
                tlist.ForEach(t => { t.InstrumentInfo1 = SmartConnectionTaskName; });
            }

            //比例测量电阻多点设置，并固定电阻测量范围，且手动存储校准数据
            var suc = smc.SetChannelProfile(tlist, false, isUsingSetMeasurementMode);
            // 切换回3mA
            IsSquareRooting2Current = false;
            // The profile was written with the alternate-current argument false, so the flag is
            // cleared whether or not the device accepted it.
            return suc;
        }

        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            var sprttd = dutPanel.TestData as JJG160_2007_TestData;
            if (sprttd == null)
                return;

            // The set-point data is matched by the current set point's InnerID.
            var existSPData =
                sprttd.TestItemOfIndicator.SetPointDatas.FirstOrDefault(
                    t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            //如果没有现成数据，则从校准任务中再同步一次任务工作参数
            if (existSPData == null)
            {
                // If no match exists, the item profile is synced again from the calibration task
                // and the search repeated; if it is still missing, nothing is written.
                sprttd.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                existSPData =
                    sprttd.TestItemOfIndicator.SetPointDatas.FirstOrDefault(
                        t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }


            // CurrentGroupIndex counts from 1: with group 2 and two round-trip entries, the check
            // 2 >= 2 passes and entry [1] is used.
            if (existSPData != null && existSPData.RoundTripSetPointData != null && existSPData.RoundTripSetPointData.Count >= CurrentGroupIndex)
            {
                var curRTaoff = existSPData.RoundTripSetPointData[CurrentGroupIndex - 1]; //根据范围和组别 获取数据对象  
                // The indicator data built for this round trip becomes the panel's current
                // set-point data before the record data of the given type is set.
                var curIndexSPData = BuildSetPointIndicatorData(curRTaoff, dutPanel);
                dutPanel.CurrentSetPointData = curIndexSPData;
                SetIndicatorPointData(curRTaoff, curIndexSPData);
                dutPanel.SetCalRecordData(dataType);
            }
        }

        /// <summary>
        /// 将测试数据写入到SP上
        /// </summary>
        /// <param name="spData"></param>
        /// <param name="dutPanel"></param>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            // Returns without writing when the set-point data is not SPRT data or the panel has no
            // collection list.
            var spspData = spData as SPRTSetPointDataBase;
            if (spspData == null
                   || dutPanel == null || dutPanel.CollectDataList == null)
                return;

            //清空某些数据
            if (DUTTestPanelList != null)
                DUTTestPanelList.All(t =>
                {
                    // AssignmentData runs on the RTP list and both self-heating slots of every DUT
                    // panel, not just the panel being written.
                    if (t.RtpDataList != null)
                        t.RtpDataList.AssignmentData();
                    if (t.SelfHeatingEffectUnder1mACollectData != null)
                        t.SelfHeatingEffectUnder1mACollectData.AssignmentData();
                    if (t.SelfHeatingEffectUnder2mACollectData != null)
                        t.SelfHeatingEffectUnder2mACollectData.AssignmentData();
                    return true;
                });

            // RtpDataList is read with the same index i, so it must hold at least as many entries
            // as CollectDataList; InitCollectData sizes both by Cycles. A null slot or a slot
            // without a value leaves that set-point entry unchanged.
            for (var i = 0; i < dutPanel.CollectDataList.DataCount; i++)
            {
                var collect = dutPanel.CollectDataList[i];
                var collectR = dutPanel.RtpDataList[i];
                if (collect != null && collect.ElectricalValue != null)
                    spspData.UUTElectricityData[i].Value = collect.ElectricalValue.Value;
                // RTP values are copied only when the current set point asks for RTP calibration.
                if (CurrentSetPoint.IsCalRtp && collectR != null && collectR.ElectricalValue != null)
                    spspData.RtpData[i].Value = collectR.ElectricalValue.Value;
            }
            spspData.IsNeedToCalSelfHeatingEffect = CurrentSetPoint.IsCalSelfHeatingEffect;
            if (CurrentSetPoint.IsCalSelfHeatingEffect)
            {
                // When self-heating is required, both slots must hold a value, since Value is read
                // directly.
                spspData.SelfHeatingEffectUnder1mA = dutPanel.SelfHeatingEffectUnder1mACollectData.ElectricalValue.Value;
                spspData.SelfHeatingEffectUnder2mA = dutPanel.SelfHeatingEffectUnder2mACollectData.ElectricalValue.Value;
            }

            spspData.HydrostaticCorrectionValue = Convert.ToDouble(dutPanel.HydrostaticCorrectionValue);
        }


        /// <summary>
        /// 切换设备工作电流
        /// </summary>
        /// <param name="obj"></param>
        public void SwitchingWorkingCurrent(object obj)
        {
            // Toggles the working current for one panel by asking the device for the opposite of
            // the flag. The flag flips only on success, so a failure leaves it at the last
            // accepted setting.
            var dp = obj as TemperatureDUTTestPanel;
            var smc = WorkingMultiChannelTemperatureCollector != null ? WorkingMultiChannelTemperatureCollector.CommInstance as ISuperMeasurementMode : null;


            if (smc == null || dp == null)
                return;

            var result = smc.SetChannelProfile(new List<DataAcquisitionChannelInfoBase>() { dp.ChannelInfo }, !IsSquareRooting2Current, IsUsingSetMeasurementMode);
            if (result)
            {
                IsSquareRooting2Current = !IsSquareRooting2Current;
            }
            else
            {
                ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_SPRT_FAIL_CHANGEWORKINGCURRENT"));
            }
        }

        /// <summary>
        /// Takes a reading under the alternate current, meant for the 2mA self-heating slot. It
        /// switches to the alternate current if needed and starts the read. A watcher thread then
        /// switches back once the 2mA slot stops collecting.
        /// </summary>
        public virtual void ManualCollectDutRoot2mAData(object obj)
        {

            var newVal1 = obj as CollectionDataBase;
            if (newVal1 == null || newVal1.IsCollecting)
                return;

            var currentDUTPanel = newVal1.currentTestPanel as TemperatureDUTTestPanel;
            var smc = WorkingMultiChannelTemperatureCollector != null ? WorkingMultiChannelTemperatureCollector.CommInstance as ISuperMeasurementMode : null;
            if (IsSquareRooting2Current==false && IsCanSetSqureRooting2Current && smc != null && currentDUTPanel != null)
                SetmACurrent(currentDUTPanel, smc, true);

            CollectData(newVal1, currentDUTPanel);

            var thChange = new Thread(() =>
            {
                // Polls every 20 ms. This relies on CollectData setting IsCollecting before
                // returning. The loop watches SelfHeatingEffectUnder2mACollectData whichever slot
                // was passed in.
                while (currentDUTPanel.SelfHeatingEffectUnder2mACollectData.IsCollecting)
                    Thread.Sleep(20);

                // The current is switched back only while the flag still shows the alternate
                // current, so no second request follows a switch that did not take effect.
                if (IsSquareRooting2Current && IsCanSetSqureRooting2Current)
                    SetmACurrent(currentDUTPanel, smc, false);
            });

            thChange.IsBackground = true;
            thChange.Start();
        }

        /// <summary>
        /// Sends a one-channel profile with the requested current and the present proportional
        /// mode. Manual collection is blocked meanwhile and re-enabled in finally. An exception is
        /// logged, not rethrown.
        /// </summary>
        private void SetmACurrent(TemperatureDUTTestPanel dutpanel, ISuperMeasurementMode smc, bool isSetRooting2Current)
        {

            try
            {

                IsCanManualCollectData = false;
                if (smc.SetChannelProfile(new List<DataAcquisitionChannelInfoBase>() { dutpanel.ChannelInfo },
                    isSetRooting2Current, IsUsingSetMeasurementMode))
                {
                    DispatcherBeginInvoke(() =>
                    {
                        // The flag is updated through the dispatcher, so it can change shortly
                        // after this method returns.
                        IsSquareRooting2Current = isSetRooting2Current;
                    });
                }
                else
                {
                    // On failure the flag keeps its old value and the user is told the current
                    // could not be changed.
                    ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_SPRT_FAIL_CHANGEWORKINGCURRENT"));
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                IsCanManualCollectData = true;
            }
        }


        protected override void StopCalibration(bool isFinishStop, bool abortReadingTemperatureThread,
            bool abortCalibrationMainThread)
        {
            // Proportional mode is switched off on the device before the base stop. Any exception
            // is swallowed, so stopping always reaches the base implementation.
            if (IsUsingSetMeasurementMode)
            {
                try
                {
                    SetProportionalMeasurement(false);
                }
                catch
                {
                }
            }

            base.StopCalibration(isFinishStop, abortReadingTemperatureThread, abortCalibrationMainThread);


        }




    }
}
