/*
 * Builds a left-hand tab list of a parent module's sub-modules and loads each sub-module's view
 * only when its tab is first selected or navigated to. The constructor only stores the module
 * info, and InitSubModule must then be called to build the TabControl. The TabControl is named
 * with the parent ModuleID plus "_View", which is how both NavigateTo overloads find it again.
 * Each tab is named with its sub-module's ModuleID, which ModuleManager uses to look up the module
 * info and create the view.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Util;
using Cal2;
using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.ModuleBase
{
    public class UcClassificationModuleView : ModuleViewBase
    {
        private ModuleInfo _ModuleInfo;
        private ModuleInfo _SelectedModuleInfo;

        public ModuleInfo ModuleInfo
        {
            get { return _ModuleInfo; }
        }

        public ModuleInfo SelectedModuleInfo
        { get { return _SelectedModuleInfo; } }

        /// <summary>
        /// Running TabIndex for created tabs, starting at 1300 and never reset, so a second
        /// InitSubModule call continues numbering where the first stopped.
        /// </summary>
        private int tabIndex = 1300;

        /// <summary>
        /// Only stores the module info; no UI exists until InitSubModule runs.
        /// </summary>
        public UcClassificationModuleView(IApp app, ModuleInfo moduleInfo)
        {
            _ModuleInfo = moduleInfo;
        }

        public void InitSubModule()
        {
            // With no module info nothing is built and the control stays empty.
            if (this.ModuleInfo != null)
            {
                // The app comes from Application.Current, which must implement IApp for the access
                // check below.
                IApp app = Application.Current as IApp;
                ModuleInfo parentModule = ModuleInfo;

                TabControl leftTab = new TabControl();
                leftTab.SelectionChanged += new SelectionChangedEventHandler(leftTab_SelectionChanged);
                // NavigateTo searches the logical tree for this exact name, so both must stay in
                // step.
                leftTab.Name = parentModule.ModuleID + "_View";
                leftTab.Style = (Style)TryFindResource("LeftTab");

                Grid gridLeft = new Grid();
                gridLeft.Background = new SolidColorBrush(Colors.White);
                gridLeft.Children.Add(leftTab);

                this.AddChild(gridLeft);

                //init Sub Module
                foreach (ModuleInfo subModule in parentModule.SubModuleList)
                {

                    // These two sub-modules, compared case-insensitively through ToUpper, are
                    // shown only when ACalProductInfo.IsShowCalibrationFunction is true.
                    if (subModule.ModuleID.ToUpper() == "Module_LabProfiles_LabSolutions".ToUpper() ||
                        subModule.ModuleID.ToUpper() == "MODULE_MYUUTTESTQUEUE")
                    {
                        if (!ACalProductInfo.IsShowCalibrationFunction)
                        {
                            continue;
                        }
                    }

                    // A sub-module the app denies is skipped, unless it is listed in
                    // MODULE_CLASS_SYSTEMPROFILES_LIST and the IsShowSystemProfile key in the
                    // Setting section of the settings file reads "1". Any other value skips it,
                    // and so does an exception while reading, which is logged first.
                    if (!app.CanAccessModule(subModule.ModuleID))
                    {
                        try
                        {
                            if (ModuleInventory.MODULE_CLASS_SYSTEMPROFILES_LIST.Contains(subModule.ModuleID))
                            {
                                string value = INIFile.ReadINIValue(
                                   Cal2FileSystem.Instance.MySettingsFile,
                                   "Setting",
                                   "IsShowSystemProfile");

                                //alway not display.
                                if (value != "1")
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                            continue;
                        }

                    }

                    TabItem tab = new TabItem();
                    tab.Name = subModule.ModuleID;
                    tab.Header = subModule.ModuleName;
                    tab.Style = (Style)TryFindResource("listTabItemStyle");
                    // Default size is 200 by 60. A ViewHeight that parses as an integer replaces
                    // the height, so "80" gives 80, while a non-numeric value keeps 60.
                    tab.Width = 200;
                    tab.Height = 60;
                    if (!string.IsNullOrEmpty(subModule.ViewHeight))
                    {
                        int chh;

                        if (int.TryParse(subModule.ViewHeight, out chh))
                        {
                            tab.Height = chh;
                        }
                    }
                    tab.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    tab.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 14, 60, 122));
                    // Post-increment, so the first tab gets 1300 and the next 1301.
                    tab.TabIndex = tabIndex++;

                    // Without an image key the background is a brush over an empty canvas.
                    // Otherwise the canvas resource named by the key is sized to 16 by 16 and
                    // stretched uniformly.
                    if (string.IsNullOrEmpty(subModule.ModuleImageKey))
                    {
                        VisualBrush visb = new VisualBrush();
                        Canvas canvas = new Canvas();
                        visb.Visual = canvas;
                        tab.Background = visb;
                    }
                    else
                    {
                        VisualBrush visb = new VisualBrush();
                        visb.Stretch = Stretch.Uniform;
                        Canvas canvas = TryFindResource(subModule.ModuleImageKey) as Canvas;
                        canvas.Width = 16;
                        canvas.Height = 16;
                        visb.Visual = canvas;

                        tab.Background = visb;
                    }


                    leftTab.Items.Add(tab);
                }
            }
        }


        /// <summary>
        /// Only events whose Source is a TabControl are handled, so selection changes bubbling up
        /// from controls inside a tab's content are ignored.
        /// </summary>
        void leftTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source is TabControl)  //不处理其子控件触发事件
            {
                //左边Tab切换
                TabControl tabMain = e.OriginalSource as TabControl;

                if (tabMain != null)
                {
                    TabItem tab = tabMain.SelectedItem as TabItem;

                    // The tab's Name is a ModuleID, used here to record the selected module and
                    // make it ModuleManager's current one.
                    this._SelectedModuleInfo = ModuleManager.Instance.GetModuleInfo(tab.Name);
                    ModuleManager.Instance.CurrentModuleID = this._SelectedModuleInfo.ModuleID;

                    // A view is created on first selection and kept as the tab's content, so later
                    // selections reuse it.
                    if (tab.Content == null)
                    {
                        ModuleInfo subModuleInfo = ModuleManager.Instance.GetModuleInfo(tab.Name);

                        tab.Content = ModuleManager.Instance.CreateSingleModuleView(Application.Current as IApp, subModuleInfo);
                    }

                }
            }
        }

        /// <summary>
        /// 左边的列表，导航到相关页面
        /// </summary>
        /// <param name="navyMsg"></param>
        public void NavigateTo(NavigationMessage navyMsg)
        {
            // Finds the tab list built by InitSubModule by its name; if it has not been built,
            // nothing happens.
            TabControl tabMain = LogicalTreeHelper.FindLogicalNode(this, _ModuleInfo.ModuleID + "_View") as TabControl;

            if (tabMain == null) return;

            // Every tab whose Name equals the target ModuleID is selected, given a view if it has
            // none yet, and passed the message through its view model's HandleMessage.
            for (int i = 0; i < tabMain.Items.Count; i++)
            {
                TabItem tab = tabMain.Items[i] as TabItem;

                if (tab.Name.Equals(navyMsg.TargetModule.ModuleID))
                {
                    if (tab.Content == null)
                    {
                        tab.Content = ModuleManager.Instance.CreateSingleModuleView(Application.Current as IApp, navyMsg.TargetModule);
                    }
                    // Selecting fires leftTab_SelectionChanged, which updates the selected and
                    // current module. Content is set just above, so the handler does not create a
                    // second view.
                    tabMain.SelectedItem = tab;

                    // The content must derive from ModuleViewBase and have a ModuleViewModel as
                    // DataContext for the message to reach it.
                    ModuleViewBase mb = tab.Content as ModuleViewBase;
                    mb.ViewModel.HandleMessage(navyMsg);

                }
            }
        }

        /// <summary>
        /// Same flow as the NavigationMessage overload, carrying a BarCodeMessage to the target
        /// module's view model.
        /// </summary>
        public void NavigateTo(BarCodeMessage barMsg)
        {
            TabControl tabMain = LogicalTreeHelper.FindLogicalNode(this, _ModuleInfo.ModuleID + "_View") as TabControl;

            if (tabMain == null) return;

            for (int i = 0; i < tabMain.Items.Count; i++)
            {
                TabItem tab = tabMain.Items[i] as TabItem;

                if (tab.Name.Equals(barMsg.TargetModule.ModuleID))
                {
                    if (tab.Content == null)
                    {
                        tab.Content = ModuleManager.Instance.CreateSingleModuleView(Application.Current as IApp, barMsg.TargetModule);
                    }

                    tabMain.SelectedItem = tab;

                    ModuleViewBase mb = tab.Content as ModuleViewBase;
                    mb.ViewModel.HandleMessage(barMsg);
                }
            }
        }


    }


}
