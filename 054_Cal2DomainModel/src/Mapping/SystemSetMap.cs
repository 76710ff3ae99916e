using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps SystemSet to the SystemSet table, keyed by NewID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class SystemSetMap : EntityTypeConfiguration<Cal2.DomainModel.SystemSet>
    {
        public SystemSetMap()
        {
            // Primary Key
            this.HasKey(t => t.NewID);

            // Table & Column Mappings
            this.ToTable("SystemSet");
        }
    }
}
