/*
 * Window-command control that exposes three independent Visibility dependency properties,
 * BusinessTypeVisibility, WorkMediumVisibility and CalPlaceVisibility, for binding. This
 * code-behind only registers them and loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UcTestProgramStationRightWindowCommands.xaml 的交互逻辑
    /// </summary>
    public partial class UcTestProgramStationRightWindowCommands : UserControl
    {
        public UcTestProgramStationRightWindowCommands()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Defaults to Visible, so a host that never sets this property keeps that value. Where the
        /// XAML binds it, Collapsed also gives up layout space, while Hidden keeps it.
        /// </summary>
        public static readonly DependencyProperty BusinessTypeVisibilityProperty =
            DependencyProperty.Register("BusinessTypeVisibility", typeof(Visibility), typeof(UcTestProgramStationRightWindowCommands), new PropertyMetadata(Visibility.Visible));

        public Visibility BusinessTypeVisibility
        {
            get { return (Visibility)GetValue(BusinessTypeVisibilityProperty); }
            set { SetValue(BusinessTypeVisibilityProperty, value); }
        }

        /// <summary>
        /// Same pattern and Visible default as BusinessTypeVisibility; it changes independently of
        /// the other two.
        /// </summary>
        public static readonly DependencyProperty WorkMediumVisibilityProperty =
            DependencyProperty.Register("WorkMediumVisibility", typeof(Visibility), typeof(UcTestProgramStationRightWindowCommands), new PropertyMetadata(Visibility.Visible));

        public Visibility WorkMediumVisibility
        {
            get { return (Visibility)GetValue(WorkMediumVisibilityProperty); }
            set { SetValue(WorkMediumVisibilityProperty, value); }
        }

        /// <summary>
        /// Same pattern and Visible default as the other two visibility properties.
        /// </summary>
        public static readonly DependencyProperty CalPlaceVisibilityProperty =
            DependencyProperty.Register("CalPlaceVisibility", typeof(Visibility), typeof(UcTestProgramStationRightWindowCommands), new PropertyMetadata(Visibility.Visible));

        public Visibility CalPlaceVisibility
        {
            get { return (Visibility)GetValue(CalPlaceVisibilityProperty); }
            set { SetValue(CalPlaceVisibilityProperty, value); }
        }
    }
}
