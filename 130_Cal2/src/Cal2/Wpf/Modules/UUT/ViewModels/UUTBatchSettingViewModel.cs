/*
 * Lets the user set up a batch of unit numbers for one unit type and hands the actual save or add
 * work to delegates supplied by the caller. On construction it loads the last-used rule, prefix,
 * suffix, step, digit count and start value from a per-type INI file. Each change to those values
 * rebuilds the preview number. The preview comes either from the first serial-number rule or from
 * prefix + zero-padded start value + suffix. The save and add commands first require at least one
 * non-empty line of entered numbers, then start the delegate asynchronously and ask the view to
 * close. SaveInitSetting writes the same INI keys back.
 */
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    using Environment = System.Environment;
    [ExportViewModel("Cal2_BatchSettingViewModel")]
    class BatchSettingViewModel : ViewModel
    {
        /// <summary>
        /// Appended to UUTTempConfigPath plus the type ID, so unit type 5 reads and writes
        /// "&lt;UUTTempConfigPath&gt;5\BatchAddDUTSetting.ini", giving one settings file per type.
        /// </summary>
        private const string UUT_SETTING_FILE = "\\BatchAddDUTSetting.ini";
        public string NumberListStr
        {
            get { return _NumberListStr; }
            set 
            {
                SetPropertyValue(ref _NumberListStr, value, "NumberListStr");
            }
        }

        private string _NumberListStr;

        private int _SelfIncrement = 1;
        public int SelfIncrement
        {
            get { return _SelfIncrement; }
            set 
            {
                SetPropertyValue(ref _SelfIncrement, value, "SelfIncrement");
            }
        }

        private ObservableCollection<NumberType> _NumberTypeList;
        public ObservableCollection<NumberType> NumberTypeList
        {
            // Always returns the shared static list in NumberType, so the setter's backing field
            // is not what bindings read.
            get {
                return NumberType.NUmberTypeList;
            }
            set 
            {
                SetPropertyValue(ref _NumberTypeList, value, "NumberTypeList");
            }
        }

        private NumberType _SeletedNumberType;

        public NumberType SeletedNumberType
        {
            get { return _SeletedNumberType; }
            set { SetPropertyValue(ref _SeletedNumberType, value, "SeletedNumberType"); }
        }
        
        private bool _IsSelectedSerialNumberRule = true;
        public bool IsSelectedSerialNumberRule
        {
            get { return _IsSelectedSerialNumberRule; }
            // Switching the numbering mode clears any typed numbers and rebuilds the preview for
            // the new mode.
            set {
                SetPropertyValue(ref _IsSelectedSerialNumberRule, value, "IsSelectedSerialNumberRule");
                NumberListStr = string.Empty;  
                CreatePreviewSerialNumber();
            }
        }

        public Action SaveFunc { get; set; }
        public Action AddFunc { get; set; }
        public Func<bool> AddNumberFunc { get; set; }

        /// <summary>
        ///  获取设置编号列表,去除空行
        /// </summary>
        public List<string> NumberList 
        {
            get
            {
                List<string> idList = new List<string>();
                if (!string.IsNullOrEmpty(NumberListStr))
                {
                    // All newline forms are first turned into one separator character so that
                    // CRLF, CR and LF input split the same way, e.g. "A\r\n\r\nB" becomes ["A",
                    // "", "B"] before the empty entries are dropped.
                    idList = NumberListStr.Replace(Environment.NewLine, "┋").Replace("\r", "┋").Replace("\n", "┋").Split('┋').ToList();
                    // Only empty strings are removed, so a line of spaces still counts as a
                    // number.
                    idList.RemoveAll(t => string.IsNullOrEmpty(t));
                }
                return idList;
            }
        }

        /// <summary>
        ///  SN显示和设置的属性
        /// </summary>
        public ObservableCollection<SerialNumber> SerialNumberList { get; set; }
        public bool IsSerialNumberEnabled 
        {
            get 
            {
                // SerialFieldIDList always holds exactly one ID, so this is true only when
                // SerialNumberList has exactly one element and that element is non-null.
                return SerialNumberList != null && SerialNumberList.Count == SerialFieldIDList.Count &&
                     SerialNumberList.Any(t => t != null);
            }
        }
        public ObservableCollection<int>  SerialFieldIDList
        {
            get 
            {
                // A new one-element collection is built on every read.
                return new ObservableCollection<int>() { 100 };
            }
        }
        public ObservableCollection<SerialNumber> UpdateSerialNumberList { get; set; }

        private bool _IsShowAddOlny = true;
        public bool IsShowAddOnly
        {
            get { return _IsShowAddOlny; }
            set 
            {
                SetPropertyValue(ref _IsShowAddOlny, value, () => IsShowAddOnly);
            }
        }

        private int _UUTTypeID;
        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set
            {
                SetPropertyValue(ref _UUTTypeID, value, () => UUTTypeID);
            }
        }
        /// <summary>
        ///  最后形成DUT编号外部加前后缀
        /// </summary>
        private string _Prefix;
        public string Prefix
        {
            get { return _Prefix; }
            set
            {
                SetPropertyValue(ref _Prefix, value, () => Prefix);
                CreatePreviewSerialNumber();
            }
        }
        private string _Suffix;
        public string Suffix
        {
            get { return _Suffix; }
            set
            {
                SetPropertyValue(ref _Suffix, value, () => Suffix);
                CreatePreviewSerialNumber();
            }
        }
        /// <summary>
        ///  编号自增起始值
        /// </summary>
        private int _BeginValue = 1;
        public int BeginValue
        {
            get { return _BeginValue; }
            set
            {
                SetPropertyValue(ref _BeginValue, value, () => BeginValue);
                CreatePreviewSerialNumber();
            }
        }
              
        private int _DisplayDigits = 1;
        /// <summary>
        ///  编号显示位数
        /// </summary>
        public int DisplayDigits
        {
            get { return _DisplayDigits; }
            set
            {
                SetPropertyValue(ref _DisplayDigits, value, () => DisplayDigits);
                CreatePreviewSerialNumber();
            }
        }
                                            
        private string _PreviewSerialNumber;
        /// <summary>
        ///   预览SN/控制单元编号
        /// </summary>
        public string PreviewSerialNumber
        {
            get { return _PreviewSerialNumber; }
            set
            {
                SetPropertyValue(ref _PreviewSerialNumber, value, () => PreviewSerialNumber);
            }
        }
                
        public IDelegateCommand BatchSaveCommand { get; private set; }
        public IDelegateCommand BatchAddCommand { get; private set; }
        public IDelegateCommand AddNumberCommand { get; private set; }

        /// <summary>
        /// UUTTypeID is assigned before InitBatchSetting because the INI file path is built from
        /// it.
        /// </summary>
        public BatchSettingViewModel(int uutTypeID)
        {

            BatchSaveCommand = new DelegateCommand(BatchSave);
            AddNumberCommand = new DelegateCommand(AddNumber);
            BatchAddCommand = new DelegateCommand(BatchAdd);
            SeletedNumberType = NumberType.NUmberTypeList.FirstOrDefault();
            UUTTypeID = uutTypeID;
            InitBatchSetting();
        }

        private void InitBatchSetting()
        {
            // Only the stored value "1" turns the rule on; any other value turns it off. This
            // setter runs first and clears NumberListStr, and each later setter rebuilds the
            // preview, so the final preview reflects all loaded values.
            this.IsSelectedSerialNumberRule = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.UUTTempConfigPath + UUTTypeID.ToString() + UUT_SETTING_FILE, "BatchSettings", "IsSelectedSerialNumberRule") == "1" ? true : false;
            this.Prefix = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.UUTTempConfigPath + UUTTypeID.ToString() + UUT_SETTING_FILE, "BatchSettings", "Prefix");
            this.Suffix = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.UUTTempConfigPath + UUTTypeID.ToString() + UUT_SETTING_FILE, "BatchSettings", "Suffix");
            int selfIncrement;
            // Numeric keys that are missing or unparseable leave the field defaults (step 1, one
            // digit, start 1) in place.
            if (int.TryParse(Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.UUTTempConfigPath + UUTTypeID.ToString() + UUT_SETTING_FILE, "BatchSettings", "SelfIncrement"), out selfIncrement))
                this.SelfIncrement = selfIncrement;
            int displayDigits;
            if (int.TryParse(Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.UUTTempConfigPath + UUTTypeID.ToString() + UUT_SETTING_FILE, "BatchSettings", "DisplayDigits"), out displayDigits))
                this.DisplayDigits = displayDigits;
            int beginValue;
            if (int.TryParse(Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.UUTTempConfigPath + UUTTypeID.ToString() + UUT_SETTING_FILE, "BatchSettings", "BeginValue"), out beginValue))
                this.BeginValue = beginValue;
        }

        /// <summary>
        /// Writes the keys that InitBatchSetting reads, so the next dialog for the same unit type
        /// starts from these values; the rule flag is stored as "1" or "0".
        /// </summary>
        public void SaveInitSetting()
        {
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.UUTTempConfigPath + UUTTypeID.ToString() + UUT_SETTING_FILE, "BatchSettings", "IsSelectedSerialNumberRule", this.IsSelectedSerialNumberRule ? "1" : "0");
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.UUTTempConfigPath + UUTTypeID.ToString() + UUT_SETTING_FILE, "BatchSettings", "SelfIncrement", this.SelfIncrement.ToString());
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.UUTTempConfigPath + UUTTypeID.ToString() + UUT_SETTING_FILE, "BatchSettings", "Prefix", this.Prefix);
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.UUTTempConfigPath + UUTTypeID.ToString() + UUT_SETTING_FILE, "BatchSettings", "Suffix", this.Suffix);
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.UUTTempConfigPath + UUTTypeID.ToString() + UUT_SETTING_FILE, "BatchSettings", "DisplayDigits", this.DisplayDigits.ToString());
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.UUTTempConfigPath + UUTTypeID.ToString() + UUT_SETTING_FILE, "BatchSettings", "BeginValue", this.BeginValue.ToString());
        }

        private void BatchSave()
        {
            // Rejects the command when the entered text has no non-empty line, showing a localized
            // hint and keeping the dialog open.
            if (NumberList.Count <= 0)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_UUT_INPUTVALIDNUMBER"));
                return;
            }
            // The delegate is started asynchronously and the close request is raised without
            // waiting for it to finish.
            SaveFunc.BeginInvoke(null, null);
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// Same validation and flow as BatchSave, but it runs AddFunc instead of SaveFunc.
        /// </summary>
        private void BatchAdd()
        {
            if (NumberList.Count <= 0)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_UUT_INPUTVALIDNUMBER"));
                return;
            }
            AddFunc.BeginInvoke(null, null);
            this.RaiseCloseRequest(true);
        }

        private void AddNumber()
        {
            // The result is nullable because of the null-conditional call; a false result shows a
            // localized message.
            bool? b = AddNumberFunc?.Invoke();
            if (!b.Value)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_UUT_ENABLENUMBER"));
                return;
            }
        }

        /// <summary>
        ///  创建预览值（最后要形成的UUT编号）
        /// </summary>
        public string CreatePreviewSerialNumber()
        {
            // In rule mode the preview is taken from the single serial-number entry, and it is
            // left unchanged when that entry is not usable; otherwise it is built from prefix,
            // padded start value and suffix.
            if (IsSelectedSerialNumberRule)
            {
                if(IsSerialNumberEnabled)
                    PreviewSerialNumber = SerialNumberList[0].CurrentSerialNumberString;
            }
            else
            {
                // Builds a "d<n>" format so the start value is zero-padded to DisplayDigits, e.g.
                // BeginValue 7 with DisplayDigits 3 gives "007", and with Prefix "SN" and Suffix
                // "X" the preview becomes "SN007X". Digits fewer than the value's length do not
                // truncate it, e.g. 1234 with 2 digits stays "1234".
                string numberID = BeginValue.ToString(string.Format("d{0}", DisplayDigits));
                PreviewSerialNumber = string.Format("{0}{1}{2}", Prefix, numberID, Suffix);
            }
            return PreviewSerialNumber;
        }
    }
    /// <summary>
    /// 编号类型
    /// </summary>
    public class NumberType
    {
        public string Name { get; set; }
        public NumberIDType Type { get; set; }

        /// <summary>
        /// Static and shared by every NumberType user, including each BatchSettingViewModel
        /// instance.
        /// </summary>
        private static ObservableCollection<NumberType> _NumberTypeList;
        public static ObservableCollection<NumberType> NUmberTypeList
        {
            get { return NumberType._NumberTypeList; }
            set { NumberType._NumberTypeList = value; }
        }

        public NumberType(string name, NumberIDType type)
        {
            Name = name;
            Type = type;
        }

        /// <summary>
        /// Runs once per application domain, so the entry's display name is the localized string at
        /// the moment the type is first used and does not follow later language changes.
        /// </summary>
        static NumberType()
        {
            NUmberTypeList = new ObservableCollection<NumberType>()
            { 
                new NumberType(LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"),NumberIDType.FactoryNo),
            };
        }

        /// <summary>
        /// Returns Name so that controls without a display template show the localized name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }


}
