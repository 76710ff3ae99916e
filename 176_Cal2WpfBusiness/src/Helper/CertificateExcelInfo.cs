/*
 * Gathers what brief report and certificate Excel exports need, and writes tabular data into Excel
 * templates. CertificateExcelInfo bundles a calibration record, its certificate, the export data
 * object chosen by the template configuration, and the signature image paths of approver, auditor
 * and verifier. ExportReportHelper is a base class: InitializeReport must run first to load the
 * template into Report. SetCellValue then fills a data sheet using positions read from a config
 * sheet, repeating the template block and spreading it across several sheets when the rows exceed
 * the .xls limit. The column-location helpers map report values to column indexes taken from that
 * config sheet.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.Business.ExportData;
using Cal2.Wpf.ModuleBase.Localization;
using CalroLix;
using Cal2.SpreadSheet.Compatible.NPOI.SS.Util;
using Cal2.SpreadSheet.Utils;
using NPOI.HSSF.UserModel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess;
using Cal2.SpreadSheet.CertificateTemplate;

namespace Cal2.Wpf.Business.Helper
{
	/// <summary>
	/// 将导出证书数据用到的字段都封装在这里面
	/// 目前主要是给BriefReport导出使用，方便以后的扩展使用
	/// </summary>
	public class CertificateExcelInfo
	{
		public CertificateExcelInfo() { }

		public CertificateExcelInfo(CalibrationRecord record)
		{
			this.Record = record;
			this.Certificate = CertificateFileHelper.CreateCertificate(record);
			this.ExportType = SheetType.Record;
			this.InitializeExportParams();
		}

		public CertificateExcelInfo(CalibrationRecord record,SheetType exportType)
		{
			this.Record = record;
			this.Certificate = CertificateFileHelper.CreateCertificate(record);
			this.ExportType = exportType;
			this.InitializeExportParams();
		}

		public CertificateExcelInfo(Certificate certificate)
		{
			this.Certificate = certificate;
			this.Record = certificate.CalRecord;
			this.ExportType = SheetType.Certificate;
			InitializeExportParams();
		}

		/// <summary>
		/// Unlike the record and certificate constructors, this one and the LabDevice one skip
		/// InitializeExportParams, so ExportData, DataValues and the signature paths stay unset.
		/// </summary>
		public CertificateExcelInfo(UUTBaseInfo dutInfo)
		{
			this.Record = new CalibrationRecord() { UUTInfo = dutInfo };
			this.Certificate = null;
			this.ExportType = SheetType.Record;
		}

		public CertificateExcelInfo(LabDevice labDevice)
		{
			this.Record = new CalibrationRecord()
			{
				CalibrationInfo = new CalibrationInfo()
				{
					CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<LabDevice>() { labDevice }
				}
			};
			this.Certificate = null;
			this.ExportType = SheetType.Record;
		}

		public Certificate Certificate { get; set; }

		public CalibrationRecord Record { get; set; }

		public ExportDataBase ExportData { get; set; }

		public SheetType ExportType { get; set; }

		public List<NPOIValue> DataValues { get; set; }

		public Dictionary<object, object> DataValuesDictionary { get; set; }

		public int SequenceNumber { get; set; }

		public class SheetInfo
		{
			public string SourceSheetName { get; set; }

			public string TargetSheetName { get; set; }
		}

		public List<SheetInfo> SheetInfos { get; set; }

		#region EPA
		/// <summary>
		/// 导出证书的Excel模板文件的路径
		/// </summary>
		public string TemplateFilePath { get; set; }

		/// <summary>
		/// 打开TemplateFilePath后，导出证书之前，
		/// 需要打开的Excel操作对象
		/// </summary>
		public ExcelBuilderAdapter TemplateExcel { get; set; }

		public string ApproverESFilePath { get; set; }
		public string AuditorESFilePath { get; set; }
		public string VerifierESFilePath { get; set; }
		public string ESealFilePath { get; set; }

		/// <summary>
		/// Needs a non-null Record, and a non-null Record.UUTConfiguration whenever Certificate is
		/// set.
		/// </summary>
		private void InitializeExportParams()
		{
			if (this.Certificate != null)
			{
				// The template config is turned into a class name that is looked up in the
				// Cal2.Wpf.Business.Base assembly; if no such type exists, ExportData stays null
				// and, through the null-conditional call, DataValues is null as well.
				var xmlConfig = PressureExportHelper.ConvertXMLConfigToExport(this.Record.UUTConfiguration.XlsTemplateConfigFile);
				Type t = Type.GetType(string.Format("Cal2.Wpf.Business.ExportData.{0}, {1}", xmlConfig, "Cal2.Wpf.Business.Base"));
				if (t != null)
					this.ExportData = Activator.CreateInstance(t) as ExportDataBase;
				DataValues = this.ExportData?.GetNPOIData(this.Certificate);
			}

			var calInfo = Record.CalibrationInfo;
			if (calInfo != null)
			{
				// Each path is null when that role has no user name or no signature file is found.
				ApproverESFilePath = GetElectricSignaturePictureFilePath(calInfo.Approver, calInfo.BusinessType);
				AuditorESFilePath = GetElectricSignaturePictureFilePath(calInfo.Auditor, calInfo.BusinessType);
				VerifierESFilePath = GetElectricSignaturePictureFilePath(calInfo.Verifier, calInfo.BusinessType);
			}

			// The seal path is set to an empty string on every path through this method, whatever
			// the certificate holds.
			ESealFilePath = "";
		}

		/// <summary>
		/// 获取userName对应的电子签名图片的路径
		/// </summary>
		/// <param name="userName"></param>
		/// <returns></returns>
		public static string GetElectricSignaturePictureFilePath(string userName, BusinessType businessType)
		{
			// The result is null for an empty user name, and an empty lookup result is also turned
			// into null, so callers only need to test for null.
			string filePath = null;
			if (!string.IsNullOrEmpty(userName))
			{
				if (UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetElectricSignaturePictureByBusinessType)
				{//根据业务类型找各自的电子签名
					filePath = Base.UserPlugin.UserPluginHelper.GetElectricSignatureFile(userName,"", businessType);
				}
				else
				{//默认的证书电子签名图片位置
					filePath = UserHelper.GetESignatureImageFile(userName);//获取个人签名文件
				}
			}

			if (string.IsNullOrEmpty(filePath))
				filePath = null;

			return filePath;
		}
		#endregion
	}

	public class ExportReportHelper
	{
		public int UUTClassID
		{
			get;
			protected set;
		}

		public string BriefReportType
		{
			get;
			private set;
		}

		#region 常量

		public const string CALRECORDBRIEFREPORTTYPE = "Record";
		public const string CERTIFICATEBRIEFREPORTTYPE = "Certificate";
		public const string DUTBRIEFREPORTTYPE = "DUT";
		#endregion

		protected ExcelBuilderAdapter Report
		{
			set;
			get;
		}

		protected string CalibrationLabName
		{
			set;
			get;
		}

		protected int MaxNumofRowsPerSheet
		{
			get { return 65536; }
		}

		/// <summary>
		/// 初始化报告内容
		/// </summary>
		/// <param name="briefReportType">
		/// 报告类型
		/// </param>
		protected void InitializeReport(string briefReportType)
		{
			this.BriefReportType = briefReportType;
			string filePath = GetTemplatePath(briefReportType);

			// Protection is applied right after the template loads, before any data is written by
			// SetCellValue.
			Report = new ExcelBuilderAdapter();
			Report.InitializeWorkbook(filePath);

			if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsProtectExcelWorksheet)
			{
				Report.ProtectAllNotHiddenSheet(Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PasswordOfProtectingExcelWorksheet);
			}
		}

		/// <summary>
		/// Any failure, including an unknown report type in BriefReportConfigHelper, is logged and
		/// yields null instead of an exception.
		/// </summary>
		protected string GetTemplatePath(string briefReportType)
		{
			string fileName, filePath;
			try
			{
				fileName = BriefReportConfigHelper.GetFileName(briefReportType);
				TemplateTypeHelper.RefreshLocalUserTemplates();
				filePath = TemplateTypeHelper.GetCertificateReportTemplateFilePath(this, fileName);
				return filePath;
			}
			catch (Exception e)
			{
				Cal2Logger.Instance.Exception(e);
			}
			return null;
		}

		/// <summary>
		/// Silently does nothing when either sheet name is blank, the data is null, or the config
		/// sheet does not hold exactly one of each of the three location keys.
		/// </summary>
		protected void SetCellValue(DataTable data, string dataSheetName, string configSheetName)
		{
            if (string.IsNullOrWhiteSpace(dataSheetName) || string.IsNullOrWhiteSpace(configSheetName)) return;
            if (data == null) return;

			#region 设置表格起始位置、表头、填写人
			Dictionary<string, System.Windows.Point> locationInfo = new Dictionary<string, System.Windows.Point>();
			List<string> keysToGetLocationInfo = new List<string>() { "EPA", "ETDSA", "CLNC" };
			int locationIntervalX = 2;
			int locationIntervalY = 0;
			// For each key the value is read two columns to the right of the key cell, on the same
			// row: a key at row 3, column 1 gives its value from row 3, column 3.
			this.GetCellLocationByKey(ref locationInfo, keysToGetLocationInfo,
				configSheetName, locationIntervalX, locationIntervalY);

			if (locationInfo.Count != 3)
				return;

            string clncCell = Report.GetCellStrValue(configSheetName,
				(int)locationInfo[keysToGetLocationInfo[2]].X,
				(int)locationInfo[keysToGetLocationInfo[2]].Y);

            if (clncCell != null && !string.IsNullOrWhiteSpace(clncCell))
            {
				clncCell = clncCell.Trim();
				// The value is a single cell reference such as "B2", turned into a one-cell range
				// so its row and column can be used for the lab name.
				CellRangeAddress range = CellRangeAddress.ValueOf(clncCell + ":" + clncCell);
				NPOIValue calLab = new NPOIValue(range.FirstRow, range.FirstColumn, CalibrationLabName);
				Report.SetData(new List<NPOIValue> { calLab }, dataSheetName);
			}
			#endregion

			CellRangeAddress rangeHead = CellRangeAddress.ValueOf(Report.GetCellStrValue(configSheetName,
			(int)locationInfo[keysToGetLocationInfo[0]].X,
			(int)locationInfo[keysToGetLocationInfo[0]].Y));
			CellRangeAddress rangeBody = CellRangeAddress.ValueOf(Report.GetCellStrValue(configSheetName,
				(int)locationInfo[keysToGetLocationInfo[1]].X,
				(int)locationInfo[keysToGetLocationInfo[1]].Y));
			// CellRangeAddress rows are zero-based. Head "A5:H30" gives 26 rows, body "A8:H27"
			// gives 20 rows, and the body starts 3 rows below the head.
			int headRowNum = rangeHead.LastRow - rangeHead.FirstRow + 1;
			int bodyRowNum = rangeBody.LastRow - rangeBody.FirstRow + 1;
			int headToBodySpace = rangeBody.FirstRow - rangeHead.FirstRow;

			#region 表格设置

			// 表格不分页的情况： 
			//数据条数小于等于表格模版
			if (data.Rows.Count <= bodyRowNum)
			{
				Report.SetCellValue(data, headToBodySpace, dataSheetName);
				return;
			}

			//数据分表
			var dtSplit = SplitDataTable(data, bodyRowNum);
			int allDataInSheetCount = headRowNum * dtSplit.Count;    //全部数据行数


			// 超出默认配置，需要分Sheet的情况
			if (allDataInSheetCount > MaxNumofRowsPerSheet)
			{
				// With 26-row blocks, 2520 blocks fit on a sheet, so each sheet holds 2520 × 20 =
				// 50400 data rows. For 120000 rows there are 6000 tables, giving (6000 + 2519) /
				// 2520 = 3 sheets named "(1-50400)", "(50401-100800)" and "(100801-120000)".
				int maxBodyNumPerSheet = MaxNumofRowsPerSheet / headRowNum;
				int numOfSheet = (dtSplit.Count + maxBodyNumPerSheet - 1) / maxBodyNumPerSheet;
				int maxDataNumPerSheet = maxBodyNumPerSheet * bodyRowNum;

				for (int i = 0; i < numOfSheet; i++)
				{
					int startNum = i * maxDataNumPerSheet + 1;     //从1开始
					int endNum = (i + 1) * maxDataNumPerSheet;
					if (i == numOfSheet - 1)
					{
						endNum = data.Rows.Count;
					}
					int startIndex = i * maxBodyNumPerSheet;

					string newSheetName = dataSheetName + "(" +
						startNum.ToString() + "-" + endNum.ToString() + ")";

					// Each new sheet is copied from the untouched template sheet, which is removed
					// only after the loop ends.
					Report.CopyNSheet(dataSheetName, newSheetName);

					var dts = new List<DataTable>(dtSplit.Skip(startIndex).Take(maxBodyNumPerSheet));
					Report.CopyRange(newSheetName, rangeHead, newSheetName,
						headRowNum, 0, dts.Count - 1);

					for (int j = 0; j < dts.Count; j++)
					{
						// Table j is written into its own block, headRowNum rows below the
						// previous one, starting at the body offset inside that block.
						Report.SetCellValue(dts[j], j * headRowNum + headToBodySpace, newSheetName);
					}
				}
				Report.RemoveSheet(dataSheetName);

			}
			else
			{
				// CopyRange is given the block height and dtSplit.Count - 1, and table i is then
				// written at offset i × headRowNum + headToBodySpace, which matches those repeated
				// blocks.
				Report.CopyRange(dataSheetName, rangeHead, dataSheetName,
					headRowNum, 0, dtSplit.Count - 1);
				for (int i = 0; i < dtSplit.Count; i++)
				{
					Report.SetCellValue(dtSplit[i], i * headRowNum + headToBodySpace, dataSheetName);
				}
			}
			#endregion
		}

		/// <summary>
		/// X holds the row and Y the column, the order in which SetCellValue passes them to
		/// GetCellStrValue. A key found twice makes Dictionary.Add throw.
		/// </summary>
		private void GetCellLocationByKey(ref Dictionary<string, System.Windows.Point> locationInfo, List<string> keys,
			string configSheetName, int intervalX, int intervalY)
		{
			int lastRowNumber = Report.GetSheetLastRowNumber(configSheetName);

			for (int rowIndex = 0; rowIndex <= lastRowNumber; rowIndex++)
			{
				int lastCellIndex = Report.GetLastCellIndex(configSheetName, rowIndex);
				for (int columnIndex = 0; columnIndex < lastCellIndex; columnIndex++)
				{
					for (int i = 0; i < keys.Count; i++)
					{
						if (Report.GetCellStrValue(configSheetName, rowIndex, columnIndex) == keys[i])
						{
							locationInfo.Add(keys[i], new System.Windows.Point(rowIndex + intervalY, columnIndex + intervalX));
						}
					}
				}
			}
		}


		protected List<DataTable> SplitDataTable(DataTable dataTable, int dataCountPerTable)
		{
			List<DataTable> dataTables = new List<DataTable>();
			// Returns an empty list for a null table, a non-positive size, or a table that already
			// fits; SetCellValue reaches this only after handling the fitting case itself.
			if (dataTable != null && dataCountPerTable > 0 && dataTable.Rows.Count > dataCountPerTable)
			{
				//一共要拆的个数
				int toalInt = dataTable.Rows.Count / dataCountPerTable;
				if (dataTable.Rows.Count % dataCountPerTable != 0) toalInt++;

				for (int toalIntIndex = 0; toalIntIndex < toalInt; toalIntIndex++)
				{
					// Clone copies only the schema, so every chunk starts empty and receives its
					// own slice of rows; the last chunk may be shorter.
					DataTable dtTemp = dataTable.Clone();
					for (int i = 0; i < dataCountPerTable; i++)
					{
						int rowIndex = toalIntIndex * dataCountPerTable + i;
						if (rowIndex < dataTable.Rows.Count)
						{
							dtTemp.ImportRow(dataTable.Rows[rowIndex]);
						}
					}
					dataTables.Add(dtTemp);
				}
			}
			return dataTables;
		}

		/// <summary>
		/// 按BriefReport中该列数据插入的位置重新排列数据
		/// 插入到Excel时会直接按顺序进行
		/// </summary>
		/// <param name="briefReport"></param>
		/// <param name="columsLocations"></param>
		/// <returns></returns>
		protected List<string> ColumnDatasOrderByColumnLocations(List<string> briefReport, List<int> columsLocations)
		{
			// The output size equals the number of non-negative locations. Locations [2, -1, 0, 1]
			// with values [a, b, c, d] give [c, d, a], with b dropped. If the value list is
			// shorter than that size, every entry is null.
			if (columsLocations == null) return null;
			var columnCount = columsLocations.Where((t) => t >= 0).Count();
			string[] result = new string[columnCount];
			if (briefReport == null || columnCount > briefReport.Count) return result.ToList();

			for (int i = 0; i < columsLocations.Count; i++)
			{
				int columIndex = columsLocations[i];
				if (columIndex >= 0 && columIndex < columnCount && i < briefReport.Count)
				{
					result[columIndex] = briefReport[i];
				}
			}

			return result.ToList();
		}


		protected List<string> ColumnDatasOrderByColumnLocationsByKeyValue(
			Dictionary<string, string> briefReport,
			Dictionary<string, int> columsLocations)
		{
			int sum;
			string[] result;
			if (columsLocations == null) return null;

			// Max throws on an empty dictionary. The output size is the highest index plus one, so
			// locations {Name: 0, Serial: 2} give three slots, with the unmapped middle slot left
			// null.
			sum = columsLocations.Max((t) => t.Value) + 1;

            result = new string[sum];
            if (briefReport == null || sum > briefReport.Count) return result.ToList();

			// Only keys present in both dictionaries are placed; report keys without a configured
			// column are ignored.
			var infoKeys = briefReport.Keys.Intersect(columsLocations.Keys);
			foreach (var item in infoKeys)
			{
				int columIndex = columsLocations[item];
				if (columIndex > result.Count() - 1) continue;

				result[columIndex] = briefReport[item];
			}
			return result.ToList();
		}

		protected List<int> GetColumnLocations(string configSheetName)
		{
			List<int> validLocation = new List<int>();
			List<int> columnsRadiationLocations = new List<int>();

			int lastRowNumber = Report.GetSheetLastRowNumber(configSheetName);
			// Data starts at the third row (index 2). Each list stops at the first blank name
			// cell, and the letter beside the name is turned into a column index.
			for (int row = 2; row <= lastRowNumber; row++)
			{
				//如果第一列的为空那么不进行配置了
				if (string.IsNullOrWhiteSpace(Report.GetCellStrValue(configSheetName, row, 0)))
				{
					break;
				}
				validLocation.Add(ExcelBuildingTool.ConvertColStringToIndex(Report.GetCellStrValue(configSheetName, row, 1)));
			}

			for (int row = 2; row <= lastRowNumber; row++)
			{
				//如果第三列为空那么不进行配置了
				if (string.IsNullOrWhiteSpace(Report.GetCellStrValue(configSheetName, row, 2)))
				{
					break;
				}
				columnsRadiationLocations.Add(ExcelBuildingTool.ConvertColStringToIndex(Report.GetCellStrValue(configSheetName, row, 3)));
			}


			// The second list follows the first, so index i of the result lines up with index i of
			// the values passed to ColumnDatasOrderByColumnLocations.
			validLocation.AddRange(columnsRadiationLocations);
			//错误验证 如不等于-1不能重复 -1 可以重复
			if (validLocation.GroupBy((t) => t).Where((group) => group.Count() > 1 && group.FirstOrDefault() != -1).Count() > 0)
			{
				throw new Exception("模板列位置信息设置异常");
			}
			return validLocation;
		}

		protected Dictionary<string, int> GetColumnLocationsByKeyValue(string configSheetName)
		{
			Dictionary<string, int> configDic = new Dictionary<string, int>();

			#region 获取配置信息内容
			int lastRowNumber = Report.GetSheetLastRowNumber(configSheetName);
			// Rows with a blank name or a negative column index are skipped rather than ending the
			// scan. A name seen again overwrites its earlier index, so an entry from the second
			// pass wins.
			for (int row = 2; row <= lastRowNumber; row++)
			{
				string configName = Report.GetCellStrValue(configSheetName, row, 0).Trim();
				int configNumber = ExcelBuildingTool.ConvertColStringToIndex(Report.GetCellStrValue(configSheetName, row, 2));
				if (string.IsNullOrWhiteSpace(configName) || configNumber < 0) continue;

				if (configDic.ContainsKey(configName))
					configDic[configName] = configNumber;
				else
					configDic.Add(configName, configNumber);
			}

			for (int row = 2; row <= lastRowNumber; row++)
			{
				// The second pass reads names from column index 3 and column letters from column
				// index 5, skipping index 4.
				string configName = Report.GetCellStrValue(configSheetName, row, 3).Trim();
				int configNumber = ExcelBuildingTool.ConvertColStringToIndex(Report.GetCellStrValue(configSheetName, row, 5));
				if (string.IsNullOrWhiteSpace(configName) || configNumber < 0) continue;

				if (configDic.ContainsKey(configName))
					configDic[configName] = configNumber;
				else
					configDic.Add(configName, configNumber);
			}

			#endregion

			return configDic;
		}
	}
}
