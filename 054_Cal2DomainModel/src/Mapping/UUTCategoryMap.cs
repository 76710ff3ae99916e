using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps UUTCategory to the UUTCategory table, keyed by NewCategoryID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class UUTCategoryMap : EntityTypeConfiguration<Cal2.DomainModel.UUTCategory>
    {
        public UUTCategoryMap()
        {
            // Primary Key
            this.HasKey(t => t.NewCategoryID);

            // Table & Column Mappings
            this.ToTable("UUTCategory");
        }
    }
}
