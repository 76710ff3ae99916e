/*
 * Converts thermocouple readings from the units under test into cold-junction-compensated
 * electrical and temperature values, checks raw channel readings for retries or exception flags,
 * and fills the panels with simulated cycle data in developer mode. ReadDutElectricy,
 * IsNeedRetryMeasureDUTPanel and AutoDeterminationExceptionData pick the cold-end temperature with
 * the same priority. They start from the channel's own CJC reading, which the measured
 * CoolendTemperature or the solution's fixed cold temperature replaces, depending on channel
 * configuration and the coolend profile. All of them read inherited state: CoolTestDataPanel,
 * StandardTestDataPanel, DUTTestPanelList, CurrentSetPoint, CoolendTemperature and
 * StandardTemperature. The TtoE/EtoT converter for each DUT is chosen by its sub UUT type.
 */
using System;
using System.Linq;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Selbera.Domain;
using Cal2.Metro;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.Modules.TestSolutions;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Selbera.Comm.Data.Common;
using Cal2.Wpf.ModuleBase;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// Abstract layer over the temperature sensor test program that specialises reading,
    /// developer-mode simulation and outlier checks for thermocouple units under test.
    /// </summary>
    public abstract class TCTestProgramViewModelBase : TemperatureSensorTestProgramViewModelBase
    {
        #region 属性.
        /// <summary>
        /// Always true, so every thermocouple program built on this base shows the source-data mode
        /// button.
        /// </summary>
        public override bool IsVisibleSourceDataModeButton
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region 重写函数.
        /// <summary>
        /// Returns null when the panel has no channel or when the reading is neither a data
        /// acquisition record nor a plain quantity. Otherwise it returns a CollectionDataTC whose
        /// OriginalElectricalValue is the raw EMF and whose CoolTempValue is the cold end chosen
        /// below. ElectricalValue and TemperatureValue are filled only when compensation succeeds.
        /// </summary>
        public override CollectionDataBase ReadDutElectricy(TemperatureDUTTestPanel dutPanel)
        {
            CollectionDataBase collectData = null;

            if (dutPanel.ChannelInfo != null)
            {
                // The second argument is passed as true, and the runtime type of the result
                // decides which branch below builds the record.
                object value = GetCurrentMeasuringValue(dutPanel.ChannelInfo, true);

                // A data acquisition channel record carries the EMF, the channel's own CJC
                // temperature and an exception flag, which is copied onto the new record.
                if (value is DataAcquisitionChannelData)
                {
                    collectData = new CollectionDataTC(dutPanel);

                    #region TC读取
                    DataAcquisitionChannelData multipexValue = value as DataAcquisitionChannelData;
                    collectData.IsExistException = multipexValue.IsExistException;

                    (collectData as CollectionDataTC).OriginalElectricalValue = multipexValue.ChannelData;
                    (collectData as CollectionDataTC).CoolTempValue = multipexValue.CJCTemperature;

                    // When the cold-end channel needs configuring, the channel's CJC reading is
                    // only a default. Senior configuration chooses per channel, and the simple
                    // configuration chooses from the profile.
                    if (CoolTestDataPanel.IsNeedConfigChannel == true)
                    {
                        if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.IsSeniorCJCConfigModel)
                        {
                            // External uses the measured CoolendTemperature and Fixed uses the
                            // profile's fixed value; any other CJC type keeps the value reported
                            // by the channel.
                            if (dutPanel.ChannelInfo.ChannelProfile.SelectedCJCType.ID == CJCModeType.External.ID)
                            {
                                (collectData as CollectionDataTC).CoolTempValue = this.CoolendTemperature;
                            }
                            else if (dutPanel.ChannelInfo.ChannelProfile.SelectedCJCType.ID == CJCModeType.Fixed.ID)
                            {
                                (collectData as CollectionDataTC).CoolTempValue = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                            }
                        }
                        else
                        {
                            // Only automatic measurement with the inner cold end disabled uses the
                            // measured CoolendTemperature; every other combination falls back to
                            // the fixed value.
                            if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure && !CurrentSetPoint.SubscribedTestSolution.CoolendProfile.EnableInnerCoolend)
                            {
                                (collectData as CollectionDataTC).CoolTempValue = this.CoolendTemperature;
                            }
                            else
                            {
                                (collectData as CollectionDataTC).CoolTempValue = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                            }
                        }
                    }
                    else
                    {
                        // Without channel configuration the channel's CJC is kept unless it is
                        // missing and automatic measurement is off. If it is missing and
                        // AutoMeasure is on, CoolTempValue stays null and no compensation happens
                        // below.
                        if (multipexValue.CJCTemperature == null && !CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure)
                        {
                            (collectData as CollectionDataTC).CoolTempValue = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                        }
                    }
                    #endregion
                }
                else if (value is PhysicalQuantity)
                {
                    // A plain quantity from another instrument brings no CJC reading, so the
                    // channel's CJCType picks the measured or the fixed cold end; IsExistException
                    // is not set on this path.
                    collectData = new CollectionDataTC(dutPanel);

                    #region 其他设备读取
                    (collectData as CollectionDataTC).OriginalElectricalValue = value as PhysicalQuantity;

                    (collectData as CollectionDataTC).CoolTempValue = dutPanel.ChannelInfo.CJCType == CJCType.Internal ? CoolendTemperature : CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                    #endregion
                }
            }

            // Compensation runs only for a record that has a raw EMF, so a null reading from
            // either branch comes back without ElectricalValue or TemperatureValue.
            if (collectData is CollectionDataTC && (collectData as CollectionDataTC).OriginalElectricalValue != null)
            {
                // Noble metal standards keep the raw EMF as the electrical value and get no
                // TemperatureValue here.
                if (dutPanel.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_STDS)
                {
                    (collectData as CollectionDataTC).ElectricalValue = (collectData as CollectionDataTC).OriginalElectricalValue;
                }
                else
                {
                    // With no cold-end temperature nothing is compensated, so ElectricalValue and
                    // TemperatureValue stay unset.
                    if ((collectData as CollectionDataTC).CoolTempValue != null)
                    {
                        // The converter depends on the sub UUT type; if none exists for that type,
                        // the record is returned uncompensated.
                        TSensorConverterBase tcCloneConvert = TSensorConverterHelper.GetTCConversion(dutPanel.UUTInfo.SubUUTType.UUTTypeID);
                        // The cold end is turned into its EMF and added to the raw reading, and
                        // the sum is turned back into a temperature in the set point's unit. For
                        // example, a raw 4.000 with a cold-end EMF of 0.800 gives an
                        // ElectricalValue of 4.800 tagged with CalibrationTask.OutputSingalUnit,
                        // and EtoT of 4.800 gives the DUT temperature.
                        if (tcCloneConvert != null)
                        {
                            //冷端转标准
                            double coldE = tcCloneConvert.TtoE((collectData as CollectionDataTC).CoolTempValue as Temperature);
                            (collectData as CollectionDataTC).ElectricalValue
                                = PhysicalQuantity.CreateRightInstance((collectData as CollectionDataTC).OriginalElectricalValue.Value + coldE, CalibrationTask.OutputSingalUnit);
                            //最后再给温度赋值.
                            collectData.TemperatureValue = tcCloneConvert.EtoT((collectData as CollectionDataTC).ElectricalValue.Value, CurrentSetPoint.BindingCalPointTemperature.Unit);
                        }
                    }
                }
            }

            return collectData;
        }

        /// <summary>
        /// Simulates one collection cycle in developer mode. No instrument is read except the
        /// external CJC when configured, and the DUT and standard values come from the set point or
        /// current temperature plus small random offsets. Odd cycles record the cold end, the
        /// standard, then the DUTs in list order; even cycles record the DUTs in reverse order,
        /// then the standard, then the cold end. Cycles 1, 2, 3 thus run forward, reverse, forward.
        /// </summary>
        public override void AutoCollectOneCycleDataOfIndicator_DeveloperMode(GeneralTemperatureTaskCalPointInfo point, int currentCycle)
        {
            //正循环：标准
            bool isPositiveCycle = currentCycle % 2 == 1;
            if (isPositiveCycle)
            {
                #region Label
                // IsContinueRunningTask is checked before each step, so a stopped task returns at
                // once and leaves the cycle partly recorded.
                if (!IsContinueRunningTask())
                {
                    return;
                }

                if (CoolTestDataPanel.IsNeedConfigChannel)
                {
                    // The external CJC is read only when the cold-end channel needs configuring;
                    // the cold-end record below uses CoolendTemperature as it stands after this
                    // point.
                    ReadExternalCJCTemperature();
                }

                if (!IsContinueRunningTask())
                {
                    return;
                }

                // Panel lists are changed inside DispatcherInvoke, and the cold end and then the
                // standard are added in this one call, which keeps them in that order.
                DispatcherInvoke(new Action(() =>
                {
                    // Builds a new quantity from CoolendTemperature's value and unit for the
                    // cold-end record.
                    CoolTestDataPanel.CollectDataList.Add(new CollectionDataBase(CoolTestDataPanel, currentCycle,
                        PhysicalQuantity.CreateRightInstance(CoolendTemperature.Value, CoolendTemperature.Unit)));

                    DispatcherSleeper.Sleep(3);

                    CollectionDataBase collect = null;
                    if (StandardTestDataPanel.IsTC)
                    {
                        // A thermocouple standard gets a simulated EMF: the set point converted
                        // with the standard's own technical indicator, plus 0 to 9 steps of 0.0001
                        // mV (a draw of 7 adds 0.0007). Its electrical value is that EMF plus 0.1
                        // mV.
                        STC_S_Converter converter = new STC_S_Converter((STCTechnicalIndicator)StandardTestDataPanel.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator(), 0.0000001);

                        collect = new CollectionDataTC(StandardTestDataPanel, currentCycle,
                            PhysicalQuantity.CreateRightInstance(converter.TtoE(CurrentSetPoint.BindingCalPointTemperature)
                            + new Random((int)DateTime.Now.Ticks).Next(0, 10) * 0.0001, "mV"),
                            CoolendTemperature);
                        (collect as CollectionDataTC).ElectricalValue
                            = PhysicalQuantity.CreateRightInstance((collect as CollectionDataTC).OriginalElectricalValue.Value + 0.1, "mV");
                    }
                    else
                    {
                        // Any other standard gets a random reading of at least 25.1 V and below
                        // 26.1 V.
                        collect = new CollectionDataBase(StandardTestDataPanel, currentCycle,
                            PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + 25.1, "V"));
                    }

                    // StandardTemperature is assigned too, so the retry check, which prefers it as
                    // the reference, compares against this simulated value. It is
                    // CurrentTemperature plus a random fraction below 1, in the set point's unit.
                    collect.TemperatureValue = StandardTemperature = new Temperature(CurrentTemperature.Value + new Random().NextDouble(), Unit.Parse(CurrentSetPoint.Unit));

                    this.StandardTestDataPanel.CollectDataList.Add(collect);
                }));

                // DUTs not being calibrated at this point are skipped, and each remaining DUT gets
                // a simulated record from its own converter.
                for (int index = 0; index < this.DUTTestPanelList.Count; index++)
                {
                    if (!IsContinueRunningTask())
                    {
                        return;
                    }
                    if (!DUTTestPanelList[index].IsCalibrating(point))
                    {
                        continue;
                    }

                    DispatcherSleeper.Sleep(3);
                    // The converter is chosen by sub UUT type, as in ReadDutElectricy.
                    TCConverterBase dutConverter = TSensorConverterHelper.GetTCConversion(DUTTestPanelList[index].UUTInfo.SubUUTType.UUTTypeID);

                    // The simulated raw EMF is the set point passed through this DUT's converter
                    // plus 0 to 9 steps of 0.0001, with CoolendTemperature as the cold end.
                    CollectionDataTC collectData = new CollectionDataTC(DUTTestPanelList[index], currentCycle,
                        PhysicalQuantity.CreateRightInstance(dutConverter.TtoE(CurrentSetPoint.BindingCalPointTemperature)
                        + new Random((int)DateTime.Now.Ticks).Next(0, 10) * 0.0001, "V"),
                        CoolendTemperature);

                    // ElectricalValue is the raw value plus 0.1, tagged mV.
                    collectData.ElectricalValue = Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance(collectData.OriginalElectricalValue.Value + 0.1, "mV");

                    // Each DUT record is added through its own dispatcher call.
                    DispatcherInvoke(new Action(() =>
                        {
                            DUTTestPanelList[index].CollectDataList.Add(collectData);
                        }));
                    #endregion
                }
            }
            else
            //反循环：被测
            {
                #region Label
                if (!IsContinueRunningTask())
                {
                    return;
                }

                if (CoolTestDataPanel.IsNeedConfigChannel)
                {
                    ReadExternalCJCTemperature();
                }

                // The reverse cycle walks the DUT list from last to first. With three panels, a
                // forward cycle visits 0, 1, 2 and the following reverse cycle visits 2, 1, 0.
                for (int index = this.DUTTestPanelList.Count - 1; index >= 0; index--)
                {
                    if (!IsContinueRunningTask())
                    {
                        return;
                    }
                    if (!DUTTestPanelList[index].IsCalibrating(point))
                    {
                        continue;
                    }

                    DispatcherSleeper.Sleep(3);

                    TCConverterBase dutConverter = TSensorConverterHelper.GetTCConversion(DUTTestPanelList[index].UUTInfo.SubUUTType.UUTTypeID);

                    CollectionDataTC collectData = new CollectionDataTC(DUTTestPanelList[index], currentCycle,
                        PhysicalQuantity.CreateRightInstance(dutConverter.TtoE(CurrentSetPoint.BindingCalPointTemperature)
                        + new Random((int)DateTime.Now.Ticks).Next(0, 10) * 0.0001, "V"),
                        CoolendTemperature);

                    // Same simulation as in the forward cycle, except that the electrical value is
                    // tagged V.
                    collectData.ElectricalValue
                        = PhysicalQuantity.CreateRightInstance(collectData.OriginalElectricalValue.Value + 0.1, "V");

                    DispatcherInvoke(new Action(() =>
                        {
                            DUTTestPanelList[index].CollectDataList.Add(collectData);
                        }));
                }
                #endregion

                if (!IsContinueRunningTask())
                {
                    return;
                }

                // After the DUTs, the standard and then the cold end are recorded in one
                // dispatcher call, which reverses the forward order.
                DispatcherInvoke(new Action(() =>
                {

                    #region Label 填充已经采集的数据列表.
                    CollectionDataBase collect = null;
                    if (StandardTestDataPanel.IsTC)
                    {
                        STC_S_Converter converter = new STC_S_Converter((STCTechnicalIndicator)StandardTestDataPanel.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator(), 0.0000001);

                        collect = new CollectionDataTC(StandardTestDataPanel, currentCycle,
                            PhysicalQuantity.CreateRightInstance(converter.TtoE(CurrentSetPoint.BindingCalPointTemperature)
                            + new Random((int)DateTime.Now.Ticks).Next(0, 10) * 0.0001, "mV"),
                            CoolendTemperature);
                        (collect as CollectionDataTC).ElectricalValue =
                            PhysicalQuantity.CreateRightInstance((collect as CollectionDataTC).OriginalElectricalValue.Value + 0.1, "mV");
                    }
                    else
                    {
                        collect = new CollectionDataBase(StandardTestDataPanel, currentCycle,
                            PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + 25.1, "V"));
                    }
                    // StandardTemperature is refreshed the same way as in the forward cycle.
                    collect.TemperatureValue = StandardTemperature = new Temperature(CurrentTemperature.Value + new Random().NextDouble(), Unit.Parse(CurrentSetPoint.Unit));
                    this.StandardTestDataPanel.CollectDataList.Add(collect);
                    #endregion

                    DispatcherSleeper.Sleep(3);

                    // In the reverse cycle the cold-end record is a random value below 1 V, not a
                    // copy of CoolendTemperature.
                    this.CoolTestDataPanel.CollectDataList.Add(new CollectionDataBase(CoolTestDataPanel, currentCycle,
                        PhysicalQuantity.CreateRightInstance(new Random().NextDouble(), "V")));
                }));
            }
        }
        #endregion

        #region 方法.

        /// <summary>
        /// 设置便宜金属TC的补偿导线规格.
        /// </summary>
        /// <param name="spData"></param>
        protected void SetCheapMetalTCCompensatingCableInfo(TCSetPointDataBase spData)
        {
            // Nothing happens when spData, the task or its cable dictionary is null, and spData is
            // also left untouched when its UUT ID has no entry in the dictionary.
            if (spData == null || CalibrationTask == null || CalibrationTask.TemperatureCompensatingCablesDic == null)
                return;
            // The dictionary is keyed by the UUT ID of the set point's test data and holds a cable
            // level ID.
            string uuid = spData.TestData.UUTInfo.UUTID;
            //如果里面有，而且值不是空的则可以，开始设置.
            if (CalibrationTask.TemperatureCompensatingCablesDic.ContainsKey(uuid))
            {
                string levelid = CalibrationTask.TemperatureCompensatingCablesDic[uuid];
                if (!string.IsNullOrEmpty(levelid))
                {
                    //取出数据
                    TemperatureCompensatingCable compensating = TemperatureCompensatingCableDAO.GetDataByLevelID(levelid);
                    // A level ID with no stored cable is handled like an empty level ID: the
                    // specification is cleared to empty and the compensating value set to 0.
                    if (compensating != null)
                    {
                        spData.CompensatingCableSpecification = compensating.Specification;
                        spData.CompensatingValue = compensating.CompensatingValue;
                    }
                    else
                    {
                        spData.CompensatingCableSpecification = string.Empty;
                        spData.CompensatingValue = 0;
                    }
                }
                else
                {
                    spData.CompensatingCableSpecification = string.Empty;
                    spData.CompensatingValue = 0;
                }
            }
        }

        /// <summary>
        /// 自动判异
        /// </summary>
        /// <param name="data">当前采集数据</param>
        /// <param name="channelInfo">通道参数配置数据</param>
        /// <param name="dutPanel">TC被测数据面板</param>
        protected override bool IsNeedRetryMeasureDUTPanel(DataAcquisitionChannelData data, DataAcquisitionChannelInfoBase channelInfo, TemperatureDUTTestPanel dutPanel)
        {
            // True means the reading should be taken again. Any exception inside is swallowed and
            // gives false, so the reading is kept.
            try
            {
                if (dutPanel != null)
                {
                    // This converter turns the raw EMF together with the chosen cold end into a
                    // temperature.
                    TCConverterBase sensorConverter = TSensorConverterHelper.GetTCConversion(dutPanel.UUTInfo.SubUUTType.UUTTypeID);

                    //1.首先计算当前采集的电势所代表的温度，冷端温度优先级，如果是自动获取的：采集到的冷端<从项目管理查到的冷端<实测冷端.如果是非自动的，直接是设置的冷端.
                    Temperature curCoolendTemperature = data.CJCTemperature;
                    // The cold-end selection repeats ReadDutElectricy exactly, and the three
                    // copies in this class must change together. Otherwise the retry check would
                    // judge readings against a different cold end than the one recorded.
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.IsSeniorCJCConfigModel)
                        {
                            if (dutPanel.ChannelInfo.ChannelProfile.SelectedCJCType.ID == CJCModeType.External.ID)
                            {
                                curCoolendTemperature = CoolendTemperature;
                            }
                            else if (dutPanel.ChannelInfo.ChannelProfile.SelectedCJCType.ID == CJCModeType.Fixed.ID)
                            {
                                curCoolendTemperature = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                            }
                        }
                        else
                        {
                            if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure && !CurrentSetPoint.SubscribedTestSolution.CoolendProfile.EnableInnerCoolend)
                            {
                                curCoolendTemperature = CoolendTemperature;
                            }
                            else
                            {
                                curCoolendTemperature = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                            }
                        }
                    }
                    else
                    {
                        if (data.CJCTemperature == null && !CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure)
                        {
                            curCoolendTemperature = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                        }
                    }

                    // A null cold end is treated like an empty one and also leads to a retry.
                    if (curCoolendTemperature == null || curCoolendTemperature.IsEmpty()) //如果冷端是空的，则需要重测.
                        return true;

                    //2.电势转换成温度.
                    Temperature temp = sensorConverter.EtoT(data.ChannelData.Value, curCoolendTemperature.Value, curCoolendTemperature.Unit);

                    if (temp == null || temp.IsEmpty()) //如果无法转换成有效的温度，则直接认为采集的数据是个异常的数，需要重测.
                        return true;

                    //3.计算偏差值.
                    PhysicalQuantity bias = temp - (StandardTemperature == null || StandardTemperature.IsEmpty() ? CurrentSetPoint.BindingCalPointTemperature : StandardTemperature);
                    // The bias is measured against StandardTemperature when it is set, otherwise
                    // against the set point temperature; an empty difference also forces a retry.
                    if (bias.IsEmpty())
                        return true;

                    //4.超差处理如果不为空，需要计算判异.
                    bool flag = false;
                    // Under MultipleTolerance, the bias is divided by the configured multiple and
                    // must lie inside the DUT's tolerance range. For example, with a multiple of 2
                    // and a range of -1.5 to 1.5, a bias of 2.4 scales to 1.2 and passes, while
                    // 3.4 scales to 1.7 and triggers a retry.
                    if (CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.OutliersProcessingType.ID == DataCollectorOutliersProcessingTypes.MultipleTolerance.ID)
                    {
                        //按倍数处理.
                        double multiValue = CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.OutliersProcessingMultipleValue;
                        //得到被测的误差范围.
                        TemperatureRange tempToleRange = GetDUTToleranceRange(dutPanel, CurrentSetPoint.BindingCalPointTemperature);
                        // Without a usable tolerance range there is nothing to compare against, so
                        // no retry is requested.
                        if (tempToleRange == null || tempToleRange.IsEmpty())
                            return false;
                        bias.Value = bias.Value / multiValue;
                        flag = !tempToleRange.Contains(bias);
                    }
                    else
                    {
                        // Any other processing type compares the absolute bias with the fixed
                        // value converted into the bias's unit, and reaching the limit counts. A
                        // limit of 0.5 with a bias of -0.5 gives a retry.
                        PhysicalQuantity fixValue = CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.OutliersProcessingFixedValue.ToOtherUnit(bias.Unit);
                        flag = Math.Abs(bias.Value) >= fixValue.Value;
                    }

                    return flag;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 判断是否异常数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dutPanel"></param>
        protected override void AutoDeterminationExceptionData(DataAcquisitionChannelData data, TemperatureDUTTestPanel dutPanel)
        {
            // Sets IsExistException on the reading when no cold end can be chosen or the EMF
            // cannot be turned into a temperature. It never clears the flag, and unlike the retry
            // check it compares against no reference or tolerance. Exceptions are swallowed, so
            // the flag keeps whatever value it had when one is thrown.
            try
            {
                if (dutPanel != null)
                {
                    TCConverterBase sensorConverter = TSensorConverterHelper.GetTCConversion(dutPanel.UUTInfo.SubUUTType.UUTTypeID);

                    //1.首先计算当前采集的电势所代表的温度，冷端温度优先级，如果是自动获取的：采集到的冷端<从项目管理查到的冷端<实测冷端.如果是非自动的，直接是设置的冷端.
                    Temperature curCoolendTemperature = data.CJCTemperature;
                    // Uses the same cold-end priority as ReadDutElectricy and
                    // IsNeedRetryMeasureDUTPanel.
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.IsSeniorCJCConfigModel)
                        {
                            if (dutPanel.ChannelInfo.ChannelProfile.SelectedCJCType.ID == CJCModeType.External.ID)
                            {
                                curCoolendTemperature = CoolendTemperature;
                            }
                            else if (dutPanel.ChannelInfo.ChannelProfile.SelectedCJCType.ID == CJCModeType.Fixed.ID)
                            {
                                curCoolendTemperature = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                            }
                        }
                        else
                        {
                            if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure && !CurrentSetPoint.SubscribedTestSolution.CoolendProfile.EnableInnerCoolend)
                            {
                                curCoolendTemperature = CoolendTemperature;
                            }
                            else
                            {
                                curCoolendTemperature = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                            }
                        }
                    }
                    else
                    {
                        if (data.CJCTemperature == null && !CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure)
                        {
                            curCoolendTemperature = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                        }
                    }

                    if (curCoolendTemperature == null || curCoolendTemperature.IsEmpty()) //如果冷端是空的，则认为数据异常.
                    {
                        data.IsExistException = true;
                        return;
                    }

                    //2.电势转换成温度.
                    Temperature temp = sensorConverter.EtoT(data.ChannelData.Value, curCoolendTemperature.Value, curCoolendTemperature.Unit);

                    if (temp == null || temp.IsEmpty()) //如果无法转换成有效的温度，则直接认为采集的数据是个异常的数.
                    {
                        data.IsExistException = true;
                        return;
                    }
                }
            }
            catch { }
        }
        #endregion
    }
}
