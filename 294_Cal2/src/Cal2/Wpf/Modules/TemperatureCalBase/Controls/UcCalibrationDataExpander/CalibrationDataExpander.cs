/*
 * Code-behind for a set of expander panels that show calibration results, each a partial
 * UserControl whose layout and bindings come from its XAML markup. Each constructor only calls
 * InitializeComponent, so everything these panels show comes from the markup and the data context
 * given by the hosting view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Diagnostics.CodeAnalysis;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using System.Windows.Threading;
using Cal2.DomainModel.Calibration;
using Cal2.DynamicDataDisplay;
using Cal2Chart;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationDataExpander
{
    /// <summary>
    /// STC重复性数据测试结果面版
    /// </summary>
    public partial class CalibrationSTCRepeatabilityDataExpander : UserControl
    {
        /// <summary>
        /// InitializeComponent is generated from the matching XAML and builds the visual tree;
        /// without this call the control renders empty and named elements stay null.
        /// </summary>
        public CalibrationSTCRepeatabilityDataExpander()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// STC精度数据测试结果面版
    /// </summary>
    public partial class CalibrationSTCDataExpander : UserControl
    {
        public CalibrationSTCDataExpander()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// STC不确定度数据测试结果面版
    /// </summary>
    public partial class CalibrationSTCUncertaintyDataExpander : UserControl
    {
        public CalibrationSTCUncertaintyDataExpander()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// 数显温度计校准数据显示
    /// </summary>
    public partial class CalibrationDigitalThermometerDataExpander : UserControl
    {
        /// <summary>
        /// As in the other panels, loading the markup is the only work, so any logic added later
        /// must come after this call, once named elements exist.
        /// </summary>
        public CalibrationDigitalThermometerDataExpander()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// 双金属温度计校准数据显示
    /// </summary>
    public partial class CalibrationBimetalThermometerDataExpander : UserControl
    {
        public CalibrationBimetalThermometerDataExpander()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// 温度开关校准数据显示
    /// </summary>
    public partial class CalibrationThermometerSwtichDataExpander : UserControl
    {
        public CalibrationThermometerSwtichDataExpander()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// 带电接点温度计校准数据显示
    /// </summary>
    public partial class CalibrationThermometerDataExpander : UserControl
    {
        public CalibrationThermometerDataExpander()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// 温度变送器校准数据显示
    /// </summary>
    public partial class CalibrationTransmitterDataExpander : UserControl
    {
        public CalibrationTransmitterDataExpander()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// 绕组温度计校准数据显示
    /// </summary>
    public partial class CalibrationTransformerWindingThermometerDataExpander : UserControl
    {
        public CalibrationTransformerWindingThermometerDataExpander()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// 标准传感器校准数据面版
    /// </summary>
    public partial class CalibrationSenserDataExpander : UserControl
    {
        public CalibrationSenserDataExpander()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// 标准传感器重复性测量帐面板
    /// </summary>
    public partial class CalibrationSenserRepeatabilityDataExpander : UserControl
    {
        public CalibrationSenserRepeatabilityDataExpander()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// SPRT校准数据面版
    /// </summary>
    public partial class CalibrationSPRTDataExpander : UserControl
    {
        /// <summary>
        /// The generated InitializeComponent belongs to the class named by x:Class in the XAML, so
        /// renaming this class requires renaming it there too.
        /// </summary>
        public CalibrationSPRTDataExpander()
        {
            this.InitializeComponent();
        }
    }
}
