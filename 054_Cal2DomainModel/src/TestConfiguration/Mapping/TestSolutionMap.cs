/*
 * Entity Framework Code First configuration that maps TestSolution to the TestSolutions table with
 * ID as the key. It marks the code, name, specification id, operator and three XML configuration
 * properties as required. The only string it leaves optional is Description. Two timestamp
 * properties are stored under column names that differ from their property names.
 */
namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    using System.ComponentModel.DataAnnotations;
    using System.Data.Entity.ModelConfiguration;
    using Cal2.DomainModel.Common;

    public class TestSolutionMap : EntityTypeConfiguration<TestSolution>
    {
        public TestSolutionMap()
        {
            this.HasKey(t => t.ID);

            this.Property(t => t.SolutionCode)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.SolutionName)
                .IsRequired()
                .HasMaxLength(255);

            // TestSepcificationID is a string of at most 50 characters; the misspelling is kept in
            // both the property name and the column name.
            this.Property(t => t.TestSepcificationID)
                .IsRequired()
                .HasMaxLength(50);

            // The three XML configuration columns are required, but int.MaxValue removes any
            // length limit, so whole configuration documents fit in one field.
            this.Property(t => t.SolutionDeviceConfigXML)
                 .IsRequired()
                 .HasMaxLength(int.MaxValue);

            this.Property(t => t.ReferenceConfigXML)
                .IsRequired()
                .HasMaxLength(int.MaxValue);

            this.Property(t => t.UUTConfigXML)
                .IsRequired()
                .HasMaxLength(int.MaxValue);

            this.Property(t => t.Operator)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Description)
                .HasMaxLength(int.MaxValue);

            this.ToTable("TestSolutions");
            this.Property(t => t.ID).HasColumnName("ID");
            this.Property(t => t.SolutionCode).HasColumnName("SolutionCode");
            this.Property(t => t.SolutionName).HasColumnName("SolutionName");
            this.Property(t => t.TestSepcificationID).HasColumnName("TestSepcificationID");
            this.Property(t => t.SolutionDeviceConfigXML).HasColumnName("SolutionDeviceConfigXML");
            this.Property(t => t.ReferenceConfigXML).HasColumnName("ReferenceConfigXML");
            // DataCollectionMethod, IsEnable, IsUserSolution and SolutionVersion get only a column
            // name, so their required-ness and type come from Entity Framework defaults for their
            // CLR types.
            this.Property(t => t.DataCollectionMethod).HasColumnName("DataCollectionMethod");
            this.Property(t => t.UUTConfigXML).HasColumnName("UUTConfigXML");
            // CreateTime and UpdateTime are stored in columns named CreateDate and UpdateDate.
            // Renaming either side breaks the match with existing rows.
            this.Property(t => t.CreateTime).HasColumnName("CreateDate");
            this.Property(t => t.UpdateTime).HasColumnName("UpdateDate");
            this.Property(t => t.Operator).HasColumnName("Operator");
            this.Property(t => t.IsEnable).HasColumnName("IsEnable");
            this.Property(t => t.IsUserSolution).HasColumnName("IsUserSolution");
            this.Property(t => t.SolutionVersion).HasColumnName("SolutionVersion");
            this.Property(t => t.Description).HasColumnName("Description");
        }
    }
}
