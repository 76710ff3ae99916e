using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps ScriptMethod to the ScriptMethod table, keyed by ID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class ScriptMethodMap : EntityTypeConfiguration<Cal2.DomainModel.ScriptMethod>
    {
        public ScriptMethodMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("ScriptMethod");
        }
    }
}
