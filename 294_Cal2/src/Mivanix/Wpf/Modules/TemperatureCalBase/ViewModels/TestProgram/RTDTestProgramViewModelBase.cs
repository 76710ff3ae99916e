/*
 * Shared behaviour for RTD test programs. Before a set point is calibrated, it routes the
 * multi-channel temperature collector to a channel. When sharing mode is enabled, this happens
 * under a device lock. It reads DUT resistance through the panel's channel, normalizes it to ohms
 * and converts it to temperature with the sensor's converter. In developer mode it produces random
 * readings around the values each sensor's converter expects at the set point. Odd cycles add the
 * standard reading before the DUT readings. Even cycles add the DUT readings in reverse order,
 * then the standard and cold-end readings. Each step checks IsContinueRunningTask so a stopped
 * task ends early.
 */
using System;
using System.Linq;
using Cal2.MetrologyBase;
using System.ComponentModel.Composition;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Selbera.Domain;
using System.Windows;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Util;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using System.Windows.Threading;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram
{
    /// <summary>
    /// RTD 测试程序基类。
    /// </summary>
    public abstract class RTDTestProgramViewModelBase :
        TemperatureSensorTestProgramViewModelBase
    {
        /// <summary>
        /// 指示当前Model的 SourceMode 是否可见
        /// </summary>
        public override bool IsVisibleSourceDataModeButton
        {
            // Always true, so RTD programs show the source-data mode button.
            get { return true; }
        }

        /// <summary>
        /// 设定点定义之前
        /// </summary>
        /// <returns>是否可以继续</returns>
        public override bool BeforeCalibratingSetPoint()
        {
            // Channel switching is attempted only when the base pre-check passes. The base result
            // is returned unchanged, so a failed scan never blocks the set point.
            bool flag = base.BeforeCalibratingSetPoint();
            if (flag)
            {
                //锁定设备
                if (this.HasCommunicationCapability(this.WorkingMultiChannelTemperatureCollector))
                {
                    // A collector without a sharing-device entry is skipped, and no channel is
                    // switched.
                    var sharingDevice = SharingDeviceManager.Instance.FindSharingDevice(this.WorkingMultiChannelTemperatureCollector);

                    if (sharingDevice != null)
                    {
                        // When sharing mode is off, switching goes ahead without a lock. When it
                        // is on and LockSharingDevice fails, the whole block is skipped and no
                        // unlock is called.
                        if (!IsEnabledDeviceSharingMode || this.LockSharingDevice())
                        {
                            try
                            {
                                // If the standard panel needs channel configuration, the scanner
                                // goes to the standard panel's channel ahead of any DUT channel.
                                if (this.StandardTestDataPanel.IsNeedConfigChannel)
                                {
                                    sharingDevice.ScanChannelOfMultiTemperatureCollector(this.StandardTestDataPanel.ChannelInfo);
                                }
                                else
                                {
                                    //兼容做法，大结合造成的副作用
                                    if (WorkingMultiChannelTemperatureCollector.ID == "F5D6FF4BF0A94E55851B8A8C1499EA30")
                                    {
                                        // For this one collector ID, the first channel of the
                                        // front-panel board is used. If there is no front-panel
                                        // board, boardInfo is null and nothing is scanned.
                                        var channel = GetMultiplexChannelDeviceChannelProfile();
                                        var boardInfo = (from t in channel
                                                         where t.BoardType == DataAcquisitionBoardType.FrontPanel
                                                         select t).FirstOrDefault();
                                        var normalChannelInfo = boardInfo?.Channels[0];
                                        if (normalChannelInfo != null)
                                            sharingDevice.ScanChannelOfMultiTemperatureCollector(normalChannelInfo);
                                    }
                                    else
                                    {
                                        // Otherwise the last DUT panel's channel is used. An empty
                                        // panel list or a null channel leaves the scanner
                                        // unchanged.
                                        var channelInfo = this.DUTTestPanelList.LastOrDefault()?.ChannelInfo;
                                        if (channelInfo != null)
                                        {
                                            sharingDevice.ScanChannelOfMultiTemperatureCollector(channelInfo);
                                        }
                                    }
                                }
                            }
                            catch { }
                            finally
                            {
                                // This runs after every switching attempt, also when sharing mode
                                // is off. Exceptions from scanning are discarded by the empty
                                // catch before the unlock.
                                this.UnLockCurrentPointSharingDevice();
                            }
                        }
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// 读取上位采集的温度值，对应的电学量
        /// </summary>
        /// <param name="dutPanel"></param>
        /// <returns></returns>
        public override CollectionDataBase ReadDutElectricy(TemperatureDUTTestPanel dutPanel)
        {
            // The panel's UUT is read as an RTD. Its wire type and present measuring gear decide
            // how ReadRTDElectricy takes the resistance reading.
            var uutInfo = dutPanel.UUTInfo as RTDInfo;

            CollectionDataRTD collectDataInfo = null;
            // When the panel has no channel, nothing is read and the method returns null.
            if (dutPanel.ChannelInfo != null)
            {
                collectDataInfo = this.ReadRTDElectricy(uutInfo.WireType, dutPanel, dutPanel.ChannelInfo, null, uutInfo.PresentMeasuringGear, false);
            }

            if (collectDataInfo != null && collectDataInfo.ElectricalValue != null)
            {
                // The reading is normalized to ohms before conversion, so EtoT always gets the
                // resistance in one unit. For example, 0.1 kΩ becomes 100 Ω.
                collectDataInfo.ElectricalValue = collectDataInfo.ElectricalValue.ToOtherUnit(ResistanceUnit.Ohm);

                var converts = (dutPanel.UUTInfo as RTDInfo).GetConverter();
                if (converts != null)
                {
                    // The temperature is produced in the unit of the current set point's bound
                    // temperature. Without a converter, TemperatureValue is left as
                    // ReadRTDElectricy set it.
                    collectDataInfo.TemperatureValue = converts.EtoT(collectDataInfo.ElectricalValue.Value, CurrentSetPoint.BindingCalPointTemperature.Unit);
                }
            }

            return collectDataInfo;
        }

        /// <summary>
        /// 开发模式：随机生成采集数据-指示表
        /// </summary>
        /// <param name="point"></param>
        /// <param name="currentCycle"></param>
        public override void AutoCollectOneCycleDataOfIndicator_DeveloperMode(
            GeneralTemperatureTaskCalPointInfo point, int currentCycle)
        {
            //升温
            var isRise = currentCycle % 2 == 1;

            // Odd cycles simulate the rising leg and even cycles the falling leg. For example,
            // cycle 1 rises, cycle 2 falls and cycle 3 rises again.
            if (isRise)
            {
                // A stop is checked before each step, so a halted task returns with partly filled
                // lists instead of finishing the cycle.
                if (this.IsContinueRunningTask() == false)
                {
                    return;
                }

                // The cold-junction temperature is read only when the cold-end panel needs channel
                // configuration.
                if (this.CoolTestDataPanel.IsNeedConfigChannel)
                {
                    this.ReadExternalCJCTemperature();
                }

                if (this.IsContinueRunningTask() == false)
                {
                    return;
                }
                // The standard reading is built and added to its panel on the dispatcher, after a
                // short DispatcherSleeper pause.
                DispatcherInvoke(() =>
                {
                    DispatcherSleeper.Sleep(3);

                    //generate manul collect-data

                    //standard collection.
                    var referenceSensorIndicator = point.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    var referenceConverts = TSensorConverterHelper.GetReferenceSensorConversion(referenceSensorIndicator);
                    // Without a reference converter, the base electrical value falls back to 25.1.
                    // Otherwise it is the reference sensor's electrical value at the set point in
                    // the point's unit.
                    var referenceEValue = referenceConverts == null ? 25.1 : referenceConverts.TtoE(new Temperature(point.SetPoint, TemperatureUnit.Parse(point.Unit)));
                    CollectionDataBase collecionDataInfo = null;
                    // A thermocouple reference gets a CollectionDataTC that holds the cold-end
                    // temperature. Its electrical value is then replaced by the reference value
                    // plus the converted cold-junction value, or plus 0.1 when there is no
                    // converter.
                    if (this.StandardTestDataPanel.IsTC)
                    {
                        collecionDataInfo = new CollectionDataTC(this.StandardTestDataPanel, currentCycle,
                            PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + referenceEValue, "V"), CoolendTemperature);

                        var cjcEValue = referenceConverts == null ? referenceEValue + 0.1 : referenceEValue + referenceConverts.TtoE((collecionDataInfo as CollectionDataTC).CoolTempValue.Value);

                        (collecionDataInfo as CollectionDataTC).ElectricalValue = PhysicalQuantity.CreateRightInstance(cjcEValue, "V");
                    }
                    else
                    {
                        collecionDataInfo = new CollectionDataBase(this.StandardTestDataPanel, currentCycle,
                            PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + referenceEValue, "V"));
                    }
                    // The simulated standard temperature is the current temperature plus a random
                    // offset in [0, 1), in the set point's unit. It is stored both on the data
                    // item and in StandardTemperature.
                    collecionDataInfo.TemperatureValue = this.StandardTemperature =
                        new Temperature(this.CurrentTemperature.Value + new Random().NextDouble(), Unit.Parse(this.CurrentSetPoint.Unit));

                    this.StandardTestDataPanel.CollectDataList.Add(collecionDataInfo);
                });

                //dut collect. rtd
                for (int j = 0; j < this.DUTTestPanelList.Count; j++)
                {
                    if (this.IsContinueRunningTask() == false)
                    {
                        return;
                    }

                    // Panels that are not calibrating this point are skipped.
                    if (this.DUTTestPanelList[j].IsCalibrating(point) == false)
                        continue;
                    var temperatureCalibrationItem = DUTTestPanelList[j].CalTask.CalProfile.GetTestItem(point);
                    // If the test item lists UUTs for this point and this UUT is not among them,
                    // the panel is skipped. A missing dictionary or a missing entry for the point
                    // means the panel is collected.
                    if (temperatureCalibrationItem.SetPointConfigDicts != null && temperatureCalibrationItem.SetPointConfigDicts.ContainsKey(point.InnerID)
                        && !temperatureCalibrationItem.SetPointConfigDicts[point.InnerID].Contains(DUTTestPanelList[j].UUTInfo.UUTID))
                        continue;

                    DispatcherSleeper.Sleep(3);

                    var sensorConvert = (this.DUTTestPanelList[j].UUTInfo as RTDInfo).GetConverter();
                    // Without a converter, the base resistance falls back to 100. The reading and
                    // the device reading each add their own random offset in [0, 1), so a base of
                    // 100 gives values from 100 to just under 101 Ω.
                    var eValue = sensorConvert == null ? 100 : sensorConvert.TtoE(new Temperature(point.SetPoint, TemperatureUnit.Parse(point.Unit)));
                    //考虑量程，切换为实际PhysicalQuantity量程的随机数
                    var quantity = PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + eValue, "Ω");
                    //Bug 13170
                    var deviceQuantity = PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + eValue, "Ω");
                    // The reading and the device reading go into the RTD data item as separate
                    // values.
                    var collectData = new CollectionDataRTD(this.DUTTestPanelList[j], currentCycle, quantity, deviceQuantity);


                    // ElectricalValue is set to the same quantity that was passed in as the
                    // reading.
                    collectData.ElectricalValue = quantity;

                    this.DispatcherInvoke(() =>
                    {
                        this.DUTTestPanelList[j].CollectDataList.Add(collectData);

                    });

                }
            }
            else
            {
                // On the falling leg, the stop check and the cold-junction read come first, as on
                // the rising leg, but the DUT readings are taken before the standard.
                if (this.IsContinueRunningTask() == false)
                {
                    return;
                }

                if (this.CoolTestDataPanel.IsNeedConfigChannel)
                {
                    this.ReadExternalCJCTemperature();
                }

                // DUT panels are visited in reverse order, the opposite of the rising leg's order.
                for (int j = this.DUTTestPanelList.Count - 1; j >= 0; j--)
                {
                    if (this.IsContinueRunningTask() == false) return;

                    if (this.DUTTestPanelList[j].IsCalibrating(point) == false)
                        continue;

                    DispatcherSleeper.Sleep(3);

                    var sensorConvert = (this.DUTTestPanelList[j].UUTInfo as RTDInfo).GetConverter();
                    var eValue = sensorConvert == null ? 100 : sensorConvert.TtoE(new Temperature(point.SetPoint, TemperatureUnit.Parse(point.Unit)));
                    var quantity = PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + eValue, "Ω");
                    //Bug 13170
                    var deviceQuantity = PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + eValue, "Ω");
                    var collectData = new CollectionDataRTD(this.DUTTestPanelList[j], currentCycle, quantity, deviceQuantity);
                    collectData.ElectricalValue = quantity;

                    this.DispatcherInvoke(() =>
                    {
                        this.DUTTestPanelList[j].CollectDataList.Add(collectData);

                    });
                }
                // A further stop check, so a halted task does not add the standard or cold-end
                // readings.
                if (this.IsContinueRunningTask() == false) return;

                DispatcherInvoke(() =>
                {
                    //"降温完成
                    //standard collection.
                    var referenceSensorIndicator = point.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    var referenceConverts = TSensorConverterHelper.GetReferenceSensorConversion(referenceSensorIndicator);
                    // The same reference fallback of 25.1 applies here as on the rising leg.
                    var referenceEValue = referenceConverts == null ? 25.1 : referenceConverts.TtoE(new Temperature(point.SetPoint, TemperatureUnit.Parse(point.Unit)));

                    CollectionDataBase dataInfo = null;

                    if (this.StandardTestDataPanel.IsTC)
                    {
                        dataInfo = new CollectionDataTC(this.StandardTestDataPanel, currentCycle,
                            PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + referenceEValue, "V"), CoolendTemperature);

                        var cjcEValue = referenceConverts == null ? referenceEValue + 0.1 : referenceEValue + referenceConverts.TtoE((dataInfo as CollectionDataTC).CoolTempValue.Value);

                        (dataInfo as CollectionDataTC).ElectricalValue = PhysicalQuantity.CreateRightInstance(cjcEValue, "V");
                    }
                    else
                    {
                        dataInfo = new CollectionDataBase(this.StandardTestDataPanel, currentCycle,
                            PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + referenceEValue, "V"));
                    }

                    // As on the rising leg, the standard temperature is the current temperature
                    // plus a random offset in [0, 1).
                    dataInfo.TemperatureValue = this.StandardTemperature = new Temperature(this.CurrentTemperature.Value + new Random().NextDouble(), Unit.Parse(this.CurrentSetPoint.Unit));

                    this.StandardTestDataPanel.CollectDataList.Add(dataInfo);

                    DispatcherSleeper.Sleep(3);

                    // Only the falling leg adds a cold-end panel reading, which is a random
                    // voltage in [0, 1) V.
                    this.CoolTestDataPanel.CollectDataList.Add(new CollectionDataBase(this.CoolTestDataPanel, currentCycle,
                        PhysicalQuantity.CreateRightInstance(new Random().NextDouble(), "V")));

                });
            }
        }
    }
}
