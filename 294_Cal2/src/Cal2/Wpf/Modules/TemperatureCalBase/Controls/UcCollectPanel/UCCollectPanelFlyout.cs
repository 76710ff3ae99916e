using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectPanel
{
    /// <summary>
    /// Slide-out that builds its panel only the first time it opens and chooses the RTD, TC or
    /// general collect panel from its flags.
    /// </summary>
    public class UCCollectPanelFlyout : Flyout
    {
        public bool IsOpenFlyout
        {
            get { return (bool)GetValue(IsOpenFlyoutProperty); }
            set { SetValue(IsOpenFlyoutProperty, value); }
        }
        public static readonly DependencyProperty IsOpenFlyoutProperty =
            DependencyProperty.Register("IsOpenFlyout", typeof(bool), typeof(UCCollectPanelFlyout), new PropertyMetadata(false, IsOpenFlyoutChanged));

        /// <summary>
        /// Content is created once, so flag changes after the first open do not rebuild the panel.
        /// </summary>
        private static void IsOpenFlyoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uc = d as UCCollectPanelFlyout;
            if (uc != null)
            {
                if ((bool)e.NewValue)
                {
                    if (uc.Content == null)
                    {
                        // Creating the panel at Background priority lets the flyout's opening
                        // render first instead of waiting for the heavy panel to be built.
                        uc.Dispatcher.BeginInvoke(
                     new Action(() =>
                     {
                         // The RTD flag is checked before the TC flag, so when both are set the
                         // RTD panel wins. Only the general panel receives IsTransmitter.
                         if (uc.IsRTDCollectPanel)
                         {
                             // The flags are copied once when the panel is created; they are not
                             // bound, so later changes on the flyout do not reach the panel.
                             uc.Content = new UcRTDCollectPanel { IsInputWithTemperature = uc.IsInputWithTemperature, IsSenser = uc.IsSenser, IsTC = uc.IsTC, IsNoReference = uc.IsNoReference };
                         }
                         else if (uc.IsTCCollectPanel)
                         {
                             uc.Content = new UcTCCollectPanel { IsInputWithTemperature = uc.IsInputWithTemperature, IsSenser = uc.IsSenser, IsTC = uc.IsTC , IsNoReference = uc.IsNoReference};
                         }
                         else
                         {
                             uc.Content = new UcCollectPanel { IsInputWithTemperature = uc.IsInputWithTemperature, IsSenser = uc.IsSenser, IsTC = uc.IsTC , IsTransmitter=uc.IsTransmitter, IsNoReference = uc.IsNoReference};
                         }
                     }),
                     DispatcherPriority.Background);
                    }
                }
            }
        }

        public bool IsInputWithTemperature
        {
            get { return (bool)GetValue(IsInputWithTemperatureProperty); }
            set { SetValue(IsInputWithTemperatureProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsInputWithTemperature.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsInputWithTemperatureProperty =
            DependencyProperty.Register("IsInputWithTemperature", typeof(bool), typeof(UCCollectPanelFlyout), new PropertyMetadata(false));

        public bool IsSenser
        {
            get { return (bool)GetValue(IsSenserProperty); }
            set { SetValue(IsSenserProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsSenser.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsSenserProperty =
            DependencyProperty.Register("IsSenser", typeof(bool), typeof(UCCollectPanelFlyout), new PropertyMetadata(false));

        public bool IsTC
        {
            get { return (bool)GetValue(IsTCProperty); }
            set { SetValue(IsTCProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsTC.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsTCProperty =
            DependencyProperty.Register("IsTC", typeof(bool), typeof(UCCollectPanelFlyout), new PropertyMetadata(false));

        public bool IsTransmitter
        {
            get { return (bool)GetValue(IsTransmitterProperty); }
            set { SetValue(IsTransmitterProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsTransmitter.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsTransmitterProperty =
            DependencyProperty.Register("IsTransmitter", typeof(bool), typeof(UCCollectPanelFlyout), new PropertyMetadata(false));

        public bool IsNoReference
        {
            get { return (bool)GetValue(IsNoReferenceProperty); }
            set { SetValue(IsNoReferenceProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsNoReference.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsNoReferenceProperty =
            DependencyProperty.Register("IsNoReference", typeof(bool), typeof(UCCollectPanelFlyout), new PropertyMetadata(false));

        public bool IsRTDCollectPanel
        {
            get { return (bool)GetValue(IsRTDCollectPanelProperty); }
            set { SetValue(IsRTDCollectPanelProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsRTDCollectPanel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsRTDCollectPanelProperty =
            DependencyProperty.Register("IsRTDCollectPanel", typeof(bool), typeof(UCCollectPanelFlyout), new PropertyMetadata(false));

        public bool IsTCCollectPanel
        {
            get { return (bool)GetValue(IsTCCollectPanelProperty); }
            set { SetValue(IsTCCollectPanelProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsTCCollectPanel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsTCCollectPanelProperty =
            DependencyProperty.Register("IsTCCollectPanel", typeof(bool), typeof(UCCollectPanelFlyout), new PropertyMetadata(false));
    }
}
