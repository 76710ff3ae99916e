/*
 * Code-behind for the panel that holds one collected value. It registers four dependency
 * properties (value text, unit text, index and read-only flag) so that XAML can bind, style or set
 * them. The class has no logic that reads them itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls
{
    /// <summary>
    /// UcSingleCollectDataPanel.xaml 的交互逻辑
    /// </summary>
    public partial class UcSingleCollectDataPanel : UserControl
    {
        public UcSingleCollectDataPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The registered name must match the wrapper property's name, because WPF bindings call
        /// GetValue and SetValue directly and bypass the CLR wrapper. The default is an empty
        /// string.
        /// </summary>
        public static readonly DependencyProperty ValueStringProperty =
            DependencyProperty.Register("ValueString", typeof(string), typeof(UcSingleCollectDataPanel), new PropertyMetadata(""));

        public string ValueString
        {
            get { return (string)GetValue(ValueStringProperty); }
            set { SetValue(ValueStringProperty, value); }
        }

        public static readonly DependencyProperty UnitStringProperty =
        DependencyProperty.Register("UnitString", typeof(string), typeof(UcSingleCollectDataPanel), new PropertyMetadata(""));

        /// <summary>
        /// Like ValueString, the wrapper should do nothing beyond GetValue and SetValue, because
        /// code placed here is skipped when the value is set through binding.
        /// </summary>
        public string UnitString
        {
            get { return (string)GetValue(UnitStringProperty); }
            set { SetValue(UnitStringProperty, value); }
        }

        /// <summary>
        /// Defaults to 0 when unset.
        /// </summary>
        public static readonly DependencyProperty IndexProperty =
            DependencyProperty.Register("Index", typeof(int), typeof(UcSingleCollectDataPanel), new PropertyMetadata(0));

        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so the panel is editable unless a caller sets it.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.Register("ReadOnly", typeof(bool), typeof(UcSingleCollectDataPanel), new PropertyMetadata(false));

        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }
    }
}
