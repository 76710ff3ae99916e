/*
 * Has the same shape as SetPointDataValueShow plus one more flag, IsShowError. The code-behind
 * registers a value collection, a thickness, a read-only flag and the error flag as dependency
 * properties for binding, and it holds no other logic.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SetPointDataValueShowWithError.xaml 的交互逻辑
    /// </summary>
    public partial class SetPointDataValueShowWithError : UserControl
    {
        /// <summary>
        /// Null by default, with no callback registered. Replacing the collection is picked up only
        /// by bindings on this property, while item changes reach bound lists through the
        /// collection's own change notifications.
        /// </summary>
        public static readonly DependencyProperty SetPointDataValuesProperty = DependencyProperty.Register("SetPointDataValues", typeof(ObservableCollection<SetPointDataValue>), typeof(SetPointDataValueShowWithError), new PropertyMetadata(null));
        /// <summary>
        /// The registered default is a zero Thickness; give an explicit Thickness from the
        /// parent.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register("Thickness", typeof(Thickness), typeof(SetPointDataValueShowWithError), new PropertyMetadata(default(Thickness)));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(SetPointDataValueShowWithError), new PropertyMetadata(false));
        /// <summary>
        /// IsShowError defaults to false, as does IsReadOnly above, and neither has a change
        /// callback.
        /// </summary>
        public static readonly DependencyProperty IsShowErrorProperty = DependencyProperty.Register("IsShowError", typeof(bool), typeof(SetPointDataValueShowWithError), new PropertyMetadata(false));

        public SetPointDataValueShowWithError()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These wrappers only call GetValue and SetValue. Bindings and styles go straight to the
        /// dependency property and never run the wrappers, so any extra logic placed here would be
        /// skipped on bound updates.
        /// </summary>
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

        public bool IsShowError
        {
            get { return (bool)GetValue(IsShowErrorProperty); }
            set { SetValue(IsShowErrorProperty, value); }
        }

    }
}
