/*
 * Maps MyCalibratorReferenceView objects to the database object named MyCalibratorReferenceView
 * for Entity Framework. Each row describes a device for one user, with its identification,
 * calibration dates, uncertainty and traceability columns. The constructor sets the composite key
 * first, then the required flags and string limits, and then the table and column names. Only the
 * Logo column differs in name from its property, so that line needs care when renaming.
 */
namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    public class MyCalibratorReferenceViewMap : EntityTypeConfiguration<MyCalibratorReferenceView>
    {
        public MyCalibratorReferenceViewMap()
        {
            // Primary Key
            this.HasKey(t => new { t.DeviceID, t.NewUserID });

            // Properties
            this.Property(t => t.DeviceID)
                .IsRequired()
                .HasMaxLength(50);

            // SystemDeviceID, DeviceNo and DeviceName are all required, so the model marks them
            // non-nullable. DeviceNo and DeviceName allow up to 100 characters, against 50 for the
            // ID columns.
            this.Property(t => t.SystemDeviceID)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.DeviceNo)
                .IsRequired()
                .HasMaxLength(100);

            this.Property(t => t.DeviceName)
                .IsRequired()
                .HasMaxLength(100);

            // NewCategoryID, FactoryNo, Manufacturer and Model are optional strings; only their
            // lengths are capped.
            this.Property(t => t.NewCategoryID)
                .HasMaxLength(50);

            this.Property(t => t.FactoryNo)
                .HasMaxLength(100);

            this.Property(t => t.Manufacturer)
                .HasMaxLength(100);

            this.Property(t => t.Model)
                .HasMaxLength(100);

            // Operator is required and capped at 50 characters, the same limit the task mappings
            // give CreateUser.
            this.Property(t => t.Operator)
                .IsRequired()
                .HasMaxLength(50);

            // The five Reserve columns share a 255-character cap. They are listed out of numeric
            // order, but the order of these calls has no effect on the model.
            this.Property(t => t.Reserve5)
                .HasMaxLength(255);

            this.Property(t => t.Reserve3)
                .HasMaxLength(255);

            this.Property(t => t.Reserve4)
                .HasMaxLength(255);

            this.Property(t => t.Reserve2)
                .HasMaxLength(255);

            this.Property(t => t.Reserve1)
                .HasMaxLength(255);

            // CertNo and ManageCategoryName are optional strings with the same 255-character cap
            // as the Reserve columns.
            this.Property(t => t.CertNo)
                .HasMaxLength(255);

            this.Property(t => t.ManageCategoryName)
                .HasMaxLength(255);

            // AssemblyEntry is required but has no maximum length, so its size follows EF
            // conventions for its type.
            this.Property(t => t.AssemblyEntry)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("MyCalibratorReferenceView");
            this.Property(t => t.DeviceID).HasColumnName("DeviceID");
            this.Property(t => t.SystemDeviceID).HasColumnName("SystemDeviceID");
            this.Property(t => t.DeviceNo).HasColumnName("DeviceNo");
            this.Property(t => t.DeviceName).HasColumnName("DeviceName");
            this.Property(t => t.NewCategoryID).HasColumnName("NewCategoryID");
            this.Property(t => t.FactoryNo).HasColumnName("FactoryNo");
            this.Property(t => t.Manufacturer).HasColumnName("Manufacturer");
            this.Property(t => t.Model).HasColumnName("Model");
            // The LogoOriginalData property reads and writes the column named Logo. This is the
            // one mapping whose column name differs from its property name.
            this.Property(t => t.LogoOriginalData).HasColumnName("Logo");
            // CalIntervalValue, IsDelete, the date fields and the uncertainty, traceability and
            // schedule fields have no rule above, so their nullability and size come from EF
            // conventions for their CLR types.
            this.Property(t => t.CalIntervalValue).HasColumnName("CalIntervalValue");
            this.Property(t => t.CalIntervalDateType).HasColumnName("CalIntervalDateType");
            this.Property(t => t.IsDelete).HasColumnName("IsDelete");
            this.Property(t => t.Operator).HasColumnName("Operator");
            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
            this.Property(t => t.CreateDate).HasColumnName("CreateDate");
            this.Property(t => t.Reserve5).HasColumnName("Reserve5");
            this.Property(t => t.Reserve3).HasColumnName("Reserve3");
            this.Property(t => t.Reserve4).HasColumnName("Reserve4");
            this.Property(t => t.Reserve2).HasColumnName("Reserve2");
            this.Property(t => t.Reserve1).HasColumnName("Reserve1");
            this.Property(t => t.DeviceTypeID).HasColumnName("DeviceTypeID");
            this.Property(t => t.ManageCategoryName).HasColumnName("ManageCategoryName");
            this.Property(t => t.IsCycleCal).HasColumnName("IsCycleCal");
            this.Property(t => t.SortNumber).HasColumnName("SortNumber");
            this.Property(t => t.AssemblyEntry).HasColumnName("AssemblyEntry");
            this.Property(t => t.CertNo).HasColumnName("CertNo");
            this.Property(t => t.CalDate).HasColumnName("CalDate");
            this.Property(t => t.DueDate).HasColumnName("DueDate");
            this.Property(t => t.Uncertainty).HasColumnName("Uncertainty");
            this.Property(t => t.ExtendUncertainty).HasColumnName("ExtendUncertainty");
            this.Property(t => t.TraceabilityInstitution).HasColumnName("TraceabilityInstitution");
            this.Property(t => t.TraceabilityStandard).HasColumnName("TraceabilityStandard");
            this.Property(t => t.STDTraceabilityInstitution).HasColumnName("STDTraceabilityInstitution");
            this.Property(t => t.STDTraceabilityStandard).HasColumnName("STDTraceabilityStandard");
            this.Property(t => t.SocialPubSTDCertNo).HasColumnName("SocialPubSTDCertNo");
            this.Property(t => t.PhotogravureDataPath).HasColumnName("PhotogravureDataPath");
            this.Property(t => t.RecordRemark).HasColumnName("RecordRemark");
            this.Property(t => t.IntoSchedule).HasColumnName("IntoSchedule");
            // NewUserID has no explicit rule, but because it is part of the key, EF treats it as
            // required.
            this.Property(t => t.NewUserID).HasColumnName("NewUserID");
            this.Property(t => t.AddQueueTime).HasColumnName("AddQueueTime");
        }
    }
}
