/*
 * Code-behind for a user control that takes a temperature set point through SetPointData and
 * tracks its ReferenceType. Each non-null set point triggers SetPointDataChanged, which calls
 * RefreshRefDataVisibility, disposes the observer held in po, and attaches a new PropertyObserver
 * whose handler calls RefreshRefDataVisibility whenever ReferenceType changes. Dispose releases
 * whichever observer is current. FistBorderThickness and BorderWidth are plain dependency
 * properties with no callbacks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Core;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// RefTemperatureData.xaml 的交互逻辑
    /// </summary>
    public partial class RefTemperatureData : UserControl,IDisposable
    {
        public RefTemperatureData()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty SetPointDataProperty =
            DependencyProperty.Register("SetPointData", typeof(TemperatureDUTSetPointDataBase), typeof(RefTemperatureData),
            new PropertyMetadata(null, SetPointDataChanged));

        public TemperatureDUTSetPointDataBase SetPointData
        {
            get { return (TemperatureDUTSetPointDataBase)GetValue(SetPointDataProperty); }
            set { SetValue(SetPointDataProperty, value); }
        }

        /// <summary>
        /// 校准用标准数据值类型属性值改变
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void SetPointDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RefTemperatureData refData = d as RefTemperatureData;
            TemperatureDUTSetPointDataBase setPointData = e.NewValue as TemperatureDUTSetPointDataBase;
            // Returning on null keeps the previous observer alive until another set point arrives
            // or Dispose runs.
            if (refData == null || setPointData == null) return;
            refData.RefreshRefDataVisibility();
            if (refData.po != null)
            {
                refData.po.Dispose();
                refData.po = null;
            }
            // The handler closes over refData, so each notification reaches the control that
            // created this observer.
            refData.po = new PropertyObserver<TemperatureDUTSetPointDataBase>(setPointData);
            refData.po.RegisterHandler(t => t.ReferenceType,
                (TemperatureDUTSetPointDataBase h) =>
                {
                    refData.RefreshRefDataVisibility();
                });      //监听校准用标准数据值类型
        }
        //监听Visibility
        public void RefreshRefDataVisibility()
        {
        }

        public static readonly DependencyProperty FistBorderThicknessProperty =
            DependencyProperty.Register("FistBorderThickness", typeof(Thickness), typeof(RefTemperatureData));

        public Thickness FistBorderThickness
        {
            get { return (Thickness)GetValue(FistBorderThicknessProperty); }
            set { SetValue(FistBorderThicknessProperty, value); }
        }
        /// <summary>
        /// 110.0 is written as a double because Register rejects a default whose type differs from
        /// typeof(double).
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty =
           DependencyProperty.Register("BorderWidth", typeof(double), typeof(RefTemperatureData), new UIPropertyMetadata(110.0));

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        /// <summary>
        /// po is set to null after disposal, so a repeated Dispose skips the call.
        /// </summary>
        public void Dispose()
        {
            if (po != null) po.Dispose();
            po = null;
        }
        
        /// <summary>
        /// Holds at most one observer at a time; it is replaced on each non-null SetPointData.
        /// </summary>
        PropertyObserver<TemperatureDUTSetPointDataBase> po = null;
    }
}
