// Stand-in for DynamicDataDisplay's Header, Footer, HorizontalAxisTitle and VerticalAxisTitle:
// content placed above, under, below and left of a plotter's plot area.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>
    /// Content that a plotter shows in one of its side panels.
    /// </summary>
    public abstract class PlotterTitleBase : ContentControl, IPlotterElement
    {
        public Plotter Plotter { get; private set; }

        protected abstract Panel GetPanel(Plotter plotter);

        protected virtual bool AddFirst
        {
            get { return false; }
        }

        public void OnPlotterAttached(Plotter plotter)
        {
            Plotter = plotter;
            Panel panel = GetPanel(plotter);
            if (AddFirst)
                panel.Children.Insert(0, this);
            else
                panel.Children.Add(this);
        }

        public void OnPlotterDetaching(Plotter plotter)
        {
            GetPanel(plotter).Children.Remove(this);
            Plotter = null;
        }
    }

    /// <summary>The chart's title, above the plot area.</summary>
    public class Header : PlotterTitleBase
    {
        public Header()
        {
            HorizontalAlignment = HorizontalAlignment.Center;
            FontSize = 16;
        }

        protected override Panel GetPanel(Plotter plotter)
        {
            return plotter.TopPanel;
        }

        protected override bool AddFirst
        {
            get { return true; }
        }
    }

    /// <summary>Text under the plot area, after the axes.</summary>
    public class Footer : PlotterTitleBase
    {
        public Footer()
        {
            HorizontalAlignment = HorizontalAlignment.Center;
        }

        protected override Panel GetPanel(Plotter plotter)
        {
            return plotter.BottomPanel;
        }
    }

    /// <summary>The title of the horizontal axis, under it.</summary>
    public class HorizontalAxisTitle : PlotterTitleBase
    {
        public HorizontalAxisTitle()
        {
            HorizontalAlignment = HorizontalAlignment.Center;
        }

        protected override Panel GetPanel(Plotter plotter)
        {
            return plotter.BottomPanel;
        }
    }

    /// <summary>The title of the vertical axis, left of it and turned upright.</summary>
    public class VerticalAxisTitle : PlotterTitleBase
    {
        public VerticalAxisTitle()
        {
            VerticalAlignment = VerticalAlignment.Center;
            LayoutTransform = new RotateTransform(-90);
        }

        protected override Panel GetPanel(Plotter plotter)
        {
            return plotter.LeftPanel;
        }

        protected override bool AddFirst
        {
            get { return true; }
        }
    }
}
