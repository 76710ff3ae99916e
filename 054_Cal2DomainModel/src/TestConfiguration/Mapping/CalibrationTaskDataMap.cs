/*
 * Configures how Entity Framework maps CalibrationTaskData objects to the CalibrationTaskData
 * table. One constructor sets the key, the required flags, the string length limits and the column
 * names. EF applies these rules when this configuration is added to a model builder, so a change
 * here alters the model that both queries and saves use.
 */
namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    public class CalibrationTaskDataMap : EntityTypeConfiguration<CalibrationTaskData>
    {
        /// <summary>
        /// Each Property call on the same member adds to that member's configuration, so the length
        /// rules and the column names below combine into one column description.
        /// </summary>
        public CalibrationTaskDataMap()
        {
            // Primary Key
            this.HasKey(t => t.TaskID);

            // Properties
            this.Property(t => t.TaskID)
                .IsRequired()
                .HasMaxLength(50);

            // TaskName is the only required string besides the key, and it allows up to 200
            // characters against 50 for the ID columns.
            this.Property(t => t.TaskName)
                .IsRequired()
                .HasMaxLength(200);

            this.Property(t => t.UUTConfigurationID)
                .HasMaxLength(50);

            this.Property(t => t.Verifier)
                .HasMaxLength(100);

            this.Property(t => t.CreateUser)
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("CalibrationTaskData");
            // Each column name here matches its property name, but it is a string constant, so
            // renaming a property without editing its string keeps the old column.
            this.Property(t => t.TaskID).HasColumnName("TaskID");
            this.Property(t => t.TaskName).HasColumnName("TaskName");
            // UUTClassID, UUTTypeID and the date, status, count and data properties have no rule
            // above, so EF conventions for their CLR types decide their nullability and size.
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
            this.Property(t => t.TaskData).HasColumnName("TaskData");
        }
    }
}
