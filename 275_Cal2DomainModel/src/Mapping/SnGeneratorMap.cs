/*
 * Maps the SnGenerator entity onto the SnGenerators table, keyed on ID, with Type, Sn and Count
 * bound to columns of the same name; only Sn carries rules, being required and limited to 50
 * characters.
 */
using System;
using System.Linq;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel.Mapping
{
    public class SnGeneratorMap : EntityTypeConfiguration<SnGenerator>
    {
        public SnGeneratorMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Properties
            this.Property(t => t.Sn)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("SnGenerators");
            this.Property(t => t.ID).HasColumnName("ID");
            this.Property(t => t.Type).HasColumnName("Type");
            this.Property(t => t.Sn).HasColumnName("Sn");
            this.Property(t => t.Count).HasColumnName("Count");
        }
    }
}
