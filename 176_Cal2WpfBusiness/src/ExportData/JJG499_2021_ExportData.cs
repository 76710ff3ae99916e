/*
 * Builds the list of spreadsheet cell values for a thermohygrometer certificate from JJG499_2021
 * test data, on top of what ThermohygrometerExportDataBase already produces. Each override calls
 * the base method first and then appends NPOIValue entries, each giving a sheet name, row, column
 * and value. Test item info adds summary errors, tolerances and statuses. Test data info writes a
 * temperature table starting at row 38 and a humidity table starting at row 66, one row per set
 * point. The number of reading columns filled in each row comes from the calibration profile's
 * ReadingTimes.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using System.Collections.Generic;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Only the two GetData_ overrides add anything; test data of any other type gets the base
    /// values unchanged.
    /// </summary>
    class JJG499_2021_ExportData : ThermohygrometerExportDataBase
    {
        #region Overrides of ThermohygrometerExportDataBase

        /// <summary>
        /// Returns the base list as is, so UUT index info matches the base export.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> npoiValues = base.GetInfo_UUTInfo_UUTIndexInfo();

            return npoiValues;
        }

        /// <summary>
        /// Returns the base result data unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> npoiValues = base.GetInfo_CalibrationResultData();
            return npoiValues;
        }


        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // The base values come first, so the cells added below follow them in the list.
            List<NPOIValue> npoiValues = base.GetData_TestItemInfo(testDataBase, sheetName);

            // When the pattern match fails, no summary cells are added and the base list is
            // returned as is.
            if (testDataBase is JJG499_2021_TestData data)
            {
                // Column 3 holds the temperature error and tolerance in rows 2 and 3, and the
                // repeatability error and tolerance in rows 6 and 7.
                npoiValues.Add(new NPOIValue(sheetName, 2, 3, data.TestItemOfIndication.TemperatureTestResult.ErrorStr));
                npoiValues.Add(new NPOIValue(sheetName, 3, 3, data.TestItemOfIndication.TemperatureTestResult.Tolerance.BindingString));

                npoiValues.Add(new NPOIValue(sheetName, 6, 3, data.TestItemOfIndication.TestItemOfRepeatabilityTestResult.ErrorStr));
                npoiValues.Add(new NPOIValue(sheetName, 7, 3, data.TestItemOfIndication.TestItemOfRepeatabilityTestResult.Tolerance.BindingString));

                // Column 7 holds status descriptions: appearance check in row 2 and indication in
                // row 3.
                npoiValues.Add(new NPOIValue(sheetName, 2, 7, data.TestItemOfAppearanceCheck.TestItemStatus.Description));
                npoiValues.Add(new NPOIValue(sheetName, 3, 7, data.TestItemOfIndication.TestItemStatus.Description));
            }

            return npoiValues;
        }

        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> npoiValues = base.GetData_TestDataInfo(testDataBase, sheetName);
            // Data that is not JJG499_2021_TestData returns only the base values.
            if (!(testDataBase is JJG499_2021_TestData data)) { return npoiValues; }
            // The `as` cast yields null when the UUT info has another type; the unit cells then
            // receive a null value through the `?.` chain.
            ThermohygrometerDUTInfo dUTInfo = CalRecord.UUTInfo as ThermohygrometerDUTInfo;
            ThermohygrometerCalibrationProfile profile = TestData.Profile as ThermohygrometerCalibrationProfile;
            // Every reading loop below indexes StandardReadingValues, UUTReadingValues and
            // DataCollectionTimes from 0 to ReadingTimes - 1, so each list must hold at least that
            // many entries or indexing throws.
            int reading = profile.ReadingTimes;
            int cycle = profile.Cycles;


            int startR;
            int startC;

            /************************温度[℃]*****************/
            if (data?.TestItemOfIndication?.TemperatureBindingCollection != null)
            {
                // Column 0 receives a 1-based sequence number, and the unit sits one row above the
                // table. With i = 2 the values go to row 40 and the sequence number is 3.
                startR = 38; startC = 0 + 1;
                npoiValues.Add(new NPOIValue(sheetName, startR - 1, startC, dUTInfo?.TemperatureMeasureRange.Unit.Discription));
                // With zero set points, only the unit cell is written.
                int setPointCount = data.TestItemOfIndication.TemperatureBindingCollection.Count;
                for (int i = 0; i < setPointCount; i++)
                {
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC - 1, i + 1));
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC, data.TestItemOfIndication.TemperatureBindingCollection[i].SetPoint));
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 1, data.TestItemOfIndication.TemperatureBindingCollection[i].HumiditySetPoint));

                    // With startC = 1, up to ten standard readings fill columns 3 to 12, and their
                    // average goes in column 13.
                    for (int j = 0; j < reading; j++)
                    {
                        npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 2 + j, data.TestItemOfIndication.TemperatureBindingCollection[i].StandardReadingValues[j].DewPointTemperature.BindingString));
                    }
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 12, data.TestItemOfIndication.TemperatureBindingCollection[i].StandardAverageReadingValue.DewPointTemperature.BindingString));

                    for (int j = 0; j < reading; j++)
                    {
                        // UUT readings follow the same pattern: up to ten in columns 16 to 25,
                        // with the average in column 26.
                        npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 15 + j, data.TestItemOfIndication.TemperatureBindingCollection[i].UUTReadingValues[j].DewPointTemperature.BindingString));
                    }
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 25, data.TestItemOfIndication.TemperatureBindingCollection[i].UUTAverageReadingValue.DewPointTemperature.BindingString));
                    // Columns 27 and 28 hold the indication error text and the repeatability error
                    // text.
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 26, data.TestItemOfIndication.TemperatureBindingCollection[i].IndicationErrorString));
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 27, data.TestItemOfIndication.TemperatureBindingCollection[i].RepeatabilityErrorString));
                    // Column 29 holds the correction, which is the indication error with its sign
                    // flipped and then rounded to the point's DataDigits. For example, an error of
                    // 0.5 is written as -0.5 before rounding.
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 28, DecimalDigitsRound.Round(data.TestItemOfIndication.TemperatureBindingCollection[i].IndicationError * -1d, data.TestItemOfIndication.TemperatureBindingCollection[i].DataDigits)));
                    for (int j = 0; j < reading; j++)
                    {
                        // Collection times are written as 24-hour HH:mm:ss text in columns 30 to
                        // 39.
                        npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 29 + j, data.TestItemOfIndication.TemperatureBindingCollection[i].DataCollectionTimes[j].ToString(@"HH:mm:ss")));
                    }

                    #region//不确定度
                    //不确定度
                    if (data.TestItemOfIndication.TemperatureBindingCollection[i].Uncertainty?.Uncertainty != null)
                    {
                        // The uncertainty cells are written only when an expanded uncertainty
                        // value exists. Otherwise columns 41 to 45 stay empty for that row.
                        var uncertainty = data.TestItemOfIndication.TemperatureBindingCollection[i].Uncertainty;
                        // The standard uncertainty is the expanded value divided by the coverage
                        // factor. For example, U = 0.4 with K = 2 gives 0.2.
                        npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 40, uncertainty.Uncertainty.Value / uncertainty.K));
                        npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 41, uncertainty.K));
                        npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 42, uncertainty.Uncertainty.Value));
                        npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 43, uncertainty.EUncertaintyString));
                        npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 44, uncertainty.UncertaintyValue));
                    }
                    #endregion
                }
            }
            /************************湿度[%rh]*****************/
            if (data?.TestItemOfIndication?.HumidityBindingCollection != null)
            {
                // The humidity table uses the same column layout as the temperature table,
                // starting at row 66 with its unit cell in row 65.
                startR = 66; startC = 0 + 1;
                //单位
                npoiValues.Add(new NPOIValue(sheetName, startR - 1, startC, dUTInfo?.TemperatureMeasureRange.Unit.Discription));
                int humiPointCount = data.TestItemOfIndication.HumidityBindingCollection.Count;
                for (int i = 0; i < humiPointCount; i++)
                {
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC - 1, i + 1));
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC, data.TestItemOfIndication.HumidityBindingCollection[i].SetPoint));
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 1, data.TestItemOfIndication.HumidityBindingCollection[i].HumiditySetPoint));

                    for (int j = 0; j < reading; j++)
                    {
                        // Humidity rows take HumidityValue from each reading, while the
                        // temperature rows take DewPointTemperature.
                        npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 2 + j, data.TestItemOfIndication.HumidityBindingCollection[i].StandardReadingValues[j].HumidityValue.BindingString));
                    }
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 12, data.TestItemOfIndication.HumidityBindingCollection[i].StandardAverageReadingValue.HumidityValue.BindingString));

                    for (int j = 0; j < reading; j++)
                    {
                        npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 15 + j, data.TestItemOfIndication.HumidityBindingCollection[i].UUTReadingValues[j].HumidityValue.BindingString));
                    }
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 25, data.TestItemOfIndication.HumidityBindingCollection[i].UUTAverageReadingValue.HumidityValue.BindingString));
                    // No repeatability cell is written for humidity, so column 28 stays empty in
                    // this table.
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 26, data.TestItemOfIndication.HumidityBindingCollection[i].HumidityIndicationErrorString));
                    // The humidity correction negates HumidityIndicationError and rounds it to
                    // HumidityDataDigits. No uncertainty columns are written for humidity points.
                    npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 28, DecimalDigitsRound.Round(data.TestItemOfIndication.HumidityBindingCollection[i].HumidityIndicationError * -1d, data.TestItemOfIndication.HumidityBindingCollection[i].HumidityDataDigits)));
                    for (int j = 0; j < reading; j++)
                    {
                        npoiValues.Add(new NPOIValue(sheetName, startR + i, startC + 29 + j, data.TestItemOfIndication.HumidityBindingCollection[i].DataCollectionTimes[j].ToString(@"HH:mm:ss")));
                    }
                }
            }
            // The returned list holds the base values followed by the temperature rows, then the
            // humidity rows.
            return npoiValues;
        }
        #endregion
    }
}
