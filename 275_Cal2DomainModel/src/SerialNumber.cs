using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Text;
using System.ComponentModel;
using Cal2.Wpf.ModuleBase.Configuration;

using Cal2.Wpf.ModuleBase.DataOperatorObject;
using Cal2.Wpf.ModuleBase.IO;
using Selbera.Comm.Common;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.SerialPort;
using Cal2.DomainModel.Proxies;
using Cal2.Core.Interfaces;
using Cal2.Core.Extensions;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using System.Linq.Expressions;

namespace Cal2.DomainModel
{
    public class SerialNumber : INotifyPropertyChanged, ISequencedObject, ICloneable
    {
        #region Constructor方法
        /// <summary>
        /// SerialNumber預設建構子
        /// </summary>
        public SerialNumber()
        {
            // Links the backing-value store to PropertyChanged so the setters below can raise
            // change notifications.
            this.RegisterPropertyChangedHandler(() => PropertyChanged);
        }
        #endregion

        #region Attribute
        /// <summary>
        /// EmployeeID is kept in a plain field outside the backing store and raises no change
        /// notification.
        /// </summary>
        string _EmployeeID = "";

        public string NewSerialNumberID
        {
            get { return this.GetBackingValue(() => NewSerialNumberID); }
            set { this.SetBackingValue(() => NewSerialNumberID, value, false); }
        }

        public int? SerialFieldID
        {
            get { return this.GetBackingValue(() => SerialFieldID); }
            set { this.SetBackingValue(() => SerialFieldID, value, false); }
        }

        public int? SerialTypeID
        {
            get { return this.GetBackingValue(() => SerialTypeID); }
            set { this.SetBackingValue(() => SerialTypeID, value, false); }
        }

        public int? ClassID
        {
            get { return this.GetBackingValue(() => ClassID); }
            set { this.SetBackingValue(() => ClassID, value, false); }
        }

        public int? TypeID
        {
            get { return this.GetBackingValue(() => TypeID); }
            set { this.SetBackingValue(() => TypeID, value, false); }
        }

        public int? PrefixID
        {
            get { return this.GetBackingValue(() => PrefixID); }
            set { this.SetBackingValue(() => PrefixID, value, false); }
        }

        public string Prefix
        {
            get { return this.GetBackingValue(() => Prefix); }
            set { this.SetBackingValue(() => Prefix, value, false); }
        }

        public int? PreIndentifierID
        {
            get { return this.GetBackingValue(() => PreIndentifierID); }
            set { this.SetBackingValue(() => PreIndentifierID, value, false); }
        }

        public int? PreStyleID
        {
            get { return this.GetBackingValue(() => PreStyleID); }
            set { this.SetBackingValue(() => PreStyleID, value, false); }
        }

        public string PreIndentifierValue
        {
            get { return this.GetBackingValue(() => PreIndentifierValue); }
            set { this.SetBackingValue(() => PreIndentifierValue, value, false); }
        }

        public bool? PreReset
        {
            get { return this.GetBackingValue(() => PreReset); }
            set { this.SetBackingValue(() => PreReset, value, false); }
        }

        public long DataBeginOrigin
        {
            get { return this.GetBackingValue(() => DataBeginOrigin); }
            set { this.SetBackingValue(() => DataBeginOrigin, value, false); }
        }

        public long DataBegin
        {
            get { return this.GetBackingValue(() => DataBegin); }
            set { this.SetBackingValue(() => DataBegin, value, false); }
        }

        public long DataIncrement
        {
            get { return this.GetBackingValue(() => DataIncrement); }
            set { this.SetBackingValue(() => DataIncrement, value, false); }
        }

        public int DataDigit
        {
            get { return this.GetBackingValue(() => DataDigit); }
            set { this.SetBackingValue(() => DataDigit, value, false); }
        }

        public int? SuffixID
        {
            get { return this.GetBackingValue(() => SuffixID); }
            set { this.SetBackingValue(() => SuffixID, value, false); }
        }

        public string Suffix
        {
            get { return this.GetBackingValue(() => Suffix); }
            set { this.SetBackingValue(() => Suffix, value, false); }
        }

        public int? SuffIndentifierID
        {
            get { return this.GetBackingValue(() => SuffIndentifierID); }
            set { this.SetBackingValue(() => SuffIndentifierID, value, false); }
        }

        public int? SuffStyleID
        {
            get { return this.GetBackingValue(() => SuffStyleID); }
            set { this.SetBackingValue(() => SuffStyleID, value, false); }
        }

        public string SuffIndentifierValue
        {
            get { return this.GetBackingValue(() => SuffIndentifierValue); }
            set { this.SetBackingValue(() => SuffIndentifierValue, value, false); }
        }

        public bool? SuffReset
        {
            get { return this.GetBackingValue(() => SuffReset); }
            set { this.SetBackingValue(() => SuffReset, value, false); }
        }

