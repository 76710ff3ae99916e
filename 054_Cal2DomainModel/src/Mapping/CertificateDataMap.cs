/*
 * Configures Entity Framework's mapping of CertificateData onto the CertificateData table. It sets
 * a length-limited key, required identifiers with length limits, and an explicit column name for
 * every property. Only four properties get facets beyond a name; the rest rely on conventions for
 * nullability and size.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Mapping
{
    public class CertificateDataMap : EntityTypeConfiguration<CertificateData>
    {
        public CertificateDataMap()
        {
            // Primary Key
            this.HasKey(t => t.CertID);

            // Properties
            this.Property(t => t.CertID)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.DataID)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.CertNo)
                .IsRequired()
                .HasMaxLength(100);
        

            // BuildOperator is limited to 50 but not required, so it may be null, while DataID and
            // CertNo must be set.
            this.Property(t => t.BuildOperator)
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("CertificateData");
            // Each column name repeats its property name, which pins the schema names if a
            // property is later renamed.
            this.Property(t => t.CertID).HasColumnName("CertID");
            this.Property(t => t.DataID).HasColumnName("DataID");
            this.Property(t => t.CertNo).HasColumnName("CertNo");
            // From BusinessTypeID through CertUploadDate, only column names are set, so fields
            // such as CertDataXml and the backup paths get EF's default facets for their types.
            this.Property(t => t.BusinessTypeID).HasColumnName("BusinessTypeID");
            this.Property(t => t.DataFormatID).HasColumnName("DataFormatID");
            this.Property(t => t.BuildOperator).HasColumnName("BuildOperator");
            this.Property(t => t.CertRemark).HasColumnName("CertRemark");
            this.Property(t => t.CertResult).HasColumnName("CertResult");
            this.Property(t => t.BuildDate).HasColumnName("BuildDate");
            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
            this.Property(t => t.SourceDataID).HasColumnName("SourceDataID");
            this.Property(t => t.CertDataSyncStatus).HasColumnName("CertDataSyncStatus");
            this.Property(t => t.CertPrinted).HasColumnName("CertPrinted");
            this.Property(t => t.DataPrinted).HasColumnName("DataPrinted");
            this.Property(t => t.LabelPrinted).HasColumnName("LabelPrinted");
            this.Property(t => t.SysTag1).HasColumnName("SysTag1");
            this.Property(t => t.SysTag2).HasColumnName("SysTag2");
            this.Property(t => t.SysTag3).HasColumnName("SysTag3");
            this.Property(t => t.SysTag4).HasColumnName("SysTag4");
            this.Property(t => t.SysTag5).HasColumnName("SysTag5");
            this.Property(t => t.UserTag1).HasColumnName("UserTag1");
            this.Property(t => t.UserTag2).HasColumnName("UserTag2");
            this.Property(t => t.UserTag3).HasColumnName("UserTag3");
            this.Property(t => t.CertBackupPath).HasColumnName("CertBackupPath");
            this.Property(t => t.RecordBackupPath).HasColumnName("RecordBackupPath");
            this.Property(t => t.CertDataXml).HasColumnName("CertDataXml");
            this.Property(t => t.CertUploadDate).HasColumnName("CertUploadDate");
        }
    }
}
