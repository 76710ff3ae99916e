/*
 * Replaces text-function placeholders in certificate text with values derived from a calibration
 * record, certificate or UUT. The static EvaluateTextFunction first finds placeholder matches. It
 * then builds and caches on the CertificateExcelInfo an export-data object chosen from the UUT
 * spreadsheet template, that object's data values and a key-to-value dictionary, and substitutes
 * each matched key found there. The exported instance wraps the same logic around a stored
 * DataSource: SetDataSource must come before Evaluate(string), and it clears the cached export
 * data so the next evaluation rebuilds it.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Proxies;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.SpreadSheet.Utils;
using Cal2.Wpf.Business.ExportData;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// Registered through MEF as the ITextFunctionAssist export, so it is obtained by composition
    /// rather than built directly.
    /// </summary>
    [Export(typeof(ITextFunctionAssist))]
    public class TextFunctionAssist : ITextFunctionAssist
    {
        /// <summary>
        /// 计量证书表达式出
        /// </summary>
        /// <param name="calibrationRecord">校验记录</param>
        /// <param name="textToEvaluate">输入文本</param>
        /// <returns></returns>
        public static string EvaluateTextFunction(CalibrationRecord calibrationRecord, string textToEvaluate)
        {
            CertificateExcelInfo excelInfo = new CertificateExcelInfo(calibrationRecord);

            string outputText = EvaluateTextFunction(excelInfo, textToEvaluate);
            return outputText;
        }

        /// <summary>
        /// 计量证书表达式出
        /// </summary>
        /// <param name="calibrationRecord">校验记录</param>
        /// <param name="textToEvaluate">输入文本</param>
        /// <returns></returns>
        public static string EvaluateTextFunction(Certificate certificate, string textToEvaluate)
        {
            CertificateExcelInfo excelInfo = new CertificateExcelInfo(certificate);

            string outputText = EvaluateTextFunction(excelInfo, textToEvaluate);
            return outputText;
        }

        /// <summary>
        /// 表达式求值
        /// </summary>
        /// <param name="certificateExcelInfo"></param>
        /// <param name="textToEvaluate"></param>
        /// <returns></returns>
        public static string EvaluateTextFunction(CertificateExcelInfo certificateExcelInfo, string textToEvaluate)
        {
            // A null data source or empty text returns the input unchanged, with nothing built or
            // cached.
            string outputText = textToEvaluate;
            if (certificateExcelInfo == null)
            {
                return outputText;
            }

            if (string.IsNullOrEmpty(outputText))
            {
                return outputText;
            }

            List<Match> matchedTextFunction;
            // Text with no placeholder skips the costly data building below entirely.
            if (TryMatchesTextFunction(outputText, out matchedTextFunction))
            {
                if (certificateExcelInfo.ExportData == null)
                {
                    // The template file name comes from the record's UUT configuration. When there
                    // is none, the cached default configuration for the UUT type is used.
                    var xlsfileName = certificateExcelInfo.Record.UUTConfiguration?.XlsTemplateConfigFile;
                    if (xlsfileName == null)
                    {
                        Cal2.DomainModel.TestConfiguration.UUTConfiguration uutConfig;
                        if (UUTProfileDAO.TryGetDefaultUUTConfigurationFromCache(certificateExcelInfo.Record.UUTInfo.UUTType, out uutConfig))
                        {
                            // The default configuration is stored back onto the record, so later
                            // evaluations of the same record skip the cache lookup.
                            certificateExcelInfo.Record.UUTConfiguration = uutConfig;
                            xlsfileName = uutConfig.XlsTemplateConfigFile;
                        }
                    }

                    if (xlsfileName != null)
                    {
                        string exportType = PressureExportHelper.ConvertXMLConfigToExport(xlsfileName);
                        // Resolves the export class by name in the Cal2.Wpf.Business.Base
                        // assembly. For example, an export type "X" becomes
                        // Cal2.Wpf.Business.ExportData.X; an unknown name gives a null type and no
                        // instance.
                        Type t = Type.GetType(string.Format("Cal2.Wpf.Business.ExportData.{0}, Cal2.Wpf.Business.Base", exportType));
                        if (t != null)
                            certificateExcelInfo.ExportData = Activator.CreateInstance(t) as ExportDataBase;
                    }
                    // Falls back to the base exporter when no template name, type or
                    // ExportDataBase instance was obtained, so ExportData is never null
                    // afterwards.
                    if (certificateExcelInfo.ExportData == null)
                    {
                        certificateExcelInfo.ExportData = new ExportDataBase();
                    }
                }

                // DataValues and the dictionary are computed once and reused across calls on the
                // same info object until SetDataSource clears them.
                if (certificateExcelInfo.DataValues == null)
                {
                    certificateExcelInfo.DataValues = certificateExcelInfo.ExportData.GetCoverNPOIData(certificateExcelInfo);
                }

                Dictionary<object, object> dataDict = certificateExcelInfo.DataValuesDictionary;
                if (dataDict == null)
                {
                    dataDict = ExcelBuildingTool.CreateKeyNpoiValueDictionary(certificateExcelInfo.DataValues);
                    certificateExcelInfo.DataValuesDictionary = dataDict;
                }

                foreach (Match match in matchedTextFunction)
                {
                    // The "key" group is defined by ExcelBuildingTool.NormalTextFunctionPattern;
                    // each match's text is replaced by the value stored under that key.
                    string key = match.Groups["key"].Value;
                    object value;
                    // Keys missing from the dictionary leave their placeholder text untouched, and
                    // a null value becomes an empty string.
                    if (dataDict.TryGetValue(key, out value))
                    {
                        string replacedStr = (value ?? string.Empty).ToString();
                        // String.Replace replaces every occurrence of the placeholder text, so
                        // repeated placeholders are all handled by the first matching entry.
                        outputText = outputText.Replace(match.Value, replacedStr);
                    }
                }
            }

            return outputText;
        }

        /// <summary>
        /// 测试计量证书表达式
        /// </summary>
        /// <param name="input"></param>
        /// <param name="matchedTextFunctions"></param>
        /// <returns></returns>
        public static bool TryMatchesTextFunction(string input, out List<Match> matchedTextFunctions)
        {
            bool result = false;
            matchedTextFunctions = null;

            // Matches are copied into a list only when at least one exists; with none, the out
            // list stays null and the result is false.
            MatchCollection matchCol = Regex.Matches(input, ExcelBuildingTool.NormalTextFunctionPattern);
            if (matchCol.Count > 0)
            {
                result = true;
                matchedTextFunctions = new List<Match>();
                foreach (Match match in matchCol)
                {
                    matchedTextFunctions.Add(match);
                }
            }

            return result;
        }
        #region ITextFunctionAssist

        /// <summary>
        /// 求值数据源
        /// </summary>
        public CertificateExcelInfo DataSource { get; private set; }

        public TextFunctionAssist()
        { }

        public TextFunctionAssist(object dataSource)
        {
            SetDataSource(dataSource);
        }

        /// <summary>
        /// 设置表达式求值的数据源
        /// </summary>
        /// <param name="dataSourceInstance"></param>
        public void SetDataSource(object dataSourceInstance)
        {
            // An unrecognised type, including null, leaves the current DataSource as it was.
            switch (dataSourceInstance)
            {
                case CalibrationRecord calibRecord:
                    DataSource = new CertificateExcelInfo(calibRecord);
                    // The cached export data, values and dictionary are cleared, forcing
                    // EvaluateTextFunction to rebuild them from this source.
                    DataSource.ExportData = null; DataSource.DataValues = null; DataSource.DataValuesDictionary = null;
                    break;
                case Certificate cert:
                    DataSource = new CertificateExcelInfo(cert);
                    DataSource.ExportData = null; DataSource.DataValues = null; DataSource.DataValuesDictionary = null;
                    break;
                case CertificateExcelInfo certExcelInfo:
                    DataSource = certExcelInfo;
                    // The passed-in info object itself is reset, so any caches it already held are
                    // discarded as well.
                    DataSource.ExportData = null; DataSource.DataValues = null; DataSource.DataValuesDictionary = null;
                    break;
                case UUT uut:
                    // A UUT is wrapped in base UUT info first; no reset is needed because the info
                    // object is new.
                    UUTBaseInfo uutInfo = UUTBaseInfo.CreateInstance(uut);
                    DataSource = new CertificateExcelInfo(uutInfo);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 清除数据源
        /// </summary>
        public void ClearDataSource()
        {
            DataSource = null;
        }

        /// <summary>
        /// 表达式求值
        /// </summary>
        /// <param name="textToEvaluate">远始表达式</param>
        /// <returns></returns>
        public string Evaluate(string textToEvaluate)
        {
            // With no data source set, the text is returned unchanged.
            string outputText = EvaluateTextFunction(DataSource, textToEvaluate);
            return outputText;
        }

        /// <summary>
        /// 使用指定数据源进行表达式求值
        /// </summary>
        /// <param name="dataSourceInstance">数据源</param>
        /// <param name="textToEvaluate">源始表达式</param>
        /// <returns></returns>
        public string Evaluate(object dataSourceInstance, string textToEvaluate)
        {
            // The given source replaces the stored DataSource and stays in place for later calls
            // to Evaluate(string).
            SetDataSource(dataSourceInstance);
            string outputText = Evaluate(textToEvaluate);

            return outputText;
        }
        #endregion
    }
}
