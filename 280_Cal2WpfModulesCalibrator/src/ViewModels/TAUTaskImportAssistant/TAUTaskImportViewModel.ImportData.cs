/*
 * Copies measurements from TAU instrument save models into the calibration domain objects of a
 * temperature calibration. The indicator import walks every set point and each round trip's
 * ascending data and dispatches on the concrete set point data type: RTD, thermocouple, SPRT,
 * thermistor or transmitter. It writes electrical, temperature and cold-end values taken from the
 * test (UUT) and reference rows of the save model. Temperatures stay in Celsius when the set point
 * unit is Celsius and are converted otherwise. The TF import builds a profile and test data in a
 * fixed order and attaches them to the record only when every step succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Data.TAU;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant
{
    public partial class TAUTaskImportViewModel
    {
        /// <summary>
        /// Fills the existing value slots of testDataItem in place and returns nothing. Set point i
        /// reads row i of pbSaveData.DataTest and DataRef, except for non-lowest SPRT points, which
        /// look up their row by set point value. Callers must therefore supply rows in the same
        /// order as SetPointDatas, at least as many rows as set points, and at least as many cells
        /// per row as each target list holds; a shorter list throws on indexing.
        /// </summary>
        private void ImportDataToIndicatorItem_SE(TemperatureIndicatorTestDataItemBase testDataItem, PBDataSaveModel_SE pbSaveData)
        {
            // A missing item, set point list or save model ends the import silently and leaves
            // every value untouched.
            if (testDataItem == null || testDataItem.SetPointDatas == null || pbSaveData == null) return;

            // Scratch references shared by all branches; they are reassigned before each use in
            // the non-Celsius paths, so no value carries over between cells.
            DataCellPB cellTest, cellRef;

            for (int i = 0; i < testDataItem.SetPointDatas.Count; i++)
            {
                var setPointData = testDataItem.SetPointDatas[i];
                // Set points with no unit are skipped entirely, because the unit decides whether
                // values are copied raw or converted.
                if (setPointData == null || setPointData.RoundTripSetPointData == null || setPointData.TemperatureSetPoint.Unit.IsEmpty()) continue;
                for (int j = 0; j < setPointData.RoundTripSetPointData.Count; j++)
                {
                    var roundTripSetPointData = setPointData.RoundTripSetPointData[j];
                    // Only the ascending half of each round trip is filled; a round trip without
                    // ascending data is skipped.
                    if (roundTripSetPointData == null || roundTripSetPointData.AscSetPointData == null) continue;
                    // The type checks run in order and the first match wins, so only one branch
                    // fills a given set point data object.
                    if (roundTripSetPointData.AscSetPointData is RTDSetPointData)
                    {
                        var rtdSetPointData = roundTripSetPointData.AscSetPointData as RTDSetPointData;
                        // The count of UUTData drives k; every other target list and the source
                        // Data must have at least that many entries.
                        for (int k = 0; k < rtdSetPointData.UUTData.Count; k++)
                        {
                            // When the test row for this set point or its data is missing, every k
                            // iteration is skipped and nothing is written for this set point.
                            if (pbSaveData.DataTest[i] == null || pbSaveData.DataTest[i].Data == null) continue;
                            // A Celsius set point takes the recorded Celsius values directly; any
                            // other unit goes through the conversion in the else branch.
                            if (setPointData.TemperatureSetPoint.Unit == TemperatureUnit.C)
                            {
                                rtdSetPointData.UUTData[k].Value = pbSaveData.DataTest[i].Data[k].ElectricalValue;//导入的数据可能与实际单位不匹配，须以DCL中记录的单位为准,且数据依据单位做转换.
                                rtdSetPointData.UUTTemperatureData[k].Value = pbSaveData.DataTest[i].Data[k].TempValueCelsius;
                                rtdSetPointData.RefElectricityData[k].Value = pbSaveData.DataRef[i].Data[k].ElectricalValue;
                                rtdSetPointData.RefTemperatureData[k].Value = pbSaveData.DataRef[i].Data[k].TempValueCelsius;
                                rtdSetPointData.CoolEndRefTemperatureData[k].Value = pbSaveData.DataTest[i].Data[k].CJCValueCelsius;
                            }
                            else
                            {
                                // Electrical readings are stored unchanged in either unit; only
                                // temperatures are converted from the Celsius reading to the set
                                // point's unit.
                                cellTest = pbSaveData.DataTest[i].Data[k];
                                cellRef = pbSaveData.DataRef[i].Data[k];
                                rtdSetPointData.UUTData[k].Value = cellTest.ElectricalValue;
                                rtdSetPointData.UUTTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellTest.TempValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                                rtdSetPointData.UUTTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellTest.TempValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                                rtdSetPointData.RefElectricityData[k].Value = cellRef.ElectricalValue;
                                rtdSetPointData.RefTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellRef.TempValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                            }
                        }
                    }
                    else if (roundTripSetPointData.AscSetPointData is TCSetPointDataBase)
                    {
                        var tcSetPointData = roundTripSetPointData.AscSetPointData as TCSetPointDataBase;
                        // Thermocouple data has separate UUT and reference cold-end slots, each
                        // filled from the cold-end reading of its own cell.
                        for (int k = 0; k < tcSetPointData.UUTData.Count; k++)
                        {
                            if (pbSaveData.DataTest[i] == null || pbSaveData.DataTest[i].Data == null) continue;
                            if (setPointData.TemperatureSetPoint.Unit == TemperatureUnit.C)
                            {
                                tcSetPointData.UUTElectricityData[k].Value = pbSaveData.DataTest[i].Data[k].ElectricalValue;
                                tcSetPointData.UUTTemperatureData[k].Value = pbSaveData.DataTest[i].Data[k].TempValueCelsius;
                                tcSetPointData.CoolEndUUTTemperatureData[k].Value = pbSaveData.DataTest[i].Data[k].CJCValueCelsius;
                                tcSetPointData.RefElectricityData[k].Value = pbSaveData.DataRef[i].Data[k].ElectricalValue;
                                tcSetPointData.RefTemperatureData[k].Value = pbSaveData.DataRef[i].Data[k].TempValueCelsius;
                                tcSetPointData.CoolEndRefTemperatureData[k].Value = pbSaveData.DataRef[i].Data[k].CJCValueCelsius;
                            }
                            else
                            {
                                cellTest = pbSaveData.DataTest[i].Data[k];
                                cellRef = pbSaveData.DataRef[i].Data[k];
                                // Electrical values are copied as recorded, while the UUT, UUT
                                // cold-end, reference and reference cold-end temperatures are each
                                // converted from Celsius to the set point unit.
                                tcSetPointData.UUTElectricityData[k].Value = cellTest.ElectricalValue;
                                tcSetPointData.UUTTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellTest.TempValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                                tcSetPointData.CoolEndUUTTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellTest.CJCValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                                tcSetPointData.RefElectricityData[k].Value = cellRef.ElectricalValue;
                                tcSetPointData.RefTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellRef.TempValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                                tcSetPointData.CoolEndRefTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellRef.CJCValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                            }
                        }
                    }
                    else if (roundTripSetPointData.AscSetPointData is SPRTSetPointDataBase)
                    {

                        // SPRT data is handled in two ways: the first set point (i == 0) reads row
                        // 0 and may record self-heating, and every later point locates its row by
                        // set point value.
                        var sprtSetPointData = roundTripSetPointData.AscSetPointData as SPRTSetPointDataBase;
                        if (i == 0)
                        {
                            //最低点。
                            for (int k = 0; k < sprtSetPointData.UUTData.Count; k++)
                            {
                                if (pbSaveData.DataTest[i] == null || pbSaveData.DataTest[i].Data == null) continue;
                                if (setPointData.TemperatureSetPoint.Unit == TemperatureUnit.C)
                                {
                                    // UUTData and UUTElectricityData receive the same electrical
                                    // reading, so the self-heating average below can read it back
                                    // from UUTElectricityData.
                                    sprtSetPointData.UUTData[k].Value = pbSaveData.DataTest[i].Data[k].ElectricalValue;
                                    sprtSetPointData.UUTElectricityData[k].Value = pbSaveData.DataTest[i].Data[k].ElectricalValue;
                                    sprtSetPointData.UUTTemperatureData[k].Value = pbSaveData.DataTest[i].Data[k].TempValueCelsius;
                                    sprtSetPointData.RefElectricityData[k].Value = pbSaveData.DataRef[i].Data[k].ElectricalValue;
                                    sprtSetPointData.RefTemperatureData[k].Value = pbSaveData.DataRef[i].Data[k].TempValueCelsius;
                                    sprtSetPointData.CoolEndRefTemperatureData[k].Value = pbSaveData.DataTest[i].Data[k].CJCValueCelsius;
                                }
                                else
                                {
                                    cellTest = pbSaveData.DataTest[i].Data[k];
                                    cellRef = pbSaveData.DataRef[i].Data[k];
                                    sprtSetPointData.UUTData[k].Value = cellTest.ElectricalValue;
                                    sprtSetPointData.UUTElectricityData[k].Value = cellTest.ElectricalValue;
                                    sprtSetPointData.UUTTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellTest.TempValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                                    sprtSetPointData.RefElectricityData[k].Value = cellRef.ElectricalValue;
                                    sprtSetPointData.RefTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellRef.TempValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                                    sprtSetPointData.CoolEndRefTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellRef.CJCValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                                }
                            }
                            //添加自热效应数字.

                            if (pbSaveData.IsRoot2TestEnable[i])
                            {
                                // This runs after the loop above because it averages the
                                // UUTElectricityData just written; moving it earlier would average
                                // stale values. For example, readings 25.0001 and 25.0003 give
                                // 25.0002. An empty list makes Average throw.
                                sprtSetPointData.SelfHeatingEffectUnder1mA = sprtSetPointData.UUTElectricityData.Select(t => t.Value).Average();
                                // The 2 mA value is the mean electrical reading of the extra root
                                // row for this set point, so DataTestRoot must have a row with
                                // data at index i whenever the flag is set.
                                sprtSetPointData.SelfHeatingEffectUnder2mA = pbSaveData.DataTestRoot[i].Data.Select(t => t.ElectricalValue).Average();
                                // The combined self-heating figure is taken as recorded in the
                                // save model, not computed here.
                                sprtSetPointData.SelfHeatingEffect = pbSaveData.SelfHeat;
                            }
                        }
                        else
                        {
                            //其它点数据.
                            double setpoint = roundTripSetPointData.TemperatureSetPoint.Value;
                            // Take the first recorded set point within 1 below this one (setpoint
                            // - 1 <= t <= setpoint), e.g. 100.0 matches a recorded 99.5 or 100.0
                            // but not 100.2. With no match the index is -1 and this set point is
                            // skipped.
                            int t1 = pbSaveData.SetPointsValue.Select((t, n) => new { t, n }).Where(x => x.t <= setpoint && x.t >= setpoint - 1).Select(x => x.n).DefaultIfEmpty(-1).First();//依据设定点数字确定索引.
                            // This continue belongs to the round trip loop, so only this round
                            // trip is left unfilled and the remaining round trips and set points
                            // still import.
                            if (t1 < 0) continue;

                            // Rows are read at the matched index t1 rather than i, so SPRT points
                            // after the first do not depend on the save model listing set points
                            // in the same order as the test item.
                            for (int k = 0; k < sprtSetPointData.UUTData.Count; k++)
                            {
                                if (pbSaveData.DataTest[i] == null || pbSaveData.DataTest[i].Data == null) continue;
                                if (setPointData.TemperatureSetPoint.Unit == TemperatureUnit.C)
                                {
                                    sprtSetPointData.UUTData[k].Value = pbSaveData.DataTest[t1].Data[k].ElectricalValue;
                                    sprtSetPointData.UUTElectricityData[k].Value = pbSaveData.DataTest[t1].Data[k].ElectricalValue;
                                    sprtSetPointData.UUTTemperatureData[k].Value = pbSaveData.DataTest[t1].Data[k].TempValueCelsius;
                                    sprtSetPointData.RefElectricityData[k].Value = pbSaveData.DataRef[t1].Data[k].ElectricalValue;
                                    sprtSetPointData.RefTemperatureData[k].Value = pbSaveData.DataRef[t1].Data[k].TempValueCelsius;
                                    sprtSetPointData.CoolEndRefTemperatureData[k].Value = pbSaveData.DataTest[t1].Data[k].CJCValueCelsius;
                                }
                                else
                                {
                                    cellTest = pbSaveData.DataTest[t1].Data[k];
                                    cellRef = pbSaveData.DataRef[t1].Data[k];
                                    sprtSetPointData.UUTData[k].Value = cellTest.ElectricalValue;
                                    sprtSetPointData.UUTElectricityData[k].Value = cellTest.ElectricalValue;
                                    sprtSetPointData.UUTTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellTest.TempValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                                    sprtSetPointData.RefElectricityData[k].Value = cellRef.ElectricalValue;
                                    sprtSetPointData.RefTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellRef.TempValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                                    sprtSetPointData.CoolEndRefTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellRef.CJCValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                                }
                            }

                            //添加RTP2.
                            //RTP2为点数据中，高点1°C 0.01mA的测量值，应在下一个点的测量中,若最后一个点是1°C 0.01mA，则此时下一个点不存在.
                            if (t1 + 1 < pbSaveData.DataTest.Count && pbSaveData.SetPointsValue[t1 + 1] == 0.01)
                            {
                                // Rtp2 is the mean electrical reading of the row after the match.
                                // The bound check keeps t1 + 1 inside DataTest, and SetPointsValue
                                // must be at least as long for its index to hold. The test is an
                                // exact double comparison. For example, with recorded set points
                                // 0, 100 and 0.01 and a set point of 100, t1 is 1 and row 2
                                // supplies Rtp2.
                                sprtSetPointData.Rtp2 = pbSaveData.DataTest[t1 + 1].Data.Select(t => t.ElectricalValue).Average();
                            }
                        }
                    }
                    else if (roundTripSetPointData.AscSetPointData is ThermistorThermometerSetPointData)
                    {
                        var thermistorThermometerSetPointData = roundTripSetPointData.AscSetPointData as ThermistorThermometerSetPointData;
                        // The unit name is compared as an exact string; any other name, including
                        // a differently written ohm symbol, leaves the UUT readings unscaled.
                        bool isResistance = pbSaveData.UUTElecUnitName == "Ω";
                        for (int k = 0; k < thermistorThermometerSetPointData.UUTData.Count; k++)
                        {
                            if (pbSaveData.DataTest[i] == null || pbSaveData.DataTest[i].Data == null) continue;
                            if (setPointData.TemperatureSetPoint.Unit == TemperatureUnit.C)
                            {
                                // In resistance mode the UUT reading is divided by 1000, e.g.
                                // 10000 becomes 10.0. Reference electrical readings are never
                                // scaled.
                                thermistorThermometerSetPointData.UUTData[k].Value = isResistance ? (pbSaveData.DataTest[i].Data[k].ElectricalValue / 1000.0) : pbSaveData.DataTest[i].Data[k].ElectricalValue;
                                thermistorThermometerSetPointData.UUTTemperatureData[k].Value = pbSaveData.DataTest[i].Data[k].TempValueCelsius;
                                thermistorThermometerSetPointData.RefElectricityData[k].Value = pbSaveData.DataRef[i].Data[k].ElectricalValue;
                                thermistorThermometerSetPointData.RefTemperatureData[k].Value = pbSaveData.DataRef[i].Data[k].TempValueCelsius;
                                thermistorThermometerSetPointData.CoolEndRefTemperatureData[k].Value = pbSaveData.DataTest[i].Data[k].CJCValueCelsius;
                            }
                            else
                            {
                                cellTest = pbSaveData.DataTest[i].Data[k];
                                cellRef = pbSaveData.DataRef[i].Data[k];
                                thermistorThermometerSetPointData.UUTData[k].Value = isResistance ? (cellTest.ElectricalValue / 1000.0) : cellTest.ElectricalValue;
                                thermistorThermometerSetPointData.UUTTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellTest.TempValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                                thermistorThermometerSetPointData.RefElectricityData[k].Value = cellRef.ElectricalValue;
                                thermistorThermometerSetPointData.RefTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellRef.TempValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                                thermistorThermometerSetPointData.CoolEndRefTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellRef.CJCValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                            }
                        }
                    }
                    else if (roundTripSetPointData.AscSetPointData is TemperatureTransmitterSetPointData)
                    {
                        var temperatureTransmitterSetPointData = roundTripSetPointData.AscSetPointData as TemperatureTransmitterSetPointData;
                        // The transmitter branch writes UUT electrical readings and reference
                        // values only; no UUT temperature slot is filled here.
                        for (int k = 0; k < temperatureTransmitterSetPointData.UUTData.Count; k++)
                        {
                            if (pbSaveData.DataTest[i] == null || pbSaveData.DataTest[i].Data == null) continue;
                            if (setPointData.TemperatureSetPoint.Unit == TemperatureUnit.C)
                            {
                                // The UUT temperature lists of the transmitter data are not
                                // touched, so they keep whatever values they held before the
                                // import.
                                temperatureTransmitterSetPointData.UUTData[k].Value = pbSaveData.DataTest[i].Data[k].ElectricalValue;
                                temperatureTransmitterSetPointData.RefElectricityData[k].Value = pbSaveData.DataRef[i].Data[k].ElectricalValue;
                                temperatureTransmitterSetPointData.RefTemperatureData[k].Value = pbSaveData.DataRef[i].Data[k].TempValueCelsius;
                                temperatureTransmitterSetPointData.CoolEndRefTemperatureData[k].Value = pbSaveData.DataTest[i].Data[k].CJCValueCelsius;
                            }
                            else
                            {
                                cellTest = pbSaveData.DataTest[i].Data[k];
                                cellRef = pbSaveData.DataRef[i].Data[k];
                                temperatureTransmitterSetPointData.UUTData[k].Value = cellTest.ElectricalValue;
                                temperatureTransmitterSetPointData.RefElectricityData[k].Value = cellRef.ElectricalValue;
                                temperatureTransmitterSetPointData.RefTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellRef.TempValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                                temperatureTransmitterSetPointData.CoolEndRefTemperatureData[k].Value = (new Cal2.MetrologyBase.Temperatures.Temperature(cellRef.CJCValueCelsius, TemperatureUnit.C).ToUnit(setPointData.TemperatureSetPoint.Unit) as PhysicalQuantity).Value;
                            }
                        }
                    }
                }

            }

        }

        /// <summary>
        /// Builds as-found data for a TF save model. Reference sensor info is resolved first, then
        /// a calibration profile is built from it, then test data from that profile, and finally
        /// the readings are imported into that data. Each step depends on the previous result, so
        /// the order cannot change. Returns true only after the record has been updated.
        /// </summary>
        private bool ImportData_TF(CalibrationRecord calRecord, PBDataSaveModel_TF pbSaveData)
        {
            // Null inputs return false without touching calRecord.
            if (calRecord == null || pbSaveData == null) return false;

            //备注：参考温度计信息.
            var labDevices = this.GeSensorInfo_TF(new List<string>() { pbSaveData.Ref1SensorInfo, pbSaveData.Ref2SensorInfo });

            //创建校准规程。
            var calProfile = this.GetCalibrationProfile_TF(calRecord, pbSaveData, labDevices);
            // Without a profile no test data can be created, so the import stops here and the
            // record keeps its existing as-found data.
            if (calProfile == null) return false;

            //创建测试数据.
            var tmpData = this.CreateTestData_TMP(calRecord, calProfile);
            // A failed test data creation likewise leaves calRecord unchanged.
            if (tmpData == null) return false;
            // If the readings cannot be imported, the partly filled tmpData is discarded and never
            // attached to the record.
            if (!this.ImportDataToTestData_TF(tmpData, pbSaveData)) return false;


            //设置结果数据.
            calRecord.AsFoundData = tmpData;
            // AsFoundData is replaced only on this path, so every false return leaves the record's
            // earlier as-found data in place.
            return true;
        }

    }
}
