/*
 * Drives a custom message box that mirrors the WPF MessageBox API. A static Show or ShowResult
 * call builds this view model from a title, text, MessageBoxButton and MessageBoxImage, then asks
 * the IUIVisualizer service to show the dialog registered under "ACalMessageboxViewKey". The
 * constructor turns the image into a resource path for ImageKey. It also turns the button set into
 * localized labels, visibility flags and default-button flags for three button slots. Each slot's
 * command maps its click to a MessageBoxResult using the stored button set, writes it to MbResult
 * and raises a close request, and ShowResult reads MbResult once ShowDialog returns.
 */
namespace Cal2.Wpf.ModuleBase.ViewModels
{
    using System.Windows;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.Core.Services;
    using Cal2.Wpf.ModuleBase.Localization;

    public class ACalMessageboxViewModel : ViewModel
    {
        /// <summary>
        /// Button set passed to the constructor; the three click handlers read it to decide which
        /// MessageBoxResult their slot stands for.
        /// </summary>
        private MessageBoxButton _button;
        /// <summary>
        /// Stays None unless a click handler assigns a result, so ShowResult reports None when no
        /// handler ran.
        /// </summary>
        private MessageBoxResult _mbResult = MessageBoxResult.None;

        #region  properities

        /// <summary>
        /// 按钮一
        /// </summary>
        public IDelegateCommand ButtonOneCommand { get; private set; }

        /// <summary>
        /// 按钮二
        /// </summary>
        public IDelegateCommand ButtonTwoCommand { get; private set; }

        /// <summary>
        /// Third slot, shown alone for OK and for any unlisted button set, or as Cancel beside Yes
        /// and No for YesNoCancel.
        /// </summary>
        public IDelegateCommand ButtonThreeCommand { get; private set; }

        private string _Content;
        public string Content
        {
            get { return _Content; }
            set { SetPropertyValue(ref _Content, value, "Content"); }
        }

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        private object _ImageKey;
        public object ImageKey
        {
            get { return _ImageKey; }
            set { SetPropertyValue(ref _ImageKey, value, "ImageKey"); }
        }

        private string _buttonTextone;
        public string ButtonTextOne
        {
            get { return _buttonTextone; }
            set { SetPropertyValue(ref _buttonTextone, value, "ButtonTextOne"); }
        }

        private string _buttonTexttwo;
        public string ButtonTextTwo
        {
            get { return _buttonTexttwo; }
            set { SetPropertyValue(ref _buttonTexttwo, value, "ButtonTextTwo"); }
        }

        private string _buttonTextthree;
        public string ButtonTextThree
        {
            get { return _buttonTextthree; }
            set { SetPropertyValue(ref _buttonTextthree, value, "ButtonTextThree"); }
        }

        /// <summary>
        /// Shows or hides slots one and two together; it is false for OK and for any unlisted
        /// button set, where only slot three appears.
        /// </summary>
        private bool _buttonVisiable;
        public bool ButtonVisiable
        {
            get { return _buttonVisiable; }
            set { SetPropertyValue(ref _buttonVisiable, value, "ButtonVisiable"); }
        }

