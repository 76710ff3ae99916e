/*
 * Plain settings record with no logic: a UUT type ID, its default industry standard ID, and three
 * template-style flags.
 */
using System.Xml.Serialization;

namespace Cal2.DomainModel
{
    public class IndustryStandardSettings
    {
        public int UUTTypeID { get; set; }
        public string DefaultIndustryStandardID { get; set; }
        public bool IsBlankTemplateStyle { get; set; }
        public bool IsCustomizedGeneralTemplate { get; set; }
        public bool IsCustomizedBlankTemplate { get; set; }
    }
}
