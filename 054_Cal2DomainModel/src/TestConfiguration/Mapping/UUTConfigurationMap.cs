using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps UUTConfiguration to the UUTConfiguration table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class UUTConfigurationMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.UUTConfiguration>
    {
        public UUTConfigurationMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("UUTConfiguration");
        }
    }
}
