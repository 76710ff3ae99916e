/*
 * Holds the state for a generic modal dialog: title, icon path, an open flag, countdown text, a
 * content object and three ACalMessageBoxButton slots. Each slot carries its own label,
 * visibility, click result and default flag. Static factories build ready-made instances: info and
 * error dialogs show only slot three as OK, and question dialogs show Yes in slot two and No in
 * slot three, with the default taken from defaultButton. Other overloads accept buttons built by
 * the caller, and content is either a TextBlockViewModel wrapping plain text or any
 * ModalDialogContentViewModelBase subclass. TextBlockView builds a styled TextBlock on the UI
 * thread, bound to ContentViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.ModuleBase.Views
{
    /// <summary>
    /// ModalDialog model binding
    /// </summary>
    public class ModalDialogViewModel : SimpleViewModel
    {
        /// <summary>
        /// Starts as None, and nothing in this class assigns Result any other value.
        /// </summary>
        private MessageBoxResult _Result = MessageBoxResult.None;
        /// <summary>
        /// Copied from the factory's defaultButton, or set to OK by the info and error factories.
        /// </summary>
        private MessageBoxResult _DefaultResult = MessageBoxResult.None;

        #region Properties

        private string _Title;

        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }

        /// <summary>
        /// Typed as object so it can hold a TextBlockViewModel or any other content model a factory
        /// receives.
        /// </summary>
        private object _ContentViewModel;

        public object ContentViewModel
        {
            get { return _ContentViewModel; }
            set { SetPropertyValue(ref _ContentViewModel, value, () => ContentViewModel); }
        }

        private string _ImageUrl;

        public string ImageUrl
        {
            get { return _ImageUrl; }
            set { SetPropertyValue(ref _ImageUrl, value, () => ImageUrl); }
        }

        private bool _IsOpen;

        public bool IsOpen
        {
            // Every factory here sets IsOpen to true, so each returned model starts in the open
            // state.
            get { return _IsOpen; }
            set { SetPropertyValue(ref _IsOpen, value, () => IsOpen); }
        }

        private string _CountdownValue;

        public string CountdownValue
        {
            // No factory here sets the countdown text, so it starts null.
            get { return _CountdownValue; }
            set { SetPropertyValue(ref _CountdownValue, value, () => CountdownValue); }
        }

        /// <summary>
        /// 按钮1
        /// </summary>
        private ACalMessageBoxButton _Button1;

        /// <summary>
        /// 按钮1
        /// </summary>
        public ACalMessageBoxButton Button1
        {
            // Every fixed-button factory collapses slot one; only the overloads that take
            // caller-built buttons can show it.
            get { return _Button1; }
            set { SetPropertyValue(ref _Button1, value, () => Button1); }
        }

        /// <summary>
        /// 按钮2
        /// </summary>
        private ACalMessageBoxButton _Button2;

        /// <summary>
        /// 按钮2
        /// </summary>
        public ACalMessageBoxButton Button2
        {
            get { return _Button2; }
            set { SetPropertyValue(ref _Button2, value, () => Button2); }
        }

        /// <summary>
        /// 按钮3
        /// </summary>
        private ACalMessageBoxButton _Button3;

        /// <summary>
        /// 按钮3
        /// </summary>
        public ACalMessageBoxButton Button3
        {
            get { return _Button3; }
            set { SetPropertyValue(ref _Button3, value, () => Button3); }
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        public MessageBoxResult Result
        {
            get { return _Result; }
            set { SetPropertyValue(ref _Result, value, () => Result); }
        }

        /// <summary>
        /// 默认按钮
        /// </summary>
        public MessageBoxResult DefaultResult
        {
            get { return _DefaultResult; }
            set { SetPropertyValue(ref _DefaultResult, value, () => DefaultResult); }
        }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public ModalDialogViewModel()
        {
        }

        /// <summary>
        /// 返回info dialog
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static ModalDialogViewModel GetInfoDialog(string content)
        {
            // Slots one and two get collapsed instances rather than null; slot three is the single
            // visible OK button and is marked default.
            var tmpViewModel = new ModalDialogViewModel
            {
                Title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                ContentViewModel = new TextBlockViewModel(content),
                IsOpen = true,
                ImageUrl = @"/Cal2;component/Resources/Information.png",
                Button1 = new ACalMessageBoxButton { Visibility = Visibility.Collapsed },
                Button2 = new ACalMessageBoxButton { Visibility = Visibility.Collapsed },
                Button3 = new ACalMessageBoxButton
                {
                    Visibility = Visibility.Visible,
                    Content = LanguageHelper.Instance.GetString("LANG_BUTTON_OK"),
                    ClickResult = MessageBoxResult.OK,
                    IsDefault = true
                },
                DefaultResult = MessageBoxResult.OK
            };

            return tmpViewModel;
        }

        /// <summary>
        /// 返回error dialog
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static ModalDialogViewModel GetErrorDialog(string content)
        {
            // Same layout as the info dialog; only the localized title and the error icon differ.
            var tmpViewModel = new ModalDialogViewModel
            {
                Title = LanguageHelper.Instance.GetString("LANG_MESSAGE_ERROR"),
                ContentViewModel = new TextBlockViewModel(content),
                IsOpen = true,
                ImageUrl = @"/Cal2;component/Resources/Error.png",
                Button1 = new ACalMessageBoxButton { Visibility = Visibility.Collapsed },
                Button2 = new ACalMessageBoxButton { Visibility = Visibility.Collapsed },
                Button3 = new ACalMessageBoxButton
                {
                    Visibility = Visibility.Visible,
                    Content = LanguageHelper.Instance.GetString("LANG_BUTTON_OK"),
                    ClickResult = MessageBoxResult.OK,
                    IsDefault = true
                },
                DefaultResult = MessageBoxResult.OK
            };

            return tmpViewModel;
        }

        /// <summary>
        /// 返回question dialog
        /// </summary>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="defaultButton"></param>
        /// <returns></returns>
        public static ModalDialogViewModel GetQuestionDialog(string title, string content, MessageBoxResult defaultButton)
        {
            // Yes goes in slot two and No in slot three; IsDefault is true on at most one of them.
            // If defaultButton is neither Yes nor No, for example None, neither is marked, while
            // DefaultResult still copies that value.
            var tmpViewModel = new ModalDialogViewModel
            {
                Title = title,
                ContentViewModel = new TextBlockViewModel(content),
                IsOpen = true,
                ImageUrl = @"/Cal2;component/Resources/Query.png",
                Button1 = new ACalMessageBoxButton { Visibility = Visibility.Collapsed },
                Button2 = new ACalMessageBoxButton
                {
                    Visibility = Visibility.Visible,
                    Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"),
                    ClickResult = MessageBoxResult.Yes,
                    IsDefault = (defaultButton == MessageBoxResult.Yes)
                },
                Button3 = new ACalMessageBoxButton
                {
                    Visibility = Visibility.Visible,
                    Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"),
                    ClickResult = MessageBoxResult.No,
                    IsDefault = (defaultButton == MessageBoxResult.No)
                },
                DefaultResult = defaultButton
            };

            return tmpViewModel;
        }

        public static ModalDialogViewModel GetQuestionDialog(string title, string content, ACalMessageBoxButton button1, ACalMessageBoxButton button2, ACalMessageBoxButton button3, MessageBoxResult defaultButton)
        {

            // Buttons are stored as passed, so the caller decides their visibility, labels, click
            // results and IsDefault; DefaultResult is stored separately and is not synced with
            // those flags.
            var tmpViewModel = new ModalDialogViewModel
            {
                Title = title,
                ContentViewModel = new TextBlockViewModel(content),
                IsOpen = true,
                ImageUrl = @"/Cal2;component/Resources/Query.png",
                Button1 = button1,
                Button2 = button2,
                Button3 = button3,
                DefaultResult = defaultButton
            };


            return tmpViewModel;
        }

        /// <summary>
        /// 返回question dialog
        /// </summary>
        /// <param name="title"></param>
        /// <param name="contentViewModel"></param>
        /// <param name="defaultButton"></param>
        /// <returns></returns>
        public static ModalDialogViewModel GetQuestionDialog(string title, ModalDialogContentViewModelBase contentViewModel, MessageBoxResult defaultButton)
        {
            // Same Yes/No layout as the text overload, but shows the given content model in place
            // of a new TextBlockViewModel.
            var tmpViewModel = new ModalDialogViewModel
            {
                Title = title,
                ContentViewModel = contentViewModel,
                IsOpen = true,
                ImageUrl = @"/Cal2;component/Resources/Query.png",
                Button1 = new ACalMessageBoxButton { Visibility = Visibility.Collapsed },
                Button2 = new ACalMessageBoxButton
                {
                    Visibility = Visibility.Visible,
                    Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"),
                    ClickResult = MessageBoxResult.Yes,
                    IsDefault = (defaultButton == MessageBoxResult.Yes)
                },
                Button3 = new ACalMessageBoxButton
                {
                    Visibility = Visibility.Visible,
                    Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"),
                    ClickResult = MessageBoxResult.No,
                    IsDefault = (defaultButton == MessageBoxResult.No)
                },
                DefaultResult = defaultButton
            };

            return tmpViewModel;
        }

        /// <summary>
        /// 返回question dialog
        /// </summary>
        /// <param name="title"></param>
        /// <param name="contentViewModel"></param>
        /// <param name="defaultButton"></param>
        /// <returns></returns>
        public static ModalDialogViewModel GetQuestionDialog(string title, ModalDialogContentViewModelBase contentViewModel, ACalMessageBoxButton button1, ACalMessageBoxButton button2, ACalMessageBoxButton button3, MessageBoxResult defaultButton)
        {
            // Uses caller-built buttons with custom content; the icon is still the query image.
            var tmpViewModel = new ModalDialogViewModel
            {
                Title = title,
                ContentViewModel = contentViewModel,
                IsOpen = true,
                ImageUrl = @"/Cal2;component/Resources/Query.png",
                Button1 = button1,
                Button2 = button2,
                Button3 = button3,
                DefaultResult = defaultButton
            };

            return tmpViewModel;

        }

        public static TextBlock TextBlockView
        {
            get
            {
                // Each get builds a new TextBlock. Dispatcher.Invoke runs the construction
                // synchronously on the application's UI thread, which owns WPF elements, so tbl is
                // assigned before it is returned even when the getter runs on another thread.
                TextBlock tbl = null;
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    tbl = new TextBlock
                    {
                        FontSize = 15,
                        TextAlignment = TextAlignment.Left,
                        TextWrapping = TextWrapping.Wrap,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(5, 30, 5, 5),
                        HorizontalAlignment = HorizontalAlignment.Left
                    };
                    // The binding has no explicit source, so it resolves ContentViewModel against
                    // the DataContext the TextBlock inherits once placed in a view.
                    tbl.SetBinding(TextBlock.TextProperty, new Binding("ContentViewModel"));
                }));
                return tbl;
            }
        }
    }
}
