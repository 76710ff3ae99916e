/*
 * Tells Entity Framework 6, through its fluent configuration API, how the CalibrationData entity
 * is stored: its key, which properties must not be null, the maximum length of its string
 * properties, and the table and column each property maps to. The class keeps no state and does
 * all its work in the constructor, which runs once the map is registered with a model builder.
 * Each Property call adds to a single configuration for that property. Splitting a property's
 * settings between the facet block and the column block therefore gives the same result as one
 * chained call.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    /// <summary>
    /// The generic argument ties every lambda below to CalibrationData, so renaming or removing a
    /// property on the entity breaks compilation here rather than at run time.
    /// </summary>
    public class CalibrationDataMap:EntityTypeConfiguration<CalibrationData>
    {
        /// <summary>
        /// DataID is the single-column key, limited to 50 characters. By convention EF only
        /// generates values for integer keys, so a new row needs its DataID set by the caller
        /// before it is added.
        /// </summary>
        public CalibrationDataMap()
        {
            // Primary Key
            this.HasKey(t => t.DataID);

            // Properties
            this.Property(t => t.DataID)
                .IsRequired()
                .HasMaxLength(50);

            // HasMaxLength only exists for string and binary properties, so each property limited
            // in this block is one of those. DataNumber has no IsRequired and may be null.
            this.Property(t => t.DataNumber)
                .HasMaxLength(100);

            // Besides the key, UUTConfigurationID is the only property this block marks as
            // required, so it maps to a non-nullable column. Every other property here stays
            // nullable.
            this.Property(t => t.UUTConfigurationID)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.SubScriptionSolutionID)
                .HasMaxLength(50);

            this.Property(t => t.TestSolutionID)
                .HasMaxLength(50);

            // Operator is capped at 50 characters, half the limit given below to Verifier, Auditor
            // and Approver.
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

            // TestBatchNo and ScheduleID share the 50-character limit used by the other ID
            // properties, such as TestSolutionID and CalTaskID. Descriptive fields like names and
            // numbers get 100.
            this.Property(t => t.TestBatchNo)
                .HasMaxLength(50);

            this.Property(t => t.ScheduleID)
                .HasMaxLength(50);

            this.Property(t => t.CertNo)
                .HasMaxLength(100);

            // CalFee gets a length limit, so it is a string or binary value of up to 100 here, not
            // a numeric column.
            this.Property(t => t.CalFee)
                .HasMaxLength(100);

            this.Property(t => t.CalTaskID)
                .HasMaxLength(50);

            this.Property(t => t.Approver)
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("CalibrationData");
            // Every column name in this block matches its property name, which is also EF's
            // default. If a property is renamed, its string here keeps it bound to the old column
            // name.
            this.Property(t => t.DataID).HasColumnName("DataID");
            this.Property(t => t.DataNumber).HasColumnName("DataNumber");
            // UUTClassID, UUTTypeID and UUTSubTypeID get no facets above. Their column type and
            // nullability follow EF's conventions for their CLR types.
            this.Property(t => t.UUTClassID).HasColumnName("UUTClassID");
            this.Property(t => t.UUTTypeID).HasColumnName("UUTTypeID");
            this.Property(t => t.UUTSubTypeID).HasColumnName("UUTSubTypeID");
            this.Property(t => t.UUTConfigurationID).HasColumnName("UUTConfigurationID");
            this.Property(t => t.SubScriptionSolutionID).HasColumnName("SubScriptionSolutionID");
            this.Property(t => t.TestSolutionID).HasColumnName("TestSolutionID");
            // DataSource through AsLeftResult also have no length set. If they are strings, EF
            // treats them as unbounded, which is nvarchar(max) on SQL Server.
            this.Property(t => t.DataSource).HasColumnName("DataSource");
            this.Property(t => t.TestResult).HasColumnName("TestResult");
            this.Property(t => t.UUTInfo).HasColumnName("UUTInfo");
            this.Property(t => t.CalInfo).HasColumnName("CalInfo");
            this.Property(t => t.AsFoundData).HasColumnName("AsFoundData");
            this.Property(t => t.AsLeftData).HasColumnName("AsLeftData");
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
            // IsDelete was already mapped to this column above. Calling Property again only
            // updates that same property configuration.
            this.Property(t => t.IsDelete).HasColumnName("IsDelete");
            this.Property(t => t.JJGCalibrationMode).HasColumnName("JJGCalibrationMode");
            this.Property(t => t.ReserveNoOne).HasColumnName("ReserveNoOne");
            this.Property(t => t.ReserveNoTwo).HasColumnName("ReserveNoTwo");
            this.Property(t => t.TestBatchNo).HasColumnName("TestBatchNo");
            this.Property(t => t.ScheduleID).HasColumnName("ScheduleID");
            this.Property(t => t.IsCertificateData).HasColumnName("IsCertificateData");
            this.Property(t => t.CertGenerated).HasColumnName("CertGenerated");
            this.Property(t => t.AuditStatus).HasColumnName("AuditStatus");
            this.Property(t => t.UploadStatus).HasColumnName("UploadStatus");
            this.Property(t => t.UploadDate).HasColumnName("UploadDate");
            this.Property(t => t.RecordBackupPath).HasColumnName("RecordBackupPath");
            this.Property(t => t.BusinessTypeID).HasColumnName("BusinessTypeID");
            this.Property(t => t.CertNo).HasColumnName("CertNo");
            this.Property(t => t.BriefReport).HasColumnName("BriefReport");
            this.Property(t => t.CertDataXml).HasColumnName("CertDataXml");
            this.Property(t => t.CertDataSyncStatus).HasColumnName("CertDataSyncStatus");
            this.Property(t => t.CalFee).HasColumnName("CalFee");
            this.Property(t => t.CalTaskID).HasColumnName("CalTaskID");
            this.Property(t => t.Approver).HasColumnName("Approver");
            this.Property(t => t.ApprovalDate).HasColumnName("ApprovalDate");
            this.Property(t => t.ApprovalStatus).HasColumnName("ApprovalStatus");
            // UUTOutputRange through LabelPrinted have no facets configured above, so only their
            // column names are set.
            this.Property(t => t.UUTOutputRange).HasColumnName("UUTOutputRange");
            this.Property(t => t.UUTServiceConditionID).HasColumnName("UUTServiceConditionID");
            this.Property(t => t.UUTInstallMode).HasColumnName("UUTInstallMode");
            this.Property(t => t.UUTInstallLocation).HasColumnName("UUTInstallLocation");
            this.Property(t => t.UUTConnectionType).HasColumnName("UUTConnectionType");
            this.Property(t => t.UUTOtherInformation).HasColumnName("UUTOtherInformation");
            this.Property(t => t.DataPrinted).HasColumnName("DataPrinted");
            this.Property(t => t.CertPrinted).HasColumnName("CertPrinted");
            this.Property(t => t.LabelPrinted).HasColumnName("LabelPrinted");
        }
    }
}
