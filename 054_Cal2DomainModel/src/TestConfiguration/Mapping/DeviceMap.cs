using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps ConfigurableDevice (the context's SystemDevices) to the Device table, keyed by ID; the other columns are
    /// named as the properties (members marked NotMapped stay out).
    /// </summary>
    public class DeviceMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.ConfigurableDevice>
    {
        public DeviceMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("Device");
        }
    }
}
