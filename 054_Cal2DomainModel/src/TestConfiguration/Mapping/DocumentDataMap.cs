using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps DocumentData to the DocumentData table, keyed by FileID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class DocumentDataMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.DocumentData>
    {
        public DocumentDataMap()
        {
            // Primary Key
            this.HasKey(t => t.FileID);

            // Table & Column Mappings
            this.ToTable("DocumentData");
        }
    }
}
