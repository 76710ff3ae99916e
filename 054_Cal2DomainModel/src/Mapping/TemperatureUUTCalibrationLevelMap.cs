using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps TemperatureUUTCalibrationLevel to the TemperatureUUTCalibrationLevel table, keyed by LevelID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class TemperatureUUTCalibrationLevelMap : EntityTypeConfiguration<Cal2.DomainModel.Temperatures.TemperatureUUTCalibrationLevel>
    {
        public TemperatureUUTCalibrationLevelMap()
        {
            // Primary Key
            this.HasKey(t => t.LevelID);

            // Table & Column Mappings
            this.ToTable("TemperatureUUTCalibrationLevel");
        }
    }
}
