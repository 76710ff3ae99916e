/*
 * Shows the application's message dialogs from any thread. Each static helper wraps a call to
 * ACalMessageboxView in Application.Current.Dispatcher.Invoke, which runs the dialog on the UI
 * thread and makes the caller wait until that delegate has finished. The helpers differ only in
 * icon, button set, default result, an optional countdown, and whether title and content are
 * literal text or resource keys resolved through LanguageHelper. Question helpers copy the view's
 * result out of the lambda into a local and return it. ACalMessageBoxButton describes
 * caller-defined buttons for the overloads that build the window themselves.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Views;

namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    /// Stateless facade: every member is static and needs Application.Current to be non-null, since
    /// each one reads its Dispatcher before showing anything.
    /// </summary>
    public class ACalMessageBox
    {
        #region Info

        public static void ShowInfo(string title, string content)
        {
            // Invoke is synchronous, so a worker thread blocks here until the lambda returns. When
            // the caller is already on the UI thread, the lambda runs directly.
            Application.Current.Dispatcher.Invoke(new Action(
                () =>
                {
                    ACalMessageboxView.Show(title, content, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }));


        }

        /// <summary>
        /// Same as ShowInfo(title, content), but the link text is passed through to
        /// ACalMessageboxView.ShowWithLink.
        /// </summary>
        public static void ShowInfoWithLink(string title, string content, string link)
        {
            Application.Current.Dispatcher.Invoke(new Action(
                 () =>
                 {
                     ACalMessageboxView.ShowWithLink(title, content, link, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                 }));


        }

        /// <summary>
        /// The countdown value is handed to the view unchanged. Its handling, including zero or
        /// negative values, is decided by ACalMessageboxView.
        /// </summary>
        public static void ShowInfoWithCountDown(string title, string content, int countDownSecond)
        {
            Application.Current.Dispatcher.Invoke(new Action(
                 () =>
                 {
                     ACalMessageboxView.Show(title, content, MessageBoxButton.OK, MessageBoxImage.Asterisk, countDownSecond);
                 }));
        }

        /// <summary>
        /// Only the content is caller text here. The title comes from the LANG_MESSAGE_INFORMATION
        /// resource in the current language.
        /// </summary>
        public static void ShowInfo(string content)
        {
            Application.Current.Dispatcher.Invoke(new Action(
                () =>
                {
                    ACalMessageboxView.Show(LanguageHelper.Instance.GetString(@"LANG_MESSAGE_INFORMATION"), content,
                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }));


        }



        #endregion

        #region  Warning

        public static void ShowWarning(string title, string content)
        {
            Application.Current.Dispatcher.Invoke(new Action(
                 () =>
                 {
                     ACalMessageboxView.Show(title, content, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                 }));

        }

        /// <summary>
        /// Passes exactly the same arguments as ShowWarning, so the two produce the same OK dialog
        /// with the exclamation icon.
        /// </summary>
        public static void ShowWarningAndError(string title, string content)
        {
            Application.Current.Dispatcher.Invoke(new Action(
                 () =>
                 {
                     ACalMessageboxView.Show(title, content, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                 }));
        }


        public static void ShowWarningAndErrorWithCountDown(string title, string content, int countDownSecond)
        {
            Application.Current.Dispatcher.Invoke(new Action(
                 () =>
                 {
                     ACalMessageboxView.Show(title, content, MessageBoxButton.OK, MessageBoxImage.Exclamation, countDownSecond);
                 }));
        }
        #endregion

        #region   resx info


        /// <summary>
        /// Both arguments are resource keys, not display text. Each is resolved with
        /// LanguageHelper.Instance.GetString inside the UI-thread lambda before the dialog is
        /// shown.
        /// </summary>
        public static void ShowResxInfo(string resxTitle, string resxContent)
        {
            Application.Current.Dispatcher.Invoke(new Action(
                 () =>
                 {
                     ACalMessageboxView.Show(LanguageHelper.Instance.GetString(resxTitle),
                        LanguageHelper.Instance.GetString(resxContent), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                 }));


        }

        #endregion

        #region  question

        /// <summary>
        /// Yes/No question titled with the LANG_COMMON_TIP resource, with Yes passed as the default
        /// result.
        /// </summary>
        public static MessageBoxResult ShowQuestion(string content)
        {
            // The local starts as None and is overwritten inside the lambda. Because Invoke waits
            // for the lambda, the assignment is complete before the return below reads it.
            var result = MessageBoxResult.None;
            Application.Current.Dispatcher.Invoke(new Action(
                 () =>
                 {
                     result = ACalMessageboxView.ShowResult(LanguageHelper.Instance.GetString(@"LANG_COMMON_TIP"),
                       content, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                 }));

            return result;
        }

        public static MessageBoxResult ShowQuestion(string title, string content)
        {
            var result = MessageBoxResult.None;
            Application.Current.Dispatcher.Invoke(new Action(
                () =>
                {
                    result = ACalMessageboxView.ShowResult(title,
                        content, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                }));

            return result;
        }

        /// <summary>
        /// Like ShowQuestion(title, content), but the caller chooses the default result instead of
        /// Yes.
        /// </summary>
        public static MessageBoxResult ShowQuestion(string title, string content, MessageBoxResult defaultResult)
        {
            var result = MessageBoxResult.None;
            Application.Current.Dispatcher.Invoke(new Action(
                () =>
                {
                    result = ACalMessageboxView.ShowResult(title,
                        content, MessageBoxButton.YesNo, MessageBoxImage.Question, defaultResult);
                }));

            return result;
        }

        /// <summary>
        /// Combines a caller-chosen default result with a countdown. Both values are forwarded to
        /// ShowResult, which decides the final result.
        /// </summary>
        public static MessageBoxResult ShowQuestionWithCountDown(string title, string content, MessageBoxResult defaultResult, int countDownSecond)
        {
            var result = MessageBoxResult.None;
            Application.Current.Dispatcher.Invoke(new Action(
                () =>
                {
                    result = ACalMessageboxView.ShowResult(title,
                        content, MessageBoxButton.YesNo, MessageBoxImage.Question, defaultResult, countDownSecond);
                }));

            return result;
        }

        /// <summary>
        /// Resource-key version of the Yes/No question. Title and content are looked up through
        /// LanguageHelper, and Yes is the default result.
        /// </summary>
        public static MessageBoxResult ShowResxQuestion(string resxTitle, string resxContent)
        {
            var result = MessageBoxResult.None;
            Application.Current.Dispatcher.Invoke(new Action(
                () =>
                {
                    result = ACalMessageboxView.ShowResult(LanguageHelper.Instance.GetString(resxTitle),
                        LanguageHelper.Instance.GetString(resxContent), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                }));

            return result;
        }

        /// <summary>
        /// Builds the view from caller-defined buttons instead of a MessageBoxButton set. It shows
        /// the window modally with ShowDialog, which returns only after the dialog is dismissed.
        /// </summary>
        public static MessageBoxResult ShowQuestion(string title, string content, IEnumerable<ACalMessageBoxButton> buttons)
        {
            var result = MessageBoxResult.None;
            Application.Current.Dispatcher.Invoke(new Action(
                () =>
                {
                    var window = new ACalMessageboxView(title, content, MessageBoxImage.Question, buttons);
                    window.ShowDialog();
                    // The result is read from MbResult after Close, so it reflects whatever the
                    // view recorded when it was dismissed.
                    window.Close();
                    result = window.MbResult;
                }));
            return result;
        }


        /// <summary>
        /// Same flow as the buttons overload above, plus a default result and a countdown. A
        /// countdown of 0 is the default when the caller omits it.
        /// </summary>
        public static MessageBoxResult ShowQuestion(string title, string content, IEnumerable<ACalMessageBoxButton> buttons, MessageBoxResult defaultResult, int countdown = 0)
        {
            var result = MessageBoxResult.None;
            Application.Current.Dispatcher.Invoke(new Action(
                () =>
                {
                    var window = new ACalMessageboxView(title, content, MessageBoxImage.Question, buttons,
                        defaultResult, countdown);
                    window.ShowDialog();
                    window.Close();
                    result = window.MbResult;
                }));
            return result;
        }


        /// <summary>
        /// Most general form: the caller picks the icon as well as the buttons. The defaults are
        /// None and 0, which are forwarded as given.
        /// </summary>
        public static MessageBoxResult Show(string title, string content, MessageBoxImage image, IEnumerable<ACalMessageBoxButton> buttons, MessageBoxResult defaultResult = MessageBoxResult.None, int countdown = 0)
        {
            var result = MessageBoxResult.None;
            Application.Current.Dispatcher.Invoke(new Action(
                () =>
                {
                    var window = new ACalMessageboxView(title, content, image, buttons,
                        defaultResult, countdown);
                    window.ShowDialog();
                    window.Close();
                    result = window.MbResult;
                }));
            return result;
        }

        #endregion

        #region  Error

        /// <summary>
        /// Error dialog whose title comes from the LANG_MESSAGE_ERROR resource, shown with the Hand
        /// icon.
        /// </summary>
        public static void ShowError(string content)
        {
            Application.Current.Dispatcher.Invoke(new Action(
                () =>
                {
                    ACalMessageboxView.Show(LanguageHelper.Instance.GetString(@"LANG_MESSAGE_ERROR"), content,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                }));


        }

        public static void ShowError(string title, string content)
        {
            Application.Current.Dispatcher.Invoke(new Action(
                 () =>
                 {
                     ACalMessageboxView.Show(title, content, MessageBoxButton.OK, MessageBoxImage.Hand);
                 }));

        }
        //错误资源
        public static void ShowResxError(string resxContent)
        {
            Application.Current.Dispatcher.Invoke(new Action(
                 () =>
                 {
                     ACalMessageboxView.Show(LanguageHelper.Instance.GetString(@"LANG_MESSAGE_ERROR"),
                        LanguageHelper.Instance.GetString(resxContent), MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                 }));

        }




        /// <summary>
        /// No parameters: the title and the first part of the content are the same resource string.
        /// The content appends a second resource to that string with no separator in between.
        /// </summary>
        public static void ShowDBConnectionError()
        {
            Application.Current.Dispatcher.Invoke(new Action(
                 () =>
                 {
                     ACalMessageboxView.Show(LanguageHelper.Instance.GetString(
                        @"LANG_MODULESETTINGS_QRCODESETTING_DATABASECONNECTIONABNORMAL"),
                        LanguageHelper.Instance.GetString(@"LANG_MODULESETTINGS_QRCODESETTING_DATABASECONNECTIONABNORMAL") +
                            LanguageHelper.Instance.GetString(@"LANG_MODULESETTINGS_QRCODESETTING_CHECKNETWORKORCONTRACTSERVERADMINISTRATOR"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Hand);
                 }));


        }

        /// <summary>
        /// OK/Cancel warning. No default result is passed, so the view's own default applies, and
        /// the returned value comes from ShowResult.
        /// </summary>
        public static MessageBoxResult WarningOkCancel(string title, string content)
        {
            var result = MessageBoxResult.None;
            Application.Current.Dispatcher.Invoke(new Action(
                 () =>
                 {
                     result = ACalMessageboxView.ShowResult(title,
                        content, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
                 }));

            return result;
        }

        #endregion
    }


    /// <summary>
    /// Plain data holder for one caller-defined button, passed in a sequence to the
    /// ACalMessageboxView constructors used by the button-list overloads.
    /// </summary>
    public class ACalMessageBoxButton
    {
        public object Content { get; set; }

        public MessageBoxResult ClickResult { get; set; }

        public Visibility Visibility { get; set; }

        public bool IsDefault { get; set; }
    }


}
