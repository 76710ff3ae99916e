#pragma warning disable 1591

namespace Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Views {
    using Cal2.Metro.Controls;
    using Cal2.Wpf.ModuleBase.Controls;
    using Cal2.Wpf.Modules.DataCenter.ViewModels;
    using Cal2.Wpf.Modules.DataCenter.Views;
    using Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.ViewModels;
    using Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Views;
    using Cal2.Wpf.Modules.TestProgramBase;
    using Cal2.Wpf.Modules.UUT.ViewModels;
    using Cal2.Wpf.Modules.UUT.Views;
    using Cal2.Windows.UI;
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// GeneralTestProgramStationView
    /// </summary>
    [global::Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureTestProgram_LocomotivePressureGaugeTestProgramStationView")] // type metadata for composition
    [global::System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)] // configure as per Export attribute
    public class GeneralTestProgramStationView : Cal2.Metro.Controls.MetroWindow, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        #pragma warning disable 1591
    
        #line 124 "..\..\..\Views\GeneralTestProgramStationView.xaml"
        internal Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Views.GeneralTestProgramStationView wndTestProgramStation;
        
        #line default
        #line hidden
        
        
        #line 127 "..\..\..\Views\GeneralTestProgramStationView.xaml"
        internal Cal2.Wpf.Modules.TestProgramBase.UcTestProgramStationToolbar toolbar;
        
        #line default
        #line hidden
        
        
        #line 130 "..\..\..\Views\GeneralTestProgramStationView.xaml"
        internal System.Windows.Controls.ScrollViewer stationScrollViewer;
        
        #line default
        #line hidden
        
        
        #line 174 "..\..\..\Views\GeneralTestProgramStationView.xaml"
        internal System.Windows.Controls.CheckBox IsShowAltitudeCorrectioncbx;
        
        #line default
        #line hidden
        
        
        #line 175 "..\..\..\Views\GeneralTestProgramStationView.xaml"
        internal System.Windows.Controls.CheckBox chkTappingVisibility;
        
        #line default
        #line hidden
        
        
        #line 183 "..\..\..\Views\GeneralTestProgramStationView.xaml"
        internal System.Windows.Controls.CheckBox chkIsShowTARVisibility;
        
        #line default
        #line hidden
        
        
        #line 371 "..\..\..\Views\GeneralTestProgramStationView.xaml"
        internal Cal2.Metro.Controls.Flyout DataInputFlyout;
        
        #line default
        #line hidden
        
        
        #line 378 "..\..\..\Views\GeneralTestProgramStationView.xaml"
        internal System.Windows.Controls.Button btnConfirmDataInput;
        
        #line default
        #line hidden
        
        
        #line 385 "..\..\..\Views\GeneralTestProgramStationView.xaml"
        internal System.Windows.Controls.TextBox txtDataInputPanelFocus;
        
        #line default
        #line hidden
        
        
        #line 408 "..\..\..\Views\GeneralTestProgramStationView.xaml"
        internal Cal2.Metro.Controls.NumericUpDown nudRefValue;
        
        #line default
        #line hidden
        
        
        #line 444 "..\..\..\Views\GeneralTestProgramStationView.xaml"
        internal System.Windows.Controls.ListBox lboxUUTDataPanel;
        
        #line default
        #line hidden
        
        
        #line 473 "..\..\..\Views\GeneralTestProgramStationView.xaml"
        internal Cal2.Wpf.Modules.TestProgramBase.DialControl dialTool;
        
        #line default
        #line hidden
        
        #pragma warning restore 1591

        private bool _contentLoaded;

        /// <summary>
        /// GeneralTestProgramStationView
        /// </summary>
        public GeneralTestProgramStationView() {
            this.InitializeComponent();
            (Application.Current as Cal2.Wpf.ModuleBase.IApp).Messager.Register(this);
            this.Loaded += GeneralTestProgramView_Loaded;
        }

