/*
 * Bundles what is needed to show a message dialog: title, text, button style, settings and the
 * callback to run, plus fields for the result. The two factory methods fill a Yes/No or an OK
 * variant with localized button labels.
 */
using Cal2.Metro.Controls.Dialogs;
using Cal2.Wpf.ModuleBase.Localization;
using System.Text;

namespace Cal2.Wpf.ModuleBase
{
    public class MetroDialogInfo
    {
        /// <summary>
        /// Neither factory sets HasResult or Result, so they start as false and as the enum's
        /// default value.
        /// </summary>
        public bool HasResult { get; set; }
        public MessageDialogResult Result { get; set; }
        public MessageDialogStyle DialogStyle { get; set; }
        public string Title { get; set; }
        public string Info { get; set; }
        public MetroDialogSettings DialogSettings { get; set; }
        public MetroDialogAsyncCallbackDelegate DialogCallBack { get; set; }

        /// <summary>
        /// The callback is stored exactly as passed in; no null check is made.
        /// </summary>
        public static MetroDialogInfo GetYesNoMetroDialogInfo(string title, string info, MetroDialogAsyncCallbackDelegate callback)
        {
            MetroDialogInfo dlgInfo = new MetroDialogInfo();
            dlgInfo.Title = title;
            dlgInfo.Info = info;
            dlgInfo.DialogStyle = MessageDialogStyle.AffirmativeAndNegative;
            dlgInfo.DialogCallBack = callback;
            // Button texts are looked up when the info is built, so a language change afterwards
            // does not reach an instance that already exists.
            dlgInfo.DialogSettings = new MetroDialogSettings()
            {
                ColorScheme = MetroDialogColorScheme.Accented,
                AffirmativeButtonText = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"),
                NegativeButtonText = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"),
                AnimateShow = true,
                AnimateHide = false,
            };
            return dlgInfo;
        }

        public static MetroDialogInfo GetOKMetroDialogInfo(string title, string info, MetroDialogAsyncCallbackDelegate callback)
        {
            MetroDialogInfo dlgInfo = new MetroDialogInfo();
            dlgInfo.Title = title;
            dlgInfo.Info = info;
            dlgInfo.DialogStyle = MessageDialogStyle.Affirmative;
            dlgInfo.DialogCallBack = callback;
            // Only the affirmative text is set, which fits the single-button Affirmative style
            // chosen above.
            dlgInfo.DialogSettings = new MetroDialogSettings()
            {
                ColorScheme = MetroDialogColorScheme.Accented,
                AffirmativeButtonText = LanguageHelper.Instance.GetString("LANG_BUTTON_OK"),
                AnimateShow = true,
                AnimateHide = false,
            };
            return dlgInfo;
        }
    }
}
