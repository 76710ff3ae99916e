/*
 * Code-behind for a pressure test program window whose handlers mirror GeneralTestProgramView.
 * Loading links the window to its PressureTestProgramBaseViewModel and queues OnActivatedWindow,
 * and SetWindowFocus activates the window and focuses txtFocus. Its handlers scroll the set-point
 * grid, re-raise wheel events and pass the enabled state down to child controls.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Wpf.Modules.PressureSensorTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.PressureSensorTestProgram.Views
{
  [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_PressureTestProgram_ISO17025_PressureSensorTestProgramView")]
  public partial class ISO17025_GeneralTestProgramView : MetroWindow
  {
    public ISO17025_GeneralTestProgramView()
    {
      InitializeComponent();
      this.Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);
    }

    private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
    {
      PressureTestProgramBaseViewModel vm = this.DataContext as PressureTestProgramBaseViewModel;
      vm.MyWindow = this;
      //call vm=>data load, 使用Dispatcher讓每次window叫起來, 都會call 此method, 把相關的data都刷一次
      this.Dispatcher.BeginInvoke(new Action(() =>
      {
        vm.OnActivatedWindow();
      }));
    }

    public override void SetWindowFocus()
    {
      wndTestProgram.Activate();

      txtFocus.Focus();
      int pid = Process.GetCurrentProcess().Id;
      AutomationHelper.ClickLeftMouse(pid, "txtFocus");
    }

    private void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
    {
      var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
      eventArg.RoutedEvent = UIElement.MouseWheelEvent;
      eventArg.Source = sender;
      e.Handled = true;
      (sender as UIElement).RaiseEvent(eventArg);
    }

    private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        // The handler does nothing unless the DataContext is a GeneralTestProgramViewModel, even
        // though loading accepts any PressureTestProgramBaseViewModel.
        if (!(this.DataContext is GeneralTestProgramViewModel)) return;
        var gvm = this.DataContext as GeneralTestProgramViewModel;

        if (gvm.UUTTestPanels == null || gvm.UUTTestPanels.Count == 0) return;
        SetPointDataBase pspd = gvm.UUTTestPanels[0].SelectedPressureSetPointData;

        DataGrid dv = (DataGrid)sender;
        // Any exception from the lookup or the scroll is swallowed, including a sender that is not
        // a DataGrid, so a selection change never raises an error from here.
        dv.ScrollIntoView(pspd);
      }
      catch { }
    }

    #region IsEnabledChanged
    private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Values that are not bool are ignored; otherwise the new enabled state is passed to
      // UIHelper for the sender's children.
      if (!(e.NewValue is bool)) return;
      var bIsEnable = (bool)e.NewValue;
      UIHelper.SetUIElementChildrenEnable(sender, bIsEnable);
    }
    #endregion
  }
}
