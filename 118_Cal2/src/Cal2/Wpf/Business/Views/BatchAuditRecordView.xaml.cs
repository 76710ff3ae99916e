/*
 * Rotates two localized tip messages in the transitioning element, swapping one every three
 * seconds, and stops the rotating timer when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.Views
{
    /// <summary>
    /// BatchAuditRecordView.xaml 的交互逻辑
    /// </summary>

    [ExportUIVisualizerAttribute("Cal2UI_SoftwareBusiness_BatchAuditRecordView")]
    public partial class BatchAuditRecordView : MetroWindow
    {   
        //启动稍息是的状况
        List<string> TipList;
        System.Windows.Threading.DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Position of the next tip to show; Tick wraps it back to zero.
        /// </summary>
        private int index = 0;
       public BatchAuditRecordView()
        {
            InitializeComponent();
            // This overload starts the timer at once, so the first tip appears after three
            // seconds, and Tick runs on this window's dispatcher.
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer(TimeSpan.FromSeconds(3), System.Windows.Threading.DispatcherPriority.Normal, Tick, this.Dispatcher);
            TipList = new List<string>() { LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BATCHAUDIT_BATCHAUDITTIP_MSGTWO"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BATCHAUDIT_BATCHAUDITTIP") };
            this.Closed += BatchAuditRecordView_Closed;
       }
        void BatchAuditRecordView_Closed(object sender, EventArgs e)
        {
            if (dispatcherTimer != null)
                dispatcherTimer.Stop();
        }
        void Tick(object sender, EventArgs e)
        {
            // With two tips, index goes 0, 1, then resets at 2, so the post-increment never reads
            // past the list.
            if (index == TipList.Count)
                index = 0;
            transitioning.Content = new TextBlock() { Text = TipList[index++],SnapsToDevicePixels=true };
        }
    }
}
