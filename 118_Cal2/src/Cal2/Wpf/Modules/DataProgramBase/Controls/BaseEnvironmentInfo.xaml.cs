/*
 * Code-behind for a user control that exposes its layout and appearance settings as dependency
 * properties, so a host can set them in markup, styles or bindings. Each CLR property below only
 * wraps GetValue and SetValue on its registered field. None registers a change callback or
 * coercion, so a new value takes effect only through whatever in the control's XAML binds to it.
 * The defaults in each PropertyMetadata apply until a host sets a value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.TestData;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.DataProgramBase.Controls
{
	/// <summary>
	/// BaseEnvironmentInfo.xaml 的交互逻辑
	/// </summary>
	public partial class BaseEnvironmentInfo : UserControl
	{
		/// <summary>
		/// Defaults to false. The registered default must match the property type exactly, because
		/// WPF rejects a mismatched default at registration.
		/// </summary>
		public static readonly DependencyProperty IsImageTitleProperty
		= DependencyProperty.Register("IsImageTitle", typeof(bool), typeof(BaseEnvironmentInfo), new PropertyMetadata(false));
		public static readonly DependencyProperty OrientationProperty
		= DependencyProperty.Register("Orientation", typeof(Orientation), typeof(BaseEnvironmentInfo), new PropertyMetadata(Orientation.Vertical));

		/// <summary>
		/// Defaults to a fixed width of 20 device-independent pixels, and a host can pass a star or
		/// Auto GridLength instead.
		/// </summary>
		public static readonly DependencyProperty TitleRightWidthProperty
		= DependencyProperty.Register("TitleRightWidth", typeof(GridLength), typeof(BaseEnvironmentInfo), new PropertyMetadata(new GridLength(20)));

		public static readonly DependencyProperty TitleWidthProperty
		= DependencyProperty.Register("TitleWidth", typeof(GridLength), typeof(BaseEnvironmentInfo), new PropertyMetadata(new GridLength(110)));

		/// <summary>
		/// The default is 0 left, 5 top, 0 right and 5 bottom, which gives a 5-pixel gap above and
		/// below each element.
		/// </summary>
		public static readonly DependencyProperty ElementMarginProperty
		= DependencyProperty.Register("ElementMargin", typeof(Thickness), typeof(BaseEnvironmentInfo), new PropertyMetadata(new Thickness(0, 5, 0, 5)));

		public static readonly DependencyProperty ValueColumnLengthProperty
		= DependencyProperty.Register("ValueColumnLength", typeof(GridLength), typeof(BaseEnvironmentInfo), new PropertyMetadata(new GridLength(140)));

		/// <summary>
		/// Written as 60.0 rather than 60 because an int default for a double property would throw
		/// when the static field is registered.
		/// </summary>
		public static readonly DependencyProperty RangeInputTextBoxWidthProperty
		= DependencyProperty.Register("RangeInputTextBoxWidth", typeof(double), typeof(BaseEnvironmentInfo), new PropertyMetadata(60.0));

		public static readonly DependencyProperty ValueInputTextBoxWidthProperty
		= DependencyProperty.Register("ValueInputTextBoxWidth", typeof(double), typeof(BaseEnvironmentInfo), new PropertyMetadata(140.0));

		public static readonly DependencyProperty IsShowAtmosphereProperty
		= DependencyProperty.Register("IsShowAtmosphere", typeof(bool), typeof(BaseEnvironmentInfo), new PropertyMetadata(true));
		public static readonly DependencyProperty IsShowConverButtonProperty
			= DependencyProperty.Register("IsShowConverButton", typeof(bool), typeof(BaseEnvironmentInfo), new PropertyMetadata(true));

		public static readonly DependencyProperty IsUnitSharedSizeScopeProperty
		= DependencyProperty.Register("IsUnitSharedSizeScope", typeof(bool), typeof(BaseEnvironmentInfo), new PropertyMetadata(true));

		public static readonly DependencyProperty InputTextFontSizeProperty
		= DependencyProperty.Register("InputTextFontSize", typeof(double), typeof(BaseEnvironmentInfo), new PropertyMetadata(14.0));

		/// <summary>
		/// This brush is created once with the metadata, so every instance that keeps the default
		/// shares the same black brush object.
		/// </summary>
		public static readonly DependencyProperty TitleForegroundProperty
			= DependencyProperty.Register("TitleForeground", typeof(Brush), typeof(BaseEnvironmentInfo), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

		/// <summary>
		/// InitializeComponent loads the compiled XAML and connects its named elements, so nothing
		/// in the control can use those elements before it runs.
		/// </summary>
		public BaseEnvironmentInfo()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Bindings and styles read and write IsImageTitleProperty directly and bypass this
		/// wrapper. Logic added to any of these getters or setters would therefore not run for
		/// them; put it in a property-changed callback in the metadata instead.
		/// </summary>
		public bool IsImageTitle
		{
			get
			{
				return (bool)GetValue(IsImageTitleProperty);
			}
			set
			{
				SetValue(IsImageTitleProperty, value);
			}
		}

		public Orientation Orientation
		{
			get
			{
				return (Orientation)GetValue(OrientationProperty);
			}
			set
			{
				SetValue(OrientationProperty, value);
			}
		}

		public GridLength TitleRightWidth
		{
			get
			{
				return (GridLength)GetValue(TitleRightWidthProperty);
			}
			set
			{
				SetValue(TitleRightWidthProperty, value);
			}
		}
		public GridLength TitleWidth
		{
			get
			{
				return (GridLength)GetValue(TitleWidthProperty);
			}
			set
			{
				SetValue(TitleWidthProperty, value);
			}
		}

		public Thickness ElementMargin
		{
			get
			{
				return (Thickness)GetValue(ElementMarginProperty);
			}
			set
			{
				SetValue(ElementMarginProperty, value);
			}
		}

		public GridLength ValueColumnLength
		{
			get
			{
				return (GridLength)GetValue(ValueColumnLengthProperty);
			}
			set
			{
				SetValue(ValueColumnLengthProperty, value);
			}
		}

		public double RangeInputTextBoxWidth
		{
			get
			{
				return (double)GetValue(RangeInputTextBoxWidthProperty);
			}
			set
			{
				SetValue(RangeInputTextBoxWidthProperty, value);
			}
		}

		public double ValueInputTextBoxWidth
		{
			get
			{
				return (double)GetValue(ValueInputTextBoxWidthProperty);
			}
			set
			{
				SetValue(ValueInputTextBoxWidthProperty, value);
			}
		}


		public bool IsShowAtmosphere
		{
			get
			{
				return (bool)GetValue(IsShowAtmosphereProperty);
			}
			set
			{
				SetValue(IsShowAtmosphereProperty, value);
			}
		}

		public bool IsShowConverButton
		{
			get
			{
				return (bool)GetValue(IsShowConverButtonProperty);
			}
			set
			{
				SetValue(IsShowConverButtonProperty, value);
			}
		}
		public bool IsUnitSharedSizeScope
		{
			get
			{
				return (bool)GetValue(IsUnitSharedSizeScopeProperty);
			}
			set
			{
				SetValue(IsUnitSharedSizeScopeProperty, value);
			}
		}
		public double InputTextFontSize
		{
			get
			{
				return (double)GetValue(InputTextFontSizeProperty);
			}
			set
			{
				SetValue(InputTextFontSizeProperty, value);
			}
		}

		public Brush TitleForeground
		{
			get
			{
				return (Brush)GetValue(TitleForegroundProperty);
			}
			set
			{
				SetValue(TitleForegroundProperty, value);
			}
		}

	}
}
