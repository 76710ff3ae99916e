#pragma warning disable 1591

namespace Cal2.Wpf.Modules.DataCenter.Views {
    
    
    /// <summary>
    /// JJG49_2013_JMBDataProgramView
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_PressureDataProgram_JJG49_2013_JMBDataProgramView")]
    public class JJG49_2013_JMBDataProgramView : Cal2.Metro.Controls.MetroWindow, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {

        internal Cal2.Wpf.Modules.DataCenter.Views.JJG49_2013_JMBDataProgramView wndDataProgram;

        internal System.Windows.Controls.CheckBox IsCalculationcbx;

        internal System.Windows.Controls.CheckBox isEnableEdit;

        internal System.Windows.Controls.CheckBox IsEditNoPass;

        internal System.Windows.Controls.CheckBox IsShowReadingErrorcbx;

        internal System.Windows.Controls.CheckBox IsShowTappedErrorcbx;

        internal System.Windows.Controls.CheckBox IsShowHysteresisErrorcbx;

        internal System.Windows.Controls.TextBlock txtUUTPressureUnit;

        internal System.Windows.Controls.TextBlock txtUUTPressureDataUnit;

        internal System.Windows.Controls.CheckBox IsBox300PrecisionGaugecbx;

        private bool _contentLoaded;

        public JJG49_2013_JMBDataProgramView() {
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
            System.Uri resourceLocater = new System.Uri("/Cal2.Wpf.Modules.DataCenter;component/views/jjg49_2013_jmbdataprogramview.xa" +
                    "ml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG49_2013_JMBDataProgramView.xaml"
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
            this.wndDataProgram = ((Cal2.Wpf.Modules.DataCenter.Views.JJG49_2013_JMBDataProgramView)(target));
            return;
            case 6:
            this.IsCalculationcbx = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 7:
            this.isEnableEdit = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 8:
            this.IsEditNoPass = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 9:
            this.IsShowReadingErrorcbx = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 10:
            this.IsShowTappedErrorcbx = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 11:
            this.IsShowHysteresisErrorcbx = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 12:
            this.txtUUTPressureUnit = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 13:
            this.txtUUTPressureDataUnit = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 14:
            this.IsBox300PrecisionGaugecbx = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 15:
            
            #line 91 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG49_2013_JMBDataProgramView.xaml"
            ((System.Windows.Controls.ScrollViewer)(target)).PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.MouseWheel);
            
            #line default
            #line hidden
            return;
            case 16:
            
            #line 101 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG49_2013_JMBDataProgramView.xaml"
            ((System.Windows.Controls.GroupBox)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            return;
            case 17:
            
            #line 105 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG49_2013_JMBDataProgramView.xaml"
            ((System.Windows.Controls.ScrollViewer)(target)).PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.MouseWheel);
            
            #line default
            #line hidden
            return;
            case 18:
            
            #line 137 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG49_2013_JMBDataProgramView.xaml"
            ((System.Windows.Controls.StackPanel)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            return;
            case 19:
            
            #line 163 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG49_2013_JMBDataProgramView.xaml"
            ((System.Windows.Controls.StackPanel)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            return;
            case 20:
            
            #line 185 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG49_2013_JMBDataProgramView.xaml"
            ((System.Windows.Controls.StackPanel)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            return;
            case 21:
            
            #line 239 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG49_2013_JMBDataProgramView.xaml"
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
            
            #line 118 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG49_2013_JMBDataProgramView.xaml"
            ((System.Windows.Controls.StackPanel)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            break;
            case 3:
            
            #line 122 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG49_2013_JMBDataProgramView.xaml"
            ((System.Windows.Controls.StackPanel)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            break;
            case 4:
            
            #line 127 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG49_2013_JMBDataProgramView.xaml"
            ((System.Windows.Controls.StackPanel)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            break;
            case 5:
            
            #line 133 "..\..\..\..\src\Cal2.Wpf.Modules.DataCenter\Views\JJG49_2013_JMBDataProgramView.xaml"
            ((System.Windows.Controls.StackPanel)(target)).IsHitTestVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.IsEnabledChanged);
            
            #line default
            #line hidden
            break;
            }
        }
    }
}

#pragma warning restore 1591
