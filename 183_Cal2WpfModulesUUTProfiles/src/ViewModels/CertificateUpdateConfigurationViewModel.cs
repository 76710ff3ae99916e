/*
 * Backs a dialog that edits the certificate update settings held in SubSpec.Instance: the backup
 * server type and SMB share login, a custom certificate server, the auto-update and auto-upload
 * flags, the export file name pattern, two folder grouping modes and a backup format index. The
 * constructor first builds the option lists in Initial, then has GlobalParamDAO load the settings,
 * copies them into bindable properties and fills defaults for missing values. Folder modes are
 * stored as fixed codes but shown as positions in FolderModeList, so ParseFolderModeIndex and
 * GetFolderModeSelectedIndex translate between the two. Each change to a file-name part rebuilds
 * PreviewString, and OK writes every property back and saves before asking the view to close.
 */
using System.Linq;
using System.Windows;

using Cal2.DataAccess;
using Cal2.Wpf.Business.ExportFileName;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using SubSpec = Cal2.DomainModel.TestConfiguration.GlobalParam;
using Cal2.ServiceRef;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.UUTProfiles.ViewModels
{
    using Environment = System.Environment;
    public class CertificateUpdateConfigurationViewModel : ViewModel
    {
        /// <summary>
        /// Source of the selectable file-name fields and of the Empty, Default, CalibrationDate and
        /// DueDate fields that the preview and the defaults compare against by ID; created in
        /// Initial, so it must exist before any SelectedSerialNumber setter runs.
        /// </summary>
        private ExportFileNameFieldsCertificate _ExportFileNameFields;

        #region Commands
        /// <summary>
        /// OK command.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Command for test app server connection
        /// </summary>
        public IDelegateCommand TestAppServerCommand { get; private set; }

        /// <summary>
        /// Test connection command.
        /// </summary>
        public IDelegateCommand TestSMBConnectionCommand { get; private set; }
        #endregion

        #region Properties
        /// <summary>
        /// Options for the backup server type, filled once in the constructor from
        /// DocumentBackupServerType.GetData using the network-version flag.
        /// </summary>
        private List<DocumentBackupServerType> _ServerTypeList;
        public List<DocumentBackupServerType> ServerTypeList
        {
            get
            {
                return _ServerTypeList;
            }

            set
            {
                SetPropertyValue(ref _ServerTypeList, value, () => ServerTypeList);
            }
        }

        /// <summary>
        /// The chosen server type; only its TypeID is written back by OK.
        /// </summary>
        private DocumentBackupServerType _SelectedServerType;
        public DocumentBackupServerType SelectedServerType
        {
            get
            {
                return _SelectedServerType;
            }

            set
            {
                SetPropertyValue(ref _SelectedServerType, value, () => SelectedServerType);
            }
        }

        private string _SMBAddress;
        public string SMBAddress
        {
            get
            {
                return _SMBAddress;
            }

            set
            {
                SetPropertyValue(ref _SMBAddress, value, () => SMBAddress);
            }
        }

        private string _SMBUserID;
        public string SMBUserID
        {
            get
            {
                return _SMBUserID;
            }

            set
            {
                SetPropertyValue(ref _SMBUserID, value, () => SMBUserID);
            }
        }

        private string _SMBPassword;
        public string SMBPassword
        {
            get
            {
                return _SMBPassword;
            }

            set
            {
                SetPropertyValue(ref _SMBPassword, value, () => SMBPassword);
            }
        }

        /// <summary>
        /// When true, OK refuses to save unless CustomCertificateServerAddress is non-empty.
        /// </summary>
        private bool _IsCustomCertificateServer;
        public bool IsCustomCertificateServer
        {
            get
            {
                return _IsCustomCertificateServer;
            }

            set
            {
                SetPropertyValue(ref _IsCustomCertificateServer, value, () => IsCustomCertificateServer);
            }
        }

        private string _CustomCertificateServerAddress;
        public string CustomCertificateServerAddress
        {
            get
            {
                return _CustomCertificateServerAddress;
            }
            set
            {
                SetPropertyValue(ref _CustomCertificateServerAddress, value, () => CustomCertificateServerAddress);
            }
        }

        private bool _IsAutoUpdate;
        public bool IsAutoUpdate
        {
            get
            {
                return _IsAutoUpdate;
            }

            set
            {
                SetPropertyValue(ref _IsAutoUpdate, value, () => IsAutoUpdate);
            }
        }

        private bool _IsAutoUploadCertificateAfterGenerate;
        public bool IsAutoUploadCertificateAfterGenerate
        {
            get
            {
                return _IsAutoUploadCertificateAfterGenerate;
            }
            set
            {
                SetPropertyValue(ref _IsAutoUploadCertificateAfterGenerate, value, () => IsAutoUploadCertificateAfterGenerate);
            }
        }

        /// <summary>
        /// Every field offered for the three file-name slots; the selected items are looked up in
        /// it by ID when loading.
        /// </summary>
        private ObservableCollection<ExportFileNameField> _SerialNumberList;
        public ObservableCollection<ExportFileNameField> SerialNumberList
        {
            get
            {
                return _SerialNumberList;
            }
            set
            {
                SetPropertyValue(ref _SerialNumberList, value, () => SerialNumberList);
            }
        }

        /// <summary>
        /// First file-name slot; a null value or the Empty field leaves the slot out of the
        /// preview.
        /// </summary>
        private ExportFileNameField _SelectedSerialNumberOne;
        public ExportFileNameField SelectedSerialNumberOne
        {
            get { return _SelectedSerialNumberOne; }
            set
            {
                // The preview is rebuilt only when SetPropertyValue reports a change, so assigning
                // the same value again does no work.
                if (SetPropertyValue(ref _SelectedSerialNumberOne, value, () => SelectedSerialNumberOne))
                {
                    RefreshPreviewString();
                }
            }
        }

        private ExportFileNameField _SelectedSerialNumberTwo;
        public ExportFileNameField SelectedSerialNumberTwo
        {
            get { return _SelectedSerialNumberTwo; }
            set
            {
                if (SetPropertyValue(ref _SelectedSerialNumberTwo, value, () => SelectedSerialNumberTwo))
                {
                    RefreshPreviewString();
                }
            }
        }

        private ExportFileNameField _SelectedSerialNumberThree;
        public ExportFileNameField SelectedSerialNumberThree
        {
            get { return _SelectedSerialNumberThree; }
            set
            {
                if (SetPropertyValue(ref _SelectedSerialNumberThree, value, () => SelectedSerialNumberThree))
                {
                    RefreshPreviewString();
                }
            }
        }

        private string _Prefix;
        public string Prefix
        {
            get { return _Prefix; }
            set
            {
                if (SetPropertyValue(ref _Prefix, value, () => Prefix))
                {
                    RefreshPreviewString();
                }
            }
        }

        private string _Suffix;
        public string Suffix
        {
            get { return _Suffix; }
            set
            {
                if (SetPropertyValue(ref _Suffix, value, () => Suffix))
                {
                    RefreshPreviewString();
                }
            }
        }

        /// <summary>
        /// Used in the constructor when the stored separator is null or empty.
        /// </summary>
        private const string _DefaultFieldSeparator = "_";
        private string _FieldSeparator;
        public string FieldSeparator
        {
            get
            {
                return _FieldSeparator;
            }
            set
            {
                if (SetPropertyValue(ref _FieldSeparator, value, () => FieldSeparator))
                {
                    RefreshPreviewString();
                }
            }
        }

        /// <summary>
        /// Taken once when the view model is built, so every preview refresh formats the same
        /// moment and the shown date does not shift while the user edits.
        /// </summary>
        private DateTime _ExampleDateTime = DateTime.Now;

        /// <summary>
        /// Format choices for date fields; the first entry is the fallback when no format has been
        /// stored.
        /// </summary>
        private List<string> _SystemDateTimeFormatStrings = new List<string> {
                                                                                "yyyyMMddHHmmss"
                                                                              , "yyyyMMdd"
                                                                              , "yyyy-MM-dd HHmmss.ffffff"
                                                                            };
        public List<string> SystemDateTimeFormatStrings
        {
            get { return _SystemDateTimeFormatStrings; }
            set
            {
                SetPropertyValue(ref _SystemDateTimeFormatStrings, value, () => SystemDateTimeFormatStrings);
            }
        }

        private string _SelectedDateTimeFormatString;
        public string SelectedDateTimeFormatString
        {
            get
            {
                return _SelectedDateTimeFormatString;
            }
            set
            {
                if (SetPropertyValue(ref _SelectedDateTimeFormatString, value, () => SelectedDateTimeFormatString))
                {
                    RefreshPreviewString();
                }
            }
        }

        /// <summary>
        /// Read-only in practice: only RefreshPreviewString assigns it.
        /// </summary>
        private string _PreviewString;
        public string PreviewString
        {
            get { return _PreviewString; }
            set { SetPropertyValue(ref _PreviewString, value, () => PreviewString); }
        }

        /// <summary>
        /// Display labels for the folder modes; positions 0 to 4 are fixed (blank, year-month-day,
        /// year-month, UUT type, customer) and later positions depend on which numbering settings
        /// are in use.
        /// </summary>
        private ObservableCollection<string> _FolderModeList;
        public ObservableCollection<string> FolderModeList
        {
            get
            {
                return _FolderModeList;
            }

            set
            {
                SetPropertyValue(ref _FolderModeList, value, () => FolderModeList);
            }
        }

        /// <summary>
        /// Holds a position in FolderModeList, not the stored code; ParseFolderModeIndex converts
        /// on load and GetFolderModeSelectedIndex converts back in OK.
        /// </summary>
        private int _FolderModeOne;
        public int FolderModeOne
        {
            get
            {
                return _FolderModeOne;
            }

            set
            {
                SetPropertyValue(ref _FolderModeOne, value, () => FolderModeOne);
            }
        }

        private int _FolderModeTwo;
        public int FolderModeTwo
        {
            get
            {
                return _FolderModeTwo;
            }

            set
            {
                SetPropertyValue(ref _FolderModeTwo, value, () => FolderModeTwo);
            }
        }

        /// <summary>
        /// Stored as is; a stored value of -1 is replaced with 1 in the constructor.
        /// </summary>
        private int _BackupFormatSelectedIndex;
        public int BackupFormatSelectedIndex
        {
            get
            {
                return _BackupFormatSelectedIndex;
            }
            set
            {
                SetPropertyValue(ref _BackupFormatSelectedIndex, value, () => BackupFormatSelectedIndex);
            }
        }
        #endregion Properties

        #region Constructor
        public CertificateUpdateConfigurationViewModel()
        {
            // Must run first: SerialNumberList and FolderModeList are read by the serial-number
            // lookups and by ParseFolderModeIndex below.
            Initial();

            // Called before any setting is read from SubSpec.Instance.
            GlobalParamDAO.LoadCertUpdateSettings();

            // Load configuration data.
            ServerTypeList = DocumentBackupServerType.GetData(ACalProductInfo.IsACalNetworkVersion);
            // A stored type that is not among the offered types falls back to the first offered
            // one, or null when the list is empty.
            SelectedServerType = DocumentBackupServerType.Parse(SubSpec.Instance.CertificateBackupServerType);
            if (!ServerTypeList.Contains(SelectedServerType)) SelectedServerType = ServerTypeList.FirstOrDefault();

            SMBAddress = SubSpec.Instance.CertificateBackupSMBAddress;
            SMBUserID = SubSpec.Instance.CertificateBackupSMBUserID;
            SMBPassword = SubSpec.Instance.CertificateBackupSMBPassword;
            IsCustomCertificateServer = SubSpec.Instance.IsCustomCertificateServer;
            CustomCertificateServerAddress = SubSpec.Instance.CustomCertificateServerAddress;

            IsAutoUpdate = SubSpec.Instance.CertificateIsAutoUpdate;

            IsAutoUploadCertificateAfterGenerate = SubSpec.Instance.IsAutoUploadCertificateAfterGenerate;

            // Each of these setters triggers RefreshPreviewString while other parts are still
            // unset; a null FieldSeparator joins with no separator and a null date format gives
            // the default DateTime text, and the later assignments rebuild the preview correctly.
            Prefix = SubSpec.Instance.CertificateFileNamePrefix;
            // FirstOrDefault yields null when the stored ID matches no field, which is how an
            // unknown or missing ID ends up as an empty slot.
            SelectedSerialNumberOne = SerialNumberList.FirstOrDefault(n => n.ID == SubSpec.Instance.CertificateFileNameSerialNumberOne);
            SelectedSerialNumberTwo = SerialNumberList.FirstOrDefault(n => n.ID == SubSpec.Instance.CertificateFileNameSerialNumberTwo);
            SelectedSerialNumberThree = SerialNumberList.FirstOrDefault(n => n.ID == SubSpec.Instance.CertificateFileNameSerialNumberThree);
            Suffix = SubSpec.Instance.CertificateFileNameSuffix;
            FieldSeparator = SubSpec.Instance.CertificateFileNameFieldSeparator;
            // An empty stored separator is not kept: the setter runs again with "_", which also
            // refreshes the preview.
            if (string.IsNullOrEmpty(FieldSeparator))
            {
                FieldSeparator = _DefaultFieldSeparator;
            }

            SelectedDateTimeFormatString = SubSpec.Instance.CertificateFileNameDateTimeFormatString;
            // With the current list, an empty stored format becomes "yyyyMMddHHmmss".
            if (string.IsNullOrEmpty(SelectedDateTimeFormatString))
            {
                SelectedDateTimeFormatString = SystemDateTimeFormatStrings.FirstOrDefault();
            }

            // A code for a numbering setting that is no longer in use is not found in
            // FolderModeList, so IndexOf yields -1 here.
            FolderModeOne = ParseFolderModeIndex(SubSpec.Instance.CertificateFolderModeOne);
            FolderModeTwo = ParseFolderModeIndex(SubSpec.Instance.CertificateFolderModeTwo);
            BackupFormatSelectedIndex = SubSpec.Instance.CertificateBackupFormatIndex;

            // Applies only when all three slots resolved to null, giving the pattern Default then
            // CalibrationDate; a slot that found any field, even Empty, keeps the stored choice.
            if (SelectedSerialNumberOne == null && SelectedSerialNumberTwo == null && SelectedSerialNumberThree == null)
            {
                SelectedSerialNumberOne = _ExportFileNameFields.Default;
                SelectedSerialNumberTwo = _ExportFileNameFields.CalibrationDate;
            }

            // With both modes at position 0 (blank), the defaults become position 3 (the UUT type
            // label) for the first level and position 2 (year-month) for the second.
            if (FolderModeOne == 0 && FolderModeTwo == 0)
            {
                FolderModeOne = 3;
                FolderModeTwo = 2;
            }

            if (BackupFormatSelectedIndex == -1)
            {
                BackupFormatSelectedIndex = 1;
            }

            OKCommand = new DelegateCommand(OK);

            TestAppServerCommand = new DelegateCommand(TestAppServer);

            TestSMBConnectionCommand = new DelegateCommand(TestSMBConnection);
        }
        #endregion Constructor

        #region Method


        /// <summary>
        /// OK.
        /// </summary>
        private void OK()
        {
            // A custom server with no address leaves the dialog open and saves nothing, with no
            // message to the user.
            if (IsCustomCertificateServer && string.IsNullOrEmpty(CustomCertificateServerAddress)) return;

            // The properties are copied into SubSpec.Instance before saving, so if the save fails
            // below, the in-memory settings already hold the edited values while the window stays
            // open.
            SubSpec.Instance.IsCustomCertificateServer = IsCustomCertificateServer;
            SubSpec.Instance.CustomCertificateServerAddress = CustomCertificateServerAddress;
            SubSpec.Instance.CertificateIsAutoUpdate = IsAutoUpdate;

            SubSpec.Instance.IsAutoUploadCertificateAfterGenerate = IsAutoUploadCertificateAfterGenerate;
            SubSpec.Instance.CertificateFileNamePrefix = Prefix;

            // An empty slot is stored as a null ID, which the constructor later resolves back to
            // null through FirstOrDefault.
            SubSpec.Instance.CertificateFileNameSerialNumberOne = SelectedSerialNumberOne != null ? SelectedSerialNumberOne.ID : null;
            SubSpec.Instance.CertificateFileNameSerialNumberTwo = SelectedSerialNumberTwo != null ? SelectedSerialNumberTwo.ID : null;
            SubSpec.Instance.CertificateFileNameSerialNumberThree = SelectedSerialNumberThree != null ? SelectedSerialNumberThree.ID : null;

            SubSpec.Instance.CertificateFileNameSuffix = Suffix;
            SubSpec.Instance.CertificateFileNameFieldSeparator = FieldSeparator;
            SubSpec.Instance.CertificateFileNameDateTimeFormatString = SelectedDateTimeFormatString;

            // Converts list positions back to the fixed codes, so a stored mode keeps its meaning
            // even when the set of visible numbering options changes.
            SubSpec.Instance.CertificateFolderModeOne = GetFolderModeSelectedIndex(FolderModeOne);
            SubSpec.Instance.CertificateFolderModeTwo = GetFolderModeSelectedIndex(FolderModeTwo);
            SubSpec.Instance.CertificateBackupFormatIndex = BackupFormatSelectedIndex;

            SubSpec.Instance.CertificateBackupServerType = SelectedServerType.TypeID;
            SubSpec.Instance.CertificateBackupSMBAddress = SMBAddress;
            SubSpec.Instance.CertificateBackupSMBUserID = SMBUserID;
            SubSpec.Instance.CertificateBackupSMBPassword = SMBPassword;

            try
            {
                // Save the settings.
                GlobalParamDAO.SaveCertUpdateSettings();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return;
            }

            // Close the window.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Checks the share with the address, user and password currently typed in, without saving
        /// them.
        /// </summary>
        private void TestSMBConnection()
        {
            // Nothing happens and no message is shown when the address is empty.
            if (string.IsNullOrEmpty(SMBAddress)) return;

            string errMsg;
            if (NetworkFileShare.Connect(SMBAddress, SMBUserID, SMBPassword, out errMsg))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION")
                                    , LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
            }
            else
            {
                // The connection error text from NetworkFileShare.Connect goes on its own line
                // under the localized failure message.
                string errorText = LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOTCONNECTION") + Environment.NewLine + errMsg;
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION")
                                    , errorText.ToString());
            }
        }

        /// <summary>
        /// Tests the typed custom server address by asking it for its server time through
        /// BaseServiceHelper; any exception, including one from a null address on StartsWith,
        /// counts as a failed connection.
        /// </summary>
        private void TestAppServer()
        {
            bool isConnect = true;
            string dbIP = CustomCertificateServerAddress;
            try
            {
                if (dbIP.StartsWith("http://") || dbIP.StartsWith("https://"))
                {
                    string noPrefixAddress = dbIP.Replace("http://", "").Replace("https://", "");
                    int splitPortIndex = noPrefixAddress.LastIndexOf(":");
                }

                // The address is passed exactly as typed, with any http or https prefix and port
                // left in place.
                BaseServiceHelper baseServiceHelper = new BaseServiceHelper(dbIP);

                DateTime serverDatetime = baseServiceHelper.GetServerDateTime();
            }
            catch
            {
                isConnect = false;
            }

            // The success and failure messages reuse the localized database-connection texts.
            if (isConnect)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION")
                                    , LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION")
                                                   , LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOTCONNECTION"));
            }
        }

        /// <summary>
        /// Builds the option lists that the constructor and the folder-mode conversions depend on,
        /// so it has to run before any setting is loaded.
        /// </summary>
        private void Initial()
        {
            _ExportFileNameFields = new ExportFileNameFieldsCertificate();
            // Fill in serial number options (selections)
            SerialNumberList = new ObservableCollection<ExportFileNameField>(_ExportFileNameFields.GetAllFields());

            FolderModeList = new ObservableCollection<string>();
            // The blank entry occupies position 0, which keeps positions 0 to 4 equal to the
            // stored codes 0 to 4.
            FolderModeList.Add("");
            FolderModeList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_YEARMONTHDAY"));
            FolderModeList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_YEARMONTH"));
            FolderModeList.Add(LanguageHelper.Instance.GetString("LANG_UUT_UUTTYPE"));
            FolderModeList.Add(LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMER"));
            // Each numbering setting in use adds its Name after the fixed entries, so a given
            // label's position depends on which earlier settings are in use; for example with only
            // SampleNoSetting in use, its name sits at position 5.
            if (SubSpec.Instance.FactoryNoSetting.IsUsing)
            {
                FolderModeList.Add(SubSpec.Instance.FactoryNoSetting.Name);
            }
            if (SubSpec.Instance.SampleNoSetting.IsUsing)
            {
                FolderModeList.Add(SubSpec.Instance.SampleNoSetting.Name);
            }
            if (SubSpec.Instance.ConsignationNoSetting.IsUsing)
            {
                FolderModeList.Add(SubSpec.Instance.ConsignationNoSetting.Name);
            }
            if (SubSpec.Instance.ReserveNoOneSetting.IsUsing)
            {
                FolderModeList.Add(SubSpec.Instance.ReserveNoOneSetting.Name);
            }
            if (SubSpec.Instance.ReserveNoTwoSetting.IsUsing)
            {
                FolderModeList.Add(SubSpec.Instance.ReserveNoTwoSetting.Name);
            }
            // Combined labels are offered only when both settings in the pair are in use, in both
            // orders, joined by an underscore; the reserve settings never take part in
            // combinations.
            if(SubSpec.Instance.FactoryNoSetting.IsUsing && SubSpec.Instance.SampleNoSetting.IsUsing)
            {
                FolderModeList.Add(SubSpec.Instance.FactoryNoSetting.Name + "_" + SubSpec.Instance.SampleNoSetting.Name);
                FolderModeList.Add(SubSpec.Instance.SampleNoSetting.Name + "_" + SubSpec.Instance.FactoryNoSetting.Name);
            }
            if (SubSpec.Instance.FactoryNoSetting.IsUsing && SubSpec.Instance.ConsignationNoSetting.IsUsing)
            {
                FolderModeList.Add(SubSpec.Instance.FactoryNoSetting.Name + "_" + SubSpec.Instance.ConsignationNoSetting.Name);
                FolderModeList.Add(SubSpec.Instance.ConsignationNoSetting.Name + "_" + SubSpec.Instance.FactoryNoSetting.Name);
            }
            if (SubSpec.Instance.ConsignationNoSetting.IsUsing && SubSpec.Instance.SampleNoSetting.IsUsing)
            {
                FolderModeList.Add(SubSpec.Instance.SampleNoSetting.Name + "_" + SubSpec.Instance.ConsignationNoSetting.Name);
                FolderModeList.Add(SubSpec.Instance.ConsignationNoSetting.Name + "_" + SubSpec.Instance.SampleNoSetting.Name);
            }
        }

        /// <summary>
        /// Turns a FolderModeList position into its stored code: positions 0 to 4 pass through
        /// unchanged, and later positions are matched by label text against each numbering setting
        /// name or name pair.
        /// </summary>
        private int GetFolderModeSelectedIndex(int selectedIndex)
        {
            try
            {
                int result = 0;
                // Any position of 4 or lower is returned as is, including -1 from a failed lookup,
                // so -1 is stored unchanged.
                if (selectedIndex <= 4)
                {
                    result = selectedIndex;
                }
                else if (FolderModeList[selectedIndex] == SubSpec.Instance.FactoryNoSetting.Name)
                {
                    result = 5;
                }
                else if (FolderModeList[selectedIndex] == SubSpec.Instance.SampleNoSetting.Name)
                {
                    result = 6;
                }
                else if (FolderModeList[selectedIndex] == SubSpec.Instance.ConsignationNoSetting.Name)
                {
                    result = 7;
                }
                else if (FolderModeList[selectedIndex] == SubSpec.Instance.ReserveNoOneSetting.Name)
                {
                    result = 8;
                }
                else if (FolderModeList[selectedIndex] == SubSpec.Instance.ReserveNoTwoSetting.Name)
                {
                    result = 9;
                }
                else if (FolderModeList[selectedIndex] == SubSpec.Instance.FactoryNoSetting.Name + "_" + SubSpec.Instance.SampleNoSetting.Name)
                {
                    result = 10;
                }
                else if (FolderModeList[selectedIndex] == SubSpec.Instance.SampleNoSetting.Name + "_" + SubSpec.Instance.FactoryNoSetting.Name)
                {
                    result = 11;
                }
                else if (FolderModeList[selectedIndex] == SubSpec.Instance.FactoryNoSetting.Name + "_" + SubSpec.Instance.ConsignationNoSetting.Name)
                {
                    result = 12;
                }
                else if (FolderModeList[selectedIndex] == SubSpec.Instance.ConsignationNoSetting.Name + "_" + SubSpec.Instance.FactoryNoSetting.Name)
                {
                    result = 13;
                }
                else if (FolderModeList[selectedIndex] == SubSpec.Instance.SampleNoSetting.Name + "_" + SubSpec.Instance.ConsignationNoSetting.Name)
                {
                    result = 14;
                }
                else if (FolderModeList[selectedIndex] == SubSpec.Instance.ConsignationNoSetting.Name + "_" + SubSpec.Instance.SampleNoSetting.Name)
                {
                    result = 15;
                }

                // A label that matches none of the names yields 0, the blank mode.
                return result;
            }
            catch
            {
                // A position past the end of FolderModeList throws on the indexer and is stored as
                // 0.
                return 0;
            }
        }

        /// <summary>
        /// Inverse of GetFolderModeSelectedIndex: codes 0 to 4 are positions already, and codes 5
        /// to 15 are found by building the matching label and looking it up in FolderModeList.
        /// </summary>
        private int ParseFolderModeIndex(int index)
        {
            int result = 0;
            // Codes of 4 or lower, including negative ones, are returned unchanged.
            if (index <= 4)
            {
                result = index;
            }
            else if (index == 5)
            {
                // IndexOf gives -1 when the label is absent, for example when that setting is no
                // longer in use.
                result = FolderModeList.IndexOf(SubSpec.Instance.FactoryNoSetting.Name);
            }
            else if (index == 6)
            {
                result = FolderModeList.IndexOf(SubSpec.Instance.SampleNoSetting.Name);
            }
            else if (index == 7)
            {
                result = FolderModeList.IndexOf(SubSpec.Instance.ConsignationNoSetting.Name);
            }
            else if (index == 8)
            {
                result = FolderModeList.IndexOf(SubSpec.Instance.ReserveNoOneSetting.Name);
            }
            else if (index == 9)
            {
                result = FolderModeList.IndexOf(SubSpec.Instance.ReserveNoTwoSetting.Name);
            }
            else if (index == 10)
            {
                result = FolderModeList.IndexOf(SubSpec.Instance.FactoryNoSetting.Name + "_" + SubSpec.Instance.SampleNoSetting.Name);
            }
            else if (index == 11)
            {
                result = FolderModeList.IndexOf(SubSpec.Instance.SampleNoSetting.Name + "_" + SubSpec.Instance.FactoryNoSetting.Name);
            }
            else if (index == 12)
            {
                result = FolderModeList.IndexOf(SubSpec.Instance.FactoryNoSetting.Name + "_" + SubSpec.Instance.ConsignationNoSetting.Name);
            }
            else if (index == 13)
            {
                result = FolderModeList.IndexOf(SubSpec.Instance.ConsignationNoSetting.Name + "_" + SubSpec.Instance.FactoryNoSetting.Name);
            }
            else if (index == 14)
            {
                result = FolderModeList.IndexOf(SubSpec.Instance.SampleNoSetting.Name + "_" + SubSpec.Instance.ConsignationNoSetting.Name);
            }
            else if (index == 15)
            {
                result = FolderModeList.IndexOf(SubSpec.Instance.ConsignationNoSetting.Name + "_" + SubSpec.Instance.SampleNoSetting.Name);
            }

            return result;
        }

        /// <summary>
        /// Builds the sample file name from Prefix, the three slots in order and Suffix, skipping
        /// empty parts, then joins them with FieldSeparator; for example prefix "P", separator "_",
        /// a non-date field named N and a date field with format "yyyyMMdd" give "P_[N]_" followed
        /// by eight date digits.
        /// </summary>
        private void RefreshPreviewString()
        {
            ExportFileNameField field;
            List<string> previewStringFieldList = new List<string>();
            if (!string.IsNullOrEmpty(Prefix))
            {
                previewStringFieldList.Add(Prefix);
            }

            field = SelectedSerialNumberOne;
            // Slots holding nothing or the Empty field add no part, so they also add no extra
            // separator.
            if (field != null && field.ID != _ExportFileNameFields.Empty.ID)
            {
                // Date fields show the example time in the chosen format; any other field shows
                // its name in square brackets.
                if (IsDateTimeField(field))
                {
                    string fieldString = DateTimeFieldToString(_ExampleDateTime, SelectedDateTimeFormatString);
                    previewStringFieldList.Add(fieldString);
                }
                else
                {
                    string fieldString = "[" + field.Name + "]";
                    previewStringFieldList.Add(fieldString);
                }
            }

            field = SelectedSerialNumberTwo;
            if (field != null && field.ID != _ExportFileNameFields.Empty.ID)
            {
                if (IsDateTimeField(field))
                {
                    string fieldString = DateTimeFieldToString(_ExampleDateTime, SelectedDateTimeFormatString);
                    previewStringFieldList.Add(fieldString);
                }
                else
                {
                    string fieldString = "[" + field.Name + "]";
                    previewStringFieldList.Add(fieldString);
                }
            }

            field = SelectedSerialNumberThree;
            if (field != null && field.ID != _ExportFileNameFields.Empty.ID)
            {
                if (IsDateTimeField(field))
                {
                    string fieldString = DateTimeFieldToString(_ExampleDateTime, SelectedDateTimeFormatString);
                    previewStringFieldList.Add(fieldString);
                }
                else
                {
                    string fieldString = "[" + field.Name + "]";
                    previewStringFieldList.Add(fieldString);
                }
            }

            if (!string.IsNullOrEmpty(Suffix))
            {
                previewStringFieldList.Add(Suffix);
            }

            // A null FieldSeparator makes string.Join use no separator at all.
            string value = string.Join(FieldSeparator, previewStringFieldList);
            // The joined text goes through FileSysHelper.ReplaceInvalidChar with an empty
            // replacement before it is shown.
            PreviewString = FileSysHelper.ReplaceInvalidChar(value, string.Empty);
        }

        /// <summary>
        /// Only CalibrationDate and DueDate count as date fields, compared by ID rather than by
        /// reference.
        /// </summary>
        private bool IsDateTimeField(ExportFileNameField exportFileNameField)
        {
            if (exportFileNameField.ID == _ExportFileNameFields.CalibrationDate.ID)
            {
                return true;
            }
            else if (exportFileNameField.ID == _ExportFileNameFields.DueDate.ID)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// An invalid custom format string throws FormatException, and the general DateTime text is
        /// used instead; a null format also gives the general text without throwing.
        /// </summary>
        private string DateTimeFieldToString(DateTime dateTime, string dateTimeFormat)
        {
            try
            {
                string result = dateTime.ToString(dateTimeFormat);
                return result;
            }
            catch (FormatException)
            {
                string result = dateTime.ToString();
                return result;
            }
        }

        #endregion Method
    }
}
