/*
 * A WPF user control that exposes three boolean dependency properties, each defaulting to false.
 * Whenever its grid's selection changes, it scrolls the grid to the pressure set point selected on
 * the first test panel of a GeneralTestProgramViewModel data context.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Properties;
using Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.ViewModels;

namespace Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Controls
{
	/// <summary>
	/// UcGeneralTestDataStationView.xaml 的交互逻辑
	/// </summary>
	public partial class UcGeneralTestDataStationView : UserControl
	{
		/// <summary>
		/// Bindings and styles set this through the property system, bypassing the CLR wrapper
		/// below, so logic added to the wrapper's setter would not run for them.
		/// </summary>
		public static readonly DependencyProperty IsShowTARProperty = DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));

		public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty = DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));

		public static readonly DependencyProperty IsHorizontalLayoutProperty = DependencyProperty.Register("IsHorizontalLayout", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));

		public bool IsShowTAR
		{
			get
			{
				return (bool)GetValue(IsShowTARProperty);
			}
			set
			{
				SetValue(IsShowTARProperty, value);
			}
		}

		public bool IsEnableAltitudeCorrection
		{
			get
			{
				return (bool)GetValue(IsEnableAltitudeCorrectionProperty);
			}
			set
			{
				SetValue(IsEnableAltitudeCorrectionProperty, value);
			}
		}

		public bool IsHorizontalLayout
		{
			get
			{
				return (bool)GetValue(IsHorizontalLayoutProperty);
			}
			set
			{
				SetValue(IsHorizontalLayoutProperty, value);
			}
		}

		public UcGeneralTestDataStationView()
		{
			InitializeComponent();
		}

		private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Any exception from the lookup or the scroll is swallowed by the empty catch, so
			// selection changes never propagate an error.
			try
			{
				if (!(base.DataContext is GeneralTestProgramViewModel))
				{
					return;
				}
				GeneralTestProgramViewModel generalTestProgramViewModel = base.DataContext as GeneralTestProgramViewModel;
				if (generalTestProgramViewModel.UUTTestPanels != null && generalTestProgramViewModel.UUTTestPanels.Count != 0)
				{
					// Scrolls to the first panel's selection, not to e.AddedItems, so only panel 0
					// drives scrolling; with a null or empty panel list the grid stays where it
					// is.
					SetPointDataBase selectedPressureSetPointData = generalTestProgramViewModel.UUTTestPanels[0].SelectedPressureSetPointData;
					DataGrid dataGrid = (DataGrid)sender;
					dataGrid.ScrollIntoView(selectedPressureSetPointData);
				}
			}
			catch
			{
			}
		}
	}
}
