/*
 * Opens help documents with Process.Start. OpenCustomTemplateHelpFile builds a map from help-file
 * path to localized caption. With one entry it starts that file only if it exists, and does
 * nothing otherwise. With several entries it would pass the map to an OpenFileHelperView shown as
 * a dialog. OpenSignatureHelpFile starts the configured signature help file, or the default one
 * when the configured file is missing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using Cal2.Wpf.Business.Views;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using System.IO;

namespace Cal2.Wpf.Business.Helper
{
    public class OpenCustomTemplateHelpFileHelper
    {
        public static void OpenCustomTemplateHelpFile()
        {
            Dictionary<string, string> files = new Dictionary<string, string>()
            {
                {Cal2FileSystem.Instance.CustomTemplateHelpFile_Replace,LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_STEPTWOMODIFYTEMPLATE_REPLACE")},
            };
            // The initializer adds exactly one entry, so this branch is the one that runs.
            if (files.Count == 1)
            {
                if(File.Exists(files.First().Key))
                    Process.Start(files.First().Key);
            }
            else
            {
                OpenFileHelperView view = new OpenFileHelperView(files);
                view.ShowDialog();
            }
        }

        public static void OpenSignatureHelpFile()
        {
            // Only the configured path is checked for existence; the default path is started
            // without a check.
            if(System.IO.File.Exists(Cal2FileSystem.Instance.SignatureHelperFile))
                Process.Start(Cal2FileSystem.Instance.SignatureHelperFile);
            else
                Process.Start(Cal2FileSystem.Instance.DefaultSignatureHelperFile);
        }
    }
}
