/*
 * Describes to Entity Framework 6, through the Code First fluent API, how the CalibrationDataView
 * entity maps onto the database object named CalibrationDataView. The constructor declares three
 * things in order: a six-part composite key, length and required facets for string properties, and
 * explicit column names. Calls on the same property, such as DataID, return one shared
 * configuration, so its facets and column name add up rather than replace each other. These rules
 * only take effect once an instance is added to a model builder's configurations before the model
 * is built.
 */
using System.Data.Entity.ModelConfiguration;
using System;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Each rule is recorded on the configuration object when it is constructed; nothing is read
    /// from or sent to the database here.
    /// </summary>
    public class CalibrationDataViewMap : EntityTypeConfiguration<CalibrationDataView>
    {
        #region Constructor
        /// <summary>
        /// The key combines six properties in the order listed, and that order is the order EF
        /// expects key values in, for example in DbSet.Find. Duplicate rows in the source only
        /// collide when all six values match, because no single column identifies a row here.
        /// </summary>
        public CalibrationDataViewMap()
        {
            // Primary Key
            this.HasKey(t => new
            {
                t.DataID,
                t.UUTClassID,
                t.UUTTypeID,
                t.UUTConfigurationID,
                t.IsCertificateData,
                t.UUTConfigurationName
            });

            // Properties
            this.Property(t => t.DataID)
                .IsRequired()
                .HasMaxLength(50);

            // UUTID is not part of the key and has no IsRequired call, so it may be null; only its
            // 50-character length facet is set.
            this.Property(t => t.UUTID)
                .HasMaxLength(50);

            this.Property(t => t.ScheduleID)
                .HasMaxLength(50);

            this.Property(t => t.DataNumber)
                .HasMaxLength(100);

            // DatabaseGeneratedOption.None makes EF send the entity's own UUTClassID on insert
            // instead of expecting the store to produce it.
            this.Property(t => t.UUTClassID)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            // Same rule as UUTClassID: this key part is always taken from the entity, never
            // generated by the database.
            this.Property(t => t.UUTTypeID)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            // IsRequired matters here because this property is part of the key, and a null key
            // part would stop EF from tracking the row.
            this.Property(t => t.UUTConfigurationID)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.SubScriptionSolutionID)
                .HasMaxLength(50);

            this.Property(t => t.TestSolutionID)
                .HasMaxLength(50);

            this.Property(t => t.Operator)
                .HasMaxLength(50);

            // Identifier and descriptive text fields from here on share a 100-character limit,
            // while ID-like fields above and below use 50.
            this.Property(t => t.UUTFactoryNo)
                .HasMaxLength(100);

            this.Property(t => t.UUTSampleNo)
                .HasMaxLength(100);

            this.Property(t => t.UUTCustomNo)
                .HasMaxLength(100);

            this.Property(t => t.DUTNo)
                .HasMaxLength(100);

            this.Property(t => t.ReserveNoOne)
                .HasMaxLength(100);

            this.Property(t => t.ReserveNoTwo)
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

            this.Property(t => t.UUTAccuracy)
                .HasMaxLength(100);

            this.Property(t => t.UUTResolution)
                .HasMaxLength(100);

            this.Property(t => t.UUTConfigurationResxName)
                .HasMaxLength(100);

            this.Property(t => t.TestBatchNo)
                .HasMaxLength(50);

            // UUTConfigurationName is both required and part of the key, with the widest limit in
            // this class at 200 characters.
            this.Property(t => t.UUTConfigurationName)
                .IsRequired()
                .HasMaxLength(200);

            this.Property(t => t.CertNo)
                .HasMaxLength(100);

            // HasMaxLength is only offered for string and binary properties, so CalFee is held as
            // text rather than as a number.
            this.Property(t => t.CalFee)
                .HasMaxLength(100);

            this.Property(t => t.CalTaskID)
                .HasMaxLength(50);

            // This is the last length facet; properties left unconfigured, such as dates and
            // flags, keep EF's conventions.
            this.Property(t => t.Approver)
                .HasMaxLength(100);

            // Table & Column Mappings
            this.ToTable("CalibrationDataView");
            // Every column name below equals its property name, which convention would also
            // produce; stating them keeps the mapping fixed if a property is renamed.
            this.Property(t => t.DataID).HasColumnName("DataID");
            this.Property(t => t.UUTID).HasColumnName("UUTID");
            this.Property(t => t.ScheduleID).HasColumnName("ScheduleID");
            this.Property(t => t.DataNumber).HasColumnName("DataNumber");
            this.Property(t => t.UUTClassID).HasColumnName("UUTClassID");
            this.Property(t => t.UUTTypeID).HasColumnName("UUTTypeID");
            // UUTSubTypeID got no facet above, so only its column name is set and its type and
            // nullability come from the property itself.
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
            this.Property(t => t.CalDate).HasColumnName("CalDate");
            this.Property(t => t.DueDate).HasColumnName("DueDate");
            this.Property(t => t.UUTFactoryNo).HasColumnName("UUTFactoryNo");
            this.Property(t => t.UUTSampleNo).HasColumnName("UUTSampleNo");
            this.Property(t => t.UUTCustomNo).HasColumnName("UUTCustomNo");
            this.Property(t => t.DUTNo).HasColumnName("DUTNo");
            this.Property(t => t.ReserveNoOne).HasColumnName("ReserveNoOne");
            this.Property(t => t.ReserveNoTwo).HasColumnName("ReserveNoTwo");
            this.Property(t => t.UUTName).HasColumnName("UUTName");
            this.Property(t => t.UUTModel).HasColumnName("UUTModel");
            this.Property(t => t.UUTManufacturer).HasColumnName("UUTManufacturer");
            this.Property(t => t.OrderNo).HasColumnName("OrderNo");
            this.Property(t => t.Customer).HasColumnName("Customer");
            this.Property(t => t.Verifier).HasColumnName("Verifier");
            this.Property(t => t.Auditor).HasColumnName("Auditor");
            this.Property(t => t.AuditDate).HasColumnName("AuditDate");
            this.Property(t => t.UUTRange).HasColumnName("UUTRange");
            this.Property(t => t.UUTAccuracy).HasColumnName("UUTAccuracy");
            this.Property(t => t.UUTResolution).HasColumnName("UUTResolution");
            this.Property(t => t.IsDelete).HasColumnName("IsDelete");
            this.Property(t => t.TestBatchNo).HasColumnName("TestBatchNo");
            this.Property(t => t.JJGCalibrationMode).HasColumnName("JJGCalibrationMode");
            // IsCertificateData is one of the six key parts, so a row's identity also depends on
            // this flag.
            this.Property(t => t.IsCertificateData).HasColumnName("IsCertificateData");
            this.Property(t => t.CertGenerated).HasColumnName("CertGenerated");
            this.Property(t => t.UUTConfigurationName).HasColumnName("UUTConfigurationName");
            this.Property(t => t.UUTConfigurationResxName).HasColumnName("UUTConfigurationResxName");
            this.Property(t => t.AuditStatus).HasColumnName("AuditStatus");
            this.Property(t => t.UploadStatus).HasColumnName("UploadStatus");
            this.Property(t => t.UploadDate).HasColumnName("UploadDate");
            this.Property(t => t.UUTConfigurationIndustryTypeID).HasColumnName("UUTConfigurationIndustryTypeID");
            this.Property(t => t.RecordBackupPath).HasColumnName("RecordBackupPath");
            this.Property(t => t.BusinessTypeID).HasColumnName("BusinessTypeID");
            this.Property(t => t.CertNo).HasColumnName("CertNo");
            this.Property(t => t.BriefReport).HasColumnName("BriefReport");
            this.Property(t => t.CalFee).HasColumnName("CalFee");
            this.Property(t => t.CalTaskID).HasColumnName("CalTaskID");
            this.Property(t => t.Approver).HasColumnName("Approver");
            this.Property(t => t.ApprovalDate).HasColumnName("ApprovalDate");
            this.Property(t => t.ApprovalStatus).HasColumnName("ApprovalStatus");
            this.Property(t => t.UUTOutputRange).HasColumnName("UUTOutputRange");
            this.Property(t => t.UUTServiceConditionID).HasColumnName("UUTServiceConditionID");
            this.Property(t => t.UUTInstallMode).HasColumnName("UUTInstallMode");
            this.Property(t => t.UUTInstallLocation).HasColumnName("UUTInstallLocation");
            this.Property(t => t.UUTConnectionType).HasColumnName("UUTConnectionType");
            this.Property(t => t.UUTOtherInformation).HasColumnName("UUTOtherInformation");
            // Version is mapped as a plain column; no concurrency token is configured in this
            // class, so EF does not compare it on updates.
            this.Property(t => t.Version).HasColumnName("Version");
        }
        #endregion
    }
}
