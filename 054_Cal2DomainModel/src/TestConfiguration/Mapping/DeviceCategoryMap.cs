/*
 * Entity Framework Code First configuration that maps DeviceCategory to the DeviceCategories
 * table, with CategoryID as the key and Key and Name both required and capped at 100 characters.
 */
namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    using System.ComponentModel.DataAnnotations;
    using System.Data.Entity.ModelConfiguration;
    using Cal2.DomainModel.Common;

    public class DeviceCategoryMap : EntityTypeConfiguration<DeviceCategory>
    {
        public DeviceCategoryMap()
        {
            this.HasKey(t => t.CategoryID);

            this.Property(t => t.Key)
                .IsRequired()
                .HasMaxLength(100);

            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(100);

            // Description has no IsRequired, so it may be null, and int.MaxValue lifts the length
            // cap.
            this.Property(t => t.Description)
                .HasMaxLength(int.MaxValue);

            // Every column name here equals its property name, so these calls only make the
            // mapping explicit.
            this.ToTable("DeviceCategories");
            this.Property(t => t.CategoryID).HasColumnName("CategoryID");
            this.Property(t => t.Key).HasColumnName("Key");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.IsEnable).HasColumnName("IsEnable");
            this.Property(t => t.CreateDate).HasColumnName("CreateDate");
            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
        }
    }
}
