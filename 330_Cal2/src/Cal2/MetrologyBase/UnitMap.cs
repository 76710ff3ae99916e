/*
 * Entity Framework fluent configuration that maps the Unit entity to the "Units" table. It keys
 * the table on NewUnitID, caps string lengths and names every column explicitly. It also links
 * each unit to an optional base unit.
 */
using System;
using System.Data.Entity.ModelConfiguration;
namespace Cal2.MetrologyBase
{
    public class UnitMap : EntityTypeConfiguration<Unit>
    {
        public UnitMap()
        {
			// Primary Key
			this.HasKey(t => t.NewUnitID);

            // Properties
            this.Property(t => t.NewUnitID)
                .IsRequired()
                .HasMaxLength(50);

			// IsRequired makes the column non-nullable, while SubType and AliasName, which have
			// only a length cap, stay optional.
			this.Property(t => t.Type)
				.IsRequired()
				.HasMaxLength(50);

			this.Property(t => t.SubType)
				.HasMaxLength(50);

            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(100);

			this.Property(t => t.AliasName)
				.HasMaxLength(100);

            // HasMaxLength applies to string properties, so Coefficient is stored as text of up to
            // 100 characters.
            this.Property(t => t.Coefficient)
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("Units");
            this.Property(t => t.NewUnitID).HasColumnName("NewUnitID");
            this.Property(t => t.Type).HasColumnName("Type");
            this.Property(t => t.SubType).HasColumnName("SubType");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.AliasName).HasColumnName("AliasName");
            // NewBaseUnitID is the foreign key for the optional BaseUnit relationship configured
            // below. A null value means the unit has no base, and DependencyUnits collects the
            // units that point at a given unit.
            this.Property(t => t.NewBaseUnitID).HasColumnName("NewBaseUnitID");
            this.Property(t => t.Coefficient).HasColumnName("Coefficient");
            this.Property(t => t.IsCustom).HasColumnName("IsCustom");
            this.Property(t => t.IsDelete).HasColumnName("IsDelete");
            this.Property(t => t.SupportConvert).HasColumnName("SupportConvert");
            // UnitID is a plain column, separate from the NewUnitID primary key.
            this.Property(t => t.UnitID).HasColumnName("UnitID");

            // Relationships
            this.HasOptional(t => t.BaseUnit)
                .WithMany(t => t.DependencyUnits)
                .HasForeignKey(d => d.NewBaseUnitID);
        }
    }
}
