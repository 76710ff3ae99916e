/*
 * Shows a list of channels beside a chart and lets check boxes turn each plotted line on or off. A
 * click finds the line whose Name matches the box's CommandParameter and adds or removes its graph
 * from the plotter. Channels and Lines are dependency properties that start as null, so they can
 * be bound from outside.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TempFieldTestProgram.ViewModels;
using Cal2.DynamicDataDisplay.Cal2Chart2D;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.TempFieldTestProgram.Controls
{
    /// <summary>
    /// UcChannelDataView.xaml 的交互逻辑
    /// </summary>
    public partial class UcChannelDataView : UserControl
    {
        /// <summary>
        /// The default is null, so the collection exists only once a caller or binding sets it.
        /// </summary>
        public static readonly DependencyProperty ChannelsProperty = DependencyProperty.Register("Channels", typeof(ObservableCollection<SpacePointView>), typeof(UcChannelDataView), new PropertyMetadata(null));
        public static readonly DependencyProperty LinesProperty = DependencyProperty.Register("Lines", typeof(Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>), typeof(UcChannelDataView), new PropertyMetadata(null));

        public UcChannelDataView()
        {
            InitializeComponent();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;
            // This searches the plotter's own Lines collection, not the Lines property below. A
            // box whose parameter matches no line name does nothing.
            var line = chartPlotter.Lines.FirstOrDefault(t => t.Name == chk.CommandParameter.ToString());
            if (line == null) return;

            // The IsContains checks keep a line from being added twice or removed when it is
            // absent. The check box is read as two-state.
            if (chk.IsChecked.Value && !chartPlotter.IsContains(line.LineGraph))
            {
                chartPlotter.AddLine(line);
            }
            else if (!chk.IsChecked.Value && chartPlotter.IsContains(line.LineGraph))
            {
                chartPlotter.RemoveLine(line);
            }
        }


        public ObservableCollection<SpacePointView> Channels
        {
            get { return (ObservableCollection<SpacePointView>)GetValue(ChannelsProperty); }
            set { SetValue(ChannelsProperty, value); }
        }

        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> Lines
        {
            get { return (Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>)GetValue(LinesProperty); }
            set { SetValue(LinesProperty, value); }
        }
    }
}
