/*
 * Renders calibration error-line charts to bitmaps, builds and inserts certificate cover sheets,
 * and reads the XML sheet configuration that names cover templates and extended sheets. Each chart
 * method does the same steps on the WPF dispatcher: create a ChartHelper, set the axis ranges,
 * titles and an 800x400 size, draw one "Error" line, capture the bitmap and close the chart. The
 * overloads differ only in where the ranges come from. The cover path runs in this order:
 * CopyCoverToWorkbook finds the template file, GetCoverReport fills it with certificate data, and
 * CopySheetToWorkbook moves the filled sheet into the report through the Aspose wrapper. The XML
 * readers match entries on LanguageHelper's current culture.
 */
namespace Cal2.Wpf.Business
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Xml;
    using System.Xml.Linq;

    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Wpf.Business.ExportData;
    using Cal2.Wpf.Business.Helper;

    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;

    using Selbera.Aspose.Excel;

    using Cal2Chart.Helper;
    using Cal2.SpreadSheet.CertificateTemplate;

    using CalroLix;
    using Cal2.Util;
    using Cal2.SpreadSheet.Compatible.NPOI.SS.Util;
    using NLog;

    public partial class CertificateFileHelper
    {
        /// <summary>
        /// Builds the temperature error chart. The result stays null when non-thermometer data has
        /// no TemperatureIndicatorTestDataItemBase item, because the early return only leaves the
        /// delegate. For non-thermometers, data must be TemperatureTestData; otherwise the `as`
        /// cast yields null and reading TestItems throws.
        /// </summary>
        private System.Drawing.Bitmap GetTemperatureChartStream(string dataType, List<ChartPoint> Points, TemperatureUUTInfo uutinfo, TestDataBase data)
        {
            System.Drawing.Bitmap b = null;

            // Dispatcher.Invoke runs the chart work on the application's UI thread and blocks
            // until it finishes, so b is already assigned when the method returns.
            Application.Current.Dispatcher.Invoke(new Action(delegate
            {
                var chart = new ChartHelper();
                chart.IsShowMinorTicks = false;
                // Data labels on the error line follow the global IsShowErrorLineDataLable
                // setting, the same in every chart overload.
                chart.IsShowDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

                if (uutinfo is ThermometerInfo)
                {
                    double dlower = uutinfo.MeasureRange.Lower.Value;
                    double dupper = uutinfo.MeasureRange.Upper.Value;

                    chart.SetHorizontalByPressureGaugeRange(dlower, dupper);
                }
                else
                {
                    var curDataItem = (data as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                    if (curDataItem == null) return;
                    // Despite the variable names, the first value passed is the largest set point
                    // and the second is the smallest. For set points 0, 50 and 100, the call
                    // receives (100, 0). The thermometer branch passes (lower, upper) instead.
                    var min = curDataItem.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value).FirstOrDefault();
                    var max = curDataItem.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
                    chart.SetHorizontalByPressureGaugeRange(min.TemperatureSetPoint.Value, max.TemperatureSetPoint.Value);
                }

                // VerticalAxisType is never assigned in this method, so the switch below reads
                // whatever the chart holds after this range call.
                chart.SetTemperatureVerticalRangeByAccuracy(uutinfo, data);
                string strname = LanguageHelper.Instance.GetString(uutinfo.UUTType.ResxName);
                chart.SetHeaderContent(
                    string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), strname, dataType),
                    HorizontalAlignment.Center);
                chart.SetHorizontalAxisTitleContent(string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), uutinfo.MeasureRange.Unit),HorizontalAlignment.Center);

                string strVerticalHeadStr = null;
                // If the axis type matches neither case, the title stays null and is passed on as
                // null.
                switch (chart.VerticalAxisType)
                {
                    case VerticalAxisType.Value:
                        strVerticalHeadStr = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), uutinfo.MeasureRange.Unit);
                        break;
                    case VerticalAxisType.Percent:
                        strVerticalHeadStr = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), "%");
                        break;
                }
                chart.SetVerticalAxisTitleContent(strVerticalHeadStr, VerticalAlignment.Center);

                chart.SetPollterSize(800, 400);

                chart.CreateLine(Points, "Error");

                // The bitmap is taken before CloseChart, so it stays usable after the chart is
                // closed.
                b = chart.GetChartStream();
                chart.CloseChart();
            }));
            return b;
        }

        /// <summary>
        /// Pressure gauge overload. The vertical axis is forced to Percent, so the switch always
        /// takes the "%" branch. The horizontal range comes from the gauge info, and the vertical
        /// range comes from the gauge accuracy and the plotted points.
        /// </summary>
        private System.Drawing.Bitmap GetChartStream(string dataType, List<ChartPoint> Points, PressureGaugeInfo pressureGaugeInfo)
        {
            System.Drawing.Bitmap b = null;

            Application.Current.Dispatcher.Invoke(new Action(delegate
            {
                var chart = new ChartHelper();
                chart.IsShowMinorTicks = false;
                chart.IsShowDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
                
                chart.VerticalAxisType = VerticalAxisType.Percent;

                chart.SetHorizontalByPressureGaugeRange(pressureGaugeInfo);
                chart.SetVerticalRangeByAccuracy(pressureGaugeInfo, Points);

                string strUUTName = LanguageHelper.Instance.GetString(pressureGaugeInfo.UUTType.ResxName);
                chart.SetHeaderContent(
                    string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), strUUTName, dataType),
                    HorizontalAlignment.Center);
                chart.SetHorizontalAxisTitleContent(string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), pressureGaugeInfo.Range.Unit.Name),HorizontalAlignment.Center);
                string strV = null;

                switch (chart.VerticalAxisType)
                {
                    case VerticalAxisType.Value:
                        strV = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), pressureGaugeInfo.Range.Unit.Name);
                        break;
                    case VerticalAxisType.Percent:
                        strV = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), "%");
                        break;
                }
                chart.SetVerticalAxisTitleContent(strV, VerticalAlignment.Center);
                
                chart.SetPollterSize(800, 400);

                chart.CreateLine(Points, "Error");

                b = chart.GetChartStream();
                chart.CloseChart();
            }));
            return b;
        }

        /// <summary>
        /// Overload for explicit bounds. rangUp and rangeDown set the horizontal axis and, together
        /// with the tolerance, also the vertical range. The axis is forced to Percent, so the
        /// vertical title is always "%".
        /// </summary>
        private System.Drawing.Bitmap GetChartStream(string dataType, List<ChartPoint> Points, double rangUp, double rangeDown, double tolerence, string uutTypeResxName, string unitName)
        {
            System.Drawing.Bitmap b = null;

            Application.Current.Dispatcher.Invoke(new Action(delegate
            {
                var chart = new ChartHelper();
                chart.IsShowMinorTicks = false;
                chart.IsShowDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
              
                chart.VerticalAxisType = VerticalAxisType.Percent;

                chart.SetHorizontalByPressureGaugeRange(rangUp, rangeDown);
                chart.SetVerticalRangeByAccuracy(rangUp, rangeDown, tolerence, Points);

                string strUUTName = LanguageHelper.Instance.GetString(uutTypeResxName);
                chart.SetHeaderContent(
                    string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), strUUTName, dataType),
                    HorizontalAlignment.Center);
                chart.SetHorizontalAxisTitleContent(string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), unitName), HorizontalAlignment.Center);
                string strV = null;

                switch (chart.VerticalAxisType)
                {
                    case VerticalAxisType.Value:
                        strV = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), unitName);
                        break;
                    case VerticalAxisType.Percent:
                        strV = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), "%");
                        break;
                }
                chart.SetVerticalAxisTitleContent(strV, VerticalAlignment.Center);
                
                chart.SetPollterSize(800, 400);
                chart.CreateLine(Points, "Error");

                b = chart.GetChartStream();
                chart.CloseChart();
            }));
            return b;
        }

        /// <summary>
        /// Same as the previous overload, except the vertical range uses its own bounds, vUp and
        /// vDown, instead of the horizontal ones.
        /// </summary>
        private System.Drawing.Bitmap GetChartStream(string dataType, List<ChartPoint> Points, double rangUp, double rangeDown, double vUp, double vDown, double tolerence, string uutTypeResxName, string unitName)
        {
            System.Drawing.Bitmap b = null;

            Application.Current.Dispatcher.Invoke(new Action(delegate
            {
                var chart = new ChartHelper();
                chart.IsShowMinorTicks = false;
                chart.IsShowDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

                chart.VerticalAxisType = VerticalAxisType.Percent;

                chart.SetHorizontalByPressureGaugeRange(rangUp, rangeDown);
                chart.SetVerticalRangeByAccuracy(vUp, vDown, tolerence, Points);

                string strUUTName = LanguageHelper.Instance.GetString(uutTypeResxName);
                chart.SetHeaderContent(
                    string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), strUUTName, dataType),
                    HorizontalAlignment.Center);
                chart.SetHorizontalAxisTitleContent(string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), unitName), HorizontalAlignment.Center);
                string strV = null;

                switch (chart.VerticalAxisType)
                {
                    case VerticalAxisType.Value:
                        strV = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), unitName);
                        break;
                    case VerticalAxisType.Percent:
                        strV = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), "%");
                        break;
                }
                chart.SetVerticalAxisTitleContent(strV, VerticalAlignment.Center);
                
                chart.SetPollterSize(800, 400);
                chart.CreateLine(Points, "Error");

                b = chart.GetChartStream();
                chart.CloseChart();
            }));
            return b;
        }

        #region CoverUtility
        /// <summary>
        /// 複製Cover到原本的Workbook中
        /// </summary>
        public static bool CopyCoverToWorkbook(ExcelBuilderAdapter report, Certificate cert, string coverTemplateName, string coverSheetName, string remainSheetName, ExportDataBase exportData)
        {
            // A visible cover sheet that is already present counts as success, so the cover is
            // never inserted twice. A hidden sheet of that name does not stop the copy.
            if (report.IsExistSheetAndNoHidden(coverSheetName)) return true;

            string fileName = TemplateTypeHelper.GetCertificateCoverTemplateFilePath(cert, coverTemplateName);

            // 檔案不存在則不必Copy
            if (!File.Exists(fileName)) return false;

            // The cover workbook is filled with certificate data before its sheet is copied, so
            // the report receives computed values.
            var coverReport = CertificateFileHelper.GetCoverReport(cert, fileName, coverSheetName, exportData);

            if (coverReport.IsExistSheet(coverSheetName))
            {
                CopySheetToWorkbook(report, coverReport, coverSheetName);

                // After the copy, the cover sheet is moved to the front, using remainSheetName as
                // the reference sheet.
                report.MoveSheetToFront(coverSheetName, remainSheetName);
                return true;
            }
            else
            {
                // The template exists but lacks the requested sheet, so the report is left
                // unchanged.
                return false;
            }
        }


        /// <summary>
        /// 複製指定的Sheet至Workbook
        /// </summary>
        public static bool CopySheetToWorkbook(ExcelBuilderAdapter report, ExcelBuilderAdapter coverReport, string coverSheetName)
        {
            // Both workbooks are serialized to memory streams and reopened in the Aspose wrapper,
            // because the cross-workbook copy is done by that library.
            Selbera.Aspose.Excel.AsposeExcel coverLibrary = null;
            using (Stream excelStream = new MemoryStream())
            {
                coverReport.Write(excelStream);
                coverLibrary = new Selbera.Aspose.Excel.AsposeExcel(excelStream);
            }

            Selbera.Aspose.Excel.AsposeExcel reportLibrary = null;
            using (Stream excelStream = new MemoryStream())
            {
                report.Write(excelStream);
                reportLibrary = new Selbera.Aspose.Excel.AsposeExcel(excelStream);
            }

            // The named sheet is copied from the cover workbook into the report's Aspose copy. The
            // report adapter itself is unchanged until it is reinitialized below.
            reportLibrary.CopySheetToWorkbook(coverLibrary, coverSheetName);

            using (Stream excelStream = new MemoryStream())
            {
                try
                {
                    // The merged workbook is written back and replaces the report's whole
                    // workbook, keeping its original format.
                    reportLibrary.Write(excelStream);
            
                    ExcelFormat formatReport = report.Format;
                    // 覆蓋整個Workbook
                    report.InitializeWorkbook(excelStream, formatReport);
                }
                catch (Exception)
                {

                    // Fallback when the in-memory reload throws: the merged workbook goes to a
                    // file with a fixed name in the temp Certificate folder and the report is
                    // reloaded from that file. Each such call overwrites the same file. The
                    // original exception is discarded.
                    var sourceFileName = "CopySheetToWorkbook" + report.Extension;
                    string tempCertPath = Path.Combine(Cal2FileSystem.Instance.TempsPath, SheetType.Certificate.Name);
                    string sourceFile = Path.Combine(tempCertPath, sourceFileName);

                    reportLibrary.WriteToFile(sourceFile);
                    report.InitializeWorkbook(sourceFile);
                }
            }
          
            // Reaching here always yields true. Failures in the fallback path are not caught and
            // propagate to the caller.
            return true;
        }



        /// <summary>
        /// 取得Cover Workbook的報告格式的資料
        /// </summary>
        private static ExcelBuilderAdapter GetCoverReport(Certificate cert, string coverFile, string coverSheetName, ExportDataBase exportData)
        {
            // Opens the cover template with the configured reader component. The template is
            // filled only if it contains the expected sheets.
            var coverReport = CertificateFileHelper.CreateNpoiExcelInstance(coverFile, GlobalParam.Instance.ExcelFileReadComponentType);

            if (coverReport.IsExistSheet(exportData.InitialSheetName))
            {
                InitialFunctionHelper.InitialTextFunctionEmptyFillChar(coverReport, exportData.InitialSheetName);
            }

            // Without the hidden data sheet, the template is returned unfilled and unevaluated.
            if (coverReport.IsExistSheet(exportData.CoverHideSheetName))
            {
                // The same cover data is written both by direct address and by key into the cover
                // sheet.
                List<NPOIValue> coverData = exportData.GetCoverNPOIData(cert);
                coverReport.SetData(coverData);
                coverReport.SetDataByKey(coverData, coverSheetName);

                // The top-left cell is saved before the shift and is the copy target. The range is
                // moved right by 1, 2 or 3 columns for Verification, Calibration and Test; other
                // business types copy the block onto itself. For example, "B2:D5" with Calibration
                // becomes D2:F5, which is copied back onto B2.
                CellRangeAddress coverRange = CellRangeAddress.ValueOf(exportData.CoverInfoHeaderInfoRangeAddress);
                int topRow = coverRange.FirstRow;
                int topColumn = coverRange.FirstColumn;
                if (cert.BusinessType == BusinessType.Verification)
                {
                    coverRange.FirstColumn += 1;
                    coverRange.LastColumn += 1;
                }
                else if (cert.BusinessType == BusinessType.Calibration)
                {
                    coverRange.FirstColumn += 2;
                    coverRange.LastColumn += 2;
                }
                else if (cert.BusinessType == BusinessType.Test)
                {
                    coverRange.FirstColumn += 3;
                    coverRange.LastColumn += 3;
                }

                // Formulas in the hidden sheet are evaluated and overwritten with values first, so
                // CopyRange carries results rather than formulas.
                coverReport.EvaluateAndOverwriteCells(exportData.CoverHideSheetName);
                coverReport.CopyRange(exportData.CoverHideSheetName, coverRange, exportData.CoverHideSheetName, topRow,topColumn);


              

                // CompareTo <= 0 means the NLog global threshold is Debug or lower. At that level
                // the filled cover is written to the temp Certificate folder under the template's
                // file name, for inspection.
                bool isDebugEnable = LogManager.GlobalThreshold.CompareTo(LogLevel.Debug) <= 0;
                if (isDebugEnable)
                {
                    var cover = Path.GetFileName(coverFile);
                    string tempCertPath = Path.Combine(Cal2FileSystem.Instance.TempsPath, SheetType.Certificate.Name);
                    string filePath = Path.Combine(tempCertPath, cover);
                    coverReport.WriteToFile(filePath);
                }

                // The cover sheet is evaluated last, so its formulas read the hidden-sheet values
                // that have just been copied.
                coverReport.EvaluateAndOverwriteCells(coverSheetName);
            }
            return coverReport;
        }
        #endregion

        /// <summary>
        /// Picks the cover template name and sheet name from the XML config. The first entry whose
        /// Language matches the current culture is used, then its first CoverTemplate, then the
        /// sheet whose ID equals sheetType.ID. A default UUT configuration uses DefaultSheetName,
        /// otherwise BlankSheetName. Nothing is caught, so a missing element or attribute throws.
        /// </summary>
        private void GetCoverSheetName(string fileName, Certificate cert, SheetType sheetType, out string coverTemplateName, out string coverSheetName)
        {
            XElement x;
            // DTD processing is ignored and no resolver is set, so no external entities are
            // fetched while loading.
            using (XmlReader reader = XmlReader.Create(fileName, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                x = XElement.Load(reader);
            }
            var lang = x.Elements().Where(element => element.Attribute("Language").Value == LanguageHelper.Instance.CurrentCulture).FirstOrDefault();
            var cover = lang.Elements("CoverTemplate").FirstOrDefault();
            coverTemplateName = cover.Attribute("Name").Value;
            var sheet = cover.Elements().Where(element => element.Attribute("ID").Value == sheetType.ID.ToString()).FirstOrDefault();
            coverSheetName = cert.CalRecord.UUTConfiguration.IsDefault ? sheet.Attribute("DefaultSheetName").Value : sheet.Attribute("BlankSheetName").Value;
        }

        /// <summary>
        /// Returns the extended sheet name for the certificate's UUT type. Any failure is logged
        /// and yields an empty string, as does a config with no matching template.
        /// </summary>
        private string GetRecordXName(string fileName, Certificate cert)
        {
            try
            {
                XmlDocument myDoc = new XmlDocument();
                myDoc.XmlResolver = null;
                myDoc.Load(fileName);
                XmlElement root = myDoc.DocumentElement;
                XmlNodeList nodeList = root.SelectNodes("SheetConfig");
                foreach (XmlNode no in nodeList)
                {
                    // Only SheetConfig entries for the current culture are searched. The break
                    // below stops after the first such entry, even if none of its templates match.
                    if (no.Attributes["Language"] == null || no.Attributes["Language"].Value != LanguageHelper.Instance.CurrentCulture) continue;
                    XmlNodeList nodeL = no.SelectNodes("Template");
                    string templateName = string.Empty;
                    int uutTypeId = 0;
                    int subUUTTypeId = 0;
                    foreach (XmlNode node in nodeL)
                    {
                        templateName = node.Attributes["Name"].Value;
                        uutTypeId = XmlHelper.GetAttributeIntValue(node, "UUTTypeID");
                        subUUTTypeId = XmlHelper.GetAttributeIntValue(node, "SubUUTTypeID");
                        if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID != uutTypeId) continue;
                        // The sub-type is checked only when the UUT type has sub-types and the
                        // template names a nonzero SubUUTTypeID.
                        if (cert.CalRecord.UUTInfo.UUTType.SubUUTTypeList != null && cert.CalRecord.UUTInfo.UUTType.SubUUTTypeList.Count > 0 && subUUTTypeId != 0)
                        {
                            // This mutates the certificate: a missing sub-type is set to the first
                            // in the type's list before comparing.
                            if (cert.CalRecord.UUTInfo.SubUUTType == null)
                                cert.CalRecord.UUTInfo.SubUUTType = cert.CalRecord.UUTInfo.UUTType.SubUUTTypeList[0];
                            if (cert.CalRecord.UUTInfo.SubUUTType.UUTTypeID != subUUTTypeId) continue;
                        }

                        XmlNode extendedSheetNode = node.SelectSingleNode("ExtendedSheet");
                        // When a template has no ExtendedSheet of its own, the DefaultSheetName of
                        // the SheetConfig-level ExtendedSheet is used.
                        if (extendedSheetNode == null)
                        {
                            return no.SelectSingleNode("ExtendedSheet").Attributes["DefaultSheetName"].Value;
                        }
                        return extendedSheetNode.Attributes["DefaultSheetName"].Value;
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            return string.Empty;
        }
    }
}
