/*
 * Copies readings from a TAU save model into every checked test item of a temperature test data
 * object, choosing how to map them by the item's concrete type. For thermostatic bath items, a
 * stability save fills the first set point's max, min and fluctuation list, while any other save
 * writes per-position readings of two reference sensors both as temperatures and as values
 * converted with each sensor's TtoE. For calibration furnace items, a row count of 5 or 11 picks
 * the radial or the axial layout. Only the first set point of each item is filled.
 */
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.ThermostaticBath;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.Helpers;
using System.Linq;
using System.Windows;
using Selbera.Comm.Data.TAU;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant
{
    public partial class TAUTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 将数据保存到测量数据中
        /// </summary>
        private bool ImportDataToTestData_TF(TemperatureTestData testData, PBDataSaveModel_TF pbSaveData)
        {
            // Only the two arguments are checked here; a null one returns false before any item is
            // touched.
            if (testData == null || pbSaveData == null)
            {
                return false;
            }
            // Unchecked items and types not matched below are skipped, and the same save model is
            // applied to each matching item, so two checked items of one type both receive
            // identical data.
            foreach (var item in testData.TestItems)
            {
                if (item.IsCheck == false)
                {
                    continue;
                }
                if (item is JJF1030_2010_ThermostaticBathTestDataItem t1)
                {
                    // A stability save turns the stability sub-item on and uniformity off before
                    // filling the first set point, which must exist.
                    if (pbSaveData.IsStabilityTestData == true)//稳定性
                    {
                        t1.TestItemOfUniformity.IsCheck = false;
                        t1.TestItemOfStability.IsCheck = true;
                        var sp = t1.SetPointDatas.FirstOrDefault();
                        // Example: Y values 20.01, 20.03 and 19.98 give MaxRefData 20.03,
                        // MinRefData 19.98 and three fluctuation entries below.
                        sp.MaxRefData = pbSaveData.DataItems.Select(t => t.Y).Max();
                        sp.MinRefData = pbSaveData.DataItems.Select(t => t.Y).Min();

                        // Entries are appended and the list is not cleared first, so importing
                        // twice keeps the values of both runs.
                        foreach (var item3 in pbSaveData.DataItems)
                        {
                            sp.FluctuationDatas.Add(new SetPointDataValue()
                            {
                                Value = item3.Y
                            });
                        }

                    }
                    else
                    {
                        var uniformityTestItem = t1.TestItemOfUniformity;
                        // The chained assignment sets both uniformity and stability to checked, so
                        // a uniformity import also enables stability.
                        t1.TestItemOfStability.IsCheck = uniformityTestItem.IsCheck = true;

                        var sp = t1.SetPointDatas.FirstOrDefault();

                        //获取传感器系数

                        TSensorConverterBase converter1 = TSensorConverterHelper.GetReferenceSensorConversion(sp.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator());
                        // Each converter is built once from its reference's temperature sensor
                        // indicator and reused for every reading; both Reference and Reference2
                        // must be set on the first set point.
                        TSensorConverterBase converter2 = TSensorConverterHelper.GetReferenceSensorConversion(sp.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator());

                        // Loop bounds come from the target positions and Ref1.RefData, not from
                        // the save model, so Data must hold at least that many rows and readings
                        // per row, and Ref2 and both RefData_T lists must be at least as long as
                        // Ref1.RefData.
                        for (int i = 0; i < sp.PositionSetPointDatas.Count; i++)
                        {
                            ThermostaicBathPositionSetPointData posSP = sp.PositionSetPointDatas[i];
                            for (int ri = 0; ri < posSP.Ref1.RefData.Count; ri++)
                            {
                                //参考值
                                posSP.Ref1.RefData_T[ri].Value = pbSaveData.Data[i][ri].Ref1Value;
                                posSP.Ref2.RefData_T[ri].Value = pbSaveData.Data[i][ri].Ref2Value;
                                //示值
                                posSP.Ref1.RefData[ri].Value = converter1.TtoE(pbSaveData.Data[i][ri].Ref1Value);
                                // RefData gets the TtoE result of the same temperature just stored
                                // in RefData_T, so both lists stay paired reading by reading.
                                posSP.Ref2.RefData[ri].Value = converter2.TtoE(pbSaveData.Data[i][ri].Ref2Value);
                            }
                        }
                    }
                }
                else if (item is JJG351_1996_CalibrationFurnaceTestDataItem t2)
                {
                    // The number of entries in Data picks the layout: 5 means radial and 11 means
                    // axial; any other count leaves this item unchanged.
                    if (pbSaveData.Data.Count == 5)
                    {
                        t2.TestItemOfAxialUniformity.IsCheck = false;
                        t2.TestItemOfRadialUniformity.IsCheck = true;
                        var sp = t2.SetPointDatas.FirstOrDefault();

                        //获取传感器系数
                        TSensorConverterBase converter1 = TSensorConverterHelper.GetReferenceSensorConversion(sp.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator());
                        TSensorConverterBase converter2 = TSensorConverterHelper.GetReferenceSensorConversion(sp.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator());

                        // Only the first radial group is filled, and its inner RadialSetPointDatas
                        // list sets the outer loop bound.
                        var radialSp = sp.RadialSetPointDatas.FirstOrDefault();

                        for (int i = 0; i < radialSp.RadialSetPointDatas.Count; i++)
                        {
                            for (int ri = 0; ri < radialSp.RadialSetPointDatas[i].Ref1.RefData.Count; ri++)
                            {
                                //参考值
                                radialSp.RadialSetPointDatas[i].Ref1.RefData_T[ri].Value = pbSaveData.Data.ToList()[i].Value.ToList()[ri].Value.Ref1Value;
                                // Data entries are taken in enumeration order through ToList: the
                                // i-th entry's Value, then that value's ri-th entry, supplies
                                // Ref1Value and Ref2Value; the lists are rebuilt on every access.
                                radialSp.RadialSetPointDatas[i].Ref2.RefData_T[ri].Value = pbSaveData.Data.ToList()[i].Value.ToList()[ri].Value.Ref2Value;
                                //示值
                                radialSp.RadialSetPointDatas[i].Ref1.RefData[ri].Value = converter1.TtoE(pbSaveData.Data.ToList()[i].Value.ToList()[ri].Value.Ref1Value);
                                radialSp.RadialSetPointDatas[i].Ref2.RefData[ri].Value = converter2.TtoE(pbSaveData.Data.ToList()[i].Value.ToList()[ri].Value.Ref2Value);
                            }
                        }


                    }
                    else if (pbSaveData.Data.Count == 11) //轴向均匀性
                    {
                        // The axial case swaps the two flags and writes straight into the set
                        // point's AxialSetPointDatas, with no intermediate group.
                        t2.TestItemOfAxialUniformity.IsCheck = true;
                        t2.TestItemOfRadialUniformity.IsCheck = false;
                        var sp = t2.SetPointDatas.FirstOrDefault();

                        //获取传感器系数
                        TSensorConverterBase converter1 = TSensorConverterHelper.GetReferenceSensorConversion(sp.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator());
                        TSensorConverterBase converter2 = TSensorConverterHelper.GetReferenceSensorConversion(sp.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator());

                        for (int i = 0; i < sp.AxialSetPointDatas.Count; i++)
                        {
                            for (int ri = 0; ri < sp.AxialSetPointDatas[i].Ref1.RefData.Count; ri++)
                            {
                                //参考值
                                sp.AxialSetPointDatas[i].Ref1.RefData_T[ri].Value = pbSaveData.Data.ToList()[i].Value.ToList()[ri].Value.Ref1Value;
                                sp.AxialSetPointDatas[i].Ref2.RefData_T[ri].Value = pbSaveData.Data.ToList()[i].Value.ToList()[ri].Value.Ref2Value;
                                //示值
                                sp.AxialSetPointDatas[i].Ref1.RefData[ri].Value = converter1.TtoE(pbSaveData.Data.ToList()[i].Value.ToList()[ri].Value.Ref1Value);
                                sp.AxialSetPointDatas[i].Ref2.RefData[ri].Value = converter2.TtoE(pbSaveData.Data.ToList()[i].Value.ToList()[ri].Value.Ref2Value);
                            }
                        }
                    }
                }
                else if (item is JJF1030_2023_ThermostaticBathTestDataItem t3)
                {
                    // The 2023 bath item is filled exactly as the 2010 bath item above, with the
                    // same flag changes and appended fluctuation values.
                    if (pbSaveData.IsStabilityTestData == true)//稳定性
                    {
                        t3.TestItemOfUniformity.IsCheck = false;
                        t3.TestItemOfStability.IsCheck = true;
                        var sp = t3.SetPointDatas.FirstOrDefault();
                        sp.MaxRefData = pbSaveData.DataItems.Select(t => t.Y).Max();
                        sp.MinRefData = pbSaveData.DataItems.Select(t => t.Y).Min();

                        foreach (var item3 in pbSaveData.DataItems)
                        {
                            sp.FluctuationDatas.Add(new SetPointDataValue()
                            {
                                Value = item3.Y
                            });
                        }

                    }
                    else
                    {
                        var uniformityTestItem = t3.TestItemOfUniformity;
                        // As in the 2010 branch, both uniformity and stability end up checked.
                        t3.TestItemOfStability.IsCheck = uniformityTestItem.IsCheck = true;

                        var sp = t3.SetPointDatas.FirstOrDefault();

                        //获取传感器系数

                        TSensorConverterBase converter1 = TSensorConverterHelper.GetReferenceSensorConversion(sp.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator());
                        TSensorConverterBase converter2 = TSensorConverterHelper.GetReferenceSensorConversion(sp.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator());

                        // Rows of Data map to positions by index, and readings within a row map to
                        // RefData entries by index.
                        for (int i = 0; i < sp.PositionSetPointDatas.Count; i++)
                        {
                            ThermostaicBathPositionSetPointData posSP = sp.PositionSetPointDatas[i];
                            for (int ri = 0; ri < posSP.Ref1.RefData.Count; ri++)
                            {
                                //参考值
                                posSP.Ref1.RefData_T[ri].Value = pbSaveData.Data[i][ri].Ref1Value;
                                posSP.Ref2.RefData_T[ri].Value = pbSaveData.Data[i][ri].Ref2Value;
                                //示值
                                posSP.Ref1.RefData[ri].Value = converter1.TtoE(pbSaveData.Data[i][ri].Ref1Value);
                                posSP.Ref2.RefData[ri].Value = converter2.TtoE(pbSaveData.Data[i][ri].Ref2Value);
                            }
                        }
                    }
                }
                else if (item is JJF1184_2024_CalibrationFurnaceTestDataItem t4)
                {
                    // This furnace type chooses its layout by TestCount rather than by the size of
                    // Data, and unlike the others it leaves its sub-item IsCheck flags as they
                    // are.
                    if (pbSaveData.TestCount == 5)
                    {
                        var sp = t4.SetPointDatas.FirstOrDefault();

                        //获取传感器系数
                        TSensorConverterBase converter1 = TSensorConverterHelper.GetReferenceSensorConversion(sp.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator());
                        TSensorConverterBase converter2 = TSensorConverterHelper.GetReferenceSensorConversion(sp.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator());

                        for (int i = 0; i < sp.RadialSetPointDatas.Count; i++)
                        {
                            // Only the AscSetPointData of each radial point receives readings; row
                            // i of Data feeds point i.
                            var pr = sp.RadialSetPointDatas[i];
                            for (int ri = 0; ri < pr.AscSetPointData.Ref1.RefData.Count; ri++)
                            {
                                //参考值
                                pr.AscSetPointData.Ref1.RefData_T[ri].Value = pbSaveData.Data[i][ri].Ref1Value;
                                pr.AscSetPointData.Ref2.RefData_T[ri].Value = pbSaveData.Data[i][ri].Ref2Value;
                                //示值
                                pr.AscSetPointData.Ref1.RefData[ri].Value = converter1.TtoE(pbSaveData.Data[i][ri].Ref1Value);
                                pr.AscSetPointData.Ref2.RefData[ri].Value = converter2.TtoE(pbSaveData.Data[i][ri].Ref2Value);
                            }
                        }
                    }
                    else if (pbSaveData.TestCount == 11)
                    {
                        // With 11 tests the axial points are filled the same way, again only
                        // through each point's AscSetPointData; other TestCount values leave the
                        // item unchanged.
                        var sp = t4.SetPointDatas.FirstOrDefault();

                        //获取传感器系数
                        TSensorConverterBase converter1 = TSensorConverterHelper.GetReferenceSensorConversion(sp.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator());
                        TSensorConverterBase converter2 = TSensorConverterHelper.GetReferenceSensorConversion(sp.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator());

                        for (int i = 0; i < sp.AxialSetPointDatas.Count; i++)
                        {
                            var pr = sp.AxialSetPointDatas[i];
                            for (int ri = 0; ri < pr.AscSetPointData.Ref1.RefData.Count; ri++)
                            {
                                //参考值
                                pr.AscSetPointData.Ref1.RefData_T[ri].Value = pbSaveData.Data[i][ri].Ref1Value;
                                pr.AscSetPointData.Ref2.RefData_T[ri].Value = pbSaveData.Data[i][ri].Ref2Value;
                                //示值
                                pr.AscSetPointData.Ref1.RefData[ri].Value = converter1.TtoE(pbSaveData.Data[i][ri].Ref1Value);
                                pr.AscSetPointData.Ref2.RefData[ri].Value = converter2.TtoE(pbSaveData.Data[i][ri].Ref2Value);
                            }
                        }
                    }
                }
            }
            // True only means both inputs were non-null, not that any item matched or received
            // data.
            return true;

        }
    }
}
