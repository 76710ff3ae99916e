/*
 * Attached properties that let XAML switch on a hover tooltip for a chart and pick how the cursor
 * snaps. Setting IsToolTipEnabled on a ChartPlotter or a TimeAxisLineChart resolves the plotter
 * and merges the tooltip theme dictionary into its resources once. It then adds or removes a
 * single ToolTipLayer child. HoverMode is inherited down the element tree, and ToolTipLayer reads
 * it from the plotter on each mouse move.
 */
using Microsoft.Research.DynamicDataDisplay;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Linq;
using Selbera.DynamicDataDisplay.Controls.Charts;

namespace Selbera.DynamicDataDisplay.Controls.ToolTips {
  public class ChartAssist {
    /// <summary>
    /// Defaults to SnapToNearestPoint, and because it is registered with Inherits, a value set on
    /// any ancestor reaches the plotter unless the plotter sets its own.
    /// </summary>
    public static readonly DependencyProperty HoverModeProperty = DependencyProperty.RegisterAttached("HoverMode",
        typeof(ToolTipHoverMode), typeof(ChartAssist), new
        FrameworkPropertyMetadata(ToolTipHoverMode.SnapToNearestPoint, FrameworkPropertyMetadataOptions.Inherits));

    public static ToolTipHoverMode GetHoverMode(DependencyObject obj) => (ToolTipHoverMode)obj.GetValue(HoverModeProperty);

    public static void SetHoverMode(DependencyObject obj, ToolTipHoverMode value) => obj.SetValue(HoverModeProperty, value);

    // Define a dependency property to control whether tooltips are enabled for charts
    public static readonly DependencyProperty IsToolTipEnabledProperty =
      DependencyProperty.RegisterAttached(
          "IsToolTipEnabled",
          typeof(bool),
          typeof(ChartAssist),
          new PropertyMetadata(false, OnIsToolTipEnabledChanged));

    // Property accessors
    public static bool GetIsToolTipEnabled(DependencyObject obj) {
      return (bool)obj.GetValue(IsToolTipEnabledProperty);
    }

    public static void SetIsToolTipEnabled(DependencyObject obj, bool value) {
      obj.SetValue(IsToolTipEnabledProperty, value);
    }

    // Property changed callback
    private static void OnIsToolTipEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      // Only a ChartPlotter, or the plotter field of a TimeAxisLineChart, is handled; any other
      // target leaves plotter null and the callback does nothing.
      ChartPlotter plotter = null;
      if(d is ChartPlotter chartPlotter) {
        plotter = chartPlotter;
      } else if(d is TimeAxisLineChart timeAxisLineChart) {
        plotter = timeAxisLineChart.plotter;
      }
      if(plotter != null)

        {
        // 使用固定的URI，确保资源加载正确
        var resourceUri = new Uri("pack://application:,,,/Cal2;component/Controls/Themes/ToolTipTheme.xaml", UriKind.Absolute);

        // 检查是否已添加，如果没有则添加
        bool exists = plotter.Resources.MergedDictionaries.Any(rd => rd.Source == resourceUri);

        // The Any check compares Source URIs, so toggling the property repeatedly merges the
        // dictionary at most once; a load failure is only written to debug output, and the layer
        // below is still added or removed.
        if(!exists) {
          try {
            var dictionary = new ResourceDictionary();
            dictionary.Source = resourceUri;
            plotter.Resources.MergedDictionaries.Add(dictionary);
          } catch(Exception ex) {
            // 如果加载失败，记录错误
            Debug.WriteLine("加载资源失败: " + ex.Message);
          }
        }

        // The theme is merged whether the new value is true or false; only the layer itself
        // depends on the value.
        if((bool)e.NewValue) {
          // 添加ToolTipLayer
          if(!plotter.Children.OfType<ToolTipLayer>().Any()) {
            // A layer is added only when none exists yet, so enabling twice never stacks two
            // layers on the plotter.
            var toolTipLayer = new ToolTipLayer();
            // The template is bound by resource key, so it resolves from the dictionary merged
            // above once the layer is in the plotter's tree.
            toolTipLayer.SetToolTipTemplate("DefaultToolTipTemplate");
            plotter.Children.Add(toolTipLayer);
          }
        } else {
          // 移除ToolTipLayer
          var toolTipLayer = plotter.Children.OfType<ToolTipLayer>().FirstOrDefault();
          // Only the first ToolTipLayer found is removed.
          if(toolTipLayer != null) {
            plotter.Children.Remove(toolTipLayer);
          }
        }
      }
    }
  }
}
