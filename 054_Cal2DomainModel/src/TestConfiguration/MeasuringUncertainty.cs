/*
 * Holds one measuring-uncertainty record as a bindable view model: stored fields for matching
 * against UUT class, type, configuration, sub-types, test solutions, reference and multimeter
 * lists and a measuring range, plus ProfileData as a binary blob. Unmapped helpers translate
 * stored values into objects for editing: CurrentUUTClassification and CurrentUUTType resolve IDs
 * through UUTTypeHelper, CalItemType parses CalItem, and UncertaintySettings lazily deserializes
 * ProfileData or creates settings for the current UUT type. Assigning UncertaintySettings, or
 * calling SetProfileData after editing it, passes this record to the settings' Update and
 * re-serializes them into ProfileData, the form that is mapped.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;

using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Util;
using Cal2.Core.Interfaces;

namespace Cal2.DomainModel.TestConfiguration
{
    public class MeasuringUncertainty : SimpleViewModel, ISequencedObject
    {
        #region Data Define

        /// <summary>
        /// ID
        /// </summary>
        private string _ID;
        public string ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }
        /// <summary>
        /// 对应的UUTType
        /// </summary>
        private int _UUTClassID;
        public int UUTClassID
        {
            get { return _UUTClassID; }
            set { SetPropertyValue(ref _UUTClassID, value, "UUTClassID"); }
        }
        /// <summary>
        /// 对应的UUTType
        /// </summary>
        private int _UUTTypeID;
        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set { SetPropertyValue(ref _UUTTypeID, value, "UUTTypeID"); }
        }
        /// <summary>
        /// 对应的UUTConfigurationId
        /// </summary>
        private string _UUTConfigurationID;
        public string UUTConfigurationID
        {
            get { return _UUTConfigurationID; }
            set { SetPropertyValue(ref _UUTConfigurationID, value, "UUTConfigurationID"); }
        }
        /// <summary>
        /// 测量不确定度
        /// 显示名称
        /// </summary>
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, "Name"); }
        }
        /// <summary>
        /// 描述
        /// 默认的显示名称
        /// </summary>
        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, "Description"); }
        }
        /// <summary>
        /// 键名
        /// </summary>
        private string _ResxName;
        public string ResxName
        {
            get { return _ResxName; }
            set { SetPropertyValue(ref _ResxName, value, "ResxName"); }
        }
        /// <summary>
        /// 是否可用的
        /// 设置为空时使用系统数据
        /// </summary>
        private bool _IsEnable = false;
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, () => IsEnable); }
        }
        /// <summary>
        /// 创建日期
        /// </summary>
        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { SetPropertyValue(ref _CreateDate, value, "CreateDate"); }
        }
        /// <summary>
        /// 修改或评估日期
        /// </summary>
        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { SetPropertyValue(ref _UpdateDate, value, "UpdateDate"); }
        }
        /// <summary>
        /// 评估日期
        /// </summary>
        private DateTime? _EvaluationDate;
        public DateTime? EvaluationDate
        {
            get { return _EvaluationDate; }
            set { SetPropertyValue(ref _EvaluationDate, value, "EvaluationDate"); }
        }
        /// <summary>
        /// 操作员
        /// 评估人
        /// </summary>
        private string _Operator;
        public string Operator
        {
            get { return _Operator; }
            set { SetPropertyValue(ref _Operator, value, "Operator"); }
        }

        /// <summary>
        /// 不确定度的相关属性必须匹配UUT，测量点，测量量程。如果为空表示不需要匹配。
        /// 如果为false：也表示必须匹配
        /// 如果为true:表示强制使用该不确定度，这时候UUT和测试方案就不是必选项
        /// </summary>
        private bool? _IsMatchArgs = true;
        public bool? IsMatchArgs
        {
            get { return _IsMatchArgs; }
            set { SetPropertyValue(ref _IsMatchArgs, value, () => IsMatchArgs); }
        }
        /// <summary>
        /// 匹配的UUT子类型
        /// 1,2,3,4格式
        /// </summary>
        private string _SubTypeIDList;
        public string SubTypeIDList
        {
            get { return _SubTypeIDList; }
            set { SetPropertyValue(ref _SubTypeIDList, value, "SubTypeIDList"); }
        }
        /// <summary>
        /// 匹配的UUT子类型，如果有多个之间用，隔开
        /// 冗余设计
        /// </summary>
        private string _UUTSubTypeText;
        public string UUTSubTypeText
        {
            get { return _UUTSubTypeText; }
            set { SetPropertyValue(ref _UUTSubTypeText, value, "UUTSubTypeText"); }
        }
        /// <summary>
        /// 关联适用的测试方案
        /// </summary>
        private string _TestSolutionIDList;
        public string TestSolutionIDList
        {
            get { return _TestSolutionIDList; }
            set { SetPropertyValue(ref _TestSolutionIDList, value, "TestSolutionIDList"); }
        }
        /// <summary>
        /// 我们的校验设备信息
        /// </summary>
        private string _ReferenceIDList;
        public string ReferenceIDList
        {
            get { return _ReferenceIDList; }
            set { SetPropertyValue(ref _ReferenceIDList, value, "ReferenceIDList"); }
        }
        /// <summary>
        /// 我们的校验设备信息
        /// </summary>
        private string _MultimeterIDList;
        public string MultimeterIDList
        {
            get { return _MultimeterIDList; }
            set { SetPropertyValue(ref _MultimeterIDList, value, "MultimeterIDList"); }
        }
        /// <summary>
        /// 测量量程
        /// 当显示单个值的时候，UI采用Resx Vlaue
        /// 否则UI采用自己的格式化值显示
        /// 
        /// 当IsMeasureRange=FALSE:用于功能检定
        /// 匹配的测量点量程
        /// </summary>
        private bool? _IsMeasureRange;
        public bool? IsMeasureRange
        {
            get { return _IsMeasureRange; }
            set { SetPropertyValue(ref _IsMeasureRange, value, () => IsMeasureRange); }
        }
        /// <summary>
        /// 量程LRV
        /// </summary>
        private double? _RangeLRV;
        public double? RangeLRV
        {
            get { return _RangeLRV; }
            set { SetPropertyValue(ref _RangeLRV, value, () => RangeLRV); }
        }
        /// <summary>
        /// 量程URV
        /// </summary>
        private double? _RangeURV;
        public double? RangeURV
        {
            get { return _RangeURV; }
            set { SetPropertyValue(ref _RangeURV, value, () => RangeURV); }
        }
        /// <summary>
        /// 量程单位
        /// </summary>
        private string _RangeUnit;
        public string RangeUnit
        {
            get { return _RangeUnit; }
            set { SetPropertyValue(ref _RangeUnit, value, () => RangeUnit); }
        }
        /// <summary>
        /// Profile数据
        /// </summary>
        private byte[] _ProfileData;
        public byte[] ProfileData
        {
            get { return _ProfileData; }
            set { SetPropertyValue(ref _ProfileData, value, "ProfileData"); }
        }

        /// <summary>
        /// 包含
        /// </summary>
        private double? _InclusionFactor = 2;
        /// <summary>
        /// A new instance starts at 2; null is also allowed.
        /// </summary>
        public double? InclusionFactor
        {
            get { return _InclusionFactor; }
            set { SetPropertyValue(ref _InclusionFactor, value, () => InclusionFactor); }
        }

        /// <summary>
        /// 校准项目
        /// 指示误差，线性度，回程误差，绝对误差，比例，重复性等
        /// </summary>
        private string _CalItem;
        public string CalItem
        {
            get { return _CalItem; }
            set { SetPropertyValue(ref _CalItem, value, () => CalItem); }
        }


        /// <summary>
        /// 额外的项目类型和描述用于匹配的时候传递给不确定度
        /// 不会映射到表中
        /// </summary>
        private UncertaintyCalibrationItemType _CalItemType;
        [NotMapped()]
        public UncertaintyCalibrationItemType CalItemType
        {
            // Recomputed from CalItem on every read, so the backing field only keeps the last
            // result. An empty CalItem reads as IndicationError; anything else goes through
            // UncertaintyCalibrationItemType.Parse.
            get
            {
                if (string.IsNullOrEmpty(CalItem))
                    _CalItemType = UncertaintyCalibrationItemType.IndicationError;
                else
                    _CalItemType = UncertaintyCalibrationItemType.Parse(CalItem);
                return _CalItemType;
            }
            set
            {
                // CalItem is written only when SetPropertyValue returns true, keeping the stored
                // text in step with the typed value.
                if (SetPropertyValue(ref _CalItemType, value, () => CalItemType))
                    CalItem = value.TypeName;
            }
        }


        /// <summary>
        /// A null or empty ID marks the record as new.
        /// </summary>
        [NotMapped()]
        public bool IsNew { get { return string.IsNullOrEmpty(this.ID); } }

        /// <summary>
        /// 便于显示编辑
        /// 不会映射到表中
        /// </summary>
        [NotMapped()]
        public UUTClassification CurrentUUTClassification
        {
            // Looked up from UUTClassID on every read rather than stored.
            get
            { return UUTTypeHelper.GetUUTClassification(UUTClassID); }
            set
            {
                // Null and an unchanged class ID are ignored without a notification; otherwise
                // UUTClassID is updated before CurrentUUTClassification is announced.
                if (value == null)
                    return;
                if (UUTClassID == value.ClassID) return;
                UUTClassID = value.ClassID;
                RaisePropertyChanged("CurrentUUTClassification");
            }
        }
        /// <summary>
        /// 便于显示编辑
        /// 不会映射到表中
        /// </summary>
        [NotMapped()]
        public UUTType CurrentUUTType
        {
            get
            {
                return UUTTypeHelper.GetUUTType(UUTTypeID);
            }
            // Null or the same type ID does nothing; otherwise UUTClassID also moves to the chosen
            // type's class, so the two IDs stay consistent.
            set
            {
                if (value == null)
                    return;
                if (UUTTypeID == value.UUTTypeID) return;
                UUTClassID = value.ClassID;
                UUTTypeID = value.UUTTypeID;
                RaisePropertyChanged("CurrentUUTType");
            }
        }

        /// <summary>
        /// 便于显示编辑
        /// 不会映射到表中
        /// </summary>
        [NonSerialized()]
        private UUTConfiguration _CurrentUUTConfiguration;
        [NotMapped()]
        public UUTConfiguration CurrentUUTConfiguration
        {
            get { return _CurrentUUTConfiguration; }
            set
            {
                // A null configuration clears the stored configuration ID.
                if (SetPropertyValue(ref _CurrentUUTConfiguration, value, "CurrentUUTConfiguration"))
                {
                    // Only the ID is kept for storage; the object field is NonSerialized and
                    // unmapped.
                    UUTConfigurationID = value == null ? null : value.ID;
                }
            }
        }

        /// <summary>
        /// 用于DataGrid显示排序
        /// </summary>
        private int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); }
        }

        /// <summary>
        /// Profile对应的序列化
        /// 根据不同的UUTClassificationID生成不同的Profile
        /// </summary>
        [NonSerialized()]
        private MeasuringUncertaintySettingsBase _UncertaintySettings;
        [NotMapped]
        public MeasuringUncertaintySettingsBase UncertaintySettings
        {
            get
            {
                // Filled once and then cached: ProfileData is deserialized, and if that gives null
                // or another type, MeasuringUncertaintySettingsBase.Create builds settings for
                // CurrentUUTType. Later changes to ProfileData do not clear this cache.
                if (_UncertaintySettings == null)
                {
                    _UncertaintySettings = SerializerFactory.BinaryDeserialize(typeof(MeasuringUncertaintySettingsBase), ProfileData)
                        as MeasuringUncertaintySettingsBase;
                    if (_UncertaintySettings == null)
                        _UncertaintySettings = MeasuringUncertaintySettingsBase.Create(CurrentUUTType);
                }
                return _UncertaintySettings;
            }
            set
            {
                // A newly assigned settings object is serialized into ProfileData at once.
                if (SetPropertyValue(ref _UncertaintySettings, value, () => UncertaintySettings))
                {
                    SetProfileData();
                }
            }
        }
        #endregion


        /// <summary>
        /// Reads UncertaintySettings through its getter, so an empty cache is filled first. Update
        /// receives this record before serialization, and the final assignment replaces ProfileData
        /// in both branches, with null when there is nothing to serialize.
        /// </summary>
        public void SetProfileData()
        {
            if (UncertaintySettings == null)
            {
                ProfileData = null;
            }
            else
            {
                UncertaintySettings.Update(this);
            }

            ProfileData = GetSerializeBuffer(UncertaintySettings);
        }


        /// <summary>
        /// Returns null for null settings or an empty stream. MemoryStream.GetBuffer returns the
        /// stream's internal array, which can be longer than Length, so the returned bytes can
        /// include unused trailing space.
        /// </summary>
        public byte[] GetSerializeBuffer(MeasuringUncertaintySettingsBase uncertaintySettings)
        {
            if (uncertaintySettings != null)
            {
                using (MemoryStream ms = SerializerFactory.BinarySerialize(uncertaintySettings))
                {
                    if (ms != null && ms.Length > 0)
                        return ms.GetBuffer();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns Name, which may be null.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
