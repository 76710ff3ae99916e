/*
 * Code-behind for a WPF user control that lists pressure set-point data in a DataGrid. Two bool
 * dependency properties, IsShowTAR and IsEnableAltitudeCorrection, both false by default, let the
 * host set or bind them. When the grid selection changes, the control scrolls the grid to the
 * first test panel's selected set point. When IsEnabled changes, it passes the new state to its
 * child elements through UIHelper.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.Controls
{
    /// <summary>
    /// "通用"的试验数据显示
    /// </summary>
    public partial class UcGeneralTestDataView : UserControl
    {
        public UcGeneralTestDataView()
        {
            InitializeComponent();
        }

        public bool IsShowTAR
        {
            get { return (bool)base.GetValue(IsShowTARProperty); }
            set { base.SetValue(IsShowTARProperty, value); }
        }

        public static readonly DependencyProperty IsShowTARProperty =
            DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcGeneralTestDataView), new PropertyMetadata(false));
        

        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)base.GetValue(IsEnableAltitudeCorrectionProperty); }
            set { base.SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty =
            DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcGeneralTestDataView), new PropertyMetadata(false));

        /// <summary>
        /// The item scrolled to is the first panel's SelectedPressureSetPointData, not the grid's
        /// own SelectedItem, so other panels never decide what becomes visible.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is PressureTestProgramBaseViewModel))
                {
                    return;
                }
                PressureTestProgramBaseViewModel model = this.DataContext as PressureTestProgramBaseViewModel;
                // This guards the [0] index below: with a null or empty panel list the handler
                // returns without scrolling.
                if (model.UUTTestPanels == null || model.UUTTestPanels.Count == 0)
                {
                    return;
                }

                SetPointDataBase selectData = model.UUTTestPanels[0].SelectedPressureSetPointData;
                DataGrid dg = (DataGrid) sender;
                dg.ScrollIntoView(selectData);
            }
            catch (Exception)
            {
 
            }
            
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // e.NewValue is typed as object, so a non-bool value ends the handler before the cast
            // could throw.
            if (!(e.NewValue is bool)) return;
            var enable = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, enable);
        }
    }
}
