/*
 * Maps UUTSchedule onto the UUTSchedules table, with ScheduleID alone as the key. Only ScheduleNo,
 * Name and CreateUser get length limits (100, 255 and 50 characters). The other properties follow
 * Entity Framework's conventions, and each one is bound to a column with the same name.
 */
using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    public class UUTScheduleMap : EntityTypeConfiguration<UUTSchedule>
    {
        public UUTScheduleMap()
        {
            // 定义主键
            HasKey(t => t.ScheduleID);

            // 属性 
			Property(t => t.ScheduleNo)
				.HasMaxLength(100);

			Property(t => t.Name)
				.HasMaxLength(255);

			Property(t => t.CreateUser)
				.HasMaxLength(50);

			// 映射到关系型数据库表
			ToTable("UUTSchedules");
			// ScheduleID gets only a column name here; because it is the key, Entity Framework's
			// convention makes it non-nullable.
			Property(t => t.ScheduleID).HasColumnName("ScheduleID");
			Property(t => t.ScheduleNo).HasColumnName("ScheduleNo");
			Property(t => t.Name).HasColumnName("Name");
			Property(t => t.ScheduleBeginDate).HasColumnName("ScheduleBeginDate");
			Property(t => t.ScheduleEndDate).HasColumnName("ScheduleEndDate");
			Property(t => t.CreateUser).HasColumnName("CreateUser");
			Property(t => t.CreateDate).HasColumnName("CreateDate");
            Property(t => t.UpdateDate).HasColumnName("UpdateDate");
            Property(t => t.Status).HasColumnName("Status");
			Property(t => t.Summary).HasColumnName("Summary");
            Property(t => t.Remark).HasColumnName("Remark");
            // ExtendFields has no length rule, so by convention a string property becomes an
            // unbounded column.
            Property(t => t.ExtendFields).HasColumnName("ExtendFields");
        }
       
    }
}
