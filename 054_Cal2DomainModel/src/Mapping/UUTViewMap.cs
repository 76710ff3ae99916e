using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps UUTView to the UUTView table, keyed by UUTID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class UUTViewMap : EntityTypeConfiguration<Cal2.DomainModel.UUTView>
    {
        public UUTViewMap()
        {
            // Primary Key
            this.HasKey(t => t.UUTID);

            // Table & Column Mappings
            this.ToTable("UUTView");
        }
    }
}