        void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as Cal2.Windows.Mvvm.ViewModel;
            if (vm != null)
            {
                vm.CloseRequest += new EventHandler<Cal2.Windows.Mvvm.CloseRequestEventArgs>(vm_CloseRequest);
                var tpvm = (vm as GeneralTestProgramViewModel);

                tpvm.DialControlInstance = dialTool;
                tpvm.MyWindow = this;

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    tpvm.OnActivatedWindow();
                }));
            }
        }

        void vm_CloseRequest(object sender, Cal2.Windows.Mvvm.CloseRequestEventArgs e)
        {
            this.Dispose();
        }

        public void Dispose()
        {
            try
            {
                (Application.Current as Cal2.Wpf.ModuleBase.IApp).Messager.Unregister(this);
            }
            catch { }
        }

        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            var vm = this.DataContext as GeneralTestProgramViewModel;
            if (vm != null && vm.ProgramStatus == TestProgramStatus.CollectingData && vm.IsOpenDataInputPanel )
            {
                if(vm.CalibrationProfile != null && vm.CalibrationProfile.IsConverselyCalibration)
                {
                    e.Handled = true;
                    return;
                }
                
                if (!vm.DisableDialControl)
                {
                    dialTool.UserControl_PreviewKeyUp(sender, e);
                }
                else
                {
                    if (e.Key == Key.Return)
                    {
                        ClearDataInputFocusMessage();
                        vm.GoNextDataInputItem();

                        if (vm.DialControlFocusUUTPanel == null &&
                            vm.CurrentNumericUpDownIndex == -1)
                            vm.ConfirmDataInput(false);
                        e.Handled = true;
                    }

                }
            }
            else
            {
                e.Handled = true;
            }
        }


        [Cal2.Core.MessageMediatorTarget("CLEAR_DATAINPUT_FOCUS_MESSAGE")]
        public void ClearDataInputFocusMessage(Cal2.Wpf.ModuleBase.Messaging.ClearDataInputFocusMessage msg)
        {
            ClearDataInputFocusMessage();
        }

        private void ClearDataInputFocusMessage()
        {
            var firstGrid = Cal2.Wpf.ModuleBase.MVVMViewHelper.FindFirstElementInVisualTree<Grid>(lboxUUTDataPanel);
            if (firstGrid != null)
            {
                var nudList = Cal2.Wpf.ModuleBase.MVVMViewHelper.FindElementInVisualTree<NumericUpDown>(firstGrid);
                if (nudList != null)
                {
                    foreach (var nud in nudList)
                        nud.TabIndex = -1;
                }
            }

            Keyboard.Focus(txtDataInputPanelFocus);
            FocusManager.SetFocusedElement(DataInputFlyout, txtDataInputPanelFocus);
        }


        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is GeneralTestProgramViewModel))
                    return;

                var vm = this.DataContext as GeneralTestProgramViewModel;
                if (!vm.IsOpenDataInputPanel)
                    return;

                var lb = (System.Windows.Controls.ListBox)sender;

                if (lb.SelectedItem != null)
                    lb.ScrollIntoView(lb.SelectedItem);

            }
            catch { }
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e) {
            toolbar.AutoRecognizeDutInfoGotFocus();
        }

        private void toolbar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FocusManager.SetFocusedElement(this, e.Source as FrameworkElement);
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Cal2;component/views/generaltestpr" +
                    "ogramstationview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\GeneralTestProgramStationView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.wndTestProgramStation = ((Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Views.GeneralTestProgramStationView)(target));
            
            #line 124 "..\..\..\Views\GeneralTestProgramStationView.xaml"
            this.wndTestProgramStation.PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.wndTestProgram_PreviewKeyUp);
            
            #line default
            #line hidden
            return;
            case 4:
            this.toolbar = ((Cal2.Wpf.Modules.TestProgramBase.UcTestProgramStationToolbar)(target));
            
            #line 127 "..\..\..\Views\GeneralTestProgramStationView.xaml"
            this.toolbar.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.toolbar_PreviewMouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 5:
            this.stationScrollViewer = ((System.Windows.Controls.ScrollViewer)(target));
            return;
            case 6:
            this.IsShowAltitudeCorrectioncbx = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 7:
            this.chkTappingVisibility = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 8:
            this.chkIsShowTARVisibility = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 9:
            this.DataInputFlyout = ((Cal2.Metro.Controls.Flyout)(target));
            return;
            case 10:
            this.btnConfirmDataInput = ((System.Windows.Controls.Button)(target));
            return;
            case 11:
            this.txtDataInputPanelFocus = ((System.Windows.Controls.TextBox)(target));
            return;
            case 12:
            this.nudRefValue = ((Cal2.Metro.Controls.NumericUpDown)(target));
            return;
            case 13:
            this.lboxUUTDataPanel = ((System.Windows.Controls.ListBox)(target));
            
            #line 444 "..\..\..\Views\GeneralTestProgramStationView.xaml"
            this.lboxUUTDataPanel.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBox_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 14:
            this.dialTool = ((Cal2.Wpf.Modules.TestProgramBase.DialControl)(target));
            return;
            }
            this._contentLoaded = true;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 2:
            ((System.Windows.Controls.ScrollViewer)(target)).PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.MouseWheel);
            break;
            case 3:
            ((System.Windows.Controls.ScrollViewer)(target)).PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.MouseWheel);
            break;
            }
        }
    }
}

