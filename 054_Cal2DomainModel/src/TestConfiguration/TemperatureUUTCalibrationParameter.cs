/*
 * Holds a temperature calibration parameter set for a UUT class, type, configuration and
 * thermometer grade as a serializable view model. The settings are kept as Base64 text of a
 * binary-serialized TemperatureCalibrationSettings: ParameterData for the working copy,
 * DefaultProfileData for the default copy. CalibrationSetting lazily decodes ParameterData and
 * caches the object; assigning it, or calling SetCalibrationSetting after editing it, writes it
 * back as Base64. Unmapped helpers turn stored IDs into UUT objects, a grade, and an integer list
 * of sub-types for editing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel.DataAnnotations;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.DomainModel.TestConfiguration
{
    [Serializable]
    public class TemperatureUUTCalibrationParameter : SimpleViewModel, ISequencedObject
    {
        #region Data Define

        /// <summary>
        /// ID
        /// </summary>
        private string _ParameterID;
        public string ParameterID
        {
            get { return _ParameterID; }
            set { SetPropertyValue(ref _ParameterID, value, "ParameterID"); }
        }
        /// <summary>
        /// 对应的UUTClass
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
        /// 对应的UUTConfigurationID
        /// </summary>
        private string _UUTConfigurationID;
        public string UUTConfigurationID
        {
            get { return _UUTConfigurationID; }
            set { SetPropertyValue(ref _UUTConfigurationID, value, "UUTConfigurationID"); }
        }
        /// <summary>
        /// 校准参数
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
        /// 自定义的属性
        /// 比如Name,Range等
        /// </summary>
        private string _ParameterData;
        public string ParameterData
        {
            get { return _ParameterData; }
            set { SetPropertyValue(ref _ParameterData, value, "ParameterData"); }
        }
        /// <summary>
        /// 当前确定度的Profile数据
        /// </summary>
        private string _DefaultProfileData;
        public string DefaultProfileData
        {
            get { return _DefaultProfileData; }
            set { SetPropertyValue(ref _DefaultProfileData, value, "DefaultProfileData"); }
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
        /// 玻璃液体温度温度计校准等级
        /// </summary>
        private int _UUTGradeID;
        public int UUTGradeID
        {
            get { return _UUTGradeID; }
            set { SetPropertyValue(ref _UUTGradeID, value, "UUTGradeID"); }
        }
        /// <summary>
        /// 默认的设置
        /// </summary>
        private bool _IsDefault = false;
        public bool IsDefault
        {
            get { return _IsDefault; }
            set { SetPropertyValue(ref _IsDefault, value, "IsDefault"); }
        }
        /// <summary>
        /// 用户定义的
        /// </summary>
        private bool _IsCustom = true;
        /// <summary>
        /// New instances start as custom and not default.
        /// </summary>
        public bool IsCustom
        {
            get { return _IsCustom; }
            set { SetPropertyValue(ref _IsCustom, value, "IsCustom"); }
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
        /// 便于显示编辑
        /// </summary>
        [NotMapped]
        public bool IsNew { get { return string.IsNullOrEmpty(this.ParameterID); } }

        /// <summary>
        /// 便于显示编辑
        /// </summary>
        [NotMapped]
        public UUTClassification CurrentUUTClassification
        {
            get
            { return UUTTypeHelper.GetUUTClassification(UUTClassID); }
            set
            {
                if (value == null)
                    return;
                // Null and an unchanged class ID are ignored; otherwise UUTClassID is set before
                // CurrentUUTClassification is announced.
                if (UUTClassID == value.ClassID) return;
                UUTClassID = value.ClassID;
                RaisePropertyChanged("CurrentUUTClassification");
            }
        }
        /// <summary>
        /// 便于显示编辑
        /// </summary>
        [NotMapped]
        public UUTType CurrentUUTType
        {
            get
            {
                return UUTTypeHelper.GetUUTType(UUTTypeID);
            }
            set
            {
                // Null or an unchanged type ID does nothing; otherwise both the class and type IDs
                // follow the chosen type.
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
        /// </summary>
        [NonSerialized]
        private UUTConfiguration _CurrentUUTConfiguration;
        [NotMapped]
        public UUTConfiguration CurrentUUTConfiguration
        {
            get { return _CurrentUUTConfiguration; }
            set
            {
                if (SetPropertyValue(ref _CurrentUUTConfiguration, value, "CurrentUUTConfiguration"))
                {
                    // Only the configuration ID is stored; the object field is NonSerialized, so
                    // after binary serialization it comes back null while UUTConfigurationID
                    // remains.
                    UUTConfigurationID = value == null ? null : value.ID;
                }
            }
        }

        /// <summary>
        /// 便于显示编辑
        /// </summary>
        [NotMapped]
        public GlassLiquidThermometerCalibrationLevel CurrentUUTGrade
        {
            get
            {
                // The ID is cast to byte before parsing; in an unchecked context values above 255
                // wrap, e.g. 257 becomes 1.
                return GlassLiquidThermometerCalibrationLevel.Parse((byte)UUTGradeID);
            }
            set
            {
                // Only the grade's ID is stored, and the notification fires only when that ID
                // differs.
                if (UUTGradeID == value.ID) return;
                UUTGradeID = value.ID;
                RaisePropertyChanged("CurrentUUTGrade");
            }
        }

        private TemperatureCalibrationSettings _CalibrationSetting;
        [NotMapped]
        public TemperatureCalibrationSettings CalibrationSetting
        {
            get
            {
                // Decoded once and cached. Empty ParameterData, or a result of another type, falls
                // back to a new settings object, so this getter does not return null.
                // Convert.FromBase64String throws on text that is not valid Base64.
                if (_CalibrationSetting == null)
                {
                    if (!string.IsNullOrEmpty(ParameterData))
                        _CalibrationSetting = SerializerFactory.BinaryDeserialize(typeof(TemperatureCalibrationSettings), Convert.FromBase64String(ParameterData))
                            as TemperatureCalibrationSettings;
                    if (_CalibrationSetting == null)
                        _CalibrationSetting = new TemperatureCalibrationSettings();
                }
                return _CalibrationSetting;
            }
            set
            {
                // A newly assigned setting is written back to ParameterData at once.
                if (SetPropertyValue(ref _CalibrationSetting, value, "CalibrationSetting"))
                {
                    SetCalibrationSetting();
                }
            }
        }

        /// <summary>
        /// Builds a new list on each read from the comma-separated SubTypeIDList, skipping pieces
        /// that do not parse; e.g. "1, 2,x,4" gives 1, 2, 4, since TryParse accepts surrounding
        /// spaces. Empty text gives an empty list.
        /// </summary>
        public List<Int32> SubTypeIDIntList
        {
            get
            {

                List<Int32> TempList = new List<int>();
                if (string.IsNullOrEmpty(SubTypeIDList))
                    return TempList;
                string[] strs = SubTypeIDList.Split(',');
                Int32 ivalue;
                foreach (string str in strs)
                {
                    if (Int32.TryParse(str, out ivalue))
                    {
                        TempList.Add(ivalue);
                    }
                }
                return TempList;
            }
        }

        [NotMapped]
        public TemperatureCalibrationSettings DefaultCalibrationSetting
        {
            get
            {
                // Decoded afresh on every read, unlike CalibrationSetting, so each call returns a
                // separate object; empty DefaultProfileData gives null.
                if (string.IsNullOrEmpty(DefaultProfileData))
                    return null;
                return SerializerFactory.BinaryDeserialize(typeof(TemperatureCalibrationSettings), Convert.FromBase64String(DefaultProfileData))
                       as TemperatureCalibrationSettings;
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

        #endregion


        /// <summary>
        /// CalibrationSetting is read through its getter, which creates a default object when none
        /// exists; the final assignment then sets ParameterData to its Base64 form.
        /// </summary>
        public void SetCalibrationSetting()
        {
            if (CalibrationSetting == null)
            {
                ParameterData = null;
            }

            ParameterData = GetSerializeString(CalibrationSetting);
        }


        public string GetSerializeString(TemperatureCalibrationSettings setting)
        {

            // Null gives an empty string. GetBuffer returns the stream's whole internal array,
            // which can be longer than the written data, and all of it is encoded.
            if (setting != null)
            {
                using (MemoryStream ms = SerializerFactory.BinarySerialize(setting))
                {
                    return Convert.ToBase64String(ms.GetBuffer());
                }
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns Name, which may be null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
