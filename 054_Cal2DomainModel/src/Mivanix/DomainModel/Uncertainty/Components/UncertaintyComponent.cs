using System;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using Cal2.Device.Interfaces;
using Cal2.Wpf.ModuleBase;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Base;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using System.IO;
using Cal2.Util;
using Cal2.Core.Interfaces;
using System.Xml.XPath;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.MultiMedia;
using System.Windows;
using Cal2.Core;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Wpf.ModuleBase.Modules;
using Cal2.DomainModel;
using Newtonsoft.Json;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration;
using Cal2.Metro;
using Cal2.ExpressionCal.Storage;
using Cal2.ExpressionCal;
using Cal2.ExpressionCal.ExpressionSupport;
namespace Cal2.DomainModel.Uncertainty.Components
{
    /// <summary>
    /// 不确定度分量 
    /// </summary>
    [Serializable]
    public class UncertaintyComponent : SimpleViewModel, ISequencedObject
    {
        public UncertaintyComponent(EvaluationTypeEnum type)
        {
            EvaluationBaseType = type;
            //如果是B类评定，创建B类组件设置
            if (EvaluationBaseType == EvaluationTypeEnum.TypeB)
            {
                ComponentDatas = new TypeBComponentData();
            }
            else
            {
                ComponentDatas = new TypeAComponentData();
            }
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        public UncertaintyComponent() { }

        private EvaluationTypeEnum _EvaluationBaseType;
        /// <summary>
        /// 表示评定方式；
        /// </summary>
        public virtual EvaluationTypeEnum EvaluationBaseType
        {
            get
            {
                return _EvaluationBaseType;
            }
            set
            {
                SetPropertyValue(ref _EvaluationBaseType, value, () => EvaluationBaseType);
            }
        }

        private string _ID;
        /// <summary>
        /// 组件ID；由系统产生；
        /// 如果是快速评定，组件使用测量点的名称
        /// </summary>
        public string ID
        {
            get
            {
                return _ID;
            }
            set
            {
                SetPropertyValue(ref _ID, value, () => ID);
            }
        }

        private string _Name;
        /// <summary>
        /// 不确定度分量名
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                SetPropertyValue(ref _Name, value, () => Name);
            }
        }

