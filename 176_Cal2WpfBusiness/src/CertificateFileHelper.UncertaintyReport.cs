/*
 * Fills an uncertainty-evaluation template workbook with a record's data and returns the finished
 * workbook. The template opens through the configured reader, and an export-data class named by
 * the record's UUT configuration produces the cell values. The steps then run in order: the
 * before-writing script, filter and text setup, per-sheet template expansion, data writing,
 * replace and rename, rule text substitution, signatures, row folding, page count, the
 * after-writing script, raw-sheet clearing and optional protection. The profile class at the end
 * holds a key-to-value mapping and a data list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalroLix;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.SpreadSheet.Utils;
using Cal2.Wpf.Business.ExportData;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.TemplateScripts;

namespace Cal2.Wpf.Business
{
   public partial class CertificateFileHelper
    {
       /// <summary>
       /// Script helpers keyed by template file path; when a path has an entry, that helper runs
       /// instead of a new one built on the freshly opened workbook.
       /// </summary>
       Dictionary<string, TemplateFileScriptHelper> tscriptHelpers = new Dictionary<string, TemplateFileScriptHelper>();

       /// <summary>
       /// Returns null when the record has no template path; a null cert skips certificate info and
       /// signature insertion.
       /// </summary>
       public ExcelBuilderAdapter CreateUncertaintyNPOIReportByExportData(string certType,UncertaintyEvaluationRecord record, Certificate cert)
       {
           CertificateExcelInfo certExcelInfo = null;
           if (cert != null)
           {
               certExcelInfo = new CertificateExcelInfo(cert);
               // Only an exact match with the certificate sheet type's name selects Certificate;
               // any other string, including null, selects Record.
               certExcelInfo.ExportType = certType == SheetType.Certificate.Name ? SheetType.Certificate : SheetType.Record;
           }
           string fileTemplate = record.CertificateTemplateFilePath;

           // This check runs after the certificate info is built, so an empty template path still
           // returns before any workbook is opened.
           if (string.IsNullOrEmpty(record.CertificateTemplateFilePath)) { return null; }

           var excelInstance = CreateNpoiExcelInstance(fileTemplate, GlobalParam.Instance.ExcelFileReadComponentType);
           if (certExcelInfo != null) certExcelInfo.TemplateExcel = excelInstance;

           TemplateFileScriptHelper tscriptHelper = null;
           if (!tscriptHelpers.ContainsKey(fileTemplate))
           {
               tscriptHelper = new TemplateFileScriptHelper(excelInstance);
           }
           else
           {
               tscriptHelper = tscriptHelpers[fileTemplate];
           }

           // The class name comes from configuration: a value of "Foo" resolves
           // "Cal2.Wpf.Business.ExportData.Foo" in the Cal2.Wpf.Business.Base assembly.
           Type exportType = Type.GetType(string.Format("Cal2.Wpf.Business.ExportData.{0}, Cal2.Wpf.Business.Base", record.UUTConfiguration.XlsTemplateConfigFile));

           ExportDataBase exportData = Activator.CreateInstance(exportType) as ExportDataBase;

           // Initial-function arguments are read before any data is written; ClearRawSheet later
           // receives this list unless custom state re-reads it.
           var orgFunctions = InitialFunctionHelper.GetAllInitialFunctionArgs(excelInstance, exportData.InitialSheetName);

           // Custom state counts as on only when an EnableCustomState function is present with
           // Enable equal to the string "1".
           bool isEnableCustomState = orgFunctions.Any(a => a.FunctionCode ==("EnableCustomState") && a.Enable == ("1"));

           List<string> displaySheets = null;         

           tscriptHelper.ExecuteScript(ScriptInvokePoint.BeforeWritingData);

           InitialFunctionHelper.InitialFilterCellRange(excelInstance, exportData.InitialSheetName);

           InitialFunctionHelper.InitialTextFunctionEmptyFillChar(excelInstance, exportData.InitialSheetName);

           var exportExcelColumns = exportData.GetUncertaintyNPOIData(record,cert);

           // Visible sheets are taken after the export data is built and before templates expand,
           // and only their JSON comment rules drive expansion.
           displaySheets = excelInstance.GetAllDisplaySheets();

           var componentDatas = exportData.GetComponentDatasDic();

           var jsonSheetRulesDict = excelInstance.GetSheetJsonCommentRules(displaySheets, false);
           foreach (var sheetName in jsonSheetRulesDict.Keys)
           {
               CertificateExcelBuilder.DynamicCreateUncertaintyTemplate(excelInstance, sheetName, record, jsonSheetRulesDict, componentDatas);
           }

           // Values are written after every sheet template has been expanded, so keys in generated
           // rows also receive data.
           excelInstance.SetDataByKey(exportExcelColumns, componentDatas);

           if (isEnableCustomState)
           {
               // With custom state enabled, the function arguments are read again after writing,
               // so clearing sees the workbook's updated state.
               orgFunctions = InitialFunctionHelper.GetAllInitialFunctionArgs(excelInstance, exportData.InitialSheetName);
           }

           InitialFunctionHelper.InitialReplaceFunction(excelInstance, exportData.InitialSheetName);

           InitialFunctionHelper.InitialRenameSheet(excelInstance, exportData.InitialSheetName);

           // Visible sheets are read again because the replace and rename steps may have changed
           // sheet names.
           displaySheets = excelInstance.GetAllDisplaySheets();

           var jsonSheetRulesNewDict = excelInstance.GetSheetJsonCommentRules(displaySheets, true);

           var npoiDataDicts = Cal2.SpreadSheet.Utils.ExcelBuildingTool.Convert(exportExcelColumns);

           // All is used only to iterate: every lambda returns true, so each rule value on each
           // sheet is rewritten with text functions resolved against the exported data.
           jsonSheetRulesNewDict.Values.All(t =>
           {
               t.All(r =>
               {
                   r.Value = ExcelBuildingTool.ParseTextFunction(npoiDataDicts, r.Value);
                   return true;
               });
               return true;
           });

           // Signatures need both the certificate info and an enabled signature setting for this
           // certificate type.
           if (certExcelInfo != null && IsEnableSignature(certType))
           {
               foreach (var sheetName in jsonSheetRulesNewDict.Keys)
               {
                   CertificateExcelBuilder.InsertCalibrationSignatures(excelInstance, certExcelInfo, sheetName, sheetName, jsonSheetRulesNewDict);
               }
           }

           foreach (var sheetName in jsonSheetRulesNewDict.Keys)
           {
               CertificateExcelBuilder.DoFoldRow(excelInstance, sheetName, sheetName, jsonSheetRulesNewDict);
           }

           excelInstance.SetPageCount(displaySheets);

           tscriptHelper.ExecuteScript(ScriptInvokePoint.AfterWritingData);

           // Clearing runs after the after-writing script, so scripts still see raw sheets.
           InitialFunctionHelper.ClearRawSheet(excelInstance, orgFunctions, null, displaySheets);

           if (GlobalParam.Instance.IsProtectExcelWorksheet)
           {
               excelInstance.ProtectAllNotHiddenSheet(GlobalParam.Instance.PasswordOfProtectingExcelWorksheet);
           }
           return excelInstance;
       }

       /// <summary>
       /// 创建NPOI Excel实例
       /// </summary>
       /// <param name="excelFilePath"></param>
       /// <param name="excelFileReadComponentType"></param>
       /// <returns></returns>
       public static ExcelBuilderAdapter CreateNpoiExcelInstance(string excelFilePath, ExcelComponentType excelFileReadComponentType)
       {
           // The Npoi case and the default case load this adapter directly; the Aspose and Office
           // cases replace it.
           var excelInstance = new ExcelBuilderAdapter();
           switch (excelFileReadComponentType)
           {
               case ExcelComponentType.Npoi:
                   {
                       excelInstance.InitializeWorkbook(excelFilePath);
                       break;
                   }
               case ExcelComponentType.Aspose:
                   {
                       excelInstance = AsposeHelper.CreateNpoiInstance(excelFilePath);
                       break;
                   }
               case ExcelComponentType.Office:
                   {
                       // Office mode saves a copy of the file to a temp path and loads that copy,
                       // leaving the source untouched.
                       var name = Path.GetFileName(excelFilePath);
                       var temp = BuildTempFilePath(name);
                       OfficeHelper.SaveAs(excelFilePath, temp, name);
                       excelInstance = new ExcelBuilderAdapter();
                       excelInstance.InitializeWorkbook(temp);
                       break;
                   }
               default:
                   excelInstance.InitializeWorkbook(excelFilePath);
                   break;              
           }
           return excelInstance;
       }


    }

    /// <summary>
    /// Holds export mapping data: a key-to-value dictionary, a row repeat interval, the starting
    /// sheet name and a value list.
    /// </summary>
    public class CertificateExportProfile
    {
        /// <summary>
        /// excel数据Key
        /// </summary>
        public Dictionary<string, NPOIValue> MappingDict { get; set; }
        /// <summary>
        /// 重复间隔行数
        /// </summary>
        public int CycleIncrement { get; set; }
        /// <summary>
        /// 开始片
        /// </summary>
        public string InitialSheetName { get; set; }
        /// <summary>
        /// 数据
        /// </summary>
        public List<NPOIValue> Data { get; set; }
        /// <summary>
        /// Both collections start empty and non-null, so callers can add entries without null
        /// checks.
        /// </summary>
        public CertificateExportProfile()
        {
            MappingDict = new Dictionary<string, NPOIValue>();
            Data = new List<NPOIValue>();
        }

    }
}
