/*
 * Works out which worksheet names a certificate's Excel output should use, lists the sheets to
 * hide, writes system-log entries for certificate operations, and builds label reports that can be
 * saved as PDF. SheetConfigParse walks the XML sheet configuration from SheetConfig to Template to
 * business-type node to sheet-subtype node, and then to an optional CycleIndex or SetPointIndex
 * child. It hands the chosen node to GetSheetName or GetDefaultSheetName, which fill the caller's
 * ref strings. The AddSystemLog overloads wrap single items into collections before logging.
 * GetLabelReport fills a template through an export-data class in a fixed order of steps, and
 * LabelDataSourceToPdfFile writes that result to the label temp folder and converts it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Xml;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.Utils;
using Cal2.Util;
using Cal2.Wpf.Business.ExportData;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2Chart;
using CalroLix;
using Cal2.Wpf.Business.Helper;

namespace Cal2.Wpf.Business
{
    public partial class CertificateFileHelper
    {
        #region new

        /// <summary>
        /// Returns the chosen sheet name split on ':' and sets titleName and remainDefaultSheetName
        /// through ref. If no node matches, or the XML cannot be read, sheetName stays empty and
        /// the result is a one-item list holding "". In that case the ref outputs keep whatever
        /// values the caller passed in.
        /// </summary>
        private List<string> SheetConfigParse(string fileName, Certificate cert, SheetType sheetType, ref string titleName,ref string remainDefaultSheetName)
        {
            string sheetName = string.Empty;
            // Tapped sheet variants are only considered for dial pressure gauges under ISO17025;
            // for every other instrument isTapping stays false.
            bool isTapping = false;
            if (cert.CalRecord.UUTInfo is DialPressureGaugeInfo
                && cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
            {
                // Takes the tapping flag from the as-left profile, and falls back to the as-found
                // profile when as-left data or its profile is missing.
                if (null == cert.CalRecord.AsLeftData || null == cert.CalRecord.AsLeftData.Profile)
                    isTapping = (cert.CalRecord.AsFoundData.Profile as PressureCalibrationProfile).IsTapping;
                else
                    isTapping = (cert.CalRecord.AsLeftData.Profile as PressureCalibrationProfile).IsTapping;
            }

            try
            {
                XmlDocument xd = new XmlDocument();
                xd.Load(fileName);
                XmlElement root = xd.DocumentElement;
                XmlNodeList nl = root.SelectNodes("SheetConfig");
                foreach (XmlNode node in nl)
                {
                    // Only a SheetConfig whose Language attribute equals the current UI culture is
                    // used; a node without that attribute is skipped.
                    if (node.Attributes["Language"] == null
                        || node.Attributes["Language"].Value != LanguageHelper.Instance.CurrentCulture)
                    {
                        continue;
                    }
                    XmlNodeList templates = node.SelectNodes("Template");
                    string tempFileName = string.Empty;
                    int uutType = 0;
                    int subUUTType = 0;
                    foreach (XmlNode template in templates)
                    {
                        // A template must match the record's UUT type ID. Under ISO17025 its Name
                        // must also equal the configured XLS template file name.
                        tempFileName = template.Attributes["Name"].Value;
                        uutType = XmlHelper.GetAttributeIntValue(template, "UUTTypeID");
                        subUUTType = XmlHelper.GetAttributeIntValue(template, "SubUUTTypeID");
                        if (cert.CalRecord.UUTConfiguration.StandardType.TypeID == IndustryStandardType.ISO17025.TypeID)
                        {
                            if (cert.CalRecord.UUTConfiguration.XlsTemplateFileName != tempFileName)
                            {
                                continue;
                            }
                        }
                        if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID != uutType)
                        {
                            continue;
                        }
                        else
                        {
                            // The sub-type filter applies only when the UUT type defines sub-types
                            // and the template gives a non-zero SubUUTTypeID. A template with
                            // SubUUTTypeID 0 matches any sub-type.
                            if (cert.CalRecord.UUTInfo.UUTType.SubUUTTypeList != null 
                                && cert.CalRecord.UUTInfo.UUTType.SubUUTTypeList.Count > 0
                                && subUUTType != 0)
                            {
                                // A record with no sub-type selected is given the first entry of
                                // the type's sub-type list. This writes to the certificate itself,
                                // so the change outlives this call.
                                if (cert.CalRecord.UUTInfo.SubUUTType == null) 
                                    cert.CalRecord.UUTInfo.SubUUTType = cert.CalRecord.UUTInfo.UUTType.SubUUTTypeList[0];

                                if (cert.CalRecord.UUTInfo.SubUUTType.UUTTypeID != subUUTType)
                                {
                                    continue;
                                }
                            }

                            XmlNodeList sheetTypes = template.ChildNodes;
                            foreach (XmlNode sheetTypeNode in sheetTypes)
                            {
                                // Child nodes of the template are matched to the certificate's
                                // business type by comparing their ID attribute text with the type
                                // ID as a string.
                                if (sheetTypeNode.Attributes["ID"].Value != cert.BusinessType.TypeID.ToString())
                                {
                                    continue;
                                }
                                XmlNodeList sheetSubTypes = sheetTypeNode.ChildNodes;
                                foreach (XmlNode sheetSubTypeNode in sheetSubTypes)
                                {
                                    // Inside the business-type node, the matching node is the one
                                    // whose ID equals the requested SheetType's ID.
                                    if (sheetSubTypeNode.Attributes["ID"].Value != sheetType.ID.ToString())
                                    {
                                        continue;
                                    }
                                    // A sheet-subtype node without a DataFormatID applies to every
                                    // data format, so its own default names are used and the
                                    // search ends.
                                    if (String.IsNullOrEmpty(XmlHelper.GetAttributeStringValue(sheetSubTypeNode, "DataFormatID")))
                                    {
                                        GetDefaultSheetName(cert, ref titleName, ref remainDefaultSheetName, ref sheetName, isTapping,
                                            sheetSubTypeNode);
                                        break;
                                    }

                                    // find matched DataFormat
                                    if (XmlHelper.GetAttributeIntValue(sheetSubTypeNode, "DataFormatID") != cert.DataFormat.ID)
                                    {
                                        // A node whose DataFormatID differs from the certificate's
                                        // data format is skipped, and the next sibling is tried.
                                        continue;
                                    }

                                    XmlNodeList sp = sheetSubTypeNode.ChildNodes;
                                    // A matching node with no children cannot be refined by cycle
                                    // or point count, so its default names are used.
                                    if (sp == null || sp.Count < 1)
                                    {
                                        GetDefaultSheetName(cert, ref titleName, ref remainDefaultSheetName, ref sheetName, isTapping,
                                            sheetSubTypeNode);
                                        break;
                                    }
                                    foreach (XmlNode xmlNode in sp)
                                    {
                                        // The cycle count comes from the as-found profile when
                                        // there is no as-left data, and otherwise from as-left. It
                                        // is compared as text, so a profile with 3.0 cycles gives
                                        // "3" and matches a CycleIndex whose Value is "3".
                                        if (xmlNode.Name == "CycleIndex")
                                        {
                                            if (null == cert.CalRecord.AsLeftData && null != cert.CalRecord.AsFoundData)
                                            {
                                                if (null == cert.CalRecord.AsFoundData.Profile
                                                    || double.IsNaN(cert.CalRecord.AsFoundData.Profile.Cycles))
                                                {
                                                    // A missing profile or a NaN cycle count cannot
                                                    // select a child, so the node's default names are
                                                    // used instead.
                                                    GetDefaultSheetName(cert, ref titleName, ref remainDefaultSheetName, ref sheetName, isTapping,
                                                    sheetSubTypeNode);
                                                    break;
                                                }
                                                if (xmlNode.Attributes["Value"].Value != cert.CalRecord.AsFoundData.Profile.Cycles.ToString())
                                                {
                                                    // Moves on to the next child entry until one has a
                                                    // Value equal to the cycle count.
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                if (null == cert.CalRecord.AsLeftData.Profile
                                                    || double.IsNaN(cert.CalRecord.AsLeftData.Profile.Cycles))
                                                {
                                                    GetDefaultSheetName(cert, ref titleName, ref remainDefaultSheetName, ref sheetName, isTapping,
                                                    sheetSubTypeNode);
                                                    break;
                                                }
                                                if (xmlNode.Attributes["Value"].Value != cert.CalRecord.AsLeftData.Profile.Cycles.ToString())
                                                {
                                                    continue;
                                                }
                                            }
                                            // The matched CycleIndex child supplies the sheet
                                            // name, and the parent node supplies the remaining
                                            // default name and the title.
                                            GetSheetName(cert, ref titleName, ref remainDefaultSheetName, ref sheetName, isTapping,
                                                sheetSubTypeNode, xmlNode);
                                            break;
                                        }

                                        // Selects by the number of set points, using the same
                                        // as-found/as-left choice as CycleIndex. For example, 5
                                        // points give "5".
                                        if (xmlNode.Name == "SetPointIndex")
                                        {
                                            if (null == cert.CalRecord.AsLeftData && null != cert.CalRecord.AsFoundData )
                                            {
                                                if (null == cert.CalRecord.AsFoundData.Profile 
                                                    || cert.CalRecord.AsFoundData.Profile.Points == null 
                                                    || cert.CalRecord.AsFoundData.Profile.Points.Count == 0
                                                    || cert.CalRecord.AsFoundData.Profile.Points.Count > sp.Count)
                                                {
                                                    // With no points, or with more points than there are
                                                    // child entries (for example 5 points but 4
                                                    // children), the node's default names are used.
                                                    GetDefaultSheetName(cert, ref titleName, ref remainDefaultSheetName, ref sheetName,
                                                        isTapping,
                                                        sheetSubTypeNode);
                                                    break;
                                                }
                                                if (xmlNode.Attributes["Value"].Value != cert.CalRecord.AsFoundData.Profile.Points.Count.ToString())
                                                {
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                if (null == cert.CalRecord.AsLeftData.Profile
                                                    || cert.CalRecord.AsLeftData.Profile.Points == null
                                                    || cert.CalRecord.AsLeftData.Profile.Points.Count == 0
                                                    || cert.CalRecord.AsLeftData.Profile.Points.Count > sp.Count)
                                                {
                                                    GetDefaultSheetName(cert, ref titleName, ref remainDefaultSheetName, ref sheetName,
                                                        isTapping,
                                                        sheetSubTypeNode);
                                                    break;
                                                }
                                                if (xmlNode.Attributes["Value"].Value != cert.CalRecord.AsLeftData.Profile.Points.Count.ToString())
                                                {
                                                    continue;
                                                }
                                            }      
                                            // The matched SetPointIndex child supplies the sheet
                                            // name, in the same way as for a cycle match.
                                            GetSheetName(cert, ref titleName, ref remainDefaultSheetName, ref sheetName, isTapping,
                                                sheetSubTypeNode, xmlNode);
                                            break;
                                        }                                        
                                    }
                                    // Only the first sheet-subtype node that passes the
                                    // data-format check is examined. If none of its children
                                    // match, sheetName stays empty.
                                    break;
                                }
                                // The search stops after the first business-type node with a
                                // matching ID, even if no sheet subtype in it matched.
                                break;
                            }
                            // The search also stops after the first template that passes the type
                            // checks, so a later template with a better fit is never reached.
                            break;
                        }
                    }
                    // Only the first SheetConfig for the current language is searched; any later
                    // one for the same language is ignored.
                    break;
                }
            }
            catch (Exception ex)
            {
                // Any exception while loading or walking the XML is logged and swallowed, and the
                // method then returns whatever sheetName held at that point.
                Cal2Logger.Instance.Exception(ex);
            }

            // A value such as "Cover:Data" becomes ["Cover", "Data"], so one config entry can name
            // several sheets.
            return sheetName.Split(':').ToList();
        }

        /// <summary>
        /// Sets the sheet name from the matched cycle or set-point child, and sets the remaining
        /// default name and the title from the sheet-subtype node. Untapped instruments use the
        /// SheetName family of attributes and tapped ones use the TappedSheetName family. A
        /// non-default UUT configuration prefers the Blank* variant of each attribute when it is
        /// present.
        /// </summary>
        private void GetSheetName(Certificate cert, ref string titleName, ref string remainDefaultSheetName, ref string sheetName,
             bool isTapping, XmlNode sheetTypeNode, XmlNode cycleNumberNode)
        {
            if (!isTapping)
            {
                if (!cert.CalRecord.UUTConfiguration.IsDefault)
                {
                    // For a non-default configuration, BlankSheetName is used when the child has
                    // it; otherwise SheetName is used.
                    sheetName = cycleNumberNode.Attributes["BlankSheetName"] != null ?
                        cycleNumberNode.Attributes["BlankSheetName"].Value : cycleNumberNode.Attributes["SheetName"].Value;
                    remainDefaultSheetName = sheetTypeNode.Attributes["BlankSheetName"] != null ? sheetTypeNode.Attributes["BlankSheetName"].Value : sheetTypeNode.Attributes["DefaultSheetName"].Value;
                }
                else
                {
                    sheetName = cycleNumberNode.Attributes["SheetName"].Value;
                    remainDefaultSheetName = sheetTypeNode.Attributes["DefaultSheetName"].Value;
                }
                // The title always comes from the sheet-subtype node, whichever branch chose the
                // names.
                titleName = sheetTypeNode.Attributes["Title"].Value;
            }
            else
            {
                // Tapped instruments read the Tapped* attributes instead, again preferring the
                // Blank* variant for a non-default configuration.
                if (!cert.CalRecord.UUTConfiguration.IsDefault)
                {
                    sheetName = cycleNumberNode.Attributes["BlankTappedSheetName"] != null ?
                        cycleNumberNode.Attributes["BlankTappedSheetName"].Value : cycleNumberNode.Attributes["TappedSheetName"].Value;
                    remainDefaultSheetName = sheetTypeNode.Attributes["BlankTappedSheetName"] != null ? sheetTypeNode.Attributes["BlankTappedSheetName"].Value
                        : (sheetTypeNode.Attributes["TappedSheetName"].Value != null ? sheetTypeNode.Attributes["TappedSheetName"].Value : sheetTypeNode.Attributes["TappedSheetName"].Value);
                }
                else
                {
                    sheetName = cycleNumberNode.Attributes["TappedSheetName"].Value;
                    remainDefaultSheetName = sheetTypeNode.Attributes["TappedSheetName"].Value ==  null ? sheetTypeNode.Attributes["DefaultSheetName"].Value : sheetTypeNode.Attributes["TappedSheetName"].Value;
                }
                titleName = sheetTypeNode.Attributes["Title"].Value;
            }
        }

        /// <summary>
        /// Used when no cycle or set-point child decides the sheet. The name is taken straight from
        /// the sheet-subtype node using the same tapped/blank preference as GetSheetName, and
        /// remainDefaultSheetName is then set to that same name.
        /// </summary>
        private void GetDefaultSheetName(Certificate cert, ref string titleName, ref string remainDefaultSheetName, ref string sheetName,
         bool isTapping, XmlNode sheetTypeNode)
        {
            if (!isTapping)
            {
                if (!cert.CalRecord.UUTConfiguration.IsDefault)
                    sheetName = sheetTypeNode.Attributes["BlankSheetName"] != null ? sheetTypeNode.Attributes["BlankSheetName"].Value : sheetTypeNode.Attributes["DefaultSheetName"].Value;
                else
                    sheetName = sheetTypeNode.Attributes["DefaultSheetName"].Value;
                titleName = sheetTypeNode.Attributes["Title"].Value;
            }
            else
            {
                if (!cert.CalRecord.UUTConfiguration.IsDefault)
                    sheetName = sheetTypeNode.Attributes["BlankTappedSheetName"] != null ? sheetTypeNode.Attributes["BlankTappedSheetName"].Value :
                        (sheetTypeNode.Attributes["TappedSheetName"].Value != null ? sheetTypeNode.Attributes["TappedSheetName"].Value : sheetTypeNode.Attributes["TappedSheetName"].Value);
                else
                    sheetName = sheetTypeNode.Attributes["TappedSheetName"].Value != null ? sheetTypeNode.Attributes["TappedSheetName"].Value : sheetTypeNode.Attributes["DefaultSheetName"].Value;
                titleName = sheetTypeNode.Attributes["Title"].Value;
            }
            // With no child match there is no separate remainder sheet, so the remaining default
            // name mirrors the chosen sheet name.
            remainDefaultSheetName = sheetName;
        }

        /// <summary>
        /// Reads HiddenSheets from the config and returns the SheetName of each HiddenSheet under
        /// the JJG or ISO17025 child, depending on the record's standard. Any other standard, or a
        /// missing node, gives an empty list.
        /// </summary>
        private List<string> GetHiddenSheetNames(string fileName, Certificate cert)
        {
            var names = new List<string>();
            try
            {
                XmlDocument xd = new XmlDocument();
                xd.Load(fileName);
                XmlElement root = xd.DocumentElement;
                var hiddenSheetListNode = root.SelectSingleNode("HiddenSheets");
                if (hiddenSheetListNode != null)
                {
                    XmlNode sheetListNode = null;
                    if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        sheetListNode = hiddenSheetListNode.SelectSingleNode("JJG");
                    }
                    else if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                    {
                        sheetListNode = hiddenSheetListNode.SelectSingleNode("ISO17025");
                    }
                    if (sheetListNode != null)
                    {
                        var sheets = sheetListNode.SelectNodes("HiddenSheet");
                        foreach (XmlNode xmlNode in sheets)
                        {
                            string sheetName = XmlHelper.GetAttributeStringValue(xmlNode, "SheetName");
                            names.Add(sheetName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                // On an exception, names already collected before the failure are still returned.
                return names;
            }
            return names;
        }

        /// <summary>
        /// Record exports follow the data-center e-signature setting, while Certificate and
        /// Notification exports follow the cert-center setting. Any other type name gives false.
        /// </summary>
        public static bool IsEnableSignature(string certType)
        {
            bool enableSign = false;
            if (certType == SheetType.Record.Name)
                enableSign = GlobalParam.Instance.IsEnableDataCenterESignature;
            else if (certType == SheetType.Certificate.Name || certType == SheetType.Notification.Name)
                enableSign = GlobalParam.Instance.IsEnableCertCenterESignature;
            return enableSign;
        }

        /// <summary>
        /// Wraps one data view in a collection so that all logging goes through the collection
        /// overload.
        /// </summary>
        public static void AddSystemLog(CertificateDataView cdv , string operationTypeResxName)
        {
            AddSystemLog(new ObservableCollection<CertificateDataView>() { cdv }, operationTypeResxName);
        }

        /// <summary>
        /// Writes one log entry covering every item, and only when system logging is turned on
        /// globally. The module name is always the certificates module resource.
        /// </summary>
        public static void AddSystemLog(IEnumerable<CertificateDataView> cdvList, string operationTypeResxName)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog sLog = new SystemLog();
                string moduleName = LanguageHelper.Instance.GetString("MODULE_CLASS_CALCERTIFICATES");
                string uutTypeName = "";
                List<string> opIDs = new List<string>();
                List<string> uutIDs = new List<string>();
                foreach (var cdv in cdvList)
                {
                    opIDs.Add(cdv.DataNumber);
                    uutIDs.Add(cdv.CertNo);
                    // Each item overwrites the type name, so the entry records the last item's UUT
                    // type. An empty collection leaves the name as "".
                    uutTypeName = UUTTypeHelper.GetUUTType((int)cdv.UUTTypeID).Name;
                }
                string operationType = LanguageHelper.Instance.GetString(operationTypeResxName);
                sLog = SystemLog.CreateLog(moduleName, uutTypeName, operationType, opIDs, uutIDs);
                SystemLogDAO dm = new SystemLogDAO();
                dm.AddLog(sLog);
            }
        }

        /// <summary>
        /// Wraps one certificate in a collection so that it is logged through the collection
        /// overload below.
        /// </summary>
        public static void AddSystemLog(Certificate cdv, string operationTypeResxName)
        {
            AddSystemLog(new ObservableCollection<Certificate>() { cdv }, operationTypeResxName);
        }

        /// <summary>
        /// The module name here comes from the current module ID, unlike the data-view overload.
        /// </summary>
        public static void AddSystemLog(IEnumerable<Certificate> cdvList, string operationTypeResxName)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog sLog = new SystemLog();
                string moduleName = LanguageHelper.Instance.GetString(ModuleManager.Instance.CurrentModuleID);
                List<string> opIDs = new List<string>();
                List<string> uutIDs = new List<string>();
                List<string> uutTypes = new List<string>();
                foreach (var cdv in cdvList)
                {
                    // A certificate without a calibration record still contributes its CertNo, but
                    // adds no record number or UUT type.
                    if(cdv.CalRecord!=null)
                    {
                        if(cdv.CalRecord.CalibrationInfo!=null)
                            opIDs.Add(cdv.CalRecord.CalibrationInfo.RecordNo);
                        if (cdv.CalRecord.UUTInfo != null)
                        {
                            var uutTypeName = UUTTypeHelper.GetUUTType(cdv.CalRecord.UUTInfo.UUTType.UUTTypeID).Name;
                            // UUT type names are de-duplicated and then joined with commas. For
                            // example, three gauges and one transmitter give two names.
                            if (!uutTypes.Contains(uutTypeName))
                            {
                                uutTypes.Add(uutTypeName);
                            }
                        }
                    }
                    uutIDs.Add(cdv.CertNo);
                }
                string operationType = LanguageHelper.Instance.GetString(operationTypeResxName);
                sLog = SystemLog.CreateLog(moduleName, string.Join(",",uutTypes), operationType, opIDs, uutIDs);
                SystemLogDAO dm = new SystemLogDAO();
                dm.AddLog(sLog);
            }
        }

        /// <summary>
        /// Wraps one certificate ID in a list so that it is logged through the ID-list overload
        /// below.
        /// </summary>
        public static void AddSystemLog(string cdvID, string operationTypeResxName)
        {
            AddSystemLog(new List<string>() { cdvID }, operationTypeResxName);
        }

        /// <summary>
        /// Loads the data views for the given certificate IDs and logs them. When the lookup
        /// returns nothing, no entry is written.
        /// </summary>
        public static void AddSystemLog(IEnumerable<string> cdvIDList, string operationTypeResxName)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                var cdvList = CertificateDataViewDAO.GetCertificateDataViewByCertIDList(cdvIDList.ToList());
                if (cdvList != null && cdvList.Count() > 0)
                {
                    AddSystemLog(cdvList, operationTypeResxName);
                }
            }
        }

        /// <summary>
        /// Builds the label workbook from the template. The steps run in this order: run the
        /// "Before" initial functions, fill the data, run the "After" initial functions, resolve
        /// the comment rules, and then insert barcodes, signatures and seals before folding rows.
        /// </summary>
        public static ExcelBuilderAdapter GetLabelReport(CertificateExcelInfo certificateExcelInfo)
        {
            CalibrationRecord record = certificateExcelInfo.Record;
            Certificate cert = certificateExcelInfo.Certificate;
            string templateFilePath = certificateExcelInfo.TemplateFilePath;

            var excelBuilder = CreateNpoiExcelInstance(templateFilePath
                , GlobalParam.Instance.ExcelFileReadComponentType);
            List<string> allDisplaySheets = excelBuilder.GetAllDisplaySheets();

            ExportDataBase exportData;
            // When a template config is set, its name is converted to an export class name and
            // loaded by reflection from Cal2.Wpf.Business.Base. Otherwise the plain ExportDataBase
            // is used.
            var defaultTemplate = record?.UUTConfiguration?.XlsTemplateConfigFile;
            if (!string.IsNullOrEmpty(defaultTemplate))
            {
                var exportClassName = PressureExportHelper.ConvertXMLConfigToExport(defaultTemplate);
                Type t = Type.GetType(string.Format("Cal2.Wpf.Business.ExportData.{0}" +
                                 ", Cal2.Wpf.Business.Base", exportClassName));
                exportData = Activator.CreateInstance(t) as ExportDataBase;
            }
            else
            {
                exportData = new ExportDataBase();
            }

            // The initial-function steps run only when the template contains the export class's
            // initial sheet.
            var hasInitialSheet = excelBuilder.IsExistSheet(exportData.InitialSheetName);
            if (hasInitialSheet)
            {
                //获取InitialFunctions中的函数定义
                var initialFunctions = InitialFunctionHelper.GetAllInitialFunctionArgs(excelBuilder, exportData.InitialSheetName);
                //执行自定义函数
                if (cert != null)
                {
                    // "Before" functions run ahead of the data fill, and only when a certificate
                    // is present. They are skipped for a record-only source.
                    InitialFunctionHelper.ExecuteCustomStateFunctions(excelBuilder, initialFunctions, cert, "Before");
                }
                // Prepares the initial sheet's text functions for empty values before the data is
                // written.
                InitialFunctionHelper.InitialTextFunctionEmptyFillChar(excelBuilder, exportData.InitialSheetName);
            }

            var builderNpoiValue = exportData.GetCoverNPOIData(certificateExcelInfo);

            // Writes the cover values into the workbook by key; the steps after this one see the
            // filled cells.
            excelBuilder.SetDataByKey(builderNpoiValue);

            if (hasInitialSheet)
            {
                //获取InitialFunctions中的函数定义
                var initialFunctions = InitialFunctionHelper.GetAllInitialFunctionArgs(excelBuilder, exportData.InitialSheetName);
                //执行自定义函数
                if (cert != null)
                {
                    InitialFunctionHelper.ExecuteCustomStateFunctions(excelBuilder, initialFunctions, cert, "After");
                }
            }
            // Collects the JSON comment rules for each displayed sheet, keyed by sheet name. These
            // keys drive the barcode, signature, seal and fold-row steps that follow.
            var hintConfiguration = excelBuilder.GetSheetJsonCommentRules(allDisplaySheets,false);

            var results = ExcelBuildingTool.Convert(builderNpoiValue);
            foreach (var rules in hintConfiguration.Values)
            {
                foreach (var rule in rules)
                {
                    // Text functions inside each rule value are replaced with values from the same
                    // cover data used for the fill.
                    rule.Value = ExcelBuildingTool.ParseTextFunction(results, rule.Value);
                }
            }

            foreach (var sheetName in hintConfiguration.Keys)
            {
                CertificateExcelBuilder.InsertBarcodePicture(excelBuilder, certificateExcelInfo, sheetName, hintConfiguration);
            }

            #region 插入签字栏签名
            var exportType = certificateExcelInfo.ExportType.Name;
            // Signature images are inserted only when e-signing is enabled for this export type;
            // see IsEnableSignature.
            if (IsEnableSignature(exportType))
            {
                foreach (var sheetName in hintConfiguration.Keys)
                {
                    CertificateExcelBuilder.InsertCalibrationSignatures(excelBuilder, certificateExcelInfo, sheetName, hintConfiguration);
                }
            }
            #endregion

            #region 插入印章

            if (cert != null)
            {
                // The seal is added only when the seal policy is not Disable and the certificate
                // has reached the stage the policy names: tested, audited or approved.
                if (GlobalParam.Instance.SealPolicy != ESealPolicy.Disable &&
                    (GlobalParam.Instance.SealPolicy == ESealPolicy.AfterTest && cert.IsTestResult() ||
                      GlobalParam.Instance.SealPolicy == ESealPolicy.AfterAudit && cert.IsAudit() ||
                      GlobalParam.Instance.SealPolicy == ESealPolicy.AfterApproval && cert.IsApproval()))
                {
                    foreach (var sheetName in hintConfiguration.Keys)
                    {
                        CertificateExcelBuilder.InsertESeal(excelBuilder, certificateExcelInfo, sheetName, hintConfiguration);
                    }
                }
            }

            #endregion

            #region 折行
            foreach (var sheetName in hintConfiguration.Keys)
            {
                // Row folding runs last, after all text and images are in place.
                CertificateExcelBuilder.DoFoldRow(excelBuilder, certificateExcelInfo, sheetName, sheetName, hintConfiguration);
            } 
            #endregion

            // Only when NLog's global threshold is Debug or lower is a preview copy written, as
            // TempLabel plus the template's extension, to the label temp folder.
            if (NLog.LogManager.GlobalThreshold.CompareTo(NLog.LogLevel.Debug) <= 0)
            {
                //save to file preView
                excelBuilder.SetData(builderNpoiValue);

                string tempContent = Path.GetExtension(templateFilePath);
                var tempFileName = @"TempLabel" + tempContent;
                string fileFolder = Cal2FileSystem.Instance.TempsLabelFolder;
                string fileNameAndPath = Path.Combine(fileFolder, tempFileName);
                excelBuilder.WriteToFile(fileNameAndPath);
            }
            return excelBuilder;
        }

        /// <summary>
        /// The path is the settings-based certificate file name plus the extension, placed in the
        /// label temp folder. The folder is created if it does not exist.
        /// </summary>
        public static string BuildLabelFileName(Certificate cert, string fileExtension)
        {
            var fileName = BuildCertificateFileNameBySettings(SheetType.Certificate, cert.CalRecord);
            var newName = fileName + fileExtension;

            string folder = Cal2FileSystem.Instance.TempsLabelFolder;
            //文件夹为空时，创建
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);

            string path = Path.Combine(folder, newName);

            return path;
        }

        /// <summary>
        /// Places the given file name in the label temp folder, creating the folder first if
        /// needed.
        /// </summary>
        public static string BuildLabelTempFilePath(string fullFileName)
        {
            var folder = Cal2FileSystem.Instance.TempsLabelFolder;
            //文件夹为空时，创建
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);

            string path = Path.Combine(folder, fullFileName);
            return path;
        }

        /// <summary>
        /// Same as BuildLabelTempFilePath, but uses the Excel temp folder.
        /// </summary>
        public static string BuildTempFilePath(string fullFileName)
        {
            var folder = Cal2FileSystem.Instance.TempExcelPath;
            //文件夹为空时，创建
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);

            string path = Path.Combine(folder, fullFileName);
            return path;
        }

        /// <summary>
        /// 根据提供的数据源，生成pdf格式的报告
        /// </summary>
        /// <param name="labelDataSource"></param>
        /// <returns></returns>
        public static string LabelDataSourceToPdfFile(CertificateExcelInfo labelDataSource)
        {
            var templateFilePath = labelDataSource.TemplateFilePath;
            // With no template path there is nothing to build, so the method returns null.
            if (templateFilePath == null)
            {
                return null;
            }

            var excelBuilder = GetLabelReport(labelDataSource);

            var labelTemplateFileName = Path.GetFileName(templateFilePath);
            var tempFilePath = BuildLabelTempFilePath(labelTemplateFileName);
            // The filled workbook is saved under the template's own file name in the label temp
            // folder, and that file is the input for the PDF conversion.
            excelBuilder.WriteToFile(tempFilePath);

            string pdfFilePath = null;
            var excelFileExtension = Path.GetExtension(tempFilePath).ToLower();
           
            // The converter sets pdfFilePath through ref. If the conversion reports failure, the
            // method returns null.
            if (!OfficeHelper.ConvertFromExcelToPdf(tempFilePath, ref pdfFilePath))
            {
                return null;
            }
            return pdfFilePath;
        }

        #endregion new

        /// <summary>
        /// Rewrites the XLS template config names on the record in place, setting the calibration
        /// record's name from the uncertainty record's converted value. It returns null when the
        /// converted name is empty and otherwise delegates the build.
        /// </summary>
        public ExcelBuilderAdapter CreateUncertaintyNPOIReport(string certType, UncertaintyEvaluationRecord record, Certificate cert)
        {
            if (record.CalRecord != null)
            {
                record.CalRecord.UUTConfiguration.XlsTemplateConfigFile = PressureExportHelper.ConvertXMLConfigToExport(record.UUTConfiguration.XlsTemplateConfigFile);
            }
            record.UUTConfiguration.XlsTemplateConfigFile = PressureExportHelper.ConvertXMLConfigToExport(record.UUTConfiguration.XlsTemplateConfigFile);
            var fileName = record.UUTConfiguration.XlsTemplateConfigFile;
            var fileExtension = Path.GetExtension(fileName);
    
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            #region NPOI
            return CreateUncertaintyNPOIReportByExportData(certType, record, cert);
            #endregion
        }
    }
}
