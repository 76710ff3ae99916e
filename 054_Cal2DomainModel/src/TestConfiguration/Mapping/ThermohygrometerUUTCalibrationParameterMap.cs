using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps ThermohygrometerUUTCalibrationParameter to the ThermohygrometerUUTCalibrationParameter table, keyed by ParameterID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class ThermohygrometerUUTCalibrationParameterMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.ThermohygrometerUUTCalibrationParameter>
    {
        public ThermohygrometerUUTCalibrationParameterMap()
        {
            // Primary Key
            this.HasKey(t => t.ParameterID);

            // Table & Column Mappings
            this.ToTable("ThermohygrometerUUTCalibrationParameter");
        }
    }
}
