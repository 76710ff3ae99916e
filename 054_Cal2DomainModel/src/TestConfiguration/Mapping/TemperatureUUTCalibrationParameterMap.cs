using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps TemperatureUUTCalibrationParameter to the TemperatureUUTCalibrationParameter table, keyed by ParameterID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class TemperatureUUTCalibrationParameterMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.TemperatureUUTCalibrationParameter>
    {
        public TemperatureUUTCalibrationParameterMap()
        {
            // Primary Key
            this.HasKey(t => t.ParameterID);

            // Table & Column Mappings
            this.ToTable("TemperatureUUTCalibrationParameter");
        }
    }
}
