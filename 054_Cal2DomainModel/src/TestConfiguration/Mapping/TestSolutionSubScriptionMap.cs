using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps TestSolutionSubScription to the TestSolutionSubScription table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class TestSolutionSubScriptionMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.TestSolutionSubScription>
    {
        public TestSolutionSubScriptionMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("TestSolutionSubScription");
        }
    }
}
