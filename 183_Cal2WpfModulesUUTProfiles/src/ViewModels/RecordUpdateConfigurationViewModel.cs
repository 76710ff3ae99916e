/*
 * Backs a settings dialog for calibration record backup and upload. The constructor loads the
 * stored record settings into GlobalParam.Instance and copies them into bindable properties. OK
 * writes the edited values back, saves them and asks the view to close. Folder modes are shown as
 * positions in FolderModeList, which holds five fixed entries plus optional ones, so
 * ParseFolderModeIndex and GetFolderModeSelectedIndex translate between list positions and the
 * stored codes. Any change to a file-name part rebuilds PreviewString. Initial must run before the
 * stored values are applied, because both lookups depend on the lists it builds.
 */
using Cal2.DataAccess;
using Cal2.Dongles.Client.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using Cal2.ServiceRef;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.ExportFileName;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.UUTProfiles.ViewModels
{
    using Environment = System.Environment;
    /// <summary>
    /// Many setters here call RefreshPreviewString when the value changes, so the constructor
    /// rebuilds the preview several times while it copies settings in. Only the rebuild after the
    /// last name-related assignment gives the preview the dialog actually shows.
    /// </summary>
    public class RecordUpdateConfigurationViewModel : ViewModel
    {
        /// <summary>
        /// Supplies the selectable file-name fields and the reference entries Empty, Default,
        /// CalibrationDate and DueDate. Fields are matched against these entries by ID, not by
        /// object identity.
        /// </summary>
        private ExportFileNameFieldsCalibrationRecord _ExportFileNameFields;

        /// <summary>
        /// Filled once in the constructor from DocumentBackupServerType.GetData, so its contents
        /// depend on ACalProductInfo.IsACalNetworkVersion.
        /// </summary>
        private List<DocumentBackupServerType> _ServerTypeList;
        public List<DocumentBackupServerType> ServerTypeList
        {
            get { return _ServerTypeList; }
            set { SetPropertyValue(ref _ServerTypeList, value); }
        }

        /// <summary>
        /// OK reads TypeID from this value without a null check when it stores the server type.
        /// </summary>
        private DocumentBackupServerType _SelectedServerType;
        public DocumentBackupServerType SelectedServerType
        {
            get { return _SelectedServerType; }
            set { SetPropertyValue(ref _SelectedServerType, value); }
        }

        private string _SMBAddress;
        public string SMBAddress
        {
            get { return _SMBAddress; }
            set { SetPropertyValue(ref _SMBAddress, value); }
        }

        private string _SMBUserID;
        public string SMBUserID
        {
            get { return _SMBUserID; }
            set { SetPropertyValue(ref _SMBUserID, value); }
        }

        private string _SMBPassword;
        public string SMBPassword
        {
            get { return _SMBPassword; }
            set { SetPropertyValue(ref _SMBPassword, value); }
        }

        private bool _IsCustomRecordServer;
        public bool IsCustomRecordServer
        {
            get { return _IsCustomRecordServer; }
            set { SetPropertyValue(ref _IsCustomRecordServer, value); }
        }

        private string _CustomRecordServerAddress;
        public string CustomRecordServerAddress
        {
            get { return _CustomRecordServerAddress; }
            set { SetPropertyValue(ref _CustomRecordServerAddress, value); }
        }

        private bool _IsAutoUpdate;
        public bool IsAutoUpdate
        {
            get { return _IsAutoUpdate; }
            set { SetPropertyValue(ref _IsAutoUpdate, value); }
        }

        private bool _IsAutoUploadRecordAfterCalibration;
        public bool IsAutoUploadRecordAfterCalibration
        {
            get { return _IsAutoUploadRecordAfterCalibration; }
            set { SetPropertyValue(ref _IsAutoUploadRecordAfterCalibration, value, () => IsAutoUploadRecordAfterCalibration); }
        }

        /// <summary>
        /// Built once in Initial from GetAllFields. All three serial number selectors pick their
        /// items from this collection.
        /// </summary>
        private ObservableCollection<ExportFileNameField> _SerialNumberList;
        public ObservableCollection<ExportFileNameField> SerialNumberList
        {
            get { return _SerialNumberList; }
            set { SetPropertyValue(ref _SerialNumberList, value, () => SerialNumberList); }
        }

        private ExportFileNameField _SelectedSerialNumberOne;
        public ExportFileNameField SelectedSerialNumberOne
        {
            get { return _SelectedSerialNumberOne; }
            set
            {
                // The preview is rebuilt only when SetPropertyValue returns true, so assigning the
                // same field again does not trigger another rebuild.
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
                if (SetPropertyValue(ref _Prefix, value))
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
                if (SetPropertyValue(ref _Suffix, value))
                {
                    RefreshPreviewString();
                }
            }
        }

        /// <summary>
        /// Applied by the constructor when the stored separator is null or empty, so a new
        /// configuration joins its parts with "_".
        /// </summary>
        private const string _DefaultFieldSeparator = "_";
        private string _FieldSeparator;
        public string FieldSeparator
        {
            get { return _FieldSeparator; }
            set
            {
                if (SetPropertyValue(ref _FieldSeparator, value, () => FieldSeparator))
                {
                    RefreshPreviewString();
                }
            }
        }

        /// <summary>
        /// Captured once when the view model is created, so every preview rebuild shows the same
        /// sample moment. Only a change of format string changes the rendered date.
        /// </summary>
        private DateTime _ExampleDateTime = DateTime.Now;
        /// <summary>
        /// The first entry, "yyyyMMddHHmmss", is the fallback when no format string has been
        /// stored.
        /// </summary>
        private List<string> _SystemDateTimeFormatStrings = new List<string>() { "yyyyMMddHHmmss", "yyyyMMdd", "yyyy-MM-dd HHmmss.ffffff" };
        public List<string> SystemDateTimeFormatStrings
        {
            get { return _SystemDateTimeFormatStrings; }
            set { SetPropertyValue(ref _SystemDateTimeFormatStrings, value, () => SystemDateTimeFormatStrings); }
        }

        private string _SelectedDateTimeFormatString;
        public string SelectedDateTimeFormatString
        {
            get { return _SelectedDateTimeFormatString; }
            set
            {
                if (SetPropertyValue(ref _SelectedDateTimeFormatString, value, () => SelectedDateTimeFormatString))
                {
                    RefreshPreviewString();
                }
            }
        }

        private string _PreviewString;
        public string PreviewString
        {
            get { return _PreviewString; }
            set { SetPropertyValue(ref _PreviewString, value, () => PreviewString); }
        } 

        /// <summary>
        /// Positions 0 to 4 are fixed entries. Optional names follow in the order Initial adds
        /// them, so a name's position depends on which number settings are in use.
        /// </summary>
        private ObservableCollection<string> _FolderModeList;
        public ObservableCollection<string> FolderModeList
        {
            get { return _FolderModeList; }
            set { SetPropertyValue(ref _FolderModeList, value); }
        }

        /// <summary>
        /// Holds a position in FolderModeList, not the stored folder-mode code.
        /// ParseFolderModeIndex converts into this form and GetFolderModeSelectedIndex converts
        /// back.
        /// </summary>
        private int _FolderModeOne;
        public int FolderModeOne
        {
            get { return _FolderModeOne; }
            set { SetPropertyValue(ref _FolderModeOne, value); }
        }

        private int _FolderModeTwo;
        public int FolderModeTwo
        {
            get { return _FolderModeTwo; }
            set { SetPropertyValue(ref _FolderModeTwo, value); }
        }

        /// <summary>
        /// A stored value of -1 is replaced by 1 in the constructor.
        /// </summary>
        private int _BackupFormatSelectedIndex;

        public int BackupFormatSelectedIndex
        {
            get { return _BackupFormatSelectedIndex; }
            set { SetPropertyValue(ref _BackupFormatSelectedIndex, value); }
        }

        public bool IsXCal
        {
            // Reads the installed software version on every get and has no backing field. Nothing
            // here raises a change notification for it.
            get { return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal; }
        }

        #region Commands

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand TestAppServerCommand { get; private set; }
        public IDelegateCommand TestSMBConnectionCommand { get; private set; }

        #endregion

        /// <summary>
        /// The order of steps matters. First the lists are built, then the settings are loaded,
        /// then the stored values are copied in, and only after that are defaults applied to
        /// anything still unset.
        /// </summary>
        public RecordUpdateConfigurationViewModel()
        {
            // Must come first: SerialNumberList and FolderModeList are searched further down, and
            // _ExportFileNameFields is dereferenced by RefreshPreviewString as soon as Prefix is
            // assigned.
            this.Initial();

            // Refreshes GlobalParam.Instance from storage, so every read below sees the saved
            // record settings rather than stale values.
            GlobalParamDAO.LoadRecordUpdateSettings();

            this.ServerTypeList = DocumentBackupServerType.GetData(ACalProductInfo.IsACalNetworkVersion);
            this.SelectedServerType = DocumentBackupServerType.Parse(GlobalParam.Instance.RecordBackupServerType);
            // A stored type that is not offered for this product edition is replaced by the first
            // offered type. If the list is empty, FirstOrDefault leaves the selection null.
            if (!this.ServerTypeList.Contains(this.SelectedServerType)) this.SelectedServerType = this.ServerTypeList.FirstOrDefault();

            this.SMBAddress = GlobalParam.Instance.RecordBackupSMBAddress;
            this.SMBUserID = GlobalParam.Instance.RecordBackupSMBUserID;
            this.SMBPassword = GlobalParam.Instance.RecordBackupSMBPassword;
            this.IsCustomRecordServer = GlobalParam.Instance.IsCustomRecordServer;
            this.CustomRecordServerAddress = GlobalParam.Instance.CustomRecordServerAddress;
            this.IsAutoUpdate = GlobalParam.Instance.RecordIsAutoUpdate;
            this.IsAutoUploadRecordAfterCalibration = GlobalParam.Instance.IsAutoUploadRecordAfterCalibration;

            // At this point FieldSeparator is still null. string.Join treats a null separator as
            // empty, so these early previews join their parts without a separator until
            // FieldSeparator is set below.
            this.Prefix = GlobalParam.Instance.RecordFileNamePrefix;
            // FirstOrDefault returns null when the stored ID matches no field, and that includes a
            // stored null ID. A null selection is skipped by the preview and saved as a null ID by
            // OK.
            this.SelectedSerialNumberOne = this.SerialNumberList.FirstOrDefault(n => n.ID == GlobalParam.Instance.RecordFileNameSerialNumberOne);
            this.SelectedSerialNumberTwo = this.SerialNumberList.FirstOrDefault(n => n.ID == GlobalParam.Instance.RecordFileNameSerialNumberTwo);
            this.SelectedSerialNumberThree = this.SerialNumberList.FirstOrDefault(n => n.ID == GlobalParam.Instance.RecordFileNameSerialNumberThree);
            this.Suffix = GlobalParam.Instance.RecordFileNameSuffix;
            this.FieldSeparator = GlobalParam.Instance.RecordFileNameFieldSeparator;
            if (string.IsNullOrEmpty(this.FieldSeparator))
            {
                this.FieldSeparator = _DefaultFieldSeparator;
            }
            this.SelectedDateTimeFormatString = GlobalParam.Instance.RecordFileNameDateTimeFormatString;
            if (string.IsNullOrEmpty(this.SelectedDateTimeFormatString))
            {
                this.SelectedDateTimeFormatString = this.SystemDateTimeFormatStrings.FirstOrDefault();
            }

            // Stored codes 0 to 15 become list positions. A code whose entry is no longer listed
            // comes back as -1 from IndexOf.
            this.FolderModeOne = ParseFolderModeIndex(GlobalParam.Instance.RecordFolderModeOne);
            this.FolderModeTwo = ParseFolderModeIndex(GlobalParam.Instance.RecordFolderModeTwo);
            this.BackupFormatSelectedIndex = GlobalParam.Instance.RecordBackupFormatIndex;
            // Runs only when none of the three stored IDs matched a field. In that case the name
            // defaults to the Default field followed by the calibration date.
            if (this.SelectedSerialNumberOne == null && this.SelectedSerialNumberTwo == null && this.SelectedSerialNumberThree == null)
            {
                this.SelectedSerialNumberOne = this._ExportFileNameFields.Default;
                this.SelectedSerialNumberTwo = this._ExportFileNameFields.CalibrationDate;
            }
            // When both modes are position 0, they default to position 3 (the LANG_UUT_UUTTYPE
            // entry) and position 2 (the LANG_MODULE_CERTIFICATE_YEARMONTH entry). For positions
            // up to 4, position and code are the same number.
            if (this.FolderModeOne == 0 && this.FolderModeTwo == 0)
            {
                this.FolderModeOne = 3;
                this.FolderModeTwo = 2;
            }
            // Only -1 is replaced here. Any other stored value is kept as it is.
            if (this.BackupFormatSelectedIndex == -1)
            {
                this.BackupFormatSelectedIndex = 1;
            }

            // The commands are created last, so none can run before the state above is complete.
            this.OKCommand = new DelegateCommand(this.OK);
            this.TestAppServerCommand = new DelegateCommand(this.TestAppServer);
            this.TestSMBConnectionCommand = new DelegateCommand(this.TestSMBConnection);
        }

        #region Methods

        /// <summary>
        /// Writes every edited value into GlobalParam.Instance, persists the values, and closes the
        /// dialog only if saving succeeds.
        /// </summary>
        private void OK()
        {
            // With a custom server enabled but no address entered, OK returns without any message
            // and the dialog stays open with nothing written.
            if (this.IsCustomRecordServer && string.IsNullOrEmpty(this.CustomRecordServerAddress))
            {
                return;
            }

            GlobalParam.Instance.IsCustomRecordServer = this.IsCustomRecordServer;
            GlobalParam.Instance.CustomRecordServerAddress = this.CustomRecordServerAddress;
            GlobalParam.Instance.RecordIsAutoUpdate = this.IsAutoUpdate;
            GlobalParam.Instance.IsAutoUploadRecordAfterCalibration = this.IsAutoUploadRecordAfterCalibration;
            GlobalParam.Instance.RecordFileNamePrefix = this.Prefix;
            // A missing selection is stored as a null ID. The constructor then finds no match for
            // it and, if all three are missing, applies the Default and CalibrationDate fallback.
            GlobalParam.Instance.RecordFileNameSerialNumberOne = this.SelectedSerialNumberOne?.ID;
            GlobalParam.Instance.RecordFileNameSerialNumberTwo = this.SelectedSerialNumberTwo?.ID;
            GlobalParam.Instance.RecordFileNameSerialNumberThree = this.SelectedSerialNumberThree?.ID;
            GlobalParam.Instance.RecordFileNameSuffix = this.Suffix;
            GlobalParam.Instance.RecordFileNameFieldSeparator = this.FieldSeparator;
            GlobalParam.Instance.RecordFileNameDateTimeFormatString = this.SelectedDateTimeFormatString;

            // Converts list positions back into the position-independent codes, because positions
            // shift whenever optional number settings are switched on or off.
            GlobalParam.Instance.RecordFolderModeOne = GetFolderModeSelectedIndex(this.FolderModeOne);
            GlobalParam.Instance.RecordFolderModeTwo = GetFolderModeSelectedIndex(this.FolderModeTwo);
            GlobalParam.Instance.RecordBackupFormatIndex = this.BackupFormatSelectedIndex;
            GlobalParam.Instance.RecordBackupServerType = SelectedServerType.TypeID;
            GlobalParam.Instance.RecordBackupSMBAddress = this.SMBAddress;
            GlobalParam.Instance.RecordBackupSMBUserID = this.SMBUserID;
            GlobalParam.Instance.RecordBackupSMBPassword = this.SMBPassword;

            // The values in GlobalParam.Instance are already changed before this call, so a failed
            // save leaves them changed in memory but not persisted.
            try
            {
                GlobalParamDAO.SaveRecordUpdateSettings();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                // Returning here skips the close request, so the user stays in the dialog after
                // the exception has been handled.
                return;
            }
            
            // Reached only after a successful save. The argument true is passed to
            // RaiseCloseRequest as the dialog's result.
            this.RaiseCloseRequest(true);
        }

        private void TestSMBConnection()
        {
            // An empty or null address does nothing and shows no message.
            if (string.IsNullOrEmpty(this.SMBAddress)) return;

            string errorMsg;
            // The attempt uses the current, unsaved field values. On failure, errorMsg carries the
            // reason, which is appended to the message on a new line.
            if (NetworkFileShare.Connect(this.SMBAddress, this.SMBUserID, this.SMBPassword, out errorMsg))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
            }
            else
            {
                string message = LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOTCONNECTION") + Environment.NewLine + errorMsg;
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
            }
        }

        /// <summary>
        /// Probes the custom server address as currently typed, without saving it. The probe counts
        /// as a success if GetServerDateTime returns without throwing.
        /// </summary>
        private void TestAppServer()
        {
            // Starts as true and is cleared only by the catch block, so any exception in the probe
            // counts as a failed connection. A null address also lands there, because StartsWith
            // then throws.
            bool isConnect = true;
            string serverAddress = this.CustomRecordServerAddress;

            try
            {
                if (serverAddress.StartsWith("http://") || serverAddress.StartsWith("https://"))
                {
                    string address = serverAddress.Replace("http://", "").Replace("https://", "");
                    int sropIdx = address.LastIndexOf(":");
                }

                var _ServerUtility = new BaseServiceHelper(serverAddress);
                // Only whether this call throws matters. The returned server time itself is not
                // used.
                var serverDateTime = _ServerUtility.GetServerDateTime();
            }
            catch
            {
                isConnect = false;
            }

            if (isConnect)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOTCONNECTION"));
            }
        }

        /// <summary>
        /// Builds the lists that the rest of the view model indexes into. FolderModeList must be
        /// complete before any folder-mode conversion runs.
        /// </summary>
        private void Initial()
        {
            this._ExportFileNameFields = new ExportFileNameFieldsCalibrationRecord();
            // Copies the fields into an observable collection, so selections refer to these same
            // instances.
            this.SerialNumberList = new ObservableCollection<ExportFileNameField>(this._ExportFileNameFields.GetAllFields());

            this.FolderModeList = new ObservableCollection<string>();
            // The first five entries make up positions 0 to 4, and their positions equal their
            // stored codes. Their order here must match the codes that ParseFolderModeIndex and
            // GetFolderModeSelectedIndex pass through unchanged.
            this.FolderModeList.Add(RecordFolderMode.None.GetDescription());
            this.FolderModeList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_YEARMONTHDAY"));
            this.FolderModeList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_YEARMONTH"));
            this.FolderModeList.Add(LanguageHelper.Instance.GetString("LANG_UUT_UUTTYPE"));
            this.FolderModeList.Add(LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMER"));

            // Each optional number setting adds its display name only while it is in use. For
            // example, with only Factory and Sample in use, Factory sits at position 5 and Sample
            // at position 6.
            if (GlobalParam.Instance.FactoryNoSetting.IsUsing)
            {
                this.FolderModeList.Add(GlobalParam.Instance.FactoryNoSetting.Name);
            }
            if (GlobalParam.Instance.SampleNoSetting.IsUsing)
            {
                this.FolderModeList.Add(GlobalParam.Instance.SampleNoSetting.Name);
            }
            if (GlobalParam.Instance.ConsignationNoSetting.IsUsing)
            {
                this.FolderModeList.Add(GlobalParam.Instance.ConsignationNoSetting.Name);
            }
            if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
            {
                this.FolderModeList.Add(GlobalParam.Instance.ReserveNoOneSetting.Name);
            }
            if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
            {
                this.FolderModeList.Add(GlobalParam.Instance.ReserveNoTwoSetting.Name);
            }

            // Combined entries are added in both orders for each pair in use. Continuing the
            // example, Factory_Sample lands at position 7 and Sample_Factory at position 8, so the
            // stored code 10 maps to position 7.
            if (GlobalParam.Instance.FactoryNoSetting.IsUsing && GlobalParam.Instance.SampleNoSetting.IsUsing)
            {
                this.FolderModeList.Add(GlobalParam.Instance.FactoryNoSetting.Name + "_" + GlobalParam.Instance.SampleNoSetting.Name);
                this.FolderModeList.Add(GlobalParam.Instance.SampleNoSetting.Name + "_" + GlobalParam.Instance.FactoryNoSetting.Name);
            }
            if (GlobalParam.Instance.FactoryNoSetting.IsUsing && GlobalParam.Instance.ConsignationNoSetting.IsUsing)
            {
                this.FolderModeList.Add(GlobalParam.Instance.FactoryNoSetting.Name + "_" + GlobalParam.Instance.ConsignationNoSetting.Name);
                this.FolderModeList.Add(GlobalParam.Instance.ConsignationNoSetting.Name + "_" + GlobalParam.Instance.FactoryNoSetting.Name);
            }
            if (GlobalParam.Instance.ConsignationNoSetting.IsUsing && GlobalParam.Instance.SampleNoSetting.IsUsing)
            {
                this.FolderModeList.Add(GlobalParam.Instance.SampleNoSetting.Name + "_" + GlobalParam.Instance.ConsignationNoSetting.Name);
                this.FolderModeList.Add(GlobalParam.Instance.ConsignationNoSetting.Name + "_" + GlobalParam.Instance.SampleNoSetting.Name);
            }
        }

        /// <summary>
        /// Turns a FolderModeList position into its stored code. Positions 0 to 4 pass through
        /// unchanged, and later positions are identified by comparing the entry text with the
        /// current setting names.
        /// </summary>
        private int GetFolderModeSelectedIndex(int selectedIndex)
        {
            try
            {
                int index = 0;

                // Negative positions also take this branch, so -1 is returned as code -1.
                if (selectedIndex <= 4)
                {
                    index = selectedIndex;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.FactoryNoSetting.Name)
                {
                    index = 5;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.SampleNoSetting.Name)
                {
                    index = 6;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.ConsignationNoSetting.Name)
                {
                    index = 7;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.ReserveNoOneSetting.Name)
                {
                    index = 8;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.ReserveNoTwoSetting.Name)
                {
                    index = 9;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.FactoryNoSetting.Name + "_" + GlobalParam.Instance.SampleNoSetting.Name)
                {
                    index = 10;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.SampleNoSetting.Name + "_" + GlobalParam.Instance.FactoryNoSetting.Name)
                {
                    index = 11;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.FactoryNoSetting.Name + "_" + GlobalParam.Instance.ConsignationNoSetting.Name)
                {
                    index = 12;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.ConsignationNoSetting.Name + "_" + GlobalParam.Instance.FactoryNoSetting.Name)
                {
                    index = 13;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.SampleNoSetting.Name + "_" + GlobalParam.Instance.ConsignationNoSetting.Name)
                {
                    index = 14;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.ConsignationNoSetting.Name + "_" + GlobalParam.Instance.SampleNoSetting.Name)
                {
                    index = 15;
                }

                // A position whose text matches no name, such as an entry whose setting was
                // renamed after Initial ran, falls through as code 0.
                return index;
            }
            catch (Exception ex)
            {
                // A position past the end of the list makes the indexer throw. The exception is
                // reported and the mode is stored as 0.
                ExceptionHelper.HandleException(ex, false, true);
                return 0;
            }
        }

        /// <summary>
        /// The inverse of GetFolderModeSelectedIndex: it turns a stored code into the current
        /// FolderModeList position by searching for the entry text that the code stands for.
        /// </summary>
        private int ParseFolderModeIndex(int index)
        {
            int currentSelectedIndex = 0;

            try
            {
                // Codes up to 4, including negative ones, are returned as positions without
                // checking the list.
                if (index <= 4)
                {
                    currentSelectedIndex = index;
                }
                else if (index == 5) //Factory
                {
                    // IndexOf returns -1 when the setting is no longer in use and so was not added
                    // to the list. The caller receives -1 in that case.
                    currentSelectedIndex = FolderModeList.IndexOf(GlobalParam.Instance.FactoryNoSetting.Name);
                }
                else if (index == 6) //Sample
                {
                    currentSelectedIndex = FolderModeList.IndexOf(GlobalParam.Instance.SampleNoSetting.Name);
                }
                else if (index == 7) //Consignation
                {
                    currentSelectedIndex = FolderModeList.IndexOf(GlobalParam.Instance.ConsignationNoSetting.Name);
                }
                else if (index == 8) //Reserve1
                {
                    currentSelectedIndex = FolderModeList.IndexOf(GlobalParam.Instance.ReserveNoOneSetting.Name);
                }
                else if (index == 9) //Reserve2
                {
                    currentSelectedIndex = FolderModeList.IndexOf(GlobalParam.Instance.ReserveNoTwoSetting.Name);
                }
                else if (index == 10) //factoryNo_sampleNo
                {
                    currentSelectedIndex = FolderModeList.IndexOf(GlobalParam.Instance.FactoryNoSetting.Name + "_" + GlobalParam.Instance.SampleNoSetting.Name);
                }
                else if (index == 11) //sampleNo_factoryNo
                {
                    currentSelectedIndex = FolderModeList.IndexOf(GlobalParam.Instance.SampleNoSetting.Name + "_" + GlobalParam.Instance.FactoryNoSetting.Name);
                }
                else if (index == 12) //factoryNo_consignationNo
                {
                    currentSelectedIndex = FolderModeList.IndexOf(GlobalParam.Instance.FactoryNoSetting.Name + "_" + GlobalParam.Instance.ConsignationNoSetting.Name);
                }
                else if (index == 13) //consignationNo_factoryNo
                {
                    currentSelectedIndex = FolderModeList.IndexOf(GlobalParam.Instance.ConsignationNoSetting.Name + "_" + GlobalParam.Instance.FactoryNoSetting.Name);
                }
                else if (index == 14) //sampleNo_consignationNo
                {
                    currentSelectedIndex = FolderModeList.IndexOf(GlobalParam.Instance.SampleNoSetting.Name + "_" + GlobalParam.Instance.ConsignationNoSetting.Name);
                }
                else if (index == 15) //consignationNo_sampleNo
                {
                    currentSelectedIndex = FolderModeList.IndexOf(GlobalParam.Instance.ConsignationNoSetting.Name + "_" + GlobalParam.Instance.SampleNoSetting.Name);
                }

                // Codes above 15 match no branch and map to position 0.
                return currentSelectedIndex;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false, true);
                return 0;
            }
        }

        /// <summary>
        /// Assembles the preview in this order: prefix, up to three selected fields, suffix. Empty
        /// prefix or suffix, null selections and the Empty field are left out, so no doubled
        /// separators appear.
        /// </summary>
        private void RefreshPreviewString()
        {
            ExportFileNameField exportFileNameField;
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(this.Prefix))
            {
                list.Add(this.Prefix);
            }

            exportFileNameField = this.SelectedSerialNumberOne;
            if (exportFileNameField != null && exportFileNameField.ID != this._ExportFileNameFields.Empty.ID)
            {
                // Date fields show the sample time in the chosen format. Any other field shows its
                // name in square brackets. For example, prefix "CAL", the Default field and
                // CalibrationDate with "yyyyMMdd" and separator "_" give "CAL_[name]_" followed by
                // eight digits.
                if (IsDateTimeField(exportFileNameField))
                {
                    string dateStr = DateTimeFieldToString(this._ExampleDateTime, this.SelectedDateTimeFormatString);
                    list.Add(dateStr);
                }
                else
                {
                    string field = "[" + exportFileNameField.Name + "]";
                    list.Add(field);
                }
            }
            exportFileNameField = this.SelectedSerialNumberTwo;
            if (exportFileNameField != null && exportFileNameField.ID != this._ExportFileNameFields.Empty.ID)
            {
                if (IsDateTimeField(exportFileNameField))
                {
                    string dateStr = DateTimeFieldToString(this._ExampleDateTime, this.SelectedDateTimeFormatString);
                    list.Add(dateStr);
                }
                else
                {
                    string field = "[" + exportFileNameField.Name + "]";
                    list.Add(field);
                }
            }
            exportFileNameField = this.SelectedSerialNumberThree;
            if (exportFileNameField != null && exportFileNameField.ID != this._ExportFileNameFields.Empty.ID)
            {
                if (IsDateTimeField(exportFileNameField))
                {
                    string dateStr = DateTimeFieldToString(this._ExampleDateTime, this.SelectedDateTimeFormatString);
                    list.Add(dateStr);
                }
                else
                {
                    string field = "[" + exportFileNameField.Name + "]";
                    list.Add(field);
                }
            }
            if (!string.IsNullOrEmpty(this.Suffix))
            {
                list.Add(this.Suffix);
            }

            // With nothing selected and no prefix or suffix, the list is empty and the joined
            // string is empty.
            string str = string.Join(this.FieldSeparator, list);
            // The joined text is passed through FileSysHelper.ReplaceInvalidChar with an empty
            // replacement, and the result is stored as the preview.
            this.PreviewString = FileSysHelper.ReplaceInvalidChar(str, string.Empty);
        }

        /// <summary>
        /// Only CalibrationDate and DueDate count as dates, matched by ID. Adding another date
        /// field needs a new check here, or it will be shown as a bracketed name.
        /// </summary>
        private bool IsDateTimeField(ExportFileNameField exportFileNameField)
        {
            if (exportFileNameField.ID == this._ExportFileNameFields.CalibrationDate.ID)
            {
                return true;
            }
            if (exportFileNameField.ID == this._ExportFileNameFields.DueDate.ID)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null format uses DateTime's general format. A format that DateTime rejects, such as an
        /// unknown one-letter standard specifier, raises FormatException and falls back to the
        /// default ToString output instead of failing the preview.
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
        #endregion
    }
}
