/*
 * Holds the editable details of one unit under calibration as a change-notifying view model, and
 * converts them to and from the stored UUT record. ParseUUT copies a UUT into the properties.
 * ConvertToUUT writes them back onto the linked UUT, and creates one if no UUT is linked. The
 * CreateInstance overloads choose a device-specific derived class from a numeric type ID, so
 * callers usually get a derived object whose virtual members add range, accuracy and unit data.
 * BuildInfo and LoadUUTInfo turn the whole object into compressed binary data and back, and
 * CacheSave and CacheLoad keep one such blob per UUT type on disk as a template.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq.Expressions;

using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

using Cal2.MetrologyBase;
using Cal2.Device.Base.Multimeters;

using Cal2.Wpf.ModuleBase.Localization;

using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;


using Cal2.DomainModel.Common;
using System.ComponentModel.DataAnnotations.Schema;

using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// [Serializable] puts every instance field into the binary blob that BuildInfo builds,
    /// including auto-property backing fields and the public flags. Fields marked [NonSerialized]
    /// come back as null after LoadUUTInfo. Renaming, retyping or removing a field changes the
    /// shape that saved blobs must match.
    /// </summary>
    [Serializable]
    public class UUTBaseInfo : SimpleViewModel, ISequencedObject, ICheckedObject
    {
        #region Property

        private string _UUTID;
        /// <summary>
        /// Setting a different UUTID also raises a change for IsRelatedToUUT, which is derived from
        /// it. This depends on SetPropertyValue reporting a change, so assigning the same value
        /// raises neither notification.
        /// </summary>
        public string UUTID
        {
            get
            {
                return _UUTID;
            }
            set
            {
                if (SetPropertyValue(ref _UUTID, value, "UUTID"))
                    RaisePropertyChanged("IsRelatedToUUT");
            }
        }

        private UUTClassification _uutClassification;
        /// <summary>
        /// ParseUUT does not fill this property. When converting, the UUT's classification is
        /// derived from UUTType.ClassID instead.
        /// </summary>
        public UUTClassification UUTClassification
        {
            get
            {
                return _uutClassification;
            }
            set
            {
                SetPropertyValue(ref _uutClassification, value, "UUTClassification");
            }
        }

        private UUTType _uutType;
        public UUTType UUTType
        {
            get
            {
                return _uutType;
            }
            set
            {
                SetPropertyValue(ref _uutType, value, "UUTType");
            }
        }

        private UUTType _SubUUTType;
        public UUTType SubUUTType
        {
            get
            {
                return _SubUUTType;
            }
            set
            {
                SetPropertyValue(ref _SubUUTType, value, "SubUUTType");
            }
        }

        private UUTCategory _Catagory;
        /// <summary>
        /// The category object is copied both ways. ConvertToUUT also copies its NewCategoryID onto
        /// the UUT when the category is not null.
        /// </summary>
        public UUTCategory Catagory
        {
            get
            {
                return _Catagory;
            }
            set
            {
                SetPropertyValue(ref _Catagory, value, "Catagory");
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null, unlike the other text fields, until ParseUUT
        /// or a caller assigns a value.
        /// </summary>
        private string _UUTName = "";
        public string UUTName
        {
            get
            {
                return _UUTName;
            }
            set
            {
                SetPropertyValue(ref _UUTName, value, "UUTName");
            }
        }

        private string _Model;
        public string Model
        {
            get
            {
                return _Model;
            }
            set
            {
                SetPropertyValue(ref _Model, value, "Model");
            }
        }

        private string _FactoryNo;
        /// <summary>
        /// FactoryNo, SampleNo, ConsignationNo, ReserveNoOne, ReserveNoTwo and DUTNo are the six
        /// identifier fields. UpdateFieldByNumberSetting and GetNoByNumberSetting address them
        /// through the number settings held in GlobalParam.
        /// </summary>
        public string FactoryNo
        {
            get
            {
                return _FactoryNo;
            }
            set
            {
                SetPropertyValue(ref _FactoryNo, value, "FactoryNo");
            }
        }

        private string _SampleNo;
        public string SampleNo
        {
            get
            {
                return _SampleNo;
            }
            set
            {
                SetPropertyValue(ref _SampleNo, value, "SampleNo");
            }
        }

        private string _ReserveNoOne;
        public string ReserveNoOne
        {
            get
            {
                return _ReserveNoOne;
            }
            set
            {
                SetPropertyValue(ref _ReserveNoOne, value, "ReserveNoOne");
            }
        }

        private string _ReserveNoTwo;
        public string ReserveNoTwo
        {
            get
            {
                return _ReserveNoTwo;
            }
            set
            {
                SetPropertyValue(ref _ReserveNoTwo, value, "ReserveNoTwo");
            }
        }

        private string _Manufacturer;
        public string Manufacturer
        {
            get
            {
                return _Manufacturer;
            }
            set
            {
                SetPropertyValue(ref _Manufacturer, value, "Manufacturer");
            }
        }

        /// <summary>
        /// Starts from a fixed parsed default instead of null, and DateTime.Parse reads it with the
        /// current culture. ParseUUT replaces it with uut.ManufactureDate, which may be null.
        /// </summary>
        private DateTime? _ManufactureDate = DateTime.Parse("2008/1/1");
        public DateTime? ManufactureDate
        {
            get
            {
                return _ManufactureDate;
            }
            set
            {
                SetPropertyValue(ref _ManufactureDate, value, "ManufactureDate");
            }
        }

        private string _ConsignationNo;
        public string ConsignationNo
        {
            get
            {
                return _ConsignationNo;
            }
            set
            {
                SetPropertyValue(ref _ConsignationNo, value, "ConsignationNo");
            }
        }

        private string _DUTNo;
        public string DUTNo
        {
            get
            {
                return _DUTNo;
            }
            set
            {
                SetPropertyValue(ref _DUTNo, value, "DUTNo");
            }
        }

        private string _WorkMedium;
        /// <summary>
        /// The property and its raised change name are both spelled WorkMeidum, while the UUT side
        /// uses WorkMedium, so bindings must use this property's spelling.
        /// </summary>
        public string WorkMeidum
        {
            get
            {
                return _WorkMedium;
            }
            set
            {
                SetPropertyValue(ref _WorkMedium, value, "WorkMeidum");
            }
        }

        private string _Uncertainty;
        public string Uncertainty
        {
            get
            {
                return _Uncertainty;
            }
            set
            {
                SetPropertyValue(ref _Uncertainty, value, "Uncertainty");
            }
        }

        private string _EUncertainty;
        public string EUncertainty
        {
            get
            {
                return _EUncertainty;
            }
            set
            {
                SetPropertyValue(ref _EUncertainty, value, "EUncertainty");
            }
        }

        private string _InstallLocation;
        public string InstallLocation
        {
            get
            {
                return _InstallLocation;
            }
            set
            {
                SetPropertyValue(ref _InstallLocation, value, "InstallLocation");
            }
        }
        
        
        private string _ConnectionType;
        /// <summary>
        /// ConnectionType and OtherInformation pass the property to SetPropertyValue as a lambda
        /// instead of a string literal for the change name.
        /// </summary>
        public string ConnectionType
        {
            get
            {
                return _ConnectionType;
            }
            set
            {
                SetPropertyValue(ref _ConnectionType, value, () => ConnectionType);
            }
        }
        private string _OtherInformation;
        public string OtherInformation
        {
            get
            {
                return _OtherInformation;
            }
            set
            {
                SetPropertyValue(ref _OtherInformation, value, () => OtherInformation);
            }
        }
        private DateTime? _ReceivedDate;
        public DateTime? ReceivedDate
        {
            get
            {
                return _ReceivedDate;
            }
            set
            {
                SetPropertyValue(ref _ReceivedDate, value, "ReceivedDate");

            }
        }

        private bool? _IsCycleCal;
        public bool? IsCycleCal
        {
            get
            {
                return _IsCycleCal;
            }
            set
            {
                SetPropertyValue(ref _IsCycleCal, value, "IsCycleCal");

            }
        }


        private byte? _CalInterval;
        /// <summary>
        /// A nullable byte, so the stored interval can only be 0 to 255 or null. It is copied
        /// unchanged both ways with the UUT's CalInterval.
        /// </summary>
        public byte? CalInterval
        {
            get
            {
                return _CalInterval;
            }
            set
            {
                SetPropertyValue(ref _CalInterval, value, "CalInterval");

            }
        }


        private CalibrationIntervalDateType _CalIntervalDateType;
        public CalibrationIntervalDateType CalIntervalDateType
        {
            get
            {
                return _CalIntervalDateType;
            }
            set
            {
                SetPropertyValue(ref _CalIntervalDateType, value, "CalIntervalDateType");

            }
        }

        private DateTime? _CalDate;
        /// <summary>
        /// CalDate and DueDate are copied both ways as given. Nothing in this class derives one
        /// from the other or from CalInterval.
        /// </summary>
        public DateTime? CalDate
        {
            get
            {
                return _CalDate;
            }
            set
            {
                SetPropertyValue(ref _CalDate, value, "CalDate");

            }
        }


        private DateTime? _DueDate;
        public DateTime? DueDate
        {
            get
            {
                return _DueDate;
            }
            set
            {
                SetPropertyValue(ref _DueDate, value, "DueDate");

            }
        }

        private Customer _CustomerObject;
        /// <summary>
        /// The linked customer record. Customer, NewCustomerID and CustomerAddress are flat copies
        /// of it, and LoadUUTInfo rebuilds this record from those copies when deserialized data
        /// holds only the flat values.
        /// </summary>
        public Customer CustomerObject
        {
            get
            {
                return _CustomerObject;
            }
            set
            {
                SetPropertyValue(ref _CustomerObject, value, "CustomerObject");
            }
        }

        private string _InstallMode;
        public string InstallMode
        {
            get
            {
                return _InstallMode;
            }
            set
            {
                SetPropertyValue(ref _InstallMode, value, "InstallMode");
            }
        }

        private string _Remark;
        public string Remark
        {
            get
            {
                return _Remark;
            }
            set
            {
                SetPropertyValue(ref _Remark, value, "Remark");
            }
        }

        private DateTime? _CreateDate;
        public DateTime? CreateDate
        {
            get
            {
                return _CreateDate;
            }
            set
            {
                SetPropertyValue(ref _CreateDate, value, "CreateDate");
            }
        }

        private DateTime? _UpdateDate;
        public DateTime? UpdateDate
        {
            get
            {
                return _UpdateDate;
            }
            set
            {
                SetPropertyValue(ref _UpdateDate, value, "UpdateDate");
            }
        }

        private string _Operator;
        public string Operator
        {
            get
            {
                return _Operator;
            }
            set
            {
                SetPropertyValue(ref _Operator, value, "Operator");
            }
        }

        private bool? _IsDelete;
        public bool? IsDelete
        {
            get
            {
                return _IsDelete;
            }
            set
            {
                SetPropertyValue(ref _IsDelete, value, "IsDelete");
            }
        }

        /// <summary>
        /// Raw bytes of the extended fields, copied as they are between this object and the UUT. As
        /// an auto-property it raises no change notification; ExtendFieldsString is its text view.
        /// </summary>
        public byte[] ExtendFields
        { get; set; }

        /// <summary>
        /// Only caches the last converted text, because the getter rebuilds it from ExtendFields on
        /// every read and the bytes stay the one source. [NotMapped] keeps the text property out of
        /// the entity mapping.
        /// </summary>
        private string _ExtendFieldsString;
        // 扩展维修信息
        [NotMapped]
        public string ExtendFieldsString
        {
            get
            {
                // Decodes the bytes as UTF-8. A null array gives null and an empty array gives an
                // empty string.
                if (ExtendFields == null)
                {
                    _ExtendFieldsString = null;
                }
                else
                {
                    _ExtendFieldsString = Encoding.UTF8.GetString(ExtendFields);
                }
                return _ExtendFieldsString;
            }
            set
            {
                // Encodes the text as UTF-8 into ExtendFields, so "ab" becomes two bytes and each
                // CJK character usually becomes three. Assigning null clears the bytes. No
                // property change is raised either way.
                if (value == null)
                {
                    ExtendFields = null;
                }
                else
                {
                    ExtendFields = Encoding.UTF8.GetBytes(value);
                }
                _ExtendFieldsString = value;
            }
        }

        /// <summary>
        /// New instances start as FirstCalibration. ParseUUT and ConvertToUUT also replace Unknown
        /// with the default service condition from GlobalParam.
        /// </summary>
        private ServiceConditionType _ServiceCondition = ServiceConditionType.FirstCalibration;
        /// <summary>
        /// 送检条件
        /// </summary>
        public ServiceConditionType ServiceCondition
        {
            get
            {
                return _ServiceCondition;
            }
            set
            {
                SetPropertyValue(ref _ServiceCondition, value, "ServiceCondition");
            }
        }

        private BusinessType? _BusinessType;
        /// <summary>
        /// 业务类型
        /// </summary>
        public BusinessType? BusinessType
        {
            get
            {
                return _BusinessType;
            }
            set
            {
                SetPropertyValue(ref _BusinessType, value, () => BusinessType);
            }
        }


        private string _CalFee;
        /// <summary>
        /// 检费
        /// </summary>
        public string CalFee
        {
            get
            {
                return _CalFee;
            }
            set
            {
                SetPropertyValue(ref _CalFee, value, () => CalFee);
            }
        }

        /// <summary>
        /// [NonSerialized] keeps the linked UUT out of the blob that BuildInfo builds. An object
        /// restored by LoadUUTInfo therefore has no UUT until one is assigned, and ConvertToUUT
        /// would then create a new UUT.
        /// </summary>
        [NonSerialized]
        private UUT _UUT;
        public UUT UUT
        {
            get
            {
                return _UUT;
            }
            set
            {
                // NewCustomerID and the Customer name are refreshed from the new UUT only when the
                // link actually changes and that UUT has a customer. Assigning null, or a UUT
                // without a customer, leaves the earlier customer text in place.
                if (SetPropertyValue(ref _UUT, value, "UUT"))
                {
                    if (_UUT != null && _UUT.Customer != null)
                    {
                        NewCustomerID = _UUT.Customer.NewCustomerID;
                        Customer = _UUT.Customer.Name;

                    }
                }

            }
        }

        /// <summary>
        /// True when UUTID holds any non-empty text. A null or empty UUTID gives false.
        /// </summary>
        public bool IsRelatedToUUT
        {
            get
            {
                return !string.IsNullOrEmpty(this.UUTID);
            }
        }

        public bool IsTempField
        {
            get
            {
                // Returns false when UUTType is not set; otherwise it compares UUTType.ClassID
                // with 500. Changing UUTType raises no change for this property.
                if (UUTType == null)
                    return false;
                return UUTType.ClassID == 500;
            }
        }

        private string _ScheduleID;
        /// <summary>
        /// Copied from the UUT in ParseUUT. The CreateInstance overload that takes a scheduleID
        /// then overwrites it.
        /// </summary>
        public string ScheduleID
        {
            get
            {
                return _ScheduleID;
            }
            set
            {
                SetPropertyValue(ref _ScheduleID, value, "ScheduleID");
            }
        }

        /// <summary>
        /// IsNew, IsTempUUT and IsUserPluginUUT are plain fields, so they raise no change
        /// notification but are still saved in the binary blob. ParseUUT and ConvertToUUT copy the
        /// last two; IsNew is not touched in this class.
        /// </summary>
        public bool IsNew;

        public bool IsTempUUT;

        public bool IsUserPluginUUT;

        /// <summary>
        /// The base version builds a new empty list on every read, so items added to the returned
        /// list are lost. It is virtual so a derived type can expose its real measuring items.
        /// </summary>
        public virtual List<MeasuringGearBase> MeasuringItem
        {
            get
            {
                return new List<MeasuringGearBase>();
            }
        }

        public virtual MeasuringGearBase PresentMeasuringGear
        {
            // The base has no current measuring gear and returns null, so callers must handle null
            // for types that do not override it.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The range, accuracy and resolution texts are virtual auto-properties with no change
        /// notification in the base. A derived type may override them.
        /// </summary>
        public virtual string UUTRangeStr
        { get; set; }

        public virtual string AccuracyStr
        { get; set; }

        public virtual string OriginalAccuracyStr
        { get; set; }

        public virtual string OriginalAccuracy2Str
        { get; set; }

        public virtual string ResolutionStr
        { get; set; }

        private long _CustomerID;
        /// <summary>
        /// Numeric customer ID. Nothing in this class assigns it, so it keeps whatever a caller or
        /// deserialization supplied.
        /// </summary>
        public long CustomerID
        {
            get
            {
                return _CustomerID;
            }
            set
            {
                SetPropertyValue(ref _CustomerID, value, "CustomerID");
            }
        }

        private string _NewCustomerID;
        /// <summary>
        /// Text customer key. It is filled from the customer record by the UUT setter and by
        /// ParseUUT, and LoadUUTInfo uses it to rebuild CustomerObject.
        /// </summary>
        public string NewCustomerID
        {
            get
            {
                return _NewCustomerID;
            }
            set
            {
                SetPropertyValue(ref _NewCustomerID, value, "NewCustomerID");
            }
        }

        private string _Customer;
        /// <summary>
        /// Customer display name. ConvertToUUT writes it to the UUT's CustomerText whether or not a
        /// customer record exists.
        /// </summary>
        public string Customer
        {
            get
            {
                return _Customer;
            }
            set
            {
                SetPropertyValue(ref _Customer, value, "Customer");
            }
        }

        private string _CustomerAddress;
        /// <summary>
        /// ParseUUT clears this to an empty string whenever Customer ends up empty.
        /// </summary>
        public string CustomerAddress
        {
            get
            {
                return _CustomerAddress;
            }
            set
            {
                SetPropertyValue(ref _CustomerAddress, value, "CustomerAddress");
            }
        }

        private string _UserField;
        // 用户自定义区1
        public string UserField
        {
            get
            {
                return _UserField;
            }
            set
            {
                SetPropertyValue(ref _UserField, value, "UserField");
            }
        }

        private string _UserField2;
        // 用户自定义区2
        public string UserField2
        {
            get
            {
                return _UserField2;
            }
            set
            {
                SetPropertyValue(ref _UserField2, value, "UserField2");
            }
        }

        private CalibrationProfileBase _DUTProfile;
        /// <summary>
        /// Calibration profile, which the UUT carries as binary bytes in CalProfileData. ParseUUT
        /// deserializes it from those bytes and ConvertToUUT serializes it back.
        /// </summary>
        public CalibrationProfileBase DUTProfile
        {
            get
            {
                return _DUTProfile;
            }
            set
            {
                SetPropertyValue(ref _DUTProfile, value, "DUTProfile");
            }
        }

        private string _UserRecordNo;
        public string UserRecordNo
        {
            get
            {
                return _UserRecordNo;
            }
            set
            {
                SetPropertyValue(ref _UserRecordNo, value, "UserRecordNo");
            }
        }

        public string BindingSequenceNumber
        {
            // Joins the localized UUT label with SequenceNumber without a separator, so sequence 3
            // gives the label text followed by "3". The SequenceNumber setter raises this
            // property's change.
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + SequenceNumber.ToString();
            }
        }


        private bool _IsCalibrating = false;
        // 是否已经检定了
        public bool IsCalibrating
        {
            get
            {
                return _IsCalibrating;
            }
            set
            {
                SetPropertyValue(ref _IsCalibrating, value, "IsCalibrating");
            }
        }

        /// <summary>
        /// Base types have no automatic reading unit and return an empty string.
        /// </summary>
        public virtual string AutoReadingValueUnit
        {
            get { return string.Empty; }
        }
        #endregion


        /// <summary>
        /// Leaves every field at its initializer default, with no linked UUT and no UUTType.
        /// </summary>
        public UUTBaseInfo()
        {
        }

        public UUTBaseInfo(UUT uut)
        {
            // Links the UUT first, then copies its fields. ParseUUT is virtual, so an override in
            // a derived type runs here before that type's own constructor body. uut must not be
            // null, because ParseUUT reads its members without a check.
            this.UUT = uut;

            ParseUUT(uut);
        }

        /// <summary>
        /// A runtime device link that is excluded from both binary ([NonSerialized]) and XML
        /// ([XmlIgnore]) serialization. BuildInfo never saves it, so it must be reassigned after
        /// loading.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private ConfigurableDevice _SystemDevice;
        [XmlIgnore]
        public ConfigurableDevice SystemDevice
        {
            get
            {
                return _SystemDevice;
            }
            set
            {
                SetPropertyValue(ref _SystemDevice, value, "SystemDevice");
            }
        }

        /// <summary>
        /// 根据传入的UUT设置出轴UUT对象的其他属性
        /// </summary>
        /// <param name="uut"></param>
        public virtual void ParseUUT(UUT uut)
        {


            // Every assignment goes through the property setters, so each changed value raises its
            // notification and UUTID also refreshes IsRelatedToUUT. The order of the customer
            // steps below decides which customer values win.
            UUTType = uut.CurrentUUTType;
            SubUUTType = uut.UUTSubType; //子类型
            ScheduleID = uut.ScheduleID;
            UUTID = uut.UUTID;

            UUTName = uut.Name;
            Model = uut.Model;
            FactoryNo = uut.FactoryNo;
            SampleNo = uut.SampleNo;

            ReserveNoOne = uut.ReserveNoOne;
            ReserveNoTwo = uut.ReserveNoTwo;
            ConsignationNo = uut.ConsignationNo;
            DUTNo = uut.DUTNo;
            ManufactureDate = uut.ManufactureDate;
            Manufacturer = uut.ManufacturerName;
            Uncertainty = uut.Uncertainty;
            WorkMeidum = uut.WorkMedium;
            InstallLocation = uut.InstallLocation;
            ConnectionType = uut.ConnectionType;
            OtherInformation = uut.OtherInformation;
            UserField = uut.UserField;
            UserRecordNo = uut.UserRecordNo;
            ReceivedDate = uut.ReceiveDate;
            Catagory = uut.UUTCategory;
            IsCycleCal = uut.IsCycleCal;
            CalInterval = uut.CalInterval;
            CalIntervalDateType = uut.CalIntervalDateTypeObject;
            CalDate = uut.CalDate;
            DueDate = uut.DueDate;
            

            // The customer text is resolved in two steps: CustomerText first, then the record's
            // Name and Address when a record exists. For example, CustomerText "A" with no record
            // gives Customer "A", and a record named "B" makes it "B".
            CustomerObject = uut.Customer;
            Customer = uut.CustomerText;
            if (uut.Customer != null)
            {
                Customer = uut.Customer.Name;
                CustomerAddress = uut.Customer.Address;
            }
            // An empty customer name wipes the address, so no address remains without a customer
            // name.
            if (string.IsNullOrEmpty(Customer))
            {
                CustomerAddress = string.Empty;

            }

            InstallMode = uut.InstallMode;
            Remark = uut.Remark;
            CreateDate = uut.CreateDate;
            UpdateDate = uut.UpdateDate;
            Operator = uut.Operator;
            IsDelete = uut.IsDelete;
            ServiceCondition = uut.ServiceCondition;
            IsTempUUT = uut.IsTemporaryUUT;
            IsUserPluginUUT = uut.IsUserPluinUUT;
            CalFee = uut.CalFee;

            IsCalibrating = uut.IsCalibrating;


            // Unknown is treated as unset and replaced with the globally configured default.
            if (ServiceCondition == ServiceConditionType.Unknown)
            {
                ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            }


            // A present BusinessTypeID is parsed into a BusinessType. An absent one sets null,
            // which clears any earlier value.
            if (uut.BusinessTypeID.HasValue)
            {
                BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Parse(uut.BusinessTypeID.Value);
            }
            else
            {
                BusinessType = null;
            }


            // Replaces ExtendFields outright, so a UUT without extended data leaves it null.
            ExtendFields = uut.ExtendFields;

            // This second customer pass also takes NewCustomerID from the record. After it,
            // Customer and CustomerAddress hold the record's values whenever a record exists.
            if (uut.Customer != null)
            {
                NewCustomerID = uut.Customer.NewCustomerID;
                Customer = uut.Customer.Name;
                CustomerAddress = uut.Customer.Address;
            }

            if (string.IsNullOrEmpty(Customer))
            {
                CustomerAddress = string.Empty;
            }

            if (uut.UUTCategory != null)
            {
                Catagory = uut.UUTCategory;
            }


            #region 计量器具校准曲线
            //计量器具校准曲线
            if (uut.CalProfileData != null)
            {
                // Runs only when CalProfileData is present, so a UUT without profile data leaves
                // any existing DUTProfile in place. The 'as' cast gives null if the bytes hold
                // another type.
                DUTProfile = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;
            }
            #endregion


            IsTDAPDevice = uut.IsTDAPUUT;


        }

        /// <summary>
        /// 将对象UUTBaseInfo转成UUT
        /// </summary>
        /// <returns></returns>
        public virtual UUT ConvertToUUT()
        {

            // Reuses the linked UUT, so the caller gets back the same record it parsed, updated in
            // place. Only an unlinked object, such as one from LoadUUTInfo, creates a new UUT, and
            // the UUT setter then links it.
            if (UUT == null) UUT = new UUT();

            // UUTType must be set, because its ClassID is read without a null check and passed to
            // UUTTypeHelper to derive the UUT's classification.
            UUT.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTType.ClassID);
            UUT.CurrentUUTType = UUTType;

            UUT.ScheduleID = ScheduleID;
            UUT.UUTID = UUTID;
            UUT.Name = UUTName;
            UUT.Model = Model;
            UUT.FactoryNo = FactoryNo;
            UUT.SampleNo = SampleNo;

            UUT.ReserveNoOne = ReserveNoOne;
            UUT.ReserveNoTwo = ReserveNoTwo;
            UUT.ConsignationNo = ConsignationNo;
            UUT.DUTNo = DUTNo;
            UUT.ManufactureDate = ManufactureDate;
            UUT.ManufacturerName = Manufacturer;
            UUT.Uncertainty = Uncertainty;
            UUT.WorkMedium = WorkMeidum;
            UUT.InstallLocation = InstallLocation;
            UUT.UserField = UserField;
            UUT.UserRecordNo = UserRecordNo;
            UUT.ReceiveDate = ReceivedDate;
            UUT.UUTCategory = Catagory;
            // NewCategoryID follows the category. With no category, the UUT keeps whatever
            // NewCategoryID it already had.
            if (UUT.UUTCategory != null)
                UUT.NewCategoryID = UUT.UUTCategory.NewCategoryID;
            UUT.IsCycleCal = IsCycleCal;
            UUT.CalInterval = CalInterval;
            UUT.CalIntervalDateTypeObject = CalIntervalDateType;
            UUT.CalDate = CalDate;
            UUT.DueDate = DueDate;

            // The customer record and the customer text are written separately, so CustomerText
            // gets the flat name even when CustomerObject is null.
            UUT.Customer = CustomerObject;
            UUT.CustomerText = Customer;
            UUT.InstallMode = InstallMode;
            UUT.ConnectionType = ConnectionType;
            UUT.OtherInformation = OtherInformation;
            UUT.Remark = Remark;
            UUT.CreateDate = CreateDate;
            UUT.UpdateDate = UpdateDate;
            UUT.Operator = Operator;
            UUT.IsDelete = IsDelete;

            UUT.ExtendFields = ExtendFields;

            UUT.ServiceCondition = ServiceCondition;
            UUT.IsTemporaryUUT = this.IsTempUUT;
            UUT.IsUserPluinUUT = this.IsUserPluginUUT;
            UUT.CalFee = this.CalFee;
            UUT.IsCalibrating = IsCalibrating;

            // Applies the same Unknown-to-default rule as ParseUUT, this time on the UUT side, so
            // the record written here does not keep Unknown.
            if (UUT.ServiceCondition == ServiceConditionType.Unknown)
            {
                UUT.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            }


            // Only a real business type is written. Null or Unknow leaves the UUT's existing
            // BusinessTypeID unchanged rather than clearing it.
            if (BusinessType != null && BusinessType != Cal2.DomainModel.TestConfiguration.BusinessType.Unknow)
            {
                UUT.BusinessTypeID = BusinessType.Value.TypeID;
            }

            #region 计量器具校准曲线
            // The profile bytes come from the serialized stream's buffer. A null DUTProfile or a
            // null stream leaves CalProfileData as it was.
            if (DUTProfile != null)
            {
                using (MemoryStream ms = SerializerFactory.BinarySerialize(this.DUTProfile))
                {
                    if (ms != null)
                        UUT.CalProfileData = ms.GetBuffer();
                }
            }
            #endregion

            UUT.IsTDAPUUT = IsTDAPDevice;

            return UUT;
        }

        /// <summary>
        /// The base tooltip is empty; the method is virtual so derived types can describe
        /// themselves.
        /// </summary>
        public virtual string GetUUTToolTip()
        { return string.Empty; }


        /// <summary>
        /// Chooses the concrete info class from uut.UUTTypeID. A null ID, or an ID with no matching
        /// case, returns null, so callers must check the result. uut itself must not be null.
        /// </summary>
        public static UUTBaseInfo CreateInstance(UUT uut)
        {
            UUTBaseInfo result = null;
            if (uut.UUTTypeID != null)
            {
                // Case values are UUT type IDs compared exactly. A new device type needs a case
                // here and a matching case in CreateInstance(int?), so both overloads build the
                // same class for one ID.
                switch (uut.UUTTypeID.Value)
                {
                    case 100100:
                        result = new DialPressureGaugeInfo(uut);//指针压力计
                        break;
                    case 100200:
                        result = new DigitalPressureGaugeInfo(uut);
                        break;
                    case 100105:
                        result = new ElectricContactPressureGaugeInfo(uut);//电接点压力计
                        break;
                    case 100110:
                        result = new PrecisionPressureGaugeInfo(uut);//精密压力表
                        break;
                    case 100300:
                        result = new PressureTransmitterInfo(uut);//压力变送器
                        break;
                    case 100400:
                        result = new PressureSwitchInfo(uut);//压力开关
                        break;
                    case 100600:
                        result = new PressureSensorInfo(uut);//压力传感器
                        break;
                    case 100700:
                        result = new PressureControllerInfo(uut);//压力控制器
                        break;
                    case 100800:
                        result = new SphygmomanometerInfo(uut);//血压计
                        break;
                    case 100900:
                        result = new PressureRegulatorInfo(uut);//压力调节器
                        break;
                    case 100910:
                        result = new PressureRegulatorWithFlowmeterInfo(uut);
                        break;
                    case 1001000:
                        result = new LocomotivePressureGaugeInfo(uut);//机车压力表
                        break;
                    case 1001100:
                        result = new IPConvertersInfo(uut);//电/气转换器
                        break;
                    case 1001210:
                        result = new DigitalBarometerInfo(uut);//数字气压计
                        break;
                    case 1001200:
                        result = new AneroidBarometerInfo(uut);//空盒气压计
                        break;
                    case 200100:
                        result = new CheapMetalTCInfo(uut);
                        break;
                    case 200000:
                        result = new NobleMetalTCInfo(uut);
                        break;
                    case 200300:
                        result = new STDSTCInfo(uut);
                        break;
                    case 200200:
                        result = new RTDInfo(uut);
                        break;
                    case 200400:
                        result = new ThermistorThermometerInfo(uut);
                        break;
                    case 210020:
                        result = new BimetalThermometerInfo(uut);
                        break;
                    case 210040:
                        result = new DigitalThermometerInfo(uut);
                        break;
                    case 210000:
                        result = new GlassLiquidThermometerInfo(uut);
                        break;
                    case 210050:
                        result = new ClinicalThermometerInfo(uut);
                        break;
                    case 210070:
                        result = new InfraredThermometerInfo(uut);
                        break;
                    case 210010:
                        result = new PressureFilledThermometerInfo(uut);
                        break;
                    case 210060:
                        result = new TransformerWindingThermometerInfo(uut);
                        break;
                    case 220000:
                        result = new TemperatureIndicationController(uut);
                        break;
                    case 220010:
                        result = new TemperatureTransmitterInfo(uut);
                        break;
                    case 210080:
                        result = new MedicalElectronicThermometerInfo(uut);
                        break;
                    case 220020:
                        result = new TemperatureSwitchInfo(uut);
                        break;
                    case 210030:
                        result = new SurfaceThermometerInfo(uut);
                        break;
                    case 200500:
                        result = new SPRTInfo(uut);
                        break;
                    case 400020:
                        result = new Process.Pro_TemperatureTransmitterGaugeInfo(uut);
                        break;
                    case 400010:
                        result = new Process.Pro_TemperatureIndicatorGaugeInfo(uut);
                        break;
                    case 400080:
                        result = new Process.Pro_AnalogIndicatorGaugeInfo(uut);
                        break;
                    case 400040:
                        result = new Process.Pro_CircuitDetectorInfo(uut);
                        break;
                    case 400060:
                        result = new Process.Pro_TemperatureDisplayGaugeInfo(uut);
                        break;
                    case 400070:
                        result = new Process.Pro_MovingCoilIndicatorGaugeInfo(uut);
                        break;
                    case 400050:
                        result = new Process.Pro_MeasurementRecorderInfo(uut);
                        break;
                    case 400030:
                        result = new Process.Pro_TemperatureSwitchGaugeInfo(uut);
                        break;
                    case 400090:
                        result = new Process.Pro_TemperatureControllerInfo(uut);
                        break;
                    case 320010:
                        result = new Process.FLOWDeltaPressureFlowmetersGaugeInfo(uut);
                        break;
                    case 320020:
                        result = new Process.FLOWInstantaneousFlowmetersGaugeInfo(uut);
                        break;
                    case 320040:
                        result = new Process.FLOWTachometersVortexMetersGaugeInfo(uut);
                        break;
                    case 320030:
                        result = new Process.FLOWVolumeTotalizersGaugeInfo(uut);
                        break;
                    case 330010:
                        result = new Process.LOOPIndicatorsGaugeInfo(uut);
                        break;
                    case 330040:
                        result = new Process.LOOPLimitSwitchesAlarmsGaugeInfo(uut);
                        break;
                    case 330020:
                        result = new Process.LOOPSignalIsolatorConvertersGaugeInfo(uut);
                        break;
                    case 330030:
                        result = new Process.LOOPSensorsTransmittersGaugeInfo(uut);
                        break;
                    case 500010:
                        result = new EnvironmentalTestEquipmentInfo(uut);
                        break;
                    case 500020:
                        result = new ThermalTreatmentFurnaceInfo(uut);
                        break;
                    case 600010:
                        result = new DigitalThermohygrometerInfo(uut);
                        break;
                    case 600020:
                        result = new MechanicalThermohygrometerInfo(uut);
                        break;
                    case 1001600:
                        result = new BloodPressureSimulatorInfo(uut);
                        break;
                    case 1001500:
                        result = new PressureScannerInfo(uut);
                        break;
                    case 600030:
                        result = new TemperatureHumidityTransmitterInfo(uut);
                        break;
                    case 1001400:
                        result = new AtmosphericPressureSensorInfo(uut);
                        break;
                    case 600040:
                        result = new HumiditySensorInfo(uut);
                        break;
                    case 600100:
                        result = new DewPointHygrometerInfo(uut);
                        break;
                    case 700010:
                        result = new DigitalMultimeterInfo(uut);
                        break;
                    case 700020:
                        result = new BenchtopDigitalMultimeterInfo(uut);
                        break;    
                }
                // Parses again after the object is fully built, so the ParseUUT override runs once
                // the derived constructor has finished, whatever that constructor did with uut.
                if (result != null)
                {
                    result.ParseUUT(uut);
                }

            }
            return result;
        }

        /// <summary>
        /// Builds an empty instance for a type ID, with no UUT attached and no parsing. A null or
        /// unmatched ID returns null. UUTType is left unset, so it must be assigned before
        /// ConvertToUUT or CacheSave.
        /// </summary>
        public static UUTBaseInfo CreateInstance(int? uutTypeID)
        {
            UUTBaseInfo result = null;
            if (uutTypeID != null)
            {
                switch (uutTypeID.Value)
                {
                    case 100100:
                        result = new DialPressureGaugeInfo();//指针压力计
                        break;
                    case 100200:
                        result = new DigitalPressureGaugeInfo();
                        break;
                    case 100105:
                        result = new ElectricContactPressureGaugeInfo();//电接点压力计
                        break;
                    case 100110:
                        result = new PrecisionPressureGaugeInfo();//精密压力表
                        break;
                    case 100300:
                        result = new PressureTransmitterInfo();//压力变送器
                        break;
                    case 100400:
                        result = new PressureSwitchInfo();//压力开关
                        break;
                    case 100600:
                        result = new PressureSensorInfo();//压力传感器
                        break;
                    case 100700:
                        result = new PressureControllerInfo();//压力控制器
                        break;
                    case 100800:
                        result = new SphygmomanometerInfo();//血压计
                        break;
                    case 100900:
                        result = new PressureRegulatorInfo();//压力调节器
                        break;
                    case 100910:
                        result = new PressureRegulatorWithFlowmeterInfo();
                        break;
                    case 1001000:
                        result = new LocomotivePressureGaugeInfo();//机车压力表
                        break;
                    case 1001100:
                        result = new IPConvertersInfo();//电/气转换器
                        break;
                    case 1001210:
                        result = new DigitalBarometerInfo();//数字气压计
                        break;
                    case 1001200:
                        result = new AneroidBarometerInfo();//空盒气压计
                        break;
                    case 200100:
                        result = new CheapMetalTCInfo();
                        break;
                    case 200000:
                        result = new NobleMetalTCInfo();
                        break;
                    case 200300:
                        result = new STDSTCInfo();
                        break;
                    case 200200:
                        result = new RTDInfo();
                        break;
                    case 200400:
                        result = new ThermistorThermometerInfo();
                        break;
                    case 210020:
                        result = new BimetalThermometerInfo();
                        break;
                    case 210040:
                        result = new DigitalThermometerInfo();
                        break;
                    case 210000:
                        result = new GlassLiquidThermometerInfo();
                        break;
                    case 210050:
                        result = new ClinicalThermometerInfo();
                        break;
                    case 210070:
                        result = new InfraredThermometerInfo();
                        break;
                    case 210010:
                        result = new PressureFilledThermometerInfo();
                        break;
                    case 210060:
                        result = new TransformerWindingThermometerInfo();
                        break;
                    case 220000:
                        result = new TemperatureIndicationController();
                        break;
                    case 220010:
                        result = new TemperatureTransmitterInfo();
                        break;
                    case 210080:
                        result = new MedicalElectronicThermometerInfo();
                        break;
                    case 220020:
                        result = new TemperatureSwitchInfo();
                        break;
                    case 210030:
                        result = new SurfaceThermometerInfo();
                        break;
                    case 200500:
                        result = new SPRTInfo();
                        break;
                    case 400020:
                        result = new Process.Pro_TemperatureTransmitterGaugeInfo();
                        break;
                    case 400010:
                        result = new Process.Pro_TemperatureIndicatorGaugeInfo();
                        break;
                    case 400080:
                        result = new Process.Pro_AnalogIndicatorGaugeInfo();
                        break;
                    case 400040:
                        result = new Process.Pro_CircuitDetectorInfo();
                        break;
                    case 400060:
                        result = new Process.Pro_TemperatureDisplayGaugeInfo();
                        break;
                    case 400070:
                        result = new Process.Pro_MovingCoilIndicatorGaugeInfo();
                        break;
                    case 400050:
                        result = new Process.Pro_MeasurementRecorderInfo();
                        break;
                    case 400030:
                        result = new Process.Pro_TemperatureSwitchGaugeInfo();
                        break;
                    case 400090:
                        result = new Process.Pro_TemperatureControllerInfo();
                        break;
                    case 320010:
                        result = new Process.FLOWDeltaPressureFlowmetersGaugeInfo();
                        break;
                    case 320020:
                        result = new Process.FLOWInstantaneousFlowmetersGaugeInfo();
                        break;
                    case 320040:
                        result = new Process.FLOWTachometersVortexMetersGaugeInfo();
                        break;
                    case 320030:
                        result = new Process.FLOWVolumeTotalizersGaugeInfo();
                        break;
                    case 330010:
                        result = new Process.LOOPIndicatorsGaugeInfo();
                        break;
                    case 330040:
                        result = new Process.LOOPLimitSwitchesAlarmsGaugeInfo();
                        break;
                    case 330020:
                        result = new Process.LOOPSignalIsolatorConvertersGaugeInfo();
                        break;
                    case 330030:
                        result = new Process.LOOPSensorsTransmittersGaugeInfo();
                        break;
                    case 500010:
                        result = new EnvironmentalTestEquipmentInfo();
                        break;
                    case 500020:
                        result = new ThermalTreatmentFurnaceInfo();
                        break;
                    case 600010:
                        result = new DigitalThermohygrometerInfo();
                        break;
                    case 600020:
                        result = new MechanicalThermohygrometerInfo();
                        break;
                    case 600030:
                        result = new TemperatureHumidityTransmitterInfo();
                        break;
                    case 1001600:
                        result = new BloodPressureSimulatorInfo();
                        break;
                    case 1001500:
                        result = new PressureScannerInfo();
                        break;
                    case 1001400:
                        result = new AtmosphericPressureSensorInfo();
                        break;
                    case 600040:
                        result = new HumiditySensorInfo();
                        break;
                    case 600100:
                        result = new DewPointHygrometerInfo();
                        break;
                    case 700010:
                        result = new DigitalMultimeterInfo();
                        break;
                    case 700020:
                        result = new BenchtopDigitalMultimeterInfo();
                        break;
                }

            }
            return result;
        }


        /// <summary>
        /// Selects and parses exactly like CreateInstance(UUT), then replaces the ScheduleID copied
        /// from uut with the given value. A null result is passed through.
        /// </summary>
        public static UUTBaseInfo CreateInstance(UUT uut, string scheduleID)
        {
            UUTBaseInfo result = CreateInstance(uut);
            if (result != null)
                result.ScheduleID = scheduleID;
            return result;
        }

        public static UUTBaseInfo LoadUUTInfo(byte[] data)
        {
            // Reverses BuildInfo: decompresses the bytes, binary-deserializes them and casts the
            // result to UUTBaseInfo, so data holding another type gives null. Errors propagate to
            // the caller; CacheLoad catches them. The runtime type is the saved derived class, so
            // the type checks below apply.
            UUTBaseInfo uutInfo = SerializerFactory.BinaryDeserialize(typeof(UUTBaseInfo), ZipHelper.DecompressBytes(data)) as UUTBaseInfo;

            if (uutInfo == null)
                return null;

            // Restores a customer record from the flat fields when the blob has a name but no
            // record. For example, Customer "B" with CustomerObject null yields a new Customer
            // named "B" carrying the saved NewCustomerID and address.
            if (uutInfo.CustomerObject == null && !string.IsNullOrEmpty(uutInfo.Customer))
            {
                uutInfo.CustomerObject = new DomainModel.Customer()
                {
                    NewCustomerID = uutInfo.NewCustomerID,
                    Name = uutInfo.Customer,
                    Address = uutInfo.CustomerAddress
                };
            }

            #region 为Patch

            // Fills in references and defaults that saved data may lack, based on the object's
            // runtime type.
            if (uutInfo is PressureGaugeInfo)
            {

                PressureGaugeInfo pressUUT = uutInfo as PressureGaugeInfo;
                if (pressUUT.Range != null && !pressUUT.Range.IsEmpty())
                {
                    // Re-resolves the range unit's BaseUnit from its NewBaseUnitID when the
                    // reference is missing but the ID is known. A unit that already has a
                    // BaseUnit, or has no ID, is left alone.
                    if (pressUUT.Range.Unit != null
                        && pressUUT.Range.Unit.BaseUnit == null
                        && string.IsNullOrEmpty(pressUUT.Range.Unit.NewBaseUnitID) == false)
                    {
                        pressUUT.Range.Unit.BaseUnit = Unit.GetUnitByID(pressUUT.Range.Unit.NewBaseUnitID);
                    }
                }


                // Checked only inside the PressureGaugeInfo branch. An unset adjust type becomes
                // TwoAdjustment.
                if (uutInfo is ElectricContactPressureGaugeInfo)
                {
                    ElectricContactPressureGaugeInfo ecpUUT = uutInfo as ElectricContactPressureGaugeInfo;
                    if (ecpUUT.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.Unknow)
                        ecpUUT.ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.TwoAdjustment;
                }
            }


            if (uutInfo is TemperatureUUTInfo)
            {
                TemperatureUUTInfo tempUUT = uutInfo as TemperatureUUTInfo;
                // Fills a missing UUTTypeID on each accuracy from the UUT type and leaves IDs that
                // already have a value. UUTType must be set when either accuracy lacks an ID.
                if (tempUUT.Accuracy != null)
                    if (!tempUUT.Accuracy.UUTTypeID.HasValue)
                        tempUUT.Accuracy.UUTTypeID = tempUUT.UUTType.UUTTypeID;

                if (tempUUT.Accuracy2 != null)
                    if (!tempUUT.Accuracy2.UUTTypeID.HasValue)
                        tempUUT.Accuracy2.UUTTypeID = tempUUT.UUTType.UUTTypeID;

            }
            #endregion

            return uutInfo;

        }

        /// <summary>
        /// 构建被检器具信息的二进制数据(压缩后的数据)
        /// </summary>
        /// <returns></returns>
        public virtual byte[] BuildInfo()
        {
            // Serializes this whole object, derived fields included, and compresses the stream's
            // buffer. A null or empty stream returns null.
            using (MemoryStream ms = SerializerFactory.BinarySerialize(this))
            {
                if (ms != null && ms.Length > 0)//将数据流转换成数组
                {
                    return ZipHelper.CompressBytes(ms.GetBuffer());
                }
                return null;
            }
        }

        /// <summary>
        /// Stores this object as the cached template for its UUT type, one file per type ID,
        /// replacing any earlier file. It returns false instead of throwing on any failure,
        /// including a null UUTType.
        /// </summary>
        public virtual bool CacheSave()
        {
            try
            {
                // The folder path is the temp config path with the type ID appended directly, so
                // base path P and ID 7 give "P7". The file inside it is always named UUTBase.dat.
                string FilePath = string.Format("{0}{1}", Cal2FileSystem.Instance.UUTTempConfigPath, this.UUTType.UUTTypeID);
                if (!Directory.Exists(FilePath))
                {
                    Directory.CreateDirectory(FilePath);
                }
                string fullFilePath = string.Format("{0}\\UUTBase.dat", FilePath);
                {
                    // FileMode.Create truncates an existing file, so the cache holds only the
                    // latest save for that type.
                    using (FileStream fStream = new FileStream(fullFilePath, FileMode.Create))
                    {
                        // If BuildInfo returns null, reading data.Length throws, and the catch
                        // turns that into false.
                        byte[] data = this.BuildInfo();
                        fStream.Write(data, 0, data.Length);
                        fStream.Flush();
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the template that CacheSave stored for a UUT type. A missing file, a null type, or
        /// any read or decode error returns null. The folder is created if absent even when nothing
        /// can be read from it.
        /// </summary>
        public static UUTBaseInfo CacheLoad(UUTType uutType)
        {
            try
            {
                string FilePath = string.Format("{0}{1}", Cal2FileSystem.Instance.UUTTempConfigPath, uutType.UUTTypeID);
                if (!Directory.Exists(FilePath))
                {
                    Directory.CreateDirectory(FilePath);
                }
                string fullFilePath = string.Format("{0}\\UUTBase.dat", FilePath);
                if (File.Exists(fullFilePath))
                {
                    using (FileStream fStream = new FileStream(fullFilePath, FileMode.Open))
                    {
                        BinaryReader br = new BinaryReader(fStream);

                        // Reads the whole file in one call, and the length is cast to int, so the
                        // file must stay below int.MaxValue bytes.
                        byte[] data = br.ReadBytes((int)fStream.Length);

                        // LoadUUTInfo applies the same customer rebuild and type-specific patches
                        // as for any other blob.
                        UUTBaseInfo uutInfo = UUTBaseInfo.LoadUUTInfo(data);
                        return uutInfo;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Position number used in BindingSequenceNumber. A change also raises
        /// BindingSequenceNumber so that label refreshes.
        /// </summary>
        private int _SequenceNumber;
        /// <summary>
        /// 序列号
        /// </summary>
        public int SequenceNumber
        {
            get
            {
                return _SequenceNumber;
            }
            set
            {
                if (SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"))
                {
                    RaisePropertyChanged("BindingSequenceNumber");
                }
            }
        }


        /// <summary>
        /// Check state shown as a column in the UUT tree list. Its change is raised only when
        /// SetPropertyValue reports a new value.
        /// </summary>
        private bool _IsChecked = false;
        /// <summary>
        /// 是否被检定，用于UUTTreeList中作为列的显示数据
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                if (SetPropertyValue(ref _IsChecked, value, "IsChecked"))
                {
                    RaisePropertyChanged("IsChecked");
                }
            }

        }

        /// <summary>
        /// Base types need no channel configuration; the property is virtual so types that do can
        /// return true.
        /// </summary>
        public virtual bool IsNeedConfigChannel
        {
            get
            {
                return false;
            }
        }


        public virtual string GetMeasureRangeUnit()
        {
            return string.Empty;
        }

        /// <summary>
        /// Falls back to the measuring range unit, so a type whose output unit matches its input
        /// unit only needs to override GetMeasureRangeUnit.
        /// </summary>
        public virtual string GetOutputRangeUnit()
        {
            return GetMeasureRangeUnit();
        }


        /// <summary>
        /// 是否是ＴＤＡＰ通讯设备
        /// </summary>
        public bool IsTDAPDevice { get; set; }

        /// <summary>
        /// Serial communication address, shown first in TdapDCInfoDescription. This class does not
        /// copy it to or from the UUT.
        /// </summary>
        private string _DeviceAddress;
        /// <summary>
        /// 被检器具串口通信地址。由于这个属性所有TDAP器具都会有，所以放在这里。
        /// 11-12-8 未来做屏蔽修改需要注意是否影响下面的_TdapDCInfo属性
        /// </summary>
        public string DeviceAddress
        {
            get
            {
                return _DeviceAddress;
            }
            set
            {
                SetPropertyValue(ref _DeviceAddress, value, () => DeviceAddress);
            }
        }

        private TdapDCInfo _TdapDCInfo;
        /// <summary>
        /// TDAP设备使用的型号信息
        /// </summary>
        public TdapDCInfo TdapDCInfo
        {
            get
            {
                return _TdapDCInfo;
            }
            set
            {
                SetPropertyValue(ref _TdapDCInfo, value, () => TdapDCInfo);
                // Raises TdapDCInfoDescription on every assignment, even when SetPropertyValue
                // sees no change.
                RaisePropertyChanged(() => TdapDCInfoDescription);
            }
        }


        /// <summary>
        /// TdapDCInfo的内容描述
        /// </summary>
        public string TdapDCInfoDescription
        {
            get
            {
                if (TdapDCInfo != null)
                {
                    // Builds three lines separated by CR LF, each a localized label followed by a
                    // value: the address, the component Id and the component Name. With no
                    // TdapDCInfo it returns an empty string, even if DeviceAddress is set.
                    return string.Format("{0}: {1}\r\n{2}: {3}\r\n{4}: {5}",
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUCATIONADDRESS"),
                        DeviceAddress,
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TDAP_COMPONENT_ID"),
                        TdapDCInfo.Id,
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TDAP_COMPONENT_NAME"),
                        TdapDCInfo.Name);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #region UUT编码

        /// <summary>
        /// Sends a generated number to the field whose global setting has the same ID, checking
        /// FactoryNo, SampleNo, ConsignationNo, ReserveNoOne, ReserveNoTwo and DUTNo in that order.
        /// The first match wins, and an unmatched setting changes nothing. setting must not be
        /// null.
        /// </summary>
        public void UpdateFieldByNumberSetting(NumberSetting setting, string value)
        {
            if (setting.ID == GlobalParam.Instance.FactoryNoSetting.ID)
                FactoryNo = value;
            else if (setting.ID == GlobalParam.Instance.SampleNoSetting.ID)
                SampleNo = value;
            else if (setting.ID == GlobalParam.Instance.ConsignationNoSetting.ID)
                ConsignationNo = value;
            else if (setting.ID == GlobalParam.Instance.ReserveNoOneSetting.ID)
                ReserveNoOne = value;
            else if (setting.ID == GlobalParam.Instance.ReserveNoTwoSetting.ID)
                ReserveNoTwo = value;
            else if (setting.ID == GlobalParam.Instance.DUTNoSetting.ID)
                DUTNo = value;
        }

        /// <summary>
        /// Reads back the field that UpdateFieldByNumberSetting would write for the same setting,
        /// matching IDs in the same order. A null or unmatched setting falls back to FactoryNo.
        /// </summary>
        public string GetNoByNumberSetting(NumberSetting setting)
        {
            if (setting != null)
            {
                if (setting.ID == GlobalParam.Instance.FactoryNoSetting.ID)
                    return FactoryNo;
                else if (setting.ID == GlobalParam.Instance.SampleNoSetting.ID)
                    return SampleNo;
                else if (setting.ID == GlobalParam.Instance.ConsignationNoSetting.ID)
                    return ConsignationNo;
                else if (setting.ID == GlobalParam.Instance.ReserveNoOneSetting.ID)
                    return ReserveNoOne;
                else if (setting.ID == GlobalParam.Instance.ReserveNoTwoSetting.ID)
                    return ReserveNoTwo;
                else if (setting.ID == GlobalParam.Instance.DUTNoSetting.ID)
                    return DUTNo;

            }

            return FactoryNo;
        }
        #endregion
    }
}
