// Stand-in for DynamicDataDisplay's Plotter, Plotter2D, ChartPlotter and IPlotterElement: a control
// that holds its plotter elements (graphs, axes, markers, mouse navigation), lays them out around and over its
// central plot area, and keeps one viewport for them.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using Microsoft.Research.DynamicDataDisplay.Navigation;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>
    /// An element that lives in a plotter.
    /// </summary>
    public interface IPlotterElement
    {
        void OnPlotterAttached(Plotter plotter);

        void OnPlotterDetaching(Plotter plotter);

        Plotter Plotter { get; }
    }

    /// <summary>
    /// The elements of a plotter; adding attaches an element, removing detaches it.
    /// </summary>
    public sealed class PlotterChildrenCollection : ObservableCollection<IPlotterElement>
    {
        private readonly Plotter _plotter;

        internal PlotterChildrenCollection(Plotter plotter)
        {
            _plotter = plotter;
        }

        protected override void InsertItem(int index, IPlotterElement item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            base.InsertItem(index, item);
            item.OnPlotterAttached(_plotter);
        }

        protected override void RemoveItem(int index)
        {
            IPlotterElement item = this[index];
            item.OnPlotterDetaching(_plotter);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, IPlotterElement item)
        {
            this[index].OnPlotterDetaching(_plotter);
            base.SetItem(index, item);
            item.OnPlotterAttached(_plotter);
        }

        /// <summary>
        /// Removes every element that is of the given type (or derives from it).
        /// </summary>
        public void RemoveAll(Type type)
        {
            foreach (var item in this.Where(type.IsInstanceOfType).ToList())
            {
                Remove(item);
            }
        }

        protected override void ClearItems()
        {
            foreach (var item in this.ToList())
            {
                item.OnPlotterDetaching(_plotter);
            }
            base.ClearItems();
        }
    }

    /// <summary>
    /// A control holding plotter elements around a central plot area.
    /// </summary>
    [ContentProperty("Children")]
    public class Plotter : ContentControl
    {
        private readonly DockPanel _layout;

        public Plotter()
        {
            Children = new PlotterChildrenCollection(this);
            Children.CollectionChanged += (s, e) => OnChildrenChanged();

            _layout = new DockPanel { LastChildFill = true };
            TopPanel = new StackPanel { Orientation = Orientation.Vertical };
            BottomPanel = new StackPanel { Orientation = Orientation.Vertical };
            LeftPanel = new StackPanel { Orientation = Orientation.Horizontal };
            RightPanel = new StackPanel { Orientation = Orientation.Horizontal };
            CentralGrid = new Grid { ClipToBounds = true, Background = Brushes.Transparent };
            DockPanel.SetDock(TopPanel, Dock.Top);
            DockPanel.SetDock(BottomPanel, Dock.Bottom);
            DockPanel.SetDock(LeftPanel, Dock.Left);
            DockPanel.SetDock(RightPanel, Dock.Right);
            _layout.Children.Add(TopPanel);
            _layout.Children.Add(BottomPanel);
            _layout.Children.Add(LeftPanel);
            _layout.Children.Add(RightPanel);
            _layout.Children.Add(CentralGrid);
            Content = _layout;
        }

        /// <summary>
        /// The elements of this plotter.
        /// </summary>
        public PlotterChildrenCollection Children { get; private set; }

        /// <summary>
        /// The plot area; graphs and overlays are laid over each other in it.
        /// </summary>
        public Grid CentralGrid { get; private set; }

        /// <summary>The panel above the plot area (titles, top axes).</summary>
        public StackPanel TopPanel { get; private set; }

        /// <summary>The panel under the plot area (bottom axes).</summary>
        public StackPanel BottomPanel { get; private set; }

        /// <summary>The panel left of the plot area (left axes).</summary>
        public StackPanel LeftPanel { get; private set; }

        /// <summary>The panel right of the plot area (right axes).</summary>
        public StackPanel RightPanel { get; private set; }

        protected virtual void OnChildrenChanged()
        {
        }
    }

    /// <summary>
    /// A plotter with a two-dimensional viewport.
    /// </summary>
    public class Plotter2D : Plotter
    {
        public Plotter2D()
        {
            Viewport = new Viewport2D(this);
            Viewport.FitToView();
            CentralGrid.SizeChanged += (s, e) => Viewport.OnOutputChanged();
        }

        public Viewport2D Viewport { get; private set; }

        /// <summary>
        /// The union of the data bounds of the plotted graphs.
        /// </summary>
        internal DataRect GetContentBounds()
        {
            DataRect bounds = DataRect.Empty;
            foreach (var element in Children.OfType<ViewportElement2D>())
            {
                if (element.Visibility != Visibility.Visible)
                    continue;
                bounds = DataRect.Union(bounds, element.ContentBounds);
            }
            return bounds;
        }

        protected override void OnChildrenChanged()
        {
            base.OnChildrenChanged();
            Viewport.OnContentChanged(null);
        }
    }

    /// <summary>
    /// A plotter with a horizontal and a vertical axis, a legend and screenshot commands.
    /// </summary>
    public class ChartPlotter : Plotter2D
    {
        private GeneralAxis _mainHorizontalAxis;
        private GeneralAxis _mainVerticalAxis;

        public ChartPlotter()
        {
            Legend = new Legend(this);
            CentralGrid.Children.Add(Legend);
            KeyboardNavigation = new KeyboardNavigation(this);
            MainHorizontalAxis = new HorizontalAxis();
            MainVerticalAxis = new VerticalAxis();
            MouseNavigation = new MouseNavigation();
            HorizontalAxisNavigation = new AxisNavigation(Orientation.Horizontal);
            VerticalAxisNavigation = new AxisNavigation(Orientation.Vertical);
            Children.Add(MouseNavigation);
            Children.Add(HorizontalAxisNavigation);
            Children.Add(VerticalAxisNavigation);
        }

        /// <summary>
        /// Wheel zoom and drag pan over the plot area; removing it from the children turns them off.
        /// </summary>
        public MouseNavigation MouseNavigation { get; private set; }

        /// <summary>
        /// Wheel zoom along the horizontal axis; removing it from the children turns it off.
        /// </summary>
        public AxisNavigation HorizontalAxisNavigation { get; private set; }

        /// <summary>
        /// Wheel zoom along the vertical axis; removing it from the children turns it off.
        /// </summary>
        public AxisNavigation VerticalAxisNavigation { get; private set; }

        /// <summary>
        /// The axis under the plot area; setting it replaces the old one.
        /// </summary>
        public GeneralAxis MainHorizontalAxis
        {
            get { return _mainHorizontalAxis; }
            set { ReplaceAxis(ref _mainHorizontalAxis, value); }
        }

        /// <summary>
        /// The axis left of the plot area; setting it replaces the old one.
        /// </summary>
        public GeneralAxis MainVerticalAxis
        {
            get { return _mainVerticalAxis; }
            set { ReplaceAxis(ref _mainVerticalAxis, value); }
        }

        /// <summary>
        /// The vertical axis (the main one); null takes it away.
        /// </summary>
        public GeneralAxis VerticalAxis
        {
            get { return MainVerticalAxis; }
            set { MainVerticalAxis = value; }
        }

        /// <summary>
        /// The horizontal axis (the main one); null takes it away.
        /// </summary>
        public GeneralAxis HorizontalAxis
        {
            get { return MainHorizontalAxis; }
            set { MainHorizontalAxis = value; }
        }

        public Legend Legend { get; private set; }

        /// <summary>
        /// Copying and saving pictures of the chart.
        /// </summary>
        public KeyboardNavigation KeyboardNavigation { get; private set; }

        /// <summary>
        /// The restrictions applied when the view is fitted to the content.
        /// </summary>
        public RestrictionCollection FitToViewRestrictions
        {
            get { return Viewport.FitToViewRestrictions; }
        }

        /// <summary>
        /// Shows the whole content and follows it from now on.
        /// </summary>
        public void FitToView()
        {
            Viewport.FitToView();
        }

        protected override void OnChildrenChanged()
        {
            base.OnChildrenChanged();
            Legend.Refresh();
        }

        private void ReplaceAxis(ref GeneralAxis field, GeneralAxis value)
        {
            if (field == value)
                return;
            if (field != null)
                Children.Remove(field);
            field = value;
            if (value != null)
                Children.Add(value);
        }
    }
}
