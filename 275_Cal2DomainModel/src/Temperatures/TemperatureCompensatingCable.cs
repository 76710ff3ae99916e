/*
 * Holds one temperature compensating cable record: specification, description, a compensation
 * value with its unit, creation and update dates, operator, and a sequence number for ordering.
 * Every settable property goes through SetPropertyValue, so bound views are told about changes.
 * Properties marked NotMapped (SubType, SubTypeText, SequenceNumber) are left out of the stored
 * mapping, while SubTypeID is stored. An instance with an empty ID stands for the "none" choice;
 * Empty builds it and IsEmpty recognises it.
 */
using Cal2.Core.Interfaces;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel.Temperatures
{
    /// <summary>
    /// 溫度補償線
    /// </summary>
    [Serializable]
    public class TemperatureCompensatingCable : SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// 唯一值
        /// </summary>
        private string _ID;
        /// <summary>
        /// IsEmpty treats a null or empty ID as the "none" entry, so a real record needs a
        /// non-empty ID.
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }
        /// <summary>
        /// 溫度補償線規格料號
        /// </summary>
        private string _Specification;
        public string Specification
        {
            get { return _Specification; }
            set { SetPropertyValue(ref _Specification, value, () => Specification); }
        }

        /// <summary>
        /// 子元件類別 (溫度補償線特有)
        /// </summary>
        private int _SubTypeID;
        public int SubTypeID
        {
            get { return _SubTypeID; }
            set { SetPropertyValue(ref _SubTypeID, value, () => SubTypeID); }
        }

        /// <summary>
        /// 子元件類別
        /// </summary>
        private UUTType _SubType;

        /// <summary>
        /// Not stored; SubTypeID is the stored form. Setting one of them does not change the other.
        /// </summary>
        [NotMapped]
        public UUTType SubType
        {
            get 
            {
                return this._SubType; 
            }

            set 
            { 
                SetPropertyValue(ref _SubType, value, () => SubType);
            }
        }
        private string _SubTypeText;

        [NotMapped]
        public string SubTypeText
        {
            get { return _SubTypeText; }
            set { SetPropertyValue(ref _SubTypeText, value, () => SubTypeText); }
        }

        
        /// <summary>
        /// 溫度補償線的描述
        /// </summary>
        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, () => Description); }
        }


        /// <summary>
        /// 補償曲線來自動化修正受試件的溫度
        /// </summary>
        private double _CompensatingValue;
        public double CompensatingValue
        {
            get { return _CompensatingValue; }
            set { SetPropertyValue(ref _CompensatingValue, value, () => CompensatingValue); }
        }

        /// <summary>
        /// 補償曲線來自動化修正受試件的溫度單位
        /// </summary>
        private string _Unit = "μV";
        /// <summary>
        /// Defaults to μV and is appended directly after the number in BindingCompensatingValueStr.
        /// </summary>
        public string Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, () => Unit); }
        }

        /// <summary>
        /// 溫度補償線建立日期
        /// </summary>
        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { SetPropertyValue(ref _CreateDate, value, () => CreateDate); }
        }

        /// <summary>
        /// 溫度補償線修改日期
        /// </summary>
        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { SetPropertyValue(ref _UpdateDate, value, () => UpdateDate); }
        }


        /// <summary>
        /// 溫度補償縣 操作人員
        /// </summary>
        private string _Operator;
        public string Operator
        {
            get { return _Operator; }
            set { SetPropertyValue(ref _Operator, value, () => Operator); }
        }
     


        private int _SequenceNumber;
        /// <summary>
        /// 排序用
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }

        /// <summary>
        /// 補償值顯示
        /// </summary>
        public string BindingCompensatingValueStr
        {
            // Joins the value, formatted with the current culture, to the unit with no space
            // between them. Example: 12.5 and μV give 12.5μV.
            get
            {
                return CompensatingValue.ToString()+Unit;
            }
           
        }

        /// <summary>
        /// Lists and combo boxes show the specification; for Empty this is the localized "none"
        /// text.
        /// </summary>
        public override string ToString()
        {
            return Specification;
        }

        /// <summary>
        /// 空的溫度補償縣
        /// </summary>
        public static TemperatureCompensatingCable Empty
        {
            get
            {
                // Builds a new instance on each call, so separate Empty values are distinct
                // objects. Compare them with IsEmpty rather than by reference.
                return new TemperatureCompensatingCable 
                {
                    ID="",
                    Specification= LanguageHelper.Instance.GetString("LANG_COMMON_NONE"),
                    CompensatingValue=0
                };
            }
        }


        public bool IsEmpty()
        {
            // True for both a null and an empty ID, so a default-constructed cable also counts as
            // empty.
            return string.IsNullOrEmpty(this.ID);
        }
    }
}
