using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps MyCalibratorCalTask to the MyCalibratorCalTask table, keyed by NewUserID + TaskID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class MyCalibratorCalTaskMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.MyCalibratorCalTask>
    {
        public MyCalibratorCalTaskMap()
        {
            // Primary Key
            this.HasKey(t => new { t.NewUserID, t.TaskID });

            // Table & Column Mappings
            this.ToTable("MyCalibratorCalTask");
        }
    }
}
