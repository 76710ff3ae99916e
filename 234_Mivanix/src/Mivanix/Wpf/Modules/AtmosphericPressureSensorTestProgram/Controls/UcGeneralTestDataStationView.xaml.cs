/*
 * Code-behind for a WPF user control that adds three boolean dependency properties for XAML to
 * bind to: IsShowTAR, IsEnableAltitudeCorrection and IsHorizontalLayout. All three default to
 * false. A change handler takes the control's new enabled value and, when it is a bool, passes it
 * with the sender to UIHelper.SetUIElementChildrenEnable.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.BaseData.Views;
using Cal2.Wpf.Modules.AtmosphericPressureSensorTestProgram.Domain;

namespace Cal2.Wpf.Modules.AtmosphericPressureSensorTestProgram.Controls
{
	public partial class UcGeneralTestDataStationView : UserControl
	{
		public UcGeneralTestDataStationView()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The registered name must match the wrapper property so that XAML bindings resolve;
		/// default metadata makes it read false until it is set or bound.
		/// </summary>
		public static readonly DependencyProperty IsShowTARProperty =
			DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));
		public bool IsShowTAR
		{
			get { return (bool)GetValue(IsShowTARProperty); }
			set { SetValue(IsShowTARProperty, value); }
		}
        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty =
            DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));
        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)GetValue(IsEnableAltitudeCorrectionProperty); }
            set { SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }
		/// <summary>
		/// The pattern check rejects null and any non-bool value, so the cast below cannot throw
		/// and such changes are ignored.
		/// </summary>
		private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if(e.NewValue is bool)
			{
                bool newValue = (bool)e.NewValue;
				UIHelper.SetUIElementChildrenEnable(sender, newValue);
			}
		}
		

		public bool IsHorizontalLayout
		{
			get { return (bool)GetValue(IsHorizontalLayoutProperty); }
			set { SetValue(IsHorizontalLayoutProperty, value); }
		}
		/// <summary>
		/// Declared after its wrapper, which is fine: static fields are initialized before any
		/// instance can call GetValue or SetValue.
		/// </summary>
		public static readonly DependencyProperty IsHorizontalLayoutProperty =
			DependencyProperty.Register("IsHorizontalLayout", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));

		
	}
}
