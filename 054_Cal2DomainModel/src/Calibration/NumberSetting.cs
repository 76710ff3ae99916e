/*
 * Describes one configurable number field of a device record: whether it is used, required, unique
 * or major, plus an optional rename. The id constructor maps fixed ids to a column name, a
 * localised label and reflection handles on UUT and UUTInfo.UUTBaseInfo. GetDutPropertyValue and
 * GetDutBaseInfoPropertyValue use those handles to read the matching value from an instance. Name
 * and Watermark derive display text from the flags, so the shown label and prompt follow IsUsing,
 * IsRename and IsNecessary.
 */
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using System;
using System.Reflection;

namespace Cal2.DomainModel.Calibration
{
    [Serializable]
    public class NumberSetting:SimpleViewModel
    {
        public NumberSetting()
        {
        }

        public NumberSetting(int id)
        {
            _ID = id;
            // Only ids 10, 20, 30, 40, 50 and 60 are recognised. Any other id leaves the column
            // name, the label and both property handles null, but the watermark prompt is still
            // set.
            if (_ID == 10)
            {
                // Each branch uses one text for DBName and for both property lookups.
                _DBName = "ConsignationNo";
                _OriginalName = LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMNO");
                // Type.GetProperty returns null when no public property has that name, and in that
                // case the handle stays null.
                _DutPropertyInfo = typeof(UUT).GetProperty("ConsignationNo");
                _DutBaseInfoPropertyInfo = typeof(UUTInfo.UUTBaseInfo).GetProperty("ConsignationNo");
            }
            else if (_ID == 20)
            {
                _DBName = "FactoryNo";
                _OriginalName = LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO");
                _DutPropertyInfo = typeof(UUT).GetProperty("FactoryNo");
                _DutBaseInfoPropertyInfo = typeof(UUTInfo.UUTBaseInfo).GetProperty("FactoryNo");
            }
            else if (_ID == 30)
            {
                _DBName = "SampleNo";
                _OriginalName = LanguageHelper.Instance.GetString("LANG_UUT_SAMPLENO");
                _DutPropertyInfo = typeof(UUT).GetProperty("SampleNo");
                _DutBaseInfoPropertyInfo = typeof(UUTInfo.UUTBaseInfo).GetProperty("SampleNo");
            }
            else if (_ID == 40)
            {
                _DBName = "ReserveNoOne";
                _OriginalName = LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_RESERVENOONE");
                _DutPropertyInfo = typeof(UUT).GetProperty("ReserveNoOne");
                _DutBaseInfoPropertyInfo = typeof(UUTInfo.UUTBaseInfo).GetProperty("ReserveNoOne");
            }
            else if (_ID == 50)
            {
                _DBName = "ReserveNoTwo";
                _OriginalName = LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_RESERVENOTWO");
                _DutPropertyInfo = typeof(UUT).GetProperty("ReserveNoTwo");
                _DutBaseInfoPropertyInfo = typeof(UUTInfo.UUTBaseInfo).GetProperty("ReserveNoTwo");
            }
            else if (_ID == 60)
            {
                _DBName = "DUTNo";
                _OriginalName = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DUTNO");
                _DutPropertyInfo = typeof(UUT).GetProperty("DUTNo");
                _DutBaseInfoPropertyInfo = typeof(UUTInfo.UUTBaseInfo).GetProperty("DUTNo");
            }
            _WatermarkClone= LanguageHelper.Instance.GetString("UUT_MODULE_BASEDATA_PROMPT_NECESSARRYFIELD");
        }


        /// <summary>
        /// 與Dut欄位對應的屬性資訊
        /// </summary>
        public PropertyInfo _DutPropertyInfo { get; private set; }
       
        /// <summary>
        /// 與Dut基本資訊欄位對應的屬性資訊
        /// </summary>
        public PropertyInfo _DutBaseInfoPropertyInfo { get; private set; }

        /// <summary>
        /// A shared placeholder built through the parameterless constructor, so it has no label,
        /// column name, watermark or property handles; only its ID of -1 is set.
        /// </summary>
        public static NumberSetting Unknown = new NumberSetting() { _ID = -1 };

        private string _WatermarkClone;
     
