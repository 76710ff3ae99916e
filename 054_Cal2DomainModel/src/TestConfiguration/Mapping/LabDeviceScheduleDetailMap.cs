using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps LabDeviceScheduleDetail to the LabDeviceScheduleDetail table, keyed by ScheduleID + DeviceID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class LabDeviceScheduleDetailMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.LabDeviceScheduleDetail>
    {
        public LabDeviceScheduleDetailMap()
        {
            // Primary Key
            this.HasKey(t => new { t.ScheduleID, t.DeviceID });

            // Table & Column Mappings
            this.ToTable("LabDeviceScheduleDetail");
        }
    }
}
