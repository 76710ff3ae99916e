using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps ServerInfo to the ServerInfo table, keyed by Name; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class ServerInfoMap : EntityTypeConfiguration<Cal2.DomainModel.ServerInfo>
    {
        public ServerInfoMap()
        {
            // Primary Key
            this.HasKey(t => t.Name);

            // Table & Column Mappings
            this.ToTable("ServerInfo");
        }
    }
}
