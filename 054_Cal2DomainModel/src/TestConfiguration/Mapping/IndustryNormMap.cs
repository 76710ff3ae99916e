using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps IndustryNorm to the IndustryNorm table, keyed by NormID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class IndustryNormMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.IndustryNorm>
    {
        public IndustryNormMap()
        {
            // Primary Key
            this.HasKey(t => t.NormID);

            // Table & Column Mappings
            this.ToTable("IndustryNorm");
        }
    }
}
