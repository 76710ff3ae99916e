/*
 * Maps the SystemDictionary entity onto the SystemDictionary table, where each row pairs a
 * Category with a Value and may carry a UUTTypeID.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel.Mapping
{
    public class SystemDictionaryMap : EntityTypeConfiguration<SystemDictionary>
    {
        public SystemDictionaryMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Properties
            this.Property(t => t.ID)
                .IsRequired()
                .HasMaxLength(32);

            // Entity Framework validation fails on save if ID exceeds 32 characters, Category 50
            // or Value 255, or if any of these three is null. Operator may be null but is capped
            // at 50, while UUTTypeID and the two dates get no rules here.
            this.Property(t => t.Category)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Value)
                .IsRequired()
                .HasMaxLength(255);

            this.Property(t => t.Operator)
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("SystemDictionary");
            this.Property(t => t.ID).HasColumnName("ID");
            this.Property(t => t.Category).HasColumnName("Category");
            this.Property(t => t.UUTTypeID).HasColumnName("UUTTypeID");
            this.Property(t => t.Value).HasColumnName("Value");
            this.Property(t => t.CreateDate).HasColumnName("CreateDate");
            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
            this.Property(t => t.Operator).HasColumnName("Operator");
        }
    }
}
