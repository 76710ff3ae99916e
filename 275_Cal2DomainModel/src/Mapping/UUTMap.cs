/*
 * Tells Entity Framework how the UUT entity is stored in the UUT table. The mapping class's
 * constructor sets the primary key, caps the length of text properties, pins each property to a
 * named column, and links the entity to Customer and UUTCategory through optional foreign keys.
 * These settings take effect only once an instance is added to a model builder's configurations.
 * The model built from them is used when Entity Framework writes SQL, checks entities before
 * saving and, under code-first, creates the table.
 */
namespace Cal2.DomainModel.Mapping
{
    /// <summary>
    /// Inherits the fluent configuration API for UUT. Each call in the constructor adds to one
    /// shared configuration object, so settings made for the same property in separate statements
    /// combine rather than replace each other.
    /// </summary>
    public class UUTMap : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<UUT>
    {

        /// <summary>
        /// All configuration happens here, in one pass. UUTID is declared as the key explicitly, so
        /// the model does not depend on key-naming conventions.
        /// </summary>
        public UUTMap()
        {
            // Primary Key
            this.HasKey(t => t.UUTID);

            // Properties
            this.Property(t => t.Name).HasMaxLength(255);
            // HasMaxLength compiles only for string or binary properties, so every property listed
            // in this block is text or bytes, CalFee and TMPLevelID included. When saving, Entity
            // Framework checks these limits: a 101-character FactoryNo fails validation before any
            // SQL runs. Under code-first, the limit also sets the column size. Text properties not
            // listed here keep the framework's default unbounded length.
            this.Property(t => t.FactoryNo).HasMaxLength(100);
            this.Property(t => t.SampleNo).HasMaxLength(100);
            this.Property(t => t.InputSignalUnit).HasMaxLength(100);
            this.Property(t => t.InputSignalUnit2).HasMaxLength(100);
            this.Property(t => t.OutputSignalUnit).HasMaxLength(100);
            this.Property(t => t.ToleranceUnit).HasMaxLength(100);
            this.Property(t => t.ToleranceUnit2).HasMaxLength(100);
            this.Property(t => t.ConsignationNo).HasMaxLength(100);
            this.Property(t => t.DUTNo).HasMaxLength(100);
            // Operator is capped at 50 rather than the 100 used for most other codes.
            this.Property(t => t.Operator).HasMaxLength(50);
            this.Property(t => t.ReserveNoOne).HasMaxLength(100);
            this.Property(t => t.ReserveNoTwo).HasMaxLength(100);
            this.Property(t => t.ManufacturerName).HasMaxLength(255);
            this.Property(t => t.InputSignalString).HasMaxLength(255);
            this.Property(t => t.InputSignalString2).HasMaxLength(255);
            this.Property(t => t.OutputSignalString).HasMaxLength(255);
            // NewCustomerID and NewCategoryID are also the foreign keys configured at the end. The
            // 50-character cap therefore also caps the key values of the Customer and UUTCategory
            // rows they can reference.
            this.Property(t => t.NewCustomerID).HasMaxLength(50);
            this.Property(t => t.NewCategoryID).HasMaxLength(50);
            this.Property(t => t.CalFee).HasMaxLength(100);
            this.Property(t => t.TMPLevelID).HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("UUT");
            // Every column name here matches its property name. The string, not the property,
            // fixes the column, so a property can be renamed in C# without touching the database
            // as long as its string stays the same. Likewise, a column string must be spelled
            // exactly as in the table, including names such as TransferFuncation.
            this.Property(t => t.UUTID).HasColumnName("UUTID");
            this.Property(t => t.UUTClassID).HasColumnName("UUTClassID");
            this.Property(t => t.UUTTypeID).HasColumnName("UUTTypeID");
            this.Property(t => t.UUTSubTypeID).HasColumnName("UUTSubTypeID");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.FactoryNo).HasColumnName("FactoryNo");
            this.Property(t => t.SampleNo).HasColumnName("SampleNo");
            this.Property(t => t.ConsignationNo).HasColumnName("ConsignationNo");
            this.Property(t => t.DUTNo).HasColumnName("DUTNo");
            this.Property(t => t.ReserveNoOne).HasColumnName("ReserveNoOne");
            this.Property(t => t.ReserveNoTwo).HasColumnName("ReserveNoTwo");
            this.Property(t => t.ManufacturerName).HasColumnName("ManufacturerName");
            // ManufactureDate, CalDate, DueDate and the other date-like columns get no extra
            // settings, so their SQL types follow the property types.
            this.Property(t => t.ManufactureDate).HasColumnName("ManufactureDate");
            this.Property(t => t.Model).HasColumnName("Model");
            this.Property(t => t.ModelSummary).HasColumnName("ModelSummary");
            this.Property(t => t.WorkMedium).HasColumnName("WorkMedium");
            this.Property(t => t.InstallLocation).HasColumnName("InstallLocation");
            this.Property(t => t.InstallMode).HasColumnName("InstallMode");
            this.Property(t => t.Uncertainty).HasColumnName("Uncertainty");
            this.Property(t => t.IsCycleCal).HasColumnName("IsCycleCal");
            this.Property(t => t.CalInterval).HasColumnName("CalInterval");
            this.Property(t => t.CalIntervalDateType).HasColumnName("CalIntervalDateType");
            this.Property(t => t.CalDate).HasColumnName("CalDate");
            this.Property(t => t.DueDate).HasColumnName("DueDate");
            this.Property(t => t.Remark).HasColumnName("Remark");
            this.Property(t => t.InputSignalTypeID).HasColumnName("InputSignalTypeID");
            // LRV and URV are mapped as plain columns with no range rule. Nothing in this mapping
            // forces the lower value to stay below the upper one.
            this.Property(t => t.InputSignalLRV).HasColumnName("InputSignalLRV");
            this.Property(t => t.InputSignalURV).HasColumnName("InputSignalURV");
            this.Property(t => t.InputSignalUnit).HasColumnName("InputSignalUnit");
            this.Property(t => t.InputSignalString).HasColumnName("InputSignalString");
            this.Property(t => t.OutputSignalTypeID).HasColumnName("OutputSignalTypeID");
            this.Property(t => t.OutputSignalLRV).HasColumnName("OutputSignalLRV");
            this.Property(t => t.OutputSignalURV).HasColumnName("OutputSignalURV");
            this.Property(t => t.OutputSignalUnit).HasColumnName("OutputSignalUnit");
            this.Property(t => t.OutputSignalString).HasColumnName("OutputSignalString");
            this.Property(t => t.ToleranceType).HasColumnName("ToleranceType");
            this.Property(t => t.ToleranceReading).HasColumnName("ToleranceReading");
            this.Property(t => t.ToleranceSpan).HasColumnName("ToleranceSpan");
            this.Property(t => t.ToleranceUnit).HasColumnName("ToleranceUnit");
            this.Property(t => t.ToleranceCustomData).HasColumnName("ToleranceCustomData");
            this.Property(t => t.Resolution).HasColumnName("Resolution");
            this.Property(t => t.SensorType).HasColumnName("SensorType");
            this.Property(t => t.TransferFuncation).HasColumnName("TransferFuncation");
            this.Property(t => t.Shotpin).HasColumnName("Shotpin");
            this.Property(t => t.CreateDate).HasColumnName("CreateDate");
            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
            this.Property(t => t.Operator).HasColumnName("Operator");
            this.Property(t => t.IsDelete).HasColumnName("IsDelete");
            this.Property(t => t.ExtendFields).HasColumnName("ExtendFields");
            this.Property(t => t.ReceiveDate).HasColumnName("ReceiveDate");
            this.Property(t => t.CalStatusID).HasColumnName("CalStatusID");
            this.Property(t => t.PendingStatusSetTime).HasColumnName("PendingStatusSetTime");
            this.Property(t => t.ElectricContactTypeID).HasColumnName("ElectricContactTypeID");
            this.Property(t => t.ElectricContactAdjustTypeID).HasColumnName("ElectricContactAdjustTypeID");
            this.Property(t => t.CanAdjustSwitchSetPointID).HasColumnName("CanAdjustSwitchSetPointID");
            this.Property(t => t.CanAdjustSwitchDeadbandID).HasColumnName("CanAdjustSwitchDeadbandID");
            this.Property(t => t.SwitchControlModeID).HasColumnName("SwitchControlModeID");
            this.Property(t => t.SensorLineTypeID).HasColumnName("SensorLineTypeID");
            this.Property(t => t.SensorWorkLineID).HasColumnName("SensorWorkLineID");
            this.Property(t => t.ChannelCount).HasColumnName("ChannelCount");
            this.Property(t => t.ServiceConditionID).HasColumnName("ServiceConditionID");
            this.Property(t => t.CalProfileData).HasColumnName("CalProfileData");
            this.Property(t => t.NewCustomerID).HasColumnName("NewCustomerID");
            this.Property(t => t.NewCategoryID).HasColumnName("NewCategoryID");
            // The properties ending in 2 repeat the first input-signal and tolerance set column
            // for column. Of these, InputSignalUnit2, ToleranceUnit2 and InputSignalString2 get
            // the same length caps as their first-set counterparts.
            this.Property(t => t.InputSignalTypeID2).HasColumnName("InputSignalTypeID2");
            this.Property(t => t.InputSignalLRV2).HasColumnName("InputSignalLRV2");
            this.Property(t => t.InputSignalURV2).HasColumnName("InputSignalURV2");
            this.Property(t => t.InputSignalUnit2).HasColumnName("InputSignalUnit2");
            this.Property(t => t.InputSignalString2).HasColumnName("InputSignalString2");
            this.Property(t => t.ToleranceType2).HasColumnName("ToleranceType2");
            this.Property(t => t.ToleranceReading2).HasColumnName("ToleranceReading2");
            this.Property(t => t.ToleranceSpan2).HasColumnName("ToleranceSpan2");
            this.Property(t => t.ToleranceUnit2).HasColumnName("ToleranceUnit2");
            this.Property(t => t.ToleranceCustomData2).HasColumnName("ToleranceCustomData2");
            this.Property(t => t.Resolution2).HasColumnName("Resolution2");
            this.Property(t => t.Shotpin2).HasColumnName("Shotpin2");
            this.Property(t => t.InnerModule1SN).HasColumnName("InnerModule1SN");
            this.Property(t => t.InnerModule2SN).HasColumnName("InnerModule2SN");
            this.Property(t => t.CalFee).HasColumnName("CalFee");
            this.Property(t => t.TMPLevelID).HasColumnName("TMPLevelID");
            this.Property(t => t.RTDWireTypeID).HasColumnName("RTDWireTypeID");
            this.Property(t => t.RTDComponentTypeID).HasColumnName("RTDComponentTypeID");
            this.Property(t => t.TCDiameter).HasColumnName("TCDiameter");
            this.Property(t => t.ImmersionModeID).HasColumnName("ImmersionModeID");
            this.Property(t => t.TemperatureSensorTypeID).HasColumnName("TemperatureSensorTypeID");
            this.Property(t => t.ToleranceLevelString).HasColumnName("ToleranceLevelString");
            this.Property(t => t.ToleranceLevelString2).HasColumnName("ToleranceLevelString2");
            this.Property(t => t.SensorIndicatorData).HasColumnName("SensorIndicatorData");
            this.Property(t => t.IsTemplate).HasColumnName("IsTemplate");
            this.Property(t => t.ConnectionType).HasColumnName("ConnectionType");
            this.Property(t => t.OtherInformation).HasColumnName("OtherInformation");
            // ModelID is mapped only as a scalar column, and no relationship is configured for it.
            // Entity Framework therefore treats it as an ordinary value, not as a link to another
            // entity.
            this.Property(t => t.ModelID).HasColumnName("ModelID");

            // Relationships
            this.HasOptional(t => t.Customer)
                .WithMany(t => t.UUTs)
                .HasForeignKey(d => d.NewCustomerID);
            // HasOptional makes the foreign key nullable, so a UUT with a null NewCategoryID
            // simply has no category. Naming UUTs on the other side joins both navigation ends
            // into one relationship instead of two. For optional relationships, Entity Framework 6
            // does not cascade deletes by convention. Deleting a category or customer while its
            // UUTs are loaded sets their foreign keys to null. The Customer link above follows the
            // same rules.
            this.HasOptional(t => t.UUTCategory)
                .WithMany(t => t.UUTs)
                .HasForeignKey(d => d.NewCategoryID);

        }
    }
}
