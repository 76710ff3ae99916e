using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps LabDeviceView to the LabDeviceView table, keyed by DeviceID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class LabDeviceViewMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.LabDeviceView>
    {
        public LabDeviceViewMap()
        {
            // Primary Key
            this.HasKey(t => t.DeviceID);

            // Table & Column Mappings
            this.ToTable("LabDeviceView");
        }
    }
}
