/*
 * Unlocks or renews a time-limited sales configuration by checking a code typed by the operator
 * against codes derived from the configuration's Guid, shown as Key. The constructor builds the
 * expiry message, and Copy puts Key on the clipboard. Valid accepts three kinds of code: a DaoQi
 * one-time password moves on to the next payment stage, while a YongJiu password or the
 * MD5_16Encrypt value of Key removes the limit. ValidSuccess then either keeps or deletes the
 * configuration, resets the installer profile when deleting, and closes the dialog. Network
 * installs read and write through DongleServiceHelper, standalone ones through local files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DataAccess;
using Cal2.ServiceRef;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.Business.Helper;

using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business;
using Cal2.DomainModel.TestConfiguration;
using ACalSalesConfiguration.Base;
using System.Xml.Serialization;
using Cal2.Wpf.Helpers;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    using Environment = System.Environment;
    [ExportViewModel("Cal2ModuleSalesLimitedInputValueVM")]
    public class SalesLimitedInputValueViewModel : ViewModel
    {
        private string _Value = "";
        private string _Key = "";
        private string _View;

        public string View
        {
            get { return _View; }
        }

        /// <summary>
        /// 验证码
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set { SetPropertyValue(ref _Value, value, () => Value); }
        }
        /// <summary>
        /// 唯一标识号
        /// </summary>
        public string Key
        {
            get { return _Key; }
            set { SetPropertyValue(ref _Key, value, () => Key); }
        }

        private string _Message = "";
        public string Message
        {
            get { return _Message; }
            set
            {
                SetPropertyValue(ref _Message, value, () => Message);
            }
        }

        private bool _IsShowMessage = false;
        public bool IsShowMessage
        {
            get { return _IsShowMessage; }
            set { SetPropertyValue(ref _IsShowMessage, value, () => IsShowMessage); }
        }

        private DateTime _ExpireDay;

        public DateTime ExpireDay
        {
            get { return _ExpireDay; }
            set { _ExpireDay = value; }
        }

        /// <summary>
        /// Computed once, when the type is first used, from the common application data folder, a
        /// folder named by ACalProductInfo.Company, and ACalServer.
        /// </summary>
        public static readonly string UserConfigFile = AppPathBase + "\\UserConfig.ini";

        public static string AppPathBase
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + ACalProductInfo.Company + @"\ACalServer"; }
        }

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand CopyCommand { get; private set; }

        private WelteNixwareVersion SoftVersion;  //软件类型

        public SalesLimitedInputValueViewModel(ACalSalesConfiguration.Base.SalesConfiguration cnf,DateTime expireDay, WelteNixwareVersion softVersion, bool isShowMessage = false)
        {
            _View = "Cal2UI_Users_SalesLimitedInputValueView";
            // OK is enabled only once some code has been typed.
            this.OKCommand = new DelegateCommand(Valid, () => !string.IsNullOrEmpty(this.Value));
            this.CancelCommand = new DelegateCommand(Cancel);
            this.CopyCommand = new DelegateCommand(Copy);
            IsShowMessage = isShowMessage;
            ExpireDay = expireDay;
            
            Key = cnf.Guid;
            SoftVersion = softVersion;

            //计算信息显示
            if ((ExpireDay - DateTime.Now).Days < 15 && (ExpireDay - DateTime.Now).Ticks > 0)
            {
                // When fewer than 15 whole days remain and the date has not yet passed (for
                // example 10 days), the configured message is always replaced by the localized
                // prompt showing ExpireDay. Otherwise the configured text is kept unless it is
                // empty.
                cnf.MsgWhenExpired = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USER_SALEEXPIREDDATEPROMPT"), ExpireDay) ?? "";
            }
            else if (cnf.MsgWhenExpired == string.Empty)
                cnf.MsgWhenExpired = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USER_SALEEXPIREDDATEPROMPT"), ExpireDay);

            // The configuration object passed in is modified in place, so the caller's copy
            // carries the same message.
            Message = cnf.MsgWhenExpired;
        }

        private void Copy(object obj)
        {
            if (!string.IsNullOrEmpty(Key))
            {
                // Nothing is copied when Key is empty.
                Clipboard.SetDataObject(Key);
            }
        }
        /// <summary>
        /// 有效性判断
        /// </summary>
        void Valid()
        {
            // The code is tested against three candidates in turn, and only the first leads to a
            // payment-stage renewal.
            if (this.Value.Equals(OtpHelper.GetHOTPBySerectKey(Key, SerectKeyType.DaoQi)))
            {
                SalesConfiguration cnf;
                        
                // For the Testing version only an information message is shown; nothing is written
                // and the dialog stays open.
                if (SoftVersion == WelteNixwareVersion.Testing)//演示版：这种版本不要期限
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_OPERATIONOFFLINEVERSION") + "!");
                else
                {
                    // A fresh configuration is the fallback when the server returns no XML.
                    cnf = new SalesConfiguration();
                
                    if (SoftVersion == WelteNixwareVersion.Network)
                    {
                        using (var helper = new DongleServiceHelper(DataAccess.Cal2Context.ServerConfiguration.ServerUri))
                        {
                            // The server copy is fetched by license number and deserialized from
                            // UTF-8 encoded XML.
                            String cfgXml = helper.GetSalesConfiguration(ACalProductInfo.SoftLicense.LicenseNumber).SalesConfiguration;
                            if (cfgXml != null)
                            {
                                cnf = SerializerFactory.XmlDeserialize(cnf.GetType(), Encoding.UTF8.GetBytes(cfgXml)) as SalesConfiguration;
                            }
                        }
                    }
                    else
                    {
                        cnf = SalesConfiguration.ReadFilesFromDefaultPaths();
                    }

                    // When every payment stage has already been used, the limit is removed
                    // entirely, just as with a permanent code.
                    if (cnf.CurrentPaymentIndex >= cnf.PaymentTimes)
                        ValidSuccess(true);
                    else
                    {
                        #region 缴费续期
                        // AddDay takes the month count of the last point whose Sequence equals the
                        // current index, and a month counts as 30 days. For example, with 3 months
                        // (90 days), a StartTime 120 days ago is moved to 90 days ago, so the
                        // elapsed time never exceeds the current stage's length.
                        int AddDay = cnf.PaymentMonthPoints.Where(t => t.Sequence == cnf.CurrentPaymentIndex.ToString()).LastOrDefault().Month;
                        if (DateTime.Now - cnf.StartTime > new TimeSpan(AddDay * 30, 0, 0, 0))
                            cnf.StartTime = DateTime.Now - new TimeSpan(AddDay * 30, 0, 0, 0);
                        AddDay = 0;
                        // Advancing the index makes the next stage current. The Guid is rebuilt
                        // from its first nine characters, the new index and that stage's month
                        // count padded to two digits; index 2 with 6 months appends "2" and "06",
                        // which gives a different Key.
                        cnf.CurrentPaymentIndex++;
                        cnf.Guid = cnf.Guid.Substring(0, 9)
                                    + cnf.CurrentPaymentIndex
                                    + cnf.PaymentMonthPoints.Where(t => t.Sequence == cnf.CurrentPaymentIndex.ToString()).LastOrDefault().Month.ToString().PadLeft(2, '0');

                        #endregion

                        if (SoftVersion == WelteNixwareVersion.Network)
                        {
                            using (var helper = new DongleServiceHelper(DataAccess.Cal2Context.ServerConfiguration.ServerUri))
                            {
                                // The updated configuration is written back to where it was read:
                                // the server for network installs, the default files otherwise.
                                helper.SaveSalesConfiguration(GetXmlSerialize(cnf));
                            }
                        }
                        else
                        {
                            SalesConfiguration.WriteFilesToDefaultPaths(cnf);
                        }
                        // Passing false keeps the configuration files; it only reports success and
                        // closes.
                        ValidSuccess( false);
                    }
                }
            }
            else if (this.Value.Equals(OtpHelper.GetHOTPBySerectKey(Key, SerectKeyType.YongJiu)))
            {
                ValidSuccess(true);
            }
            else if (this.Value.Equals(Helper.MD5_16Encrypt(Key)))
            {
                // Like the YongJiu code, this match removes the limit.
                ValidSuccess(true);
            }
            else
            {
                // A wrong code shows an error and keeps the dialog open for another attempt.
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SALES_OPERATFAIL"));
            }
        }

        private void ValidSuccess(bool isDelete = false)
        {
            try
            {
                if (isDelete)
                {
                    // Removal deletes the sales configuration files first, then zeroes the limit
                    // days, payment count and payment points in the installer profile.
                    SalesConfiguration.DeleteAllDefaultCfgs();
                    ACalInstallerParameter tempprofile = ACalInstallerParameter.ReadInstallerProfile(Cal2FileSystem.Instance.InstallerProfileFile);
                    if (SoftVersion == WelteNixwareVersion.Network)
                    {
                        DongleServiceHelper dongleHelp = new DongleServiceHelper(DataAccess.Cal2Context.ServerConfiguration.ServerUri);
                        // For network installs the locally read profile is replaced by the
                        // server's copy. That copy is updated on the server and then also written
                        // to a local path, and a failure of that local write is only logged.
                        tempprofile = SerializerFactory.XmlDeserialize(tempprofile.GetType(), Encoding.UTF8.GetBytes(dongleHelp.GetInstallerProfile().InstallerProfileFile)) as ACalInstallerParameter;
                        tempprofile.SALES_LIMIT_DAYS = 0;
                        tempprofile.PaymentTimes = 0;
                        tempprofile.PaymentMonthPoints = new List<PaymentMonthPoint>();
                        dongleHelp.SaveInstallerProfile(GetXmlSerialize(tempprofile));
                        try
                        {
                            tempprofile.Write2InstProfile(Helper.GetAppPath((int)WelteNixwareVersion.Network, ACalProductInfo.Company.ToString(), UserConfigFile, false));
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                    else
                    {
                        tempprofile.SALES_LIMIT_DAYS = 0;
                        tempprofile.PaymentTimes = 0;
                        tempprofile.PaymentMonthPoints = new List<PaymentMonthPoint>();
                        try
                        {
                            tempprofile.Write2InstProfile(Cal2FileSystem.Instance.InstallerProfileFile);
                        }
                        catch (Exception ex)
                        {
                            // If the local profile cannot be written, an empty sales backup file
                            // is created when none exists yet, before the error is logged.
                            if (!File.Exists(Cal2FileSystem.Instance.SalesBakFile))
                            {
                                if (!Directory.Exists(Cal2FileSystem.Instance.SalesBakPath))
                                    Directory.CreateDirectory(Cal2FileSystem.Instance.SalesBakPath);
                                File.Create(Cal2FileSystem.Instance.SalesBakFile);
                            }

                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                    // Reloads the current installer profile after it has been rewritten.
                    ACalInstallerProfile.Current.ReLoadInstallerProfile();
                }
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_OPERATIONSUCCESS") + "!");
                this.RaiseCloseRequest(true);
            }
            catch (Exception err)
            {
                // Any failure above, including the server calls, is logged and shown as an error,
                // and the dialog stays open.
                Cal2Logger.Instance.Exception(err);
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SALES_OPERATFAIL"));
            }
        }

        private void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        private static string GetXmlSerialize(object obj)
        {
            using (var ms = new System.IO.MemoryStream())
            {
                XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                xmlSerializer.Serialize(ms, obj);
                // The stream is rewound so that the reader starts at the beginning of the
                // serialized XML rather than at its end.
                ms.Position = 0;
                System.IO.StreamReader reader = new System.IO.StreamReader(ms);
                return reader.ReadToEnd();
            }
        }
    }
}
