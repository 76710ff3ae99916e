using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Maps MyCalibratorCalDataView to the MyCalibratorCalDataView table, keyed by DataID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class MyCalibratorCalDataViewMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.MyCalibratorCalDataView>
    {
        public MyCalibratorCalDataViewMap()
        {
            // Primary Key
            this.HasKey(t => t.DataID);

            // Table & Column Mappings
            this.ToTable("MyCalibratorCalDataView");
        }
    }
}
