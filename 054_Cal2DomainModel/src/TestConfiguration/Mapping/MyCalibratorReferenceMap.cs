using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps MyCalibratorReference to the MyCalibratorReference table, keyed by NewUserID + LabDeviceID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class MyCalibratorReferenceMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.MyCalibratorReference>
    {
        public MyCalibratorReferenceMap()
        {
            // Primary Key
            this.HasKey(t => new { t.NewUserID, t.LabDeviceID });

            // Table & Column Mappings
            this.ToTable("MyCalibratorReference");
        }
    }
}
