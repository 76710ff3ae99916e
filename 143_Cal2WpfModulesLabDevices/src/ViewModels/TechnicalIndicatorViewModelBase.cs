/*
 * Holds the view-model state for editing a lab device's technical indicators and maps that state
 * to and from an XML document. Create picks the concrete subclass by matching the device
 * interface's InterfaceID against TechnicalIndicatorAttribute markers in this assembly. If no
 * marker matches, it falls back to GeneralTechnicalIndicatorViewModel. The constructor stores the
 * interface attribute, the device and the document, then calls the subclass's
 * ReadTechnicalIndicator. Text indicators are stored as attributes on a child element named after
 * InterfaceID under the document's first child. Quantizable indicators are serialized to XML,
 * Base64-encoded and stored as the text of a node that the subclass names.
 */
using Cal2.Device.Base.Attributes;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Modules.LabDevices.DeviceNormStruct;
using Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    /// <summary>
    /// Marks a view-model subclass with the InterfaceID it handles; Create compares this value with
    /// the device interface's InterfaceID to choose which subclass to build.
    /// </summary>
    public class TechnicalIndicatorAttribute : Attribute
    {
        public string InterfaceID { get; set; }

        public TechnicalIndicatorAttribute(string interfaceID)
        {
            InterfaceID = interfaceID;
        }
    }

    /// <summary>
    /// 设备技术指标的视图模型基类
    /// </summary>
    public abstract class TechnicalIndicatorViewModelBase : ViewModel
    {
        /// <summary>
        /// Set by MEF composition, so it stays null, and CustomCorrection cannot show its dialog,
        /// until a container satisfies the import.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;
        private ObservableCollection<DeviceNorm> _bindingNorm = new ObservableCollection<DeviceNorm>();
        private LabDevice _newLabDevice;
        private XmlDocument _TechnicalIndicatorDocument;
        private TechnicalIndicatorBase _TechnicalIndicator;

        public IDelegateCommand CustomCorrectionCommand { get; private set; }

        public ObservableCollection<DeviceNorm> BindingNorm
        {
            get { return _bindingNorm; }
            set { SetPropertyValue(ref _bindingNorm, value, "BindingNorm"); }
        }

        public LabDevice NewLabDevice
        {
            get { return _newLabDevice; }
            private set { SetPropertyValue(ref _newLabDevice, value, "NewLabDevice"); }
        }

        public XmlDocument TechnicalIndicatorDocument
        {
            get { return _TechnicalIndicatorDocument; }
            private set { SetPropertyValue(ref _TechnicalIndicatorDocument, value, "TechnicalIndicatorDocument"); }
        }

        public DeviceInterfaceAttribute DeviceInterfaceAttr { get; private set; }

        public TechnicalIndicatorBase TechnicalIndicator
        {
            get { return _TechnicalIndicator; }
            set { SetPropertyValue(ref _TechnicalIndicator, value, "TechnicalIndicator"); }
        }

        public TechnicalIndicatorViewModelBase(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
        {
            CustomCorrectionCommand = new DelegateCommand<ObservableCollection<CorrectionBase>>(CustomCorrection);
            DeviceInterfaceAttr = attr;
            NewLabDevice = newLabDevice;
            TechnicalIndicatorDocument = technicalIndicatorDocument;
            // Runs the subclass override before the subclass constructor body. The override can
            // therefore rely only on the three values assigned above and on field initializers.
            ReadTechnicalIndicator();
        }

        public static TechnicalIndicatorViewModelBase Create(DeviceInterfaceAttribute attr, LabDevice labDevice, XmlDocument technicalIndicatorDocument)
        {
            // A null attribute yields null, not the general view model.
            if (attr == null) return null;
            var types = typeof(TechnicalIndicatorAttribute).Assembly.GetTypes();

            for (int i = 0; i < types.Length; i++)
            {
                var type = types[i];
                // Passing false ignores inherited attributes, so each subclass must carry its own
                // TechnicalIndicatorAttribute.
                var attrs = type.GetCustomAttributes(false);
                if (attrs == null || attrs.Length == 0) continue;
                for (int j = 0; j < attrs.Length; j++)
                {
                    var attr2 = attrs[j];
                    if (attr2 is TechnicalIndicatorAttribute)
                    {
                        var r = attr2 as TechnicalIndicatorAttribute;
                        // A mismatch moves on to the type's next attribute. The first matching
                        // type in GetTypes order wins.
                        if (r == null || r.InterfaceID != attr.InterfaceID) continue;
                        // The matched type needs a public constructor taking
                        // (DeviceInterfaceAttribute, LabDevice, XmlDocument). The as-cast gives
                        // null if the type does not derive from this base.
                        return Activator.CreateInstance(types[i], attr, labDevice, technicalIndicatorDocument) as TechnicalIndicatorViewModelBase;
                    }
                }
            }

            // Reached when no type in the assembly declares a matching InterfaceID.
            return new GeneralTechnicalIndicatorViewModel(attr, labDevice, technicalIndicatorDocument);
        }

        public abstract void ReadTechnicalIndicator();
        public abstract void WriteTechnicalIndicator();

        /// <summary>
        /// 校正
        /// </summary>
        protected virtual void CustomCorrection(ObservableCollection<CorrectionBase> CorrectionList)
        {
            try
            {
                NewCustomCorrectionViewModel correctionVM = new NewCustomCorrectionViewModel(CorrectionList);

                var showDialog = _uiVisualizer.ShowDialog("Cal2UI_NewCustomCorrectionView", correctionVM);
                // ShowDialog returns a nullable bool, so only an explicit true saves; a false or
                // null result leaves the corrections unsaved.
                if (showDialog.HasValue && showDialog.Value)
                {
                    CorrectionList = correctionVM.Corrections;
                    SaveCorrection(correctionVM.Corrections);
                }
            }
            catch (Exception ex)
            {
                // Any failure while building or showing the dialog is passed to the shared handler
                // instead of escaping the command.
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 数据有效性验证
        /// </summary>
        /// <returns>是否数据有效</returns>
        public virtual bool ValidData() { return true; }

        public virtual void ReadTextTechnicalIndicator()
        {
            BindingNorm.Clear();
            // Each comma-separated key is both the localization key for the display name and the
            // XML attribute name for the stored value. For example, "KeyA,,KeyB" gives two rows,
            // because the empty entry is dropped.
            string[] langPaths = DeviceInterfaceAttr.TechnicalIndicator.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < langPaths.Length; i++)
            {
                string normName = LanguageHelper.Instance.GetString(langPaths[i]);
                string normContent = string.Empty;
                // The content stays empty when the document has no XML, has no element named
                // InterfaceID, or lacks an attribute for this key. A non-empty document must have
                // a first child that contains these elements.
                if (!string.IsNullOrEmpty(TechnicalIndicatorDocument.InnerXml) &&
                    TechnicalIndicatorDocument.FirstChild.SelectSingleNode(DeviceInterfaceAttr.InterfaceID) != null &&
                    TechnicalIndicatorDocument.FirstChild.SelectSingleNode(DeviceInterfaceAttr.InterfaceID).Attributes[langPaths[i]] != null)
                    normContent = TechnicalIndicatorDocument.FirstChild.SelectSingleNode(DeviceInterfaceAttr.InterfaceID).Attributes[langPaths[i]].Value;
                // The key is kept on the row so that WriteTextTechnicalIndicator can store the
                // edited value under the same attribute name.
                DeviceNorm normInfo = new DeviceNorm(this, normName, normContent, langPaths[i], null);
                BindingNorm.Add(normInfo);
            }
        }

        public virtual void WriteTextTechnicalIndicator()
        {
            // The element is created when it is missing, so saving into a document that holds only
            // its root element works. The document must already have a first child.
            XmlElement attriNode = TechnicalIndicatorDocument.FirstChild.SelectSingleNode(this.DeviceInterfaceAttr.InterfaceID) as XmlElement;
            if (attriNode == null)
            {
                attriNode = TechnicalIndicatorDocument.CreateElement(this.DeviceInterfaceAttr.InterfaceID);
                TechnicalIndicatorDocument.FirstChild.AppendChild(attriNode);
            }
            for (int i = 0; i < BindingNorm.Count; i++)
            {
                // SetAttribute overwrites existing values. Attributes whose keys are no longer in
                // BindingNorm are left unchanged.
                attriNode.SetAttribute(BindingNorm[i].LangPath, BindingNorm[i].NormContent);
            }
        }

        /// <summary>
        /// 可量化技术指标存储节点ID
        /// </summary>
        protected virtual string QuantizableTechnicalIndicatorNodeID
        {
            // An empty ID turns off quantizable storage: the read helper returns null and the
            // write helper returns false.
            get { return ""; }
        }

        protected TechnicalIndicatorBase ReadQuantizableTechnicalIndicator(Type type)
        {
            if (string.IsNullOrEmpty(QuantizableTechnicalIndicatorNodeID)) return null;

            try
            {
                var node = TechnicalIndicatorDocument.FirstChild.SelectSingleNode(QuantizableTechnicalIndicatorNodeID);
                if (node != null && !string.IsNullOrEmpty(node.InnerXml))
                {
                    // The node text is Base64 of the UTF-8 serialized XML produced by
                    // WriteQuantizableTechnicalIndicator. Bad Base64 or a failed deserialization
                    // is logged and gives null.
                    return SerializerFactory.XmlDeserialize(type, Convert.FromBase64String(node.InnerXml)) as TechnicalIndicatorBase;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return null;
        }

        protected bool WriteQuantizableTechnicalIndicator(TechnicalIndicatorBase ti)
        {
            if (string.IsNullOrEmpty(QuantizableTechnicalIndicatorNodeID)) return false;

            var node = TechnicalIndicatorDocument.FirstChild.SelectSingleNode(QuantizableTechnicalIndicatorNodeID);
            if (node == null)
            {
                node = TechnicalIndicatorDocument.CreateElement(QuantizableTechnicalIndicatorNodeID);
                TechnicalIndicatorDocument.FirstChild.AppendChild(node);
            }

            // The serialized XML is stored Base64-encoded, so it sits in the node as plain text
            // rather than as nested markup.
            var xml = SerializerFactory.XmlSerialize(ti, System.Text.Encoding.UTF8);
            if (!xml.Equals(""))
                node.InnerXml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(xml));
            else
                node.InnerXml = "";

            // Returns true whenever a node ID is defined, including when serialization produced an
            // empty string and the node was cleared.
            return true;
        }

        /// <summary>
        /// 设备接口参数设置
        /// </summary>
        public virtual void ConfigInterfaceParameter()
        {
        }

        /// <summary>
        /// Called by CustomCorrection with the edited list after the dialog is confirmed; the base
        /// implementation does nothing.
        /// </summary>
        public virtual void SaveCorrection(ObservableCollection<CorrectionBase> CorrectionList)
        {
        }

        public bool IsMasterMeasuringRangeInterface(Type interfaceType)
        {
            // Finds the configured device whose ID equals this lab device's SystemDeviceID.
            var labDev = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.ID == NewLabDevice.SystemDeviceID);
            // CreateCommInstance must succeed before CommInstance is read. The result is false for
            // an unknown device, a failed instance, or an instance that does not implement
            // IMeasuringCapability.
            if (labDev != null && labDev.CreateCommInstance())
            {
                var mainIns = labDev.CommInstance as Cal2.Device.Interfaces.IMeasuringCapability;
                if (mainIns != null)
                    return mainIns.DisplayRangeInfoInterface.Equals(interfaceType);
            }
            return false;
        }
    }
}
