/*
 * Maps the MapAppClientInfo entity onto the map_app_client_info table for Entity Framework. ID is
 * the key, and every listed property is bound to a column of the same name. No lengths or required
 * flags are set here, so those follow Entity Framework conventions or attributes on the entity.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel.Mapping
{
    public class MapAppInfoMap : EntityTypeConfiguration<MapAppClientInfo>
    {
        public MapAppInfoMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Table & Column Mappings
            this.ToTable("map_app_client_info");
            // Column names match property names one for one, so renaming a database column means
            // changing only its string here, not the entity.
            this.Property(t => t.ID).HasColumnName("ID");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.ProductKey).HasColumnName("ProductKey");
            this.Property(t => t.Platform).HasColumnName("Platform");
            this.Property(t => t.Manufacturer).HasColumnName("Manufacturer");
            this.Property(t => t.Model).HasColumnName("Model");
            this.Property(t => t.AppVersion).HasColumnName("AppVersion");
            this.Property(t => t.SystemVersion).HasColumnName("SystemVersion");
            this.Property(t => t.State).HasColumnName("State");
            this.Property(t => t.LastOnlineDate).HasColumnName("LastOnlineDate");
            this.Property(t => t.DeviceId).HasColumnName("DeviceId");
            this.Property(t => t.DeviceSN).HasColumnName("DeviceSN");
            this.Property(t => t.CreateDate).HasColumnName("CreateDate");
            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
            this.Property(t => t.Operator).HasColumnName("Operator");
            this.Property(t => t.Remark).HasColumnName("Remark");
        }
    }
}
