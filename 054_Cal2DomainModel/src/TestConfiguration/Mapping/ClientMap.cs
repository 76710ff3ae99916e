using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps Client to the Client table, keyed by DataID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class ClientMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.Client>
    {
        public ClientMap()
        {
            // Primary Key
            this.HasKey(t => t.DataID);

            // Table & Column Mappings
            this.ToTable("Client");
        }
    }
}
