/*
 * Code-behind for a WPF user control that shows ISO17025 test data in a DataGrid. It registers the
 * bool dependency properties IsShowTAR and IsEnableAltitudeCorrection, both false by default. On
 * each grid selection change it scrolls to the selected pressure set point of the first panel,
 * when the DataContext is a GeneralTestProgramViewModel.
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
    public partial class UcISO17025_GeneralTestDataView : UserControl
    {
        public UcISO17025_GeneralTestDataView()
        {
            InitializeComponent();
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With any other DataContext, including null, the handler does nothing.
                if (!(this.DataContext is GeneralTestProgramViewModel))
                {
                    return;
                }
                // The as cast cannot yield null here, because the is check above has already
                // passed.
                GeneralTestProgramViewModel model = this.DataContext as GeneralTestProgramViewModel;
                if (model.UUTTestPanels == null || model.UUTTestPanels.Count == 0)
                {
                    return;
                }

                // Only the first test panel's selection is used; the grid's own SelectedItem is
                // not read.
                SetPointDataBase selectData = model.UUTTestPanels[0].SelectedPressureSetPointData;
                DataGrid dg = (DataGrid)sender;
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
            DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcISO17025_GeneralTestDataView), new PropertyMetadata(false));


        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)base.GetValue(IsEnableAltitudeCorrectionProperty); }
            set { base.SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty =
            DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcISO17025_GeneralTestDataView), new PropertyMetadata(false));
    }
}
