/*
 * Builds spreadsheet cell values for a certificate by one of two routes. GetNPOIDataList picks an
 * export class by name at run time and asks it for the values. LoadExportProfile instead reads an
 * XML profile mapping property paths to sheet cells, which ReflectionValueList then uses to read
 * those paths off an object by reflection and append the results to the profile's Data. The
 * profile must be loaded before ReflectionValueList runs. ParseSetPointData separately groups
 * indexed values into set-point XML elements under a given parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using Cal2.Device.Base; 

namespace Cal2.DataAccess.DataClass
{
    //this class is used to export NPOI data list from xml config file 
    public partial class CertificateDAO
    {
        //get export data list from the spreadsheet template export class 
        //UUT config, which was stored in DB as an XML
        public static List<NPOIValue> GetNPOIDataList(Cal2.DomainModel.Calibration.Certificate certificate)
        {
            //get class name and create an instance of it
            string exportClassName = PressureExportHelper.ConvertXMLConfigToExport(certificate.CalRecord?.UUTConfiguration?.XlsTemplateConfigFile);

            // The name is assembly-qualified, so the class is looked up in that assembly and
            // namespace; an unknown name yields null here and the method returns null.
            System.Type exportClassType = System.Type.GetType(string.Format("Cal2.Wpf.Business.ExportData.{0}, Cal2.Wpf.Business.Base", exportClassName));
            if(exportClassType == null)
                return null;

            // Because the instance is dynamic, GetNPOIData is bound at run time, so a class
            // without a matching method fails only when the call runs.
            dynamic exportObject = Activator.CreateInstance(exportClassType);
            //call the GetNPOIData instance method dynamically to get list  

            List<NPOIValue> valueList = exportObject?.GetNPOIData(certificate);
            if(valueList == null)
                return null;

            //now the return value is a list of NPOI values
            return valueList;
        }

        private static void ParseSetPointData(XmlDocument xmldoc, XmlElement asFoundData, List<NPOIValue> asFoundSetPointResultNpoiList, string ElementName)
        {
            // Null or empty input adds nothing to asFoundData, not even the empty container
            // element.
            if (asFoundSetPointResultNpoiList != null && asFoundSetPointResultNpoiList.Count > 0)
            {
                XmlElement element = xmldoc.CreateElement(ElementName);
                XmlText text = xmldoc.CreateTextNode("");
                element.AppendChild(text);

                int index = 0;

                // Indexes are scanned from 0 upward, and the loop stops at the first index with no
                // matching value, so a gap hides every later set point.
                while (true)
                {
                    // Matching on "index_" + index + "s" keeps "index_1s" from matching
                    // "index_11s", because the trailing "s" must follow the index directly.
                    List<NPOIValue> listPointDataEvent = asFoundSetPointResultNpoiList.Where(t => t.Description.Contains("index_" + index + "s")).ToList();

                    if (listPointDataEvent == null || listPointDataEvent.Count < 1)
                        break;

                    XmlElement elementPointResultEvent = xmldoc.CreateElement("SetPoint");
                    text = xmldoc.CreateTextNode("");
                    elementPointResultEvent.AppendChild(text);
                    XmlAttribute xmlAttr = xmldoc.CreateAttribute("Index");
                    // The Index attribute is one-based: values tagged index_0s become SetPoint
                    // Index="1".
                    xmlAttr.Value = (index + 1).ToString();

                    elementPointResultEvent.SetAttributeNode(xmlAttr);

                    foreach (NPOIValue point in listPointDataEvent)
                    {
                        // Drops the first three dot-separated segments and then everything from
                        // the last "_index", e.g. "A.B.C.Pressure.Value_index_0s" becomes
                        // "Pressure.Value" and then the element name "Pressure_Value".
                        string clusterName = point.Description.Substring(point.Description.IndexOf('.') + 1);
                        clusterName = clusterName.Substring(clusterName.IndexOf('.') + 1);
                        clusterName = clusterName.Substring(clusterName.IndexOf('.') + 1);
                        clusterName = clusterName.Substring(0, clusterName.LastIndexOf("_index"));
                        string elementName = (string.IsNullOrEmpty(point.Description)) ? "UnKnown" : clusterName;
                        elementName = elementName.Replace('.', '_');
                        XmlElement el = xmldoc.CreateElement(elementName);
                        text = xmldoc.CreateTextNode(point.Value.ToString());
                        el.AppendChild(text);
                        elementPointResultEvent.AppendChild(el);
                    }

                    element.AppendChild(elementPointResultEvent);
                    
                    index++;
                                        
                }

                asFoundData.AppendChild(element);
            }
        }

        //load cert export profile from xml file
        public static CertificateExportProfile LoadExportProfile(string fileName)
        {
            try
            {
                CertificateExportProfile profile = new CertificateExportProfile();
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, DTDs and entities that point at external resources are not
                // fetched while loading.
                xmldoc.XmlResolver = null;

                xmldoc.Load(fileName);

                XmlElement root = xmldoc.DocumentElement;

                XmlNodeList xmlCertSheetList = root.GetElementsByTagName("SheetName");

                foreach (XmlNode node in xmlCertSheetList)
                {
                    // A SheetName element without a Value attribute makes this lookup throw, which
                    // sends the whole load to the catch block.
                    string sheetName = node.Attributes["Value"].Value;
                    XmlNodeList valueCollection = node.ChildNodes;
                    foreach (XmlNode valueNode in valueCollection)
                    {
                        if (!(valueNode is XmlElement))
                            continue;
                        string propertyPath = ((XmlElement)valueNode).GetAttribute("PropertyPath");
                        NPOIValue value = new NPOIValue();
                        value.SheetName = sheetName;
                        value.Description = propertyPath;
                        // A Row or Column that fails to parse leaves 0, so an entry lacking both
                        // is dropped by the check below.
                        int.TryParse(((XmlElement)valueNode).GetAttribute("Row"), out value.Row);
                        int.TryParse(((XmlElement)valueNode).GetAttribute("Column"), out value.Column);
                        // Entries need a sheet name and at least one non-zero coordinate, and a
                        // repeated PropertyPath makes Add throw, so the whole profile is rejected.
                        if (!string.IsNullOrEmpty(value.SheetName) && !(value.Row == 0 && value.Column == 0))
                            profile.MappingDict.Add(propertyPath, value);
                    }
                }

                //cycle increment
                int cycleIncrement = 0;
                // Only the first CycleIncrement element is read, and its value stays 0 when it is
                // absent or not a number.
                XmlNodeList list = root.GetElementsByTagName("CycleIncrement");
                if ((list != null) && (list.Count > 0))
                    int.TryParse(list[0].InnerXml, out cycleIncrement);

                profile.CycleIncrement = cycleIncrement;



                // Spaces and CRLF line breaks are stripped so indented XML text still gives the
                // bare sheet name.
                XmlNodeList names = root.GetElementsByTagName("InitialConfig");
                if ((names != null) && (names.Count > 0))
                    profile.InitialSheetName = names[0].InnerXml.Replace(" ", "").Replace("\r\n", "");

                

                return profile;
            }
            catch (Exception ex)
            {
                // Any failure while loading is logged and reported to the caller as a null profile
                // rather than a partial one.
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        protected static void ReflectionValueList(object obj, CertificateExportProfile profile)
        {
            if (obj == null || profile == null || profile.MappingDict == null)
                return;
            
            //get type
            System.Type type = obj.GetType();
            
            //get property list
            foreach (string propertyFullPath in profile.MappingDict.Keys)
            {
                // A path such as "Customer.Name" splits into "Customer", read here, and a
                // remainder handled further down.
                string[] propertys = propertyFullPath.Split(new char[] { '.' }); ;

                //reflection
                PropertyInfo propInfo = type.GetProperty(propertys[0]);
                if (propInfo == null)
                    continue;

                //get val
                var val = propInfo.GetValue(obj, null);

                // Missing properties and null values are skipped silently, so their cells stay
                // unwritten.
                if (val == null)  
                    continue;

                //when property is an object, invoke sub reflection method
                if (propertys.Length > 1)
                {
                    // Nested paths pass only the text after the first dot, e.g. "Name" for
                    // "Customer.Name", together with the same mapping entry.
                    ReflectioinValueFromObject(val, propertyFullPath.Substring(propertyFullPath.IndexOf('.') + 1),
                        profile.MappingDict[propertyFullPath], profile);
                }
                else
                {
                    // Dates become short date strings, which follow the current culture.
                    if (val.GetType() == typeof(DateTime))
                        val = ((DateTime)val).ToShortDateString();

                    // NaN doubles become an empty string, so the check below leaves those cells
                    // out.
                    if (val.GetType() == typeof(double))
                        val = double.IsNaN((double)val) ? "" : val.ToString();

                    NPOIValue npoiVal = new NPOIValue(profile.MappingDict[propertyFullPath].SheetName, profile.MappingDict[propertyFullPath].Row, profile.MappingDict[propertyFullPath].Column, val.ToString(), int.MinValue, propertyFullPath);
                    // Values whose text is empty are not added to Data, so those cells are not
                    // part of the export.
                    if (!string.IsNullOrEmpty(npoiVal.Value.ToString()))
                        profile.Data.Add(npoiVal);
                }


            }
        }
    }
}