        /// <summary>
        /// Controls slot three on its own, because OKCancel and YesNo use only slots one and two.
        /// </summary>
        private bool _buttonThreeVisiable;
        public bool ButtonThreeVisiable
        {
            get { return _buttonThreeVisiable; }
            set { SetPropertyValue(ref _buttonThreeVisiable, value, "ButtonThreeVisiable"); }
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        public MessageBoxResult MbResult
        {
            get
            {
                return _mbResult;
            }
            // Plain assignment with no change notification, so bindings to MbResult are not
            // refreshed; ShowResult reads the value after the dialog has closed.
            set
            {
                _mbResult = value;
            }
        }

        /// <summary>
        /// Set by the constructor from the button set and defaultResult; for example, YesNo with
        /// defaultResult Yes sets this flag, and any other defaultResult sets IsDefaultButtonTwo
        /// instead.
        /// </summary>
        private bool _IsDefaultButtonOne;
        public bool IsDefaultButtonOne
        {
            get { return _IsDefaultButtonOne; }
            set { SetPropertyValue(ref _IsDefaultButtonOne, value, "IsDefaultButtonOne"); }
        }

        private bool _IsDefaultButtonTwo;
        public bool IsDefaultButtonTwo
        {
            get { return _IsDefaultButtonTwo; }
            set { SetPropertyValue(ref _IsDefaultButtonTwo, value, "IsDefaultButtonTwo"); }
        }

        private bool _IsDefaultButtonThree;
        public bool IsDefaultButtonThree
        {
            get { return _IsDefaultButtonThree; }
            set { SetPropertyValue(ref _IsDefaultButtonThree, value, "IsDefaultButtonThree"); }
        }
        #endregion

        #region Ctor

        public ACalMessageboxViewModel(string title, string content, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            // Commands are created before any property is set, so every slot has a command
            // whichever branches run below.
            ButtonOneCommand = new DelegateCommand(ButtonOne);
            ButtonTwoCommand = new DelegateCommand(ButtonTwo);
            ButtonThreeCommand = new DelegateCommand(ButtonThree);
            _button = button;
            Content = content;
            Title = title;
            // Asterisk shares its enum value with Information, Exclamation with Warning, and Hand
            // with Error and Stop, so each pair maps to the same icon; None and any other value
            // fall back to the asterisk image.
            if (image == MessageBoxImage.Asterisk)
            {
                ImageKey = @"/Cal2;component/Resources/Information.png";
            }
            else if (image == MessageBoxImage.Exclamation)
            {
                ImageKey = @"/Cal2;component/Resources/Warning.png";
                // Warning and error dialogs mark slot three as default here, and the button-set
                // branch below may also set a default flag on another slot.
                IsDefaultButtonThree = true;
            }
            else if (image == MessageBoxImage.Hand)
            {
                ImageKey = @"/Cal2;component/Resources/Error.png";
                IsDefaultButtonThree = true;
            }
            else if (image == MessageBoxImage.Question)
            {
                ImageKey = @"/Cal2;component/Resources/Query.png";
            }
            else
            {
                ImageKey = @"/Cal2;component/Resources/Asterisk.png";
            }

            // Each branch fills all three labels, including slots it hides, so every bound label
            // gets a localized string.
            if (button == MessageBoxButton.OKCancel)
            {
                ButtonTextOne = LanguageHelper.Instance.GetString("LANG_BUTTON_OK");
                ButtonTextTwo = LanguageHelper.Instance.GetString("LANG_UICOMMAND_CANCEL");
                // The Third button should be invisible
                ButtonTextThree = LanguageHelper.Instance.GetString("LANG_UICOMMAND_CANCEL");
                ButtonVisiable = true;
                ButtonThreeVisiable = false;
                // OKCancel ignores defaultResult; OK is always the default button.
                IsDefaultButtonOne = true;
            }
            else if (button == MessageBoxButton.YesNo)
            {
                ButtonTextOne = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
                ButtonTextTwo = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
                // The Third button should be invisible
                ButtonTextThree = LanguageHelper.Instance.GetString("LANG_UICOMMAND_CANCEL");
                ButtonVisiable = true;
                ButtonThreeVisiable = false;
                // Any defaultResult other than Yes makes No the default, including the None passed
                // by Show and by the four-argument ShowResult.
                if (defaultResult == MessageBoxResult.Yes)
                {
                    IsDefaultButtonOne = true;
                }
                else
                {
                    IsDefaultButtonTwo = true;
                }
            }
            else if (button == MessageBoxButton.YesNoCancel)
            {
                ButtonTextOne = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
                ButtonTextTwo = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
                ButtonTextThree = LanguageHelper.Instance.GetString("LANG_UICOMMAND_CANCEL");
                ButtonVisiable = true;
                ButtonThreeVisiable = true;
                if (defaultResult == MessageBoxResult.Yes)
                {
                    IsDefaultButtonOne = true;
                }
                else
                {
                    IsDefaultButtonTwo = true;
                }
            }
            else if (button == MessageBoxButton.OK)
            {
                // Slot three carries OK alone; slots one and two keep Yes and No labels but stay
                // hidden because ButtonVisiable is false.
                ButtonTextOne = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
                ButtonTextTwo = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
                ButtonTextThree = LanguageHelper.Instance.GetString("LANG_BUTTON_OK");
                ButtonVisiable = false;
                ButtonThreeVisiable = true;
                IsDefaultButtonThree = true;
            }
            else
            {
                // Any button set not matched above gets the same single-OK layout as OK.
                ButtonTextOne = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
                ButtonTextTwo = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
                ButtonTextThree = LanguageHelper.Instance.GetString("LANG_BUTTON_OK");
                ButtonVisiable = false;
                ButtonThreeVisiable = true;
                IsDefaultButtonThree = true;
            }
        }

        #endregion

        #region Methods

        #region 绑定事件处理函数停止扫描

        /// <summary>
        /// Slot one means OK for OK and OKCancel and Yes for every other set; passing true to
        /// RaiseCloseRequest asks the view to close once the result is stored.
        /// </summary>
        public void ButtonOne()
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
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Slot two means No for the Yes/No sets and Cancel for OKCancel; for any other set
        /// MbResult is left as it was before the close request.
        /// </summary>
        private void ButtonTwo()
        {
            if (_button == MessageBoxButton.YesNo || _button == MessageBoxButton.YesNoCancel)
            {
                MbResult = MessageBoxResult.No;
            }
            else if (_button == MessageBoxButton.OKCancel)
            {
                MbResult = MessageBoxResult.Cancel;
            }
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Slot three means OK only when the set is OK; for YesNoCancel and every other set it
        /// returns Cancel.
        /// </summary>
        private void ButtonThree()
        {
            if (_button == MessageBoxButton.OK)
                MbResult = MessageBoxResult.OK;
            else
                MbResult = MessageBoxResult.Cancel;
            RaiseCloseRequest(true);
        }
        #endregion


        #region 公共方法

        /// <summary>
        /// 用户弹出对话框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">显示文本</param>
        /// <param name="button">按钮枚举</param>
        /// <param name="image">图标</param>
        public static void Show(string title, string content, MessageBoxButton button, MessageBoxImage image)
        {
            // Passes None as defaultResult, so Yes/No sets default to No; nothing is returned, so
            // callers that need the clicked button use ShowResult.
            var tmpModel = new ACalMessageboxViewModel(title, content, button, image, MessageBoxResult.None);
            bool? isSuccess = ServiceLocator.Instance.Resolve<IUIVisualizer>().ShowDialog("ACalMessageboxViewKey", tmpModel);
        }

        /// <summary>
        /// 用户弹出对话框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">显示文本</param>
        /// <param name="button">按钮枚举</param>
        /// <param name="image">图标</param>
        /// <returns>返回MessageBoxResult</returns>
        public static MessageBoxResult ShowResult(string title, string content, MessageBoxButton button, MessageBoxImage image)
        {
            // Delegates with None as defaultResult, which makes No the default for the Yes/No
            // button sets.
            return ShowResult(title, content, button, image, MessageBoxResult.None);
        }

        /// <summary>
        /// 用户弹出对话框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">显示文本</param>
        /// <param name="button">按钮枚举</param>
        /// <param name="image">图标</param>
        /// <returns>返回MessageBoxResult</returns>
        public static MessageBoxResult ShowResult(string title, string content, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            var tmpModel = new ACalMessageboxViewModel(title, content, button, image, defaultResult);
            bool? isSuccess = ServiceLocator.Instance.Resolve<IUIVisualizer>().ShowDialog("ACalMessageboxViewKey", tmpModel);
            // MbResult is read after ShowDialog returns, so it holds whatever the clicked handler
            // stored, or None if no handler ran.
            return tmpModel.MbResult;
        }
        #endregion

        #endregion
    }
}
