/*
 * Code-behind for a data-collection panel whose DUT area scrolls when asked by a
 * TemperatureTestProgramViewModelBase. When the control loads with such a view model as
 * DataContext, it adds its own SVPositionChanged to the model's SVPositionChanged delegate. It
 * also collapses the DUT row when the model says DUT panels are hidden. The model then invokes the
 * delegate with an index, and the panel scrolls its templated ScrollViewer by that many quarter
 * steps. Five boolean dependency properties, each false by default, can be set or bound by the
 * host.
 */
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectPanel
{
    /// <summary>
    /// 採集數據面板
    /// </summary>
    public partial class UcRTDCollectPanel : UserControl
    {
        /// <summary>
        /// ScrollViewer named sv1 inside the template of duts; it is looked up on the first scroll
        /// request and cached for later ones.
        /// </summary>
        private ScrollViewer sv1;
        public UcRTDCollectPanel()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(UcCollectPanel_Loaded);
        }
        void UcCollectPanel_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext is TemperatureTestProgramViewModelBase)
            {
                var ttvmb = this.DataContext as TemperatureTestProgramViewModelBase;
                // Delegate.Combine keeps any handlers already on the model's delegate and appends
                // this panel's, so every panel combined onto one model receives the scroll index.
                ttvmb.SVPositionChanged = (Action<int>)Delegate.Combine(ttvmb.SVPositionChanged, SVPositionChanged);
                // A row height of zero hides the DUT area while the rest of the grid keeps its
                // layout.
                if (!(this.DataContext as TemperatureTestProgramViewModelBase).IsShowDUTDataPanels) dutRow.Height = new GridLength(0);
            }
        }
        /// <summary>
        /// The flags below are registered with PropertyMetadata(false), so each reads false until
        /// set.
        /// </summary>
        public bool IsInputWithTemperature {
            get { return (bool)GetValue(IsInputWithTemperatureProperty); }
            set { SetValue(IsInputWithTemperatureProperty, value); }
        }
        public static readonly DependencyProperty IsInputWithTemperatureProperty =
            DependencyProperty.Register("IsInputWithTemperature", typeof(bool), typeof(UcRTDCollectPanel), new PropertyMetadata(false));

        public bool IsSenser {
            get { return (bool)GetValue(IsSenserProperty); }
            set { SetValue(IsSenserProperty, value); }
        }
        public static readonly DependencyProperty IsSenserProperty =
            DependencyProperty.Register("IsSenser", typeof(bool), typeof(UcRTDCollectPanel), new PropertyMetadata(false));

        public bool IsTC {
            get { return (bool)GetValue(IsTCProperty); }
            set { SetValue(IsTCProperty, value); }
        }
        public static readonly DependencyProperty IsTCProperty =
            DependencyProperty.Register("IsTC", typeof(bool), typeof(UcRTDCollectPanel), new PropertyMetadata(false));

        public bool IsTransmitter {
            get { return (bool)GetValue(IsTransmitterProperty); }
            set { SetValue(IsTransmitterProperty, value); }
        }
        public static readonly DependencyProperty IsTransmitterProperty =
            DependencyProperty.Register("IsTransmitter", typeof(bool), typeof(UcRTDCollectPanel), new PropertyMetadata(false));

        public bool IsNoReference {
            get { return (bool)GetValue(IsNoReferenceProperty); }
            set { SetValue(IsNoReferenceProperty, value); }
        }
        public static readonly DependencyProperty IsNoReferenceProperty =
            DependencyProperty.Register("IsNoReference", typeof(bool), typeof(UcRTDCollectPanel), new PropertyMetadata(false));

        /// <summary>
        /// Dispatcher.Invoke runs the scroll on the control's UI thread and blocks the caller until
        /// it finishes, so the model may raise the delegate from another thread.
        /// </summary>
        private void SVPositionChanged(int index)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // FindName searches the applied template of duts, so the lookup is made here on a
                // scroll request, after loading, and not in the constructor.
                if (sv1 == null) sv1 = (ScrollViewer)duts.Template.FindName("sv1", duts);                
                // The scrollable range is split into four equal steps: index 0 is the top and 4
                // the bottom. For example, extent 1000 and viewport 200 give a step of 200, so
                // index 2 scrolls to offset 400.
                double topPosition = (sv1.ExtentHeight - sv1.ViewportHeight) / 4;
                sv1.ScrollToVerticalOffset(topPosition * index);
            }));
        }
    }
}
