using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Resources;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectPanel
{
    /// <summary>
    /// Interaction logic for UcCollectPanel.xaml
    /// </summary>
    public partial class UcCollectPanel : UserControl
    {
        /// <summary>
        /// Hooks Loaded rather than reading DataContext here, since the inherited DataContext is
        /// not yet available while the constructor runs.
        /// </summary>
        public UcCollectPanel()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(UcCollectPanel_Loaded);
        }

        ScrollViewer sv1;

        void UcCollectPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Only a TemperatureTestProgramViewModelBase context wires up scrolling and the DUT
            // row; any other context leaves the panel without either.
            if (this.DataContext != null && this.DataContext is Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TemperatureTestProgramViewModelBase)
            {
                ttpv = this.DataContext as Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TemperatureTestProgramViewModelBase;
                // The handler is added on every Loaded and is never removed, so a panel that is
                // loaded again subscribes again.
                ttpv.SVPositionChanged += new Action<int>(SVPositionChanged);
                // Collapsing the row to zero height hides the DUT data panels while keeping the
                // grid layout.
                if (!ttpv.IsShowDUTDataPanels)
                    this.dutRow.Height = new GridLength(0);
            }
        }

        Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TemperatureTestProgramViewModelBase ttpv;

        public bool IsInputWithTemperature
        {
            get { return (bool)GetValue(IsInputWithTemperatureProperty); }
            set { SetValue(IsInputWithTemperatureProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsInputWithTemperature.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsInputWithTemperatureProperty =
            DependencyProperty.Register("IsInputWithTemperature", typeof(bool), typeof(UcCollectPanel), new PropertyMetadata(false));

        public bool IsSenser
        {
            get { return (bool)GetValue(IsSenserProperty); }
            set { SetValue(IsSenserProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsSenser.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsSenserProperty =
            DependencyProperty.Register("IsSenser", typeof(bool), typeof(UcCollectPanel), new PropertyMetadata(false));

        public bool IsTC
        {
            get { return (bool)GetValue(IsTCProperty); }
            set { SetValue(IsTCProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsTC.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsTCProperty =
            DependencyProperty.Register("IsTC", typeof(bool), typeof(UcCollectPanel), new PropertyMetadata(false));

        public bool IsTransmitter
        {
            get { return (bool)GetValue(IsTransmitterProperty); }
            set { SetValue(IsTransmitterProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsTransmitter.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsTransmitterProperty =
            DependencyProperty.Register("IsTransmitter", typeof(bool), typeof(UcCollectPanel), new PropertyMetadata(false));

        public bool IsNoReference
        {
            get { return (bool)GetValue(IsNoReferenceProperty); }
            set { SetValue(IsNoReferenceProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsNoReference.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsNoReferenceProperty =
            DependencyProperty.Register("IsNoReference", typeof(bool), typeof(UcCollectPanel), new PropertyMetadata(false));

        /// <summary>
        /// May be raised off the UI thread, so all ScrollViewer access is marshalled through the
        /// Dispatcher.
        /// </summary>
        private void SVPositionChanged(int index)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The ScrollViewer lives inside the duts control template, so it is looked up
                // lazily once the template has been applied and then cached.
                if (this.sv1 == null)
                    this.sv1 = this.duts.Template.FindName("sv1", this.duts) as ScrollViewer;

                // The scrollable range is split into four steps, so index runs from 0 to 4 for top
                // to bottom. Example: extent 1000 and viewport 200 give a step of 200, and index 2
                // scrolls to offset 400.
                double percent = (this.sv1.ExtentHeight - this.sv1.ViewportHeight) / 4;
                this.sv1.ScrollToVerticalOffset(percent * index);
            }));
        }
    }
}
