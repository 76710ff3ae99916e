/*
 * Fills a spreadsheet certificate template for thermohygrometer calibrations under the JJG205-2005
 * scheme by turning test data into lists of NPOIValue entries. Each entry pairs a sheet name and
 * two integer cell indices with a value. Each override first asks the base class for its entries
 * and then appends its own, so the base output always comes first. GetData_TestItemInfo adds
 * summary error strings, tolerances and status descriptions. GetData_TestDataInfo lays out every
 * raw reading in fixed-offset blocks, sized by the profile's ReadingTimes and Cycles. Both return
 * the base list untouched when the test data is not a JJG205_2005_TestData.
 */
namespace Cal2.Wpf.Business.ExportData
{
    using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
    using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.SpreadSheet.CertificateTemplate;
    using System.Collections.Generic;

    /// <summary>
    /// Specializes the thermohygrometer export for one test-data type; it reads CalRecord and
    /// TestData through base to get the device units and the profile settings used for the block
    /// layout.
    /// </summary>
    class JJG205_2005_ExportData : ThermohygrometerExportDataBase
    {
        /// <summary>
        /// Returns the base class entries for the device index section unchanged, so this scheme
        /// adds nothing of its own there.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            return base.GetInfo_UUTInfo_UUTIndexInfo();
        }

