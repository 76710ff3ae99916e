/*
 * Models a brief report template filed under BriefReportTemplates. After the base class has read
 * its XML node, it exposes the first calibration tag found in the inherited Tags.
 */
using System.Linq;
using System.Xml;

using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    /// <summary>
    /// 证书模板：证书简报
    /// </summary>
    public class TemplateTypeCertificateReport : TemplateTypeBase
    {
        #region class consts

        public const string TYPE_NAME = "TemplateCertificateReport";
        public const string FILE_TYPE = "BriefReportTemplates";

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


        #region public override void  InitializeFromXmlNode(XmlNode xmlNode)

        public override void  InitializeFromXmlNode(XmlNode xmlNode)
        {
            if (xmlNode == null) return;
            base.InitializeFromXmlNode(xmlNode);

            // Runs only after the base call and gives null when no calibration tag exists. A null
            // node returns early and leaves CalibrationTag unchanged.
            CalibrationTag = Tags.FirstOrDefault(t => t is TemplateTagCalibration) as TemplateTagCalibration;
        } 
        #endregion

    }
}
