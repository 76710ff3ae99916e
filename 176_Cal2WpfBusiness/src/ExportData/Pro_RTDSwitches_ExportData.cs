/*
 * Turns one calibration record of an RTD switch gauge into a list of NPOIValue entries, each
 * naming a sheet, a cell and a value for the certificate template. GetUUTInfo_IndexInfoWithChanged
 * fills the info sheet and stores the unit's display text in the static DataUnit. GetData1 and
 * GetData2 append that text to their error and tolerance cells, so it should run before them or
 * those cells carry no unit. GetData1 reads the as-found data into Data1SheetName and GetData2
 * reads the as-left data into Data2SheetName, with the same steps. Each writes one row per set
 * point, a block of cells per cycle, and a dead-band deviation taken against the profile point at
 * the same index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Collections.ObjectModel;
using Cal2.Util;



namespace Cal2.Wpf.Business.ExportData
{
	public class Pro_RTDSwitches_ExportData:ProcessExportDataBase
	{
		/// <summary>
		/// Passed with the cycle index to GetTemplateLocationStr for every per-cycle cell in
		/// columns G to L, and with index 0 for columns C to F. Both data methods use this one
		/// shared value.
		/// </summary>
		public static int OneCycleWidthInExcel = 11;
		/// <summary>
		/// Row of the first set point. The set point at index i lands on row 6 + i, so index 2 goes
		/// to row 8. Profile point i uses the same offset, so point i and set point i share a row.
		/// </summary>
		public static int FirstDataRow = 6;
		/// <summary>
		/// Static, so it is shared by every instance. It stays empty until
		/// GetUUTInfo_IndexInfoWithChanged assigns it, and keeps the last record's unit after that.
		/// </summary>
		public static string DataUnit = string.Empty;

		public override IEnumerable<NPOIValue> GetUUTInfo_IndexInfoWithChanged()
		{
			List<NPOIValue> npoivalues = new List<NPOIValue>();
			// The as cast gives null if UUTInfo is another type, and the next line would then
			// throw.
			RTDSwitchesGaugeInfo uutInfo = CalRecord.UUTInfo as RTDSwitchesGaugeInfo;
			DataUnit = uutInfo.UnitSelected.Display;
			
			// The same five values are written twice in column D: rows 12 to 20, and again rows 36
			// to 44.
			npoivalues.Add(new NPOIValue(InfoSheetName, "D,12", uutInfo.RTDSignalTypeSeleted));
			npoivalues.Add(new NPOIValue(InfoSheetName, "D,14", uutInfo.UpValue));
			npoivalues.Add(new NPOIValue(InfoSheetName, "D,16", uutInfo.DownValue));
			npoivalues.Add(new NPOIValue(InfoSheetName, "D,18", uutInfo.UnitSelected));
			// Builds the range label. With DownValue 0 and UpValue 100 it gives "(0~100)" followed
			// by the unit's ToString text.
			npoivalues.Add(new NPOIValue(InfoSheetName, "D,20", "(" + uutInfo.DownValue.ToString() + "~" + uutInfo.UpValue.ToString() + ")" + uutInfo.UnitSelected.ToString()));
	
			npoivalues.Add(new NPOIValue(InfoSheetName, "D,36", uutInfo.RTDSignalTypeSeleted));
			npoivalues.Add(new NPOIValue(InfoSheetName, "D,38", uutInfo.UpValue));
			npoivalues.Add(new NPOIValue(InfoSheetName, "D,40", uutInfo.DownValue));
			npoivalues.Add(new NPOIValue(InfoSheetName, "D,42", uutInfo.UnitSelected));
			npoivalues.Add(new NPOIValue(InfoSheetName, "D,44", "(" + uutInfo.DownValue.ToString() + "~" + uutInfo.UpValue.ToString() + ")" + uutInfo.UnitSelected.ToString()));

			
			return npoivalues;
		}

		#region IRecordExportData 成员

		public override IEnumerable<NPOIValue> GetData1()
		{
			List<NPOIValue> npoivalues = new List<NPOIValue>();
			// If AsFoundData is not this test-data type, testData is null and an empty list is
			// returned.
			Process_RTD_Switches_TestData testData = CalRecord.AsFoundData as Process_RTD_Switches_TestData;
			// The profile comes from CalRecord.TestData, not from AsFoundData, so GetData1 and
			// GetData2 both work against the same profile. If the cast fails, Points stays an
			// empty collection, which skips the K cells and columns C to F.
			RTDSwitchesCalibrationProfile profile = CalRecord.TestData.Profile.Clone()
				as RTDSwitchesCalibrationProfile;

			ObservableCollection<CalibrationPointInfo> Points = new ObservableCollection<CalibrationPointInfo>();
			if (profile != null)
			{
				Points = profile.Points;
			}
			
			if (testData != null)
			{
				ObservableCollection<RTDSwitches_SetPointData> data = testData.SourceProcessData;

//标准

				npoivalues.Add(new NPOIValue(Data1SheetName, "B," + 38.ToString(), testData.ToleranceOfBaseStr));
				npoivalues.Add(new NPOIValue(Data1SheetName, "B," + 42.ToString(), testData.MaxReadingErrorStr + DataUnit));
				// With ToleranceOfBase 0.5 and DataUnit "°C", the cell reads "±0.5°C".
				npoivalues.Add(new NPOIValue(Data1SheetName, "B," + 44.ToString(), "±" + testData.ToleranceOfBase.ToString() + DataUnit));

//数据
				npoivalues.Add(new NPOIValue(Data2SheetName, "B," + 38.ToString(), testData.ToleranceOfBaseStr));
				// GetData2 writes these same three Data2 cells again from the as-left record, so
				// the list holds two entries for each.
				npoivalues.Add(new NPOIValue(Data2SheetName, "B," + 42.ToString(), testData.MaxReadingErrorStr + DataUnit));
				npoivalues.Add(new NPOIValue(Data2SheetName, "B," + 44.ToString(), "±" + testData.ToleranceOfBase.ToString() + DataUnit));

				if (data != null
					&& data.Count > 0)
				{
					// Each set point owns one row, and its sequence number and set point go in
					// columns A and B.
					for (int index = 0; index < data.Count; index++)
					{
						RTDSwitches_SetPointData setPoint = data[index];
						npoivalues.Add(new NPOIValue(Data1SheetName, "A," + (FirstDataRow + index).ToString(), setPoint.SequenceNumber));
						npoivalues.Add(new NPOIValue(Data1SheetName, "B," + (FirstDataRow + index).ToString(), setPoint.SetPoint));

						//测量标准
						if (setPoint.SetPointDataList.Count > 0)
						{ 
							// Each cycle jndex gets its own G to L block on the set point's row,
							// located by jndex and OneCycleWidthInExcel.
							for (int jndex = 0; jndex < setPoint.SetPointDataList.Count; jndex++)
							{
								RTDSwitches_SingleCyclePointData singleData = setPoint.SetPointDataList[jndex];
							
								npoivalues.Add(new NPOIValue(Data1SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, jndex, FirstDataRow + index),
										singleData.SetValueStr));
								npoivalues.Add(new NPOIValue(Data1SheetName, 
										ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, jndex, FirstDataRow + index),
										singleData.ResetValueStr));
								npoivalues.Add(new NPOIValue(Data1SheetName, 
										ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, jndex, FirstDataRow + index),
										singleData.SetPointErrorStr));
								npoivalues.Add(new NPOIValue(Data1SheetName, 
										ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, jndex, FirstDataRow + index),
										singleData.SetResetDiffValueStr));

								// A K cell is written only when the profile has a point at the set
								// point's index. Set points beyond Points.Count get no deviation.
								if (Points != null
									&& Points.Count > index)
								{
									List<double> dev = new List<double>();
									// The cast gives null for a point of another type, and reading
									// DeadBandMin would then throw.
									dev.Add(Math.Abs(singleData.SetPointError - (Points[index] as Pro_SwitchCalibrationPointInfo).DeadBandMin));
									dev.Add(Math.Abs(singleData.SetPointError - (Points[index] as Pro_SwitchCalibrationPointInfo).DeadBandMax));
									
									// Takes the larger distance from the cycle's SetPointError to
									// either dead-band limit. With error 0.3, min -0.5 and max
									// 0.5, the distances are 0.8 and 0.2, so 0.8 is kept.
									double tempErr = dev.Max();

									// Rounds through the string form to the as-found record's
									// ReferenceDecimalDigits.
									string toInseredStr = DecimalDigitsRound.Round(tempErr.ToString(), CalRecord.AsFoundData.ReferenceDecimalDigits);

									npoivalues.Add(new NPOIValue(Data1SheetName, 
										ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, jndex, FirstDataRow + index),
										toInseredStr));
								}

								// The verdict comes from the whole set point's Passed, so every
								// cycle on the row repeats it. A null Passed counts as "不合格".
								npoivalues.Add(new NPOIValue(Data1SheetName, 
										ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, jndex, FirstDataRow + index),
										setPoint.Passed.GetValueOrDefault() ? "合格" : "不合格" ));

							}
						}
					}
				}

				// This runs whether or not any set point data exists. It writes each profile
				// point's type, switch state and dead-band limits once per row, at cycle index 0.
				if (Points != null
					&& Points.Count > 0)
				{
					for (int index = 0; index < Points.Count; index++)
					{
						npoivalues.Add(new NPOIValue(Data1SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, 0, FirstDataRow + index),
										(Points[index] as Pro_SwitchCalibrationPointInfo).Type));
						npoivalues.Add(new NPOIValue(Data1SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, 0, FirstDataRow + index),
										(Points[index] as Pro_SwitchCalibrationPointInfo).SwitchState));
						npoivalues.Add(new NPOIValue(Data1SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, 0, FirstDataRow + index),
										(Points[index] as Pro_SwitchCalibrationPointInfo).DeadBandMin));
						npoivalues.Add(new NPOIValue(Data1SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, 0, FirstDataRow + index),
										(Points[index] as Pro_SwitchCalibrationPointInfo).DeadBandMax));
					}

				}

			}
			
	


			return npoivalues;
		}

		public override IEnumerable<NPOIValue> GetData2()
		{
			List<NPOIValue> npoivalues = new List<NPOIValue>();

			// As-left data. A failed cast again leaves the list empty.
			Process_RTD_Switches_TestData testData = CalRecord.AsLeftData as Process_RTD_Switches_TestData;
			RTDSwitchesCalibrationProfile profile = CalRecord.TestData.Profile.Clone()
					as RTDSwitchesCalibrationProfile;

			ObservableCollection<CalibrationPointInfo> Points = new ObservableCollection<CalibrationPointInfo>();
			if (profile != null)
			{
				Points = profile.Points;
			}

			if (testData != null)
			{
				ObservableCollection<RTDSwitches_SetPointData> data = testData.SourceProcessData;

//数据
				npoivalues.Add(new NPOIValue(Data2SheetName, "B," + 38.ToString(), testData.ToleranceOfBaseStr));
				// The error and tolerance strings take DataUnit the same way as GetData1 does.
				npoivalues.Add(new NPOIValue(Data2SheetName, "B," + 42.ToString(), testData.MaxReadingErrorStr + DataUnit));
				npoivalues.Add(new NPOIValue(Data2SheetName, "B," + 44.ToString(), "±" + testData.ToleranceOfBase.ToString() + DataUnit));

				if (data != null
					&& data.Count > 0)
				{
					for (int index = 0; index < data.Count; index++)
					{
						RTDSwitches_SetPointData setPoint = data[index];
						npoivalues.Add(new NPOIValue(Data2SheetName, "A," + (FirstDataRow + index).ToString(), setPoint.SequenceNumber));
						npoivalues.Add(new NPOIValue(Data2SheetName, "B," + (FirstDataRow + index).ToString(), setPoint.SetPoint));

						//测量标准
						if (setPoint.SetPointDataList.Count > 0)
						{
							for (int jndex = 0; jndex < setPoint.SetPointDataList.Count; jndex++)
							{
								RTDSwitches_SingleCyclePointData singleData = setPoint.SetPointDataList[jndex];

								npoivalues.Add(new NPOIValue(Data2SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, jndex, FirstDataRow + index),
										singleData.SetValueStr));
								npoivalues.Add(new NPOIValue(Data2SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, jndex, FirstDataRow + index),
										singleData.ResetValueStr));
								npoivalues.Add(new NPOIValue(Data2SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, jndex, FirstDataRow + index),
										singleData.SetPointErrorStr));
								npoivalues.Add(new NPOIValue(Data2SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, jndex, FirstDataRow + index),
										singleData.SetResetDiffValueStr));
								
								// Deviation is computed as in GetData1: the larger of
								// |SetPointError − DeadBandMin| and |SetPointError − DeadBandMax|,
								// for the profile point sharing the set point's index.
								if (Points != null
									&& Points.Count > index)
								{
									List<double> dev = new List<double>();
									dev.Add(Math.Abs(singleData.SetPointError - (Points[index] as Pro_SwitchCalibrationPointInfo).DeadBandMin));
									dev.Add(Math.Abs(singleData.SetPointError - (Points[index] as Pro_SwitchCalibrationPointInfo).DeadBandMax));
									
									double tempErr = dev.Max();

									// Rounding uses the as-left record's ReferenceDecimalDigits,
									// which may differ from the as-found digit count.
									string toInseredStr = DecimalDigitsRound.Round(tempErr.ToString(), CalRecord.AsLeftData.ReferenceDecimalDigits);

									npoivalues.Add(new NPOIValue(Data2SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, jndex, FirstDataRow + index),
										toInseredStr));
								}

								// Verdict per row again comes from setPoint.Passed, and a missing
								// value prints as "不合格".
								npoivalues.Add(new NPOIValue(Data2SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, jndex, FirstDataRow + index),
										setPoint.Passed.GetValueOrDefault() ? "合格" : "不合格"));

							}
						}
					}
				}
				
				if (Points != null
					&& Points.Count > 0)
				{
					// Profile columns C to F are filled for every point in Points, even rows with
					// no as-left set point.
					for (int index = 0; index < Points.Count; index++)
					{
						npoivalues.Add(new NPOIValue(Data2SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, 0, FirstDataRow + index),
										(Points[index] as Pro_SwitchCalibrationPointInfo).Type));
						npoivalues.Add(new NPOIValue(Data2SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, 0, FirstDataRow + index),
										(Points[index] as Pro_SwitchCalibrationPointInfo).SwitchState));
						npoivalues.Add(new NPOIValue(Data2SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, 0, FirstDataRow + index),
										(Points[index] as Pro_SwitchCalibrationPointInfo).DeadBandMin));
						npoivalues.Add(new NPOIValue(Data2SheetName,
										ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, 0, FirstDataRow + index),
										(Points[index] as Pro_SwitchCalibrationPointInfo).DeadBandMax));
					}

				}
			}

			// Entries stay in the order they were added, and the caller receives the list as an
			// IEnumerable.
			return npoivalues;
		}




		#endregion
	}
}
