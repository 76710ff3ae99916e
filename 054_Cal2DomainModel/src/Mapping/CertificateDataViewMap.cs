/*
 * Describes to Entity Framework 6 how the CertificateDataView entity maps onto the database object
 * of the same name. It sets which combination of columns identifies a row, which string properties
 * are required and how long they may be, and which column each property reads from. All of it runs
 * once, in the constructor. It takes effect only when an instance is added to the model builder's
 * configurations while the context builds its model, so edits here apply from the next model build
 * onward.
 */
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Conventions;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Deriving from EntityTypeConfiguration binds every fluent call below to CertificateDataView.
    /// The class holds no state of its own, so its whole effect is the set of rules recorded on
    /// construction.
    /// </summary>
    public class CertificateDataViewMap : EntityTypeConfiguration<CertificateDataView>
    {
        /// <summary>
        /// EF uses the ten HasKey values together as the entity's identity. Two rows that agree on
        /// all ten are materialized as the same tracked object within one context, and a tracked
        /// entity may not have any of these values modified. The order inside the anonymous type is
        /// the key order, so DbSet.Find must receive the ten values in that same order, from DataID
        /// first to UUTConfigurationName last.
        /// </summary>
        public CertificateDataViewMap()
        {
            // Primary Key
            this.HasKey(t => new { t.DataID, t.UUTClassID, t.UUTTypeID, t.UUTConfigurationID, t.IsCertificateData, t.CertID, t.CertNo, t.BusinessTypeID, t.BuildDate, t.UUTConfigurationName });

            // Properties
            this.Property(t => t.DataID)
                .IsRequired()
                .HasMaxLength(50);

            // From here on, most calls set only a length limit, for example 100 for DataNumber.
            // The limit is a facet of the model and does not trim values read from the view.
            this.Property(t => t.DataNumber)
                .HasMaxLength(100);

            // Only DataID and UUTConfigurationID are marked required explicitly. The other key
            // members, such as CertID and CertNo, are still non-nullable in the model because EF
            // treats every key property as required.
            this.Property(t => t.UUTConfigurationID)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.SubScriptionSolutionID)
                .HasMaxLength(50);

            this.Property(t => t.TestSolutionID)
                .HasMaxLength(50);

            this.Property(t => t.Operator)
                .HasMaxLength(50);

            this.Property(t => t.UUTID)
                .HasMaxLength(50);

            this.Property(t => t.UUTFactoryNo)
                .HasMaxLength(100);

            this.Property(t => t.UUTSampleNo)
                .HasMaxLength(100);

            this.Property(t => t.UUTCustomNo)
                .HasMaxLength(100);

            this.Property(t => t.DUTNo)
                .HasMaxLength(100);

            this.Property(t => t.UUTName)
                .HasMaxLength(100);

            this.Property(t => t.UUTModel)
                .HasMaxLength(100);

            this.Property(t => t.UUTManufacturer)
                .HasMaxLength(100);

            this.Property(t => t.OrderNo)
                .HasMaxLength(100);

            this.Property(t => t.Customer)
                .HasMaxLength(100);

            this.Property(t => t.Verifier)
                .HasMaxLength(100);

            this.Property(t => t.Auditor)
                .HasMaxLength(100);

            this.Property(t => t.UUTRange)
                .HasMaxLength(100);

            this.Property(t => t.UUTResolution)
                .HasMaxLength(100);

            this.Property(t => t.ReserveNoOne)
                .HasMaxLength(100);

            this.Property(t => t.ReserveNoTwo)
                .HasMaxLength(100);

            this.Property(t => t.TestBatchNo)
                .HasMaxLength(50);

            this.Property(t => t.ScheduleID)
                .HasMaxLength(50);

            this.Property(t => t.CertID)
                .HasMaxLength(50);

            this.Property(t => t.DataID)
                .HasMaxLength(50);

            this.Property(t => t.SourceDataID)
                .HasMaxLength(50);

            this.Property(t => t.CertNo)
                .HasMaxLength(100);

            this.Property(t => t.BuildOperator)
                .HasMaxLength(50);

            this.Property(t => t.UUTConfigurationResxName)
                .HasMaxLength(100);

            this.Property(t => t.CalFee)
                .HasMaxLength(100);

            this.Property(t => t.Approver)
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("CertificateDataView");
            // Every column name below equals its property name, which is what EF's convention
            // would choose anyway. Stating it explicitly pins the binding, so renaming a C#
            // property keeps it reading the same column, while renaming a column in the view means
            // changing the string here.
            this.Property(t => t.DataID).HasColumnName("DataID");
            this.Property(t => t.DataNumber).HasColumnName("DataNumber");
            this.Property(t => t.UUTClassID).HasColumnName("UUTClassID");
            this.Property(t => t.UUTTypeID).HasColumnName("UUTTypeID");
            this.Property(t => t.UUTSubTypeID).HasColumnName("UUTSubTypeID");
            this.Property(t => t.UUTConfigurationID).HasColumnName("UUTConfigurationID");
            this.Property(t => t.SubScriptionSolutionID).HasColumnName("SubScriptionSolutionID");
            this.Property(t => t.TestSolutionID).HasColumnName("TestSolutionID");
            this.Property(t => t.DataSource).HasColumnName("DataSource");
            this.Property(t => t.TestResult).HasColumnName("TestResult");
            this.Property(t => t.AsFoundResult).HasColumnName("AsFoundResult");
            this.Property(t => t.AsLeftResult).HasColumnName("AsLeftResult");
            this.Property(t => t.CreateDate).HasColumnName("CreateDate");
            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
            this.Property(t => t.Operator).HasColumnName("Operator");
            this.Property(t => t.IsDelete).HasColumnName("IsDelete");
            this.Property(t => t.UUTID).HasColumnName("UUTID");
            this.Property(t => t.UUTFactoryNo).HasColumnName("UUTFactoryNo");
            this.Property(t => t.UUTSampleNo).HasColumnName("UUTSampleNo");
            this.Property(t => t.UUTCustomNo).HasColumnName("UUTCustomNo");
            this.Property(t => t.DUTNo).HasColumnName("DUTNo");
            this.Property(t => t.UUTName).HasColumnName("UUTName");
            this.Property(t => t.UUTModel).HasColumnName("UUTModel");
            this.Property(t => t.UUTManufacturer).HasColumnName("UUTManufacturer");
            this.Property(t => t.OrderNo).HasColumnName("OrderNo");
            this.Property(t => t.Customer).HasColumnName("Customer");
            this.Property(t => t.Verifier).HasColumnName("Verifier");
            this.Property(t => t.CalDate).HasColumnName("CalDate");
            this.Property(t => t.DueDate).HasColumnName("DueDate");
            this.Property(t => t.Auditor).HasColumnName("Auditor");
            this.Property(t => t.AuditDate).HasColumnName("AuditDate");
            this.Property(t => t.UUTRange).HasColumnName("UUTRange");
            this.Property(t => t.UUTAccuracy).HasColumnName("UUTAccuracy");
            this.Property(t => t.UUTResolution).HasColumnName("UUTResolution");
            this.Property(t => t.IsDelete).HasColumnName("IsDelete");
            this.Property(t => t.JJGCalibrationMode).HasColumnName("JJGCalibrationMode");
            this.Property(t => t.ReserveNoOne).HasColumnName("ReserveNoOne");
            this.Property(t => t.ReserveNoTwo).HasColumnName("ReserveNoTwo");
            this.Property(t => t.TestBatchNo).HasColumnName("TestBatchNo");
            this.Property(t => t.ScheduleID).HasColumnName("ScheduleID");
            // Key members such as IsCertificateData, CertID, CertNo, BusinessTypeID and BuildDate
            // are mapped among the ordinary columns. Their position in this list has no effect on
            // key order, which comes only from the HasKey expression.
            this.Property(t => t.IsCertificateData).HasColumnName("IsCertificateData");
            this.Property(t => t.SourceDataID).HasColumnName("SourceDataID");
            this.Property(t => t.CertID).HasColumnName("CertID");
            this.Property(t => t.CertNo).HasColumnName("CertNo");
            this.Property(t => t.BusinessTypeID).HasColumnName("BusinessTypeID");
            this.Property(t => t.DataFormatID).HasColumnName("DataFormatID");
            this.Property(t => t.BuildOperator).HasColumnName("BuildOperator");
            this.Property(t => t.CertRemark).HasColumnName("CertRemark");
            this.Property(t => t.CertResult).HasColumnName("CertResult");
            this.Property(t => t.BuildDate).HasColumnName("BuildDate");
            this.Property(t => t.CertUpdateDate).HasColumnName("CertUpdateDate");
            this.Property(t => t.UUTConfigurationName).HasColumnName("UUTConfigurationName");
            // The status, print, tag and path columns from here on receive no length or
            // requiredness settings, so they keep whatever the conventions give their property
            // types.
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
            this.Property(t => t.UUTConfigurationResxName).HasColumnName("UUTConfigurationResxName");
            this.Property(t => t.AuditStatus).HasColumnName("AuditStatus");
            this.Property(t => t.UploadStatus).HasColumnName("UploadStatus");
            this.Property(t => t.UploadDate).HasColumnName("UploadDate");
            this.Property(t => t.CertUploadDate).HasColumnName("CertUploadDate");
            this.Property(t => t.UUTConfigurationIndustryTypeID).HasColumnName("UUTConfigurationIndustryTypeID");
            this.Property(t => t.CalFee).HasColumnName("CalFee");
            // Approver appears in both blocks. Its 100-character limit above and its column name
            // here are separate calls on the same property's configuration, so either can be
            // changed without touching the other.
            this.Property(t => t.Approver).HasColumnName("Approver");
            this.Property(t => t.ApprovalDate).HasColumnName("ApprovalDate");
            this.Property(t => t.ApprovalStatus).HasColumnName("ApprovalStatus");
        }
    }
}
