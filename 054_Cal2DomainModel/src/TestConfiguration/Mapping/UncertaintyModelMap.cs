using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps UncertaintyModel to the UncertaintyModel table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class UncertaintyModelMap : EntityTypeConfiguration<Cal2.DomainModel.Uncertainty.Models.UncertaintyModel>
    {
        public UncertaintyModelMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("UncertaintyModel");
        }
    }
}
