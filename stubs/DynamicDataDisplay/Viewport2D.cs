// Stand-in for DynamicDataDisplay's Viewport2D: the visible data rectangle of a plotter. While no
// one has set it (or after FitToView) it follows the bounds of the plotted content, shaped by the
// fit-to-view restrictions; a set value stays until the next fit.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>
    /// How the next assignment of Viewport2D.Visible is taken.
    /// </summary>
    public enum ChangeType
    {
        /// <summary>An assigned rectangle stays until the next fit.</summary>
        None,

        /// <summary>An assigned rectangle is shown once; the viewport keeps following the content.</summary>
        UpdateOnceOnly
    }

    /// <summary>
    /// A rule that reshapes the rectangle a viewport is about to show.
    /// </summary>
    public abstract class ViewportRestriction
    {
        public abstract DataRect Apply(DataRect previous, DataRect proposed, Viewport2D viewport);
    }

    /// <summary>
    /// The restrictions of a viewport, applied in order.
    /// </summary>
    public sealed class RestrictionCollection : ObservableCollection<ViewportRestriction>
    {
        /// <summary>
        /// Removes every restriction of the given type.
        /// </summary>
        public void RemoveAll(Type restrictionType)
        {
            foreach (var restriction in this.Where(r => restrictionType.IsInstanceOfType(r)).ToList())
            {
                Remove(restriction);
            }
        }

        internal DataRect ApplyAll(DataRect previous, DataRect proposed, Viewport2D viewport)
        {
            DataRect result = proposed;
            foreach (var restriction in this)
            {
                result = restriction.Apply(previous, result, viewport);
            }
            return result;
        }
    }

    /// <summary>
    /// The visible part of the data space of a plotter, and its mapping to the plot area.
    /// </summary>
    public class Viewport2D : DependencyObject
    {
        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(DataRect), typeof(Viewport2D),
                new PropertyMetadata(DataRect.Empty, OnVisibleChanged, CoerceVisible));

        public static readonly DependencyProperty UsesApproximateContentBoundsComparisonProperty =
            DependencyProperty.RegisterAttached("UsesApproximateContentBoundsComparison", typeof(bool), typeof(Viewport2D),
                new PropertyMetadata(true));

        private readonly Plotter2D _plotter;
        private ChangeType _changeType = ChangeType.None;
        private DataRect? _onceVisible;
        private DataRect _contentBounds = DataRect.Empty;

        internal Viewport2D(Plotter2D plotter)
        {
            _plotter = plotter;
            UseApproximateContentBoundsComparison = true;
            Restrictions = new RestrictionCollection();
            FitToViewRestrictions = new RestrictionCollection();
            Restrictions.CollectionChanged += (s, e) => CoerceValue(VisibleProperty);
            FitToViewRestrictions.CollectionChanged += (s, e) => CoerceValue(VisibleProperty);
        }

        /// <summary>
        /// Raised when the visible rectangle or the plot area changes.
        /// </summary>
        public event EventHandler PropertyChanged;

        /// <summary>
        /// The visible data rectangle.
        /// </summary>
        public DataRect Visible
        {
            get { return (DataRect)GetValue(VisibleProperty); }
            set
            {
                if (_changeType == ChangeType.UpdateOnceOnly)
                {
                    _onceVisible = value;
                    ClearValue(VisibleProperty);
                    CoerceValue(VisibleProperty);
                }
                else
                {
                    SetValue(VisibleProperty, value);
                }
            }
        }

        /// <summary>
        /// The rectangle shown at this moment; setting it moves the view there.
        /// </summary>
        public DataRect RealTimeVisible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        /// <summary>
        /// True while the visible rectangle follows the content (nothing has set it since the last fit).
        /// </summary>
        public bool IsFittedToView
        {
            get { return ReadLocalValue(VisibleProperty) == DependencyProperty.UnsetValue; }
        }

        /// <summary>
        /// When true, content bounds that moved by less than a thousandth of their size do not
        /// refit the view (for elements that use approximate comparison).
        /// </summary>
        public bool UseApproximateContentBoundsComparison { get; set; }

        /// <summary>
        /// Restrictions applied to every rectangle shown.
        /// </summary>
        public RestrictionCollection Restrictions { get; private set; }

        /// <summary>
        /// Restrictions applied to the content bounds when the view is fitted to them.
        /// </summary>
        public RestrictionCollection FitToViewRestrictions { get; private set; }

        /// <summary>
        /// The plot area on screen.
        /// </summary>
        public Rect Output
        {
            get
            {
                var grid = _plotter.CentralGrid;
                return new Rect(0, 0, grid.ActualWidth, grid.ActualHeight);
            }
        }

        /// <summary>
        /// The mapping between the visible rectangle and the plot area.
        /// </summary>
        public CoordinateTransform Transform
        {
            get { return new CoordinateTransform(Visible, Output); }
        }

        public static void SetUsesApproximateContentBoundsComparison(DependencyObject element, bool value)
        {
            element.SetValue(UsesApproximateContentBoundsComparisonProperty, value);
        }

        public static bool GetUsesApproximateContentBoundsComparison(DependencyObject element)
        {
            return (bool)element.GetValue(UsesApproximateContentBoundsComparisonProperty);
        }

        public void SetChangeType(ChangeType changeType)
        {
            _changeType = changeType;
        }

        /// <summary>
        /// Shows the whole content again and follows it from now on.
        /// </summary>
        public void FitToView()
        {
            ClearValue(VisibleProperty);
            CoerceValue(VisibleProperty);
        }

        public void FitToWidthAndHeight()
        {
            FitToView();
        }

        /// <summary>
        /// Fits the horizontal range to the content and keeps the vertical one.
        /// </summary>
        public void FitToWidthOnly()
        {
            DataRect fitted = GetFittedRect();
            DataRect current = Visible;
            SetValue(VisibleProperty, new DataRect(fitted.XMin, current.YMin, fitted.Width, current.Height));
        }

        /// <summary>
        /// Fits the vertical range to the content and keeps the horizontal one.
        /// </summary>
        public void FitToHeightOnly()
        {
            DataRect fitted = GetFittedRect();
            DataRect current = Visible;
            SetValue(VisibleProperty, new DataRect(current.XMin, fitted.YMin, current.Width, fitted.Height));
        }

        /// <summary>
        /// Called by the plotted elements when their data changed: a following view is refitted.
        /// </summary>
        internal void OnContentChanged(DependencyObject source)
        {
            DataRect bounds = _plotter.GetContentBounds();
            bool approximate = UseApproximateContentBoundsComparison && source != null && GetUsesApproximateContentBoundsComparison(source);
            bool same = approximate ? AreClose(bounds, _contentBounds) : bounds == _contentBounds;
            _contentBounds = bounds;
            if (!same && IsFittedToView)
            {
                CoerceValue(VisibleProperty);
            }
        }

        internal void OnOutputChanged()
        {
            RaisePropertyChanged();
        }

        private static bool AreClose(DataRect a, DataRect b)
        {
            if (a.IsEmpty || b.IsEmpty)
                return a.IsEmpty == b.IsEmpty;
            double tolX = Math.Max(a.Width, b.Width) * 1e-3;
            double tolY = Math.Max(a.Height, b.Height) * 1e-3;
            return Math.Abs(a.XMin - b.XMin) <= tolX && Math.Abs(a.XMax - b.XMax) <= tolX
                && Math.Abs(a.YMin - b.YMin) <= tolY && Math.Abs(a.YMax - b.YMax) <= tolY;
        }

        private DataRect GetFittedRect()
        {
            DataRect bounds = _plotter.GetContentBounds();
            _contentBounds = bounds;
            if (bounds.IsEmpty)
            {
                bounds = new DataRect(0, 0, 1, 1);
            }
            else
            {
                double width = bounds.Width > 0 ? bounds.Width : Math.Max(Math.Abs(bounds.XMin) * 0.1, 1d);
                double height = bounds.Height > 0 ? bounds.Height : Math.Max(Math.Abs(bounds.YMin) * 0.1, 1d);
                double xMin = bounds.Width > 0 ? bounds.XMin : bounds.XMin - width / 2;
                double yMin = bounds.Height > 0 ? bounds.YMin : bounds.YMin - height / 2;
                // A twentieth of the height above and below keeps the extreme points off the edges.
                bounds = new DataRect(xMin, yMin - height * 0.05, width, height * 1.1);
            }
            return FitToViewRestrictions.ApplyAll(Visible, bounds, this);
        }

        private static object CoerceVisible(DependencyObject d, object baseValue)
        {
            var viewport = (Viewport2D)d;
            DataRect proposed = (DataRect)baseValue;
            if (viewport._onceVisible.HasValue)
            {
                proposed = viewport._onceVisible.Value;
                viewport._onceVisible = null;
            }
            else if (viewport.IsFittedToView)
            {
                proposed = viewport.GetFittedRect();
            }
            if (proposed.IsEmpty || proposed.Width <= 0 || proposed.Height <= 0)
            {
                proposed = new DataRect(
                    proposed.IsEmpty ? 0 : proposed.XMin,
                    proposed.IsEmpty ? 0 : proposed.YMin,
                    proposed.IsEmpty || proposed.Width <= 0 ? 1 : proposed.Width,
                    proposed.IsEmpty || proposed.Height <= 0 ? 1 : proposed.Height);
            }
            return viewport.Restrictions.ApplyAll((DataRect)d.GetValue(VisibleProperty), proposed, viewport);
        }

        private static void OnVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Viewport2D)d).RaisePropertyChanged();
        }

        private void RaisePropertyChanged()
        {
            EventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
