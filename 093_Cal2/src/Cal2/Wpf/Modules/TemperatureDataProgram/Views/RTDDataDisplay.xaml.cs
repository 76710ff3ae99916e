/*
 * Shows a test's set-point view models in the items control named duts by filling a private
 * observable collection on background dispatcher passes rather than all at once. Setting TestData
 * clears the collection and starts a chain in which each pass adds up to five items and queues the
 * next, until the shared _addIndex reaches the source count. Unloading sets _isUnloaded, which
 * stops any pending pass and makes later TestData changes do nothing. It then detaches the list,
 * the bindings and the data.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// RTDDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class RTDDataDisplay : UserControl
    {
        /// <summary>
        /// This is the only list given to duts. The batch passes fill it from
        /// TestData.SetPointDatas, and it is emptied on every TestData change and on unload.
        /// </summary>
        private ObservableCollection<TemperatureSetPointDataViewModel> _SetPointDatas = new ObservableCollection<TemperatureSetPointDataViewModel>();
        /// <summary>
        /// Position of the next source item to copy. All queued passes share it, so when a TestData
        /// change resets it to zero, any pass still pending continues from the start of the new
        /// data.
        /// </summary>
        private int _addIndex = 0;
        private bool _isUnloaded = false;

        public RTDDataDisplay()
        {
            InitializeComponent();

            duts.ItemsSource = _SetPointDatas;
            this.Unloaded += RTDDataDisplay_Unloaded;
        }

        public static readonly DependencyProperty TestDataProperty = DependencyProperty.Register("TestData", typeof(TemperatureTestDataViewModel), typeof(RTDDataDisplay), new PropertyMetadata(null, OnTestDataChanged));
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(RTDDataDisplay), new PropertyMetadata(false));
        public static readonly DependencyProperty IsUncertaintyTestProperty = DependencyProperty.Register("IsUncertaintyTest", typeof(bool), typeof(RTDDataDisplay), new PropertyMetadata(false));


        public TemperatureTestDataViewModel TestData
        {
            get { return (TemperatureTestDataViewModel)GetValue(TestDataProperty); }
            set { SetValue(TestDataProperty, value); }
        }

        private static void OnTestDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var me = d as RTDDataDisplay;
            if (me == null || me._isUnloaded) return;

            // 重置索引
            me._addIndex = 0;
            // Clearing happens before the null and count check, so setting TestData to null or to
            // an empty list leaves the view empty.
            me._SetPointDatas.Clear();

            var newData = e.NewValue as TemperatureTestDataViewModel;
            if (newData != null && newData.SetPointDatas != null && newData.SetPointDatas.Count > 0)
            {
                me.StartBatchAdd(); // 分批添加
            }
        }

        private void StartBatchAdd()
        {
            // The same guard is repeated inside the queued pass, because TestData can change or
            // the control can unload between queuing and running.
            if (_isUnloaded || TestData == null || TestData.SetPointDatas == null || _addIndex >= TestData.SetPointDatas.Count)
                return;

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_isUnloaded || TestData == null || TestData.SetPointDatas == null || _addIndex >= TestData.SetPointDatas.Count)
                    return;

                // 每次添加5条
                int batchSize = 5;
                // Example with 12 source items: the passes add indexes 0–4, then 5–9, then 10–11.
                // The next StartBatchAdd sees _addIndex 12 >= 12 and queues nothing more.
                for (int i = 0; i < batchSize && _addIndex < TestData.SetPointDatas.Count; i++)
                {
                    _SetPointDatas.Add(TestData.SetPointDatas[_addIndex]);
                    _addIndex++;
                }

                // 继续添加下一批
                this.Dispatcher.BeginInvoke(new Action(StartBatchAdd), System.Windows.Threading.DispatcherPriority.Background);

            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

        public bool IsUncertaintyTest
        {
            get { return (bool)GetValue(IsUncertaintyTestProperty); }
            set { SetValue(IsUncertaintyTestProperty, value); }
        }

        private void RTDDataDisplay_Unloaded(object sender, RoutedEventArgs e)
        {
            // This flag is set first so that the TestData = null below, which raises
            // OnTestDataChanged, and any batch pass still queued all return without touching the
            // collection.
            _isUnloaded = true;

            // 先清空绑定源
            if (duts != null)
                duts.ItemsSource = null;

            // 清空集合
            _SetPointDatas.Clear();

            // 移除所有绑定
            BindingOperations.ClearAllBindings(this);

            // 清空 DataContext
            DataContext = null;

            // 释放资源
            TestData = null;

            // 移除事件处理器
            this.Unloaded -= RTDDataDisplay_Unloaded;

            // 触发GC（可选）
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }), System.Windows.Threading.DispatcherPriority.SystemIdle);
        }
    }
}
