using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps LabDeviceCalibrationRecord to the LabDeviceCalibrationRecord table, keyed by CalibrationID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class LabDeviceCalibrationRecordMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.LabDeviceCalibrationRecord>
    {
        public LabDeviceCalibrationRecordMap()
        {
            // Primary Key
            this.HasKey(t => t.CalibrationID);

            // Table & Column Mappings
            this.ToTable("LabDeviceCalibrationRecord");
        }
    }
}
