/*
 * Looks up calibration data from the past 30 days or by bar code, turns object graphs into
 * spreadsheet cell values by reflection, and keeps each record's brief report in step with the
 * client version. For the export, GetFromExporterXmlFile reads an XML map from property paths to
 * sheet, row and column. ReflectionValueList resolves the first segment of each path on a root
 * object and hands deeper segments to ReflectioinValueFromObject, which recurses and fans out over
 * known collection types. Both reflection methods append their cells to the shared static
 * npoiValueList. InitializeBriefReport checks the stored report's version, regenerates and saves
 * it through UpdataBriefReport when it is stale, then checks again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Data.Entity;
using System.Security.Cryptography;
using System.Xml.XPath;

using Cal2.Device.Base;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.MetrologyBase.Scanner;
using System.Collections;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Device.Interfaces;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.MetrologyBase;
using System.Xml;

using System.Drawing.Printing;
using Cal2.Wpf.Helpers;
using System.Xml.Serialization;

using Cal2.SpreadSheet;
using Cal2.DomainModel.Calibration.CalibrationBriefReport;

namespace Cal2.DataAccess.DataClass
{
    public partial class CalibrationDataDAO
    {

        /// <summary>
        /// Queries the last 30 days of records. It filters by whichever identifiers are present in
        /// param and always passes a utId of 1.
        /// </summary>
        public static ObservableCollection<CalibrationData> GetPastMonthViewDataByCondition(
            Dictionary<NumberSetting, string> param)
        {
            // The context opened here is not passed to the query helper. It only stays open and is
            // disposed around the query.
            using (var dbContext = Cal2Context.CreateInstance(false))
            {
                string consignationNo = string.Empty;
                string factoryNo = string.Empty;
                string sampleNo = string.Empty;
                string dutNo = string.Empty;
                string reserveNo1 = string.Empty;
                string reserveNo2 = string.Empty;

                int utId = 1;

                // Both ends of the window keep the time of day. A call at 14:00 starts at 14:00
                // thirty days earlier, not at midnight.
                DateTime startDate = DateTime.Now.AddDays(-30);
                DateTime endDate = DateTime.Now;

                // Each setting is looked up on its own. A key that is absent leaves its variable
                // as an empty string, the same value the unused filter positions receive.
                if (param.ContainsKey(GlobalParam.Instance.FactoryNoSetting))
                {
                    factoryNo = param[GlobalParam.Instance.FactoryNoSetting];
                }
                if (param.ContainsKey(GlobalParam.Instance.SampleNoSetting))
                {
                    sampleNo = param[GlobalParam.Instance.SampleNoSetting];
                }
                if (param.ContainsKey(GlobalParam.Instance.ConsignationNoSetting))
                {
                    consignationNo = param[GlobalParam.Instance.ConsignationNoSetting];
                }
                if (param.ContainsKey(GlobalParam.Instance.DUTNoSetting))
                {
                    dutNo = param[GlobalParam.Instance.DUTNoSetting];
                }
                if (param.ContainsKey(GlobalParam.Instance.ReserveNoOneSetting))
                {
                    reserveNo1 = param[GlobalParam.Instance.ReserveNoOneSetting];
                }
                if (param.ContainsKey(GlobalParam.Instance.ReserveNoTwoSetting))
                {
                    reserveNo2 = param[GlobalParam.Instance.ReserveNoTwoSetting];
                }

                // The helper takes its filters by position: the consignation number is fifth,
                // factory and sample numbers eighth and ninth, the two reserve numbers tenth and
                // eleventh, utId fifteenth, the dates next, and the DUT number last.
                ObservableCollection<CalibrationData> calibrationDatas =
                        CalibrationDataQueryHelper.Instance.
                        GetCalibrationDatasByCondition(null, null, string.Empty,
                        string.Empty, consignationNo, string.Empty, string.Empty, factoryNo, sampleNo,
                        reserveNo1, reserveNo2, string.Empty, string.Empty, string.Empty, utId, startDate, endDate, null, null, null, null, null, dutNo);

                return calibrationDatas;
            }
        }

        /// <summary>
        /// Same 30-day query, but the only filter is uutID, passed in the sixth position, which the
        /// other overload leaves empty. utId is 3 here instead of 1.
        /// </summary>
        public static ObservableCollection<CalibrationData> GetPastMonthViewDataByCondition(string uutID)
        {
            using (var dbContext = Cal2Context.CreateInstance(false))
            {
                int utId = 3;

                DateTime startDate = DateTime.Now.AddDays(-30);
                DateTime endDate = DateTime.Now;

                ObservableCollection<CalibrationData> calibrationDatas =
                        CalibrationDataQueryHelper.Instance.
                        GetCalibrationDatasByCondition(null, null, string.Empty,
                        string.Empty, string.Empty, uutID, string.Empty, string.Empty, string.Empty,
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, utId, startDate, endDate, null, null, null, null, null, "");

                return calibrationDatas;
            }
        }

        /// <summary>
        /// Turns every bar-code match into a CalibrationRecord through CreateCalibrationRecord,
        /// using a default PagingConfig. The returned collection itself is never null. It is empty
        /// when nothing matches.
        /// </summary>
        public static ObservableCollection<CalibrationRecord> GetCalibrationRecordByBarCodeData(BarCodeData data)
        {
            ObservableCollection<CalibrationRecord> calibrationRecords = new ObservableCollection<CalibrationRecord>();

            ObservableCollection<CalibrationData> calibrationDatas = GetCalibrationDataByBarCodeData(new PagingConfig(), data);

            // The pass-through query may return null, so null is checked before counting. Null
            // entries inside the collection are skipped, not converted.
            if (calibrationDatas != null && calibrationDatas.Count > 0)
            {
                foreach (CalibrationData calData in calibrationDatas)
                {
                    if (calData == null)
                    {
                        continue;
                    }

                    CalibrationRecord calRecord = CreateCalibrationRecord(calData);

                    calibrationRecords.Add(calRecord);
                }
            }

            return calibrationRecords;
        }

        /// <summary>
        /// Thin wrapper over the query helper. It returns the helper's result unchanged, including
        /// null.
        /// </summary>
        public static ObservableCollection<CalibrationData> GetCalibrationDataByBarCodeData
            (PagingConfig pagingConfig, BarCodeData data)
        {
            ObservableCollection<CalibrationData> calibrationDatas = CalibrationDataQueryHelper.Instance.
                GetCalibrationDataByBarCodeData(pagingConfig, data);

            return calibrationDatas;
        }

        /// <summary>
        /// Output cells from both reflection methods are appended here. Being static, it is shared
        /// by every caller and every export in the process.
        /// </summary>
        private static List<NPOIValue> npoiValueList = new List<NPOIValue>();

        /// <summary>
        /// For each map entry, resolves the first path segment as a public property of obj. It then
        /// writes a cell directly or delegates the remaining segments. dic supplies the target
        /// sheet, row and column for each path.
        /// </summary>
        protected static void ReflectionValueList(object obj, Dictionary<string, NPOIValue> dic)
        {
            if (obj == null || dic == null) return;
            Type type = obj.GetType();
            foreach (string key in dic.Keys)
            {
                // Only the first segment is resolved here. For the key "CalData.UUT.Name",
                // attributes[0] is "CalData".
                string[] attributes = key.Split('.');
                PropertyInfo propertyInfo = type.GetProperty(attributes[0]);
                // A property name that obj's type does not have is skipped silently, and no cell
                // is produced for that key.
                if (propertyInfo == null) continue;
                object value = propertyInfo.GetValue(obj, null);
                // A null top-level value yields one empty cell even when the key has further
                // segments, so nothing deeper is visited.
                if(value == null)
                {
                    NPOIValue npoiValue = new NPOIValue(dic[key].SheetName, dic[key].Row, dic[key].Column, string.Empty);
                    npoiValue.Description = key;
                    npoiValueList.Add(npoiValue);
                }
                else if (attributes.Length > 1)
                {
                    // Passes everything after the first dot, "UUT.Name" in the example above,
                    // together with the map's NPOIValue. The nested call therefore inherits that
                    // sheet, row, column, RoundDigits and Description as its template.
                    ReflectioinValueFromObject(value, key.Substring(key.IndexOf('.') + 1, key.Length - (key.IndexOf('.') + 1)), dic[key]);
                    
                }
                else
                {
                    // A top-level leaf uses plain ToString. It does not get the short-date and NaN
                    // handling that nested leaves receive further down.
                    NPOIValue npoiValue = new NPOIValue(dic[key].SheetName, dic[key].Row, dic[key].Column, value.ToString());
                    npoiValue.Description = key;
                    npoiValueList.Add(npoiValue);
                }
            }
        }

        /// <summary>
        /// Multiplier applied to CycleIndex when placing round-trip set-point rows. Nothing here
        /// assigns it, so at its initial zero the cycle term adds no rows.
        /// </summary>
        private static int cycleIncrement = 0;
        /// <summary>
        /// Resolves one segment of key on obj and recurses until the last segment, then adds a cell
        /// based on the npoiValue template. obj must be non-null because GetType is called on it
        /// directly.
        /// </summary>
        private static void ReflectioinValueFromObject(object obj, string key, NPOIValue npoiValue)
        {
            Type type = obj.GetType();
            string[] attributes = key.Split('.');
            PropertyInfo propertyInfo = type.GetProperty(attributes[0]);
            if (propertyInfo == null) return;
            object value = propertyInfo.GetValue(obj, null);
            // A null intermediate or final value becomes one empty cell at the template's
            // position, keeping its RoundDigits and Description.
            if (value == null)
            {
               
                npoiValueList.Add(new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column, string.Empty, npoiValue.RoundDigits, npoiValue.Description));
            }
            else
            {
                // Remaining segments mean we must descend further. Each branch below returns once
                // it finishes, as does the catch, so the leaf formatting at the end only runs for
                // a final segment.
                if (attributes.Length > 1)
                {
                    try
                    {
                        // Branches match on the exact declared property type. A collection
                        // declared as any other type falls through to the last else, which looks
                        // up the next segment on the collection object itself.
                        if (propertyInfo.PropertyType == typeof(ObservableCollection<LabDevice>))
                        {
                            ObservableCollection<LabDevice> labDevices = value as ObservableCollection<LabDevice>;
                            // Devices spread across columns from the template column. With Column
                            // 4 and three devices, cells go to columns 4, 5 and 6, and the
                            // descriptions gain suffixes such as "_index_2s".
                            for (int i = 0; i < labDevices.Count; i++)
                            {
                                NPOIValue npoiValueT = new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column + i, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + "s");
                                ReflectioinValueFromObject(labDevices[i], key.Substring(key.IndexOf('.') + 1, key.Length - (key.IndexOf('.') + 1)), npoiValueT);
                            }
                        }
                        else if (propertyInfo.PropertyType == typeof(ObservableCollection<SerializableIndustryNorm>))
                        {
                            ObservableCollection<SerializableIndustryNorm> industryNorms = value as ObservableCollection<SerializableIndustryNorm>;
                            for (int i = 0; i < industryNorms.Count; i++)
                            {
                                NPOIValue npoiValueT = new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column + i, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + "s");
                                ReflectioinValueFromObject(industryNorms[i], key.Substring(key.IndexOf('.') + 1, key.Length - (key.IndexOf('.') + 1)), npoiValueT);
                            }
                        }
                        else if (propertyInfo.PropertyType == typeof(ObservableCollection<RoundTripDialPressureGaugeSetPointData>))
                        {
                            ObservableCollection<RoundTripDialPressureGaugeSetPointData> setPointDatas = value as ObservableCollection<RoundTripDialPressureGaugeSetPointData>;
                            for (int i = 0; i < setPointDatas.Count; i++)
                            {
                                // Row is template Row + cycleIncrement × CycleIndex +
                                // SequenceNumber − 1. With Row 10, SequenceNumber 3 and CycleIndex
                                // 1, it is 10 + 0 + 2 = 12. If cycleIncrement were 5, it would be
                                // 17. The column stays fixed.
                                NPOIValue npoiValueT = new NPOIValue(npoiValue.SheetName, npoiValue.Row + cycleIncrement * setPointDatas[i].CycleIndex
                                    + setPointDatas[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + "s_cycle_" + setPointDatas[i].CycleIndex.ToString() + "s");
                                ReflectioinValueFromObject(setPointDatas[i], key.Substring(key.IndexOf('.') + 1, key.Length - (key.IndexOf('.') + 1)), npoiValueT);
                            }
                        }
                        else if (propertyInfo.PropertyType == typeof(ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>))
                        {
                            ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> setPointDatas = value as ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>;
                            for (int i = 0; i < setPointDatas.Count; i++)
                            {
                                NPOIValue npoiValueT = new NPOIValue(npoiValue.SheetName, npoiValue.Row + cycleIncrement * setPointDatas[i].CycleIndex
                                    + setPointDatas[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + "s_cycle_" + setPointDatas[i].CycleIndex.ToString() + "s");
                                ReflectioinValueFromObject(setPointDatas[i], key.Substring(key.IndexOf('.') + 1, key.Length - (key.IndexOf('.') + 1)), npoiValueT);
                            }
                        }
                        else if (propertyInfo.PropertyType == typeof(ObservableCollection<RoundTripPressureTransmitterSetPointData>))
                        {
                            ObservableCollection<RoundTripPressureTransmitterSetPointData> setPointDatas = value as ObservableCollection<RoundTripPressureTransmitterSetPointData>;
                            for (int i = 0; i < setPointDatas.Count; i++)
                            {
                                NPOIValue npoiValueT = new NPOIValue(npoiValue.SheetName, npoiValue.Row + cycleIncrement * setPointDatas[i].CycleIndex
                                    + setPointDatas[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + "s_cycle_" + setPointDatas[i].CycleIndex.ToString() + "s");
                                ReflectioinValueFromObject(setPointDatas[i], key.Substring(key.IndexOf('.') + 1, key.Length - (key.IndexOf('.') + 1)), npoiValueT);
                            }
                        }
                        else if (propertyInfo.PropertyType == typeof(ObservableCollection<RoundTripPressureSwitchSetPointData>))
                        {
                            ObservableCollection<RoundTripPressureSwitchSetPointData> setPointDatas = value as ObservableCollection<RoundTripPressureSwitchSetPointData>;
                            for (int i = 0; i < setPointDatas.Count; i++)
                            {
                                NPOIValue npoiValueT = new NPOIValue(npoiValue.SheetName, npoiValue.Row + cycleIncrement * setPointDatas[i].CycleIndex
                                    + setPointDatas[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + "s_cycle_" + setPointDatas[i].CycleIndex.ToString() + "s");
                                ReflectioinValueFromObject(setPointDatas[i], key.Substring(key.IndexOf('.') + 1, key.Length - (key.IndexOf('.') + 1)), npoiValueT);
                            }
                        }
                        else if(propertyInfo.PropertyType == typeof(ObservableCollection<CalibrationPointInfo>))
                        {
                            ObservableCollection<CalibrationPointInfo> calInfos = value as ObservableCollection<CalibrationPointInfo>;
                            for (int i = 0; i < calInfos.Count; i++)
                            {
                                // Points go one row per index. This uses the shorter constructor,
                                // so RoundDigits and Description are not carried into these cells.
                                NPOIValue npoiValueT = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null);
                                ReflectioinValueFromObject(calInfos[i], key.Substring(key.IndexOf('.') + 1, key.Length - (key.IndexOf('.') + 1)), npoiValueT);
                            }
                        }
                        else if(propertyInfo.PropertyType == typeof(ObservableCollection<ElectricContactPressureGaugeSetPointData>))
                        {
                            ObservableCollection<ElectricContactPressureGaugeSetPointData> setPointDatas = value as ObservableCollection<ElectricContactPressureGaugeSetPointData>;
                            for (int i = 0; i < setPointDatas.Count; i++)
                            {
                                // From here on the collections are laid out one row per element
                                // index, starting at the template row, with the element index
                                // added to the description.
                                NPOIValue npoiValueT = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + "s");
                                ReflectioinValueFromObject(setPointDatas[i], key.Substring(key.IndexOf('.') + 1, key.Length - (key.IndexOf('.') + 1)), npoiValueT);
                            }
                        }
                        else if (propertyInfo.PropertyType == typeof(ObservableCollection<SetPointFinalResult>))
                        {
                            ObservableCollection<SetPointFinalResult> setPointFinalResults = value as ObservableCollection<SetPointFinalResult>;
                            for (int i = 0; i < setPointFinalResults.Count; i++)
                            {
                                NPOIValue npoiValueT = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + "s");
                                ReflectioinValueFromObject(setPointFinalResults[i], key.Substring(key.IndexOf('.') + 1, key.Length - (key.IndexOf('.') + 1)), npoiValueT);
                            }
                        }
                        else if(propertyInfo.PropertyType == typeof(ObservableCollection<PrecisionPressureGaugeSetPointFinalResult>))
                        {
                            ObservableCollection<PrecisionPressureGaugeSetPointFinalResult> setPointFinalResults = value as ObservableCollection<PrecisionPressureGaugeSetPointFinalResult>;
                            for (int i = 0; i < setPointFinalResults.Count; i++)
                            {
                                NPOIValue npoiValueT = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + "s");
                                ReflectioinValueFromObject(setPointFinalResults[i], key.Substring(key.IndexOf('.') + 1, key.Length - (key.IndexOf('.') + 1)), npoiValueT);
                            }
                        }
                        else if (propertyInfo.PropertyType == typeof(ObservableCollection<PressureSwitchSetPointFinalResult>))
                        {
                            ObservableCollection<PressureSwitchSetPointFinalResult> setPointFinalResults = value as ObservableCollection<PressureSwitchSetPointFinalResult>;
                            for (int i = 0; i < setPointFinalResults.Count; i++)
                            {
                                NPOIValue npoiValueT = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + "s");
                                ReflectioinValueFromObject(setPointFinalResults[i], key.Substring(key.IndexOf('.') + 1, key.Length - (key.IndexOf('.') + 1)), npoiValueT);
                            }
                        }
                        else if(propertyInfo.PropertyType == typeof(ObservableCollection<double>))
                        {
                            // Doubles are written straight to successive columns, and any
                            // remaining path segments are ignored. NaN values use double's own
                            // ToString here rather than the blanking applied at the leaf below.
                            ObservableCollection<double> dbs = value as ObservableCollection<double>;
                            for (int i = 0; i < dbs.Count; i++)
                            {
                                NPOIValue npoiValueT = new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column + i, dbs[i].ToString(), npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + "s");
                                npoiValueList.Add(npoiValueT);
                            }
                        }
                        else
                        {
                            // Any other value is treated as a single nested object and resolved
                            // against the rest of the path, using the same template position.
                            ReflectioinValueFromObject(value, key.Substring(key.IndexOf('.') + 1, key.Length - (key.IndexOf('.') + 1)), npoiValue);
                        }
                        return;
                    }
                    catch (Exception e)
                    {
                        // A failure is logged and the method returns. Cells already added for
                        // earlier elements of a collection stay in npoiValueList.
                        Cal2Logger.Instance.Exception(e);
                        return;
                    }
                    
                }

                // Leaf formatting: DateTime values become a short date in the current culture, and
                // NaN doubles become an empty string so the cell is blank.
                if (value.GetType() == typeof(DateTime))
                    value = ((DateTime)value).ToShortDateString();
                if (value.GetType() == typeof(Double))
                    value = Double.IsNaN((Double)value) ? "" : value.ToString();
                npoiValueList.Add(new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column, value.ToString(), npoiValue.RoundDigits, npoiValue.Description));
            }
        }

        /// <summary>
        /// Builds the map consumed by ReflectionValueList. Keys are property paths, and values are
        /// NPOIValue templates holding sheet, row, column and the path as Description.
        /// </summary>
        private static Dictionary<string, NPOIValue> GetFromExporterXmlFile(string fileName)
        {
            try
            {
                Dictionary<string, NPOIValue> xmlExporterDic = new Dictionary<string, NPOIValue>();
                XmlDocument doc = new XmlDocument();
                doc.Load(fileName);
                XmlElement root = doc.DocumentElement;
                // GetElementsByTagName searches all descendants, so SheetName elements are found
                // at any depth below the root. Each must carry a Value attribute.
                XmlNodeList sheets = root.GetElementsByTagName("SheetName");
                foreach (XmlNode sheet in sheets)
                {
                    string sheetName = sheet.Attributes["Value"].Value;
                    XmlNodeList ls = sheet.ChildNodes;
                    foreach (XmlNode item in ls)
                    {
                        // Every child of a SheetName node is cast to XmlElement. A child of any
                        // other node type makes the cast throw, and the whole load returns null.
                        string key = ((XmlElement)item).GetAttribute("PropertyPath");
                        // Removes a leading "CalRecord." so the path starts at the first property.
                        // For example, "CalRecord.CalData.Temperature" becomes
                        // "CalData.Temperature".
                        if (key.StartsWith("CalRecord."))
                        {
                            key = key.Substring(key.IndexOf(".") + 1);
                        }
                        NPOIValue npoiValue = new NPOIValue();
                        npoiValue.SheetName = sheetName;
                        // A missing or non-numeric Row or Column attribute leaves that field at 0
                        // instead of failing.
                        int.TryParse(((XmlElement)item).GetAttribute("Row"), out npoiValue.Row);
                        int.TryParse(((XmlElement)item).GetAttribute("Column"), out npoiValue.Column);
                        npoiValue.Description = key;
                        // A second entry with the same path, including one that matches only after
                        // the prefix is stripped, makes Add throw, and the method returns null.
                        xmlExporterDic.Add(key, npoiValue);
                    }
                }
                return xmlExporterDic;
            }
            catch (Exception e)
            {
                // Any failure, whether a missing file, malformed XML, a missing attribute or a
                // duplicate key, is logged and gives null rather than a partial map.
                Cal2Logger.Instance.Exception(e);
              
                return null;
            }
        }

        /// <summary>
        /// Returns true when the stored brief report is already current. Otherwise it regenerates
        /// once and returns the result of a second check. A null calData returns false with no work
        /// done.
        /// </summary>
        public static bool InitializeBriefReport(CalibrationData calData)
        {
            if (calData == null) return false;

            if (!VerifyBriefReport(calData))
            {
                UpdataBriefReport(calData);

                // The recheck reads calData.BriefReport in memory. UpdataBriefReport sets that
                // property before saving, so this check does not show whether the save succeeded.
                if (!VerifyBriefReport(calData)) return false;
            }

            return true;
        }

        /// <summary>
        /// A report counts as current only if its key/value pairs contain a non-empty "Version"
        /// that is not lower than the client version.
        /// </summary>
        public static bool VerifyBriefReport(CalibrationData calData)
        {
            if (calData == null || calData.BriefReport == null) return false;

            Dictionary<string, string> kavDic = CalibrationBriefReportBase.GetReportKeyAndValues(calData.BriefReport);

            if (!kavDic.ContainsKey("Version")) return false;

            string versionString = kavDic["Version"];

            if (string.IsNullOrEmpty(versionString)) return false;

            // The Version constructor needs at least major and minor parts. A string such as "1"
            // or "a.b" throws here, and the exception is not caught in this method.
            Version version = new Version(versionString);

            if (version == null || version < GlobalParam.Instance.ClientVersion) return false;

            return true;
        }

        /// <summary>
        /// Rebuilds the brief report from a freshly created CalibrationRecord and writes the whole
        /// CalibrationData back by DataID. It reports nothing to the caller, so callers learn the
        /// outcome only by verifying again.
        /// </summary>
        public static void UpdataBriefReport(CalibrationData calData)
        {
            if (calData == null) return;

            try
            {
                CalibrationRecord calRecord = CreateCalibrationRecord(calData);

                if (calRecord == null) return;

                // The report generator is chosen by UUTTypeID. When none is returned, nothing is
                // generated or saved and the old report stays.
                CalibrationBriefReportBase reportProvider = CalibrationBriefReportBase.CreateBriefReport(calData.UUTTypeID);

                if (reportProvider != null)
                {
                    // Assigned before the save so the update writes the new report. The in-memory
                    // object keeps it even if the save then throws.
                    calData.BriefReport = reportProvider.Generate(calRecord);

                    using (Cal2Context dbContext = Cal2Context.CreateInstance(false))
                    {
                        // Uses a separate short-lived context, with Update keyed on DataID and
                        // SaveChanges immediately after, so the write is committed before the
                        // context is disposed.
                        dbContext.Update<CalibrationData>(calData.DataID, calData);
                        dbContext.SaveChanges();
                    }
                }

            }
            catch (Exception e)
            {
                // Exceptions from record creation, report generation or saving are handed to
                // ExceptionHelper and are not rethrown to the caller.
                ExceptionHelper.HandleException(e);
            }
        }
    }
}
