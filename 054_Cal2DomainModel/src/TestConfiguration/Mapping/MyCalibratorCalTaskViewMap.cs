/*
 * Maps MyCalibratorCalTaskView objects to the database object named MyCalibratorCalTaskView. It
 * repeats the task columns of the CalibrationTaskDataView mapping and adds NewUserID and
 * AddQueueTime. The key combines NewUserID and TaskID, so the same task can appear once for each
 * user without EF treating those rows as one entity.
 */
namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    public class MyCalibratorCalTaskViewMap : EntityTypeConfiguration<MyCalibratorCalTaskView>
    {
        public MyCalibratorCalTaskViewMap()
        {
            // Primary Key
            this.HasKey(t => new { NewUserID=t.NewUserID, TaskID=t.TaskID });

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

            // These two UUT configuration strings and their limits match
            // CalibrationTaskDataViewMap, so rows from both objects fit the same lengths.
            this.Property(t => t.UUTConfigurationResxName)
                .HasMaxLength(100);

            this.Property(t => t.UUTConfigurationName)
                .HasMaxLength(200);

            // Table & Column Mappings
            this.ToTable("MyCalibratorCalTaskView");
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
            this.Property(t => t.UUTConfigurationIndustryTypeID).HasColumnName("UUTConfigurationIndustryTypeID");
            this.Property(t => t.UUTConfigurationName).HasColumnName("UUTConfigurationName");
            this.Property(t => t.UUTConfigurationResxName).HasColumnName("UUTConfigurationResxName");
            // NewUserID and AddQueueTime have no size or required rule, so EF conventions decide
            // their nullability. NewUserID is part of the key, however, so the model still treats
            // it as non-nullable.
            this.Property(t => t.NewUserID).HasColumnName("NewUserID");
            this.Property(t => t.AddQueueTime).HasColumnName("AddQueueTime");
        }
    }
}
