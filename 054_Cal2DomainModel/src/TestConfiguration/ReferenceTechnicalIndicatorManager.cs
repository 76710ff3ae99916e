/*
 * Keeps a list of reference technical indicators for a device and converts it to and from an XML
 * string. LoadXml parses each child of the root element. A child whose name is registered in both
 * name maps is Base64-decoded and deserialized into a typed indicator; any other child becomes a
 * GeneralTechnicalIndicator holding its attributes as text key/value pairs. BuildXml reverses
 * this, finding each typed indicator's element name from its runtime type in the same registry.
 * The getters return the first list entry of a given type or InterfaceID, while the setters append
 * to the same list, so duplicates are kept and only the first one is seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Cal2.Util;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// One instance owns one list; the constructor fills it from XML, so every getter sees only
    /// what LoadXml could parse plus later additions.
    /// </summary>
    public class ReferenceTechnicalIndicatorManager
    {
        /// <summary>
        /// 计量技术要求
        /// </summary>        
        public List<TechnicalIndicatorBase> TechnicalIndicators
        {
            get { return this._TechnicalIndicators; }
            set { this._TechnicalIndicators = value; }
        }
        /// <summary>
        /// Starts null, but the constructor always calls LoadXml, which assigns a new list before
        /// parsing, so it is non-null after construction unless the TechnicalIndicators setter
        /// assigns null.
        /// </summary>
        private List<TechnicalIndicatorBase> _TechnicalIndicators = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="technicalSpecificationXml"></param>
        public ReferenceTechnicalIndicatorManager(string technicalSpecificationXml)
        {
            this.LoadXml(technicalSpecificationXml);
        }

        /// <summary>
        /// 获取类型转换的类
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, Type> GetCustomTechnicalIndicatorTypes()
        {
            // Element-name-to-type registry used both ways: LoadXml goes from name to type to
            // deserialize, and BuildXml goes from type to name by a reverse search. Keys must be
            // unique because Dictionary.Add throws on a duplicate. Values should stay distinct so
            // each type maps back to one name. A new indicator type needs an entry here and a
            // matching one in LoadXml's interfaceIDMap.
            Dictionary<string, Type> customTypeNames = new Dictionary<string, Type>();
            customTypeNames.Add("IBThermocoupleQ", typeof(BTCTechnicalIndicator));
            customTypeNames.Add("ISThermocoupleQ", typeof(STCTechnicalIndicator));
            customTypeNames.Add("IPlatinumThermalResistanceQ", typeof(SPRTTechnicalIndicator));
            customTypeNames.Add("IIndustryRTDQ", typeof(RTDTechnicalIndicator));
            // The pressure gauge accuracy is registered under a label-style name rather than an
            // interface name, and LoadXml's map gives it that same string as its InterfaceID.
            customTypeNames.Add("NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", typeof(ReferenceAccuracy));
            customTypeNames.Add("ITemperatureGauge", typeof(TGaugeTechnicalIndicator));
            customTypeNames.Add("IMultiChannelTemperatureCollector", typeof(MultiChannelTemperatureCollectorTechnicalIndicator));
            customTypeNames.Add("IMultimeter", typeof(MultimeterTechnicalIndicator));
            customTypeNames.Add("IMultiplexChannelSwitch", typeof(MultiplexChannelSwitchTechnicalIndicator));
            customTypeNames.Add("IPressureController", typeof(PressureControllerTechnicalIndicator));
            customTypeNames.Add("ITemperatureController", typeof(TemperatureControllerTechnicalIndicator));
            customTypeNames.Add("ITemperatureField", typeof(TemperatureFieldTechnicalIndicator));
            customTypeNames.Add("IThermistorThermometer", typeof(ThermistorThermometerIndicator));
            customTypeNames.Add("IWiredHumidityProbe", typeof(WiredHumidityProbeTechnicalIndicator));
            customTypeNames.Add("IWiredRTDProbe", typeof(WiredRTDProbeTechnicalIndicator));
            customTypeNames.Add("IWiredTCProbe", typeof(WiredTCProbeTechnicalIndicator));
            customTypeNames.Add("IWiredTemperatureProbe", typeof(WiredTemperatureProbeTechnicalIndicator));
            customTypeNames.Add("ITempFieldTestDevice", typeof(TempFieldTestDeviceTechnicalIndicator));
            customTypeNames.Add("IParallelCollector", typeof(ParallelCollectorTechnicalIndicator));
            customTypeNames.Add("IThermohygroBox", typeof(ThermohygroBoxTechnicalIndicator));
            customTypeNames.Add("IHygroGauge", typeof(HygroGaugeTechnicalIndicator));
            customTypeNames.Add("IDewpointMeter", typeof(DewpointMeterTechnicalIndicator));
            customTypeNames.Add("IDewpointController", typeof(DewpointControllerTechnicalIndicator));
            customTypeNames.Add("IHygroController", typeof(HygroControllerTechnicalIndicator));
            customTypeNames.Add("IThermoController", typeof(ThermoControllerTechnicalIndicator));
            // ThermohygroBox is registered here and its interfaceIDMap entry in LoadXml maps its
            // element name to itself.
            customTypeNames.Add("IMultiSource", typeof(MultifunctionSourceTechnicalIndicator));
            return customTypeNames;
        }

        /// <summary>
        /// 从string加载
        /// </summary>
        /// <param name="technicalSpecificationXml"></param>
        public void LoadXml(string technicalSpecificationXml)
        {
            // The list is replaced, not cleared, so each call discards earlier entries, including
            // those added with SetTechnicalIndicator; a null or empty string leaves the list
            // empty.
            this._TechnicalIndicators = new List<TechnicalIndicatorBase>();
            Dictionary<string, Type> customTypeNames = GetCustomTechnicalIndicatorTypes();
            // Maps each element name to the InterfaceID stored on the typed indicator, mostly the
            // simple name of a device interface type. For example, an IIndustryRTDQ element gets
            // typeof(ICVDSensor).Name, which is "ICVDSensor", so GetTechnicalIndicator must be
            // asked for that name, not for the element name.
            Dictionary<string, string> interfaceIDMap = new Dictionary<string, string>();
            interfaceIDMap.Add("IBThermocoupleQ", typeof(Device.Interfaces.Temperatures.IBThermocouple).Name);
            interfaceIDMap.Add("ISThermocoupleQ", typeof(Device.Interfaces.Temperatures.ISThermocouple).Name);
            interfaceIDMap.Add("IPlatinumThermalResistanceQ", typeof(Device.Interfaces.Temperatures.IPlatinumThermalResistance).Name);
            interfaceIDMap.Add("IIndustryRTDQ", typeof(Device.Interfaces.Temperatures.ICVDSensor).Name);
            interfaceIDMap.Add("NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", "NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY");
            interfaceIDMap.Add("ITemperatureGauge", typeof(Device.Interfaces.Temperatures.ITemperatureGauge).Name);
            interfaceIDMap.Add("IMultiChannelTemperatureCollector", typeof(Device.Interfaces.Temperatures.IMultiChannelTemperatureCollector).Name);
            interfaceIDMap.Add("IMultimeter", typeof(Device.Interfaces.Electrics.IMultimeter).Name);
            interfaceIDMap.Add("IMultiplexChannelSwitch", typeof(Device.Interfaces.Electrics.IMultiplexChannelSwitch).Name);
            interfaceIDMap.Add("IPressureController", typeof(Device.Interfaces.Pressure.IPressureController).Name);
            interfaceIDMap.Add("ITemperatureController", typeof(Device.Interfaces.Temperatures.ITemperatureController).Name);
            interfaceIDMap.Add("ITemperatureField", typeof(Device.Interfaces.Temperatures.ITemperatureField).Name);                
            interfaceIDMap.Add("IWiredRTDProbe", typeof(Device.Interfaces.TempFieldTest.IRTDProbe).Name);
            interfaceIDMap.Add("IWiredTCProbe", typeof(Device.Interfaces.TempFieldTest.ITCProbe).Name);
            interfaceIDMap.Add("IWiredHumidityProbe", typeof(Device.Interfaces.TempFieldTest.IHumidityProbe).Name);
            interfaceIDMap.Add("IWiredTemperatureProbe", typeof(Device.Interfaces.TempFieldTest.ITemperatureProbe).Name);
            interfaceIDMap.Add("ITempFieldTestDevice", typeof(Device.Interfaces.TempFieldTest.ITempFieldTestDevice).Name);
            interfaceIDMap.Add("IParallelCollector", typeof(Device.Interfaces.Electrics.IParallelCollector).Name);
            interfaceIDMap.Add("IThermohygroBox", "IThermohygroBox");
            interfaceIDMap.Add("IHygroGauge", typeof(Device.Interfaces.Thermohygrometer.IHygroGauge).Name);
            interfaceIDMap.Add("IDewpointMeter", typeof(Device.Interfaces.Thermohygrometer.IDewpointMeter).Name);
            interfaceIDMap.Add("IDewpointController", typeof(Device.Interfaces.Thermohygrometer.IDewpointController).Name);
            interfaceIDMap.Add("IHygroController", typeof(Device.Interfaces.Thermohygrometer.IHygroController).Name);
            interfaceIDMap.Add("IThermoController", typeof(Device.Interfaces.Thermohygrometer.IThermoController).Name);
            interfaceIDMap.Add("IMultiSource", typeof(Device.Interfaces.Electrics.IMultiSource).Name);
            XDocument doc = null;
            // Any exception while parsing, decoding or deserializing is caught and ignored.
            // Indicators from elements before the failing one stay in the list and the rest are
            // not read; a string that is not well-formed XML yields an empty list.
            try
            {
                if (!string.IsNullOrEmpty(technicalSpecificationXml))
                {
                    doc = XDocument.Parse(technicalSpecificationXml);
                    foreach (var element in doc.Root.Elements())
                    {
                        // An element is treated as typed only when its name is a key in both maps;
                        // a name found in just one of them, or in neither, takes the general
                        // branch and only its attributes are read.
                        if (customTypeNames.ContainsKey(element.Name.LocalName) && interfaceIDMap.ContainsKey(element.Name.LocalName))
                        {
                            // The element's text content is Base64-decoded to bytes and
                            // deserialized with the registered type, matching BuildXml, which
                            // writes UTF-8 XML encoded as Base64. The as cast yields null for an
                            // object that is not a TechnicalIndicatorBase, and such an element is
                            // then skipped.
                            TechnicalIndicatorBase ti = SerializerFactory.XmlDeserialize(customTypeNames[element.Name.LocalName], Convert.FromBase64String(element.Value)) as TechnicalIndicatorBase;
                            if (ti != null)
                            {
                                // InterfaceID is set from the map after deserializing, so it
                                // replaces any value the deserializer restored.
                                ti.InterfaceID = interfaceIDMap[element.Name.LocalName];
                                this._TechnicalIndicators.Add(ti);
                            }
                        }
                        else
                        {
                            // Unregistered elements keep their element name as InterfaceID and
                            // copy each attribute into TextIndicators; child elements and text
                            // content are not read. Attribute names cannot repeat on one element
                            // in XML, so the Add calls see distinct keys.
                            GeneralTechnicalIndicator gti = new GeneralTechnicalIndicator();
                            gti.InterfaceID = element.Name.LocalName;
                            // All is used only to walk every attribute; the lambda always returns
                            // true, so the walk never stops early.
                            element.Attributes().All(attr =>
                                {
                                    gti.TextIndicators.Add(attr.Name.LocalName, attr.Value);
                                    return true;
                                });
                            this._TechnicalIndicators.Add(gti);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 将计量技术要求的内容输出
        /// </summary>
        /// <returns></returns>
        public string BuildXml()
        {
            //如果没有技术要求，返回空
            if (this.TechnicalIndicators == null) return "";
            // The output is a single Root element with one child per written indicator, in list
            // order.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Root");
            doc.AppendChild(root);
            
            Dictionary<string, Type> customTypes = GetCustomTechnicalIndicatorTypes();
            foreach (TechnicalIndicatorBase ti in this.TechnicalIndicators)
            {
                // General indicators are written as an element named by their InterfaceID with one
                // attribute per text entry, the shape that LoadXml's general branch reads.
                // CreateElement throws an XmlException if InterfaceID is not a valid XML name, and
                // that exception leaves BuildXml.
                if (ti is GeneralTechnicalIndicator)
                {
                    GeneralTechnicalIndicator gti = ti as GeneralTechnicalIndicator;
                    XmlElement e = doc.CreateElement(gti.InterfaceID);
                    doc.FirstChild.AppendChild(e);
                    foreach (KeyValuePair<string, string> attr in gti.TextIndicators)
                        e.SetAttribute(attr.Key, attr.Value);

                }
                else
                {
                    #region 不是运行时的情况
                    string typename = "";
                    try
                    {
                        // Reverse search of the registry by exact runtime type, so a derived type
                        // that is not itself registered gets no name. For an RTDTechnicalIndicator
                        // loaded from an IIndustryRTDQ element, the name found is IIndustryRTDQ
                        // again, whatever its InterfaceID holds.
                        typename = customTypes.Where(t => t.Value == ti.GetType()).Select(t => t.Key).FirstOrDefault();
                    }
                    catch
                    {
                    }
                    // Indicators with no registered name are left out of the output entirely.
                    if (string.IsNullOrEmpty(typename))
                        continue;
                    XmlElement newe = doc.CreateElement(typename);
                    doc.FirstChild.AppendChild(newe);
                    // Serialized to a UTF-8 XML string, then Base64-encoded. The Base64 alphabet
                    // has no XML markup characters, so assigning it as InnerXml stores plain text,
                    // which LoadXml reads back through element.Value. An empty serialization gives
                    // an empty element, which LoadXml decodes to zero bytes.
                    string xml = SerializerFactory.XmlSerialize(ti, Encoding.UTF8);
                    if (!xml.Equals(""))
                        newe.InnerXml = Convert.ToBase64String(Encoding.UTF8.GetBytes(xml));
                    else newe.InnerXml = "";
                    #endregion
                } // if (ti is GeneralTechnicalIndicator)
            } // foreach (TechnicalIndicatorBase ti in this.TechnicalIndicators)
            // No XML declaration node was added, so the result starts at the Root element. An
            // empty list still yields an empty Root element, unlike the empty string returned for
            // a null list.
            return doc.InnerXml;

        }

        #region GetTechnicalIndicator

        /// <summary>
        /// 获取温度传感器技术要求
        /// </summary>
        /// <returns></returns>
        public TSensorTechnicalIndicator GetTemperatureSensorTechnicalIndicator()
        {
            if (this.TechnicalIndicators == null) return null;
            // Matches TSensorTechnicalIndicator or any type derived from it and returns the first
            // match in list order, or null.
            return this.TechnicalIndicators.FirstOrDefault(
                    t => t is TSensorTechnicalIndicator) as TSensorTechnicalIndicator;
        }

        /// <summary>
        /// 获取露点仪技术要求
        /// </summary>
        /// <returns></returns>
        public TechnicalIndicatorBase GetDewpointMeterTechnicalIndicator()
        {
            if (this.TechnicalIndicators == null) return null;
            // The list is searched twice with the same predicate; the result equals the first
            // DewpointMeterTechnicalIndicator, or null when there is none.
            if (this.TechnicalIndicators.FirstOrDefault(
                    t => t is DewpointMeterTechnicalIndicator) != null)
                return this.TechnicalIndicators.FirstOrDefault(
                    t => t is DewpointMeterTechnicalIndicator) as DewpointMeterTechnicalIndicator;
            return null;
        }

        /// <summary>
        /// 获取压力技术要求
        /// </summary>
        /// <returns></returns>
        public TechnicalIndicatorBase GetPressureTechnicalIndicator()
        {
            if (this.TechnicalIndicators == null) return null;
            // Only PressureControllerTechnicalIndicator entries or their subclasses match; the
            // first one is returned, or null.
            if (this.TechnicalIndicators.FirstOrDefault(
                    t => t is PressureControllerTechnicalIndicator) != null)
                return this.TechnicalIndicators.FirstOrDefault(
                    t => t is PressureControllerTechnicalIndicator) as PressureControllerTechnicalIndicator;
            return null;
        }

        /// <summary>
        /// 获取电测技术要求: the first indicator that carries a multimeter's range and accuracy
        /// (multimeter, multi-channel collector, multifunction source...).
        /// </summary>
        /// <returns></returns>
        public TechnicalIndicatorBase GetElectricTechnicalIndicator()
        {
            if (this.TechnicalIndicators == null) return null;
            // Matches by interface, so any indicator class implementing
            // IMultimeterMeasureTechinicalIndicatorInfo qualifies, and list order decides which
            // one is returned.
            return this.TechnicalIndicators.FirstOrDefault(
                    t => t is IMultimeterMeasureTechinicalIndicatorInfo);
        }

        /// <summary>
        /// 获取温度计技术要求
        /// </summary>
        /// <returns></returns>
        public TGaugeTechnicalIndicator GetThermometerTechnicalIndicator()
        {
            if (this.TechnicalIndicators == null) return null;
            return this.TechnicalIndicators.FirstOrDefault(
                    t => t is TGaugeTechnicalIndicator) as TGaugeTechnicalIndicator;
        }

        /// <summary>
        /// 获取温度现场测试装置技术要求
        /// </summary>
        /// <returns></returns>
        public TempFieldTestDeviceTechnicalIndicator GetTempFieldTestDeviceTechnicalIndicator()
        {
            if (this.TechnicalIndicators == null) return null;
            return this.TechnicalIndicators.FirstOrDefault(
                    t => t is TempFieldTestDeviceTechnicalIndicator) as TempFieldTestDeviceTechnicalIndicator;
        }

        /// <summary>
        /// 获取温度场探头技术要求 (wired, temperature and RTD probes)
        /// </summary>
        /// <returns></returns>
        public ProbeTechnicalIndicatorBase GetTempFieldProbeIndicator()
        {
            if (this.TechnicalIndicators == null) return null;
            // Returns the first entry derived from ProbeTechnicalIndicatorBase, so list order
            // decides between probe kinds.
            return this.TechnicalIndicators.FirstOrDefault(
                    t => t is ProbeTechnicalIndicatorBase) as ProbeTechnicalIndicatorBase;
        }

        /// <summary>
        /// 获取湿度计技术要求
        /// </summary>
        /// <returns></returns>
        public HygroGaugeTechnicalIndicator GetHygroGaugeTechnicalIndicator()
        {
            if (this.TechnicalIndicators == null) return null;
            return this.TechnicalIndicators.FirstOrDefault(
                    t => t is HygroGaugeTechnicalIndicator) as HygroGaugeTechnicalIndicator;
        }

        /// <summary>
        /// 获取恒温恒湿箱技术要求
        /// </summary>
        /// <returns></returns>
        public ThermohygroBoxTechnicalIndicator GetThermohygroBoxTechnicalIndicator()
        {
            if (this.TechnicalIndicators == null) return null;
            return this.TechnicalIndicators.FirstOrDefault(
                    t => t is ThermohygroBoxTechnicalIndicator) as ThermohygroBoxTechnicalIndicator;
        }

        /// <summary>
        /// 获取指定的技术要求
        /// </summary>
        /// <param name="technicalIndicatorNodeID"></param>
        /// <returns></returns>
        public TechnicalIndicatorBase GetTechnicalIndicator(string technicalIndicatorNodeID)
        {
            // Compares InterfaceID by string equality. For typed indicators the argument must be
            // the value from LoadXml's interfaceIDMap; for general ones it is the XML element
            // name. The first match wins, and null means none.
            return this._TechnicalIndicators.FirstOrDefault(t => t.InterfaceID == technicalIndicatorNodeID);
        }

        #endregion

        #region SetTechnicalIndicator
        /// <summary>
        /// 设置技术要求
        /// </summary>
        /// <param name="ti"></param>
        public void SetTechnicalIndicator(TechnicalIndicatorBase ti)
        {
            // Appends without checking for an existing entry of the same type or InterfaceID, so
            // when a duplicate is added the getters keep returning the earlier one. The entry is
            // written by the next BuildXml and dropped by the next LoadXml.
            this._TechnicalIndicators.Add(ti);
        }
        #endregion

        #region GetTextTechnicalSpecification
        /// <summary>
        /// 获取文本技术要求
        /// </summary>
        /// <param name="interfaceID"></param>
        /// <param name="specificationID"></param>
        /// <returns></returns>
        public string GetTextTechnicalSpecification(string interfaceID, string specificationID)
        {
            // Only the first entry with this InterfaceID is considered. If that entry is a typed
            // indicator, the cast gives null and the result is the empty string, the same as for
            // an unknown interface or key.
            GeneralTechnicalIndicator gti = this._TechnicalIndicators.FirstOrDefault(t => t.InterfaceID == interfaceID) as GeneralTechnicalIndicator;
            if (gti != null && gti.TextIndicators != null && gti.TextIndicators.ContainsKey(specificationID))
                return gti.TextIndicators[specificationID];
            return "";
        }

        /// <summary>
        /// 设置文本技术要求
        /// </summary>
        /// <param name="interfaceID"></param>
        /// <param name="specificationID"></param>
        /// <param name="value"></param>
        public void SetTextTechnicalSpecification(string interfaceID, string specificationID, string value)
        {
            // When the first entry with this InterfaceID is general, the key is overwritten or
            // added in place. Otherwise a new GeneralTechnicalIndicator with this single text
            // entry is appended. For example, setting ("X", "Range", "0-100") on an empty list
            // creates one entry that BuildXml writes as an X element with a Range attribute of
            // 0-100.
            GeneralTechnicalIndicator gti = this._TechnicalIndicators.FirstOrDefault(t => t.InterfaceID == interfaceID) as GeneralTechnicalIndicator;
            if (gti != null && gti.TextIndicators != null)
            {
                if (gti.TextIndicators.ContainsKey(specificationID))
                    gti.TextIndicators[specificationID] = value;
                else
                    gti.TextIndicators.Add(specificationID, value);
            }
            else
            {
                gti = new GeneralTechnicalIndicator();
                gti.InterfaceID = interfaceID;
                gti.TextIndicators.Add(specificationID, value);
                this._TechnicalIndicators.Add(gti);
            }
        }

        #endregion
    }
}
