/*
 * A user control that exposes a collection of set-point values, a border thickness and a read-only
 * flag as dependency properties. The parent can bind them and the control's XAML can read them;
 * the code-behind does nothing else.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SetPointDataValueShow.xaml 的交互逻辑
    /// </summary>
    public partial class SetPointDataValueShow : UserControl
    {
        /// <summary>
        /// The property holds the collection object itself. Because it is an ObservableCollection,
        /// adding or removing items notifies bound item lists without resetting this property. It
        /// is null by default, so nothing shows until the parent binds a collection.
        /// </summary>
        public static readonly DependencyProperty SetPointDataValuesProperty = DependencyProperty.Register("SetPointDataValues", typeof(ObservableCollection<SetPointDataValue>), typeof(SetPointDataValueShow), new PropertyMetadata(null));
        /// <summary>
        /// Defaults to a zero Thickness (a struct takes no null default), so the values show without
        /// a border unless the parent sets one.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register("Thickness", typeof(Thickness), typeof(SetPointDataValueShow), new PropertyMetadata(new Thickness()));
        /// <summary>
        /// Defaults to false and has no change callback; any effect comes only through the XAML
        /// bindings that read it.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(SetPointDataValueShow), new PropertyMetadata(false));

        public SetPointDataValueShow()
        {
            InitializeComponent();
        }

        public ObservableCollection<SetPointDataValue> SetPointDataValues
        {
            get { return (ObservableCollection<SetPointDataValue>)GetValue(SetPointDataValuesProperty); }
            set { SetValue(SetPointDataValuesProperty, value); }
        }

        public Thickness Thickness
        {
            get { return (Thickness)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
    }
}