        public bool? IsEnable
        {
            get { return this.GetBackingValue(() => IsEnable); }
            set { this.SetBackingValue(() => IsEnable, value, false); }
        }

        public DateTime? CreateDate
        {
            get { return this.GetBackingValue(() => CreateDate); }
            set { this.SetBackingValue(() => CreateDate, value, false); }
        }

        public DateTime? UpdateDate
        {
            get { return this.GetBackingValue(() => UpdateDate); }
            set { this.SetBackingValue(() => UpdateDate, value, false); }
        }

        public string Operator
        {
            get { return this.GetBackingValue(() => Operator); }
            set { this.SetBackingValue(() => Operator, value, false); }
        }

        public string PreSeparator
        {
            get { return this.GetBackingValue(() => PreSeparator); }
            set { this.SetBackingValue(() => PreSeparator, value, false); }
        }

        public string SuffSeparator
        {
            get { return this.GetBackingValue(() => SuffSeparator); }
            set { this.SetBackingValue(() => SuffSeparator, value, false); }
        }

        public string DateSeparator
        {
            get { return this.GetBackingValue(() => DateSeparator); }
            set { this.SetBackingValue(() => DateSeparator, value, false); }
        }

        public string SubType
        {
            get { return this.GetBackingValue(() => SubType); }
            set { this.SetBackingValue(() => SubType, value, false); }
        }
        #endregion

        #region Static Method

        /// <summary>
        /// Assigns the same handler to every non-null item and returns the sequence that was passed
        /// in. A null sequence comes back as null.
        /// </summary>
        public static IEnumerable<SerialNumber> SetTextFunctionHandler( IEnumerable<SerialNumber> serialNumbers, ITextFunctionAssist textFunctionAssist)
        {
            if (serialNumbers != null)
            {
                foreach (var serialNum in serialNumbers)
                {
                    if (serialNum != null)
                    {
                        serialNum.TextFunctionHandler = textFunctionAssist;
                    }
                }
            }
            return serialNumbers;
        }

        #endregion

