using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps TestProgramDefinition to the TestProgramDefinition table, keyed by ProgramID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class TestProgramDefinitionMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.TestProgramDefinition>
    {
        public TestProgramDefinitionMap()
        {
            // Primary Key
            this.HasKey(t => t.ProgramID);

            // Table & Column Mappings
            this.ToTable("TestProgramDefinition");
        }
    }
}
