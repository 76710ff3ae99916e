using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps UncertaintyAccessData to the UncertaintyAccessData table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class UncertaintyAccessDataMap : EntityTypeConfiguration<Cal2.DomainModel.Uncertainty.EvaluationDatas.UncertaintyAccessData>
    {
        public UncertaintyAccessDataMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("UncertaintyAccessData");
        }
    }
}
