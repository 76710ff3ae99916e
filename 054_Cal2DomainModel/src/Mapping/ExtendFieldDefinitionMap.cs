using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps ExtendFieldDefinition to the ExtendFieldDefinition table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class ExtendFieldDefinitionMap : EntityTypeConfiguration<Cal2.DomainModel.ExtendFieldDefinition>
    {
        public ExtendFieldDefinitionMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("ExtendFieldDefinition");
        }
    }
}
