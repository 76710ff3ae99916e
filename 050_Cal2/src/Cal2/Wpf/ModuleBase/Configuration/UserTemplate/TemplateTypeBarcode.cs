/*
 * Models a barcode template filed under BarcodeTemplates. After the base class has read the
 * template's XML node, it exposes the printer-model tag found in the inherited Tags collection.
 */
using System.Linq;
using System.Xml;

using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    /// <summary>
    /// 条码模板
    /// </summary>
    public class TemplateTypeBarcode : TemplateTypeBase
    {
        #region class consts

        public const string TYPE_NAME = "TemplateBarcode";
        public const string FILE_TYPE = "BarcodeTemplates"; 

        #endregion

        #region public override string FileType

        public override string FileType
        {
            get { return FILE_TYPE; }
        } 
        #endregion

        #region public TemplateTagPrinterModel PrinterModelTag { get; private set; }

        public TemplateTagPrinterModel PrinterModelTag { get; private set; }

        #endregion

        #region public override void  InitializeFromXmlNode(XmlNode xmlNode)

        public override void  InitializeFromXmlNode(XmlNode xmlNode)
        {
            if (xmlNode == null) return;
            // The lookup runs after the base call. A null node returns early and leaves
            // PrinterModelTag unchanged, and Tags without a printer-model entry give null.
            base.InitializeFromXmlNode(xmlNode);

            //PrinterModel
            PrinterModelTag = Tags.FirstOrDefault(t => t is TemplateTagPrinterModel) as TemplateTagPrinterModel;
        } 
        #endregion

    }
}
