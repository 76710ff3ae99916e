using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps UncertaintyConfiguration to the UncertaintyConfiguration table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class UncertaintyConfigurationMap : EntityTypeConfiguration<Cal2.DomainModel.Uncertainty.Configurations.UncertaintyConfiguration>
    {
        public UncertaintyConfigurationMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("UncertaintyConfiguration");
        }
    }
}
