/*
 * Models a certificate cover template filed under CertificateCoverTemplates. After XML
 * initialization it exposes the calibration and business tags found in its inherited Tags.
 * CombineCoverFileName builds one file name from a body file and a cover file.
 */
using System.Linq;
using System.Xml;
using System.IO;

using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    /// <summary>
    /// 证书模板：证书Cover
    /// </summary>
    public class TemplateTypeCertificateCover : TemplateTypeBase
    {
        #region class consts

        public const string TYPE_NAME = "TemplateCertificateCover";
        public const string FILE_TYPE = "CertificateCoverTemplates"; 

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

        public override void  InitializeFromXmlNode(XmlNode xmlNode)
        {
            if (xmlNode == null) return;
            base.InitializeFromXmlNode(xmlNode);

            // The first tag of each type is used, or null if there is none. A null node leaves
            // both properties untouched.
            CalibrationTag = Tags.FirstOrDefault(t => t is TemplateTagCalibration) as TemplateTagCalibration;
            BusinessTag = Tags.FirstOrDefault(t => t is TemplateTagBusiness) as TemplateTagBusiness;
        } 
        #endregion

        public static string CombineCoverFileName(string bodyFullFileName, string coverFullFileName)
        {
            string bodyFileName = null;
            string bodyExt = null;
            bodyFileName = System.IO.Path.GetFileNameWithoutExtension(bodyFullFileName);
            if(System.IO.Path.HasExtension(bodyFullFileName))
                bodyExt = System.IO.Path.GetExtension(bodyFullFileName);

            string coverFileName = null;
            string coverExt = null;
            coverFileName = System.IO.Path.GetFileNameWithoutExtension(coverFullFileName);
            if (System.IO.Path.HasExtension(coverFullFileName))
                coverExt = System.IO.Path.GetExtension(coverFullFileName);

            // Directories are dropped and only the body's extension is kept, so "C:\out\Body.xlsx"
            // with "D:\Cover.docx" gives "Body(Cover).xlsx". A body name without an extension
            // leaves bodyExt null, which string.Format prints as empty, giving "Body(Cover)".
            var result = string.Format("{0}({1}){2}", bodyFileName, coverFileName, bodyExt);

            return result;
        }
    }
}
