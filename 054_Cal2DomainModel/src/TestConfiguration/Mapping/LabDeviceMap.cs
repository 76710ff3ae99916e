using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps LabDevice to the LabDevice table, keyed by DeviceID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class LabDeviceMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.LabDevice>
    {
        public LabDeviceMap()
        {
            // Primary Key
            this.HasKey(t => t.DeviceID);

            // Table & Column Mappings
            this.ToTable("LabDevice");
        }
    }
}
