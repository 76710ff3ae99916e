/*
 * Reads a certificate or calibration-record XML file and flattens each supported Certificate
 * element into a string dictionary. Each key encodes where the value came from, such as the
 * section prefix, AF or AL, the cycle and the set-point index. ToDictionaryList picks the list
 * element by file type and filters certificates by their numeric UUTTypeID. It then fills base
 * information through ParseBaseInfo2Dictionary and dispatches to one type-specific parser. Every
 * parser resolves slash-separated paths with GetSubXElement and writes through
 * ParseSingleElementToDictionary or ParseSubElementCollectionToDictionary, which both keep the
 * first value stored for a key and drop later duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;

namespace Cal2.UserPlugs.UserPlugsBase
{
    /// <summary>
    /// Holds no fields, so one instance can be reused for any number of files and calls never share
    /// state.
    /// </summary>
    public class CertficateXmlConverter
    {
        /// <summary>
        /// Returns null when the file is missing or the root lacks the chosen list element.
        /// Otherwise it returns a list, possibly empty, with one dictionary per certificate whose
        /// UUTTypeID parses to a supported integer. Certificates with a missing, empty, non-numeric
        /// or unsupported type ID are skipped without notice, so the list can be shorter than the
        /// number of Certificate elements.
        /// </summary>
        public List<Dictionary<string, string>> ToDictionaryList(string certFileName, CertficateXmlFileType fileType)
        {
            // A missing file yields null rather than an empty list, so callers must tell the two
            // apart.
            if (!File.Exists(certFileName)) return null;

            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
            Dictionary<string, string> dict = null;

            XDocument doc = null;

            // reading
            using (StreamReader sr = new StreamReader(certFileName))
            {
                // Malformed XML makes XDocument.Load throw, and nothing here catches it; the early
                // returns below still dispose the reader because they sit inside the using block.
                doc = XDocument.Load(sr);

                string strListElementName = "";

                // Any file type other than CalRecord falls back to CertificateList.
                if (fileType == CertficateXmlFileType.CalRecord)
                {
                    strListElementName = "CalibrationRecordList";
                }
                else
                {
                    strListElementName = "CertificateList";
                }


                // Only a direct child of the root is searched, so a list element nested deeper is
                // not found and the method returns null.
                XElement certListEle = doc.Root.Element(strListElementName);
                if (certListEle == null) return null;

                var uutInsEles = doc.Root.Element(strListElementName).Elements("Certificate");

                // Only these IDs produce output; an ID added here without a matching branch below
                // would yield a dictionary holding base information only.
                int[] supportedUUTTypes = new int[] { 100100, 100105, 100110, 100200, 100300, 100400 };

                foreach (var uutInsEle in uutInsEles)
                {
                    XElement uutTypeIDEle = GetSubXElement(uutInsEle, "Certificate_UUT_Information/UUTTypeID");

                    if (uutTypeIDEle == null || string.IsNullOrEmpty(uutTypeIDEle.Value)) continue;

                    int uutTypeID = 0;
                    if (!int.TryParse(uutTypeIDEle.Value, out uutTypeID))
                    {
                        continue;
                    }

                    if (!supportedUUTTypes.Contains(uutTypeID)) continue;

                    // A fresh dictionary per certificate keeps one certificate's keys from
                    // blocking another's, since later writes never overwrite existing keys.
                    dict = new Dictionary<string, string>();

                    // Base information is written before type-specific data, so if both ever
                    // produced the same key the base value would be kept.
                    ParseBaseInfo2Dictionary(uutInsEle, dict);

                    // IDs 100100 and 100105 share one parser, which receives the ID so it can
                    // decide whether to read ElectricContactData.
                    if (uutTypeID == 100100 || uutTypeID == 100105)
                        ParseDialPressureGaugeData2Dictionary(uutInsEle, dict, uutTypeID);
                    else if (uutTypeID == 100110)
                        ParsePreciseDialPressureGaugeData2Dictionary(uutInsEle, dict);
                    else if (uutTypeID == 100200)
                        ParseDigitalPressureGaugeData2Dictionary(uutInsEle, dict);
                    else if (uutTypeID == 100300)
                        ParsePressureTransmitterData2Dictionary(uutInsEle, dict);
                    else if (uutTypeID == 100400)
                        ParsePressureSwitchData2Dictionary(uutInsEle, dict);

                    list.Add(dict);
                }
            }

            return list;
        }

        /// <summary>
        /// Copies fixed sections under distinct prefixes; for example a &lt;Model&gt; child of
        /// Certificate_UUT_Information becomes key "UUT_Model". Only the first Norm element is
        /// read, because path lookup takes the first match at each level. References, by contrast,
        /// are numbered, so a &lt;Name&gt; inside the second Reference becomes
        /// "CalReference_Ref2_Name".
        /// </summary>
        private void ParseBaseInfo2Dictionary(XElement certEle, Dictionary<string, string> dict)
        {
            //证书基本信息
            ParseSingleElementToDictionary(certEle, "Certificate_Base_Information", dict, "CertBase_{0}");
            //仪表基本信息
            ParseSingleElementToDictionary(certEle, "Certificate_UUT_Information", dict, "UUT_{0}");
            //校准基本信息
            ParseSingleElementToDictionary(certEle, "Certificate_Calibration_Information/Calibration_Base_Information", dict, "CalBase_{0}");
            //校准实验室信息
            ParseSingleElementToDictionary(certEle, "Certificate_Calibration_Information/Calibration_Lab_Information", dict, "CalLab_{0}");
            //校准规程信息
            ParseSingleElementToDictionary(certEle, "Certificate_Calibration_Information/Calibration_Norm_List/Norm", dict, "CalNorm_{0}");
            //校准标准器信息
            XElement refEle = GetSubXElement(certEle, "Certificate_Calibration_Information/Calibration_Reference_List");
            // The reference list is optional; when it is absent no CalReference keys are produced.
            if (refEle != null)
                ParseSubElementCollectionToDictionary(refEle, "Reference", dict, "CalReference_Ref{1}_{0}");
        }

        /// <summary>
        /// Handles AsFound_Data and AsLeft_Data in turn, tagged AF and AL, copying scalar children
        /// first, then numbered cycles and set points, then final results. For example, a
        /// &lt;Value&gt; inside the second SetPoint of the first Cycle under AsLeft_Data becomes
        /// "PrssureData_AL_Cycle1_SetPoint2_Value". ElectricContactData is expanded only for ID
        /// 100105, but it is excluded from the scalar copy for both IDs.
        /// </summary>
        private void ParseDialPressureGaugeData2Dictionary(XElement certEle, Dictionary<string, string> dict, int uutTypeID)
        {
            // The two arrays are parallel: index i pairs a section element name with its key tag.
            string[] asPropertyNames = new string[] { "AsFound_Data", "AsLeft_Data" };
            string[] asKeys = new string[] { "AF", "AL" };


            for (int i = 0; i < asPropertyNames.Length; i++)
            {
                XElement cycleEle = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i]);
                // A missing section skips only that section, and the other one is still processed.
                // The scalar copy that follows excludes the containers expanded below; without the
                // exclusion their concatenated descendant text would also be stored under a
                // CalResult key.
                if (cycleEle == null) continue;
                //解析 AsFound_Cycle＼AsLeft_Cycle 仪表基本信息
                ParseSingleElementToDictionary(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i], dict, "CalResult_" + asKeys[i] + "_{0}", "PressureData", "PressureDataFinalResult", "ElectricContactData");

                XElement pressureDataList = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i] + "/PressureData");

                //解析循环测试数据

                if (pressureDataList != null)
                {
                    var cycleList = pressureDataList.Elements("Cycle");

                    // Cycle numbers start at 1 and follow document order, counting only Cycle
                    // elements.
                    int cycleCount = 0;
                    foreach (var eleCycle in cycleList)
                    {
                        cycleCount++;

                        //cal result full key
                        string calResultFullKeyFormatStr = "PrssureData_" + asKeys[i] + "_Cycle" + cycleCount.ToString() + "_SetPoint{1}_{0}";

                        ParseSubElementCollectionToDictionary(eleCycle, "SetPoint", dict, calResultFullKeyFormatStr);
                    }
                }

                XElement pressureDataFinalEle = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i] + "/PressureDataFinalResult");
                // Final results have no cycle level, so their keys carry a set-point index only.
                if (pressureDataFinalEle != null)
                {
                    //cal result full key
                    string calResultFullKeyFormatStr = "PrssureFinalData_" + asKeys[i] + "_SetPoint{1}_{0}";

                    ParseSubElementCollectionToDictionary(pressureDataFinalEle, "SetPoint", dict, calResultFullKeyFormatStr);
                }

                // Only this ID reads contact data; for 100100 any ElectricContactData present is
                // ignored entirely.
                if (uutTypeID == 100105)
                {
                    XElement electricContactDataEle = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i] + "/ElectricContactData");
                    if (electricContactDataEle != null)
                    {
                        //cal result full key
                        string calResultFullKeyFormatStr = "ElectricContactData_" + asKeys[i] + "_SetPoint{1}_{0}";

                        ParseSubElementCollectionToDictionary(electricContactDataEle, "SetPoint", dict, calResultFullKeyFormatStr);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as the dial parser (scalar copy, numbered cycles, final results)
        /// but never reads ElectricContactData. Because that name is not on this ignore list, a
        /// stray ElectricContactData element would be copied as a single scalar value.
        /// </summary>
        private void ParsePreciseDialPressureGaugeData2Dictionary(XElement certEle, Dictionary<string, string> dict)
        {
            string[] asPropertyNames = new string[] { "AsFound_Data", "AsLeft_Data" };
            string[] asKeys = new string[] { "AF", "AL" };


            for (int i = 0; i < asPropertyNames.Length; i++)
            {
                XElement cycleEle = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i]);
                // A missing section skips only that section; the ignore list below keeps the two
                // expanded containers out of the scalar copy.
                if (cycleEle == null) continue;
                //解析 AsFound_Cycle＼AsLeft_Cycle 仪表基本信息
                ParseSingleElementToDictionary(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i], dict, "CalResult_" + asKeys[i] + "_{0}", "PressureData", "PressureDataFinalResult");

                XElement pressureDataList = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i] + "/PressureData");

                //解析循环测试数据

                if (pressureDataList != null)
                {
                    var cycleList = pressureDataList.Elements("Cycle");

                    int cycleCount = 0;
                    // Each Cycle gets its own index in the key format, so set points from
                    // different cycles never collide.
                    foreach (var eleCycle in cycleList)
                    {
                        cycleCount++;

                        //cal result full key
                        string calResultFullKeyFormatStr = "PrssureData_" + asKeys[i] + "_Cycle" + cycleCount.ToString() + "_SetPoint{1}_{0}";

                        ParseSubElementCollectionToDictionary(eleCycle, "SetPoint", dict, calResultFullKeyFormatStr);
                    }
                }

                XElement pressureDataFinalEle = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i] + "/PressureDataFinalResult");
                if (pressureDataFinalEle != null)
                {
                    //cal result full key
                    string calResultFullKeyFormatStr = "PrssureFinalData_" + asKeys[i] + "_SetPoint{1}_{0}";

                    ParseSubElementCollectionToDictionary(pressureDataFinalEle, "SetPoint", dict, calResultFullKeyFormatStr);
                }
            }
        }

        /// <summary>
        /// Adds two more indexed collections to the common steps: ZeroShiftValueList and
        /// StaticPressureZeroValueList. They are numbered by their own children but still labelled
        /// SetPoint in the key. For example, a &lt;Value&gt; in the third ZeroShiftValue under
        /// AsFound_Data becomes "ZeroShiftValue_AF_SetPoint3_Value".
        /// </summary>
        private void ParseDigitalPressureGaugeData2Dictionary(XElement certEle, Dictionary<string, string> dict)
        {
            string[] asPropertyNames = new string[] { "AsFound_Data", "AsLeft_Data" };
            string[] asKeys = new string[] { "AF", "AL" };


            for (int i = 0; i < asPropertyNames.Length; i++)
            {
                XElement cycleEle = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i]);
                // Four containers are excluded from the scalar copy here, matching the four
                // collections expanded below.
                if (cycleEle == null) continue;
                //解析 AsFound_Cycle＼AsLeft_Cycle 仪表基本信息
                ParseSingleElementToDictionary(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i], dict, "CalResult_" + asKeys[i] + "_{0}", "PressureData", "PressureDataFinalResult", "StaticPressureZeroValueList", "ZeroShiftValueList");

                XElement pressureDataList = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i] + "/PressureData");

                //解析循环测试数据

                if (pressureDataList != null)
                {
                    var cycleList = pressureDataList.Elements("Cycle");

                    int cycleCount = 0;
                    foreach (var eleCycle in cycleList)
                    {
                        cycleCount++;

                        //cal result full key
                        string calResultFullKeyFormatStr = "PrssureData_" + asKeys[i] + "_Cycle" + cycleCount.ToString() + "_SetPoint{1}_{0}";

                        ParseSubElementCollectionToDictionary(eleCycle, "SetPoint", dict, calResultFullKeyFormatStr);
                    }
                }

                XElement pressureDataFinalEle = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i] + "/PressureDataFinalResult");
                if (pressureDataFinalEle != null)
                {
                    //cal result full key
                    string calResultFullKeyFormatStr = "PrssureFinalData_" + asKeys[i] + "_SetPoint{1}_{0}";

                    ParseSubElementCollectionToDictionary(pressureDataFinalEle, "SetPoint", dict, calResultFullKeyFormatStr);
                }

                XElement zeroShiftValueEle = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i] + "/ZeroShiftValueList");
                if (zeroShiftValueEle != null)
                {
                    //cal result full key
                    string calResultFullKeyFormatStr = "ZeroShiftValue_" + asKeys[i] + "_SetPoint{1}_{0}";

                    // Only ZeroShiftValue children are counted, so other child names under the
                    // list neither produce keys nor advance the index.
                    ParseSubElementCollectionToDictionary(zeroShiftValueEle, "ZeroShiftValue", dict, calResultFullKeyFormatStr);
                }

                XElement staticPressureZeroValueEle = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i] + "/StaticPressureZeroValueList");
                if (staticPressureZeroValueEle != null)
                {
                    //cal result full key
                    string calResultFullKeyFormatStr = "StaticPressureZeroValue_" + asKeys[i] + "_SetPoint{1}_{0}";

                    // Counting works as for zero-shift values, only with StaticPressureZeroValue
                    // children.
                    ParseSubElementCollectionToDictionary(staticPressureZeroValueEle, "StaticPressureZeroValue", dict, calResultFullKeyFormatStr);
                }
            }
        }


        /// <summary>
        /// Runs the common steps only (scalar copy, numbered cycles, final results), with no extra
        /// collections.
        /// </summary>
        private void ParsePressureTransmitterData2Dictionary(XElement certEle, Dictionary<string, string> dict)
        {
            string[] asPropertyNames = new string[] { "AsFound_Data", "AsLeft_Data" };
            string[] asKeys = new string[] { "AF", "AL" };


            for (int i = 0; i < asPropertyNames.Length; i++)
            {
                XElement cycleEle = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i]);
                if (cycleEle == null) continue;
                //解析 AsFound_Cycle＼AsLeft_Cycle 仪表基本信息
                ParseSingleElementToDictionary(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i], dict, "CalResult_" + asKeys[i] + "_{0}", "PressureData", "PressureDataFinalResult");

                XElement pressureDataList = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i] + "/PressureData");

                //解析循环测试数据

                if (pressureDataList != null)
                {
                    var cycleList = pressureDataList.Elements("Cycle");

                    int cycleCount = 0;
                    foreach (var eleCycle in cycleList)
                    {
                        cycleCount++;

                        //cal result full key
                        string calResultFullKeyFormatStr = "PrssureData_" + asKeys[i] + "_Cycle" + cycleCount.ToString() + "_SetPoint{1}_{0}";

                        ParseSubElementCollectionToDictionary(eleCycle, "SetPoint", dict, calResultFullKeyFormatStr);
                    }
                }

                XElement pressureDataFinalEle = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i] + "/PressureDataFinalResult");
                if (pressureDataFinalEle != null)
                {
                    //cal result full key
                    string calResultFullKeyFormatStr = "PrssureFinalData_" + asKeys[i] + "_SetPoint{1}_{0}";

                    ParseSubElementCollectionToDictionary(pressureDataFinalEle, "SetPoint", dict, calResultFullKeyFormatStr);
                }
            }
        }


        /// <summary>
        /// Has the same structure as the transmitter parser; the keys differ only by the AF or AL
        /// tag and the indexes.
        /// </summary>
        private void ParsePressureSwitchData2Dictionary(XElement certEle, Dictionary<string, string> dict)
        {
            string[] asPropertyNames = new string[] { "AsFound_Data", "AsLeft_Data" };
            string[] asKeys = new string[] { "AF", "AL" };


            for (int i = 0; i < asPropertyNames.Length; i++)
            {
                XElement cycleEle = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i]);
                if (cycleEle == null) continue;
                //解析 AsFound_Cycle＼AsLeft_Cycle 仪表基本信息
                ParseSingleElementToDictionary(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i], dict, "CalResult_" + asKeys[i] + "_{0}", "PressureData", "PressureDataFinalResult");

                XElement pressureDataList = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i] + "/PressureData");

                //解析循环测试数据

                if (pressureDataList != null)
                {
                    var cycleList = pressureDataList.Elements("Cycle");

                    int cycleCount = 0;
                    foreach (var eleCycle in cycleList)
                    {
                        cycleCount++;

                        //cal result full key
                        string calResultFullKeyFormatStr = "PrssureData_" + asKeys[i] + "_Cycle" + cycleCount.ToString() + "_SetPoint{1}_{0}";

                        ParseSubElementCollectionToDictionary(eleCycle, "SetPoint", dict, calResultFullKeyFormatStr);
                    }
                }

                XElement pressureDataFinalEle = GetSubXElement(certEle, "Certificate_Calibration_Data/" + asPropertyNames[i] + "/PressureDataFinalResult");

                if (pressureDataFinalEle != null)
                {
                    //cal result full key
                    string calResultFullKeyFormatStr = "PrssureFinalData_" + asKeys[i] + "_SetPoint{1}_{0}";

                    ParseSubElementCollectionToDictionary(pressureDataFinalEle, "SetPoint", dict, calResultFullKeyFormatStr);
                }
            }
        }

        /// <summary>
        /// Walks the slash-separated path one level at a time, taking the first child with each
        /// name, and returns null as soon as any level is missing. Names are matched without a
        /// namespace.
        /// </summary>
        private static XElement GetSubXElement(XElement ele, string subElementName)
        {
            string[] arraySubLevelEles = subElementName.Split('/');
            XElement subEle = ele.Element(arraySubLevelEles[0]);

            for (int i = 1; i < arraySubLevelEles.Length; i++)
            {
                if (subEle == null) break;
                subEle = subEle.Element(arraySubLevelEles[i]);
            }

            return subEle;
        }

        /// <summary>
        /// Repeats the path walk of GetSubXElement, then copies each direct child of the found
        /// element under a key formatted with the child's local name as {0}. The value is
        /// XElement.Value, so a child with nested elements contributes all its descendant text
        /// joined together. For example, the format "CalResult_AF_{0}" and a child
        /// &lt;Conclusion&gt; give "CalResult_AF_Conclusion".
        /// </summary>
        private static void ParseSingleElementToDictionary(XElement ele, string subElementName, Dictionary<string, string> dict, string keyFormatString, params string[] ignoreSubElementList)
        {
            string[] arraySubLevelEles = subElementName.Split('/');
            if (arraySubLevelEles == null) return;
            XElement subEle = ele.Element(arraySubLevelEles[0]);

            for (int i = 1; i < arraySubLevelEles.Length; i++)
            {
                if (subEle == null) break;
                subEle = subEle.Element(arraySubLevelEles[i]);
            }
            // When the path is missing the dictionary is left untouched.
            if (subEle == null) return;
            var subEles = subEle.Elements();

            foreach (var itemEle in subEles)
            {
                bool isInIgnoreList = false;

                //先判断属性是否被忽略
                if (ignoreSubElementList != null)
                {
                    for (int j = 0; j < ignoreSubElementList.Length; j++)
                    {
                        // Names are compared after ToUpper, so the ignore list matches regardless
                        // of letter case.
                        if (ignoreSubElementList[j].ToUpper().Equals(itemEle.Name.LocalName.ToUpper()))
                        {
                            isInIgnoreList = true;
                            break;
                        }
                    }
                }

                if (isInIgnoreList) continue;

                string strKey = string.Format(keyFormatString, itemEle.Name.LocalName);
                // The first value wins: a repeated child name, or a key already added by an
                // earlier step, keeps its existing value.
                if (!dict.ContainsKey(strKey)) dict.Add(strKey, itemEle.Value);

            }
        }

        /// <summary>
        /// Numbers each child named subCollectionElementName from 1 in document order and passes
        /// that number as {1}, with each grandchild's local name as {0}. For example, the format
        /// "X_SetPoint{1}_{0}" and a &lt;Reading&gt; in the second SetPoint give
        /// "X_SetPoint2_Reading". Children with other names are skipped and do not advance the
        /// counter.
        /// </summary>
        private static void ParseSubElementCollectionToDictionary(XElement ele, string subCollectionElementName, Dictionary<string, string> dict, string keyFormatString)
        {
            var cycleEles = ele.Elements(subCollectionElementName);
            int intCount = 0;
            foreach (var cycleEle in cycleEles)
            {
                intCount++;
                var spEles = cycleEle.Elements();

                foreach (var eleSP in spEles)
                {
                    string strKey = string.Format(keyFormatString, eleSP.Name.LocalName, intCount.ToString());
                    // As in the single-element copy, an existing key keeps its first value.
                    if (!dict.ContainsKey(strKey)) dict.Add(strKey, eleSP.Value);

                }
            }
        }
    }
}
