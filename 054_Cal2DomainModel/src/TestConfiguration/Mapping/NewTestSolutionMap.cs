using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps NewTestSolution to the NewTestSolution table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class NewTestSolutionMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.NewTestSolution>
    {
        public NewTestSolutionMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("NewTestSolution");
        }
    }
}
