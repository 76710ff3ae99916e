/*
 * A user control that carries one IsCollecting flag with a default of false. The flag is
 * registered without a change callback, so setting it runs no code in this class, and any effect
 * depends on what reads it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Controls.CollectPanel
{
    /// <summary>
    /// UcProcessCollectingDataBorder.xaml 的交互逻辑
    /// </summary>
    public partial class UcProcessCollectingDataBorder : UserControl
    {
       public UcProcessCollectingDataBorder()
        {
            InitializeComponent();
        }

        public bool IsCollecting
        {
            get { return (bool)GetValue(IsCollectingProperty); }
            set { SetValue(IsCollectingProperty, value); }
        }
        public static readonly DependencyProperty IsCollectingProperty =
            DependencyProperty.Register("IsCollecting", typeof(bool), typeof(UcProcessCollectingDataBorder), new PropertyMetadata(false));

    }
}
