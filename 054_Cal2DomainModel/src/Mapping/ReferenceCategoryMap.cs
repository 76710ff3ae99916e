using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps ReferenceCategory to the ReferenceCategory table, keyed by NewCategoryID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class ReferenceCategoryMap : EntityTypeConfiguration<Cal2.DomainModel.ReferenceCategory>
    {
        public ReferenceCategoryMap()
        {
            // Primary Key
            this.HasKey(t => t.NewCategoryID);

            // Table & Column Mappings
            this.ToTable("ReferenceCategory");
        }
    }
}
