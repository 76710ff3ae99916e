using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps ModuleAuthority to the ModuleAuthority table, keyed by AuthorityID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class ModuleAuthorityMap : EntityTypeConfiguration<Cal2.DomainModel.ModuleAuthority>
    {
        public ModuleAuthorityMap()
        {
            // Primary Key
            this.HasKey(t => t.AuthorityID);

            // Table & Column Mappings
            this.ToTable("ModuleAuthority");
        }
    }
}
