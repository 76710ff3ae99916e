/*
 * Code-behind for a user control that shows one of three reference-data panels: TCRefData,
 * OtherSensorRefData or TemperatureGaugeRefData. The choice depends on a temperature set point and
 * the IsInputWithTemperature flag. Setting either property re-runs the choice through
 * RefreshRefDataVisibility. A PropertyObserver kept in po also carries a handler, registered for
 * the set point's ReferenceType, that re-runs it. Each new non-null set point gets a fresh
 * observer after the old one is disposed, and Dispose releases the current one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Cal2.Core;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// originalRefData.xaml 的交互逻辑
    /// </summary>
    public partial class OriginalRefData : UserControl, IDisposable
    {
        public static readonly DependencyProperty SetPointDataProperty =
			DependencyProperty.Register("SetPointData", typeof(TemperatureDUTSetPointDataBase), 
			typeof(OriginalRefData), new PropertyMetadata(null, SetPointDataChanged));
		public TemperatureDUTSetPointDataBase SetPointData
		{
			get { return (TemperatureDUTSetPointDataBase)GetValue(SetPointDataProperty); }
			set { SetValue(SetPointDataProperty, value); }
		}
		private static void SetPointDataChanged(DependencyObject d, 
			DependencyPropertyChangedEventArgs e)
		{
			OriginalRefData ctrl = d as OriginalRefData;
			var temp = e.NewValue as TemperatureDUTSetPointDataBase;
			// A null new value returns here, before the refresh. The panels and the observer of
			// the previous set point then stay as they were.
			if (ctrl == null || temp == null) return;

			// The panels are refreshed at once for the new set point, not only when its
			// ReferenceType later changes.
			ctrl.RefreshRefDataVisibility();
			// The previous observer is disposed and cleared before a new one is made, so po holds
			// at most one observer at a time.
			if (ctrl.po != null)
			{
				ctrl.po.Dispose();
				ctrl.po = null;
			}
			ctrl.po = new PropertyObserver<TemperatureDUTSetPointDataBase>(temp);
			// ReferenceType is the only set-point property RefreshRefDataVisibility reads, so it
			// is the one the handler is registered for.
			ctrl.po.RegisterHandler(t => t.ReferenceType, h =>
			{
				ctrl.RefreshRefDataVisibility();
			});
		}

		public static readonly DependencyProperty IsInputWithTemperatureProperty =
			DependencyProperty.Register("IsInputWithTemperature", typeof(bool),
			typeof(OriginalRefData), new PropertyMetadata(false, IsInputWithTemperatureChanged));
		public bool IsInputWithTemperature
		{
			get { return (bool)GetValue(IsInputWithTemperatureProperty); }
			set { SetValue(IsInputWithTemperatureProperty, value); }
		}
		private static void IsInputWithTemperatureChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			OriginalRefData ctrl = d as OriginalRefData;
			// Any change to the flag re-runs the choice. A value of true forces
			// TemperatureGaugeRefData whatever the reference type.
			if (ctrl != null) ctrl.RefreshRefDataVisibility();
		}
		
		/// <summary>
		/// Exactly one of the three panels is visible after each call. TCRefData shows only for
		/// TC and OtherSensorRefData only for OtherTemperatureSensor, and only when input is not with
		/// temperature. Every other case, including a null SetPointData, falls back to
		/// TemperatureGaugeRefData.
		/// </summary>
		public void RefreshRefDataVisibility()
		{
			if (SetPointData != null && !IsInputWithTemperature &&
				SetPointData.ReferenceType == TSetPointReferenceType.TC)
			{
				TCRefData.Visibility = Visibility.Visible;
				OtherSensorRefData.Visibility = Visibility.Collapsed;
				TemperatureGaugeRefData.Visibility = Visibility.Collapsed;
			}
			else if (SetPointData != null && !IsInputWithTemperature &&
					SetPointData.ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
			{
				TCRefData.Visibility = Visibility.Collapsed;
				OtherSensorRefData.Visibility = Visibility.Visible;
				TemperatureGaugeRefData.Visibility = Visibility.Collapsed;
			}
			else
			{
				TCRefData.Visibility = Visibility.Collapsed;
				OtherSensorRefData.Visibility = Visibility.Collapsed;
				TemperatureGaugeRefData.Visibility = Visibility.Visible;
			}
		}

        /// <summary>
        /// Thickness is a value type, so the default passed to PropertyMetadata here must be a
        /// Thickness rather than null.
        /// </summary>
        public static readonly DependencyProperty FistBorderThicknessProperty =
            DependencyProperty.Register("FistBorderThickness", typeof(Thickness), 
            typeof(OriginalRefData), new PropertyMetadata(default(Thickness)));
		public Thickness FistBorderThickness
		{
			get { return (Thickness)GetValue(FistBorderThicknessProperty); }
			set { SetValue(FistBorderThicknessProperty, value); }
		}

		/// <summary>
		/// The default must be the double 110.0. WPF rejects a default whose type does not match
		/// the registered double type, so an int literal 110 would fail registration.
		/// </summary>
		public static readonly DependencyProperty BorderWidthProperty =
            DependencyProperty.Register("BorderWidth", typeof(double),
			typeof(OriginalRefData), new PropertyMetadata(110.0));
		public double BorderWidth
		{
			get { return (double)GetValue(BorderWidthProperty); }
			set { SetValue(BorderWidthProperty, value); }
		}

        /// <summary>
        /// Observer attached to the current SetPointData. It is null until the first non-null set
        /// point arrives, and again after Dispose.
        /// </summary>
        PropertyObserver<TemperatureDUTSetPointDataBase> po = null;

		public static readonly DependencyProperty IsNoEditingProperty =
            DependencyProperty.Register("IsNoEditing", typeof(bool),
			typeof(OriginalRefData), new PropertyMetadata(false));

		public bool IsNoEditing
		{
			get { return (bool)GetValue(IsNoEditingProperty); }
			set { SetValue(IsNoEditingProperty, value); }
		}

        public OriginalRefData()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            // po is cleared after disposal, so a second Dispose call finds it null and does
            // nothing.
            if (po != null) po.Dispose();
            po = null;
        }
    }
}
