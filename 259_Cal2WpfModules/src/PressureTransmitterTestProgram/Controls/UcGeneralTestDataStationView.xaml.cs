/*
 * Code-behind for a WPF control that shows a station's test data grid. It exposes three bool
 * dependency properties, IsShowTAR, IsEnableAltitudeCorrection and IsHorizontalLayout, and each
 * defaults to false. When the grid selection changes, it scrolls the set-point row selected in the
 * first UUT panel into view. This works only while DataContext is a
 * PressureTestProgramBaseViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.Controls
{
    /// <summary>
    /// UcGeneralTestDataStationView.xaml 的交互逻辑
    /// </summary>
    public partial class UcGeneralTestDataStationView
    {
        /// <summary>
        /// 构造
        /// </summary>
        public UcGeneralTestDataStationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered with a default of false, so the TAR column stays hidden until a binding or
        /// setter turns it on.
        /// </summary>
        public static readonly DependencyProperty IsShowTARProperty = DependencyProperty.Register("IsShowTAR", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));
        /// <summary>
        /// 设置是否显示TAR列
        /// </summary>
        public bool IsShowTAR
        {
            get { return (bool)GetValue(IsShowTARProperty); }
            set { SetValue(IsShowTARProperty, value); }
        }

        public static readonly DependencyProperty IsEnableAltitudeCorrectionProperty = DependencyProperty.Register("IsEnableAltitudeCorrection", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));
        /// <summary>
        /// 设置是否显示海拔修正列
        /// </summary>
        public bool IsEnableAltitudeCorrection
        {
            get { return (bool)GetValue(IsEnableAltitudeCorrectionProperty); }
            set { SetValue(IsEnableAltitudeCorrectionProperty, value); }
        }
        /// <summary>
        /// 数据面板上测试数据选择变化
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // DataContext can hold any object, so any other type makes the handler return
                // without scrolling.
                if (!(DataContext is Wpf.Modules.TestProgramBase.ViewModels.PressureTestProgramBaseViewModel))
                    return;
                var panelvm = DataContext as Wpf.Modules.TestProgramBase.ViewModels.PressureTestProgramBaseViewModel;
                if (panelvm.UUTTestPanels == null || panelvm.UUTTestPanels.Count==0)
                    return;
                // The row comes from the first panel only, whatever other panels exist.
                var data = panelvm.UUTTestPanels[0].SelectedPressureSetPointData;
                // The hard cast means a sender that is not a DataGrid throws, and the empty catch
                // below swallows it, so the grid simply doesn't scroll.
                var gd = (DataGrid)sender;
                gd.ScrollIntoView(data);
            }
            catch { }
        }

        /// <summary>
        /// Defaults to false; the value is only stored here and is read by whatever binds to it.
        /// </summary>
        public static readonly DependencyProperty IsHorizontalLayoutProperty = DependencyProperty.Register("IsHorizontalLayout", typeof(bool), typeof(UcGeneralTestDataStationView), new PropertyMetadata(false));

        /// <summary>
        /// 布局是否倾向于横排，默认是倾向于横排，所以赋值False
        /// 为解决多个UUT使位号位置适当的问题，增加此属性判断
        /// </summary>
        public bool IsHorizontalLayout
        {
            get { return (bool)GetValue(IsHorizontalLayoutProperty); }
            set { SetValue(IsHorizontalLayoutProperty, value); }
        }

        private void dataView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
