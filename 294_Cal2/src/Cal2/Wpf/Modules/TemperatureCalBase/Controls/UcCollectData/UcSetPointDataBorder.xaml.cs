/*
 * Code-behind for a Border that paints its own background from three inputs. Changing Property1 or
 * Property2 recomputes IsChangeBackground as whether both are non-null and equal. Any change to
 * IsChangeBackground or DefaultDarkBackground repaints through SetBackGround. The highlight brush
 * takes priority. Otherwise DefaultDarkBackground picks between the darker brush and white.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCollectData
{
    /// <summary>
    /// UcSetPointDataBorder.xaml 的交互逻辑
    /// </summary>
    public partial class UcSetPointDataBorder : Border
    {
        public UcSetPointDataBorder()
        {
            InitializeComponent();
            // Needed because both boolean properties default to false and their callbacks run only
            // on a change, so SetBackGround is not called at construction. White matches what it
            // would choose.
            this.Background = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// Typed as object so that values of any type can be compared with Property2 through
        /// object.Equals.
        /// </summary>
        public object Property1
        {
            get { return GetValue(Property1Property); }
            set { SetValue(Property1Property, value); }
        }

        // Using a DependencyProperty as the backing store for Property1.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty Property1Property =
            DependencyProperty.Register("Property1", typeof(object), typeof(UcSetPointDataBorder), new PropertyMetadata(null, Property1ChangedCallback));

        /// <summary>
        /// Both comparand callbacks go through SetBackGroundByCompareProperty, so the order in
        /// which the two values arrive does not matter. The result always reflects the latest pair.
        /// </summary>
        private static void Property1ChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcSetPointDataBorder Setpoint = d as UcSetPointDataBorder;
            if (Setpoint != null)
            {
                Setpoint.SetBackGroundByCompareProperty();
            }
        }

        public object Property2
        {
            get { return GetValue(Property2Property); }
            set { SetValue(Property2Property, value); }
        }

        // Using a DependencyProperty as the backing store for Property2.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty Property2Property =
            DependencyProperty.Register("Property2", typeof(object), typeof(UcSetPointDataBorder), new PropertyMetadata(null, Property2ChangedCallback));

        private static void Property2ChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcSetPointDataBorder Setpoint = d as UcSetPointDataBorder;
            if (Setpoint != null)
            {
                Setpoint.SetBackGroundByCompareProperty();
            }
        }
        #region 依赖属性

        private void SetBackGroundByCompareProperty()
        {
            // Example: two boxed ints of 5 are equal and turn the highlight on. An int 5 against a
            // double 5.0 is not equal under Int32.Equals, and a null on either side always gives
            // false.
            IsChangeBackground = Property1 != null && Property2 != null && Property1.Equals(Property2);
            // Called explicitly because assigning an unchanged IsChangeBackground does not fire
            // its callback. When the value does change, the background is set twice with the same
            // result.
            SetBackGround();
        }

        /// <summary>
        /// 用于确定改不改变背景色
        /// 根据Property1与Property2是否相等
        /// </summary>
        public static readonly DependencyProperty IsChangeBackgroundProperty =
            DependencyProperty.Register(
            "IsChangeBackground",
            typeof(bool),
            typeof(UcSetPointDataBorder),
            new PropertyMetadata(
                false,
                new PropertyChangedCallback(IsChangeBackgroundChangedCallback)
                )
            );

        /// <summary>
        /// Can also be set directly, but the next change of Property1 or Property2 overwrites it
        /// with the comparison result.
        /// </summary>
        public bool IsChangeBackground
        {
            get
            {
                return (bool)GetValue(IsChangeBackgroundProperty);
            }
            set
            {
                SetValue(IsChangeBackgroundProperty, value);
            }
        }
        private static void IsChangeBackgroundChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcSetPointDataBorder Setpoint = d as UcSetPointDataBorder;
            if (Setpoint != null)
                Setpoint.SetBackGround();
        }

        /// <summary>
        /// 设置是否默认为灰色背景
        /// </summary>
        public static readonly DependencyProperty DefaultDarkBackgroundProperty =
            DependencyProperty.Register(
            "DefaultDarkBackground",
            typeof(bool),
            typeof(UcSetPointDataBorder),
            new PropertyMetadata(
                false,
                new PropertyChangedCallback(DefaultDarkBackgroundChangedCallback)
                )
            );

        /// <summary>
        /// Only affects the result while IsChangeBackground is false.
        /// </summary>
        public bool DefaultDarkBackground
        {
            get
            {
                return (bool)GetValue(DefaultDarkBackgroundProperty);
            }
            set
            {
                SetValue(DefaultDarkBackgroundProperty, value);
            }
        }
        private static void DefaultDarkBackgroundChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcSetPointDataBorder Setpoint = d as UcSetPointDataBorder;
            if (Setpoint != null)
                Setpoint.SetBackGround();
        }
        #endregion

        /// <summary>
        /// Creates a new SolidColorBrush on each call. The highlight check comes first, so a match
        /// overrides DefaultDarkBackground.
        /// </summary>
        private void SetBackGround()
        {
            if (IsChangeBackground)
            {
                // ConvertFromString parses the hex string and returns a boxed Color, which the
                // cast unboxes for the brush.
                this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFB9"));
            }
            else
            {
                if (DefaultDarkBackground)
                    this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e9e9e9"));
                else
                    this.Background = new SolidColorBrush(Colors.White);
            }
        }
    }
}
