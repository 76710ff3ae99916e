using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps DocumentDataTagRelation to the DocumentDataTagRelation table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class DocumentDataTagRelationMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.DocumentDataTagRelation>
    {
        public DocumentDataTagRelationMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("DocumentDataTagRelation");
        }
    }
}
