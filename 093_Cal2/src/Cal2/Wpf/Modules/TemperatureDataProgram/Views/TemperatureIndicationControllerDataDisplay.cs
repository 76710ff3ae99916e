/*
 * Backs a XAML control with TestData, SwitchTestData and IsNoEditing dependency properties plus a
 * plain SummaryInfoTextBoxHeiht property. When SwitchTestData gets a new view model, a static
 * change callback looks at the first entry of its SetPointDatas and, if that entry has a
 * SequenceNumberList, recomputes SummaryInfoTextBoxHeiht from the list's count. The height sits in
 * an ordinary field, not in the dependency-property store, so it changes only through that
 * callback or a direct assignment.
 */
using System.Windows.Controls;
using System.Windows;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using System.ComponentModel.Composition;
using System.Linq;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    public partial class TemperatureIndicationControllerDataDisplay : UserControl
    {
        #region Dependence Property
        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register(
            "TestData",
            typeof(TemperatureTestDataViewModel),
            typeof(TemperatureIndicationControllerDataDisplay));

        /// <summary>
        /// SwitchTestData registers a PropertyChangedCallback; WPF calls it only when the effective
        /// value changes, so assigning the same view model again does not recompute the height.
        /// </summary>
        public static readonly DependencyProperty SwitchTestDataProperty = DependencyProperty.Register(
           "SwitchTestData",
           typeof(TemperatureTestDataViewModel),
           typeof(TemperatureIndicationControllerDataDisplay), new PropertyMetadata(null, new PropertyChangedCallback(SwitchTestDataChanged)));

              /// <summary>
              /// Static because the metadata delegate is shared by every instance; d is the control
              /// whose value changed and is cast back to reach that instance's height.
              /// </summary>
              private static void SwitchTestDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
           TemperatureTestDataViewModel vm;

           vm = e.NewValue as TemperatureTestDataViewModel;
           // Setting SwitchTestData to null ends here and keeps the last computed height.
           if (vm == null) return;
           // Only the first set point is measured; an empty SetPointDatas gives null and skips the
           // update.
           var data = vm.SetPointDatas.FirstOrDefault();
           // Each sequence number plus one extra gets two 28-unit rows, then four more 28-unit
           // rows are added: with 3 entries, (3+1)*2*28 + 4*28 = 224 + 112 = 336.
           if (data != null && data.SequenceNumberList != null) {
              (d as TemperatureIndicationControllerDataDisplay).SummaryInfoTextBoxHeiht = (data.SequenceNumberList.Count + 1) * 2 * 28 + 4 * 28;
           }            
        }

        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register(
           "IsNoEditing",
           typeof(bool),
           typeof(TemperatureIndicationControllerDataDisplay),
           new PropertyMetadata(false));
        #endregion

        #region Fields
        /// <summary>
        /// Stays 0.0 until a SwitchTestData whose first set point has a sequence list arrives.
        /// </summary>
        private double _SummaryInfoTextBoxHeiht = 0.0;
        #endregion

        #region Constructors
        /// <summary>
        /// 构造方法
        /// </summary>
        public TemperatureIndicationControllerDataDisplay()
        {
            this.InitializeComponent();
        }
        #endregion

        #region "Properties"
        /// <summary>
        /// 测试数据源（集合）
        /// </summary>
        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)this.GetValue(TestDataProperty); } 
            set { this.SetValue(TestDataProperty, value); } 
        }

        public TemperatureTestDataViewModel SwitchTestData
        {
            get { return (TemperatureTestDataViewModel)this.GetValue(SwitchTestDataProperty); }
            set { this.SetValue(SwitchTestDataProperty, value); }
        }

        /// <summary>
        /// Reads and writes the field directly, outside the dependency-property system.
        /// </summary>
        public double SummaryInfoTextBoxHeiht
        {
           get { return _SummaryInfoTextBoxHeiht; }
           set { _SummaryInfoTextBoxHeiht = value; }
        }

        /// <summary>
        /// 是否不可编辑
        /// </summary>
        public bool IsNoEditing
        {
            get { return (bool)this.GetValue(IsNoEditingProperty); }
            set { this.SetValue(IsNoEditingProperty, value); }
        }
        #endregion
    }
}
