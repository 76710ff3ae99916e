using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps LabDeviceSchedule to the LabDeviceSchedule table, keyed by ScheduleID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class LabDeviceScheduleMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.LabDeviceSchedule>
    {
        public LabDeviceScheduleMap()
        {
            // Primary Key
            this.HasKey(t => t.ScheduleID);

            // Table & Column Mappings
            this.ToTable("LabDeviceSchedule");
        }
    }
}
