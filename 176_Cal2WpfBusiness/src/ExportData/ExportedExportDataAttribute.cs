using System;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Names the standard (regulation) a certificate exporter writes: its short and full name,
    /// the template identifier, the family of standards and the code shown on the certificate.
    /// The exporter itself is found by its class name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExportedExportDataAttribute : Attribute
    {
        public string Name { get; set; }

        public string FullName { get; set; }

        /// <summary>
        /// The <see cref="CalibrationTemplates"/> value of the template, as an integer.
        /// </summary>
        public int EnumIdentifyConstants { get; set; }

        public StandardType Type { get; set; }

        public string Code { get; set; }
    }

    /// <summary>
    /// The family of a standard (JJF: metrological technical specification).
    /// </summary>
    public enum StandardType
    {
        JJF
    }

    /// <summary>
    /// Identifiers of the certificate templates that name their exporter by attribute.
    /// </summary>
    public enum CalibrationTemplates
    {
        JJF1626_2017
    }
}
