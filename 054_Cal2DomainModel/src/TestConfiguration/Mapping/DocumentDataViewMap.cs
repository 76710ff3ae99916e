using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps DocumentDataView to the DocumentDataView table, keyed by FileID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class DocumentDataViewMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.DocumentDataView>
    {
        public DocumentDataViewMap()
        {
            // Primary Key
            this.HasKey(t => t.FileID);

            // Table & Column Mappings
            this.ToTable("DocumentDataView");
        }
    }
}
