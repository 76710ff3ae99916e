/*
 * Drives the thermistor thermometer test program. It picks the view from the first DUT's accuracy
 * settings, uses ThermistorThermometerTestData, and sends single-point indicator reads to the
 * automatic collection process. Real readings come from ReadDutElectricy, which reads resistance
 * through the RTD channel logic, converts it to kΩ and turns it into a temperature with the UUT's
 * converter. In developer mode, a cycle fills the standard, DUT and cold-junction panels with
 * simulated readings instead of instrument data. At completion, the readings are copied into the
 * set point data and then into the indicator test item of each panel's test data.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Util;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram.Base;
using Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.TestConfiguration;
using System.Windows;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.RTD
{
    /// <summary>
    /// 热敏电阻温度计测试程序的VM
    /// </summary>
    [Windows.Mvvm.ExportViewModel("Cal2Temperature_ThermistorThermometerTestProgramVM"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class ThermistorThermometerTestProgramViewModel : RTDTestProgramViewModelBase
    {
        #region override
        /// <summary>
        /// 界面类型
        /// </summary>
        public override string View
        {
            get
            {
                // Only the first DUT panel decides the view, so the list must hold at least one
                // panel; when its accuracy asks for the B value test, the alternate user control
                // is shown.
                if (DUTTestPanelList[0].UUTInfo.Accuracy.IsThermistorTestBValue)
                {
                    return "Cal2UI_TemperatureTestProgram_ThermistorThermometer_CallaTix_TestProgramUserControl";
                }
                return "Cal2UI_TemperatureTestProgram_ThermistorThermometer_TestProgramUserControl";
            }
        }
        /// <summary>
        /// 列表界面类型
        /// </summary>
        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_ThermistorThermometer_TestProgramUserControl_ListView";
            }
        }
        /// <summary>
        /// 数据类型
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(ThermistorThermometerTestData);
            }
        }
        /// <summary>
        /// 获取受检表的点击读取的处理方法名称，用于指示器测试的单点采集模式
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                // Names the method run when the user clicks to read one point in single-point
                // indicator mode.
                return "AutoCollectDataProcessOfIndicator";
            }
        }
        /// <summary>
        /// 自动读取被测温度计电信号值的方法
        /// </summary>
        /// <returns></returns>
        public override CollectionDataBase ReadDutElectricy(TemperatureDUTTestPanel dutPanel)
        {
            ThermistorThermometerInfo uutInfo = dutPanel.UUTInfo as ThermistorThermometerInfo;
            CollectionDataRTD collectData = null;
            // Without a channel nothing is read, and null is returned.
            if (dutPanel.ChannelInfo != null)
            {
                // The reading uses the UUT's wire type and present measuring gear; the null
                // argument and the final flag are passed to ReadRTDElectricy as given.
                collectData = ReadRTDElectricy(uutInfo.WireType, dutPanel, dutPanel.ChannelInfo, null, uutInfo.PresentMeasuringGear, true);
            }
            if (collectData != null && collectData.ElectricalValue != null)
            {
                try
                {
                    // Resistance is normalised to kΩ before conversion; if the unit conversion
                    // throws, the reading is returned as read, with no temperature filled in.
                    collectData.ElectricalValue = collectData.ElectricalValue.ToOtherUnit(ResistanceUnit.kOhm);
                }
                catch
                {
                    return collectData;
                }
                TSensorConverterBase converter = (dutPanel.UUTInfo as ThermistorThermometerInfo).GetConverter();
                if (converter != null)
                {
                    // The converter maps the kΩ value to a temperature in the unit of the current
                    // set point's bound calibration temperature; with no converter the temperature
                    // stays unset.
                    collectData.TemperatureValue = converter.EtoT(collectData.ElectricalValue.Value, CurrentSetPoint.BindingCalPointTemperature.Unit);
                }
            }
            return collectData;
        }
        #endregion override

        /// <summary>
        /// Simulates one collection cycle without instruments. Odd cycles are the upward pass and
        /// even cycles the downward pass, so cycle 1 is up and cycle 2 is down. Each simulated
        /// value is a nominal value plus Random.NextDouble, a number in [0, 1). The order mirrors a
        /// round trip: the upward pass reads the standard first and then the DUTs from first to
        /// last, while the downward pass reads the DUTs from last to first, then the standard and
        /// the cold-junction panel.
        /// </summary>
        public override void AutoCollectOneCycleDataOfIndicator_DeveloperMode(GeneralTemperatureTaskCalPointInfo point, int currentCycle)
        {
            bool isUp = (currentCycle % 2) == 1;//上行
            if (isUp)
            {
                #region 上行状态设置模拟数据

                // IsContinueRunningTask is checked before each step, so a stopped task ends the
                // cycle with no further readings added.
                if (!this.IsContinueRunningTask()) return;
                #region 配置通道
                if (CoolTestDataPanel.IsNeedConfigChannel)
                {
                    // When the cold-junction channel needs configuring, the external CJC
                    // temperature is read first, as in a real cycle.
                    ReadExternalCJCTemperature();
                }
                #endregion
                if (!this.IsContinueRunningTask()) return;

                // The standard reading is built and added inside DispatcherInvoke, which also sets
                // StandardTemperature there.
                DispatcherInvoke(() =>
                    {
                        Cal2.Util.DispatcherSleeper.Sleep(3);
                        TSensorTechnicalIndicator indicator = point.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                        Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterBase converter = TSensorConverterHelper.GetReferenceSensorConversion(indicator);
                        // The nominal standard value is the reference sensor's TtoE at the set
                        // point; with no converter it falls back to 25.1, so a simulated reading
                        // lies between 25.1 and 26.1 V.
                        var standE = converter == null ? 25.1 : converter.TtoE(new Temperature(point.SetPoint, TemperatureUnit.Parse(point.Unit)));
                        Cal2.Wpf.Modules.TemperatureCalBase.CollectionDataBase collectData = null;
                        if (this.StandardTestDataPanel.IsTC)
                        {
                            // For a thermocouple standard, the stored electrical value is then
                            // replaced by the nominal value plus the converter's value at the
                            // cold-end temperature, or by nominal plus 0.1 when there is no
                            // converter.
                            collectData = new CollectionDataTC(this.StandardTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + standE, "V"), CoolendTemperature);
                            var coolStandE = converter == null ? standE + 0.1 : standE + converter.TtoE((collectData as CollectionDataTC).CoolTempValue.Value);
                            (collectData as CollectionDataTC).ElectricalValue = PhysicalQuantity.CreateRightInstance(coolStandE, "V");
                        }
                        else
                        {
                            collectData = new CollectionDataBase(this.StandardTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + standE, "V"));
                        }
                        // The standard temperature is the current temperature plus up to one unit,
                        // in the set point's unit, and is kept both on the reading and as
                        // StandardTemperature.
                        collectData.TemperatureValue = this.StandardTemperature = new Temperature((CurrentTemperature).Value + new Random().NextDouble(), Selbera.Domain.Unit.Parse(CurrentSetPoint.Unit));
                        this.StandardTestDataPanel.CollectDataList.Add(collectData);
                    });
                for (int index = 0; index < this.DUTTestPanelList.Count; index++)
                {
                    if (!this.IsContinueRunningTask()) return;
                    // DUTs not calibrating this point are skipped.
                    if (!this.DUTTestPanelList[index].IsCalibrating(point))
                    {
                        continue;
                    }
                    var calItem = this.DUTTestPanelList[index].CalTask.CalProfile.GetTestItem(point);
                    // When the test item has a set point configuration for this InnerID, DUTs
                    // whose UUTID is not listed there are also skipped.
                    if (calItem.SetPointConfigDicts != null && calItem.SetPointConfigDicts.ContainsKey(point.InnerID) && !calItem.SetPointConfigDicts[point.InnerID].Contains(this.DUTTestPanelList[index].UUTInfo.UUTID)) continue;
                    Cal2.Util.DispatcherSleeper.Sleep(3);
                    //模拟数据
                    var converter = (this.DUTTestPanelList[index].UUTInfo as ThermistorThermometerInfo).GetConverter();
                    // The nominal DUT value is the UUT converter's TtoE at the set point, or 100
                    // with no converter. Ra and Rb get separate random offsets, and Ra becomes the
                    // electrical value, so with no converter it falls between 100 and 101 Ω.
                    var uutE = converter == null ? 100d : converter.TtoE(new Temperature(point.SetPoint, TemperatureUnit.Parse(point.Unit)));
                    PhysicalQuantity dataOfRa = PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + uutE, "Ω");
                    PhysicalQuantity dataOfRb = PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + uutE, "Ω");
                    CollectionDataRTD collectData = new CollectionDataRTD(this.DUTTestPanelList[index], currentCycle, dataOfRa, dataOfRb);
                    collectData.ElectricalValue = dataOfRa;
                    // Each DUT reading is added to its panel's collection through
                    // DispatcherInvoke.
                    DispatcherInvoke(() =>
                    {
                        this.DUTTestPanelList[index].CollectDataList.Add(collectData);
                    });
                }
                #endregion
            }
            else
            {
                #region 下行状态设置模拟数据
                if (!this.IsContinueRunningTask()) return;
                #region 配置通道
                if (CoolTestDataPanel.IsNeedConfigChannel)
                {
                    ReadExternalCJCTemperature();
                }
                #endregion
                // The downward pass walks the DUTs in reverse order, from the last panel to the
                // first.
                for (int index = this.DUTTestPanelList.Count - 1; index >= 0; index--)
                {

                    if (!this.IsContinueRunningTask()) return;
                    if (!this.DUTTestPanelList[index].IsCalibrating(point))
                    {
                        continue;
                    }
                    Cal2.Util.DispatcherSleeper.Sleep(3);
                    //模拟数据
                    var converter = (this.DUTTestPanelList[index].UUTInfo as ThermistorThermometerInfo).GetConverter();
                    var uutE = converter == null ? 100d : converter.TtoE(new Temperature(point.SetPoint, TemperatureUnit.Parse(point.Unit)));
                    PhysicalQuantity dataOfRa = PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + uutE, "Ω");
                    PhysicalQuantity dataOfRb = PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + uutE, "Ω");
                    CollectionDataRTD collectData = new CollectionDataRTD(this.DUTTestPanelList[index], currentCycle, dataOfRa, dataOfRb);
                    collectData.ElectricalValue = dataOfRa;
                    DispatcherInvoke(() =>
                    {
                        this.DUTTestPanelList[index].CollectDataList.Add(collectData);
                    });
                }
                if (!this.IsContinueRunningTask()) return;
                // After the DUTs, the standard reading is simulated as on the upward pass.
                DispatcherInvoke(() =>
                     {
                         //铂电阻
                         TSensorTechnicalIndicator indicator = point.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                         Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterBase converter = TSensorConverterHelper.GetReferenceSensorConversion(indicator);
                         var standE = converter == null ? 25.1 : converter.TtoE(new Temperature(point.SetPoint, TemperatureUnit.Parse(point.Unit)));
                         Cal2.Wpf.Modules.TemperatureCalBase.CollectionDataBase collectData = null;
                         if (this.StandardTestDataPanel.IsTC)
                         {
                             collectData = new CollectionDataTC(this.StandardTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + standE, "V"), CoolendTemperature);
                             var coolStandE = converter == null ? standE + 0.1 : standE + converter.TtoE((collectData as CollectionDataTC).CoolTempValue.Value);
                             (collectData as CollectionDataTC).ElectricalValue = PhysicalQuantity.CreateRightInstance(coolStandE, "V");
                         }
                         else
                         {
                             collectData = new CollectionDataBase(this.StandardTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble() + standE, "V"));
                         }
                         collectData.TemperatureValue = this.StandardTemperature = new Temperature((CurrentTemperature).Value + new Random().NextDouble(), Selbera.Domain.Unit.Parse(CurrentSetPoint.Unit));
                         this.StandardTestDataPanel.CollectDataList.Add(collectData);
                         Cal2.Util.DispatcherSleeper.Sleep(3);
                         // Only the downward pass adds a cold-junction reading, a random value in
                         // [0, 1) V.
                         this.CoolTestDataPanel.CollectDataList.Add(new CollectionDataBase(this.CoolTestDataPanel, currentCycle, PhysicalQuantity.CreateRightInstance(new Random().NextDouble(), "V")));
                     });
                #endregion
            }
        }

        /// <summary>
        /// 将设定点数据写入相应测试数据中（完成时调用）
        /// </summary>
        /// <param name="dutPanel"></param>
        /// <param name="dataType"></param>
        public override void WriteCurrentSetPointDataToTestData(Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // Panels whose test data is not thermistor data are skipped; the data is written into
            // the indicator test item.
            ThermistorThermometerTestData testData = dutPanel.TestData as ThermistorThermometerTestData;
            if (testData == null) return;
            // A missing set point means the test item has not been filled yet; it is synced from
            // the calibration profile and looked up once more, and if it is still missing nothing
            // is written.
            TemperatureDUTSetPointDataFinalResultBase setPointData = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
            if (setPointData == null)//首次运行
            {
                testData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                setPointData = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
            }
            // CurrentGroupIndex is 1-based, so group 1 reads element [0] and needs at least one
            // round-trip entry.
            if (setPointData != null && setPointData.RoundTripSetPointData != null && setPointData.RoundTripSetPointData.Count >= this.CurrentGroupIndex)
            {
                TemperatureDUTRoundTripSetPointDataBase roundTripSetPointData = setPointData.RoundTripSetPointData[this.CurrentGroupIndex - 1];
                // The built indicator data becomes the panel's current set point data and is
                // stored in the round-trip entry before the calibration record is set for the
                // requested data type.
                TemperatureIndicatorSetPointDataBase indicatorPointData = this.BuildSetPointIndicatorData(roundTripSetPointData, dutPanel);
                dutPanel.CurrentSetPointData = indicatorPointData;
                this.SetIndicatorPointData(roundTripSetPointData, indicatorPointData);
                dutPanel.SetCalRecordData(dataType);
            }
        }

        /// <summary>
        /// 将测试数据写入数据
        /// </summary>
        /// <param name="spData"></param>
        /// <param name="dutPanel"></param>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TemperatureDUTTestPanel dutPanel)
        {
            // Set point data that is not thermistor data, a missing panel or a panel with no
            // collection leaves the set point untouched.
            ThermistorThermometerSetPointData testSPData = spData as ThermistorThermometerSetPointData;
            if (testSPData != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // Only the electrical value is copied, into UUTData at the same index as the
                // reading, so UUTData needs at least DataCount entries; Ra and Rb are not written
                // here, and readings without a value leave their slot unchanged.
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    CollectionDataBase collectData = dutPanel.CollectDataList[i];
                    if (collectData != null)
                    {
                        if (collectData.ElectricalValue != null)
                            testSPData.UUTData[i].Value = collectData.ElectricalValue.Value;

                    }
                }
            }
        }
    }
}
