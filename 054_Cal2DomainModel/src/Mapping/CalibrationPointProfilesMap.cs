/*
 * Maps the CalibrationPointProfiles entity onto the CalibrationPointProfiles table for Entity
 * Framework Code First. It sets the key, which columns are required, string lengths and explicit
 * column names. The constructor records each rule on the configuration it inherits. The rules take
 * effect once an instance is added to a model builder's configurations, and they shape both the
 * generated schema and the validation run on save.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Mapping
{
    public class CalibrationPointProfilesMap : EntityTypeConfiguration<CalibrationPointProfiles>
    {
        public CalibrationPointProfilesMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Properties
            this.Property(t => t.RangeLow)
                .IsRequired()
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.RangeHigh)
                .IsRequired()
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // RangeUnit is capped at 50 characters, so the column is created with that length and
            // EF validation rejects a longer value when saving.
            this.Property(t => t.RangeUnit)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.PointCount)
                .IsRequired()
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Unlike PointCount, the positive and negative counts are not marked required, so
            // whether they may be null follows their property types rather than this map.
            this.Property(t => t.PositivePointCount)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(t => t.NegativePointCount)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.PointList)
                .IsRequired();

            this.Property(t => t.CreateDate)
                .IsRequired();

            this.Property(t => t.UpdateDate)
                .IsRequired();

            this.Property(t => t.Operator)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.IndustryStandardTypeID)
                .IsRequired()
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.DivisionMethodID)
                .IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Table & Column Mappings
            this.ToTable("CalibrationPointProfiles");
            // Each column name equals its property name, so these calls make the mapping explicit
            // and keep the column name fixed if a property is renamed.
            this.Property(t => t.ID).HasColumnName("ID");
            this.Property(t => t.RangeLow).HasColumnName("RangeLow");
            this.Property(t => t.RangeHigh).HasColumnName("RangeHigh");
            this.Property(t => t.RangeUnit).HasColumnName("RangeUnit");
            this.Property(t => t.PointCount).HasColumnName("PointCount");
            this.Property(t => t.PositivePointCount).HasColumnName("PositivePointCount");
            this.Property(t => t.NegativePointCount).HasColumnName("NegativePointCount");
            this.Property(t => t.PointList).HasColumnName("PointList");
            this.Property(t => t.CreateDate).HasColumnName("CreateDate");
            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
            this.Property(t => t.Operator).HasColumnName("Operator");
            this.Property(t => t.IndustryStandardTypeID).HasColumnName("IndustryStandardTypeID");
            this.Property(t => t.DivisionMethodID).HasColumnName("DivisionMethodID");
            // UUTTypeID and PointData get only a column name here, so their length, requiredness
            // and key generation follow EF conventions for their types.
            this.Property(t => t.UUTTypeID).HasColumnName("UUTTypeID");
            this.Property(t => t.PointData).HasColumnName("PointData");
        }
    }
}
