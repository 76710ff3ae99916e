/*
 * View of a reference instrument in a user's list, holding device identity, calibration
 * certificate data and scheduling fields as plain properties. NotMapped members convert stored IDs
 * into DeviceType and CalibrationIntervalDateType objects and build display text such as the
 * interval string and the numbered device name. IsSelected and SequenceNumber provide selection
 * and ordering through ISelectedObject and ISequencedObject. A change to SequenceNumber also
 * announces DeviceNameWithSequenceNumber.
 */
using System;
using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Common;
using Cal2.Device.Base;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel.TestConfiguration
{
    public class MyCalibratorReferenceView : SimpleViewModel , ISelectedObject ,ISequencedObject
    {
        public MyCalibratorReferenceView()
        {
        }

        public int DeviceTypeID { get; set; }
        public string DeviceID { get; set; }
        public string SystemDeviceID { get; set; }
        public string DeviceNo { get; set; }
        public string DeviceName { get; set; }
        public string NewCategoryID { get; set; }
        public string ManageCategoryName { get; set; }
        public string FactoryNo { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public byte[] LogoOriginalData { get; set; }
        public int? CalIntervalValue { get; set; }
        public int? CalIntervalDateType { get; set; }

        public string Reserve1 { get; set; }
        public string Reserve2 { get; set; }
        public string Reserve3 { get; set; }
        public string Reserve4 { get; set; }
        public string Reserve5 { get; set; }
        public string Remark { get; set; }

        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
        public string Operator { get; set; }
        public bool IsDelete { get; set; }
        public bool? IsCycleCal { get; set; }
        public long? SortNumber { get; set; }
        public string AssemblyEntry { get; set; }
        public byte? IntoSchedule { get; set; }

        [NotMapped]
        public CalibrationIntervalDateType CalIntervalDateTypeObject
        {
            // A null CalIntervalDateType maps to CalibrationIntervalDateType.None instead of being
            // parsed. The setter writes the object's ID back into the nullable column.
            get
            {
                if (CalIntervalDateType.HasValue)
                    return CalibrationIntervalDateType.Parse(CalIntervalDateType.Value);
                else
                    return CalibrationIntervalDateType.None;
            }
            set
            {
                CalIntervalDateType = value.ID;
            }
        }
        [NotMapped]
        public string CalIntervalDateStr
        {
            get
            { 
                // Text appears only when the interval value and type are both set and IsCycleCal
                // is exactly true; null or false gives an empty string. For example, value 6 gives
                // "6" followed by the parsed type object's ToString text.
                if (CalIntervalDateType.HasValue && CalIntervalValue.HasValue && IsCycleCal == true)
                    return string.Format("{0}{1}", CalIntervalValue.Value.ToString(), CalIntervalDateTypeObject);
                else
                    return string.Empty;
            }
        }
        public string CertNo { get; set; }
        public DateTime? CalDate { get; set; }
        public DateTime? DueDate { get; set; }
        public string Uncertainty { get; set; }
        public string ExtendUncertainty { get; set; }
        public string TraceabilityInstitution { get; set; }
        public string TraceabilityStandard { get; set; }
        public string STDTraceabilityInstitution { get; set; }
        public string STDTraceabilityStandard { get; set; }
        public string SocialPubSTDCertNo { get; set; }

        private string _PhotogravureDataPath;
        public string PhotogravureDataPath
        {
            get { return _PhotogravureDataPath; }
            set
            {
                if (SetPropertyValue<string>(ref _PhotogravureDataPath, value, "PhotogravureDataPath"))
                {
                    
                }
            }
        }
        public string RecordRemark { get; set; }

        public string NewUserID { get; set; }
        public DateTime AddQueueTime { get; set; }
        
        /// <summary> 是否已选中 </summary>
        private bool _isSelected;
        [NotMapped]
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetPropertyValue<bool>(ref _isSelected, value, "IsSelected"); }
        }

        /// <summary> 序号 </summary>
        private int _sequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get { return _sequenceNumber; }
            set 
            {
                // DeviceNameWithSequenceNumber depends on the number, so its change is raised only
                // when SetPropertyValue returns true for this assignment.
                if (SetPropertyValue<int>(ref _sequenceNumber, value, "SequenceNumber"))
                {
                    this.RaisePropertyChanged("DeviceNameWithSequenceNumber");
                }
            }
        }

        [NotMapped]
        public DeviceType DeviceType
        {
            // Parsed from DeviceTypeID on every read, and assignment writes the type's ID back, so
            // the object and the stored ID cannot drift apart.
            get { return DeviceType.Parse(DeviceTypeID); }
            set { DeviceTypeID = value.ID; }
        }

        [NotMapped]
        public string DeviceNameWithSequenceNumber
        {
            get
            {
                // Formats the number, then '#', then the name: SequenceNumber 3 with DeviceName
                // "Meter" gives "3#Meter". A change to DeviceName raises no notification for this
                // property.
                return string.Format("{0}#{1}", SequenceNumber, DeviceName);
            }
        }

        /// <summary>
        /// Not persisted; the value lives only in this view object.
        /// </summary>
        private string _innerConfigID;
        [NotMapped]
        public string InnerConfigID
        {
            get { return _innerConfigID; }
            set { SetPropertyValue<string>(ref _innerConfigID, value, "InnerConfigID"); }
        }
    }
}
