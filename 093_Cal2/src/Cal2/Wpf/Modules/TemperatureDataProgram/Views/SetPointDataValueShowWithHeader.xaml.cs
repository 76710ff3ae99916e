/*
 * Exposes a set-point value collection, a thickness, a header string and a read-only flag as
 * dependency properties of a user control. A parent can bind them and the control's XAML can
 * display them; the code-behind holds no other logic.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SetPointDataValueShowWithHeader.xaml 的交互逻辑
    /// </summary>
    public partial class SetPointDataValueShowWithHeader : UserControl
    {
        /// <summary>
        /// Null by default and without a change callback, so the control shows whatever collection
        /// is bound. Items added to or removed from it reach bound lists through
        /// ObservableCollection notifications.
        /// </summary>
        public static readonly DependencyProperty SetPointDataValuesProperty = DependencyProperty.Register("SetPointDataValues", typeof(ObservableCollection<SetPointDataValue>), typeof(SetPointDataValueShowWithHeader), new PropertyMetadata(null));
        /// <summary>
        /// The registered default is a zero Thickness; set Thickness explicitly where this is
        /// used.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register("Thickness", typeof(Thickness), typeof(SetPointDataValueShowWithHeader), new PropertyMetadata(default(Thickness)));
        /// <summary>
        /// HeaderStr defaults to null and is passed unchanged to whatever binds it. IsReadOnly
        /// defaults to false, and neither has a callback.
        /// </summary>
        public static readonly DependencyProperty HeaderStrProperty = DependencyProperty.Register("HeaderStr", typeof(string), typeof(SetPointDataValueShowWithHeader), new PropertyMetadata(null));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(SetPointDataValueShowWithHeader), new PropertyMetadata(false));

        public SetPointDataValueShowWithHeader()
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

        /// <summary>
        /// As with every wrapper here, XAML bindings bypass this getter and setter. Any logic
        /// placed in them would not run when a bound value changes.
        /// </summary>
        public string HeaderStr
        {
            get { return (string)GetValue(HeaderStrProperty); }
            set { SetValue(HeaderStrProperty, value); }
        }
    }
}
