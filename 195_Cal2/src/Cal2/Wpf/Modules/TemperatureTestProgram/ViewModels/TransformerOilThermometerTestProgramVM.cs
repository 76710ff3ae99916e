/*
 * Drives the calibration screen for transformer oil thermometers. It is exported under a string
 * key, with a new instance for each import, and overrides hooks of the temperature test-program
 * base class. InitCollectData builds the collection rows for each panel before a point is run.
 * AutoCollectOneCycleDataOfIndicator_ProductionMode fills in electrical readings for one cycle.
 * WriteDutTestDataToSetPointData and WriteCurrentSetPointDataToTestData then copy those rows into
 * the JBT6302_2016_TestData each DUT panel carries. The code casts every DUT's UUTInfo to
 * TransformerWindingThermometerInfo and every panel's TestData to JBT6302_2016_TestData. It also
 * relies on state held by the base class: CurrentCalibrationItem, CurrentSetPoint,
 * CurrentGroupIndex and isAppliedChannelReadingDelay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels
{
    using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
    /// <summary>
    /// The key string is the name under which this view model is exported, and
    /// CreationPolicy.NonShared gives each import its own instance, so panel lists and collection
    /// rows are never shared between two screens.
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2Temperature_TransformerOilThermometerTestProgramVM")]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class TransformerOilThermometerTestProgramVM : TemperatureTestProgramViewModelBase
    {
        #region prop

        /// <summary>
        /// Hides the channel-verify button, matching IsNeedVerifyChannelSettings, which also
        /// reports false for every point.
        /// </summary>
        public override bool IsShowVerifyChannelButton
        {
            get
            {
                return false;
            }
        }
        // View name
        public override string View
        {
            // Key of the main user control; ListView below names the list layout of the same
            // screen.
            get
            {
                return "Cal2UI_TemperatureTestProgram_TOT_TestProgramUserControl";
            }
        }
        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_TOT_TestProgramUserControl_ListView";
            }
        }
        /// <summary>
        /// Not an override: a constant false exposed on this type only.
        /// </summary>
        public bool IsJBT8450_2005
        {
            get
            {
                return false;
            }
        }
        

        /// <summary>
        /// Returns the name of the collection routine for indicator points. The recognizer-based
        /// routine is used when EnableInstrumentRecognizer is set, otherwise the auto/manual one.
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                if (EnableInstrumentRecognizer)
                {
                    return "RecognizerCollectDataProcessOfIndicator";
                }
                else
                {
                    return "AutoManualCollectDataProcessOfIndicator";
                }

            }
        }

        /// <summary>
        /// This is the test-data type for the program; the casts to JBT6302_2016_TestData further
        /// down depend on panels holding this type.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JBT6302_2016_TestData);
            }
        }
        #endregion

        #region method

        /// <summary>
        /// The whole setup runs inside DispatcherInvoke because it replaces and edits collections
        /// that the views display.
        /// </summary>
        public override void InitCollectData(GeneralTemperatureTaskCalPointInfo point)
        {
            DispatcherInvoke(() =>
            {
                // All(...) with a lambda that always returns true is used as a for-each: every
                // standard panel gets a fresh CollectionDataMuster sized by the item's Cycles.
                StdTestPanelList.All(t => { t.CollectDataList = new CollectionDataMuster(t, CurrentCalibrationItem.Cycles); return true; });

                // Switch points give each DUT one CollectionDataSwitch row per cycle, numbered
                // from 1; with Cycles = 3 the rows are 1, 2 and 3. The switching state is also
                // reset: SwitchValue is rebuilt, IsSwitchAction is cleared and the status becomes
                // Unknown.
                if (point is TemperatureSwitchCalPointInfo)
                {
                    DUTTestPanelList.All(t =>
                    {
                        t.CollectDataList.Clear();
                        for (int i = 0; i < CurrentCalibrationItem.Cycles; i++)
                        {
                            t.CollectDataList.Add(new CollectionDataSwitch(t, i + 1));
                        }
                        t.SwitchValue = new CollectionDataBase(t, 1);
                        // DataCount is kept equal to Cycles; WriteDutTestDataToSetPointData uses
                        // it as the loop bound for single-channel panels.
                        t.CollectDataList.DataCount = CurrentCalibrationItem.Cycles;
                        t.IsSwitchAction = false;
                        t.SwitchStatus = SwitchStatus.Unknown;
                        return true;
                    });
                }
                else
                {
                    // Indicator points: multichannel panels get one row per multiplexed signal ID
                    // and cycle, while single-channel panels get one row per cycle.
                    foreach (var uutPanel in DUTTestPanelList)
                    {
                        if (uutPanel.IsEnableMultichannel)//多通道
                        {
                            List<string> totalIDs = (uutPanel.UUTInfo as TransformerWindingThermometerInfo).SignalInfo.MultiplexedSignalInfoList.Select(t => t.ID).ToList();
                            // The muster is built from the full ID list, so each signal has its
                            // own rows for every cycle.
                            uutPanel.CollectDataList = new CollectionDataMuster(uutPanel, totalIDs, CurrentCalibrationItem.Cycles);
                            //只显示第一行数据
                            string selectedIDForProgram = (uutPanel.UUTInfo as TransformerWindingThermometerInfo).SignalInfo.MultiplexedSignalInfoList.FirstOrDefault().ID;

                            // Every row whose ID matches a signal takes that signal's
                            // function-code description and unit. Thermometer-type signals lose
                            // their collect button. Only rows of the first signal in the list keep
                            // the temperature column visible.
                            foreach (var selectData in (uutPanel.UUTInfo as TransformerWindingThermometerInfo).SignalInfo.MultiplexedSignalInfoList)
                            {
                                foreach (var collectionDataBase in uutPanel.CollectDataList)
                                {
                                    if (collectionDataBase.ID == selectData.ID)
                                    {
                                        collectionDataBase.Description = string.Format("{0} {1}", LanguageHelper.Instance.GetString("LANG_UUT_TELETRANSMISSIONSIGNAL"), selectData.FunctionCode);
                                        collectionDataBase.ElectricalValueUnitBinding = selectData.UnitBinding;

                                    }
                                    if (selectData.SignalType == TeletransmissionSignalType.Thermometer && collectionDataBase.ID == selectData.ID)
                                    {
                                        collectionDataBase.IsShowCollectionButton = false;//热电阻就不显示采集按钮
                                    }
                                    if (collectionDataBase.ID != selectedIDForProgram)
                                    {
                                        collectionDataBase.IsShowTemperatureData = false;
                                    }

                                    //直接预估读数
                                    if (uutPanel.UUTInfo.IsNeedEstimateReading)
                                    {
                                        // Reading estimation writes the point's temperature into
                                        // every row of the panel, not just the matching ones, on
                                        // each pass of the nested loop; every pass writes the same
                                        // value.
                                        uutPanel.CollectDataList.ForEach(t => t.TemperatureValue = point.BindingCalPointTemperature);
                                    }


                                }
                            }

                            //读取所有热电阻
                            List<string> allThermometerIDs = (uutPanel.UUTInfo as TransformerWindingThermometerInfo).SignalInfo.MultiplexedSignalInfoList
                                .Where(t => t.SignalType == TeletransmissionSignalType.Thermometer).Select(t => t.ID).ToList();
                            // Second pass over thermometer-type signals: for each ID, the first
                            // row found with that ID has its collect button hidden.
                            foreach (var thermometerID in allThermometerIDs)
                            {
                                //屏蔽掉温度读取选择框
                                var collectionDataBase = uutPanel.CollectDataList.Where(t => t.ID == thermometerID).FirstOrDefault();
                                if (collectionDataBase != null)
                                {
                                    int index = uutPanel.CollectDataList.IndexOf(collectionDataBase);
                                    uutPanel.CollectDataList[index].IsShowCollectionButton = false;
                                }
                            }
                        }
                        else
                        {
                            // Single channel: description and unit come from the UUT's only
                            // SignalInfo and TeletransmissionSignalUnit and are applied to every
                            // cycle row.
                            uutPanel.CollectDataList = new CollectionDataMuster(uutPanel, CurrentCalibrationItem.Cycles);
                            string description = string.Format("{0} {1}", LanguageHelper.Instance.GetString("LANG_UUT_TELETRANSMISSIONSIGNAL"), (uutPanel.UUTInfo as TransformerWindingThermometerInfo).SignalInfo.FunctionCode);
                            string unitBinding = (uutPanel.UUTInfo as TransformerWindingThermometerInfo).TeletransmissionSignalUnit;
                            TeletransmissionSignalInfo signalInfo = (uutPanel.UUTInfo as TransformerWindingThermometerInfo).SignalInfo;

                            uutPanel.CollectDataList.ForEach(t =>
                            {
                                if (signalInfo.SignalType == TeletransmissionSignalType.Thermometer)
                                    t.IsShowCollectionButton = false;

                                t.Description = description;
                                t.ElectricalValueUnitBinding = unitBinding;
                                //直接预估读数
                                if (uutPanel.UUTInfo.IsNeedEstimateReading)
                                {
                                    t.TemperatureValue = point.BindingCalPointTemperature;
                                }
                            });
                        }
                    }
                }

                //如果当前Profile配置了透传信号，则默认选择
                var teletransmissionSignalItem = CalibrationTask.CalProfile.TestItems.Where(t => t.Type == TemperatureCalibrationItemType.TeletransmissionSignal).FirstOrDefault();
                // The check uses the first profile test item of teletransmission-signal type,
                // whether or not it is enabled. If there is one, DUTs with an enabled,
                // non-thermometer signal are switched to automatic reading. If there is none,
                // every DUT's teletransmission test item is unchecked.
                if (teletransmissionSignalItem != null)
                {
                    DUTTestPanelList.All(t =>
                    {
                        if ((t.UUTInfo as TransformerWindingThermometerInfo).IsEnabledTeletransmissionSignal
                            && (t.UUTInfo as TransformerWindingThermometerInfo).SignalInfo.SignalType != TeletransmissionSignalType.Thermometer)
                        {
                            t.SupportAutoReadingDutData = true;
                        }
                        return true;
                    });
                }
                else
                {
                    DUTTestPanelList.All(t =>
                    {
                        (t.TestData as JBT6302_2016_TestData).TestItemOfTeletransmissionSignal.IsCheck = false;
                        return true;
                    });
                }

            });
        }

        /// <summary>
        /// Channel settings are never verified before a point in this program.
        /// </summary>
        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            return false;
        }

        /// <summary>
        /// Copies the current point's readings into the DUT's JBT6302_2016_TestData and then
        /// records them with SetCalRecordData. If the panel holds any other test-data type, it
        /// returns without doing anything.
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            JBT6302_2016_TestData dUTTestData = dutPanel.TestData as JBT6302_2016_TestData;

            if (dUTTestData == null)
            {
                return;
            }

            // Set-point data is matched by the calibration point's InnerID. If there is no match,
            // for example after the standard changed, the test item is re-synced from the task
            // profile and the lookup is tried once more.
            if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Indicator)
            {
                var data = dUTTestData.TestItemOfIndicator.SetPointDatas
                    .FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);

                //变更标准时
                if (data == null)
                {
                    //数据来源更新动作
                    dUTTestData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);

                    data = dUTTestData.TestItemOfIndicator.SetPointDatas
                    .FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }

                // CurrentGroupIndex is 1-based: group 2 needs at least two round-trip entries and
                // uses index 1. If that entry is missing, the method returns before
                // SetCalRecordData.
                if (data != null && data.RoundTripSetPointData != null && data.RoundTripSetPointData.Count >= CurrentGroupIndex)
                {
                    TemperatureDUTRoundTripSetPointDataBase roundTripData = data.RoundTripSetPointData[CurrentGroupIndex - 1];
                    var spData = BuildSetPointIndicatorData(roundTripData, dutPanel);

                    // The built data is assigned to the panel before SetIndicatorPointData fills
                    // in the round-trip data from it.
                    dutPanel.CurrentSetPointData = spData;
                    //行程数据
                    SetIndicatorPointData(roundTripData, spData);
                }
                else
                {
                    return;
                }
            }
            else if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Switch)
            {
                var data = dUTTestData.TestItemOfSwitch.SetPointDatas
                    .FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);

                //变更标准时
                if (data == null)
                {
                    //数据来源更新动作
                    dUTTestData.TestItemOfSwitch.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);

                    data = dUTTestData.TestItemOfSwitch.SetPointDatas
                    .FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }

                // Switch data that is still unmatched after re-syncing ends the method without
                // recording.
                if (data == null)
                {
                    return;
                }
                WriteReferenceInfoToSetPointData(data);
                // In automatic switch mode, one value is written for the current group: to
                // HighSwitchingValue on an ascending run and to LowSwitchingValue on a descending
                // run, taken from the panel's SwitchValue temperature.
                if (!CalibrationTask.CalSetting.EnabledManualCalibrationSwitch)
                {
                    if (IsAscCalibration)
                    {
                        data.HighSwitchingValue[CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                    }
                    else
                    {
                        data.LowSwitchingValue[CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                    }
                }
                else
                {
                    // In manual switch mode, every row's ascending and descending switch values
                    // are copied by position. Row i maps to entry i, so both value lists need at
                    // least as many entries as the panel has rows.
                    for (int i = 0; i < dutPanel.CollectDataList.Count; i++)
                    {
                        data.HighSwitchingValue[i].Value =
                            (dutPanel.CollectDataList[i] as CollectionDataSwitch).AscSwitchValue.Value;
                        data.LowSwitchingValue[i].Value =
                            (dutPanel.CollectDataList[i] as CollectionDataSwitch).DescSwitchValue.Value;
                    }
                }

                dutPanel.CurrentSetPointData = data;

            }

            // Items that are neither Indicator nor Switch skip both branches and still reach this
            // call.
            dutPanel.SetCalRecordData(dataType);
        }

        /// <summary>
        /// Moves collected values into TransformerWindingThermometer2016SetPointData. Any other
        /// set-point type, a null panel or a null row list returns at once. Rows whose value is
        /// null leave the existing entry unchanged.
        /// </summary>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            var data = spData as TransformerWindingThermometer2016SetPointData;
            if (data == null || dutPanel == null || dutPanel.CollectDataList == null)
            {
                return;
            }

            if (dutPanel.IsEnableMultichannel)
            {
                // Multichannel: for cycle i, the first row with CollectionIndex i + 1 supplies
                // UUTData[i]. That value is rounded with RoundDoubleDataByResolution, using the
                // UUT's Resolution and 0.1 as arguments.
                for (int i = 0; i < CurrentCalibrationItem.Cycles; i++)
                {
                    //温度值 
                    var collectionData = dutPanel.CollectDataList.Where(t => t.CollectionIndex == i + 1).FirstOrDefault();
                    if (collectionData != null)
                    {
                        if (collectionData.TemperatureValue != null)
                            data.UUTData[i].Value =
                            DecimalDigitsRound.RoundDoubleDataByResolution(collectionData.TemperatureValue.Value, dutPanel.UUTInfo.Resolution, 0.1);
                    }
                    //传动信号输出
                    foreach (var signalSetPointData in data.SignalSetPointDataList)
                    {
                        // Each signal's raw data for cycle i comes from the row matching both the
                        // cycle and that signal's ID. With signals A and B, cycle 1 fills A's
                        // entry 0 from row (1, A) and B's entry 0 from row (1, B).
                        collectionData = dutPanel.CollectDataList.Where(t => t.CollectionIndex == i + 1 && t.ID == signalSetPointData.ID).FirstOrDefault();
                        if (collectionData != null)
                        {
                            if (collectionData.ElectricalValue != null)
                                signalSetPointData.TeletransmissionSignalRawData[i].Value =
                                collectionData.ElectricalValue.Value;
                        }
                    }
                }
            }
            else
            {
                // Single channel: rows map to entries by position, bounded by DataCount. The same
                // row supplies both the rounded temperature and the raw signal value.
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    var collectionData = dutPanel.CollectDataList[i];
                    if (collectionData != null)
                    {
                        //温度值 
                        if (collectionData.TemperatureValue != null)
                            data.UUTData[i].Value =
                            DecimalDigitsRound.RoundDoubleDataByResolution(collectionData.TemperatureValue.Value, dutPanel.UUTInfo.Resolution, 0.1);
                        //传动信号输出
                        if (collectionData.ElectricalValue != null)
                            data.TeletransmissionSignalRawData[i].Value =
                                collectionData.ElectricalValue.Value;
                    }
                }
            }



        }

        /// <summary>
        /// 是否需要配置DUT的校准通道,即DUT的校准值需要设置校准点对应的电信号
        /// </summary>
        /// <returns></returns>
        public override bool IsNeedConfigurationDUTChannel(GeneralTemperatureTaskCalPointInfo currentPoint, TemperatureUUTInfo uutInfo)
        {

            // A UUT flagged as needing channel configuration wins before the profile is checked.
            if (uutInfo.IsNeedConfigChannel)
            {
                return true;
            }

            // Only enabled items that contain the current point (matched by InnerID) are
            // considered. The first such item decides: the Indicator branch always returns, and a
            // Switch item without a match, or any other type, reaches the break and ends the loop.
            foreach (var item in CalibrationTask.CalProfile.TestItems)
            {
                if (!item.IsEnable)
                {
                    continue;
                }
                var point = item.Points.FirstOrDefault(t => t.InnerID == currentPoint.InnerID);
                if (point == null)
                {
                    continue;
                }
                if (item.Type == TemperatureCalibrationItemType.Switch ||
                    item.Type == TemperatureCalibrationItemType.Switch)
                {
                    // A switch item requires configuration when any of its set-point configuration
                    // entries contains this UUT's ID.
                    if (item.SetPointConfigDicts != null && item.SetPointConfigDicts.Values != null &&
                        item.SetPointConfigDicts.Values.Any(t => t.Contains(uutInfo.UUTID)))
                    {
                        return true;
                    }
                }
                else if (item.Type == TemperatureCalibrationItemType.Indicator)
                {
                    // For an indicator item, configuration is needed only if some enabled
                    // teletransmission-signal item exists and the UUT has an enabled signal that
                    // is not of thermometer type.
                    if (CalibrationTask.CalProfile.TestItems.Any(t => t.Type == TemperatureCalibrationItemType.TeletransmissionSignal && t.IsEnable))
                    {
                        var item1 = uutInfo as TransformerWindingThermometerInfo;
                        if (item1.IsEnabledTeletransmissionSignal
                            && item1.SignalInfo.SignalType != TeletransmissionSignalType.Thermometer)
                        {
                            return true;
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                break;
            }

            // Reached when no enabled item contains the point, or after the break.
            return false;
        }

        /// <summary>
        /// Point-independent overload. After the UUT flag, the first enabled
        /// teletransmission-signal item in the profile decides, using the same enabled,
        /// non-thermometer test. If there is no such item, the result is false.
        /// </summary>
        public override bool IsNeedConfigurationDUTChannel(TemperatureUUTInfo temperatureUUTInfo)
        {

            if (temperatureUUTInfo.IsNeedConfigChannel)
            {
                return true;
            }

            foreach (var item in CalibrationTask.CalProfile.TestItems)
            {
                if (!item.IsEnable)
                {
                    continue;
                }
                else if (item.Type == TemperatureCalibrationItemType.TeletransmissionSignal)
                {
                    var item1 = temperatureUUTInfo as TransformerWindingThermometerInfo;
                    return item1.IsEnabledTeletransmissionSignal
                            && item1.SignalInfo.SignalType != TeletransmissionSignalType.Thermometer;

                }
            }
            return false;
        }

        /// <summary>
        /// 自动采集一轮数据（自动）：
        /// 1、标准器读数
        /// 2、SequenceMode的顺序采集DUT读数
        /// </summary>
        public override void AutoCollectOneCycleDataOfIndicator_ProductionMode(GeneralTemperatureTaskCalPointInfo point, int currentCycle)
        {
            // Odd cycles are ascending runs and even cycles descending: cycles 1 and 3 go up,
            // cycles 2 and 4 go down.
            bool isAsc = (currentCycle % 2) == 1;//是否升行程
            //如果任务终止了，则返回
            if (!IsTaskRunning())
            {
                return;
            }

            // The method stops only when every DUT panel lacks a channel; if even one has a
            // channel, the cycle proceeds.
            if (DUTTestPanelList.All(t => t.ChannelInfo == null))
            {
                //直接返回
                return;
            }

            // Without an enabled teletransmission-signal item there is no electrical signal to
            // collect, so nothing is read.
            if (
               !CalibrationTask.CalProfile.TestItems.Any(t => t.Type == TemperatureCalibrationItemType.TeletransmissionSignal && t.IsEnable)
               )
            {
                return;
            }

            try
            {
                // The flag stays set for the whole cycle, and the finally block clears it on every
                // exit, including the early returns inside the try.
                isAppliedChannelReadingDelay = true;

                if (isAsc)
                {
                    //升行程
                    #region MyRegion
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        // Reads the external cold-junction temperature first whenever the
                        // cold-junction panel needs a channel, before any other reading in the
                        // cycle.
                        ReadExternalCJCTemperature();
                    }
                    if (!IsContinueRunningTask())
                    {
                        return;
                    }


                    //1、Disable“标准示值”中的“采集”按钮
                    var dataStd = StandardTestDataPanel.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                    if (dataStd != null)
                        dataStd.IsCollecting = true;

                    //2、采集标准读数
                    var refChannelData = ReadStandardValue(false);

                    // The standard is read first on an ascending run. A returned value is stamped
                    // with the current cycle and added on the UI thread; a null result only clears
                    // the row's collecting flag. AddCollectionDataInfo is called in both cases.
                    if (refChannelData != null)
                    {
                        refChannelData.CollectionIndex = currentCycle;
                        DispatcherInvoke(() =>
                        {
                            StandardTestDataPanel.CollectDataList.Add(refChannelData);
                        });
                    }
                    else
                    {
                        if (dataStd != null)
                            dataStd.IsCollecting = false;
                    }

                    //导出详细数据
                    AddCollectionDataInfo(refChannelData);

                    //3、按SequenceMode依次采集被检读数
                    //因为之前默认设置了对齐顺序
                    for (int i = 0; i < DUTTestPanelList.Count; i++)
                    {
                        // Reports progress as i * 5 / panel count in integer arithmetic; with 4
                        // panels the values are 0, 1, 2 and 3.
                        if (SVPositionChanged != null)
                        {
                            SVPositionChanged(i * 5 / DUTTestPanelList.Count);
                        }
                        // The task state is checked before each panel, and panels not being
                        // calibrated at this point are skipped.
                        if (!IsContinueRunningTask())
                        {
                            return;
                        }

                        //在Write表格数据到monitorPanel的地方已经有对此时间的判断方式
                        //因为已经没必要再判断，在此处也有判断所以有性能损失，由于通道配置中有对未校准时间界面设置为自动读数时导致重读所以返回

                        if (!DUTTestPanelList[i].IsCalibrating(point))
                        {
                            continue;
                        }


                        if (DUTTestPanelList[i].IsEnableMultichannel)//多通道
                        {
                            // Multichannel: each row of this cycle is read through the channel
                            // whose ID matches the row's ID, and rows with no matching channel are
                            // skipped.
                            List<CollectionDataBase> dutDatas = DUTTestPanelList[i].CollectDataList.Where(t => t.CollectionIndex == currentCycle).ToList();
                            foreach (var dutData in dutDatas)
                            {
                                var channelInfo = DUTTestPanelList[i].ChannelInfos.Where(t => t.ID == dutData.ID).FirstOrDefault();
                                if (channelInfo == null)
                                {
                                    continue;
                                }
                                if (dutData != null)
                                    dutData.IsCollecting = true;

                                var collectionData = ReadDutElectricy(dutData, channelInfo);

                                if (collectionData != null)
                                {
                                    DispatcherInvoke(() =>
                                    {
                                        // AddElectricalValue is run through DispatcherInvoke
                                        // because the list is bound to the view; the row's
                                        // collecting flag is cleared in the same call.
                                        DUTTestPanelList[i].CollectDataList.AddElectricalValue(collectionData);
                                        dutData.IsCollecting = false;
                                    });
                                }
                                else
                                {
                                    if (dutData != null)
                                        dutData.IsCollecting = false;
                                }

                                //导出详细数据
                                AddCollectionDataInfo(collectionData);
                            }
                        }
                        else
                        {
                            // Single channel: the panel's one ChannelInfo is read, and the current
                            // cycle is stamped on the result here because ReadDutElectricy does
                            // not set CollectionIndex.
                            var dutData = DUTTestPanelList[i].CollectDataList.Where(t => t.CollectionIndex == currentCycle).FirstOrDefault();
                            if (dutData != null)
                                dutData.IsCollecting = true;

                            var collectionData = ReadDutElectricy(DUTTestPanelList[i]);

                            if (collectionData != null)
                            {
                                collectionData.CollectionIndex = currentCycle;
                                DispatcherInvoke(() =>
                                {
                                    DUTTestPanelList[i].CollectDataList.AddElectricalValue(collectionData);
                                    dutData.IsCollecting = false;
                                });
                            }
                            else
                            {
                                if (dutData != null)
                                    dutData.IsCollecting = false;
                            }

                            //导出详细数据
                            AddCollectionDataInfo(collectionData);
                        }
                    }
                    #endregion

                }
                else
                {
                    //降行程
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        // The descending run mirrors the ascending one: DUT panels are read in
                        // reverse order and the standard is read last.
                        ReadExternalCJCTemperature();
                    }
                    //逆序读取。配合SequenceMode默认正向设置顺序实现逆序
                    for (int i = DUTTestPanelList.Count - 1; i >= 0; i--)
                    {
                        if (SVPositionChanged != null)
                        {
                            SVPositionChanged(i * 5 / DUTTestPanelList.Count);
                        }
                        if (!IsContinueRunningTask())
                        {
                            return;
                        }

                        //在Write表格数据到monitorPanel的地方已经有对此时间的判断方式
                        //因为已经没必要再判断，在此处也有判断所以有性能损失，由于通道配置中有对未校准时间界面设置为自动读数时导致重读所以返回

                        if (!DUTTestPanelList[i].IsCalibrating(point))
                        {
                            continue;
                        }

                        if (DUTTestPanelList[i].IsEnableMultichannel)//多通道
                        {
                            // Multichannel rows are also taken in reverse, so the signal order is
                            // mirrored along with the panel order.
                            List<CollectionDataBase> dutDatas = DUTTestPanelList[i].CollectDataList.Where(t => t.CollectionIndex == currentCycle).Reverse().ToList();
                            foreach (var dutData in dutDatas)
                            {
                                var channelInfo = DUTTestPanelList[i].ChannelInfos.Where(t => t.ID == dutData.ID).FirstOrDefault();
                                if (channelInfo == null)
                                {
                                    continue;
                                }
                                if (dutData != null)
                                    dutData.IsCollecting = true;

                                var collectionData = ReadDutElectricy(dutData, channelInfo);

                                if (collectionData != null)
                                {
                                    DispatcherInvoke(() =>
                                    {
                                        DUTTestPanelList[i].CollectDataList.AddElectricalValue(collectionData);
                                        dutData.IsCollecting = false;
                                    });
                                }
                                else
                                {
                                    if (dutData != null)
                                        dutData.IsCollecting = false;
                                }

                                //导出详细数据
                                AddCollectionDataInfo(collectionData);
                            }
                        }
                        else
                        {
                            var dutData = DUTTestPanelList[i].CollectDataList.Where(t => t.CollectionIndex == currentCycle).FirstOrDefault();
                            if (dutData != null)
                                dutData.IsCollecting = true;

                            var collectionData = ReadDutElectricy(DUTTestPanelList[i]);

                            if (collectionData != null)
                            {
                                // The same stamping as on the ascending run, so the value lands in
                                // this cycle's row.
                                collectionData.CollectionIndex = currentCycle;
                                DispatcherInvoke(() =>
                                {
                                    DUTTestPanelList[i].CollectDataList.AddElectricalValue(collectionData);
                                    dutData.IsCollecting = false;
                                });
                            }
                            else
                            {
                                if (dutData != null)
                                    dutData.IsCollecting = false;
                            }

                            //导出详细数据
                            AddCollectionDataInfo(collectionData);
                        }
                    }

                    #region MyRegion
                    // After all DUTs, the standard is read with the same null handling as on the
                    // ascending run. A chart point is then added, only when the temperature comes
                    // from the controller and only on descending runs.
                    if (!IsContinueRunningTask())
                    {
                        return;
                    }


                    //1、Disable“标准示值”中的“采集”按钮
                    var dataStd = StandardTestDataPanel.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                    if (dataStd != null)
                        dataStd.IsCollecting = true;

                    //2、采集标准读数
                    var refChannelData = ReadStandardValue(false);

                    if (refChannelData != null)
                    {
                        refChannelData.CollectionIndex = currentCycle;
                        DispatcherInvoke(() =>
                        {
                            StandardTestDataPanel.CollectDataList.Add(refChannelData);
                        });
                    }
                    else
                    {
                        if (dataStd != null)
                            dataStd.IsCollecting = false;
                    }

                    //导出详细数据
                    AddCollectionDataInfo(refChannelData);


                    #endregion

                    //绘制温度点X轴
                    if (CurrentTemperatureDataSource == TemperatureDataSource.Controller)
                        AddChartPoint();
                }
            }
            finally
            {
                isAppliedChannelReadingDelay = false;
            }
        }

        /// <summary>
        /// Reads the panel's single ChannelInfo through GetCurrentMeasuringValue with true as the
        /// second argument. A DataAcquisitionChannelData result is unwrapped to its ChannelData,
        /// and a PhysicalQuantity is used as it is. Any other result leaves ElectricalValue unset,
        /// but a new object is still returned.
        /// </summary>
        public override CollectionDataBase ReadDutElectricy(TemperatureDUTTestPanel dutPanel)
        {
            CollectionDataBase dutData = new CollectionDataBase(dutPanel);

            var result = GetCurrentMeasuringValue(dutPanel.ChannelInfo, true);

            if (result is DataAcquisitionChannelData)
            {
                dutData.ElectricalValue = (result as DataAcquisitionChannelData).ChannelData;
            }
            else if (result is PhysicalQuantity)
            {
                dutData.ElectricalValue = result as PhysicalQuantity;
            }
            return dutData;
        }
        #endregion
    }
}
