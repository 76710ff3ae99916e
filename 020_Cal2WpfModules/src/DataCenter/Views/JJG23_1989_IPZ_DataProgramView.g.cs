#pragma warning disable 1591

namespace Cal2.Wpf.Modules.DataCenter.Views {
    
    
    /// <summary>
    /// JJG23_1989_IPZDataProgramView
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_PressureDataProgram_JJG23_1989_IPZDataProgramView")]
    public class JJG23_1989_IPZDataProgramView : Cal2.Metro.Controls.MetroWindow, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {

        internal Cal2.Wpf.Modules.DataCenter.Views.JJG23_1989_IPZDataProgramView wndDataProgram;

        internal System.Windows.Controls.CheckBox IsCalculationcbx;

        internal System.Windows.Controls.CheckBox isEnableEdit;

        internal System.Windows.Controls.CheckBox IsEditNoPass;

        internal System.Windows.Controls.CheckBox IsShowReadingErrorcbx;

        internal System.Windows.Controls.CheckBox IsShowHysteresisErrorcbx;

        internal System.Windows.Controls.TextBlock txtUUTInputSignalUnit;

        internal System.Windows.Controls.TextBlock txtUUTOutputSignalUnit;

        private bool _contentLoaded;

        public JJG23_1989_IPZDataProgramView() {
            InitializeComponent();
        }

        private void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e) {
            System.Windows.Input.MouseWheelEventArgs wheelArgs = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            wheelArgs.RoutedEvent = System.Windows.UIElement.MouseWheelEvent;
            wheelArgs.Source = sender;
            (sender as System.Windows.UIElement).RaiseEvent(wheelArgs);
        }

        private void IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            if (!(e.NewValue is bool)) {
                return;
            }
            bool isEnabled = (bool)e.NewValue;
            Cal2.Util.UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Cal2.Wpf.Modules.DataCenter;component/views/jjg23_1989_ipzdataprogramview.xa" +
                    "ml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG23_1989_IPZDataProgramView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.wndDataProgram = ((Cal2.Wpf.Modules.DataCenter.Views.JJG23_1989_IPZDataProgramView)(target));
            return;
            case 5:
            this.IsCalculationcbx = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 6:
            this.isEnableEdit = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 7:
            this.IsEditNoPass = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 8:
            this.IsShowReadingErrorcbx = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 9:
            this.IsShowHysteresisErrorcbx = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 10:
            this.txtUUTInputSignalUnit = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 11:
            this.txtUUTOutputSignalUnit = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 12:
            
            #line 90 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG23_1989_IPZDataProgramView.xaml"
            ((System.Windows.Controls.ScrollViewer)(target)).PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.MouseWheel);
            
            #line default
            #line hidden
            return;
            case 13:
            
            #line 100 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG23_1989_IPZDataProgramView.xaml"
            ((System.Windows.Controls.GroupBox)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            return;
            case 14:
            
            #line 105 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG23_1989_IPZDataProgramView.xaml"
            ((System.Windows.Controls.ScrollViewer)(target)).PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.MouseWheel);
            
            #line default
            #line hidden
            return;
            case 15:
            
            #line 168 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG23_1989_IPZDataProgramView.xaml"
            ((System.Windows.Controls.StackPanel)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            return;
            case 16:
            
            #line 189 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG23_1989_IPZDataProgramView.xaml"
            ((System.Windows.Controls.Grid)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            return;
            case 17:
            
            #line 222 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG23_1989_IPZDataProgramView.xaml"
            ((System.Windows.Controls.StackPanel)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            return;
            case 18:
            
            #line 251 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG23_1989_IPZDataProgramView.xaml"
            ((System.Windows.Controls.StackPanel)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 2:
            
            #line 116 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG23_1989_IPZDataProgramView.xaml"
            ((System.Windows.Controls.Grid)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            break;
            case 3:
            
            #line 120 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG23_1989_IPZDataProgramView.xaml"
            ((System.Windows.Controls.Grid)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            break;
            case 4:
            
            #line 125 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG23_1989_IPZDataProgramView.xaml"
            ((System.Windows.Controls.Grid)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            break;
            }
        }
    }
}

#pragma warning restore 1591
