/*
 * A view model for a settings dialog. It lets the user pick which field supplies the identity,
 * serial-number and description values, choose which of those act as duplicate keys, and choose
 * which of the DUT, reference and task-data groups to include. The constructor fills the three
 * choice lists from shared static field descriptors. The OK command runs Check, which requires the
 * three selections to be distinct instances; on success it sets IsContinue and raises a close
 * request, otherwise it shows a localized note and keeps the dialog open. Cancel restores the
 * default selections and closes with IsContinue left false.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;
using System.Text;

namespace LorlaVex.ViewModels
{
    public class CalMapACalSettingViewModel : EmbedToolViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        #region Filed

        /// <summary>
        /// Option lists for the three selectors; GetCollections replaces them with new lists on
        /// each call.
        /// </summary>
        private List<CalMapAcalField> _ListIdentity;
        private List<CalMapAcalField> _ListSerialNumber;
        private List<CalMapAcalField> _ListDescription;

        /// <summary>
        /// Only identity starts as a duplicate key; Check does not read these flags.
        /// </summary>
        private bool _IsIdentityAsDuplicateKey = true;
        private bool _IsSerialNumberAsDuplicateKey = false;
        private bool _IsDescriptionAsDuplicateKey = false;


        /// <summary>
        /// These defaults are the same static instances that head ListIdentity, ListDescription and
        /// ListSerialNumber, so a selector can match the default to an item in its list.
        /// </summary>
        private CalMapAcalField _IdentityACalProperty = CalMapACalSettingViewModel.ACalFactoryNo;
        private CalMapAcalField _DescriptionACalProperty = CalMapACalSettingViewModel.ACalUUTName;
        private CalMapAcalField _SerialNumberACalProperty = CalMapACalSettingViewModel.ACalSampleNo;


        /// <summary>
        /// All three groups start enabled, so CanImport is initially true.
        /// </summary>
        private bool _IsDUT = true;
        private bool _IsReference = true;
        private bool _IsTaskData = true;

        #endregion
        #region Constructor
        public CalMapACalSettingViewModel()
        {
            GetCollections();
            // IsContinue stays false until Start passes Check.
            IsContinue = false;
            OKCommand = new DelegateCommand(Start);
            CancelCommand = new DelegateCommand(Cancel);
        }
        #endregion

        #region Properties

        public List<CalMapAcalField> ListIdentity
        {
            get { return _ListIdentity; }
            set
            {
                SetPropertyValue<List<CalMapAcalField>>(ref _ListIdentity, value, "ListIdentity");
            }
        }

        public List<CalMapAcalField> ListSerialNumber
        {
            get { return _ListSerialNumber; }
            set
            {
                SetPropertyValue<List<CalMapAcalField>>(ref _ListSerialNumber, value, "ListSerialNumber");
            }
        }

        public List<CalMapAcalField> ListDescription
        {
            get { return _ListDescription; }
            set
            {
                SetPropertyValue<List<CalMapAcalField>>(ref _ListDescription, value, "ListDescription");
            }
        }

        public bool IsIdentityAsDuplicateKey
        {
            get { return _IsIdentityAsDuplicateKey; }
            set
            {
                SetPropertyValue<bool>(ref _IsIdentityAsDuplicateKey, value, "IsIdentityAsDuplicateKey");
            }
        }

        public bool IsSerialNumberAsDuplicateKey
        {
            get { return _IsSerialNumberAsDuplicateKey; }
            set
            {
                SetPropertyValue<bool>(ref _IsSerialNumberAsDuplicateKey, value, "IsSerialNumberAsDuplicateKey");
            }
        }

        public bool IsDescriptionAsDuplicateKey
        {
            get { return _IsDescriptionAsDuplicateKey; }
            set
            {
                SetPropertyValue<bool>(ref _IsDescriptionAsDuplicateKey, value, "IsDescriptionAsDuplicateKey");
            }
        }

        public CalMapAcalField IdentityACalProperty
        {
            get { return _IdentityACalProperty; }
            set
            {
                SetPropertyValue<CalMapAcalField>(ref _IdentityACalProperty, value, "IdentityACalProperty");
            }
        }

        public CalMapAcalField DescriptionACalProperty
        {
            get { return _DescriptionACalProperty; }
            set
            {
                SetPropertyValue<CalMapAcalField>(ref _DescriptionACalProperty, value, "DescriptionACalProperty");
            }
        }

        public CalMapAcalField SerialNumberACalProperty
        {
            get { return _SerialNumberACalProperty; }
            set
            {
                SetPropertyValue<CalMapAcalField>(ref _SerialNumberACalProperty, value, "SerialNumberACalProperty");
            }
        }

        /// <summary>
        /// This is a plain auto-property with no change notification; only Start sets it to true.
        /// </summary>
        public bool IsContinue
        {
            get;
            set;
        }
        #endregion
        #region Methods
        /// <summary>
        /// The lists share the static descriptor instances, so the same object can be offered in
        /// several lists. For example, ACalFactoryNo appears in both the identity and serial-number
        /// lists, which is why Check can catch a clash by comparing the selected objects.
        /// </summary>
        public void GetCollections()
        {
            ListIdentity = new List<CalMapAcalField>() { ACalFactoryNo, ACalSampleNo, ACalConsignationNoSerialNumber, ACalReserveNoOne, ACalReserveNoTwo };
            ListSerialNumber = new List<CalMapAcalField>() { ACalSampleNo, ACalFactoryNo, ACalConsignationNoSerialNumber, ACalReserveNoOne, ACalReserveNoTwo };
            ListDescription = new List<CalMapAcalField>() { ACalUUTName, ACalRemark, ACalReserveNoOne, ACalReserveNoTwo };
        }


        public bool IsDUT
        {
            get { return _IsDUT; }
            set
            {
                SetPropertyValue<bool>(ref _IsDUT, value, "IsDUT");
            }
        }

        public bool IsReference
        {
            get { return _IsReference; }
            set
            {
                SetPropertyValue<bool>(ref _IsReference, value, "IsReference");
            }
        }

        public bool IsTaskData
        {
            get { return _IsTaskData; }
            set
            {
                SetPropertyValue<bool>(ref _IsTaskData, value, "IsTaskData");
            }
        }

        /// <summary>
        /// This is true when at least one group is ticked, so IsDUT, IsReference and IsTaskData all
        /// false gives false. The IsDUT, IsReference and IsTaskData setters raise notifications
        /// only under their own names.
        /// </summary>
        public bool CanImport
        {
            get { return IsDUT || IsReference || IsTaskData; }
        }


        /// <summary>
        /// Selections are reset to defaults before closing, so this instance shows the defaults if
        /// the dialog is opened again.
        /// </summary>
        private void Cancel()
        {
            IsContinue = false;
            GoBack();
            this.RaiseCloseRequest(false);
        }

        private void Start()
        {
            // Both outcomes call RaiseCloseRequest(false); callers learn the result from
            // IsContinue, not from that argument.
            if (Check())
            {
                IsContinue = true;
                this.RaiseCloseRequest(false);
            }
            else
            {
                IsContinue = false;
                // No close request is raised here, so the user can change the selection and press
                // OK again.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("CALIMPORT_SETTING_DUPLICATEKEYNOTE"));
            }

        }

        /// <summary>
        /// Checks all three pairs with ==. For example, identity = ACalReserveNoOne, serial number
        /// = ACalFactoryNo and description = ACalReserveNoOne fails on the identity/description
        /// pair and returns false. ReserveNoOne and ReserveNoTwo appear in all three lists, so a
        /// clash is possible on any pair.
        /// </summary>
        public bool Check()
        {
            if (IdentityACalProperty == DescriptionACalProperty || IdentityACalProperty == SerialNumberACalProperty
                || DescriptionACalProperty == SerialNumberACalProperty)
            {
                return false;
            }
            return true;
        }

        public void Save()
        {
        }

        /// <summary>
        /// Restores only the three field selections to their initializer values; the lists, the
        /// duplicate-key flags and the group flags keep their current values.
        /// </summary>
        public void GoBack()
        {
            IdentityACalProperty = CalMapACalSettingViewModel.ACalFactoryNo;
            DescriptionACalProperty = CalMapACalSettingViewModel.ACalUUTName;
            SerialNumberACalProperty = CalMapACalSettingViewModel.ACalSampleNo;
        }

        public override string View
        {
            get { return "CalMapACalSetting"; }
        }

        #endregion

        #region CalMapAcalField

        /// <summary>
        /// Static descriptors shared by every instance and list. ShowName is looked up through
        /// LanguageHelper once, when the type initializes, so it keeps the text returned at that
        /// moment. ACalPropertyName holds a property name such as "FactoryNo".
        /// </summary>
        public static CalMapAcalField ACalFactoryNo = new CalMapAcalField()
        {
            ShowName = LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"),
            ACalPropertyName = "FactoryNo"
        };

        public static CalMapAcalField ACalSampleNo = new CalMapAcalField()
        {
            ShowName = LanguageHelper.Instance.GetString("LANG_UUT_SAMPLENO"),
            ACalPropertyName = "SampleNo"
        };

        public static CalMapAcalField ACalConsignationNoSerialNumber = new CalMapAcalField()
        {
            ShowName = LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMNO"),
            ACalPropertyName = "ConsignationNo"
        };

        public static CalMapAcalField ACalUUTName = new CalMapAcalField()
        {
            ShowName = LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME"),
            ACalPropertyName = "Name"
        };

        public static CalMapAcalField ACalReserveNoOne = new CalMapAcalField()
        {
            ShowName = LanguageHelper.Instance.GetString("LANG_SCANNERDATASUBTYPE_RESERVENOONE"),
            ACalPropertyName = "ReserveNoOne"
        };

        public static CalMapAcalField ACalReserveNoTwo = new CalMapAcalField()
        {
            ShowName = LanguageHelper.Instance.GetString("LANG_SCANNERDATASUBTYPE_RESERVENOTWO"),
            ACalPropertyName = "ReserveNoTwo"
        };

        public static CalMapAcalField ACalRemark = new CalMapAcalField()
        {
            ShowName = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_REMARK"),
            ACalPropertyName = "Remark"
        };


        /// <summary>
        /// Pairs a display label with a property name. ShowName is a plain auto-property without
        /// notification, while ACalPropertyName raises a change notification.
        /// </summary>
        public class CalMapAcalField : SimpleViewModel
        {
            public string ShowName
            {
                get;
                set;
            }
            private string _ACalPropertyName;
            public string ACalPropertyName
            {
                get { return _ACalPropertyName; }
                set
                {
                    SetPropertyValue<string>(ref _ACalPropertyName, value, "ACalPropertyName");
                }
            }

            /// <summary>
            /// Returning ShowName lets a list or combo box without a display template show the
            /// localized label.
            /// </summary>
            public override string ToString()
            {
                return ShowName;
            }
        }
        #endregion
    }
}
