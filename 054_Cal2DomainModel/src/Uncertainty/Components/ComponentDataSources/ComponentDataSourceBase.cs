/*
 * Defines the sources that uncertainty components read their values from, along with the fixed
 * catalog of predefined sources. ComponentDataSourceBase carries an ID, a display name localized
 * from ResxName, and a UUTClassID that decides which UUT classes a source applies to. Subclasses
 * override GetValueWithObject to turn a calibration record and setpoint into a number, and the
 * base returns NaN. FixedDataSource returns a stored value, while LabDeviceDataSource forwards the
 * call to a delegate given at construction. Static methods gather the predefined instances of each
 * source type and filter them by class through IsSupport, and TypeAComponentDataSource is a
 * separate small enumeration-like type compared by ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Uncertainty;
namespace Cal2.DomainModel.Uncertainty.Components.ComponentDataSources
{
    /// <summary>
    /// Common base for every component data source; properties are written through SetPropertyValue
    /// from SimpleViewModel, so instances can be bound as view models.
    /// </summary>
    [Serializable]
    public class ComponentDataSourceBase : SimpleViewModel
    {
        /// <summary>
        /// A UUTClassID equal to this value acts as a wildcard in IsSupport, making the source
        /// available to every UUT class.
        /// </summary>
        public const int GENERAL_TYPE=-1;
        int _ID;
        public int ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }

        string _Name;
        public string Name
        {
            // Reads are not pure: the getter may rewrite the backing field before returning it.
            get
            {
                // While ResxName is non-empty, every read replaces _Name with the localized string
                // by writing the field directly rather than through SetPropertyValue; the name
                // passed in only comes back when ResxName is null or empty.
                if(!string.IsNullOrEmpty(ResxName))
                    _Name= Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(ResxName);
                return _Name;
            }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        string _ResxName;
        public string ResxName
        {
            get { return _ResxName; }
            set { SetPropertyValue(ref _ResxName, value, () => ResxName); }
        }

        int _UUTClassID;
        public int UUTClassID
        {
            get { return _UUTClassID; }
            set { SetPropertyValue(ref _UUTClassID, value, () => UUTClassID); }
        }


        /// <summary>
        /// The constructor never assigns this collection, so it stays null until a caller sets it.
        /// </summary>
        ObservableCollection<ComponentCalParameter> _Parameters;
        public ObservableCollection<ComponentCalParameter> Parameters
        {
            get { return _Parameters; }
            set { SetPropertyValue(ref _Parameters, value, () => Parameters); }
        }

        string _CustomFormula;
        public string CustomFormula
        {
            get
            {
                return _CustomFormula;
            }
            set
            {
                SetPropertyValue(ref _CustomFormula, value, () => CustomFormula);
            }
        }

        /// <summary>
        /// Name is assigned before ResxName, so the plain name is stored first and becomes the
        /// fallback whenever no resource key is given; customFormula defaults to an empty string.
        /// </summary>
        public ComponentDataSourceBase(string name,string resxname, int id, int uutClassID,string customFormula="")
        {
            Name = name;
            ResxName = resxname;
            ID = id;
            UUTClassID = uutClassID;
            CustomFormula = customFormula;
        }

        /// <summary>
        /// Default for sources with no way to compute a value: returns NaN and leaves unitString
        /// unchanged, so callers must check for NaN. Subclasses override it and may report the
        /// value's unit back through unitString.
        /// </summary>
        public virtual double GetValueWithObject(CalibrationRecord record, double setpoint, string setpointunit,int setpointIndex, ref string unitString)
        {
            return double.NaN;
        }
        /// <summary>
        /// 获取所有类型数据源
        /// </summary>
        /// <returns></returns>
        public static List<ComponentDataSourceBase> GetAllComponentDataSources()
        {
            // Results are concatenated in a fixed order: calibration-record sources, then
            // lab-device sources, then UUT-info sources. Each call builds a new list.
            List<ComponentDataSourceBase> retList = new List<ComponentDataSourceBase>();
            retList.AddRange(CalRecordDataSource.GetAllCalRecordDataSources());
            retList.AddRange(LabDeviceDataSource.GetAllLabDeviceDataSources());
            retList.AddRange(UUTInfoDataSource.GetAllUUTInfoDataSources());
            return retList;
        }
        /// <summary>
        /// 获取所有类型数据源
        /// </summary>
        /// <returns></returns>
        public static List<ComponentDataSourceBase> GetSensitivityAllComponentDataSources()
        {
            // Same three-part concatenation over the sensitivity lists; the lab-device part is
            // currently an empty list, so only the other two types contribute.
            List<ComponentDataSourceBase> retList = new List<ComponentDataSourceBase>();
            retList.AddRange(CalRecordDataSource.GetSensitivityAllUUTInfoDataSources());
            retList.AddRange(LabDeviceDataSource.GetSensitivityAllUUTInfoDataSources());
            retList.AddRange(UUTInfoDataSource.GetSensitivityAllUUTInfoDataSources());
            return retList;
        }
        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static List<ComponentDataSourceBase> GetSensitivityAllComponentDataSourcesByUUTClassID(int id)
        {
            List<ComponentDataSourceBase> retList = new List<ComponentDataSourceBase>();
            // Keeps the sensitivity sources whose class matches id or is GENERAL_TYPE. For
            // example, id 200 keeps class 200 and class -1 entries and drops class 100 and 600
            // entries.
            retList.AddRange(GetSensitivityAllComponentDataSources().Where(t => t.IsSupport(id)).ToList());
            return retList;
        }
        /// <summary>
        /// 获取所有类型数据源
        /// </summary>
        /// <returns></returns>
        public static List<ComponentDataSourceBase> GetAllComponentDataSourcesByUUTClassID(int id)
        {
            //先获取所有的再去除与其他类型不符合的项目
            List<ComponentDataSourceBase> retList = new List<ComponentDataSourceBase>();
            // Filtering uses IsSupport, so for id 100 the result keeps the lab-device sources of
            // class 100 plus any general (-1) sources from the other two types, in their original
            // order.
            retList.AddRange(GetAllComponentDataSources().Where(t => t.IsSupport(id)).ToList());
            return retList;
        }

        public bool IsSupport(int uutClassId)
        {
            // A source matches when its class equals the requested one or when it is general. For
            // example, a class 600 source matches 600 but not 200, and a class -1 source matches
            // both.
            return UUTClassID == uutClassId || UUTClassID == GENERAL_TYPE;
        }

        public override string ToString()
        {
            // Returns the possibly localized Name, so controls that display the object through
            // ToString show the translated text.
            return Name;
        }
    }
    /// <summary>
    /// Source whose value is entered directly rather than computed from a record; the custom
    /// formula is always passed to the base as an empty string.
    /// </summary>
    [Serializable]
    public class FixedDataSource : ComponentDataSourceBase
    {
        double _FixedValue;
         /// <summary>
        /// 构造函数
        /// </summary>
        public FixedDataSource(string name,string resxname, int id, int uutClassID)
            : base(name, resxname, id, uutClassID, "")
        {
            
        }

         public double FixedValue
        {
            get { return _FixedValue; }
            set { SetPropertyValue(ref _FixedValue, value, () => FixedValue); }
        }

        public override double GetValueWithObject(CalibrationRecord record, double setpoint, string setpointunit,int setpointIndex, ref string unitString)
         {
             // Ignores the record, setpoint, unit and index and returns the stored number as it
             // is; unitString is left as the caller passed it.
             return FixedValue;
         }

        /// <summary>
        /// 手动输入
        /// </summary>
        private static FixedDataSource _ManualDataSource = new FixedDataSource("手动输入", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_MANUALDATASOURCE", 0,0);
        /// <summary>
        /// A single static instance with ID 0 and UUTClassID 0, shared by every caller, so a
        /// FixedValue set through it is seen everywhere it is used. Under IsSupport it matches only
        /// class 0.
        /// </summary>
        public static FixedDataSource ManualDataSource
        {
            get { return _ManualDataSource; }
        }
    }

    /// <summary>
    /// Source whose value is computed from the calibration record by a delegate chosen per
    /// instance. The predefined instances below are grouped by UUTClassID 200, 100 and 600.
    /// </summary>
    [Serializable]
    public class LabDeviceDataSource : ComponentDataSourceBase
    {
         /// <summary>
        /// 构造函数
        /// </summary>
        public LabDeviceDataSource(string name, string resxname, int id, int uutClassID, GetDataValue func)
            : base(name, resxname, id, uutClassID, "")
        {
            // The delegate is stored as given; the GetValue setter assigns the field plainly and
            // does not go through SetPropertyValue like the other properties.
            GetValue = func;
        }

        GetDataValue _GetValue;
        public GetDataValue GetValue
        {
            get { return _GetValue; }
            set { _GetValue = value; }
        }

        public override double GetValueWithObject(CalibrationRecord record,double setpoint, string setpointunit,int setpointIndex, ref string unitString)
        {
            // The delegate runs only when a record is present; a null record short-circuits to
            // NaN, and unitString is then left unchanged.
            if (record != null)
                return GetValue(record,setpoint,setpointunit,setpointIndex, ref unitString);
            else
                return double.NaN;
        }

         static LabDeviceDataSource _PressureDeviceAccuracy;
         static LabDeviceDataSource _PressureDeviceRange;

         /// <summary>
         /// Static initializers run in declaration order the first time the class is used, so every
         /// instance exists before any property getter or GetAllLabDeviceDataSources reads it.
         /// </summary>
         static LabDeviceDataSource _Fluctuation = new LabDeviceDataSource("温场波动性", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_TEMPERATUREFLUCTUATION", 2001001, 200, ComponentDataSourceMothedLab.Fluctuation);
         static LabDeviceDataSource _Uniformity = new LabDeviceDataSource("温场均匀性", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_TEMPERATUREUNIFORMITY", 2001002, 200, ComponentDataSourceMothedLab.Uniformity);
         static LabDeviceDataSource _ControlStability = new LabDeviceDataSource("控制准确度", "LANG_LABDEVICE_TECHNICALINDICATOR_TEMPERATURECONTROLLER_ACCURACY", 2001013, 200, ComponentDataSourceMothedLab.ControlStability);
         static LabDeviceDataSource _AxialUniformity = new LabDeviceDataSource("轴向均匀性", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_AXIALUNIFORMITY", 2001003, 200, ComponentDataSourceMothedLab.AxialUniformity);
         static LabDeviceDataSource _RadialUniformity = new LabDeviceDataSource("径向均匀性", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_RADIALUNIFORMITY", 2001004, 200, ComponentDataSourceMothedLab.RadialUniformity);
         static LabDeviceDataSource _MultiChannelTemperatureSTD = new LabDeviceDataSource("电测标准器误差(标准)", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_MULTIMETEERTOR_STD", 2001005, 200, ComponentDataSourceMothedLab.MultiChannelTemperatureSTD);
         /// <summary>
         /// Shares its display name and resource key with MultimeterDeviceTolerance but has a
         /// different ID and class (200 vs 100), so a class filter shows only one of the two.
         /// </summary>
         static LabDeviceDataSource _MultiChannelTemperature = new LabDeviceDataSource("电测标准器误差", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_MULTIMETEERTOR", 2001006, 200, ComponentDataSourceMothedLab.MultiChannelTemperature);
         static LabDeviceDataSource _MultiChannelParasiticPotential = new LabDeviceDataSource("寄生电势", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_PARASITICPOTENTIAL", 2001007, 200, ComponentDataSourceMothedLab.MultiChannelParasiticPotential);
         /// <summary>
         /// Same name and resource key as TempError; they differ only by ID and by class (200 vs
         /// 600).
         /// </summary>
         static LabDeviceDataSource _TError = new LabDeviceDataSource("温度标准误差", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_TERROR", 2001008, 200, ComponentDataSourceMothedLab.TError);
         static LabDeviceDataSource _SPRTRepeat = new LabDeviceDataSource("标准铂电阻复现性", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_SPRTREPEATE", 2001009, 200, ComponentDataSourceMothedLab.SPRTRepeat);
         static LabDeviceDataSource _SPRTStability = new LabDeviceDataSource("标准铂电阻稳定性", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_SPRTSTABILITY", 2001010, 200, ComponentDataSourceMothedLab.SPRTStability);
         static LabDeviceDataSource _SelfHeating = new LabDeviceDataSource("自热影响", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_SPRTSELFHEATING", 2001011, 200, ComponentDataSourceMothedLab.SelfHeating);
         static LabDeviceDataSource _TCRepeat = new LabDeviceDataSource("分度复现性", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_TCREPEATE", 2001012, 200, ComponentDataSourceMothedLab.TCRepeat);

         static LabDeviceDataSource _PressureDeviceTolerance = new LabDeviceDataSource("压力标准器误差", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_PRESSUREREFTOR", 1001003, 100, ComponentDataSourceMothedLab.PressureDeviceTolerance);
         static LabDeviceDataSource _MultimeterDeviceTolerance = new LabDeviceDataSource("电测标准器误差", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_MULTIMETEERTOR", 1001004, 100, ComponentDataSourceMothedLab.MultimeterDeviceTolerance);

         static LabDeviceDataSource _DewpointMeterTolerance = new LabDeviceDataSource("露点标准器误差", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_DEWPOINTREFTOR", 6001001, 600, ComponentDataSourceMothedLab.DewpointMeterTolerance);
         static LabDeviceDataSource _DewpointGeneratorUniformity = new LabDeviceDataSource("露点发生器均匀性", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_DEWPOINTUNIFORMITY", 6001002, 600, ComponentDataSourceMothedLab.DewpointGeneratorUniformity);
         static LabDeviceDataSource _DewpointGeneratorFluctuation = new LabDeviceDataSource("露点发生器波动度", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_DEWPOINTFLUCTUATION", 6001003, 600, ComponentDataSourceMothedLab.DewpointGeneratorFluctuation);

         static LabDeviceDataSource _HumidityGeneratorUniformity = new LabDeviceDataSource("湿度发生器均匀性", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_HUMIDITYUNIFORMITY", 6001004, 600, ComponentDataSourceMothedLab.HumidityGeneratorUniformity);
         static LabDeviceDataSource _HumidityGeneratorFluctuation = new LabDeviceDataSource("湿度发生器波动度", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_HUMIDITYFLUCTUATION", 6001005, 600, ComponentDataSourceMothedLab.HumidityGeneratorFluctuation);

         static LabDeviceDataSource _TempError = new LabDeviceDataSource("温度标准误差", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_TERROR", 6001006, 600, ComponentDataSourceMothedLab.TempError);
         static LabDeviceDataSource _TempFluctuation = new LabDeviceDataSource("温场波动性", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_TEMPERATUREFLUCTUATION", 6001007, 600, ComponentDataSourceMothedLab.TempFluctuation);
         static LabDeviceDataSource _TempUniformity = new LabDeviceDataSource("温场均匀性", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENTDATASOURCE_TEMPERATUREUNIFORMITY", 6001008, 600, ComponentDataSourceMothedLab.TempUniformity);

        public static LabDeviceDataSource Fluctuation
        {
            get { return _Fluctuation; }
        }
        public static LabDeviceDataSource Uniformity
        {
            get { return _Uniformity; }
        }
        public static LabDeviceDataSource AxialUniformity
        {
            get { return _AxialUniformity; }
        }
        public static LabDeviceDataSource RadialUniformity
        {
            get { return _RadialUniformity; }
        }
        public static LabDeviceDataSource ControlStability
        {
            get { return _ControlStability; }
        }

        public static LabDeviceDataSource PressureDeviceAccuracy
        {
            get { return _PressureDeviceAccuracy; }
        }

        public static LabDeviceDataSource PressureDeviceRange
        {
            get { return _PressureDeviceRange; }
        }
        public static LabDeviceDataSource PressureDeviceTolerance
        {
            get { return _PressureDeviceTolerance; }
        }
        public static LabDeviceDataSource MultimeterDeviceTolerance
        {
            get { return _MultimeterDeviceTolerance; }
        }
        public static LabDeviceDataSource DewpointMeterTolerance
        {
            get { return _DewpointMeterTolerance; }
        }
        public static LabDeviceDataSource DewpointGeneratorUniformity
        {
            get { return _DewpointGeneratorUniformity; }
        }
        public static LabDeviceDataSource DewpointGeneratorFluctuation
        {
            get { return _DewpointGeneratorFluctuation; }
        }
        public static LabDeviceDataSource HumidityGeneratorUniformity
        {
            get { return _HumidityGeneratorUniformity; }
        }
        public static LabDeviceDataSource HumidityGeneratorFluctuation
        {
            get { return _HumidityGeneratorFluctuation; }
        }

        public static LabDeviceDataSource TempFluctuation
        {
            get { return _TempFluctuation; }
        }
        public static LabDeviceDataSource TempUniformity
        {
            get { return _TempUniformity; }
        }
        public static LabDeviceDataSource TempError
        {
            get { return _TempError; }
        }
        public static LabDeviceDataSource MultiChannelTemperature
        {
            get { return _MultiChannelTemperature; }
        }

        public static LabDeviceDataSource MultiChannelTemperatureSTD
        {
            get { return _MultiChannelTemperatureSTD; }
        }


        public static LabDeviceDataSource MultiChannelParasiticPotential
        {
            get { return _MultiChannelParasiticPotential; }
        }
        public static LabDeviceDataSource TError
        {
            get { return _TError; }
        }

        public static LabDeviceDataSource TCRepeat
        {
            get { return _TCRepeat; }
        }


        public static LabDeviceDataSource SPRTRepeat
        {
            get { return _SPRTRepeat; }
        }
        public static LabDeviceDataSource SPRTStability
        {
            get { return _SPRTStability; }
        }

        public static LabDeviceDataSource SelfHeating
        {
            get { return _SelfHeating; }
        }

        /// <summary>
        /// Its parameters mirror GetValueWithObject, so the override passes every argument,
        /// including the ref unit string, straight through.
        /// </summary>
        public delegate double GetDataValue(CalibrationRecord labdevice, double setpoint, string setpointunit,int setpointIndex, ref string unitString);

        /// <summary>
        /// Builds a new list on each call, so adding or removing items does not affect other
        /// callers, but the entries are the shared static instances and changing one changes it
        /// everywhere. The order follows the grouping comments: temperature, pressure, resistance,
        /// then dew point, humidity and class 600 temperature.
        /// </summary>
        public static List<ComponentDataSourceBase> GetAllLabDeviceDataSources()
        {
            return new List<ComponentDataSourceBase>
            {
                //温度
                Fluctuation, 
                Uniformity,
                RadialUniformity,
                AxialUniformity,
                ControlStability,
                MultiChannelTemperature,
                MultiChannelTemperatureSTD,
                MultiChannelParasiticPotential,
                TError,
                //压力
                PressureDeviceTolerance,
                MultimeterDeviceTolerance,
                //热电阻
                SPRTRepeat,
                SPRTStability,
                SelfHeating,
                TCRepeat,

                DewpointMeterTolerance,
                DewpointGeneratorUniformity,
                DewpointGeneratorFluctuation ,
                HumidityGeneratorUniformity,
                HumidityGeneratorFluctuation,

                TempError,
                TempFluctuation,
                TempUniformity
            };
        }
        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        public static List<ComponentDataSourceBase> GetSensitivityAllUUTInfoDataSources()
        {
            // Returns an empty list, so the lab-device branch adds nothing to
            // GetSensitivityAllComponentDataSources.
            return new List<ComponentDataSourceBase>
            {
                
            };
        }
    }
    /// <summary>
    /// Plain class, not a view model: its setters assign fields without change notification. Its
    /// three static instances act as a closed set of choices identified by ID.
    /// </summary>
    [Serializable]
    public class TypeAComponentDataSource
    {
        string _Name;
        public string Name
        {
            get
            {
                // Same behavior as in the base class: a non-empty ResxName makes every read
                // overwrite the stored name with the localized text.
                if (!string.IsNullOrEmpty(ResxName))
                    _Name = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(ResxName);
                return _Name;
            }
            set { _Name = value; }
        }

        string _ResxName;
        public string ResxName
        {
            get { return _ResxName; }
            set { _ResxName = value; }
        }
        int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// Name is set before ResxName, so the given name stays as the fallback text when ResxName
        /// is null or empty.
        /// </summary>
        public TypeAComponentDataSource(string name, string resxname, int id)
        {
            Name = name;
            ResxName = resxname;
            ID = id;
        }

        public override string ToString()
        {
            return Name;
        }
        #region 静态的

        /// <summary>
        /// 获取标准值
        /// </summary>
        private static TypeAComponentDataSource _FromRefData = new TypeAComponentDataSource("获取标准值", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_GETDATAFROMORIGINALRECORDS_REF", 350);
        public static TypeAComponentDataSource FromRefData
        {
            get { return _FromRefData; }
        }
        /// <summary>
        /// 获取差值
        /// </summary>
        private static TypeAComponentDataSource _FromDIFData = new TypeAComponentDataSource("获取差值", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_GETDATAFROMORIGINALRECORDS_DIF", 400);
        public static TypeAComponentDataSource FromDIFData
        {
            get { return _FromDIFData; }
        }

        /// <summary>
        /// The three predefined IDs are 300, 350 and 400; Parse and the equality operators identify
        /// instances by these numbers alone.
        /// </summary>
        private static TypeAComponentDataSource _FromData = new TypeAComponentDataSource("获取被检值", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_GETDATAFROMORIGINALRECORDS", 300);
        public static TypeAComponentDataSource FromData
        {
            get { return _FromData; }
        }
        #endregion
        /// <summary>
        /// Equality is by ID, not by reference. The casts to object are needed because writing p1
        /// != null would call this type's own != operator and recurse without end. Two nulls are
        /// equal, and one null with one instance is not.
        /// </summary>
        public static bool operator ==(TypeAComponentDataSource p1, TypeAComponentDataSource p2)
        {
            if ((object)p1 != null && (object)p2 != null)
            {
                return p1.ID == p2.ID;
            }
            else if ((object)p1 == null && (object)p2 == null)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Exact inverse of ==, with the same object casts to avoid recursing into the overloaded
        /// operators.
        /// </summary>
        public static bool operator !=(TypeAComponentDataSource p1, TypeAComponentDataSource p2)
        {

            if ((object)p1 != null && (object)p2 != null)
            {
                return !(p1.ID == p2.ID);
            }
            else if ((object)p1 == null && (object)p2 == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Delegates to the == operator, so Equals and == agree; any object of another type, and
        /// null, give false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TypeAComponentDataSource)
            {
                TypeAComponentDataSource temp = (TypeAComponentDataSource)obj;
                return temp == this;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Hashing only the ID keeps the hash consistent with ID-based equality, so two
            // instances with the same ID collide as dictionary keys. If ID changes after
            // insertion, the entry can no longer be found.
            return ID.GetHashCode();
        }

        /// <summary>
        /// Maps a stored ID back to one of the shared instances. Both null and any unknown ID fall
        /// back to FromData. For example, Parse(400) returns FromDIFData, Parse(350) returns
        /// FromRefData, and Parse(123) returns FromData.
        /// </summary>
        public static TypeAComponentDataSource Parse(int? value)
        {
            if (value == null)
            {
                return FromData;
            }
            else
            {
                if (FromData.ID == (int)value)
                    return FromData;
                else if (FromRefData.ID == (int)value)
                    return FromRefData;
                else if (FromDIFData.ID == (int)value)
                    return FromDIFData;
                else
                    return FromData;
            }
        }
    }
}