namespace Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Views {
    using Cal2.Metro.Controls;
    using Cal2.Wpf.ModuleBase.Controls;
    using Cal2.Wpf.Modules.DataCenter.ViewModels;
    using Cal2.Wpf.Modules.DataCenter.Views;
    using Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.ViewModels;
    using Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Views;
    using Cal2.Wpf.Modules.TestProgramBase;
    using Cal2.Wpf.Modules.UUT.ViewModels;
    using Cal2.Wpf.Modules.UUT.Views;
    using Cal2.Windows.UI;
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// GeneralTestProgramView
    /// </summary>
    [global::Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureTestProgram_LocomotivePressureGaugeTestProgramView")] // type metadata for composition
    [global::System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)] // configure as per Export attribute
    public class GeneralTestProgramView : Cal2.Metro.Controls.MetroWindow, System.IDisposable, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        #pragma warning disable 1591
    
        #line 328 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Views.GeneralTestProgramView wndTestProgram;
        
        #line default
        #line hidden
        
        
        #line 330 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal System.Windows.Controls.TextBlock txtFocus;
        
        #line default
        #line hidden
        
        
        #line 384 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal System.Windows.Controls.CheckBox IsShowAltitudeCorrectioncbx;
        
        #line default
        #line hidden
        
        
        #line 385 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal System.Windows.Controls.CheckBox chkTappingVisibility;
        
        #line default
        #line hidden
        
        
        #line 390 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal System.Windows.Controls.CheckBox chkTappingVisibilitydatagrid;
        
        #line default
        #line hidden
        
        
        #line 398 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal System.Windows.Controls.CheckBox chkIsShowTARVisibility;
        
        #line default
        #line hidden
        
        
        #line 402 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal System.Windows.Controls.ScrollViewer uutPanel;
        
        #line default
        #line hidden
        
        
        #line 411 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal System.Windows.Controls.ItemsControl itemControl;
        
        #line default
        #line hidden
        
        
        #line 788 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal Cal2.Metro.Controls.Flyout DataInputFlyout;
        
        #line default
        #line hidden
        
        
        #line 795 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal System.Windows.Controls.Button btnConfirmDataInput;
        
        #line default
        #line hidden
        
        
        #line 802 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal System.Windows.Controls.TextBox txtDataInputPanelFocus;
        
        #line default
        #line hidden
        
        
        #line 825 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal Cal2.Metro.Controls.NumericUpDown nudRefValue;
        
        #line default
        #line hidden
        
        
        #line 861 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal System.Windows.Controls.ListBox lboxUUTDataPanel;
        
        #line default
        #line hidden
        
        
        #line 890 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal Cal2.Wpf.Modules.TestProgramBase.DialControl dialTool;
        
