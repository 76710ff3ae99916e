using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps LabDeviceScheduleDetailDataView to the LabDeviceScheduleDetailDataView table, keyed by ScheduleID + DeviceID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class LabDeviceScheduleDetailDataViewMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.LabDeviceScheduleDetailDataView>
    {
        public LabDeviceScheduleDetailDataViewMap()
        {
            // Primary Key
            this.HasKey(t => new { t.ScheduleID, t.DeviceID });

            // Table & Column Mappings
            this.ToTable("LabDeviceScheduleDetailDataView");
        }
    }
}
