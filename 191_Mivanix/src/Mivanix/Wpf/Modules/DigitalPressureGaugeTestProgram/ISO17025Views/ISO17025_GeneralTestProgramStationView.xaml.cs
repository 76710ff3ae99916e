/*
 * Connects a window to its view model once it has loaded, and routes keyboard, mouse-wheel,
 * grid-selection and focus events to that view model or to child controls. On load it hands itself
 * to the view model and queues activation on the dispatcher. While data is being collected with
 * the input panel open, Enter moves to the next device under test; outside that state every key-up
 * is swallowed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ISO17025Views
{
     /// <summary>
     /// ISO17025_GeneralTestProgramStationView.xaml 的互動邏輯
     /// </summary>
     [PartCreationPolicy(CreationPolicy.NonShared)]
     [ExportUIVisualizer("Cal2UI_PressureTestProgram_ISO17025_DigitalPressureGaugeTestProgramStationView")]
     public partial class ISO17025_GeneralTestProgramStationView : MetroWindow
     {
          public ISO17025_GeneralTestProgramStationView()
          {
               InitializeComponent();
               this.Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);
          }

          void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
          {
               var vm = this.DataContext as ISO17025_GeneralTestProgramViewModel;
               vm.MyWindow = this;
               // BeginInvoke queues activation to run after this Loaded handler returns, so
               // MyWindow is already assigned when OnActivatedWindow runs.
               this.Dispatcher.BeginInvoke(new Action(() =>
               {
                    vm.OnActivatedWindow();
               }));
          }

          private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
          {
               var viewModel = this.DataContext as ISO17025_GeneralTestProgramViewModel;
               // Enter only advances when all three hold: a view model of this type, the
               // CollectingData status, and an open input panel.
               if (viewModel != null && viewModel.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.CollectingData && viewModel.IsOpenDataInputPanel)
               {
                    #region 數據輸入狀態下，Enter 為自動切換至下個 DUT 用
                    if (e.Key == Key.Return)
                    {
                         // A null CurrentFocusUUTPanel after advancing is the signal that the last
                         // device was passed.
                         viewModel.GoNextDataInputDUT();

                         // 若自動切換到最後，就直接關閉畫面
                         if (viewModel.CurrentFocusUUTPanel == null)
                              viewModel.ConfirmDataInput(false);

                         e.Handled = true;
                    }
                    else
                    {
                         // 其餘正常輸入數字
                    }
                    #endregion
               }
               else
               {
                    // Marking the key-up handled here stops it from reaching any later handlers
                    // while no data is being entered.
                    e.Handled = true;
                    return;
               }
          }

          /// <summary>
          /// 才能外層Dataview可以訂閱滾輪事件
          /// </summary>
          private void MouseWheel(object sender, MouseWheelEventArgs e)
          {
               // The copy keeps the original device, timestamp and delta. The original is marked
               // handled, and the copy is raised again from the sender as a MouseWheel event so it
               // can bubble on.
               var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
               eventArg.RoutedEvent = MouseWheelEvent;
               eventArg.Source = sender;
               e.Handled = true;
               (sender as UIElement).RaiseEvent(eventArg);
          }

          private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
          {
               try
               {
                    // This needs a GeneralTestProgramViewModel with at least one panel, and only
                    // the first panel's selected set point is scrolled to. The empty catch
                    // discards any failure, such as a sender that is not a DataGrid.
                    if (!(this.DataContext is GeneralTestProgramViewModel)) return;

                    var vm = this.DataContext as GeneralTestProgramViewModel;
                    if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0) return;

                    var target = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                    var dtGrid = (DataGrid)sender;
                    dtGrid.ScrollIntoView(target);
               }
               catch
               {
               }
          }

          private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
          {
               toolbar.AutoRecognizeDutInfoGotFocus();
          }

          private void toolbar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
          {
               // Sets the clicked element as the focused element in this window's focus scope.
               FocusManager.SetFocusedElement(this, e.Source as FrameworkElement);
          }
     }
}
