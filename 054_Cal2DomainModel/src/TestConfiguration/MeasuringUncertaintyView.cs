/*
 * View model for one measurement-uncertainty definition. It binds the definition's identity, the
 * device under test's class, type and configuration, audit dates, and strings that hold ID lists.
 * Persisted fields are plain change-notifying properties, while members marked NotMapped are left
 * out of Entity Framework mapping and hold computed or display-only values.
 * CurrentUUTClassification and CurrentUUTType translate between the stored numeric IDs and
 * UUTTypeHelper objects, so writing either object updates the IDs that are saved.
 */
using System;
using Cal2.Core.Interfaces;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 声明不确定度对应视图类
    /// 每一个实例为一个不确定度的定义
    /// 包括评测ID，评测名称、评测描述等内容
    /// </summary>
    public class MeasuringUncertaintyView : Windows.Mvvm.SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// IsNew treats a null or empty ID as a definition that has not yet been saved.
        /// </summary>
        private string _ID;
        /// <summary> 不确定度 </summary>
        public string ID
        {
            get { return _ID; }
            // This setter and a few others name the property by lambda rather than by string; both
            // forms go through SetPropertyValue.
            set { SetPropertyValue<string>(ref _ID, value, () => ID); }
        }
        private int _UUTClassID;
        /// <summary> 被测设备类别 </summary>
        public int UUTClassID
        {
            get { return _UUTClassID; }
            set { SetPropertyValue<int>(ref _UUTClassID, value, "UUTClassID"); }
        }
        private int _UUTTypeID;
        /// <summary> 被测设备类型 </summary>
        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set { SetPropertyValue<int>(ref _UUTTypeID, value, "UUTTypeID"); }
        }
        private string _UUTConfigurationID;
        /// <summary> 被测设备配置ID </summary>
        public string UUTConfigurationID
        {
            get { return _UUTConfigurationID; }
            set { SetPropertyValue<string>(ref _UUTConfigurationID, value, "UUTConfigurationID"); }
        }
        private string _Name;
        /// <summary> 不确定度名称 </summary>
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue<string>(ref _Name, value, "Name"); }
        }
        private string _Description;
        /// <summary> 不确定度说明 </summary>
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue<string>(ref _Description, value, "Description"); }
        }
        private string _ResxName;
        /// <summary> 不确定度描述资源文件名称 </summary>
        public string ResxName
        {
            get { return _ResxName; }
            set { SetPropertyValue<string>(ref _ResxName, value, "ResxName"); }
        }
        /// <summary>
        /// Starts false, so a new definition stays disabled until the flag is set.
        /// </summary>
        private bool _IsEnable = false;
        /// <summary> 不确定度是否启用 </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue<bool>(ref _IsEnable, value, () => IsEnable); }
        }
        private DateTime _CreateDate;
        
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { SetPropertyValue<DateTime>(ref _CreateDate, value, "CreateDate"); }
        }
        private DateTime _UpdateDate;
        
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { SetPropertyValue<DateTime>(ref _UpdateDate, value, "UpdateDate"); }
        }

        /// <summary>
        /// Nullable, so a definition can exist without an evaluation date; CreateDate and
        /// UpdateDate are not nullable and hold DateTime.MinValue until assigned.
        /// </summary>
        private DateTime? _EvaluationDate;
        /// <summary> 不确定度评估日期 </summary>
        public DateTime? EvaluationDate
        {
            get { return _EvaluationDate; }
            set { SetPropertyValue<DateTime?>(ref _EvaluationDate, value, "EvaluationDate"); }
        }
        private string _Operator;
        /// <summary> 操作人 </summary>
        public string Operator
        {
            get { return _Operator; }
            set { SetPropertyValue<string>(ref _Operator, value, "Operator"); }
        }
        private string _UUTConfigurationName;
        /// <summary> 被测设备配置名称 </summary>
        public string UUTConfigurationName
        {
            get { return _UUTConfigurationName; }
            set { SetPropertyValue<string>(ref _UUTConfigurationName, value, "UUTConfigurationName"); }
        }
        private bool _IsMatchArgs = false;
        /// <summary> 基于输出的范围与被测设备的性能指标的匹配程度 </summary>
        public bool IsMatchArgs
        {
            get { return _IsMatchArgs; }
            set { SetPropertyValue<bool>(ref _IsMatchArgs, value, () => IsMatchArgs); }
        }
        /// <summary>
        /// Several IDs held in one string. Nothing in this class splits or checks it, so its format
        /// is set by whoever writes it; the same holds for the other ID-list strings below.
        /// </summary>
        private string _SubTypeIDList;
        /// <summary> 被测设备子类型ID集 </summary>
        public string SubTypeIDList
        {
            get { return _SubTypeIDList; }
            set { SetPropertyValue<string>(ref _SubTypeIDList, value, "SubTypeIDList"); }
        }
        private string _UUTSubTypeText;
        /// <summary> 被测设备子类型ID与值对应文本 </summary>
        public string UUTSubTypeText
        {
            get { return _UUTSubTypeText; }
            set { SetPropertyValue<string>(ref _UUTSubTypeText, value, "UUTSubTypeText"); }
        }

        private string _TestSolutionIDList;
        /// <summary> 方法ID集 </summary>
        public string TestSolutionIDList
        {
            get { return _TestSolutionIDList; }
            set { SetPropertyValue<string>(ref _TestSolutionIDList, value, "TestSolutionIDList"); }
        }

        private string _ReferenceIDList;
        /// <summary> 标准器设备ID集 </summary>
        public string ReferenceIDList
        {
            get { return _ReferenceIDList; }
            set { SetPropertyValue<string>(ref _ReferenceIDList, value, "ReferenceIDList"); }
        }

        private string _MultimeterIDList;
        /// <summary> 被测设备ID集 </summary>
        public string MultimeterIDList
        {
            get { return _MultimeterIDList; }
            set { SetPropertyValue<string>(ref _MultimeterIDList, value, "MultimeterIDList"); }
        }

        [NotMapped]
        public bool IsNew
        {
            // Derived only from ID and raises no notification of its own, so setting ID does not
            // by itself refresh bindings to IsNew.
            get { return string.IsNullOrEmpty(ID); }
        }

        [NotMapped]
        public UUTClassification CurrentUUTClassification
        {
            // Looked up from UUTClassID on every read, so it always follows the stored ID.
            get { return UUTTypeHelper.GetUUTClassification(UUTClassID); }
            // Null is ignored and an unchanged ClassID does nothing. Otherwise UUTClassID is
            // updated, which raises its own notification, and then CurrentUUTClassification is
            // announced. UUTTypeID is not touched.
            set
            {
                if (value == null) return;
                if (UUTClassID == value.ClassID) return;
                UUTClassID = value.ClassID;
                RaisePropertyChanged("CurrentUUTClassification");
            }
        }

        [NotMapped]
        public UUTType CurrentUUTType
        {
            get
            {
                return UUTTypeHelper.GetUUTType(UUTTypeID);
            }
            // The early return compares only UUTTypeID, so a value with the same type ID is
            // ignored whatever its ClassID. On a change both IDs are copied from the chosen type
            // and CurrentUUTType is raised; CurrentUUTClassification is not raised, though its
            // value now follows the new UUTClassID.
            set
            {
                if (value == null) return;
                if (UUTTypeID == value.UUTTypeID) return;
                UUTClassID = value.ClassID;
                UUTTypeID = value.UUTTypeID;
                RaisePropertyChanged("CurrentUUTType");
            }
        }

        /// <summary>
        /// This and the following NotMapped display values are not saved with the record; this
        /// class only stores them.
        /// </summary>
        private string _SettingName;
        /// <summary> 性能指标名称 </summary>
        [NotMapped]
        public string SettingName
        {
            get { return _SettingName; }
            set { SetPropertyValue<string>(ref _SettingName, value, () => SettingName); }
        }

        private string _RangeString;
        /// <summary> 性能指标范围 </summary>
        [NotMapped]
        public string RangeString
        {
            get { return _RangeString; }
            set { SetPropertyValue<string>(ref _RangeString , value, () => RangeString); }
        }

        private string _SubTypeText;
        /// <summary> 被测装置子类型 </summary>
        [NotMapped]
        public string SubTypeText
        {
            get { return _SubTypeText; }
            set { SetPropertyValue<string>(ref _SubTypeText, value, () => SubTypeText); }
        }

        private bool _IsSettingEnabled;
        /// <summary> 是否全启用 </summary>
        [NotMapped]
        public bool IsSettingEnabled
        {
            get { return _IsSettingEnabled; }
            set { SetPropertyValue<bool>(ref _IsSettingEnabled, value, () => IsSettingEnabled); }
        }

        /// <summary>
        /// Position in a sequenced list, as required by ISequencedObject; it is not persisted.
        /// </summary>
        private int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue<int>(ref _SequenceNumber, value, "SequenceNumber"); }
        }

        /// <summary>
        /// Returns Name, so lists that show the object directly display its name, or nothing when
        /// Name is null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
