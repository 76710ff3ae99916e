/*
 * Holds one stored uncertainty configuration row: plain ID, range and list fields that the
 * repository maps, plus [NotMapped] helpers that resolve those IDs into objects or build display
 * text. ConfigProfile and UncertaintySettings share the single byte array
 * UncertaintyConfigProfileBytes. Each getter deserializes that array once into its own type and
 * caches the result, and each setter overwrites the array. A getter whose cache is still empty may
 * therefore read bytes written for the other type; when the cast fails, it falls back to a fresh
 * default. The classification and UUT type lookups are also cached on first read, and assigning
 * either object pushes its ID back into the mapped field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using Newtonsoft.Json;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Uncertainty.Configurations
{
    /// <summary>
    /// 量測不確定度延伸起來的資料
    /// </summary>
    public class UncertaintyConfiguration : SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// Part of ISequencedObject; [NotMapped] keeps it out of the stored row.
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }
        private int _SequenceNumber;


        #region 開始Mapping Repository Property

        /// <summary>
        /// 主鍵
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }
        private string _ID;


        /// <summary>
        /// 名稱
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        private string _Name;

        /// <summary>
        /// 說明
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, () => Description); }
        }
        private string _Description;

        /// <summary>
        /// 校驗分類
        /// <para>主要是這個校驗件的類型</para>
        /// </summary>
        public int UUTClassID
        {
            get { return _UUTClassID; }
            set { SetPropertyValue(ref _UUTClassID, value, () => UUTClassID); }
        }
        private int _UUTClassID;


        /// <summary>
        /// 校驗件類型
        /// <para>細項的校驗件類型</para>
        /// </summary>
        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set { SetPropertyValue(ref _UUTTypeID, value, () => UUTTypeID); }
        }
        private int _UUTTypeID;



        /// <summary>
        /// 校驗件屬性設定
        /// </summary>
        public string UUTConfigurationID
        {
            get { return _UUTConfigurationID; }
            set { SetPropertyValue(ref _UUTConfigurationID, value, () => UUTConfigurationID); }
        }
        private string _UUTConfigurationID;




        /// <summary>
        /// New configurations start enabled.
        /// </summary>
        private bool _IsEnabled = true;
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set { SetPropertyValue(ref _IsEnabled, value, () => IsEnabled); }
        }


        /// <summary>
        /// Holds the serialized form of either ConfigProfile or UncertaintySettings, whichever
        /// setter or SetProfileData ran last. Assigning it directly does not clear the cached
        /// objects, so a getter that has already cached its value keeps returning the old object.
        /// </summary>
        public byte[] UncertaintyConfigProfileBytes
        {
            get
            {
                return _UncertaintyConfigProfileBytes;
            }
            set
            {
                SetPropertyValue(ref _UncertaintyConfigProfileBytes, value, () => UncertaintyConfigProfileBytes);
            }
        }

        private byte[] _UncertaintyConfigProfileBytes;


        public DateTime CreateDate
        {
            get
            {
                return _CreateDate;
            }
            set
            {
                // Unlike most properties here, these setters name the property with a string, so
                // renaming the property means updating the string as well.
                SetPropertyValue(ref _CreateDate, value, "CreateDate");
            }
        }
        private DateTime _CreateDate;

        public DateTime UpdateDate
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

        private DateTime _UpdateDate;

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

        private string _Operator;

        /// <summary>
        /// Raw stored form of UncertaintySettingType; null is read as Auto.
        /// </summary>
        public int? SettingType
        {
            get { return _SettingType; }
            set { SetPropertyValue(ref _SettingType, value, () => SettingType); }
        }

        private int? _SettingType;



        public string ModelID
        {
            get { return _ModelID; }
            set { SetPropertyValue(ref _ModelID, value, () => ModelID); }
        }
        private string _ModelID;

        /// <summary>
        /// 做完這次計算不確定度，會需要的標準件ID
        /// </summary>
        public string TestSolutionIDList
        {
            get
            {
                return _TestSolutionIDList;
            }
            set
            {
                SetPropertyValue(ref _TestSolutionIDList, value, "TestSolutionIDList");
            }
        }
        private string _TestSolutionIDList;

        /// <summary>
        /// 系統參考
        /// </summary>
        public string ReferenceIDList
        {
            get
            {
                return _ReferenceIDList;
            }
            set
            {
                SetPropertyValue(ref _ReferenceIDList, value, "ReferenceIDList");
            }
        }

        private string _ReferenceIDList;

        /// <summary>
        /// 電錶量測
        /// </summary>
        public string MultimeterIDList
        {
            get
            {
                return _MultimeterIDList;
            }
            set
            {
                SetPropertyValue(ref _MultimeterIDList, value, "MultimeterIDList");
            }
        }

        private string _MultimeterIDList;

        /// <summary>
        /// 要寫在報告上的子校驗件類型的ID
        /// </summary>
        public string SubTypeIDList
        {
            get
            {
                return _SubTypeIDList;
            }
            set
            {
                SetPropertyValue(ref _SubTypeIDList, value, "SubTypeIDList");
            }
        }
        /// <summary>
        /// SubTypeText reads the IDs out of this string by splitting on every run of non-digits, so
        /// any separator between the numbers works.
        /// </summary>
        private string _SubTypeIDList;

        /// <summary>
        /// 校驗範圍的下限
        /// </summary>
        public double? RangeLRV
        {
            get { return _RangeLRV; }
            set { SetPropertyValue(ref _RangeLRV, value, () => RangeLRV); }
        }

        private double? _RangeLRV;

        /// <summary>
        /// 校驗範圍的上限
        /// </summary>
        public double? RangeURV
        {
            get { return _RangeURV; }
            set { SetPropertyValue(ref _RangeURV, value, () => RangeURV); }
        }

        private double? _RangeURV;
        /// <summary>
        /// RangeString needs this value plus both bounds; an empty unit hides the range even when
        /// the bounds are set.
        /// </summary>
        public string RangeUnit
        {
            get { return _RangeUnit; }
            set { SetPropertyValue(ref _RangeUnit, value, () => RangeUnit); }
        }
        private string _RangeUnit;

        /// <summary>
        /// 當次用到的量測設定檔
        /// </summary>  
        public string RecordID
        {
            get
            {
                return _RecordID;
            }
            set
            {
                SetPropertyValue(ref _RecordID, value, () => RecordID);
            }
        }
        private string _RecordID;


        #endregion


        [NotMapped]
        /// <summary>
        /// 校驗分類
        /// </summary>
        public UUTClassification UUTClassificationType
        {
            get
            {
                // Resolved once from UUTClassID and then cached. Later changes to UUTClassID are
                // not reflected until the field is cleared, for example by assigning null.
                if (_UUTClassificationType == null)
                {
                    _UUTClassificationType = UUTTypeHelper.GetUUTClassification(UUTClassID);
                }

                return _UUTClassificationType;

            }
            set
            {
                // Only a real change with a non-null value writes ClassID back. Assigning null
                // leaves UUTClassID unchanged and empties the cache, so the next read looks the
                // classification up again from the existing ID.
                if (SetPropertyValue(ref _UUTClassificationType, value, () => UUTClassificationType))
                {
                    if (value != null)
                        UUTClassID = value.ClassID;
                }
            }
        }

        private UUTClassification _UUTClassificationType;


        [NotMapped]
        /// <summary>
        /// 校驗件類型
        /// </summary>
        public UUTType CurrentUUTType
        {
            get
            {
                // The same one-time lookup as UUTClassificationType, keyed by UUTTypeID.
                // UncertaintySettings and SubTypeText both read through this property.
                if (_CurrentUUTType == null)
                {
                    _CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeID);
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

        private UUTType _CurrentUUTType;


        [NotMapped]
        /// <summary>
        /// 校驗件設定
        /// </summary>
        public UUTConfiguration CurrentUUTConfiguration
        {
            get
            {
                // This property has no lookup: it stays null until assigned, even when
                // UUTConfigurationID is already set.
                return _CurrentUUTConfiguration;
            }
            set
            {
                if (SetPropertyValue(ref _CurrentUUTConfiguration, value, () => CurrentUUTConfiguration))
                {
                    if (value != null)
                        UUTConfigurationID = value.ID;
                }
            }
        }

        private UUTConfiguration _CurrentUUTConfiguration;


        [NotMapped]
        /// <summary>
        /// 這次設定的參數設定
        /// </summary>
        public UncertaintyConfigProfile ConfigProfile
        {
            get
            {
                if (_ConfigProfile == null)
                {
                    // If the deserialized object is not an UncertaintyConfigProfile, the as cast
                    // turns it into null and the next step creates a default profile.
                    _ConfigProfile = SerializerFactory.BinaryDeserialize(typeof(UncertaintyConfigProfile), UncertaintyConfigProfileBytes) as UncertaintyConfigProfile;

                    // Because of this fallback the getter never returns null, so TestSolutionID
                    // and SetProfileData can read from it directly.
                    if (_ConfigProfile == null)
                        _ConfigProfile = new UncertaintyConfigProfile();
                }

                return _ConfigProfile;
            }
            set
            {
                // Serialization happens only when the reference changes. Edits to properties of
                // the same profile object are not written to the bytes until SetProfileData is
                // called.
                if (SetPropertyValue(ref _ConfigProfile, value, () => ConfigProfile))
                    UncertaintyConfigProfileBytes = this.GetSerializeString(value);
            }
        }

        private UncertaintyConfigProfile _ConfigProfile;

        [NotMapped]
        /// <summary>
        /// 組合好的量測設定
        /// </summary>
        public MeasuringUncertaintySettingsBase UncertaintySettings
        {
            get
            {
                if (_UncertaintySettings == null)
                {
                    // Reads the same bytes as ConfigProfile, but as settings. A failed cast falls
                    // through to a default built for CurrentUUTType, so UUTTypeID should be set
                    // before the first read.
                    _UncertaintySettings = SerializerFactory.BinaryDeserialize(typeof(MeasuringUncertaintySettingsBase), UncertaintyConfigProfileBytes) as MeasuringUncertaintySettingsBase;

                    if (_UncertaintySettings == null)
                        _UncertaintySettings = MeasuringUncertaintySettingsBase.Create(CurrentUUTType);
                }

                return _UncertaintySettings;
            }
            set
            {
                // Replaces the shared bytes. A ConfigProfile that is not cached yet will then
                // deserialize these settings bytes and, when the cast fails, start from a new
                // default profile.
                if (SetPropertyValue(ref _UncertaintySettings, value, () => UncertaintySettings))
                    UncertaintyConfigProfileBytes = this.GetSerializeBuffer(value);
            }
        }

        private MeasuringUncertaintySettingsBase _UncertaintySettings;




        [NotMapped]
        public List<string> TestSolutionID
        {
            get
            {
                // Reads through ConfigProfile, so the first access may deserialize the stored
                // bytes; the list itself may be null.
                return ConfigProfile.TestSolutionID;
            }
        }




        #region 各種Conert的方式


        /// <summary>
        /// 修改當次的設定
        /// </summary>
        public void SetProfileData()
        {
            // The profile is read before the bytes are cleared, because an uncached getter still
            // needs the old bytes to deserialize it.
            var profile = this.ConfigProfile;
            this.UncertaintyConfigProfileBytes = null;
            if (profile != null)
                this.UncertaintyConfigProfileBytes = this.GetSerializeString(profile);
        }


        /// <summary>
        /// 二進位串行化
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        public byte[] GetSerializeString(UncertaintyConfigProfile setting)
        {
            // Returns null for a null profile. Otherwise it returns the buffer of the stream from
            // SerializerFactory.BinarySerialize, read before the using block disposes the stream.
            if (setting != null)
            {
                using (System.IO.MemoryStream stream = SerializerFactory.BinarySerialize(setting))
                {
                    return stream.GetBuffer();
                }
            }

            return null;
        }

        /// <summary>
        /// Works like GetSerializeString, but also returns null when the serializer gives no stream
        /// or an empty one, so UncertaintySettings can end up storing null bytes.
        /// </summary>
        public byte[] GetSerializeBuffer(MeasuringUncertaintySettingsBase uncertaintySettings)
        {
            if (uncertaintySettings != null)
            {
                using (System.IO.MemoryStream stream = SerializerFactory.BinarySerialize(uncertaintySettings))
                {
                    if (stream != null)
                        if (stream.Length > 0)
                            return stream.GetBuffer();
                }
            }

            return null;
        }


        [NotMapped]
        public UncertaintySettingType UncertaintySettingType
        {
            get
            {
                // Recomputed from SettingType on every read rather than cached: null means Auto,
                // and any stored number goes through UncertaintySettingType.Parse.
                if (!SettingType.HasValue)
                {
                    _UncertaintySettingType = UncertaintySettingType.Auto;
                }
                else
                {
                    _UncertaintySettingType = UncertaintySettingType.Parse(SettingType);
                }

                return _UncertaintySettingType;
            }
            set
            {
                // The value is compared with whatever the last read produced; on a change, its
                // TypeID becomes the stored SettingType.
                if (SetPropertyValue(ref _UncertaintySettingType, value, () => UncertaintySettingType))
                {
                    SettingType = value.TypeID;
                }
            }
        }

        private UncertaintySettingType _UncertaintySettingType;


        [NotMapped]
        public string RangeString
        {
            get
            {
                // All three parts must be present; otherwise the result is an empty string, never
                // a partial range.
                if (RangeLRV.HasValue && RangeURV.HasValue && !string.IsNullOrEmpty(RangeUnit))
                {
                    // Example: RangeLRV 0, RangeURV 100 and RangeUnit "V" give "(0~100)V". The
                    // numbers are formatted with the current culture.
                    _RangeString = string.Format("({0}~{1}){2}", RangeLRV, RangeURV, RangeUnit);
                    return _RangeString;
                }
                else
                    return string.Empty;
            }
        }

        private string _RangeString;


        [NotMapped]
        public string DataName
        {
            get { return _DataName; }
            set { SetPropertyValue(ref _DataName, value, () => DataName); }
        }
        private string _DataName;

        [NotMapped]
        public string ModelName
        {
            get { return _ModelName; }
            set { SetPropertyValue(ref _ModelName, value, () => ModelName); }
        }

        private string _ModelName;


        /// <summary>
        /// Comma-joined names of the current type's sub-types whose ID is one of the IDs listed in
        /// SubTypeIDList. CurrentUUTType must resolve to an object.
        /// </summary>
        [NotMapped]
        /// <summary>
        /// 將字串轉為顯示字串
        /// </summary>
        public string SubTypeText
        {
            get
            {
                List<string> subTypeList = new List<string>();


                var currentUUTTypeList = this.CurrentUUTType.SubUUTTypeList;

                // A type with no sub-type list yields an empty string.
                if (currentUUTTypeList == null)
                {

                }
                else
                    currentUUTTypeList.All(t =>
                        {
                            // The lambda always returns true, so All visits every sub-type and
                            // serves as a loop. A null SubTypeIDList matches nothing.
                            if (this.SubTypeIDList != null)
                            {
                                // Example: "3, 12" splits into "3" and "12", so sub-types with
                                // UUTTypeID 3 or 12 match. Sub-type 1 does not match "12", because
                                // whole pieces are compared.
                                if (Regex.Split(this.SubTypeIDList, @"\D+").Contains(t.UUTTypeID.ToString()) == true)
                                {
                                    subTypeList.Add(t.Name);
                                }
                            }

                            return true;
                        });


                // Names come out in SubUUTTypeList order, not in the order the IDs appear in
                // SubTypeIDList.
                return string.Join(",", subTypeList);
            }
        }

        #endregion
    }
}