        private string _Description;
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                SetPropertyValue(ref _Description, value, () => Description);
            }
        }

        private string _ResxName;
        /// <summary>
        /// 国际化ResxName
        /// </summary>
        public string ResxName
        {
            get
            {
                return _ResxName;
            }
            set
            {
                SetPropertyValue(ref _ResxName, value, () => ResxName);
            }
        }

        private bool _IsCustom = true;
        /// <summary>
        /// 是否为自定义
        /// </summary>
        public bool IsCustom
        {
            get { return _IsCustom; }
            set
            {
                SetPropertyValue(ref _IsCustom, value, () => IsCustom);
            }
        }

        private bool _IsEnabled = true;
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                SetPropertyValue(ref _IsEnabled, value, () => IsEnabled);
            }
        }

        private byte[] _ComponentDatasBytes;
        /// <summary>
        /// 组件的设置
        /// </summary>
        public byte[] ComponentDatasBytes
        {
            get
            {
                return _ComponentDatasBytes;
            }
            set
            {
                SetPropertyValue(ref _ComponentDatasBytes, value, () => ComponentDatasBytes);
            }
        }

        private string _ParametersDescription;
        /// <summary>
        /// 不确定度参数描述
        /// </summary>
        public string ParametersDescription
        {
            get
            {
                return _ParametersDescription;
            }
            set
            {
                SetPropertyValue(ref _ParametersDescription, value, () => ParametersDescription);
            }
        }

        private byte[] _SensitivityBytes;
        /// <summary>
        /// 灵敏系数
        /// </summary>
        public byte[] SensitivityBytes
        {
            get
            {
                return _SensitivityBytes;
            }
            set
            {
                SetPropertyValue(ref _SensitivityBytes, value, () => SensitivityBytes);
            }
        }

        private byte[] _UnitBytes;
        /// <summary>
        /// 当前组件单位
        /// </summary>
        public byte[] UnitBytes
        {
            get
            {
                return _UnitBytes;
            }
            set
            {
                SetPropertyValue(ref _UnitBytes, value, () => UnitBytes);
            }
        }

        private string _SensitivityToString;
        /// <summary>
        /// 灵敏系数
        /// </summary>
        public string SensitivityToString
        {
            get
            {
                return _SensitivityToString;
            }
            set
            {
                SetPropertyValue(ref _SensitivityToString, value, () => SensitivityToString);
            }
        }

        private DistributionTypeEnum _DistributionType;
        /// <summary>
        /// 分布类型
        /// </summary>
        public DistributionTypeEnum DistributionType
        {
            get
            {
                if (EvaluationBaseType == EvaluationTypeEnum.TypeA)
                {
                    _DistributionType = DistributionTypeEnum.Normal;
                }
                return _DistributionType;
            }
            set
            {
                SetPropertyValue(ref _DistributionType, value, () => DistributionType);
                if (value == DistributionTypeEnum.Arcsine)
                {
                    K = Math.Sqrt(2);
                }
                else if (value == DistributionTypeEnum.Normal)
                {
                    K = 2;
                }
                else if (value == DistributionTypeEnum.Trapezium)
                {
                    K = 2;
                }
                else if (DistributionType == DistributionTypeEnum.Triangular)
                {
                    K = Math.Sqrt(6);
                }
                else if (value == DistributionTypeEnum.TwoPoint)
                {
                    K = 1;
                }
                else if (value == DistributionTypeEnum.Uniform)
                {
                    K = Math.Sqrt(3);
                }
            }
        }

        private double _K;
        /// <summary>
        /// 包含因子
        /// </summary>
        [NotMapped]
        public double K
        {
            get
            {
                return _K;
            }
            set
            {
                SetPropertyValue(ref _K, value, () => K);
            }
        }

        private string _UnitString;
        /// <summary>
        /// 当前组件单位
        /// </summary>
        public string UnitString
        {
            get
            {
                return _UnitString;
            }
            set
            {
                SetPropertyValue(ref _UnitString, value, () => UnitString);
            }
        }

        private int _UUTClassificationID;
        /// <summary>
        /// 适用的被检表种类
        /// </summary>
        public int UUTClassificationID
        {
            get
            {
                return _UUTClassificationID;
            }
            set
            {
                SetPropertyValue(ref _UUTClassificationID, value, () => UUTClassificationID);
            }
        }

        private DateTime _CreateDate;
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                return _CreateDate;
            }
            set
            {
                SetPropertyValue(ref _CreateDate, value, () => CreateDate);
            }
        }

        private DateTime _UpdateDate;
        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime UpdateDate
        {
            get
            {
                return _UpdateDate;
            }
            set
            {
                SetPropertyValue(ref _UpdateDate, value, () => UpdateDate);
            }
        }

        private string _Operator;
        /// <summary>
        /// 操作者
        /// </summary>
        public string Operator
        {
            get
            {
                return _Operator;
            }
            set
            {
                SetPropertyValue(ref _Operator, value, () => Operator);
            }
        }

        private string _Code;
        /// <summary>
        /// 编号
        /// </summary>
        public string Code
        {
            get
            {
                return _Code;
            }
            set
            {
                SetPropertyValue(ref _Code, value, () => Code);
            }
        }

        private string _UUTTypeIDList;
        /// <summary>
        /// 适用UUT类型的列表
        /// </summary>
        public string UUTTypeIDList
        {
            get { return _UUTTypeIDList; }
            set
            {
                SetPropertyValue(ref _UUTTypeIDList, value, () => UUTTypeIDList);
            }
        }

        private double _U;
        /// <summary>
        /// 不确定度的值
        /// </summary>
        [NotMapped]
        public double U
        {
            get
            {
                return _U;
            }
            set
            {
                SetPropertyValue(ref _U, value, () => U);
            }

        }

        private ComponentDataBase _ComponentDatas;
        /// <summary>
        /// 不确定度组件设置
        /// </summary>
        [NotMapped]
        public ComponentDataBase ComponentDatas
        {
            get
            {
                if (_ComponentDatas == null)
                {
                    if (ComponentDatasBytes != null)
                    {
                        _ComponentDatas = SerializerFactory.BinaryDeserialize(typeof(ComponentDataBase), ComponentDatasBytes) as ComponentDataBase;
                    }
                    if (_ComponentDatas == null)
                        _ComponentDatas = new ComponentDataBase();
                }
                return _ComponentDatas;
            }
            set
            {
                //将值保存在
                if (SetPropertyValue(ref _ComponentDatas, value, () => ComponentDatas))
                {
                    SetComponentDatasString();
                    ParametersDescription = value.ToString();
                }
            }

        }

        private SensitivityInfo _Sensitivity;
        /// <summary>
        /// 灵敏系数信息
        /// </summary>
        [NotMapped]
        public SensitivityInfo Sensitivity
        {
            get
            {
                if (_Sensitivity == null)
                {
                    if (SensitivityBytes != null)
                    {
                        _Sensitivity = SerializerFactory.BinaryDeserialize(typeof(SensitivityInfo), SensitivityBytes) as SensitivityInfo;
                        if (_Sensitivity != null)
                            SensitivityToString = _Sensitivity.ToString();
                    }
                    if (_Sensitivity == null)
                        _Sensitivity = new SensitivityInfo() { Type = SensitivityType.FixedValue };

                }
                return _Sensitivity;
            }
            set
            {
                if (SetPropertyValue(ref _Sensitivity, value, () => Sensitivity))
                {
                    SetSensitivityString();
                    SensitivityToString = value.ToString();
                }
            }
        }

        private UnitInfo _UncertaintyUnitInfo;
        /// <summary>
        /// 单位信息
        /// </summary>
        [NotMapped]
        public UnitInfo UncertaintyUnitInfo
        {
            get
            {
                if (_UncertaintyUnitInfo == null)
                {
                    if (UnitBytes != null)
                    {
                        _UncertaintyUnitInfo = SerializerFactory.BinaryDeserialize(typeof(UnitInfo), UnitBytes) as UnitInfo;
                        if (_UncertaintyUnitInfo != null)
                            UnitString = _UncertaintyUnitInfo.ToString();
                    }
                    if (_UncertaintyUnitInfo == null)
                        _UncertaintyUnitInfo = new UnitInfo();
                }
                return _UncertaintyUnitInfo;
            }
            set
            {
                if (SetPropertyValue(ref _UncertaintyUnitInfo, value, () => UncertaintyUnitInfo))
                {
                    SetUnitInfoString();
                    UnitString = value.ToString();
                }
            }
        }

        private UUTClassification _UUTClassificationType;
        /// <summary>
        /// 被检表种类
        /// </summary>
        [NotMapped]
        public UUTClassification UUTClassificationType
        {
            get
            {
                if (_UUTClassificationType == null)
                {
                    _UUTClassificationType = UUTTypeHelper.GetUUTClassification(UUTClassificationID);
                }
                return _UUTClassificationType;
            }
            set
            {
                if (SetPropertyValue(ref _UUTClassificationType, value, () => UUTClassificationType))
                {
                    if (value != null)
                        UUTClassificationID = value.ClassID;
                }
            }
        }

        /// <summary>
        /// 当更改组件时调用该方法
        /// </summary>
        public virtual bool Calculate()
        {
           return true;
        }

        private int _SequenceNumber;
        /// <summary>
        /// 组件的序列号
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get
            {
                return _SequenceNumber;
            }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }

        private bool _IsSelected;
        /// <summary>
        /// 是否选择
        /// </summary>
        [NotMapped]
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                SetPropertyValue(ref _IsSelected, value, () => IsSelected);
            }
        }

        public void SetComponentDatasString()
        {
            if (ComponentDatas == null)
            {
                ComponentDatasBytes = null;
            }
            ComponentDatasBytes = GetSerializeString(ComponentDatas);
        }

        public void SetSensitivityString()
        {
            if (Sensitivity == null)
            {
                SensitivityBytes = null;
            }
            using (var m = SerializerFactory.BinarySerialize(Sensitivity))
            {
                SensitivityBytes = m.GetBuffer();
            }
        }

        public void SetUnitInfoString()
        {
            if (UncertaintyUnitInfo == null)
            {
                UnitBytes = null;
            }
            using (var m = SerializerFactory.BinarySerialize(UncertaintyUnitInfo))
            {
                UnitBytes = m.GetBuffer();
            }
        }
        public byte[] GetSerializeString(ComponentDataBase setting)
        {

            if (setting != null)
            {
                using (MemoryStream ms = SerializerFactory.BinarySerialize(setting))
                {
                    return ms.GetBuffer();
                }
            }
            else
                return null;
        }

        public bool IsTypeA()
        {
            return this.EvaluationBaseType == EvaluationTypeEnum.TypeA;
        }

        public bool IsTypeB()
        {
            return this.EvaluationBaseType == EvaluationTypeEnum.TypeB;
        }

        /// <summary>
        /// 是否为合成组件
        /// </summary>
        /// <returns></returns>
        public bool IsTypeCompound()
        {
            return this.EvaluationBaseType == EvaluationTypeEnum.TypeCompound;
        }
    }

    /// <summary>
    /// 在灵敏系数和组成子项中的单位信息
    /// </summary>
    [Serializable]
    public class UnitInfo : SimpleViewModel
    {
        public UnitInfo()
        {

        }

        private UnitType _Type = UnitType.DynamicUnit;

        public UnitType Type
        {
            get { return _Type; }
            set { SetPropertyValue(ref _Type, value, () => Type); }
        }

        private string _StaticUnitString;

        public string StaticUnitString
        {
            get { return _StaticUnitString; }
            set { SetPropertyValue(ref _StaticUnitString, value, () => StaticUnitString); }
        }

        private DynamicUnitType _DynamicType = DynamicUnitType.FromDUTMeasureRange;

        public DynamicUnitType DynamicType
        {
            get { return _DynamicType; }
            set { SetPropertyValue(ref _DynamicType, value, () => DynamicType); }
        }

        private DataRoundType _DataRoundType = Cal2.DomainModel.Uncertainty.Components.DataRoundType.Default;

        /// <summary>
        /// 单位的修约方式
        /// </summary>
        public DataRoundType DataRoundType
        {
            get
            {
                if (_DataRoundType == null)
                    _DataRoundType = Cal2.DomainModel.Uncertainty.Components.DataRoundType.Default;
                return _DataRoundType;
            }
            set
            {
                SetPropertyValue(ref _DataRoundType, value, () => DataRoundType);
            }
        }

        public override string ToString()
        {
            if (Type == UnitType.StaticUnit)
                return StaticUnitString;
            else
                return DynamicType.Name;
        }

        public string GetUnit(CalibrationRecord calRecord)
        {
            var strResult = string.Empty;
            if (this.Type == UnitType.StaticUnit)
            {
                strResult = StaticUnitString;
            }
            else
            {
                if (calRecord != null)
                {
                    if (this.DynamicType == DynamicUnitType.FromDUTMeasureRange)
                    {
                        strResult = calRecord.UUTInfo.GetMeasureRangeUnit();
                    }
                    else if (this.DynamicType == DynamicUnitType.FromDUTOutputRange)
                    {
                        strResult = calRecord.UUTInfo.GetOutputRangeUnit();
                    }
                    else if (this.DynamicType == DynamicUnitType.FromREFMeasureRange)
                    {
                        foreach (var item in calRecord.CalibrationInfo.CalibrationDeviceList)
                        {
                            var refAccuracy = item.TechnicalIndicatorManager.GetTechnicalIndicator("NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") as ReferenceAccuracy;
                            if (refAccuracy != null && refAccuracy.InsRange != null)
                                strResult = refAccuracy.InsRange.Unit.Name;
                        }
                    }
                }
            }
            return strResult;
        }
    }

    /// <summary>
    /// 动态或者静态单位的类型
    /// </summary>
    [Serializable]
    public class UnitType
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _Name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(ResxName))
                    _Name = LanguageHelper.Instance.GetString(ResxName);
                return _Name;
            }
            set { _Name = value; }
        }

        private string _ResxName;
        /// <summary>
        /// 名称
        /// </summary>
        public string ResxName
        {
            get { return _ResxName; }
            set { _ResxName = value; }
        }

        public UnitType(int id, string name, string resxName)
        {
            this.ID = id;
            this.Name = name;
            this.ResxName = resxName;
        }

        static UnitType()
        {
            _StaticUnit = new UnitType(10, "静态单位", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_STATICUNIT");
            _DynamicUnit = new UnitType(20, "动态单位", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_DYNAMICUNIT");
        }

        private static UnitType _StaticUnit;
        /// <summary>
        /// 静态单位
        /// </summary>
        public static UnitType StaticUnit
        {
            get { return _StaticUnit; }
        }

        private static UnitType _DynamicUnit;
        /// <summary>
        /// 动态单位
        /// </summary>
        public static UnitType DynamicUnit
        {
            get { return _DynamicUnit; }
        }

        public override string ToString()
        {
            return Name;
        }

        public static bool operator ==(UnitType p1, UnitType p2)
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

        public static bool operator !=(UnitType p1, UnitType p2)
        {
            if ((object)p1 != null && (object)p2 != null)
            {
                return p1.ID != p2.ID;
            }
            else if ((object)p1 == null && (object)p2 == null)
                return false;
            else
                return true;
        }

        public override bool Equals(object obj)
        {
            if (obj is UnitType)
            {
                UnitType other = (UnitType)obj;
                return other == this;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// 动态单位类型
    /// </summary>
    [Serializable]
    public class DynamicUnitType
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _Name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(ResxName))
                    _Name = LanguageHelper.Instance.GetString(ResxName);
                return _Name;
            }
            set { _Name = value; }
        }

        private string _ResxName;
        /// <summary>
        /// 名称
        /// </summary>
        public string ResxName
        {
            get { return _ResxName; }
            set { _ResxName = value; }
        }

        public DynamicUnitType(int id, string name, string resxName)
        {
            this.ID = id;
            this.Name = name;
            this.ResxName = resxName;
        }

        static DynamicUnitType()
        {
            _FromDUTMeasureRange = new DynamicUnitType(10, "被检表量程单位", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_DUTMEASURERANGEUNIT");
            _FromDUTOutputRange = new DynamicUnitType(20, "被检表输出单位", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_DUTOUTPUTUNIT");
            _FromREFMeasureRange = new DynamicUnitType(30, "标准器量程单位", "LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_REFMEASURERANGEUNIT");
        }

        private static DynamicUnitType _FromDUTMeasureRange;
        /// <summary>
        /// 被检表量程单位
        /// </summary>
        public static DynamicUnitType FromDUTMeasureRange
        {
            get { return _FromDUTMeasureRange; }
        }

        private static DynamicUnitType _FromDUTOutputRange;
        /// <summary>
        /// 被检表输出单位
        /// </summary>
        public static DynamicUnitType FromDUTOutputRange
        {
            get { return _FromDUTOutputRange; }
        }

        private static DynamicUnitType _FromREFMeasureRange;
        /// <summary>
        /// 标准器量程单位
        /// </summary>
        public static DynamicUnitType FromREFMeasureRange
        {
            get { return _FromREFMeasureRange; }
        }

        public override string ToString()
        {
            return Name;
        }

        public static bool operator ==(DynamicUnitType p1, DynamicUnitType p2)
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

        public static bool operator !=(DynamicUnitType p1, DynamicUnitType p2)
        {
            if ((object)p1 != null && (object)p2 != null)
            {
                return p1.ID != p2.ID;
            }
            else if ((object)p1 == null && (object)p2 == null)
                return false;
            else
                return true;
        }

        public override bool Equals(object obj)
        {
            if (obj is DynamicUnitType)
            {
                DynamicUnitType other = (DynamicUnitType)obj;
                return other == this;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
