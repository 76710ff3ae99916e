using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps SystemLog to the SystemLog table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class SystemLogMap : EntityTypeConfiguration<Cal2.DomainModel.SystemLog>
    {
        public SystemLogMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("SystemLog");
        }
    }
}
