/*
 * Code-behind for the window that adds UUT rows through a grid bound to an AddUUTViewModel. When
 * the window loads it hands itself to the view model, can seed one row, builds the columns,
 * selects and starts editing a cell, and begins listening for list changes, which re-select a cell
 * and refresh the rows' extra information. Enter moves editing to the next visible cell in the
 * same row. Edits on the selected row's controls recompute a default resolution for dial-type
 * gauges from range and accuracy. A pressure-transmitter type change adjusts two columns from the
 * rows' contents.
 */
using Cal2.DomainModel;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase.Controls;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Modules.UUT.Views
{
  /// <summary>
  /// AddUUTView.xaml 的交互逻辑
  /// </summary>
  [ExportUIVisualizerAttribute("Cal2UI_UUT_AddUUTView")]
  public partial class AddUUTView : MetroWindow
  {
    /// <summary>
    /// The DataContext is not touched here; it is read only once the Loaded event fires.
    /// </summary>
    public AddUUTView()
    {
      InitializeComponent();
      // 加载完毕事件
      Loaded += uuts_Loaded;
    }

    private void uuts_Loaded(object sender, RoutedEventArgs e)
    {
      var vm = this.DataContext as AddUUTViewModel;
      // DataContext must be an AddUUTViewModel by now, otherwise this line throws. The view model
      // gets a reference to this window.
      vm.MyWindow = this;

      // The seeded row and its extra information are set up before SetUUTColumns runs, so the
      // columns are built with that row already in the list.
      if (vm.IsAutoAddRow)
      {
        // 设置自动填入一行数据
        vm.Add(true);
        vm.SetUUTAdditionalInformation();
      }
      vm.SetUUTColumns();

      // 选中第一行第一列
      DataGridCell dataGridCell;
      // Any scroll failure is ignored so the cell selection below still runs.
      try
      {
        uuts.ScrollIntoView(uuts.CurrentItem, uuts.CurrentColumn);
      }
      catch
      {
      }
      // Row 0, column index 1, which is the second column. If the cell is not found nothing is
      // selected, but BeginEdit is still called.
      dataGridCell = DataGridHelper.GetCell(uuts, 0, 1);
      if (dataGridCell != null)
      {
        dataGridCell.IsSelected = true;
        dataGridCell.Focus();
      }
      uuts.BeginEdit();

      // Subscribing only after the optional Add means the seeded row does not fire SetScrollbar or
      // a second SetUUTAdditionalInformation.
      vm.UUTList.CollectionChanged += UUTList_CollectionChanged;
        
      if (vm.IsXCal)
      {   // 隐藏tab的名称
          // Headers become a zero-size collapsed Grid, so the tabs show no titles. Items that are
          // not TabItem objects keep their headers.
          foreach (var item in uutTab.Items)
          {
              TabItem temp = item as TabItem;
              if (temp != null)
                  temp.Header = new Grid() { Height = 0, Width = 0, Visibility = Visibility.Collapsed };
          }
      }
    }

        /// <summary>
        /// Every add, remove or reset of UUTList moves selection back to the grid and refreshes the
        /// additional information.
        /// </summary>
        private void UUTList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
            SetScrollbar();
      AddUUTViewModel vm = this.DataContext as AddUUTViewModel;
      vm.SetUUTAdditionalInformation();
    }

    /// <summary>
    /// 文本框 TextBox 加载完毕事件
    /// </summary>
    /// <param name="sender">事件对象</param>
    /// <param name="e">路由事件参数</param>
    private void TextBox_Loaded(object sender, RoutedEventArgs e)
    {
    }

    #region 方法
    /// <summary>
    /// 按回车键时选中同一行的下一个可见单元格并进入编辑
    /// </summary>
    private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
    {
            try
      {
        if (e.Key == Key.Return)
        {
          // Marking the key handled stops the grid's own Enter handling, so only the move below
          // happens.
          e.Handled = true;
          int currentrowindex = uuts.Items.IndexOf(uuts.CurrentItem);
          int currentcolindex = uuts.Columns.IndexOf(uuts.CurrentColumn);

          // The loop starts at the column after the current one and skips hidden cells. With 5
          // columns and the current index at 2, it tries 3; if 3 is hidden it tries 4. From the
          // last column nothing moves, and a cell that is not found ends the search.
          for (; currentcolindex + 1 < uuts.Columns.Count; currentcolindex++)
          {
            // 也可以通过System.Windows.Controls.DataGridCell获取
            DataGridCell cell = DataGridHelper.GetCell(uuts, currentrowindex, currentcolindex + 1);
            if (cell == null) return;
            if (cell.IsVisible == false)
            {
              continue;
            }
            if (cell != null)
            {
              cell.IsSelected = true;
              cell.Focus();
              uuts.BeginEdit();
              break;
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Any exception during navigation is shown to the user rather than rethrown.
        MessageBox.Show(ex.Message, "Error");
      }
    }
    #endregion

    private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
            var vm = this.DataContext as AddUUTViewModel;
      // Only the pressure-transmitter type changes the layout. With an empty list the
      // output-signal flag stays true, so the narrow width of 115 is used.
      if (vm.SelectedUUTType.UUTTypeID == Cal2.Wpf.ModuleBase.UUTTypeConstant.P_TRANSMITTER)
      {
        bool isPressureOutputSignalTypes = true;
        bool isTwoWithPowerSuppluy = false;
        bool isThreeWithPowerSuppluy = false;
        foreach (var uut in vm.UUTList)
        {
          //输出信号类型
          isPressureOutputSignalTypes = isPressureOutputSignalTypes && uut.PressureTransimitterOutputSignalTypeObject == SignalType.Pressure;
          //电源类型
          isTwoWithPowerSuppluy = isTwoWithPowerSuppluy || uut.UUTSubType.UUTTypeID == UUTTypeHelper.DigitalPressureTransimitter;
          isThreeWithPowerSuppluy = isThreeWithPowerSuppluy || uut.UUTSubType.UUTTypeID == UUTTypeHelper.DigitalPressureTransimitter;
        }

        //输出信号类型
        if (isPressureOutputSignalTypes)
          outputsignal.Width = 115;
        else
          outputsignal.Width = 280;

        //电源类型
        if (isTwoWithPowerSuppluy)
          powersupply.Visibility = Visibility.Visible;
        else
          powersupply.Visibility = Visibility.Hidden;

        // UUTSelectedIndex must point at an existing row. A selected row that is not a digital
        // transmitter is reset to a two-wire supply at 24 V.
        if (vm.UUTList[vm.UUTSelectedIndex].UUTSubType.UUTTypeID != UUTTypeHelper.DigitalPressureTransimitter)
        {
          vm.UUTList[vm.UUTSelectedIndex].PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithPowerSuppluy;
          vm.UUTList[vm.UUTSelectedIndex].PowerSupplyValue = 24;
          vm.UUTList[vm.UUTSelectedIndex].PowerSupplyUnit = "V";
        }
      }
    }

    private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
            AddUUTViewModel vm = this.DataContext as AddUUTViewModel;
      // Only edits from controls bound to the selected row trigger the calculation, because the
      // row object is compared to the sender's DataContext by reference.
      if (vm?.UUTList[vm.UUTSelectedIndex] == (sender as FrameworkElement)?.DataContext)
        AutoGetDialResoulation();
    }

    private void TextBox_TextChanged2(object sender, TextChangedEventArgs e)
    {
            AddUUTViewModel vm = this.DataContext as AddUUTViewModel;
      // This variant reacts only while the scale multiplier is enabled.
      if (vm.EnableScaleMultiplier)
      {
        if (vm?.UUTList[vm.UUTSelectedIndex] == (sender as FrameworkElement)?.DataContext)
          AutoGetDialResoulation();
      }
    }

    private void ComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
    {
            AddUUTViewModel vm = this.DataContext as AddUUTViewModel;
      if (vm?.UUTList[vm.UUTSelectedIndex] == (sender as FrameworkElement)?.DataContext)
        AutoGetDialResoulation();
    }

    /// <summary>
    /// Fills in default resolutions for the selected row, but only for the six gauge types listed
    /// below. The row needs both range bounds and a tolerance level that is not NaN. The range is
    /// the absolute span, for example LRV -0.1 and URV 0 give 0.1. That span and the tolerance
    /// level go to the resolution helper.
    /// </summary>
    private void AutoGetDialResoulation()
    {
            AddUUTViewModel vm = this.DataContext as AddUUTViewModel;
      var isRrure = vm.SelectedUUTType.UUTTypeID == Cal2.Wpf.ModuleBase.UUTTypeConstant.P_DIAL_PRESSURE_GAUGE ||
                        vm.SelectedUUTType.UUTTypeID == Cal2.Wpf.ModuleBase.UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE ||
                        vm.SelectedUUTType.UUTTypeID == UUTTypeHelper.VacuumGuage ||
                        vm.SelectedUUTType.UUTTypeID == UUTTypeHelper.VacuumAbsolute ||
                        vm.SelectedUUTType.UUTTypeID == UUTTypeHelper.AverageAtmosphericBarometer ||
                        vm.SelectedUUTType.UUTTypeID == Cal2.Wpf.ModuleBase.UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE;
      var isRrureRange = vm.UUTList[vm.UUTSelectedIndex].InputSignalLRV != null && vm.UUTList[vm.UUTSelectedIndex].InputSignalURV != null;
      var isHasAccuracy = !Double.IsNaN(vm.UUTList[vm.UUTSelectedIndex].ToleranceLevelSelectedItem);

      if (!isRrure || !isRrureRange || !isHasAccuracy) return;

      // With the multiplier on, the result uses the unmultiplied bounds and goes to
      // UUTResolutionNoMultiplier. The gate above still requires the multiplied bounds to be
      // non-null.
      if (vm.EnableScaleMultiplier)
      {
        var mAccurary = vm.UUTList[vm.UUTSelectedIndex].ToleranceLevelSelectedItem;
        if (vm.UUTList[vm.UUTSelectedIndex].InputSignalLRVNoMultiplier != null && vm.UUTList[vm.UUTSelectedIndex].InputSignalURVNoMultiplier != null)
        {
          var mLRV = vm.UUTList[vm.UUTSelectedIndex].InputSignalLRVNoMultiplier.Value;
          var mURV = vm.UUTList[vm.UUTSelectedIndex].InputSignalURVNoMultiplier.Value;
          var mRange = Math.Abs(mURV - mLRV);
          vm.UUTList[vm.UUTSelectedIndex].UUTResolutionNoMultiplier =
              DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(mRange, mAccurary);
        }
      }
      else
      {
        var mAccurary = vm.UUTList[vm.UUTSelectedIndex].ToleranceLevelSelectedItem;
        var mLRV = vm.UUTList[vm.UUTSelectedIndex].InputSignalLRV.Value;
        var mURV = vm.UUTList[vm.UUTSelectedIndex].InputSignalURV.Value;
        var mRange = Math.Abs(mURV - mLRV);
        vm.UUTList[vm.UUTSelectedIndex].UUTResolution =
            DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(mRange, mAccurary);
      }

      // Two types also carry a second range with its own tolerance level, written to
      // UUTResolution2. It is skipped whenever the early return above already fired.
      if (vm.SelectedUUTType.UUTTypeID == UUTTypeHelper.VacuumAbsolute || vm.SelectedUUTType.UUTTypeID == UUTTypeHelper.AverageAtmosphericBarometer)
      {
        var isRrure2Range = vm.UUTList[vm.UUTSelectedIndex].InputSignalLRV2 != null && vm.UUTList[vm.UUTSelectedIndex].InputSignalURV2 != null;
        var isHasAccuracy2 = !Double.IsNaN(vm.UUTList[vm.UUTSelectedIndex].ToleranceLevelSelectedItem2);

        if (!isRrure2Range || !isHasAccuracy2) return;
        var mAccurary = vm.UUTList[vm.UUTSelectedIndex].ToleranceLevelSelectedItem2;
        var mLRV = vm.UUTList[vm.UUTSelectedIndex].InputSignalLRV2.Value;
        var mURV = vm.UUTList[vm.UUTSelectedIndex].InputSignalURV2.Value;
        var mRange = Math.Abs(mURV - mLRV);
        vm.UUTList[vm.UUTSelectedIndex].UUTResolution2 =
            DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(mRange, mAccurary);
      }
    }
    /// <summary>
    /// Scrolls the current item into view at the first column, then selects column 1 of the
    /// selected row and begins editing. Any exception, including a cell that is not found, is
    /// swallowed.
    /// </summary>
    public void SetScrollbar()
    {
      try
      {
        if (uuts != null)
        {
          uuts.ScrollIntoView(uuts.CurrentItem, uuts.Columns[0]);
          DataGridCell dataGridCell = DataGridHelper.GetCell(uuts, uuts.SelectedIndex, 1);
          dataGridCell.IsSelected = true;
          dataGridCell.Focus();
          uuts.BeginEdit();
        }

      }
      catch
      {
      }
    }

    private void MouseWheel(object sender, MouseWheelEventArgs e)
    {
      // The original event is marked handled and a fresh copy is raised on the sender's parent so
      // that it travels up to the parent elements from there.
      e.Handled = true;
      // Delta and timestamp are copied so the parent receives the same scroll amount. Setting
      // Source to the sender lets the parent's handlers see which element was scrolled.
      MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
      eventArg.RoutedEvent = MouseWheelEvent;
      eventArg.Source = sender;
      var parent = System.Windows.Media.VisualTreeHelper.GetParent(sender as DependencyObject) as UIElement;
      parent?.RaiseEvent(eventArg);
    }

    /// <summary>
    /// A right-button release asks the view model to toggle the copy panel's visibility.
    /// </summary>
    private void copy_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
      AddUUTViewModel vm = this.DataContext as AddUUTViewModel;
      vm.ChangeVisiblityOfCopyPanel();
    }
  }
}
