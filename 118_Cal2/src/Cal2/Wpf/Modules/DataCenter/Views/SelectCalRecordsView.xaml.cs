/*
 * Window code-behind that rotates three localized hint texts in the transitioning control every
 * five seconds, using a DispatcherTimer on the window's own dispatcher. The timer is stopped when
 * the window closes.
 */
namespace Cal2.Wpf.Modules.DataCenter.Views
{
    using Cal2.Wpf.Business.ViewModels;
    using Cal2.Windows.UI;
    using Cal2.Metro.Controls;

    using System.Collections.Generic;
    using System.Windows.Controls;
    using Cal2.DomainModel.Calibration;
    using Cal2.Wpf.ModuleBase.Localization;
    using System.Linq;
    using System.Windows.Threading;
    using System;

    [ExportUIVisualizer("Cal2UI_SelectCalRecords_View")]
    public partial class SelectCalRecordsView : MetroWindow
    {
        int index = 0;
        List<string> TipList;
        DispatcherTimer dispatcherTimer;
        public SelectCalRecordsView()
        {
            this.InitializeComponent();
            // This DispatcherTimer constructor starts the timer right away, so the first hint
            // appears about five seconds after construction.
            dispatcherTimer = new DispatcherTimer(TimeSpan.FromSeconds(5), DispatcherPriority.Normal, Tick, Dispatcher);
            TipList = new List<string>
            {
                 LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BATCH_VIEW_RECORDS_NOTES_INFO_1"),
                 LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BATCH_VIEW_RECORDS_NOTES_INFO_2"),
                 LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BATCH_VIEW_RECORDS_NOTES_INFO_3")
            };
            Closed += new System.EventHandler(BatchAuditRecordView_Closed);
        }

        /// <summary>
        /// 窗体关闭释放消息
        /// </summary>
        private void BatchAuditRecordView_Closed(object sender, System.EventArgs e)
        {
            // Stopping here ends the timer's ticks once the window has closed.
            dispatcherTimer?.Stop();
        }

        private void Tick(object sender, EventArgs e)
        {
            // Wraps before reading, so the index cycles 0, 1, 2, 0 and is always in range when
            // used.
            if (index == TipList.Count) index = 0;
            transitioning.Content = new TextBlock() { Text = TipList[index++],SnapsToDevicePixels=true };
        }
    }
}
