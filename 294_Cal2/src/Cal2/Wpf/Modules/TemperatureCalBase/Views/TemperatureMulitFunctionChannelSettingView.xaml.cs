/*
 * Wires temperature end devices (UUT/DUT, standard, cool-end) to multiplexer channels by drag and
 * drop in a WPF dialog. Channels move between each board's available or occupied list and
 * lstBoxSelectedChannels. Device controls go into a channel container's two-wire halves, centre,
 * three-wire or four-wire area; they leave their view-model list while placed and return to it
 * through DeleteElement. Manual drops, auto-configure, reset and restore-from-profile all keep
 * that rule, and JudgeCanMeasure decides fit. A background thread, started after the shared
 * multiplex switch is locked, polls smart-connection readings into the containers and relocks when
 * another program contends, while a webcam region pairs UUT panels with recognizers.
 */
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Temperatures;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Util;
using Cal2.Windows.Behaviors;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Views
{
    /// <summary>
    /// TemperatureMulitFunctionChannelSettingView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2.Wpf.Modules.TemperatureCalBase.Views.TemperatureMulitFunctionChannelSettingView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class TemperatureMulitFunctionChannelSettingView : Cal2.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Raised by ReadingSmartConnectionData when it starts and lowered in its finally block, so
        /// it follows the reading thread rather than the start button. StartSmartConnectionMode,
        /// StopSmartConnectionMode, Close, the Closing handler and OnSharingDeviceLockingFailure
        /// all read it to decide whether there is anything to stop or react to.
        /// </summary>
        public bool IsSmartConnectionMode { get; private set; }
        /// <summary>
        /// Set on the UI thread by OnSharingDeviceLockingFailure and read by the reading thread on
        /// each 500 ms pass. When true, that thread closes the smart connection, releases the lock,
        /// waits to regain it and reopens; it clears the flag itself before the relock wait and
        /// again in its finally block.
        /// </summary>
        public bool IsLockingFailure { get; private set; }

        /// <summary>
        /// The polling thread created by StartSmartConnectionMode. StopSmartConnectionMode aborts
        /// it and sets the field back to null; the device cleanup is done by the thread's own
        /// finally block, not by the code that aborts it.
        /// </summary>
        private Thread smartConnectionReadingThread = null;
        private static List<ListBoxItem> _selectedItem = new List<ListBoxItem>();

        /// <summary>
        /// 是否正在拖拽选中的容器
        /// </summary>
        bool IsDragingSelectedContainer = false;

        /// <summary>
        /// Holds the adorner layer of the list being dragged from only while DragDrop.DoDragDrop
        /// runs; both drag-starting handlers set it just before the call and null it right after.
        /// </summary>
        AdornerLayer mAdornerLayer = null;
        bool isDrag = false;

        public TemperatureMulitFunctionChannelSettingView()
        {
            // After the visual tree is built, the instance is registered with the application's
            // Messager; OnSharingDeviceLockingFailure carries the MessageMediatorTarget attribute
            // that names the locking-failure message it handles.
            InitializeComponent();
            (System.Windows.Application.Current as ModuleBase.IApp).Messager.Register(this); 
        }

        /// <summary>
        /// Restores saved device placements once the selected-channel list has loaded. The work
        /// goes to a background thread that waits 100 ms and then runs RecoverEndInfo on the UI
        /// thread, giving the list time to generate the item containers that RecoverEndInfo looks
        /// up with ContainerFromItem.
        /// </summary>
        public void lstBoxSelectedChannels_Loaded(object sender, RoutedEventArgs e)
        {
            // IsBackground keeps this short-lived worker from holding the process open if the
            // window closes first; the thread's culture is set on the unstarted thread just before
            // Start.
            System.Threading.Thread thread = new System.Threading.Thread(new ThreadStart(RecoverEndInfoConfig));
            thread.IsBackground = true;

            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        /// <summary>
        /// Passes the wheel on to an outer scrollable ancestor. The preview event is marked handled
        /// so the inner scroll viewer does not consume it, and a fresh bubbling MouseWheel event
        /// with the same device, timestamp and delta is raised from the sender so it travels up
        /// through its ancestors.
        /// </summary>
        private void scrollViewer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            MouseWheelEventArgs mouseWheelEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mouseWheelEvent.RoutedEvent = MouseWheelEvent;
            mouseWheelEvent.Source = sender;
            e.Handled = true;
            (sender as System.Windows.UIElement).RaiseEvent(mouseWheelEvent);
        }

        /// <summary>
        /// Adds channels dragged from a board's available or occupied list to SelectedChannels.
        /// Every selected item of the source list is moved: it is removed from both of the source
        /// board's collections and inserted so SelectedChannels stays ordered by board number, then
        /// channel number. A drag that starts in lstBoxSelectedChannels itself is ignored, and the
        /// finally block disarms the drag flag whatever happens.
        /// </summary>
        private void lstBoxSelectedChannels_Drop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                // Both list-drag handlers call DoDragDrop with the ListBox as the data object, so
                // the data is read back by the ListBox type; a drag carrying a device control
                // yields null here and nothing is moved.
                ListBox sourceList = (ListBox)e.Data.GetData(typeof(System.Windows.Controls.ListBox));
                ListBox destList = sender as ListBox;

                // 拖放操作取得的 sender 只会是 ListBox，因为 UCContainer 的 allowdrop 被设
                //成了 False，转而 ListBox 的 Allowdrop 为 true
                if (sourceList != null && sourceList.SelectedItems != null && sourceList.SelectedItems.Count > 0)
                {
                    // 如果拖动的是 UCContainer 则执行不了复制操作
                    if (sourceList.Name.Contains("lstBoxSelectedChannels"))
                    {
                    }
                    else
                    {
                        //如果选中的item时用一个forech语句来完成，当一个item删除后，
                        //sourceList.SelectedItems 中的item集合会改变，导致under index错误，因此把SelectedItems备份一下来遍历
                        System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfoBinding> selectedItems = new System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfoBinding>();
                        foreach (DataAcquisitionChannelInfoBinding selectedItem in sourceList.SelectedItems)
                        {
                            selectedItems.Add(selectedItem);
                        }

                        // Remove on ObservableCollection returns false when the item is absent, so
                        // removing from both the available and the occupied collection is
                        // harmless; after this step the channel sits in SelectedChannels only.
                        foreach (DataAcquisitionChannelInfoBinding selectedItem in selectedItems)
                        {
                            (sourceList.DataContext as DataAcquisitionBoardInfoBinding).AvaiableChannels.Remove(selectedItem);
                            (sourceList.DataContext as DataAcquisitionBoardInfoBinding).OccupiedChannels.Remove(selectedItem);

                            bool isInsert = false;
                            // Finds the first entry that should come after the new item: a higher
                            // board number, or the same board with a higher channel number.
                            // Example with (board, channel) pairs [(1,2),(1,5),(2,1)]: dropping
                            // (1,3) stops at index 1 because 3 < 5 and gives
                            // [(1,2),(1,3),(1,5),(2,1)]; dropping (3,1) never matches and is
                            // appended. Board numbers are nullable, so a lifted > with a null side
                            // is false.
                            for (int i = 0; i < (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).SelectedChannels.Count; i++)
                            {
                                if ((base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).SelectedChannels[i].ChannelInfo.BoardInfo.BoardNumber > selectedItem.ChannelInfo.BoardInfo.BoardNumber)
                                {
                                    (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).SelectedChannels.Insert(i, selectedItem);
                                    isInsert = true;
                                    break;
                                }
                                if (selectedItem.ChannelInfo.BoardInfo.BoardNumber == (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).SelectedChannels[i].ChannelInfo.BoardInfo.BoardNumber
                                    && selectedItem.ChannelInfo.ChannelNumber < (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).SelectedChannels[i].ChannelInfo.ChannelNumber)
                                {
                                    (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).SelectedChannels.Insert(i, selectedItem);
                                    isInsert = true;
                                    break;
                                }
                            }
                            // Reached when no later entry exists, which includes an empty
                            // SelectedChannels, so the item goes to the end.
                            if (!isInsert)
                                (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).SelectedChannels.Add(selectedItem);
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
                // Runs after success or a logged exception alike, so a stale armed flag cannot
                // start another drag on the next mouse move.
                IsDragingSelectedContainer = false;
            }
        }

        /// <summary>
        /// 拖拽选择的容器
        /// </summary>
        private void SelectedContainer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Starts a drag of the selected-channel list once UcChannelContainer_MouseDown has
            // armed IsDragingSelectedContainer and the left button is still pressed. textAdorner
            // shows how many channels are selected, and gridAdorner is collapsed here for any
            // count, while the board-list handler collapses it only above one.
            // AvaiableListBox_Drop and OccupiedListBox_Drop receive the drop.
            try
            {
                if (IsDragingSelectedContainer)
                {
                    if (Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        if (lstBoxSelectedChannels.SelectedItems.Count > 0)
                        {
                            textAdorner.Text = lstBoxSelectedChannels.SelectedItems.Count.ToString();
                            gridAdorner.Visibility = System.Windows.Visibility.Collapsed;
                            // DragDropAdorner is built around gridAdorner and attached to the
                            // selected list's adorner layer only for the length of the drag.
                            DragDropAdorner mAdorner = new DragDropAdorner(gridAdorner);
                            mAdornerLayer = AdornerLayer.GetAdornerLayer(lstBoxSelectedChannels);
                            mAdornerLayer.Add(mAdorner);

                            lstBoxSelectedChannels.Cursor = Cursors.Arrow;
                            // DoDragDrop blocks until the drop has been handled or cancelled, so
                            // the cleanup that follows runs after the drop target has finished;
                            // the list itself is the data, allowing Copy and Move.
                            DragDrop.DoDragDrop(lstBoxSelectedChannels, lstBoxSelectedChannels, DragDropEffects.Copy | DragDropEffects.Move);

                            // Detaches the adorner and clears the shared field once the drag is
                            // over.
                            mAdornerLayer.Remove(mAdorner);
                            mAdornerLayer = null;
                            gridAdorner.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Disarms the drag when the button is released, so a later move without a new press does
        /// not start a drag.
        /// </summary>
        private void SelectedContainer_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            IsDragingSelectedContainer = false;
        }

        /// <summary>
        /// Arms a drag of the selected-channel list when a channel container is pressed. If the
        /// pressed channel is already selected, the event is marked handled so the press does not
        /// reach the list box's own selection handling and the multi-item selection survives for
        /// the drag; a press on an unselected channel passes through to the list box. Exceptions,
        /// such as a sender whose DataContext is not a channel binding, are logged.
        /// </summary>
        private void UcChannelContainer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                FrameworkElement fe = (FrameworkElement)sender;
                //line.DataContext是DataAcquisitionBoardInfoBinding -》
                //line.DataContext.ChannelInfo是DataAcquisitionBoardInfo -》
                //line.DataContext.ChannelInfo.ChannelInfo是DataAcquisitionChannelInfoBase
                DataAcquisitionChannelInfoBinding channelInfo = (DataAcquisitionChannelInfoBinding)fe.DataContext;
                ListBoxItem lvi = lstBoxSelectedChannels.ItemContainerGenerator.ContainerFromItem(channelInfo) as ListBoxItem;
                IsDragingSelectedContainer = true;

                if (lstBoxSelectedChannels.SelectedItems != null && lstBoxSelectedChannels.SelectedItems.Count > 0)
                {
                    // IndexOf gives -1 for a channel that is not in the selection, in which case
                    // the event is left unhandled.
                    if (lstBoxSelectedChannels.SelectedItems.IndexOf((sender as UcMultiFunctionChannelContainer).DataContext as DataAcquisitionChannelInfoBinding) != -1)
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

        /// <summary>
        /// Places a device control dropped on a channel container. The dragged control is looked up
        /// under each concrete type, a copy is made for the destination, and the source and
        /// destination areas are found by walking up the element tree by name. Drops that would
        /// land on the device's own spot, or outside any half border or three/four-wire grid, are
        /// rejected; the rest go to uCContainerDrop with the view-model list the device belongs to,
        /// and the UUT list is re-sorted.
        /// </summary>
        private void UcMultiFunctionChannelContainer_Drop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                UcDeviceChannelInfo ucDeviceEndInfo = null;
                // Drag data is stored under the control's runtime type name, so each concrete type
                // is tried separately; asking for the base type UcDeviceChannelInfo would not find
                // it.
                UcDeviceChannelInfo ucUUTChannelInfoChannel = e.Data.GetData(typeof(UcUUTChannelInfo)) as UcDeviceChannelInfo;
                UcDeviceChannelInfo ucCoolChannelInfoChannel = e.Data.GetData(typeof(UcCoolChannelInfo)) as UcDeviceChannelInfo;
                UcDeviceChannelInfo ucStandardChannelInfoChannel = e.Data.GetData(typeof(UcStandardChannelInfo)) as UcDeviceChannelInfo;

                // When more than one type is present the cool control wins, then standard, then
                // UUT; with none of them, for example during a channel-list drag, the drop is
                // ignored.
                if (ucCoolChannelInfoChannel != null)
                {
                    ucDeviceEndInfo = ucCoolChannelInfoChannel;
                }
                else if (ucStandardChannelInfoChannel != null)
                {
                    ucDeviceEndInfo = ucStandardChannelInfoChannel;
                }
                else if (ucUUTChannelInfoChannel != null)
                {
                    ucDeviceEndInfo = ucUUTChannelInfoChannel;
                }
                else
                {
                    return;
                }

                // The copy, not the dragged control, is what goes into the destination. The
                // original is later removed from its source area by DeleteElement with isAdd
                // false, or, when it came from a device list, its end info is taken out of that
                // list.
                UcDeviceChannelInfo newUcDeviceEndInfo = ucDeviceEndInfo.Copy();
                // The placed copy gets the same PreviewMouseDown drag handler as every other
                // device control placed by this view, so it can be dragged on again.
                newUcDeviceEndInfo.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(UcDeviceChannelInfo_MouseDown);

                UcMultiFunctionChannelContainer line = sender as UcMultiFunctionChannelContainer;
                // FindParentElement with an empty name array walks the visual tree and matches the
                // exact type; the result is null when the dragged control is not inside a channel
                // container within 10 levels, as with drags that start in a device list.
                UcMultiFunctionChannelContainer parentLine = this.FindParentElement(ucDeviceEndInfo, 10, typeof(UcMultiFunctionChannelContainer), new string[0]) as UcMultiFunctionChannelContainer;

                // Named lookups walk the logical Parent chain for up to 15 levels. borderA and
                // borderB correspond to sub-channels A and B of a channel with halves,
                // gridTwoWireCenter is the single two-wire area of a plain channel, and
                // gridThreeWire and gridFourWire are the whole-channel areas.
                Border destChannelBorder = this.FindParentElement(e.OriginalSource as FrameworkElement, 15, typeof(Border), new string[] { "borderA", "borderB" }) as Border;
                Grid destTwoWireChannelGrid = this.FindParentElement(e.OriginalSource as FrameworkElement, 15, typeof(Grid), new string[] { "gridTwoWireCenter" }) as Grid;
                Grid destThreeFourWireChannelGrid = this.FindParentElement(e.OriginalSource as FrameworkElement, 15, typeof(Grid), new string[] { "gridFourWire", "gridThreeWire" }) as Grid;

                // The same named lookups, started from the dragged control, tell which area of its
                // source channel it currently occupies.
                Border sourceTwoWireChannelBorder = this.FindParentElement(ucDeviceEndInfo, 15, typeof(Border), new string[] { "borderA", "borderB" }) as Border;
                Grid sourceTwoWireChannelGrid = this.FindParentElement(ucDeviceEndInfo, 15, typeof(Grid), new string[] { "gridTwoWireCenter" }) as Grid;
                Grid sourceThreeFourWireChannelGrid = this.FindParentElement(ucDeviceEndInfo, 15, typeof(Grid), new string[] { "gridFourWire" }) as Grid;
                Grid sourceThreWireChannelGrid = this.FindParentElement(ucDeviceEndInfo, 15, typeof(Grid), new string[] { "gridThreeWire" }) as Grid;

                // A device may not be dropped back on its own channel when it sits in the
                // three-wire, four-wire or centre area, and a half-channel device may not be
                // dropped on the same half; moving a device from one half to the other half of the
                // same channel passes all of these guards.
                if (sourceThreeFourWireChannelGrid != null && parentLine == line)
                {
                    //同一通道可以既连接四线制设备又链接两线制设备和半桥设备，其他不行
                    //如果拖动源是四线制设备，并且目的地址就是自己则禁止拖动
                    return;
                }
                if (sourceThreWireChannelGrid != null && parentLine == line)
                {
                    //同一通道可以既连接四线制设备又链接两线制设备和半桥设备，其他不行
                    //如果拖动源是三线制设备，并且目的地址就是自己则禁止拖动
                    return;
                }
                if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder == destChannelBorder)
                {
                    //拖动源并且目的地址都是两线制设备的左边两端则禁止拖动
                    return;
                }
                if (sourceTwoWireChannelGrid != null && parentLine == line)
                {
                    //拖动源并且目的地址都是两线制设备的中间则禁止拖动
                    return;
                }
                // The drop point must lie under a half border or a three/four-wire grid; a point
                // that sits only under gridTwoWireCenter is not accepted by this check.
                if (destChannelBorder == null && destThreeFourWireChannelGrid == null)
                {
                    return;
                }

                // The wire type read from the copy's end info decides which area uCContainerDrop
                // fills.
                Cal2.DomainModel.Temperatures.RTDWireType endInfoWireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire2;
                endInfoWireType = (newUcDeviceEndInfo.DataContext as EndInfoBase).WireType;

                //半桥或者两端UUT实现互连或者其他设备单独一端
                if (newUcDeviceEndInfo.DataContext is DUTEndInfo && (line.DataContext as DataAcquisitionChannelInfoBinding).ChannelInfo.IsSharedChannel == false)
                {
                    // A DUT end info is handled by this branch only on a channel that is not
                    // shared; on a shared channel it falls through to the standard and cool type
                    // checks below, and the UUT list is re-sorted afterwards either way.
                    this.uCContainerDrop(endInfoWireType, destChannelBorder, destTwoWireChannelGrid, destThreeFourWireChannelGrid,
                        line, parentLine, newUcDeviceEndInfo,
                        sourceTwoWireChannelBorder, sourceTwoWireChannelGrid, ucDeviceEndInfo, (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTList);
                }
                else if (newUcDeviceEndInfo.DataContext is StandardEndInfo)
                {
                    this.uCContainerDrop(endInfoWireType, destChannelBorder, destTwoWireChannelGrid, destThreeFourWireChannelGrid,
                        line, parentLine, newUcDeviceEndInfo,
                        sourceTwoWireChannelBorder, sourceTwoWireChannelGrid, ucDeviceEndInfo,
                        (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).StandardEndInfoList);
                }
                else if (newUcDeviceEndInfo.DataContext is CoolEndInfo)
                {
                    this.uCContainerDrop(endInfoWireType, destChannelBorder, destTwoWireChannelGrid, destThreeFourWireChannelGrid,
                        line, parentLine, newUcDeviceEndInfo,
                        sourceTwoWireChannelBorder, sourceTwoWireChannelGrid, ucDeviceEndInfo, (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).CoolEndInfoList);
                }

                // DeleteElement appends returned UUTs to the end of UUTList, so the list is
                // re-sorted by sequence number after each drop.
                ResortUUTList();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 放container到目的位置
        /// </summary>
        /// <param name="wireType"></param>
        /// <param name="destChannelBorder"></param>
        /// <param name="destTwoWireChannelGrid"></param>
        /// <param name="destThreeFourWireChannelGrid"></param>
        /// <param name="destChannelContainer"></param>
        /// <param name="sourceChannelContainer"></param>
        /// <param name="newUcUUTChannel"></param>
        /// <param name="sourceTwoWireChannelBorder"></param>
        /// <param name="sourceTwoWireChannelGrid"></param>
        /// <param name="sourceUcChannelInfo"></param>
        /// <param name="operateList"></param>
        public void uCContainerDrop(Cal2.DomainModel.Temperatures.RTDWireType wireType,
            Border destChannelBorder, Grid destTwoWireChannelGrid, Grid destThreeFourWireChannelGrid,
            UcMultiFunctionChannelContainer destChannelContainer, UcMultiFunctionChannelContainer sourceChannelContainer,
            UcDeviceChannelInfo newUcUUTChannel,
            Border sourceTwoWireChannelBorder, Grid sourceTwoWireChannelGrid, UcDeviceChannelInfo sourceUcChannelInfo,
            System.Collections.ObjectModel.ObservableCollection<EndInfoBase> operateList)
        {
            //如果目的通道不为空则先清除目的通道 
            if (destChannelContainer != null)
            {
                //判断设备是否适合测量，不适合就不允许drop到测量通道
                if (this.JudgeCanMeasure(destChannelContainer, sourceUcChannelInfo.DataContext as EndInfoBase))
                {
                    // Runs only after JudgeCanMeasure accepts the dragged device for the
                    // destination channel. This branch is for channels with sub-channels: the drop
                    // hit a half border bound to a sub-channel, or a three/four-wire grid of a
                    // channel that has at least one sub-channel. Plain channels go to the else
                    // branch, which uses gridTwoWireCenter instead of the halves.
                    if ((destChannelBorder != null && destChannelBorder.DataContext is DataAcquisitionSubChannelInfoBinding)
                        || (destThreeFourWireChannelGrid != null && destThreeFourWireChannelGrid.DataContext is DataAcquisitionChannelInfoBinding
                        && (destThreeFourWireChannelGrid.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoList.Count > 0))
                    {
                        #region A->B
                        // A two-wire device fills one half. Only the three-wire, four-wire and
                        // centre areas plus the chosen half are cleared, their devices returning
                        // to their lists, so the other half keeps its device and one channel can
                        // carry two two-wire devices.
                        if (wireType == RTDWireType.Wire2)
                        {
                            if (destChannelBorder!=null && destChannelBorder.Name == "borderA")
                            {
                                ///**********目的地址**********/
                                if (destChannelContainer != null)
                                {
                                    // isAdd true hands whatever the destination held back to its
                                    // device list before the new copy goes in.
                                    this.DeleteElement(destChannelContainer.gridThreeWire, true);
                                    this.DeleteElement(destChannelContainer.gridFourWire, true);
                                    this.DeleteElement(destChannelContainer.gridTwoWireLeft, true);                                 
                                    this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);

                                    (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;

                                    // The copy goes into the left area and its end info is
                                    // recorded on sub-channel A; the whole-channel association was
                                    // cleared just before because the three/four-wire device that
                                    // owned it has been removed.
                                    destChannelContainer.gridTwoWireLeft.Visibility = Visibility.Visible;
                                    destChannelContainer.gridTwoWireLeft.Children.Add(newUcUUTChannel);

                                    //将尾端信息保存下来
                                    (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;

                                    // Taking the source end info out of its list hides it there
                                    // while it sits in a channel; a device that came from another
                                    // channel is not in the list, so Remove changes nothing.
                                    operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);

                                    ///**********拖放容器源头**********/
                                    //拖放容器源头是双通道器件UUT, 判断是左边 或者右边 或者中间可以判断是否设备 或者质控容器
                                    if (sourceChannelContainer != null && sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderA")
                                    {
                                        // The source area is emptied with isAdd false because the
                                        // device moved rather than being released, and the
                                        // matching association on the source channel is cleared so
                                        // no channel still claims it.
                                        this.DeleteElement(sourceChannelContainer.gridTwoWireLeft, false);
                                        (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                                    }
                                    else if (sourceChannelContainer != null && sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderB")
                                    {
                                        this.DeleteElement(sourceChannelContainer.gridTwoWireRight, false);
                                        (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;
                                    }
                                    //拖放容器源头是单通道器件
                                    else if (sourceChannelContainer != null && sourceTwoWireChannelGrid != null)
                                    {
                                        this.DeleteElement(sourceChannelContainer.gridTwoWireCenter, false);
                                        (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                                    }
                                }
                            }
                            else if (destChannelContainer != null && destChannelBorder.Name == "borderB")
                            {
                                ///**********目的地址**********/
                                //如果目的通道右边容器不为空则先清除目的通道             
                                if (destChannelContainer != null)
                                {
                                    // Mirror of the left-half path for the right area and
                                    // sub-channel B, again keeping whatever sits in the left half.
                                    this.DeleteElement(destChannelContainer.gridThreeWire, true);
                                    this.DeleteElement(destChannelContainer.gridFourWire, true);
                                    this.DeleteElement(destChannelContainer.gridTwoWireRight, true);
                                    this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);

                                    (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;

                                    destChannelContainer.gridTwoWireRight.Visibility = Visibility.Visible;
                                    destChannelContainer.gridTwoWireRight.Children.Add(newUcUUTChannel);

                                    //将尾端信息保存下来
                                    (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;

                                    operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);

                                    ///**********拖放容器源头**********/
                                    //拖放容器源头是双通道器件UUT, 判断是左边 或者右边 或者中间可以判断是否设备 或者质控容器
                                    if (sourceChannelContainer != null && sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderA")
                                    {
                                        this.DeleteElement(sourceChannelContainer.gridTwoWireLeft, false);
                                        (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                                    }
                                    else if (sourceChannelContainer != null && sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderB")
                                    {
                                        this.DeleteElement(sourceChannelContainer.gridTwoWireRight, false);
                                        (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;
                                    }
                                    //拖放容器源头是单通道器件
                                    else if (sourceChannelContainer != null && sourceTwoWireChannelGrid != null)
                                    {
                                        this.DeleteElement(sourceChannelContainer.gridTwoWireCenter, false);
                                        (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                                    }
                                }
                            }
                        }
                        #endregion
                        #region C -> C+D || A -> C+D || B -> C+D
                        else if (wireType == RTDWireType.Wire3)
                        {
                            ///**********目的地址**********/
                            this.DeleteElement(destChannelContainer.gridThreeWire, true);
                            this.DeleteElement(destChannelContainer.gridFourWire, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireRight, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireLeft, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);

                            (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                            (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;

                            // A three-wire device takes the whole channel: all five areas were
                            // emptied and both half associations cleared above, and the device is
                            // recorded at channel level.
                            destChannelContainer.gridThreeWire.Visibility = Visibility.Visible;
                            destChannelContainer.gridThreeWire.Children.Add(newUcUUTChannel);

                            //将尾端信息保存下来
                            (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;

                            operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);

                            ///**********拖放容器源头**********/
                            //拖放容器源头是三线制器件
                            if (sourceChannelContainer != null)
                            {
                                // Only gridThreeWire is emptied on the source side, since a
                                // three-wire device sits there; sourceChannelContainer is null
                                // when the device came from a list, and the source cleanup is
                                // skipped.
                                this.DeleteElement(sourceChannelContainer.gridThreeWire, false);
                                (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                            }
                        }
                        #endregion
                        #region C -> E
                        else if (wireType == RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4)
                        {
                            ///**********目的地址**********/
                            this.DeleteElement(destChannelContainer.gridThreeWire, true);
                            this.DeleteElement(destChannelContainer.gridFourWire, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireRight, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireLeft, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);

                            (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                            (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;

                            // Wire4 and Wire2To4 devices share the four-wire area and, like
                            // three-wire ones, claim the whole channel with a channel-level
                            // association.
                            destChannelContainer.gridFourWire.Visibility = Visibility.Visible;
                            destChannelContainer.gridFourWire.Children.Add(newUcUUTChannel);

                            //将尾端信息保存下来
                            (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;

                            operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);

                            ///**********拖放容器源头**********/
                            //拖放容器源头是四线制器件
                            if (sourceChannelContainer != null)
                            {
                                // The source side of a four-wire move only needs its four-wire
                                // area emptied.
                                this.DeleteElement(sourceChannelContainer.gridFourWire, false);
                                (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                            }
                        }
                        #endregion

                        // Readings shown on the destination and source channels belong to the old
                        // wiring, so all three value texts are blanked on both.
                        TextBlock txtSubChannelAValue = destChannelContainer.txtSubChannelAValue;
                        TextBlock txtSubChannelBValue = destChannelContainer.txtSubChannelBValue;
                        destChannelContainer.txtChannelValue.Text = txtSubChannelAValue.Text = txtSubChannelBValue.Text = "";
                        if (sourceChannelContainer != null)
                        {
                            TextBlock txtSubChannelValueA = sourceChannelContainer.txtSubChannelAValue;
                            TextBlock txtSubChannelValueB = sourceChannelContainer.txtSubChannelBValue;
                            sourceChannelContainer.txtChannelValue.Text = txtSubChannelValueA.Text = txtSubChannelValueB.Text = "";
                        }
                    }
                    else
                    {
                        //防止drop到同一容器
                        if (destChannelContainer == sourceChannelContainer)
                            return;

                        ///**********目的地址**********/
                        this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);
                        // A plain channel holds a single device, so the centre, three-wire and
                        // four-wire areas are all emptied, returning any occupant to its list,
                        // before the new copy goes in.
                        this.DeleteElement(destChannelContainer.gridThreeWire, true);
                        this.DeleteElement(destChannelContainer.gridFourWire, true);

                        // Wire2 goes to the centre, Wire3 to the three-wire area, Wire4 and
                        // Wire2To4 to the four-wire area; the channel-level association is set
                        // after this whichever branch ran.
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

                        //将尾端信息保存下来
                        (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;

                        ///**********拖放容器源头**********/
                        if (sourceChannelContainer != null)
                        {
                            // A two-wire source may sit in a half or in a centre area, so the
                            // border name and centre grid found earlier decide which source area
                            // and association to clear.
                            if (wireType == RTDWireType.Wire2)
                            {
                                //拖放容器源头是双通道器件UUT
                                if (sourceChannelContainer != null && sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderA")
                                {
                                    this.DeleteElement(sourceChannelContainer.gridTwoWireLeft, false);
                                    (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                                }
                                else if (sourceChannelContainer != null && sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderB")
                                {
                                    this.DeleteElement(sourceChannelContainer.gridTwoWireRight, false);
                                    (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;
                                }
                                else if (sourceChannelContainer != null && sourceTwoWireChannelGrid != null)
                                {
                                    this.DeleteElement(sourceChannelContainer.gridTwoWireCenter, false);
                                    (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                                }

                            }
                            else
                            {
                                //拖放容器源头是包括三线制和四线制
                                if (sourceChannelContainer != null)
                                {
                                    // Three-wire, four-wire and two-to-four-wire sources are not
                                    // told apart here; both areas are emptied, and DeleteElement
                                    // on a panel without a device only collapses it.
                                    this.DeleteElement(sourceChannelContainer.gridThreeWire, false);
                                    this.DeleteElement(sourceChannelContainer.gridFourWire, false);
                                    (sourceChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                                }
                            }
                        }
                        // As in the other branch, readings on both channels are blanked because
                        // the wiring changed.
                        TextBlock txtSubChannelAValue = destChannelContainer.txtSubChannelAValue;
                        TextBlock txtSubChannelBValue = destChannelContainer.txtSubChannelBValue;
                        destChannelContainer.txtChannelValue.Text = txtSubChannelAValue.Text = txtSubChannelBValue.Text = "";
                        if (sourceChannelContainer != null)
                        {
                            TextBlock txtSubChannelValueA = sourceChannelContainer.txtSubChannelAValue;
                            TextBlock txtSubChannelValueB = sourceChannelContainer.txtSubChannelBValue;
                            sourceChannelContainer.txtChannelValue.Text = txtSubChannelValueA.Text = txtSubChannelValueB.Text = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// UUT表面设备或者镀金探头拖动
        /// </summary>
        private void UcDeviceChannelInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Starts a Copy drag with the device control itself as data, stored under its runtime
            // type, which is how the drop handlers tell UUT, standard and cool controls apart.
            // DoDragDrop blocks until the drop has been processed. Marking the press handled
            // afterwards keeps it from also reaching the channel container's MouseDown handler,
            // which would arm a channel drag.
            UcDeviceChannelInfo fe = (UcDeviceChannelInfo)sender;
            System.Windows.DragDrop.DoDragDrop(fe, fe, System.Windows.DragDropEffects.Copy);
            e.Handled = true;
        }

        /// <summary>
        /// UUT列表item拖放到UUTListBox
        /// </summary>
        private void uutListBox_Drop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                ListBox destList = sender as ListBox;

                // Only UUT controls are accepted here; standard and cool controls are returned
                // through their own list handlers.
                UcDeviceChannelInfo ucUUTChannelInfoChannel = e.Data.GetData(typeof(UcUUTChannelInfo)) as UcDeviceChannelInfo;

                if (ucUUTChannelInfoChannel == null)
                    return;

                // Empties the control's channel area with isAdd true, which puts its end info back
                // into UUTList; a control dragged from the list itself is in no channel and
                // nothing changes.
                this.DeviceEndInfoListBoxDrop(ucUUTChannelInfoChannel);

                // Returned UUTs are appended at the end, so the list is re-sorted by sequence
                // number; the cool and standard drops do not re-sort their lists.
                ResortUUTList();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 镀金item拖放到coolListBox
        /// </summary>
        private void coolListBox_Drop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                ListBox destList = sender as ListBox;

                // Same as the UUT list drop for cool-end controls; DeleteElement's type check
                // sends the end info back into CoolEndInfoList.
                UcDeviceChannelInfo ucCoolChannelInfoChannel = e.Data.GetData(typeof(UcCoolChannelInfo)) as UcDeviceChannelInfo;

                if (ucCoolChannelInfoChannel == null)
                    return;

                this.DeviceEndInfoListBoxDrop(ucCoolChannelInfoChannel);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// DUT列表item拖放到standardListBox
        /// </summary>
        private void standardListBox_Drop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                ListBox destList = sender as ListBox;

                // Same as the UUT list drop for standard controls; the end info goes back into
                // StandardEndInfoList.
                UcDeviceChannelInfo ucStandardChannelInfoChannel = e.Data.GetData(typeof(UcStandardChannelInfo)) as UcDeviceChannelInfo;

                if (ucStandardChannelInfoChannel == null)
                    return;

                this.DeviceEndInfoListBoxDrop(ucStandardChannelInfoChannel);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// drop设备到设备列表
        /// </summary>
        /// <param name="ucDeviceEndInfo"></param>
        public void DeviceEndInfoListBoxDrop(UcDeviceChannelInfo ucDeviceEndInfo)
        {
            //两端设备还是Border，针对半桥电阻。四线制，三线制，两线制的列表容器Grid,其他为空null还是Border
            FrameworkElement borderA_borderB = this.FindParentElement(ucDeviceEndInfo, 10, typeof(Border), new string[] { "borderA", "borderB" });

            // Releases a placed device dropped on a device list. The device's channel container is
            // found by walking up to 10 visual levels; when there is none, the device was not in a
            // channel and the method returns. Otherwise the area it occupies is emptied with isAdd
            // true, so DeleteElement hands its end info back to the list matching its control
            // type, and the association that tracked it is cleared.
            UcMultiFunctionChannelContainer parentLine = this.FindParentElement(ucDeviceEndInfo, 10, typeof(UcMultiFunctionChannelContainer), new string[0]) as UcMultiFunctionChannelContainer;
            if (parentLine == null)
            {
                return;
            }

            // The whole-channel and centre areas are checked in this order; only when the device
            // sits in none of them does the half border decide between sub-channel A and B.
            Grid sourceFourWireChannelGrid = this.FindParentElement(ucDeviceEndInfo, 15, typeof(Grid), new string[] { "gridFourWire" }) as Grid;
            Grid sourceThreWireChannelGrid = this.FindParentElement(ucDeviceEndInfo, 15, typeof(Grid), new string[] { "gridThreeWire" }) as Grid;
            Grid sourceTwoWireChannelGrid = this.FindParentElement(ucDeviceEndInfo, 15, typeof(Grid), new string[] { "gridTwoWireCenter" }) as Grid;

            UcDeviceChannelInfo newUcDeviceEndInfo = ucDeviceEndInfo.Copy();
            newUcDeviceEndInfo.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(UcDeviceChannelInfo_MouseDown);

            if (sourceFourWireChannelGrid != null)
            {
                //清楚测量通道(sourceFourWireChannelGrid所在通道)底层,DeleteElement用来删除底层固定不变的设备区域
                this.DeleteElement(parentLine.gridFourWire, true);
                (parentLine.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
            }
            else if (sourceThreWireChannelGrid != null)
            {
                //清楚测量通道(sourceFourWireChannelGrid所在通道)底层
                this.DeleteElement(parentLine.gridThreeWire, true);
                (parentLine.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
            }
            else if (sourceTwoWireChannelGrid != null)
            {
                //清楚测量通道(sourceFourWireChannelGrid所在通道)底层
                this.DeleteElement(parentLine.gridTwoWireCenter, true);
                (parentLine.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
            }
            else
            {
                //得到设备是属于UUTPackGrid还是standardPackGrid
                //两端设备还是Border，针对半桥电阻。其他为空null还是Border
                if (borderA_borderB.Name == "borderA")
                {
                    //清楚测量通道(sourceFourWireChannelGrid所在通道)底层
                    this.DeleteElement(parentLine.gridTwoWireLeft, true);
                    (parentLine.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                }
                else if (borderA_borderB.Name == "borderB")
                {
                    //清楚测量通道(sourceFourWireChannelGrid所在通道)底层
                    this.DeleteElement(parentLine.gridTwoWireRight, true);
                    (parentLine.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;
                }
            }

            // All three reading texts of the channel are blanked because its wiring changed.
            TextBlock txtSubChannelAValue = parentLine.txtSubChannelAValue;
            parentLine.txtSubChannelBValue.Text = parentLine.txtChannelValue.Text = txtSubChannelAValue.Text = "";
        }

        /// <summary>
        /// 直接点击UUT列表容器(UcAvaiableChannelContainer)
        /// </summary>
        public void UcAvaiableChannelContainer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Arms a drag for a channel shown in a board list. Unlike the selected list, the board
            // lists are not named fields, so the list is found by walking up to 20 visual levels
            // from the pressed element. As with UcChannelContainer_MouseDown, a press on an
            // already-selected channel is marked handled so the multi-selection survives for the
            // drag.
            try
            {
                FrameworkElement fe = (FrameworkElement)sender;
                //line.DataContext是DataAcquisitionBoardInfoBinding -》
                //line.DataContext.ChannelInfo是DataAcquisitionBoardInfo -》
                //line.DataContext.ChannelInfo.ChannelInfo是DataAcquisitionChannelInfoBase
                DataAcquisitionChannelInfoBinding channelInfo = (DataAcquisitionChannelInfoBinding)fe.DataContext;
                //寻找链接线路的调换箱的数据列表
                ListBox destList = null;
                destList = this.FindParentElement(e.OriginalSource as FrameworkElement, 20, typeof(ListBox), new string[0]) as ListBox;

                ListBoxItem lvi = destList.ItemContainerGenerator.ContainerFromItem(channelInfo) as ListBoxItem;
                IsDragingSelectedContainer = true;

                if (destList.SelectedItems != null && destList.SelectedItems.Count > 0)
                {
                    if (destList.SelectedItems.IndexOf((sender as UcMultiFunctionChannelContainer).DataContext as DataAcquisitionChannelInfoBinding) != -1)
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

        /// <summary>
        /// 可用通道列表容器(UcAvaiableChannelContainer)拖放鼠标移动
        /// </summary>
        private void UcMultiFunctionChannelContainer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Starts the drag from whichever list contains the pointer, found by the same 20-level
            // visual walk; a move outside any list returns at once. textAdorner shows that list's
            // selection count, gridAdorner is collapsed only when more than one channel is
            // selected, and the list itself is the data read back by lstBoxSelectedChannels_Drop.
            try
            {
                FrameworkElement fe = (FrameworkElement)sender;
                ListBox destList = null;
                destList = this.FindParentElement(e.OriginalSource as FrameworkElement, 20, typeof(ListBox), new string[0]) as ListBox;

                if (destList == null)
                {
                    return;
                }

                if (IsDragingSelectedContainer)
                {
                    if (Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        if (destList.SelectedItems.Count > 0)
                        {
                            textAdorner.Text = destList.SelectedItems.Count.ToString();
                            if (destList.SelectedItems.Count > 1)
                                gridAdorner.Visibility = System.Windows.Visibility.Collapsed;
                            DragDropAdorner mAdorner = new DragDropAdorner(gridAdorner);
                            mAdornerLayer = AdornerLayer.GetAdornerLayer(destList);
                            mAdornerLayer.Add(mAdorner);

                            destList.Cursor = Cursors.Arrow;
                            // Blocks until the drop is handled, after which the adorner is removed
                            // and the layer field cleared.
                            DragDrop.DoDragDrop(destList, destList, DragDropEffects.Copy | DragDropEffects.Move);

                            mAdornerLayer.Remove(mAdorner);
                            mAdornerLayer = null;
                            gridAdorner.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 可用通道列表容器(UcMultiFunctionChannelContainer)拖放鼠标抬起
        /// </summary>
        private void UcMultiFunctionChannelContainer_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Disarms the board-list drag on button release.
            IsDragingSelectedContainer = false;
        }

        //进行拖放调换个数列表
        private void AvaiableListBox_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Returns channels dragged from lstBoxSelectedChannels to this board's available list.
            // Only channels that belong to this list's board and are not shared are moved. Each
            // one has its wiring cleared first, its devices going back to their lists; it is then
            // removed from SelectedChannels and inserted by channel number. Drops from other lists
            // or onto the same list do nothing, and the drag flag is reset in finally.
            try
            {
                ListBox sourceList = (ListBox)e.Data.GetData(typeof(System.Windows.Controls.ListBox));
                ListBox destList = sender as ListBox;

                if (sourceList == destList)
                {
                    //如果拖动的源头和目的地式同一列表切换则不用拖放
                    return;
                }

                if (sourceList == null)
                {
                    return;
                }

                // 拖放操作取得的 sender 只会是 ListBox，因为 UCContainer 的 allowdrop 被设
                //成了 False，转而 ListBox 的 Allowdrop 为 true
                if (sourceList != null)
                {
                    // 如果拖动的是 UCContainer 则执行不了复制操作
                    if (sourceList.Name == "lstBoxSelectedChannels")
                    {
                        //如果选中的item时用一个forech语句来完成，当一个item删除后，冲sourceList.SelectedItems
                        //中的item集合会改变，导致undex index错误，因此把SelectedItems备份一下来遍历
                        System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfoBinding> selectedItems = new System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfoBinding>();
                        foreach (DataAcquisitionChannelInfoBinding selectedItem in sourceList.SelectedItems)
                        {
                            selectedItems.Add(selectedItem);
                        }
                        //把保存到备份的SelectedItems集合数据逐项进行处理
                        foreach (DataAcquisitionChannelInfoBinding selectedItem in selectedItems)
                        {
                            // Shared channels are left for OccupiedListBox_Drop and channels of
                            // other boards stay selected, so one drop can move only part of the
                            // selection.
                            if ((destList.DataContext as DataAcquisitionBoardInfoBinding).BoardInfo.BoardNumber == selectedItem.ChannelInfo.BoardInfo.BoardNumber
                                && !selectedItem.ChannelInfo.IsSharedChannel)
                            {
                                // Wiring is cleared through the channel's container while the item
                                // is still in SelectedChannels, before it is removed below. If no
                                // container has been generated, ContainerFromItem gives null,
                                // FindChildElement returns null and the clearing is skipped.
                                ListBoxItem lbItem = sourceList.ItemContainerGenerator.ContainerFromItem(selectedItem) as ListBoxItem;
                                //如果源列表项的是测试通道列表，需要先把连接线路的设备和测量列表清掉
                                FrameworkElement UCContainer = this.FindChildElement(lbItem, new List<System.Type>() { typeof(UcMultiFunctionChannelContainer) });
                                if (UCContainer != null)
                                {
                                    //对测量线路上的设备数据进行反绑定
                                    this.DeleteElement((UCContainer as UcMultiFunctionChannelContainer).gridThreeWire, true);
                                    this.DeleteElement((UCContainer as UcMultiFunctionChannelContainer).gridFourWire, true);
                                    this.DeleteElement((UCContainer as UcMultiFunctionChannelContainer).gridTwoWireRight, true);
                                    this.DeleteElement((UCContainer as UcMultiFunctionChannelContainer).gridTwoWireLeft, true);
                                    this.DeleteElement((UCContainer as UcMultiFunctionChannelContainer).gridTwoWireCenter, true);
                                    (UCContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                                    if ((UCContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA != null)
                                        (UCContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                                    if ((UCContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB != null)
                                        (UCContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;

                                    // DeleteElement appends returned UUTs, so the UUT list is
                                    // re-sorted for each cleared channel.
                                    ResortUUTList();
                                }
                                (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).SelectedChannels.Remove(selectedItem);
                                #region 插入到列表
                                bool isInsert = false;
                                // Inserts before the first channel with a higher number. Example:
                                // available numbers [1,4,7] and a returned channel 5 stop at index
                                // 2, giving [1,4,5,7]; a returned channel 9 is appended.
                                for (int i = 0; i < (destList.DataContext as DataAcquisitionBoardInfoBinding).AvaiableChannels.Count; i++)
                                {
                                    if (selectedItem.ChannelInfo.ChannelNumber < (destList.DataContext as DataAcquisitionBoardInfoBinding).AvaiableChannels[i].ChannelInfo.ChannelNumber)
                                    {
                                        (destList.DataContext as DataAcquisitionBoardInfoBinding).AvaiableChannels.Insert(i, selectedItem);
                                        isInsert = true;
                                        break;
                                    }
                                }
                                if (!isInsert)
                                    (destList.DataContext as DataAcquisitionBoardInfoBinding).AvaiableChannels.Add(selectedItem);
                                #endregion
                            }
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

        /// <summary>
        /// Mirror of AvaiableListBox_Drop for a board's occupied list, accepting only shared
        /// channels of its board; between the two handlers a returned channel goes to the available
        /// list when not shared and to the occupied list when shared.
        /// </summary>
        private void OccupiedListBox_Drop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                ListBox sourceList = (ListBox)e.Data.GetData(typeof(System.Windows.Controls.ListBox));
                ListBox destList = sender as ListBox;

                if (sourceList == destList)
                {
                    //如果拖动的源头和目的地式同一列表切换则不用拖放
                    return;
                }

                if (sourceList == null)
                {
                    return;
                }

                // 拖放操作取得的 sender 只会是 ListBox，因为 UCContainer 的 allowdrop 被设
                //成了 False，转而 ListBox 的 Allowdrop 为 true
                if (sourceList != null)
                {
                    // 如果拖动的是 UCContainer 则执行不了复制操作
                    if (sourceList.Name == "lstBoxSelectedChannels")
                    {
                        //如果选中的item时用一个forech语句来完成，当一个item删除后，冲sourceList.SelectedItems
                        //中的item集合会改变，导致undex index错误，因此把SelectedItems备份一下来遍历
                        System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfoBinding> selectedItems = new System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfoBinding>();
                        foreach (DataAcquisitionChannelInfoBinding selectedItem in sourceList.SelectedItems)
                        {
                            selectedItems.Add(selectedItem);
                        }
                        //把保存到备份的SelectedItems集合数据逐项进行处理
                        foreach (DataAcquisitionChannelInfoBinding selectedItem in selectedItems)
                        {
                            if ((destList.DataContext as DataAcquisitionBoardInfoBinding).BoardInfo.BoardNumber == selectedItem.ChannelInfo.BoardInfo.BoardNumber
                                && selectedItem.ChannelInfo.IsSharedChannel)
                            {
                                //处理从lstBoxSelectedChannels中拖动出来的
                                ListBoxItem lbItem = sourceList.ItemContainerGenerator.ContainerFromItem(selectedItem) as ListBoxItem;
                                //如果源列表项的是测试通道列表，需要先把连接线路的设备和测量列表清掉
                                FrameworkElement UCContainer = this.FindChildElement(lbItem, new List<System.Type>() { typeof(UcMultiFunctionChannelContainer) });
                                // Same clearing as in AvaiableListBox_Drop, done through the
                                // container before the item leaves SelectedChannels.
                                if (UCContainer != null)
                                {
                                    //对测量线路上的设备数据进行反绑定
                                    this.DeleteElement((UCContainer as UcMultiFunctionChannelContainer).gridThreeWire, true);
                                    this.DeleteElement((UCContainer as UcMultiFunctionChannelContainer).gridFourWire, true);
                                    this.DeleteElement((UCContainer as UcMultiFunctionChannelContainer).gridTwoWireRight, true);
                                    this.DeleteElement((UCContainer as UcMultiFunctionChannelContainer).gridTwoWireLeft, true);
                                    this.DeleteElement((UCContainer as UcMultiFunctionChannelContainer).gridTwoWireCenter, true);
                                    (UCContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                                    if ((UCContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA != null)
                                        (UCContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                                    if ((UCContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB != null)
                                        (UCContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;

                                    ResortUUTList();
                                }
                                (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).SelectedChannels.Remove(selectedItem);
                                #region 插入到列表
                                bool isInsert = false;
                                // Keeps OccupiedChannels ordered by channel number in the same way
                                // as the available list.
                                for (int i = 0; i < (destList.DataContext as DataAcquisitionBoardInfoBinding).OccupiedChannels.Count; i++)
                                {
                                    if (selectedItem.ChannelInfo.ChannelNumber < (destList.DataContext as DataAcquisitionBoardInfoBinding).OccupiedChannels[i].ChannelInfo.ChannelNumber)
                                    {
                                        (destList.DataContext as DataAcquisitionBoardInfoBinding).OccupiedChannels.Insert(i, selectedItem);
                                        isInsert = true;
                                        break;
                                    }
                                }
                                if (!isInsert)
                                    (destList.DataContext as DataAcquisitionBoardInfoBinding).OccupiedChannels.Add(selectedItem);
                                #endregion
                            }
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

        /// <summary>
        /// Decides whether an end device may be wired to a channel. It needs at least one of the
        /// channel's MeasuringCapabilitys with the same runtime type as one of the device's
        /// MeasuringItem entries, and the device's wire type in the channel's WireCapabilitys. When
        /// the cool list is hidden and the cool-end profile measures automatically on a board other
        /// than the front panel, a thermocouple reference or a TC-type DUT also needs auto
        /// cold-junction compensation. The drop, auto-configure and restore paths call it before
        /// placing.
        /// </summary>
        public bool JudgeCanMeasure(UcMultiFunctionChannelContainer destChannelContainer, EndInfoBase endInfo)
        {
            bool isMeasure = false;

            TemperatureMulitFunctionChannelSettingViewModel viewModel = this.DataContext as TemperatureMulitFunctionChannelSettingViewModel;
            try
            {
                // Exceptions are logged and the value reached so far is returned: false when the
                // failure came before the capability test passed, otherwise whatever the later
                // checks had set.
                DataAcquisitionChannelInfoBinding bdatacontext = destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding;

                //连接线路支持质控的测量方式
                var match = from x in bdatacontext.ChannelInfo.MeasuringCapabilitys
                            where (from y in endInfo.MeasuringItem
                                   where x.GetType() == y.GetType()
                                   select x).Any()
                            select x;
                // Example: a channel whose capabilities are of types A and B with a device whose
                // items are of type B gives a match; a device listing only type C does not, and
                // false is returned without the wire check. A channel wired for {Wire2, Wire4}
                // then refuses a Wire3 device.
                if (match != null && match.Count() > 0)
                    isMeasure = true;

                //适合则进一步判断此需求质控是否适合通关此线路进行测量
                if (isMeasure == true)
                {
                    //是否是有坏线触点
                    if (bdatacontext.ChannelInfo.WireCapabilitys.Contains(endInfo.WireType))
                        isMeasure = true;
                    else
                        isMeasure = false;

                    //针对冷结，如果是冷结同时设备通道不具备自动冷结补偿就不允许放置到通道进行测量
                    if (viewModel.IsShowCoolList == false && viewModel.SubscribedTestSolution.CoolendProfile.AutoMeasure
                        && bdatacontext.ChannelInfo.BoardInfo.BoardType != DataAcquisitionBoardType.FrontPanel)
                    {
                        // Only a standard whose Reference is a thermocouple reference is refused
                        // on a channel without auto cold-junction compensation; other references
                        // pass this check.
                        if (endInfo is StandardEndInfo)
                        {
                            Cal2.DomainModel.TestConfiguration.LabDevice labDevice = (endInfo as StandardEndInfo).Reference;
                            if (!bdatacontext.ChannelInfo.HasAutoColdJunctionCompensation)
                            {
                                if (labDevice.IsTCReference())
                                {
                                    isMeasure = false;
                                }
                            }
                        }
                        else if (endInfo is DUTEndInfo)
                        {
                            // A DUT is refused here only when its DUTInfo is a TCInfo and the
                            // channel lacks auto cold-junction compensation.
                            if ((endInfo as DUTEndInfo).DUTInfo is Cal2.DomainModel.Calibration.UUTInfo.TCInfo)
                            {
                                //针对镀金如果线缆是source 或者 channel多路转换器的接线盒是桥接盒则不允许测量镀金探头，（此类的线路没有冷结补偿）
                                if (!bdatacontext.ChannelInfo.HasAutoColdJunctionCompensation)
                                    isMeasure = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return isMeasure;
        }

        /// <summary>
        /// 指定条件的父对象
        /// </summary>
        /// <param name="maxLevel">最大父对象深度值</param>
        /// <param name="type">父对象类型</param>
        /// <param name="names">父对象名称数组,空或者null则不能name进行判断</param>
        /// <returns></returns>
        public FrameworkElement FindParentElement(FrameworkElement sourceElement, int maxLevel, System.Type type, string[] names)
        {
            // Walks up from sourceElement looking for an element of exactly the given type;
            // subclasses do not match. With an empty names array it follows
            // VisualTreeHelper.GetParent, with names it follows the logical Parent and also
            // requires Name to be one of them. The walk stops after maxLevel steps and returns the
            // element at that depth even if it does not match, so callers cast with as; a null
            // start returns null.
            int level = 0;
            FrameworkElement parentElement = sourceElement;

            if (names.Length == 0)
            {
                // Checks the start element and up to maxLevel ancestors. Example: with maxLevel 10
                // and a match 3 levels up the loop moves three times and returns it; a match 12
                // levels up is never reached, and the element 10 levels up comes back instead.
                while (parentElement != null && parentElement.GetType() != type && level < maxLevel)
                {
                    level++;
                    parentElement = VisualTreeHelper.GetParent(parentElement) as FrameworkElement;
                }
            }
            else
            {
                bool isFind = false;
                // Here the element reached at level maxLevel is returned untested: with maxLevel
                // 15 the start element and its first 14 logical ancestors are examined.
                while (parentElement != null && level < maxLevel)
                {
                    if (parentElement.GetType() == type)
                    {
                        foreach (string itemName in names)
                        {
                            if (parentElement.Name == itemName)
                            {
                                isFind = true;
                                break;
                            }
                        }
                    }
                    if (isFind)
                        break;
                    level++;
                    // The logical Parent is followed here, unlike the visual walk above; a null
                    // Parent ends the search and null is returned.
                    parentElement = parentElement.Parent as FrameworkElement;
                }
            }
            return parentElement;
        }

        /// <summary>
        /// 在指定容器中寻找想要寻找的容器
        /// </summary>
        public FrameworkElement FindChildElement(FrameworkElement sourceElement, List<System.Type> typeList)
        {
            // Depth-first search below sourceElement for the first element whose exact type is in
            // typeList; sourceElement itself is returned when it already matches. Children are
            // tried in visual order, each non-matching child being searched recursively before the
            // next. A null start, a leaf or a subtree without a match gives null, and visual
            // children that are not FrameworkElements become null, so their subtrees are not
            // searched.
            FrameworkElement destItem = sourceElement;
            // The loop body runs at most once: it either finds a match and breaks, or leaves
            // destItem null after a failed last child or for a childless element, which ends the
            // loop.
            while (destItem != null && typeList.Contains(destItem.GetType()) == false)
            {
                int childrenCount = VisualTreeHelper.GetChildrenCount(sourceElement);
                if (childrenCount > 0)
                {
                    for (int i = 0; i < childrenCount; i++)
                    {
                        FrameworkElement childItem = VisualTreeHelper.GetChild(sourceElement, i) as FrameworkElement;
                        if (childItem != null && typeList.Contains(childItem.GetType()))
                        {
                            destItem = childItem;
                            break;
                        }
                        else
                        {
                            // destItem is set to null after each failed child, but a later child
                            // can still set it, so the result is the first match in child order.
                            FrameworkElement grandFatherChildItem = FindChildElement(childItem, typeList);
                            if (grandFatherChildItem != null && typeList.Contains(grandFatherChildItem.GetType()))
                            {
                                destItem = grandFatherChildItem;
                                break;
                            }
                            else
                                destItem = null;
                        }
                    }
                }
                else
                {
                    destItem = null;
                }
            }

            return destItem;
        }

        /// <summary>
        /// 删除通道列表中的测量线路的设备。同时判断是否添加回设备列表
        /// </summary>
        public void DeleteElement(Panel panel, bool isAdd)
        {
            // Empties a channel area of device controls. The first UcDeviceChannelInfo child is
            // found (subclasses count here, through is), a copy is made, and with isAdd the copy's
            // end info is appended to UUTList, StandardEndInfoList or CoolEndInfoList according to
            // the original's control type. The original is then removed and the method recurses;
            // the recursion passes isAdd true, so in a panel with several devices only the first
            // follows a false flag.
            FrameworkElement element = null;
            foreach (FrameworkElement item in panel.Children)
            {
                if (item is UcDeviceChannelInfo)
                {
                    element = item;
                    // The removal waits until after the foreach, since changing Children while
                    // enumerating it would throw.
                    break;
                }
            }
            if (element != null)
            {
                UcDeviceChannelInfo ucCloneDeviceEndInfo = (element as UcDeviceChannelInfo).Copy();
                ucCloneDeviceEndInfo.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(UcDeviceChannelInfo_MouseDown);

                // With isAdd false the device is only taken out of the panel, which is how moves
                // between channels avoid putting it back into a list.
                if (isAdd)
                {

                    if (element is UcUUTChannelInfo)
                    {
                        (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTList.Add(ucCloneDeviceEndInfo.DataContext as EndInfoBase);
                    }
                    else if (element is UcStandardChannelInfo)
                    {
                        (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).StandardEndInfoList.Add(ucCloneDeviceEndInfo.DataContext as EndInfoBase);
                    }
                    else if (element is UcCoolChannelInfo)
                    {
                        (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).CoolEndInfoList.Add(ucCloneDeviceEndInfo.DataContext as EndInfoBase);
                    }
                }

                panel.Children.Remove(element);

                // Recursion ends when no device child is left in the panel.
                DeleteElement(panel, true);
            }

            // The panel is collapsed in every case, also when it held no device, so callers can
            // use this to hide an area.
            panel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 重新排序设备panel
        /// </summary>
        public void ResortUUTList()
        {
            // Rebuilds UUTList ordered by DUTInfo.SequenceNumber; every entry must be a
            // DUTEndInfo, since the key selector dereferences the cast. ToList takes the sorted
            // snapshot before the property is replaced by a new empty collection, and the items
            // are then added back one by one. OrderBy keeps the current order among equal numbers.
            // Example: sequence numbers [3,1,2] come back as [1,2,3].
            var sortedUUTList = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTList.OrderBy(t => (t as DUTEndInfo).DUTInfo.SequenceNumber).ToList();
            (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTList = new System.Collections.ObjectModel.ObservableCollection<EndInfoBase>();
            sortedUUTList.ForEach(t => (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTList.Add(t));
        }

        private void btnAutoConfigBoard_Click(object sender, RoutedEventArgs e)
        {
            // SelectedTestIndex 0 runs the channel auto-configuration and 1 the webcam one; any
            // other value does nothing.
            int index = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).SelectedTestIndex;

            if (index == 0)
                AutoConfigChannel();
            else if (index == 1)
                AutoConfigWebcam();
        }

        /// <summary>
        /// Fills the selected channels from the device lists without user drops, after stopping
        /// smart connection and blanking readings. The standard, UUT and cool lists are processed
        /// in that order, each skipped when empty. Each list walks the selected channels from the
        /// first, trying end infos in turn until one fits and moving on when a channel is done or
        /// nothing fits. Placed end infos are removed from the very view-model list being walked,
        /// which, together with reaching the last channel, ends each walk.
        /// </summary>
        private void AutoConfigChannel()
        {
            if (this.IsSmartConnectionMode)
                StopSmartConnectionMode();

            this.ClearChannelMeasureValue();

            // endList holds references to the view-model collections themselves, so removals made
            // here or by ImitateEndInfoToConatainerWithoutSubChannel shrink the lists being
            // walked.
            List<System.Collections.ObjectModel.ObservableCollection<EndInfoBase>> endList = new List<System.Collections.ObjectModel.ObservableCollection<EndInfoBase>>();

            //存放选中的通道列表
            System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfoBinding> selectedChannels = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).SelectedChannels; ;
            //备能被调用的放单列表
            System.Collections.ObjectModel.ObservableCollection<EndInfoBase> standardList = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).StandardEndInfoList;
            if (standardList.Count > 0)
                endList.Add(standardList);
            //备能被调用的设备列表
            System.Collections.ObjectModel.ObservableCollection<EndInfoBase> uutList = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTList;
            if (uutList.Count > 0)
                endList.Add(uutList);
            //备能被调用的设备列表
            System.Collections.ObjectModel.ObservableCollection<EndInfoBase> coolList = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).CoolEndInfoList;
            if (coolList.Count > 0)
                endList.Add(coolList);

            // Nothing is placed without selected channels or when all three lists are empty.
            if (selectedChannels != null && selectedChannels.Count > 0 && endList.Count > 0)
            {
                foreach (System.Collections.ObjectModel.ObservableCollection<EndInfoBase> eList in endList)
                {
                    //是否已经到达最后一个选中的通道
                    bool isLastChannel = false;
                    //当前通道是否处理完成，完成后转到下一个通道
                    bool isProcess = true;
                    // jcChannelIndex is the channel being filled and jcEndInfoIndex the end info
                    // being tried on it; isProcess true means the channel is finished and the walk
                    // moves to the next one.
                    int jcChannelIndex = 0;
                    //插入的时候判断，质控和冷结不占用标准通道所以直接设置从最后一个通道开始插入
                    if (eList[0] is CoolEndInfo)
                    {
                        // Starting on the last channel also makes isLastChannel true on the first
                        // pass, so a cool list gets a single pass, on that channel only.
                        jcChannelIndex = selectedChannels.Count - 1;
                        isProcess = false;
                    }

                    //质控设备索引，主动跳步时保存到该索引
                    int jcEndInfoIndex = 0;

                    // Example: two plain channels that accept everything, standards [S1] and UUTs
                    // [U1,U2], all four-wire. S1 fills channel 0 and empties the standard list,
                    // ending that walk. The UUT walk starts again at channel 0, finds it occupied,
                    // moves to channel 1 because isProcess is still true, places U1 and stops
                    // since channel 1 is the last; U2 stays in its list.
                    do
                    {
                        EndInfoBase jcEndInfo = eList[jcEndInfoIndex];

                        // The pass on the last channel is the final one for this list, whether or
                        // not anything is placed on it.
                        if (jcChannelIndex == selectedChannels.Count - 1)
                        {
                            isLastChannel = true;
                        }

                        Cal2.DomainModel.Temperatures.RTDWireType jcEndInfoType = jcEndInfo.WireType;

                        // The channel's container comes from the list's generated item container;
                        // when there is none, nothing is placed in this pass.
                        var channelConatiner = lstBoxSelectedChannels.ItemContainerGenerator.ContainerFromItem(selectedChannels[jcChannelIndex]) as ListBoxItem;
                        UcMultiFunctionChannelContainer uCMultiFunctionChannelContainer = this.FindChildElement(channelConatiner,
                                new List<System.Type>() { typeof(UcMultiFunctionChannelContainer) }) as UcMultiFunctionChannelContainer;

                        // Channels with both sub-channels can hold two two-wire devices in their
                        // halves or one whole-channel device; the else branch handles plain
                        // channels through ImitateEndInfoToConatainerWithoutSubChannel.
                        if (selectedChannels[jcChannelIndex].SubChannelInfoA != null && selectedChannels[jcChannelIndex].SubChannelInfoB != null)
                        {
                            if (uCMultiFunctionChannelContainer != null)
                            {
                                // The first device found anywhere in the container decides whether
                                // the channel can still take more: none, or a device reporting two
                                // wires, leaves room, while a device with any other wire count
                                // marks the channel as done.
                                UcDeviceChannelInfo findedDevice = this.FindChildElement(uCMultiFunctionChannelContainer,
                                    new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                int wire = 0;
                                if (findedDevice is UcUUTChannelInfo)
                                    wire = (findedDevice as UcUUTChannelInfo).Wires;
                                else if (findedDevice is UcCoolChannelInfo)
                                    wire = (findedDevice as UcCoolChannelInfo).Wires;
                                else if (findedDevice is UcStandardChannelInfo)
                                    wire = (findedDevice as UcStandardChannelInfo).Wires;

                                if (findedDevice == null || (findedDevice != null && wire == 2))
                                {
                                    // isProcess is reset so the channel counts as finished only
                                    // when something is actually placed below.
                                    isProcess = false;
                                    if (this.JudgeCanMeasure(uCMultiFunctionChannelContainer, jcEndInfo))
                                    {
                                        //两线制
                                        if (jcEndInfoType == RTDWireType.Wire2)
                                        {
                                            //如果被插入的两线制通道终端(AB插入孔)达到两个时结束此次制动配置循环
                                            for (int i = 0; i < selectedChannels[jcChannelIndex].SubChannelInfoList.Count; i++)
                                            {
                                                // The loop runs once per sub-channel, so up to that
                                                // many two-wire devices can be placed on this
                                                // channel in one pass. The first try uses
                                                // eList[jcEndInfoIndex]; after a placement the list
                                                // has shrunk and the next try takes eList[0].
                                                // Example with two sub-channels, both halves free
                                                // and [B,C,D] all two-wire: B goes left, C goes
                                                // right, and D is left for the next channel.
                                                if (eList.Count == 0)
                                                {
                                                    break;
                                                }
                                                if (isProcess)
                                                {
                                                    jcEndInfo = eList[0];
                                                    isProcess = false;
                                                }
                                                else
                                                {
                                                    //被插入的两线制设备达到最大终端容纳设备数量时退出
                                                    if (jcEndInfoIndex + i > eList.Count - 1)
                                                    {
                                                        break;
                                                    }
                                                    // Without a placement the next candidate is
                                                    // jcEndInfoIndex + i, and the loop stops once that
                                                    // index runs past the end of the list.
                                                    jcEndInfo = eList[jcEndInfoIndex + i];
                                                }
                                                jcEndInfoType = jcEndInfo.WireType;

                                                // A candidate that is not two-wire or that the
                                                // channel cannot measure ends the half filling for
                                                // this pass instead of being skipped over.
                                                if (jcEndInfoType == RTDWireType.Wire3 || jcEndInfoType == RTDWireType.Wire4 || jcEndInfoType == RTDWireType.Wire2To4
                                                    || !this.JudgeCanMeasure(uCMultiFunctionChannelContainer, jcEndInfo))
                                                {
                                                    break;
                                                }

                                                UcDeviceChannelInfo ucTemperatureEndInfo = null;
                                                if (jcEndInfo is CoolEndInfo)
                                                {
                                                    ucTemperatureEndInfo = new UcCoolChannelInfo();
                                                }
                                                else if (jcEndInfo is StandardEndInfo)
                                                {
                                                    ucTemperatureEndInfo = new UcStandardChannelInfo();
                                                }
                                                else if (jcEndInfo is DUTEndInfo)
                                                {
                                                    ucTemperatureEndInfo = new UcUUTChannelInfo();
                                                }

                                                //绑定数据
                                                ucTemperatureEndInfo.DataContext = jcEndInfo;
                                                ucTemperatureEndInfo.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(UcDeviceChannelInfo_MouseDown);
                                                //判断通道放左边还是右边
                                                Grid findGridA = uCMultiFunctionChannelContainer.gridTwoWireLeft;
                                                UcDeviceChannelInfo findedDeviceA = this.FindChildElement(findGridA,
                                                    new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                                Grid findGridB = uCMultiFunctionChannelContainer.gridTwoWireRight;
                                                UcDeviceChannelInfo findedDeviceB = this.FindChildElement(findGridB,
                                                    new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                                // A device in the container while both halves are
                                                // empty sits in another area, so no half is filled.
                                                if (findedDevice != null && findedDeviceA == null && findedDeviceB == null)
                                                {
                                                    //r如果是半桥，并且都没有空闲的线圈，则跳过
                                                }
                                                else if (findedDeviceA == null)  //判断通道接线孔是否为空设
                                                {
                                                    uCMultiFunctionChannelContainer.gridTwoWireLeft.Visibility = Visibility.Visible;
                                                    uCMultiFunctionChannelContainer.gridTwoWireLeft.Children.Add(ucTemperatureEndInfo);
                                                    (uCMultiFunctionChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = ucTemperatureEndInfo.DataContext as EndInfoBase;

                                                    //处理。绑定质控列表
                                                    eList.Remove(jcEndInfo);
                                                    // eList is the view-model list, so the device
                                                    // disappears from its list as soon as it is placed;
                                                    // isProcess then marks progress for the next try.
                                                    isProcess = true;
                                                }
                                                else if (findedDeviceB == null)
                                                {
                                                    uCMultiFunctionChannelContainer.gridTwoWireRight.Visibility = Visibility.Visible;
                                                    uCMultiFunctionChannelContainer.gridTwoWireRight.Children.Add(ucTemperatureEndInfo);
                                                    (uCMultiFunctionChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = ucTemperatureEndInfo.DataContext as EndInfoBase;

                                                    //处理。绑定质控列表
                                                    eList.Remove(jcEndInfo);
                                                    isProcess = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Whole-channel devices are placed only when the
                                            // container holds no device at all; Wire3 goes to
                                            // gridThreeWire and any other wire type to
                                            // gridFourWire, with a channel-level association.
                                            UcDeviceChannelInfo ucTemperatureEndInfo = null;
                                            if (jcEndInfo is CoolEndInfo)
                                            {
                                                ucTemperatureEndInfo = new UcCoolChannelInfo();
                                            }
                                            else if (jcEndInfo is StandardEndInfo)
                                            {
                                                ucTemperatureEndInfo = new UcStandardChannelInfo();
                                            }
                                            else if (jcEndInfo is DUTEndInfo)
                                            {
                                                ucTemperatureEndInfo = new UcUUTChannelInfo();
                                            }

                                            //绑定数据
                                            ucTemperatureEndInfo.DataContext = jcEndInfo;
                                            ucTemperatureEndInfo.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(UcDeviceChannelInfo_MouseDown);

                                            if (jcEndInfoType == RTDWireType.Wire3)
                                            {
                                                if (findedDevice == null) //判断通道接线孔是否为空设
                                                {
                                                    uCMultiFunctionChannelContainer.gridThreeWire.Visibility = Visibility.Visible;
                                                    uCMultiFunctionChannelContainer.gridThreeWire.Children.Add(ucTemperatureEndInfo);
                                                    (uCMultiFunctionChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = ucTemperatureEndInfo.DataContext as EndInfoBase;

                                                    //处理。绑定质控列表
                                                    eList.Remove(jcEndInfo);
                                                    isProcess = true;
                                                }
                                            }
                                            else
                                            {
                                                if (findedDevice == null) //判断通道接线孔是否为空设
                                                {
                                                    uCMultiFunctionChannelContainer.gridFourWire.Visibility = Visibility.Visible;
                                                    uCMultiFunctionChannelContainer.gridFourWire.Children.Add(ucTemperatureEndInfo);
                                                    (uCMultiFunctionChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = ucTemperatureEndInfo.DataContext as EndInfoBase;

                                                    //处理。绑定质控列表
                                                    eList.Remove(jcEndInfo);
                                                    isProcess = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    //如果被插入的容器不能插入则跳方
                                    isProcess = true;
                                }
                            }
                        }
                        else
                        {
                            //只有一个接线端子的设备在支持两线制设备的通道上只能插入一个设备
                            int tempCount = eList.Count;
                            // eList is the same collection that
                            // ImitateEndInfoToConatainerWithoutSubChannel removes from, so a count
                            // one lower means the device was placed. This branch only ever sets
                            // isProcess to true; otherwise the value from the previous pass is
                            // kept.
                            ImitateEndInfoToConatainerWithoutSubChannel(selectedChannels[jcChannelIndex], uCMultiFunctionChannelContainer, jcEndInfo);
                            if (eList.Count == tempCount - 1)
                                isProcess = true;
                        }

                        // A finished channel resets the candidate index to 0; otherwise the next
                        // candidate is tried on the same channel, and after the last candidate the
                        // walk moves on with index 0.
                        if (isProcess)
                        {
                            jcChannelIndex++;
                            jcEndInfoIndex = 0;
                        }
                        else
                        {
                            // Example: three candidates, none of which fits a channel with
                            // sub-channels, are tried as indexes 0, 1 and 2 in three passes; the
                            // walk then goes to the next channel with index 0.
                            if (jcEndInfoIndex < (eList.Count - 1))
                                jcEndInfoIndex++;
                            else
                            {
                                jcEndInfoIndex = 0;
                                jcChannelIndex++;
                            }
                        }
                        // A 10 ms pause between passes on the calling thread.
                        System.Threading.Thread.Sleep(10);

                    } while (!isLastChannel && (eList.Count > 0));
                }
            }
        }

        private void btnReConfigBoard_Click(object sender, RoutedEventArgs e)
        {
            int index = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).SelectedTestIndex;

            if (index == 0)
                ReConfigChannel();
            else if (index == 1)
                ReConfigWebcam();
        }

        /// <summary>
        /// Undoes all channel wiring after stopping smart connection and blanking readings. Every
        /// selected channel's five areas are emptied with their devices returned to the lists, and
        /// each channel goes back into the AvaiableChannels of the board with matching type and
        /// number, ordered by channel number, whether or not it is shared. SelectedChannels is
        /// cleared only after the loop, so the foreach never sees it change, and UUTList is
        /// re-sorted once at the end.
        /// </summary>
        private void ReConfigChannel()
        {
            if (this.IsSmartConnectionMode)
                StopSmartConnectionMode();

            this.ClearChannelMeasureValue();

            //存放选中的通道列表
            System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfoBinding> selectedChannels = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).SelectedChannels;

            //存放的通道列表面板
            System.Collections.ObjectModel.ObservableCollection<DataAcquisitionBoardInfoBinding> listGroupes = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).BoardInfoList;

            if (selectedChannels != null && selectedChannels.Count > 0)
            {
                foreach (DataAcquisitionChannelInfoBinding selectedChannel in selectedChannels)
                {
                    ListBoxItem channelConatiner = lstBoxSelectedChannels.ItemContainerGenerator.ContainerFromItem(selectedChannel) as ListBoxItem;

                    UcMultiFunctionChannelContainer uCMultiFunctionChannelContainer = this.FindChildElement(channelConatiner,
                                new List<System.Type>() { typeof(UcMultiFunctionChannelContainer) }) as UcMultiFunctionChannelContainer;

                    // A channel without a generated container skips the clearing but is still
                    // returned to its board list below.
                    if (uCMultiFunctionChannelContainer != null)
                    {
                        //清除测量线路，原先存储在该线路中的设备重新归位到设备列右侧中
                        this.DeleteElement(uCMultiFunctionChannelContainer.gridThreeWire, true);
                        this.DeleteElement(uCMultiFunctionChannelContainer.gridFourWire, true);
                        this.DeleteElement(uCMultiFunctionChannelContainer.gridTwoWireRight, true);
                        this.DeleteElement(uCMultiFunctionChannelContainer.gridTwoWireLeft, true);
                        this.DeleteElement(uCMultiFunctionChannelContainer.gridTwoWireCenter, true);
                        (uCMultiFunctionChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = null;
                        if ((uCMultiFunctionChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA != null)
                            (uCMultiFunctionChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = null;
                        if ((uCMultiFunctionChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB != null)
                            (uCMultiFunctionChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = null;

                        // A 50 ms pause after each cleared channel.
                        System.Threading.Thread.Sleep(50);
                    }

                    //寻找要放到的调换箱能用通道的调换箱数据集合
                    foreach (DataAcquisitionBoardInfoBinding groupInfo in listGroupes)
                    {
                        //首先寻找该通道对应的调换箱
                        if (groupInfo.BoardInfo.BoardType == selectedChannel.ChannelInfo.BoardInfo.BoardType
                            && groupInfo.BoardInfo.BoardNumber == selectedChannel.ChannelInfo.BoardInfo.BoardNumber)
                        {
                            bool isInsert = false;
                            for (int i = 0; i < groupInfo.AvaiableChannels.Count; i++)
                            {
                                // The board number is compared again although the board was
                                // matched above; the channel goes before the first higher channel
                                // number, or at the end.
                                if (selectedChannel.ChannelInfo.BoardInfo.BoardNumber == groupInfo.AvaiableChannels[i].ChannelInfo.BoardInfo.BoardNumber
                                    && selectedChannel.ChannelInfo.ChannelNumber < groupInfo.AvaiableChannels[i].ChannelInfo.ChannelNumber)
                                {
                                    groupInfo.AvaiableChannels.Insert(i, selectedChannel);
                                    isInsert = true;
                                    break;
                                }
                            }
                            if (!isInsert)
                                groupInfo.AvaiableChannels.Add(selectedChannel);
                        }
                    }
                }
                // Clearing the whole collection after the loop drops every selected channel at
                // once, so SelectedChannels is empty on return.
                selectedChannels.Clear();
                ResortUUTList();
            }
        }

        /// <summary>
        /// Saves through the view model and closes only when Save reports success; Close stops
        /// smart connection and sets DialogResult to true, and ClickedVerifyButton is raised
        /// afterwards. On a failed save the window stays open.
        /// </summary>
        private void btnVerifyChannel_Click(object sender, RoutedEventArgs e)
        {
            TemperatureMulitFunctionChannelSettingViewModel viewModel = this.DataContext as TemperatureMulitFunctionChannelSettingViewModel;

            if (viewModel.Save())
            {
                Close(true);
                viewModel.ClickedVerifyButton = true;
            }
        }

        /// <summary>
        /// 清除删除第二个Listbox的测量值
        /// </summary>
        private void ClearChannelMeasureValue()
        {
            //存放选中的通道列表
            System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfoBinding> selectedChannels = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).SelectedChannels;

            // Blanks the three reading texts and collapses gridMeasureValue in every selected
            // channel that has a generated container; the smart-connection thread makes them
            // visible again when it writes values.
            if (selectedChannels != null && selectedChannels.Count > 0)
            {
                foreach (DataAcquisitionChannelInfoBinding selectedChannel in selectedChannels)
                {
                    ListBoxItem channelConatiner = lstBoxSelectedChannels.ItemContainerGenerator.ContainerFromItem(selectedChannel) as ListBoxItem;

                    UcMultiFunctionChannelContainer uCMultiFunctionChannelContainer = this.FindChildElement(channelConatiner,
                                new List<System.Type>() { typeof(UcMultiFunctionChannelContainer) }) as UcMultiFunctionChannelContainer;

                    if (uCMultiFunctionChannelContainer != null)
                    {
                        TextBlock txtSubChannelAValue = uCMultiFunctionChannelContainer.txtSubChannelAValue;
                        uCMultiFunctionChannelContainer.txtSubChannelBValue.Text = uCMultiFunctionChannelContainer.txtChannelValue.Text = txtSubChannelAValue.Text = "";
                        uCMultiFunctionChannelContainer.gridMeasureValue.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// 根据已经有的板卡工作信息配置UCBoardGroup
        /// </summary>
        public void RecoverChannelConfig()
        {
            // Rebuilds SelectedChannels from the saved channel profile, then restores the devices
            // through RecoverEndInfo. The profile is the calibration task's one for this solution
            // and multiplex device when a task exists, otherwise the solution's default. Each
            // profiled channel is taken out of the AvaiableChannels of the board with the same
            // type and number; only AvaiableChannels is searched, so a profiled channel found only
            // in OccupiedChannels is not restored.
            TemperatureMulitFunctionChannelSettingViewModel viewModel = this.DataContext as TemperatureMulitFunctionChannelSettingViewModel;
            Cal2.DomainModel.TestConfiguration.TemperatureSolutionChannelProfile solutionChannelProfile = null;
            if (viewModel.CalibrationTask != null)
            {
                solutionChannelProfile = viewModel.CalibrationTask.GetChannelProfile(viewModel.SubscribedTestSolution.SolutionID, viewModel.MultiplexChannelDevice.CommInstance.DeviceID);
            }
            else
            {
                solutionChannelProfile = viewModel.SubscribedTestSolution.DefaultChannelProfile;
            }

            if (solutionChannelProfile != null)
            {
                //当前在的仪器解决方案对应的多路转换器模块面板中有
                if (solutionChannelProfile.AllChannels != null && solutionChannelProfile.AllChannels.Count > 0
                    && viewModel.BoardInfoList != null && viewModel.BoardInfoList.Count > 0)
                {
                    // SelectedChannels is replaced by a new collection only when the profile lists
                    // channels and boards exist; it is then filled in profile order.
                    viewModel.SelectedChannels = new System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfoBinding>();

                    foreach (Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelProfile channelProfile in solutionChannelProfile.AllChannels)
                    {
                        foreach (DataAcquisitionBoardInfoBinding dataContainerBoardInfo in viewModel.BoardInfoList)
                        {
                            if (dataContainerBoardInfo.AvaiableChannels != null && dataContainerBoardInfo.AvaiableChannels.Count > 0)
                            {
                                if (dataContainerBoardInfo.BoardInfo.BoardType == channelProfile.BoardType
                                    && dataContainerBoardInfo.BoardInfo.BoardNumber == channelProfile.BoardNumber)
                                {
                                    //看通道列表是否有该通道
                                    DataAcquisitionChannelInfoBinding dataContainerChannelInfo = dataContainerBoardInfo.AvaiableChannels.Where(t => t.ChannelInfo.ChannelNumber == channelProfile.ChannelNumber).FirstOrDefault();
                                    if (dataContainerChannelInfo != null)
                                    {
                                        dataContainerBoardInfo.AvaiableChannels.Remove(dataContainerChannelInfo);
                                        viewModel.SelectedChannels.Add(dataContainerChannelInfo);
                                        // Once the channel is found, the remaining boards are not
                                        // searched for this profile entry.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            RecoverEndInfo();
        }

        /// <summary>
        /// 重新设置界面上镀金探头，标准器和质控内容
        /// </summary>
        public void RecoverEndInfoConfig()
        {
            // Runs on the worker started by lstBoxSelectedChannels_Loaded: after 100 ms it runs
            // RecoverEndInfo on the UI thread through Dispatcher.Invoke, which blocks the worker
            // until the restore finishes.
            System.Threading.Thread.Sleep(100);
            base.Dispatcher.Invoke(new Action(() => { RecoverEndInfo(); }));
        }

        /// <summary>
        /// 内部方法需要dispath
        /// </summary>
        public void RecoverEndInfo()
        {
            // Puts devices back into the selected channels as recorded in the saved profile,
            // chosen the same way as in RecoverChannelConfig. For each profiled channel present in
            // SelectedChannels the end info is resolved, inline or through GetEndInfo, and placed
            // with ImitateEndInfoToContainerWithSubChannel or
            // ImitateEndInfoToConatainerWithoutSubChannel, so JudgeCanMeasure still applies.
            // Placed end infos leave their lists, so later lookups only see what is still
            // unplaced.
            TemperatureMulitFunctionChannelSettingViewModel viewModel = this.DataContext as TemperatureMulitFunctionChannelSettingViewModel;
            Cal2.DomainModel.TestConfiguration.TemperatureSolutionChannelProfile solutionChannelProfile = null;
            if (viewModel.CalibrationTask != null)
            {
                solutionChannelProfile = viewModel.CalibrationTask.GetChannelProfile(viewModel.SubscribedTestSolution.SolutionID, viewModel.MultiplexChannelDevice.CommInstance.DeviceID);
            }
            else
            {
                solutionChannelProfile = viewModel.SubscribedTestSolution.DefaultChannelProfile;
            }
            //根据当前工作信息显示设备列表(选中的通道列表存在)
            if (viewModel.SelectedChannels != null && viewModel.SelectedChannels.Count > 0
                && solutionChannelProfile != null && solutionChannelProfile.AllChannels != null && solutionChannelProfile.AllChannels.Count > 0)
            {
                foreach (Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelProfile channelProfile in solutionChannelProfile.AllChannels)
                {
                    // The whole body is skipped when UUTList is null, standards and cool ends
                    // included.
                    if (viewModel.UUTList != null)
                    {
                        //找到这个通道，要放置的通道
                        DataAcquisitionChannelInfoBinding fitlerChannelInfo = viewModel.SelectedChannels.Where(t =>
                        t.ChannelInfo.BoardInfo.BoardType == channelProfile.BoardType
                        && t.ChannelInfo.BoardInfo.BoardNumber == channelProfile.BoardNumber
                        && t.ChannelInfo.ChannelNumber == channelProfile.ChannelNumber).FirstOrDefault();

                        // Profiled channels that are not in SelectedChannels are skipped.
                        if (fitlerChannelInfo != null)
                        {
                            ListBoxItem channelConatiner = lstBoxSelectedChannels.ItemContainerGenerator.ContainerFromItem(fitlerChannelInfo) as ListBoxItem;

                            UcMultiFunctionChannelContainer uCMultiFunctionChannelContainer = this.FindChildElement(channelConatiner,
                                        new List<System.Type>() { typeof(UcMultiFunctionChannelContainer) }) as UcMultiFunctionChannelContainer;

                            //根据重新放置的 channelConatiner 根据通道列表的两线制通道特征放置设备
                            EndInfoBase endInfo = null;

                            if (fitlerChannelInfo.SubChannelInfoA != null && fitlerChannelInfo.SubChannelInfoB != null)
                            {
                                if (uCMultiFunctionChannelContainer != null && channelProfile.SubChannelProfile != null)
                                {
                                    bool isLeft = false;

                                    // A channel-level instrument on a channel with halves is a
                                    // whole-channel device; it is resolved here and handed over
                                    // with isLeft false, which only matters if its wire type turns
                                    // out to be Wire2.
                                    if (channelProfile.AssociateInstrument != null)
                                    {
                                        if (channelProfile.AssociateInstrument is Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelAssociatedDUT)
                                        {
                                            // DUTs are matched by UUTID first, then by
                                            // SequenceNumber against InstrumentIndex; references
                                            // and cool ends take the first entry of their lists.
                                            if (!string.IsNullOrEmpty(channelProfile.AssociateInstrument.InstrumentID))
                                                endInfo = viewModel.UUTList.Where(t => (t as DUTEndInfo).DUTInfo.UUTID == channelProfile.AssociateInstrument.InstrumentID).FirstOrDefault();
                                            if (endInfo == null)
                                                endInfo = viewModel.UUTList.Where(t => (t as DUTEndInfo).DUTInfo.SequenceNumber == channelProfile.AssociateInstrument.InstrumentIndex).FirstOrDefault();
                                        }
                                        else if (channelProfile.AssociateInstrument is Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelAssociatedReference)
                                        {
                                            if (viewModel.StandardEndInfoList != null && viewModel.StandardEndInfoList.Count > 0)
                                                endInfo = viewModel.StandardEndInfoList[0];
                                        }
                                        else if (channelProfile.AssociateInstrument is Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelAssociatedCoolEnd)
                                        {
                                            if (viewModel.CoolEndInfoList != null && viewModel.CoolEndInfoList.Count > 0)
                                                endInfo = viewModel.CoolEndInfoList[0];
                                        }

                                        this.ImitateEndInfoToContainerWithSubChannel(uCMultiFunctionChannelContainer, endInfo, isLeft);
                                    }
                                    else
                                    {
                                        // Sub-channel profile 0 maps to the left half (sub-channel
                                        // A) and any later entry to the right half (sub-channel
                                        // B).
                                        for (int i = 0; i < channelProfile.SubChannelProfile.Count; i++)
                                        {
                                            if (channelProfile.SubChannelProfile[i].AssociateInstrument != null)
                                            {
                                                if (i == 0)
                                                    isLeft = true;
                                                else
                                                    isLeft = false;
                                                endInfo = GetEndInfo(viewModel, channelProfile.SubChannelProfile[i].AssociateInstrument);

                                                // Only two-wire devices may go to the right half, so
                                                // other end infos are accepted from entry 0 only; a
                                                // null result means no unplaced match was left.
                                                if (endInfo == null || (endInfo.WireType != Cal2.DomainModel.Temperatures.RTDWireType.Wire2 && !isLeft))
                                                    continue;//如果设备是两线制设备则一定存储再左边,如果找不到说明已经被插入直接结束本次循环

                                                this.ImitateEndInfoToContainerWithSubChannel(uCMultiFunctionChannelContainer, endInfo, isLeft);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (channelProfile.AssociateInstrument != null)
                                {
                                    endInfo = GetEndInfo(viewModel, channelProfile.AssociateInstrument);
                                    if (endInfo != null)
                                    {
                                        this.ImitateEndInfoToConatainerWithoutSubChannel(fitlerChannelInfo, uCMultiFunctionChannelContainer, endInfo);
                                    }
                                }
                            }
                            // A 50 ms pause and a pass of the Windows Forms message pump between
                            // channels, inside the UI-thread Invoke, so queued window messages are
                            // processed while the restore runs.
                            System.Threading.Thread.Sleep(50);
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 两线制校准调换箱
        /// </summary>
        /// <param name="destChannelContainer"></param>
        /// <param name="endInfo"></param>
        /// <param name="isLeft"></param>
        public void ImitateEndInfoToContainerWithSubChannel(UcMultiFunctionChannelContainer destChannelContainer, EndInfoBase endInfo, bool isLeft)
        {
            // Places an end info on a channel with sub-channels without a drag; it needs a
            // container, an end info and JudgeCanMeasure's approval. A two-wire device goes left
            // or right by isLeft and is recorded on sub-channel A or B. It is refused only when
            // the channel already has a whole-channel association, and the chosen half is filled
            // as it is. The end info is finally removed from all three view-model lists, Remove
            // doing nothing where it is absent.
            if (destChannelContainer != null && endInfo != null)
            {
                //判断设备是否适合测量，不适合就不允许drop到测量通道
                if (this.JudgeCanMeasure(destChannelContainer, endInfo))
                {
                    UcDeviceChannelInfo ucTemperatureEndInfo = null;
                    if (endInfo is CoolEndInfo)
                    {
                        ucTemperatureEndInfo = new UcCoolChannelInfo();
                    }
                    else if (endInfo is StandardEndInfo)
                    {
                        ucTemperatureEndInfo = new UcStandardChannelInfo();
                    }
                    else if (endInfo is DUTEndInfo)
                    {
                        ucTemperatureEndInfo = new UcUUTChannelInfo();
                    }

                    if (endInfo.WireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire2)
                    {
                        //判断目队通道是否有两个设备，两个设备都放了则跳过这次放置
                        EndInfoBase tepInfo = (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding)?.AssociatedEndInfo;
                        if (tepInfo != null)
                            return;

                        //绑定数据
                        ucTemperatureEndInfo.DataContext = endInfo;
                        ucTemperatureEndInfo.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(UcDeviceChannelInfo_MouseDown);

                        // Example: restoring a two-wire standard with isLeft true puts its control
                        // in gridTwoWireLeft and sets SubChannelInfoA.AssociatedEndInfo to it.
                        if (isLeft)
                        {
                            //左边通道
                            destChannelContainer.gridTwoWireLeft.Visibility = Visibility.Visible;
                            destChannelContainer.gridTwoWireLeft.Children.Add(ucTemperatureEndInfo);
                            (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoA.AssociatedEndInfo = ucTemperatureEndInfo.DataContext as EndInfoBase;
                        }
                        else
                        {
                            //右边通道
                            destChannelContainer.gridTwoWireRight.Visibility = Visibility.Visible;
                            destChannelContainer.gridTwoWireRight.Children.Add(ucTemperatureEndInfo);
                            (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).SubChannelInfoB.AssociatedEndInfo = ucTemperatureEndInfo.DataContext as EndInfoBase;
                        }
                    }
                    else
                    {
                        ucTemperatureEndInfo.DataContext = endInfo;
                        ucTemperatureEndInfo.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(UcDeviceChannelInfo_MouseDown);

                        // Wire3 goes to gridThreeWire and every other non-two-wire type to
                        // gridFourWire, both recorded at channel level.
                        if (endInfo.WireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire3)
                        {
                            //放置到三线制区域
                            destChannelContainer.gridThreeWire.Visibility = Visibility.Visible;
                            destChannelContainer.gridThreeWire.Children.Add(ucTemperatureEndInfo);
                            (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = ucTemperatureEndInfo.DataContext as EndInfoBase;
                        }
                        else
                        {//放置到四线制区域     
                            destChannelContainer.gridFourWire.Visibility = Visibility.Visible;
                            destChannelContainer.gridFourWire.Children.Add(ucTemperatureEndInfo);
                            (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = ucTemperatureEndInfo.DataContext as EndInfoBase;
                        }
                    }

                    (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTList.Remove(endInfo);
                    (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).StandardEndInfoList.Remove(endInfo);
                    (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).CoolEndInfoList.Remove(endInfo);
                }
            }
        }

        /// <summary>
        /// 单线制校准调换箱
        /// </summary>
        /// <param name="channelInfoBinding"></param>
        /// <param name="destChannelContainer"></param>
        /// <param name="endInfo"></param>
        public void ImitateEndInfoToConatainerWithoutSubChannel(DataAcquisitionChannelInfoBinding channelInfoBinding, UcMultiFunctionChannelContainer destChannelContainer, EndInfoBase endInfo)
        {
            // Places an end info on a plain channel only when the container holds no device
            // anywhere in it. A null end info makes JudgeCanMeasure fail internally and return
            // false, so nothing is placed. AutoConfigChannel detects success by the shrinking
            // list, because the end info is removed from all three view-model lists here.
            if (destChannelContainer != null && destChannelContainer.DataContext is DataAcquisitionChannelInfoBinding)
            {

                //判断设备是否适合测量，不适合就不允许drop到测量通道
                if (this.JudgeCanMeasure(destChannelContainer, endInfo))
                {
                    //目的通道为空时才放置设备
                    UcMultiFunctionChannelContainer ucMultiFunctionChannelContainer = destChannelContainer;
                    UcDeviceChannelInfo findedDevice = this.FindChildElement(ucMultiFunctionChannelContainer,
                        new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                    if (findedDevice == null)
                    {
                        UcDeviceChannelInfo ucTemperatureEndInfo = null;
                        if (endInfo is CoolEndInfo)
                        {
                            ucTemperatureEndInfo = new UcCoolChannelInfo();
                        }
                        else if (endInfo is StandardEndInfo)
                        {
                            ucTemperatureEndInfo = new UcStandardChannelInfo();
                        }
                        else if (endInfo is DUTEndInfo)
                        {
                            ucTemperatureEndInfo = new UcUUTChannelInfo();
                        }

                        //绑定数据
                        ucTemperatureEndInfo.DataContext = endInfo;
                        ucTemperatureEndInfo.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(UcDeviceChannelInfo_MouseDown);

                        // Wire2 goes to gridTwoWireCenter, Wire3 to gridThreeWire and other types
                        // to gridFourWire; the channel-level association is set in each case.
                        if (endInfo.WireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire2)
                        {
                            destChannelContainer.gridTwoWireCenter.Visibility = Visibility.Visible;
                            destChannelContainer.gridTwoWireCenter.Children.Add(ucTemperatureEndInfo);
                        }
                        else if (endInfo.WireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire3)
                        {
                            destChannelContainer.gridThreeWire.Visibility = Visibility.Visible;
                            destChannelContainer.gridThreeWire.Children.Add(ucTemperatureEndInfo);
                        }
                        else
                        {
                            destChannelContainer.gridFourWire.Visibility = Visibility.Visible;
                            destChannelContainer.gridFourWire.Children.Add(ucTemperatureEndInfo);
                        }

                        //将尾端信息保存下来
                        (destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).AssociatedEndInfo = ucTemperatureEndInfo.DataContext as EndInfoBase;

                        (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTList.Remove(endInfo);
                        (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).StandardEndInfoList.Remove(endInfo);
                        (base.DataContext as TemperatureMulitFunctionChannelSettingViewModel).CoolEndInfoList.Remove(endInfo);
                    }
                }
            }
        }

        /// <summary>
        /// 根据反射反射到快照的链接线路
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="associateInstrument"></param>
        /// <returns></returns>
        public EndInfoBase GetEndInfo(TemperatureMulitFunctionChannelSettingViewModel viewModel, Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelAssociatedInsBase associateInstrument)
        {
            // Maps a saved instrument reference to an unplaced end info. For a DUT:
            // SetPointInfo.InnerID when SetPointID is set; otherwise, when InstrumentID is set,
            // ChannelParameters.ID together with UUTID, then UUTID alone; finally SequenceNumber
            // against InstrumentIndex when nothing matched yet. References and cool ends take the
            // first entry of their lists; other types give null. Example: two saved reference
            // channels resolve to the first and then the second standard, when the first was
            // placed.
            EndInfoBase destEndInfo = null;

            if (associateInstrument is Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelAssociatedDUT)
            {
                if (!string.IsNullOrEmpty((associateInstrument as Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelAssociatedDUT).SetPointID))
                    destEndInfo = viewModel.UUTList.Where(t =>
                                    (t as DUTEndInfo).SetPointInfo != null &&
                                    (t as DUTEndInfo).SetPointInfo.InnerID == (associateInstrument as Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelAssociatedDUT).SetPointID).FirstOrDefault();
                else if (!string.IsNullOrEmpty(associateInstrument.InstrumentID))
                {
                    if ((associateInstrument as Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelAssociatedDUT).ChannelParameters != null)
                    {
                        destEndInfo = viewModel.UUTList.Where(t =>
                            (t as DUTEndInfo).ChannelParameters != null && (t as DUTEndInfo).ChannelParameters.ID == (associateInstrument as Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelAssociatedDUT).ChannelParameters.ID
                            && (t as DUTEndInfo).DUTInfo.UUTID == associateInstrument.InstrumentID).FirstOrDefault();
                    }
                    if (destEndInfo == null)
                        destEndInfo = viewModel.UUTList.Where(t => (t as DUTEndInfo).DUTInfo.UUTID == associateInstrument.InstrumentID).FirstOrDefault();
                }
                // The sequence-number fallback also follows a SetPointID lookup that found
                // nothing.
                if (destEndInfo == null)
                    destEndInfo = viewModel.UUTList.Where(t => (t as DUTEndInfo).DUTInfo.SequenceNumber == associateInstrument.InstrumentIndex).FirstOrDefault();
            }
            else if (associateInstrument is Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelAssociatedReference)
            {
                if (viewModel.StandardEndInfoList != null && viewModel.StandardEndInfoList.Count > 0)
                    destEndInfo = viewModel.StandardEndInfoList[0];
            }
            else if (associateInstrument is Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelAssociatedCoolEnd)
            {
                if (viewModel.CoolEndInfoList != null && viewModel.CoolEndInfoList.Count > 0)
                    destEndInfo = viewModel.CoolEndInfoList[0];
            }

            return destEndInfo;
        }

        /// <summary>
        /// Closing the window stops an active smart connection, so the reading thread's finally
        /// block closes the device connection and releases the lock.
        /// </summary>
        private void wndTemperatureMulitFunctionChannelSettingView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.IsSmartConnectionMode)
                StopSmartConnectionMode();
        }

        private void btnStartSmartConnection_Click(object sender, RoutedEventArgs e)
        {
            this.StartSmartConnectionMode();
        }

        private void btnStopSmartConnection_Click(object sender, RoutedEventArgs e)
        {
            this.StopSmartConnectionMode();
        }

        /// <summary>
        /// 切换智能链接模式,开启
        /// </summary>
        private void StartSmartConnectionMode()
        {
            // Enters smart-connection mode. The working multiplex switch needs communication
            // capability, a sharing-device entry and a CommInstance implementing ISmartConnection,
            // otherwise the method returns silently. If IsLockingSharingDevice reports it locked
            // for this program, only an error is shown. Otherwise the device must answer IsExist
            // and be locked; then the channel configuration is downloaded, the connection opened
            // for the module index and the task name set, and the reading thread is started.
            if (this.IsSmartConnectionMode)
                return;

            var viewModel = this.DataContext as TemperatureMulitFunctionChannelSettingViewModel;

            DomainModel.TestConfiguration.ConfigurableDevice myWorkingMultiSwitch = viewModel.TaskProgramViewModel.GetMyWorkingMultiSwitch();
            var sharingDevice = SharingDeviceManager.Instance.FindSharingDevice(myWorkingMultiSwitch);
            if (!viewModel.TaskProgramViewModel.HasCommunicationCapability(myWorkingMultiSwitch) || sharingDevice == null)
                return;

            var multiplexSwitch = myWorkingMultiSwitch.CommInstance as Device.Interfaces.Temperatures.ISmartConnection;
            if (multiplexSwitch == null)
                return;

            var sharingDevices = new List<DomainModel.TestConfiguration.ConfigurableDevice>() { myWorkingMultiSwitch };
            if (SharingDeviceManager.Instance.IsLockingSharingDevice(sharingDevices, viewModel.TaskProgramViewModel))
            {
                ACalMessageBox.ShowError(myWorkingMultiSwitch.DeviceNameWithSequenceNumber, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SMART_CONNECTION_MULTICHANNELDEVICE_LOCKER_ERROR"));
            }
            else
            {
                bool deviceIsExisted = false;
                try
                {
                    // An exception from IsExist is logged and treated as an absent device, which
                    // leads to the communication error message.
                    deviceIsExisted = myWorkingMultiSwitch.CommInstance.IsExist();
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                if (deviceIsExisted)
                {
                    if (SharingDeviceManager.Instance.LockSharingDevice(sharingDevices, viewModel.TaskProgramViewModel))
                    {
                        // 0 unless every placed device sits on one board; see
                        // GetAssociatedInstrumentModuleIndex.
                        byte moduleIndex = GetAssociatedInstrumentModuleIndex();

                        var tauDevice = myWorkingMultiSwitch.CommInstance as Device.Interfaces.Temperatures.ISmartConnection;

                        var isSuccess = false;
                        try
                        {
                            // Return statements inside this try still run the finally below, so a
                            // failed download or open also releases the lock.
                            if (viewModel.DownloadChannelConfig() == false)
                            {
                                ACalMessageBox.ShowWarningAndErrorWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_ERROR"), LanguageHelper.Instance.GetString("LANG_COMMON_DOWNLOADFAIL"), 5);
                                return;
                            }

                            isSuccess = tauDevice.OpenSmartConnection(moduleIndex);
                            if (!isSuccess)
                            {
                                ACalMessageBox.ShowError(myWorkingMultiSwitch.DeviceNameWithSequenceNumber, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICE_COMMUNICATION_ERROR"));
                                return;
                            }
                            else
                            {
                                tauDevice.SetSmartConnectionMatchChannelTaskInfo(viewModel.TaskProgramViewModel.SmartConnectionTaskName);
                            }
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                            return;
                        }
                        finally
                        {
                            // isSuccess is set only from OpenSmartConnection, so the lock is
                            // released whenever the open did not succeed.
                            if (!isSuccess)
                            {
                                if (SharingDeviceManager.Instance.IsLockingSharingDevice(sharingDevices, viewModel.TaskProgramViewModel))
                                    if (!SharingDeviceManager.Instance.UnLockSharingDevice(sharingDevices, viewModel.TaskProgramViewModel))
                                    {
                                        Cal2Logger.Instance.Info(string.Format("unlock share device error:{0},{1}", myWorkingMultiSwitch.DeviceNameWithSequenceNumber, viewModel.TaskProgramViewModel.CalibrationTask.TaskName));
                                    }
                            }
                        }

                        // Reached only on success, since every failure path above returns.
                        viewModel.IsShowStartSmartConnection = false;
                        viewModel.IsShowStopSmartConnection = true;
                        this.ClearChannelMeasureValue();

                        // The view model is passed as the thread argument; IsSmartConnectionMode
                        // is raised by the thread itself when it starts, not here.
                        this.smartConnectionReadingThread = new Thread(this.ReadingSmartConnectionData);
                        this.smartConnectionReadingThread.IsBackground = true;
                        this.smartConnectionReadingThread.Start(viewModel);
                    }
                    else
                        ACalMessageBox.ShowError(myWorkingMultiSwitch.DeviceNameWithSequenceNumber, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SMART_CONNECTION_MULTICHANNELDEVICE_LOCKER_ERROR"));
                }
                else
                {
                    ACalMessageBox.ShowError(myWorkingMultiSwitch.DeviceNameWithSequenceNumber, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEVICE_COMMUNICATION_ERROR"));
                }
            }
        }

        /// <summary>
        /// Chooses the module index for OpenSmartConnection from the boards that carry devices. For
        /// channels with sub-channels, each sub-channel with an association counts its parent
        /// channel's board; for plain channels, the channel-level association counts. Exactly one
        /// distinct board gives that board number, and none or several give 0. Example: devices on
        /// boards 3 and 3 give 3, devices on boards 1 and 2 give 0. A whole-channel device on a
        /// channel with sub-channels does not count.
        /// </summary>
        private byte GetAssociatedInstrumentModuleIndex()
        {
            var viewModel = this.DataContext as TemperatureMulitFunctionChannelSettingViewModel;

            List<int> boardNumbers = new List<int>();
            if (viewModel.SelectedChannels != null && viewModel.SelectedChannels.Count > 0)
            {
                foreach (DataAcquisitionChannelInfoBinding channelInfo in viewModel.SelectedChannels)
                {
                    if (channelInfo.SubChannelInfoList != null && channelInfo.SubChannelInfoList.Count > 0)
                    {
                        foreach (DataAcquisitionSubChannelInfoBinding subChannel in channelInfo.SubChannelInfoList)
                        {
                            if (subChannel.AssociatedEndInfo != null && subChannel.ChannelInfo.ParentChannelInfo.BoardInfo.BoardNumber.HasValue)
                            {
                                if (!boardNumbers.Contains(subChannel.ChannelInfo.ParentChannelInfo.BoardInfo.BoardNumber.Value))
                                    boardNumbers.Add(subChannel.ChannelInfo.ParentChannelInfo.BoardInfo.BoardNumber.Value);
                            }
                        }
                    }
                    else
                    {
                        if (channelInfo.AssociatedEndInfo != null && channelInfo.ChannelInfo.BoardInfo.BoardNumber.HasValue)
                        {
                            if (!boardNumbers.Contains(channelInfo.ChannelInfo.BoardInfo.BoardNumber.Value))
                                boardNumbers.Add(channelInfo.ChannelInfo.BoardInfo.BoardNumber.Value);
                        }
                    }
                }
            }

            if (boardNumbers.Count != 1)
                return 0;

            return (byte)boardNumbers.FirstOrDefault();
        }

        /// <summary>
        /// 切换智能连接模式，关闭
        /// </summary>
        public void StopSmartConnectionMode()
        {
            // Leaves smart-connection mode by aborting the reading thread; that thread's finally
            // block lowers the flags, closes the connection, releases the lock and restores the
            // buttons. Abort is requested only while IsSmartConnectionMode is set and a thread
            // exists, after the same capability and interface checks as the start path. Any
            // exception here is swallowed.
            try
            {
                var viewModel = this.DataContext as TemperatureMulitFunctionChannelSettingViewModel;

                DomainModel.TestConfiguration.ConfigurableDevice myWorkingMultiSwitch = viewModel.TaskProgramViewModel.GetMyWorkingMultiSwitch();
                if (!viewModel.TaskProgramViewModel.HasCommunicationCapability(myWorkingMultiSwitch))
                    return;

                var multiplexSwitch = myWorkingMultiSwitch.CommInstance as Device.Interfaces.Temperatures.ISmartConnection;
                if (multiplexSwitch == null)
                    return;

                var tauDevice = myWorkingMultiSwitch.CommInstance as Device.Interfaces.Temperatures.ISmartConnection;
                if (tauDevice != null)
                {
                    if (this.IsSmartConnectionMode && this.smartConnectionReadingThread != null)
                    {
                        // Thread.Abort raises ThreadAbortException inside the reading thread,
                        // which lands in its dedicated catch; that thread's finally block still
                        // runs.
                        this.smartConnectionReadingThread.Abort();
                        this.smartConnectionReadingThread = null;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 读取当前智能链接数据
        /// </summary>
        private void ReadingSmartConnectionData(object obj)
        {
            // Body of the polling thread. It marks the mode active, waits 3 s, then every 500 ms
            // reads connecting-channel data from the device and writes each value into the
            // matching channel container on the UI thread. When IsLockingFailure is raised it
            // first runs a release-and-relock cycle. It leaves the loop only by abort, exception,
            // a failed reopen or a relock timeout, and the finally block then closes the
            // connection, unlocks and restores the buttons.
            this.IsSmartConnectionMode = true;
            this.IsLockingFailure = false;

            var viewModel = obj as TemperatureMulitFunctionChannelSettingViewModel;

            DomainModel.TestConfiguration.ConfigurableDevice myWorkingMultiSwitch = viewModel.TaskProgramViewModel.GetMyWorkingMultiSwitch();
            var sharingDevices = new List<DomainModel.TestConfiguration.ConfigurableDevice>() { myWorkingMultiSwitch };

            var multiplexSwitch = myWorkingMultiSwitch.CommInstance as Device.Interfaces.Temperatures.ISmartConnection;
            var tauDevice = myWorkingMultiSwitch.CommInstance as Device.Interfaces.Temperatures.ISmartConnection;
            byte moduleIndex = 0;
            // The module index is computed on the UI thread through a blocking Invoke and reused
            // when the connection is reopened after a relock.
            base.Dispatcher.Invoke(new Action(() => { moduleIndex = GetAssociatedInstrumentModuleIndex(); }));
            try
            {
                // 等待3秒，让界面和主进程得到刷新
                System.Threading.Thread.Sleep(3000);

                while (true)
                {
                    // 刷新多路转换链接通道的频率是500毫秒一次
                    System.Threading.Thread.Sleep(500);

                    // An empty or missing selection just waits for the next tick without touching
                    // the device.
                    var selectedChannelInfo = viewModel.SelectedChannels;
                    if (selectedChannelInfo == null || selectedChannelInfo.Count == 0)
                        continue;

                    // 通道被占用，重新尝试打开智能链接
                    if (this.IsLockingFailure)
                    {
                        // The busy label stays visible for the length of the relock cycle and is
                        // hidden once the lock is regained.
                        base.Dispatcher.Invoke(new Action(() =>
                        {
                            lblBusyState.Visibility = System.Windows.Visibility.Visible;
                        }));

                        // 开始前清零所选中的通道
                        foreach (DataAcquisitionChannelInfoBinding channelInfo in selectedChannelInfo)
                        {
                            var allChannelInfos = new List<DataAcquisitionChannelInfoBase>();
                            if (channelInfo.SubChannelInfoA != null)
                                allChannelInfos.Add(channelInfo.SubChannelInfoA.ChannelInfo);
                            if (channelInfo.SubChannelInfoB != null)
                                allChannelInfos.Add(channelInfo.SubChannelInfoB.ChannelInfo);
                            if (channelInfo.ChannelInfo != null)
                                allChannelInfos.Add(channelInfo.ChannelInfo);

                            // BeginInvoke queues each reset asynchronously; channelInfo is the
                            // per-iteration foreach variable, so each queued action sees its own
                            // channel. Every area that holds a device gets its reading text set to
                            // "---" until fresh data arrives.
                            base.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                //得到化pannel
                                var ucChannelContainer = lstBoxSelectedChannels.ItemContainerGenerator.ContainerFromItem(channelInfo) as ListBoxItem;
                                UcMultiFunctionChannelContainer uCMultiFunctionChannelContainer = this.FindChildElement(ucChannelContainer,
                                           new List<System.Type>() { typeof(UcMultiFunctionChannelContainer) }) as UcMultiFunctionChannelContainer;
                                if (uCMultiFunctionChannelContainer != null)
                                {
                                    if (channelInfo.SubChannelInfoA != null && channelInfo.SubChannelInfoB != null)
                                    {
                                        Grid gridTwoWireLeft = uCMultiFunctionChannelContainer.gridTwoWireLeft;
                                        UcDeviceChannelInfo findedDeviceLeft = this.FindChildElement(gridTwoWireLeft,
                                            new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;
                                        if (findedDeviceLeft != null)
                                        {
                                            uCMultiFunctionChannelContainer.txtSubChannelAValue.Visibility = Visibility.Visible;
                                            uCMultiFunctionChannelContainer.txtSubChannelAValue.Text = "---";
                                            uCMultiFunctionChannelContainer.gridMeasureValue.Visibility = System.Windows.Visibility.Visible;
                                        }

                                        Grid gridTwoWireRight = uCMultiFunctionChannelContainer.gridTwoWireRight;
                                        UcDeviceChannelInfo findedDeviceRight = this.FindChildElement(gridTwoWireRight,
                                            new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;
                                        if (findedDeviceRight != null)
                                        {
                                            uCMultiFunctionChannelContainer.txtSubChannelBValue.Visibility = Visibility.Visible;
                                            uCMultiFunctionChannelContainer.gridMeasureValue.Visibility = System.Windows.Visibility.Visible;
                                            uCMultiFunctionChannelContainer.txtSubChannelBValue.Text = "---";
                                        }

                                        Grid gridThreeWire = uCMultiFunctionChannelContainer.gridThreeWire;
                                        UcDeviceChannelInfo findedDeviceThree = this.FindChildElement(gridThreeWire,
                                            new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                        Grid gridFourWire = uCMultiFunctionChannelContainer.gridFourWire;
                                        UcDeviceChannelInfo findedDeviceFour = this.FindChildElement(gridFourWire,
                                            new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                        if (findedDeviceThree != null || findedDeviceFour != null)
                                        {
                                            uCMultiFunctionChannelContainer.txtChannelValue.Visibility = Visibility.Visible;
                                            uCMultiFunctionChannelContainer.gridMeasureValue.Visibility = System.Windows.Visibility.Visible;
                                            uCMultiFunctionChannelContainer.txtChannelValue.Text = "---";
                                        }
                                    }
                                    else
                                    {
                                        Grid gridTwoWireCenter = uCMultiFunctionChannelContainer.gridTwoWireCenter;
                                        UcDeviceChannelInfo findedDeviceCenter = this.FindChildElement(gridTwoWireCenter,
                                            new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                        Grid gridThreeWire = uCMultiFunctionChannelContainer.gridThreeWire;
                                        UcDeviceChannelInfo findedDeviceThree = this.FindChildElement(gridThreeWire,
                                            new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                        Grid gridFourWire = uCMultiFunctionChannelContainer.gridFourWire;
                                        UcDeviceChannelInfo findedDeviceFour = this.FindChildElement(gridFourWire,
                                            new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                        if (findedDeviceCenter != null || findedDeviceThree != null || findedDeviceFour != null)
                                        {
                                            uCMultiFunctionChannelContainer.txtChannelValue.Visibility = Visibility.Visible;
                                            uCMultiFunctionChannelContainer.txtChannelValue.Text = "---";
                                            uCMultiFunctionChannelContainer.gridMeasureValue.Visibility = System.Windows.Visibility.Visible;
                                        }
                                    }
                                }
                            }));
                        }

                        // 关闭智能链接
                        int i = 0;
                        try
                        {
                            // Closing is tried up to three times, stopping at the first success; a
                            // 1 s pause follows before the lock is released.
                            do
                            {
                                if (tauDevice.CloseSmartConnection())
                                    break;

                                i++;
                            }
                            while (i < 3);

                            System.Threading.Thread.Sleep(1000);
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                            base.Dispatcher.Invoke(new Action(() =>
                            {
                                Cal2.Wpf.ModuleBase.ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "ReadingSmartConnectionData method,exit smart connection in finally."));
                            }));
                        }

                        //标志清除
                        if (SharingDeviceManager.Instance.IsLockingSharingDevice(sharingDevices, viewModel.TaskProgramViewModel))
                            if (!SharingDeviceManager.Instance.UnLockSharingDevice(sharingDevices, viewModel.TaskProgramViewModel))
                            {
                                Cal2Logger.Instance.Info(string.Format("unlock share device error:{0},{1}", myWorkingMultiSwitch.DeviceNameWithSequenceNumber, viewModel.TaskProgramViewModel.CalibrationTask.TaskName));
                            }


                        // 当 IsLockingFailure 为 True 时，重复该过程IsLockingFailure 为 True时重复去占用共享通道
                        // 每 3 秒钟尝试一次，超过 5 分钟则退出
                        IsLockingFailure = false;
                        // IsLockingFailure is cleared before the wait, so a new failure message
                        // arriving later triggers another cycle on a later pass.
                        var currentTime = System.DateTime.Now;
                        while (true)
                        {
                            System.Threading.Thread.Sleep(3000);

                            // Lock attempts every 3 s for up to about 5 minutes, roughly 100
                            // attempts; success hides the busy label if it is shown.
                            if (SharingDeviceManager.Instance.LockSharingDevice(sharingDevices, viewModel.TaskProgramViewModel))
                            {
                                if (base.Dispatcher.Invoke(new Func<bool>(() => lblBusyState.Visibility == Visibility.Visible)))
                                {
                                    base.Dispatcher.Invoke(new Action(() =>
                                    {
                                        lblBusyState.Visibility = System.Windows.Visibility.Collapsed;
                                    }));
                                }
                                break;
                            }
                            if ((System.DateTime.Now - currentTime).TotalMinutes > 5)
                            {
                                break;
                            }
                        }
                        // A relock timeout leaves the outer loop, so the finally block ends
                        // smart-connection mode.
                        if ((System.DateTime.Now - currentTime).TotalMinutes > 5)
                        {
                            break;
                        }

                        // 再次启动智能链接
                        if (!tauDevice.OpenSmartConnection(moduleIndex))
                        {
                            // A failed reopen also ends the mode through the finally block.
                            break;
                        }
                    }

                    // Each returned reading carries a device channel name; a null or empty result
                    // waits for the next tick.
                    var coneectingChannelDatas = tauDevice.GetConnectingChannelData();

                    if (coneectingChannelDatas == null || coneectingChannelDatas.Count == 0)
                        continue;

                    foreach (var chData in coneectingChannelDatas)
                    {
                        if (string.IsNullOrEmpty(chData.TAUChannelName))
                            continue;

                        // Declared inside the per-reading loop, so each queued UI update below
                        // captures its own channel pair.
                        DataAcquisitionChannelInfoBinding dataContainerChannelInfo = null;
                        DataAcquisitionChannelInfoBase dataChannelInfo = null;

                        // The matching selected channel is found by comparing the device's name
                        // for sub-channel A, then B, then the channel itself; the first match wins
                        // and ends both loops, and readings with no match are skipped.
                        foreach (DataAcquisitionChannelInfoBinding channelInfo in selectedChannelInfo)
                        {
                            var allChannelInfos = new List<DataAcquisitionChannelInfoBase>();
                            if (channelInfo.SubChannelInfoA != null)
                                allChannelInfos.Add(channelInfo.SubChannelInfoA.ChannelInfo);
                            if (channelInfo.SubChannelInfoB != null)
                                allChannelInfos.Add(channelInfo.SubChannelInfoB.ChannelInfo);
                            if (channelInfo.ChannelInfo != null)
                                allChannelInfos.Add(channelInfo.ChannelInfo);

                            foreach (var info in allChannelInfos)
                            {
                                string tAUChannelName = tauDevice.GetChannelName(info);
                                if (tAUChannelName.Equals(chData.TAUChannelName))
                                {
                                    dataContainerChannelInfo = channelInfo;
                                    dataChannelInfo = info;
                                    break;
                                }
                            }
                            if (dataContainerChannelInfo != null)
                            {
                                break;
                            }
                        }

                        if (dataContainerChannelInfo == null || dataChannelInfo == null)
                            continue;

                        // Fire-and-forget update on the UI thread; the worker does not wait for it
                        // before the next reading.
                        base.Dispatcher.BeginInvoke(new Action(() =>
                        {

                            //得到化pannel
                            var ucChannelContainer = lstBoxSelectedChannels.ItemContainerGenerator.ContainerFromItem(dataContainerChannelInfo) as ListBoxItem;
                            UcMultiFunctionChannelContainer uCMultiFunctionChannelContainer = this.FindChildElement(ucChannelContainer,
                                       new List<System.Type>() { typeof(UcMultiFunctionChannelContainer) }) as UcMultiFunctionChannelContainer;
                            if (uCMultiFunctionChannelContainer != null)
                            {
                                if (dataContainerChannelInfo.SubChannelInfoA != null && dataContainerChannelInfo.SubChannelInfoB != null)
                                {
                                    Grid gridTwoWireLeft = uCMultiFunctionChannelContainer.gridTwoWireLeft;
                                    UcDeviceChannelInfo findedDeviceLeft = this.FindChildElement(gridTwoWireLeft,
                                        new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;
                                    if (findedDeviceLeft != null)
                                    {
                                        // A half's text is written only when that half holds a
                                        // device and the reading matched that half's sub-channel.
                                        if (dataContainerChannelInfo.SubChannelInfoA.ChannelInfo == dataChannelInfo)
                                        {
                                            uCMultiFunctionChannelContainer.txtSubChannelAValue.Visibility = Visibility.Visible;
                                            uCMultiFunctionChannelContainer.txtSubChannelAValue.Text = chData.GetChannelDataString();
                                            uCMultiFunctionChannelContainer.gridMeasureValue.Visibility = System.Windows.Visibility.Visible;
                                        }
                                    }

                                    Grid gridTwoWireRight = uCMultiFunctionChannelContainer.gridTwoWireRight;
                                    UcDeviceChannelInfo findedDeviceRight = this.FindChildElement(gridTwoWireRight,
                                        new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;
                                    if (findedDeviceRight != null)
                                    {
                                        if (dataContainerChannelInfo.SubChannelInfoB.ChannelInfo == dataChannelInfo)
                                        {
                                            uCMultiFunctionChannelContainer.txtSubChannelBValue.Visibility = Visibility.Visible;
                                            uCMultiFunctionChannelContainer.gridMeasureValue.Visibility = System.Windows.Visibility.Visible;
                                            uCMultiFunctionChannelContainer.txtSubChannelBValue.Text = chData.GetChannelDataString();
                                        }
                                    }

                                    Grid gridThreeWire = uCMultiFunctionChannelContainer.gridThreeWire;
                                    UcDeviceChannelInfo findedDeviceThree = this.FindChildElement(gridThreeWire,
                                        new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                    Grid gridFourWire = uCMultiFunctionChannelContainer.gridFourWire;
                                    UcDeviceChannelInfo findedDeviceFour = this.FindChildElement(gridFourWire,
                                        new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                    // The whole-channel text is written when a three- or four-wire
                                    // device is present, whichever of the channel's names matched
                                    // the reading.
                                    if (findedDeviceThree != null || findedDeviceFour != null)
                                    {
                                        uCMultiFunctionChannelContainer.txtChannelValue.Visibility = Visibility.Visible;
                                        uCMultiFunctionChannelContainer.gridMeasureValue.Visibility = System.Windows.Visibility.Visible;
                                        uCMultiFunctionChannelContainer.txtChannelValue.Text = chData.GetChannelDataString();
                                    }
                                }
                                else
                                {
                                    Grid gridTwoWireCenter = uCMultiFunctionChannelContainer.gridTwoWireCenter;
                                    UcDeviceChannelInfo findedDeviceCenter = this.FindChildElement(gridTwoWireCenter,
                                        new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                    Grid gridThreeWire = uCMultiFunctionChannelContainer.gridThreeWire;
                                    UcDeviceChannelInfo findedDeviceThree = this.FindChildElement(gridThreeWire,
                                        new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                    Grid gridFourWire = uCMultiFunctionChannelContainer.gridFourWire;
                                    UcDeviceChannelInfo findedDeviceFour = this.FindChildElement(gridFourWire,
                                        new List<System.Type>() { typeof(UcUUTChannelInfo), typeof(UcCoolChannelInfo), typeof(UcStandardChannelInfo), typeof(UcDeviceChannelInfo) }) as UcDeviceChannelInfo;

                                    // A plain channel has one reading text, shared by its centre,
                                    // three-wire and four-wire areas.
                                    if (findedDeviceCenter != null || findedDeviceThree != null || findedDeviceFour != null)
                                    {
                                        uCMultiFunctionChannelContainer.txtChannelValue.Visibility = Visibility.Visible;
                                        uCMultiFunctionChannelContainer.txtChannelValue.Text = chData.GetChannelDataString();
                                        uCMultiFunctionChannelContainer.gridMeasureValue.Visibility = System.Windows.Visibility.Visible;
                                    }
                                }
                            }
                        }));
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // The flags are lowered first so a later start is not refused, then the busy label
                // is hidden on the UI thread if it is showing.
                this.IsLockingFailure = false;
                this.IsSmartConnectionMode = false;
                if (base.Dispatcher.Invoke(new Func<bool>(() => lblBusyState.Visibility == Visibility.Visible)))
                {
                    base.Dispatcher.Invoke(new Action(() =>
                    {
                        lblBusyState.Visibility = System.Windows.Visibility.Collapsed;
                    }));
                }
                // 关闭智能链接
                int i = 0;
                try
                {
                    // The connection is closed with up to three attempts; an exception is logged
                    // and reported in a message box on the UI thread.
                    do
                    {
                        if (tauDevice.CloseSmartConnection())
                            break;

                        i++;
                    }
                    while (i < 3);
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    base.Dispatcher.Invoke(new Action(() =>
                    {
                        Cal2.Wpf.ModuleBase.ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "ReadingSmartConnectionData method,exit smart connection in finally."));
                    }));
                }

                //标志清除
                if (SharingDeviceManager.Instance.IsLockingSharingDevice(sharingDevices, viewModel.TaskProgramViewModel))
                    if (!SharingDeviceManager.Instance.UnLockSharingDevice(sharingDevices, viewModel.TaskProgramViewModel))
                    {
                        Cal2Logger.Instance.Info(string.Format("unlock share device error:{0},{1}", myWorkingMultiSwitch.DeviceNameWithSequenceNumber, viewModel.TaskProgramViewModel.CalibrationTask.TaskName));
                    }

                // Restoring the button states last makes the start button available again once
                // cleanup is done.
                if (viewModel != null)
                {
                    viewModel.IsShowStartSmartConnection = true;
                    viewModel.IsShowStopSmartConnection = false;
                }
            }
        }

        private void SetChannelData()
        {
        }

        /// <summary>
        /// Handles the locking-failure message on the UI thread. It ignores messages while
        /// smart-connection mode is off or when they come from this view's own test program. If any
        /// device in the message has this program's working multiplex switch as its WorkingDevice,
        /// IsLockingFailure is set and the reading thread runs its release-and-relock cycle on its
        /// next 500 ms pass.
        /// </summary>
        [Cal2.Core.MessageMediatorTarget("SHARING_DEVICE_LOCKING_FAILURE_MESSAGE")]
        public void OnSharingDeviceLockingFailure(SharingDeviceLockingFailureMessage msg)
        {
            base.Dispatcher.BeginInvoke(new Action(() =>
            {
                TemperatureMulitFunctionChannelSettingViewModel viewModel = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel);
                if (!IsSmartConnectionMode)
                    return;

                if (msg.TestProgram == viewModel.TaskProgramViewModel)
                    return;

                var myWorkingMultiSwitch = viewModel.TaskProgramViewModel.GetMyWorkingMultiSwitch();
                foreach(var device in  msg.SharingDevices)
                {
                    if(device.WorkingDevice == myWorkingMultiSwitch)
                    {
                        IsLockingFailure = true;
                        break;
                    }
                }
            }));
        }

        /// <summary>
        /// Stops smart connection before setting DialogResult; setting DialogResult is what closes
        /// a window shown as a dialog.
        /// </summary>
        public void Close(bool? result)
        {
            // 当停止切换模式，则关闭窗体前，先关闭智能链接模式
            if (this.IsSmartConnectionMode)
                StopSmartConnectionMode();

            base.DialogResult = result;
        }

        #region ControlcontrolTemperatureNetCDUTWebcamPanel
        /// <summary>
        /// 自动将右边的设备映射到识别器列表中
        /// </summary>
        private void AutoConfigWebcam()
        {
            //存放可调用的设备
            System.Collections.ObjectModel.ObservableCollection<Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TemperatureDUTWebcamTestPanel> testPanelInfo = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTWebcamList; ;
            //存放左边可选择设备面板
            System.Windows.Controls.ItemCollection itemInfo = RecognizerListBox.Items;

            // Pairs unassigned recognizers with webcam UUT panels in list order; a recognizer
            // counts as free when its DUTName is empty or "---". For each free one, the first
            // remaining panel supplies the name, the control in UUTWebcamlListBox's first
            // container is cloned into the recognizer's uutGrid, and that control's panel leaves
            // UUTWebcamList. The walk stops when no panels are left, and the list is re-sorted at
            // the end.
            for (int i = 0; i < itemInfo.Count; i++)
            {
                //已经没有用于调用的设备了
                if (testPanelInfo.Count == 0)
                {
                    break;
                }

                Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.RecognizerInfo wunInfo = itemInfo[i] as Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.RecognizerInfo;
                var enableuut = testPanelInfo.FirstOrDefault();

                if (wunInfo != null && (string.IsNullOrEmpty(wunInfo.DUTName) || wunInfo.DUTName == "---") && enableuut != null)
                {
                    // The name is set before the control is looked up, so the recognizer is named
                    // even if no control is found below.
                    wunInfo.DUTName = enableuut.UUTInfo.BindingSequenceNumber;
                    DependencyObject parentItem = RecognizerListBox.ItemContainerGenerator.ContainerFromIndex(i);

                    Grid grid = this.FindUUTWebGrid<Grid>(parentItem, "uutGrid");

                    //取出包含设备信息的面板跟运行环境一起克隆放置到列表中（按照顺序号处理）
                    DependencyObject infoItem = UUTWebcamlListBox.ItemContainerGenerator.ContainerFromIndex(0);
                    Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo dUTInfo = this.FindUUTWebGrid<Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo>(infoItem, "uutInfo");
                    if (dUTInfo != null)
                    {
                        // The clone, not the list's control, goes into the recognizer, and it gets
                        // the move-drag handler so it can be dragged again.
                        Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo cloneDUTInfo = CloneHelper.CloneObject(dUTInfo) as Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo;
                        cloneDUTInfo.MouseDown += new System.Windows.Input.MouseButtonEventHandler(UcWebDevice_MouseDown);

                        grid.Margin = new Thickness(-5);

                        // Index 0 is where every placement in this region puts the control, and
                        // the removal paths use RemoveAt(0) on that basis.
                        grid.Children.Insert(0, cloneDUTInfo);
                        (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTWebcamList.Remove(dUTInfo.UUTPanelInfo);
                    }
                }
            }
            ResortWebUUTList();
        }

        /// <summary>
        /// 重新将右侧列表中的设备信息放置到do列表中
        /// </summary>
        private void ReConfigWebcam()
        {
            //存放左边可选择设备面板
            System.Windows.Controls.ItemCollection itemInfo = RecognizerListBox.Items;
            //存放选中的设备信息
            System.Collections.ObjectModel.ObservableCollection<Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TemperatureDUTWebcamTestPanel> endInfoList = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTWebcamList;

            // Unassigns every named recognizer: DUTName goes back to "---", the control at index 0
            // of its uutGrid is removed and its panel returned to UUTWebcamList, which is
            // re-sorted once at the end.
            for (int i = 0; i < itemInfo.Count; i++)
            {
                Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.RecognizerInfo wunInfo = itemInfo[i] as Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.RecognizerInfo;

                if (wunInfo != null && !string.IsNullOrEmpty(wunInfo.DUTName) && wunInfo.DUTName != "---")
                {
                    wunInfo.DUTName = "---";
                    DependencyObject parentItem = RecognizerListBox.ItemContainerGenerator.ContainerFromIndex(i);
                    Grid grid = this.FindUUTWebGrid<Grid>(parentItem, "uutGrid");

                    Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo uutInfo = grid.Children[0] as Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo;
                    endInfoList.Add(uutInfo.UUTPanelInfo);

                    grid.Children.RemoveAt(0);
                }
            }
            ResortWebUUTList();
        }

        /// <summary>
        /// 找到调整箱的数据列表
        /// </summary>
        public T FindUUTWebGrid<T>(DependencyObject obj, string childName) where T : DependencyObject
        {
            // Depth-first search of the visual tree for the first descendant of type T whose Name
            // equals childName; obj itself is not tested, and null is returned when nothing
            // matches.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject item = VisualTreeHelper.GetChild(obj, i);
                if (item != null && item is T && item.GetValue(FrameworkElement.NameProperty).ToString() == childName)
                {
                    return (T)((object)item);
                }
                else
                {
                    T listBox = FindUUTWebGrid<T>(item, childName);
                    if (listBox != null)
                        return listBox;
                }
            }
            return null;
        }

        private void uutWebListBox_Drop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                // Returns a webcam UUT control to the list. If it was sitting in a recognizer,
                // that grid loses child 0 and the recognizer's DUTName becomes "---". Exceptions
                // only go to debug output.
                Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo uUTInfo = e.Data.GetData(typeof(Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo)) as Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo;
                System.Collections.ObjectModel.ObservableCollection<Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TemperatureDUTWebcamTestPanel> uuts = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTWebcamList;
                if (uUTInfo == null)
                    return;

                if (uUTInfo.Parent != null)
                {
                    Grid parentItem = uUTInfo.Parent as Grid;
                    parentItem.Children.RemoveAt(0);
                    Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.RecognizerInfo wunInfo = parentItem.DataContext as Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.RecognizerInfo;
                    wunInfo.DUTName = "---";
                }

                // The panel is added only when no listed panel has the same UUT sequence number,
                // so dropping a list item onto its own list adds nothing.
                if (!uuts.Any(t => t.UUTInfo.SequenceNumber == uUTInfo.UUTPanelInfo.UUTInfo.SequenceNumber))
                    uuts.Add(uUTInfo.UUTPanelInfo);

                ResortWebUUTList();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }
        }


        private void lstBoxWebDevices_Drop(object sender, System.Windows.DragEventArgs e)
        {
            //拿出拖动的设备
            Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo webUUTInfo = e.Data.GetData(typeof(Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo)) as Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo;
            //拿出目的识别器,listboxItem中容器border中的数据
            Border border = sender as Border;

            // Assigns a dropped webcam UUT control to the recognizer whose Border received it. A
            // clone goes in at index 0 of the border's grid; a control already there is removed
            // and its panel returned to UUTWebcamList, and the dropped panel leaves the list. If
            // the dropped control came from another recognizer, the old slot is cleared below, so
            // the control moves rather than duplicates.
            if (webUUTInfo != null && border != null && border.DataContext != null)
            {
                Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo clonedUUTInfo = CloneHelper.CloneObject(webUUTInfo) as Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo;
                clonedUUTInfo.MouseDown += new System.Windows.Input.MouseButtonEventHandler(UcWebDevice_MouseDown);
                Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.RecognizerInfo viewWunInfo = border.DataContext as Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.RecognizerInfo;
                if (viewWunInfo != null)
                {
                    viewWunInfo.DUTName = webUUTInfo.UUTPanelInfo.UUTInfo.BindingSequenceNumber;
                    Grid grid = border.Child as Grid;
                    if (grid != null)
                    {
                        Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo existInfo = grid.Children[0] as Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo;
                        if (existInfo != null)
                        {
                            //记录现有的被顶替的运行环境
                            grid.Children.RemoveAt(0);
                            (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTWebcamList.Add(existInfo.UUTPanelInfo);
                        }

                        grid.Margin = new Thickness(-5);

                        grid.Children.Insert(0, clonedUUTInfo);
                        (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTWebcamList.Remove(webUUTInfo.UUTPanelInfo);
                    }
                }

                //清除之前的占位
                if (webUUTInfo.Parent != null)
                {
                    // Example: dropping onto the recognizer the control already sits in removes it
                    // as the existing control, so its Parent is null here and this clearing is
                    // skipped; the clone takes its place and the panel, added and then removed
                    // again, stays out of the list.
                    Grid parentItem = webUUTInfo.Parent as Grid;
                    if (parentItem != null)
                    {
                        parentItem.Children.RemoveAt(0);
                        Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.RecognizerInfo wunInfo = parentItem.DataContext as Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.RecognizerInfo;
                        wunInfo.DUTName = "---";
                    }
                }

                ResortWebUUTList();
            }
        }

        private void UcWebDevice_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo fe = (Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo)sender;
            // Move drag with the control as data under its runtime type, read back by both webcam
            // drop handlers with GetData of the UUTInfo control type.
            System.Windows.DragDrop.DoDragDrop(fe, fe, System.Windows.DragDropEffects.Move);
            e.Handled = true;
        }

        /// <summary>
        /// 重新排序设备panel
        /// </summary>
        public void ResortWebUUTList()
        {
            // Same rebuild as ResortUUTList, ordered by the panels' UUTInfo.SequenceNumber and
            // taken as a snapshot before the collection is replaced.
            var sortedUUTList = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTWebcamList.OrderBy(t => t.UUTInfo.SequenceNumber).ToList();
            (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTWebcamList = new System.Collections.ObjectModel.ObservableCollection<TemperatureDUTWebcamTestPanel>();
            sortedUUTList.ForEach(t => (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTWebcamList.Add(t));
        }

        /// <summary>
        /// A background thread whose work RecoverWebDUTInfoConfig immediately marshals back to the
        /// UI thread; no delay is added here, unlike the channel restore.
        /// </summary>
        private void recognizerList_Loaded(object sender, RoutedEventArgs e)
        {
            System.Threading.Thread thread = new System.Threading.Thread(new ThreadStart(RecoverWebDUTInfoConfig));
            thread.IsBackground = true;

            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        private void RecoverWebDUTInfoConfig()
        {
            // Restores recognizer assignments from the profile's RecognizerChannelProfiles when
            // instrument recognizers are enabled, with the whole body on the UI thread. Each entry
            // maps a recognizer serial (Key, matched against DeviceSN) to a UUT binding sequence
            // number (Value); entries without a matching recognizer or panel are skipped.
            base.Dispatcher.Invoke(new Action(() =>
            {
                if ((this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).TaskProgramViewModel.EnableInstrumentRecognizer)
                {
                    TemperatureMulitFunctionChannelSettingViewModel viewModel = this.DataContext as TemperatureMulitFunctionChannelSettingViewModel;
                    Cal2.DomainModel.TestConfiguration.TemperatureSolutionChannelProfile solutionChannelProfile = null;
                    if (viewModel.CalibrationTask != null)
                        solutionChannelProfile = viewModel.CalibrationTask.GetChannelProfile(viewModel.SubscribedTestSolution.SolutionID, viewModel.MultiplexChannelDevice.CommInstance.DeviceID);
                    else
                        solutionChannelProfile = viewModel.SubscribedTestSolution.DefaultChannelProfile;

                    if (solutionChannelProfile == null)
                        return;

                    var recognizerChannelProfiles = solutionChannelProfile.RecognizerChannelProfiles;
                    var recognizerInfoList = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).TaskProgramViewModel.WorkingInstrumentRecognizerList;
                    var UUTWebcamList = (this.DataContext as TemperatureMulitFunctionChannelSettingViewModel).UUTWebcamList;
                    foreach (var item in recognizerChannelProfiles)
                    {
                        var source = recognizerInfoList.Where(t => t.DeviceSN == item.Key).FirstOrDefault();
                        var target = UUTWebcamList.Where(t => t.UUTInfo.BindingSequenceNumber == item.Value).FirstOrDefault();

                        if (source == null || target == null)
                            continue;

                        // The recognizer's position in WorkingInstrumentRecognizerList is used as
                        // its index in RecognizerListBox; entries whose containers are not
                        // generated are skipped.
                        int index = recognizerInfoList.IndexOf(source);
                        var parentItem = RecognizerListBox.ItemContainerGenerator.ContainerFromIndex(index);

                        if (parentItem == null)
                            continue;

                        Grid grid = this.FindUUTWebGrid<Grid>(parentItem, "uutGrid");
                        // The panel index is taken after earlier entries removed their panels, so
                        // it is the panel's current position in UUTWebcamList.
                        index = UUTWebcamList.IndexOf(target);
                        var infoItem = UUTWebcamlListBox.ItemContainerGenerator.ContainerFromIndex(index);


                        if (infoItem == null)
                            continue;
                        Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo dUTInfo = this.FindUUTWebGrid<Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo>(infoItem, "uutInfo");

                        // The recognizer is named even when the UUT control is not found below;
                        // when it is found, its clone goes in at index 0 and its panel leaves the
                        // list before the final re-sort.
                        source.DUTName = item.Value;

                        //取出包含设备信息的面板跟运行环境一起克隆放置到列表中（按照顺序号处理）
                        if (dUTInfo != null)
                        {
                            Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo cloneDUTInfo = CloneHelper.CloneObject(dUTInfo) as Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo.UUTInfo;
                            cloneDUTInfo.MouseDown += new System.Windows.Input.MouseButtonEventHandler(UcWebDevice_MouseDown);

                            grid.Margin = new Thickness(-5);

                            grid.Children.Insert(0, cloneDUTInfo);
                            UUTWebcamList.Remove(dUTInfo.UUTPanelInfo);
                        }
                    }
                    ResortWebUUTList();
                }
            }));
        }
        #endregion
    }
}
