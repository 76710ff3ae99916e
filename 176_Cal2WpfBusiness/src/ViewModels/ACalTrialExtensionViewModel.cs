/*
 * Runs the trial-extension dialog. The constructor reads hardware details from
 * ACalStandaloneLicenseService, loads or creates a persistent 12-digit apply ID in a cache file,
 * and restores the last customer name. Export packs the customer, product type, apply ID and
 * hardware strings into a TrialExtensionInfo, binary-serializes it and saves it as Base64 text in
 * a user-chosen .ate file. Activate compares the entered authorization code with values CalCode
 * derives from the apply ID for day counts 0–999. On a match it empties the cache file, sets
 * IsTrialChange and Days, and asks the view to close. Subclasses change the cache location through
 * GetApplyCachePath and extend Activate.
 */
using ACalTrialExtensions;
using Cal2.DomainModel;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using MimeZo.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace Cal2.Wpf.Business.ViewModels
{
    public class ACalTrialExtensionViewModel : ViewModel
    {
        private ACalTrialExtensions.TrialExtensionInfo info = new ACalTrialExtensions.TrialExtensionInfo();

        /// <summary>
        /// Remembered customer name. It is written on every CustomerName assignment and read back
        /// once, by LoadCustomerInfo(false) in the constructor.
        /// </summary>
        protected string customerInfoPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\ALTEClient\customer.cfg";
        /// <summary>
        /// Default apply-ID cache file. It is only reached through GetApplyCachePath, so an
        /// override can substitute another file.
        /// </summary>
        protected string rs = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Microsoft\VSCoreAPI\core.dat";
        private ACalStandaloneLicenseService licenseService = new ACalStandaloneLicenseService();


        private string _CustomerName;
        public string CustomerName
        {
            get { return _CustomerName; }
            set
            {
                SetPropertyValue(ref _CustomerName, value);
                // Every assignment persists the name. This includes the one made by
                // LoadCustomerInfo(false), which rewrites the text it just read.
                LoadCustomerInfo(true);
            }
        }


        private string _ApplyID;
        public string ApplyID
        {
            get { return _ApplyID; }
            set { SetPropertyValue(ref _ApplyID, value); }
        }

        private string _MainHarddiskInfo;
        public string MainHarddiskInfo
        {
            get { return _MainHarddiskInfo; }
            set { SetPropertyValue(ref _MainHarddiskInfo, value); }
        }

        private string _CPUInfo;
        public string CPUInfo
        {
            get { return _CPUInfo; }
            set { SetPropertyValue(ref _CPUInfo, value); }
        }


        private string _MainboardInfo;
        public string MainboardInfo
        {
            get { return _MainboardInfo; }
            set { SetPropertyValue(ref _MainboardInfo, value); }
        }

        private string _MacAddressInfo;
        public string MacAddressInfo
        {
            get { return _MacAddressInfo; }
            set { SetPropertyValue(ref _MacAddressInfo, value); }
        }

        private string _AuthorizationCode = string.Empty;
        public string AuthorizationCode
        {
            get { return _AuthorizationCode; }
            set { SetPropertyValue(ref _AuthorizationCode, value); }
        }

        public IDelegateCommand ExportApplyCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ExtensionCommand
        {
            get;
            private set;
        }



        public virtual string Title
        {
            get { return LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_EXTENSION"); }
        }

        public virtual string ApplyText
        {
            get { return LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_EXTENSIONAPPLY"); }
        }

        public virtual string SuccTest
        {
            get { return LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_SUCCESSTOEXTENSION"); }
        }
        public virtual string ErrorTest
        {
            get { return LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_ERRORTOEXTENSION"); }
        }

        public ACalTrialExtensionViewModel()
        {
            ExportApplyCommand = new DelegateCommand<object>(Export);
            ExtensionCommand = new DelegateCommand<object>(Activate);
            // Detection must run before the four hardware properties are copied, because they are
            // read straight from the service afterwards.
            licenseService.DetectHardwareInfo();
            this.CPUInfo = licenseService.CPUInfo;
            this.MainboardInfo = licenseService.MainboardInfo;
            this.MacAddressInfo = licenseService.MacAddressInfo;
            this.MainHarddiskInfo = licenseService.MainHarddiskInfo;
            // This calls the virtual GetApplyCachePath from the base constructor. An override
            // returning its own field still works, because C# runs derived field initializers
            // before the base constructor body.
            ApplyID = GetApplyID();
            LoadCustomerInfo(false);

        }

        /// <summary>
        /// Virtual so a derived dialog can keep an apply ID independent of this one.
        /// </summary>
        public virtual string GetApplyCachePath()
        {
            return rs;
        }

        /// <summary>
        /// 获取申请ID
        /// </summary>
        /// <returns></returns>
        public string GetApplyID()
        {
            // The cached ID is reused only when the file exists and holds text. A missing file, or
            // an empty one left by a successful Activate, leads to a fresh ID that is written
            // back, so one ID survives restarts until an extension succeeds.
            string applyID = "";
            if (File.Exists(GetApplyCachePath()))
            {
                applyID = File.ReadAllText(GetApplyCachePath());
            }

            if (string.IsNullOrEmpty(applyID))
            {
                applyID = GetNewApplyID();
                if (!Directory.Exists(Path.GetDirectoryName(GetApplyCachePath())))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(GetApplyCachePath()));
                }

                File.WriteAllText(GetApplyCachePath(), applyID);
            }

            return applyID;
        }

        public string GetNewApplyID()
        {
            // Each Random is seeded from the current tick count truncated to int. The 100 ms
            // sleeps make the three seeds differ.
            long randomNumber1 = new Random((int)System.DateTime.Now.Ticks).Next(123456789, 987654321);
            System.Threading.Thread.Sleep(100);
            long randomNumber2 = new Random((int)System.DateTime.Now.Ticks).Next(111111111, 999999999);
            System.Threading.Thread.Sleep(100);
            long randomNumber3 = new Random((int)System.DateTime.Now.Ticks).Next(222222222, 888888888);
            // Example: 123456789*1000 + 111111111*100 + 222222222 = 134790122322, the smallest
            // possible result, already 12 digits. Large inputs reach 13 digits, so Substring keeps
            // the first 12, and PadLeft never actually pads.
            long result = randomNumber1 * 1000 + randomNumber2 * 100 + randomNumber3;
            return result.ToString().PadLeft(12, '0').Substring(0, 12);
        }

        /// <summary>
        /// IsTrialChange and Days are results read after the dialog closes. Both stay at their
        /// defaults unless a code matches.
        /// </summary>
        public bool IsTrialChange = false;
        public int Days = 0;
        public virtual void Activate(object obj)
        {
            // Codes shorter than 12 characters, and an apply ID or code that does not parse as a
            // long, are rejected before any search.
            if (AuthorizationCode.Length < 12)
            {
                ACalMessageBox.ShowError(ErrorTest);
                return;
            }
            long ul;
            if (!long.TryParse(ApplyID, out ul))
            {
                ACalMessageBox.ShowError(ErrorTest);
                return;
            }
            long code;
            if (!long.TryParse(AuthorizationCode, out code))
            {
                ACalMessageBox.ShowError(ErrorTest);
                return;
            }
            // A 19-character code selects day-encoding mode. With any other length CalCode ignores
            // i, so every iteration compares against the same value.
            bool isdays = this.AuthorizationCode.Count() == 19;
            // CalCode returns 0 on failure, so 0 is never accepted as a match.
            for (int i = 0; i < 1000; i++)
            {
                long result = CalCode(ul.ToString(), i.ToString(), isdays);
                if (!result.Equals(0) && result == code)
                {
                    // Emptying the cache makes the next GetApplyID create a new ID, so a matched
                    // code stops applying afterwards.
                    File.WriteAllText(GetApplyCachePath(), "");
                    ACalMessageBox.ShowInfo(SuccTest);
                    IsTrialChange = true;
                    // In day mode Days is the loop index that matched. Otherwise it is the
                    // installer's maximum trial days.
                    Days = isdays ? i : Cal2.Wpf.ModuleBase.Installer.ACalInstallerProfile.Current.InstallerParameter.TRIAL_MAX_DAYS;
                    this.RaiseCloseRequest(true);
                    return;
                }
            }
            ACalMessageBox.ShowError(ErrorTest);
        }

        public void Export(object obj)
        {
            // Without a non-blank customer name nothing is exported and no message is shown.
            if (string.IsNullOrWhiteSpace(CustomerName))
            {
                return;
            }

            info.Customer = CustomerName.Trim();
            info.PruductType = PruductType.ACal;
            info.ApplyID = ApplyID;
            info.CPUInfo = CPUInfo;
            info.MacAddressInfo = MacAddressInfo;
            info.MainHarddiskInfo = MainHarddiskInfo;
            info.MainboardInfo = MainboardInfo;
            System.Windows.Forms.SaveFileDialog SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            SaveFileDialog.Filter = "Trial Extension File|*.ate";
            SaveFileDialog.DefaultExt = ".ate";
            // Example: customer "Lab A" gives the suggested name ACalTrial_Lab A.ate.
            SaveFileDialog.FileName = string.Format("ACalTrial_{0}.ate", info.Customer);
            if (SaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                byte[] bytes = info.BinarySerialize();
                // A null serialization result ends Export silently, without writing a file.
                if (bytes == null) return;

                try
                {
                    File.WriteAllText(SaveFileDialog.FileName, Convert.ToBase64String(bytes));
                }
                catch
                {

                }
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
            }
        }

        /// <summary>
        /// 清除试用信息
        /// </summary>
        public void ClearTrialData()
        {
            // Each listed module trial file that exists is deleted. Errors are caught per file, so
            // one failure does not stop the remaining deletions.
            var paths = LicenseModuleHelper.ModuleTrialDataFilePaths;
            foreach (var item in paths)
            {
                try
                {
                    if (File.Exists(item))
                    {
                        File.Delete(item);
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Either way the folder is created first. IsChange true saves CustomerName. False loads
        /// the saved name if the file exists, and that assignment writes the file again through the
        /// setter.
        /// </summary>
        public void LoadCustomerInfo(bool IsChange)
        {

            if (!Directory.Exists(Path.GetDirectoryName(customerInfoPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(customerInfoPath));
            }
            if (IsChange)
            {
                File.WriteAllText(customerInfoPath, CustomerName);
            }
            else
            {
                if (File.Exists(customerInfoPath))
                    CustomerName = File.ReadAllText(customerInfoPath);
            }
        }

        /// <summary>
        /// In day mode the day text is left-padded to three digits, and seven check digits are
        /// appended to the apply ID. Example: "7" becomes "007", nums 0,0,7, which appends 0, 7, 0,
        /// 7, 7, 0, 7, giving applyID+"0707707". The result is parsed and XORed with two fixed
        /// constants. A parse failure or any exception returns 0.
        /// </summary>
        private long CalCode(string applyID, string days, bool isDays)
        {
            try
            {

                if (isDays)
                {
                    while (days.Count() < 3)
                    {
                        days = "0" + days;
                    }
                    List<int> nums = new List<int>();
                    foreach (var item in days)
                    {
                        var num = int.Parse(item.ToString());
                        nums.Add(num);
                    }

                    applyID += nums[0].ToString();
                    applyID += (nums.Sum() % 10).ToString();
                    applyID += nums[1].ToString();
                    applyID += (Math.Abs(-nums[0] - nums[1] - nums[2]) % 10).ToString();
                    applyID += nums[2].ToString();
                    applyID += (Math.Abs(nums[0] * nums[1] * nums[2]) % 10).ToString();
                    applyID += (Math.Abs(nums[0] * nums[1] + nums[2]) % 10).ToString();
                    // A 12-digit ID plus seven digits gives 19 digits. Starting with 8 keeps the
                    // value below long.MaxValue, which begins with 9, so the parse below can
                    // succeed.
                    if (applyID.StartsWith("9"))
                    {
                        applyID = applyID.Remove(0, 1).Insert(0, "8");
                    }
                }
                long ul;
                if (!long.TryParse(applyID, out ul))
                {
                    return 0;
                }
                long code = (ul ^ 56975367) ^ 1234567890;
                return code;
            }
            catch
            {
                return 0;
            }
        }
    }
}
