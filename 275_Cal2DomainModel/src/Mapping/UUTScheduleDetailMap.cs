/*
 * Maps UUTScheduleDetail onto the UUTScheduleDetails table. The composite key is ScheduleID and
 * UUTID, both required and limited to 50 characters, so each schedule–device pair can occur only
 * once. The other four columns hold that pair's snapshot dates and finish state.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    public class UUTScheduleDetailMap : EntityTypeConfiguration<UUTScheduleDetail>
    {
        public UUTScheduleDetailMap()
        {
            // 定义主键
            HasKey(t => new { t.ScheduleID, t.UUTID });

            // 属性 
            Property(t => t.ScheduleID)
                .IsRequired()
                .HasMaxLength(50);

            Property(t => t.UUTID)
                .IsRequired()
                .HasMaxLength(50);

            // 映射到关系型数据库表
            ToTable("UUTScheduleDetails");
            // Column names equal property names, the same as in the view mapping, which uses these
            // four column names too.
            Property(t => t.ScheduleID).HasColumnName("ScheduleID");
            Property(t => t.UUTID).HasColumnName("UUTID");
            Property(t => t.CalDateSnap).HasColumnName("CalDateSnap");
            Property(t => t.DueDateSnap).HasColumnName("DueDateSnap");
            Property(t => t.CalFinishStatus).HasColumnName("CalFinishStatus");
            Property(t => t.CalFinishDate).HasColumnName("CalFinishDate");
        }
       
    }
}
