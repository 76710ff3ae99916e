using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps Customer to the Customer table, keyed by NewCustomerID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class CustomerMap : EntityTypeConfiguration<Cal2.DomainModel.Customer>
    {
        public CustomerMap()
        {
            // Primary Key
            this.HasKey(t => t.NewCustomerID);

            // Table & Column Mappings
            this.ToTable("Customer");
        }
    }
}
