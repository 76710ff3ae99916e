/*
 * Declares the same four dependency properties as DigitalAnalogOutput: set-point data,
 * first-border thickness, border width and an editing flag. Here they are registered with
 * DigitalAnalogOutputWithRoundTrip as owner, so metadata and defaults are kept separately for the
 * two classes. A host binds a TemperatureDUTSetPointDataBase and layout values. Without change
 * callbacks or fields, each assignment only stores the value.
 */
using System.Windows;
using System.Windows.Controls;

using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// Interaction logic for DigitalAnalogOutputWithRoundTrip.xaml
    /// </summary>
    public partial class DigitalAnalogOutputWithRoundTrip : UserControl
    {

        /// <summary>
        /// Reusing the name "SetPointData" is allowed because registration is keyed by name and
        /// owner type together.
        /// </summary>
        public static readonly DependencyProperty SetPointDataProperty =
DependencyProperty.Register("SetPointData",
              typeof(TemperatureDUTSetPointDataBase), typeof(DigitalAnalogOutputWithRoundTrip), new PropertyMetadata(null));
        public static readonly DependencyProperty FistBorderThicknessProperty =
DependencyProperty.Register("FistBorderThickness",
              typeof(Thickness), typeof(DigitalAnalogOutputWithRoundTrip), new PropertyMetadata(default(Thickness)));

        /// <summary>
        /// 110.0 must remain a double literal; a default whose type differs from typeof(double)
        /// makes Register throw.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty =
DependencyProperty.Register("BorderWidth",
              typeof(double), typeof(DigitalAnalogOutputWithRoundTrip), new PropertyMetadata(110.0));

        public TemperatureDUTSetPointDataBase SetPointData
        {
            get { return (TemperatureDUTSetPointDataBase)GetValue(SetPointDataProperty); }
            set { SetValue(SetPointDataProperty, value); }
        }
        /// <summary>
        /// Thickness is a struct, so GetValue returns a boxed copy and the cast unboxes it;
        /// changing the returned value does not change the property.
        /// </summary>
        public Thickness FistBorderThickness
        {
            get { return (Thickness)GetValue(FistBorderThicknessProperty); }
            set { SetValue(FistBorderThicknessProperty, value); }
        }


        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

        /// <summary>
        /// Defaults to false until a host sets or binds it.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty =
            DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(DigitalAnalogOutputWithRoundTrip), new PropertyMetadata(false));

        public DigitalAnalogOutputWithRoundTrip()
        {
            InitializeComponent();
        }


    }
}
