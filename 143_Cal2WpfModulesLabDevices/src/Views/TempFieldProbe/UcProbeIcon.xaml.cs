/*
 * Draws a probe icon made of a sensor type label and one of three wiring graphics, chosen by the
 * wire count. Wires and SubTypeName are dependency properties whose change callbacks update the
 * named XAML elements. The control can therefore be driven by bindings or by calling Initialize
 * from code.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.LabDevices.Views.TempFieldProbe
{
    /// <summary>
    /// UcProbeIcon.xaml 的交互逻辑
    /// </summary>
    public partial class UcProbeIcon : UserControl
    {
        public UcProbeIcon()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Constructor for creating the icon in code. InitializeComponent must run first so that
        /// the named elements exist before Initialize touches them.
        /// </summary>
        public UcProbeIcon(string sensorName,int wires)
        {
            this.InitializeComponent();
            this.Initialize(sensorName,wires);
        }

        /// <summary>
        /// Sets the label text directly rather than through SubTypeName, so SubTypeName keeps its
        /// old value and a later change to it overwrites this text. If wires equals the current
        /// Wires value, no callback runs and the graphics stay as they are; for example,
        /// Initialize(name, 0) on a new icon leaves the XAML's default graphics.
        /// </summary>
        public void Initialize(string sensorName, int wires)
        {
            Wires = wires;
            this.tbSensorType.Text = sensorName;
        }


        #region Dependency Properties
        /// <summary>
        /// Default is 0, and the callback runs only on a change, so the grids keep their XAML
        /// visibility until Wires is first set to a value other than 0.
        /// </summary>
        public static readonly DependencyProperty WiresProperty =
        DependencyProperty.Register(
            "Wires",
            typeof(int),
            typeof(UcProbeIcon),
            new PropertyMetadata(0, new PropertyChangedCallback(WiresPropertyChanged)));

        /// <summary>
        /// Shows exactly one wiring graphic: 4 selects four wires, 3 selects three wires, and any
        /// other value, such as 2, 0 or 5, falls back to the two-wire graphic.
        /// </summary>
        static void WiresPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var tILable = (UcProbeIcon)sender;
            if (e.NewValue != null)
            {
                if ((int)e.NewValue == 4)
                {
                    tILable.gridTwoWires.Visibility = Visibility.Collapsed;
                    tILable.gridThreeWires.Visibility = Visibility.Collapsed;
                    tILable.gridFourWires.Visibility = Visibility.Visible;
                }
                else if((int)e.NewValue == 3)
                {
                    tILable.gridTwoWires.Visibility = Visibility.Collapsed;
                    tILable.gridThreeWires.Visibility = Visibility.Visible;
                    tILable.gridFourWires.Visibility = Visibility.Collapsed;
                }
                else
                {
                    tILable.gridTwoWires.Visibility = Visibility.Visible;
                    tILable.gridThreeWires.Visibility = Visibility.Collapsed;
                    tILable.gridFourWires.Visibility = Visibility.Collapsed;
                }
            }
        }

        public int Wires
        {
            get
            {
                return (int)GetValue(WiresProperty);
            }
            set
            {
                SetValue(WiresProperty, value);
            }
        }

        /// <summary>
        /// Default is an empty string; as with Wires, the label changes only when a different value
        /// is set.
        /// </summary>
        public static readonly DependencyProperty SubTypeNameProperty =
        DependencyProperty.Register(
            "SubTypeName",
            typeof(string),
            typeof(UcProbeIcon),
            new PropertyMetadata("", new PropertyChangedCallback(SubTypeNamePropertyChanged)));

        /// <summary>
        /// Copies the text of the new value into the sensor type label.
        /// </summary>
        static void SubTypeNamePropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var tILable = (UcProbeIcon)sender;
            tILable.tbSensorType.Text = e.NewValue.ToString();
        }

        public string SubTypeName
        {
            get
            {
                return (string)GetValue(SubTypeNameProperty);
            }
            set
            {
                SetValue(SubTypeNameProperty, value);
            }
        }

        #endregion

    }
}
