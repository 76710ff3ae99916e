/*
 * Holds one show/hide flag per column of a reference list and persists the set as XML. Every flag
 * starts at true. LoadConfig checks that the file exists before deserializing, and SaveAs
 * serializes after creating any missing directory. Neither path throws on failure: loading yields
 * null and saving yields false. GetReferenceColumns exposes the flags as a positional list whose
 * order differs from the declaration order.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Cal2.DomainModel
{
    [Serializable]
    public class ReferenceColumnVisibility
    {
        public ReferenceColumnVisibility()
        {
            // The chained assignment sets all 27 flags to true. XmlSerializer calls this
            // constructor before applying elements, so any flag absent from a saved file stays
            // visible.
            ModelNameVisibility = NameVisibility = ReferenceClassificationVisibility = ReferenceConfigVisibility = FactoryNoVisibility = SampleNoVisibility = CustomNoVisibility =
            CertNoVisibility = ReferenceCategoryVisibility = RangeVisibility = AccuracyVisibility = ResolutionVisibility = UncertaintyVisibility = ExpandedUncertaintyVisibility = SocietyCertNoVisibility = ManufacturerVisibility = 
            TraceabilityInstitutionsVisibility = TraceabilityStandardNameVisibility = STDTraceabilityInstitutionsVisibility = STDTraceabilityStandardNameVisibility = RemarkVisibility = CalDateVisibility = DueDateVisibility = ManufactureDateVisibility = 
            CreateDateVisibility = UpdateDateVisibility = OperatorVisibility = true;
        }
        public bool ModelNameVisibility { get; set; }
        public bool NameVisibility { get; set; }
        public bool ReferenceClassificationVisibility { get; set; }
        public bool ReferenceConfigVisibility { get; set; }
        public bool FactoryNoVisibility { get; set; }
        public bool SampleNoVisibility { get; set; }
        public bool CustomNoVisibility { get; set; }
        public bool CertNoVisibility { get; set; }
        public bool ReferenceCategoryVisibility { get; set; }
        public bool RangeVisibility { get; set; }
        public bool AccuracyVisibility { get; set; }
        public bool ResolutionVisibility { get; set; }
        public bool UncertaintyVisibility { get; set; }
        public bool ExpandedUncertaintyVisibility { get; set; }
        public bool SocietyCertNoVisibility { get; set; }
        public bool ManufacturerVisibility { get; set; }
        public bool TraceabilityInstitutionsVisibility { get; set; }
        public bool TraceabilityStandardNameVisibility { get; set; }
        public bool STDTraceabilityInstitutionsVisibility { get; set; }
        public bool STDTraceabilityStandardNameVisibility { get; set; }
        public bool RemarkVisibility { get; set; }
        public bool CalDateVisibility { get; set; }
        public bool DueDateVisibility { get; set; }
        public bool ManufactureDateVisibility { get; set; }
        public bool CreateDateVisibility { get; set; }
        public bool UpdateDateVisibility { get; set; }
        public bool OperatorVisibility { get; set; }

        public List<bool> GetReferenceColumns()
        {
            // The list is positional and its order is not the declaration order. Index 0 is
            // ReferenceClassificationVisibility, index 1 is ReferenceConfigVisibility and index 2
            // is ModelNameVisibility. A new flag must be placed at the position its column
            // expects.
            return new List<bool>() {this.ReferenceClassificationVisibility ,this.ReferenceConfigVisibility, 
                            this.ModelNameVisibility,this.NameVisibility,this.FactoryNoVisibility,this.SampleNoVisibility,
                            this.CustomNoVisibility,this.CertNoVisibility,this.ReferenceCategoryVisibility,this.RangeVisibility,
                            this.AccuracyVisibility,this.ResolutionVisibility,this.UncertaintyVisibility,this.ExpandedUncertaintyVisibility,
                            this.SocietyCertNoVisibility,this.ManufacturerVisibility,
                            this.TraceabilityInstitutionsVisibility,this.TraceabilityStandardNameVisibility,
                            this.STDTraceabilityInstitutionsVisibility,this.STDTraceabilityStandardNameVisibility, this.RemarkVisibility, 
                            this.CalDateVisibility,this.DueDateVisibility,this.ManufactureDateVisibility,
                            this.CreateDateVisibility,this.UpdateDateVisibility,this.OperatorVisibility};
        }

        /// <summary>
        /// Returns null both when the file is absent and when it cannot be read, so callers cannot
        /// tell those two cases apart.
        /// </summary>
        public static ReferenceColumnVisibility LoadConfig(string file)
        {
            //the config file has not exist.
            FileInfo config = new FileInfo(file);
            // Checking first skips constructing a serializer and opening a stream for a file that
            // is not there.
            if (!config.Exists)
                return null;

            ReferenceColumnVisibility configObject = Deserialize(file);
            return configObject;
        }

        public bool SaveAs(string file)
        {
            // Writes the current flags to the given path and reports success as a bool rather than
            // throwing.
            return Serialize(this, file);
        }

        static bool Serialize(object obj, string strPath)
        {
            if (obj == null)
            {
                return false;
            }
            else
            {
                // GetDirectoryName gives an empty string for a bare file name, meaning the current
                // directory, so no directory is created in that case.
                string fileDirectory = Path.GetDirectoryName(strPath);
                if (!string.IsNullOrEmpty(fileDirectory) && !Directory.Exists(fileDirectory))
                {
                    Directory.CreateDirectory(fileDirectory);
                }

                FileStream stream = null;
                try
                {
                    // FileMode.Create overwrites any existing file from the start.
                    stream = new FileStream(strPath, FileMode.Create);
                    // The serializer is built from the runtime type of obj, not from the declared
                    // parameter type.
                    XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                    xmlSerializer.Serialize(stream, obj);
                }
                catch
                {
                    // Any exception, from opening the file, building the serializer or writing,
                    // becomes false, and the finally block still closes the stream first.
                    return false;
                }
                finally
                {
                    // The stream is null when the FileStream constructor itself threw.
                    if (stream != null)
                        stream.Dispose();
                }

                return true;
            }
        }

        static ReferenceColumnVisibility Deserialize(string path)
        {
            ReferenceColumnVisibility tmpObj;
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ReferenceColumnVisibility));
                // The using block closes the file before the result is returned.
                using (FileStream fileStream = new FileStream(path, FileMode.Open))
                {
                    tmpObj = xmlSerializer.Deserialize(fileStream) as ReferenceColumnVisibility;
                }
            }
            catch
            {
                // A locked file, malformed XML or a root element of another type all end here as
                // null.
                return null;
            }

            return tmpObj;
        }
    }
}
