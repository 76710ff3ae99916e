/*
 * Builds the station-mode configuration screen at load time by choosing child views from the data
 * context's view model type and the unit-under-test type ID. A pressure view model fills the
 * verification-profile panel and the settings grid, and for dial gauges also the custom-business
 * panel. An electrical or process view model fills only the profile panel. Every child view
 * receives this view's own data context, so they all bind to one view model. Two further handlers
 * control mouse-wheel scrolling and keyboard focus on tab changes.
 */
using Cal2.Wpf.Modules.PressureTestConfiguration.Views;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views.PressureInstruments.AtmosphericPressureSensor;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views.PressureInstruments.DigitalBarometerViews;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views.PressureInstruments.PressureRegulatorWithFlowmeterViews;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views.PressureInstruments.BloodPressureSimulaterViews;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views.PressureInstruments.LocomotivePressureGaugeViews;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Wpf.ModuleBase;
namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
	[ExportUIVisualizer("Cal2UI_PressureTestProgram_PressureStationModeConfigView")]
	public partial class PressureStationModeConfigView
	{
		public PressureStationModeConfigView()
		{
			InitializeComponent();
			// The child views depend on DataContext, so the choice is made on Loaded rather than
			// in the constructor.
			this.Loaded += PressureStationModeConfigView_Loaded;
		}		
		private void PressureStationModeConfigView_Loaded(object sender, RoutedEventArgs e)
		{
			#region 压力检测站
            // The as-cast gives null for any other view model type, and the whole pressure block
            // is then skipped.
            PressureStationModeConfigBaseViewModel viewModel = base.DataContext as PressureStationModeConfigBaseViewModel;
			if (viewModel != null)
			{
                // Only the settings grid is emptied here; the profile and custom-business panels
                // keep whatever children they already hold.
                this.grdVisibilityConfig.Children.Clear();
				// An ID that matches no case adds nothing, so the grid stays empty after the clear
				// above.
				switch (viewModel.TestConfiguration.UUTType.UUTTypeID)
				{
                    // The two dial gauge types share one set of views, and this is the only case
                    // that also fills the customBusiness panel.
                    case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:    //指针式压力表
                    case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE:    //最小压力表（专用）
                        this.stackPanelVerificationProfile.Children.Add(new DialPressureGaugeProfileView { DataContext = base.DataContext });
                        this.grdVisibilityConfig.Children.Add(new DialPressureGaugeStationSettingView { DataContext = base.DataContext });
                        this.customBusiness.Children.Add(new DialPressureGaugeStationCustomBusinessSettingView { DataContext = base.DataContext });
                        break;
                    case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE:    //数显式压力表
                        this.stackPanelVerificationProfile.Children.Add(new DigitalPressureGaugeProfileView { DataContext = base.DataContext });
                        this.grdVisibilityConfig.Children.Add(new DigitalPressureGaugeStationSettingView { DataContext = base.DataContext });
                        break;
                    case UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE:    //机车压力表
                        this.stackPanelVerificationProfile.Children.Add(new LocomotivePressureGaugeProfileStationView { DataContext = base.DataContext });
                        this.grdVisibilityConfig.Children.Add(new LocomotivePressureGaugeStationSettingView { DataContext = base.DataContext });
                        break;
                    case UUTTypeConstant.P_DIGITAL_BAROMETER:    // 数字气压计
                        this.stackPanelVerificationProfile.Children.Add(new DigitalBarometerProfileStationView { DataContext = base.DataContext });
                        this.grdVisibilityConfig.Children.Add(new DigitalBarometerStationSettingView { DataContext = base.DataContext });
                        break;
                    case UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR:    //大气压力传感器
                        this.stackPanelVerificationProfile.Children.Add(new AtmosphericPressureSensorProfileStationView { DataContext = base.DataContext });
                        this.grdVisibilityConfig.Children.Add(new AtmosphericPressureSensorStationSettingView { DataContext = base.DataContext });
                        break;
                    case UUTTypeConstant.P_TRANSMITTER:    //压力变送器
                        this.stackPanelVerificationProfile.Children.Add(new PressureTransmitterProfileView { DataContext = base.DataContext });
                        this.grdVisibilityConfig.Children.Add(new PressureTransmitterStationSettingView { DataContext = base.DataContext });
                        break;
                    case UUTTypeConstant.P_PRESSURE_SCANNER:    //电子式压力扫描阀
                        this.stackPanelVerificationProfile.Children.Add(new PressureScannerProfileStationView { DataContext = base.DataContext });
                        this.grdVisibilityConfig.Children.Add(new PressureScannerStationSettingView { DataContext = base.DataContext });
                        break;
                    case UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR:    //血压仪计
                        this.stackPanelVerificationProfile.Children.Add(new BloodPressureSimulaterProfileStationView { DataContext = base.DataContext });
                        // The settings view is named with its full namespace,
                        // Cal2.Wpf.Modules.PressureTestConfiguration.Views.
                        this.grdVisibilityConfig.Children.Add(new Cal2.Wpf.Modules.PressureTestConfiguration.Views.BloodPressureSimulaterStationSettingView { DataContext = base.DataContext });
                        break;
                    case UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER:     // 减压器带流量计小流量校准装置
                        this.stackPanelVerificationProfile.Children.Add(new PressureRegulatorWithFlowmeterProfileStationView { DataContext = base.DataContext });
                        this.grdVisibilityConfig.Children.Add(new PressureRegulatorWithFlowmeterStationSettingView { DataContext = base.DataContext });
                        break;
                }
            }

			#endregion

			#region 电子检测站
			// This check does not depend on the pressure block above, and the else branch further
			// down belongs to this if.
			var electricalVM = base.DataContext as ElectricalStationModeConfigBaseViewModel;
			if (electricalVM != null)
            {
                // Electrical types add only a profile view, so after this clear the settings grid
                // stays empty.
                this.grdVisibilityConfig.Children.Clear();
                switch (electricalVM.TestConfiguration.UUTType.UUTTypeID)
                {
                    // Handheld and benchtop multimeters each get their own profile view. Any other
                    // electrical type ID adds nothing.
                    case UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD:     // 数字多用表
                        this.stackPanelVerificationProfile.Children.Add(new DigitalMultimeterProfileStationView { DataContext = base.DataContext });
                        break;
                    case UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP:     // 台式数字多用表
                        this.stackPanelVerificationProfile.Children.Add(new BenchtopDigitalMultimeterProfileStationView { DataContext = base.DataContext });
                        break;
                }
            }
			#endregion

			#region 过程检测站
            else
            {
                // This runs only when the data context is not an electrical view model, which
                // includes the case where the pressure block has already run. It acts only if the
                // data context is also a process view model.
                var prscVM = base.DataContext as ProcessStationModeConfigBaseViewModel;
                if (prscVM != null)
                {
                    this.grdVisibilityConfig.Children.Clear();
                    switch (prscVM.TestConfiguration.UUTType.UUTTypeID)
                    {
                        // Process types put their station-setting views into the profile panel,
                        // not into the settings grid.
                        case UUTTypeConstant.PRO_TEMPERATURE_DISPLAY:    // 温度指示调节仪表 
                            this.stackPanelVerificationProfile.Children.Add(new TemperatureIndicatorsStationSettingView { DataContext = base.DataContext });
                            break;
                        case UUTTypeConstant.PRO_DIGITAL_INDICATOR:     // 数字指示调节仪表
                            this.stackPanelVerificationProfile.Children.Add(new DigitalIndicatorsStationSettingView { DataContext = base.DataContext });
                            break;
                    }
                }
            }
			#endregion
		}

		/// <summary>
		/// Handles PreviewMouseWheel on each tab's ScrollViewer. It raises a new bubbling
		/// MouseWheel event with the ScrollViewer as source, using the same device, timestamp and
		/// delta. The original event is marked handled, so the viewer does not scroll twice.
		/// </summary>
		private void MouseWheel(object sender, MouseWheelEventArgs e)
		{
			var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
			eventArg.RoutedEvent = MouseWheelEvent;
			eventArg.Source = sender;
			e.Handled = true;
			(sender as UIElement).RaiseEvent(eventArg);
		}

		private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Removes keyboard focus from whichever element holds it, so no control on the tab
			// being left keeps focus after the switch.
			Keyboard.ClearFocus();
		}
	}
}
