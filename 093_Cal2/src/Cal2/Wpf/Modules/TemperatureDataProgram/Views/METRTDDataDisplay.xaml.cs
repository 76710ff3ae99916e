/*
 * Code-behind for a user control with three dependency properties that are set from outside:
 * TestData, which holds a TemperatureTestDataViewModel, and the flags IsNoEditing and
 * IsUncertaintyTest, which both start as false. The class has no logic of its own; each CLR
 * property only stores and reads its value through the dependency property system, so bindings and
 * styles can supply it.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// METRTDDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class METRTDDataDisplay : UserControl
    {
        public METRTDDataDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// TestData is registered without metadata, so it starts as null and no callback runs when
        /// it is replaced.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
           DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(METRTDDataDisplay));

        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        public static readonly DependencyProperty IsNoEditingProperty =
           DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(METRTDDataDisplay), new UIPropertyMetadata(false));

        /// <summary>
        /// Keep these accessors to GetValue and SetValue only, because bindings and markup write
        /// through SetValue directly and would skip any extra logic placed here.
        /// </summary>
        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }


        public static readonly DependencyProperty IsUncertaintyTestProperty =
                   DependencyProperty.Register("IsUncertaintyTest", typeof(bool), typeof(METRTDDataDisplay), new PropertyMetadata(false));

        /// <summary>
        /// 是否不确定度校准
        /// </summary>
        public bool IsUncertaintyTest
        {
            get { return (bool)GetValue(IsUncertaintyTestProperty); }
            set { SetValue(IsUncertaintyTestProperty, value); }
        }
    }
}
