/*
 * Builds the app's main shell: a maximized window with no title bar, whose tab strip gets one tab
 * per module config the current user may open. Each tab's Name is a module ID, and every lookup
 * here relies on that: tab selection, MODULE_NAVIGATION messages and MODULE_BARCODE messages. Each
 * of these finds the tab whose module is the target, or whose module lists the target among its
 * sub-modules, creates the view through ModuleManager if the tab has no content yet, selects the
 * tab and passes the message on. The window registers itself as ModuleManager's main window before
 * building its tabs, and also handles dragging and the min, max and close buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.Wpf.Modules.Users;
using Cal2.Wpf.Modules.Users.Views;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Core;
using System.Windows.Resources;
using Cal2.Wpf.Helpers;
using Cal2.Dongles.Client;
using Cal2.Device;
using Cal2.Device.CommonLabelPrinter;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.Modules;
using System.Management;
using Cal2.Metro;
using Cal2.Metro.Controls;
using Cal2.Device.Base;
using Cal2.Wpf.Modules.Users.ViewModels;
namespace Cal2.Wpf.App
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        #region   - Var -
        /// <summary>
        /// First TabIndex for the generated tabs: each added tab takes the current value and then
        /// increments it, so tabs get 80000, 80001 and so on. The field is never reset, so a second
        /// call to InitializeModuleClass continues the numbering.
        /// </summary>
        private int nTabClassIndex = 80000;

        #endregion


        public static bool IsOnReboot
        {
            set;
            get;
        }


        /// <summary>
        /// Mainform this on reboot.
        /// </summary>
        public static void mainForm_OnReboot()
        {

        }


        /// <summary>
        /// The max button shows the icon for its next action: MaxBrush while the window is normal,
        /// NormalBrush while it is maximized.
        /// </summary>
        private ImageBrush MaxBrush = new ImageBrush(new BitmapImage(new Uri("Pack://application:,,,/skin/Button/MAX.png", UriKind.Absolute)));
        private ImageBrush NormalBrush = new ImageBrush(new BitmapImage(new Uri("Pack://application:,,,/skin/Button/Normal.png", UriKind.Absolute)));


        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        public MainWindow()
        {
            // The cast below relies on the XAML having set a ModuleViewModel as DataContext;
            // otherwise 'as' yields null and Initialize throws.
            InitializeComponent();
            // As ModuleManager does for a module view: the view model takes the app and sets the
            // entries the user's rights allow.
            (DataContext as ModuleViewModel).Initialize(System.Windows.Application.Current as IApp, null);
            // Registers this window with the module manager before InitializeModuleClass builds
            // the tabs.
            ModuleManager.Instance.MainWindow = this;
            InitializeModuleClass();
            
            this.WindowState = WindowState.Maximized;
            this.IsNoTitlebarWindow = true;

            // Exactly one of the two registration texts is made visible, depending on the software
            // version; any exception is ignored so the window still opens.
            try
            {
                //注册資訊
                if (ACalProductInfo.SoftwareVersion == WelteNixwareVersion.ACal_1902S || ACalProductInfo.SoftwareVersion == WelteNixwareVersion.AfterSale)
                {
                    txtRegisterInfo.Visibility = Visibility.Visible;
                }
                else
                {
                    txtRegisterInfoWithHyperlink.Visibility = Visibility.Visible;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 視窗拖曳處理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only two bands start a drag: the top 26 pixels and the bottom 24 pixels. For
            // example, with ActualHeight 1000, a click at y=980 gives a distance of 20 and drags,
            // while a click at y=500 gives 500 and is marked handled. DragMove throws if the left
            // button is no longer pressed, so the catch logs that case.
            try
            {
                Point p = e.GetPosition(this);
                var distanceFromBottom = this.ActualHeight-p.Y;
                

                if ((p.Y <= 26) //最小化POPUP區域內
                    || (distanceFromBottom > 0 && distanceFromBottom <= 24))//AutoTesting區域內
                {
                    DragMove();
                }
                else
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);

            }
        }
        /// <summary>
        /// Handles the Click event of the closeButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        /// 
        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles the Click event of the maxButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void maxButton_Click(object sender, RoutedEventArgs e)
        {
            // After maximizing, the button shows the restore image (NormalBrush); after restoring,
            // it shows the maximize image.
            if (this.WindowState == WindowState.Normal)
            {
                this.WindowState = WindowState.Maximized;

                maxButton.Background = NormalBrush;

            }
            else
            {
                this.WindowState = WindowState.Normal;

                maxButton.Background = MaxBrush;
            }
        }
        /// <summary>
        /// Handles the Click event of the mniButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void mniButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Maps Maximized to MaxBrush and any other state to NormalBrush.
        /// </summary>
        public override void SetUseNoneWindowMaxButtonImage()
        {
            if (this.WindowState == WindowState.Maximized)
            {
                maxButton.Background = MaxBrush;
            }
            else
            {
                maxButton.Background = NormalBrush;
            }
        }

        /// <summary>
        /// Handles the Click event of the menuButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            Menu.IsOpen = true;
        }


        /// <summary>
        /// Tabs the selection changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from selectors nested inside module views. Only a
            // TabControl named "tab" switches modules, but the event is marked handled for any
            // TabControl source.
            if (e.Source is TabControl)
            {
                TabControl tc = e.OriginalSource as TabControl;
                if (tc.Name.Equals("tab") && tc.SelectedItem is TabItem)
                {
                    TabItem ti = tc.SelectedItem as TabItem;
                    // The module ID comes from the tab name and is set before LoadModule, because
                    // LoadModule may replace it with the ID of a sub-module.
                    ModuleManager.Instance.CurrentModuleID = ModuleManager.Instance.GetModuleInfo(ti.Name.ToString()).ModuleID;

                    LoadModule(tc);

                    // This is checked after LoadModule, so it sees the final ID. If a
                    // classification view has a sub-module selected, isHomePage becomes false even
                    // on a tab that was matched by its own ID.
                    if (ModuleManager.Instance.CurrentModuleID == "Module_Class_Home")
                    {
                        GlobalParam.Instance.isHomePage = true;
                    }
                    else
                    {
                        GlobalParam.Instance.isHomePage = false;
                    }
                

                }
                e.Handled = true;
            }
        }


        /// <summary>
        /// Rebuilds the tab strip from the loaded module configs. TestCenter is dropped when
        /// calibration is hidden, using a case-insensitive comparison. Settings loses its
        /// Module_Uncertainty_Configuration sub-module when the new uncertainty system is off,
        /// which changes the loaded ModuleInfo itself. A module the user can't access is dropped,
        /// with two exceptions: SystemProfiles stays when the INI setting is "1", and Uncertainty
        /// always stays.
        /// </summary>
        public void InitializeModuleClass()
        {

            var app = System.Windows.Application.Current as IApp;


            #region - 模組初始化 -
            // Clears old tabs so that rebuilding does not duplicate them.
            tab.Items.Clear();
            List<ModuleInfo> classModules = ModuleManager.Instance.LoadModuleConfigs();

            for (int i = 0; i < classModules.Count; i++)
            {
                if (classModules[i].ModuleID.ToUpper() == "Module_Class_TestCenter".ToUpper() && ACalProductInfo.IsShowCalibrationFunction == false)
                {
                    continue;
                }

                if (classModules[i].ModuleID == "Module_Class_Settings")
                {
                    if (!GlobalParam.Instance.IsEnableNewUncertaintySystem)
                    {
                        //remove menu for classification, class
                        ModuleInfo obj = classModules[i];
                        // Removal only happens when the Settings module has a SubModuleList
                        // containing that entry.
                        ModuleInfo submodel = obj?.SubModuleList?.FirstOrDefault(t => t.ModuleID == "Module_Uncertainty_Configuration");
                        if (submodel != null)
                            classModules[i].SubModuleList.Remove(submodel);
                    }
                }
                //模組權限
                if (!app.CanAccessModule(classModules[i].ModuleID))
                {
                    // Any exception here, such as one from reading the INI file, is logged and the
                    // module is left out.
                    try
                    {
                        if (classModules[i].ModuleID == "Module_Class_SystemProfiles")
                        {
                            var result = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Setting", "IsShowSystemProfile");
                            if (result.Equals("1"))
                            {
                                
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else if(classModules[i].ModuleID == "Module_Class_Uncertainty")
                        {

                        }
                        else
                        {
                            continue;
                        }
                       
                    }
                    catch(Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                        continue;
                    }
                    
                    
                }
                // The tab's Name holds the module ID; NavigateTo, BarCode and tab_SelectionChanged
                // find modules by comparing against it. Each tab is an 80x80 icon.
                TabItem ti = new TabItem();
                ti.TabIndex = nTabClassIndex++;
                ti.Name = classModules[i].ModuleID;
                ti.Header = classModules[i].ModuleName;
                ti.Style = (Style)this.TryFindResource("TabItemStyle");
                ti.Margin = new Thickness(0, 0, 0, 0);
                ti.Width = 80;
                ti.Height = 80;

                // The icon is a Canvas resource keyed by ModuleImageKey and painted through a
                // VisualBrush. If the key isn't found, TryFindResource returns null and the tab
                // gets an empty brush.
                VisualBrush brush = new VisualBrush();
                var canvasBrush = this.TryFindResource(classModules[i].ModuleImageKey) as Canvas;
                brush.Visual = canvasBrush;
                ti.Background = brush;

                tab.Items.Add(ti);
            }

            // With this AddHandler overload, events already marked handled further down the tree
            // don't reach tab_SelectionChanged.
            tab.AddHandler(TabControl.SelectionChangedEvent, new SelectionChangedEventHandler(tab_SelectionChanged));
            #endregion
        }

        /// <summary>
        /// Creates a tab's view on its first selection, with a wait cursor while it is built, and
        /// gives the view model this window unless it already has one. When a tab already holding a
        /// classification view is selected again, CurrentModuleID becomes the ID of the sub-module
        /// that view has selected.
        /// </summary>
        private void LoadModule(TabControl tc)
        {
            TabItem ti = tc.SelectedItem as TabItem;
            if (ti.Content == null)
            {
                Cursor oldCursor = this.Cursor;
                ModuleInfo moduleInfo = ModuleManager.Instance.GetModuleInfo(ti.Name.ToString());
                this.Cursor = Cursors.Wait;
                ModuleViewBase exampleModel = ModuleManager.Instance.CreateModuleView(System.Windows.Application.Current as IApp, moduleInfo);


                // A view model that already has a window keeps it.
                if (exampleModel?.ViewModel != null)
                {
                    if (exampleModel.ViewModel.MyViewWindow == null)
                    {
                        exampleModel.ViewModel.MyViewWindow = this;
                    }
                }


                // If CreateModuleView returns null, Content stays null and the next selection
                // tries to create the view again.
                ti.Content = exampleModel;
                this.Cursor = oldCursor;
            }
            else
            {
                if (ti.Content is UcClassificationModuleView)
                {
                    var view = ti.Content as UcClassificationModuleView;

                    ModuleManager.Instance.CurrentModuleID = view.SelectedModuleInfo.ModuleID;
                }
            }
        }

        #region - Message handler -
        /// <summary>
        /// Navigates to.
        /// </summary>
        /// <param name="navyMsg">The navy MSG.</param>
        [MessageMediatorTarget("MODULE_NAVIGATION")]
        public void NavigateTo(NavigationMessage navyMsg)
        {
            // Walks the top-level tabs in order and stops at the first match. A direct match gets
            // its view created if needed, is selected, and its view model handles the message.
            // Otherwise, a tab whose module lists the target as a sub-module is selected and the
            // message goes to its classification view. Exceptions are logged.
            try
            {
                for (int i = 0; i < tab.Items.Count; i++)
                {
                    TabItem ti = tab.Items[i] as TabItem;
                    if (ti.Name.Equals(navyMsg.TargetModule.ModuleID))
                    {
                        // Content is set before the tab is selected, so the SelectionChanged that
                        // follows finds it non-null and LoadModule does not build a second view.
                        if (ti.Content == null)
                        {
                            ModuleViewBase model = ModuleManager.Instance.CreateModuleView(System.Windows.Application.Current as IApp, navyMsg.TargetModule);
                            ti.Content = model;
                        }

                        tab.SelectedItem = ti;
                        var target = ti.Content as ModuleViewBase;
                        target.ViewModel.HandleMessage(navyMsg);
                        break;
                    }
                    else
                    {
                        //處理進入child module
                        ModuleInfo parentModule = ModuleManager.Instance.GetModuleInfo(ti.Name);
                        if (parentModule != null && parentModule.SubModuleList != null && parentModule.SubModuleList.Count > 0)
                        {
                            // The count is only an existence test for the target among the
                            // sub-modules.
                            int matchModules = parentModule.SubModuleList.Count(t => t.ModuleID.Equals(navyMsg.TargetModule.ModuleID));
                            if (matchModules > 0)
                            {
                                // Selecting the tab goes through tab_SelectionChanged, which can
                                // create the view. If Content is not a UcClassificationModuleView
                                // afterwards, the message isn't forwarded.
                                tab.SelectedIndex = i;

                                UcClassificationModuleView view = ti.Content as UcClassificationModuleView;
                                if (view != null)
                                    view.NavigateTo(navyMsg);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Runs on the window's dispatcher thread because it changes the tab controls, and Invoke
        /// blocks the caller until it finishes. Messages are dropped while an activated view key is
        /// set or when no target is given. Unlike NavigateTo, the loop goes on after a match, so
        /// every matching tab receives the message.
        /// </summary>
        [MessageMediatorTarget("MODULE_BARCODE")]
        public void BarCode(BarCodeMessage barCodeMsg)
        {
            Dispatcher.Invoke(() =>
            {
                if (!string.IsNullOrEmpty(ModuleManager.Instance.CurrentModuleActivatedViewKey))
                    return;
                if (barCodeMsg.TargetModule == null)
                    return;
                for (int i = 0; i < tab.Items.Count; i++)
                {
                    TabItem ti = tab.Items[i] as TabItem;
                    if (ti.Name.Equals(barCodeMsg.TargetModule.ModuleID))
                    {
                        if (ti.Content == null)
                        {
                            ModuleViewBase model = ModuleManager.Instance.CreateModuleView(System.Windows.Application.Current as IApp, barCodeMsg.TargetModule);
                            ti.Content = model;
                        }

                        tab.SelectedItem = ti;
                        var target = ti.Content as ModuleViewBase;
                        target.ViewModel.HandleMessage(barCodeMsg);
                    }
                    else
                    {
                        //處理進入child module
                        ModuleInfo parentModule = ModuleManager.Instance.GetModuleInfo(ti.Name);
                        if (parentModule != null && parentModule.SubModuleList != null && parentModule.SubModuleList.Count > 0)
                        {
                            int matchModules = parentModule.SubModuleList.Count(t => t.ModuleID.Equals(barCodeMsg.TargetModule.ModuleID));
                            if (matchModules > 0)
                            {
                                tab.SelectedIndex = i;

                                UcClassificationModuleView view = ti.Content as UcClassificationModuleView;
                                if (view != null)
                                    view.NavigateTo(barCodeMsg);
                            }                                
                        }
                    }
                }
            });


        }
        #endregion

    }
}
