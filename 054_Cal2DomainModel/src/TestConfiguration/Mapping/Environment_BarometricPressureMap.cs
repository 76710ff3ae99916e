/*
 * Maps Environment_BarometricPressure to the BarometricPressureData table. The composite key is
 * DeviceID, Time and BP in that order, which is also the order DbSet.Find expects. Two readings
 * from one device at one time are distinct rows only if BP differs.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    public class Environment_BarometricPressureMap : EntityTypeConfiguration<Environment_BarometricPressure>
    {
        public Environment_BarometricPressureMap()
        {
            // Primary Key
            this.HasKey(t => new { t.DeviceID, t.Time, t.BP});

            // Properties
            this.Property(t => t.DeviceID)
                .IsRequired()
                .HasMaxLength(50);

            this.ToTable("BarometricPressureData");
            this.Property(t => t.DeviceID).HasColumnName("DeviceID");
            this.Property(t => t.Time).HasColumnName("Time");
            this.Property(t => t.BP).HasColumnName("BP");
        }
    }
}
