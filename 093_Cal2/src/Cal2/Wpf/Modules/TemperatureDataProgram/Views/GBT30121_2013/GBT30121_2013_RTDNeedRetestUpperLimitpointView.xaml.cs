/*
 * Modal warning dialog that shows a Warning.png icon, an upper-limit set point with its unit, and
 * two backslash-separated lists of UUT names: those needing retest and those with incomplete data.
 * The constructor fills every value once, after the XAML is built, and derives the incomplete-data
 * flag from whether that list is empty. The Yes and No buttons set DialogResult to true or false
 * and close the window, so a caller that opened it with ShowDialog reads the choice from the
 * return value.
 */
using Cal2.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.GBT30121_2013
{
    /// <summary>
    /// GBT30121_2013_RTDNeedRetestUpperLimitPointView.xaml 的交互逻辑
    /// </summary>
    public partial class GBT30121_2013_RTDNeedRetestUpperLimitPointView : MetroWindow
    {
        /// <summary>
        /// The 300 default never survives construction, because the only constructor always assigns
        /// UpperLimitPoint.
        /// </summary>
        private double _UpperLimitPoint = 300;
        /// <summary>
        /// 高温下限点
        /// </summary>
        public double UpperLimitPoint
        {
            get { return _UpperLimitPoint; }
            set { _UpperLimitPoint = value; }
        }

        /// <summary>
        /// A plain property with no change notification, so a later assignment is not announced to
        /// anything bound to it.
        /// </summary>
        private string _NeedRetestUUTs;
        /// <summary>
        /// 低温下限点超差需要复校的UUT名称，以"\"为分隔符
        /// </summary>
        public string NeedRetestUUTs
        {
            get { return _NeedRetestUUTs; }
            set { _NeedRetestUUTs = value; }
        }

        private bool _IsExistIncompleteDataUUTs = false;
        /// <summary>
        /// 是否存在测量数据不全的UUT
        /// </summary>
        public bool IsExistIncompleteDataUUTs
        {
            get { return _IsExistIncompleteDataUUTs; }
            set { _IsExistIncompleteDataUUTs = value; }
        }

        private string _IncompleteDataUUTs;
        /// <summary>
        /// 数据不全的UUT名称，以"\"为分隔符
        /// </summary>
        public string IncompleteDataUUTs
        {
            get { return _IncompleteDataUUTs; }
            set { _IncompleteDataUUTs = value; }
        }

        private string _SetPointUnit;
        /// <summary>
        /// 设定点单位
        /// </summary>
        public string SetPointUnit
        {
            get { return _SetPointUnit; }
            set { _SetPointUnit = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="upperLimitPoint">高温下限点</param>
        /// <param name="needRetestUUTs">低温下限点超差需要复校的UUT名称，以"\"为分隔符</param>
        /// <param name="incompleteDataUUTs">数据不全的UUT名称，以"\"为分隔符</param>
        /// <param name="setPointUnit">设定点单位</param>
        public GBT30121_2013_RTDNeedRetestUpperLimitPointView(double upperLimitPoint, string needRetestUUTs, string incompleteDataUUTs, string setPointUnit)
        {
            // Must run first: it creates the named img element used on the next line, which would
            // otherwise still be null.
            InitializeComponent();
            img.Source = new BitmapImage(new Uri("/Cal2;component/Resources/Warning.png", UriKind.RelativeOrAbsolute));
            this.UpperLimitPoint = upperLimitPoint;
            this.NeedRetestUUTs = needRetestUUTs;
            // Null or "" gives false; a list such as "A\B" gives true.
            this.IsExistIncompleteDataUUTs = !string.IsNullOrEmpty(incompleteDataUUTs);
            this.IncompleteDataUUTs = incompleteDataUUTs;
            this.SetPointUnit = setPointUnit;
        }

        /// <summary>
        /// DialogResult can only be set on a window opened with ShowDialog; otherwise WPF throws
        /// InvalidOperationException.
        /// </summary>
        private void noBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void yesBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
