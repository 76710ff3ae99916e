/*
 * Adds the thermocouple-specific behaviour to the repeatability test page. ReadDutElectricy takes
 * a DUT channel's latest raw reading, chooses a cold-junction temperature from the channel data,
 * the cold-end profile or the measured cold-end temperature, and then converts the result to a
 * compensated EMF and a temperature. The developer-mode collector builds one cycle of synthetic
 * cold-end, standard and DUT readings. Odd cycles go cold-end, standard, then DUTs in forward
 * order; even cycles go DUTs in reverse order, then standard and cold-end.
 * SetCheapMetalTCCompensatingCableInfo copies a compensating cable's specification and value onto
 * setpoint data, looked up through the task's per-UUT level mapping.
 */
#region

using System;
using System.Linq;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;
using Selbera.Comm.Data.Common;
using Selbera.Domain;

using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
#endregion

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// 热电偶的重复性测试页面ViewModel基类
    /// </summary>
    public abstract class TCRepeatabilityTestProgramViewModelBase : RepeatabilityTestProgramViewModelBase
    {
        #region OverRide

        /// <summary>
        /// override from base,把读取的原始数据从Double格式转成对应单位
        /// </summary>
        public override CollectionDataBase ReadDutElectricy(TemperatureDUTTestPanel dutPanel)
        {
            // Stays null when the panel has no channel or the reading is neither channel data nor
            // a plain quantity. Callers then get null back.
            CollectionDataBase collectData = null;
            if (dutPanel.ChannelInfo != null)
            {
                object lastElectricalValueObj = GetCurrentMeasuringValue(dutPanel.ChannelInfo, true);
                // Channel data carries an exception flag, the raw value and the channel's own CJC
                // temperature. That CJC temperature is the default cold-junction value, which the
                // branches below may replace.
                if (lastElectricalValueObj is DataAcquisitionChannelData)
                {
                    collectData = new CollectionDataTC(dutPanel);
                    var channelData = (lastElectricalValueObj as DataAcquisitionChannelData);
                    collectData.IsExistException = channelData.IsExistException;
                    (collectData as CollectionDataTC).OriginalElectricalValue = channelData.ChannelData;

                    (collectData as CollectionDataTC).CoolTempValue =channelData.CJCTemperature;
                    // When the cold-end panel needs channel configuration, the cold-junction value
                    // comes from the cold-end profile or the measured cold-end temperature instead
                    // of the channel.
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        /*高级的热电偶测温通道分为1、2型*/
                        if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.IsSeniorCJCConfigModel)
                        {
                            /*高级的热电偶2型的设置为：冷端补偿温度和自由段热电偶都为内部，这时取冷端温度仪表的值返回显示和保存。*/
                            if (dutPanel.ChannelInfo.ChannelProfile.SelectedCJCType.Type == CJCType.InnerCJC)
                            {
                                    (collectData as CollectionDataTC).CoolTempValue = CoolendTemperature;
                            }
                            /*否则取设置的冷端补偿温度返回显示和保存*/
                            else if (
                                StandardTestDataPanel.ChannelInfo.ChannelProfile.SelectedCJCType.Type ==
                                CJCType.FixCJC)
                            {
                                (collectData as CollectionDataTC).CoolTempValue =
                                    CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                            }
                        }
                        else
                        {
                            /*普通热电偶测温通道为1型，当冷端温度为外部且自由段热电偶为外部时，需要连接冷端温度*/
                            if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure && !CurrentSetPoint.SubscribedTestSolution.CoolendProfile.EnableInnerCoolend)
                            {
                                (collectData as CollectionDataTC).CoolTempValue = CoolendTemperature;
                            }
                            /*否则取设置的冷端补偿温度返回显示*/
                            else
                            {
                                (collectData as CollectionDataTC).CoolTempValue =
                                    CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                            }
                        }
                    }
                    else
                    {
                        // Without channel configuration the channel's CJC value is kept. It falls
                        // back to the fixed profile temperature only when it is null and
                        // auto-measure is off. If it is null and auto-measure is on, it stays null
                        // and the conversion further down is skipped.
                        if (channelData.CJCTemperature == null &&
                            !(CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure))
                        {
                            (collectData as CollectionDataTC).CoolTempValue =
                                CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                        }
                    }
                }
                else if (lastElectricalValueObj is PhysicalQuantity)
                {
                    // A plain quantity has no exception flag or CJC data. The cold junction is the
                    // measured cold-end temperature for an inner-CJC channel and the fixed profile
                    // temperature otherwise.
                    collectData = new CollectionDataTC(dutPanel);
                    (collectData as CollectionDataTC).OriginalElectricalValue = lastElectricalValueObj as PhysicalQuantity;
                    (collectData as CollectionDataTC).CoolTempValue = dutPanel.ChannelInfo.CJCType == CJCType.InnerCJC ? CoolendTemperature : CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                }
            }
            // Conversion needs a raw value. Without one, ElectricalValue and TemperatureValue stay
            // unset.
            if ((collectData is CollectionDataTC) && (collectData as CollectionDataTC).OriginalElectricalValue != null)
            {
                // Noble-metal standards get the raw value as their electrical value with no
                // cold-junction correction. No temperature is computed here.
                if (dutPanel.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_STDS)
                {
                    (collectData as CollectionDataTC).ElectricalValue = (collectData as CollectionDataTC).OriginalElectricalValue;
                }
                else if ((collectData as CollectionDataTC).CoolTempValue != null)
                {
                    // The converter is chosen by sub-UUT type. A null converter leaves
                    // ElectricalValue and TemperatureValue unset.
                    var tsc = TSensorConverterHelper.GetTCConversion(dutPanel.UUTInfo.SubUUTType.UUTTypeID);
                    /*需要加上冷端温度对应的电势差*/
                    if (tsc != null)
                    {
                        // The EMF of the cold-junction temperature is added to the measured EMF.
                        // For example, a measured 3.000 plus a cold-junction 1.000 gives 4.000 in
                        // the task's output unit. EtoT then turns this into a temperature in the
                        // calibration point's unit.
                        var cjc = tsc.TtoE((collectData as CollectionDataTC).CoolTempValue as Temperature);
                        (collectData as CollectionDataTC).ElectricalValue = PhysicalQuantity.CreateRightInstance(
                            (collectData as CollectionDataTC).OriginalElectricalValue.Value + cjc, CalibrationTask.OutputSingalUnit);
                        collectData.TemperatureValue = tsc.EtoT((collectData as CollectionDataTC).ElectricalValue.Value,
                            CurrentSetPoint.BindingCalPointTemperature.Unit);
                    }
                }
            }

            return collectData;
        }
        #endregion

        #region Developer
        /// <summary>
        /// 采集开发者模式的一个周期的数据
        /// </summary>
        public override void AutoCollectOneCycleDataOfIndicator_DeveloperMode(GeneralTemperatureTaskCalPointInfo point, int currentCycle)
        {
            // Odd cycles (1, 3, …) run in ascending order and even cycles (2, 4, …) in descending
            // order. Each order reverses the panel sequence of the other.
            var isAscCycle = currentCycle % 2 == 1;
            if (isAscCycle)
            {
                if (!IsContinueRunningTask())
                {
                    return;
                }
                // The external cold-junction temperature is refreshed before it is used for the
                // simulated values.
                if (CoolTestDataPanel.IsNeedConfigChannel)
                {
                    this.ReadExternalCJCTemperature();
                }
                if (!IsContinueRunningTask())
                {
                    return;
                }

                // Ascending order: the cold-end reading, equal to the current CoolendTemperature,
                // comes before the standard.
                DispatcherInvoke(() =>
                {
                    CoolTestDataPanel.CollectDataList.Add(new CollectionDataBase(CoolTestDataPanel, currentCycle,
                       Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance( CoolendTemperature.Value, CoolendTemperature.Unit))); //模拟冷端温度
                    DispatcherSleeper.Sleep(3);
                    CollectionDataBase data = null;
                    if (StandardTestDataPanel.IsTC)
                    {
                        // A thermocouple standard gets the EMF of the point temperature plus a
                        // random 0 to 9 steps of 0.0001 mV. Its electrical value is the raw value
                        // plus 0.1 mV.
                        var tc = new STC_S_Converter((STCTechnicalIndicator)StandardTestDataPanel.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator(), 1e-07);
                        data = new CollectionDataTC(
                            StandardTestDataPanel, currentCycle,
                            PhysicalQuantity.CreateRightInstance(
                            tc.TtoE(CurrentSetPoint.BindingCalPointTemperature) + new Random((int)DateTime.Now.Ticks).Next(0, 10) * 0.0001, "mV"),
                            CoolendTemperature);//模拟采集热电偶标准表的值

                        (data as CollectionDataTC).ElectricalValue = PhysicalQuantity.CreateRightInstance(
                            (data as CollectionDataTC).OriginalElectricalValue.Value + 0.1, "mV");
                    }
                    else
                    {
                        // A non-thermocouple standard gets a random raw value from 25.1 to just
                        // under 26.1 V.
                        data = new CollectionDataBase(StandardTestDataPanel, currentCycle,
                            PhysicalQuantity.CreateRightInstance( (new Random().NextDouble() + 25.1), "V"));
                    }
                    // The standard temperature is the current temperature plus a random amount
                    // from 0 to 1 in the set point's unit. It is also stored in
                    // StandardTemperature.
                    data.TemperatureValue = StandardTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(CurrentTemperature.Value + new Random().NextDouble(), Unit.Parse(CurrentSetPoint.Unit));
                    StandardTestDataPanel.CollectDataList.Add(data);
                });
                // DUTs are filled in forward order, skipping panels that are not calibrating this
                // point. The stop check runs before each one.
                for (int index = 0; index < DUTTestPanelList.Count; index++)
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
                    var t = TSensorConverterHelper.GetTCConversion(DUTTestPanelList[index].UUTInfo.SubUUTType.UUTTypeID);
                    // Each DUT raw value is the point temperature's EMF from its own converter
                    // plus the same small random offset. The cold junction is the current
                    // CoolendTemperature.
                    var collectData = new CollectionDataTC(DUTTestPanelList[index], currentCycle,
                        PhysicalQuantity.CreateRightInstance(t.TtoE(CurrentSetPoint.BindingCalPointTemperature) +
                        (new Random((int)DateTime.Now.Ticks).Next(0, 10) * 0.0001), "V"),
                        CoolendTemperature);

                    // The electrical value is the raw value plus 0.1.
                    collectData.ElectricalValue = PhysicalQuantity.CreateRightInstance(
                           collectData.OriginalElectricalValue.Value + 0.1, "mV");

                    DispatcherInvoke(() =>
                        {
                            DUTTestPanelList[index].CollectDataList.Add(collectData);
                        });
                }
            }
            else
            {
                if (!IsContinueRunningTask())
                {
                    return;
                }
                if (CoolTestDataPanel.IsNeedConfigChannel)
                {
                    this.ReadExternalCJCTemperature();
                }
                // Descending order visits the DUTs from last to first, with the same skip and stop
                // checks as the ascending branch.
                for (int index = DUTTestPanelList.Count - 1; index >= 0; index--)
                {

                    if (!IsContinueRunningTask())
                        return;
                    if (!DUTTestPanelList[index].IsCalibrating(point))
                    {
                        continue;
                    }
                    DispatcherSleeper.Sleep(3);
                    var t = TSensorConverterHelper.GetTCConversion(DUTTestPanelList[index].UUTInfo.SubUUTType.UUTTypeID);
                    var collectData = new CollectionDataTC(DUTTestPanelList[index], currentCycle,
                        PhysicalQuantity.CreateRightInstance(t.TtoE(CurrentSetPoint.BindingCalPointTemperature) +
                        (new Random((int)DateTime.Now.Ticks).Next(0, 10) * 0.0001), "V"),
                        CoolendTemperature);

                    collectData.ElectricalValue = PhysicalQuantity.CreateRightInstance(
                           collectData.OriginalElectricalValue.Value + 0.1, "V");

                    DispatcherInvoke(() =>
                    {
                        DUTTestPanelList[index].CollectDataList.Add(collectData);
                    });
                }
                if (!IsContinueRunningTask())
                    return;
                // After the DUTs, the standard and then the cold end are added. This is the exact
                // reverse of the ascending order.
                DispatcherInvoke(() =>
                {

                    CollectionDataBase data = null;
                    if (StandardTestDataPanel.IsTC)
                    {

                        var tc = new STC_S_Converter((STCTechnicalIndicator)StandardTestDataPanel.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator(), 1e-07);
                        data = new CollectionDataTC(
                            StandardTestDataPanel, currentCycle,
                            PhysicalQuantity.CreateRightInstance(
                            tc.TtoE(CurrentSetPoint.BindingCalPointTemperature) + new Random((int)DateTime.Now.Ticks).Next(0, 10) * 0.0001, "mV"),
                            CoolendTemperature);//模拟采集热电偶标准表的值
                        (data as CollectionDataTC).ElectricalValue = PhysicalQuantity.CreateRightInstance(
                        (data as CollectionDataTC).OriginalElectricalValue.Value + 0.1, "mV");
                    }
                    else
                    {
                        data = new CollectionDataBase(StandardTestDataPanel, currentCycle,
                            PhysicalQuantity.CreateRightInstance( (new Random().NextDouble() + 25.1), "V"));
                    }
                    data.TemperatureValue = StandardTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(CurrentTemperature.Value + new Random().NextDouble(), Unit.Parse(CurrentSetPoint.Unit));
                    StandardTestDataPanel.CollectDataList.Add(data);
                    DispatcherSleeper.Sleep(3);
                    // The simulated cold-end value here is a random number from 0 to just under 1
                    // V, not CoolendTemperature.
                    CoolTestDataPanel.CollectDataList.Add(new CollectionDataBase(CoolTestDataPanel, currentCycle,
                     Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance( new Random().NextDouble(), "V"))); //模拟冷端温度
                });

            }
        }
        #endregion

        #region Help

        /// <summary>
        /// Does nothing when the data, the task or the cable dictionary is null, and also when the
        /// UUT has no entry in the dictionary. In those cases any existing cable values stay as
        /// they are.
        /// </summary>
        protected void SetCheapMetalTCCompensatingCableInfo(TCSetPointDataBase spData)
        {
            if (spData == null || CalibrationTask == null || CalibrationTask.TemperatureCompensatingCablesDic == null)
                return;
            // The cable mapping is keyed by the UUT's ID.
            string uutSN = spData.TestData.UUTInfo.UUTID;
            if (CalibrationTask.TemperatureCompensatingCablesDic.ContainsKey(uutSN))
            {
                /*获取分配给UUT的温度补偿电缆的LevelID*/
                string levelID = CalibrationTask.TemperatureCompensatingCablesDic[uutSN];
                // An empty level ID, or one with no cable record, clears the specification and
                // sets the compensating value to 0.
                if (!String.IsNullOrEmpty(levelID))
                {
                    TemperatureCompensatingCable tcc = TemperatureCompensatingCableDAO.GetDataByLevelID(levelID);
                    if (tcc != null)
                    {
                        //UUT要加补偿值 = 被扣除的冷端温度 - 温度补偿电缆的对应温度补偿值；
                        //eg:补偿电缆的温度补偿值是E=-0.16mV，那么程序需要自动扣除发送给表设备0.16/42 = 0.0038C,
                        //使得UUT输出值更接近于0；因为L/U公式法进行UUT计算时候也会扣除0.16，那么温度值多扣除了一次，为了防止这一点，所以程序先补好上0.0038C
                        spData.CompensatingCableSpecification = tcc.Specification;
                        spData.CompensatingValue = tcc.CompensatingValue;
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

        #endregion
    }
}
