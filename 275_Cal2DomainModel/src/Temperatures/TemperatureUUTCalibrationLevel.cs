/*
 * Describes one calibration accuracy level for temperature devices under test, with its identity,
 * the class and type it belongs to, digit counts, creation and update data, and a list of
 * temperature tolerances, all as bindable properties. The tolerance list is held in two forms: the
 * Tolerances collection and the Base64 string ToleranceData. The Tolerances getter rebuilds the
 * collection from the string once, and the setter or SetToleranceData writes the string back.
 * GetTemperatureTolerance then picks the tolerance whose range holds a given set point. Four
 * shared levels with fixed IDs are created statically, and Parse returns them by ID.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using System.Collections.ObjectModel;

using Cal2.Windows.Mvvm;
using Cal2.Util;
using Cal2.Core.Interfaces;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.DomainModel.Temperatures
{
    [Serializable]
    public class TemperatureUUTCalibrationLevel : SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// Leaves LevelID unset, so a new instance reports IsNew until some caller assigns an ID.
        /// </summary>
        public TemperatureUUTCalibrationLevel()
        {
        }
        /// <summary>
        /// Static field initializers run before this body, so the four shared instances already
        /// exist here. Only UnKnown changes its digit counts, to 4 and 2, while the others keep the
        /// defaults of 3 and 2.
        /// </summary>
        static TemperatureUUTCalibrationLevel()
        {
            // Parse matches only these exact, case-sensitive strings.
            _UnKnown.LevelID = "396A099449D24A819B86E287F265EB24";
            _UnKnown.LevelName = LanguageHelper.Instance.GetString("LANG_UUT_LEVEL_UNKNOWN");
            _UnKnown.DecimalDigits = 4;
            _UnKnown.DecimalDigits2 = 2;

            _WorkingStandard.LevelID = "7090BE2359A24E0A90EE668685F80A9B";
            _WorkingStandard.LevelName = LanguageHelper.Instance.GetString("LANG_UUT_LEVEL_WORKINGSTANDARD");

            _ClassOne.LevelID = "861CC7C265DC410A92AB04127A132BC5";
            _ClassOne.LevelName = LanguageHelper.Instance.GetString("LANG_UUT_LEVEL_CLASSONE");

            _ClassTwo.LevelID = "26D03BA965724712BD912A7DA6D62D45";
            _ClassTwo.LevelName = LanguageHelper.Instance.GetString("LANG_UUT_LEVEL_CLASSTWO");
        }

        #region Properties
        /// <summary>
        /// ID
        /// </summary>
        private string _LevelID;
        public string LevelID
        {
            get { return _LevelID; }
            set { SetPropertyValue(ref _LevelID, value, () => LevelID); }
        }
        /// <summary>
        /// ClassID
        /// </summary>
        private int _UUTClassID;
        public int UUTClassID
        {
            get { return _UUTClassID; }
            set { SetPropertyValue(ref _UUTClassID, value, () => UUTClassID); }
        }
        private int _UUTTypeID;
        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set { SetPropertyValue(ref _UUTTypeID, value, () => UUTTypeID); }
        }
        /// <summary>
        /// Name
        /// </summary>
        private string _LevelName;
        public string LevelName
        {
            get { return _LevelName; }
            set { SetPropertyValue(ref _LevelName, value, () => LevelName); }
        }
        /// <summary>
        /// 描述
        /// </summary>
        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, () => Description); }
        }
        
        /// <summary>
        /// New levels start as custom and enabled. The shared built-in levels keep these defaults
        /// too, because the static constructor does not change them.
        /// </summary>
        private bool _IsCustom = true;
        public bool IsCustom
        {
            get { return _IsCustom; }
            set { SetPropertyValue(ref _IsCustom, value, () => IsCustom); }
        }
        private bool _IsEnable = true;
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, () => IsEnable); }
        }
        /// <summary>
        /// 是否删除
        /// </summary>
        private bool _IsDelete;
        public bool IsDelete
        {
            get { return _IsDelete; }
            set { SetPropertyValue(ref _IsDelete, value, () => IsDelete); }
        }
        /// <summary>
        /// 十进制位数
        /// </summary>
        private byte? _DecimalDigits = 3;
        public byte? DecimalDigits
        {
            get { return _DecimalDigits; }
            set { SetPropertyValue(ref _DecimalDigits, value, () => DecimalDigits); }
        }
        private byte? _DecimalDigits2 = 2;
        public byte? DecimalDigits2
        {
            get { return _DecimalDigits2; }
            set { SetPropertyValue(ref _DecimalDigits2, value, () => DecimalDigits2); }
        }
        /// <summary>
        /// 序列化后的公差数据;
        /// 使用序列化方式,以方便存储数据库
        /// </summary>
        private string _ToleranceData;
        /// <summary>
        /// Keep this in step with Tolerances: changes made inside the collection do not reach this
        /// string until SetToleranceData is called.
        /// </summary>
        public string ToleranceData
        {
            get { return _ToleranceData; }
            set { SetPropertyValue(ref _ToleranceData, value, () => ToleranceData); }
        }
        private DateTime _CreateDate;
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { SetPropertyValue(ref _CreateDate, value, () => CreateDate); }
        }
        private DateTime _UpdateDate;
        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { SetPropertyValue(ref _UpdateDate, value, () => UpdateDate); }
        }
        /// <summary>
        /// 操作者
        /// </summary>
        private string _Operator;
        public string Operator
        {
            get { return _Operator; }
            set { SetPropertyValue(ref _Operator, value, () => Operator); }
        }
        private string _SubTypeIDList;
        /// <summary>
        /// 子分类列表
        /// </summary>
        public string SubTypeIDList
        {
            get { return _SubTypeIDList; }
            set { SetPropertyValue(ref _SubTypeIDList, value, () => SubTypeIDList); }
        }
        private string _UUTSubTypeText;
        public string UUTSubTypeText
        {
            get { return _UUTSubTypeText; }
            set { SetPropertyValue(ref _UUTSubTypeText, value, () => UUTSubTypeText); }
        }
        #endregion

        #region NotMapped Properties
        [NotMapped]
        public bool IsNew
        {
            get
            {
                // Nothing in this class assigns LevelID, so a level stays new until a caller sets
                // a non-empty ID.
                return string.IsNullOrEmpty(LevelID);
            }
        }
        [NotMapped]
        public UUTClassification CurrentUUTClassification
        {
            // Looked up through UUTTypeHelper on every read, so the result always follows
            // UUTClassID and no object is kept here.
            get { return UUTTypeHelper.GetUUTClassification(UUTClassID); }
            set
            {
                // A null value and the class that is already selected are both ignored. Otherwise,
                // setting UUTClassID raises its own change, and the extra notification refreshes
                // bindings to this property.
                if (value == null)
                    return;

                if (this.UUTClassID == value.ClassID)
                    return;

                this.UUTClassID = value.ClassID;
                RaisePropertyChanged(() => CurrentUUTClassification);
            }
        }
        [NotMapped]
        public UUTType CurrentUUTType
        {
            get { return UUTTypeHelper.GetTemperatureUUTType(UUTTypeID); }
            set
            {
                // Works the same way as CurrentUUTClassification, but through UUTTypeID and
                // GetTemperatureUUTType.
                if (value == null)
                    return;

                if (this.UUTTypeID == value.UUTTypeID)
                    return;

                this.UUTTypeID = value.UUTTypeID;
                RaisePropertyChanged(() => CurrentUUTType);
            }
        }
        /// <summary>
        /// 公差数据集;
        /// </summary>
        private ObservableCollection<TemperatureTolerance> _Tolerances;
        [NotMapped]
        public ObservableCollection<TemperatureTolerance> Tolerances
        {
            get
            {
                // The collection is deserialized on the first read only and then cached, so later
                // changes to ToleranceData do not rebuild it. Empty data, or a result of another
                // type, leaves a new empty collection instead.
                if (_Tolerances == null)
                {
                    if (!string.IsNullOrEmpty(ToleranceData))
                    {
                        _Tolerances = SerializerFactory.BinaryDeserialize(
                            typeof(ObservableCollection<TemperatureTolerance>),
                            Convert.FromBase64String(ToleranceData)) as ObservableCollection<TemperatureTolerance>;
                    }
                    if (_Tolerances == null)
                        _Tolerances = new ObservableCollection<TemperatureTolerance>();
                }
                return _Tolerances;
            }
            set
            {
                // ToleranceData is serialized again only when SetPropertyValue returns true.
                if (SetPropertyValue(ref _Tolerances, value, () => Tolerances))
                {
                    SetToleranceData();
                }
            }
        }
        /// <summary>
        /// 获取匹配的公差
        /// </summary>
        /// <param name="setPoint"></param>
        /// <returns></returns>
        public TemperatureTolerance GetTemperatureTolerance(Temperature setPoint)
        {
            if (Tolerances == null || Tolerances.Count == 0)
                return null;

            // Only entries of type Temperature are searched, and the first one whose Range
            // contains setPoint wins, so the list order decides which entry wins where ranges
            // overlap.
            var subEnum = Tolerances.Where(x => x.Type == TemperatureToleranceType.Temperature).ToList();
            var tolerance = subEnum.FirstOrDefault(x => x.Range.Contains(setPoint));
            // Set points outside every range fall back to the edge entries: the first entry's
            // range is stretched down to double.MinValue and the last entry's up to
            // double.MaxValue, each in that entry's ToleranceUnit. With ranges 0 to 100 and 100 to
            // 200, a set point of -20 returns the first entry and 250 returns the last. This
            // relies on the list being in ascending order, and a point in a gap between two ranges
            // still gives null.
            if (tolerance == null && subEnum.Count > 0)
            {
                var lowRange = new TemperatureRange(double.MinValue, subEnum[0].Range.Lower.Value, subEnum[0].ToleranceUnit);
                if (lowRange.Contains(setPoint))
                    return subEnum[0];
                var upperRange = new TemperatureRange(subEnum[subEnum.Count - 1].Range.Upper.Value, double.MaxValue, subEnum[subEnum.Count - 1].ToleranceUnit);
                if (upperRange.Contains(setPoint))
                    return subEnum[subEnum.Count - 1];
            }
            return tolerance;
        }
        /// <summary>
        /// Starts at 0 and is marked NotMapped, so Entity Framework does not map it with the rest
        /// of the level.
        /// </summary>
        [NotMapped]
        private int _SequenceNumber = 0;
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }
        #endregion

        #region Member Methods
        /// <summary>
        /// 序列化公差数据
        /// </summary>
        public void SetToleranceData()
        {
            // Writes the current collection back into ToleranceData. Reading Tolerances here also
            // loads the collection from any existing data if it had not been loaded yet.
            if (Tolerances == null)
                ToleranceData = null;
            ToleranceData = GetSerializeString(Tolerances);
        }
        /// <summary>
        /// 序列化公差数据
        /// </summary>
        /// <param name="tolerances"></param>
        /// <returns></returns>
        public string GetSerializeString(ObservableCollection<TemperatureTolerance> tolerances)
        {
            // A null collection or an empty stream gives string.Empty, which the Tolerances getter
            // reads back as an empty collection.
            if (tolerances != null)
            {
                using (var stream = SerializerFactory.BinarySerialize(tolerances))
                {
                    if (stream != null && stream.Length > 0)
                    {
                        // Base64 keeps the binary form as a string, and the Tolerances getter
                        // decodes it with Convert.FromBase64String.
                        return Convert.ToBase64String(stream.GetBuffer());
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 初始校准箱精度等级
        /// </summary>
        public static TemperatureUUTCalibrationLevel UnKnown { get { return _UnKnown; } }
        /// <summary>
        /// These shared levels are ordinary mutable objects, so a change to one of their properties
        /// is seen by every user of that level.
        /// </summary>
        private static TemperatureUUTCalibrationLevel _UnKnown = new TemperatureUUTCalibrationLevel();
        /// <summary>
        /// 工作校准箱精度等级
        /// </summary>
        public static TemperatureUUTCalibrationLevel WorkingStandard { get { return _WorkingStandard; } }
        private static TemperatureUUTCalibrationLevel _WorkingStandard = new TemperatureUUTCalibrationLevel();
        /// <summary>
        /// 一等UUT精度等级
        /// </summary>
        public static TemperatureUUTCalibrationLevel ClassOne { get { return _ClassOne; } }
        private static TemperatureUUTCalibrationLevel _ClassOne = new TemperatureUUTCalibrationLevel();
        /// <summary>
        /// 二等UUT精度等级
        /// </summary>
        public static TemperatureUUTCalibrationLevel ClassTwo { get { return _ClassTwo; } }
        private static TemperatureUUTCalibrationLevel _ClassTwo = new TemperatureUUTCalibrationLevel();
        /// <summary>
        /// 通过精度等级ID获得精度等级对象;
        /// </summary>
        /// <param name="levelID">精度等级ID</param>
        /// <returns>精度等级对象</returns>
        public static TemperatureUUTCalibrationLevel Parse(string levelID)
        {
            // Returns the matching shared instance itself, not a copy. Any other ID, including
            // null and the ID of a custom level, gives null.
            TemperatureUUTCalibrationLevel level = null;
            if (levelID == TemperatureUUTCalibrationLevel.UnKnown.LevelID)
            {
                level = TemperatureUUTCalibrationLevel.UnKnown;
            }
            else if (levelID == TemperatureUUTCalibrationLevel.WorkingStandard.LevelID)
            {
                level = TemperatureUUTCalibrationLevel.WorkingStandard;
            }
            else if (levelID == TemperatureUUTCalibrationLevel.ClassOne.LevelID)
            {
                level = TemperatureUUTCalibrationLevel.ClassOne;
            }
            else if (levelID == TemperatureUUTCalibrationLevel.ClassTwo.LevelID)
            {
                level = TemperatureUUTCalibrationLevel.ClassTwo;
            }
            return level;
        }
        #endregion

        public override string ToString()
        {
            return LevelName;
        }
    }
}
