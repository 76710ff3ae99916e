using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps SerialNumber to the SerialNumber table, keyed by NewSerialNumberID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class SerialNumberMap : EntityTypeConfiguration<Cal2.DomainModel.SerialNumber>
    {
        public SerialNumberMap()
        {
            // Primary Key
            this.HasKey(t => t.NewSerialNumberID);

            // Table & Column Mappings
            this.ToTable("SerialNumber");
        }
    }
}
