/*
 * Code-behind for a user control that exposes two bindable boolean flags and keeps its data grid
 * scrolled to the current set point. On each selection change it reads the selected pressure set
 * point of the first test panel from a GeneralTestProgramViewModel DataContext. It then scrolls
 * the grid to that set point. Any other DataContext, or a null or empty panel list, makes the
 * handler return without scrolling.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcISO17025_GeneralTestDataView.xaml 的交互逻辑
    /// </summary>
    public partial class UcISO17025_GeneralTestDataView : UserControl
    {
        /// <summary>
        /// Both flags are registered with a default of false, so they stay off until a binding or
        /// setter changes them.
        /// </summary>
        public static readonly DependencyProperty IsShowTARProperty  = DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcISO17025_GeneralTestDataView), new PropertyMetadata(false));

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty  = DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcISO17025_GeneralTestDataView), new PropertyMetadata(false));

        public bool IsShowTAR
        {
            get { return (bool)GetValue(IsShowTARProperty); }
            set { SetValue(IsShowTARProperty, value); }
        }

        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)GetValue(IsEnableAltitudeCorrectionProperty); }
            set { SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }

        public UcISO17025_GeneralTestDataView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only panel index 0 is read, so with several panels the grid follows the first panel's
        /// selection.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is GeneralTestProgramViewModel)) return;

                var currentContext = this.DataContext as GeneralTestProgramViewModel;
                if (currentContext.UUTTestPanels == null || currentContext.UUTTestPanels.Count == 0) return;
                
                //TestPanel:ForGeneral每一个PressureGauge，只有一份"压力设定点设定参数"
                SetPointDataBase setPointData = currentContext.UUTTestPanels[0].SelectedPressureSetPointData;

                // The cast assumes the handler is wired to a DataGrid's SelectionChanged event.
                var dataGrid = (DataGrid) sender;
                // The set point object itself is passed as the item to bring into view.
                dataGrid.ScrollIntoView(setPointData);

            }
            catch (Exception)
            {
            }
               
        }
    }
}
