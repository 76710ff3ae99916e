/*
 * Backs a dialog that creates or edits one SerialNumber rule for a chosen serial type. The
 * constructor loads lookup lists through SerialNumberHelper and UUTTypeHelper, narrows the serial
 * fields to the selected type, and sets visibility flags and defaults from the type ID and from
 * whether the rule is new. InitBusinessType, run by the constructor, splits a stored
 * business-specific field ID into a generic field plus a selected BusinessType.
 * SetBusinessTypeBeforeSave reverses that split inside Save, which then refuses a duplicate key
 * combination, stamps dates, the operator and identifier values, and hands the DAO result to
 * RaiseCloseRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Reflection;
using Cal2.Dongles.Client.Interfaces;



namespace Cal2.Wpf.Modules.Settings.ViewModels.SerialNumberWizard
{
    /// <summary>
    /// Property setters go through the inherited SetPropertyValue so that bindings get change
    /// notifications, and closing the dialog goes through the inherited RaiseCloseRequest.
    /// </summary>
    class SerialNumberFeatureViewModel : ViewModel
    {
        #region Fields
        #endregion

        #region Constructors

        /// <summary>
        /// A null serialnumber means a new rule. IsNew is recorded before the null is replaced by a
        /// fresh SerialNumber, so the IsNew block at the end can fill in defaults.
        /// SerialTypeSelectedItem is dereferenced without a check, so it must not be null.
        /// </summary>
        public SerialNumberFeatureViewModel(SerialNumber serialnumber, SerialType SerialTypeSelectedItem)
        {
            IsNew = serialnumber == null;
            if (serialnumber == null)
                serialnumber = new SerialNumber();

            OKCommand = new DelegateCommand(Save);
            CurrentSerialFieldChangeedCommand = new DelegateCommand(CurrentSerialFieldChangeed);
            SerialNumberCurrentUUTTypeChangedCommand = new DelegateCommand(SerialNumberCurrentUUTTypeChanged);

            SerialTypeList = SerialNumberHelper.LoadSerialTypes();
            UUTClassifications = UUTTypeHelper.LoadUUTClassifications();
            IsShowUUTClassifications = UUTClassifications != null && UUTClassifications.Count > 1;
            // Business-specific field numbers listed in SerialField.GetBusinessSerialFieldNos are
            // removed here, so users only pick generic fields. The business variant is chosen
            // separately through SelectedBusinessType.
            SerialFieldList = FilterBusinessSerialFields(SerialNumberHelper.SerialFieldList);
            PrefixSuffixList = SerialNumberHelper.LoadPrefixSuffixs();
            IdentifierList = SerialNumberHelper.LoadIdentifiers();
            // SerialNumber must be assigned before InitBusinessType, which reads
            // SerialNumber.CurrentSerialField. InitBusinessType also looks up generic fields while
            // SerialFieldList is not yet narrowed to the selected type.
            SerialNumber = serialnumber;
            IsGlobalChecked = true;
            IsLocalChecked = false;
            CanDeleteCurrentUUTType = true;
            InitBusinessType();
            // Keeps only the fields whose SerialTypeID matches the selected type, as a new list
            // instance so that the binding is notified.
            SerialFieldList = new List<SerialField>(SerialFieldList.Where(t => t.SerialTypeID == SerialTypeSelectedItem.SerialTypeID));
            // For type 100, an existing classification switches the scope to local. Otherwise, if
            // exactly one classification exists, it is preselected.
            if (SerialTypeSelectedItem.SerialTypeID == 100)
            {
                if (SerialNumber.CurrentUUTClassification != null)
                {
                    IsGlobalChecked = false;
                    IsLocalChecked = true;
                }
                else
                {
                    if (UUTClassifications != null && UUTClassifications.Count == 1)
                        SerialNumber.CurrentUUTClassification = UUTClassifications[0];
                }
                IsShowUUTType = true;
                IsShowUUTName = true;
                IsSerialFieldListShown = true;
            }
            else if (SerialTypeSelectedItem.SerialTypeID == 400)
            {
                // Type 400 only offers classifications with ClassID 200 or 500. Visibility is
                // therefore recomputed at the next check, so if just one of them exists the
                // selector is hidden and that classification is preselected.
                UUTClassifications = UUTClassifications.Where(t => t.ClassID == 200 || t.ClassID == 500).ToList();
                if (SerialNumber.CurrentUUTClassification != null)
                {
                    IsGlobalChecked = false;
                    IsLocalChecked = true;
                }
                else
                {
                    if (UUTClassifications != null && UUTClassifications.Count == 1)
                        SerialNumber.CurrentUUTClassification = UUTClassifications[0];
                }
                IsShowUUTClassifications = UUTClassifications != null && UUTClassifications.Count > 1;
                IsShowUUTType = true;
                IsSerialFieldListShown = true;
            }
            else
            {
                // Every other type clears both the classification and the UUT type, so rules of
                // those types carry neither.
                SerialNumber.CurrentUUTClassification = null;
                SerialNumber.CurrentUUTType = null;                
                IsShowUUTType = false;
                IsSerialFieldListShown = true;
            }
            // Defaults for a new rule: enabled, tied to the selected type, first field of the
            // narrowed list, and begin, digit count and increment all 1. Because this block runs
            // after InitBusinessType, a new rule had no field at that point and keeps
            // IsCheckAllBusiness true.
            if (IsNew)
            {
                SerialNumber.IsEnable = true;
                SerialNumber.SerialTypeID = SerialTypeSelectedItem.SerialTypeID;
                SerialNumber.CurrentUUTType = null;
                SerialNumber.CurrentSerialField = SerialFieldList[0];
                SerialNumber.DataBegin = 1;
                SerialNumber.DataDigit = 1;
                SerialNumber.DataIncrement = 1;
                // Deleting the UUT type stays disabled for a new rule until
                // SerialNumberCurrentUUTTypeChanged runs.
                CanDeleteCurrentUUTType = false;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Bound to Save.
        /// </summary>
        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CancelCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Recomputes IsShowBusinessType whenever the user picks another serial field.
        /// </summary>
        public IDelegateCommand CurrentSerialFieldChangeedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Enables the UUT-type delete option after the user first changes the UUT type.
        /// </summary>
        public IDelegateCommand SerialNumberCurrentUUTTypeChangedCommand
        {
            get;
            private set;
        }
        #endregion

        #region Properties

        private string _title;
        /// <summary>
        /// 窗体标题
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetPropertyValue(ref _title, value, "Title");
            }
        }

        private List<SerialField> _SerialFieldList = new List<SerialField>();
        /// <summary>
        /// 编码规则定义
        /// </summary>
        public List<SerialField> SerialFieldList
        {
            get
            {
                return _SerialFieldList;
            }
            set
            {
                SetPropertyValue(ref _SerialFieldList, value, "SerialFieldList");
            }
        }

        private bool _IsSerialFieldListShown;
        public bool IsSerialFieldListShown
        {
            get
            {
                return _IsSerialFieldListShown;
            }
            set
            {
                SetPropertyValue(ref _IsSerialFieldListShown, value, "IsSerialFieldListShown");
            }
        }

        private List<SerialType> _SerialTypeList = new List<SerialType>();
        /// <summary>
        /// 编码对象类型
        /// </summary>
        public List<SerialType> SerialTypeList
        {
            get
            {
                return _SerialTypeList;
            }
            set
            {
                SetPropertyValue(ref _SerialTypeList, value, "SerialTypeList");
            }
        }

        private List<PrefixSuffix> _PrefixSuffix = new List<PrefixSuffix>();
        /// <summary>
        /// 日期标识定义
        /// </summary>
        public List<PrefixSuffix> PrefixSuffixList
        {
            get
            {
                return _PrefixSuffix;
            }
            set
            {
                SetPropertyValue(ref _PrefixSuffix, value, "PrefixSuffixList");
            }
        }

        private List<UUTClassification> _UUTClassifications = new List<UUTClassification>();
        public List<UUTClassification> UUTClassifications
        {
            get
            {
                return _UUTClassifications;
            }
            set
            {
                SetPropertyValue(ref _UUTClassifications, value, "UUTClassifications");
            }
        }

        private bool _IsShowUUTType;
        public bool IsShowUUTType
        {
            get
            {
                return _IsShowUUTType;
            }
            set
            {
                SetPropertyValue(ref _IsShowUUTType, value, "IsShowUUTType");
            }
        }


        private bool _IsShowUUTName;
        public bool IsShowUUTName
        {
            get
            {
                return _IsShowUUTName;
            }
            set
            {
                SetPropertyValue(ref _IsShowUUTName, value, "IsShowUUTName");
            }
        }

        private bool _IsShowUUTClassifications;
        public bool IsShowUUTClassifications
        {
            get
            {
                return _IsShowUUTClassifications;
            }
            set
            {
                SetPropertyValue(ref _IsShowUUTClassifications, value, "IsShowUUTClassifications");
            }
        }

        /// <summary>
        /// The getter derives its value from SerialNumber: it is true only when a classification is
        /// set and the current serial type ID is 100. Setting it raises a change notification, so
        /// bindings re-read that derived value.
        /// </summary>
        private bool _IsUUTTypeShown;
        public bool IsUUTTypeShown
        {
            get
            {
                if (SerialNumber.CurrentUUTClassification == null || SerialNumber.CurrentSerialType.SerialTypeID != 100)
                {
                    return false;
                }
                return true;
            }
            set
            {
                SetPropertyValue(ref _IsUUTTypeShown, value, "IsUUTTypeShown");
            }
        }

        private List<Identifier> _IdentifierList = new List<Identifier>();
        /// <summary>
        /// 前后缀标识
        /// </summary>
        public List<Identifier> IdentifierList
        {
            get
            {
                return _IdentifierList;
            }
            set
            {
                SetPropertyValue(ref _IdentifierList, value, "IdentifierList");
            }
        }

        private bool _IsNew;
        /// <summary>
        /// 是否添加
        /// </summary>
        public bool IsNew
        {
            get
            {
                return _IsNew;
            }
            set
            {
                SetPropertyValue(ref _IsNew, value, "IsNew");
            }
        }

        /// <summary>
        /// Together with IsGlobalChecked this selects the rule's scope. Save clears the
        /// classification, UUT type and SubType only when global is checked and local is not.
        /// </summary>
        private bool _IsLocalChecked;
        public bool IsLocalChecked
        {
            get
            {
                return _IsLocalChecked;
            }
            set
            {
                SetPropertyValue(ref _IsLocalChecked, value, "IsLocalChecked");
            }
        }

        private bool _IsGlobalChecked;
        public bool IsGlobalChecked
        {
            get
            {
                return _IsGlobalChecked;
            }
            set
            {
                SetPropertyValue(ref _IsGlobalChecked, value, "IsGlobalChecked");
            }
        }

        private ObservableCollection<BusinessType> _BusinessTypeList;
        /// <summary>
        /// 业务类型
        /// </summary>
        public ObservableCollection<BusinessType> BusinessTypeList
        {
            get
            {
                return _BusinessTypeList;
            }
            set
            {
                SetPropertyValue(ref _BusinessTypeList, value, () => BusinessTypeList);
            }
        }

        private BusinessType _SelectedBusinessType;
        /// <summary>
        /// 业务类型
        /// </summary>
        public BusinessType SelectedBusinessType
        {
            get
            {
                return _SelectedBusinessType;
            }
            set
            {
                SetPropertyValue(ref _SelectedBusinessType, value, () => SelectedBusinessType);
            }
        }

        private bool _IsShowBusinessType;
        /// <summary>
        /// 是否显示业务类型
        /// </summary>
        public bool IsShowBusinessType
        {
            get
            {
                return _IsShowBusinessType;
            }
            set
            {
                SetPropertyValue(ref _IsShowBusinessType, value, () => IsShowBusinessType);
            }
        }
        /// <summary>
        /// When true, SetBusinessTypeBeforeSave leaves the serial field generic. InitBusinessType
        /// sets it false only when the stored field maps to one of the three business types.
        /// </summary>
        private bool _IsCheckAllBusiness = true;
        public bool IsCheckAllBusiness
        {
            get
            {
                return _IsCheckAllBusiness;
            }
            set
            {
                SetPropertyValue(ref _IsCheckAllBusiness, value, () => IsCheckAllBusiness);
            }
        }

        /// <summary>
        /// True only when the rule's CurrentSerialNumberString is not null or empty.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if (string.IsNullOrEmpty(SerialNumber.CurrentSerialNumberString))
                {
                    return false;
                }
                return true;
            }
        }

        private SerialNumber _SerialNumber;
        /// <summary>
        /// 编码设置
        /// </summary>
        public SerialNumber SerialNumber
        {
            get
            {
                return _SerialNumber;
            }
            set
            {
                SetPropertyValue(ref _SerialNumber, value, "SerialNumber");
            }
        }

        private bool _CanDeleteCurrentUUTType;
        public bool CanDeleteCurrentUUTType
        {
            get
            {
                return _CanDeleteCurrentUUTType;
            }
            set
            {
                SetPropertyValue(ref _CanDeleteCurrentUUTType, value, () => CanDeleteCurrentUUTType);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Any exception is passed to ExceptionHelper and no close is requested, so the dialog
        /// stays open with its edits.
        /// </summary>
        private void Save()
        {
            try
            {
                if (IsGlobalChecked && !IsLocalChecked)
                {
                    SerialNumber.CurrentUUTClassification = null;
                    SerialNumber.CurrentUUTType = null;
                    SerialNumber.SubType = null;
                }

                // Must run before the IDs are read, because it may swap CurrentSerialField for a
                // business-specific field. The duplicate check has to use the field that will
                // actually be stored.
                SetBusinessTypeBeforeSave();

                int serialTypeID = SerialNumber.CurrentSerialType.SerialTypeID;
                int? serialFieldID = SerialNumber.CurrentSerialField != null ? SerialNumber.CurrentSerialField.SerialFieldID : null;
                int? uutClassID = SerialNumber.CurrentUUTClassification != null ? SerialNumber.CurrentUUTClassification.ClassID : null;
                int? uutTypeID = SerialNumber.CurrentUUTType != null ? SerialNumber.CurrentUUTType.UUTTypeID : null;

                ObservableCollection<SerialNumber> serialnumberList = SerialNumberDAO.GetSerialNumberExactly(serialTypeID, serialFieldID, uutClassID, uutTypeID, SerialNumber.SubType);

                // For a new rule any match is a conflict. For an edit, a conflict is more than one
                // match, or a single match with a different NewSerialNumberID. Example: editing
                // rule 7 and finding only rule 7 passes; finding rule 9 shows the warning and
                // returns.
                if ((IsNew && serialnumberList.Count >= 1) || (!IsNew && (serialnumberList.Count > 1 || serialnumberList.Count == 1 && serialnumberList[0].NewSerialNumberID != SerialNumber.NewSerialNumberID)))
                {
                    //已存在配置
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_SERIALNUMBERSETTING_EXISTMESSAGE"));
                    return;
                }
                if (IsNew)
                {
                    // DataBeginOrigin keeps the starting value given at creation; later edits of
                    // DataBegin do not overwrite it.
                    SerialNumber.CreateDate = DateTime.Now;
                    SerialNumber.DataBeginOrigin = SerialNumber.DataBegin;
                }
                SerialNumber.UpdateDate = DateTime.Now;
                // The operator is taken from the logged-in user exposed by the running Application
                // through IApp.
                IApp app = (Application.Current as IApp);
                SerialNumber.Operator = app.LoginUser;

                // Each identifier value is the current time formatted with the style's Name as a
                // DateTime format string. The style object must be set whenever its ID is set.
                if (SerialNumber.PreIndentifierID != null)
                    SerialNumber.PreIndentifierValue = DateTime.Now.ToString(SerialNumber.CurrentPreIdentifierStyle.Name);
                if (SerialNumber.SuffIndentifierID != null)
                    SerialNumber.SuffIndentifierValue = DateTime.Now.ToString(SerialNumber.CurrentSuffIdentifierStyle.Name);

                bool? saveResult = SerialNumberDAO.Save(SerialNumber);

                // Whatever the DAO returns, including null, is passed straight on as the dialog
                // result.
                RaiseCloseRequest(saveResult);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Makes a shallow copy through reflection: a new instance is created with the type's
        /// parameterless constructor, then every writable public property is copied.
        /// Reference-typed values end up shared between the original and the copy.
        /// </summary>
        private object CloneObject(object o)
        {
            Type t = o.GetType();
            PropertyInfo[] pi = t.GetProperties();

            object cloneobj = t.InvokeMember("", BindingFlags.CreateInstance, null, o, null);

            foreach (PropertyInfo p in pi)
            {
                if (p.CanWrite)
                {
                    object propertyValue = p.GetValue(o, null);

                    p.SetValue(cloneobj, propertyValue, null);
                }
            }
            return cloneobj;
        }

        /// <summary>
        /// Returns a new list, never null. A null or empty input gives an empty list, and any field
        /// whose SerialFieldID appears in GetBusinessSerialFieldNos is dropped.
        /// </summary>
        private List<SerialField> FilterBusinessSerialFields(List<SerialField> serialFieldList)
        {
            List<SerialField> list = new List<SerialField>();
            if (serialFieldList != null && serialFieldList.Count > 0)
            {
                serialFieldList.ForEach(t =>
                {
                    if (!SerialField.GetBusinessSerialFieldNos.Any(x => x == t.SerialFieldID))
                        list.Add(t);
                })
                ;
            }
            return list;
        }

        /// <summary>
        /// Fills the three selectable business types and derives the selection from the stored
        /// field. Example: a stored field 600300 selects Calibration, sets IsCheckAllBusiness
        /// false, and replaces the field with the generic field 600 from SerialFieldList.
        /// </summary>
        private void InitBusinessType()
        {
            BusinessTypeList = new ObservableCollection<BusinessType>();
            BusinessTypeList.Add(BusinessType.Verification);
            BusinessTypeList.Add(BusinessType.Calibration);
            BusinessTypeList.Add(BusinessType.Test);
            // Starts false and goes back to true when there is no field or the field ID is not one
            // of the six business-specific IDs.
            IsCheckAllBusiness = false;
            if (SerialNumber.CurrentSerialField == null)
            {
                IsCheckAllBusiness = true;
            }
            else
            {
                switch (SerialNumber.CurrentSerialField.SerialFieldID)
                {
                    case 500200:
                    case 600200:
                        SelectedBusinessType = BusinessType.Verification;
                        break;
                    case 500300:
                    case 600300:
                        SelectedBusinessType = BusinessType.Calibration;
                        break;
                    case 500100:
                    case 600100:
                        SelectedBusinessType = BusinessType.Test;
                        break;
                    default:
                        IsCheckAllBusiness = true;
                        break;
                }

                switch (SerialNumber.CurrentSerialField.SerialFieldID)
                {
                    case 600100:
                    case 600200:
                    case 600300:
                        // FirstOrDefault yields null if no field with this ID is in
                        // SerialFieldList.
                        SerialNumber.CurrentSerialField = SerialFieldList.Where(t => t.SerialFieldID == 600).FirstOrDefault();
                        break;
                    case 500100:
                    case 500200:
                    case 500300:
                        SerialNumber.CurrentSerialField = SerialFieldList.Where(t => t.SerialFieldID == 500).FirstOrDefault();
                        break;
                }
                // Refreshes IsShowBusinessType for the field that is now current, since the
                // command that normally does this only fires on user changes.
                CurrentSerialFieldChangeed();
            }
        }

        /// <summary>
        /// CurrentSerialField must not be null here. The business-type selector is shown only for
        /// generic fields 500 or 600, and only when the product-info company setting equals the
        /// enum value compared below.
        /// </summary>
        private void CurrentSerialFieldChangeed()
        {
            if ((SerialNumber.CurrentSerialField.SerialFieldID == 500 || SerialNumber.CurrentSerialField.SerialFieldID == 600)
                && ACalProductInfo.Company == CompanyName.ACalFrame)
            {
                IsShowBusinessType = true;
            }
            else
            {
                IsShowBusinessType = false;
            }
        }

        /// <summary>
        /// Enables deleting the UUT type once and never disables it again.
        /// </summary>
        private void SerialNumberCurrentUUTTypeChanged()
        {
            if (!CanDeleteCurrentUUTType)
            {
                CanDeleteCurrentUUTType = true;
            }
        }
        /// <summary>
        /// Example: field 600 with SelectedBusinessType.TypeID 200 becomes field 600200. The lookup
        /// uses the full SerialNumberHelper.SerialFieldList, because the view model's own list has
        /// the business-specific fields removed. Any other TypeID leaves the field unchanged.
        /// SelectedBusinessType must be set whenever IsCheckAllBusiness is false.
        /// </summary>
        private void SetBusinessTypeBeforeSave()
        {
            if (IsCheckAllBusiness)
            {
                return;
            }
            // Fields flagged IsRecordBusinessSFN are remapped within the 500 group, in the same
            // way as the generic field 500.
            if (SerialNumber.CurrentSerialField.SerialFieldID == 500 || SerialNumber.CurrentSerialField.IsRecordBusinessSFN)
            {
                switch (SelectedBusinessType.TypeID)
                {
                    case 100:
                        SerialNumber.CurrentSerialField = SerialNumberHelper.SerialFieldList.Where(t => t.SerialFieldID == 500100).FirstOrDefault();
                        break;
                    case 200:
                        SerialNumber.CurrentSerialField = SerialNumberHelper.SerialFieldList.Where(t => t.SerialFieldID == 500200).FirstOrDefault();
                        break;
                    case 300:
                        SerialNumber.CurrentSerialField = SerialNumberHelper.SerialFieldList.Where(t => t.SerialFieldID == 500300).FirstOrDefault();
                        break;
                }
            }
            else if (SerialNumber.CurrentSerialField.SerialFieldID == 600 || SerialNumber.CurrentSerialField.IsCertBusinessSFN)
            {
                switch (SelectedBusinessType.TypeID)
                {
                    case 100:
                        SerialNumber.CurrentSerialField = SerialNumberHelper.SerialFieldList.Where(t => t.SerialFieldID == 600100).FirstOrDefault();
                        break;
                    case 200:
                        SerialNumber.CurrentSerialField = SerialNumberHelper.SerialFieldList.Where(t => t.SerialFieldID == 600200).FirstOrDefault();
                        break;
                    case 300:
                        SerialNumber.CurrentSerialField = SerialNumberHelper.SerialFieldList.Where(t => t.SerialFieldID == 600300).FirstOrDefault();
                        break;
                }
            }
        }
        #endregion
    }
}
