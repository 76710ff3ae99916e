using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// Maps SubscribedTestSolutionDataView to the SubscribedTestSolutionDataView table, keyed by SubScriptionID; the other columns are named as the properties
    /// (members marked NotMapped stay out).
    /// </summary>
    public class SubscribedTestSolutionDataViewMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.SubscribedTestSolutionDataView>
    {
        public SubscribedTestSolutionDataViewMap()
        {
            // Primary Key
            this.HasKey(t => t.SubScriptionID);

            // Table & Column Mappings
            this.ToTable("SubscribedTestSolutionDataView");
        }
    }
}
