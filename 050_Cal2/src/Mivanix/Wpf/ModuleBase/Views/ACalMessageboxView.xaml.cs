/*
 * Shows a modal message box window with up to three buttons and reports the user's choice as a
 * MessageBoxResult in MbResult. The main constructor picks an icon, labels the buttons through
 * LanguageHelper and marks one as default. The other constructors chain to it, then either replace
 * buttons from ACalMessageBoxButton descriptions or start a background countdown that closes the
 * window with a preset result. The static Show and ShowResult helpers build a window, run
 * ShowDialog and close it; ShowResult also returns MbResult. The btnN_Click handlers turn a click
 * into a result based on the stored button set, and end the dialog through DialogResult.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Metro.Controls;

#endregion

namespace Cal2.Wpf.ModuleBase.Views
{
    public partial class ACalMessageboxView : MetroWindow
    {
        /// <summary>
        /// Button set chosen at construction; the click handlers read it to decide which result
        /// each button stands for.
        /// </summary>
        private MessageBoxButton _button;

        public MessageBoxResult MbResult
        {
            set { _mbResult = value; }
            get { return _mbResult; }
        }

        /// <summary>
        /// Stays None until a click handler, a custom button handler or the countdown writes it, so
        /// a dialog closed any other way reports None.
        /// </summary>
        private MessageBoxResult _mbResult = MessageBoxResult.None;

        public ACalMessageboxView()
        {
            InitializeComponent();
        }

        //Create dialog
        public ACalMessageboxView(
            string title,
            string content,
            MessageBoxButton button,
            MessageBoxImage image,
            MessageBoxResult defaultResult
            )
            : this()
        {
            _button = button;
            txtContent.Text = content;
            Title = title;
            //Image
            if (image == MessageBoxImage.Asterisk)
            {
                // Asterisk, Exclamation, Hand and Question each get their own resource image; any
                // other value, including None, falls through to the last branch.
                img.Source = (new System.Windows.Media.Imaging.BitmapImage(
                    new Uri("/Cal2;component/Resources/Information.png", UriKind.RelativeOrAbsolute)));
            }
            else if (image == MessageBoxImage.Exclamation)
            {
                img.Source = (new System.Windows.Media.Imaging.BitmapImage(
                    new Uri("/Cal2;component/Resources/Warning.png", UriKind.RelativeOrAbsolute)));
                // For warning and error images btn3 is made default here; the YesNoCancel block
                // below clears it before applying the requested default.
                btn3.IsDefault = true;
            }
            else if (image == MessageBoxImage.Hand)
            {
                img.Source = (new System.Windows.Media.Imaging.BitmapImage(
                    new Uri("/Cal2;component/Resources/Error.png", UriKind.RelativeOrAbsolute)));
                btn3.IsDefault = true;
            }
            else if (image == MessageBoxImage.Question)
            {
                img.Source = (new System.Windows.Media.Imaging.BitmapImage(
                    new Uri("/Cal2;component/Resources/Query.png", UriKind.RelativeOrAbsolute)));
            }
            else
            {
                img.Source = (new System.Windows.Media.Imaging.BitmapImage(
                    new Uri("/Cal2;component/Resources/Asterisk.png", UriKind.RelativeOrAbsolute)));
            }

            //Buttons
            if (button == MessageBoxButton.OKCancel)
            {
                // With OKCancel, btn2 acts as Cancel and btn3 is hidden; btn1 is made default
                // whatever defaultResult is.
                btn1.Content = LanguageHelper.Instance.GetString("LANG_BUTTON_OK");
                btn2.Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_CANCEL");
                btn3.Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_CANCEL");
                btn1.Visibility = btn2.Visibility = Visibility.Visible;
                btn3.Visibility = Visibility.Collapsed;
                btn1.IsDefault = true;
            }
            else if (button == MessageBoxButton.YesNo)
            {
                btn1.Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
                btn2.Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
                btn3.Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_CANCEL");
                btn1.Visibility = btn2.Visibility = Visibility.Visible;
                btn3.Visibility = Visibility.Collapsed;
                // With YesNo, any defaultResult other than Yes, including None or Cancel, makes No
                // the default.
                if (defaultResult == MessageBoxResult.Yes)
                    btn1.IsDefault = true;
                else
                    btn2.IsDefault = true;
            }
            else if (button == MessageBoxButton.YesNoCancel)
            {
                btn1.Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
                btn2.Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
                btn3.Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_CANCEL");
                btn1.Visibility = btn2.Visibility = Visibility.Visible;
                btn3.Visibility = Visibility.Visible;
                btn3.IsDefault = false;
                // Example: Yes makes btn1 the default and No makes btn2 the default; anything
                // else, such as None or Cancel, makes Cancel on btn3 the default.
                if(defaultResult == MessageBoxResult.Yes)
                    btn1.IsDefault = true;
                else if(defaultResult == MessageBoxResult.No)
                    btn2.IsDefault = true;
                else
                    btn3.IsDefault = true;
            }
            else if (button == MessageBoxButton.OK)
            {
                // For OK only btn3 shows, labelled OK; btn1 and btn2 still get Yes/No text but
                // stay collapsed.
                btn1.Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
                btn2.Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
                btn3.Content = LanguageHelper.Instance.GetString("LANG_BUTTON_OK");
                btn1.Visibility = btn2.Visibility = Visibility.Collapsed;
                btn3.Visibility = Visibility.Visible;
                btn3.IsDefault = true;
            }
            else
            {
                // Any other MessageBoxButton value is laid out the same way as OK, with only btn3
                // shown.
                btn1.Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
                btn2.Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
                btn3.Content = LanguageHelper.Instance.GetString("LANG_BUTTON_OK");
                btn1.Visibility = btn2.Visibility = Visibility.Collapsed;
                btn3.Visibility = Visibility.Visible;
                btn3.IsDefault = true;
            }

            // Each button flagged as default is focused in turn, so when several carry the flag
            // the later call is the last to run.
            if (btn1.IsDefault)
                btn1.Focus();
            if (btn2.IsDefault)
                btn2.Focus();
            if (btn3.IsDefault)
                btn3.Focus();
        }

        /// <summary>
        /// Builds a YesNoCancel box with Cancel as default, then overwrites btn1 to btn3 in order
        /// from up to three descriptions. Entries past the third are ignored, and buttons with no
        /// matching entry keep their Yes/No/Cancel setup and handlers.
        /// </summary>
        public ACalMessageboxView(
            string title,
            string content,
            MessageBoxImage image,
            IEnumerable<ACalMessageBoxButton> acalMessageBoxButtons
            ): this(title, content, MessageBoxButton.YesNoCancel, image, MessageBoxResult.Cancel)
        {
            if (acalMessageBoxButtons != null && acalMessageBoxButtons.Count() > 0)
            {
                var buttonCount = acalMessageBoxButtons.Count();
                if (buttonCount > 0)
                {
                    // The stock handler is detached so that a replaced button does not also run
                    // btn1_Click and overwrite the result from its description.
                    this.btn1.Click -= this.btn1_Click;
                    ACalMessageBoxButton button = acalMessageBoxButtons.ElementAt(0);
                    SetPropertiesToButton(button, ref this.btn1);
                }
                if (buttonCount > 1)
                {
                    this.btn2.Click -= this.btn2_Click;
                    ACalMessageBoxButton button = acalMessageBoxButtons.ElementAt(1);
                    SetPropertiesToButton(button, ref this.btn2);
                }
                if (buttonCount > 2)
                {
                    this.btn3.Click -= this.btn3_Click;
                    ACalMessageBoxButton button = acalMessageBoxButtons.ElementAt(2);
                    SetPropertiesToButton(button, ref this.btn3);
                }
            }
        }

        /// <summary>
        /// Like the constructor above, except that buttons with no matching description are
        /// collapsed instead of kept. A positive countDownSecond closes the dialog with
        /// defaultResult when it runs out. Here defaultResult does not choose the default button,
        /// which stays Cancel unless a description sets IsDefault.
        /// </summary>
        public ACalMessageboxView(
            string title,
            string content,
            MessageBoxImage image,
            IEnumerable<ACalMessageBoxButton> acalMessageBoxButtons,
            MessageBoxResult defaultResult,
            int countDownSecond): this(title, content, MessageBoxButton.YesNoCancel, image, MessageBoxResult.Cancel)
        {
            if (acalMessageBoxButtons != null && acalMessageBoxButtons.Count() > 0)
            {
                var buttonCount = acalMessageBoxButtons.Count();
                if (buttonCount > 0)
                {
                    this.btn1.Click -= this.btn1_Click;
                    ACalMessageBoxButton button = acalMessageBoxButtons.ElementAt(0);
                    SetPropertiesToButton(button, ref this.btn1);
                }
                if (buttonCount > 1)
                {
                    this.btn2.Click -= this.btn2_Click;
                    ACalMessageBoxButton button = acalMessageBoxButtons.ElementAt(1);
                    SetPropertiesToButton(button, ref this.btn2);
                }
                else
                {
                    this.btn2.Visibility = Visibility.Collapsed;
                }
                if (buttonCount > 2)
                {
                    this.btn3.Click -= this.btn3_Click;
                    ACalMessageBoxButton button = acalMessageBoxButtons.ElementAt(2);
                    SetPropertiesToButton(button, ref this.btn3);
                }
                else
                {
                    this.btn3.Visibility = Visibility.Collapsed;
                }
            }

            if (countDownSecond > 0)
            {
                borderCountDown.Visibility = Visibility.Visible;
                // The countdown runs on its own background thread. Every change to txtCountdown,
                // MbResult or the window goes through Dispatcher.Invoke, because WPF controls may
                // only be changed on the thread that owns them.
                var thread = new System.Threading.Thread(() =>
                {
                    // Example: with 3, the label reads 3, 2, 1 about a second apart, and the
                    // window closes roughly 3.1 seconds after the thread starts.
                    System.Threading.Thread.Sleep(100);
                    while (countDownSecond > 0)
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            txtCountdown.Text = countDownSecond.ToString();
                        }));
                        System.Threading.Thread.Sleep(1000);
                        countDownSecond--;
                    }

                    Dispatcher.Invoke(new Action(() =>
                    {
                        MbResult = defaultResult;
                        this.Close();
                    }));
                });
                thread.IsBackground = true;
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();

            }
        }

        /// <summary>
        /// Standard box plus a countdown: the label is filled at once, then a background thread
        /// ticks it down once per second. At zero it writes defaultResult into MbResult and closes
        /// the window. A countDownSecond of zero or less gives the plain box.
        /// </summary>
        public ACalMessageboxView(
            string title,
            string content,
            MessageBoxButton button,
            MessageBoxImage image,
            MessageBoxResult defaultResult,
            int countDownSecond
            )
            : this(title, content, button, image, defaultResult)
        {
            if (countDownSecond <= 0)
                return;

            borderCountDown.Visibility = Visibility.Visible;
            try
            {
                txtCountdown.Text = countDownSecond.ToString();
                var thread = new System.Threading.Thread(() =>
                    {
                        System.Threading.Thread.Sleep(100);
                        while (countDownSecond > 0)
                        {
                            Dispatcher.Invoke(new Action(() =>
                                                             {
                                                                 txtCountdown.Text = countDownSecond.ToString();
                                                             }));
                            System.Threading.Thread.Sleep(1000);
                            countDownSecond--;
                        }

                        Dispatcher.Invoke(new Action(() =>
                                                         {
                                                             MbResult = defaultResult;
                                                             this.Close();
                                                         }));
                    });
                thread.IsBackground = true;
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();
            }
            catch (System.Exception ex)
            {
                // An exception while starting the thread goes to ExceptionHelper instead of
                // escaping the constructor; exceptions raised inside the thread are not caught
                // here.
                ExceptionHelper.HandleException(ex);
            }
        }

        public static ACalMessageboxView CreateInstance(string title, string content, MessageBoxButton button,
                                                        MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return new ACalMessageboxView(title, content, button, image, defaultResult);
        }

        /// <summary>
        /// btn1 means OK for the OK and OKCancel sets and Yes for every other set; setting
        /// DialogResult ends ShowDialog.
        /// </summary>
        private void btn1_Click(object sender, RoutedEventArgs e)
        {
            if (_button == MessageBoxButton.OK || _button == MessageBoxButton.OKCancel)
            {
                MbResult = MessageBoxResult.OK;
            }
            else if (_button == MessageBoxButton.YesNo || _button == MessageBoxButton.YesNoCancel)
            {
                MbResult = MessageBoxResult.Yes;
            }
            else
            {
                MbResult = MessageBoxResult.Yes;
            }
            this.DialogResult = true;
        }

        /// <summary>
        /// btn2 means No for YesNo and YesNoCancel and Cancel for OKCancel; for any other set,
        /// MbResult keeps whatever value it had before the click.
        /// </summary>
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            if (_button == MessageBoxButton.YesNo || _button == MessageBoxButton.YesNoCancel)
            {
                MbResult = MessageBoxResult.No;
            }
            else if (_button == MessageBoxButton.OKCancel)
            {
                MbResult = MessageBoxResult.Cancel;
            }
            this.DialogResult = true;
        }

        /// <summary>
        /// btn3 means OK only for the OK set; for YesNoCancel and every other set it reports
        /// Cancel.
        /// </summary>
        private void btn3_Click(object sender, RoutedEventArgs e)
        {
            if (_button == MessageBoxButton.OK)
                MbResult = MessageBoxResult.OK;
            else
                MbResult = MessageBoxResult.Cancel;

            this.DialogResult = true;
        }

        /// <summary>
        /// Copies one description onto a button. Content is applied only when it is non-null. A
        /// click handler that sets MbResult from ClickResult and ends the dialog is attached only
        /// when ClickResult is not None. Visibility is copied only when it is not Visible, so a
        /// description can hide a button but cannot reveal a collapsed one. IsDefault is copied
        /// only when true, so false leaves any default flag the button already had.
        /// </summary>
        private void SetPropertiesToButton(ACalMessageBoxButton acalMessageBoxButton, ref System.Windows.Controls.Button button)
        {
            if (acalMessageBoxButton.Content != null)
                button.Content = acalMessageBoxButton.Content;

            if (acalMessageBoxButton.ClickResult != MessageBoxResult.None)
            {
                button.Click += (sender, e) =>
                {
                    this.MbResult = acalMessageBoxButton.ClickResult;
                    DialogResult = true;
                };
            }
            if (acalMessageBoxButton.Visibility != Visibility.Visible)
            {
                button.Visibility = acalMessageBoxButton.Visibility;
            }
            if (acalMessageBoxButton.IsDefault)
                button.IsDefault = acalMessageBoxButton.IsDefault;
        }

        /// <summary>
        /// Shows the box with no preferred default result and discards the outcome; Close runs
        /// after ShowDialog has already returned.
        /// </summary>
        public static void Show(string title, string content, MessageBoxButton button, MessageBoxImage image)
        {
            var newWin = new ACalMessageboxView(title, content, button, image, MessageBoxResult.None);
            newWin.ShowDialog();
            newWin.Close();
        }

        /// <summary>
        /// Replaces the plain text with the content, a line break and a clickable link. new
        /// Uri(link) throws for a string that is not an absolute URI, before the window is shown.
        /// </summary>
        public static void ShowWithLink(string title, string content, string link, MessageBoxButton button, MessageBoxImage image)
        {
            var newWin = new ACalMessageboxView(title, content, button, image, MessageBoxResult.None);
            newWin.txtContent.Text = null;
            newWin.txtContent.Inlines.Add(new Run(content));
            newWin.txtContent.Inlines.Add(new LineBreak());
            var hyperlink = new Hyperlink(new Run(link));
            hyperlink.NavigateUri = new System.Uri(link);
            hyperlink.RequestNavigate += (sender, e) =>
            {
                try
                {
                    // Opens the link through the shell and ignores any failure to start it.
                    // Marking the event handled stops any further navigation by the hyperlink.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                    {
                        FileName = e.Uri.AbsoluteUri,
                        UseShellExecute = true
                    });
                }
                catch (Exception)
                {
                }
                e.Handled = true;
            };
            newWin.txtContent.Inlines.Add(hyperlink);
            newWin.ShowDialog();
            newWin.Close();
        }

        /// <summary>
        /// The countdown variant passes None as defaultResult, so when time runs out MbResult ends
        /// as None. The default button follows the None rules above, for example btn3 for
        /// YesNoCancel.
        /// </summary>
        public static void Show(string title, string content, MessageBoxButton button, MessageBoxImage image, int coundDownSecond)
        {
            var newWin = new ACalMessageboxView(title, content, button, image, MessageBoxResult.None, coundDownSecond);
            newWin.ShowDialog();
            newWin.Close();
        }

        public static MessageBoxResult ShowResult(string title, string content, MessageBoxButton button, MessageBoxImage image)
        {
            return ShowResult(title, content, button, image, MessageBoxResult.None);
        }

        public static MessageBoxResult ShowResult(string title, string content, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            var newWin = new ACalMessageboxView(title, content, button, image, defaultResult);
            // ShowDialog blocks until a click sets DialogResult or the window closes. Its return
            // value is unused; the answer is read from MbResult.
            var dr = newWin.ShowDialog();
            newWin.Close();
            return newWin.MbResult;
        }

        public static MessageBoxResult ShowResult(string title, string content, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult, int countDownSecond)
        {
            // If the countdown expires first, the result is the same defaultResult that chose the
            // default button.
            var newWin = new ACalMessageboxView(title, content, button, image, defaultResult, countDownSecond);
            var dr = newWin.ShowDialog();
            newWin.Close();
            return newWin.MbResult;
        }
    }
}