        /// <summary>
        /// Returns the base class entries for the calibration result section unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            return base.GetInfo_CalibrationResultData();
        }

        /// <summary>
        /// Appends summary cells for the six results (indication, hysteresis and repeatability,
        /// each for temperature and humidity) and for the appearance check. The first index picks
        /// the line within the summary. The second index picks the field: 3 for error or tolerance
        /// text, 7 for a status description.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // The base entries are gathered first, and the list returned keeps them ahead of the
            // entries added below.
            var list = base.GetData_TestItemInfo(testDataBase, sheetName);

            // The as cast yields null for any other TestDataBase subclass, and then only the base
            // entries are returned. Inside the branch every nested test item and result is
            // dereferenced directly, so each must be non-null.
            var test = testDataBase as JJG205_2005_TestData;
            if (test != null)
            {
                // Temperature results occupy first indices 2 to 6: error then tolerance for
                // indication (2, 3) and for hysteresis (4, 5), and only the error for
                // repeatability (6), which has no tolerance cell here.
                list.Add(new NPOIValue(sheetName, 2, 3, test.TestItemOfIndication.TemperatureTestResult.ErrorStr));
                list.Add(new NPOIValue(sheetName, 3, 3, test.TestItemOfIndication.TemperatureTestResult.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 4, 3, test.TestItemOfHysteresis.TemperatureTestResult.ErrorStr));
                list.Add(new NPOIValue(sheetName, 5, 3, test.TestItemOfHysteresis.TemperatureTestResult.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 6, 3, test.TestItemOfRepeatability.TemperatureTestResult.ErrorStr));

                // Humidity repeats the temperature group 14 positions further on, at 16 to 20, in
                // the same error/tolerance order.
                list.Add(new NPOIValue(sheetName, 16, 3, test.TestItemOfIndication.HumidityTestResult.ErrorStr));
                list.Add(new NPOIValue(sheetName, 17, 3, test.TestItemOfIndication.HumidityTestResult.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 18, 3, test.TestItemOfHysteresis.HumidityTestResult.ErrorStr));
                list.Add(new NPOIValue(sheetName, 19, 3, test.TestItemOfHysteresis.HumidityTestResult.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 20, 3, test.TestItemOfRepeatability.HumidityTestResult.ErrorStr));

                // Status descriptions follow their own order at second index 7: the appearance
                // check at 2, then indication, hysteresis and repeatability for temperature at 3
                // to 5, then the same three for humidity at 6 to 8.
                list.Add(new NPOIValue(sheetName, 2, 7, test.TestItemOfAppearanceCheck.TestItemStatus.Description));
                list.Add(new NPOIValue(sheetName, 3, 7, test.TestItemOfIndication.TemperatureTestResult.TestItemStatus.Description));
                list.Add(new NPOIValue(sheetName, 4, 7, test.TestItemOfHysteresis.TemperatureTestResult.TestItemStatus.Description));
                list.Add(new NPOIValue(sheetName, 5, 7, test.TestItemOfRepeatability.TemperatureTestResult.TestItemStatus.Description));
                list.Add(new NPOIValue(sheetName, 6, 7, test.TestItemOfIndication.HumidityTestResult.TestItemStatus.Description));
                list.Add(new NPOIValue(sheetName, 7, 7, test.TestItemOfHysteresis.HumidityTestResult.TestItemStatus.Description));
                list.Add(new NPOIValue(sheetName, 8, 7, test.TestItemOfRepeatability.HumidityTestResult.TestItemStatus.Description));
            }

            return list;
        }

        /// <summary>
        /// Writes every reading of each test item into its own block. All values of one point share
        /// a single first index and are stacked along the second index at fixed offsets from
        /// startRow (1): set points, standard readings, their average, correction and actual value,
        /// UUT readings and their average, tolerance, error, and, for indication points only,
        /// uncertainty. Each block is skipped on its own when its collection is null.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Base entries come first, as in GetData_TestItemInfo.
            var list = base.GetData_TestDataInfo(testDataBase, sheetName);

            // Data that is not JJG205 gets only the base entries. From here on test is non-null,
            // so the later test?. checks only matter for the nested items.
            var test = testDataBase as JJG205_2005_TestData;
            if (test == null)
                return list;

            // uut is null when UUTInfo is another type. It is only read through ?., so the unit
            // cells then receive null instead of throwing.
            var uut = base.CalRecord.UUTInfo as ThermohygrometerDUTInfo;
            // profile is dereferenced at once, so TestData.Profile must be a
            // ThermohygrometerCalibrationProfile, or a NullReferenceException follows.
            var profile = base.TestData.Profile as ThermohygrometerCalibrationProfile;
            // ReadingTimes sets how many standard and UUT readings each point writes, so every
            // StandardReadingValues and UUTReadingValues list must hold at least that many
            // entries. Cycles sets how many repeatability rounds are written, so each
            // RepeatabilityPoints list needs at least that many entries.
            int timesCount = profile.ReadingTimes;
            int cyclesCount = profile.Cycles;
            int startColumn, startRow;

            // Every block reuses count and countEnd. Each block assigns them before its loop, so
            // no value carries over from one block to the next.
            int count = 0;
            int countEnd = 0;

            //指示一致性的温度项
            if (test?.TestItemOfIndication?.TemperatureBindingCollection != null)
            {
                // Indication blocks are 28 first-index positions apart (38 here, 66 for humidity).
                // A block holds up to 28 set points before its cells reach the start of the next
                // block.
                startColumn = 38; //第一个检定点的起始行
                startRow = 1;     //纵轴起始的列

                // The two unit symbols sit one position before the first point, on the same second
                // indices as the set-point and humidity set-point cells. Only this block writes
                // them.
                list.Add(new NPOIValue(sheetName, startColumn - 1, startRow, uut?.TemperatureMeasureRange.Unit.Symbol));
                list.Add(new NPOIValue(sheetName, startColumn - 1, startRow + 1, uut?.HumidityMeasureRange.Unit.Symbol));

                // Unlike the repeatability blocks, the number of points comes from the data itself
                // and not from the profile.
                count = test.TestItemOfIndication.TemperatureBindingCollection.Count;
                for (int i = 0; i < count; i++)
                {
                    // Point i goes to first index 38 + i. Second index 0 (startRow - 1) holds the
                    // 1-based sequence number, 1 holds the set point and 2 the humidity set point.
                    // Example: the third point (i = 2) writes 3 at (40, 0).
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow - 1, i + 1));
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow, test.TestItemOfIndication.TemperatureBindingCollection[i].SetPoint));
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 1, test.TestItemOfIndication.TemperatureBindingCollection[i].HumiditySetPoint));

                    // Standard readings run from offset 2 to 7 relative to startRow, and the
                    // average is at offset 8, so up to six readings fit. With ReadingTimes = 6 and
                    // startRow = 1, the readings fill second indices 3 to 8 and the average lands
                    // at 9.
                    for (int j = 0; j < timesCount; j++)
                    {
                        list.Add(
                            new NPOIValue(
                                sheetName,
                                startColumn + i,
                                startRow + 2 + j,
                                test.TestItemOfIndication.TemperatureBindingCollection[i].StandardReadingValues[j].TemperatureValue.BindingString));
                    }

                    // The standard's average, correction and actual value take offsets 8, 9 and
                    // 10. This method writes nothing to offsets 11 to 16.
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 8, test.TestItemOfIndication.TemperatureBindingCollection[i].StandardAverageReadingValue.TemperatureValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 9, test.TestItemOfIndication.TemperatureBindingCollection[i].StandardCorrectionValue.TemperatureValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 10, test.TestItemOfIndication.TemperatureBindingCollection[i].StandardActualValue.TemperatureValue.BindingString));

                    // UUT readings start at offset 17, again with six slots before the UUT average
                    // at offset 23. Example: reading j = 4 of point i = 1 lands at (39, 22).
                    for (int j = 0; j < timesCount; j++)
                    {
                        list.Add(
                            new NPOIValue(
                                sheetName,
                                startColumn + i,
                                startRow + 17 + j,
                                test.TestItemOfIndication.TemperatureBindingCollection[i].UUTReadingValues[j].TemperatureValue.BindingString));
                    }

                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 23, test.TestItemOfIndication.TemperatureBindingCollection[i].UUTAverageReadingValue.TemperatureValue.BindingString));
                    // Tolerance and indication error sit at offsets 30 and 31, leaving offsets 24
                    // to 29 unwritten.
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 30, test.TestItemOfIndication.TemperatureBindingCollection[i].Tolerance.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 31, test.TestItemOfIndication.TemperatureBindingCollection[i].IndicationErrorString));
                    // The uncertainty cells at offsets 33 to 37 get entries only when the point
                    // has an uncertainty object whose Uncertainty is non-null. Otherwise no
                    // entries are produced for them.
                    if (test.TestItemOfIndication.TemperatureBindingCollection[i].Uncertainty?.Uncertainty != null)
                    {
                        var u = test.TestItemOfIndication.TemperatureBindingCollection[i].Uncertainty;
                        // The standard uncertainty is derived by dividing the expanded value by
                        // the coverage factor K. Example: an expanded value of 0.6 with K = 2
                        // writes 0.3 here, 2 at offset 34 and 0.6 at offset 35. Offset 37 gets the
                        // separate UncertaintyValue member.
                        list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 33, u.Uncertainty.Value / u.K)); //标准不确定度
                        list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 34, u.K));     //k值
                        list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 35, u.Uncertainty.Value));    //扩展不确定度
                        list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 36, u.EUncertaintyString)); //腔体中心位置取样不均匀性
                        list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 37, u.UncertaintyValue));   //扩展不确定度
                    }
                }
            }

            //指示一致性的湿度项
            if (test?.TestItemOfIndication?.HumidityBindingCollection != null)
            {
                // Humidity indication uses the temperature layout 28 positions later. It reads
                // HumidityValue and the Humidity-prefixed tolerance, error and uncertainty
                // members, and writes no unit symbols.
                startColumn = 66;
                startRow = 1;

                // Humidity points are counted separately, so this block may hold a different
                // number of points from the temperature block.
                countEnd = test.TestItemOfIndication.HumidityBindingCollection.Count;
                for (int i = 0; i < countEnd; i++)
                {
                    // Sequence numbers restart at 1 here. For example, the first humidity point
                    // writes 1 at (66, 0).
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow - 1, i + 1));
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow, test.TestItemOfIndication.HumidityBindingCollection[i].SetPoint));
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 1, test.TestItemOfIndication.HumidityBindingCollection[i].HumiditySetPoint));

                    for (int j = 0; j < timesCount; j++)
                    {
                        list.Add(
                            new NPOIValue(
                                sheetName,
                                startColumn + i,
                                startRow + 2 + j,
                                test.TestItemOfIndication.HumidityBindingCollection[i].StandardReadingValues[j].HumidityValue.BindingString));
                    }

                    // Standard average, correction and actual value use offsets 8 to 10, taken
                    // from each value's HumidityValue.
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 8, test.TestItemOfIndication.HumidityBindingCollection[i].StandardAverageReadingValue.HumidityValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 9, test.TestItemOfIndication.HumidityBindingCollection[i].StandardCorrectionValue.HumidityValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 10, test.TestItemOfIndication.HumidityBindingCollection[i].StandardActualValue.HumidityValue.BindingString));

                    for (int j = 0; j < timesCount; j++)
                    {
                        list.Add(
                            new NPOIValue(
                                sheetName,
                                startColumn + i,
                                startRow + 17 + j,
                                test.TestItemOfIndication.HumidityBindingCollection[i].UUTReadingValues[j].HumidityValue.BindingString));
                    }

                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 23, test.TestItemOfIndication.HumidityBindingCollection[i].UUTAverageReadingValue.HumidityValue.BindingString));
                    // Tolerance and error come from HumidityTolerance and
                    // HumidityIndicationErrorString, at the same offsets 30 and 31.
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 30, test.TestItemOfIndication.HumidityBindingCollection[i].HumidityTolerance.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 31, test.TestItemOfIndication.HumidityBindingCollection[i].HumidityIndicationErrorString));
                    // Same guard as the temperature block, checked on HumidityUncertainty, with
                    // the same K division at offset 33.
                    if (test.TestItemOfIndication.HumidityBindingCollection[i].HumidityUncertainty?.Uncertainty != null)
                    {
                        var u = test.TestItemOfIndication.HumidityBindingCollection[i].HumidityUncertainty;
                        list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 33, u.Uncertainty.Value / u.K)); //标准不确定度
                        list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 34, u.K));     //k值
                        list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 35, u.Uncertainty.Value));    //扩展不确定度
                        list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 36, u.EUncertaintyString)); //腔体中心位置取样不均匀性
                        list.Add(new NPOIValue(sheetName, startColumn + i, startRow + 37, u.UncertaintyValue));   //扩展不确定度
                    }
                }
            }

            //温度重复性与回差性的温度项
            if (test?.TestItemOfHysteresis?.TemperatureSetPointDatas != null)
            {
                // Hysteresis blocks use two first-index positions per set point: the ascending
                // point at startColumn + 2i and the descending point next to it at +1. With blocks
                // 28 apart (94, then 122), a block holds up to 14 set points.
                startColumn = 94; //起始行
                startRow = 1;     //起始列

                // The number of set points comes from TemperatureSetPointDatas. Each entry must
                // carry both an AscPoint and a DescPoint.
                count = test.TestItemOfHysteresis.TemperatureSetPointDatas.Count;
                for (int i = 0; i < count; i++)
                {
                    // Set points are written only from the ascending point, at second indices 1
                    // and 2. No sequence numbers are written for hysteresis.
                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow, test.TestItemOfHysteresis.TemperatureSetPointDatas[i].AscPoint.SetPoint));
                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow + 1, test.TestItemOfHysteresis.TemperatureSetPointDatas[i].AscPoint.HumiditySetPoint));

                    //升温点示值
                    for (int j = 0; j < timesCount; j++)
                    {
                        list.Add(
                            new NPOIValue(
                                sheetName,
                                startColumn + 2 * i,
                                startRow + 3 + j,
                                test.TestItemOfHysteresis.TemperatureSetPointDatas[i].AscPoint.StandardReadingValues[j].TemperatureValue.BindingString));
                    }

                    // Hysteresis offsets are one higher than indication offsets: readings start at
                    // 3, so the standard average, correction and actual value fall at 9, 10 and
                    // 11. Six readings still fit before the average.
                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow + 9, test.TestItemOfHysteresis.TemperatureSetPointDatas[i].AscPoint.StandardAverageReadingValue.TemperatureValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow + 10, test.TestItemOfHysteresis.TemperatureSetPointDatas[i].AscPoint.StandardCorrectionValue.TemperatureValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow + 11, test.TestItemOfHysteresis.TemperatureSetPointDatas[i].AscPoint.StandardActualValue.TemperatureValue.BindingString));

                    // UUT readings start at offset 18, with the UUT average at 24. Tolerance and
                    // error follow at 31 and 32.
                    for (int j = 0; j < timesCount; j++)
                    {
                        list.Add(
                            new NPOIValue(
                                sheetName,
                                startColumn + 2 * i,
                                startRow + 18 + j,
                                test.TestItemOfHysteresis.TemperatureSetPointDatas[i].AscPoint.UUTReadingValues[j].TemperatureValue.BindingString));
                    }

                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow + 24, test.TestItemOfHysteresis.TemperatureSetPointDatas[i].AscPoint.UUTAverageReadingValue.TemperatureValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow + 31, test.TestItemOfHysteresis.TemperatureSetPointDatas[i].AscPoint.Tolerance.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow + 32, test.TestItemOfHysteresis.TemperatureSetPointDatas[i].AscPoint.IndicationErrorString));

                    // The descending point repeats the ascending layout one position over. For set
                    // point i = 1, the ascending cells use 96 and the descending cells use 97.
                    for (int j = 0; j < timesCount; j++)
                    {
                        list.Add(
                            new NPOIValue(
                                sheetName,
                                startColumn + 1 + 2 * i,
                                startRow + 3 + j,
                                test.TestItemOfHysteresis.TemperatureSetPointDatas[i].DescPoint.StandardReadingValues[j].TemperatureValue.BindingString));
                    }

                    list.Add(new NPOIValue(sheetName, startColumn + 1 + 2 * i, startRow + 9, test.TestItemOfHysteresis.TemperatureSetPointDatas[i].DescPoint.StandardAverageReadingValue.TemperatureValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 1 + 2 * i, startRow + 10, test.TestItemOfHysteresis.TemperatureSetPointDatas[i].DescPoint.StandardCorrectionValue.TemperatureValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 1 + 2 * i, startRow + 11, test.TestItemOfHysteresis.TemperatureSetPointDatas[i].DescPoint.StandardActualValue.TemperatureValue.BindingString));

                    for (int j = 0; j < timesCount; j++)
                    {
                        list.Add(
                            new NPOIValue(
                                sheetName,
                                startColumn + 1 + 2 * i,
                                startRow + 18 + j,
                                test.TestItemOfHysteresis.TemperatureSetPointDatas[i].DescPoint.UUTReadingValues[j].TemperatureValue.BindingString));
                    }

                    list.Add(new NPOIValue(sheetName, startColumn + 1 + 2 * i, startRow + 24, test.TestItemOfHysteresis.TemperatureSetPointDatas[i].DescPoint.UUTAverageReadingValue.TemperatureValue.BindingString));
                    // The descending point's own tolerance and error go beside the ascending ones,
                    // so both directions show their error on the same lines.
                    list.Add(new NPOIValue(sheetName, startColumn + 1 + 2 * i, startRow + 31, test.TestItemOfHysteresis.TemperatureSetPointDatas[i].DescPoint.Tolerance.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 1 + 2 * i, startRow + 32, test.TestItemOfHysteresis.TemperatureSetPointDatas[i].DescPoint.IndicationErrorString));
                }
            }

            //温度重复性与回差性的湿度项
            if (test?.TestItemOfHysteresis?.HumiditySetPointDatas != null)
            {
                // Humidity hysteresis uses the same paired layout from 122. For both directions it
                // reads HumidityValue, HumidityTolerance and HumidityIndicationErrorString.
                startColumn = 122; //起始行
                startRow = 1;     //起始列

                // The humidity set-point count is independent of the temperature count in the
                // previous block.
                countEnd = test.TestItemOfHysteresis.HumiditySetPointDatas.Count;
                for (int i = 0; i < countEnd; i++)
                {
                    // As in the temperature block, the set-point cells come only from AscPoint.
                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow, test.TestItemOfHysteresis.HumiditySetPointDatas[i].AscPoint.SetPoint));
                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow + 1, test.TestItemOfHysteresis.HumiditySetPointDatas[i].AscPoint.HumiditySetPoint));

                    //升温点示值
                    for (int j = 0; j < timesCount; j++)
                    {
                        list.Add(
                            new NPOIValue(
                                sheetName,
                                startColumn + 2 * i,
                                startRow + 3 + j,
                                test.TestItemOfHysteresis.HumiditySetPointDatas[i].AscPoint.StandardReadingValues[j].HumidityValue.BindingString));
                    }

                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow + 9, test.TestItemOfHysteresis.HumiditySetPointDatas[i].AscPoint.StandardAverageReadingValue.HumidityValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow + 10, test.TestItemOfHysteresis.HumiditySetPointDatas[i].AscPoint.StandardCorrectionValue.HumidityValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow + 11, test.TestItemOfHysteresis.HumiditySetPointDatas[i].AscPoint.StandardActualValue.HumidityValue.BindingString));

                    for (int j = 0; j < timesCount; j++)
                    {
                        list.Add(
                            new NPOIValue(
                                sheetName,
                                startColumn + 2 * i,
                                startRow + 18 + j,
                                test.TestItemOfHysteresis.HumiditySetPointDatas[i].AscPoint.UUTReadingValues[j].HumidityValue.BindingString));
                    }

                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow + 24, test.TestItemOfHysteresis.HumiditySetPointDatas[i].AscPoint.UUTAverageReadingValue.HumidityValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow + 31, test.TestItemOfHysteresis.HumiditySetPointDatas[i].AscPoint.HumidityTolerance.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 2 * i, startRow + 32, test.TestItemOfHysteresis.HumiditySetPointDatas[i].AscPoint.HumidityIndicationErrorString));

                    // The descending readings go to startColumn + 1 + 2i, beside the ascending
                    // point of the same set point.
                    for (int j = 0; j < timesCount; j++)
                    {
                        list.Add(
                            new NPOIValue(
                                sheetName,
                                startColumn + 1 + 2 * i,
                                startRow + 3 + j,
                                test.TestItemOfHysteresis.HumiditySetPointDatas[i].DescPoint.StandardReadingValues[j].HumidityValue.BindingString));
                    }

                    list.Add(new NPOIValue(sheetName, startColumn + 1 + 2 * i, startRow + 9, test.TestItemOfHysteresis.HumiditySetPointDatas[i].DescPoint.StandardAverageReadingValue.HumidityValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 1 + 2 * i, startRow + 10, test.TestItemOfHysteresis.HumiditySetPointDatas[i].DescPoint.StandardCorrectionValue.HumidityValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 1 + 2 * i, startRow + 11, test.TestItemOfHysteresis.HumiditySetPointDatas[i].DescPoint.StandardActualValue.HumidityValue.BindingString));

                    for (int j = 0; j < timesCount; j++)
                    {
                        list.Add(
                            new NPOIValue(
                                sheetName,
                                startColumn + 1 + 2 * i,
                                startRow + 18 + j,
                                test.TestItemOfHysteresis.HumiditySetPointDatas[i].DescPoint.UUTReadingValues[j].HumidityValue.BindingString));
                    }

                    list.Add(new NPOIValue(sheetName, startColumn + 1 + 2 * i, startRow + 24, test.TestItemOfHysteresis.HumiditySetPointDatas[i].DescPoint.UUTAverageReadingValue.HumidityValue.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 1 + 2 * i, startRow + 31, test.TestItemOfHysteresis.HumiditySetPointDatas[i].DescPoint.HumidityTolerance.BindingString));
                    list.Add(new NPOIValue(sheetName, startColumn + 1 + 2 * i, startRow + 32, test.TestItemOfHysteresis.HumiditySetPointDatas[i].DescPoint.HumidityIndicationErrorString));
                }
            }

            //重复性的温度项
            if (test?.TestItemOfRepeatability?.TemperatureSetPointDatas != null)
            {
                // Repeatability lays out one 28-wide group per cycle: cycle i and set point j go
                // to 150 + 28i + j. Example: cycle 1, point 3 lands at 181. The humidity block
                // starts at 430 = 150 + 10 × 28, so this block holds up to ten cycles of 28 points
                // before reaching it.
                startColumn = 150; //起始行
                startRow = 1;     //起始列

                // count here is the number of set points, and it bounds the inner loop.
                count = test.TestItemOfRepeatability.TemperatureSetPointDatas.Count;
                // The outer loop runs over the profile's Cycles and not over the data, so each set
                // point's RepeatabilityPoints needs an entry for every cycle index. With zero
                // cycles nothing is written, even when set points exist.
                for (int i = 0; i < cyclesCount; i++)
                {
                    for (int j = 0; j < count; j++)
                    {
                        // Offsets follow the indication layout: set points at 0 and 1, standard
                        // readings from 2, their average, correction and actual value at 8 to 10,
                        // UUT readings from 17, UUT average at 23, tolerance at 30 and error at
                        // 31. This block writes no sequence numbers and no uncertainty.
                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow, test.TestItemOfRepeatability.TemperatureSetPointDatas[j].RepeatabilityPoints[i].SetPoint));
                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow + 1, test.TestItemOfRepeatability.TemperatureSetPointDatas[j].RepeatabilityPoints[i].HumiditySetPoint));

                        for (int k = 0; k < timesCount; k++)
                        {
                            list.Add(
                                new NPOIValue(
                                    sheetName,
                                    startColumn + 28 * i + j,
                                    startRow + 2 + k,
                                    test.TestItemOfRepeatability.TemperatureSetPointDatas[j].RepeatabilityPoints[i].StandardReadingValues[k].TemperatureValue.BindingString));
                        }

                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow + 8, test.TestItemOfRepeatability.TemperatureSetPointDatas[j].RepeatabilityPoints[i].StandardAverageReadingValue.TemperatureValue.BindingString));
                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow + 9, test.TestItemOfRepeatability.TemperatureSetPointDatas[j].RepeatabilityPoints[i].StandardCorrectionValue.TemperatureValue.BindingString));
                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow + 10, test.TestItemOfRepeatability.TemperatureSetPointDatas[j].RepeatabilityPoints[i].StandardActualValue.TemperatureValue.BindingString));

                        for (int k = 0; k < timesCount; k++)
                        {
                            list.Add(
                                new NPOIValue(
                                    sheetName,
                                    startColumn + 28 * i + j,
                                    startRow + 17 + k,
                                    test.TestItemOfRepeatability.TemperatureSetPointDatas[j].RepeatabilityPoints[i].UUTReadingValues[k].TemperatureValue.BindingString));
                        }

                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow + 23, test.TestItemOfRepeatability.TemperatureSetPointDatas[j].RepeatabilityPoints[i].UUTAverageReadingValue.TemperatureValue.BindingString));
                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow + 30, test.TestItemOfRepeatability.TemperatureSetPointDatas[j].RepeatabilityPoints[i].Tolerance.BindingString));
                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow + 31, test.TestItemOfRepeatability.TemperatureSetPointDatas[j].RepeatabilityPoints[i].IndicationErrorString));
                    }
                }
            }

            //重复性的湿度项
            if (test?.TestItemOfRepeatability?.HumiditySetPointDatas != null)
            {
                // Humidity repeatability uses the same cycle-by-point grid from 430, reading
                // HumidityValue for the readings and averages.
                startColumn = 430; //起始行
                startRow = 1;     //起始列

                countEnd = test.TestItemOfRepeatability.HumiditySetPointDatas.Count;
                // Entries are appended cycle by cycle and, within each cycle, point by point, so
                // the list order follows cycles first.
                for (int i = 0; i < cyclesCount; i++)
                {
                    for (int j = 0; j < countEnd; j++)
                    {
                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow, test.TestItemOfRepeatability.HumiditySetPointDatas[j].RepeatabilityPoints[i].SetPoint));
                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow + 1, test.TestItemOfRepeatability.HumiditySetPointDatas[j].RepeatabilityPoints[i].HumiditySetPoint));

                        for (int k = 0; k < timesCount; k++)
                        {
                            list.Add(
                                new NPOIValue(
                                    sheetName,
                                    startColumn + 28 * i + j,
                                    startRow + 2 + k,
                                    test.TestItemOfRepeatability.HumiditySetPointDatas[j].RepeatabilityPoints[i].StandardReadingValues[k].HumidityValue.BindingString));
                        }

                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow + 8, test.TestItemOfRepeatability.HumiditySetPointDatas[j].RepeatabilityPoints[i].StandardAverageReadingValue.HumidityValue.BindingString));
                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow + 9, test.TestItemOfRepeatability.HumiditySetPointDatas[j].RepeatabilityPoints[i].StandardCorrectionValue.HumidityValue.BindingString));
                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow + 10, test.TestItemOfRepeatability.HumiditySetPointDatas[j].RepeatabilityPoints[i].StandardActualValue.HumidityValue.BindingString));

                        for (int k = 0; k < timesCount; k++)
                        {
                            list.Add(
                                new NPOIValue(
                                    sheetName,
                                    startColumn + 28 * i + j,
                                    startRow + 17 + k,
                                    test.TestItemOfRepeatability.HumiditySetPointDatas[j].RepeatabilityPoints[i].UUTReadingValues[k].HumidityValue.BindingString));
                        }

                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow + 23, test.TestItemOfRepeatability.HumiditySetPointDatas[j].RepeatabilityPoints[i].UUTAverageReadingValue.HumidityValue.BindingString));
                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow + 30, test.TestItemOfRepeatability.HumiditySetPointDatas[j].RepeatabilityPoints[i].Tolerance.BindingString));
                        list.Add(new NPOIValue(sheetName, startColumn + 28 * i + j, startRow + 31, test.TestItemOfRepeatability.HumiditySetPointDatas[j].RepeatabilityPoints[i].IndicationErrorString));
                    }
                }
            }

            // The list holds the base entries first, then the blocks in order: indication
            // temperature, indication humidity, hysteresis temperature, hysteresis humidity,
            // repeatability temperature and repeatability humidity.
            return list;
        }
    }
}
