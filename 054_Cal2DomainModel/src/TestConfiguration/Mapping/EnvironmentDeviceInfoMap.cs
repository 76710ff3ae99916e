/*
 * Maps the EnvironmentDeviceInfo entity to the EnvironmentDeviceInfo table with Entity Framework
 * 6's fluent API. It sets DeviceID as the key, marks several properties as non-nullable, limits
 * string lengths and names each column. All configuration happens in the constructor once the map
 * is registered with a model builder.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    public class EnvironmentDeviceInfoMap : EntityTypeConfiguration<EnvironmentDeviceInfo>
    {
        public EnvironmentDeviceInfoMap()
        {
            // Primary Key
            this.HasKey(t => t.DeviceID);

            // Properties
            this.Property(t => t.DeviceType)
                .IsRequired();

            // SerialNumber, Name and Location are required and limited to 50, 100 and 255
            // characters, so they map to non-nullable columns of those lengths.
            this.Property(t => t.SerialNumber)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(100);

            this.Property(t => t.Location)
                .IsRequired()
                .HasMaxLength(255);

            // CollectionInterval and IsEnable are marked required without a length, so the model
            // makes them non-nullable whatever their type.
            this.Property(t => t.CollectionInterval)
                .IsRequired();

            this.Property(t => t.TemperatureUnit)
                .HasMaxLength(50);

            this.Property(t => t.AtmosphereUnit)
                .HasMaxLength(50);

            this.Property(t => t.IsEnable)
                .IsRequired();

            this.Property(t => t.Operator)
                .HasMaxLength(50);

            this.Property(t => t.DeviceOwner)
                .HasMaxLength(255);

            // Table & Column Mappings
            this.ToTable("EnvironmentDeviceInfo");
            // DeviceID gets no facets above, so its CLR type decides whether EF treats it as
            // store-generated: integer keys are by convention, other types are not.
            this.Property(t => t.DeviceID).HasColumnName("DeviceID");
            this.Property(t => t.DeviceType).HasColumnName("DeviceType");
            this.Property(t => t.DeviceModelID).HasColumnName("DeviceModelID");
            this.Property(t => t.SerialNumber).HasColumnName("SerialNumber");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Location).HasColumnName("Location");
            // CommConfigXML and DeviceConfigXML have no length limit, so a string property here
            // maps to an unbounded column.
            this.Property(t => t.CommConfigXML).HasColumnName("CommConfigXML");
            this.Property(t => t.DeviceConfigXML).HasColumnName("DeviceConfigXML");
            this.Property(t => t.CollectionInterval).HasColumnName("CollectionInterval");
            this.Property(t => t.TemperatureUnit).HasColumnName("TemperatureUnit");
            this.Property(t => t.AtmosphereUnit).HasColumnName("AtmosphereUnit");
            this.Property(t => t.IsEnable).HasColumnName("IsEnable");
            this.Property(t => t.Remark).HasColumnName("Remark");
            this.Property(t => t.CreateDate).HasColumnName("CreateDate");
            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
            this.Property(t => t.Operator).HasColumnName("Operator");
            this.Property(t => t.DeviceOwner).HasColumnName("DeviceOwner");
            this.Property(t => t.TestProfile).HasColumnName("TestProfile");
        }

    }
}
