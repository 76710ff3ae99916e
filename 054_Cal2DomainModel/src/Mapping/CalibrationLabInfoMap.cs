using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps CalibrationLabInfo to the CalibrationLabInfo table, keyed by NewLabID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class CalibrationLabInfoMap : EntityTypeConfiguration<Cal2.DomainModel.CalibrationLabInfo>
    {
        public CalibrationLabInfoMap()
        {
            // Primary Key
            this.HasKey(t => t.NewLabID);

            // Table & Column Mappings
            this.ToTable("CalibrationLabInfo");
        }
    }
}
