/*
 * Gates access to a module by its license state before the module is used, translating a UUT type
 * ID into a license module index and querying LicenseModuleHelper for its permission. Sales demo
 * builds bypass the check entirely. Expired or missing licenses show a message and refuse access.
 * A licence close to expiry shows one reminder per module index, tracked in
 * LicenseModuleHelper.RemindedModules, and still allows access.
 */
using System.Linq;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.ModuleBase
{
    public class LicenseVerifyHelper
    {
        /// <summary>
        /// 校验使用授权
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public static bool VerifyModule(int uutTypeID, WelteNixwareVersion version)
        {
            // The permission lookup is keyed by this derived index, not by the raw uutTypeID, and
            // the same index is recorded in RemindedModules.
            int uutTypeIndex = UUTTypeConstant.GetLicenseUUTTypeIndex(uutTypeID);
            LicenseModulePermission modePermission = LicenseModuleHelper.GetLicenseModulePermission(uutTypeIndex);
            // In a sales demo build every permission value falls through to the final return true.
            if (!ACalProductInfo.IsSalesDemoVersion)
            {
                if (modePermission == LicenseModulePermission.AuthorizationExpired ||
                    modePermission == LicenseModulePermission.NoAuthorization)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString(@"LANG_MESSAGE_INFORMATION"),
                        LicenseModuleHelper.GetModludeExpiredTip(uutTypeIndex, version));
                    // Only this branch denies access. The message is shown first, and because
                    // Dispatcher.Invoke waits, the false result comes back after that call
                    // returns.
                    return false;
                }
                else if (modePermission == LicenseModulePermission.AboutExpired)
                {
                    //提示用户授权即将过期
                    if (
                        !LicenseModuleHelper.RemindedModules.Any(
                            t =>
                                t.Equals(
                                    uutTypeIndex)))
                    {
                        // The index is added before the message is shown, so later calls for the
                        // same index skip the reminder for as long as RemindedModules keeps it.
                        LicenseModuleHelper.RemindedModules.Add(uutTypeIndex);
                        //提示用户授权即将过期
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString(@"LANG_MESSAGE_INFORMATION"),
                            LicenseModuleHelper.GetModludeExpiredTip(uutTypeIndex, version));
                        return true;
                    }
                }
            }
            // Reached for any other permission value, and also for an about-to-expire module that
            // was already reminded.
            return true;
        }
    }
}
