/*
 * Entity Framework Code First configuration that maps TestSpecification to the TestSpecifications
 * table with ID as the key. Name, SepcificationData and Operator are required. Two properties are
 * stored under different column names.
 */
namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    using System.ComponentModel.DataAnnotations;
    using System.Data.Entity.ModelConfiguration;
    using Cal2.DomainModel.Common;

    public class TestSpecificationMap : EntityTypeConfiguration<TestSpecification>
    {
        public TestSpecificationMap()
        {
            this.HasKey(t => t.ID);

            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(100);

            this.Property(t => t.Description)
                .HasMaxLength(int.MaxValue);

            // ScopeOriginalData is optional and has no length limit. SepcificationData is required
            // but also has no length limit.
            this.Property(t => t.ScopeOriginalData)
                .HasMaxLength(int.MaxValue);

            this.Property(t => t.SepcificationData)
                .IsRequired()
                .HasMaxLength(int.MaxValue);

            this.Property(t => t.Operator)
                .IsRequired()
                .HasMaxLength(50);

            this.ToTable("TestSpecifications");
            this.Property(t => t.ID).HasColumnName("ID");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            // ScopeOriginalData is stored in column UUTTypeScope and SepcificationData in column
            // ProfileData. TestSolutionDataView uses these same column names for its properties.
            this.Property(t => t.ScopeOriginalData).HasColumnName("UUTTypeScope");
            this.Property(t => t.SepcificationData).HasColumnName("ProfileData");
            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
            this.Property(t => t.CreateDate).HasColumnName("CreateDate");
            this.Property(t => t.Operator).HasColumnName("Operator");
            this.Property(t => t.IsEnable).HasColumnName("IsEnable");
        }
    }
}
