// Stand-in for DynamicDataDisplay's InjectedPlotterBase: a plotter with its own viewport, laid
// over another chart, whose visible area is kept inside its Domain when one is set.
using System;
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    /// <summary>
    /// A plotter injected into another chart.
    /// </summary>
    public class InjectedPlotterBase : Plotter2D
    {
        public static readonly DependencyProperty DomainProperty =
            DependencyProperty.Register("Domain", typeof(Rect), typeof(InjectedPlotterBase),
                new PropertyMetadata(Rect.Empty, OnDomainChanged));

        public InjectedPlotterBase()
        {
            Viewport.Restrictions.Add(new DomainRestriction(this));
        }

        /// <summary>
        /// The data area the visible rectangle is kept in; empty means no limit.
        /// </summary>
        public Rect Domain
        {
            get { return (Rect)GetValue(DomainProperty); }
            set { SetValue(DomainProperty, value); }
        }

        private static void OnDomainChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((InjectedPlotterBase)d).Viewport.CoerceValue(Viewport2D.VisibleProperty);
        }

        private sealed class DomainRestriction : ViewportRestriction
        {
            private readonly InjectedPlotterBase _owner;

            public DomainRestriction(InjectedPlotterBase owner)
            {
                _owner = owner;
            }

            public override DataRect Apply(DataRect previous, DataRect proposed, Viewport2D viewport)
            {
                Rect domain = _owner.Domain;
                if (domain.IsEmpty || proposed.IsEmpty)
                    return proposed;
                double width = Math.Min(proposed.Width, domain.Width);
                double height = Math.Min(proposed.Height, domain.Height);
                double xMin = Math.Max(domain.Left, Math.Min(proposed.XMin, domain.Right - width));
                double yMin = Math.Max(domain.Top, Math.Min(proposed.YMin, domain.Bottom - height));
                return new DataRect(xMin, yMin, width, height);
            }
        }
    }
}
