using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps User to the User table, keyed by NewUserID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class UserMap : EntityTypeConfiguration<Cal2.DomainModel.User>
    {
        public UserMap()
        {
            // Primary Key
            this.HasKey(t => t.NewUserID);

            // Table & Column Mappings
            this.ToTable("User");
        }
    }
}
