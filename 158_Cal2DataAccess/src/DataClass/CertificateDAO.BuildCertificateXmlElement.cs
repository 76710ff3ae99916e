/*
 * Turns one calibration certificate into a detached XmlElement tree built from nodes of the passed
 * XmlDocument. Nothing is appended to the document itself, so the caller must attach the result.
 * Instrument types outside a fixed list get an empty element, and a missing certificate or record
 * gets null. Otherwise a status node and base fields are written, and for ClassID 100 the
 * instrument, calibration-condition and result sections follow. Those sections come from an export
 * profile whose cell values are overlaid with computed values and then routed by substrings of
 * each entry's Description path.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using Cal2.Dongles.Client.Interfaces;
using Cal2.DomainModel.Calibration;
using Cal2.Core;
using Cal2.Util;
using System.Collections;
using Cal2.Wpf.Helpers;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Data.Entity;


using Cal2.Wpf.ModuleBase.Localization;

using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.SpreadSheet.Utils;
using Cal2.DomainModel.Calibration.TestData;
using System.Xml;
using Cal2.Wpf.ModuleBase;


using Cal2.DomainModel.Calibration.UUTInfo;




namespace Cal2.DataAccess.DataClass
{
    public partial class CertificateDAO
    {

        /// <summary>
        /// 生成证书的 XmlElement
        /// 从service 接口获取证书信息时，将特殊格式制作成自定义XML格式
        /// </summary>
        public static XmlElement BuildCertificateXmlElement(XmlDocument xmldoc, string type, string key, Certificate cert, ref bool isBuildSuccess, Boolean isAppendErrorNode = false)
        {
            string fileName = (cert == null || cert.CalRecord == null) ? null : cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile;
            // Path.GetExtension returns null for a null path. Otherwise it returns the extension
            // with its leading dot, for example ".b" from "a.b".
            string fileExtendName = Path.GetExtension(fileName);

            // Only these instrument type IDs get a full certificate body. Any other type returns
            // an empty Certificate element at once and leaves isBuildSuccess as the caller passed
            // it.
            List<int> specialForamtUutTypeIDArray = new List<int>() { 100100, 
                100105, 100110, 100200, 100300, 100400, 100600, 100700, 100800, 100900 };
            // A null certificate or a null record does not take this early exit, because the first
            // two tests fail. Both cases fall into the else branch and end in the 2001 null return
            // below.
            if (cert != null && cert.CalRecord != null && !specialForamtUutTypeIDArray.Contains(cert.CalRecord.UUTInfo.UUTType.UUTTypeID))
            {
                // The element is created from xmldoc but not attached, and it has no children.
                // Even with isAppendErrorNode set to true, this path returns no status node and no
                // text child.
                return xmldoc.CreateElement("Certificate");
            }
            else
            {
                // Set to true before the checks below. Only the early returns that yield null set
                // it back to false.
                isBuildSuccess = true;
                #region 根据UUTTypeID 生成证书
                // Zero is the starting code. It stays in Error_Code unless one of the checks below
                // explicitly overwrites that node's text.
                int errorCode = 0;
                string errorInfo = string.Empty;

                // The empty text child makes the element serialize with an explicit end tag, for
                // example <Certificate></Certificate>, instead of a self-closing tag. The same
                // pattern is used for every container element below.
                XmlElement CertificateXmlElement = xmldoc.CreateElement("Certificate");
                // One textNode variable is reused for every element. Each CreateTextNode call
                // makes a fresh node, so reassigning the variable never moves or changes a node
                // that is already appended.
                XmlText textNode = xmldoc.CreateTextNode("");
                CertificateXmlElement.AppendChild(textNode);

                // The status element holds the error code and message. The Error_Code and
                // Error_Information nodes are kept in variables so their InnerText can be
                // overwritten later, after the status node is already in the tree.
                XmlElement Certificate_Response_Status = xmldoc.CreateElement("Certificate_Response_Status");
                textNode = xmldoc.CreateTextNode("");
                Certificate_Response_Status.AppendChild(textNode);

                XmlElement Error_Code = xmldoc.CreateElement("Error_Code");
                // The node copies errorCode's current text here. A later change to the local
                // errorCode alone would not reach it, which is why every error branch also assigns
                // Error_Code.InnerText.
                textNode = xmldoc.CreateTextNode(errorCode.ToString());
                Error_Code.AppendChild(textNode);
                Certificate_Response_Status.AppendChild(Error_Code);

                XmlElement Error_Information = xmldoc.CreateElement("Error_Information");
                textNode = xmldoc.CreateTextNode(errorInfo);
                Error_Information.AppendChild(textNode);
                // Inside the status node, Error_Code comes before Error_Information because
                // AppendChild always adds at the end, in call order.
                Certificate_Response_Status.AppendChild(Error_Information);

                // The status node is attached only on request. Later writes to Error_Code and
                // Error_Information still reach the output because they change the same node
                // objects.
                if (isAppendErrorNode)
                    CertificateXmlElement.AppendChild(Certificate_Response_Status);

                // This is the only place where a null certificate or a null record is handled. The
                // type filter above lets both cases through to here.
                if (cert == null || cert.CalRecord == null)
                {
                    // Code 2001 means the certificate or its record is absent. The caller gets
                    // null with isBuildSuccess false, so the status text written here is reachable
                    // only through the caller's own nodes.
                    errorCode = 2001;
                    // The message is two localized texts joined by a comma, then a colon and the
                    // raw key. For example, key "C-17" ends the text with ":C-17". The key is
                    // inserted as given, without trimming or checks.
                    errorInfo = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DATADOESNOTEXIST") + "," +
                         LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTIFICATEIDIS") + ":" + key;
                    Error_Code.InnerText = errorCode.ToString();
                    Error_Information.InnerText = errorInfo;
                    // Setting the flag back to false is what tells the caller that the null return
                    // is a failure and not an empty result.
                    isBuildSuccess = false;
                    return null;
                }
                else
                {
                    // A format other than AsFound needs as-left data. This check records error
                    // 2002 but does not stop the build, so the XML is still produced and
                    // isBuildSuccess stays true.
                    if (cert.DataFormat != TestDataType.AsFound && cert.CalRecord.AsLeftData == null)
                    {
                        // Both 2002 branches use the same code. Only the message text tells a
                        // missing as-left data set from a missing as-found one.
                        errorCode = 2002;
                        // Placeholder {0} gets the label for either the certificate ID or the
                        // certificate number, depending on which key type the caller used.
                        // Placeholder {1} gets the key itself.
                        errorInfo = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DATAEXCEPTION_0_1")
                        + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXCEPTION") + ":" +
                        LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ASLEFTDATAISEMPTY"), type == "CertificateID" ? LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTIFICATEID")
                        : LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTNO"), key);
                        Error_Code.InnerText = errorCode.ToString();
                        Error_Information.InnerText = errorInfo;
                    }
                    else if (cert.DataFormat != TestDataType.AsLeft && cert.CalRecord.AsFoundData == null)
                    {
                        // This branch runs only when the as-left check did not fire. So when a
                        // format needs both data sets and both are missing, the as-left message is
                        // the one recorded.
                        errorCode = 2002;
                        // This is built like the as-left message, with the as-found text in its
                        // place. The three localized texts are joined first, and string.Format
                        // then fills the {0} and {1} placeholders in the joined text.
                        errorInfo = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DATAEXCEPTION_0_1")
                        + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXCEPTION") + ":" +
                        LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ASFOUNDDATAISEMPTY"), type == "CertificateID" ? LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTIFICATEID")
                        : LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTNO"), key);
                        // The warning is written while the build goes on. A caller that set
                        // isAppendErrorNode therefore gets the 2002 status inside an otherwise
                        // complete certificate.
                        Error_Code.InnerText = errorCode.ToString();
                        Error_Information.InnerText = errorInfo;
                    }




                    // Base information is written for every accepted type, before the ClassID
                    // split below. Non-pressure classes therefore still return this section.
                    XmlElement Certificate_Base_Information = xmldoc.CreateElement("Certificate_Base_Information");
                    textNode = xmldoc.CreateTextNode("");
                    Certificate_Base_Information.AppendChild(textNode);

                    // The base fields are appended in a fixed order. That order is the child order
                    // a reader of Certificate_Base_Information sees.
                    XmlElement CertificateID = xmldoc.CreateElement("CertificateID");
                    // Null or empty strings are written as empty text, so every base field element
                    // is always present.
                    textNode = xmldoc.CreateTextNode(!string.IsNullOrEmpty(cert.CertID) ? cert.CertID : "");
                    CertificateID.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(CertificateID);


                    XmlElement CertificateNo = xmldoc.CreateElement("CertificateNo");
                    // CertID and CertNo are both emitted whatever the type argument says. In this
                    // method, type only changes the label used in the 2002 messages.
                    textNode = xmldoc.CreateTextNode(!string.IsNullOrEmpty(cert.CertNo) ? cert.CertNo : "");
                    CertificateNo.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(CertificateNo);


                    XmlElement RecordID = xmldoc.CreateElement("RecordID");
                    // RecordID comes from the record itself, while RecordNo below comes from its
                    // CalibrationInfo. CalibrationInfo must therefore be set on any record that
                    // reaches here, even if RecordNo is empty.
                    textNode = xmldoc.CreateTextNode(!string.IsNullOrEmpty(cert.CalRecord.RecordID) ? cert.CalRecord.RecordID : "");
                    RecordID.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(RecordID);


                    XmlElement RecordNo = xmldoc.CreateElement("RecordNo");
                    textNode = xmldoc.CreateTextNode(!string.IsNullOrEmpty(cert.CalRecord.CalibrationInfo.RecordNo) ? cert.CalRecord.CalibrationInfo.RecordNo : "");
                    RecordNo.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(RecordNo);

                    XmlElement BusinessTypeID = xmldoc.CreateElement("BusinessTypeID");
                    // Unlike the string fields, BusinessType has no null fallback. TypeID and
                    // TypeName are read directly, so the certificate must carry a BusinessType
                    // object.
                    textNode = xmldoc.CreateTextNode(cert.BusinessType.TypeID.ToString());
                    BusinessTypeID.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(BusinessTypeID);


                    XmlElement BusinessType = xmldoc.CreateElement("BusinessType");
                    // TypeName is passed straight to CreateTextNode with no empty-string
                    // substitution, unlike the neighbouring string fields.
                    textNode = xmldoc.CreateTextNode(cert.BusinessType.TypeName);
                    BusinessType.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(BusinessType);

                    XmlElement DataFormatID = xmldoc.CreateElement("DataFormatID");
                    // An empty DataFormatID means the certificate has no data format set.
                    textNode = xmldoc.CreateTextNode(cert.DataFormat == null ? "" : cert.DataFormat.ID.ToString());
                    DataFormatID.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(DataFormatID);


                    XmlElement CertificateResult = xmldoc.CreateElement("CertificateResult");
                    // The result's Description text is written, not a code or ID. CertResult must
                    // be set, because it is dereferenced without a check.
                    textNode = xmldoc.CreateTextNode(cert.CertResult.Description);
                    CertificateResult.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(CertificateResult);

                    XmlElement CertificateFilePath = xmldoc.CreateElement("CertificateFilePath");
                    // Keeps only the part from the last backslash on, and that part includes the
                    // backslash. For example, a backup path ending in "\certs\A1.xls" is written
                    // as "\A1.xls".
                    textNode = xmldoc.CreateTextNode(!string.IsNullOrEmpty(cert.CertBackupPath) ? cert.CertBackupPath.Substring(cert.CertBackupPath.LastIndexOf("\\")) : "");
                    CertificateFilePath.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(CertificateFilePath);

                    XmlElement RecordFilePath = xmldoc.CreateElement("RecordFilePath");
                    // Unlike CertificateFilePath, the record file path is written whole, with no
                    // trimming to the last backslash.
                    textNode = xmldoc.CreateTextNode(!string.IsNullOrEmpty(cert.RecordFilePath) ? cert.RecordFilePath : "");
                    RecordFilePath.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(RecordFilePath);

                    XmlElement DataFormat = xmldoc.CreateElement("DataFormat");
                    // DataFormat appears twice in different forms. DataFormatID holds its ID, and
                    // this element holds its ToString text. Both are empty when DataFormat is
                    // null.
                    textNode = xmldoc.CreateTextNode(cert.DataFormat == null ? "" : cert.DataFormat.ToString());
                    DataFormat.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(DataFormat);


                    XmlElement Remark = xmldoc.CreateElement("Remark");
                    textNode = xmldoc.CreateTextNode(!string.IsNullOrEmpty(cert.CertRemark) ? cert.CertRemark : "");
                    Remark.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(Remark);

                    XmlElement BuildDate = xmldoc.CreateElement("BuildDate");
                    // BuildDate is written in its default ToString form, so the text follows that
                    // type's default formatting and the current culture.
                    textNode = xmldoc.CreateTextNode(cert.BuildDate.ToString());
                    BuildDate.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(BuildDate);

                    XmlElement Operator = xmldoc.CreateElement("Operator");
                    textNode = xmldoc.CreateTextNode(!string.IsNullOrEmpty(cert.BuildOperator) ? cert.BuildOperator : "");
                    Operator.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(Operator);


                    XmlElement CertDataXml = xmldoc.CreateElement("CertDataXml");
                    // CertDataXml is added as a text node. Any markup it contains is escaped when
                    // serialized and does not become nested XML elements.
                    textNode = xmldoc.CreateTextNode(!string.IsNullOrEmpty(cert.CertDataXml) ? cert.CertDataXml : "");
                    CertDataXml.AppendChild(textNode);
                    Certificate_Base_Information.AppendChild(CertDataXml);

                    // The base information is appended after the optional status node. Later
                    // sections follow in this order: instrument, calibration conditions, then
                    // calibration data.
                    CertificateXmlElement.AppendChild(Certificate_Base_Information);


                    #region Certificate 特殊格式检测
                    // Only ClassID 100 gets the instrument, conditions and results sections. Other
                    // classes end with just the base information.
                    if (cert.CalRecord.UUTInfo.UUTType.ClassID == 100)
                    {
                        // The export profile is chosen from the record's spreadsheet template
                        // config file name and read from the export config folder.
                        CertificateExportProfile exportProfile = LoadExportProfile(Cal2FileSystem.Instance.ExportConfigPath +
                            PressureExportHelper.ConvertExportToXMLConfig(cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile));
                        // 反射输出被测信息和试验条件到export配置档
                        ReflectionValueList(cert, exportProfile);
                        // Builds the computed cell values and then evaluates text functions
                        // against the same list. This lets cells refer to other computed cells.
                        List<NPOIValue> npoiDataList = GetNPOIDataList(cert);
                        // The evaluated list replaces npoiDataList, so the cell-name lookup built
                        // next works on evaluated values and not on the raw computed ones.
                        npoiDataList = ExcelBuildingTool.MatchAndEvaluateTextFunctions(npoiDataList, npoiDataList);
                        // Keyed by cell name. ToDictionary throws if two computed values share a
                        // cell name.
                        Dictionary<string, NPOIValue> npoiData = npoiDataList.ToDictionary(d => d.GetCellName());
                        // This is the out target for TryGetValue. It is read only after a
                        // successful lookup, so its value on a miss is never used.
                        NPOIValue tempNpoiValue;
                        // Overlay step: a profile entry takes the computed value of the same cell
                        // when that value is non-null and differs as text. Entries with no match
                        // keep their profile value. NPOIValue is written back by index so the
                        // replacement is stored in the list.
                        for (int i = 0; i < exportProfile.Data.Count; i++)
                        {
                            // Entries are visited in profile order. That order later decides the
                            // element order inside every section built from the profile.
                            NPOIValue tempValue = exportProfile.Data[i];
                            string tempKey = tempValue.GetCellName();

                            if (npoiData.TryGetValue(tempKey, out tempNpoiValue))
                            {
                                // The profile value must be non-null whenever a computed match
                                // exists, because ToString is called on it. Example: a profile
                                // value "0.0" against a computed 0 compares "0" with "0.0", so the
                                // entry takes "0".
                                if (tempNpoiValue.Value != null && tempNpoiValue.Value.ToString() != tempValue.Value.ToString())
                                {
                                    // Only the string form is stored, so the profile entry keeps
                                    // the computed text and not the computed object's original
                                    // type.
                                    tempValue.Value = tempNpoiValue.Value.ToString();
                                    exportProfile.Data[i] = tempValue;
                                }
                            }
                        }

                        // An empty profile ends the build with null and isBuildSuccess false. Code
                        // 2 and its message stay in local variables here and are not copied into
                        // the status nodes.
                        if (exportProfile.Data == null || exportProfile.Data.Count < 1)
                        {
                            errorCode = 2;
                            errorInfo = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CANNOTGETTHEDATA") + "," +
                                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTIFICATEIDIS") + ":" + key;
                            // In this method isBuildSuccess goes back to false only here and in
                            // the 2001 branch. Every other path returns with it still true.
                            isBuildSuccess = false;
                            return null;
                        }

                        // Every element in this section is created only after the profile check
                        // has passed, so a failed build creates none of them.
                        XmlElement Certificate_UUT_Information = xmldoc.CreateElement("Certificate_UUT_Information");
                        textNode = xmldoc.CreateTextNode("");
                        Certificate_UUT_Information.AppendChild(textNode);

                        // The main instrument type ID always comes first in this section. A
                        // sub-type element follows only for the types handled below.
                        XmlElement UUTTypeID = xmldoc.CreateElement("UUTTypeID");
                        // The main type comes from UUTInfo.UUTType, while the sub-type branches
                        // below test UUTConfiguration.CurrentUUTType. The two sources are read
                        // separately and are not compared with each other.
                        textNode = xmldoc.CreateTextNode(cert.CalRecord.UUTInfo == null ? "" : cert.CalRecord.UUTInfo.UUTType.UUTTypeID.ToString());
                        UUTTypeID.AppendChild(textNode);
                        Certificate_UUT_Information.AppendChild(UUTTypeID);


                        // For these types the sub-type comes from the type-specific info object,
                        // so UUTInfo must be of the matching derived class for the cast to give a
                        // usable value.
                        if (cert.CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE && cert.CalRecord.UUTInfo != null)
                        {
                            // The as cast yields null when UUTInfo is of another class.
                            // PrecisionGaugeType is then read without a check, so it must also be
                            // set for this type.
                            PrecisionPressureGaugeInfo ppgInfo = cert.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
                            XmlElement SubUUTTypeID = xmldoc.CreateElement("SubUUTTypeID");
                            textNode = xmldoc.CreateTextNode(ppgInfo.PrecisionGaugeType.UUTTypeID.ToString());
                            SubUUTTypeID.AppendChild(textNode);
                            Certificate_UUT_Information.AppendChild(SubUUTTypeID);
                        }
                        else if (cert.CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER)
                        {
                            PressureTransmitterInfo ptInfo = cert.CalRecord.UUTInfo as PressureTransmitterInfo;
                            // A transmitter without a sub-type still gets an empty SubUUTTypeID,
                            // so the element is present for type 100300 in every case.
                            if (ptInfo.TransmitterType == null)
                            {
                                XmlElement SubUUTTypeID = xmldoc.CreateElement("SubUUTTypeID");
                                textNode = xmldoc.CreateTextNode("");
                                SubUUTTypeID.AppendChild(textNode);
                                Certificate_UUT_Information.AppendChild(SubUUTTypeID);
                            }
                            else
                            {
                                XmlElement SubUUTTypeID = xmldoc.CreateElement("SubUUTTypeID");
                                textNode = xmldoc.CreateTextNode(ptInfo.TransmitterType.UUTTypeID.ToString());
                                SubUUTTypeID.AppendChild(textNode);
                                Certificate_UUT_Information.AppendChild(SubUUTTypeID);
                            }
                        }
                        else if (cert.CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER)
                        {
                            // As in the gauge branch, the cast must succeed and
                            // BloodPressureInstrumentType must be set, because both are
                            // dereferenced without a check.
                            SphygmomanometerInfo bpInfo = cert.CalRecord.UUTInfo as SphygmomanometerInfo;
                            XmlElement SubUUTTypeID = xmldoc.CreateElement("SubUUTTypeID");
                            textNode = xmldoc.CreateTextNode(bpInfo.BloodPressureInstrumentType.UUTTypeID.ToString());
                            SubUUTTypeID.AppendChild(textNode);
                            Certificate_UUT_Information.AppendChild(SubUUTTypeID);
                        }
                        else if (cert.CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
                        {
                            // A type matched by none of these four branches gets no SubUUTTypeID
                            // element at all. Only UUTTypeID then precedes the profile entries.
                            LocomotivePressureGaugeInfo lpInfo = cert.CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
                            XmlElement SubUUTTypeID = xmldoc.CreateElement("SubUUTTypeID");
                            textNode = xmldoc.CreateTextNode(lpInfo.LocomotivePressureInstrumentType.UUTTypeID.ToString());
                            SubUUTTypeID.AppendChild(textNode);
                            Certificate_UUT_Information.AppendChild(SubUUTTypeID);
                        }



                        // Profile entries are routed to sections by substrings of their
                        // Description path. Any description that contains "UUTInfo" lands here.
                        List<NPOIValue> UUTInfoList = exportProfile.Data.Where(t => t.Description.Contains("UUTInfo")).ToList();
                        // With no matching entries, Certificate_UUT_Information holds only the
                        // type elements written above, and it is still appended.
                        if (UUTInfoList != null && UUTInfoList.Count > 0)
                        {
                            foreach (NPOIValue v in UUTInfoList)
                            {
                                // Drops the first two dot-separated segments and turns the
                                // remaining dots into underscores so the result is a valid element
                                // name. For example, "p.UUTInfo.Range.Max" becomes "Range_Max".
                                string itemValue = v.Description.Substring(v.Description.IndexOf('.') + 1);
                                // IndexOf returns -1 when no dot is left, and Substring(0) then
                                // keeps the whole string. So "a.UUTInfo" becomes "UUTInfo", and a
                                // path with fewer dots loses fewer segments.
                                itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                string tmpStr = string.IsNullOrEmpty(v.Description) ? "UnKnown" : itemValue;
                                // Dots left after the second segment become underscores, so deeper
                                // paths stay flat under one element. For example, "Range.Max"
                                // becomes "Range_Max".
                                tmpStr = tmpStr.Replace('.', '_');
                                // CreateElement accepts only valid XML names. The trimmed
                                // Description must therefore form one, for example with no spaces
                                // and no leading digit.
                                XmlElement CalibrationInfoXmlElement = xmldoc.CreateElement(tmpStr);
                                // Value is converted with ToString, so every routed profile entry
                                // must carry a non-null Value.
                                textNode = xmldoc.CreateTextNode(v.Value.ToString());
                                CalibrationInfoXmlElement.AppendChild(textNode);
                                // Two entries that trim to the same path produce two sibling
                                // elements with the same name. Nothing is merged or de-duplicated
                                // here.
                                Certificate_UUT_Information.AppendChild(CalibrationInfoXmlElement);
                            }
                        }


                        // The instrument section is attached even when it holds only UUTTypeID, so
                        // it is always present for ClassID 100.
                        CertificateXmlElement.AppendChild(Certificate_UUT_Information);

                        XmlElement Certificate_Calibration_Information = xmldoc.CreateElement("Certificate_Calibration_Information");
                        textNode = xmldoc.CreateTextNode("");
                        Certificate_Calibration_Information.AppendChild(textNode);

                        // The calibration-condition entries are split into lab info, norms,
                        // reference devices and measurement standards. Whatever is left becomes
                        // the base calibration information.
                        List<NPOIValue> CalibrationInfoList = exportProfile.Data.Where(t => t.Description.Contains("CalibrationInfo")).ToList();
                        // The whole calibration section, with all four sub-lists, is built only
                        // when some entry mentions CalibrationInfo. Otherwise
                        // Certificate_Calibration_Information is never created or attached.
                        if (CalibrationInfoList != null && CalibrationInfoList.Count > 0)
                        {
                            // Matching is by substring, so an entry whose path mentions two of
                            // these group names lands in both subsets.
                            List<NPOIValue> CalibrationInfoData = CalibrationInfoList.Where(t => t.Description.Contains("LabInfo")).ToList();
                            List<NPOIValue> IndustryNormListData = CalibrationInfoList.Where(t => t.Description.Contains("IndustryNormList")).ToList();
                            List<NPOIValue> CalibrationDeviceListData = CalibrationInfoList.Where(t => t.Description.Contains("CalibrationDeviceList")).ToList();
                            // The group name is spelled MeasurementStandarList. The filter and the
                            // later element names both use that spelling as written.
                            List<NPOIValue> MeasurementStandarListData = CalibrationInfoList.Where(t => t.Description.Contains("MeasurementStandarList")).ToList();

                            // Each present subset is removed in turn from the running remainder.
                            // The first removal starts from the full list. Except also drops
                            // duplicate entries from the remainder.
                            IEnumerable<NPOIValue> calibrationList = null;

                            if (CalibrationInfoData != null && CalibrationInfoData.Count > 0)
                            {
                                // AsEnumerable only changes the static type, so Except still runs
                                // lazily over the original lists when enumerated.
                                calibrationList = CalibrationInfoList.AsEnumerable().Except(CalibrationInfoData.AsEnumerable());
                            }

                            if (IndustryNormListData != null && IndustryNormListData.Count > 0)
                            {
                                if (calibrationList != null)
                                {
                                    // Each Except wraps the previous sequence, so the removals
                                    // stack up and all run together when the sequence is
                                    // enumerated.
                                    calibrationList = calibrationList.Except(IndustryNormListData.AsEnumerable());
                                }
                                else
                                {
                                    // When no earlier subset had entries, the removal starts from
                                    // the full CalibrationInfoList instead.
                                    calibrationList = CalibrationInfoList.Except(IndustryNormListData.AsEnumerable());
                                }
                            }

                            if (CalibrationDeviceListData != null && CalibrationDeviceListData.Count > 0)
                            {
                                if (calibrationList != null)
                                {
                                    calibrationList = calibrationList.Except(CalibrationDeviceListData.AsEnumerable());
                                }
                                else
                                {
                                    calibrationList = CalibrationInfoList.Except(CalibrationDeviceListData.AsEnumerable());
                                }
                            }

                            if (MeasurementStandarListData != null && MeasurementStandarListData.Count > 0)
                            {
                                if (calibrationList != null)
                                {
                                    calibrationList = calibrationList.Except(MeasurementStandarListData.AsEnumerable());
                                }
                                else
                                {
                                    calibrationList = CalibrationInfoList.Except(MeasurementStandarListData.AsEnumerable());
                                }
                            }

                            // Materialized once here so the chained Except calls are not
                            // re-evaluated while iterating.
                            var list = calibrationList != null ? calibrationList.ToList() : null;

                            // This element collects the condition entries that belong to none of
                            // the four named groups.
                            XmlElement Calibration_Base_Information = xmldoc.CreateElement("Calibration_Base_Information");
                            textNode = xmldoc.CreateTextNode("");
                            Calibration_Base_Information.AppendChild(textNode);

                            if (list != null && list.Count > 0)
                            {
                                foreach (NPOIValue v in list)
                                {
                                    // Drops the first three path segments, for example the owner,
                                    // "CalibrationInfo" and the sub-group, and keeps the rest.
                                    string itemValue = v.Description.Substring(v.Description.IndexOf('.') + 1);
                                    itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                    // A third dot is cut here, one more than in the instrument
                                    // section. For example, "p.CalibrationInfo.Temperature" keeps
                                    // "Temperature", because the third IndexOf finds no dot and
                                    // Substring(0) keeps the string.
                                    itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                    string tmpStr = string.IsNullOrEmpty(v.Description) ? "UnKnown" : itemValue;
                                    tmpStr = tmpStr.Replace('.', '_');
                                    XmlElement CalibrationInfoXmlElement = xmldoc.CreateElement(tmpStr);
                                    textNode = xmldoc.CreateTextNode(v.Value.ToString());
                                    CalibrationInfoXmlElement.AppendChild(textNode);
                                    Calibration_Base_Information.AppendChild(CalibrationInfoXmlElement);
                                }
                            }
                            // Base information is appended even when empty. This keeps a fixed
                            // child order: base, lab, norms, references, measurement standards.
                            Certificate_Calibration_Information.AppendChild(Calibration_Base_Information);

                            XmlElement Calibration_Lab_Information = xmldoc.CreateElement("Calibration_Lab_Information");
                            textNode = xmldoc.CreateTextNode("");
                            Calibration_Lab_Information.AppendChild(textNode);
                            if (CalibrationInfoData != null && CalibrationInfoData.Count > 0)
                            {
                                foreach (NPOIValue v in CalibrationInfoData)
                                {
                                    string itemValue = v.Description.Substring(v.Description.IndexOf('.') + 1);
                                    itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                    // Lab entries use the same three-segment trim. For example,
                                    // "p.CalibrationInfo.LabInfo.Address" becomes "Address".
                                    itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                    string tmpStr = string.IsNullOrEmpty(v.Description) ? "UnKnown" : itemValue;
                                    tmpStr = tmpStr.Replace('.', '_');
                                    XmlElement CalibrationInfoXmlElement = xmldoc.CreateElement(tmpStr);
                                    textNode = xmldoc.CreateTextNode(v.Value.ToString());
                                    CalibrationInfoXmlElement.AppendChild(textNode);
                                    Calibration_Lab_Information.AppendChild(CalibrationInfoXmlElement);
                                }
                            }
                            // The lab element is attached whether or not any lab entries were
                            // found.
                            Certificate_Calibration_Information.AppendChild(Calibration_Lab_Information);

                            XmlElement Calibration_Norm_List = xmldoc.CreateElement("Calibration_Norm_List");
                            textNode = xmldoc.CreateTextNode("");
                            Calibration_Norm_List.AppendChild(textNode);
                            // Repeated items are grouped by an "index_<n>s" tag, starting at n =
                            // 0. The trailing "s" keeps "index_1s" from matching "index_10s". The
                            // loop stops at the first index with no entries, so a gap drops every
                            // later group.
                            if (IndustryNormListData != null && IndustryNormListData.Count > 0)
                            {
                                // Each list below has its own counter in its own block, and every
                                // counter restarts at 0.
                                int tmpI = 0;
                                while (true)
                                {
                                    // Each pass filters the whole subset again, so the work grows
                                    // with the number of groups times the number of entries.
                                    List<NPOIValue> vItem = IndustryNormListData.Where(t => t.Description.Contains("index_" + tmpI + "s")).ToList();
                                    if (vItem == null || vItem.Count < 1)
                                    {
                                        break;
                                    }
                                    // There is one Norm element per index group, and groups appear
                                    // in index order, not in profile order.
                                    XmlElement Norm = xmldoc.CreateElement("Norm");
                                    textNode = xmldoc.CreateTextNode("");
                                    Norm.AppendChild(textNode);
                                    if (vItem != null && vItem.Count > 0)
                                    {
                                        foreach (NPOIValue v in vItem)
                                        {
                                            string itemValue = v.Description.Substring(v.Description.IndexOf('.') + 1);
                                            itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                            // Trace:
                                            // "p.CalibrationInfo.IndustryNormList.Name_index_0s"
                                            // loses three segments to become "Name_index_0s". The
                                            // cut below then leaves "Name".
                                            itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                            // Cuts the name at its last "_index" so the group tag
                                            // is not part of the element name. For example,
                                            // "Name_index_0s" becomes "Name".
                                            itemValue = itemValue.Substring(0, itemValue.LastIndexOf("_index"));
                                            // Entries in these groups must carry the tag as
                                            // "_index_<n>s" after the third dot. The cut needs the
                                            // underscore before "index" to find where the name
                                            // ends.
                                            string tmpStr = string.IsNullOrEmpty(v.Description) ? "UnKnown" : itemValue;
                                            tmpStr = tmpStr.Replace('.', '_');
                                            XmlElement CalibrationInfoXmlElement = xmldoc.CreateElement(tmpStr);
                                            textNode = xmldoc.CreateTextNode(v.Value.ToString());
                                            CalibrationInfoXmlElement.AppendChild(textNode);
                                            Norm.AppendChild(CalibrationInfoXmlElement);
                                        }
                                    }
                                    // An entry whose path matches several index tags would appear
                                    // in each matching Norm group. Tags are tested only by
                                    // Contains.
                                    Calibration_Norm_List.AppendChild(Norm);
                                    //表示下一个
                                    tmpI++;
                                }
                            }
                            // The norm list is attached even when it is empty, so its position
                            // among the siblings never changes.
                            Certificate_Calibration_Information.AppendChild(Calibration_Norm_List);

                            XmlElement Calibration_Reference_List = xmldoc.CreateElement("Calibration_Reference_List");
                            textNode = xmldoc.CreateTextNode("");
                            Calibration_Reference_List.AppendChild(textNode);
                            if (CalibrationDeviceListData != null && CalibrationDeviceListData.Count > 0)
                            {
                                // The same counter picks the n-th exported device group and the
                                // n-th entry of CalibrationDeviceList. The two are assumed to be
                                // in the same order, and the list must hold at least as many
                                // entries as there are exported groups.
                                int tmpI = 0;
                                while (true)
                                {
                                    // The n-th group is found by its "index_<n>s" tag. The same n
                                    // then indexes the record's device list for the fixed fields
                                    // below.
                                    List<NPOIValue> vItem = CalibrationDeviceListData.Where(t => t.Description.Contains("index_" + tmpI + "s")).ToList();
                                    if (vItem == null || vItem.Count < 1)
                                    {
                                        break;
                                    }
                                    // Profile fields come first in each Reference, followed by the
                                    // fixed fields read straight from the record's device list.
                                    XmlElement Reference = xmldoc.CreateElement("Reference");
                                    textNode = xmldoc.CreateTextNode("");
                                    Reference.AppendChild(textNode);

                                    if (vItem != null && vItem.Count > 0)
                                    {
                                        foreach (NPOIValue v in vItem)
                                        {
                                            string itemValue = v.Description.Substring(v.Description.IndexOf('.') + 1);
                                            itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                            itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                            itemValue = itemValue.Substring(0, itemValue.LastIndexOf("_index"));
                                            string tmpStr = string.IsNullOrEmpty(v.Description) ? "UnKnown" : itemValue;
                                            tmpStr = tmpStr.Replace('.', '_');
                                            XmlElement CalibrationInfoXmlElement = xmldoc.CreateElement(tmpStr);
                                            textNode = xmldoc.CreateTextNode(v.Value.ToString());
                                            CalibrationInfoXmlElement.AppendChild(textNode);
                                            Reference.AppendChild(CalibrationInfoXmlElement);
                                        }
                                    }

                                    // The element name is "CalibrationData" even though it carries
                                    // the device's calibration date. Readers of the XML depend on
                                    // this spelling.
                                    XmlElement CalibrationDate = xmldoc.CreateElement("CalibrationData");
                                    // Nullable values are written as empty text when unset.
                                    // Otherwise they use their default ToString form.
                                    textNode = xmldoc.CreateTextNode(cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].CalDate.HasValue ?
                                        cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].CalDate.ToString() : "");
                                    CalibrationDate.AppendChild(textNode);
                                    Reference.AppendChild(CalibrationDate);


                                    XmlElement CalibrationInterval = xmldoc.CreateElement("CalibrationInterval");
                                    textNode = xmldoc.CreateTextNode(cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].CalIntervalValue.HasValue ?
                                        cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].CalIntervalValue.ToString() : "");
                                    CalibrationInterval.AppendChild(textNode);
                                    Reference.AppendChild(CalibrationInterval);

                                    XmlElement CalibrationIntervalType = xmldoc.CreateElement("CalibrationIntervalType");
                                    // The interval value and its unit are separate elements. The
                                    // unit text comes from CalIntervalDateTypeObject's ToString,
                                    // or is empty when that object is null.
                                    textNode = xmldoc.CreateTextNode(cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].CalIntervalDateTypeObject != null ?
                                        cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].CalIntervalDateTypeObject.ToString() : "");
                                    CalibrationIntervalType.AppendChild(textNode);
                                    Reference.AppendChild(CalibrationIntervalType);

                                    XmlElement Uncertainty = xmldoc.CreateElement("Uncertainty");
                                    textNode = xmldoc.CreateTextNode(cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI] != null ?
                                        cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].Uncertainty : "");
                                    Uncertainty.AppendChild(textNode);
                                    Reference.AppendChild(Uncertainty);


                                    XmlElement ExtendUncertainty = xmldoc.CreateElement("ExtendUncertainty");
                                    textNode = xmldoc.CreateTextNode(cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].ExtendUncertainty != null ?
                                        cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].ExtendUncertainty : "");
                                    ExtendUncertainty.AppendChild(textNode);
                                    Reference.AppendChild(ExtendUncertainty);

                                    XmlElement FactoryNo = xmldoc.CreateElement("FactoryNo");
                                    // The FactoryNo element carries the device's LabDeviceNo
                                    // value. The element name and the source property differ.
                                    textNode = xmldoc.CreateTextNode(cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].LabDeviceNo != null ?
                                        cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].LabDeviceNo : "");
                                    FactoryNo.AppendChild(textNode);
                                    Reference.AppendChild(FactoryNo);

                                    // This Remark sits under Reference, so it does not clash with
                                    // the Remark element in the base information.
                                    XmlElement DeviceRemark = xmldoc.CreateElement("Remark");
                                    textNode = xmldoc.CreateTextNode(cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].Remark != null ?
                                        cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].Remark : "");
                                    DeviceRemark.AppendChild(textNode);
                                    Reference.AppendChild(DeviceRemark);

                                    XmlElement SocialPubSTDCertNo = xmldoc.CreateElement("SocialPubSTDCertNo");
                                    textNode = xmldoc.CreateTextNode(cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].SocialPubSTDCertNo != null ?
                                        cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].SocialPubSTDCertNo : "");
                                    SocialPubSTDCertNo.AppendChild(textNode);
                                    Reference.AppendChild(SocialPubSTDCertNo);


                                    // Two pairs of traceability fields are written: the
                                    // STD-prefixed institution and standard first, then the plain
                                    // pair. Each falls back to empty text when null.
                                    XmlElement STDTraceabilityInstitution = xmldoc.CreateElement("STDTraceabilityInstitution");
                                    textNode = xmldoc.CreateTextNode(cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].STDTraceabilityInstitution != null ?
                                        cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].STDTraceabilityInstitution : "");
                                    STDTraceabilityInstitution.AppendChild(textNode);
                                    Reference.AppendChild(STDTraceabilityInstitution);

                                    XmlElement STDTraceabilityStandard = xmldoc.CreateElement("STDTraceabilityStandard");
                                    textNode = xmldoc.CreateTextNode(cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].STDTraceabilityStandard != null ?
                                        cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].STDTraceabilityStandard : "");
                                    STDTraceabilityStandard.AppendChild(textNode);
                                    Reference.AppendChild(STDTraceabilityStandard);

                                    XmlElement TraceabilityInstitution = xmldoc.CreateElement("TraceabilityInstitution");
                                    textNode = xmldoc.CreateTextNode(cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].TraceabilityInstitution != null ?
                                        cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].TraceabilityInstitution : "");
                                    TraceabilityInstitution.AppendChild(textNode);
                                    Reference.AppendChild(TraceabilityInstitution);

                                    XmlElement TraceabilityStandard = xmldoc.CreateElement("TraceabilityStandard");
                                    textNode = xmldoc.CreateTextNode(cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].TraceabilityStandard != null ?
                                        cert.CalRecord.CalibrationInfo.CalibrationDeviceList[tmpI].TraceabilityStandard : "");
                                    TraceabilityStandard.AppendChild(textNode);
                                    Reference.AppendChild(TraceabilityStandard);



                                    // A Reference is appended only after all its fixed fields are
                                    // in place, so each one carries the full field set.
                                    Calibration_Reference_List.AppendChild(Reference);

                                    //表示下一个
                                    tmpI++;
                                }
                            }

                            // References go in after the norm list and before the measurement
                            // standards.
                            Certificate_Calibration_Information.AppendChild(Calibration_Reference_List);
                            XmlElement Calibration_MeasurementStandar_List = xmldoc.CreateElement("Calibration_MeasurementStandar_List");
                            textNode = xmldoc.CreateTextNode("");
                            Calibration_MeasurementStandar_List.AppendChild(textNode);
                            // Same index_<n>s grouping as the norm list, with one
                            // MeasurementStandar element per group.
                            if (MeasurementStandarListData != null && MeasurementStandarListData.Count > 0)
                            {
                                int tmpI = 0;
                                while (true)
                                {
                                    List<NPOIValue> vItem = MeasurementStandarListData.Where(t => t.Description.Contains("index_" + tmpI + "s")).ToList();
                                    if (vItem == null || vItem.Count < 1)
                                    {
                                        break;
                                    }

                                    // There is one MeasurementStandar element per index group. The
                                    // loop ends at the first index with no entries.
                                    XmlElement ms = xmldoc.CreateElement("MeasurementStandar");
                                    textNode = xmldoc.CreateTextNode("");
                                    ms.AppendChild(textNode);
                                    if (vItem != null && vItem.Count > 0)
                                    {
                                        foreach (NPOIValue v in vItem)
                                        {
                                            string itemValue = v.Description.Substring(v.Description.IndexOf('.') + 1);
                                            itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                            itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                            // Example:
                                            // "p.CalibrationInfo.MeasurementStandarList.Range_index_1s"
                                            // trims to "Range" inside the second
                                            // MeasurementStandar group.
                                            itemValue = itemValue.Substring(0, itemValue.LastIndexOf("_index"));
                                            string tmpStr = string.IsNullOrEmpty(v.Description) ? "UnKnown" : itemValue;
                                            tmpStr = tmpStr.Replace('.', '_');
                                            XmlElement CalibrationInfoXmlElement = xmldoc.CreateElement(tmpStr);
                                            textNode = xmldoc.CreateTextNode(v.Value.ToString());
                                            CalibrationInfoXmlElement.AppendChild(textNode);
                                            ms.AppendChild(CalibrationInfoXmlElement);
                                        }
                                    }
                                    Calibration_MeasurementStandar_List.AppendChild(ms);
                                    //表示下一个
                                    tmpI++;
                                }
                            }
                            Certificate_Calibration_Information.AppendChild(Calibration_MeasurementStandar_List);



                            // The calibration section is attached only from inside the
                            // CalibrationInfo branch. The data section below does not depend on
                            // it.
                            CertificateXmlElement.AppendChild(Certificate_Calibration_Information);
                        }


                        // The data section is always appended, but it is empty when DataFormat is
                        // null.
                        XmlElement Certificate_Calibration_Data = xmldoc.CreateElement("Certificate_Calibration_Data");
                        textNode = xmldoc.CreateTextNode("");
                        Certificate_Calibration_Data.AppendChild(textNode);

                        // As-found results are written for any format except AsLeft, that is, for
                        // as-found only or for both.
                        if (cert.DataFormat != null && cert.DataFormat != TestDataType.AsLeft)
                        {

                            // Only entries whose path mentions AsFoundData are considered, so
                            // as-left entries in the same profile stay out of this section.
                            List<NPOIValue> AsFoundDataList = exportProfile.Data.Where(t => t.Description.Contains("AsFoundData")).ToList();

                            XmlElement AsFound_Data = xmldoc.CreateElement("AsFound_Data");
                            textNode = xmldoc.CreateTextNode("");
                            AsFound_Data.AppendChild(textNode);

                            // With no as-found entries, AsFound_Data stays empty but is still
                            // attached to the data section.
                            if (AsFoundDataList != null && AsFoundDataList.Count > 0)
                            {
                                // The trailing dot in "PressureData." keeps the
                                // "PressureDataFinalResult." entries out of this subset. Those are
                                // collected separately on the next line.
                                List<NPOIValue> AsFoundExceptSpecialData = AsFoundDataList.Where(t => t.Description.Contains("PressureData.")).ToList();
                                // Each special subset is taken from the as-found list by its own
                                // substring. An entry may fall in more than one subset.
                                List<NPOIValue> AsFoundDataFinalResult = AsFoundDataList.Where(t => t.Description.Contains("PressureDataFinalResult.")).ToList();
                                List<NPOIValue> AsFoundDataElectricContact = AsFoundDataList.Where(t => t.Description.Contains("ElectricContactPressureData")).ToList();
                                List<NPOIValue> AsFoundZeroShiftValueList = AsFoundDataList.Where(t => t.Description.Contains("ZeroShiftValueList")).ToList();
                                List<NPOIValue> AsFoundStaticPressureZeroValueList = AsFoundDataList.Where(t => t.Description.Contains("StaticPressureZeroValueList")).ToList();
                                // The surrounding dots keep, for example, ".SetPointResult." from
                                // matching ".ControlStabilitySetPointResult.".
                                List<NPOIValue> AsFoundSetPointResult = AsFoundDataList.Where(t => t.Description.Contains(".SetPointResult.")).ToList();
                                List<NPOIValue> AsFoundStabilitySetPointDataList = AsFoundDataList.Where(t => t.Description.Contains(".StabilitySetPointDataList.")).ToList();
                                List<NPOIValue> AsFoundControlStabilitySetPointResult = AsFoundDataList.Where(t => t.Description.Contains(".ControlStabilitySetPointResult.")).ToList();
                                List<NPOIValue> AsFoundOverUnderShootSetPointDataList = AsFoundDataList.Where(t => t.Description.Contains(".OverUnderShootSetPointDataList.")).ToList();
                                List<NPOIValue> AsFoundStableDurationTimeSetPointDataList = AsFoundDataList.Where(t => t.Description.Contains(".StableDurationTimeSetPointDataList.")).ToList();
                                List<NPOIValue> AsFoundControlResponseTimeSetPointDataList = AsFoundDataList.Where(t => t.Description.Contains(".ControlResponseTimeSetPointDataList.")).ToList();


                                // The remainder after removing every special subset holds the
                                // scalar result fields. These are written flat under AsFound_Data.
                                IEnumerable<NPOIValue> AsFoundExceptSpecialDataList = AsFoundDataList.AsEnumerable();
                                // When the PressureData subset is empty, the remainder starts as
                                // the whole as-found list. Later Except calls then narrow it step
                                // by step.
                                if (AsFoundExceptSpecialData != null && AsFoundExceptSpecialData.Count > 0)
                                {
                                    AsFoundExceptSpecialDataList = AsFoundDataList.AsEnumerable().Except(AsFoundExceptSpecialData.AsEnumerable());
                                }

                                if (AsFoundDataFinalResult != null && AsFoundDataFinalResult.Count > 0)
                                {
                                    // Each removal is guarded by a count check, so an empty subset
                                    // leaves the chain unchanged.
                                    AsFoundExceptSpecialDataList = AsFoundExceptSpecialDataList.Except(AsFoundDataFinalResult.AsEnumerable());
                                }

                                if (AsFoundDataElectricContact != null && AsFoundDataElectricContact.Count > 0)
                                {
                                    AsFoundExceptSpecialDataList = AsFoundExceptSpecialDataList.Except(AsFoundDataElectricContact.AsEnumerable());
                                }

                                if (AsFoundZeroShiftValueList != null && AsFoundZeroShiftValueList.Count > 0)
                                {
                                    AsFoundExceptSpecialDataList = AsFoundExceptSpecialDataList.Except(AsFoundZeroShiftValueList.AsEnumerable());
                                }

                                if (AsFoundStaticPressureZeroValueList != null && AsFoundStaticPressureZeroValueList.Count > 0)
                                {
                                    AsFoundExceptSpecialDataList = AsFoundExceptSpecialDataList.Except(AsFoundStaticPressureZeroValueList.AsEnumerable());
                                }

                                if (AsFoundSetPointResult != null && AsFoundSetPointResult.Count > 0)
                                {
                                    AsFoundExceptSpecialDataList = AsFoundExceptSpecialDataList.Except(AsFoundSetPointResult.AsEnumerable());
                                }

                                if (AsFoundStabilitySetPointDataList != null && AsFoundStabilitySetPointDataList.Count > 0)
                                {
                                    AsFoundExceptSpecialDataList = AsFoundExceptSpecialDataList.Except(AsFoundStabilitySetPointDataList.AsEnumerable());
                                }

                                if (AsFoundControlStabilitySetPointResult != null && AsFoundControlStabilitySetPointResult.Count > 0)
                                {
                                    AsFoundExceptSpecialDataList = AsFoundExceptSpecialDataList.Except(AsFoundControlStabilitySetPointResult.AsEnumerable());
                                }

                                if (AsFoundOverUnderShootSetPointDataList != null && AsFoundOverUnderShootSetPointDataList.Count > 0)
                                {
                                    AsFoundExceptSpecialDataList = AsFoundExceptSpecialDataList.Except(AsFoundOverUnderShootSetPointDataList.AsEnumerable());
                                }

                                if (AsFoundStableDurationTimeSetPointDataList != null && AsFoundStableDurationTimeSetPointDataList.Count > 0)
                                {
                                    AsFoundExceptSpecialDataList = AsFoundExceptSpecialDataList.Except(AsFoundStableDurationTimeSetPointDataList.AsEnumerable());
                                }

                                if (AsFoundControlResponseTimeSetPointDataList != null && AsFoundControlResponseTimeSetPointDataList.Count > 0)
                                {
                                    AsFoundExceptSpecialDataList = AsFoundExceptSpecialDataList.Except(AsFoundControlResponseTimeSetPointDataList.AsEnumerable());
                                }


                                // The chain is enumerated once here. The loop below then works on
                                // a fixed list and does not re-run the stacked Except filters.
                                var AsFoundExceptSpecialDataResult = AsFoundExceptSpecialDataList != null ? AsFoundExceptSpecialDataList.ToList() : null;
                                if (AsFoundExceptSpecialDataResult != null && AsFoundExceptSpecialDataResult.Count > 0)
                                {
                                    foreach (NPOIValue v in AsFoundExceptSpecialDataResult)
                                    {
                                        // For type 100100, electric contact and insulation fields
                                        // are left out of the flat list.
                                        if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE)
                                        {
                                            if (v.Description.Contains("ElectricContact"))
                                            {
                                                continue;
                                            }
                                            else if (v.Description.Contains("Insulation"))
                                            {
                                                continue;
                                            }
                                        }



                                        // Only two path segments are dropped here, one fewer than
                                        // in the calibration sections. For example,
                                        // "p.AsFoundData.Result" becomes "Result".
                                        string itemValue = v.Description.Substring(v.Description.IndexOf('.') + 1);
                                        // Only two segments are dropped here. A path with a single
                                        // dot, such as "a.Result", becomes "Result" after the
                                        // first step, and the second step keeps it because no dot
                                        // is left.
                                        itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                        string tmpStr = string.IsNullOrEmpty(v.Description) ? "UnKnown" : itemValue;
                                        tmpStr = tmpStr.Replace('.', '_');
                                        // These flat fields come before PressureData and the other
                                        // grouped elements inside AsFound_Data.
                                        XmlElement CalibrationInfoXmlElement = xmldoc.CreateElement(tmpStr);
                                        textNode = xmldoc.CreateTextNode(v.Value.ToString());
                                        CalibrationInfoXmlElement.AppendChild(textNode);
                                        AsFound_Data.AppendChild(CalibrationInfoXmlElement);
                                    }
                                }


                                if (AsFoundDataList != null && AsFoundDataList.Count > 0)
                                {

                                    // Cycle data is written only when some entry contains
                                    // "PressureData.". Otherwise no PressureData element is
                                    // created.
                                    if (AsFoundExceptSpecialData != null && AsFoundExceptSpecialData.Count > 0)
                                    {
                                        {
                                            XmlElement PressureData = xmldoc.CreateElement("PressureData");
                                            textNode = xmldoc.CreateTextNode("");
                                            PressureData.AppendChild(textNode);
                                            int tmpI = 0;
                                            // Up to three cycles, tagged "cycle_0s" to "cycle_2s".
                                            // A missing cycle is skipped without ending the loop.
                                            // The 1-based Index attribute keeps the original cycle
                                            // number, so cycles 1 and 3 can appear without cycle
                                            // 2.
                                            while (tmpI < 3)
                                            {
                                                // The trailing "s" in the cycle tag keeps "cycle_1s"
                                                // from matching a tag like "cycle_10s".
                                                List<NPOIValue> vItem = AsFoundExceptSpecialData.Where(t => t.Description.Contains("cycle_" + tmpI + "s")).ToList();
                                                if (vItem == null || vItem.Count < 1)
                                                {
                                                    // The counter must advance before continue. Without
                                                    // this, a missing cycle would make the loop test the
                                                    // same tag forever.
                                                    tmpI++;
                                                    continue;
                                                }
                                                XmlElement cycleIndex = xmldoc.CreateElement("Cycle");
                                                textNode = xmldoc.CreateTextNode("");
                                                cycleIndex.AppendChild(textNode);

                                                XmlAttribute index = xmldoc.CreateAttribute("Index");
                                                // Example: entries tagged cycle_2s produce a Cycle
                                                // element with Index "3".
                                                index.Value = (tmpI + 1).ToString();
                                                cycleIndex.SetAttributeNode(index);


                                                {
                                                    // The set-point counter restarts at 0 for each
                                                    // cycle, so set-point numbering is per cycle.
                                                    int tmpJ = 0;
                                                    // Set points within a cycle use the index_<n>s tag
                                                    // and stop at the first missing index. The Index
                                                    // attribute is n + 1.
                                                    while (true)
                                                    {
                                                        // The index filter runs on the cycle's own entries,
                                                        // so "index_0s" in one cycle never picks up entries
                                                        // from another.
                                                        List<NPOIValue> vSingleItem = vItem.Where(t => t.Description.Contains("index_" + tmpJ + "s")).ToList();

                                                        if (vSingleItem == null || vSingleItem.Count < 1)
                                                        {
                                                            break;
                                                        }
                                                        // Each SetPoint collects every field of one index
                                                        // inside the current cycle.
                                                        XmlElement PressureTest = xmldoc.CreateElement("SetPoint");
                                                        textNode = xmldoc.CreateTextNode("");
                                                        PressureTest.AppendChild(textNode);
                                                        XmlAttribute plotPointIndex = xmldoc.CreateAttribute("Index");
                                                        plotPointIndex.Value = (tmpJ + 1).ToString();
                                                        PressureTest.SetAttributeNode(plotPointIndex);

                                                        foreach (NPOIValue v in vSingleItem)
                                                        {
                                                            // The default name is kept only when trimming leaves
                                                            // no segments.
                                                            string tmpStr = "UnKnown";
                                                            // Builds the element name from the path: cut at the
                                                            // last "_index", split on dots, drop the first two
                                                            // segments, remove the first "PressureData" segment,
                                                            // and join the rest with "_". For example,
                                                            // "p.AsFoundData.PressureData.cycle_0s.Up_index_0s"
                                                            // becomes "cycle_0s_Up".
                                                            string replaceStr = v.Description.Substring(0, v.Description.LastIndexOf("_index"));
                                                            // RemoveEmptyEntries drops empty pieces, so "a..b"
                                                            // splits into two segments, not three.
                                                            List<string> replaceStrSingle = replaceStr.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                                                            // A path with fewer than two segments keeps all of
                                                            // them, because RemoveRange is skipped.
                                                            if (replaceStrSingle.Count >= 2)
                                                                replaceStrSingle.RemoveRange(0, 2);
                                                            // List.Remove takes out only the first
                                                            // "PressureData" segment and does nothing when none
                                                            // is present.
                                                            replaceStrSingle.Remove("PressureData");

                                                            // If nothing is left after trimming, the element is
                                                            // named "UnKnown".
                                                            if (replaceStrSingle.Count > 0)
                                                                tmpStr = string.Join("_", replaceStrSingle);

                                                            // The cycle tag stays in the element name. The same
                                                            // field is therefore named differently in each
                                                            // cycle, for example "cycle_1s_Up" under Cycle Index
                                                            // 2.
                                                            XmlElement CalibrationInfoXmlElement = xmldoc.CreateElement(tmpStr);
                                                            textNode = xmldoc.CreateTextNode(v.Value.ToString());
                                                            CalibrationInfoXmlElement.AppendChild(textNode);
                                                            PressureTest.AppendChild(CalibrationInfoXmlElement);
                                                        }

                                                        // Set points join the cycle in index order. The loop
                                                        // ends at the first index with no entries.
                                                        cycleIndex.AppendChild(PressureTest);
                                                        //表示下一个
                                                        tmpJ++;
                                                    }
                                                }
                                                // A Cycle element is appended only when its tag had
                                                // entries, so empty cycles leave no trace.
                                                PressureData.AppendChild(cycleIndex);

                                                // The loop stops after three cycles. Entries tagged
                                                // with a higher cycle number are never written.
                                                tmpI++;
                                            }
                                            AsFound_Data.AppendChild(PressureData);
                                        }
                                    }

                                    // The final result element is added to as-found data only when
                                    // final result entries exist.
                                    if (AsFoundDataFinalResult != null && AsFoundDataFinalResult.Count > 0)
                                    {
                                        XmlElement pressureDataFinalResult = xmldoc.CreateElement("PressureDataFinalResult");
                                        textNode = xmldoc.CreateTextNode("");
                                        pressureDataFinalResult.AppendChild(textNode);

                                        {
                                            // Final result groups use the same "index_<n>s"
                                            // numbering and stop at the first gap.
                                            int tmpI = 0;
                                            while (true)
                                            {
                                                List<NPOIValue> vItem = AsFoundDataFinalResult.Where(t => t.Description.Contains("index_" + tmpI + "s")).ToList();
                                                if (vItem == null || vItem.Count < 1)
                                                {
                                                    break;
                                                }

                                                // Index is n + 1, so the first group, tagged
                                                // index_0s, gets Index 1.
                                                XmlElement SetPoint = xmldoc.CreateElement("SetPoint");
                                                textNode = xmldoc.CreateTextNode("");
                                                SetPoint.AppendChild(textNode);
                                                XmlAttribute Index = xmldoc.CreateAttribute("Index");
                                                Index.Value = (tmpI + 1).ToString();
                                                SetPoint.SetAttributeNode(Index);

                                                foreach (NPOIValue v in vItem)
                                                {
                                                    string itemValue = v.Description.Substring(v.Description.IndexOf('.') + 1);
                                                    itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                                    itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                                    // Trace:
                                                    // "p.AsFoundData.PressureDataFinalResult.Error_index_0s"
                                                    // loses three segments to become "Error_index_0s",
                                                    // and the cut leaves "Error".
                                                    itemValue = itemValue.Substring(0, itemValue.LastIndexOf("_index"));

                                                    string tmpStr = string.IsNullOrEmpty(v.Description) ? "UnKnown" : itemValue;
                                                    tmpStr = tmpStr.Replace('.', '_');
                                                    XmlElement CalibrationInfoXmlElement = xmldoc.CreateElement(tmpStr);
                                                    textNode = xmldoc.CreateTextNode(v.Value.ToString());
                                                    CalibrationInfoXmlElement.AppendChild(textNode);
                                                    SetPoint.AppendChild(CalibrationInfoXmlElement);
                                                }
                                                // SetPoint elements join the final result in index
                                                // order.
                                                pressureDataFinalResult.AppendChild(SetPoint);
                                                //表示下一个
                                                tmpI++;
                                            }
                                            AsFound_Data.AppendChild(pressureDataFinalResult);
                                        }
                                    }




                                    // Electric contact data is written only for type 100105, and
                                    // the element is present even when it has no set points.
                                    if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                                    {
                                        // For types other than
                                        // P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE, electric contact
                                        // entries are still removed from the flat list above but
                                        // are written nowhere.
                                        XmlElement ElectricContactData = xmldoc.CreateElement("ElectricContactData");
                                        textNode = xmldoc.CreateTextNode("");
                                        ElectricContactData.AppendChild(textNode);

                                        if (AsFoundDataElectricContact != null && AsFoundDataElectricContact.Count > 0)
                                        {
                                            int tmpI = 0;
                                            while (true)
                                            {
                                                // Electric contact groups follow the same index tag
                                                // rule and stop at the first gap.
                                                List<NPOIValue> vItem = AsFoundDataElectricContact.Where(t => t.Description.Contains("index_" + tmpI + "s")).ToList();
                                                if (vItem == null || vItem.Count < 1)
                                                {
                                                    break;
                                                }
                                                XmlElement pressureTest = xmldoc.CreateElement("SetPoint");
                                                textNode = xmldoc.CreateTextNode("");
                                                pressureTest.AppendChild(textNode);

                                                XmlAttribute Index = xmldoc.CreateAttribute("Index");
                                                Index.Value = (tmpI + 1).ToString();
                                                pressureTest.SetAttributeNode(Index);



                                                foreach (NPOIValue v in vItem)
                                                {
                                                    string itemValue = v.Description.Substring(v.Description.IndexOf('.') + 1);
                                                    itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                                    // The same three-segment trim applies here, followed
                                                    // by the cut at the last "_index".
                                                    itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                                    itemValue = itemValue.Substring(0, itemValue.LastIndexOf("_index"));

                                                    string tmpStr = string.IsNullOrEmpty(v.Description) ? "UnKnown" : itemValue;
                                                    tmpStr = tmpStr.Replace('.', '_');
                                                    XmlElement CalibrationInfoXmlElement = xmldoc.CreateElement(tmpStr);
                                                    textNode = xmldoc.CreateTextNode(v.Value.ToString());
                                                    CalibrationInfoXmlElement.AppendChild(textNode);
                                                    pressureTest.AppendChild(CalibrationInfoXmlElement);
                                                }
                                                // Each SetPoint is numbered with the 1-based Index
                                                // attribute, like the final-result groups.
                                                ElectricContactData.AppendChild(pressureTest);
                                                //表示下一个
                                                tmpI++;
                                            }
                                        }
                                        AsFound_Data.AppendChild(ElectricContactData);
                                    }

                                    // Type 100200 always gets both the zero shift and the static
                                    // pressure zero lists, possibly empty.
                                    if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE)
                                    {
                                        // The zero shift list is created for
                                        // P_DIGITAL_PREESURE_GAUGE even when it has no entries.
                                        XmlElement ZeroShiftValueList = xmldoc.CreateElement("ZeroShiftValueList");
                                        textNode = xmldoc.CreateTextNode("");
                                        ZeroShiftValueList.AppendChild(textNode);
                                        // jjgItem is needed only when there are zero shift values,
                                        // so the cast happens inside this check.
                                        if (AsFoundZeroShiftValueList != null && AsFoundZeroShiftValueList.Count > 0)
                                        {
                                            // Rounding uses the decimal digits of the as-found
                                            // test data. This assumes that data is
                                            // JJG875_2005_TestData.
                                            JJG875_2005_TestData jjgItem = cert.CalRecord.AsFoundData as JJG875_2005_TestData;
                                            // Values are written in profile order, and position j
                                            // drives both the rounding loop and the Minutes
                                            // attribute.
                                            for (int j = 0; j < AsFoundZeroShiftValueList.Count; j++)
                                            {
                                                // When TryParse fails it sets the value to 0, so an
                                                // unparsable value is rounded and written as 0, not
                                                // NaN.
                                                double tmpDecimal = double.NaN;
                                                // TryParse reads the text with the current culture's
                                                // number format.
                                                double.TryParse(AsFoundZeroShiftValueList[j].Value.ToString(), out tmpDecimal);
                                                // The rounded text from DecimalDigitsRound.Round45
                                                // is written, not the raw profile value. The cast
                                                // above must have succeeded, because
                                                // UUTDecimalDigits is read from it.
                                                string roundValue = DecimalDigitsRound.Round45(tmpDecimal, jjgItem.UUTDecimalDigits);

                                                XmlElement ZeroShiftValue = xmldoc.CreateElement("ZeroShiftValue");
                                                textNode = xmldoc.CreateTextNode(roundValue);
                                                ZeroShiftValue.AppendChild(textNode);
                                                ZeroShiftValueList.AppendChild(ZeroShiftValue);

                                                // Readings are assumed to be 15 minutes apart: entry
                                                // j gets Minutes = j * 15, so the fourth entry is at
                                                // 45.
                                                XmlAttribute Minutes = xmldoc.CreateAttribute("Minutes");
                                                Minutes.Value = (j * 15).ToString();
                                                // Example: the first value gets Minutes "0" and the
                                                // third gets "30".
                                                ZeroShiftValue.SetAttributeNode(Minutes);
                                            }
                                        }
                                        AsFound_Data.AppendChild(ZeroShiftValueList);

                                        XmlElement StaticPressureZeroValueList = xmldoc.CreateElement("StaticPressureZeroValueList");
                                        textNode = xmldoc.CreateTextNode("");
                                        StaticPressureZeroValueList.AppendChild(textNode);
                                        // Static pressure zero values are copied as text with no
                                        // parsing or rounding.
                                        if (AsFoundStaticPressureZeroValueList != null && AsFoundStaticPressureZeroValueList.Count > 0)
                                        {
                                            for (int j = 0; j < AsFoundStaticPressureZeroValueList.Count; j++)
                                            {
                                                XmlElement StaticPressureZeroValue = xmldoc.CreateElement("StaticPressureZeroValue");
                                                textNode = xmldoc.CreateTextNode(AsFoundStaticPressureZeroValueList[j].Value.ToString());
                                                StaticPressureZeroValue.AppendChild(textNode);
                                                StaticPressureZeroValueList.AppendChild(StaticPressureZeroValue);

                                                XmlAttribute Index = xmldoc.CreateAttribute("Index");
                                                // Static pressure zero values are numbered from 1 in
                                                // list order and written without rounding.
                                                Index.Value = (j + 1).ToString();
                                                StaticPressureZeroValue.SetAttributeNode(Index);
                                            }
                                        }
                                        // Both zero lists are attached for this type, even when
                                        // both are empty.
                                        AsFound_Data.AppendChild(StaticPressureZeroValueList);
                                    }

                                    // Types 100600 and 100800 add set point results only when such
                                    // entries exist.
                                    if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SENSOR && AsFoundSetPointResult != null && AsFoundSetPointResult.Count > 0)
                                    {
                                        // For P_SENSOR, ParseSetPointData is called only when
                                        // there are set point results, so nothing is added
                                        // otherwise.
                                        ParseSetPointData(xmldoc, AsFound_Data, AsFoundSetPointResult, "SetPointResult");
                                    }

                                    // Type 100700 always passes all six set point lists, including
                                    // empty ones, so what appears depends on ParseSetPointData.
                                    if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_CONTROLLER)
                                    {
                                        // For P_CONTROLLER the calls run even with empty lists.
                                        // Their element order follows the call order, not the
                                        // order in which the lists were filtered above.
                                        ParseSetPointData(xmldoc, AsFound_Data, AsFoundSetPointResult, "SetPointResult");
                                        ParseSetPointData(xmldoc, AsFound_Data, AsFoundStabilitySetPointDataList, "StabilitySetPointDataList");
                                        ParseSetPointData(xmldoc, AsFound_Data, AsFoundOverUnderShootSetPointDataList, "OverUnderShootSetPointDataList");
                                        ParseSetPointData(xmldoc, AsFound_Data, AsFoundControlStabilitySetPointResult, "ControlStabilitySetPointResult");
                                        ParseSetPointData(xmldoc, AsFound_Data, AsFoundStableDurationTimeSetPointDataList, "StableDurationTimeSetPointDataList");
                                        ParseSetPointData(xmldoc, AsFound_Data, AsFoundControlResponseTimeSetPointDataList, "ControlResponseTimeSetPointDataList");
                                    }

                                    // This call adds to AsFound_Data before that element is
                                    // attached to the data section.
                                    if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER && AsFoundSetPointResult != null && AsFoundSetPointResult.Count > 0)
                                    {
                                        ParseSetPointData(xmldoc, AsFound_Data, AsFoundSetPointResult, "SetPointResult");
                                    }
                                }
                            }

                            // AsFound_Data is attached even when no as-found entries were found.
                            Certificate_Calibration_Data.AppendChild(AsFound_Data);
                        }
                        // As-left results are written for any format except AsFound. With both
                        // formats, the as-left results follow the as-found results.
                        if (cert.DataFormat != null && cert.DataFormat != TestDataType.AsFound)
                        {
                            // Only entries whose path mentions AsLeftData are considered for this
                            // section.
                            List<NPOIValue> AsLeftDataList = exportProfile.Data.Where(t => t.Description.Contains("AsLeftData")).ToList();

                            XmlElement AsLeft_Data = xmldoc.CreateElement("AsLeft_Data");
                            textNode = xmldoc.CreateTextNode("");
                            AsLeft_Data.AppendChild(textNode);

                            // Everything for as-left, including attaching AsLeft_Data, happens
                            // inside this check. A profile with no as-left entries therefore adds
                            // no AsLeft_Data element.
                            if (AsLeftDataList != null && AsLeftDataList.Count > 0)
                            {
                                // The as-left split repeats the as-found one with the same
                                // substrings. A rule changed on one side needs the same change on
                                // the other to keep both sections alike.
                                List<NPOIValue> AsLeftExceptSpecialData = AsLeftDataList.Where(t => t.Description.Contains("PressureData.")).ToList();
                                List<NPOIValue> AsLeftDataFinalResult = AsLeftDataList.Where(t => t.Description.Contains("PressureDataFinalResult.")).ToList();
                                List<NPOIValue> AsLeftDataElectricContact = AsLeftDataList.Where(t => t.Description.Contains("ElectricContactPressureData")).ToList();
                                List<NPOIValue> AsLeftZeroShiftValueList = AsLeftDataList.Where(t => t.Description.Contains("ZeroShiftValueList")).ToList();
                                List<NPOIValue> AsLeftStaticPressureZeroValueList = AsLeftDataList.Where(t => t.Description.Contains("StaticPressureZeroValueList")).ToList();
                                List<NPOIValue> AsLeftSetPointResult = AsLeftDataList.Where(t => t.Description.Contains(".SetPointResult.")).ToList();
                                List<NPOIValue> AsLeftStabilitySetPointDataList = AsLeftDataList.Where(t => t.Description.Contains(".StabilitySetPointDataList.")).ToList();
                                List<NPOIValue> AsLeftControlStabilitySetPointResult = AsLeftDataList.Where(t => t.Description.Contains(".ControlStabilitySetPointResult.")).ToList();
                                List<NPOIValue> AsLeftOverUnderShootSetPointDataList = AsLeftDataList.Where(t => t.Description.Contains(".OverUnderShootSetPointDataList.")).ToList();
                                List<NPOIValue> AsLeftStableDurationTimeSetPointDataList = AsLeftDataList.Where(t => t.Description.Contains(".StableDurationTimeSetPointDataList.")).ToList();
                                List<NPOIValue> AsLeftControlResponseTimeSetPointDataList = AsLeftDataList.Where(t => t.Description.Contains(".ControlResponseTimeSetPointDataList.")).ToList();


                                IEnumerable<NPOIValue> AsLeftExceptSpecialDataList = AsLeftDataList.AsEnumerable();
                                if (AsLeftExceptSpecialData != null && AsLeftExceptSpecialData.Count > 0)
                                {
                                    // As on the as-found side, each removal runs only when its
                                    // subset has entries, and the chain is enumerated once
                                    // afterwards.
                                    AsLeftExceptSpecialDataList = AsLeftDataList.AsEnumerable().Except(AsLeftExceptSpecialData.AsEnumerable());
                                }

                                if (AsLeftDataFinalResult != null && AsLeftDataFinalResult.Count > 0)
                                {
                                    AsLeftExceptSpecialDataList = AsLeftExceptSpecialDataList.Except(AsLeftDataFinalResult.AsEnumerable());
                                }

                                if (AsLeftDataElectricContact != null && AsLeftDataElectricContact.Count > 0)
                                {
                                    AsLeftExceptSpecialDataList = AsLeftExceptSpecialDataList.Except(AsLeftDataElectricContact.AsEnumerable());
                                }

                                if (AsLeftZeroShiftValueList != null && AsLeftZeroShiftValueList.Count > 0)
                                {
                                    AsLeftExceptSpecialDataList = AsLeftExceptSpecialDataList.Except(AsLeftZeroShiftValueList.AsEnumerable());
                                }

                                if (AsLeftStaticPressureZeroValueList != null && AsLeftStaticPressureZeroValueList.Count > 0)
                                {
                                    AsLeftExceptSpecialDataList = AsLeftExceptSpecialDataList.Except(AsLeftStaticPressureZeroValueList.AsEnumerable());
                                }

                                if (AsLeftSetPointResult != null && AsLeftSetPointResult.Count > 0)
                                {
                                    AsLeftExceptSpecialDataList = AsLeftExceptSpecialDataList.Except(AsLeftSetPointResult.AsEnumerable());
                                }

                                if (AsLeftStabilitySetPointDataList != null && AsLeftStabilitySetPointDataList.Count > 0)
                                {
                                    AsLeftExceptSpecialDataList = AsLeftExceptSpecialDataList.Except(AsLeftStabilitySetPointDataList.AsEnumerable());
                                }

                                if (AsLeftControlStabilitySetPointResult != null && AsLeftControlStabilitySetPointResult.Count > 0)
                                {
                                    AsLeftExceptSpecialDataList = AsLeftExceptSpecialDataList.Except(AsLeftControlStabilitySetPointResult.AsEnumerable());
                                }

                                if (AsLeftOverUnderShootSetPointDataList != null && AsLeftOverUnderShootSetPointDataList.Count > 0)
                                {
                                    AsLeftExceptSpecialDataList = AsLeftExceptSpecialDataList.Except(AsLeftOverUnderShootSetPointDataList.AsEnumerable());
                                }

                                if (AsLeftStableDurationTimeSetPointDataList != null && AsLeftStableDurationTimeSetPointDataList.Count > 0)
                                {
                                    AsLeftExceptSpecialDataList = AsLeftExceptSpecialDataList.Except(AsLeftStableDurationTimeSetPointDataList.AsEnumerable());
                                }

                                if (AsLeftControlResponseTimeSetPointDataList != null && AsLeftControlResponseTimeSetPointDataList.Count > 0)
                                {
                                    AsLeftExceptSpecialDataList = AsLeftExceptSpecialDataList.Except(AsLeftControlResponseTimeSetPointDataList.AsEnumerable());
                                }


                                // Same flat-field step as for as-found. Type 100100 again skips
                                // electric contact and insulation fields.
                                var AsLeftExceptSpecialDataResult = AsLeftExceptSpecialDataList != null ? AsLeftExceptSpecialDataList.ToList() : null;
                                if (AsLeftExceptSpecialDataResult != null && AsLeftExceptSpecialDataResult.Count > 0)
                                {
                                    foreach (NPOIValue v in AsLeftExceptSpecialDataResult)
                                    {
                                        // This is the same per-entry type test as for as-found
                                        // data, again read from UUTInfo.
                                        if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE)
                                        {
                                            if (v.Description.Contains("ElectricContact"))
                                            {
                                                continue;
                                            }
                                            else if (v.Description.Contains("Insulation"))
                                            {
                                                continue;
                                            }
                                        }



                                        // The same two-segment trim as for as-found flat fields
                                        // applies here.
                                        string itemValue = v.Description.Substring(v.Description.IndexOf('.') + 1);
                                        itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                        string tmpStr = string.IsNullOrEmpty(v.Description) ? "UnKnown" : itemValue;
                                        tmpStr = tmpStr.Replace('.', '_');
                                        XmlElement CalibrationInfoXmlElement = xmldoc.CreateElement(tmpStr);
                                        textNode = xmldoc.CreateTextNode(v.Value.ToString());
                                        CalibrationInfoXmlElement.AppendChild(textNode);
                                        AsLeft_Data.AppendChild(CalibrationInfoXmlElement);
                                    }
                                }


                                // This test repeats the enclosing check, so the grouped as-left
                                // elements are always built when that check passed.
                                if (AsLeftDataList != null && AsLeftDataList.Count > 0)
                                {

                                    if (AsLeftExceptSpecialData != null && AsLeftExceptSpecialData.Count > 0)
                                    {
                                        {
                                            // PressureData for as-left is built only when some
                                            // entry contains "PressureData.".
                                            XmlElement PressureData = xmldoc.CreateElement("PressureData");
                                            textNode = xmldoc.CreateTextNode("");
                                            PressureData.AppendChild(textNode);
                                            int tmpI = 0;
                                            // Same three-cycle layout as the as-found pressure
                                            // data.
                                            while (tmpI < 3)
                                            {
                                                // Missing cycles are skipped, as on the as-found
                                                // side, and the counter advances before continue.
                                                List<NPOIValue> vItem = AsLeftExceptSpecialData.Where(t => t.Description.Contains("cycle_" + tmpI + "s")).ToList();
                                                if (vItem == null || vItem.Count < 1)
                                                {
                                                    tmpI++;
                                                    continue;
                                                }
                                                XmlElement cycleIndex = xmldoc.CreateElement("Cycle");
                                                textNode = xmldoc.CreateTextNode("");
                                                cycleIndex.AppendChild(textNode);

                                                XmlAttribute index = xmldoc.CreateAttribute("Index");
                                                index.Value = (tmpI + 1).ToString();
                                                cycleIndex.SetAttributeNode(index);


                                                {
                                                    int tmpJ = 0;
                                                    while (true)
                                                    {
                                                        // Set points are again filtered within the current
                                                        // cycle only.
                                                        List<NPOIValue> vSingleItem = vItem.Where(t => t.Description.Contains("index_" + tmpJ + "s")).ToList();

                                                        if (vSingleItem == null || vSingleItem.Count < 1)
                                                        {
                                                            break;
                                                        }
                                                        XmlElement PressureTest = xmldoc.CreateElement("SetPoint");
                                                        textNode = xmldoc.CreateTextNode("");
                                                        PressureTest.AppendChild(textNode);
                                                        XmlAttribute plotPointIndex = xmldoc.CreateAttribute("Index");
                                                        plotPointIndex.Value = (tmpJ + 1).ToString();
                                                        PressureTest.SetAttributeNode(plotPointIndex);

                                                        foreach (NPOIValue v in vSingleItem)
                                                        {
                                                            string tmpStr = "UnKnown";
                                                            // The element name keeps the cycle segment, as for
                                                            // as-found, for example "cycle_0s_Up".
                                                            string replaceStr = v.Description.Substring(0, v.Description.LastIndexOf("_index"));
                                                            List<string> replaceStrSingle = replaceStr.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                                                            if (replaceStrSingle.Count >= 2)
                                                                replaceStrSingle.RemoveRange(0, 2);
                                                            // Only the first "PressureData" segment is removed,
                                                            // as on the as-found side.
                                                            replaceStrSingle.Remove("PressureData");

                                                            if (replaceStrSingle.Count > 0)
                                                                tmpStr = string.Join("_", replaceStrSingle);

                                                            XmlElement CalibrationInfoXmlElement = xmldoc.CreateElement(tmpStr);
                                                            textNode = xmldoc.CreateTextNode(v.Value.ToString());
                                                            CalibrationInfoXmlElement.AppendChild(textNode);
                                                            PressureTest.AppendChild(CalibrationInfoXmlElement);
                                                        }

                                                        cycleIndex.AppendChild(PressureTest);
                                                        //表示下一个
                                                        tmpJ++;
                                                    }
                                                }
                                                PressureData.AppendChild(cycleIndex);

                                                tmpI++;
                                            }
                                            AsLeft_Data.AppendChild(PressureData);
                                        }
                                    }

                                    // Unlike the as-found branch, the as-left final result element
                                    // is appended even when it has no set points.
                                    XmlElement pressureDataFinalResult = xmldoc.CreateElement("PressureDataFinalResult");
                                    // This element is created and attached whether or not final
                                    // result entries exist.
                                    textNode = xmldoc.CreateTextNode("");
                                    pressureDataFinalResult.AppendChild(textNode);

                                    // When there are no as-left final result entries,
                                    // PressureDataFinalResult stays empty.
                                    if (AsLeftDataFinalResult != null && AsLeftDataFinalResult.Count > 0)
                                    {
                                        int tmpI = 0;
                                        while (true)
                                        {
                                            // The loop ends at the first index with no entries, so
                                            // a gap drops every later group.
                                            List<NPOIValue> vItem = AsLeftDataFinalResult.Where(t => t.Description.Contains("index_" + tmpI + "s")).ToList();
                                            if (vItem == null || vItem.Count < 1)
                                            {
                                                break;
                                            }

                                            XmlElement SetPoint = xmldoc.CreateElement("SetPoint");
                                            textNode = xmldoc.CreateTextNode("");
                                            SetPoint.AppendChild(textNode);
                                            XmlAttribute Index = xmldoc.CreateAttribute("Index");
                                            Index.Value = (tmpI + 1).ToString();
                                            SetPoint.SetAttributeNode(Index);

                                            foreach (NPOIValue v in vItem)
                                            {
                                                string itemValue = v.Description.Substring(v.Description.IndexOf('.') + 1);
                                                itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                                itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                                // Trace:
                                                // "p.AsLeftData.PressureDataFinalResult.Error_index_1s"
                                                // trims to "Error" in the group with Index 2.
                                                itemValue = itemValue.Substring(0, itemValue.LastIndexOf("_index"));

                                                string tmpStr = string.IsNullOrEmpty(v.Description) ? "UnKnown" : itemValue;
                                                tmpStr = tmpStr.Replace('.', '_');
                                                XmlElement CalibrationInfoXmlElement = xmldoc.CreateElement(tmpStr);
                                                textNode = xmldoc.CreateTextNode(v.Value.ToString());
                                                CalibrationInfoXmlElement.AppendChild(textNode);
                                                SetPoint.AppendChild(CalibrationInfoXmlElement);
                                            }
                                            pressureDataFinalResult.AppendChild(SetPoint);
                                            //表示下一个
                                            tmpI++;
                                        }
                                    }
                                    // This append runs unconditionally inside the as-left block,
                                    // unlike its as-found counterpart.
                                    AsLeft_Data.AppendChild(pressureDataFinalResult);




                                    // As for as-found, the electric contact element appears only
                                    // for P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE and may be empty.
                                    if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                                    {
                                        XmlElement ElectricContactData = xmldoc.CreateElement("ElectricContactData");
                                        textNode = xmldoc.CreateTextNode("");
                                        ElectricContactData.AppendChild(textNode);

                                        if (AsLeftDataElectricContact != null && AsLeftDataElectricContact.Count > 0)
                                        {
                                            int tmpI = 0;
                                            while (true)
                                            {
                                                // The group tag rule matches the as-found electric
                                                // contact data.
                                                List<NPOIValue> vItem = AsLeftDataElectricContact.Where(t => t.Description.Contains("index_" + tmpI + "s")).ToList();
                                                if (vItem == null || vItem.Count < 1)
                                                {
                                                    break;
                                                }
                                                XmlElement pressureTest = xmldoc.CreateElement("SetPoint");
                                                textNode = xmldoc.CreateTextNode("");
                                                pressureTest.AppendChild(textNode);

                                                XmlAttribute Index = xmldoc.CreateAttribute("Index");
                                                Index.Value = (tmpI + 1).ToString();
                                                pressureTest.SetAttributeNode(Index);



                                                foreach (NPOIValue v in vItem)
                                                {
                                                    string itemValue = v.Description.Substring(v.Description.IndexOf('.') + 1);
                                                    itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                                    itemValue = itemValue.Substring(itemValue.IndexOf('.') + 1);
                                                    itemValue = itemValue.Substring(0, itemValue.LastIndexOf("_index"));

                                                    string tmpStr = string.IsNullOrEmpty(v.Description) ? "UnKnown" : itemValue;
                                                    tmpStr = tmpStr.Replace('.', '_');
                                                    XmlElement CalibrationInfoXmlElement = xmldoc.CreateElement(tmpStr);
                                                    textNode = xmldoc.CreateTextNode(v.Value.ToString());
                                                    CalibrationInfoXmlElement.AppendChild(textNode);
                                                    pressureTest.AppendChild(CalibrationInfoXmlElement);
                                                }
                                                ElectricContactData.AppendChild(pressureTest);
                                                //表示下一个
                                                tmpI++;
                                            }
                                        }
                                        AsLeft_Data.AppendChild(ElectricContactData);
                                    }

                                    // Both zero lists are written for P_DIGITAL_PREESURE_GAUGE,
                                    // possibly empty.
                                    if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE)
                                    {
                                        XmlElement ZeroShiftValueList = xmldoc.CreateElement("ZeroShiftValueList");
                                        textNode = xmldoc.CreateTextNode("");
                                        ZeroShiftValueList.AppendChild(textNode);
                                        if (AsLeftZeroShiftValueList != null && AsLeftZeroShiftValueList.Count > 0)
                                        {
                                            // Rounding uses the decimal digits of the as-left
                                            // data, which is assumed to be JJG875_2005_TestData.
                                            JJG875_2005_TestData jjgItem = cert.CalRecord.AsLeftData as JJG875_2005_TestData;
                                            // The as-left cast must succeed when zero shift values
                                            // exist, because UUTDecimalDigits is read from it on
                                            // every pass.
                                            for (int j = 0; j < AsLeftZeroShiftValueList.Count; j++)
                                            {
                                                // The NaN start value is always overwritten, because
                                                // TryParse assigns its out parameter whether or not
                                                // parsing succeeds.
                                                double tmpDecimal = double.NaN;
                                                double.TryParse(AsLeftZeroShiftValueList[j].Value.ToString(), out tmpDecimal);
                                                // As-left values are rounded with the as-left data's
                                                // digit count, which may differ from the as-found
                                                // one.
                                                string roundValue = DecimalDigitsRound.Round45(tmpDecimal, jjgItem.UUTDecimalDigits);

                                                XmlElement ZeroShiftValue = xmldoc.CreateElement("ZeroShiftValue");
                                                textNode = xmldoc.CreateTextNode(roundValue);
                                                ZeroShiftValue.AppendChild(textNode);
                                                ZeroShiftValueList.AppendChild(ZeroShiftValue);

                                                XmlAttribute Minutes = xmldoc.CreateAttribute("Minutes");
                                                // The spacing rule matches as-found: the value at
                                                // position j gets Minutes j * 15.
                                                Minutes.Value = (j * 15).ToString();
                                                ZeroShiftValue.SetAttributeNode(Minutes);
                                            }
                                        }
                                        AsLeft_Data.AppendChild(ZeroShiftValueList);

                                        XmlElement StaticPressureZeroValueList = xmldoc.CreateElement("StaticPressureZeroValueList");
                                        textNode = xmldoc.CreateTextNode("");
                                        StaticPressureZeroValueList.AppendChild(textNode);
                                        // As-left static pressure values are numbered from 1 and
                                        // written without rounding.
                                        if (AsLeftStaticPressureZeroValueList != null && AsLeftStaticPressureZeroValueList.Count > 0)
                                        {
                                            for (int j = 0; j < AsLeftStaticPressureZeroValueList.Count; j++)
                                            {
                                                XmlElement StaticPressureZeroValue = xmldoc.CreateElement("StaticPressureZeroValue");
                                                textNode = xmldoc.CreateTextNode(AsLeftStaticPressureZeroValueList[j].Value.ToString());
                                                StaticPressureZeroValue.AppendChild(textNode);
                                                StaticPressureZeroValueList.AppendChild(StaticPressureZeroValue);

                                                XmlAttribute Index = xmldoc.CreateAttribute("Index");
                                                Index.Value = (j + 1).ToString();
                                                StaticPressureZeroValue.SetAttributeNode(Index);
                                            }
                                        }
                                        AsLeft_Data.AppendChild(StaticPressureZeroValueList);
                                    }

                                    // For P_SENSOR, set point results are added only when such
                                    // entries exist.
                                    if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SENSOR && AsLeftSetPointResult != null && AsLeftSetPointResult.Count > 0)
                                    {
                                        ParseSetPointData(xmldoc, AsLeft_Data, AsLeftSetPointResult, "SetPointResult");
                                    }

                                    // For P_CONTROLLER, all six calls run in fixed order, and that
                                    // order decides the order of the resulting children.
                                    if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_CONTROLLER)
                                    {
                                        ParseSetPointData(xmldoc, AsLeft_Data, AsLeftSetPointResult, "SetPointResult");
                                        ParseSetPointData(xmldoc, AsLeft_Data, AsLeftStabilitySetPointDataList, "StabilitySetPointDataList");
                                        ParseSetPointData(xmldoc, AsLeft_Data, AsLeftOverUnderShootSetPointDataList, "OverUnderShootSetPointDataList");
                                        ParseSetPointData(xmldoc, AsLeft_Data, AsLeftControlStabilitySetPointResult, "ControlStabilitySetPointResult");
                                        ParseSetPointData(xmldoc, AsLeft_Data, AsLeftStableDurationTimeSetPointDataList, "StableDurationTimeSetPointDataList");
                                        ParseSetPointData(xmldoc, AsLeft_Data, AsLeftControlResponseTimeSetPointDataList, "ControlResponseTimeSetPointDataList");
                                    }
                                }
                                // AsLeft_Data is attached only when the profile has as-left
                                // entries, whereas AsFound_Data is attached in every case.
                                Certificate_Calibration_Data.AppendChild(AsLeft_Data);

                                // For type 100800 the set point results are added after
                                // AsLeft_Data is attached. They still appear in the output because
                                // the node is already in the tree.
                                if (cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER && AsLeftSetPointResult != null && AsLeftSetPointResult.Count > 0)
                                {
                                    // AppendChild adds at the end, so these results come after
                                    // every other child of AsLeft_Data.
                                    ParseSetPointData(xmldoc, AsLeft_Data, AsLeftSetPointResult, "SetPointResult");
                                }
                            }

                        }
                        // The data section goes last, after the instrument and calibration
                        // sections.
                        CertificateXmlElement.AppendChild(Certificate_Calibration_Data);
                    }
                    #endregion 生成公共的 XML 文档
#endregion

                    // A non-null result can still carry error 2002 in its status node. Callers
                    // should read Error_Code as well as the return value.
                    return CertificateXmlElement;
                }
            }
        }
    }
}
