/*
 * Defines one temperature range's acquisition settings and the probe count type they use.
 * TemperatureRangeCollectionParameter holds inclusive range bounds, a unit string, a fluctuation
 * value, the offered probe types, the chosen type and an optional holding time. Each property
 * notifies through SetPropertyValue, and Copy produces a field-by-field copy. ProbeNumType is a
 * small value type with three predefined instances created once, with localized names, when the
 * type is first used. Its == and != operators compare only the ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Xml.Serialization;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField
{
    /// <summary>
    /// Serializable, but the probe type list is left out, so serialized copies keep the chosen
    /// ProbeNumType and lose the list of choices.
    /// </summary>
    [Serializable]
    public class TemperatureRangeCollectionParameter : Cal2.Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// Both bounds default to 0, and nothing keeps RangeLower at or below RangeUpper. The
        /// inclusive check in GetCollectionParameter never matches a range whose lower bound is
        /// greater than its upper bound.
        /// </summary>
        private double _RangeLower = 0;
        /// <summary>
        /// 温度范围(下限)
        /// </summary>
        public double RangeLower
        {
            get { return _RangeLower; }
            set { SetPropertyValue(ref _RangeLower, value, () => RangeLower); }
        }
        private double _RangeUpper = 0;
        /// <summary>
        /// 温度范围(上限)
        /// </summary>
        public double RangeUpper
        {
            get { return _RangeUpper; }
            set { SetPropertyValue(ref _RangeUpper, value, () => RangeUpper); }
        }

        /// <summary>
        /// A display string rather than a unit object. The factories fill it from the device's
        /// measure range display.
        /// </summary>
        private string _Unit;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, () => Unit); }
        }

        private double _Fluctuation;
        /// <summary>
        /// 波动
        /// </summary>
        public double Fluctuation
        {
            get { return _Fluctuation; }
            set { SetPropertyValue(ref _Fluctuation, value, () => Fluctuation); }
        }

        /// <summary>
        /// NonSerialized: after a binary round trip, as in TempFieldCollectionParameter.Clone, this
        /// list is null.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<ProbeNumType> _ProbeNumTypeList;
        /// <summary>
        /// 探头布点类型列表
        /// </summary>
        public ObservableCollection<ProbeNumType> ProbeNumTypeList
        {
            get { return _ProbeNumTypeList; }
            set { SetPropertyValue(ref _ProbeNumTypeList, value, () => ProbeNumTypeList); }
        }
        private ProbeNumType _ProbeNumType;
        /// <summary>
        /// 探头数量类型
        /// </summary>
        public ProbeNumType ProbeNumType
        {
            get { return _ProbeNumType; }
            set { SetPropertyValue(ref _ProbeNumType, value, () => this.ProbeNumType); }
        }

        private bool _IsEnabledHoldingTime;
        /// <summary>
        /// 是否启用保温
        /// </summary>
        public bool IsEnabledHoldingTime
        {
            get { return _IsEnabledHoldingTime; }
            set { SetPropertyValue(ref _IsEnabledHoldingTime, value, () => IsEnabledHoldingTime); }
        }
        private double _HoldingTime = 5;
        /// <summary>
        /// 保温时间
        /// </summary>
        public double HoldingTime
        {
            // Defaults to 5 and has no bound. It is described in the binding text only when
            // IsEnabledHoldingTime is true.
            get { return _HoldingTime; }
            set { SetPropertyValue(ref _HoldingTime, value, () => HoldingTime); }
        }
        /// <summary>
        /// 复制对象
        /// </summary>
        /// <returns></returns>
        public TemperatureRangeCollectionParameter Copy()
        {
            // A shallow copy: the new object shares the same ProbeNumTypeList collection instance,
            // while ProbeNumType, being a struct, is copied by value. Unlike Clone, the list
            // survives.
            TemperatureRangeCollectionParameter t = new TemperatureRangeCollectionParameter();
            t.RangeLower = RangeLower;
            t.RangeUpper = RangeUpper;
            t.Unit = Unit;
            t.Fluctuation = Fluctuation;
            t.ProbeNumTypeList = ProbeNumTypeList;
            t.ProbeNumType = ProbeNumType;
            t.IsEnabledHoldingTime = IsEnabledHoldingTime;
            t.HoldingTime = HoldingTime;
            return t;
        }
    }
    /// <summary>
    /// Identified by ID. default(ProbeNumType) has ID 0 and a null Name, and it equals none of the
    /// three predefined values.
    /// </summary>
    [Serializable]
    public struct ProbeNumType
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private static ProbeNumType _One;
        /// <summary>
        /// 1点测量
        /// </summary>
        public static ProbeNumType One
        {
            get { return _One; }
        }
        private static ProbeNumType _Center;
        /// <summary>
        /// 中心点测量
        /// </summary>
        public static ProbeNumType Center
        {
            get { return _Center; }
        }
        private static ProbeNumType _All;
        /// <summary>
        /// 全点测量
        /// </summary>
        public static ProbeNumType All
        {
            get { return _All; }
        }

        /// <summary>
        /// Runs once when the type is first used, so the names come from the language in effect at
        /// that moment and are not refreshed afterwards. The IDs are fixed: 10 for One, 20 for
        /// Center and 30 for All.
        /// </summary>
        static ProbeNumType()
        {
            _One = new ProbeNumType()
            {
                ID = 10,
                Name = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_PROBENUMTYPE_ONE")
            };
            _Center = new ProbeNumType()
            {
                ID = 20,
                Name =  Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_PROBENUMTYPE_CENTER")
            };
            _All = new ProbeNumType()
            {
                ID = 30,
                Name = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_PROBENUMTYPE_ALL")
            };
        }
        /// <summary>
        /// 获取只包含“1点测量”和“全点测量”的探头类型集合
        /// </summary>
        /// <returns></returns>
        public static List<ProbeNumType> GetTwoTypes()
        {
            // Returns a new list on each call, so callers can change it without affecting other
            // callers.
            return new List<ProbeNumType>() { One, All };
        }

        /// <summary>
        /// 获取只包含“1点测量”、“中心点测量”和“全点测量”的探头类型集合
        /// </summary>
        /// <returns></returns>
        public static List<ProbeNumType> GetThreeTypes()
        {
            return new List<ProbeNumType>() { One, Center, All };
        }
        /// <summary>
        /// ==
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator ==(ProbeNumType left, ProbeNumType right)
        {
            // Equality uses only ID, so two values with the same ID and different Names are equal
            // under ==. Equals is not overridden, so Equals, and collection lookups built on it,
            // use the struct's default field-by-field comparison, which also compares Name.
            return left.ID == right.ID;
        }
        /// <summary>
        /// !=
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator !=(ProbeNumType left, ProbeNumType right)
        {
            // Always the exact negation of ==, so it also looks only at ID.
            return !(left.ID == right.ID);
        }
    }
}
