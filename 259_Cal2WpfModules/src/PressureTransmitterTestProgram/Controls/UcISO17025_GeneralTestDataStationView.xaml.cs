/*
 * Code-behind for a WPF user control that shows ISO17025 test data in a DataGrid for a station
 * view. It registers three bool dependency properties for the host to set or bind: IsShowTAR,
 * IsEnableAltitudeCorrection and IsHorizontalLayout, each false by default. When the grid
 * selection changes, it checks that the DataContext is a GeneralTestProgramViewModel with at least
 * one test panel. If so, it scrolls the grid to the first panel's selected pressure set point.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.Controls
{
    /// <summary>
    /// "ISO17025"的试验数据显示
    /// </summary>
    public partial class UcISO17025_GeneralTestDataStationView : UserControl
    {
        public UcISO17025_GeneralTestDataStationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The target is read from the view model rather than from e or the grid's SelectedItem, so
        /// the first panel's selected set point decides what becomes visible.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is GeneralTestProgramViewModel))
                {
                    return;
                }
                GeneralTestProgramViewModel model = this.DataContext as GeneralTestProgramViewModel;
                // Returning on a null or empty list keeps UUTTestPanels[0] from being read out of
                // range.
                if (model.UUTTestPanels == null || model.UUTTestPanels.Count == 0)
                {
                    return;
                }

                SetPointDataBase selectData = model.UUTTestPanels[0].SelectedPressureSetPointData;
                // The cast assumes the event comes from a DataGrid; any other sender throws and
                // lands in the catch below.
                DataGrid dg = (DataGrid) sender;
                dg.ScrollIntoView(selectData);
            }
            catch (Exception)
            {

            }
        }

        public bool IsShowTAR
        {
            get { return (bool)base.GetValue(IsShowTARProperty); }
            set { base.SetValue(IsShowTARProperty, value); }
        }

        public static readonly DependencyProperty IsShowTARProperty =
            DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcISO17025_GeneralTestDataStationView), new PropertyMetadata(false));


        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)base.GetValue(IsEnableAltitudeCorrectionProperty); }
            set { base.SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty =
            DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcISO17025_GeneralTestDataStationView), new PropertyMetadata(false));

        public bool IsHorizontalLayout
        {
            get { return (bool)base.GetValue(IsHorizontalLayoutProperty); }
            set { base.SetValue(IsHorizontalLayoutProperty, value); }
        }

        public static readonly DependencyProperty IsHorizontalLayoutProperty =
            DependencyProperty.Register("IsHorizontalLayout", typeof (bool), typeof (UcISO17025_GeneralTestDataStationView),
                                        new PropertyMetadata(false));

    }
}
