/*
 * Maps CalibrationTaskDataView objects onto the database object named CalibrationTaskDataView for
 * Entity Framework. It reuses the key, length limits and column names of the CalibrationTaskData
 * mapping and adds three UUT configuration columns. EF needs a key for every entity, so TaskID is
 * declared as one here, and rows sharing a TaskID would be materialized as one tracked object.
 */
namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    public class CalibrationTaskDataViewMap : EntityTypeConfiguration<CalibrationTaskDataView>
    {
        public CalibrationTaskDataViewMap()
        {
            // Primary Key
            this.HasKey(t => t.TaskID);

            // Properties
            this.Property(t => t.TaskID)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.TaskName)
                .IsRequired()
                .HasMaxLength(200);

            this.Property(t => t.UUTConfigurationID)
                .HasMaxLength(50);

            this.Property(t => t.Verifier)
                .HasMaxLength(100);

            this.Property(t => t.CreateUser)
                .HasMaxLength(50);

            // The resource name and display name are optional strings capped at 100 and 200
            // characters; the CalibrationTaskData mapping has no such columns.
            this.Property(t => t.UUTConfigurationResxName)
                .HasMaxLength(100);

            this.Property(t => t.UUTConfigurationName)
                .HasMaxLength(200);

            // Table & Column Mappings
            this.ToTable("CalibrationTaskDataView");
            // The shared task columns keep the same names and limits as in CalibrationTaskDataMap,
            // so a change to one mapping usually needs the same change here.
            this.Property(t => t.TaskID).HasColumnName("TaskID");
            this.Property(t => t.TaskName).HasColumnName("TaskName");
            this.Property(t => t.UUTClassID).HasColumnName("UUTClassID");
            this.Property(t => t.UUTTypeID).HasColumnName("UUTTypeID");
            this.Property(t => t.UUTConfigurationID).HasColumnName("UUTConfigurationID");
            this.Property(t => t.CalDate).HasColumnName("CalDate");
            this.Property(t => t.Verifier).HasColumnName("Verifier");
            this.Property(t => t.CreateDate).HasColumnName("CreateDate");
            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
            this.Property(t => t.CreateUser).HasColumnName("CreateUser");
            this.Property(t => t.TaskStatus).HasColumnName("TaskStatus");
            this.Property(t => t.UUTCount).HasColumnName("UUTCount");
            this.Property(t => t.SetPointInfo).HasColumnName("SetPointInfo");
            // UUTConfigurationIndustryTypeID gets only a column name, so its size and nullability
            // come from EF conventions for its CLR type.
            this.Property(t => t.UUTConfigurationIndustryTypeID).HasColumnName("UUTConfigurationIndustryTypeID");
            this.Property(t => t.UUTConfigurationName).HasColumnName("UUTConfigurationName");
            this.Property(t => t.UUTConfigurationResxName).HasColumnName("UUTConfigurationResxName");
        }
    }
}