        #line default
        #line hidden
        
        
        #line 929 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal Cal2.Metro.Controls.Flyout cameraPlayer;
        
        #line default
        #line hidden
        
        
        #line 941 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal System.Windows.Controls.TextBlock cameraImageWidth;
        
        #line default
        #line hidden
        
        
        #line 960 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal System.Windows.Controls.TextBlock dutUnit;
        
        #line default
        #line hidden
        
        
        #line 1033 "..\..\..\Views\GeneralTestProgramView.xaml"
        internal System.Windows.Controls.ItemsControl logList;
        
        #line default
        #line hidden
        
        #pragma warning restore 1591

        private bool _contentLoaded;

        /// <summary>
        /// GeneralTestProgramView
        /// </summary>
        public GeneralTestProgramView() {
            this.InitializeComponent();
            (Application.Current as Cal2.Wpf.ModuleBase.IApp).Messager.Register(this);
            this.Loaded += GeneralTestProgramView_Loaded;
        }

        void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as Cal2.Windows.Mvvm.ViewModel;
            if (vm != null)
            {
                vm.CloseRequest += new EventHandler<Cal2.Windows.Mvvm.CloseRequestEventArgs>(vm_CloseRequest);
                var tpvm = (vm as GeneralTestProgramViewModel);

                tpvm.DialControlInstance = dialTool;
                tpvm.MyWindow = this;

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    tpvm.OnActivatedWindow();
                }));
            }
        }

        void vm_CloseRequest(object sender, Cal2.Windows.Mvvm.CloseRequestEventArgs e)
        {
            this.Dispose();
        }

        public override void SetWindowFocus() {
            this.Activate();

            txtFocus.Focus();
            int processId = System.Diagnostics.Process.GetCurrentProcess().Id;
            Cal2.Util.AutomationHelper.ClickLeftMouse(processId, "txtFocus");
        }

        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            var vm = this.DataContext as GeneralTestProgramViewModel;
            if (vm != null && vm.ProgramStatus == TestProgramStatus.CollectingData && vm.IsOpenDataInputPanel)
            {
                if(vm.CalibrationProfile != null && vm.CalibrationProfile.IsConverselyCalibration)
                {
                    e.Handled = true;
                    return;
                }

                if (!vm.DisableDialControl)
                {
                    dialTool.UserControl_PreviewKeyUp(sender, e);
                }
                else
                {
                    if (e.Key == Key.Return)
                    {
                        ClearDataInputFocusMessage();
                        vm.GoNextDataInputItem();

                        if (vm.DialControlFocusUUTPanel == null && 
                            vm.CurrentNumericUpDownIndex == -1)
                            vm.ConfirmDataInput(false);
                        e.Handled = true;
                    }

                }
            }
            else
            {
                e.Handled = true;
            }
        }


        [Cal2.Core.MessageMediatorTarget("CLEAR_DATAINPUT_FOCUS_MESSAGE")]
        public void ClearDataInputFocusMessage(Cal2.Wpf.ModuleBase.Messaging.ClearDataInputFocusMessage msg)
        {
            ClearDataInputFocusMessage();
        }

        private void ClearDataInputFocusMessage()
        {
            var firstGrid = Cal2.Wpf.ModuleBase.MVVMViewHelper.FindFirstElementInVisualTree<Grid>(lboxUUTDataPanel);
            if (firstGrid != null) {
                var nudList = Cal2.Wpf.ModuleBase.MVVMViewHelper.FindElementInVisualTree<NumericUpDown>(firstGrid);
                if (nudList != null) {
                    foreach (var nud in nudList) 
                        nud.TabIndex = -1;
                }                
            }            

            Keyboard.Focus(txtDataInputPanelFocus);
            FocusManager.SetFocusedElement(DataInputFlyout, txtDataInputPanelFocus);
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is GeneralTestProgramViewModel))
                    return;

                var vm = this.DataContext as GeneralTestProgramViewModel;
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                    return;

                var curSPData = vm.UUTTestPanels[0].SelectedPressureSetPointData;

                var dv = (DataGrid)sender;
                dv.ScrollIntoView(curSPData);

            }
            catch { }
        }

        public void Dispose()
        {
            try
            {
                (Application.Current as Cal2.Wpf.ModuleBase.IApp).Messager.Unregister(this);
            }
            catch { }
        }

        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is GeneralTestProgramViewModel))
                    return;

                var vm = this.DataContext as GeneralTestProgramViewModel;
                if (!vm.IsOpenDataInputPanel)
                    return;

                var lb = (System.Windows.Controls.ListBox)sender;

                if (lb.SelectedItem != null)
                    lb.ScrollIntoView(lb.SelectedItem);

            }
            catch { }
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool)) return;
            
            bool isEnable = (bool)e.NewValue;
            Cal2.Util.UIHelper.SetUIElementChildrenEnable(sender, isEnable);
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Cal2;component/views/generaltestpr" +
                    "ogramview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\GeneralTestProgramView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.wndTestProgram = ((Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Views.GeneralTestProgramView)(target));
            
            #line 328 "..\..\..\Views\GeneralTestProgramView.xaml"
            this.wndTestProgram.PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.wndTestProgram_PreviewKeyUp);
            
            #line default
            #line hidden
            return;
            case 2:
            this.txtFocus = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 3:
            this.IsShowAltitudeCorrectioncbx = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 4:
            this.chkTappingVisibility = ((System.Windows.Controls.CheckBox)(target));
            
            #line 385 "..\..\..\Views\GeneralTestProgramView.xaml"
            this.chkTappingVisibility.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            return;
            case 5:
            this.chkTappingVisibilitydatagrid = ((System.Windows.Controls.CheckBox)(target));
            
            #line 390 "..\..\..\Views\GeneralTestProgramView.xaml"
            this.chkTappingVisibilitydatagrid.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            return;
            case 6:
            this.chkIsShowTARVisibility = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 7:
            this.uutPanel = ((System.Windows.Controls.ScrollViewer)(target));
            
            #line 402 "..\..\..\Views\GeneralTestProgramView.xaml"
            this.uutPanel.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.MouseWheel);
            
            #line default
            #line hidden
            return;
            case 8:
            this.itemControl = ((System.Windows.Controls.ItemsControl)(target));
            return;
            case 11:
            this.DataInputFlyout = ((Cal2.Metro.Controls.Flyout)(target));
            return;
            case 12:
            this.btnConfirmDataInput = ((System.Windows.Controls.Button)(target));
            return;
            case 13:
            this.txtDataInputPanelFocus = ((System.Windows.Controls.TextBox)(target));
            return;
            case 14:
            this.nudRefValue = ((Cal2.Metro.Controls.NumericUpDown)(target));
            return;
            case 15:
            this.lboxUUTDataPanel = ((System.Windows.Controls.ListBox)(target));
            
            #line 861 "..\..\..\Views\GeneralTestProgramView.xaml"
            this.lboxUUTDataPanel.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBox_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 16:
            this.dialTool = ((Cal2.Wpf.Modules.TestProgramBase.DialControl)(target));
            return;
            case 17:
            this.cameraPlayer = ((Cal2.Metro.Controls.Flyout)(target));
            return;
            case 18:
            this.cameraImageWidth = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 19:
            this.dutUnit = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 20:
            this.logList = ((System.Windows.Controls.ItemsControl)(target));
            return;
            }
            this._contentLoaded = true;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 9:
            
            #line 757 "..\..\..\Views\GeneralTestProgramView.xaml"
            ((System.Windows.Controls.DataGrid)(target)).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.dataView_SelectionChanged);
            
            #line default
            #line hidden
            break;
            case 10:
            
            #line 769 "..\..\..\Views\GeneralTestProgramView.xaml"
            ((System.Windows.Controls.DataGrid)(target)).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.dataView_SelectionChanged);
            
            #line default
            #line hidden
            break;
            }
        }
    }
}

#pragma warning restore 1591
