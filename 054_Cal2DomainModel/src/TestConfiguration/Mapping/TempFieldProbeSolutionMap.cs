using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps TempFieldProbeSolution to the TempFieldProbeSolution table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class TempFieldProbeSolutionMap : EntityTypeConfiguration<Cal2.DomainModel.TempFieldProbeSolution>
    {
        public TempFieldProbeSolutionMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("TempFieldProbeSolution");
        }
    }
}
