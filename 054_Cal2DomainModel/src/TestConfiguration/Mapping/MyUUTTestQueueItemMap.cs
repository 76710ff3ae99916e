using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps MyUUTTestQueueItem to the MyUUTTestQueueItem table, keyed by NewUserID + UUTID + ScheduleID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class MyUUTTestQueueItemMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.MyUUTTestQueueItem>
    {
        public MyUUTTestQueueItemMap()
        {
            // Primary Key
            this.HasKey(t => new { t.NewUserID, t.UUTID, t.ScheduleID });

            // Table & Column Mappings
            this.ToTable("MyUUTTestQueueItem");
        }
    }
}