        private string ConcatCurrentSerialNumberString()
        {
            //下面這段屬於無法決定的識別碼應該設為空字串
            string datetimePrefixString = string.Empty;
            // The date part is filled only when a style is selected and the identifier's ID is one
            // of these four codes. Otherwise it stays empty, so the date-based prefix cases below
            // add nothing for it.
            if (CurrentPreIdentifierStyle != null && new int[] { 100, 200, 300, 400 }.Contains(CurrentPreIdentifier.IdentifierID))
            {
                var formatStr = CurrentPreIdentifierStyle.Name;
                // The style name goes through the helper together with the date separator before
                // DateTime.Now formats it. The rollover check further down formats with the raw
                // style Name instead.
                formatStr = SerialNumberHelper.TransferDataFormat(formatStr, CurrentDateSeparatorString);
                datetimePrefixString = DateTime.Now.ToString(formatStr);
            }

            // This overwrites the stored Prefix itself. After the first replacement the token is
            // gone, so a later change to EmployeeID no longer shows up in the prefix.
            if (!string.IsNullOrEmpty(Prefix))
                Prefix = Prefix.Replace("%EmployeeID%", EmployeeID); //2014-08-14增加自動帶入登入人員ID


            string preseparator = "";
            // Unlike Prefix, the separator is replaced into a local only, so PreSeparator keeps
            // its token.
            if (!string.IsNullOrEmpty(CurrentPreSeparatorString))
                preseparator = CurrentPreSeparatorString.Replace("%EmployeeID%", EmployeeID); //2014-08-14增加自動帶入登入人員ID

            //全部都項的Prefix
            string prefixString = string.Empty;
            if (CurrentPrefix != null)
            {
                switch (CurrentPrefix.PrefixSuffixID)
                {
                    case 100: //Prefix
                        prefixString = Prefix;
                        break;
                    case 200: //PreStyle
                        prefixString = datetimePrefixString;
                        break;
                    case 300: //PreStyle+Prefix
                        prefixString = Prefix + datetimePrefixString;
                        break;
                    case 400://PreStyle+Seprator
                        prefixString = datetimePrefixString + preseparator;
                        break;
                    case 500://PreStyle+Prefix+Seprator
                        prefixString = (Prefix + datetimePrefixString + preseparator);
                        break;
                    default:
                        break;
                }
            }

            //轉換成數字型態字串
            string datastring = "0";
            // Builds a custom numeric format with DataDigit zeros. With DataDigit 4, DataBegin 7
            // gives "0007", and 12345 gives "12345" because the zeros pad but never truncate. With
            // DataDigit 0 the format is empty and the number prints in general form.
            StringBuilder temp = new StringBuilder(DataDigit);
            for (var i = 0; i < DataDigit; i++)
                temp.Append("0");
            datastring = temp.ToString();
            // Date rollover applies only to records that already have an ID. The stored identifier
            // value is compared with today's value in the same style. When they differ, the stored
            // value moves to today and, if PreReset is set, the counter returns to
            // DataBeginOrigin. An empty stored value skips the check, so the first use never
            // resets. This runs whenever the preview string is read, so reading it can change
            // DataBegin and the stored values.
            if(!IsNew)
            {
                if (PreStyleID != null && !string.IsNullOrEmpty(PreIndentifierValue))
                    if (PreIndentifierValue != DateTime.Now.ToString(CurrentPreIdentifierStyle.Name))
                    {
                        PreIndentifierValue = DateTime.Now.ToString(CurrentPreIdentifierStyle.Name);
                        if (PreReset.GetValueOrDefault())
                            DataBegin = DataBeginOrigin;
                    }
                // The suffix rollover also tests PreReset, so one flag controls resets for both
                // sides.
                if (SuffStyleID != null && !string.IsNullOrEmpty(SuffIndentifierValue))
                    if (SuffIndentifierValue != DateTime.Now.ToString(CurrentSuffIdentifierStyle.Name))
                    {
                        SuffIndentifierValue = DateTime.Now.ToString(CurrentSuffIdentifierStyle.Name);
                        if (PreReset.GetValueOrDefault())
                            DataBegin = DataBeginOrigin;
                    }
            }
            // The number is formatted after the rollover step, so a reset is already reflected in
            // this string.
            var databeginString = DataBegin.ToString(datastring);
            
            //下面這段屬於無法決定的文字識別碼應該設為空字串
            string datetimeSuffixString = string.Empty;
            // Same rule as for the prefix: the date part is filled only for a selected style whose
            // identifier is one of these four codes.
            if (CurrentSuffIdentifierStyle != null && new int[] { 100, 200, 300, 400 }.Contains(CurrentSuffIdentifier.IdentifierID))
            {
                var formatStr = CurrentSuffIdentifierStyle.Name;
                formatStr = SerialNumberHelper.TransferDataFormat(formatStr, CurrentDateSeparatorString);
                datetimeSuffixString = DateTime.Now.ToString(formatStr);
            }

            // As with Prefix, the stored Suffix and SuffSeparator are overwritten, so the token is
            // consumed on first use.
            if (!string.IsNullOrEmpty(Suffix))
                Suffix = Suffix.Replace("%EmployeeID%", EmployeeID);  //2014-08-14增應該自動帶入登入人員ID

            if (!string.IsNullOrEmpty(SuffSeparator))
                SuffSeparator = SuffSeparator.Replace("%EmployeeID%", EmployeeID);  //2014-08-14增應該自動帶入登入人員ID

            string suffixString = string.Empty;
            if (CurrentSuffix != null)
            {
                switch (CurrentSuffix.PrefixSuffixID)
                {
                    case 100://Suffix
                        suffixString = Suffix;
                        break;
                    case 200://SuffStyle
                        suffixString = datetimeSuffixString;
                        break;
                    case 300://SuffStyle+Suffix
                        suffixString = Suffix + datetimeSuffixString;
                        break;
                    case 400://SuffStyle+Seprator
                        suffixString = datetimeSuffixString + SuffSeparator;
                        break;
                    case 500://SuffStyle+Suffix+Seprator
                        suffixString = (Suffix + datetimeSuffixString + SuffSeparator);
                        break;
                    default:
                        break;
                }
            }
            // The parts are joined prefix, number, suffix with nothing in between. Any separator
            // must come from the prefix or suffix strings. A null prefix or suffix formats as
            // empty.
            var serialNumberString = string.Format("{0}{1}{2}", prefixString, databeginString, suffixString);

            
            // The text function runs last, on the fully assembled string, so it sees the prefix,
            // number and suffix together.
            if (TextFunctionHandler != null)
            {
                serialNumberString = TextFunctionHandler.Evaluate(serialNumberString);
            }

            return serialNumberString;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Instance Method

        [NotMapped]
        public int SequenceNumber
        {
            get { return this.GetBackingValue(() => SequenceNumber); }
            set { this.SetBackingValue(() => SequenceNumber, value, false); }
        }

        [NotMapped]
        public string EmployeeID
        {
            get
            {
                return _EmployeeID;
            }
            set
            {
                _EmployeeID = value;
            }
        }

        [NotMapped]
        public string CurrentPreSeparatorString
        {
            get
            {
                return this.PreSeparator;
            }
            set
            {
                this.PreSeparator = value;
                this.OnPropertyChanged("CurrentSerialNumberString");
            }
        }

        [NotMapped]
        public string CurrentSuffSeparatorString
        {
            get
            {
                return this.SuffSeparator;
            }
            set
            {
                this.SuffSeparator = value;
                this.OnPropertyChanged("CurrentSerialNumberString");
            }
        }

        [NotMapped]
        public string CurrentDateSeparatorString
        {
            get
            {
                return this.DateSeparator;
            }
            set
            {
                if (value == null)
                    return;

                // These characters have meaning in .NET custom date format strings. The separator
                // is inserted into such a format, so any of them would change the date output.
                // Null is ignored without an error. A rejected value throws with a localized
                // message that lists the characters.
                char[] invalidChars = new char[] { 'y', 'M', 'm', 'h', 'd', 's', 't', 'f', 'g', 'z', '%', '\'', '"', '\\' };
                if (!StringHelper.ValidateStringByChars(value, invalidChars))
                    throw new Exception(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_SERIALNUMBER_INVALIDCHAR") + "：\r\n" + string.Join(" , ", invalidChars));

                this.DateSeparator = value;
                this.OnPropertyChanged("CurrentSerialNumberString");
            }
        }


        #region 序號類別編輯視窗
        /// <summary>
        /// 目前在UI上所編輯中的序號類別
        /// </summary>
        [NotMapped]
        public SerialType CurrentSerialType
        {
            get
            {
                // Reading this property writes the default ID when none is set, so a read alone
                // changes SerialTypeID.
                if (!this.SerialTypeID.HasValue)
                {
                    this.SerialTypeID = 100; //預設為自動
                    return SerialNumberHelper.GetSerialType(this.SerialTypeID.Value);
                }
                return SerialNumberHelper.GetSerialType(this.SerialTypeID.Value);
            }
            set
            {
                if (this.SerialTypeID == value.SerialTypeID) return;

                this.SerialTypeID = value.SerialTypeID;
                this.OnPropertyChanged("CurrentSerialType");
                this.OnPropertyChanged("CurrentSerialFieldEnable");
                this.OnPropertyChanged("CurrentMeterClassificationEnable");
            }
        }

        /// <summary>
        /// 目前在UI上所編輯中的序號輔助欄位
        /// </summary>
        [NotMapped]
        public bool CurrentSerialFieldEnable
        {
            get
            {
                // Reading this also sets CurrentSerialField. Manual input or no type clears it. A
                // new record is always reset to MType. An existing record keeps its field and
                // falls back to MType only when none is set.
                if (!this.SerialTypeID.HasValue || this.CurrentSerialType.SerialTypeID == (int)SerialTypeEnum.ManualInput)
                {
                    this.CurrentSerialField = null;
                    return false;
                }
                else
                {
                    if (this.IsNew)
                        this.CurrentSerialField = SerialNumberHelper.GetSerialField((int)SerialFieldEnum.MType);
                    else
                        this.CurrentSerialField = this.CurrentSerialField == null ? SerialNumberHelper.GetSerialField((int)SerialFieldEnum.MType) : this.CurrentSerialField;

                    return true;
                }
            }
            set
            {

            }
        }

        /// <summary>
        /// 目前在UI上所編輯中的序號欄位是否能輔助此欄位用
        /// </summary>
        [NotMapped]
        public bool CurrentMeterClassificationEnable
        {
            get
            {
                // Only the Auto type allows a classification. Any other type clears it on read,
                // and even with Auto it is editable only for new records.
                if (!this.SerialTypeID.HasValue || this.CurrentSerialType.SerialTypeID != (int)SerialTypeEnum.Auto)
                {
                    this.CurrentUUTClassification = null;
                    return false;
                }
                else
                {
                    return this.IsNew;
                }
            }
            set
            {

            }
        }

        /// <summary>
        /// 目前在UI上所編輯中的序號類型項目是否可以編輯用
        /// </summary>
        [NotMapped]
        public bool CurrentUUTTypeEnable
        {
            get
            {
                // The type list becomes editable only after a classification is chosen.
                if (this.CurrentUUTClassification == null)
                {
                    return false;
                }
                else
                    return true;
            }
            set
            {

            }
        }

        /// <summary>
        /// 目前在UI上所編輯中的UUT類別
        /// </summary>
        [NotMapped]
        public UUTClassification CurrentUUTClassification
        {
            get
            {
                if (!this.ClassID.HasValue)
                    return null;
                return UUTTypeHelper.GetUUTClassification(this.ClassID.Value);
            }
            set
            {
                // Clearing the classification also clears the type, since a type without its
                // classification is not kept.
                if (value == null)
                {
                    this.ClassID = null;
                    this.CurrentUUTType = null;
                    this.OnPropertyChanged("CurrentUUTClassification");
                }
                else
                {
                    if (this.ClassID == value.ClassID) return;

                    this.ClassID = value.ClassID;
                    this.OnPropertyChanged("CurrentUUTClassification");
                }
            }
        }

        /// <summary>
        /// 目前在UI上所編輯中的UUTType
        /// </summary>
        [NotMapped]
        public UUTType CurrentUUTType
        {
            get
            {
                if (!this.TypeID.HasValue)
                    return null;
                UUTType result = UUTTypeHelper.GetUUTType(this.TypeID.Value);
                return result;
            }
            set
            {
                if (value == null)
                {
                    this.TypeID = null;
                    this.OnPropertyChanged("CurrentUUTType");
                }
                else
                {
                    if (this.TypeID == value.UUTTypeID) return;

                    this.TypeID = value.UUTTypeID;
                    this.OnPropertyChanged("CurrentUUTType");
                }
            }
        }

        /// <summary>
        /// 目前在UI上所編輯中的序號輔助欄位
        /// </summary>
        [NotMapped]
        public SerialField CurrentSerialField
        {
            get
            {
                if (!this.SerialFieldID.HasValue)
                    return null;
                return SerialNumberHelper.GetSerialField(this.SerialFieldID.Value);
            }
            set
            {
                if (value == null)
                {
                    this.SerialFieldID = null;
                    this.OnPropertyChanged("CurrentSerialField");
                }
                else
                {
                    if (this.SerialFieldID == value.SerialFieldID) return;

                    this.SerialFieldID = value.SerialFieldID;
                    this.OnPropertyChanged("CurrentSerialField");
                }
            }
        }

        /// <summary>
        /// 目前在UI上所編輯中的Prefix類別
        /// </summary>
        [NotMapped]
        public PrefixSuffix CurrentPrefix
        {
            get
            {
                if (!this.PrefixID.HasValue)
                    return null;
                return SerialNumberHelper.GetPrefixSuffix(this.PrefixID.Value);
            }
            set
            {
                // Clearing the prefix kind also clears the prefix text and the identifier, which
                // in turn clears the style. Both branches raise the same set of notifications, so
                // the enable flags re-evaluate.
                if (value == null)
                {
                    this.PrefixID = null;
                    CurrentPrefixString = string.Empty;
                    CurrentPreIdentifier = null;
                    this.OnPropertyChanged("CurrentPrefix");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentPreStringEnable");
                    this.OnPropertyChanged("CurrentPreStyleEnable");
                    this.OnPropertyChanged("CurrentPreSeparatorEnable");
                    this.OnPropertyChanged("CurrentStyleResetVisibility");
                }
                else
                {
                    if (this.PrefixID == value.PrefixSuffixID) return;

                    this.PrefixID = value.PrefixSuffixID;
                    this.OnPropertyChanged("CurrentPrefix");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentPreStringEnable");
                    this.OnPropertyChanged("CurrentPreStyleEnable");
                    this.OnPropertyChanged("CurrentPreSeparatorEnable");
                    this.OnPropertyChanged("CurrentStyleResetVisibility");
                }
            }
        }

        /// <summary>
        /// CurrentPrefix是否有效反應在UI的控制項上
        /// </summary>
        [NotMapped]
        public bool CurrentPreStringEnable
        {
            get
            {
                // The text box is disabled when there is no prefix kind, when the kind is
                // PreStyle, or when it is PreStyle_Sep. A disabled read also empties the prefix
                // text.
                if (!(this.CurrentPrefix != null && this.CurrentPrefix.PrefixSuffixID != (int)PreSufTypeEnum.PreStyle) || this.CurrentPrefix.PrefixSuffixID == (int)PreSufTypeEnum.PreStyle_Sep)
                {
                    this.CurrentPrefixString = string.Empty;
                    return false;
                }
                else
                    return true;
            }
            set
            {

            }
        }

        /// <summary>
        /// CurrentPrefix是否有效反應在UI的控制項上
        /// </summary>
        [NotMapped]
        public bool CurrentPreStyleEnable
        {
            get
            {
                // The style is disabled when there is no prefix kind or the kind is text-only
                // Prefix. Reading it then clears the identifier and, through that setter, the
                // style.
                if (this.CurrentPrefix == null || this.CurrentPrefix.PrefixSuffixID == (int)PreSufTypeEnum.Prefix)
                {
                    this.CurrentPreIdentifier = null;
                    return false;
                }
                else
                    return true;
            }
            set
            {

            }
        }

        [NotMapped]
        public bool CurrentPreSeparatorEnable
        {
            get
            {
                // The separator is enabled only for kinds other than Prefix, PreStyle and
                // PreStyle_Prefix. Reading it while disabled empties the stored separator.
                if (!(this.CurrentPrefix != null && this.CurrentPrefix.PrefixSuffixID != (int)PreSufTypeEnum.Prefix && this.CurrentPrefix.PrefixSuffixID != (int)PreSufTypeEnum.PreStyle)
                    || this.CurrentPrefix.PrefixSuffixID == (int)PreSufTypeEnum.PreStyle_Prefix)
                {
                    this.CurrentPreSeparatorString = string.Empty;
                    return false;
                }
                else
                    return true;
            }
            set
            {

            }
        }

        /// <summary>
        /// 目前在UI上所編輯中的Prefix字串
        /// </summary>
        [NotMapped]
        public string CurrentPrefixString
        {
            get
            {
                return this.Prefix;
            }
            set
            {
                this.Prefix = value;
                this.OnPropertyChanged("CurrentPrefixString");
                this.OnPropertyChanged("CurrentSerialNumberString");
            }
        }

        /// <summary>
        /// 目前在UI上所編輯中的Prefix識別符
        /// </summary>
        [NotMapped]
        public Identifier CurrentPreIdentifier
        {
            get
            {
                if (!this.PreIndentifierID.HasValue)
                    return null;
                return SerialNumberHelper.GetIdentifier(this.PreIndentifierID.Value);
            }
            set
            {
                if (value == null)
                {
                    this.PreIndentifierID = null;
                    CurrentPreIdentifierStyle = null;
                    this.OnPropertyChanged("CurrentPreIdentifier");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                }
                else
                {
                    if (this.PreIndentifierID == value.IdentifierID) return;

                    this.PreIndentifierID = value.IdentifierID;
                    // Choosing an identifier always selects its first style. An identifier with an
                    // empty style list would throw here.
                    CurrentPreIdentifierStyle = value.IdentifierStyleList[0];
                    this.OnPropertyChanged("CurrentPreIdentifier");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                }
            }
        }

        [NotMapped]
        public IdentifierStyle CurrentPreIdentifierStyle
        {
            get
            {
                if (!this.PreStyleID.HasValue)
                    return null;
                return SerialNumberHelper.GetIdentifierStyle(this.PreStyleID.Value);
            }
            set
            {
                if (value == null)
                {
                    this.PreStyleID = null;
                    this.OnPropertyChanged("CurrentPreIdentifierStyle");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentPreStyleResetEnable");
                }
                else
                {
                    if (this.PreStyleID == value.IdentifierStyleID) return;

                    this.PreStyleID = value.IdentifierStyleID;
                    this.OnPropertyChanged("CurrentPreIdentifierStyle");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentPreStyleResetEnable");
                }
            }
        }

        [NotMapped]
        public bool CurrentPreStyleResetEnable
        {
            get
            {
                // Reset stays available while either side has a date style. With neither, reading
                // this forces PreReset to false.
                if (CurrentPreIdentifierStyle == null && CurrentSuffIdentifierStyle == null)
                {
                    this.PreReset = false;
                    return false;
                }
                else
                    return true;
            }
            set
            {

            }
        }

        /// <summary>
        /// 不管是Suffix還是Prefix如果使用到日期樣式(不管樣式為何)，則就要顯示ResetEnable的Visibility
        /// </summary>
        [NotMapped]
        public bool CurrentStyleResetVisibility
        {
            get
            {
                // Reading this clears PreReset when neither side can take a date style. Reading
                // the two enable flags can also clear the identifiers.
                if (!this.CurrentPreStyleEnable && !this.CurrentSufStyleEnable)
                {
                    this.PreReset = false;
                    return false;
                }
                else
                    return true;
            }
            set
            {

            }
        }

        /// <summary>
        /// 目前在UI上所編輯中的Suffix類別
        /// </summary>
        [NotMapped]
        public PrefixSuffix CurrentSuffix
        {
            get
            {
                if (!this.SuffixID.HasValue)
                    return null;
                return SerialNumberHelper.GetPrefixSuffix(this.SuffixID.Value);
            }
            set
            {
                if (value == null)
                {
                    this.SuffixID = null;
                    CurrentSuffixString = string.Empty;
                    CurrentSuffIdentifier = null;
                    this.OnPropertyChanged("CurrentSuffix");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentSufStringEnable");
                    this.OnPropertyChanged("CurrentSufStyleEnable");
                    this.OnPropertyChanged("CurrentSufSeprartorEnable");
                    this.OnPropertyChanged("CurrentStyleResetVisibility");
                }
                else
                {
                    if (this.SuffixID == value.PrefixSuffixID) return;

                    this.SuffixID = value.PrefixSuffixID;
                    this.OnPropertyChanged("CurrentSuffix");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentSufStringEnable");
                    this.OnPropertyChanged("CurrentSufStyleEnable");
                    this.OnPropertyChanged("CurrentSufSeprartorEnable");
                    this.OnPropertyChanged("CurrentStyleResetVisibility");
                }
            }
        }

        [NotMapped]
        public bool CurrentSufStringEnable
        {
            get
            {
                // The suffix uses the same kind codes as the prefix, so these rules mirror the
                // prefix ones. A disabled read empties the suffix text.
                if (!(this.CurrentSuffix != null && this.CurrentSuffix.PrefixSuffixID != (int)PreSufTypeEnum.PreStyle) || this.CurrentSuffix.PrefixSuffixID == (int)PreSufTypeEnum.PreStyle_Sep)
                {
                    this.CurrentSuffixString = string.Empty;
                    return false;
                }
                else
                    return true;
            }
            set
            {

            }
        }

        [NotMapped]
        public bool CurrentSufStyleEnable
        {
            get
            {
                // A disabled read clears the suffix identifier and, through that setter, its
                // style.
                if (this.CurrentSuffix == null || this.CurrentSuffix.PrefixSuffixID == (int)PreSufTypeEnum.Prefix)
                {
                    this.CurrentSuffIdentifier = null;
                    return false;
                }
                else
                    return true;
            }
            set
            {

            }
        }

        [NotMapped]
        public bool CurrentSufSeprartorEnable
        {
            get
            {
                // A disabled read empties the stored suffix separator.
                if (!(this.CurrentSuffix != null && this.CurrentSuffix.PrefixSuffixID != (int)PreSufTypeEnum.Prefix && this.CurrentSuffix.PrefixSuffixID != (int)PreSufTypeEnum.PreStyle)
                    || this.CurrentSuffix.PrefixSuffixID == (int)PreSufTypeEnum.PreStyle_Prefix)
                {
                    this.CurrentSuffSeparatorString = string.Empty;
                    return false;
                }
                else
                    return true;
            }
            set
            {

            }
        }

        /// <summary>
        /// 目前在UI上所編輯中的Suffix字串
        /// </summary>
        [NotMapped]
        public string CurrentSuffixString
        {
            get
            {
                return this.Suffix;
            }
            set
            {
                this.Suffix = value;
                this.OnPropertyChanged("CurrentSuffixString");
                this.OnPropertyChanged("CurrentSerialNumberString");
            }
        }

        /// <summary>
        /// 目前在UI上所編輯中的Suffix識別符
        /// </summary>
        [NotMapped]
        public Identifier CurrentSuffIdentifier
        {
            get
            {
                if (!this.SuffIndentifierID.HasValue)
                    return null;
                return SerialNumberHelper.GetIdentifier(this.SuffIndentifierID.Value);
            }
            set
            {
                if (value == null)
                {
                    this.SuffIndentifierID = null;
                    CurrentSuffIdentifierStyle = null;
                    this.OnPropertyChanged("CurrentSuffIdentifier");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                }
                else
                {
                    if (this.SuffIndentifierID == value.IdentifierID) return;

                    this.SuffIndentifierID = value.IdentifierID;
                    // The first style of the identifier is taken, so its style list must not be
                    // empty.
                    CurrentSuffIdentifierStyle = value.IdentifierStyleList[0];
                    this.OnPropertyChanged("CurrentSuffIdentifier");
                    this.OnPropertyChanged("CurrentSerialNumberString");

                }
            }
        }

        [NotMapped]
        public IdentifierStyle CurrentSuffIdentifierStyle
        {
            get
            {
                if (!this.SuffStyleID.HasValue)
                    return null;
                return SerialNumberHelper.GetIdentifierStyle(this.SuffStyleID.Value);
            }
            set
            {
                if (value == null)
                {
                    this.SuffStyleID = null;
                    this.OnPropertyChanged("CurrentSuffIdentifierStyle");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentSufStyleResetEnable");
                    // The prefix reset flag depends on the suffix style as well, so a suffix style
                    // change has to notify it too.
                    this.OnPropertyChanged("CurrentPreStyleResetEnable");
                }
                else
                {
                    if (this.SuffStyleID == value.IdentifierStyleID) return;

                    this.SuffStyleID = value.IdentifierStyleID;
                    this.OnPropertyChanged("CurrentSuffIdentifierStyle");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentSufStyleResetEnable");
                    this.OnPropertyChanged("CurrentPreStyleResetEnable");
                }
            }
        }

        [NotMapped]
        public bool CurrentSufStyleResetEnable
        {
            get
            {
                if (CurrentSuffIdentifierStyle == null)
                {
                    this.SuffReset = false;
                    return false;
                }
                else
                    return true;
            }
            set
            {

            }
        }

        [NotMapped]
        public long CurrentDataBegin
        {
            get
            {
                return this.DataBegin;
            }
            set
            {
                if (value == this.DataBegin)
                    return;
                else
                {
                    this.DataBegin = value;
                    // The digit count widens to fit the new start value but never narrows here.
                    // For example, 12345 with 3 digits raises the digit count to 5. A negative
                    // value counts its sign, so -5 needs 2.
                    if (CurrentDataDigit < value.ToString().Length)
                    {
                        CurrentDataDigit = value.ToString().Length;
                        this.OnPropertyChanged("CurrentDataDigit");
                    }
                    this.OnPropertyChanged("CurrentDataBegin");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                }
            }
        }

        [NotMapped]
        public int CurrentDataDigit
        {
            get
            {
                return this.DataDigit;
            }
            set
            {
                if (value == this.DataDigit)
                {
                    return;
                }
                else if (value < this.CurrentDataBegin.ToString().Length)
                {
                    this.OnPropertyChanged("CurrentDataDigit");
                    return;
                }
                else
                {
                    this.DataDigit = value;
                    this.OnPropertyChanged("CurrentDataDigit");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                }
            }
        }

        /// <summary>
        /// 目前在UI上所編輯中的序號
        /// </summary>
        [NotMapped]
        public string CurrentSerialNumberString
        {
            get
            {
                string result = ConcatCurrentSerialNumberString();
                return result;
            }
            set
            {

            }
        }

        [NotMapped]
        public string CurrentIsEnable
        {
            get
            {
                return IsEnable == true ? LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES") : LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
            }
            set
            {
                if (value == null)
                    return;

                // Only the localized "yes" text counts as true; any other non-null text sets
                // false.
                if (IsEnable == (value == LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES") ? true : false))
                    return;

                IsEnable = (value == LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES") ? true : false);
                this.OnPropertyChanged("CurrentIsEnable");
            }
        }


        [NotMapped]
        public bool IsNew
        {
            get
            {
                // A record counts as new only while it has no ID. A null or empty ID both count.
                return string.IsNullOrEmpty(this.NewSerialNumberID) ? true : false;
            }
        }

        [NotMapped]
        public SerialNumber PreviousSerialNumber
        {
            get
            {
                // Each read steps this instance back by DataIncrement and returns the same object.
                // The digit count may widen through CurrentDataBegin.
                this.CurrentDataBegin = this.CurrentDataBegin - this.DataIncrement;
               
                return this;
            }
        }

        [NotMapped]
        public SerialNumber PeekPreviousSerialNumber
        {
            get
            {
                // Works on a copy, so the original counter stays unchanged.
                SerialNumber s = this.Clone() as SerialNumber;
                s.CurrentDataBegin = s.CurrentDataBegin - s.DataIncrement;

                return s;
            }
        }

        [NotMapped]
        public SerialNumber NextSerialNumber
        {
            get
            {
                // Each read advances this instance by DataIncrement, so reading the property twice
                // moves it twice.
                this.CurrentDataBegin = this.CurrentDataBegin + this.DataIncrement;
                return this;
            }
        }

        [NotMapped]
        public SerialNumber PeekNextSerialNumber
        {
            get
            {
                // Advances a copy only, leaving this counter as it was.
                SerialNumber s = this.Clone() as SerialNumber;
                s.CurrentDataBegin = s.CurrentDataBegin + s.DataIncrement;

                return s;
            }
        }

        [NotMapped]
        public ITextFunctionAssist TextFunctionHandler { get; set; }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies the stored fields into a new instance. PropertyChanged subscribers are not
        /// carried over, while the same TextFunctionHandler instance is shared with the copy. The
        /// copy keeps NewSerialNumberID, so IsNew and the rollover rule behave as they do on the
        /// source.
        /// </summary>
        public object Clone()
        {
            SerialNumber newSerialNumber = new SerialNumber()
            {
                ClassID = this.ClassID,
                CreateDate = this.CreateDate,
                DataBegin = this.DataBegin,
                DataBeginOrigin = this.DataBeginOrigin,
                DataDigit = this.DataDigit,
                DataIncrement = this.DataIncrement,
                DateSeparator = this.DateSeparator,
                EmployeeID = this.EmployeeID,
                IsEnable = this.IsEnable,
                NewSerialNumberID = this.NewSerialNumberID,      
                Operator = this.Operator,
                Prefix = this.Prefix,
                PrefixID = this.PrefixID,
                PreIndentifierID = this.PreIndentifierID,
                PreIndentifierValue = this.PreIndentifierValue,
                PreReset = this.PreReset,
                PreSeparator = this.PreSeparator,
                PreStyleID = this.PreStyleID,
                SequenceNumber = this.SequenceNumber,
                SerialFieldID = this.SerialFieldID,
                SerialTypeID = this.SerialTypeID,
                SubType = this.SubType,
                SuffIndentifierID = this.SuffIndentifierID,
                SuffIndentifierValue = this.SuffIndentifierValue,
                Suffix = this.Suffix,
                SuffixID = this.SuffixID,
                SuffReset = this.SuffReset,
                SuffSeparator = this.SuffSeparator,
                SuffStyleID = this.SuffStyleID,
                TextFunctionHandler = this.TextFunctionHandler,
                TypeID = this.TypeID,
                UpdateDate = this.UpdateDate
            };

            return newSerialNumber;
        }

        #endregion

        #endregion
    }
}
