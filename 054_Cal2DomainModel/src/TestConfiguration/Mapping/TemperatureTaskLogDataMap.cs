using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps TemperatureTaskLogHeaderData (the header of a temperature task log, in the log database) to the
    /// TemperatureTaskLogData table, keyed by ID; the other columns are named as the properties.
    /// </summary>
    public class TemperatureTaskLogDataMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.TemperatureTaskLogHeaderData>
    {
        public TemperatureTaskLogDataMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("TemperatureTaskLogData");
        }
    }
}
