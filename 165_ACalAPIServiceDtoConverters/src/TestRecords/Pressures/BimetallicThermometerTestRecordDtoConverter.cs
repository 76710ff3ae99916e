/*
 * Converts bimetallic thermometer calibration data between the domain calibration record and the
 * report DTOs, in both directions. The first ConvertTestDatas walks the record's as-found and
 * as-left data and rebuilds each as a report test data object: decimal digits, profile, checked
 * test items, and nested indicator and switch set points. It then runs report.Calculate. The
 * second ConvertTestDatas goes the other way. It builds fresh domain test data from the report's
 * device info and each DTO's profile, copies values into the set points that object already holds
 * by matching index, and stores the result in the record's as-found or as-left slot before
 * calculating it. Both directions rely on shared conversion helpers from
 * TemperatureTestRecordDtoConverter.
 */
using System.Collections.Generic;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Selbera.ACal.Dto.Reports.TestItem;
using Selbera.ACal.Dto.Data;
using Cal2.Util;
using Selbera.ACal.Dto.Profiles;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
	/// <summary>
	/// Tagged with the JJF1908-2021 bimetallic thermometer specification type so this converter is
	/// tied to that test specification.
	/// </summary>
	[TestRecordConvert(TestSpecificationType.BimetallicThermometer_JJF1908_2021)]
    public class BimetallicThermometerTestRecordDtoConverter : TemperatureTestRecordDtoConverter
    {
        /// <summary>
        /// Domain-to-DTO direction: replaces report.TestDataList with a new list and appends one
        /// DTO per converted data object, as-found first and then as-left.
        /// </summary>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();

            // Fixed order: as-found, then as-left; either entry may be null.
            var testdatas = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>() { 
                acalRecord.AsFoundData, 
                acalRecord.AsLeftData 
            };

            var uutConverter = DtoConverters.Instruments.UUTDtoConverter.CreateConverter(210020);
            
            // The explicit cast in foreach throws InvalidCastException if a non-null entry is not
            // JJF1908_2021_TestData, while null entries pass the cast and are handled below.
            foreach (JJF1908_2021_TestData data in testdatas)
            {
                if (data == null)
                {
                    // A null entry ends the loop rather than skipping to the next entry.
                    break;
                }

                var dtodata = new BimetalThermometerTestData_JJF1908_2021();
                var uutinfo = data.UUTInfo as BimetalThermometerInfo;
                dtodata.ID = data.ID;
                dtodata.UUTDecimals = data.UUTDecimalDigits;
                dtodata.UUTDecimals_T = data.UUTDecimalDigits_T;
                // Reference decimal digits are read from the ascending half of the first round
                // trip of the first indicator set point; the catch handles an empty list, a null
                // step, or a null indicator item.
                try
                {
                    // The ?. operators do not guard the [0] indexers, so an empty list throws
                    // ArgumentOutOfRangeException, and a null AscSetPointData leaves refdata null,
                    // which makes the next line throw.
                    var refdata = data.TestItemOfIndicator.SetPointDatas[0]?.RoundTripSetPointData[0]?.AscSetPointData;
                    dtodata.RefDecimals = refdata.ReferenceDecimalDigits;
                    dtodata.RefDecimals_T = refdata.ReferenceDecimalDigits_T;
                }
                catch
                {
                    // Fallback digits used whenever the lookup above throws for any reason.
                    dtodata.RefDecimals = 4;
                    dtodata.RefDecimals_T = 3;
                }

                if (data.DataType == TestDataType.AsFound)
                {
                    dtodata.IsAsLeftData = false;
                }
                else
                {
                    dtodata.IsAsLeftData = true;
                }

                // Written on the shared report header on every pass, so with both data objects
                // present the as-left profile is the one that remains.
                report.DUTInfo.TestProfile = uutConverter.ConvertProfile(data.UUTInfo.DUTProfile);
                dtodata.Profile = ConvertToTemperatureCalibrationProfile(data.Profile);
                // Optional test items are copied only when IsCheck is set; otherwise the DTO
                // property keeps whatever the new DTO object gave it.
                if (data.TestItemOfAppearanceCheck.IsCheck)
                {
                    dtodata.TestItemOfAppearanceCheck = ConvertToDtoTestResultItemWithBool(data.TestItemOfAppearanceCheck);
                }

                if (data.TestItemOfInsulationResistance.IsCheck)
                {
                    // Passes a fixed numeric argument of 21 and the unit string MΩ to the shared
                    // value converter.
                    dtodata.TestItemOfInsulationResistance = ConvertToDtoTestResultItemWithValue(data.TestItemOfInsulationResistance,21,"MΩ");
                }

                // Angular adjustment is optional on the domain side, so it is null-checked before
                // IsCheck is read.
                if (data.TestItemOfAngularAdjustmentError != null)
                {
                    if (data.TestItemOfAngularAdjustmentError.IsCheck)
                    {
                        dtodata.TestItemOfAngularAdjustmentError = new Selbera.ACal.Dto.Reports.Temperatures.JJF1908_2021_AngularAdjustmentTestDataItem()
                        {
                            IsCheck = true,
                            //指针位置
                            StandardValue = data.TestItemOfAngularAdjustmentError.StandardValue,
                            //	判定公差,
                            DeviationValue = data.TestItemOfAngularAdjustmentError.DeviationValue,
                            Value = data.TestItemOfAngularAdjustmentError.Value,
                            Note = data.TestItemOfAngularAdjustmentError.Note,
                            TestItemStatus = TestItemStateConvert(data.TestItemOfAngularAdjustmentError.TestItemStatus)
                        };
                    }
                }
                // The reading error item is converted whenever the indicator item exists, while
                // hysteresis and data difference are converted only when checked.
                if (data.TestItemOfIndicator != null)
                {
                    dtodata.TestItemOfIndicator = new Selbera.ACal.Dto.Reports.Temperatures.JJF1908_2021_IndicatorTestDataItem()
                    {
                        SetPointDatas = new List<Selbera.ACal.Dto.Reports.Temperatures.BimetalThermometerSetPointDataFinalResult>()
                    };
                    dtodata.TestItemOfIndicator.TestItemOfReadingError = ConvertToDtoTestResultItemWithError(data.TestItemOfIndicator.TestItemOfReadingError);
                    if (data.TestItemOfIndicator.TestItemOfHysteresisError.IsCheck)
                    {
                        dtodata.TestItemOfIndicator.TestItemOfHysteresisError = ConvertToDtoTestResultItemWithError(data.TestItemOfIndicator.TestItemOfHysteresisError);
                    }
                    if (data.TestItemOfIndicator.TestItemOfDataDifference.IsCheck)
                    {
                        dtodata.TestItemOfIndicator.TestItemOfDataDifference = ConvertToDtoTestResultItemWithError(data.TestItemOfIndicator.TestItemOfDataDifference);
                    }
                    // Rebuilds the set point tree with the same shape: for each set point, a list
                    // of round trips, each with optional ascending and descending halves.
                    foreach (Cal2.DomainModel.Calibration.SetPointData.Temperatures.BimetalThermometerSetPointDataFinalResult setpointData in data.TestItemOfIndicator.SetPointDatas)
                    {
                        // Null set points, or set points without a round-trip list, are dropped,
                        // so DTO indices can drift from domain indices when any are skipped.
                        if (setpointData == null || setpointData.RoundTripSetPointData == null)
                        {
                            continue;
                        }
                        var newReportSetPointData = new Selbera.ACal.Dto.Reports.Temperatures.BimetalThermometerSetPointDataFinalResult()
                        {
                            SetPoint = setpointData.SetPoint,
                            RoundTripSetPointData = new List<Selbera.ACal.Dto.Reports.Temperatures.BimetalThermometerRoundTripSetPointData>()
                        };

                        foreach (Cal2.DomainModel.Calibration.SetPointData.Temperatures.BimetalThermometerRoundTripSetPointData roundTripSetPointdata in setpointData.RoundTripSetPointData)
                        {
                            // Null round trips are skipped; a round trip whose halves are missing
                            // or of another type is still added with null halves.
                            if (roundTripSetPointdata == null)
                            {
                                continue;
                            }
                            var newRoundTripSetPointdata = new Selbera.ACal.Dto.Reports.Temperatures.BimetalThermometerRoundTripSetPointData();
                            if (roundTripSetPointdata.AscSetPointData != null)
                            {
                                // The as-cast filters out halves that are not
                                // BimetalThermometerSetPointData, leaving that DTO half null.
                                var setData = roundTripSetPointdata.AscSetPointData as Cal2.DomainModel.Calibration.SetPointData.Temperatures.BimetalThermometerSetPointData;
                                if (setData != null)
                                {
                                    var calSetpointData = new Selbera.ACal.Dto.Reports.Temperatures.BimetalThermometerSetPointData();
                                    ConvertToDtoTemperatureIndicatorSetPointDataBase(calSetpointData, setData);
                                    newRoundTripSetPointdata.AscSetPointData = calSetpointData;
                                }
                            }
                            if (roundTripSetPointdata.DescSetPointData != null)
                            {
                                var setData = roundTripSetPointdata.DescSetPointData as Cal2.DomainModel.Calibration.SetPointData.Temperatures.BimetalThermometerSetPointData;
                                if (setData != null)
                                {
                                    var calSetpointData = new Selbera.ACal.Dto.Reports.Temperatures.BimetalThermometerSetPointData();
                                    ConvertToDtoTemperatureIndicatorSetPointDataBase(calSetpointData, setData);
                                    newRoundTripSetPointdata.DescSetPointData = calSetpointData;
                                }
                            }

                            newReportSetPointData.RoundTripSetPointData.Add(newRoundTripSetPointdata);
                        }

                        dtodata.TestItemOfIndicator.SetPointDatas.Add(newReportSetPointData);
                    }
                }
                // Switch conversion mirrors the indicator: set point error always, differential
                // gap only when checked, and then each switch set point.
                if (data.TestItemOfSwitch != null)
                {
                    dtodata.TestItemOfSwitch = new Selbera.ACal.Dto.Reports.Temperatures.JJF1908_2021_SwitchTestDataItem()
                    {
                        SetPointDatas = new List<Selbera.ACal.Dto.Reports.Temperatures.BimetalThermometerSwitchSetPointData>()
                    };
                    dtodata.TestItemOfSwitch.TestItemOfSetPointError = ConvertToDtoTestResultItemWithError(data.TestItemOfSwitch.TestItemOfSetPointError);
                    if (data.TestItemOfSwitch.TestItemOfDifferentialGap.IsCheck)
                    {
                        dtodata.TestItemOfSwitch.TestItemOfDifferentialGap = ConvertToDtoTestResultItemWithError(data.TestItemOfSwitch.TestItemOfDifferentialGap);
                    }
                    // Each set point is cast to TemperatureSwitchSetPointDataBase and used without
                    // a null check, so a null element would throw at setPoint.SetPoint.
                    foreach (Cal2.DomainModel.Calibration.SetPointData.Temperatures.TemperatureSwitchSetPointDataBase setPoint in data.TestItemOfSwitch?.SetPointDatas)
                    {
                        var newReportSetPointData = new Selbera.ACal.Dto.Reports.Temperatures.BimetalThermometerSwitchSetPointData()
                        {
                            SetPoint = setPoint.SetPoint,
                            HighSwitchingValues = new List<double?>(),
                            LowSwitchingValues = new List<double?>(),
                            ToleranceOfDifferentialGap = new ToleranceValue()
                        };

                        // The shared helper fills the prepared DTO from the domain set point,
                        // including the empty switching-value lists and the tolerance object
                        // created just above.
                        ConvertToACalTemperatureSwitchSetPointDataBase(newReportSetPointData, setPoint);
                        dtodata.TestItemOfSwitch.SetPointDatas.Add(newReportSetPointData);
                    }
                }
                report.TestDataList.Add(dtodata);
            }
            // Runs once after all DTOs are in TestDataList, so the report-level calculation sees
            // both as-found and as-left entries.
            report.Calculate();
        }


		/// <summary>
		/// DTO-to-domain direction: for each DTO it creates new domain test data and writes it into
		/// the record, replacing whatever AsFoundData or AsLeftData held.
		/// </summary>
		public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
		{
			ACalAPIService.DtoConverters.Instruments.UUTDtoConverter uutConverter = DtoConverters.Instruments.UUTDtoConverter.CreateConverter(210020);
			// Device info is taken from the report header once and shared by every test data
			// object built below.
			UUTBaseInfo uutinfo = DtoConverters.Instruments.UUTDtoConverter.GetUUTInfo(report.DUTInfo);

			// The explicit cast throws if a non-null list element is of another DTO type; null
			// elements are skipped.
			foreach (Selbera.ACal.Dto.Reports.Temperatures.BimetalThermometerTestData_JJF1908_2021 dto in report.TestDataList)
			{
				if (dto == null)
				{
					continue;
				}

				CalibrationProfileBase profile = ConvertToTemperatureCalibrationProfile(dto.Profile);
				// The constructor builds the test items and their set point structure from the
				// device info, profile and calibration item list; the loops below fill that
				// structure by index rather than creating set points themselves.
				var temptestdata = new JJF1908_2021_TestData(uutinfo, profile, acalRecord.UUTConfiguration.CalibrationItemList);
				temptestdata.UpdateAllSetPointDataReferenceToTestData();
				temptestdata.ID = dto.ID;
				ConvertToACalTestResultItemWithBool(temptestdata.TestItemOfAppearanceCheck, dto.TestItemOfAppearanceCheck);

				ConvertToACalTestResultItemWithValue(temptestdata.TestItemOfInsulationResistance, dto.TestItemOfInsulationResistance);

				if (dto.TestItemOfAngularAdjustmentError != null)
				{
					// The unit comes from the device's measure range when the info is a
					// TemperatureUUTInfo, and is null otherwise.
					temptestdata.TestItemOfAngularAdjustmentError = new Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.JJF1908_2021_AngularAdjustmentTestDataItem("AngularAdjustmentError"
						, ((uutinfo as TemperatureUUTInfo)?.MeasureRange)?.Unit.ToString()
						, 0
						, temptestdata.AngularAdjustmentErrorJudgeMethod)
					{
						IsCheck = dto.TestItemOfAngularAdjustmentError.IsCheck,
						DeviationValue = dto.TestItemOfAngularAdjustmentError.DeviationValue.ToDoubleOrNaN(),
						DeviationValueString = DecimalDigitsRound.Round(dto.TestItemOfAngularAdjustmentError.DeviationValue.ToDoubleOrNaN(), temptestdata.UUTDecimalDigits_T),
						StandardValue = dto.TestItemOfAngularAdjustmentError.StandardValue.ToDoubleOrNaN(),
						StandardValueString = DecimalDigitsRound.Round(dto.TestItemOfAngularAdjustmentError.StandardValue.ToDoubleOrNaN(), temptestdata.UUTDecimalDigits_T),
						Note = dto.TestItemOfAngularAdjustmentError.Note
					};
					// Initialize is called after the item is built, with a calibration item marked
					// JoinCalibration and its resource name.
					temptestdata.TestItemOfAngularAdjustmentError.Initialize(new CalibrationItem() { ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ANGULARADJUSTMENTERROR", SelectedStatus = CalibrationItemConfig.JoinCalibration });
				}

				if (dto.TestItemOfIndicator != null)
				{
					// Assumes the constructed indicator has at least as many set points and round
					// trips, in the same order, as the DTO. For example, three DTO set points
					// against two built ones throw at i = 2, and a failed cast leaves testdatasps
					// null, which throws at the inner loop.
					for (int i = 0; i < dto.TestItemOfIndicator.SetPointDatas.Count; i++)
					{
						var testdatasps = temptestdata.TestItemOfIndicator?.SetPointDatas[i] as Cal2.DomainModel.Calibration.SetPointData.Temperatures.BimetalThermometerSetPointDataFinalResult;


						Selbera.ACal.Dto.Reports.Temperatures.BimetalThermometerSetPointDataFinalResult dtosps = dto.TestItemOfIndicator.SetPointDatas[i];

						//根据FinalResult 遍历循环
						for (int j = 0; j < dtosps.RoundTripSetPointData.Count; j++)

						{
							var testdatasetdata = testdatasps.RoundTripSetPointData[j] as Cal2.DomainModel.Calibration.SetPointData.Temperatures.BimetalThermometerRoundTripSetPointData;
							var dtosetdata = dtosps.RoundTripSetPointData[j];

							// When the DTO has an ascending half and the built data does too, the
							// DTO's reference digits are written to that half, its values are
							// copied, and its reference devices are updated. When the DTO half is
							// null, the built half is removed.
							if (dtosetdata.AscSetPointData != null)   //如果RoundTrip有正程
							{
								if (testdatasetdata.AscSetPointData != null)  //如果testdata正程不为空
								{
									testdatasetdata.AscSetPointData.ReferenceDecimalDigits = dto.RefDecimals;
									testdatasetdata.AscSetPointData.ReferenceDecimalDigits_T = dto.RefDecimals_T;

									ConvertToACalTemperatureIndicatorSetPointDataBase(dtosetdata.AscSetPointData, testdatasetdata.AscSetPointData);

									UpdateSetPointRefDevices(testdatasetdata.AscSetPointData, temptestdata);
								}
							}
							else
							{
								testdatasetdata.AscSetPointData = null;
							}
							// Same handling for the descending half, using the same header-level
							// reference digits.
							if (dtosetdata.DescSetPointData != null)   //如果RoundTrip有反程
							{
								if (testdatasetdata.DescSetPointData != null)  //如果testdata反程不为空
								{
									testdatasetdata.DescSetPointData.ReferenceDecimalDigits = dto.RefDecimals;
									testdatasetdata.DescSetPointData.ReferenceDecimalDigits_T = dto.RefDecimals_T;
									ConvertToACalTemperatureIndicatorSetPointDataBase(dtosetdata.DescSetPointData, testdatasetdata.DescSetPointData);

									UpdateSetPointRefDevices(testdatasetdata.DescSetPointData, temptestdata);
								}
							}
							else
							{
								testdatasetdata.DescSetPointData = null;
							}




						}

					}
				}
				if (dto.TestItemOfSwitch != null)
				{
					// Switch set points are matched by index against the constructed switch item,
					// with the same count and order assumption as the indicator loop.
					for (int i = 0; i < dto.TestItemOfSwitch.SetPointDatas.Count; i++)
					{
						var testdatasps = temptestdata.TestItemOfSwitch?.SetPointDatas[i] as Cal2.DomainModel.Calibration.SetPointData.Temperatures.BimetalThermometerSwitchSetPointData;

						Selbera.ACal.Dto.Reports.Temperatures.BimetalThermometerSwitchSetPointData dtosps = dto.TestItemOfSwitch.SetPointDatas[i];

						// The DTO set point and the domain set point at the same index are passed
						// to the shared switch helper, and then the reference devices are
						// refreshed for that domain set point.
						ConvertToDtoTemperatureSwitchSetPointDataBase(dtosps, testdatasps);
						UpdateSetPointRefDevices(testdatasps, temptestdata);
					}
				}

				// IsAsLeftData picks the target slot. A later DTO with the same flag replaces the
				// earlier one, and Calculate runs on each object as soon as it is stored.
				if (dto.IsAsLeftData)
				{
					temptestdata.DataType = TestDataType.AsLeft;
					acalRecord.AsLeftData = temptestdata;
					acalRecord.AsLeftData.Calculate();
				}
				else
				{
					temptestdata.DataType = TestDataType.AsFound;
					acalRecord.AsFoundData = temptestdata;
					acalRecord.AsFoundData.Calculate();
				}
			}

		}
	}
}
