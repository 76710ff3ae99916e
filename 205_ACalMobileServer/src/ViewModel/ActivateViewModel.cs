/*
 * Drives the license activation dialog in two ways. Online, a 16-character key triggers a token
 * request and a license lookup on the license server, and the Activate command then registers this
 * machine's identifiers against that license. Offline, the machine's identifiers are exported to a
 * Base64 file, and a license file is later read back, decrypted and matched against this machine.
 * Both paths share the token and licenseTerminalInfo fields, so Activate relies on a successful
 * key lookup having set them first. On success each path writes the license and cloud-service
 * settings into App.MapServiceInfoConfig, saves it and calls CloseAction.
 */
using Cal2.DomainModel.Common;
using Cal2.SpreadSheet.Utils;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace ACalMobileServer.ViewModel
{
    /// <summary>
    /// Activate Dialog ViewModel
    /// </summary>
    public class ActivateViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ActivateViewModel() : base(false, false)
        {
            // Any failure during setup goes to ExceptionHelper instead of escaping the
            // constructor. Commands are created before the INI file is read, so they exist even if
            // that read throws.
            try
            {
                InitializeData();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        #region Properties
        /// <summary>
        /// Invoked without a null check on both success paths, so the view has to assign it before
        /// Activate or SelectLicenseFile run; otherwise the call throws after the config has
        /// already been saved.
        /// </summary>
        public Action CloseAction { get; set; }

        /// <summary>
        /// Acts as the CanExecute condition of ActivateCommand, so the activate button is enabled
        /// only after a key lookup succeeds.
        /// </summary>
        private bool _isValidLicense;
        public bool IsValidLicense
        {
            get { return _isValidLicense; }
            set { this.SetPropertyValue(ref _isValidLicense, value, () => IsValidLicense); }
        }

        private int _selectedTabIndex;
        private string _activationKey;
        private string _customerName;
        private string _licenseNumber;
        private string _expirationDate;
        private string _errorLicenseText;
        /// <summary>
        /// Bearer token obtained in ActivationKeyChanged and reused by Activate for the
        /// registration request.
        /// </summary>
        public string token;
        /// <summary>
        /// Holds the license from the last successful key lookup or the last license file read. It
        /// is reset to null on every failed lookup, and Activate reads its Lic value, so it must be
        /// set before Activate runs.
        /// </summary>
        public LicenseTerminalInfo licenseTerminalInfo;
        /// <summary>
        /// Base URL that every request path is appended to, so it has to end with a slash;
        /// InitializeData may replace it.
        /// </summary>
        public string LicenseServer = "https://license.example/";

        private void InitializeData()
        {
            SelectedTabIndex = 0;
            InitializeCommands();
            // For ConST the build server is chosen only when MAPSetting/IsBuild in the API service
            // settings file is exactly "1"; a missing or any other value keeps the default. Every
            // other company uses the international server.
            if (ACalProductInfo.Company == CompanyName.ConST)
            {
                string isBuildmMap = INIFile.ReadINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "MAPSetting", "IsBuild");
                if (!string.IsNullOrEmpty(isBuildmMap))
                {
                    if (isBuildmMap == "1")
                    {
                        LicenseServer = "http://buildapi.license.example/";
                    }
                }
            }
            else
            {
                LicenseServer = "https://license-intl.example/";
            }
        }

        private void InitializeCommands()
        {
            // DelegateCommand does not re-evaluate this condition on its own, which is why
            // ActivationKeyChanged calls RaiseCanExecuteChanged after a successful lookup.
            ActivateCommand = new DelegateCommand(Activate, () => IsValidLicense);
            ExportMachineCodeCommand = new DelegateCommand(ExportMachineCode);
            SelectLicenseFileCommand = new DelegateCommand(SelectLicenseFile);
        }

        #region Commands
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set { this.SetPropertyValue(ref _selectedTabIndex, value, () => SelectedTabIndex); }
        }
        /// <summary>
        /// Every assignment runs ActivationKeyChanged synchronously, and that method makes blocking
        /// HTTP calls once the key reaches 16 characters.
        /// </summary>
        public string ActivationKey
        {
            get { return _activationKey; }
            set
            {
                this.SetPropertyValue(ref _activationKey, value, () => ActivationKey);
                ActivationKeyChanged();
            }
        }

        public string CustomerName
        {
            get { return _customerName; }
            set { this.SetPropertyValue(ref _customerName, value, () => CustomerName); }
        }

        public string LicenseNumber

        {
            get { return _licenseNumber; }
            set { this.SetPropertyValue(ref _licenseNumber, value, () => LicenseNumber); }
        }

        /// <summary>
        /// Display text, not a parseable date: either a yyyy/MM/dd string or the localized
        /// permanent label.
        /// </summary>
        public string ExpirationDate

        {
            get { return _expirationDate; }
            set { this.SetPropertyValue(ref _expirationDate, value, () => ExpirationDate); }
        }

        public string ErrorLicenseText
        {
            get { return _errorLicenseText; }
            set { this.SetPropertyValue(ref _errorLicenseText, value, () => ErrorLicenseText); }
        }
        #endregion

        #endregion

        #region Command Actions

        /// <summary>
        /// Only a key of exactly 16 characters starts a lookup. Any other length clears the license
        /// and the error text, so no message appears while the user is still typing. ActivationKey
        /// must not be null here, because Length is read directly.
        /// </summary>
        private void ActivationKeyChanged()
        {
            if (ActivationKey.Length == 16)
            {
                #region 获取token
                // Step one fetches an access token. A response code other than 0 is reported as a
                // network error, not as an invalid key.
                var token_reponse = HttpHelper.HttpGet($"{LicenseServer}api/Origin/Token?clientId=app_client_id&secret=app_secret");
                JObject jsonToken = JObject.Parse(token_reponse);
                int code1 = (int)jsonToken["code"];
                if (code1 == 0)
                {
                    token = (string)jsonToken["content"]["access_token"];
                    #endregion

                    #region 验证Activitory是否有效
                    Dictionary<string, string> dic = new Dictionary<string, string>
                    {
                        { "Authorization", "Bearer " + token }
                    };

                    // The key is upper-cased before the lookup, so lowercase input finds the same
                    // license.
                    string reponse = HttpHelper.HttpGet($"{LicenseServer}api/LicenseTerminal/License?productKey=A09a&type=0&value={ActivationKey.ToUpper()}", dic);
                    JObject jsonLog = JObject.Parse(reponse);
                    int code2 = (int)jsonLog["code"];
                    // Any exception while parsing content or reading license items lands in the
                    // catch below and is reported as an invalid license.
                    if (code2 == 0)
                    {
                        try
                        {
                            string content = jsonLog["content"].ToString();
                            licenseTerminalInfo = JsonConvert.DeserializeObject<LicenseTerminalInfo>(content);
                            DateTime date = licenseTerminalInfo.Expiration;
                            // The comparison is inclusive: an expiration at midnight of today
                            // equals DateTime.Now.Date and still passes.
                            if (DateTime.Now.Date <= date)
                            {
                                // A fresh CloudService replaces any earlier one, so previous cloud
                                // flags are dropped. If the license lacks an AMQ_CLOUD_SERVICE or
                                // AMQ_CLOUD_DUEDATE item, FirstOrDefault returns null and the
                                // member access throws. bool.Parse accepts only "true" or "false",
                                // in any case.
                                App.MapServiceInfoConfig.CloudService = new CloudService();
                                bool existAmqCloud = bool.Parse(licenseTerminalInfo.LicenseItemValue.FirstOrDefault(x => x.Code == "AMQ_CLOUD_SERVICE").Value.ToString());
                                bool isDateCloud = bool.Parse(licenseTerminalInfo.LicenseItemValue.FirstOrDefault(x => x.Code == "AMQ_CLOUD_SERVICE").Value.ToString());
                                DateTime dueDate = AmqCloudDueDateHelper.GetCloudDueDate(licenseTerminalInfo.LicenseItemValue.FirstOrDefault(x => x.Code == "AMQ_CLOUD_DUEDATE").Value.ToString());
                                // When cloud service is granted, it is enabled with a FunctionType
                                // list containing only 1.
                                if (existAmqCloud)
                                {
                                    if (isDateCloud)
                                    {
                                        if (DateTime.Now.Date <= date)
                                        {
                                            App.MapServiceInfoConfig.CloudService.Enable = true;
                                            App.MapServiceInfoConfig.CloudService.FunctionType = new System.Collections.Generic.List<int>();
                                            App.MapServiceInfoConfig.CloudService.FunctionType.Add(1);
                                        }
                                    }
                                    else
                                    {
                                        App.MapServiceInfoConfig.CloudService.Enable = true;
                                        App.MapServiceInfoConfig.CloudService.FunctionType = new System.Collections.Generic.List<int>();
                                        App.MapServiceInfoConfig.CloudService.FunctionType.Add(1);
                                    }
                                }
                                // Raising CanExecuteChanged right after setting IsValidLicense is
                                // what enables the activate button in the view.
                                IsValidLicense = true;
                                ActivateCommand.RaiseCanExecuteChanged();
                                CustomerName = licenseTerminalInfo.CustomerName;
                                // A year of 2099 is shown as the localized permanent label; any
                                // other expiration is formatted as yyyy/MM/dd.
                                ExpirationDate = date.Year == 2099 ? Localization.GetString("Status_Permanent") : date.ToString("yyyy/MM/dd");
                                LicenseNumber = licenseTerminalInfo.LicenseNumber;
                            }
                            else
                            {
                                // An expired license also clears the displayed customer fields.
                                // The other failure branches leave whatever was shown before.
                                licenseTerminalInfo = null;
                                IsValidLicense = false;
                                ErrorLicenseText = Localization.GetString("Msg_InvalidLicense");
                                CustomerName = "";
                                ExpirationDate = "";
                                LicenseNumber = "";
                            }
                        }
                        catch (Exception)
                        {
                            licenseTerminalInfo = null;
                            IsValidLicense = false;
                            ErrorLicenseText = Localization.GetString("Msg_InvalidLicense");
                        }
                    }
                    else
                    {
                        licenseTerminalInfo = null;
                        IsValidLicense = false;
                        ErrorLicenseText = Localization.GetString("Msg_InvalidLicense");
                    }
                    #endregion
                }
                else
                {
                    // The token request failed, so the user sees the connect-to-internet message.
                    licenseTerminalInfo = null;
                    IsValidLicense = false;
                    ErrorLicenseText = Localization.GetString("Msg_NetworkErrorConnectInternet");
                }
            }
            else
            {
                // Wrong length: the error text is cleared rather than set, so partial input shows
                // no error.
                licenseTerminalInfo = null;
                IsValidLicense = false;
                ErrorLicenseText = "";
            }
        }
        #endregion

        #region Offline Licensing

        /// <summary>
        /// HasSelectedLicenseFile is computed from this path, so the setter raises its change
        /// notification too.
        /// </summary>
        public string SelectedLicenseFilePath
        {
            get { return _selectedLicenseFilePath; }
            set
            {
                SetPropertyValue(ref _selectedLicenseFilePath, value, () => SelectedLicenseFilePath);
                // 通知绑定的按钮状态更新
                RaisePropertyChanged(nameof(HasSelectedLicenseFile));
            }
        }

        public bool HasSelectedLicenseFile => !string.IsNullOrWhiteSpace(SelectedLicenseFilePath);

        public DelegateCommand ActivateCommand { get; private set; }
        public DelegateCommand ExportMachineCodeCommand { get; private set; }
        public DelegateCommand SelectLicenseFileCommand { get; private set; }

        private string _selectedLicenseFilePath;

        /// <summary>
        /// Builds the same machine identifiers as GetTerminalMacInfo, but with TerminalType 2 and a
        /// DateTime TerminalTime, and posts them along with the bearer token and the looked-up
        /// license's Lic header. The inner catch turns every failure, including a null
        /// licenseTerminalInfo, into the generic unknown-error message.
        /// </summary>
        private void Activate()
        {
            try
            {
                try
                {
                    string mainHardDiskID = SystemInfo.GetMainHardDiskId();
                    string mainBoardId = SystemInfo.GetMainBoardID();
                    string cpuId = SystemInfo.GetCpuId();
                    // Mid1 is the MD5 of CPU, disk and board IDs concatenated in that order,
                    // matching GetTerminalMacInfo. Empty board or CPU IDs become null instead of
                    // empty strings.
                    string Mid1 = MD5Hash.StringToMD5Hash(cpuId + mainHardDiskID + mainBoardId);
                    string Mid2 = string.IsNullOrEmpty(mainBoardId) ? null : mainBoardId;
                    string Mid3 = string.IsNullOrEmpty(cpuId) ? null : cpuId;

                    string mapConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configs/MapConfigs.xml");
                    string mapManagerVersion = XmlConfigParser.GetMapManagerVersion(mapConfigPath);
                    var propertyInfo = new
                    {
                        MapManagerVersion = mapManagerVersion,
                        Machine = Environment.MachineName,
                        Os = Environment.OSVersion.ToString(),
                    };
                    string propertyInfoStr = JsonConvert.SerializeObject(propertyInfo);

                    #region 创建License

                    // Mid4 carries every configured ServerNumber joined by commas, so a null
                    // MultiServiceNumbers list throws here.
                    var model = new
                    {
                        TerminalType = 2,
                        TerminalTime = DateTime.UtcNow,
                        Mid1 = Mid1,
                        Mid1Type = 1,
                        Mid2 = Mid2,
                        Mid2Type = 2,
                        Mid3 = Mid3,
                        Mid3Type = 3,
                        Mid4 = string.Join(",", App.MapServiceInfoConfig.MultiServiceNumbers.Select(x => x.ServerNumber)),
                        Mid4Type = 8,
                        Properties = propertyInfoStr
                    };

                    string json = JsonConvert.SerializeObject(model);

                    Dictionary<string, string> mydic = new Dictionary<string, string>
                    {
                        { "Authorization", "Bearer " + token },
                        { "lic", licenseTerminalInfo.Lic }
                    };
                    var reponse = HttpHelper.HttpPost($"{LicenseServer}api/LicenseTerminal", json, mydic);
                    JObject jsonLog = JObject.Parse(reponse);
                    int code3 = (int)jsonLog["code"];
                    // Code 0 returns the registered license, which replaces the stored license and
                    // enables any local service before the config is saved and the dialog closed.
                    // Any other code shows the server's own message, and the dialog stays open.
                    if (code3 == 0)
                    {
                        var content = jsonLog["content"].ToString();
                        licenseTerminalInfo = JsonConvert.DeserializeObject<LicenseTerminalInfo>(content);
                        App.MapServiceInfoConfig.Licenses = licenseTerminalInfo;
                        if (App.MapServiceInfoConfig.LocalService != null)
                        { App.MapServiceInfoConfig.LocalService.Enable = true;}

                        App.SaveMapServiceInfoConfig(-1);
                        CloseAction.Invoke();
                    }
                    else
                        MyCustomMessageBox(jsonLog["message"].ToString());
                    #endregion
                }
                catch (Exception)
                {
                    MyCustomMessageBox(Localization.GetString("Msg_UnknownError"));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Writes this machine's TerminalMac as UTF-8 JSON encoded in Base64; no other
        /// transformation is applied. Cancelling the save dialog does nothing.
        /// </summary>
        private void ExportMachineCode()
        {
            try
            {
                // 原文件命名规则是｛产品名称｝_本机信息.xml" 现统一为 机器码.mac
                var sfDialog = new SaveFileDialog
                {
                    Filter = Localization.GetString("Dlg_MachineCode_Filter"),
                    FileName = "MachineCode.mac"
                };
                if (sfDialog.ShowDialog() == true)
                {
                    TerminalMac terminalMac = GetTerminalMacInfo();

                    string json = JsonConvert.SerializeObject(terminalMac);
                    string encryptedData = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));

                    File.WriteAllText(sfDialog.FileName, encryptedData);

                    MessageBox.Show(Localization.GetString("Msg_MachineCodeExportSuccess"), Localization.GetString("Win_Tip"), MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Decodes the chosen file in stages: Base64 to UTF-8 text, then
        /// LicenseFileRSAHelper.DecryptString with the embedded key, then Base64 again to UTF-8
        /// JSON, then a LicenseFileResult. A malformed file fails at one of these stages and
        /// reaches ExceptionHelper through the catch.
        /// </summary>
        private void SelectLicenseFile()
        {
            try
            {
                var ofDialog = new OpenFileDialog
                {
                    Filter = Localization.GetString("Dlg_LicenseFile_Filter"),
                    Title = Localization.GetString("Dlg_SelectLicenseFile_Title")
                };
                if (ofDialog.ShowDialog() == true)
                {
                    // 显示选中的文件路径（复用已有文件路径面板）
                    SelectedLicenseFilePath = ofDialog.FileName;

                    // Base64 解码文件内容
                    var fileContent = File.ReadAllText(ofDialog.FileName);

                    // Key text passed to LicenseFileRSAHelper.DecryptString together with the
                    // decoded file text.
                    string publicKeyXml = "AwEAAa7dIEzR7F2njXEQdqPJiANjU74Bv3BonFbuzW+F7PBj3UaBLE4zwMFOIpsoyDF3k6+zH//vcWFCFp8qppvRbowBilgZ1FchT3pMVEyhsh5BAmdTTmi9wWZS996ia3raSbfHkGWtIWuXEi7XaNojITyMPMG//HrqgxMVdb9K+SQN";
                    byte[] decodedBytes = Convert.FromBase64String(fileContent);
                    string authorInfo = Encoding.UTF8.GetString(decodedBytes);
                    string base64Encoded = LicenseFileRSAHelper.DecryptString(authorInfo, publicKeyXml);
                    var bytes = Convert.FromBase64String(base64Encoded);
                    string jsonString = Encoding.UTF8.GetString(bytes);
                    LicenseFileResult fileResult = JsonConvert.DeserializeObject<LicenseFileResult>(jsonString);


                    // 获取本机产品信息
                    TerminalMac terminalMac = GetTerminalMacInfo();

                    // 匹配Lic 与当前机子是否相符
                    licenseTerminalInfo = fileResult.LicenseInfo;
                    // The first terminal whose Mid1 hash equals this machine's is taken, and its
                    // Mid2 board ID must also match; Mid3 and Mid4 are not compared. No match, a
                    // board mismatch or an expired license returns silently, leaving the config
                    // unchanged, although licenseTerminalInfo already holds the file's license.
                    var licenseTerminal = fileResult.LicenseTerminals.FirstOrDefault(x => x.Mid1 == terminalMac.Mid1);
                    if (licenseTerminal != null)
                    {
                        if (licenseTerminal.Mid2 == terminalMac.Mid2)
                        {
                            DateTime date = licenseTerminalInfo.Expiration;
                            // Inclusive, as in the online path: a license that expires today is
                            // accepted.
                            if (DateTime.Now.Date <= date)
                            {
                                //申请云对接服务
                                App.MapServiceInfoConfig.CloudService = new CloudService();
                                //是否存在云对接服务功能
                                bool existAmqCloud = bool.Parse(licenseTerminalInfo.LicenseItemValue.FirstOrDefault(x => x.Code == "AMQ_CLOUD_SERVICE").Value.ToString());
                                //是否属于云对接基础功能
                                bool isDateCloud = bool.Parse(licenseTerminalInfo.LicenseItemValue.FirstOrDefault(x => x.Code == "AMQ_CLOUD_SERVICE").Value.ToString());
                                //获取CloudDueDate
                                DateTime dueDate = AmqCloudDueDateHelper.GetCloudDueDate(licenseTerminalInfo.LicenseItemValue.FirstOrDefault(x => x.Code == "AMQ_CLOUD_DUEDATE").Value.ToString());
                                if (existAmqCloud)
                                {
                                    if (isDateCloud)
                                    {
                                        if (DateTime.Now.Date <= date)
                                        {
                                            App.MapServiceInfoConfig.CloudService.Enable = true;
                                            App.MapServiceInfoConfig.CloudService.FunctionType = new System.Collections.Generic.List<int>();
                                            App.MapServiceInfoConfig.CloudService.FunctionType.Add(1);
                                        }
                                    }
                                    else
                                    {
                                        App.MapServiceInfoConfig.CloudService.Enable = true;
                                        App.MapServiceInfoConfig.CloudService.FunctionType = new System.Collections.Generic.List<int>();
                                        App.MapServiceInfoConfig.CloudService.FunctionType.Add(1);
                                    }
                                }
                                
                                // Unlike the online path, the file's license is stored directly,
                                // and a new MainWindow is opened before the dialog closes.
                                App.MapServiceInfoConfig.Licenses = fileResult.LicenseInfo;
                                if (App.MapServiceInfoConfig.LocalService != null)
                                { App.MapServiceInfoConfig.LocalService.Enable = true;}

                                App.SaveMapServiceInfoConfig(-1);
                                MainWindow window = new MainWindow();
                                window.Show();
                                CloseAction.Invoke();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);

            }
        }

        /// <summary>
        /// Collects the identifiers shared by export and file matching, so the Mid1 and Mid2 values
        /// written by ExportMachineCode are the ones a license file is compared against. ProductKey
        /// comes from the ProductKey app setting. TerminalTime is UtcNow converted to a string in
        /// the current culture's format.
        /// </summary>
        private TerminalMac GetTerminalMacInfo()
        {
            TerminalMac terminalMac = new TerminalMac();

            string mainHardDiskID = SystemInfo.GetMainHardDiskId();
            string mainBoardId = SystemInfo.GetMainBoardID();
            string cpuId = SystemInfo.GetCpuId();
            // The concatenation order must stay the same as in Activate, or the two paths would
            // produce different hashes for one machine.
            string mid1 = MD5Hash.StringToMD5Hash(cpuId + mainHardDiskID + mainBoardId);
            string mid2 = string.IsNullOrEmpty(mainBoardId) ? null : mainBoardId;
            string mid3 = string.IsNullOrEmpty(cpuId) ? null : cpuId;
            //获取MAP 版本，系统，机器名信息
            string mapConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configs/MapConfigs.xml");
            string mapManagerVersion = XmlConfigParser.GetMapManagerVersion(mapConfigPath);
            var propertyInfo = new
            {
                MapManagerVersion = mapManagerVersion,
                Machine = Environment.MachineName,
                Os = Environment.OSVersion.ToString(),
            };
            string propertyInfoStr = JsonConvert.SerializeObject(propertyInfo);
            terminalMac.ProductKey = System.Configuration.ConfigurationManager.AppSettings["ProductKey"];
            terminalMac.Mid1 = mid1;
            terminalMac.Mid1Type = 1;
            terminalMac.Mid2 = mid2;
            terminalMac.Mid2Type = 2;
            terminalMac.Mid3 = mid3;
            terminalMac.Mid3Type = 3;
            terminalMac.Mid4 = string.Join(",", App.MapServiceInfoConfig.MultiServiceNumbers.Select(x => x.ServerNumber));
            terminalMac.Mid4Type = 8;
            terminalMac.Properties = propertyInfoStr;
            terminalMac.TerminalType = 1;
            terminalMac.TerminalTime = DateTime.UtcNow.ToString();

            return terminalMac;
        }
        #endregion

        private void MyCustomMessageBox(string msg)
        {
            CustomMessageBox.Show(msg);
        }
    }
}
