using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps Attachment to the Attachment table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class AttachmentMap : EntityTypeConfiguration<Cal2.DomainModel.Attachment>
    {
        public AttachmentMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("Attachment");
        }
    }
}
