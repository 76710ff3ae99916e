/*
 * Models a certificate body template filed under CertificateTemplates. Once the base class has
 * read its XML node, it exposes the first calibration tag and the first business tag found in the
 * inherited Tags.
 */
using System.Linq;
using System.Xml;

using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    /// <summary>
    /// 证书模板：证书Body
    /// </summary>
    public class TemplateTypeCertificateBody : TemplateTypeBase
    {
        #region class consts

        public const string TYPE_NAME = "TemplateCertificateBody"; 
        public const string FILE_TYPE = "CertificateTemplates";

        #endregion

        #region public override string FileType

        public override string FileType
        {
            get { return FILE_TYPE; }
        } 
        #endregion

        #region public TemplateTagCalibration CalibrationTag { get; private set; }

        public TemplateTagCalibration CalibrationTag { get; private set; }

        #endregion

        #region public TemplateTagBusiness BusinessTag { get; private set; }

        public TemplateTagBusiness BusinessTag { get; private set; } 
        #endregion

        #region public override void  InitializeFromXmlNode(XmlNode xmlNode)

        public override void InitializeFromXmlNode(XmlNode xmlNode)
        {
            if (xmlNode == null) return;
            base.InitializeFromXmlNode(xmlNode);
            // Each lookup takes the first tag of its type and gives null if none is present. A
            // null node returns before the base call and leaves both properties unchanged.
            CalibrationTag = Tags.FirstOrDefault(t => t is TemplateTagCalibration) as TemplateTagCalibration;
            BusinessTag = Tags.FirstOrDefault(t => t is TemplateTagBusiness) as TemplateTagBusiness;
        } 
        #endregion

    }
}
