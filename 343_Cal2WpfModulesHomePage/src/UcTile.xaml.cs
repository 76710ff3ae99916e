/*
 * Three WPF views for the home page. UcTile and UcTool expose bindable dependency properties, and
 * on every Logo change each one rebuilds the opacity mask of its ico element from a resource key
 * by the same rules as the shortcut control. UcTool also launches a tool when clicked. Its Tag
 * supplies an EmbedToolInfo, which either names an executable or names a view model. The
 * executable is started as a new process, with the language, company and install folder passed
 * through an argument template. The view model is resolved through the service locator and shown
 * with the main window passed alongside it. EditShortcutView is a MetroWindow with an
 * ExportUIVisualizer attribute and a fixed key, and it only loads its XAML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.HomePage
{
    /// <summary>
    /// Interaction logic for UcTile.xaml
    /// </summary>
    public partial class UcTile : UserControl
    {
        #region Dependency property
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(UcTile), new PropertyMetadata());

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty SubTitleProperty =
            DependencyProperty.Register("SubTitle", typeof(string), typeof(UcTile), new PropertyMetadata(null));

        public string SubTitle
        {
            get { return (string)GetValue(SubTitleProperty); }
            set { SetValue(SubTitleProperty, value); }
        }

        public static readonly DependencyProperty  CanvasImageVisibilityProperty =
            DependencyProperty.Register("CanvasImageVisibility", typeof(Visibility), typeof(UcTile), new PropertyMetadata(Visibility.Visible));

        public Visibility CanvasImageVisibility
        {
            get { return (Visibility)GetValue(CanvasImageVisibilityProperty); }
            set { SetValue(CanvasImageVisibilityProperty, value); }
        }

        /// <summary>
        /// Same rule as the shortcut control: null or numeric text gives an empty VisualBrush, and
        /// any other string is looked up as a resource key. A missing resource, or one that is not
        /// a Visual, also leaves the brush empty.
        /// </summary>
        public static readonly DependencyProperty LogoProperty =
            DependencyProperty.Register("Logo", typeof(string), typeof(UcTile), new PropertyMetadata(string.Empty, (dpo, e) =>
            {
                var tile = dpo as UcTile;
                if (tile == null)
                    return;
                var brush = new VisualBrush { Stretch = Stretch.Fill };

                int logo;
                if (e.NewValue == null || int.TryParse(e.NewValue.ToString(), out logo))
                {
                    tile.ico.OpacityMask = brush;
                }
                else
                {
                    brush.Visual = tile.TryFindResource(e.NewValue) as Visual;
                    tile.ico.OpacityMask = brush;
                }
            }));

        public string Logo
        {
            get { return (string)GetValue(LogoProperty); }
            set { SetValue(LogoProperty, value); }
        }

        /// <summary>
        /// LogoImage is a separate ImageSource slot with no callback, so it is independent of the
        /// Logo mask; setting one does not touch the other.
        /// </summary>
        public static readonly DependencyProperty LogoImageProperty =
            DependencyProperty.Register("LogoImage", typeof(ImageSource), typeof(UcTile), new PropertyMetadata(null));

        public ImageSource LogoImage
        {
            get { return (ImageSource)GetValue(LogoImageProperty); }
            set { SetValue(LogoImageProperty, value); }
        }

        public static readonly DependencyProperty SuperscriptCountProperty =
            DependencyProperty.Register("SuperscriptCount", typeof(string), typeof(UcTile), new PropertyMetadata());

        public string SuperscriptCount
        {
            get { return (string)GetValue(SuperscriptCountProperty); }
            set { SetValue(SuperscriptCountProperty, value); }
        }

        /// <summary>
        /// No default is given, so it reads Visibility.Visible, the enum's zero value, until it is
        /// set.
        /// </summary>
        public static readonly DependencyProperty SuperscriptVisibilityProperty =
            DependencyProperty.Register("SuperscriptVisibility", typeof(Visibility), typeof(UcTile), new PropertyMetadata());

        public Visibility SuperscriptVisibility
        {
            get { return (Visibility)GetValue(SuperscriptVisibilityProperty); }
            set { SetValue(SuperscriptVisibilityProperty, value); }
        }

        public static readonly DependencyProperty SuperscriptFontSizeProperty =
            DependencyProperty.Register("SuperscriptFontSize", typeof(int), typeof(UcTile), new PropertyMetadata());

        public int SuperscriptFontSize
        {
            get { return (int)GetValue(SuperscriptFontSizeProperty); }
            set { SetValue(SuperscriptFontSizeProperty, value); }
        }

        /// <summary>
        /// 是否機台Tile
        /// </summary>
        public bool IsCabinetTile
        {
            get { return (bool)GetValue(IsCabinetTileProperty); }
            set { SetValue(IsCabinetTileProperty, value); }
        }

        public static readonly DependencyProperty IsCabinetTileProperty =
            DependencyProperty.Register("IsCabinetTile", typeof(bool), typeof(UcTile), new PropertyMetadata(false));
        #endregion

        public UcTile()
        {
            this.InitializeComponent();
        }
    }

    public partial class UcTool : UserControl
    {
        #region Dependency property
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(UcTool), new PropertyMetadata());

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            // Besides storing the value, the setter copies it into TileTxtBlck. WPF bindings,
            // styles and XAML attributes call SetValue without going through this wrapper, so only
            // assignments to Title made in code update the text block this way.
            set
            {
                SetValue(TitleProperty, value);
                TileTxtBlck.Text = value;
            }
        }

        public static readonly DependencyProperty CanvasImageVisibilityProperty =
            DependencyProperty.Register("CanvasImageVisibility", typeof(Visibility), typeof(UcTool), new PropertyMetadata(Visibility.Visible));

        public Visibility CanvasImageVisibility
        {
            get { return (Visibility)GetValue(CanvasImageVisibilityProperty); }
            set { SetValue(CanvasImageVisibilityProperty, value); }
        }

        public static readonly DependencyProperty LogoProperty =
            DependencyProperty.Register("Logo", typeof(string), typeof(UcTool), new PropertyMetadata(string.Empty, (dpo, e) =>
            {
                var tile = dpo as UcTool;
                if (tile == null)
                    return;
                var brush = new VisualBrush { Stretch = Stretch.Fill };

                int logo;
                if (e.NewValue == null || int.TryParse(e.NewValue.ToString(), out logo))
                {
                    tile.ico.OpacityMask = brush;
                }
                else
                {
                    brush.Visual = tile.TryFindResource(e.NewValue) as Visual;
                    tile.ico.OpacityMask = brush;
                }
            }));

        public string Logo
        {
            get { return (string)GetValue(LogoProperty); }
            set { SetValue(LogoProperty, value); }
        }

        #endregion
        public UcTool()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Writes straight to the image element; it is not tied to any dependency property and does
        /// not involve Logo or the ico mask.
        /// </summary>
        public void SetImage(ImageSource image)
        {
            this.imgLogo.Source = image;
        }

        /// <summary>
        /// Reads the tool description from Tag, which must hold an EmbedToolInfo. An executable
        /// name takes priority over InnerProgramID, and when both are empty the click does nothing.
        /// </summary>
        private void ucTile_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var embedTool = this.Tag as Cal2.Wpf.ModuleBase.EmbedTools.EmbedToolInfo;

            if (!string.IsNullOrEmpty(embedTool.ExeFile)) //本機工具呼叫exe
            {
                // If the file joined from Dir and ExeFile does not exist, the bare ExeFile is
                // passed on unchanged, and Process.Start is left to resolve that name.
                string exeFile = System.IO.Path.Combine(embedTool.Dir, embedTool.ExeFile);
                if (!System.IO.File.Exists(exeFile)) exeFile = embedTool.ExeFile;

                var list = new List<string>();

                string language = "en-US";
                // Only the three listed cultures pass through; any other current culture, such as
                // "ja-JP", falls back to "en-US".
                switch (Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.CurrentCulture)
                {
                    case "en-US":
                        language = "en-US";
                        break;
                    case "zh-CHS":
                        language = "zh-CHS";
                        break;
                    case "zh-CHT":
                        language = "zh-CHT";
                        break;
                    default:
                        language = "en-US";
                        break;
                }
                list.Add("ACAL_TOOL_LANGUAGE=" + language);   //ACAL_TOOL_LANGUAGE=en-US
                list.Add("ACAL_TOOL_COMPANY=" + ACalProductInfo.Company.ToString());
                // BaseDirectory normally ends with a separator, so GetDirectoryName returns the
                // base folder itself: "C:\Tools\" becomes "C:\Tools".
                list.Add("ACAL_TOOL_ACALPATH=" + System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory));
                // Each NAME=value pair is quoted as a whole, so a value containing spaces, such as
                // the install folder, stays one argument.
                for (int i = 0; i < list.Count; i++)
                {
                    list[i] = "\"" + list[i] + "\"";
                }
               

                string environment = string.Join(" ", list.ToArray());

                string arg = "";
                // ExeParameter is a format string whose {0} receives the quoted pairs. A template
                // "-env {0}" gives -env "ACAL_TOOL_LANGUAGE=en-US" "ACAL_TOOL_COMPANY=..."
                // "ACAL_TOOL_ACALPATH=...". An empty template passes no arguments at all.
                if (!string.IsNullOrEmpty(embedTool.ExeParameter))
                    arg = string.Format(embedTool.ExeParameter, environment);

                var info = new System.Diagnostics.ProcessStartInfo("" + exeFile, arg);

                // The runas verb asks Windows to start the program elevated and works only through
                // the shell, hence UseShellExecute = true.
                if(embedTool.Runas)//提權
                {
                    info.Verb = "runas";
                    info.UseShellExecute = true;
                }
              
                // Win32Exception covers a file that cannot be found or an elevation prompt the
                // user declines; both end the click with no message, while other exception types
                // still propagate.
                try
                {
                    System.Diagnostics.Process.Start(info);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                }
            }
            else if (!string.IsNullOrEmpty(embedTool.InnerProgramID)) //內建C#工具,直接開啟WPF Window
            {
                object viewModel = default(object);
                // The locator maps InnerProgramID to a view model; a failed lookup, or an object
                // that is not an EmbedToolViewModel, ends the click without showing anything.
                if (!Cal2.Core.Services.ServiceLocator.Instance.Resolve<Cal2.Windows.Interfaces.IViewModelLocator>().TryLocate(embedTool.InnerProgramID, out viewModel)) return;
                Cal2.Wpf.ModuleBase.EmbedTools.EmbedToolViewModel embedToolViewModel = viewModel as Cal2.Wpf.ModuleBase.EmbedTools.EmbedToolViewModel;
                if (embedToolViewModel == null) return;

                var uiVisualizer = Cal2.Core.Services.ServiceLocator.Instance.Resolve<Cal2.Windows.Interfaces.IUIVisualizer>();
                uiVisualizer.Show(embedToolViewModel.View, embedToolViewModel, Cal2.Wpf.ModuleBase.ModuleManager.Instance.MainWindow, null);
            }
        }
    }
}

namespace Cal2.Wpf.Modules.HomePage.Views
{
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2_Wpf_Modules_HomePageViews_EditShortcutView")]
    public partial class EditShortcutView : Cal2.Metro.Controls.MetroWindow
    {

        public EditShortcutView()
        {
            this.InitializeComponent();
        }

        private void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
        }

    }
}
