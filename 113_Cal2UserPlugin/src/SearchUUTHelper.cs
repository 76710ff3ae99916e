/*
 * Turns a plugin's UUT response into a UUTResponseMsg holding a list of UUT objects, and saves or
 * answers queries for the host program. The response can be plain XML with one UUT_Info element
 * per device, or XML whose UUT_Info elements carry JSON (Base64-encoded JSON for task downloads).
 * The file-path overloads read the whole file and pass its text to the FromContent parsers.
 * AddToCalList and SaveUUT parse a fixed response file and hand the list to UUTDAO, either as
 * pending calibration entries or as permanent records. QueryACalUUT and QueryACalRecord answer IPC
 * queries by replacing a JSON result file at a path from UserPluginProfile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Collections.ObjectModel;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using UserPlugsBase;
using Cal2.DataAccess.DataClass;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using System.Windows.Forms;
using Cal2.Util;
using Cal2.MetrologyBase;
using Selbera.ACal.Dto.Instruments;
using Newtonsoft.Json;
using ACalAPIService.DtoConverters.Json;
using ACalAPIService.DtoConverters.Instruments;
using BrasaVo.Common;
using BrasaVo.DataConverter;
using Cal2.DomainModel.Common;
using UUTUniqueNumberType = UserPlugsBase.UUTUniqueNumberType;
using SignalType = Cal2.DomainModel.SignalType;
using TransferFunction = Cal2.DomainModel.TransferFunction;

namespace Cal2.UserPlugin
{
    /// <summary>
    /// Holds no state; every member is static. The parsers depend only on their input text plus the
    /// shared settings in GlobalParam.Instance and ACalProductInfo, so parsing the same content
    /// under different settings can give different defaults and timestamps.
    /// </summary>
    public class SearchUUTHelper
    {
        /// <summary>
        /// XML解析
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static UUTResponseMsg ParsingUUTResponseXml(String file)
        {
            // A missing file gives null, the same result as empty content, a document without
            // UUT_List, or a parse error, so callers only learn that no usable response exists.
            if (!System.IO.File.Exists(file)) return null;
            // File.ReadAllText honours a byte-order mark and otherwise decodes as UTF-8 before the
            // text goes to the content parser.
            return ParsingUUTResponseXmlFromContent(System.IO.File.ReadAllText(file));
        }

        /// <summary>
        /// Reads a plain-XML response into a UUTResponseMsg. It returns null for empty content, a
        /// missing UUT_List element, or any exception outside the per-device block. An exception
        /// while reading one UUT_Info is logged and only that device is dropped; the rest of the
        /// list is still returned.
        /// </summary>
        public static UUTResponseMsg ParsingUUTResponseXmlFromContent(String content)
        {
            // Both null and "" return null before any XmlDocument work is done.
            if (String.IsNullOrEmpty(content)) return null;

            UUTResponseMsg model = new UUTResponseMsg();
            // The list is created up front, so a UUT_List with no UUT_Info children yields an
            // empty collection rather than a null one.
            model.UUTList = new ObservableCollection<UUT>();

            XmlDocument doc = new XmlDocument();
            // With no resolver, loading the content does not fetch DTDs or external entities that
            // the text may reference.
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(content);
                // The leading "//" lets the message element sit at any depth, not only as the
                // document root.
                XmlNode functionCode = doc.SelectSingleNode("//UserPlugin_UUTResponse_Msg/FuncCode");
                if (functionCode != null)
                {
                    // FuncCode stays null when the element is absent. It is compared with
                    // CALIBRATION after each device is read.
                    model.FuncCode = functionCode.InnerText;
                }

                XmlNode uniqueNO = doc.SelectSingleNode("//UserPlugin_UUTResponse_Msg/UniqueNo");
                if (uniqueNO != null)
                {
                    model.UniqueNoList = new List<UUTUniqueNumberType>();
                    // Split(',') keeps empty pieces, so "1,,3" gives three items, and the middle
                    // item becomes 0 below.
                    var uniqueNOs = uniqueNO.InnerText.Split(',').ToList();
                    foreach (var item in uniqueNOs)
                    {
                        var val = 0;
                        // The return value is ignored. On failure TryParse sets val to 0, so
                        // "1,x,3" becomes the list 1, 0, 3. Surrounding spaces such as " 2" still
                        // parse under the default integer style.
                        Int32.TryParse(item, out val);
                        // Casting an int to an enum does not check that the value is defined, so
                        // numbers outside UUTUniqueNumberType are kept as they are.
                        model.UniqueNoList.Add((UUTUniqueNumberType)val);
                    }
                }

                XmlNode uutListNode = doc.SelectSingleNode("//UserPlugin_UUTResponse_Msg/UUT_List");
                if (uutListNode == null)
                {
                    // Without UUT_List the whole response is discarded, even though FuncCode and
                    // UniqueNo were already read into model.
                    return null;
                }
                // The relative path "UUT_Info" selects only direct children of UUT_List, in
                // document order.
                XmlNodeList nodeLists = uutListNode.SelectNodes("UUT_Info");
                // i counts only devices that reach the list. A skipped node does not advance it,
                // so the timestamp offsets stay consecutive.
                var i = 0;
                // add is the sign of the per-device timestamp shift: +1 when IsSameAsAddedDutList
                // is set, otherwise -1. The third accepted device (i = 2) with add = -1 gets
                // CreateDate and UpdateDate two seconds earlier. The JSON parser picks the
                // opposite sign for the same flag.
                var add = GlobalParam.Instance.IsSameAsAddedDutList ? 1 : -1;
                foreach (XmlNode node in nodeLists)
                {
                    // A fresh UUT for each node. Everything up to the catch runs inside its own
                    // try, so one bad field drops the whole device and none of its partly filled
                    // fields are kept.
                    UUT uut = new UUT();
                    try
                    {
                        ////开始默认填写系统属性
                        uut.UUTClassID = UUTClassificationConstant.UNKNOWN;
                        //设备类型
                        XmlNode uutTypeIDNode = node.SelectSingleNode("UUTTypeID");
                        if (uutTypeIDNode == null)
                        {
                            // With no UUTTypeID element the type is 0 and no subtype is assigned,
                            // whatever SubUUTTypeID says.
                            uut.UUTTypeID = 0;
                        }
                        else
                        {
                            string type = uutTypeIDNode.InnerText;
                            XmlNode subtypeNode = node.SelectSingleNode("SubUUTTypeID");
                            string subtype = string.Empty;
                            if (subtypeNode == null)
                            {
                                // A missing SubUUTTypeID is treated as "0". In the type branches
                                // below that picks the first listed subtype, such as a general
                                // transmitter for type 4 or a mechanical switch for type 5.
                                subtype = "0";
                            }
                            else
                            {
                                subtype = subtypeNode.InnerText;
                            }

                            //0=压力表 1=电接点压力表 2=精密压力表 3=数字压力表 4=压力变送器 5=压力开关 压力控制器(默认RegulateType.Unknow 0) 压力校验仪(未填充示值部分)

                            if (type == "0") { uut.UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE; }
                            else if (type == "1") { uut.UUTTypeID = UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE; }
                            else if (type == "2")
                            {
                                // For type 2 only subtype "1" is special. Any other text,
                                // including "0" or a missing element, gives the general
                                // precise-gauge subtype.
                                uut.UUTTypeID = UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE;
                                //0=精密压力表 1=普通真空压力表 2=负压表 3=真空度测量仪
                                if (subtype == "1") uut.UUTSubTypeID = UUTType.StandardVacuumGauge;
                                else uut.UUTSubTypeID = SubUUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE_GENERAL;
                            }
                            else if (type == "3") { uut.UUTTypeID = UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE; }
                            else if (type == "4")
                            {
                                // Only subtypes 0–3 have their own branch. Anything else,
                                // including the "4" listed in the comment above, falls back to the
                                // general transmitter, which then gets the OutputSignal parsing
                                // further down.
                                uut.UUTTypeID = UUTTypeConstant.P_TRANSMITTER;
                                //0=压力变送器 1=智能压力变送器 2=网络压力变送器 3= 差压变送器 4=RTK压力变送器
                                if (subtype == "0") uut.UUTSubTypeID = SubUUTTypeConstant.P_TRANSMITTER_GENERAL;
                                else if (subtype == "1") uut.UUTSubTypeID = SubUUTTypeConstant.P_TRANSMITTER_HART;
                                else if (subtype == "2") uut.UUTSubTypeID = UUTType.NetworkPressureTransmitter;
                                else if (subtype == "3") uut.UUTSubTypeID = UUTType.DifferentialPressureTransmitter;
                                else { uut.UUTSubTypeID = SubUUTTypeConstant.P_TRANSMITTER_GENERAL; }
                            }
                            else if (type == "5")
                            {
                                // Subtypes 0–2 are mapped. Any other value falls back to the
                                // mechanical switch subtype.
                                uut.UUTTypeID = UUTTypeConstant.P_SWITCHES;
                                //0=机械压力开关 1=微动压力开关 2=电子压力开关 3=远传力开关 4=低压控制器
                                if (subtype == "0") uut.UUTSubTypeID = SubUUTTypeConstant.P_SWITCH_MECH;
                                else if (subtype == "1") uut.UUTSubTypeID = UUTType.LowVoltageMicroPressureSwitch;
                                else if (subtype == "2") uut.UUTSubTypeID = UUTType.ElectronicPressureSwitch;
                                else { uut.UUTSubTypeID = SubUUTTypeConstant.P_SWITCH_MECH; }
                            }
                            else if (type == "6") //SlaveControllerPressure
                            {
                                // Only "0" gives the slave-table subtype; every other value gives
                                // the pressure-control subtype.
                                uut.UUTTypeID = UUTType.SlaveControllerPressure;
                                //0=从表功能 1=感压控制表功能
                                if (subtype == "0") uut.UUTSubTypeID = UUTType.SlaveTableFunction;
                                else uut.UUTSubTypeID = UUTType.PressureControlMeterFunction;
                            }
                            else if (type == "7") //CalibrationResetAccount
                            {
                                // Type 7 sets the controller type and no subtype. This type ID
                                // later enables the second input-signal block (InputSignal2,
                                // ToleranceType2 and related fields).
                                uut.UUTTypeID = UUTTypeConstant.P_CONTROLLER;
                            }
                            else if (type == "8") //TankGauge
                            {
                                // Subtypes 0–3 are matched explicitly. Every other value,
                                // including unknown numbers, selects the last subtype.
                                uut.UUTTypeID = UUTType.TankGauge;
                                //0=SENTRONIC伺服液位计 1=SAAB VISLONIC液位计 2 = Satake SIMS2000常规液位计 3  = Enraf伺服液位计 4 = Honeywell伺服液位计
                                if (subtype == "0") uut.UUTSubTypeID = UUTType.Sentronic;
                                else if (subtype == "1") uut.UUTSubTypeID = UUTType.SontayVislonic;
                                else if (subtype == "2") uut.UUTSubTypeID = UUTType.SatakeSims2000;
                                else if (subtype == "3") uut.UUTSubTypeID = UUTType.Enraf;
                                else uut.UUTSubTypeID = UUTType.HoneywellServo;
                            }
                            else if (type == "9") //级Scientific_Printer
                            {
                                // Type 9 carries no subtype mapping.
                                uut.UUTTypeID = UUTType.Scientific_Printer;
                            }
                            else
                            {
                                // Any other type text is tried as a raw number. Type "12" with
                                // subtype "3" gives UUTTypeID 12 and UUTSubTypeID 3. Type "abc"
                                // leaves the type at 0, and a non-numeric subtype leaves the
                                // subtype unset.
                                uut.UUTTypeID = 0;

                                var t1 = 0;
                                var t2 = 0;
                                if (Int32.TryParse(type, out t1))
                                {
                                    uut.UUTTypeID = t1;
                                    if (Int32.TryParse(subtype, out t2))
                                    {
                                        uut.UUTSubTypeID = t2;
                                    }
                                }
                            }
                        }

                        //修正UUTCategory ID为Unknow
                        var cate = new UUTCategory();
                        // The category is attached only when Name has text. An empty or missing
                        // name leaves UUTCategory unassigned here, even if a Description is
                        // present.
                        XmlNode uutCategoryNode = node.SelectSingleNode("Category");
                        if (uutCategoryNode != null)
                        {
                            XmlNode uutCategory_Name_Node = uutCategoryNode.SelectSingleNode("Name");
                            if (uutCategory_Name_Node != null && !String.IsNullOrEmpty(uutCategory_Name_Node.InnerText))
                            {
                                cate.Name = uutCategory_Name_Node.InnerText;
                                XmlNode uutCategory_Desc_Node = uutCategoryNode.SelectSingleNode("Description");
                                if (uutCategory_Desc_Node != null) cate.Description = uutCategory_Desc_Node.InnerText;
                                XmlNode uutCategory_InScheduleCal_Node = uutCategoryNode.SelectSingleNode("InScheduleCal");
                                // Only the exact text "0" means false. Any other text, including
                                // an empty element or "false", sets IntoSchedule to true.
                                if (uutCategory_InScheduleCal_Node != null) cate.IntoSchedule = uutCategory_InScheduleCal_Node.InnerText == "0" ? false : true;
                                uut.UUTCategory = cate;
                            }
                        }

                        //修正Customer为空和ID为Unknow
                        var customers = new Customer();
                        XmlNode customerNode = node.SelectSingleNode("Customer");
                        if (customerNode != null)
                        {
                            XmlNode customers_Name_Node = customerNode.SelectSingleNode("Name");
                            // The customer follows the same rule as the category: with no
                            // non-empty Name none of the other customer fields are read. When it
                            // is attached, CustomerText copies the name.
                            if (customers_Name_Node != null && !String.IsNullOrEmpty(customers_Name_Node.InnerText))
                            {
                                customers.Name = customers_Name_Node.InnerText;
                                XmlNode customers_Address_Node = customerNode.SelectSingleNode("Address");
                                if (customers_Address_Node != null) customers.Address = customers_Address_Node.InnerText;
                                XmlNode customers_Contacts_Node = customerNode.SelectSingleNode("Contacts");
                                if (customers_Contacts_Node != null) customers.Contacts = customers_Contacts_Node.InnerText;
                                XmlNode customers_Telephone_Node = customerNode.SelectSingleNode("Telephone");
                                if (customers_Telephone_Node != null) customers.Telephone = customers_Telephone_Node.InnerText;
                                XmlNode customers_WebSite_Node = customerNode.SelectSingleNode("Website");
                                if (customers_WebSite_Node != null) customers.Website = customers_WebSite_Node.InnerText;
                                XmlNode customers_Fax_Node = customerNode.SelectSingleNode("Fax");
                                if (customers_Fax_Node != null) customers.Fax = customers_Fax_Node.InnerText;
                                XmlNode customers_Email_Node = customerNode.SelectSingleNode("Email");
                                if (customers_Email_Node != null) customers.Email = customers_Email_Node.InnerText;
                                XmlNode customers_ZipCode_Node = customerNode.SelectSingleNode("ZipCode");
                                if (customers_ZipCode_Node != null) customers.ZipCode = customers_ZipCode_Node.InnerText;
                                XmlNode customers_Remark_Node = customerNode.SelectSingleNode("Remark");
                                if (customers_Remark_Node != null) customers.Remark = customers_Remark_Node.InnerText;
                                XmlNode customers_Operator_Node = customerNode.SelectSingleNode("Operator");
                                if (customers_Operator_Node != null) customers.Operator = customers_Operator_Node.InnerText;

                                uut.Customer = customers;
                                uut.CustomerText = customers.Name;
                            }
                        }

                        //设备名称
                        XmlNode nameNode = node.SelectSingleNode("Name");
                        if (nameNode != null)
                        {
                            // Name is copied even when empty, unlike the number and text fields
                            // below, which keep their old value when the element is blank.
                            uut.Name = nameNode.InnerText;
                        }

                        //合同单号
                        XmlNode consignationNoNode = node.SelectSingleNode("OrderNo");
                        if (consignationNoNode != null)
                        {
                            // This empty check repeats in the blocks that follow: an element
                            // present but blank leaves the property unassigned instead of setting
                            // "".
                            if (!String.IsNullOrEmpty(consignationNoNode.InnerText)) uut.ConsignationNo = consignationNoNode.InnerText;
                        }

                        //制造厂编号
                        XmlNode factoryNoNode = node.SelectSingleNode("FactoryNo");
                        if (factoryNoNode != null)
                        {
                            if (!String.IsNullOrEmpty(factoryNoNode.InnerText)) uut.FactoryNo = factoryNoNode.InnerText;
                        }

                        //样品编号
                        XmlNode sampleFactoryNoNode = node.SelectSingleNode("SampleNo");
                        if (sampleFactoryNoNode != null)
                        {
                            if (!String.IsNullOrEmpty(sampleFactoryNoNode.InnerText)) uut.SampleNo = sampleFactoryNoNode.InnerText;
                        }

                        //预留编号1
                        XmlNode reserveNoOneNode = node.SelectSingleNode("ReserveNoOne");
                        if (reserveNoOneNode != null)
                        {
                            if (!String.IsNullOrEmpty(reserveNoOneNode.InnerText)) uut.ReserveNoOne = reserveNoOneNode.InnerText;
                        }

                        //预留编号2
                        XmlNode reserveNoTwoNode = node.SelectSingleNode("ReserveNoTwo");
                        if (reserveNoTwoNode != null)
                        {
                            if (!String.IsNullOrEmpty(reserveNoTwoNode.InnerText)) uut.ReserveNoTwo = reserveNoTwoNode.InnerText;
                        }

                        //接收日期
                        XmlNode ReceiveDateNode = node.SelectSingleNode("ReceiveDate");
                        if (ReceiveDateNode != null)
                        {
                            DateTime time;
                            // DateTime.TryParse uses the current culture, so a date string that
                            // parses on one machine may be ignored on another. A failed parse
                            // leaves ReceiveDate unset.
                            if (DateTime.TryParse(ReceiveDateNode.InnerText, out time)) uut.ReceiveDate = time;
                        }

                        //规格
                        XmlNode modelNode = node.SelectSingleNode("Model");
                        if (modelNode != null)
                        {
                            if (!String.IsNullOrEmpty(modelNode.InnerText)) uut.Model = modelNode.InnerText;
                        }

                        //传感器类型
                        XmlNode SensorTypeNode = node.SelectSingleNode("SensorType");
                        // A missing element and any unmatched code both give Equipment. Codes 3–5
                        // in the comment below have no branch of their own, so they fall back to
                        // Equipment.
                        if (SensorTypeNode == null)
                        {
                            //默认是检测仪器
                            uut.SensorType = Cal2.DomainModel.SensorType.Equipment.TypeID;
                        }
                        else
                        {
                            //0=检测仪器 1=标准仪器 2=传感器 3=检测元件 4=一次元件 5=二次仪表
                            if (SensorTypeNode.InnerText == "0") uut.SensorType = Cal2.DomainModel.SensorType.Equipment.TypeID;
                            else if (SensorTypeNode.InnerText == "1") uut.SensorType = Cal2.DomainModel.SensorType.Instrument.TypeID;
                            else if (SensorTypeNode.InnerText == "2") uut.SensorType = Cal2.DomainModel.SensorType.Sensor.TypeID;
                            else { uut.SensorType = Cal2.DomainModel.SensorType.Equipment.TypeID; }
                        }

                        //工况
                        uut.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

                        //输入信号
                        XmlNode inputSignalNode = node.SelectSingleNode("InputSignal");
                        // The primary input signal is always pressure. Without an InputSignal
                        // element none of the input fields, including InputSignalTypeID, are
                        // assigned.
                        bool isUseDefault = false;
                        if (inputSignalNode == null)
                        {
                        }
                        else
                        {
                            //0=Pa 1=HPa 2=kPa 3=MPa 4=psi 5=bar 6=mbar 7=inHg 8=mmHg 9=inH2O 10=mmH2O 11=kgf/cm2
                            XmlAttribute unittAttribute = inputSignalNode.Attributes["Unit"];
                            if (unittAttribute == null)
                            {
                            }
                            else
                            {
                                // ToUpper lets the unit come either as the numeric code or as the
                                // name in any case: "2", "kpa" and "KPa" all give "kPa". An
                                // unknown value leaves InputSignalUnit unassigned.
                                switch (unittAttribute.Value.ToUpper())
                                {
                                    case "0":
                                    case "PA":
                                        uut.InputSignalUnit = "Pa";
                                        break;
                                    case "1":
                                    case "HPA":
                                        uut.InputSignalUnit = "HPa";
                                        break;
                                    case "2":
                                    case "KPA":
                                        uut.InputSignalUnit = "kPa";
                                        break;
                                    case "3":
                                    case "MPA":
                                        uut.InputSignalUnit = "MPa";
                                        break;
                                    case "4":
                                    case "PSI":
                                        uut.InputSignalUnit = "psi";
                                        break;
                                    case "5":
                                    case "BAR":
                                        uut.InputSignalUnit = "bar";
                                        break;
                                    case "6":
                                    case "MBAR":
                                        uut.InputSignalUnit = "mbar";
                                        break;
                                    case "7":
                                    case "INHG":
                                        uut.InputSignalUnit = "inHg";
                                        break;
                                    case "8":
                                    case "MMHG":
                                        uut.InputSignalUnit = "mmHg";
                                        break;
                                    case "9":
                                    case "INH2O":
                                        uut.InputSignalUnit = "inH2O";
                                        break;
                                    case "10":
                                    case "MMH2O":
                                        uut.InputSignalUnit = "mmH2O";
                                        break;
                                    case "11":
                                    case "KGF/CM2":
                                        uut.InputSignalUnit = "kgf/cm2";
                                        break;
                                    default:
                                        break;
                                }
                            }

                            Double urv = 0;
                            XmlAttribute URVAttribute = inputSignalNode.Attributes["High"];
                            if (URVAttribute == null)
                            {
                            }
                            else
                            {
                                // The upper limit is stored only when the conversion reports
                                // success. A bad High leaves InputSignalURV empty, which also
                                // stops the display string from being built.
                                if (DataConverter.ICStringToDouble(URVAttribute.Value, out urv)) uut.InputSignalURV = urv;
                            }

                            Double lrv = 0;
                            XmlAttribute LRVAttribute = inputSignalNode.Attributes["Low"];
                            if (LRVAttribute == null)
                            {
                            }
                            else
                            {
                                if (DataConverter.ICStringToDouble(LRVAttribute.Value, out lrv)) uut.InputSignalLRV = lrv;
                            }

                            // Once InputSignal exists, the signal type is set to pressure even if
                            // the limits failed to parse.
                            if (!isUseDefault)
                            {
                                uut.InputSignalTypeID = SignalType.Pressure.ID;
                                // The string needs both limits. Low 0, High 1.6 and Unit 3 give
                                // "(0~1.6)MPa". With an unrecognised unit, string.Format prints
                                // the null as nothing, giving "(0~1.6)".
                                if (uut.InputSignalLRV.HasValue && uut.InputSignalURV.HasValue) uut.InputSignalString = string.Format("({0}~{1}){2}", uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.InputSignalUnit);
                            }

                        }
                        //精度特性
                        XmlNode accuracyTypeNode = node.SelectSingleNode("ToleranceType");
                        if (accuracyTypeNode == null)
                        {
                            // A missing ToleranceType gets a default that depends on the product
                            // company: VerificationLevel for the company checked here, FullSpan
                            // for all others.
                            if (ACalProductInfo.Company == CompanyName.BriraTix)
                            {
                                uut.ToleranceType = AccuracyType.VerificationLevel.TypeID;
                            }
                            else
                            {
                                uut.ToleranceType = AccuracyType.FullSpan.TypeID;
                            }
                        }
                        else
                        {
                            //0=FullSpan 1=lReading 2=FRReading 3=FSReading 4=VerificationLevel
                            byte t;
                            // Text that is not a byte (such as "-1", "300" or "abc") leaves
                            // ToleranceType unset, and the calibration-period lookup below is then
                            // skipped.
                            if (byte.TryParse(accuracyTypeNode.InnerText, out t))
                            {
                                var byteType = AccuracyType.Parse(t);
                                // A byte that AccuracyType.Parse does not recognise gets the same
                                // company-dependent default as a missing element. A recognised one
                                // is stored as the raw byte.
                                if (byteType == AccuracyType.Unknow)
                                {
                                    if (ACalProductInfo.Company == CompanyName.BriraTix)
                                    {
                                        uut.ToleranceType = AccuracyType.VerificationLevel.TypeID;
                                    }
                                    else
                                    {
                                        uut.ToleranceType = AccuracyType.FullSpan.TypeID;
                                    }
                                }
                                else
                                {
                                    // The raw number is stored rather than byteType.TypeID. This
                                    // assumes Parse maps a byte to the entry with that same ID.
                                    uut.ToleranceType = t;
                                }

                            }
                        }

                        //准确度是ToleranceType
                        XmlNode toleranceNode = node.SelectSingleNode("Tolerance");
                        if (toleranceNode == null)
                        {
                        }
                        else
                        {
                            double tol = 0;
                            // Any parsable Tolerance sets ToleranceType to Suit, replacing
                            // whatever ToleranceType was read above. Tolerance "0.25" gives Suit
                            // with span 0.25. Tolerance "0" still gives Suit, but with no span,
                            // because only positive values are stored.
                            if (DataConverter.ICStringToDouble(toleranceNode.InnerText, out tol))
                            {
                                uut.ToleranceType = AccuracyType.Suit.TypeID;
                                if (tol > 0d) uut.ToleranceSpan = tol;
                            }
                        }

                        //分辨力   
                        XmlNode resolutionNode = node.SelectSingleNode("Resolution");
                        if (resolutionNode == null)
                        {
                        }
                        else
                        {
                            Double resolution = 0;
                            // Resolution is stored as given when it parses. Zero and negative
                            // values are not filtered out here.
                            if (DataConverter.ICStringToDouble(resolutionNode.InnerText, out resolution)) uut.Resolution = resolution;
                        }

                        //工作介质
                        XmlNode workMediumNode = node.SelectSingleNode("WorkMedium");
                        // Codes 0–2 depend on the device type already chosen. For the three
                        // dial-gauge types they mean air, oil and transformer oil. For
                        // transmitters, switches and slave controllers they mean gas, water and
                        // liquid. For any other type they leave WorkMedium unset. Codes 3–6 apply
                        // to every type, and any other code leaves it blank.
                        if (workMediumNode == null)
                        {
                            //空着
                        }
                        else
                        {
                            //0=Air 1=Oil 2=Water
                            //"0=空气 1=液压油 2=RTK油 3=蓖麻油 4=水 5=DIOCTYLSEBACATE癸二酸辛酯 6=DIOA癸二酸二辛酯，7=DBP癸二酸二丁酯，8=气体，9=液体"
                            if (workMediumNode.InnerText == "0")
                            {
                                //判断设备类型，设备类型为压力表、压力传感器取workMedium相对应值
                                if (uut.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE || uut.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE
                                    || uut.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE)
                                {
                                    // WorkMedium holds the text that LanguageHelper returns for
                                    // the key, not a numeric code, so the stored value depends on
                                    // the language active at parse time.
                                    uut.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_AIR");
                                }
                                else if (uut.UUTTypeID == UUTTypeConstant.P_TRANSMITTER || uut.UUTTypeID == UUTTypeConstant.P_SWITCHES || uut.UUTTypeID == UUTType.SlaveControllerPressure)
                                {
                                    uut.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_GAS");
                                }
                            }
                            else if (workMediumNode.InnerText == "1")
                            {
                                //判断设备类型，设备类型为压力表、压力传感器取workMedium相对应值
                                if (uut.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE || uut.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE
                                    || uut.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE)
                                {
                                    uut.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_OIL");
                                }
                                else if (uut.UUTTypeID == UUTTypeConstant.P_TRANSMITTER || uut.UUTTypeID == UUTTypeConstant.P_SWITCHES || uut.UUTTypeID == UUTType.SlaveControllerPressure)
                                {
                                    uut.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_WATER");
                                }
                            }
                            else if (workMediumNode.InnerText == "2")
                            {
                                //判断设备类型，设备类型为压力表、压力传感器取workMedium相对应值
                                if (uut.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE || uut.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE
                                    || uut.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE)
                                {
                                    uut.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_TRANSFORMEROIL");
                                }
                                else if (uut.UUTTypeID == UUTTypeConstant.P_TRANSMITTER || uut.UUTTypeID == UUTTypeConstant.P_SWITCHES || uut.UUTTypeID == UUTType.SlaveControllerPressure)
                                {
                                    uut.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_LIQUID");
                                }
                            }
                            else if (workMediumNode.InnerText == "3") uut.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_CASTOROIL");
                            else if (workMediumNode.InnerText == "4") uut.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_WATER");
                            else if (workMediumNode.InnerText == "5") uut.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_DIOCTYLSEBACATE");
                            else if (workMediumNode.InnerText == "6") uut.WorkMedium = LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_DIOA");
                            else { }//空着
                        }

                        //Shotpin
                        XmlNode shotpinNode = node.SelectSingleNode("Shotpin");
                        if (shotpinNode != null)
                        {
                            // Only "1" turns Shotpin on. Any other text, including an empty
                            // element, sets it to false, while a missing element leaves it
                            // unassigned.
                            if (shotpinNode.InnerText == "1") uut.Shotpin = true;
                            else uut.Shotpin = false;
                        }

                        //ElectricContactAdjustTypeID
                        XmlNode ElectricContactAdjustTypeIDNode = node.SelectSingleNode("ElectricContactAdjustTypeID");
                        if (ElectricContactAdjustTypeIDNode != null)
                        {
                            if (!String.IsNullOrEmpty(ElectricContactAdjustTypeIDNode.InnerText))
                            {
                                // "0" and "1" pick the two- and three-adjustment types. Other
                                // non-empty text is stored as Unknow, and blank text leaves the
                                // field unassigned.
                                if (ElectricContactAdjustTypeIDNode.InnerText == "0")
                                {
                                    uut.ElectricContactAdjustTypeID = Cal2.DomainModel.ElectricContactPressureGaugeAdjustType.TwoAdjustment.ID;
                                }
                                else if (ElectricContactAdjustTypeIDNode.InnerText == "1")
                                {
                                    uut.ElectricContactAdjustTypeID = Cal2.DomainModel.ElectricContactPressureGaugeAdjustType.ThreeAdjustment.ID;
                                }
                                else
                                {
                                    uut.ElectricContactAdjustTypeID = Cal2.DomainModel.ElectricContactPressureGaugeAdjustType.Unknow.ID;
                                }
                            }
                        }

                        //SwitchSetPointRegulateType
                        XmlNode SwitchSetPointRegulateTypeNode = node.SelectSingleNode("SwitchSetPointRegulateType");
                        if (SwitchSetPointRegulateTypeNode != null)
                        {
                            if (!String.IsNullOrEmpty(SwitchSetPointRegulateTypeNode.InnerText))
                            {
                                // The set-point and deadband regulate types share one code scheme:
                                // "0" for Regulate, "1" for UnRegulate, other non-empty text for
                                // Unknow.
                                if (SwitchSetPointRegulateTypeNode.InnerText == "0")
                                {
                                    uut.SwitchSetPointRegulateType = RegulateType.Regulate;
                                }
                                else if (SwitchSetPointRegulateTypeNode.InnerText == "1")
                                {
                                    uut.SwitchSetPointRegulateType = RegulateType.UnRegulate;
                                }
                                else
                                {
                                    uut.SwitchSetPointRegulateType = RegulateType.Unknow;
                                }
                            }
                        }

                        //SwitchDeadbandRegulateType
                        XmlNode SwitchDeadbandRegulateTypeNode = node.SelectSingleNode("SwitchDeadbandRegulateType");
                        if (SwitchDeadbandRegulateTypeNode != null)
                        {
                            if (!String.IsNullOrEmpty(SwitchDeadbandRegulateTypeNode.InnerText))
                            {
                                if (SwitchDeadbandRegulateTypeNode.InnerText == "0")
                                {
                                    uut.SwitchDeadbandRegulateType = RegulateType.Regulate;
                                }
                                else if (SwitchDeadbandRegulateTypeNode.InnerText == "1")
                                {
                                    uut.SwitchDeadbandRegulateType = RegulateType.UnRegulate;
                                }
                                else
                                {
                                    uut.SwitchDeadbandRegulateType = RegulateType.Unknow;
                                }
                            }
                        }


                        //输出信号
                        if (uut.UUTSubTypeID == SubUUTTypeConstant.P_TRANSMITTER_GENERAL)
                        {
                            //异常信号传属性
                            XmlNode outputSignalTypeIDNode = node.SelectSingleNode("OutputSignalTypeID");
                            // This branch runs for the general transmitter subtype, which type 4
                            // gives for subtype 0 and for unmatched subtypes. OutputSignalTypeID
                            // "1" marks an electric output that reuses the input's range, unit and
                            // display string unchanged.
                            if (outputSignalTypeIDNode != null && outputSignalTypeIDNode.InnerText == "1")
                            {
                                uut.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                                uut.OutputSignalLRV = uut.InputSignalLRV;
                                uut.OutputSignalURV = uut.InputSignalURV;
                                uut.OutputSignalUnit = uut.InputSignalUnit;
                                uut.OutputSignalString = uut.InputSignalString;
                            }
                            else
                            {
                                //压力变送器、智能压力变送器、网络压力变送器、差压变送器,Output必填
                                bool isUseDefaultOutputSignal = false;
                                //输出信号
                                XmlNode outputSignalNode = node.SelectSingleNode("OutputSignal");
                                if (outputSignalNode == null)
                                {
                                    isUseDefaultOutputSignal = true;
                                }
                                else
                                {
                                    // The output unit accepts a numeric code or a name in any
                                    // case: "0"/"ma" gives mA, "1"/"v" gives V, "2"/"mv" gives mV.
                                    XmlAttribute unittAttribute = outputSignalNode.Attributes["Unit"];
                                    if (unittAttribute == null)
                                    {
                                        isUseDefaultOutputSignal = true;
                                    }
                                    else
                                    {
                                        //输出单位：0=mA 1=V 2=mV
                                        switch (unittAttribute.Value.ToUpper())
                                        {
                                            case "0":
                                            case "MA":
                                                uut.OutputSignalUnit = "mA";
                                                break;
                                            case "1":
                                            case "V":
                                                uut.OutputSignalUnit = "V";
                                                break;
                                            case "2":
                                            case "MV":
                                                uut.OutputSignalUnit = "mV";
                                                break;
                                            default:
                                                // An unknown unit sets the default flag, and below
                                                // that flag discards the parsed limits as well as
                                                // the unit.
                                                isUseDefaultOutputSignal = true;
                                                break;
                                        }
                                    }

                                    double uRV = 0d;
                                    XmlAttribute uRVAttribute = outputSignalNode.Attributes["High"];
                                    if (uRVAttribute == null)
                                    {
                                        isUseDefaultOutputSignal = true;
                                    }
                                    else
                                    {
                                        // High is applied right away when it parses, but a default
                                        // flag raised by any other part still overwrites it below.
                                        if (DataConverter.ICStringToDouble(uRVAttribute.Value, out uRV)) uut.OutputSignalURV = uRV;
                                        else
                                        {
                                            isUseDefaultOutputSignal = true;
                                        }
                                    }

                                    double lRV = 0d;
                                    XmlAttribute LRVAttribute = outputSignalNode.Attributes["Low"];
                                    if (LRVAttribute == null)
                                    {
                                        isUseDefaultOutputSignal = true;
                                    }
                                    else
                                    {
                                        if (DataConverter.ICStringToDouble(LRVAttribute.Value, out lRV)) uut.OutputSignalLRV = lRV;
                                        else
                                        {
                                            isUseDefaultOutputSignal = true;
                                        }
                                    }

                                    // If any one part is missing or bad (unit, High or Low), all
                                    // three are replaced by 4–20 mA. Unit "V", High "10" and no
                                    // Low give "(4~20)mA", not a partial 0–10 V range.
                                    if (isUseDefaultOutputSignal)
                                    {
                                        uut.OutputSignalLRV = 4D;
                                        uut.OutputSignalURV = 20D;
                                        uut.OutputSignalUnit = "mA";
                                    }
                                    uut.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                                    // Both limits always have values at this point: either both
                                    // parsed or both defaulted. Unit 1, Low 0 and High 10 give
                                    // "(0~10)V".
                                    uut.OutputSignalString = String.Format("({0}~{1}){2}", uut.OutputSignalLRV.Value, uut.OutputSignalURV.Value, uut.OutputSignalUnit);
                                }//end if
                            }
                        }
                        else if (uut.UUTSubTypeID == SubUUTTypeConstant.P_TRANSMITTER_HART)
                        {
                            //固定为(4=mA～20mA)
                            uut.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                            // The HART subtype ignores any OutputSignal for its range and always
                            // gets a fixed 4–20 mA electric output. OutputSignalUnit can still be
                            // replaced by the later OutputSignal unit pass.
                            uut.OutputSignalLRV = 4D;
                            uut.OutputSignalURV = 20D;
                            uut.OutputSignalUnit = "mA";
                            uut.OutputSignalString = "(4~20)mA";
                        }
                        else if (uut.UUTSubTypeID == UUTType.NetworkPressureTransmitter || uut.UUTSubTypeID == UUTType.DifferentialPressureTransmitter)
                        {
                            //同示值

                            uut.OutputSignalTypeID = SignalType.Pressure.ID;
                            // Network and differential transmitters mirror the input as a pressure
                            // output. If the input signal was absent or only partly parsed, these
                            // copies carry the same missing values.
                            uut.OutputSignalLRV = uut.InputSignalLRV;
                            uut.OutputSignalURV = uut.InputSignalURV;
                            uut.OutputSignalUnit = uut.InputSignalUnit;
                            uut.OutputSignalString = uut.InputSignalString;
                        }

                        //传函
                        if (uut.UUTTypeID == UUTTypeConstant.P_SWITCHES)
                        {
                            // Only pressure switches get a transfer function. "2" selects square;
                            // anything else, including a missing element, selects linear.
                            XmlNode transferFuncationNode = node.SelectSingleNode("TransferFuncation");
                            //1=Linear 2=Square
                            if (transferFuncationNode != null && transferFuncationNode.InnerText == "2") uut.TransferFuncation = (byte)TransferFunction.Square.ID;
                            else uut.TransferFuncation = (byte)TransferFunction.Linear.ID;
                        }

                        //填充校准部分

                        //强制开启
                        uut.IsCycleCal = true;
                        //首先如果为VerificationLevel或者RTKVerificationLevel则查询获取CalibratingPeriod(设备规格-周检周期)信息，否则读取默认值
                        var shouldQueryCal = false;
                        // The period lookup runs only when ToleranceType has a value. IsCycleCal
                        // was forced on just above, before the CycleCal element may turn it off
                        // below.
                        if (uut.ToleranceType.HasValue)
                        {
                            // a1 and a3 are the two ToleranceType codes that trigger the period
                            // lookup: 0 and 7 by default, and 5 and 15 for the company checked
                            // next.
                            int a1 = 0;
                            int a3 = 7;
                            if (ACalProductInfo.Company == CompanyName.BriraTix)
                            {
                                a1 = 5;
                                a3 = 15;
                            }

                            // The byte.Parse/ToString round trip only converts the int to a byte
                            // for the comparison with the nullable byte. With the default codes a
                            // ToleranceType of 7 queries the period and 1 does not. A parsed
                            // Tolerance has already replaced the type with Suit, so this test sees
                            // Suit's ID.
                            if (uut.ToleranceType == byte.Parse(a1.ToString()) || uut.ToleranceType == byte.Parse(a3.ToString()))
                            {
                                shouldQueryCal = true;
                            }
                        }
                        if (shouldQueryCal)
                        {
                            // CalibratingPeriodDAO looks the period up for this partly built UUT,
                            // so the type, subtype and tolerance fields set above must already be
                            // in place. A null result leaves the interval to the fallback below.
                            CalibratingPeriodDefinition calP = CalibratingPeriodDAO.GetData(uut);
                            if (calP != null)
                            {
                                uut.CalInterval = (byte)calP.Value;
                                uut.CalIntervalDateType = (byte)calP.DateType.ID;
                            }
                        }
                        // If either part is still missing, both are reset together to 12 months,
                        // so a lone interval without a date type is not kept.
                        if (uut.CalInterval == null || uut.CalIntervalDateType == null)
                        {
                            uut.CalInterval = 12;
                            uut.CalIntervalDateType = (byte)CalibrationIntervalDateType.Months.ID;
                        }

                        //开启周期检定属性
                        XmlNode cycleCalNode = node.SelectSingleNode("CycleCal");
                        if (cycleCalNode != null)
                        {
                            XmlAttribute IsCycleCalAttribute = cycleCalNode.Attributes["IsCycleCal"];
                            if (IsCycleCalAttribute != null)
                            {
                                // Only "0" and "1" change IsCycleCal. Other values keep the forced
                                // true from above.
                                if (IsCycleCalAttribute.Value == "0") uut.IsCycleCal = false;
                                else if (IsCycleCalAttribute.Value == "1") uut.IsCycleCal = true;
                            }

                            //周检周期
                            XmlAttribute calIntervalAttribute = cycleCalNode.Attributes["CalInterval"];
                            if (calIntervalAttribute != null)
                            {
                                byte calInterval;
                                // CalInterval must fit in a byte (0–255). "300" or "12.5" fails
                                // TryParse and keeps the looked-up or 12-month value.
                                if (byte.TryParse(calIntervalAttribute.Value, out calInterval)) uut.CalInterval = calInterval;
                            }

                            //周期日期类型
                            XmlAttribute CalIntervalDateTypeAttribute = cycleCalNode.Attributes["CalIntervalDateType"];
                            if (CalIntervalDateTypeAttribute != null)
                            {
                                //0=Day 1=Month 2=Year 3=Week 4=Hour
                                if (CalIntervalDateTypeAttribute.Value == "0") uut.CalIntervalDateType = (byte)CalibrationIntervalDateType.Days.ID;
                                else if (CalIntervalDateTypeAttribute.Value == "1") uut.CalIntervalDateType = (byte)CalibrationIntervalDateType.Months.ID;
                                else if (CalIntervalDateTypeAttribute.Value == "2") uut.CalIntervalDateType = (byte)CalibrationIntervalDateType.Year.ID;
                                else if (CalIntervalDateTypeAttribute.Value == "3") uut.CalIntervalDateType = (byte)CalibrationIntervalDateType.Weeks.ID;
                                else if (CalIntervalDateTypeAttribute.Value == "4") uut.CalIntervalDateType = (byte)CalibrationIntervalDateType.Hours.ID;
                            }
                        }

                        //检定日期
                        XmlNode calDateNode = node.SelectSingleNode("CalDate");
                        if (calDateNode != null)
                        {
                            DateTime time;
                            // CalDate and DueDate are read separately. DueDate is not derived from
                            // CalDate plus the interval here.
                            if (DateTime.TryParse(calDateNode.InnerText, out time)) uut.CalDate = time;
                        }

                        //下次检定日期
                        XmlNode dueDateNode = node.SelectSingleNode("DueDate");
                        if (dueDateNode != null)
                        {
                            DateTime time;
                            if (DateTime.TryParse(dueDateNode.InnerText, out time)) uut.DueDate = time;
                        }

                        //生产制造日期
                        XmlNode manufactureDateNode = node.SelectSingleNode("ManufactureDate");
                        if (manufactureDateNode != null)
                        {
                            DateTime time;
                            if (DateTime.TryParse(manufactureDateNode.InnerText, out time)) uut.ManufactureDate = time;
                        }

                        //生产制造商名称
                        XmlNode manufacturerNameNode = node.SelectSingleNode("ManufacturerName");
                        if (manufacturerNameNode != null)
                        {
                            if (!String.IsNullOrEmpty(manufacturerNameNode.InnerText)) uut.ManufacturerName = manufacturerNameNode.InnerText;
                        }

                        //安装位置
                        XmlNode installLocationNode = node.SelectSingleNode("InstallLocation");
                        if (installLocationNode != null)
                        {
                            if (!String.IsNullOrEmpty(installLocationNode.InnerText)) uut.InstallLocation = installLocationNode.InnerText;
                        }

                        //安装方式
                        XmlNode installModeNode = node.SelectSingleNode("InstallMode");
                        if (installModeNode != null)
                        {
                            if (!String.IsNullOrEmpty(installModeNode.InnerText)) uut.InstallMode = installModeNode.InnerText;
                        }

                        //备注
                        XmlNode remarkNode = node.SelectSingleNode("Remark");
                        if (remarkNode != null)
                        {
                            if (!String.IsNullOrEmpty(remarkNode.InnerText)) uut.Remark = remarkNode.InnerText;
                        }

                        //创建日期
                        XmlNode createDateNode = node.SelectSingleNode("CreateDate");
                        DateTime createDate;
                        // A missing or unparsable CreateDate falls back to the local clock at
                        // parse time.
                        if (createDateNode != null && DateTime.TryParse(createDateNode.InnerText, out createDate)) uut.CreateDate = createDate;
                        else uut.CreateDate = DateTime.Now;
                        // Both branches above assign CreateDate, so .Value is always present. With
                        // i = 3 and add = 1 the stored time is 3 seconds later, which gives each
                        // device in a batch its own timestamp.
                        uut.CreateDate = uut.CreateDate.Value.AddSeconds(i * add);

                        //修改日期
                        XmlNode updateDateNode = node.SelectSingleNode("UpdateDate");
                        DateTime updateDate;
                        if (updateDateNode != null && DateTime.TryParse(updateDateNode.InnerText, out updateDate)) uut.UpdateDate = updateDate;
                        else uut.UpdateDate = DateTime.Now;
                        // UpdateDate gets the same shift as CreateDate, so the two keep the same
                        // relative order across devices.
                        uut.UpdateDate = uut.UpdateDate.Value.AddSeconds(i * add);

                        //操作人
                        XmlNode operatorNode = node.SelectSingleNode("Operator");
                        if (operatorNode != null)
                        {
                            if (!String.IsNullOrEmpty(operatorNode.InnerText)) uut.Operator = operatorNode.InnerText;
                        }

                        //客户证书编号
                        XmlNode customerCertNoNode = node.SelectSingleNode("CertNo");
                        if (customerCertNoNode != null)
                        {
                            // The CertNo element is stored in UserRecordNo, not in a property of
                            // the same name.
                            if (!String.IsNullOrEmpty(customerCertNoNode.InnerText)) uut.UserRecordNo = customerCertNoNode.InnerText;
                        }

                        //设备类型编号
                        XmlNode electricContactTypeIDNode = node.SelectSingleNode("ElectricContactTypeID");
                        if (electricContactTypeIDNode != null)
                        {
                            // int.Parse throws on non-numeric text. The catch below then logs it
                            // and drops the whole device, not just this field.
                            if (!String.IsNullOrEmpty(electricContactTypeIDNode.InnerText)) uut.ElectricContactTypeID = int.Parse(electricContactTypeIDNode.InnerText);
                        }

                        //最后将点值信息插入到备注
                        XmlNode ProfileNode = node.SelectSingleNode("CalibrationProfile");
                        // A CalibrationProfile without a SetPointList, or a set point missing its
                        // Value or Type attribute, throws here and the device is dropped like any
                        // other per-device failure.
                        if (ProfileNode != null)
                        {
                            string setPointRemark = string.Empty;

                            XmlNode setPointListNode = ProfileNode.SelectSingleNode("SetPointList");
                            foreach (XmlNode childNode in setPointListNode.SelectNodes("SetPoint "))
                            {
                                // Each set point adds one line of the form "\r\n定值：<Value>,类型：高"
                                // when Type is exactly "High", and "低" for any other Type. Value
                                // 0.6 with Type High adds "\r\n定值：0.6,类型：高".
                                setPointRemark += "\r\n";
                                setPointRemark += ("定值：" + childNode.Attributes["Value"].Value + ",");
                                setPointRemark += ("类型：" + (childNode.Attributes["Type"].Value == "High" ? "高" : "低"));
                            }
                            // The set-point text is appended only when ElectricContactTypeID has
                            // text. If Remark was never set, += treats the null as empty, so
                            // Remark then starts with the line break.
                            if (electricContactTypeIDNode != null && !String.IsNullOrEmpty(electricContactTypeIDNode.InnerText)) uut.Remark += setPointRemark;
                        }

                        //EUT24181-压力控制器的前置选项增加第二路压力参数  (RegulatedUUT)
                        if (uut.UUTTypeID.HasValue && uut.UUTTypeID == UUTTypeConstant.P_CONTROLLER)
                        {
                            // The second channel is read only for controller types and repeats the
                            // primary channel's rules: the same unit codes, the same need for both
                            // limits before a display string is built, and the same pressure
                            // signal type.
                            XmlNode inputSignal2Node = node.SelectSingleNode("InputSignal2");
                            bool isUseDefault2 = false;
                            if (inputSignal2Node == null)
                            {
                            }
                            else
                            {
                                //0=Pa 1=HPa 2=kPa 3=MPa 4=psi 5=bar 6=mbar 7=inHg 8=mmHg 9=inH2O 10=mmH2O 11=kgf/cm2
                                XmlAttribute unittAttribute = inputSignal2Node.Attributes["Unit"];
                                if (unittAttribute == null)
                                {
                                }
                                else
                                {
                                    // Unit matching is case-insensitive here too, and an unknown
                                    // unit leaves InputSignalUnit2 unassigned.
                                    switch (unittAttribute.Value.ToUpper())
                                    {
                                        case "0":
                                        case "PA":
                                            uut.InputSignalUnit2 = "Pa";
                                            break;
                                        case "1":
                                        case "HPA":
                                            uut.InputSignalUnit2 = "HPa";
                                            break;
                                        case "2":
                                        case "KPA":
                                            uut.InputSignalUnit2 = "kPa";
                                            break;
                                        case "3":
                                        case "MPA":
                                            uut.InputSignalUnit2 = "MPa";
                                            break;
                                        case "4":
                                        case "PSI":
                                            uut.InputSignalUnit2 = "psi";
                                            break;
                                        case "5":
                                        case "BAR":
                                            uut.InputSignalUnit2 = "bar";
                                            break;
                                        case "6":
                                        case "MBAR":
                                            uut.InputSignalUnit2 = "mbar";
                                            break;
                                        case "7":
                                        case "INHG":
                                            uut.InputSignalUnit2 = "inHg";
                                            break;
                                        case "8":
                                        case "MMHG":
                                            uut.InputSignalUnit2 = "mmHg";
                                            break;
                                        case "9":
                                        case "INH2O":
                                            uut.InputSignalUnit2 = "inH2O";
                                            break;
                                        case "10":
                                        case "MMH2O":
                                            uut.InputSignalUnit2 = "mmH2O";
                                            break;
                                        case "11":
                                        case "KGF/CM2":
                                            uut.InputSignalUnit2 = "kgf/cm2";
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                Double urv = 0;
                                XmlAttribute URVAttribute = inputSignal2Node.Attributes["High"];
                                if (URVAttribute == null)
                                {
                                }
                                else
                                {
                                    if (DataConverter.ICStringToDouble(URVAttribute.Value, out urv)) uut.InputSignalURV2 = urv;
                                }

                                Double lrv = 0;
                                XmlAttribute LRVAttribute = inputSignal2Node.Attributes["Low"];
                                if (LRVAttribute == null)
                                {
                                }
                                else
                                {
                                    if (DataConverter.ICStringToDouble(LRVAttribute.Value, out lrv)) uut.InputSignalLRV2 = lrv;
                                }

                                if (!isUseDefault2)
                                {
                                    uut.InputSignalTypeID2 = SignalType.Pressure.ID;
                                    // Both second-channel limits must parse before
                                    // InputSignalString2 is built, such as "(0~10)kPa".
                                    if (uut.InputSignalLRV2.HasValue && uut.InputSignalURV2.HasValue) uut.InputSignalString2 = string.Format("({0}~{1}){2}", uut.InputSignalLRV2.Value, uut.InputSignalURV2.Value, uut.InputSignalUnit2);
                                }

                            }
                            //精度特性
                            XmlNode accuracyType2Node = node.SelectSingleNode("ToleranceType2");
                            if (accuracyType2Node == null)
                            {
                                // A missing ToleranceType2 gets the same company-dependent default
                                // as the primary ToleranceType.
                                if (ACalProductInfo.Company == CompanyName.BriraTix)
                                {
                                    uut.ToleranceType2 = AccuracyType.VerificationLevel.TypeID;
                                }
                                else
                                {
                                    uut.ToleranceType2 = AccuracyType.FullSpan.TypeID;
                                }
                            }
                            else
                            {
                                //0=FullSpan 1=lReading 2=FRReading 3=FSReading 4=VerificationLevel
                                byte t;
                                if (byte.TryParse(accuracyType2Node.InnerText, out t))
                                {
                                    var byteType = AccuracyType.Parse(t);
                                    if (byteType == AccuracyType.Unknow)
                                    {
                                        if (ACalProductInfo.Company == CompanyName.BriraTix)
                                        {
                                            uut.ToleranceType2 = AccuracyType.VerificationLevel.TypeID;
                                        }
                                        else
                                        {
                                            uut.ToleranceType2 = AccuracyType.FullSpan.TypeID;
                                        }
                                    }
                                    else
                                    {
                                        uut.ToleranceType2 = t;
                                    }

                                }
                            }

                            //准确度是ToleranceType
                            XmlNode tolerance2Node = node.SelectSingleNode("Tolerance2");
                            if (tolerance2Node == null)
                            {
                            }
                            else
                            {
                                double tol = 0;
                                if (DataConverter.ICStringToDouble(tolerance2Node.InnerText, out tol))
                                {
                                    // Any parsable Tolerance2 sets ToleranceType2 to Suit. The
                                    // span is kept only when it is positive. This does not affect
                                    // the period lookup, which already ran on the primary
                                    // ToleranceType.
                                    uut.ToleranceType2 = AccuracyType.Suit.TypeID;
                                    if (tol > 0d) uut.ToleranceSpan2 = tol;
                                }
                            }

                            //分辨力   
                            XmlNode resolution2Node = node.SelectSingleNode("Resolution2");
                            if (resolution2Node == null)
                            {
                            }
                            else
                            {
                                Double resolution = 0;
                                if (DataConverter.ICStringToDouble(resolution2Node.InnerText, out resolution)) uut.Resolution2 = resolution;
                            }


                            //Shotpin
                            XmlNode shotpin2Node = node.SelectSingleNode("Shotpin2");
                            if (shotpin2Node != null)
                            {
                                // Shotpin2 follows the primary rule: "1" is true, other text is
                                // false, and a missing element leaves it unassigned.
                                if (shotpin2Node.InnerText == "1") uut.Shotpin2 = true;
                                else uut.Shotpin2 = false;
                            }


                            //内置模块1SN
                            XmlNode inmodule1Node = node.SelectSingleNode("InnerModule1SN");
                            if (inmodule1Node != null)
                            {
                                // The inner-module serial numbers are only read for controllers,
                                // and blank values are not stored.
                                if (!String.IsNullOrEmpty(inmodule1Node.InnerText)) uut.InnerModule1SN = inmodule1Node.InnerText;
                            }


                            //内置模块2SN
                            XmlNode inmodule2Node = node.SelectSingleNode("InnerModule2SN");
                            if (inmodule2Node != null)
                            {
                                if (!String.IsNullOrEmpty(inmodule2Node.InnerText)) uut.InnerModule2SN = inmodule2Node.InnerText;
                            }
                        }

                        //收费信息
                        XmlNode calFeeNode = node.SelectSingleNode("CalFee");
                        if (calFeeNode != null)
                        {
                            // CalFee is kept as text, so no numeric format is checked here.
                            if (!string.IsNullOrEmpty(calFeeNode.InnerText))
                                uut.CalFee = calFeeNode.InnerText;
                        }

                        ///服务状态ID
                        XmlNode serviceConditionIDNode = node.SelectSingleNode("ServiceConditionID");
                        if (serviceConditionIDNode != null)
                        {
                            if (!string.IsNullOrEmpty(serviceConditionIDNode.InnerText))
                            {
                                int cd;
                                // ServiceConditionID changes only when it parses as an int. The
                                // ServiceCondition assigned earlier from GlobalParam is left as it
                                // was.
                                if (Int32.TryParse(serviceConditionIDNode.InnerText, out cd))
                                    uut.ServiceConditionID = cd;
                            }
                        }

                        //扩展属性
                        XmlNode extendFieldsStringNode = node.SelectSingleNode("ExtendFieldsString");
                        if (extendFieldsStringNode != null)
                        {
                            if (!string.IsNullOrEmpty(extendFieldsStringNode.InnerText))
                            {
                                // ExtendFieldsString is copied as raw text and not interpreted
                                // here.
                                uut.ExtendFieldsString = extendFieldsStringNode.InnerText;
                            }
                        }



                        //输出信号单位
                        XmlNode outputTypeName = null;
                        String outputTypeValue = null;
                        // OutputSignal is read a second time here, for every device type. When
                        // ElectricSignalUnit.Parse recognises the unit, its display name replaces
                        // any unit set earlier, but OutputSignalString is not rebuilt.
                        outputTypeName = node.SelectSingleNode("OutputSignal");
                        if (outputTypeName != null)
                        {
                            XmlAttribute unittAttribute = outputTypeName.Attributes["Unit"];
                            if (unittAttribute != null)
                            {
                                outputTypeValue = unittAttribute.Value;
                                if (!String.IsNullOrEmpty(outputTypeValue))
                                {
                                    var s = ElectricSignalUnit.Parse(outputTypeValue);
                                    if (s != null)
                                    {
                                        uut.OutputSignalUnit = s.DisplayName;
                                    }
                                }
                                // mA is filled in only if no unit was set, either here or by an
                                // earlier branch. A general transmitter that already has "mA" or
                                // "V" keeps it when Parse returns null.
                                if (uut.OutputSignalUnit == null)
                                {
                                    uut.OutputSignalUnit = Cal2.DomainModel.ElectricSignalUnit.mA.DisplayName;
                                }
                            }
                        }

                        //线性类型
                        XmlNode linearTypeNode = null;
                        String LinearTypeString = null;
                        linearTypeNode = node.SelectSingleNode("LinearType");
                        if (linearTypeNode != null)
                        {
                            LinearTypeString = linearTypeNode.InnerText;
                            if (!String.IsNullOrEmpty(LinearTypeString))
                            {
                                // byte.Parse throws on text that is not 0–255, which drops the
                                // device. The Linear default below applies only when the element
                                // exists but is blank.
                                uut.SensorLineTypeID = byte.Parse(LinearTypeString);
                            }
                            if (uut.SensorLineTypeID == null)
                            {
                                uut.SensorLineTypeID = Cal2.DomainModel.SensorLinearType.Linear.ID;
                            }
                        }

                        //工作线制
                        XmlNode WorkLineNode = null;
                        String WorkLineString = null;
                        WorkLineNode = node.SelectSingleNode("WorkLine");
                        if (WorkLineNode != null)
                        {
                            WorkLineString = WorkLineNode.InnerText;
                            if (!String.IsNullOrEmpty(WorkLineNode.InnerText))
                            {
                                // The work-line ID follows the same rules: bad text drops the
                                // device, and blank text gives the endpoint default.
                                uut.SensorWorkLineID = byte.Parse(WorkLineNode.InnerText);
                            }
                            if (uut.SensorWorkLineID == null)
                            {
                                uut.SensorWorkLineID = SensorWorkLine.EndpointTranslationLine.ID;
                            }
                        }


                        //供电电源
                        XmlNode supplyNode = null;
                        String supplyString = null;
                        supplyNode = node.SelectSingleNode("Supply");
                        if (supplyNode != null)
                        {
                            supplyString = supplyNode.InnerText;
                            if (!String.IsNullOrEmpty(supplyString))
                            {
                                // Double.Parse uses the current culture, so "24,0" and "24.0" may
                                // behave differently between machines. A failed parse drops the
                                // device, and blank text gives 24.0.
                                uut.PowerSupplyValue = Double.Parse(supplyNode.InnerText);
                            }
                            if (uut.PowerSupplyValue == null)
                            {
                                uut.PowerSupplyValue = 24.0;
                            }
                        }


                        //供电电源单位
                        XmlNode supplyunitNode = null;
                        String supplyunitString = null;
                        supplyunitNode = node.SelectSingleNode("SupplyUnit");
                        if (supplyunitNode != null)
                        {
                            supplyunitString = supplyunitNode.InnerText;
                            if (!String.IsNullOrEmpty(supplyunitString))
                            {
                                var s = ElectricSignalUnit.Parse(supplyunitString);
                                if (s != null)
                                {
                                    // The supply unit takes the display name that
                                    // ElectricSignalUnit.Parse returns. An unrecognised or blank
                                    // unit becomes the Volts display name, but only when the
                                    // SupplyUnit element exists.
                                    uut.PowerSupplyUnit = s.DisplayName;
                                }
                            }
                            if (uut.PowerSupplyUnit == null)
                            {
                                uut.PowerSupplyUnit = Cal2.DomainModel.ElectricSignalUnit.Volts.DisplayName;
                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        // The failure is logged and the loop moves to the next UUT_Info. The
                        // device is not added, and i does not advance.
                        Cal2Logger.Instance.Exception(ex);
                        continue;
                    }

                    // Reached only by devices that parsed fully. A case-insensitive CALIBRATION
                    // function code marks each of them as temporary. SaveUUT later clears the flag
                    // again.
                    if (model.FuncCode.ToUpper().Equals("CALIBRATION"))
                    {
                        uut.IsTemporaryUUT = true;
                    }

                    //直接传任务原因是搜索UUT无法运行，所以需要则和原代码的形式，传xml格式
                    uut.IsUserPluinUUT = true;

                    // Every device in the result is flagged as coming from the user plugin,
                    // whatever its function code.
                    model.UUTList.Add(uut);
                    i++;
                }

                return model;
            }
            catch (Exception ex)
            {
                // Malformed XML and any exception outside the per-device block end here, and the
                // partly built model is discarded in favour of null.
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// json XML解析
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static UUTResponseMsg ParsingJsonDUTResponseXml(String file)
        {
            // Same file handling as the plain-XML reader: a missing file gives null.
            if (!System.IO.File.Exists(file)) return null;
            return ParsingJsonDUTResponseXmlFromContent(System.IO.File.ReadAllText(file));
        }

        /// <summary>
        /// 解析josn定过的XML
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static UUTResponseMsg ParsingJsonDUTResponseXmlFromContent(String content)
        {
            // Reads the JSON-carrying variant of the response. An ExceptionMessage element returns
            // at once with an error model; otherwise each UUT_Info's text is deserialized and
            // converted into a UUT. Failures per device are logged and skipped, and any other
            // failure returns null.
            if (String.IsNullOrEmpty(content)) return null;

            UUTResponseMsg model = new UUTResponseMsg();
            model.UUTList = new ObservableCollection<UUT>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(content);

                // The error check comes before FuncCode and the list are read. It is the only
                // place in this file that sets IsSuccess; the success path leaves that property at
                // whatever UUTResponseMsg starts with.
                XmlNode functionCode = doc.SelectSingleNode("//UserPlugin_UUTResponse_Msg/ExceptionMessage");
                if (functionCode != null)
                {
                    model.IsSuccess = false;
                    model.ErrorMsg = functionCode.InnerText;
                    // The returned model has an empty UUTList and no FuncCode, so callers must
                    // check IsSuccess instead of relying on a null result.
                    return model;
                }

                XmlNode functionCodeBase = doc.SelectSingleNode("//UserPlugin_UUTResponse_Msg/FuncCode");
                if (functionCodeBase != null)
                {
                    model.FuncCode = functionCodeBase.InnerText;
                }

                XmlNode uniqueNO = doc.SelectSingleNode("//UserPlugin_UUTResponse_Msg/UniqueNo");
                if (uniqueNO != null)
                {
                    model.UniqueNoList = new List<UUTUniqueNumberType>();
                    var uniqueNOs = uniqueNO.InnerText.Split(',').ToList();
                    foreach (var item in uniqueNOs)
                    {
                        var val = 0;
                        // As in the XML parser, an item that is not a number becomes 0 instead of
                        // being dropped.
                        Int32.TryParse(item, out val);

                        model.UniqueNoList.Add((UUTUniqueNumberType)val);
                    }
                }
                XmlNode uutListNode = doc.SelectSingleNode("//UserPlugin_UUTResponse_Msg/UUT_List");
                if (uutListNode == null)
                {
                    // A response without UUT_List and without ExceptionMessage is treated as
                    // unreadable and gives null.
                    return null;
                }
                XmlNodeList nodeLists = uutListNode.SelectNodes("UUT_Info");
                var i = 0;
                // The sign here is the reverse of the plain-XML parser: +1 when
                // IsSameAsAddedDutList is off, -1 when it is on. With the flag on, the second
                // accepted device (i = 1) is stamped one second earlier.
                var add = !GlobalParam.Instance.IsSameAsAddedDutList ? 1 : -1;
                foreach (XmlNode node in nodeLists)
                {
                    UUT uut = new UUT();
                    // The element text is the device payload: plain JSON for most function codes,
                    // and Base64 text for TASK_DOWNLOAD.
                    string json = node.InnerText;
                    // The function code decides how the payload is decoded and is compared without
                    // regard to case.
                    if (!model.FuncCode.ToUpper().Equals("TASK_DOWNLOAD"))
                    {
                        try
                        {
                            //.Net转换库不支持date类型转换，使用json.net库与旧版本转换
                            Xmas11JsonToNewtonsoftJsonJsonConverter converter = new Xmas11JsonToNewtonsoftJsonJsonConverter();
                            // The custom converter is passed to DeserializeObject, so it handles
                            // every type it reports it can convert while the Instrument graph is
                            // read.
                            var ins = JsonConvert.DeserializeObject<Instrument>(json, converter);
                            //类型转换
                            uut = UUTDtoConverter.GetUUT(ins);

                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                            continue;
                        }

                        if (model.FuncCode.ToUpper().Equals("CALIBRATION"))
                        {
                            // Only instrument payloads can become temporary. Task downloads go
                            // through the other branch and never get this flag.
                            uut.IsTemporaryUUT = true;
                        }
                    }
                    else
                    {
                        try
                        {

                            // Convert.FromBase64String throws FormatException on bad Base64, and
                            // the decoded bytes are read as UTF-8 JSON. Either failure, or a
                            // failed deserialization, drops just this entry.
                            var newjson = Encoding.UTF8.GetString(Convert.FromBase64String(json));
                            var acalTask = JsonConvert.DeserializeObject<ACalTaskInfo>(newjson);
                            // ACalTaskInfoConverter builds the UUT from the task record instead of
                            // from an Instrument.
                            uut = ACalTaskInfoConverter.GetUUT(acalTask);
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                            continue;
                        }
                    }
                    // This runs outside the per-device try. If a converter leaves CreateDate or
                    // UpdateDate empty, .Value throws, the outer catch runs, and the whole
                    // response becomes null rather than one entry being dropped.
                    uut.CreateDate = uut.CreateDate.Value.AddSeconds(i * add);
                    uut.UpdateDate = uut.UpdateDate.Value.AddSeconds(i * add);
                    uut.IsUserPluinUUT = true;
                    // i advances only for entries that were added, matching the XML parser's
                    // numbering.
                    model.UUTList.Add(uut);
                    i++;
                }

                // On success the model keeps FuncCode, UniqueNoList and the converted devices.
                // IsSuccess is not assigned on this path.
                return model;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                // Malformed XML or a failure in the timestamp shift ends here, and the partial
                // list is discarded.
                return null;
            }
        }


        /// <summary>
        /// 压力表品种
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static String ParseUUTNameByUUTType(int i)
        {
            //0=压力表 1=电接点压力表 2=精密压力表 3=数字压力表 4=压力变送器 5=压力开关
            if (i == 0) return "压力表";
            else if (1 == i) return "电接点压力表";
            else if (2 == i) return "精密压力表";
            else if (3 == i) return "数字压力表";
            else if (4 == i) return "压力变送器";
            else if (5 == i) return "压力开关";
            else return "未知压力表";
        }

        /// <summary>
        /// 将搜索添加到待检任务部分
        /// </summary>
        /// <param name="acalUserID"></param>
        /// <returns></returns>
        public static bool AddToCalList(String acalUserID)
        {
            // Parses the fixed search-response file named in UserPluginProfile. A missing or
            // unreadable file gives null, which the overload turns into false with no message box.
            UUTResponseMsg response = ParsingUUTResponseXml(UserPluginProfile.SearchUUT_Interface_ResponseFileName);
            return AddToCalList(response, acalUserID);
        }

        /// <summary>
        /// Passes true as the third argument to SaveUserPluginUUTs, where SaveUUT passes false;
        /// apart from that and the messages, the two save paths match. Temporary flags set by the
        /// parser are kept as they are.
        /// </summary>
        public static bool AddToCalList(UUTResponseMsg response, String acalUserID, bool showMsg = true)
        {
            var success = false;
            if (response != null)
            {
                try
                {
                    // A save exception is logged and reported as failure, so the caller sees only
                    // false and not the exception.
                    success = UUTDAO.SaveUserPluginUUTs(response.UUTList, response.UniqueNoList, true, acalUserID);
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    success = false;
                }

                // Message boxes appear only when a response exists. A null response returns false
                // without any dialog, even when showMsg is true.
                if (showMsg)
                {
                    if (success)
                    {
                        // MessageBox.Show blocks until the user closes the dialog, so the return
                        // value reaches the caller only after that.
                        MessageBox.Show("添加到待检列表成功!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("添加到待检失败!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// 将UUT保存
        /// </summary>
        /// <param name="acalUserID"></param>
        /// <returns></returns>
        public static bool SaveUUT(String acalUserID)
        {
            // Reads the same response file as AddToCalList. Calling both means the file is parsed
            // twice into separate UUT objects.
            UUTResponseMsg response = ParsingUUTResponseXml(UserPluginProfile.SearchUUT_Interface_ResponseFileName);
            return SaveUUT(response, acalUserID);
        }

        public static bool SaveUUT(UUTResponseMsg response, String acalUserID, bool showMsg = true)
        {
            var success = false;
            if (response != null)
            {
                try
                {
                    // All stops at the first false. Because the lambda always returns true it
                    // visits every UUT and clears IsTemporaryUUT, so a CALIBRATION response is
                    // saved as permanent records. This changes the caller's list objects in place.
                    response.UUTList.All(t => { t.IsTemporaryUUT = false; return true; });
                    success = UUTDAO.SaveUserPluginUUTs(response.UUTList, response.UniqueNoList, false, acalUserID);
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    // The exception is logged twice: once by the general logger, and once as the
                    // message chain with the innermost stack trace from GetInnerExceptionMessage.
                    Cal2Logger.Instance.Info(GetInnerExceptionMessage(ex));
                    success = false;
                }

                if (showMsg)
                {
                    if (success)
                    {
                        MessageBox.Show("保存成功!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("保存失败!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            return success;
        }

        public static void QueryACalUUT(UserPlugsBase.IPC.QueryACalUUTIPCMessage msg)
        {
            // A null or empty item list writes nothing, so any result file left from an earlier
            // query stays where it is.
            if (msg.Items != null && msg.Items.Count > 0)
            {
                var results = UUTDAO.QueryACalUUT(msg.Items);
                // UUTDAO returns one response object per queried item, and the list is written out
                // as JSON for the other process to read.
                BuildQueryRespnoseFile(results);
            }
        }

        private static void BuildQueryRespnoseFile(List<UserPlugsBase.IPC.ACalUUTQueryResponse> results)
        {
            // The target directory is created first so that WriteAllText does not fail on a
            // missing path.
            var directoryName = System.IO.Path.GetDirectoryName(UserPluginProfile.Search_ACal_UUT_Interface_FileName);
            if (!System.IO.Directory.Exists(directoryName))
            {
                System.IO.Directory.CreateDirectory(directoryName);
            }

            // The old file is deleted before the new one is written, so the file on disk only ever
            // holds the latest query's results.
            if (System.IO.File.Exists(UserPluginProfile.Search_ACal_UUT_Interface_FileName)) System.IO.File.Delete(UserPluginProfile.Search_ACal_UUT_Interface_FileName);
            var content = Newtonsoft.Json.JsonConvert.SerializeObject(results);
            // Encoding.UTF8 makes WriteAllText begin the file with a UTF-8 byte-order mark, so the
            // reader must accept or skip it.
            System.IO.File.WriteAllText(UserPluginProfile.Search_ACal_UUT_Interface_FileName, content, Encoding.UTF8);
        }

        public static void QueryACalRecord(Cal2.UserPlugs.UserPlugsBase.IPC.ACal.QueryACalRecordIPCMessage msg)
        {
            if (msg.Items != null && msg.Items.Count > 0)
            {
                // One response is produced for each requested item, in request order, even when
                // the query finds no records for it.
                var results = new List<Cal2.UserPlugs.UserPlugsBase.IPC.ACal.ACalRecordQueryResponse>();

                foreach (var item in msg.Items)
                {
                    var respone = new Cal2.UserPlugs.UserPlugsBase.IPC.ACal.ACalRecordQueryResponse();

                    respone.Request = item;
                    respone.RecordTestDataBuildedDataList = new List<byte[]>();

                    // The first two filters are passed as null and the rest come from the request
                    // item. DateType is cast to int to fit the query's parameter.
                    var results0 = CalibrationDataDAO.Query(null, null, item.RecordNo, item.CertNo, item.OrderNo, item.Name, item.FactoryNo, item.SampleNo, item.ReserveNoOne, item.ReserveNoTwo, item.Operator, item.Customer, item.Model, (int)item.DateType, item.StartDate, item.EndDate, item.AuditStatus, item.ApprovalStatus, item.DataSyncStatus, item.ContainNotPassData, item.CertGenerated);
                    foreach (var calRecord in results0)
                    {
                        // For each record, AsLeftData is preferred and AsFoundData is used only
                        // when there is no as-left data. A record with neither adds nothing to the
                        // list.
                        var testData = calRecord.AsLeftData ?? calRecord.AsFoundData;
                        if (testData == null) continue;

                        // BuildData turns the test data into a byte array. Newtonsoft.Json writes
                        // byte arrays as Base64 strings in the result file.
                        var datas = testData.BuildData();
                        respone.RecordTestDataBuildedDataList.Add(datas);
                    }
                    results.Add(respone);
                }

                // All items are written together in one file after every query has run, replacing
                // any previous record-query result.
                BuildQueryRecordRespnoseFile(results);
            }
        }

        private static void BuildQueryRecordRespnoseFile(List<Cal2.UserPlugs.UserPlugsBase.IPC.ACal.ACalRecordQueryResponse> results)
        {
            // Same replace-and-write steps as the UUT query file, but using the record-query path
            // from UserPluginProfile.
            var directoryName = System.IO.Path.GetDirectoryName(UserPluginProfile.Search_ACal_Record_Interface_FileName);
            if (!System.IO.Directory.Exists(directoryName))
            {
                System.IO.Directory.CreateDirectory(directoryName);
            }

            if (System.IO.File.Exists(UserPluginProfile.Search_ACal_Record_Interface_FileName)) System.IO.File.Delete(UserPluginProfile.Search_ACal_Record_Interface_FileName);
            var content = Newtonsoft.Json.JsonConvert.SerializeObject(results);
            // The file is written with a UTF-8 byte-order mark here as well.
            System.IO.File.WriteAllText(UserPluginProfile.Search_ACal_Record_Interface_FileName, content, Encoding.UTF8);
        }

        /// <summary>
        /// 内部异常信息
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static string GetInnerExceptionMessage(Exception ex)
        {
            // A null exception gives an empty string instead of throwing.
            var result = "";
            if (ex != null)
            {
                result += "Message:" + ex.Message;
                if (ex.InnerException != null)
                {
                    // The method recurses down the InnerException chain and joins the messages
                    // with line breaks. Only the innermost exception adds its stack trace. Outer A
                    // wrapping B gives "Message:A\r\nMessage:B||StackTrace：" followed by B's
                    // trace.
                    result += "\r\n" + GetInnerExceptionMessage(ex.InnerException);
                }
                else
                {
                    result += "||StackTrace：" + ex.StackTrace;
                }
            }
            // The result grows with the depth of the chain. There is no length limit, so a deep
            // chain produces one long log entry.
            return result;
        }
    }
}
