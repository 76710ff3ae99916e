/*
 * Adapts a temperature test-program view model to digital temperature indicators, whose results
 * are stored as JJF1171_2007TestData. Each DUT panel's reading comes from one of two sources: its
 * acquisition channel when direct output is enabled, or else the temperature pushed to the panel
 * by a standard-device connection. Automatic cycles read the standard panel and every qualifying
 * DUT panel, running the DUT reads as parallel tasks joined by a countdown. Results land in each
 * panel's CollectDataList on the dispatcher thread. Later, WriteDutTestDataToSetPointData copies
 * those lists into set-point data, and WriteCurrentSetPointDataToTestData picks the round-trip
 * entry and records it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.Threading;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.Thermometer
{
    /// <summary>
    /// 数字温度指示计测试程序视图模型
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_DigitalThermometer_JJF1171_2007TestProgramVM")]
    public class DigitalThermometer1171TestProgramVM : TemperatureTestProgramViewModelBase
    {
        #region 属性

        /// <summary>
        /// 手动采集被检单元数据命令
        /// </summary>
        public IDelegateCommand ManualCollectUUTDataCommand { get; private set; }
        /// <summary>
        /// 是否显示校对通道命令按钮
        /// </summary>
        public override bool IsShowVerifyChannelButton
        {
            get
            {
                // The verify-channel button stays hidden; IsNeedVerifyChannelSettings below
                // likewise answers false.
                return false;
            }
        }
        /// <summary>
        /// 视图
        /// </summary>
        public override string View
        {
            get { return "Cal2UI_TemperatureTestProgram_DigitalThermometer_TestProgramUserControl"; }
        }
        /// <summary>
        /// 列表视图
        /// </summary>
        public override string ListView
        {
            get { return "Cal2UI_TemperatureTestProgram_DigitalThermometer_TestProgramUserControl_ListView"; }
        }
        /// <summary>
        /// 检定结果数据类型反射
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(JJF1171_2007TestData); }
        }
        /// <summary>
        /// 显示仪表时采集数据过程方法名称
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                // Chooses the name of the indicator collection process: the automatic one when
                // standard-device reading is available, otherwise the manual-assisted one.
                if (MeteorologicalDeviceFunctionEnable)
                    return "AutoCollectDataProcessOfIndicator";
                return "AutoManualCollectDataProcessOfIndicator";
            }
        }
        /// <summary>
        /// 是否显示通信设置按钮
        /// </summary>
        public override bool IsShowCommunicationConfigurationButton
        {
            // The communication settings button is shown under the same condition as
            // standard-device reading, so it disappears when no digital thermometer device is
            // registered.
            get { return MeteorologicalDeviceFunctionEnable; }
        }
        /// <summary>
        /// 标准器被检设备执行功能开关
        /// </summary>
        public override bool MeteorologicalDeviceFunctionEnable
        {
            get
            {
                // Both conditions must hold: the product flag for temperature standard devices,
                // and at least one registered digital thermometer device.
                return ACalProductInfo.IsTemperatureMet &&
                       MeteorologicalDeviceHelper.DigitalThermometer.Count > 0;
            } 
        }
        #endregion

        /// <summary>
        /// 重置手动采集数据
        /// </summary>
        protected override void ResetManualCollectData()
        {
            base.ResetManualCollectData();
            // The extra collection is started only when standard-device reading is available;
            // otherwise only the base reset happens.
            if (MeteorologicalDeviceFunctionEnable)
            {
                // Collection for the current set point runs on its own thread, so this reset
                // returns at once instead of waiting for the readings.
                var t = new Thread(() =>
                {
                    //由指示仪表获取设定值，采集数据
                    IndicatorCollectDataProcess(CurrentSetPoint);
                });
                // A background thread does not keep the process alive if the application closes
                // while it is collecting.
                t.IsBackground = true;
                t.Start();
            }
        }
        /// <summary>
        /// 初始化命令
        /// </summary>
        protected override void InitializeCommand()
        {
            // The base commands are created first, and the manual-collection command is added to
            // them.
            base.InitializeCommand();
            ManualCollectUUTDataCommand = new DelegateCommand(ManualCollectUUTData);
        }
        /// <summary>
        /// 写入当前测量点数据到测试数据
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            var testData = dutPanel.TestData as JJF1171_2007TestData;
            // Panels whose test data is not JJF1171_2007TestData are left untouched, including
            // their calibration record.
            if (testData == null)
                return;
            //采集数据时，正反行程检定顺序为正行程数据采集--->反行程数据采集
            //中途切换检定项时，如果是反行程数据，按检定规程正行程数据采集次数
            if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Indicator)
            {
                // Set-point data is matched to the current point by InnerID, not by object
                // reference.
                var spData =
                    testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(
                        t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                if (spData == null)
                {
                    // When no entry matches yet, the item's set points are synced from the task's
                    // calibration profile and the lookup is retried once.
                    testData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    spData =
                        testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(
                            t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }
                // CurrentGroupIndex is treated as 1-based. With two round-trip entries, group 2
                // selects index 1, while group 3 fails the Count check and returns without
                // recording anything.
                if (spData == null || spData.RoundTripSetPointData == null ||
                    spData.RoundTripSetPointData.Count < CurrentGroupIndex)
                    return;
                var checkValueSPData = spData.RoundTripSetPointData[CurrentGroupIndex - 1];
                var currentSetPointData = BuildSetPointIndicatorData(checkValueSPData, dutPanel);
                dutPanel.CurrentSetPointData = currentSetPointData;
                // The panel's current set-point data is built from the selected round-trip entry,
                // then written back into that entry.
                SetIndicatorPointData(checkValueSPData, currentSetPointData);
            }
            // The calibration record is written for every item type; only the indicator item
            // updates set-point data first.
            dutPanel.SetCalRecordData(dataType);
        }
        /// <summary>
        /// 写入被检设备测试数据到当前测量点
        /// </summary>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            var digSpData = spData as DigitalThermometerSetPointData;
            // Nothing is copied unless the set-point data is DigitalThermometerSetPointData and
            // the panel has a collected list.
            if (digSpData != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // Collection i is written to slot i of UUTData and AnalogOutputData, so the two
                // arrays are indexed in step with CollectDataList.
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    CollectionDataBase collectionData = dutPanel.CollectDataList[i];
                    // An empty collection slot leaves the matching set-point values as they were.
                    if (collectionData == null) continue;
                    // AssignmentData is called before the values are read from the collection.
                    collectionData.AssignmentData();
                    // Temperature and electrical values are copied independently, so a slot may
                    // update one array and not the other.
                    if (collectionData.TemperatureValue != null) digSpData.UUTData[i].Value = collectionData.TemperatureValue.Value;
                    if (collectionData.ElectricalValue != null) digSpData.AnalogOutputData[i].Value = collectionData.ElectricalValue.Value;
                }
            }
        }
        /// <summary>
        /// 读取被检设备电量
        /// </summary>
        public override CollectionDataBase ReadDutElectricy(TemperatureDUTTestPanel dutPanel)
        {
            // The result object is created in every path; if no reading arrives, its
            // TemperatureValue and ElectricalValue stay null.
            var collectionData = new CollectionDataBase(dutPanel);
            //直接数据输出
            if ((dutPanel.UUTInfo as DigitalThermometerInfo).IsDigitalThermometerOutputEnable)
            {
                // Direct output takes priority over standard-device reading; the value is read
                // from the panel's configured acquisition channel.
                var data = GetCurrentMeasuringValue(dutPanel.ChannelInfo, true);
                // An acquisition-channel result is unwrapped to its ChannelData. A bare
                // PhysicalQuantity is used as is, and any other type leaves ElectricalValue null.
                if (data is DataAcquisitionChannelData)
                {
                    collectionData.ElectricalValue = (data as DataAcquisitionChannelData).ChannelData;
                }
                else if (data is PhysicalQuantity)
                {
                    collectionData.ElectricalValue = data as PhysicalQuantity;
                }
            }
            //使用标准器读取
            else if (MeteorologicalDeviceFunctionEnable)
            {
                // Clearing the flag first means a temperature that arrived before this call is not
                // taken; only one flagged new after this point is accepted.
                dutPanel.IsNewData = false;
                //根据通道延时时间延时后再读取标准器数据
                Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChannelReadingDealy);
                // Polling begins after the channel reading delay, checks every 100 ms and gives up
                // 120 s later.
                var startSingleTime = DateTime.Now;
                do
                {
                    // A reading is accepted only when it is flagged new and the temperature is
                    // present and not empty.
                    if (dutPanel.IsNewData && dutPanel.CurrentTemperature != null && !dutPanel.CurrentTemperature.IsEmpty())
                    {
                        collectionData.TemperatureValue = dutPanel.CurrentTemperature;
                        break;
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                } while (DateTime.Now - startSingleTime < new TimeSpan(0, 0, 120));
            }
            return collectionData;
        }
        /// <summary>
        /// 手动采集被检单元数据
        /// </summary>
        private void ManualCollectUUTData(object obj)
        {
            // The command parameter is the collection row that was clicked; other parameter types,
            // or rows not owned by a DUT panel, are ignored.
            var data = obj as CollectionDataBase;
            if (data == null || !(data.currentTestPanel is TemperatureDUTTestPanel)) return;
            var testPanel = data.currentTestPanel as TemperatureDUTTestPanel;
            // The device read can block for up to the channel delay plus 120 s, so it runs on a
            // task instead of the command's calling thread.
            Task.Factory.StartNew(() =>
            {
                var collectionData = ReadDutElectricy(testPanel);
                if (collectionData != null)
                {
                    // The new reading takes the clicked row's CollectionIndex, which places it in
                    // that row's slot.
                    collectionData.CollectionIndex = data.CollectionIndex;
                    DispatcherInvoke(() =>
                    {
                        // The panel is looked up again by UUTID, and the result is added on the
                        // dispatcher because CollectDataList is UI-bound.
                        DUTTestPanelList.Where(t => t.UUTInfo.UUTID == testPanel.UUTInfo.UUTID)
                            .First()
                            .CollectDataList.Add(collectionData);
                    });
                }
            });
        }
        /// <summary>
        /// 自动采集数字显示仪表一组数据
        /// </summary>
        public override void AutoCollectOneCycleDataOfIndicator_ProductionMode(
            GeneralTemperatureTaskCalPointInfo point, int currentCycle)
        {
            // Odd cycles read the standard first and the DUTs second; even cycles reverse this.
            // Cycles 1 and 2 therefore read standard, DUT, DUT, standard.
            var isZero = currentCycle % 2 == 1;
            //设置采集周期
            if (CurrentCalibrationItem.Interval > 0 && currentCycle > 1)
            {
                // From the second cycle on, the method waits Interval seconds, polling every 100
                // ms. With Interval 5 that is about 50 checks, and any check ends the cycle early
                // if the task has stopped.
                var loopContinue = false;
                var startTime = DateTime.Now;
                do
                {
                    if (!IsTaskRunning()) return;
                    Thread.Sleep(100);
                    loopContinue = (DateTime.Now - startTime).TotalSeconds >= CurrentCalibrationItem.Interval;
                }
                while (!loopContinue);
            }
            // The stop check is repeated after the wait. A cycle is then skipped when no DUT panel
            // has a channel and standard-device reading is unavailable.
            if (!IsTaskRunning()) return;
            //未配置通道且不使用标准器时不采集
            if (DUTTestPanelList.All(t => t.ChannelInfo == null) && !MeteorologicalDeviceFunctionEnable) return;
            try
            {
                // The flag stays set for the whole cycle and is cleared in the finally block, even
                // when the cycle returns early.
                isAppliedChannelReadingDelay = true;
                //奇数周期：先采集标准器数据，再采集被检设备数据
                if (isZero)
                {
                    //湿度检定时，CJC受环境影响，需要每次采集被检设备前读取
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        ReadExternalCJCTemperature();
                    }
                    // Stopping here, after the CJC read, skips both the standard and the DUT reads
                    // for this cycle.
                    if (!IsContinueRunningTask()) return;
                    //采集标准器数据
                    if (StandardTestDataPanel.SupportAutoReadingReference)
                    {
                        // An existing standard row for this cycle index is flagged as collecting
                        // while the reference is read.
                        var existsCollectionData =
                    StandardTestDataPanel.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                        if (existsCollectionData != null) existsCollectionData.IsCollecting = true;

                        var refChannelData = ReadStandardValue(false);
                        // A successful reference reading gets the cycle number as its index and is
                        // appended on the dispatcher thread.
                        if (refChannelData != null)
                        {
                            refChannelData.CollectionIndex = currentCycle;
                            //添加标准器数据至数据集合
                            DispatcherInvoke(() =>
                            {
                                StandardTestDataPanel.CollectDataList.Add(refChannelData);
                            });
                        }
                        else
                        {
                            // If the read fails, the placeholder's collecting flag is cleared so
                            // the row does not stay marked busy.
                            if (existsCollectionData != null) existsCollectionData.IsCollecting = false;
                        }
                        AddCollectionDataInfo(refChannelData);
                    }
                    // Only panels with a known, communicable device whose VerifyPassed is true are
                    // read; all other panels are skipped for this cycle.
                    var dutTestPanels = DUTTestPanelList.Where(t => t.CommunicableDUTDevice != null &&
                                       !t.CommunicableDUTDevice.IsUnknownDevice &&
                                       t.VerifyPassed == true).ToList();
                    if (dutTestPanels.Count > 0)
                    {
                        // The event is raised with -1 before the DUT reads start.
                        SVPositionChanged?.Invoke(-1);
                        // The countdown starts at the number of selected panels, and each panel's
                        // task signals once.
                        var countdown = new CountdownEvent(dutTestPanels.Count);
                        try
                        {
                            // ForAll only starts one task per panel; completion is tracked by the
                            // countdown, not by ForAll.
                            dutTestPanels.AsParallel().ForAll(testPanel =>
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    try
                                    {
                                        // The panel stays marked as collecting until the finally
                                        // block, whatever the read returns.
                                        testPanel.IsCollecting = true;
                                        // The row already holding this cycle index, if any,
                                        // receives the temperature value and its own collecting
                                        // flag.
                                        var dutData = testPanel.CollectDataList.FirstOrDefault(
                                      t => t.CollectionIndex == currentCycle);
                                        if (dutData != null) dutData.IsCollecting = true;
                                        var collectionData = ReadDutElectricy(testPanel);
                                        if (collectionData != null)
                                        {
                                            collectionData.CollectionIndex = currentCycle;
                                            DispatcherInvoke(() =>
                                            {
                                                // Electrical values go through AddElectricalValue,
                                                // while temperatures are written onto the existing
                                                // row for this cycle.
                                                testPanel.CollectDataList.AddElectricalValue(collectionData);
                                                //采集温度值
                                                if (collectionData.TemperatureValue != null)
                                                    dutData.TemperatureValue = collectionData.TemperatureValue;

                                                dutData.IsCollecting = false;
                                            });
                                        }
                                        else
                                        {
                                            if (dutData != null) dutData.IsCollecting = false;
                                        }
                                        //一个被检设备读取数据
                                        AddCollectionDataInfo(collectionData);
                                    }
                                    finally
                                    {
                                        testPanel.IsCollecting = false;
                                        // Signalling in finally means an exception in one panel's
                                        // read still lets the wait below complete.
                                        countdown.Signal();
                                    }
                                });
                            });
                            // The wait runs in 5-second slices so a stop request can end the cycle
                            // while device reads are still pending.
                            while (true)
                            {
                                if (!IsContinueRunningTask()) return;
                                if (countdown.Wait(5000)) break;
                            }
                        }
                        finally
                        {
                            // The countdown is disposed once the wait ends or the cycle is
                            // abandoned.
                            countdown?.Dispose();
                        }
                    }
                }
                else //偶数周期：先采集被检设备数据，再采集标准器数据
                {
                    //湿度检定时，CJC受环境影响，需要每次采集被检设备前读取
                    if(CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        ReadExternalCJCTemperature();
                    }
                    //采集被检设备数据
                    List<TemperatureDUTTestPanel> dutTestPanels =
                        DUTTestPanelList.Where(t => t.CommunicableDUTDevice != null &&
                                                    !t.CommunicableDUTDevice.IsUnknownDevice &&
                                                    t.VerifyPassed == true).ToList();
                    // In even cycles the DUT read, with the same panel filter, countdown and
                    // per-panel tasks, comes before the standard read.
                    if (dutTestPanels.Count > 0)
                    {
                        SVPositionChanged?.Invoke(-1);
                        var countdown = new CountdownEvent(dutTestPanels.Count);
                        try
                        {
                            dutTestPanels.AsParallel().ForAll(testPanel =>
                        {
                            Task.Factory.StartNew(() =>
                            {
                                try
                                {
                                    testPanel.IsCollecting = true;
                                    var dutData = testPanel.CollectDataList.FirstOrDefault(
                                        t => t.CollectionIndex == currentCycle);
                                    if (dutData != null) dutData.IsCollecting = true;
                                    var collectionData = ReadDutElectricy(testPanel);
                                    if (collectionData != null)
                                    {
                                        collectionData.CollectionIndex = currentCycle;
                                        DispatcherInvoke(() =>
                                        {
                                            testPanel.CollectDataList.AddElectricalValue(collectionData);
                                            //采集温度值
                                            if (collectionData.TemperatureValue != null)
                                                dutData.TemperatureValue = collectionData.TemperatureValue;

                                            dutData.IsCollecting = false;
                                        });
                                    }
                                    else
                                    {
                                        if (dutData != null) dutData.IsCollecting = false;
                                    }
                                    //一个被检设备读取数据
                                    AddCollectionDataInfo(collectionData);
                                }
                                finally
                                {
                                    testPanel.IsCollecting = false;
                                    countdown.Signal();
                                }
                            });
                        });
                            // The even branch waits for every DUT task, or for a stop request,
                            // before it reads the standard.
                            while (true)
                            {
                                if (!IsContinueRunningTask()) return;
                                if (countdown.Wait(5000)) break;
                            }
                        }
                        finally
                        {
                            countdown?.Dispose();
                        }
                    }
                    //采集标准器数据
                    if (StandardTestDataPanel.SupportAutoReadingReference)
                    {
                        var existsCollectionData =
                     StandardTestDataPanel.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                        if (existsCollectionData != null) existsCollectionData.IsCollecting = true;

                        // This is the same standard read as in odd cycles, but here it follows the
                        // DUT reads.
                        var refChannelData = ReadStandardValue(false);
                        if (refChannelData != null)
                        {
                            refChannelData.CollectionIndex = currentCycle;
                            //添加标准器数据至数据集合
                            DispatcherInvoke(() =>
                            {
                                StandardTestDataPanel.CollectDataList.Add(refChannelData);
                            });
                        }
                        else
                        {
                            if (existsCollectionData != null) existsCollectionData.IsCollecting = false;
                        }
                        // Both successful and failed standard readings are passed to
                        // AddCollectionDataInfo.
                        AddCollectionDataInfo(refChannelData);
                        //显示图表对应数据
                        if (CurrentTemperatureDataSource == TemperatureDataSource.Reference) AddChartPoint();
                    }
                }
            }
            finally
            {
                // Clearing the flag here also covers the early returns inside the try block.
                isAppliedChannelReadingDelay = false;
            }
        }
        /// <summary>
        /// 是否需要配置被检设备通道（检定方案中，如果有需要通道配置的项目，则进行配置，否则不进行配置）
        /// </summary>
        /// <returns>需要配置返回true，否则返回false</returns>
        public override bool IsNeedConfigurationDUTChannel(TemperatureUUTInfo temperatureUUTInfo)
        {
            //被检设备信息中设置需要配置被检设备通道
            if (temperatureUUTInfo.IsNeedConfigChannel)
                return true;
            //被检设备信息中不设置需要配置被检设备通道，则通过读取当前检定项，检定方案中有需要通道配置的项目时配置通道，否则不配置
            else
            {
                // Only enabled test items of the task's calibration profile count.
                var enableCalibrationItem = CalibrationTask.CalProfile.TestItems.Where(t => t.IsEnable == true);
                foreach (var i in enableCalibrationItem)
                {
                    // A single enabled InternalReferenceMode item is enough to require channel
                    // configuration.
                    if (i.Type == TemperatureCalibrationItemType.InternalReferenceMode)
                    {
                        return true;
                    }
                }
            }
            // This is reached when the flag is off and no enabled item is InternalReferenceMode,
            // including when the profile has no enabled items.
            return false;
        }
        /// <summary>
        /// 是否需要校对通道设置
        /// </summary>
        /// <returns>需要校对返回true，否则返回false</returns>
        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            // Channel verification is never requested for this program, whatever the point.
            return false;
        }
    }
}
