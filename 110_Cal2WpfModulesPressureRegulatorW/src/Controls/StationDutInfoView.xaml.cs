/*
 * Sets the column count of the DUT info grid from its width, on load and on every resize. It also
 * passes a child control's mask-start event on as OnCameraMaskStart, with this control as the
 * sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Controls
{
    public partial class StationDutInfoView : UserControl
    {
        /// <summary>每列最小宽度（110*2+2），列数仅由宽度决定，按窗口宽度自动换行</summary>
        private const double MinItemWidth = 222;

        public event EventHandler OnCameraMaskStart;

        public StationDutInfoView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            SizeChanged += OnHostSizeChanged;
        }

        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            OnCameraMaskStart?.Invoke(this,EventArgs.Empty);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs at Loaded priority so the grid has already been measured; run at once,
            // ActualWidth could still be zero and the update would return early.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(UpdateUniformGridColumns));
        }

        private void OnHostSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateUniformGridColumns();
        }

        private void UpdateUniformGridColumns()
        {
            if (baseInfoGrid == null) return;
            double availableWidth = baseInfoGrid.ActualWidth;
            if (availableWidth <= 0) return;
            // For example, 700 / 222 = 3.15, which truncates to 3 columns; 400 gives 1; 900 gives
            // 4, which is then capped at 3.
            int cols = (int)(availableWidth / MinItemWidth);
            if (cols < 1) cols = 1;
            const int maxColumns = 3;
            if (cols > maxColumns) cols = maxColumns;
            // Assigns only when the count differs, so a resize that keeps the same count does not
            // set Columns again.
            if (baseInfoGrid.Columns != cols) baseInfoGrid.Columns = cols;
        }
    }
}
