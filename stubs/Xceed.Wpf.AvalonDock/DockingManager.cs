// Stand-in for Xceed.Wpf.AvalonDock.DockingManager: the control that shows a layout; each side's
// anchorables are the tabs of a tab control docked to that side (the "Most" pane fills the middle).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    /// <summary>
    /// Shows the anchorables of its layout.
    /// </summary>
    public class DockingManager : Control
    {
        private readonly DockPanel _panel = new DockPanel { LastChildFill = true };
        private readonly List<Action> _unsubscribes = new List<Action>();
        private LayoutRoot _layout;

        public DockingManager()
        {
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetValue(ContentPresenter.ContentProperty, _panel);
            Template = new ControlTemplate(typeof(DockingManager)) { VisualTree = presenter };
            Layout = new LayoutRoot();
        }

        /// <summary>
        /// The layout shown; setting it shows the new one.
        /// </summary>
        public LayoutRoot Layout
        {
            get { return _layout; }
            set
            {
                if (_layout != null)
                    _layout.Updated -= Layout_Updated;
                _layout = value ?? new LayoutRoot();
                _layout.Updated += Layout_Updated;
                Rebuild();
            }
        }

        private void Layout_Updated(object sender, System.EventArgs e)
        {
            Rebuild();
        }

        /// <summary>
        /// Lays each non-empty pane out as a tab control on its side.
        /// </summary>
        private void Rebuild()
        {
            // The contents leave their old tabs first, as an element can be in one place only.
            foreach (TabControl old in _panel.Children.OfType<TabControl>())
            {
                foreach (TabItem item in old.Items.OfType<TabItem>())
                    item.Content = null;
            }
            _panel.Children.Clear();
            foreach (Action unsubscribe in _unsubscribes)
                unsubscribe();
            _unsubscribes.Clear();
            // Unlike AvalonDock, each pane is a plain tab control docked to one side, with no
            // splitters, floating windows or auto-hide. The whole view is rebuilt on every Updated
            // of the layout.
            foreach (LayoutAnchorablePane pane in _layout.Panes.OrderBy(p => p.Side == AnchorableShowStrategy.Most))
            {
                if (pane.Children.Count == 0)
                    continue;
                var tabs = new TabControl();
                foreach (LayoutAnchorable anchorable in pane.Children)
                {
                    var item = new TabItem { Header = anchorable.Title, Content = anchorable.Content, Tag = anchorable, IsSelected = anchorable.IsSelected };
                    tabs.Items.Add(item);
                    LayoutAnchorable shown = anchorable;
                    PropertyChangedEventHandler changed = (s, e) =>
                    {
                        if (e.PropertyName == "Title")
                            item.Header = shown.Title;
                        else if (e.PropertyName == "Content")
                            item.Content = shown.Content;
                        else if (e.PropertyName == "IsSelected" && shown.IsSelected)
                            item.IsSelected = true;
                    };
                    anchorable.PropertyChanged += changed;
                    _unsubscribes.Add(() => shown.PropertyChanged -= changed);
                }
                tabs.SelectionChanged += (s, e) =>
                {
                    var selected = tabs.SelectedItem as TabItem;
                    if (selected != null && e.OriginalSource == tabs)
                        ((LayoutAnchorable)selected.Tag).IsSelected = true;
                };
                switch (pane.Side)
                {
                    case AnchorableShowStrategy.Left:
                        DockPanel.SetDock(tabs, Dock.Left);
                        break;
                    case AnchorableShowStrategy.Top:
                        DockPanel.SetDock(tabs, Dock.Top);
                        break;
                    case AnchorableShowStrategy.Bottom:
                        DockPanel.SetDock(tabs, Dock.Bottom);
                        break;
                    case AnchorableShowStrategy.Right:
                        DockPanel.SetDock(tabs, Dock.Right);
                        break;
                }
                _panel.Children.Add(tabs);
            }
        }
    }
}
