/*
 * Configures Entity Framework 6 to read MyUUTTestQueueView rows from the database object of the
 * same name. The constructor sets a three-part key and string length limits, then binds each
 * property to an identically named column. Most of the column list matches
 * MyCalibratorTaskViewMap, but it has no DUTNo or ToleranceLevelString, it adds
 * ServiceConditionID, and the time key part is AddQueuTime.
 */
using System.Data.Entity.ModelConfiguration;
using Cal2.LabelComponent;

namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    public class MyUUTTestQueueViewMap : EntityTypeConfiguration<MyUUTTestQueueView>
    {

        /// <summary>
        /// The configuration is declarative: EF reads all of it at once when it builds the model,
        /// so the order of the calls below has no effect.
        /// </summary>
        public MyUUTTestQueueViewMap()
        {

            // The key uses AddQueuTime, spelled as it stands, between LoginUserID and UUTID. EF
            // treats any two rows sharing all three values as a single entity, so only the full
            // triple identifies a queue row.
            this.HasKey(t => new { t.LoginUserID, t.AddQueuTime, t.UUTID });

            // UUTID is required and limited to 50 characters. EF checks the length during
            // validation on save, and column types if it generates the schema.
            this.Property(t => t.UUTID).IsRequired().HasMaxLength(50);

            // The limits follow the same pattern as the calibrator task map: 255 for Name and
            // ManufacturerName, and 100 for FactoryNo, SampleNo and ConsignationNo. No limit is
            // set for DUTNo because this entity's map has no such property.
            this.Property(t => t.Name).HasMaxLength(255);

            this.Property(t => t.FactoryNo).HasMaxLength(100);

            this.Property(t => t.SampleNo).HasMaxLength(100);

            this.Property(t => t.ConsignationNo).HasMaxLength(100);
            this.Property(t => t.ManufacturerName).HasMaxLength(255);

            this.Property(t => t.InputSignalUnit).HasMaxLength(100);

            this.Property(t => t.InputSignalString).HasMaxLength(255);

            this.Property(t => t.OutputSignalUnit).HasMaxLength(100);

            this.Property(t => t.OutputSignalString).HasMaxLength(255);

            this.Property(t => t.ToleranceUnit).HasMaxLength(100);

            this.Property(t => t.Operator).HasMaxLength(50);

            this.Property(t => t.ReserveNoOne).HasMaxLength(100);

            this.Property(t => t.ReserveNoTwo).HasMaxLength(100);

            // ScheduleID, NewCustomerID and NewCategoryID are limited to 50 here. Their
            // HasColumnName calls further down add to the same property configurations instead of
            // replacing them.
            this.Property(t => t.ScheduleID).HasMaxLength(50);
            this.Property(t => t.NewCustomerID).HasMaxLength(50);
            this.Property(t => t.NewCategoryID).HasMaxLength(50);
            // Table & Column Mappings
            this.ToTable("MyUUTTestQueueView");

            // The explicit column names repeat EF's naming convention. They keep each column bound
            // if a property name in the entity class changes.
            this.Property(t => t.LoginUserID).HasColumnName("LoginUserID");

            // The column is named AddQueuTime to match the property. A mismatch between the
            // database column and this string makes queries against the view fail.
            this.Property(t => t.AddQueuTime).HasColumnName("AddQueuTime");

            this.Property(t => t.ScheduleID).HasColumnName("ScheduleID");

            this.Property(t => t.UUTID).HasColumnName("UUTID");

            this.Property(t => t.UUTClassID).HasColumnName("UUTClassID");

            this.Property(t => t.UUTTypeID).HasColumnName("UUTTypeID");

            this.Property(t => t.UUTSubTypeID).HasColumnName("UUTSubTypeID");

            this.Property(t => t.Name).HasColumnName("Name");

            this.Property(t => t.FactoryNo).HasColumnName("FactoryNo");

            this.Property(t => t.SampleNo).HasColumnName("SampleNo");

            this.Property(t => t.ConsignationNo).HasColumnName("ConsignationNo");

            this.Property(t => t.ManufacturerName).HasColumnName("ManufacturerName");

            this.Property(t => t.ManufactureDate).HasColumnName("ManufactureDate");

            this.Property(t => t.Model).HasColumnName("Model");

            this.Property(t => t.WorkMedium).HasColumnName("WorkMedium");

            this.Property(t => t.InstallLocation).HasColumnName("InstallLocation");

            this.Property(t => t.Uncertainty).HasColumnName("Uncertainty");

            // IsCycleCal, CalInterval and CalIntervalDateType are mapped by name only. Their types
            // and whether they accept null come from the entity class.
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

            // Shotpin and TransferFuncation keep their spelling in both the property and the
            // column name, and the two must stay identical to the database.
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


            // UUTCategoryName and CustomerName get no length limits in this map.
            this.Property(t => t.UUTCategoryName).HasColumnName("UUTCategoryName");

            this.Property(t => t.CustomerName).HasColumnName("CustomerName");
            this.Property(t => t.NewCustomerID).HasColumnName("NewCustomerID");
            this.Property(t => t.NewCategoryID).HasColumnName("NewCategoryID");
            // ServiceConditionID has no length setting and is mapped only in this entity, not in
            // MyCalibratorTaskView.
            this.Property(t => t.ServiceConditionID).HasColumnName("ServiceConditionID");
        }
    }
}
