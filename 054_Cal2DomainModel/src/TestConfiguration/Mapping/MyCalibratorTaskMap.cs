using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps MyCalibratorTask to the MyCalibratorTask table, keyed by NewUserID + UUTID + ScheduleID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class MyCalibratorTaskMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.MyCalibratorTask>
    {
        public MyCalibratorTaskMap()
        {
            // Primary Key
            this.HasKey(t => new { t.NewUserID, t.UUTID, t.ScheduleID });

            // Table & Column Mappings
            this.ToTable("MyCalibratorTask");
        }
    }
}
