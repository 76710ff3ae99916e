/*
 * Domain types for calibration items. CalibrationItem carries an item's code, names, ordering and
 * chosen status. CalibrationItemConfig is a closed set of shared status values built once in a
 * static constructor. Configs compare by StatusID rather than by reference. Parse maps a stored
 * byte back to one of the shared instances and falls back to Unknown, while
 * GetCalibrationItemConfigs supplies the choices a Status collection can offer, without Unknown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Core.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 校准项结构定义
    /// </summary>
    [Serializable]
    public class CalibrationItem : SimpleViewModel, ISequencedObject
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string ResxName { get; set; }

        public string ResourceName { get; set; }

        /// <summary>
        /// Nothing in this class ties SelectedStatus to the contents of Status; the two are
        /// assigned independently.
        /// </summary>
        public ObservableCollection<CalibrationItemConfig> Status { get; set;}

        public CalibrationItemConfig SelectedStatus { get; set; }

        private int _SequenceNumber;

        /// <summary>
        /// SequenceNumber is the only member of CalibrationItem that raises change notification;
        /// the other properties are plain auto-properties, so bound views are not told when they
        /// are reassigned.
        /// </summary>
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue<int>(ref _SequenceNumber, value, "SequenceNumber"); }
        }

        /// <summary> 使用条件 </summary>
        public ServiceConditionType ServiceCondition { get; set; }
    }

    /// <summary>
    /// 校准项配置结构定义
    /// </summary>
    [Serializable]
    public class CalibrationItemConfig
    {
        private byte _StatusID;
        public byte StatusID
        {
            get { return _StatusID; }
            set { _StatusID = value; }
        }
        private string _Description;
        public string Description
        {
            // A null description is replaced on first read by Unknown's localized text and cached
            // in the field, so later reads skip the lookup.
            get 
            {
                if (_Description == null)
                    _Description = Unknown.Description;
                return _Description; 
            }
            set { _Description = value; }
        }

        private static readonly CalibrationItemConfig _Unknown;
        private static readonly CalibrationItemConfig _NeverCalibration;
        private static readonly CalibrationItemConfig _JoinCalibration;
        private static readonly CalibrationItemConfig _AlwaysPass;

        /// <summary>
        /// Private, so outside code gets values only through the static properties or Parse rather
        /// than building its own.
        /// </summary>
        private CalibrationItemConfig(byte statusID, string desc)
        {
            _StatusID = statusID;
            _Description = desc;
        }

        /// <summary>
        /// Descriptions are fetched through LanguageHelper once, when the type is first used, and
        /// stored in the instances, so a later language change does not alter them.
        /// </summary>
        static CalibrationItemConfig()
        {
            _Unknown = new CalibrationItemConfig(0, LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _NeverCalibration = new CalibrationItemConfig(255, LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONITEMCONFIG_NEVERCALIBRATION"));
            _AlwaysPass = new CalibrationItemConfig(20, LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONITEMCONFIG_ALWAYSPASS"));
            _JoinCalibration = new CalibrationItemConfig(10, LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONITEMCONFIG_JOINCALIBRATION"));
        }

        /// <summary>
        /// 获得全部的校准项配置（不含未知）
        /// </summary>
        public static List<CalibrationItemConfig> GetCalibrationItemConfigs()
        {
            // A new list is built on each call, so callers may change it freely; its elements are
            // the shared instances, in the order NeverCalibration, AlwaysPass, JoinCalibration.
            return new List<CalibrationItemConfig>
                {
                    NeverCalibration,
                    AlwaysPass,
                    JoinCalibration
                };
        }

        /// <summary>
        /// 未知类型
        /// </summary>
        public static CalibrationItemConfig Unknown
        {
            get { return _Unknown; }
        }

        /// <summary>
        /// 不做校准
        /// </summary>
        public static CalibrationItemConfig NeverCalibration
        {
            get { return _NeverCalibration; }
        }

        /// <summary>
        /// 必须校准项
        /// </summary>
        public static CalibrationItemConfig JoinCalibration
        {
            get { return _JoinCalibration; }
        }

        /// <summary>
        /// 必须合格
        /// </summary>
        public static CalibrationItemConfig AlwaysPass
        {
            get { return _AlwaysPass; }
        }

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Identical references, including two nulls, are equal; exactly one null side is unequal;
        /// otherwise only StatusID is compared, so any instance with StatusID 10 equals
        /// JoinCalibration.
        /// </summary>
        public static bool operator ==(CalibrationItemConfig s1, CalibrationItemConfig s2)
        {
            if (ReferenceEquals(s1, s2)) return true;
            if (ReferenceEquals(s1, null) || ReferenceEquals(s2, null)) return false;
            return s1.StatusID == s2.StatusID;
        }

        public static bool operator !=(CalibrationItemConfig s1, CalibrationItemConfig s2)
        {
            return !(s1 == s2);
        }

        /// <summary>
        /// Delegates to the == operator, so null or an object of another type is never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CalibrationItemConfig)
            {
                CalibrationItemConfig o = (CalibrationItemConfig)obj;
                return o == this;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public bool IsEquals(byte value)
        {
            return value == this.StatusID;
        }

        /// <summary>
        /// Checks 255, 10 and 20 in turn and returns the matching shared instance; any other byte,
        /// including 0, yields Unknown. For example, Parse(20) returns the AlwaysPass instance
        /// itself.
        /// </summary>
        public static CalibrationItemConfig Parse(byte value)
        {
            if (_NeverCalibration.IsEquals(value))
                return _NeverCalibration;
            if (_JoinCalibration.IsEquals(value))
                return _JoinCalibration;
            if (_AlwaysPass.IsEquals(value))
                return _AlwaysPass;
            
            return _Unknown;
        }
    }
}
