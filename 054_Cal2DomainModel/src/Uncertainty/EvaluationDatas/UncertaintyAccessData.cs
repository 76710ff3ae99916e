using System;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.EFAccess.Condition;
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;

namespace Cal2.DomainModel.Uncertainty.EvaluationDatas
{
    /// <summary>
    /// 不确定度评估数据的数据库中保存的信息。
    /// </summary>
    public class UncertaintyAccessData : SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// Database record of one stored uncertainty evaluation. DataBytes and ProfileBytes hold
        /// the serialized evaluation and profile.
        /// </summary>
        public string ID { get; set; }

        public string DataNo { get; set; }

        public long UUTClassID { get; set; }

        public long UUTTypeID { get; set; }

        public byte[] DataBytes { get; set; }

        public byte[] ProfileBytes { get; set; }

        public string UncertaintyModelName { get; set; }

        public string CalDataID { get; set; }

        public string CalDataNumber { get; set; }

        public DateTime? EvaluateDate { get; set; }

        public DateTime? CreateDate { get; set; }

        public DateTime? UpdateDate { get; set; }

        public string Operator { get; set; }

        public string UUTFactoryNo { get; set; }

        public string UUTSampleNo { get; set; }

        public string UUTConsignationNo { get; set; }

        public string Customer { get; set; }

        public string UUTName { get; set; }

        public bool IsAssociateCalData { get; set; }

        public bool IsFromCalRecord { get; set; }

        public string UUTConfigurationID { get; set; }

        public string ModelID { get; set; }

        public bool? IsPreview { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// NotMapped members are view state only and are not stored by Entity Framework.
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
        private int _SequenceNumber;

        [NotMapped]
        public string SettingName
        {
            get { return _SettingName; }
            set { SetPropertyValue(ref _SettingName, value, () => SettingName); }
        }
        private string _SettingName;

        [NotMapped]
        public string RangeString
        {
            get { return _RangeString; }
            set { SetPropertyValue(ref _RangeString, value, () => RangeString); }
        }
        private string _RangeString;

        [NotMapped]
        public string SubTypeText
        {
            get { return _SubTypeText; }
            set { SetPropertyValue(ref _SubTypeText, value, () => SubTypeText); }
        }
        private string _SubTypeText;

        [NotMapped]
        public bool IsSettingEnabled
        {
            get { return _IsSettingEnabled; }
            set { SetPropertyValue(ref _IsSettingEnabled, value, () => IsSettingEnabled); }
        }
        bool _IsSettingEnabled;

        /// <summary>
        /// UUT Class is as the setup data paramenter type.
        /// </summary>
        [NotMapped]
        public UUTClassification UUTClassificationType
        {
            get
            {
                // Lazy lookup by UUTClassID, cached after the first non-null result. Changing
                // UUTClassID directly afterwards does not refresh the cache.
                if (_UUTClassificationType == null)
                {
                    _UUTClassificationType = UUTTypeHelper.GetUUTClassification((int)UUTClassID);
                }
                return _UUTClassificationType;
            }
            set
            {
                // Updates the stored ID only when the value actually changed and is not null.
                // Setting null keeps the old ID, so the getter may later look it up again.
                if (SetPropertyValue(ref _UUTClassificationType, value, () => UUTClassificationType))
                {
                    if (value != null)
                        UUTClassID = value.ClassID;
                }
            }
        }
        UUTClassification _UUTClassificationType;

        /// <summary>
        /// MI type for current kind of uut
        /// </summary>
        [NotMapped]
        public UUTType CurrentUUTType
        {
            get
            {
                // Lazy lookup by UUTTypeID, cached the same way as the classification, so it too
                // goes stale if the ID changes.
                if (_CurrentUUTType == null)
                {
                    _CurrentUUTType = UUTTypeHelper.GetUUTType((int)UUTTypeID);
                }
                return _CurrentUUTType;
            }
            set
            {
                if (SetPropertyValue(ref _CurrentUUTType, value, () => CurrentUUTType))
                {
                    if (value != null)
                        UUTTypeID = value.UUTTypeID;
                }
            }
        }
        UUTType _CurrentUUTType;
    }
}
