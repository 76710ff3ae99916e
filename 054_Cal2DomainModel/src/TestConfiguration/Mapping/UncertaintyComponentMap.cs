using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps UncertaintyComponent to the UncertaintyComponent table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class UncertaintyComponentMap : EntityTypeConfiguration<Cal2.DomainModel.Uncertainty.Components.UncertaintyComponent>
    {
        public UncertaintyComponentMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("UncertaintyComponent");
        }
    }
}
