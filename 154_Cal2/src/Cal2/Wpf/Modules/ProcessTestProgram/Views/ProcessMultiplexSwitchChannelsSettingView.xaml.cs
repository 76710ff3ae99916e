/*
 * Assigns UUT end points to multiplexer switch channels by drag and drop, by automatic filling, or
 * by restoring the assignment stored on the test program's UUT panels. Each channel in
 * lstBoxAllChannels shows a UcMultiFunctionChannelContainer with five slot grids: two-wire left,
 * right and center, three-wire, and four-wire. Placing an end point adds a UcDeviceChannelInfo
 * control to one slot, sets AssociatedEndInfo on the channel or sub-channel binding, and removes
 * the end point from the view model's UUTList. Clearing a slot goes through DeleteElement, which
 * can hand a UUT end point back to UUTList, and ResortUUTList then restores sequence order.
 * Visual-tree lookups (FindParentElement, FindChildElement) tie a dragged control to the slot and
 * container it sits in, and the IsDragingSelectedContainer flag links mouse-down, mouse-move and
 * drop handling.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel;
using Cal2.Wpf.Modules.TemperatureCalBase.Helper;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.UI;
using Cal2.Windows.Behaviors;
using Cal2.Wpf.Modules.DataCenter;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Core.Extensions;
using Cal2.Metro.Controls;
using Cal2.DomainModel.Temperatures;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    /// <summary>
    /// Interaction logic for ProcessMultiplexSwitchChannelsSettingView.xaml
    /// </summary>
    [ExportUIVisualizer("ProcessMultiplexSwitchChannelsSettingView")]
    public partial class ProcessMultiplexSwitchChannelsSettingView : MetroWindow
    {
        #region 私有成员

        /// <summary>
        /// Set when a channel container in lstBoxAllChannels is pressed. Cleared on mouse up or
        /// when a drop on the available list finishes. SelectedContainer_PreviewMouseMove starts a
        /// drag only while it is true.
        /// </summary>
        private bool IsDragingSelectedContainer = false;

        /// <summary>
        /// Adorner layer of lstBoxAllChannels. It is held only while a drag started by
        /// SelectedContainer_PreviewMouseMove is running, and it is set back to null once
        /// DoDragDrop returns.
        /// </summary>
        private AdornerLayer mAdornerLayer = null;
        
        #endregion
        /// <summary>
        /// ctor
        /// </summary>
        public ProcessMultiplexSwitchChannelsSettingView()
        {
            // Builds the XAML-defined elements that the handlers below use, such as
            // lstBoxAllChannels, gridAdorner and textAdorner.
            InitializeComponent();
        }

        #region 拖动事件
        /// <summary>
        /// UUT面板拖动落下
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void uutListBox_Drop(object sender, DragEventArgs e)
        {
            // Any exception from the lookup or the slot clearing is logged and swallowed, so a
            // failed drop leaves the window and the lists as far as they got.
            try
            {
                ListBox lbx = sender as ListBox;

                // The drag payload is the control itself, placed there by
                // UcDeviceChannelInfo_MouseDown. Asking for the UcUUTChannelInfo format means only
                // UUT end point controls yield a value; any other dragged data gives null, and the
                // drop is ignored.
                UcDeviceChannelInfo ucDeviceEndInfo = (UcDeviceChannelInfo)e.Data.GetData(typeof(UcUUTChannelInfo));

                if (ucDeviceEndInfo == null)
                    return;

                // Clearing the slot with DeleteElement(..., true) puts the UUT end point back into
                // UUTList, which is then re-sorted.
                DeviceEndInfoListBoxDrop(ucDeviceEndInfo);
                // ResortUUTList rebuilds UUTList ordered by sequence number, so the returned end
                // point appears in its place rather than at the end.
                ResortUUTList();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 拖到设备端 上面 UUT 通道消息
        /// </summary>
        /// <param name="ucDeviceEndInfo">拖拽的 通道消息</param>
        public void DeviceEndInfoListBoxDrop(UcDeviceChannelInfo ucDeviceEndInfo)
        {
            // The named-border search finds borderA or borderB only when the control sits in a
            // two-wire sub-channel slot. Its result is read only in the final else branch, to
            // choose left or right.
            FrameworkElement elem = FindParentElement(ucDeviceEndInfo, 10, typeof(Border), new string[] { "borderA", "borderB" });
            // With an empty name array, the search walks visual parents up to 10 levels looking
            // for the owning container. A control outside any container makes this drop a no-op.
            UcMultiFunctionChannelContainer channelContainer = FindParentElement(ucDeviceEndInfo, 10, typeof(UcMultiFunctionChannelContainer), new string[] { }) as UcMultiFunctionChannelContainer;

            if (channelContainer == null)
            {
                return;
            }

            // Each named-grid lookup tests for one slot kind. The checks below take them in the
            // order four-wire, three-wire, two-wire center, and fall back to the sub-channel
            // borders.
            Grid grid = FindParentElement(ucDeviceEndInfo, 15, typeof(Grid), new string[] { "gridFourWire" }) as Grid;
            Grid grid1 = FindParentElement(ucDeviceEndInfo, 15, typeof(Grid), new string[] { "gridThreeWire" }) as Grid;
            Grid grid2 = FindParentElement(ucDeviceEndInfo, 15, typeof(Grid), new string[] { "gridTwoWireCenter" }) as Grid;

            UcDeviceChannelInfo newChannel = ucDeviceEndInfo.Copy();
            newChannel.PreviewMouseDown += new MouseButtonEventHandler(UcDeviceChannelInfo_MouseDown);

            // Four-wire, three-wire and center slots belong to the channel as a whole, so clearing
            // them resets the channel's AssociatedEndInfo. Left and right slots reset only
            // SubChannelInfoA or SubChannelInfoB.
            if (grid != null)
            {
                //四线
                this.DeleteElement(channelContainer.gridFourWire, true);
                (channelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
            }
            else if (grid1 != null)
            {
                //三线
                this.DeleteElement(channelContainer.gridThreeWire, true);
                (channelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
            }
            else if (grid2 != null)
            {
                //二线中间
                this.DeleteElement(channelContainer.gridTwoWireCenter, true);
                (channelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
            }
            else
            {
                // Reached only for two-wire sub-channel slots: borderA maps to the left grid and
                // sub-channel A, borderB to the right grid and sub-channel B.
                if (elem.Name == "borderA")
                {
                    //二线左边
                    this.DeleteElement(channelContainer.gridTwoWireLeft, true);
                    (channelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                }
                else if (elem.Name == "borderB")
                {
                    //二线右边
                    this.DeleteElement(channelContainer.gridTwoWireRight, true);
                    (channelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;
                }
            }
        }
        #endregion

        #region 问题

        #region 源UcDeviceChannelInfo 的按下事件
        /// <summary>
        /// MouseDown事件
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void UcDeviceChannelInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            UcDeviceChannelInfo sourceUcChannelInfo = (UcDeviceChannelInfo)sender;
            // DoDragDrop blocks until the drop completes. The control is both the drag source and
            // the payload, and uutListBox_Drop and UcMultiFunctionChannelContainer_Drop fetch it
            // back by type.
            DragDrop.DoDragDrop(sourceUcChannelInfo, sourceUcChannelInfo, DragDropEffects.Copy);//拖放行动的启动
            // Marking the press handled stops later handlers on the route from acting on the same
            // click.
            e.Handled = true;
        }
        #endregion

        #region 可选通道拖动事件
        /// <summary>
        /// 可选通道的拖动事件
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void AvaiableListBox_Drop(object sender, DragEventArgs e)
        {
            // The finally block clears IsDragingSelectedContainer on every exit, including after a
            // logged exception.
            try
            {
                // The payload is a ListBox; SelectedContainer_PreviewMouseMove supplies
                // lstBoxAllChannels itself.
                ListBox source = (ListBox)e.Data.GetData(typeof(ListBox));
                ListBox target = sender as ListBox;

                if (source != null && source.SelectedItems != null && source.SelectedItems.Count > 0)
                {
                    // A drag whose source is lstBoxAllChannels is filtered out here, so dropping
                    // selected channels from the main list changes nothing. Other source lists
                    // move their selected channels into AllChannels.
                    if (!source.Name.Contains("lstBoxAllChannels"))
                    {
                        //当前拖动的通道
                        var sourceChannel = new ObservableCollection<DataAcquisitionChannelInfoBinding>();
                        foreach (DataAcquisitionChannelInfoBinding t in source.SelectedItems)
                        {
                            sourceChannel.Add(t);
                        }
                        // Each channel is taken out of both the board's AvaiableChannels and
                        // OccupiedChannels, whichever holds it, before being inserted into
                        // AllChannels.
                        foreach (DataAcquisitionChannelInfoBinding t in sourceChannel)
                        {
                            (source.DataContext as DataAcquisitionBoardInfoBinding).AvaiableChannels.Remove(t);
                            (source.DataContext as DataAcquisitionBoardInfoBinding).OccupiedChannels.Remove(t);
                            var bInserted = false;
                            // Insertion keeps AllChannels sorted by board number, then channel
                            // number. The channel goes before the first entry on a higher board,
                            // or on the same board with a higher channel number. Example: with
                            // board/channel entries 1/1, 1/3, 2/1, inserting 1/2 stops at index 1
                            // because 2 < 3, while inserting 3/1 matches nothing and is appended.
                            for (var i = 0; i < (base.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).AllChannels.Count; i++)
                            {
                                if ((base.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).AllChannels[i].ChannelInfo.BoardInfo.BoardNumber > t.ChannelInfo.BoardInfo.BoardNumber)
                                {
                                    (base.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).AllChannels.Insert(i, t);
                                    bInserted = true;
                                    break;
                                }
                                if (t.ChannelInfo.BoardInfo.BoardNumber == (base.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).AllChannels[i].ChannelInfo.BoardInfo.BoardNumber && t.ChannelInfo.ChannelNumber < (base.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).AllChannels[i].ChannelInfo.ChannelNumber)
                                {
                                    (base.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).AllChannels.Insert(i, t);
                                    bInserted = true;
                                    break;
                                }
                            }
                            // No larger entry was found, so the channel belongs at the end.
                            if (!bInserted)
                                (base.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).AllChannels.Add(t);
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                IsDragingSelectedContainer = false;
            }
        }
        #endregion

        #region 已选择通道切换面板加载
        /// <summary>
        /// 已选择通道切换面板加载
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void AvaiableListBox_Loaded(object sender, RoutedEventArgs e)
        {
            // RecoverEndInfo must run on the UI thread, so the background thread only waits and
            // then hands the work to the Dispatcher. IsBackground keeps the thread from holding
            // the process open.
            Thread refreshThread = new Thread(RecoverEndInfoConfig);

            refreshThread.IsBackground = true;

            LanguageHelper.Instance.SetNonUIThreadCulture(refreshThread);
            refreshThread.Start();
        }
        /// <summary>
        /// 线程方法
        /// </summary>
        public void RecoverEndInfoConfig()
        {
            // The 100 ms pause comes before RecoverEndInfo calls
            // ItemContainerGenerator.ContainerFromItem, which returns null for any item whose
            // ListBoxItem has not been generated yet. A missing item container then yields a null
            // UcMultiFunctionChannelContainer.
            Thread.Sleep(100);
            // Dispatcher.Invoke runs the restore synchronously on the UI thread, because it adds
            // controls to the visual tree.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.RecoverEndInfo();
            }));
        }
        /// <summary>
        /// 恢复连接信息配置
        /// </summary>
        public void RecoverEndInfo()
        {
            // Rebuilds the on-screen assignment from the test program's UUT test panels. Each
            // panel's ChannelInfo.Description names the channel or sub-channel, and its
            // UUTInfo.UUTID picks the end point in UUTList.
            ProcessMultiplexSwitchChannelsSettingViewModel vm = this.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel;
            if (vm.AllChannels != null && vm.AllChannels.Count > 0)
            {
                foreach (UUTTestPanelViewModelBase uutTestPanel in vm.ProcessTestProgram.UUTTestPanels)
                {
                    if (vm.UUTList != null)
                    {
                        // A channel matches when its own description equals the panel's, or when
                        // the description of sub-channel A or B does. Panels with no ChannelInfo
                        // match nothing, and the first match in AllChannels wins.
                        DataAcquisitionChannelInfoBinding channelInfoBinding = vm.AllChannels.Where(t =>
                            (uutTestPanel.ChannelInfo != null) ?
                               t.ChannelInfo.Description == uutTestPanel.ChannelInfo.Description
                            || (t.SubChannelInfoA != null && t.SubChannelInfoA.ChannelInfo.Description == uutTestPanel.ChannelInfo.Description)//匹配子通道
                            || (t.SubChannelInfoB != null && t.SubChannelInfoB.ChannelInfo.Description == uutTestPanel.ChannelInfo.Description)//匹配子通道
                                   :
                                   false)
                                 .FirstOrDefault();
                       
                        if (channelInfoBinding != null)
                        {
                            // Finds the generated ListBoxItem for the matched channel, then
                            // searches depth-first for the UcMultiFunctionChannelContainer inside
                            // its template.
                            ListBoxItem lbi = this.lstBoxAllChannels.ItemContainerGenerator.ContainerFromItem(channelInfoBinding) as ListBoxItem;
                            ListBoxItem lbic = lbi;
                            UcMultiFunctionChannelContainer channelContainer = FindChildElement(lbic, new List<Type>() { typeof(UcMultiFunctionChannelContainer) }) as UcMultiFunctionChannelContainer;

                            // Every UUTList entry is treated as a DUTEndInfo here. A placed end
                            // point has been removed from UUTList, so a panel whose UUT is no
                            // longer listed finds nothing and is skipped.
                            EndInfoBase endInfo = vm.UUTList.Where(t => (t as DUTEndInfo).DUTInfo.UUTID == uutTestPanel.UUTInfo.UUTID).FirstOrDefault();

                            if (endInfo == null)
                                continue;

                            // The side is chosen from the panel's channel description: one
                            // containing "A" goes to the left slot, else one containing "B" goes
                            // to the right, else the whole-channel slots are used. The "A" test
                            // comes first, so a description with both letters goes left.
                            if (uutTestPanel.ChannelInfo.Description.Contains("A"))
                            {
                                ImitateEndInfoToContainerWithSubChannel(channelContainer, endInfo, true);
                            }
                            else if (uutTestPanel.ChannelInfo.Description.Contains("B"))
                            {
                                ImitateEndInfoToContainerWithSubChannel(channelContainer, endInfo, false);
                            }
                            else
                            {
                                ImitateEndInfoToConatainerWithoutSubChannel(channelInfoBinding, channelContainer, endInfo);
                            }                            
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 已选中通道切换面板 有子通道
        /// </summary>
        /// <param name="destChannelContainer">目标通道切换面板。就是在这个面板上进行模拟</param>
        /// <param name="endInfo">连接信息</param>
        /// <param name="isLeft">false为右边</param>
        public void ImitateEndInfoToContainerWithSubChannel(UcMultiFunctionChannelContainer destChannelContainer, EndInfoBase endInfo, bool isLeft)
        {
            // Only a DUTEndInfo gets a display control here. Once placed, the end point is removed
            // from UUTList, so it no longer shows as unassigned.
            if (destChannelContainer != null && endInfo != null)
            {
                UcDeviceChannelInfo uc = null;
                if (endInfo is DUTEndInfo)
                {
                    uc = new UcUUTChannelInfo();
                }
                // A two-wire end point takes one sub-channel half: the left slot with sub-channel
                // A or the right slot with sub-channel B. Three-wire and other wire types occupy
                // the whole channel.
                if (endInfo.WireType == RTDWireType.Wire2)
                {
                    uc.DataContext = endInfo;
                    uc.PreviewMouseDown += new MouseButtonEventHandler(this.UcDeviceChannelInfo_MouseDown);
                    if (isLeft)
                    {
                        destChannelContainer.gridTwoWireLeft.Visibility = Visibility.Visible;
                        destChannelContainer.gridTwoWireLeft.Children.Add(uc);
                        (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = uc.DataContext as EndInfoBase;
                    }
                    else
                    {
                        destChannelContainer.gridTwoWireRight.Visibility = Visibility.Visible;
                        destChannelContainer.gridTwoWireRight.Children.Add(uc);
                        (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = uc.DataContext as EndInfoBase;
                    }
                }
                else
                {
                    uc.DataContext = endInfo;
                    uc.PreviewMouseDown += new MouseButtonEventHandler(this.UcDeviceChannelInfo_MouseDown);
                    // Any wire type other than two-wire and three-wire, such as four-wire or
                    // two-to-four, is shown in the four-wire grid.
                    if (endInfo.WireType == RTDWireType.Wire3)
                    {
                        destChannelContainer.gridThreeWire.Visibility = Visibility.Visible;
                        destChannelContainer.gridThreeWire.Children.Add(uc);
                        (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = uc.DataContext as EndInfoBase;
                    }
                    else
                    {
                        destChannelContainer.gridFourWire.Visibility = Visibility.Visible;
                        destChannelContainer.gridFourWire.Children.Add(uc);
                        (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = uc.DataContext as EndInfoBase;
                    }
                }
                (this.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).UUTList.Remove(endInfo);
            }
        }

        /// <summary>
        /// 已选中通道切换面板 没有子通道
        /// </summary>
        /// <param name="channelInfoBinding">显示绑定通道信息</param>
        /// <param name="destChannelContainer">目标通道切换面板。就是在这个面板上进行模拟</param>
        /// <param name="endInfo">连接信息</param>
        public void ImitateEndInfoToConatainerWithoutSubChannel(DataAcquisitionChannelInfoBinding channelInfoBinding, UcMultiFunctionChannelContainer destChannelContainer, EndInfoBase endInfo)
        {
            // Fills a channel's whole-channel slots, choosing the grid from the end point's wire
            // type, but only when the container holds no end point control at all. An occupied
            // channel is left unchanged, and the end point stays in UUTList; a placed one is
            // removed from it.
            if (destChannelContainer != null 
                && destChannelContainer.DataContext is DataAcquisitionChannelInfoBinding)
            {
                UcMultiFunctionChannelContainer destUcMultiFunction = destChannelContainer;
                // The depth-first search looks through every slot grid for any of the four control
                // types; null means the channel is empty.
                UcDeviceChannelInfo newChannel =
                    FindChildElement(destUcMultiFunction, new List<Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;//只能有一个UcDeviceChannelInfo

                if (newChannel == null)
                {
                    UcDeviceChannelInfo uc = null;
                    // The control type follows the end point type: cooling, standard or UUT.
                    if (endInfo is CoolEndInfo)
                    {
                        uc = new UcCoolChannelInfo();
                    }
                    else if (endInfo is StandardEndInfo)
                    {
                        uc = new UcStandardChannelInfo();
                    }
                    else if (endInfo is DUTEndInfo)
                    {
                        uc = new UcUUTChannelInfo();
                    }
                    uc.DataContext = endInfo;
                    uc.PreviewMouseDown += new MouseButtonEventHandler(this.UcDeviceChannelInfo_MouseDown);
                    // Two-wire goes to the center grid, three-wire to the three-wire grid, and any
                    // other wire type to the four-wire grid.
                    if (endInfo.WireType == RTDWireType.Wire2)
                    {
                        destUcMultiFunction.gridTwoWireCenter.Visibility = Visibility.Visible;
                        destUcMultiFunction.gridTwoWireCenter.Children.Add(uc);
                    }
                    else if (endInfo.WireType == RTDWireType.Wire3)
                    {
                        destUcMultiFunction.gridThreeWire.Visibility = Visibility.Visible;
                        destUcMultiFunction.gridThreeWire.Children.Add(uc);
                    }
                    else
                    {
                        destUcMultiFunction.gridFourWire.Visibility = Visibility.Visible;
                        destUcMultiFunction.gridFourWire.Children.Add(uc);
                    }
                    (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = uc.DataContext as EndInfoBase;
                   
                    (this.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).UUTList.Remove(endInfo);
                }
            }
        }
        #endregion

        #region 元素父子查找
        /// <summary>
        /// 查找父元素
        /// </summary>
        /// <param name="sourceElement">源UcDeviceChannelInfo</param>
        /// <param name="maxLevel">最大级别10</param>
        /// <param name="type">目标Type</param>
        /// <param name="names">目标所存在容器的Name数组</param>
        /// <returns>FrameworkElement</returns>
        public FrameworkElement FindParentElement(FrameworkElement sourceElement, int maxLevel, Type type, string[] names)
        {
            // Counts steps so the walk stops after maxLevel parents; with maxLevel 10, at most ten
            // parents above the source are visited.
            int iCount = 0;
            FrameworkElement tempElement = sourceElement;
            // With no names, the search walks the visual tree through VisualTreeHelper.GetParent
            // and stops at the first element whose exact runtime type equals type. Subclasses do
            // not match.
            if (names.Length == 0)
            {
                while (tempElement != null && (tempElement.GetType() != type) && iCount < maxLevel)
                {
                    iCount++;
                    // A parent that is not a FrameworkElement becomes null and ends the walk.
                    tempElement = VisualTreeHelper.GetParent(tempElement) as FrameworkElement;
                }
            }
            else
            {
                // With names, the search follows the logical Parent property instead of the visual
                // tree. An element matches only if its exact type equals type and its Name is one
                // of names.
                bool bDone = false;
                while (tempElement != null && iCount < maxLevel)
                {
                    if (tempElement.GetType() == type)
                    {
                        //如果这个容器的Name和指定的容器名称相同，则匹配
                        foreach (string name in names)
                        {
                            if (tempElement.Name == name)
                            {
                                bDone = true;
                                break;
                            }
                        }
                    }
                    if (bDone)
                    {
                        break;
                    }

                    iCount++;
                    tempElement = tempElement.Parent as FrameworkElement;
                }
            }
            // Returns the element where the walk stopped: the match, null when the parent chain
            // ended, or whatever element was reached after maxLevel steps. Callers cast with as to
            // keep only the expected type.
            return tempElement;
        }

        /// <summary>
        /// 查找子元素
        /// </summary>
        /// <param name="sourceElement">源UcDeviceChannelInfo</param>
        /// <param name="typeList">查询类型列表</param>
        /// <returns>FrameworkElement</returns>
        public FrameworkElement FindChildElement(FrameworkElement sourceElement, List<Type> typeList)
        {
            // Returns sourceElement itself when its exact type is in typeList. Otherwise it
            // searches the visual children depth-first, checking child i and then that child's
            // whole subtree before child i+1, and returns the first match or null.
            FrameworkElement desFrameworkElement = sourceElement;

            while (desFrameworkElement != null && !typeList.Contains(desFrameworkElement.GetType()))
            {
                // The while body runs at most once, because after the for loop desFrameworkElement
                // is either a match or null.
                int iCount = VisualTreeHelper.GetChildrenCount(sourceElement);
                if (iCount > 0)
                {
                    for (int i = 0; i < iCount; i++)
                    {
                        FrameworkElement frameworkElement = VisualTreeHelper.GetChild(sourceElement, i) as FrameworkElement;

                        if (frameworkElement != null && typeList.Contains(frameworkElement.GetType()))
                        {
                            desFrameworkElement = frameworkElement;
                            break;
                        }

                        // Descending into a child that is not a FrameworkElement passes null,
                        // which returns null at once.
                        FrameworkElement desFrameworkElement1 = FindChildElement(frameworkElement, typeList);
                        if (desFrameworkElement1 != null && typeList.Contains(desFrameworkElement1.GetType()))
                        {
                            desFrameworkElement = desFrameworkElement1;
                            break;
                        }

                        // Reset after each child that yields nothing, so when no child matches,
                        // the method returns null.
                        desFrameworkElement = null;

                    }
                }
                else
                {
                    desFrameworkElement = null;
                }
            }
            return desFrameworkElement;
        }
        #endregion

        #region 删除拖动容器里面的UCDeviceChannelInfo
        /// <summary>
        /// 删除拖动容器里面的UCDeviceChannelInfo
        /// </summary>
        /// <param name="panel">面板</param>
        /// <param name="isAdd">是否增加 添加:是 移动源删除:否</param>
        public void DeleteElement(Panel panel, bool isAdd)
        {
            // Removes every UcDeviceChannelInfo from the panel one at a time, recursing after each
            // removal. The panel is collapsed whether or not anything was removed.
            FrameworkElement element = null;
            // Only the first end point control is taken per call. The recursive call below picks
            // up the next one and enumerates Children again after the change.
            foreach (FrameworkElement ele in panel.Children)
            {
                if (ele is UcDeviceChannelInfo)
                {
                    element = ele as UcDeviceChannelInfo;
                    break;
                }
            }

            if (element != null)
            {
                // With isAdd true, the end point of a removed UUT control goes back to UUTList
                // through a copy's DataContext; cooling and standard controls are only removed.
                // isAdd false is used when the end point has already been moved to another slot,
                // so it is not listed again.
                var newChannel = (element as UcDeviceChannelInfo).Copy();
                newChannel.PreviewMouseDown += new MouseButtonEventHandler(this.UcDeviceChannelInfo_MouseDown);
                if (isAdd)
                {
                    if (element is UcUUTChannelInfo)
                    {
                        (this.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).UUTList.Add(newChannel.DataContext as EndInfoBase);
                    }
                }

                // The original control is what leaves the panel; the copy is never added to the
                // tree.
                panel.Children.Remove(element as UcDeviceChannelInfo);

                // The recursive call passes true regardless of isAdd, so with isAdd false only the
                // first removed control is kept out of UUTList.
                DeleteElement(panel, true);
            }
            // Collapsing hides the emptied slot; placement code sets Visibility back to Visible
            // before adding a control.
            panel.Visibility = Visibility.Collapsed;
        }
        #endregion       

        #region 重新设置UUTList队列里面的DUTInfo的顺序
        /// <summary>
        /// 重新设置UUTList队列里面的DUTInfo的顺序
        /// </summary>
        public void ResortUUTList()
        {
            // Orders by DUTInfo.SequenceNumber, so every entry is expected to be a DUTEndInfo;
            // sequence numbers 3, 1, 2 become 1, 2, 3. OrderBy is stable, so equal numbers keep
            // their current relative order.
            List<EndInfoBase> uutList = (this.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).UUTList.OrderBy(t => (t as DUTEndInfo).DUTInfo.SequenceNumber).ToList();

            (this.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).UUTList = new ObservableCollection<EndInfoBase>();
            // The sorted snapshot is taken before UUTList is replaced, and the new collection is
            // then filled in that order.
            uutList.ForEach(t => (this.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).UUTList.Add(t));
        }
        #endregion

        #endregion

        #region 切换面板某个通道的鼠标按下事件
        /// <summary>
        /// 切换面板某个通道的鼠标按下事件
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void UcChannelContainer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Pressing a channel container arms the drag flag that
                // SelectedContainer_PreviewMouseMove checks.
                FrameworkElement container = (FrameworkElement)sender;
                // The sender's DataContext must be a DataAcquisitionChannelInfoBinding; any other
                // non-null value throws on the cast, and the catch logs it.
                DataAcquisitionChannelInfoBinding ucChanelContainer =
                    (DataAcquisitionChannelInfoBinding)container.DataContext;

                ListBoxItem lbi = this.lstBoxAllChannels.ItemContainerGenerator.ContainerFromItem(ucChanelContainer) as ListBoxItem;

                IsDragingSelectedContainer = true;

                if (this.lstBoxAllChannels.SelectedItems != null && this.lstBoxAllChannels.SelectedItems.Count > 0)
                {
                    // If the pressed channel is already selected, the press is marked handled, so
                    // handlers later on the route, such as the list's own click selection, skip it
                    // and the existing multi-selection stays intact.
                    if ((this.lstBoxAllChannels.SelectedItems.IndexOf((sender as UcMultiFunctionChannelContainer).DataContext as DataAcquisitionChannelInfoBinding)) != -1)
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }


        }
        #endregion

        #region 已选择通道切换面板的鼠标移动事件
        /// <summary>
        /// 已选择通道切换面板的鼠标移动事件
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void SelectedContainer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // A drag starts only when a container was pressed, the left button is still down,
                // and at least one channel is selected.
                if (IsDragingSelectedContainer)
                {
                    if (Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        if (this.lstBoxAllChannels.SelectedItems.Count > 0)
                        {
                            // The adorner text shows how many channels are dragged, such as "3"
                            // for three selected channels.
                            this.textAdorner.Text = this.lstBoxAllChannels.SelectedItems.Count.ToString();
                            this.gridAdorner.Visibility = Visibility.Collapsed;
                            DragDropAdorner adorner = new DragDropAdorner(this.gridAdorner);
                            mAdornerLayer = AdornerLayer.GetAdornerLayer(this.lstBoxAllChannels);
                            mAdornerLayer.Add(adorner);

                            // 不允许显示鼠标的移动
                            this.lstBoxAllChannels.Cursor = Cursors.Arrow;

                            // DoDragDrop blocks until the drop ends. The list itself is the
                            // payload, which AvaiableListBox_Drop reads back as a ListBox.
                            DragDrop.DoDragDrop(this.lstBoxAllChannels, this.lstBoxAllChannels, DragDropEffects.Move | DragDropEffects.Copy);

                            // 拖动完毕
                            mAdornerLayer.Remove(adorner);
                            // After the drag the adorner is removed and the layer reference
                            // dropped, so the next drag fetches the layer again.
                            mAdornerLayer = null;
                            this.gridAdorner.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion

        #region 已选择通道切换面板的鼠标起来事件
        /// <summary>
        /// 已选择通道切换面板的鼠标起来事件
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void SelectedContainer_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button disarms the drag, so mouse moves no longer start one.
            this.IsDragingSelectedContainer = false;
        }
        #endregion       

        #region 已选择通道切换面板的拖到所有可选择通道面板的事件
        /// <summary>
        /// 已选择通道切换面板的拖到所有可选择通道面板的事件
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        private void UcMultiFunctionChannelContainer_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Handles a UUT end point control dropped onto a channel container. The target
                // slot is found from e.OriginalSource and the source slot from the dragged
                // control, and uCContainerDrop then does the move.
                UcDeviceChannelInfo sourceUc = null;
                UcDeviceChannelInfo newUcUUTChannel = null;
                // Only UUT controls are accepted; any other payload returns before anything
                // changes.
                UcDeviceChannelInfo ucSource = (UcDeviceChannelInfo)e.Data.GetData(typeof(UcUUTChannelInfo));
                if (ucSource != null)
                {
                    sourceUc = ucSource;
                    // The copy, not the dragged control, is what gets placed, because the dragged
                    // control is still a child of its source slot until that slot is cleared.
                    newUcUUTChannel = sourceUc.Copy();
                    newUcUUTChannel.PreviewMouseDown += new MouseButtonEventHandler(this.UcDeviceChannelInfo_MouseDown);
                }
                else
                {
                    return;
                }
                UcMultiFunctionChannelContainer destChannelContainer = sender as UcMultiFunctionChannelContainer;
                // Null when the dragged control comes from the UUT list rather than from a
                // container; uCContainerDrop then skips the source cleanup.
                UcMultiFunctionChannelContainer sourceChannelContainer = FindParentElement(sourceUc, 10, typeof(UcMultiFunctionChannelContainer), new string[] { }) as UcMultiFunctionChannelContainer;
                // Destination lookups start from the element actually hit. Dropping on a
                // sub-channel border, the center grid, or the three- or four-wire grid therefore
                // gives different non-null results.
                Border destChannelBorder = FindParentElement(e.OriginalSource as FrameworkElement, 15, typeof(Border), new string[] { "borderA", "borderB" }) as Border;
                Grid destTwoWireChannelGrid = FindParentElement(e.OriginalSource as FrameworkElement, 15, typeof(Grid), new string[] { "gridTwoWireCenter" }) as Grid;
                Grid destThreeFourWireChannelGrid = FindParentElement(e.OriginalSource as FrameworkElement, 15, typeof(Grid), new string[] { "gridFourWire", "gridThreeWire" }) as Grid;

                // Source lookups record which slot the dragged control sits in, so that slot can
                // be cleared after the move.
                Border sourceTwoWireChannelBorder = FindParentElement(sourceUc, 15, typeof(Border), new string[] { "borderA", "borderB" }) as Border;
                Grid sourceTwoWireChannelGrid = FindParentElement(sourceUc, 15, typeof(Grid), new string[] { "gridTwoWireCenter" }) as Grid;
                Grid sourceFourWireChannelGrid = FindParentElement(sourceUc, 15, typeof(Grid), new string[] { "gridFourWire" }) as Grid;
                Grid sourceThreeWireChannelGrid = FindParentElement(sourceUc, 15, typeof(Grid), new string[] { "gridThreeWire" }) as Grid;

                // Dropping back onto the same container from its four-wire, three-wire or center
                // slot, or onto the same sub-channel border, is a no-op.
                if (sourceFourWireChannelGrid != null && sourceChannelContainer == destChannelContainer)
                {
                    return;
                }

                if (sourceThreeWireChannelGrid != null && sourceChannelContainer == destChannelContainer)
                {
                    return;
                }

                if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder == destChannelBorder)
                {
                    return;
                }

                if (sourceTwoWireChannelGrid != null && sourceChannelContainer == destChannelContainer)
                {
                    return;
                }

                // The destination must be a sub-channel border or a three- or four-wire grid; a
                // drop elsewhere in the container changes nothing.
                if (destChannelBorder == null && destThreeFourWireChannelGrid == null)
                {
                    return;
                }

                var wireType = RTDWireType.Wire2;
                // The end point's own wire type decides which slot receives it.
                wireType = (newUcUUTChannel.DataContext as EndInfoBase).WireType;

                // Only UUT end points move, and never into a channel whose
                // ChannelInfo.IsSharedChannel is true.
                if (newUcUUTChannel.DataContext is DUTEndInfo && !(destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).ChannelInfo.IsSharedChannel)
                {
                    uCContainerDrop(wireType, destChannelBorder, destTwoWireChannelGrid, destThreeFourWireChannelGrid, destChannelContainer,
                        sourceChannelContainer, newUcUUTChannel, sourceTwoWireChannelBorder, sourceTwoWireChannelGrid,
                        sourceUc, (this.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).UUTList);
                }
                // Runs whenever the payload was a UUT control and no early return fired, because
                // clearing destination slots may have returned end points to UUTList.
                ResortUUTList();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 已选择通道切换面板的拖到所有可选择通道面板的事件
        /// </summary>
        /// <param name="wireType">线制</param>
        /// <param name="destChannelBorder">拖动到显示的边框Border1</param>
        /// <param name="destTwoWireChannelGrid">拖动到显示的中心网格Grid1</param>
        /// <param name="destThreeFourWireChannelGrid">拖动到显示的四线制网格Grid1</param>
        /// <param name="destChannelContainer">拖动到显示的背板容器1</param>
        /// <param name="sourceChannelContainer">拖动从哪个背板容器拿数据 0</param>
        /// <param name="newUcUUTChannel">新克隆出来的通道信息对象</param>
        /// <param name="sourceTwoWireChannelBorder">拖动从Border拿 0</param>
        /// <param name="sourceTwoWireChannelGrid">拖动从Grid拿 0</param>
        /// <param name="sourceUcChannelInfo">拖动源的通道信息对象</param>
        /// <param name="operateList">操作的UUT列表或者非DUT列表</param>
        public void uCContainerDrop(RTDWireType wireType,
            Border destChannelBorder,
            Grid destTwoWireChannelGrid,
            Grid destThreeFourWireChannelGrid,
            UcMultiFunctionChannelContainer destChannelContainer,

            UcMultiFunctionChannelContainer sourceChannelContainer,
            UcDeviceChannelInfo newUcUUTChannel,
            Border sourceTwoWireChannelBorder,
            Grid sourceTwoWireChannelGrid,
            UcDeviceChannelInfo sourceUcChannelInfo,
            ObservableCollection<EndInfoBase> operateList)
        {
            // Nothing happens without a destination container.
            if (destChannelContainer != null)
            {
                // The sub-channel path applies when the drop hit a border bound to a
                // DataAcquisitionSubChannelInfoBinding, or a three- or four-wire grid of a channel
                // with a non-empty SubChannelInfoList. Other containers take the whole-channel
                // path below.
                if ((destChannelBorder != null && destChannelBorder.DataContext is DataAcquisitionSubChannelInfoBinding) ||
                    (destThreeFourWireChannelGrid != null && destThreeFourWireChannelGrid.DataContext is DataAcquisitionChannelInfoBinding && (destThreeFourWireChannelGrid.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoList.Count > 0))
                {
                    // A two-wire end point takes one half, selected by the border that was hit:
                    // borderA for the left slot and sub-channel A, borderB for the right slot and
                    // sub-channel B.
                    if (wireType == RTDWireType.Wire2)
                    {
                        if (destChannelBorder.Name == "borderA")
                        {
                            // The three-wire, four-wire, center and same-side slots are cleared
                            // first with isAdd true. This returns any UUT already there to UUTList
                            // and leaves the other half untouched, so a left and a right two-wire
                            // end point can share one channel.
                            this.DeleteElement(destChannelContainer.gridThreeWire, true);
                            this.DeleteElement(destChannelContainer.gridFourWire, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireLeft, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);

                            (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                            destChannelContainer.gridTwoWireLeft.Visibility = Visibility.Visible;
                            destChannelContainer.gridTwoWireLeft.Children.Add(newUcUUTChannel);
                            (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;
                            // When the end point is not in the list, as when it was dragged out of
                            // another slot, Remove finds nothing and leaves the list unchanged.
                            operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);

                            // The source slot is cleared with isAdd false because its end point
                            // now lives in the destination. Which slot is cleared follows the
                            // source border or center grid found by the caller.
                            if (sourceChannelContainer != null)
                            {
                                if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderA")
                                {
                                    this.DeleteElement(sourceChannelContainer.gridTwoWireLeft, false);
                                    (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                                }
                                else if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderB")
                                {
                                    this.DeleteElement(sourceChannelContainer.gridTwoWireRight, false);
                                    (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;
                                }
                                else if (sourceTwoWireChannelGrid != null)
                                {
                                    this.DeleteElement(sourceChannelContainer.gridTwoWireCenter, false);
                                    (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                                }

                            }
                        }
                        else if (destChannelBorder.Name == "borderB")
                        {
                            // Mirror of the left case: the right slot is cleared and filled,
                            // sub-channel B takes the association, and the left half stays.
                            this.DeleteElement(destChannelContainer.gridThreeWire, true);
                            this.DeleteElement(destChannelContainer.gridFourWire, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireRight, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);

                            (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                            destChannelContainer.gridTwoWireRight.Visibility = Visibility.Visible;
                            destChannelContainer.gridTwoWireRight.Children.Add(newUcUUTChannel);
                            (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;
                            operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);

                            if (sourceChannelContainer != null)
                            {
                                if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderA")
                                {
                                    this.DeleteElement(sourceChannelContainer.gridTwoWireLeft, false);
                                    (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                                }
                                else if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderB")
                                {
                                    this.DeleteElement(sourceChannelContainer.gridTwoWireRight, false);
                                    (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;
                                }
                                else if (sourceTwoWireChannelGrid != null)
                                {
                                    this.DeleteElement(sourceChannelContainer.gridTwoWireCenter, false);
                                    (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                                }

                            }
                        }

                    }
                    else if (wireType == RTDWireType.Wire3)
                    {
                        // A three-wire end point needs the whole channel, so all five slots are
                        // emptied and both sub-channel associations cleared before it goes into
                        // the three-wire grid.
                        this.DeleteElement(destChannelContainer.gridThreeWire, true);
                        this.DeleteElement(destChannelContainer.gridFourWire, true);
                        this.DeleteElement(destChannelContainer.gridTwoWireRight, true);
                        this.DeleteElement(destChannelContainer.gridTwoWireLeft, true);
                        this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);

                        (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                        (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;

                        destChannelContainer.gridThreeWire.Visibility = Visibility.Visible;
                        destChannelContainer.gridThreeWire.Children.Add(newUcUUTChannel);
                        (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;
                        operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);

                        if (sourceChannelContainer != null)
                        {

                            // Three-wire end points are placed only in three-wire grids in this
                            // window, so only that grid is cleared on the source.
                            this.DeleteElement(sourceChannelContainer.gridThreeWire, false);

                            (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                        }

                    }
                    else if (wireType == RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4)
                    {
                        // Four-wire and two-to-four end points both go to the four-wire grid after
                        // the same full clearing.
                        this.DeleteElement(destChannelContainer.gridThreeWire, true);
                        this.DeleteElement(destChannelContainer.gridFourWire, true);
                        this.DeleteElement(destChannelContainer.gridTwoWireRight, true);
                        this.DeleteElement(destChannelContainer.gridTwoWireLeft, true);
                        this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);
                        (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                        (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;

                        destChannelContainer.gridFourWire.Visibility = Visibility.Visible;
                        destChannelContainer.gridFourWire.Children.Add(newUcUUTChannel);
                        (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;

                        operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);

                        if (sourceChannelContainer != null)
                        {
                            this.DeleteElement(sourceChannelContainer.gridFourWire, false);
                            (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                        }
                    }


                }
                else
                {
                    // Whole-channel path: a drop onto the channel the end point already occupies
                    // is ignored.
                    if (destChannelContainer == sourceChannelContainer)
                        return;

                    // Only the center, three-wire and four-wire slots are cleared here, returning
                    // any UUT in them to UUTList.
                    this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);
                    this.DeleteElement(destChannelContainer.gridThreeWire, true);
                    this.DeleteElement(destChannelContainer.gridFourWire, true);

                    if (wireType == RTDWireType.Wire2)
                    {
                        destChannelContainer.gridTwoWireCenter.Visibility = Visibility.Visible;
                        destChannelContainer.gridTwoWireCenter.Children.Add(newUcUUTChannel);
                        operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);
                    }
                    else if (wireType == RTDWireType.Wire3)
                    {
                        destChannelContainer.gridThreeWire.Visibility = Visibility.Visible;
                        destChannelContainer.gridThreeWire.Children.Add(newUcUUTChannel);
                        operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);
                    }
                    else if (wireType == RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4)
                    {
                        destChannelContainer.gridFourWire.Visibility = Visibility.Visible;
                        destChannelContainer.gridFourWire.Children.Add(newUcUUTChannel);
                        operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);
                    }
                    (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;

                    if (sourceChannelContainer != null)
                    {
                        // Source cleanup follows the wire type. A two-wire end point may have come
                        // from a left, right or center slot, while other types are removed from
                        // both the three-wire and four-wire grids.
                        if (wireType == RTDWireType.Wire2)
                        {
                            if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderA")
                            {
                                this.DeleteElement(sourceChannelContainer.gridTwoWireLeft, false);
                                (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                            }
                            else if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderB")
                            {
                                this.DeleteElement(sourceChannelContainer.gridTwoWireRight, false);
                                (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;
                            }
                            else if (sourceTwoWireChannelGrid != null)
                            {
                                this.DeleteElement(sourceChannelContainer.gridTwoWireCenter, false);
                                (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                            }
                        }
                        else
                        {
                            this.DeleteElement(sourceChannelContainer.gridThreeWire, false);
                            this.DeleteElement(sourceChannelContainer.gridFourWire, false);

                            (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                        }

                    }

                }

            }
        }

        #endregion

        #region 未选择通道切换面板操作按钮的事件

        /// <summary>
        /// 自动匹配配置参数
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void btnAutoConfigBoard_Click(object sender, RoutedEventArgs e)
        {
            // Assigns unplaced end points to channels in list order. Each step takes the first
            // list entry, places it if the current channel has room, and moves on; placed entries
            // leave the list, so opt[0] keeps advancing.
            var optList = new List<ObservableCollection<EndInfoBase>>();

            ObservableCollection<DataAcquisitionChannelInfoBinding> allChannels = (this.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).AllChannels;

            ObservableCollection<EndInfoBase> uutList = (this.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).UUTList;
            // Only UUTList is processed, and only when it has entries, so the first opt[0] read
            // always finds an item.
            if (uutList.Count > 0)
                optList.Add(uutList);

            if (allChannels != null && allChannels.Count > 0 &&
                optList.Count > 0)
            {
                foreach (var opt in optList)
                {
                    var ifFull = false;
                    var direction = true;
                    var index = 0;
                    // The walk runs from the first channel forward, or from the last channel
                    // backward when the first entry is a cooling end point.
                    if (opt[0] is CoolEndInfo)
                    {
                        index = allChannels.Count - 1;
                        direction = false;
                    }
                    // ifFull is set on the channel at the far end, so that channel is still
                    // processed and the loop then stops. With 4 channels going forward, indexes 0
                    // to 3 are visited and the loop ends after 3; a single channel is visited
                    // once.
                    do
                    {
                        EndInfoBase temp = opt[0];
                        if (direction)
                        {
                            if (index == allChannels.Count - 1)
                                ifFull = true;
                        }
                        else
                        {
                            if (index == 0)
                                ifFull = true;
                        }

                        RTDWireType wireType = temp.WireType;
                        // Relies on the channel's ListBoxItem being generated. An ungenerated item
                        // gives a null container, and the sub-channel branch then places nothing.
                        ListBoxItem lbi = this.lstBoxAllChannels.ItemContainerGenerator.ContainerFromItem(allChannels[index]) as ListBoxItem;
                        var container = FindChildElement(lbi, new List<Type>() { typeof(UcMultiFunctionChannelContainer) }) as UcMultiFunctionChannelContainer;
                        // Channels with both sub-channels accept either two two-wire end points,
                        // one per half, or a single end point of another wire type across the
                        // whole channel.
                        if (allChannels[index].SubChannelInfoA != null && allChannels[index].SubChannelInfoB != null)
                        {
                            if (container != null)
                            {
                                var multiFunctionContainer = container;
                                // Any control anywhere in the container, found depth-first, marks
                                // the channel as occupied for three-wire and four-wire placement.
                                UcDeviceChannelInfo ucChannelInfoExsit =
                                    FindChildElement(multiFunctionContainer, new List<Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;//只能有一个UcDeviceChannelInfo

                                if (wireType == RTDWireType.Wire2)
                                {
                                    // Up to SubChannelInfoList.Count attempts fill the left half
                                    // first, then the right, each taking the next entry. The inner
                                    // loop stops early when the list empties or the next entry is
                                    // not two-wire, leaving that entry for the next channel.
                                    for (var i = 0; i < allChannels[index].SubChannelInfoList.Count; i++)
                                    {
                                        if (opt.Count == 0)
                                        {
                                            break;
                                        }
                                        temp = opt[0];
                                        wireType = temp.WireType;
                                        if (wireType == RTDWireType.Wire3 || wireType == RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4)
                                        {
                                            break;
                                        }
                                        UcDeviceChannelInfo uc = null;
                                        if (temp is CoolEndInfo)
                                        {
                                            uc = new UcCoolChannelInfo();
                                        }
                                        else if (temp is StandardEndInfo)
                                        {
                                            uc = new UcStandardChannelInfo();
                                        }
                                        else if (temp is DUTEndInfo)
                                        {
                                            uc = new UcUUTChannelInfo();
                                        }
                                        uc.DataContext = temp;
                                        uc.PreviewMouseDown += this.UcDeviceChannelInfo_MouseDown;

                                        Grid gridTwoWireLeft = multiFunctionContainer.gridTwoWireLeft;
                                        UcDeviceChannelInfo ucChannelInfoLeft =
                                            FindChildElement(gridTwoWireLeft, new List<Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                        Grid gridTwoWireRight = multiFunctionContainer.gridTwoWireRight;
                                        UcDeviceChannelInfo ucChannelInfoRight =
                                            FindChildElement(gridTwoWireRight, new List<Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                        // A control present in neither half means the channel is
                                        // held by a whole-channel end point, so this attempt
                                        // places nothing.
                                        if (ucChannelInfoExsit != null && ucChannelInfoLeft == null && ucChannelInfoRight == null)
                                        {
                                            continue;
                                        }

                                        // With both halves empty and two two-wire entries, the
                                        // first goes left and the second right, each leaving the
                                        // list. With both halves filled, neither branch runs.
                                        if (ucChannelInfoLeft == null)
                                        {
                                            multiFunctionContainer.gridTwoWireLeft.Visibility = Visibility.Visible;
                                            multiFunctionContainer.gridTwoWireLeft.Children.Add(uc);
                                            (multiFunctionContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = uc.DataContext as EndInfoBase;
                                            opt.Remove(temp);
                                        }
                                        else if (ucChannelInfoRight == null)
                                        {
                                            multiFunctionContainer.gridTwoWireRight.Visibility = Visibility.Visible;
                                            multiFunctionContainer.gridTwoWireRight.Children.Add(uc);
                                            (multiFunctionContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = uc.DataContext as EndInfoBase;
                                            opt.Remove(temp);
                                        }
                                    }
                                }
                                else
                                {
                                    UcDeviceChannelInfo uc = null;
                                    if (temp is CoolEndInfo)
                                    {
                                        uc = new UcCoolChannelInfo();
                                    }
                                    else if (temp is StandardEndInfo)
                                    {
                                        uc = new UcStandardChannelInfo();
                                    }
                                    else if (temp is DUTEndInfo)
                                    {
                                        uc = new UcUUTChannelInfo();
                                    }
                                    uc.DataContext = temp;
                                    uc.PreviewMouseDown += this.UcDeviceChannelInfo_MouseDown;
                                    // A three-wire entry goes to the three-wire grid, and any
                                    // other non-two-wire type to the four-wire grid, only when the
                                    // channel is empty. Otherwise the entry stays for the next
                                    // channel.
                                    if (wireType == RTDWireType.Wire3)
                                    {
                                        if (ucChannelInfoExsit == null)
                                        {
                                            multiFunctionContainer.gridThreeWire.Visibility = Visibility.Visible;
                                            multiFunctionContainer.gridThreeWire.Children.Add(uc);
                                            (multiFunctionContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = uc.DataContext as EndInfoBase;
                                            opt.Remove(temp);
                                        }
                                    }
                                    else
                                    {
                                        if (ucChannelInfoExsit == null)
                                        {
                                            multiFunctionContainer.gridFourWire.Visibility = Visibility.Visible;
                                            multiFunctionContainer.gridFourWire.Children.Add(uc);
                                            (multiFunctionContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = uc.DataContext as EndInfoBase;
                                            opt.Remove(temp);
                                        }
                                    }

                                }
                            }
                        }
                        else
                        {
                            // Channels without both sub-channels use the whole-channel routine.
                            // When it places the entry, it also removes it from UUTList, the same
                            // collection as opt.
                            ImitateEndInfoToConatainerWithoutSubChannel(allChannels[index], container, temp);
                        }
                        if (direction)
                        {
                            index++;
                        }
                        else
                        {
                            index--;
                        }
                        // Each step waits 50 ms on the calling thread, so walking 20 channels adds
                        // about one second.
                        System.Threading.Thread.Sleep(50);
                    } while (!ifFull && opt.Count > 0);
                }
            }
        }

        /// <summary>
        /// 重新复位板卡参数
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void btnReChannelConfig_Click(object sender, RoutedEventArgs e)
        {
            // Empties every channel. Each slot is cleared with isAdd true so UUT end points return
            // to UUTList, then the channel and sub-channel associations are reset and the list is
            // re-sorted.
            ObservableCollection<DataAcquisitionChannelInfoBinding> allChannels = (this.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).AllChannels;

            if (allChannels != null && allChannels.Count > 0)
            {
                foreach (DataAcquisitionChannelInfoBinding channel in allChannels)
                {
                    ListBoxItem lbi = this.lstBoxAllChannels.ItemContainerGenerator.ContainerFromItem(channel) as ListBoxItem;
                    // Channels whose ListBoxItem is not generated give null and are left as they
                    // are.
                    FrameworkElement elem = FindChildElement(lbi, new List<Type>() { typeof(UcMultiFunctionChannelContainer) });
                    if (elem != null)
                    {
                        this.DeleteElement(((elem as UcMultiFunctionChannelContainer).gridThreeWire), true);
                        this.DeleteElement(((elem as UcMultiFunctionChannelContainer).gridFourWire), true);
                        this.DeleteElement(((elem as UcMultiFunctionChannelContainer).gridTwoWireRight), true);
                        this.DeleteElement(((elem as UcMultiFunctionChannelContainer).gridTwoWireLeft), true);
                        this.DeleteElement(((elem as UcMultiFunctionChannelContainer).gridTwoWireCenter), true);
                        (elem.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;  //清除通道及子通道关联信息
                        // Sub-channel bindings may be null on channels without halves, so each is
                        // checked before being reset.
                        if ((elem.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA != null) (elem.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                        if ((elem.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB != null) (elem.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;
                        // Waits 50 ms per cleared channel on the calling thread.
                        System.Threading.Thread.Sleep(50);
                    }
                }
                // Restores sequence order after end points were appended back to UUTList in
                // channel order.
                ResortUUTList();//重新排序

            }
        }

        /// <summary>
        /// 默认参数配置
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void btnDefaultConfigBoard_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ProcessMultiplexSwitchChannelsSettingViewModel).IsOpenDefaultConfigMenu = true;
        }

        #endregion
    }
}
