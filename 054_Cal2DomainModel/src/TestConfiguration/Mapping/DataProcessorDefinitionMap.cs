using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps DataProcessorDefinition to the DataProcessorDefinition table, keyed by ProgramID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class DataProcessorDefinitionMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.DataProcessorDefinition>
    {
        public DataProcessorDefinitionMap()
        {
            // Primary Key
            this.HasKey(t => t.ProgramID);

            // Table & Column Mappings
            this.ToTable("DataProcessorDefinition");
        }
    }
}
