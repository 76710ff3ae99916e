using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps DocumentTag to the DocumentTag table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class DocumentTagMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.DocumentTag>
    {
        public DocumentTagMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("DocumentTag");
        }
    }
}