        /// <summary>
        /// 取得或是設定浮水印文字
        /// </summary>
        public string WatermarkClone
        {
            get { return _WatermarkClone; }
            set
            {
                // Plain assignment, unlike the Watermark setter, which goes through
                // SetPropertyValue.
                _WatermarkClone = value;
            }
        }

        /// <summary>
        /// 取得或是設定浮水印文字，僅在使用且必要時顯示
        /// </summary>
        public string Watermark
        {
            // Reads the same field as WatermarkClone but returns an empty string unless the
            // setting is both in use and required. Setting this property also replaces
            // WatermarkClone.
            get { if (IsUsing && IsNecessary) return _WatermarkClone; else return ""; }
            set { SetPropertyValue(ref _WatermarkClone, value, "Watermark"); }
        }
        private string _OriginalName;
        /// <summary>
        /// 取得或是設定順序號碼的原始名稱
        /// </summary>
        public string OriginalName
        {
            get { return _OriginalName; }
            set
            {
                _OriginalName = value;
            }
        }

        private string _DBName;
        /// <summary>
        /// 取得或是設定順序號碼的名稱對應至Dut的欄位名稱
        /// </summary>
        public string DBName
        {
            get { return _DBName; }
            set { _DBName = value; }
        }

        private int _ID;
        /// <summary>
        /// 取得或是設定順序號碼的識別碼
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private bool _IsUsing;
        /// <summary>
        /// 取得或是設定順序號碼的使用屬性
        /// </summary>
        public bool IsUsing
        {
            get { return _IsUsing; }
            set { SetPropertyValue(ref _IsUsing, value,"IsUsing"); }
        }

        private bool _IsNecessary;
        /// <summary>
        /// 取得或是設定順序號碼的必要屬性
        /// </summary>
        public bool IsNecessary
        {
            get { return _IsNecessary; }
            set { SetPropertyValue(ref _IsNecessary, value, "IsNecessary"); }
        }

        private bool _IsUnique;
        /// <summary>
        /// 取得或是設定順序號碼的唯一性屬性
        /// </summary>
        public bool IsUnique
        {
            get { return _IsUnique; }
            set { SetPropertyValue(ref _IsUnique, value, "IsUnique"); }
        }

        private bool _IsRename;
        /// <summary>
        /// 取得或是設定順序號碼是否重新命名
        /// </summary>
        public bool IsRename
        {
            get { return _IsRename; }
            set { SetPropertyValue(ref _IsRename, value, "IsRename"); }
        }

        private string _Rename;
        /// <summary>
        /// 取得或是設定順序號碼的重新命名
        /// </summary>
        public string Rename
        {
            get { return _Rename; }
            set { SetPropertyValue(ref _Rename, value, "Rename"); }
        }


        /// <summary>
        /// 取得順序號碼的名稱
        /// </summary>
        public string Name
        {
            // Rename is used only when the setting is in use, renaming is on and the rename is
            // non-empty; otherwise the original name is returned. For example, an unused setting
            // that has a rename still shows OriginalName.
            get { if (IsUsing && IsRename && !string.IsNullOrEmpty(Rename)) return Rename; else return OriginalName; }
        }


        private bool _IsMajor;
        /// <summary>
        /// 取得或是設定順序號碼的Major屬性
        /// </summary>
        public bool IsMajor
        {
            get { return _IsMajor; }
            set { SetPropertyValue(ref _IsMajor, value, "IsMajor"); }
        }

        /// <summary>
        /// 取得Dut內指定屬性的值
        /// </summary>
        public T GetDutPropertyValue<T>(UUT instance)
        {
            // A null instance returns default(T). If the handle is null, the cast receives null,
            // which gives null for reference types but throws for a non-nullable value type; a
            // stored value of another type throws InvalidCastException.
            if (instance != null) return (T)this._DutPropertyInfo?.GetValue(instance, null);
            return default(T);
        }

        public T GetDutBaseInfoPropertyValue<T>(UUTInfo.UUTBaseInfo instance)
        {
            // Follows the same rules as GetDutPropertyValue, but reads through the handle on
            // UUTInfo.UUTBaseInfo.
            if (instance != null) return (T)this._DutBaseInfoPropertyInfo?.GetValue(instance, null);
            return default(T);
            
        }


    }
}
