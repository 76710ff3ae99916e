/*
 * A Flyout subclass that builds its UcProcessCollectPanel content lazily. The first time
 * IsOpenFlyout becomes true while Content is null, it creates a new panel and keeps it. Later
 * toggles reuse that panel, and setting IsOpenFlyout back to false leaves Content in place. The
 * other five boolean properties default to false, have no callbacks and are not read in this
 * class, so they only hold values.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Controls.CollectPanel
{
    public class UcProcessCollectPanelFlyout : Metro.Controls.Flyout
    {
        /// <summary>
        /// This property only triggers content creation; nothing in this class ties it to the
        /// flyout's own open state.
        /// </summary>
        public bool IsOpenFlyout
        {
            get { return (bool)GetValue(IsOpenFlyoutProperty); }
            set { SetValue(IsOpenFlyoutProperty, value); }
        }
        public static readonly DependencyProperty IsOpenFlyoutProperty =
            DependencyProperty.Register("IsOpenFlyout", typeof(bool), typeof(UcProcessCollectPanelFlyout), new PropertyMetadata(false, IsOpenFlyoutChanged));

        /// <summary>
        /// Because Content is checked for null, a panel is created at most once, and content
        /// assigned beforehand is never replaced. For example, true creates the panel, and false
        /// followed by true again keeps the same instance.
        /// </summary>
        private static void IsOpenFlyoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ths = d as UcProcessCollectPanelFlyout;
            if (ths != null)
            {
                if ((bool)e.NewValue && ths.Content == null)
                {
                    ths.Content = new UcProcessCollectPanel();
                }
            }
        }

        public bool IsInputWithTemperature
        {
            get { return (bool)GetValue(IsInputWithTemperatureProperty); }
            set { SetValue(IsInputWithTemperatureProperty, value); }
        }
        public static readonly DependencyProperty IsInputWithTemperatureProperty =
            DependencyProperty.Register("IsInputWithTemperature", typeof(bool), typeof(UcProcessCollectPanelFlyout), new PropertyMetadata(false));


        public bool IsSenser
        {
            get { return (bool)GetValue(IsSenserProperty); }
            set { SetValue(IsSenserProperty, value); }
        }
        public static readonly DependencyProperty IsSenserProperty =
            DependencyProperty.Register("IsSenser", typeof(bool), typeof(UcProcessCollectPanelFlyout), new PropertyMetadata(false));


        public bool IsTC
        {
            get { return (bool)GetValue(IsTCProperty); }
            set { SetValue(IsTCProperty, value); }
        }
        public static readonly DependencyProperty IsTCProperty =
            DependencyProperty.Register("IsTC", typeof(bool), typeof(UcProcessCollectPanelFlyout), new PropertyMetadata(false));


        public bool IsTransmitter
        {
            get { return (bool)GetValue(IsTransmitterProperty); }
            set { SetValue(IsTransmitterProperty, value); }
        }
        public static readonly DependencyProperty IsTransmitterProperty =
            DependencyProperty.Register("IsTransmitter", typeof(bool), typeof(UcProcessCollectPanelFlyout), new PropertyMetadata(false));

        public bool IsNoReference
        {
            get { return (bool)GetValue(IsNoReferenceProperty); }
            set { SetValue(IsNoReferenceProperty, value); }
        }
        public static readonly DependencyProperty IsNoReferenceProperty =
            DependencyProperty.Register("IsNoReference", typeof(bool), typeof(UcProcessCollectPanelFlyout), new PropertyMetadata(false));
    }
}
