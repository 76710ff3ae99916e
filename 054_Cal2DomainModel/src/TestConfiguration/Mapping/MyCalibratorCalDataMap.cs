/*
 * Maps MyCalibratorCalData to the MyCalibratorCalDatas table with a composite key of NewUserID and
 * DataID, so each row is identified by that pair.
 */
namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class MyCalibratorCalDataMap : EntityTypeConfiguration<MyCalibratorCalData>
    {
        public MyCalibratorCalDataMap()
        {
            // Primary Key
            this.HasKey(t =>new { t.NewUserID, t.DataID });

            // Properties
            this.Property(t => t.DataID)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("MyCalibratorCalDatas");
            // NewUserID is part of the key but has no explicit length limit, unlike DataID.
            // AddQueueTime is mapped by column name only.
            this.Property(t => t.NewUserID).HasColumnName("NewUserID");
            this.Property(t => t.DataID).HasColumnName("DataID");
            this.Property(t => t.AddQueueTime).HasColumnName("AddQueueTime");
        }
    }
}
