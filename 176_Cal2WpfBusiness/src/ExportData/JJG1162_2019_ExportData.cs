/*
 * Builds the cell values for a spreadsheet record of a medical electronic thermometer calibration.
 * It does this by overriding the temperature export base's hooks and appending to the lists the
 * base methods return. Each override takes the base list, casts the test data to
 * JJG1162_2019_TestData, and adds NPOIValue entries addressed by sheet name, row and column. The
 * info-sheet overrides write device fields, configuration, item settings, notes and per-set-point
 * results. The data-sheet overrides write item summaries and a fixed grid per set point and per
 * round trip, handing each ascending and descending reading block to
 * GetData_TestDataSinglePointInfo.
 */
using Cal2.Metro;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DataAccess;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Row and column numbers throughout are fixed template positions, so moving a cell in the
    /// template means changing the matching constant here.
    /// </summary>
    public class JJG1162_2019_ExportData : TemperatureExportDataBase, ITelveria
    {
        /// <summary>
        /// Device-specific fields are added only when the UUT info is the medical thermometer type;
        /// for any other UUT type the base list comes back unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var list = base.GetInfo_UUTInfo_UUTIndexInfo();

            MedicalElectronicThermometerInfo uutInfo = CalRecord.UUTInfo as MedicalElectronicThermometerInfo;

            if (uutInfo != null)
            {
                // A missing sub-type writes an empty string instead of reading Name from null.
                list.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.SubUUTType == null ? "" : uutInfo.SubUUTType.Name));
                list.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.Accuracy));
                list.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.Resolution.ToString()));
            }

            return list;
        }

        /// <summary>
        /// Builds a fresh list and does not call the base implementation. Values go to column 15 on
        /// odd rows 3 to 15.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            var lst = new List<NPOIValue>();
            JJG1162_2019_TestData testData = TestData as JJG1162_2019_TestData;
            lst.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));
            lst.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            lst.Add(new NPOIValue(InfoSheetName, 9, 15, (testData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            lst.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            lst.Add(new NPOIValue(InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            // The count written here is the full set-point list count, which includes any entries
            // that the later loops stop at because they are not final-result set points.
            lst.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));
            return lst;
        }
        /// <summary>
        /// Writes one row per test item: the setting text in column 39 and its note in column 40,
        /// on rows 5 through 15 (r + 2 to r + 12 with r = 3). The three indicator items' error and
        /// tolerance pairs follow.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var lst = base.GetInfo_CalibrationResultInfo();
            JJG1162_2019_TestData testData = TestData as JJG1162_2019_TestData;
            if (testData != null)
            {
               int r = 3, c = 39;
               lst.Add(new NPOIValue(InfoSheetName, r + 2, c, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                lst.Add(new NPOIValue(InfoSheetName, r + 3, c, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                lst.Add(new NPOIValue(InfoSheetName, r + 4, c, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
                lst.Add(new NPOIValue(InfoSheetName, r + 5, c, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                lst.Add(new NPOIValue(InfoSheetName, r + 6, c, GetCalItemSettingTxt(testData.TestItemOfDisplayRange)));
                lst.Add(new NPOIValue(InfoSheetName, r + 7, c, GetCalItemSettingTxt(testData.TestItemOfDisplayResolution)));
                lst.Add(new NPOIValue(InfoSheetName, r + 8, c, GetCalItemSettingTxt(testData.TestItemOfMeasurementReminder)));
                lst.Add(new NPOIValue(InfoSheetName, r + 9, c, GetCalItemSettingTxt(testData.TestItemOfOverrangeReminder)));
                lst.Add(new NPOIValue(InfoSheetName, r + 10, c, GetCalItemSettingTxt(testData.TestItemOfKeepMaximum)));
                lst.Add(new NPOIValue(InfoSheetName, r + 11, c, GetCalItemSettingTxt(testData.TestItemOfMemoryFunction)));
                lst.Add(new NPOIValue(InfoSheetName, r + 12, c, GetCalItemSettingTxt(testData.TestItemOfAutoStop)));


                lst.Add(new NPOIValue(InfoSheetName, r + 2, c + 1, testData.TestItemOfIndicator.TestItemOfReadingError.Note));
                lst.Add(new NPOIValue(InfoSheetName, r + 3, c + 1, testData.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                lst.Add(new NPOIValue(InfoSheetName, r + 4, c + 1, testData.TestItemOfIndicator.TestItemOfDataDifference.Note));
                lst.Add(new NPOIValue(InfoSheetName, r + 5, c + 1, testData.TestItemOfAppearanceCheck.Note));
                lst.Add(new NPOIValue(InfoSheetName, r + 6, c + 1, testData.TestItemOfDisplayRange.Note));
                lst.Add(new NPOIValue(InfoSheetName, r + 7, c + 1, testData.TestItemOfDisplayResolution.Note));
                lst.Add(new NPOIValue(InfoSheetName, r + 8, c + 1, testData.TestItemOfMeasurementReminder.Note));
                lst.Add(new NPOIValue(InfoSheetName, r + 9, c + 1, testData.TestItemOfOverrangeReminder.Note));
                lst.Add(new NPOIValue(InfoSheetName, r + 10, c + 1, testData.TestItemOfKeepMaximum.Note));
                lst.Add(new NPOIValue(InfoSheetName, r + 11, c + 1, testData.TestItemOfMemoryFunction.Note));
                lst.Add(new NPOIValue(InfoSheetName, r + 12, c + 1, testData.TestItemOfAutoStop.Note));

                // Reusing r moves the error and tolerance block to rows 21 through 26 in the same
                // column 39. The rows alternate error string, then its tolerance, for the reading,
                // hysteresis and data difference errors.
                r = 19;
                lst.Add(new NPOIValue(InfoSheetName, r + 2, c, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                lst.Add(new NPOIValue(InfoSheetName, r + 3, c, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                lst.Add(new NPOIValue(InfoSheetName, r + 4, c, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                lst.Add(new NPOIValue(InfoSheetName, r + 5, c, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                lst.Add(new NPOIValue(InfoSheetName, r + 6, c, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                lst.Add(new NPOIValue(InfoSheetName, r + 7, c, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
            }

            return lst;
        }

        /// <summary>
        /// Lists each set point's calibration value and maximum reading error side by side, one row
        /// per set point starting at row 3, in columns 43 and 44. For example, the third set point
        /// (i = 2) lands on row 5.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            var list = base.GetInfo_CalibrationResultData();
            JJG1162_2019_TestData testData = TestData as JJG1162_2019_TestData;
            if (testData == null) return list;

            int r = 3, c = 43;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                MedicalElectronicThermometerSetPointDataFinalResult setPoint =
                    testData.TestItemOfIndicator.SetPointDatas[i] as MedicalElectronicThermometerSetPointDataFinalResult;
                // The loop stops at the first entry that is not a final-result set point, so no
                // rows are written for it or for any entry after it.
                if (setPoint == null) break;

                list.Add(new NPOIValue(InfoSheetName, r + i, c, setPoint.CalibrationPoint.BindingSetPoint));
                list.Add(new NPOIValue(InfoSheetName, r + i, c + 1, setPoint.MaxReadingErrorStr));
            }
            return list;
        }

        /// <summary>
        /// Fills the item summary on a test data sheet: error/tolerance pairs in column 2 rows 2 to
        /// 7, setting text for all eleven items in column 6 rows 2 to 12, and the not-passed
        /// content in row 2, column 8.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var list = base.GetData_TestItemInfo(testDataBase, sheetName);
            JJG1162_2019_TestData testData = testDataBase as JJG1162_2019_TestData;
            if (testData != null)
            {
                list.Add(new NPOIValue(sheetName, 2, 2, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                list.Add(new NPOIValue(sheetName, 3, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 4, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                list.Add(new NPOIValue(sheetName, 5, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 6, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                list.Add(new NPOIValue(sheetName, 7, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));

                list.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                list.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                list.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
                list.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                list.Add(new NPOIValue(sheetName, 6, 6, GetCalItemSettingTxt(testData.TestItemOfDisplayRange)));
                list.Add(new NPOIValue(sheetName, 7, 6, GetCalItemSettingTxt(testData.TestItemOfDisplayResolution)));
                list.Add(new NPOIValue(sheetName, 8, 6, GetCalItemSettingTxt(testData.TestItemOfMeasurementReminder)));
                list.Add(new NPOIValue(sheetName, 9, 6, GetCalItemSettingTxt(testData.TestItemOfOverrangeReminder)));
                list.Add(new NPOIValue(sheetName, 10, 6, GetCalItemSettingTxt(testData.TestItemOfKeepMaximum)));
                list.Add(new NPOIValue(sheetName, 11, 6, GetCalItemSettingTxt(testData.TestItemOfMemoryFunction)));
                list.Add(new NPOIValue(sheetName, 12, 6, GetCalItemSettingTxt(testData.TestItemOfAutoStop)));
                list.Add(new NPOIValue(sheetName, 2, 8, testData.NoPassContent));
            }
            return list;
        }

        /// <summary>
        /// Lays out one 8-column band per set point, starting at column 5 + 8 * i. Each band holds
        /// a summary block from row 26 to row 41, then one block per round trip starting at row 62
        /// + 85 * j, with ascending readings in the band's first columns and descending readings
        /// four columns to the right. The loop also tracks which set point has the largest
        /// uncertainty value and writes that one into header rows 8 and 9 afterwards.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var list = base.GetData_TestDataInfo(testDataBase, sheetName);
            JJG1162_2019_TestData testData = testDataBase as JJG1162_2019_TestData;
            if (testData == null) return list;

            // -1 means no set point with an uncertainty has been seen yet. It stays -1 when none
            // has one, and the header uncertainty cells are then not written.
            int maxUncertaintyIndex = -1;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                MedicalElectronicThermometerSetPointDataFinalResult setPointData =
                    testData.TestItemOfIndicator.SetPointDatas[i] as MedicalElectronicThermometerSetPointDataFinalResult;
                if (setPointData == null)
                {
                    break;
                }

                // Example: the second set point (i = 1) uses column 13, so its summary values go
                // to column 13 and its units to column 14.
                int r = 31, c = 5 + 8 * i;
                // The unit heading at row 26, column 7 is shared by all set points, so only the
                // first one writes it.
                if (i == 0) list.Add(new NPOIValue(sheetName, r - 5, 7, setPointData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, r - 3, c, setPointData.CalibrationPoint.BindingSetPoint));
                list.Add(new NPOIValue(sheetName, r, c, setPointData.AverageString));

                list.Add(new NPOIValue(sheetName, r + 1, c, setPointData.ToleranceOfDifference.BindingString));
                list.Add(new NPOIValue(sheetName, r + 2, c, setPointData.DifferenceString));
                
                list.Add(new NPOIValue(sheetName, r + 3, c, setPointData.ToleranceOfMaxReadingError.BindingString));
                list.Add(new NPOIValue(sheetName, r + 4, c, setPointData.MaxReadingErrorStr));
                list.Add(new NPOIValue(sheetName, r + 5, c, setPointData.ToleranceOfHysteresisError.BindingString));
                list.Add(new NPOIValue(sheetName, r + 6, c, setPointData.HysteresisErrorStr));

                if (setPointData.Uncertainty != null)
                {
                    list.Add(new NPOIValue(sheetName, r + 7, c, setPointData.UncertaintyString));
                    list.Add(new NPOIValue(sheetName, r + 7, c + 1, setPointData.Uncertainty.Uncertainty.Unit));
                    list.Add(new NPOIValue(sheetName, r + 8, c, setPointData.Uncertainty.K));

                    // Row r + 9 holds a combined text of the form "U=" + uncertainty string + unit
                    // + " , k=" + coverage factor, built from the same values written separately
                    // in the two rows above.
                    list.Add(new NPOIValue(sheetName, r + 9, c,
                        "U=" + setPointData.UncertaintyString + setPointData.Uncertainty.Uncertainty.Unit.ToString() +
                        " , k=" + setPointData.Uncertainty.K.ToString()));

                    // Keeps the index of the largest uncertainty value. The strict less-than means
                    // a tie keeps the earlier set point, so for values 0.05, 0.08, 0.08 the index
                    // ends at 1. The stored index is only ever set for an entry whose Uncertainty
                    // was non-null, so the comparison reads an existing value.
                    if (maxUncertaintyIndex == -1)
                    {
                        maxUncertaintyIndex = i;
                    }
                    else if (testData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.Uncertainty.Value < setPointData.Uncertainty.Uncertainty.Value)
                    {
                        maxUncertaintyIndex = i;
                    }
                }

                
                // A null Passed leaves the verdict cell empty. Otherwise the localized pass or
                // not-pass text goes to row r + 10, which is row 41.
                if (setPointData.Passed != null)
                {
                    if((bool)setPointData.Passed) list.Add(new NPOIValue(sheetName, r + 10, c, LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS")));
                    else list.Add(new NPOIValue(sheetName, r + 10, c, LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                }
                    
                // Shifting one column right places each unit beside the value written above it.
                // The round-trip loop below resets c, so this shift does not carry into those
                // blocks.
                c++;
                list.Add(new NPOIValue(sheetName, r, c, setPointData.TemperatureSetPoint.Unit));

                list.Add(new NPOIValue(sheetName, r + 1, c, setPointData.MaxDifferenceUnitStr));
                list.Add(new NPOIValue(sheetName, r + 2, c, setPointData.MaxDifferenceUnitStr));
                list.Add(new NPOIValue(sheetName, r + 3, c, setPointData.TemperatureSetPoint.Unit));

                list.Add(new NPOIValue(sheetName, r + 4, c, setPointData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, r + 5, c, setPointData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, r + 6, c, setPointData.TemperatureSetPoint.Unit));
                // Each round trip gets its own block of 85 rows. The loop stops at the first entry
                // that is not the medical round-trip type, which leaves that round trip and any
                // later ones unwritten.
                for (int j = 0; j < setPointData.RoundTripSetPointData.Count; j++)
                {
                    MedicalElectronicThermometerRoundTripSetPointData roundTripSetPointData =
                        setPointData.RoundTripSetPointData[j] as MedicalElectronicThermometerRoundTripSetPointData;
                    if (roundTripSetPointData == null)
                    {
                        break;
                    }

                    // Example: j = 1 gives r = 147, with the calibration point heading at row 141
                    // and readings from row 147. The shared unit heading at r - 8 again comes only
                    // from the first set point.
                    r = 62 + 85 * j;
                    c = 5 + 8 * i;
                    if (i == 0) list.Add(new NPOIValue(sheetName, r - 8, 7, roundTripSetPointData.TemperatureSetPoint.Unit));
                    list.Add(new NPOIValue(sheetName, r - 6, c, roundTripSetPointData.CalibrationPoint.BindingSetPoint));
                    // Both directions share start row r. The descending block is offset by four
                    // columns, so its columns c + 4 to c + 6 sit beside the ascending block's c to
                    // c + 2.
                    GetData_TestDataSinglePointInfo(list, roundTripSetPointData.AscSetPointData, sheetName, r, c);
                    GetData_TestDataSinglePointInfo(list, roundTripSetPointData.DescSetPointData, sheetName, r, c + 4);

                    // Adding 47 to r lands on the row where GetData_TestDataSinglePointInfo starts
                    // its reference section. That method leaves rows r + 12, r + 14 and r + 15
                    // empty, so the round trip's maximum reading error, hysteresis tolerance and
                    // hysteresis error fill those gaps in the ascending block's columns.
                    r += 47;
                    list.Add(new NPOIValue(sheetName, 12 + r, c, roundTripSetPointData.MaxReadingErrorStr));
                    list.Add(new NPOIValue(sheetName, 12 + r, c + 2, roundTripSetPointData.TemperatureSetPoint.Unit));

                    list.Add(new NPOIValue(sheetName, 14 + r, c, roundTripSetPointData.ToleranceOfHysteresisError.BindingString));
                    list.Add(new NPOIValue(sheetName, 14 + r, c + 2, roundTripSetPointData.TemperatureSetPoint.Unit));

                    list.Add(new NPOIValue(sheetName, 15 + r, c, roundTripSetPointData.HysteresisErrorStr));
                    list.Add(new NPOIValue(sheetName, 15 + r, c + 2, roundTripSetPointData.TemperatureSetPoint.Unit));
                }
            }

            // The header shows only the largest uncertainty across set points, not one value per
            // point.
            if (maxUncertaintyIndex != -1)
            {
                list.Add(new NPOIValue(sheetName, 8, 2, testData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].UncertaintyString));
                list.Add(new NPOIValue(sheetName, 8, 3, testData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.Uncertainty.Unit));

                list.Add(new NPOIValue(sheetName, 9, 2, testData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.K));
            }
            return list;
        }

		/// <summary>
		/// Writes one direction of a round trip: UUT readings from startRow + 1 downward, reference
		/// readings from startRow + 25, and a reference and correction section 47 rows below
		/// startRow. It appends into data and returns that same list, so the caller's list is
		/// filled in place. Any set point that is not the medical type adds nothing.
		/// </summary>
		protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
		{
			MedicalElectronicThermometerSetPointData sP = sPBase as MedicalElectronicThermometerSetPointData;
			if (sP == null) return data;
			data.Add(new NPOIValue(sheetName, startRow, startColumn, sP.TemperatureSetPoint.Unit));
			// Readings go one per row below the unit cell, with averages at fixed rows +21 and
			// +45. That leaves room for 20 UUT readings and 20 reference readings before they
			// reach the average rows.
			for (int i = 0; i < sP.UUTData.Count; i++)
			{
				data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, sP.UUTData[i].BindingString));
			}
		
			data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sP.UUTAverageString));

			data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sP.TemperatureSetPoint.Unit));
			for (int i = 0; i < sP.RefData.Count; i++)
			{
				data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, sP.RefData[i].BindingString));
			}

			data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, sP.RefAverageString));

			// From here on the block is the reference section; for example, with startRow 62 it
			// spans rows 109 to 126.
			startRow += 47;
			// Reference may be null, in which case these device cells receive null values through
			// the ?. operator.
			data.Add(new NPOIValue(sheetName, startRow, startColumn, sP.Reference?.DeviceName));
			data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sP.NominalRefEValueString));
			data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, sP.NominalRefEValueUnitString));

			data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sP.RefDCValueString));
			// The coefficient unit is formed as "{nominal unit}/{temperature unit}" only when a
			// nominal reference value string exists; otherwise the cell gets an empty string.
			data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(sP.NominalRefEValueString)?string.Empty:string.Format("{0}/{1}",sP.NominalRefEValueUnitString, sP.TemperatureSetPoint.Unit)));
			data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sP.Reference?.TempSensorGraduation));
		    data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sP.Reference?.TempGrade));
			data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sP.Reference?.DeviceNo));
			data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sP.Reference?.CertNo));
			data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sP.Reference?.DueDate));			
			data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sP.RealTemperatureString));
			data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, sP.TemperatureSetPoint.Unit));
			data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, sP.RealTemperatureDeviationString));
			data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, sP.RealTemperatureCorrectionValueString));
			data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, sP.TemperatureSetPoint.Unit));
			data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, sP.ToleranceValue.BindingString));
			data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, sP.TemperatureSetPoint.Unit));
			data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, sP.Delta_tString));
			data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, sP.TemperatureSetPoint.Unit));
			data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, sP.Corrected_tString));
			data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, sP.TemperatureSetPoint.Unit));
			// The correction value depends on the reference type: a temperature gauge reference
			// uses RefCorrectionValue, and every other type uses ERefCorrectionValue.
			data.Add(new NPOIValue(sheetName, startRow + 16, startColumn, sP.ReferenceType == TSetPointReferenceType.TemperatureGauge ? sP.RefCorrectionValue: sP.ERefCorrectionValue));
			data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, sP.RefDataUnitString));
			// Start, finish and elapsed time are nullable, so a missing one writes null through
			// ?.ToString().
			data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, sP.StartTestDate?.ToString()));
			data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 1, sP.FinishTestDate?.ToString()));
			data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, sP.TestElapsedTime?.ToString()));
			return data;
		}

		/// <summary>
		/// Adds cover-page results for the as-left or as-found data chosen by isAsLeft, when that
		/// data is JJG1162_2019_TestData. The indicator and repeatability errors are added in that
		/// case, and the hysteresis error only when the test is round-trip.
		/// </summary>
		protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            var result = base.GetCoverResultInfo(isAsLeft);
            JJG1162_2019_TestData testData = GetTestData(isAsLeft) as JJG1162_2019_TestData;
            if (testData != null)
            {
                result.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR,
                    GetStrValue(testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr, testData), isAsLeft));
                if (testData.IsRoundTrip)
                {
                    result.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR,
                       GetStrValue(testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, testData), isAsLeft));
                }
                result.AddRange(GetCoverParamResult(CoverResultItem.REPEATABILITY_ERROR,
                    GetStrValue(testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, testData), isAsLeft));
            }
            return result;
        }

        /// <summary>
        /// Appends the first set point's unit to a non-empty result, so "0.1" becomes "0.1"
        /// followed by that unit's text. An empty or null value yields "" with no unit. When there
        /// are no set points, or the first one is not a final-result set point, the value comes
        /// back without a unit.
        /// </summary>
        private string GetStrValue(string value, JJG1162_2019_TestData testData)
        {
            if (string.IsNullOrEmpty(value))
                return "";
            var item = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault() as MedicalElectronicThermometerSetPointDataFinalResult;
            if (item != null)
            {
                return value + item.TemperatureSetPoint.Unit.ToString();
            }
            return value;
        }
    }
}
