/*
 * Adapts the trial-extension dialog to the uncertainty module. It keeps its own apply ID in a
 * separate cache file and shows its own texts. After a successful base Activate it writes the
 * granted day count, as Base64-encoded UTF-8 text, to the uncertainty trial file.
 */
using Cal2.Util;
using Cal2.Windows.Mvvm;
using System;
using System.IO;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;


namespace Cal2.Wpf.Business.ViewModels
{
    public class ACalUncertaintyViewModel : ACalTrialExtensionViewModel
    {
        /// <summary>
        /// Separate cache file, so this module's apply ID and its reset after activation do not
        /// affect the base dialog's ID.
        /// </summary>
        protected string applyCachePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Microsoft\VSCoreAPI\Uncert.dat";
        public override string GetApplyCachePath()
        {
            return applyCachePath;
        }

        public override void Activate(object obj)
        {
            base.Activate(obj);

            // Only a successful base Activate sets IsTrialChange. Every error path returns with it
            // unchanged.
            if (IsTrialChange)
            {
                string dir = Path.GetDirectoryName(Cal2FileSystem.Instance.UncertaintyTrialFile);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // The old file is deleted so the new one holds only the latest value.
                if (File.Exists(Cal2FileSystem.Instance.UncertaintyTrialFile)) File.Delete(Cal2FileSystem.Instance.UncertaintyTrialFile);

                try
                {
                    using (StreamWriter sw = new StreamWriter(Cal2FileSystem.Instance.UncertaintyTrialFile))
                    {
                        // For 19-character codes this is the matched day count, otherwise 0 rather
                        // than the base TRIAL_MAX_DAYS. Example: 30 days is written as "MzA=".
                        var days = this.AuthorizationCode.Count() == 19 ? Days : 0;
                        sw.WriteLine(Convert.ToBase64String(Encoding.UTF8.GetBytes(days.ToString())));
                    }
                }
                catch (Exception ee)
                {
                    // Write failures are logged, not shown to the user.
                    Cal2Logger.Instance.Exception(ee);
                }
            }
        }

        public override string Title
        {
            get { return LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_TRIALNEWUNCERTAINTYSYSTEM"); }
        }

        public override string ApplyText
        {
            get { return LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_TRIEDISTATE"); }
        }


        public override string SuccTest
        {
            get { return LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_TRIALNEWUNCERTAINTYSYSTEMSUCC"); }
        }


    }
}
