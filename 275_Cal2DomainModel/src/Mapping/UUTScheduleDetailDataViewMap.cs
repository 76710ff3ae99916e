/*
 * Entity Framework configuration that maps UUTScheduleDetailDataView onto the database object
 * named UUTScheduleDetailDataView. Each row holds device fields, schedule fields with a Schedule
 * prefix, and the per-link snapshot and finish columns also mapped for UUTScheduleDetails. The
 * constructor sets the key first, then the length and required rules, then the table name and an
 * explicit column name for each property. Every column name equals its property name, so renaming
 * a property in the class still reads the same column as long as its string here stays unchanged.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
    public class UUTScheduleDetailDataViewMap : EntityTypeConfiguration<UUTScheduleDetailDataView>
    {
        /// <summary>
        /// The key is the pair UUTID and ScheduleID. Entity Framework resolves rows with the same
        /// key to one tracked entity, so two view rows sharing both ids would appear as one object.
        /// </summary>
        public UUTScheduleDetailDataViewMap()
        {
            // 定义主键
            HasKey(t => new {t.UUTID, t.ScheduleID});

            // UUTID is a key part, so it is required, and its 50-character limit equals the UUTID
            // limit in UUTScheduleDetailMap.
            Property(t => t.UUTID)
                .IsRequired()
                .HasMaxLength(50);

            // Entity Framework checks these lengths during validation on SaveChanges and reports a
            // validation error if a value is longer; for example, a Name of 300 characters exceeds
            // the 255 limit.
            Property(t => t.Name)
                .HasMaxLength(255);

            Property(t => t.FactoryNo)
                .HasMaxLength(100);

            Property(t => t.SampleNo)
                .HasMaxLength(100);

            Property(t => t.ConsignationNo)
                .HasMaxLength(100);

            Property(t => t.DUTNo)
                .HasMaxLength(100);

            Property(t => t.InputSignalUnit)
                .HasMaxLength(100);

            Property(t => t.OutputSignalUnit)
                .HasMaxLength(100);

            Property(t => t.ToleranceUnit)
                .HasMaxLength(100);

            // Operator and ScheduleCreateUser have a 50-character limit, the same as CreateUser in
            // UUTScheduleMap.
            Property(t => t.Operator)
                .HasMaxLength(50);

            Property(t => t.ReserveNoOne)
                .HasMaxLength(100);

            Property(t => t.ReserveNoTwo)
                .HasMaxLength(100);

            // ScheduleName has a 255-character limit and ScheduleNo has a 100-character limit, the
            // same as Name and ScheduleNo in UUTScheduleMap.
            Property(t => t.ScheduleName)
                .HasMaxLength(255);

            Property(t => t.ScheduleCreateUser)
                .HasMaxLength(50);

            // The second key part follows the same rule as UUTID: it is required and limited to 50
            // characters, as in UUTScheduleDetailMap.
            Property(t => t.ScheduleID)
                .IsRequired()
                .HasMaxLength(50);

            Property(t => t.ScheduleNo)
                .HasMaxLength(100);

            // For string properties, IsOptional only states the default explicitly: the column
            // accepts null.
            Property(t => t.ManufacturerName)
                .HasMaxLength(255).IsOptional();

            Property(t => t.InputSignalString)
				.HasMaxLength(255).IsOptional();

            Property(t => t.OutputSignalString)
				.HasMaxLength(255).IsOptional();
			// The two new id columns use the same 50-character limit as the other ids and accept
			// null.
			Property(t => t.NewCustomerID)
				.HasMaxLength(50).IsOptional();
			Property(t => t.NewCategoryID)
				.HasMaxLength(50).IsOptional();


			// Map
			ToTable("UUTScheduleDetailDataView");
            // From here on, each mapped property gets a column of the same name. Properties that
            // appear only in this list, such as Model, Remark or the id fields, have no length or
            // required rule, so Entity Framework's conventions decide their column facets.
            Property(t => t.UUTID).HasColumnName("UUTID");
            Property(t => t.UUTClassID).HasColumnName("UUTClassID");
            Property(t => t.UUTTypeID).HasColumnName("UUTTypeID");
            Property(t => t.UUTSubTypeID).HasColumnName("UUTSubTypeID");
            Property(t => t.Name).HasColumnName("Name");
            Property(t => t.FactoryNo).HasColumnName("FactoryNo");
            Property(t => t.SampleNo).HasColumnName("SampleNo");
            Property(t => t.ConsignationNo).HasColumnName("ConsignationNo");
            Property(t => t.DUTNo).HasColumnName("DUTNo");
            Property(t => t.ManufacturerName).HasColumnName("ManufacturerName");
            Property(t => t.ManufactureDate).HasColumnName("ManufactureDate");
            Property(t => t.Model).HasColumnName("Model");
            Property(t => t.WorkMedium).HasColumnName("WorkMedium");
            Property(t => t.InstallLocation).HasColumnName("InstallLocation");
            Property(t => t.Uncertainty).HasColumnName("Uncertainty");
            Property(t => t.IsCycleCal).HasColumnName("IsCycleCal");
            Property(t => t.CalInterval).HasColumnName("CalInterval");
            Property(t => t.CalIntervalDateType).HasColumnName("CalIntervalDateType");
            Property(t => t.CalDate).HasColumnName("CalDate");
            Property(t => t.DueDate).HasColumnName("DueDate");
            Property(t => t.Remark).HasColumnName("Remark");
            // The input and output signal groups are each mapped by type id, lower and upper range
            // values, unit and signal string.
            Property(t => t.InputSignalTypeID).HasColumnName("InputSignalTypeID");
            Property(t => t.InputSignalLRV).HasColumnName("InputSignalLRV");
            Property(t => t.InputSignalURV).HasColumnName("InputSignalURV");
            Property(t => t.InputSignalUnit).HasColumnName("InputSignalUnit");
            Property(t => t.InputSignalString).HasColumnName("InputSignalString");
            Property(t => t.OutputSignalTypeID).HasColumnName("OutputSignalTypeID");
            Property(t => t.OutputSignalLRV).HasColumnName("OutputSignalLRV");
            Property(t => t.OutputSignalURV).HasColumnName("OutputSignalURV");
            Property(t => t.OutputSignalUnit).HasColumnName("OutputSignalUnit");
            Property(t => t.OutputSignalString).HasColumnName("OutputSignalString");
            Property(t => t.ToleranceType).HasColumnName("ToleranceType");
            Property(t => t.ToleranceReading).HasColumnName("ToleranceReading");
            Property(t => t.ToleranceSpan).HasColumnName("ToleranceSpan");
            Property(t => t.ToleranceUnit).HasColumnName("ToleranceUnit");
            Property(t => t.Resolution).HasColumnName("Resolution");
            Property(t => t.SensorType).HasColumnName("SensorType");
            // TransferFuncation and Shotpin are mapped under exactly these spellings, so the
            // columns in the view must use the same spellings.
            Property(t => t.TransferFuncation).HasColumnName("TransferFuncation");
            Property(t => t.Shotpin).HasColumnName("Shotpin");
            Property(t => t.CreateDate).HasColumnName("CreateDate");
            Property(t => t.UpdateDate).HasColumnName("UpdateDate");
            Property(t => t.Operator).HasColumnName("Operator");
            Property(t => t.IsDelete).HasColumnName("IsDelete");
            Property(t => t.ReserveNoOne).HasColumnName("ReserveNoOne");
            Property(t => t.ReserveNoTwo).HasColumnName("ReserveNoTwo");
            Property(t => t.InstallMode).HasColumnName("InstallMode");
            Property(t => t.ReceiveDate).HasColumnName("ReceiveDate");
            Property(t => t.CalStatusID).HasColumnName("CalStatusID");
            Property(t => t.ScheduleName).HasColumnName("ScheduleName");
            Property(t => t.ScheduleBeginDate).HasColumnName("ScheduleBeginDate");
            Property(t => t.ScheduleEndDate).HasColumnName("ScheduleEndDate");
            Property(t => t.Status).HasColumnName("Status");
            Property(t => t.ScheduleCreateUser).HasColumnName("ScheduleCreateUser");
            Property(t => t.ScheduleSummary).HasColumnName("ScheduleSummary");
            Property(t => t.ScheduleCreateDate).HasColumnName("ScheduleCreateDate");
            Property(t => t.ScheduleUpdateDate).HasColumnName("ScheduleUpdateDate");
            Property(t => t.ScheduleRemark).HasColumnName("ScheduleRemark");
            // These four columns use the same names as in the UUTScheduleDetails mapping.
            Property(t => t.CalDateSnap).HasColumnName("CalDateSnap");
            Property(t => t.DueDateSnap).HasColumnName("DueDateSnap");
            Property(t => t.CalFinishStatus).HasColumnName("CalFinishStatus");
            Property(t => t.CalFinishDate).HasColumnName("CalFinishDate");
            Property(t => t.ScheduleID).HasColumnName("ScheduleID");
            Property(t => t.ScheduleNo).HasColumnName("ScheduleNo");
            Property(t => t.UUTCategoryName).HasColumnName("UUTCategoryName");
            Property(t => t.CustomerName).HasColumnName("CustomerName");
            Property(t => t.ElectricContactTypeID).HasColumnName("ElectricContactTypeID");
            Property(t => t.CanAdjustSwitchSetPointID).HasColumnName("CanAdjustSwitchSetPointID");
            Property(t => t.CanAdjustSwitchDeadbandID).HasColumnName("CanAdjustSwitchDeadbandID");
            Property(t => t.SwitchControlModeID).HasColumnName("SwitchControlModeID");
            // The last two columns are the optional ids configured above with a 50-character
            // limit.
            Property(t => t.NewCustomerID).HasColumnName("NewCustomerID");
            Property(t => t.NewCategoryID).HasColumnName("NewCategoryID");
        }
       
    }
}
