/*
 * Builds brief-report workbooks from selected calibration records and saves them as Excel or CSV
 * files. It also flattens records into column names and comma-joined rows for a JSON-style report.
 * ExportCalRecordBriefReport splits the selection into two class groups and stores them in the two
 * collection properties. It asks for file names, then for each group resets the inherited Report,
 * fills or removes one sheet per UUT type and industry standard, and writes the file. Each row is
 * a fixed list of common fields, overlaid with key/value pairs parsed from the record's
 * BriefReport text, placed by column positions read from config sheets. The collection properties
 * must be filled before the Initialize and Write methods run, because those methods read them and
 * return early when they are empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using Aspose.Cells;
using Cal2.DataAccess.DataClass;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.CalibrationBriefReport;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using System.Data;
using System.Windows;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration;
using Cal2.Util;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// Relies on state inherited from ExportReportHelper (Report, UUTClassID, CalibrationLabName,
    /// InitializeReport, SetCellValue, the column-location lookups). The methods here only fill
    /// that state and call into it in the order ExportCalRecordBriefReport sets.
    /// </summary>
    public class ExportCalRecordReportHelper : ExportReportHelper
    {
        protected const string SEPARATORONE = "┋";//phase separator
        protected const string SEPARATORTWO = "═";//key value separator
        /// <summary>
        /// Shared state for this helper: both collections are replaced on every
        /// ExportCalRecordBriefReport call. All other report-building methods read them, so those
        /// methods only produce output after that call has filled them.
        /// </summary>
        ObservableCollection<CalibrationDataView> PreCalibrationDataViews { get; set; }//预热检定结果数据
        ObservableCollection<CalibrationDataView> TemCalibrationDataViews { get; set; }//温度检定结果数据
        /// <summary>
        /// 导出档案简报
        /// </summary>
        /// <param name="selectedCalibrationDataViews"></param>
        /// <param name="briefReportType"></param>
        public void ExportCalRecordBriefReport(ObservableCollection<CalibrationDataView> selectedCalibrationDataViews, string briefReportType)
        {
            try
            {
                // A null or empty selection ends the export silently, without a dialog or message.
                if (selectedCalibrationDataViews == null || selectedCalibrationDataViews.Count <= 0) return;
                // Records with class ID 100 feed the pressure report and records with class ID 200
                // feed the temperature report. Records with any other class ID appear in neither
                // report.
                PreCalibrationDataViews = new ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationDataView>(selectedCalibrationDataViews.Where(t => t.UUTClassID.Equals(100L)));
                TemCalibrationDataViews = new ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationDataView>(selectedCalibrationDataViews.Where(t => t.UUTClassID.Equals(200L)));
                // One dialog object serves both groups, so its FileName is still set from the
                // pressure prompt when the temperature branch runs. That is why the branch tests
                // fileName rather than the dialog.
                SaveFileDialog sfd = new SaveFileDialog();
                string fileName = "";
                string temFileName = "";
                //压力
                if (PreCalibrationDataViews != null && PreCalibrationDataViews.Count > 0)
                {
                    // The lab name is taken from the first record's calibration record, and it is
                    // set before each report is built. It is set again just before each report is
                    // written, so each report carries its own lab name.
                    this.CalibrationLabName = GetCalibritionLabName(ExportType.Pressure);
                    sfd.Filter = "Execl files (*.xls)|*.xls|CSV files (*.csv)|*.csv";
                    sfd.ShowDialog();
                    // ShowDialog's return value is not checked; an empty FileName is how a cancel
                    // is detected. A cancel here ends the whole export, so the temperature report
                    // is skipped as well.
                    if (string.IsNullOrEmpty(sfd.FileName)) return;
                    fileName = sfd.FileName;
                }
                //温度
                if (TemCalibrationDataViews != null && TemCalibrationDataViews.Count > 0)
                {
                    this.CalibrationLabName = GetCalibritionLabName(ExportType.Temperature);
                    // When there are no pressure records, the temperature report gets its own
                    // dialog. Otherwise it gets no second prompt and its path is derived from the
                    // pressure path.
                    if (string.IsNullOrEmpty(fileName))
                    {
                        sfd.Filter = "Execl files (*.xls)|*.xls|CSV files (*.csv)|*.csv";
                        sfd.ShowDialog();
                        if (string.IsNullOrEmpty(sfd.FileName)) return;
                        temFileName = sfd.FileName;
                    }
                    else
                    {
                        string second = LanguageHelper.Instance.GetString("MODULE_CLASS_TEMPERATUREINSTRUMENTS");
                        // The temperature file gets a localized suffix, for example "a.xls"
                        // becomes "a_<temperature>.xls".
                        temFileName = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + "_" + second + Path.GetExtension(fileName));
                    }
                }
                // Each non-empty file name means its group has records, so every report built
                // below has at least one data row.
                if (!string.IsNullOrEmpty(fileName))
                {
                    // Because the group was filtered on a single class ID, this grouping yields
                    // that ID, so UUTClassID becomes 100 here and 200 for the temperature report.
                    this.UUTClassID = (int)PreCalibrationDataViews.GroupBy(v => v.UUTClassID).Select(g => g.Key).FirstOrDefault();
                    this.CalibrationLabName = GetCalibritionLabName(ExportType.Pressure);
                    // InitializeReport must run before the data methods, because they write into
                    // and remove sheets from the Report it creates.
                    this.InitializeReport(briefReportType);
                    this.InitializeReportData();
                    // A null Report stops here and also skips the temperature report that follows.
                    if (Report == null) return;
                    this.WriteToFile(fileName);
                }
                if (!string.IsNullOrEmpty(temFileName))
                {
                    // Clearing Report first means the temperature report starts from a fresh
                    // workbook instead of the pressure workbook and its removed sheets.
                    Report = null;
                    this.UUTClassID = (int)TemCalibrationDataViews.GroupBy(v => v.UUTClassID).Select(g => g.Key).FirstOrDefault();
                    this.CalibrationLabName = GetCalibritionLabName(ExportType.Temperature);
                    this.InitializeReport(briefReportType);
                    this.InitializeTemperatureReportData();
                    if (Report == null) return;
                    this.WriteToFile(temFileName);
                }

            }
            catch (Exception err)
            {
                // Any failure in selection, dialog, building or writing is logged and shown to the
                // user. Nothing is rethrown, and a half-finished export leaves whatever files were
                // already written.
                Cal2Logger.Instance.Exception(err);
                ACalMessageBox.ShowError(err.Message);
            }
        }
        /// <summary>
        /// Exports the same brief report starting from certificate rows. It maps each certificate
        /// to its DataID, loads the matching calibration views, and hands them to
        /// ExportCalRecordBriefReport, which splits them by class and handles dialogs and errors.
        /// </summary>
        public void ExportCertificateBriefReport(ObservableCollection<CertificateDataView> selectedCertificateDataViews, string briefReportType)
        {
            try
            {
                if (selectedCertificateDataViews == null || selectedCertificateDataViews.Count <= 0) return;

                List<string> idList = selectedCertificateDataViews.Select(t => t.DataID).ToList();

                // The loaded views are only as many as the DAO returns for these IDs. If it
                // returns none, the export call below returns without a message.
                ObservableCollection<CalibrationDataView> selectedCalibrationDataViews = CalibrationDataViewDAO.GetViewDataByDataID(idList);

                this.ExportCalRecordBriefReport(selectedCalibrationDataViews, briefReportType);

            }
            catch (Exception err)
            {
                Cal2Logger.Instance.Exception(err);
                ACalMessageBox.ShowError(err.Message);
            }
        }
        /// <summary>
        /// Fills the pressure workbook. For each listed UUT type ID it either writes one data sheet
        /// or removes it, first for the JJG standard and then for ISO17025.
        /// </summary>
        private void InitializeReportData()
        {
            if (PreCalibrationDataViews == null || PreCalibrationDataViews.Count < 1) return;
            #region 数据写入

            // The two lists decide which sheets are visited. A UUT type ID missing from a list
            // never has its sheet filled or removed for that standard, so its template sheet stays
            // as built by InitializeReport.
            List<int> gongYeTypeIDs = new List<int> {100100, 100105, 100110, 100200, 100300, 
                100400, 100600, 100700, 100800, 100900, 100910, 1001000, 1001100, 1001210,1001200,1001500};
            List<int> gouShiTypeIDs = new List<int> { 100100, 100200, 100300, 100400, 1001100 };

            foreach (int id in gongYeTypeIDs)
            {
                WriteDataToReport(id, IndustryStandardType.JJG);
            }
            foreach (int id in gouShiTypeIDs)
            {
                WriteDataToReport(id, IndustryStandardType.ISO17025);
            }
            #endregion
            // Runs after every write and removal, so the active sheet is chosen from the sheets
            // that remain.
            Report.ActiveFirstVisibleSheet();
        }
        /// <summary>
        /// Temperature counterpart of InitializeReportData, with the same write-or-remove pass per
        /// type ID and standard.
        /// </summary>
        private void InitializeTemperatureReportData()
        {
            if (TemCalibrationDataViews == null || TemCalibrationDataViews.Count < 1) return;
            #region 新方法数据写入

            // Both temperature lists hold the same IDs, so every listed type is visited once for
            // JJG and once for ISO17025.
            List<int> indicationList = new List<int>() {
                200000, 200100, 200200, 200300, 200400,
                220000, 220010, 220020,
                210000, 210010, 210020, 210030, 210040, 210050, 210060,
            };

            List<int> gouShiTypeIDs = new List<int>() {
                200000, 200100, 200200, 200300, 200400,
                220000, 220010, 220020,
                210000, 210010, 210020, 210030, 210040, 210050, 210060,
            };

            foreach (int id in indicationList)
            {
                WriteTemperatureDataToReport(id, IndustryStandardType.JJG);
            }
            foreach (int id in gouShiTypeIDs)
            {
                WriteTemperatureDataToReport(id, IndustryStandardType.ISO17025);
            }
            #endregion
            Report.ActiveFirstVisibleSheet();
        }


        /// <summary>
        /// Writes one pressure data sheet. It selects records whose UUT type and industry standard
        /// type both match, then builds the sheet and config sheet names from the standard prefix
        /// and type ID. With matches it fills the data sheet using the config sheet's column
        /// layout; otherwise it deletes the data sheet.
        /// </summary>
        private void WriteDataToReport(int uutTypeID, IndustryStandardType industryStandardType)
        {
            if (PreCalibrationDataViews == null || PreCalibrationDataViews.Count <= 0) return;
            ObservableCollection<CalibrationDataView> calibrationDataViews = new ObservableCollection<CalibrationDataView>(PreCalibrationDataViews.Where(t => (t.UUTTypeID==uutTypeID) && (t.UUTConfigurationIndustryTypeID==industryStandardType.TypeID)));
            // Any standard other than JJG uses the ISO prefix. For example, type 100100 under
            // ISO17025 asks the config helper for names built from "ISO" and 100100.
            string industeyStandardPrefix = industryStandardType == IndustryStandardType.JJG ? "JJG" : "ISO";
            string dataSheetName = BriefReportConfigHelper.GetDataSheetName(industeyStandardPrefix, uutTypeID);
            string configSheetName = BriefReportConfigHelper.GetConfigSheetName(industeyStandardPrefix, uutTypeID);
            if (calibrationDataViews != null && calibrationDataViews.Count > 0)
            {
                DataTable dt = this.GetBriefReportDataTableByKeyValue(calibrationDataViews, configSheetName);
                this.SetCellValue(dt, dataSheetName, configSheetName);
            }
            else
            {
                // Removing sheets with no matching records keeps empty templates out of the saved
                // workbook.
                Report.RemoveSheet(dataSheetName);
               
            }

        }
        /// <summary>
        /// Same steps as WriteDataToReport, but reading the temperature collection.
        /// </summary>
        private void WriteTemperatureDataToReport(int uutTypeID, IndustryStandardType industryStandardType)
        {
            if (TemCalibrationDataViews == null || TemCalibrationDataViews.Count <= 0) return;
            ObservableCollection<CalibrationDataView> calibrationDataViews = new ObservableCollection<CalibrationDataView>(TemCalibrationDataViews.Where(t => (t.UUTTypeID==uutTypeID) && (t.UUTConfigurationIndustryTypeID == industryStandardType.TypeID)));
            string industeyStandardPrefix = industryStandardType == IndustryStandardType.JJG ? "JJG" : "ISO";
            string dataSheetName = BriefReportConfigHelper.GetDataSheetName(industeyStandardPrefix, uutTypeID);
            string configSheetName = BriefReportConfigHelper.GetConfigSheetName(industeyStandardPrefix, uutTypeID);
            if (calibrationDataViews != null && calibrationDataViews.Count > 0)
            {
                DataTable dt = this.GetBriefReportDataTableByKeyValue(calibrationDataViews, configSheetName);
                this.SetCellValue(dt, dataSheetName, configSheetName);
            }
            else
            {
                Report.RemoveSheet(dataSheetName);
            }

        }
        /// <summary>
        /// 获取简报数据
        /// </summary>
        /// <param name="calibrationDataViews"></param>
        /// <param name="configSheetName"></param>
        /// <returns></returns>
        private DataTable GetBriefReportDataTable(ObservableCollection<CalibrationDataView> calibrationDataViews, string configSheetName)
        {
            // Positional variant of the key/value table builder. It creates one column per
            // non-negative config location, and each record's row is a running number followed by
            // its common fields and parsed brief-report values, reordered by those locations.
            if (calibrationDataViews == null || calibrationDataViews.Count <= 0) return null;
            DataTable dt = new DataTable();
            List<int> columnLocations = this.GetColumnLocations(configSheetName);
            // Negative locations are not counted. With locations {0, 2, -1, 1} the table gets 3
            // columns.
            int count = columnLocations.Where(t => t >= 0).Count();
            for (int i = 0; i < count; i++)
            {
                dt.Columns.Add(new DataColumn());
            }
            int row = 0;
            foreach (CalibrationDataView cdv in calibrationDataViews)
            {
                List<string> list = this.GetBriefReportData(cdv);
                row++;
                // The row number goes in front, so the data list is one longer than the common
                // fields. The first record gets "1".
                list.Insert(0, row.ToString());
                List<string> rowList = this.ColumnDatasOrderByColumnLocations(list, columnLocations);
                DataRow dr = dt.NewRow();
                for (int i = 0; i < rowList.Count; i++)
                {
                    dr[i] = rowList[i];
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }
        /// <summary>
        /// 获取简报数据Key/Value
        /// </summary>
        /// <param name="calibrationDataViews"></param>
        /// <param name="configSheetName"></param>
        /// <returns></returns>
        private DataTable GetBriefReportDataTableByKeyValue(ObservableCollection<CalibrationDataView> calibrationDataViews, string configSheetName)
        {
            if (calibrationDataViews == null || calibrationDataViews.Count <= 0) return null;
            DataTable dt = new DataTable();
            Dictionary<string, int> columnLocations = this.GetColumnLocationsByKeyValue(configSheetName);
            // The table width is the largest configured column index plus one. Locations {NO:0,
            // CALDATE:3} give 4 columns, and unmapped positions stay empty. An empty location map
            // makes Max throw, which ends in the export's catch.
            int count = columnLocations.Max(t => t.Value) + 1;
            for (int i = 0; i < count; i++)
            {
                dt.Columns.Add(new DataColumn());
            }
            int row = 0;
            foreach (CalibrationDataView cdv in calibrationDataViews)
            {
                Dictionary<string, string> list = this.GetBriefReportDataByKeyValue(cdv);
                row++;
                // The running row number is stored under the key "NO", alongside the upper-cased
                // field keys, so the config can place it like any other field.
                list.Add("NO", row.ToString());
                // The ordered row is copied cell by cell from index 0, so it must not be longer
                // than the column count set above.
                List<string> rowList = this.ColumnDatasOrderByColumnLocationsByKeyValue(list, columnLocations);
                DataRow dr = dt.NewRow();
                for (int i = 0; i < rowList.Count; i++)
                {
                    dr[i] = rowList[i];
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }
        /// <summary>
        /// 获取简报数据
        /// </summary>
        /// <param name="cdv"></param>
        /// <returns></returns>
        private List<string> GetBriefReportData(CalibrationDataView cdv)
        {
            List<string> list = new List<string>();
            // A null record yields an empty list. Otherwise the result is the common fields
            // followed by whatever LoadReport returns for the BriefReport text.
            if (cdv != null)
            {
                list = new List<string>  {
                    cdv.BizType.ToString(),
                    cdv.OrderNo,
                    cdv.TestResultStatus.Description,
                    cdv.TagOfCertGenerated,
                    cdv.CalDate==null?"":cdv.CalDate.Value.ToShortDateString (),
                    cdv.AuditDate==null?"":cdv.AuditDate.Value.ToShortDateString (),
                    cdv.Verifier,
                    cdv.Auditor,
                    ConvertAuditStatusToString(cdv.AuditStatus),
                    cdv.UUTName,
                    cdv.Customer,
                    cdv.UUTManufacturer,
                    cdv.UUTCustomNo,
                    cdv.DUTNo??string.Empty,
                    cdv.UUTFactoryNo,
                    cdv.UUTSampleNo,
                    cdv.ReserveNoOne,
                    cdv.ReserveNoTwo,
                    cdv.UUTModel,
                    cdv.UUTRange,
                    cdv.UUTAccuracy,
                    cdv.UUTResolution,
                    cdv.DueDate==null?"":cdv.DueDate.Value.ToShortDateString (),
                    cdv.CertNo,
                    cdv.BindingUUTConfigurationName,
                    cdv.CreateDate==null?"":cdv.CreateDate.Value.ToShortDateString (),
                    cdv.UpdateDate==null?"":cdv.UpdateDate.Value.ToShortDateString (),
                    ConvertUploadStatusToString(cdv.UploadStatus),
                    cdv.UploadDate==null?"":cdv.UploadDate.Value.ToShortDateString ()
                    };
                // The common fields are always first, so brief-report values start at index 29 of
                // this list.
                list.AddRange(CalibrationBriefReportBase.LoadReport(cdv.BriefReport));
            }

            return list;
        }
        /// <summary>
        /// 获取简报数据 Key/Value
        /// </summary>
        /// <param name="cdv"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetBriefReportDataByKeyValue(CalibrationDataView cdv)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            List<string> list = new List<string>();
            List<string> columns = new List<string>();
            if (cdv != null)
            {
                // These 31 values line up by index with the 31 names from GetCommonColumns. Under
                // the ORDERNO key this version stores DataNumber, not OrderNo.
                list = new List<string>  {
                    cdv.BizType.ToString(),
                    cdv.DataNumber,
                    cdv.TestResultStatus.Description,
                    cdv.TagOfCertGenerated,
                    cdv.CalDate==null?"":cdv.CalDate.Value.ToShortDateString (),
                    cdv.AuditDate==null?"":cdv.AuditDate.Value.ToShortDateString (),
                    cdv.Verifier,
                    cdv.Auditor,
                    ConvertAuditStatusToString(cdv.AuditStatus),
                    cdv.UUTName,
                    cdv.Customer,
                    cdv.UUTManufacturer,
                    cdv.UUTCustomNo,
                    cdv.DUTNo??string.Empty,
                    cdv.UUTFactoryNo,
                    cdv.UUTSampleNo,
                    cdv.ReserveNoOne,
                    cdv.ReserveNoTwo,
                    cdv.UUTModel,
                    cdv.UUTRange,
                    cdv.UUTAccuracy,
                    cdv.UUTResolution,
                    cdv.DueDate==null?"":cdv.DueDate.Value.ToShortDateString (),
                    cdv.CertNo,
                    cdv.BindingUUTConfigurationName,
                    cdv.CreateDate==null?"":cdv.CreateDate.Value.ToShortDateString (),
                    cdv.UpdateDate==null?"":cdv.UpdateDate.Value.ToShortDateString (),
                    ConvertUploadStatusToString(cdv.UploadStatus),
                    cdv.UploadDate==null?"":cdv.UploadDate.Value.ToShortDateString (),
                    //CalIntervalValue
                    cdv.DueDate==null || cdv.CalDate == null ? "" : ((cdv.DueDate.Value.AddDays(1)-cdv.CalDate.Value).Days / 30).ToString(),
                    cdv.UUTInstallLocation

                    };
                // When cdv is null, columns stays empty and the loop below has no value to index.
                columns = list;
            }
            // Keys are trimmed and upper-cased, so lookups from brief-report text match regardless
            // of case or surrounding spaces.
            List<string> commonColumn = GetCommonColumns();
            int count = commonColumn.Count;
            for (int i = 0; i < count; i++)
            {
                dic.Add(commonColumn[i].Trim().ToUpper(), columns[i]);
            }
            // The BriefReport text overlays the common fields. Items are separated by
            // SEPARATORONE, and each item holds a key and value separated by SEPARATORTWO.
            string briefReport = cdv.BriefReport;
            if (!string.IsNullOrEmpty(briefReport))
            {
                // Each separator is a single character, so ToCharArray splits on that one
                // character. Empty items between two separators produce one-part entries, which
                // are then ignored.
                string[] aList = briefReport.Split(SEPARATORONE.ToCharArray());
                if (aList != null && aList.Length > 0)
                {
                    foreach (string strItem in aList)
                    {
                        // Only items that split into exactly two parts are used. An item with no
                        // key separator, or with more than one, is skipped.
                        string[] arrTemp = strItem.Split(SEPARATORTWO.ToCharArray());
                        if (arrTemp.Length == 2)
                        {
                            if (dic.ContainsKey(arrTemp[0].Trim().ToUpper()))
                            {
                                // A known key is overwritten only by a non-empty value. For
                                // example, "CalDate═" leaves the record's own CALDATE text in
                                // place.
                                if (!string.IsNullOrEmpty(arrTemp[1])) dic[arrTemp[0].Trim().ToUpper()] = arrTemp[1];
                            }
                            else
                            {
                                // An unknown key becomes a new entry, so brief-report fields
                                // beyond the common list reach the sheet when the config maps
                                // them.
                                dic.Add(arrTemp[0].Trim().ToUpper(), arrTemp[1]);
                            }

                        }
                    }
                }

            }

            return dic;
        }
        /// <summary>
        /// 获取检定实验室
        /// </summary>
        /// <returns></returns>
        private string GetCalibritionLabName(ExportType type)
        {
            // Reads the lab name of the first record in the chosen group only. It returns an empty
            // string when the group is empty or the DAO finds no record.
            ObservableCollection<CalibrationRecord> recordCollection = null;
            switch (type)
            {
                case ExportType.Pressure://压力
                    if (PreCalibrationDataViews != null && PreCalibrationDataViews.Count > 0)
                        recordCollection = CalibrationDataDAO.GetCalibrationRecordByCalibrationDataViewCollection(
                            new ObservableCollection<CalibrationDataView> { PreCalibrationDataViews[0] });
                    break;
                case ExportType.Temperature://温度
                    if (TemCalibrationDataViews != null && TemCalibrationDataViews.Count > 0)
                        recordCollection = CalibrationDataDAO.GetCalibrationRecordByCalibrationDataViewCollection(
                            new ObservableCollection<CalibrationDataView> { TemCalibrationDataViews[0] });
                    break;
            }

            if (recordCollection != null && recordCollection.Count > 0)
            {
                // The name comes from the first returned record's calibration info.
                return recordCollection[0].CalibrationInfo.LabInfo.Name;
            }
            else
                return "";
        }
        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="fileName"></param>
        private void WriteToFile(string fileName)
        {
            // The extension test is case-sensitive, so only a lower-case ".csv" takes the CSV
            // path. Any other name, including ".CSV", is written as a workbook.
            if (Path.GetExtension(fileName) == ".csv")
            {
                //CSV
                string tempFileName = null;
                try
                {
                    // The temporary folder is created on demand under the application's temp path.
                    string tempFolder = System.IO.Path.Combine(Cal2FileSystem.Instance.TempsPath, "Report");
                    if (!Directory.Exists(tempFolder))
                        Directory.CreateDirectory(tempFolder);
                    // CSV is produced by writing a temporary .xls workbook under the temp Report
                    // folder and converting it. The temporary file is deleted afterwards. Errors
                    // are logged and shown to the user.
                    tempFileName = Path.Combine(tempFolder, Path.GetFileName(Path.ChangeExtension(fileName, ".xls")));
                    ///输出文件
                    Report.WriteToFile(tempFileName);
                    // The Excel-to-CSV conversion reads the temporary workbook, so the delete must
                    // come after it.
                    AsposeHelper.SaveExcelToCSV(tempFileName, fileName);
                    File.Delete(tempFileName);
                }
                catch (Exception err)
                {
                    Cal2Logger.Instance.Exception(err);
                    // On failure, the temporary workbook is removed if it was created, and the
                    // error is shown. Nothing is rethrown to the export method.
                    if (tempFileName != null && File.Exists(tempFileName))
                        File.Delete(tempFileName);
                    ACalMessageBox.ShowError(err.Message);
                }
            }
            else
            {
                ///输出文件
                Report.WriteToFile(fileName);
                ///启动执行文件
                if (File.Exists(fileName))
                {
                    // Only the workbook path is opened after saving, through the shell association
                    // for its extension. CSV output is not opened.
                    Process.Start(fileName);
                }
            }
        }


        /// <summary>
        /// 转化审核结果
        /// </summary>
        /// <param name="auditStatus"></param>
        /// <returns></returns>
        private string ConvertAuditStatusToString(bool? auditStatus)
        {
            // Null means not audited and gives an empty cell; true and false map to localized pass
            // and no-pass text.
            if (auditStatus.HasValue)
            {
                if (auditStatus.Value)
                    return LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_PASS");
                else
                    return LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_NOPASS");
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// 转化上传结果
        /// </summary>
        /// <param name="uploadStatus"></param>
        /// <returns></returns>
        private string ConvertUploadStatusToString(bool? uploadStatus)
        {
            // Null gives an empty cell; true and false map to localized yes and no text.
            if (uploadStatus.HasValue)
            {
                if (uploadStatus.Value)
                    return LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
                else
                    return LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// 获取档案报表Json数据
        /// </summary>
        /// <param name="calDataViews"></param>
        /// <param name="columns"></param>
        /// <param name="datas"></param>
        public void GetReportJsonDatas(IEnumerable<CalibrationDataView> calDataViews, out List<string> columns, out List<string> datas)
        {
            // Each Insert(0) goes in front of the previous one, so the final order is No,
            // DUTTypeID, DUTType, then the 31 common columns.
            columns = GetCommonColumns();
            // The column list grows while records are read. Every row must be built against this
            // one shared list, which is why both out values are produced together.
            columns.Insert(0, "DUTType");
            columns.Insert(0, "DUTTypeID");
            columns.Insert(0, "No");
            datas = new List<string>();
            int rowNumber = 0;
            // Each record becomes one comma-joined string whose positions follow the columns list
            // as it stood when that record was processed.
            foreach (CalibrationDataView cdv in calDataViews)
            {
                //!字段名 需为英文
                List<string> strList = new List<string>  {
                    cdv.BizType.ToString(),
                    cdv.DataNumber,
                    cdv.TestResultStatus.Description,
                    cdv.TagOfCertGenerated,
                    cdv.CalDate==null?"":cdv.CalDate.Value.ToShortDateString (),
                    cdv.AuditDate==null?"":cdv.AuditDate.Value.ToShortDateString (),
                    cdv.Verifier,
                    cdv.Auditor,
                    ConvertAuditStatusToString(cdv.AuditStatus),
                    cdv.UUTName,
                    cdv.Customer,
                    cdv.UUTManufacturer,
                    cdv.UUTCustomNo,
                    cdv.DUTNo??string.Empty,
                    cdv.UUTFactoryNo,
                    cdv.UUTSampleNo,
                    cdv.ReserveNoOne,
                    cdv.ReserveNoTwo,
                    cdv.UUTModel,
                    cdv.UUTRange,
                    cdv.UUTAccuracy,
                    cdv.UUTResolution,
                    cdv.DueDate==null?"":cdv.DueDate.Value.ToShortDateString (),
                    cdv.CertNo,
                    cdv.BindingUUTConfigurationName,
                    cdv.CreateDate==null?"":cdv.CreateDate.Value.ToString (),
                    cdv.UpdateDate==null?"":cdv.UpdateDate.Value.ToString (),
                    ConvertUploadStatusToString(cdv.UploadStatus),
                    cdv.UploadDate==null?"":cdv.UploadDate.Value.ToShortDateString (),
                    //CalIntervalValue
                    cdv.DueDate==null || cdv.CalDate == null ? "" : ((cdv.DueDate.Value.AddDays(1)-cdv.CalDate.Value).Days / 30).ToString(),
                    cdv.UUTInstallLocation
                };

                // Unlike the sheet export, CreateDate and UpdateDate here use the full date-time
                // text instead of the short date. The interval is (DueDate + 1 day − CalDate) days
                // divided by 30 with integer division, so 364 days between them gives 365 / 30 =
                // 12.
                List<string> rowDataList = strList;

                // Three inserts at index 0 mirror the three column inserts, giving 34 leading
                // values that match the 34 starting columns.
                rowDataList.Insert(0, cdv.CurrentUUTType.Name);
                // Holds the numeric value of the InstrumentType member looked up by the text of
                // the record's UUT type ID.
                rowDataList.Insert(0, ((int)EnumHelper<Selbera.ACal.Dto.Instruments.InstrumentType>.GetValue(cdv.CurrentUUTType.UUTTypeID.ToString())).ToString());
                // The pre-increment numbers rows from 1.
                rowDataList.Insert(0, (++rowNumber).ToString());

                string briefReport = cdv.BriefReport;

                if (!string.IsNullOrEmpty(briefReport))
                {
                    string[] aList = briefReport.Split(SEPARATORONE.ToCharArray());
                    if (aList != null && aList.Length > 0)
                    {
                        foreach (string strItem in aList)
                        {
                            string[] arrTemp = strItem.Split(SEPARATORTWO.ToCharArray());
                            if (arrTemp.Length == 2)
                            {
                                // The install location key is skipped because InstallLocation
                                // already holds the record's UUTInstallLocation value.
                                if (arrTemp[0].Trim().ToUpper() == "INSTALLLOCATION") continue;
                                // A name that is new in any case adds a column at the end for this
                                // and later rows. Rows written earlier stay shorter than the final
                                // column list.
                                if (!columns.Contains(arrTemp[0].Trim(), StringComparer.OrdinalIgnoreCase))
                                    columns.Add(arrTemp[0].Trim());
                                // Each value is placed at the index of its column name, padding
                                // missing columns with empty values, so rows line up with the
                                // column list.
                                int colIndex = columns.FindIndex(c => string.Equals(c, arrTemp[0].Trim(), StringComparison.OrdinalIgnoreCase));
                                while (rowDataList.Count <= colIndex) rowDataList.Add(string.Empty);
                                // A brief-report key that matches an existing column, such as
                                // CalDate, replaces that column's value even when the new value is
                                // empty.
                                rowDataList[colIndex] = arrTemp[1];
                            }
                        }


                    }
                }


                // Values are joined with plain commas, so a value that itself contains a comma
                // spreads across extra positions.
                datas.Add(string.Join(",", rowDataList));
            }

            // With no records, the column list is cleared too, so callers get two empty lists
            // instead of headers without data.
            if (datas.Count == 0)
            {
                columns.Clear();
            }
        }
        /// <summary>
        /// 获取通用列属性
        /// </summary>
        /// <returns></returns>
        private List<string> GetCommonColumns()
        {
            // Returns a new list on every call, so callers may insert into or extend it freely.
            // Its order fixes the index-to-field mapping used by GetBriefReportDataByKeyValue and
            // GetReportJsonDatas.
            List<string> list = new List<string> {
                "BizType",
                "OrderNo",
                "ResultStatus",
                "TagOfCertGenerated",
                "CalDate",
                "AuditDate",
                "Verifier",
                "Auditor",
                "AuditStatus",
                "UUTName",
                "Customer",
                "UUTManufacturer",
                "UUTCustomNo",
                "DUTNo",
                "UUTFactoryNo",
                "UUTSampleNo",
                "ReserveNoOne",
                "ReserveNoTwo",
                "UUTModel",
                "UUTRange",
                "UUTAccuracy",
                "UUTResolution",
                "DueDate",
                "CertNo",
                "UUTConfigurationName",
                "CreateDate",
                "UpdateDate",
                "UploadStatus",
                "UploadDate",
                "CalIntervalValue",//检定周期月
                "InstallLocation"//安装位置
            };
            return list;
        }
    }
}
