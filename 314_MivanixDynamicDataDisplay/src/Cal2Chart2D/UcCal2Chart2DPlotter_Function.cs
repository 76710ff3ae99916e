/*
 * Lets lines be shown or hidden on the plotter without changing the Lines collection, through a
 * per-line check box or direct calls. Adding puts a line's graph and last-point marker into the
 * plotter's children and then attaches the line; removing detaches it first and then takes both
 * graphs out.
 */
namespace Cal2.DynamicDataDisplay.Cal2Chart2D
{
    using System;

    using System.Windows;
    using System.Windows.Controls;

    using Microsoft.Research.DynamicDataDisplay.Charts;

    using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;
    using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
    using System.Linq;

    public partial class UcCal2Chart2DPlotter : UserControl
    {
        /// <summary>
        /// The check box's CommandParameter names the line; the first line with that name is used,
        /// and an unknown name does nothing.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;

            var line = Lines.FirstOrDefault(t => t.Name == chk.CommandParameter.ToString());
            if (line == null)
                return;
            
            // The Contains checks keep a repeated click from adding the same graphs twice or
            // detaching a line that is already hidden.
            if (chk.IsChecked.Value && !plotter.Children.Contains(line.LineGraph))
            {
                plotter.Children.Add(line.LineGraph);
                plotter.Children.Add(line.LastPointMarkerGraph);
                line.OnChartPlotterAttached(this);
            }
            else if (!chk.IsChecked.Value && plotter.Children.Contains(line.LineGraph))
            {
                line.OnChartPlotterDetaching(this);
                plotter.Children.Remove(line.LineGraph);
                plotter.Children.Remove(line.LastPointMarkerGraph);
            }
        }

        public bool IsContains(Microsoft.Research.DynamicDataDisplay.LineGraph lineGraph)
        {
            return plotter.Children.Contains(lineGraph);
        }

        /// <summary>
        /// Unlike a change to Lines, this adds no item to the collection; it only puts the line's
        /// graphs on the plotter.
        /// </summary>
        public void AddLine(Cal2Chart2DLine<Cal2Chart2DPoint> line)
        {
            plotter.Children.Add(line.LineGraph);
            plotter.Children.Add(line.LastPointMarkerGraph);
            line.OnChartPlotterAttached(this);
        }

        public void RemoveLine(Cal2Chart2DLine<Cal2Chart2DPoint> line)
        {
            line.OnChartPlotterDetaching(this);
            plotter.Children.Remove(line.LineGraph);
            plotter.Children.Remove(line.LastPointMarkerGraph);
        }
    }
}
