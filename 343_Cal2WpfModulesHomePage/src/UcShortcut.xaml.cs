/*
 * Home-page shortcut control whose public state is held in dependency properties so XAML can bind
 * and style it: text values, a logo key, a visibility flag, a font size, three boolean flags and a
 * command slot. Only Logo has change logic. Each new Logo value rebuilds the opacity mask of the
 * named ico element, either from a resource found by key or as an empty VisualBrush.
 * InitializeComponent in the constructor must run before any Logo change, because the callback
 * writes into ico. A click on a Label sent to editlbl_MouseLeftButtonDown turns EnableShortcut
 * off, and anything bound to that flag sees the change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Cal2.Wpf.Modules.HomePage
{
    /// <summary>
    /// Interaction logic for UcShortcut.xaml
    /// </summary>
    public partial class UcShortcut : UserControl
    {
        #region Dependency property
        /// <summary>
        /// No default is given, so Title reads null until it is set; the same holds for the two
        /// description strings below.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(UcShortcut), new PropertyMetadata());

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty TestSolutionDescProperty =
            DependencyProperty.Register("TestSolutionDesc", typeof(string), typeof(UcShortcut), new PropertyMetadata());

        public string TestSolutionDesc
        {
            get { return (string)GetValue(TestSolutionDescProperty); }
            set { SetValue(TestSolutionDescProperty, value); }
        }

        public static readonly DependencyProperty ConfigurationDescProperty =
            DependencyProperty.Register("ConfigurationDesc", typeof(string), typeof(UcShortcut), new PropertyMetadata());

        public string ConfigurationDesc
        {
            get { return (string)GetValue(ConfigurationDescProperty); }
            set { SetValue(ConfigurationDescProperty, value); }
        }

        /// <summary>
        /// The registered name matches the CLR wrapper name. XAML bindings that use the path
        /// "CanvasImageVisibility" resolve to this field, and the wrapper reads and
        /// writes it directly.
        /// </summary>
        public static readonly DependencyProperty CanvasImageVisibilityProperty =
            DependencyProperty.Register("CanvasImageVisibility", typeof(Visibility), typeof(UcShortcut), new PropertyMetadata(Visibility.Visible));

        public Visibility CanvasImageVisibility
        {
            get { return (Visibility)GetValue(CanvasImageVisibilityProperty); }
            set { SetValue(CanvasImageVisibilityProperty, value); }
        }

        /// <summary>
        /// The default is string.Empty, and WPF runs the callback only when the value actually
        /// changes, so nothing happens to ico until Logo is first given a different value.
        /// </summary>
        public static readonly DependencyProperty LogoProperty =
            DependencyProperty.Register("Logo", typeof(string), typeof(UcShortcut), new PropertyMetadata(string.Empty, (dpo, e) =>
            {
                var tile = dpo as UcShortcut;
                // The callback is static and shared, so it gets the instance back from the sender
                // and ignores anything that is not a UcShortcut.
                if (tile == null)
                    return;
                // A new brush is built on every change; Stretch.Fill scales the resource visual to
                // cover the whole icon area.
                var brush = new VisualBrush { Stretch = Stretch.Fill };

                int logo;
                // A null or numeric value, for example "3", leaves the brush without a Visual; any
                // other string is treated as a resource key.
                if (e.NewValue == null || int.TryParse(e.NewValue.ToString(), out logo))
                {
                    tile.ico.OpacityMask = brush;
                }
                else
                {
                    // TryFindResource searches up from this control through the element tree and
                    // the application resources, and returns null when the key is missing; a
                    // resource that is not a Visual also becomes null through the as cast, giving
                    // the same empty brush as the numeric case.
                    brush.Visual = tile.TryFindResource(e.NewValue) as Visual;
                    tile.ico.OpacityMask = brush;
                }
            }));

        public string Logo
        {
            get { return (string)GetValue(LogoProperty); }
            set { SetValue(LogoProperty, value); }
        }

        public static readonly DependencyProperty SuperscriptFontSizeProperty =
            DependencyProperty.Register("SuperscriptFontSize", typeof(int), typeof(UcShortcut), new PropertyMetadata());

        public int SuperscriptFontSize
        {
            get { return (int)GetValue(SuperscriptFontSizeProperty); }
            set { SetValue(SuperscriptFontSizeProperty, value); }
        }

        #region EnableShortcut
        public bool EnableShortcut
        {
            get { return (bool)GetValue(EnableShortcutProperty); }
            set { SetValue(EnableShortcutProperty, value); }
        }

        public static readonly DependencyProperty EnableShortcutProperty =
            DependencyProperty.Register("EnableShortcut", typeof(bool), typeof(UcShortcut), new PropertyMetadata(false));
        #endregion

        #region ShowTestSolutionDesc
        public bool ShowTestSolutionDesc
        {
            get { return (bool)GetValue(ShowTestSolutionDescProperty); }
            set { SetValue(ShowTestSolutionDescProperty, value); }
        }

        public static readonly DependencyProperty ShowTestSolutionDescProperty =
            DependencyProperty.Register("ShowTestSolutionDesc", typeof(bool), typeof(UcShortcut), new PropertyMetadata(false));
        #endregion

        #region CheckState
        // Using a DependencyProperty as the backing store for CheckState.  This enables animation, styling, binding, etc...
        public bool CheckState
        {
            get { return (bool)GetValue(CheckStateProperty); }
            set { SetValue(CheckStateProperty, value); }
        }

        public static readonly DependencyProperty CheckStateProperty =
            DependencyProperty.Register("CheckState", typeof(bool), typeof(UcShortcut), new PropertyMetadata(false));
        #endregion

        #region ShowDetailCommand
        // Using a DependencyProperty as the backing store for ShowDetailCommand.  This enables animation, styling, binding, etc...
        public Cal2.Windows.Interfaces.IDelegateCommand ShowDetailCommand
        {
            get { return (Cal2.Windows.Interfaces.IDelegateCommand)GetValue(ShowDetailCommandProperty); }
            set
            {
                SetValue(ShowDetailCommandProperty, value);
            }
        }

        /// <summary>
        /// Typed as IDelegateCommand rather than ICommand; the null default means no command until
        /// one is bound or assigned.
        /// </summary>
        public static readonly DependencyProperty ShowDetailCommandProperty =
            DependencyProperty.Register("ShowDetailCommand", typeof(Cal2.Windows.Interfaces.IDelegateCommand), typeof(UcShortcut), new PropertyMetadata(null));
        #endregion

        #endregion

        public UcShortcut()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Acts only when the sender is a Label, leaves the event unhandled, and only ever turns
        /// EnableShortcut off, never on.
        /// </summary>
        private void editlbl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var lbl = sender as Label;
            if (lbl == null) return;

            this.EnableShortcut = false;
        }
    }
}
