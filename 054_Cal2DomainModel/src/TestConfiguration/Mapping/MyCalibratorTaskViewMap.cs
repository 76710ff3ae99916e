/*
 * Maps the MyCalibratorTaskView entity onto the MyCalibratorTaskView database object for Entity
 * Framework 6 through the fluent configuration API. The constructor first sets the composite key
 * and the string length limits, then binds each property to a column of the same name. No other
 * code runs here. The settings take effect only when an instance is added to a model builder's
 * configurations, and the model is built once from them.
 */
using System.Data.Entity.ModelConfiguration;
using Cal2.LabelComponent;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    public class MyCalibratorTaskViewMap : EntityTypeConfiguration<MyCalibratorTaskView>
    {

        /// <summary>
        /// Every setting is made in this constructor, and the order of calls does not matter,
        /// because EF reads the finished configuration only when it builds the model.
        /// </summary>
        public MyCalibratorTaskViewMap()
        {

            // The key is the ordered triple LoginUserID, AddQueueTime, UUTID, and EF uses that
            // order for the composite key. Two result rows with the same triple count as one
            // entity: a tracking query returns the same instance for both.
            this.HasKey(t => new { t.LoginUserID, t.AddQueueTime, t.UUTID });

            // UUTID is the only property marked required. As part of the key it cannot be null
            // anyway, and its limit of 50 is checked when EF validates before saving.
            this.Property(t => t.UUTID).IsRequired().HasMaxLength(50);

            // HasMaxLength applies only to string or binary properties. Lengths set here are 255
            // for names and signal strings, 100 for numbers and units, and 50 for Operator and the
            // ID strings. Properties with no limit here, such as Model or Remark, get no length
            // check from this map.
            this.Property(t => t.Name).HasMaxLength(255);

            this.Property(t => t.FactoryNo).HasMaxLength(100);

            this.Property(t => t.SampleNo).HasMaxLength(100);

            this.Property(t => t.ConsignationNo).HasMaxLength(100);

            this.Property(t => t.DUTNo).HasMaxLength(100);

            this.Property(t => t.ManufacturerName).HasMaxLength(255);

            this.Property(t => t.InputSignalUnit).HasMaxLength(100);

            this.Property(t => t.InputSignalString).HasMaxLength(255);

            this.Property(t => t.OutputSignalUnit).HasMaxLength(100);

            this.Property(t => t.OutputSignalString).HasMaxLength(255);

            this.Property(t => t.ToleranceUnit).HasMaxLength(100);

            this.Property(t => t.Operator).HasMaxLength(50);

            this.Property(t => t.ReserveNoOne).HasMaxLength(100);

            this.Property(t => t.ReserveNoTwo).HasMaxLength(100);

            // ScheduleID is configured here and again in the column section below. Both calls
            // change the same property configuration, so the length limit and the column name both
            // apply.
            this.Property(t => t.ScheduleID).HasMaxLength(50);
            this.Property(t => t.NewCustomerID).HasMaxLength(50);
            this.Property(t => t.NewCategoryID).HasMaxLength(50);
            // Table & Column Mappings
            this.ToTable("MyCalibratorTaskView");

            // Each column name equals its property name, which EF would infer by default. Setting
            // the names explicitly keeps the column binding in place if a C# property is later
            // renamed.
            this.Property(t => t.LoginUserID).HasColumnName("LoginUserID");

            this.Property(t => t.AddQueueTime).HasColumnName("AddQueueTime");

            this.Property(t => t.ScheduleID).HasColumnName("ScheduleID");

            this.Property(t => t.UUTID).HasColumnName("UUTID");

            this.Property(t => t.UUTClassID).HasColumnName("UUTClassID");

            this.Property(t => t.UUTTypeID).HasColumnName("UUTTypeID");

            this.Property(t => t.UUTSubTypeID).HasColumnName("UUTSubTypeID");

            this.Property(t => t.Name).HasColumnName("Name");

            this.Property(t => t.FactoryNo).HasColumnName("FactoryNo");

            this.Property(t => t.SampleNo).HasColumnName("SampleNo");

            this.Property(t => t.ConsignationNo).HasColumnName("ConsignationNo");

            this.Property(t => t.DUTNo).HasColumnName("DUTNo");

            this.Property(t => t.ManufacturerName).HasColumnName("ManufacturerName");

            // ManufactureDate, like the other date and numeric properties below, gets only a
            // column name. Its type and nullability come from the entity class.
            this.Property(t => t.ManufactureDate).HasColumnName("ManufactureDate");

            this.Property(t => t.Model).HasColumnName("Model");

            this.Property(t => t.WorkMedium).HasColumnName("WorkMedium");

            this.Property(t => t.InstallLocation).HasColumnName("InstallLocation");

            this.Property(t => t.Uncertainty).HasColumnName("Uncertainty");

            this.Property(t => t.IsCycleCal).HasColumnName("IsCycleCal");

            this.Property(t => t.CalInterval).HasColumnName("CalInterval");

            this.Property(t => t.CalIntervalDateType).HasColumnName("CalIntervalDateType");

            this.Property(t => t.CalDate).HasColumnName("CalDate");

            this.Property(t => t.DueDate).HasColumnName("DueDate");

            this.Property(t => t.Remark).HasColumnName("Remark");

            this.Property(t => t.InputSignalTypeID).HasColumnName("InputSignalTypeID");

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

            this.Property(t => t.Resolution).HasColumnName("Resolution");

            this.Property(t => t.SensorType).HasColumnName("SensorType");

            this.Property(t => t.TransferFuncation).HasColumnName("TransferFuncation");

            // Shotpin and TransferFuncation are mapped by their spellings as they stand. The
            // column names must match the database exactly, so correcting a spelling in only one
            // place breaks the mapping.
            this.Property(t => t.Shotpin).HasColumnName("Shotpin");

            this.Property(t => t.CreateDate).HasColumnName("CreateDate");

            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");

            this.Property(t => t.Operator).HasColumnName("Operator");

            this.Property(t => t.IsDelete).HasColumnName("IsDelete");

            this.Property(t => t.ReserveNoOne).HasColumnName("ReserveNoOne");

            this.Property(t => t.ReserveNoTwo).HasColumnName("ReserveNoTwo");

            this.Property(t => t.InstallMode).HasColumnName("InstallMode");

            this.Property(t => t.ReceiveDate).HasColumnName("ReceiveDate");

            this.Property(t => t.CalStatusID).HasColumnName("CalStatusID");

            this.Property(t => t.UUTCategoryName).HasColumnName("UUTCategoryName");

            this.Property(t => t.CustomerName).HasColumnName("CustomerName");
            // NewCustomerID and NewCategoryID were limited to 50 characters above. These lines
            // only add their column names to that configuration.
            this.Property(t => t.NewCustomerID).HasColumnName("NewCustomerID");
            this.Property(t => t.NewCategoryID).HasColumnName("NewCategoryID");
            // ToleranceLevelString is mapped in this entity but not in MyUUTTestQueueView, and
            // MyUUTTestQueueView instead maps ServiceConditionID. The two views' column sets
            // therefore differ.
            this.Property(t => t.ToleranceLevelString).HasColumnName("ToleranceLevelString");
        }
    }
}
