/*
 * Maps Environment_TemperatureAndHumidity to the TemperatureAndHumidityData table. The composite
 * key is DeviceID, Time, Temperature and Humidity in that order, which is also the order Find
 * expects. Readings from one device at one time are distinct only if the temperature or humidity
 * values differ.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    public class Environment_TemperatureAndHumidityMap : EntityTypeConfiguration<Environment_TemperatureAndHumidity>
    {
        public Environment_TemperatureAndHumidityMap()
        {
            // Primary Key
            this.HasKey(t => new { t.DeviceID, t.Time, t.Temperature, t.Humidity });

            // Properties
            this.Property(t => t.DeviceID)
                .IsRequired()
                .HasMaxLength(50);

            // The table name differs from the entity class name, so this call is needed to bind
            // the entity to the existing table.
            this.ToTable("TemperatureAndHumidityData");
            this.Property(t => t.DeviceID).HasColumnName("DeviceID");
            this.Property(t => t.Time).HasColumnName("Time");
            this.Property(t => t.Temperature).HasColumnName("Temperature");
            this.Property(t => t.Humidity).HasColumnName("Humidity");
        }
    }
}
