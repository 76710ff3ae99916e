/*
 * Defines the abstract base that every instrument record derives from, holding identification,
 * ownership, installation, calibration-schedule and test-profile fields, plus a data version
 * string, and is serialized through InstrumentJsonConverter. Create and GetInstrumentType turn an
 * InstrumentType enum value into an object. GetInstrumentType scans the public subclasses of
 * Instrument in this assembly for an InstrumentTypeLocator attribute whose IsEqualType accepts the
 * value. Create then instantiates the class it found through its parameterless constructor. The
 * concrete subclasses shown also set InstrumentType in that constructor to the value their
 * attribute names, so an object built this way carries the enum it was created from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Json.Converters;
using Selbera.ACal.Dto.Profiles;

namespace Selbera.ACal.Dto.Instruments
{
    /// <summary>
    /// 仪表基类
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(InstrumentJsonConverter))]
    public abstract class Instrument : IDataVersion
    {
        private string _Category;
        /// <summary>
        /// Name alone starts as an empty string; every other backing string field starts null.
        /// </summary>
        private string _Name = "";
        private string _Model;
        private string _FactoryNo;
        private string _SampleNo;
        private string _ReserveNoOne;
        private string _ReserveNoTwo;
        private string _Manufacturer;
        private DateTime? _ManufactureDate;
        private string _Remark;
        /// <summary>
        /// CreatedTime and UpdateDate are non-nullable, so an unset value reads as
        /// DateTime.MinValue, whereas the dates declared nullable stay null.
        /// </summary>
        private DateTime _CreatedTime;
        private DateTime _UpdateDate;
        private string _Uncertainty;
        private string _EUncertainty;
        private string _Operator;
        private string _ConnectionType;
        private string _OtherInformation;
        private DateTime? _LatestCalDate;
        private DateTime? _DueDate;

        /// <summary>
        /// Not assigned here; each concrete subclass sets its own value in its constructor.
        /// </summary>
        public InstrumentType InstrumentType { get; set; }

        /// <summary>
        /// A private auto-property acting as the backing store for ID, where the other wrapped
        /// properties use plain fields.
        /// </summary>
        private string _ID { get; set; }

        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Category
        {
            get { return _Category; }
            set { _Category = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Model
        {
            get { return _Model; }
            set { _Model = value; }
        }

        public string FactoryNo
        {
            get { return _FactoryNo; }
            set { _FactoryNo = value; }
        }

        public string SampleNo
        {
            get { return _SampleNo; }
            set { _SampleNo = value; }
        }

        public string DUTNo { get; set; }

        public string OrderNo { get; set; }

        public string ReserveNoOne
        {
            get { return _ReserveNoOne; }
            set { _ReserveNoOne = value; }
        }

        public string ReserveNoTwo
        {
            get { return _ReserveNoTwo; }
            set { _ReserveNoTwo = value; }
        }

        public string Manufacturer
        {
            get { return _Manufacturer; }
            set { _Manufacturer = value; }
        }

        public DateTime? ManufactureDate
        {
            get { return _ManufactureDate; }
            set { _ManufactureDate = value; }
        }

        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        public DateTime CreatedTime
        {
            get { return _CreatedTime; }
            set { _CreatedTime = value; }
        }

        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

        public string Uncertainty
        {
            get { return _Uncertainty; }
            set { _Uncertainty = value; }
        }

        public string EUncertainty
        {
            get { return _EUncertainty; }
            set { _EUncertainty = value; }
        }

        public string Operator
        {
            get { return _Operator; }
            set { _Operator = value; }
        }

        public string ConnectionType
        {
            get { return _ConnectionType; }
            set { _ConnectionType = value; }
        }

        public string OtherInformation
        {
            get { return _OtherInformation; }
            set { _OtherInformation = value; }
        }

        public string ExtendFieldsString { get; set; }

        public ServiceCondition Condition { get; set; }

        public TestCycle CalCycle { get; set; }

        public DateTime? LatestCalDate
        {
            get { return _LatestCalDate; }
            set { _LatestCalDate = value; }
        }

        public DateTime? DueDate
        {
            get { return _DueDate; }
            set { _DueDate = value; }
        }

        public InstrumentTestProfileBase TestProfile { get; set; }

        public InstrumentOwner Owner { get; set; }

        public InstrumentInstallationInfo Installation { get; set; }

        public DateTime? ReceivedDate { get; set; }

        public string CalFee { get; set; }

        public string DataVersion { get; set; }

        /// <summary>
        /// Stamps DataVersion with "1.0" and is virtual so a subclass can stamp a different string;
        /// nothing in this class calls it.
        /// </summary>
        public virtual void UpdateVersion()
        {
            DataVersion = "1.0";
        }

        /// <summary>
        /// 按仪表类型创建仪表实例
        /// </summary>
        public static Instrument Create(InstrumentType type)
        {
            Type instrumentClass = GetInstrumentType(type);
            if (instrumentClass == null)
            {
                // No class matched the enum value, so the caller gets null instead of an
                // exception.
                return null;
            }
            // The parameterless constructor is the one run, which is where each concrete subclass
            // sets InstrumentType.
            return Activator.CreateInstance(instrumentClass) as Instrument;
        }

        /// <summary>
        /// 按仪表类型查找仪表类
        /// </summary>
        public static Type GetInstrumentType(InstrumentType type)
        {
            // Only public types from the assembly that declares Instrument are scanned, and the
            // scan is repeated on every call. IsSubclassOf also counts indirect descendants such
            // as RTDInfo, and abstract bases like TCInfo pass this filter but carry no locator
            // attribute.
            IEnumerable<Type> instrumentClasses = typeof(Instrument).Assembly.GetExportedTypes()
                .Where(t => t.IsSubclassOf(typeof(Instrument)));
            foreach (Type instrumentClass in instrumentClasses)
            {
                // Because inherit is false, a class is matched only by an attribute declared on
                // itself, never by one on a base class.
                object[] attributes = instrumentClass.GetCustomAttributes(typeof(InstrumentTypeLocatorAttribute), false);
                if (attributes == null || attributes.Length == 0)
                {
                    continue;
                }
                // Only the first locator attribute is consulted, and the match itself is decided
                // by IsEqualType.
                ITypeLocator<InstrumentType> locator = attributes.FirstOrDefault() as ITypeLocator<InstrumentType>;
                if (locator != null && locator.IsEqualType(type))
                {
                    // The first matching class in reflection order is returned; if two classes
                    // named the same enum value, this code does not fix which one wins.
                    return instrumentClass;
                }
            }
            return null;
        }
    }
}
