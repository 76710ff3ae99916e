/*
 * Flattens a device, its calibration record fields, one schedule detail and that detail's schedule
 * into a single row object, in regions named after those types. Beyond the plain fields it adds
 * NotMapped helpers: typed wrappers over the raw CalIntervalDateType and CalFinishStatus numbers,
 * a formatted calibration interval, and the list of all finish statuses. Setting
 * CalibrationFinishStatus also keeps CalFinishDate in step. Notifications and SequenceNumber
 * storage go through the extension methods registered in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel;
using Cal2.Core.Interfaces;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Common;

namespace Cal2.DomainModel.TestConfiguration
{
    public class LabDeviceScheduleDetailDataView : INotifyPropertyChanged, ISequencedObject
    {
        public LabDeviceScheduleDetailDataView()
        {
            // Registers PropertyChanged with the extension helper before any property on the
            // instance is set or notified.
            this.RegisterPropertyChangedHandler<LabDeviceScheduleDetailDataView>(() => PropertyChanged);
        }

        #region LabDevice
        /// <summary>
        /// 仪器类型名称。如压力校验台
        /// </summary>
        public string DeviceTypeName { get; set; }

        public string DeviceID { get; set; }

        /// <summary>
        /// 当系统管理仪器型号后，可以通过该字段获取已存在的系统管理的仪器型号。
        /// </summary>
        public string SystemDeviceID { get; set; }

        public string DeviceNo { get; set; }

        public string DeviceName { get; set; }
        
        public string NewCategoryID { get; set; }

        public string CategoryName { get; set; }

        public string FactoryNo { get; set; }

        public string Manufacturer { get; set; }

        public Nullable<DateTime> ManufactureDate { get; set; }

        public string Model { get; set; }

        /// <summary>
        /// 是否需要对仪器进行周期校准
        /// </summary>
        public Nullable<Boolean> IsCycleCal { get; set; }

        public Nullable<Int32> CalIntervalValue { get; set; }

        public Nullable<Int32> CalIntervalDateType { get; set; }

        public Nullable<Int64> SortNumber { get; set; }

        /// <summary>
        /// 量程上限，因为量程刻度各单位不一定能换成Pa为单位，所以另起字段存上限最小值，以备排序或比较用
        /// </summary>
        public string Reserve1 { get; set; }

        /// <summary>
        /// 量程下限，同Reserve1
        /// </summary>
        public string Reserve2 { get; set; }

        public string Reserve3 { get; set; }

        public string Reserve4 { get; set; }

        public string Reserve5 { get; set; }

        public string Remark { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public string Operator { get; set; }

        public bool IsDelete { get; set; }

        public string AssemblyEntry { get; set; }

        /// <summary>
        /// Logo原始数据
        /// </summary>
        public byte[] LogoOriginalData { get; set; }

        #endregion

        #region LabDeviceCalibrationRecord

        public string CertNo { get; set; }

        public Nullable<DateTime> CalDate { get; set; }

        public Nullable<DateTime> DueDate { get; set; }

        public string Uncertainty { get; set; }

        public string ExtendUncertainty { get; set; }

        public string TraceabilityInstitution { get; set; }

        public string TraceabilityStandard { get; set; }

        /// <summary>
        /// 上级溯源单位
        /// </summary>
        public string STDTraceabilityInstitution { get; set; }

        /// <summary>
        /// 上级标准溯源标准器具
        /// </summary>
        public string STDTraceabilityStandard { get; set; }

        /// <summary>
        /// 备案证书号
        /// </summary>
        public string SocialPubSTDCertNo { get; set; }

        private string _PhotogravureDataPath;
        /// <summary>
        /// 送检仪器照片数据
        /// </summary>
        public string PhotogravureDataPath
        {
            get { return _PhotogravureDataPath; }
            set
            {
                // Raises a PhotogravureDataPath change on every set, even when the value is the
                // same.
                _PhotogravureDataPath = value;
                this.OnPropertyChanged("PhotogravureDataPath");
            }
        }

        public string RecordRemark { get; set; }

        #endregion

        #region LabDeviceScheduleDetail

        /// <summary>
        /// 上次校准日期
        /// </summary>
        public Nullable<DateTime> CalDateSnap { get; set; }

        /// <summary>
        /// 下次校准日期
        /// </summary>
        public Nullable<DateTime> DueDateSnap { get; set; }

        /// <summary>
        /// 0：未校准 1：已校准 2：不合格
        /// </summary>
        public Nullable<Int32> CalFinishStatus { get; set; }

        /// <summary>
        /// 校准完成时间
        /// </summary>
        public Nullable<DateTime> CalFinishDate { get; set; }

        #endregion

        #region LabDeviceSchedule

        /// <summary>
        /// 校准计划Id
        /// </summary>
        public string ScheduleID { get; set; }

        /// <summary>
        /// 校准计划流水号
        /// </summary>
        public string ScheduleNo { get; set; }

        /// <summary>
        /// 校准计划名称
        /// </summary>
        public string ScheduleName { get; set; }

        /// <summary>
        /// 校准計劃計劃開始時間
        /// </summary>
        public Nullable<DateTime> ScheduleBeginDate { get; set; }

        /// <summary>
        /// 校准计划计划结束时间
        /// </summary>
        public Nullable<DateTime> ScheduleEndDate { get; set; }

        /// <summary>
        /// 校准计划創建者ID
        /// </summary>
        public string CreateUser { get; set; }

        /// <summary>
        /// 校准计划创建时间
        /// </summary>
        public Nullable<DateTime> ScheduleCreateDate { get; set; }

        /// <summary>
        /// 校准计划修改时间
        /// </summary>
        public Nullable<DateTime> ScheduleUpdateDate { get; set; }

        /// <summary>
        /// 校准计划计划状态
        /// </summary>
        public Nullable<byte> Status { get; set; }

        /// <summary>
        /// 校准计划概要
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// 校准计划备注
        /// </summary>
        public string ScheduleRemark { get; set; }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        [NotMapped]
        public int SequenceNumber
        {
            // As in the schedule class, the value lives with the backing-value extension helpers
            // rather than in a field, and NotMapped keeps it out of the database mapping.
            get { return this.GetBackingValue(() => SequenceNumber); }
            set { this.SetBackingValue(() => SequenceNumber, value); }
        }

        [NotMapped]
        public CalibrationIntervalDateType CalIntervalDateTypeObject
        {
            get
            {
                // A missing CalIntervalDateType reads as CalibrationIntervalDateType.None instead
                // of null. Setting null throws NullReferenceException, because the setter reads
                // value.ID.
                if (CalIntervalDateType.HasValue)
                    return CalibrationIntervalDateType.Parse(CalIntervalDateType.Value);
                else
                    return CalibrationIntervalDateType.None;
            }
            set { CalIntervalDateType = value.ID; }
        }

        [NotMapped]
        public string CalIntervalDateStr
        {
            get
            {
                // Text appears only when the type and the value are both present and IsCycleCal is
                // true; a null IsCycleCal counts as false. The number and the type's ToString text
                // are joined with no separator, so a value of 12 gives "12" followed directly by
                // that text.
                if (CalIntervalDateType.HasValue && CalIntervalValue.HasValue && IsCycleCal.GetValueOrDefault())
                    return string.Format("{0}{1}", CalIntervalValue.Value.ToString(), CalIntervalDateTypeObject.ToString());
                else
                    return string.Empty;
            }
        }

        [NotMapped]
        public string CalibrationIntervalString
        {
            get { return ""; }
        }

        [NotMapped]
        public CalibrationFinishStatus CalibrationFinishStatus
        {
            get 
            {
                // Returns null while CalFinishStatus has no value; otherwise it parses the stored
                // integer.
                if (!CalFinishStatus.HasValue) return null;
                return CalibrationFinishStatus.Parse(CalFinishStatus.Value);
            }
            set 
            {
                // A null status is ignored, and setting the status already stored does nothing. A
                // stored null differs from every ID, so the first status set always counts as a
                // change. CalFinishDate and its notification change only on a real status change.
                if (value == null) return;
                if (CalFinishStatus != value.ID)
                {
                    CalFinishStatus = value.ID;
                    this.OnPropertyChanged("CalibrationFinishStatus");
                    // Finished stamps CalFinishDate with the current time, Unfinished clears it,
                    // and any other status keeps the existing date. CalFinishDate is notified in
                    // all three cases, even when it did not change.
                    if (value == CalibrationFinishStatus.Finished)
                        CalFinishDate = DateTime.Now;
                    else if (value == CalibrationFinishStatus.Unfinished)
                        CalFinishDate = null;
                    this.OnPropertyChanged("CalFinishDate");
                }
            }
        }

        [NotMapped]
        public List<CalibrationFinishStatus> CalibrationFinishStatusList
        {
            // Asks CalibrationFinishStatus for the full status list on every read, with no caching
            // here.
            get { return CalibrationFinishStatus.GetAllCalibrationStatus(); }
        }
    }
}
