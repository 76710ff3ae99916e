using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps TemperatureTaskLogProcessInfo (one process entry of a temperature task log, in the log database) to the
    /// TempTaskProcessInfo table, keyed by ID; the other columns are named as the properties (members marked
    /// NotMapped stay out).
    /// </summary>
    public class TempTaskProcessInfoMap : EntityTypeConfiguration<Cal2.DomainModel.Calibration.TCalTaskLog.TemperatureTaskLogProcessInfo>
    {
        public TempTaskProcessInfoMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("TempTaskProcessInfo");
        }
    }
}
