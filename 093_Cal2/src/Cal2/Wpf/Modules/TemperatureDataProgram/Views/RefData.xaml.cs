/*
 * Code-behind for a user control that shows one of two reference panels for a temperature set
 * point and switches between them as the set point changes. Assigning SetPointData runs
 * SetPointDataChanged, which refreshes the panels at once and then attaches a PropertyObserver to
 * the new set point, so that later ReferenceType changes refresh them again. The control keeps a
 * single observer in po, disposes the previous one on each new set point, and Dispose releases the
 * last one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// RefData.xaml 的交互逻辑
    /// </summary>
    public partial class RefData : UserControl,IDisposable
    {
        public RefData()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty SetPointDataProperty =
            DependencyProperty.Register("SetPointData", typeof(TemperatureDUTSetPointDataBase), typeof(RefData),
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
            RefData refData = d as RefData;
            TemperatureDUTSetPointDataBase setPointData = e.NewValue as TemperatureDUTSetPointDataBase;
            // A null new value returns here, which leaves the current observer in place and the
            // panels as they were.
            if (refData == null || setPointData == null) return;
            // Refresh first, because the new set point's ReferenceType may already differ from the
            // previous one's.
            refData.RefreshRefDataVisibility();
            // Release the observer on the old set point first; otherwise its handler could keep
            // refreshing this control when the old object changes.
            if (refData.po != null)
            {
                refData.po.Dispose();
                refData.po = null;
            }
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
            // The electrical panel shows only with a set point, outside the simplified calibration
            // mode, and a TC or OtherTemperatureSensor reference type. Every other case, including a null
            // set point, shows the gauge panel. For example, a TC reference in simplified
            // mode still shows the gauge panel.
            if (SetPointData != null 
                && !GlobalParam.Instance.IsFoolCalibrationMode
                &&(SetPointData.ReferenceType == TSetPointReferenceType.TC
                    || SetPointData.ReferenceType == TSetPointReferenceType.OtherTemperatureSensor))
            {
                // IsFoolCalibrationMode is read at call time. Within this control the check runs
                // again only on a new set point or a ReferenceType change, so a later switch of
                // that mode shows up only on the next such event or on an outside call to this
                // public method.
                RefElectricityData.Visibility = System.Windows.Visibility.Visible;
                TemperatureGaugeRefData.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // Collapsed rather than Hidden, so the panel that is not shown takes no layout
                // space.
                RefElectricityData.Visibility = System.Windows.Visibility.Collapsed;
                TemperatureGaugeRefData.Visibility = System.Windows.Visibility.Visible;
            }
        }

        public static readonly DependencyProperty FistBorderThicknessProperty =
            DependencyProperty.Register("FistBorderThickness", typeof(Thickness), typeof(RefData));

        public Thickness FistBorderThickness
        {
            get { return (Thickness)GetValue(FistBorderThicknessProperty); }
            set { SetValue(FistBorderThicknessProperty, value); }
        }
        public static readonly DependencyProperty BorderWidthProperty =
           DependencyProperty.Register("BorderWidth", typeof(double), typeof(RefData), new UIPropertyMetadata(110.0));

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        /// <summary>
        /// Calling Dispose again does nothing, because po is cleared after disposal; if
        /// SetPointData is set afterwards, SetPointDataChanged still creates a new observer.
        /// </summary>
        public void Dispose()
        {
            if (po != null) po.Dispose();
            po = null;
        }

        /// <summary>
        /// The one observer on the current set point's ReferenceType; it is null before any
        /// non-null set point arrives and after Dispose.
        /// </summary>
        PropertyObserver<TemperatureDUTSetPointDataBase> po = null;
    }
}
