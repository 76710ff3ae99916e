using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps UserGroup to the UserGroup table, keyed by NewGroupID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class UserGroupMap : EntityTypeConfiguration<Cal2.DomainModel.UserGroup>
    {
        public UserGroupMap()
        {
            // Primary Key
            this.HasKey(t => t.NewGroupID);

            // Table & Column Mappings
            this.ToTable("UserGroup");
        }
    }
}
