using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps Reminder to the Reminder table, keyed by NewReminderID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class ReminderMap : EntityTypeConfiguration<Cal2.DomainModel.Reminder>
    {
        public ReminderMap()
        {
            // Primary Key
            this.HasKey(t => t.NewReminderID);

            // Table & Column Mappings
            this.ToTable("Reminder");
        }
    }
}
