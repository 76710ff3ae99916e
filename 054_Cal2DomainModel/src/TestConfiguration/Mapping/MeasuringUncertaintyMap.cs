using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps MeasuringUncertainty to the MeasuringUncertainty table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class MeasuringUncertaintyMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.MeasuringUncertainty>
    {
        public MeasuringUncertaintyMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("MeasuringUncertainty");
        }
    }
}
