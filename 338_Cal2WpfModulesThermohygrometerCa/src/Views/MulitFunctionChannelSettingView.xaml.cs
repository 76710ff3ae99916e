/*
 * Lets the user move data-acquisition channels between each board's available or occupied list and
 * a sorted selected-channel list, then place DUT and reference end-info controls into the
 * two-wire, three-wire or four-wire slots of each selected channel by dragging, auto-assignment or
 * profile restore. Channel moves go through the view model's SelectedChannels and each board's
 * AvaiableChannels or OccupiedChannels. Placing an end info removes it from UUTList or
 * StandardEndInfoList, and emptying a slot through DeleteElement adds it back. Channel drags start
 * when a mouse-down arms IsDragingSelectedContainer and a preview mouse-move calls DoDragDrop;
 * mouse-up and the channel drops disarm it.
 */
namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Views
{
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Metro.Controls;
    using Cal2.Util;
    using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
    using Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls;
    using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
    using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels;
    using Cal2.Wpf.Modules.UUT.Controls;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using System.Windows.Threading;
    using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel;
    using Selbera.Domain;
    using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
    using System.Collections.ObjectModel;
    using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
    using Cal2.DomainModel.Temperatures;
    using Cal2.Device.Base.TemperatureMultipexSwitch;
    using System.Linq;
    using System.Windows.Documents;
    using Cal2.Windows.Behaviors;
    using Cal2.Wpf.ModuleBase.Localization;
    using System.Windows.Input;
    using Cal2.Windows.UI;

    using Cal2.Device.Base;

    /// <summary>
    /// MulitFunctionChannelSettingView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUIVisualizer("Cal2.Wpf.Modules.ThermohygrometerCalBase.Views.MulitFunctionChannelSettingView")]
    public partial class MulitFunctionChannelSettingView : MetroWindow
    {
        /// <summary>
        /// Arms a channel drag. The container mouse-down handlers set it; preview mouse-up and the
        /// finally blocks of the channel-list drops clear it. The two preview mouse-move handlers
        /// start DoDragDrop only while it is true and the left button is still down, so moving the
        /// mouse without first pressing on a channel container starts nothing.
        /// </summary>
        bool IsDragingSelectedContainer = false;

        /// <summary>
        /// Holds an adorner layer only while DoDragDrop blocks inside a mouse-move handler; it is
        /// set back to null once the drag returns and the count adorner has been removed.
        /// </summary>
        private AdornerLayer mAdornerLayer = null;

        private static System.Collections.Generic.List<ListBoxItem> _selectedItem = new System.Collections.Generic.List<ListBoxItem>();

        private bool isDrag = false;

        public MulitFunctionChannelSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts the end-info restore on a worker thread so the Loaded handler returns at once.
        /// The worker waits and then hands the UI work back through the Dispatcher. Because
        /// IsBackground is set, a still-running worker does not keep the process alive on exit.
        /// </summary>
        public void lstBoxSelectedChannels_Loaded(object sender, RoutedEventArgs e)
        {
            Thread trd = new Thread(this.RecoverEndInfoConfig);
            trd.IsBackground = true;

            LanguageHelper.Instance.SetNonUIThreadCulture(trd);

            trd.Start();
        }

        /// <summary>
        /// Turns the preview wheel event into a fresh bubbling MouseWheel event with the same
        /// device, timestamp and delta, raised from the sender. Marking the original handled means
        /// handlers that ignore handled events do not get its paired MouseWheel, so the re-raised
        /// copy is the one they see.
        /// </summary>
        private void scrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            ((UIElement)sender).RaiseEvent(eventArg);
        }

        /// <summary>
        /// Drop onto the selected-channel list. The drag data is the source ListBox itself, so the
        /// moved channels are that list's current SelectedItems, and the source's DataContext is
        /// cast to a board binding. Drags from a list whose name contains lstBoxSelectedChannels
        /// are ignored, so dragging within the selected list does not reorder it.
        /// </summary>
        private void lstBoxSelectedChannels_Drop(object sender, DragEventArgs e)
        {
            try
            {
                ListBox dragContainer = (ListBox)e.Data.GetData(typeof(ListBox));
                ListBox dropContainer = sender as ListBox;

                if (dragContainer != null)
                { 
                    if (dragContainer.SelectedItems != null && dragContainer.SelectedItems.Count > 0)
                    {
                        if (!dragContainer.Name.Contains("lstBoxSelectedChannels"))
                        {
                            // SelectedItems is copied first because removing a channel from the
                            // board's collections also takes it out of the source list's
                            // selection. Enumerating SelectedItems directly would then change it
                            // mid-loop.
                            ObservableCollection<DataAcquisitionChannelInfoBinding> operateChannelInfoBinding
                             = new ObservableCollection<DataAcquisitionChannelInfoBinding>();

                            foreach (DataAcquisitionChannelInfoBinding tempChannelInfoBinding in dragContainer.SelectedItems)
                            {
                                operateChannelInfoBinding.Add(tempChannelInfoBinding);
                            }

                            // Each channel is removed from both board lists because the drag data
                            // does not say which of the two held it; Remove on the list that lacks
                            // it just returns false.
                            foreach (var tempChannelInfoBinding in operateChannelInfoBinding)
                            {
                                ((DataAcquisitionBoardInfoBinding)dragContainer.DataContext).AvaiableChannels.Remove(tempChannelInfoBinding);
                                ((DataAcquisitionBoardInfoBinding)dragContainer.DataContext).OccupiedChannels.Remove(tempChannelInfoBinding);

                                bool tempIsInserted = false;

                                // Keeps SelectedChannels ordered by board number, then channel
                                // number. The channel goes before the first entry on a higher
                                // board, or on the same board with a higher channel number, and is
                                // appended if none qualifies. Example: [(1,3),(2,1)] plus (1,5)
                                // checks (1,3), where 5 is not below 3, then (2,1), where board 2
                                // exceeds 1, and inserts at index 1 to give [(1,3),(1,5),(2,1)].
                                for (int x = 0; x < ((MulitFunctionChannelSettingViewModel)DataContext).SelectedChannels.Count; x++)
                                {
                                    if (((MulitFunctionChannelSettingViewModel)DataContext).SelectedChannels[x].ChannelInfo.BoardInfo.BoardNumber > tempChannelInfoBinding.ChannelInfo.BoardInfo.BoardNumber)
                                    {
                                        ((MulitFunctionChannelSettingViewModel)DataContext).SelectedChannels.Insert(x, tempChannelInfoBinding);
                                        tempIsInserted = true;
                                        break;
                                    }
                                    else if (tempChannelInfoBinding.ChannelInfo.BoardInfo.BoardNumber == ((MulitFunctionChannelSettingViewModel)DataContext).SelectedChannels[x].ChannelInfo.BoardInfo.BoardNumber)
                                    {
                                        if (tempChannelInfoBinding.ChannelInfo.ChannelNumber < ((MulitFunctionChannelSettingViewModel)DataContext).SelectedChannels[x].ChannelInfo.ChannelNumber)
                                        {
                                            ((MulitFunctionChannelSettingViewModel)DataContext).SelectedChannels.Insert(x, tempChannelInfoBinding);
                                            tempIsInserted = true;
                                            break;
                                        }
                                    }
                                }

                                if (!tempIsInserted)
                                {
                                    ((MulitFunctionChannelSettingViewModel)DataContext).SelectedChannels.Add(tempChannelInfoBinding);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception tempException)
            {

            }
            finally
            {
                // The drag is disarmed whether the drop moved channels, returned early or threw,
                // so the next mouse-move cannot start another drag without a new press.
                IsDragingSelectedContainer = false;
            }
        }

        /// <summary>
        /// Starts a drag of the selected list's current selection. DoDragDrop blocks until the drop
        /// completes and the drop handlers run inside that call, so the adorner is removed only
        /// after the channels have already moved.
        /// </summary>
        private void SelectedContainer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (IsDragingSelectedContainer)
                {
                    if (Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        if (lstBoxSelectedChannels.SelectedItems.Count > 0)
                        {
                            // The adorner text is the number of channels being dragged, e.g. "3"
                            // for three selected items. A DragDropAdorner built over gridAdorner
                            // is attached to this list's adorner layer.
                            textAdorner.Text = lstBoxSelectedChannels.SelectedItems.Count.ToString();
                            gridAdorner.Visibility = System.Windows.Visibility.Collapsed;

                            DragDropAdorner adorner = new DragDropAdorner(gridAdorner);
                            mAdornerLayer = AdornerLayer.GetAdornerLayer(lstBoxSelectedChannels);
                            mAdornerLayer.Add(adorner);

                            lstBoxSelectedChannels.Cursor = Cursors.Arrow;

                            // Passing the ListBox as the data is what lets the drop handlers use
                            // GetData(typeof(ListBox)) to get back both the moved items and their
                            // source list.
                            DragDrop.DoDragDrop(lstBoxSelectedChannels, lstBoxSelectedChannels, DragDropEffects.Copy | DragDropEffects.Move);

                            // If GetAdornerLayer found no layer, the Add above throws and the
                            // catch ends the handler before any drag starts.
                            mAdornerLayer.Remove(adorner);
                            mAdornerLayer = null;

                            gridAdorner.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (System.Exception tempException)
            {

            }
        }

        /// <summary>
        /// Releasing the button disarms the drag, so later mouse moves do nothing until another
        /// press on a channel container.
        /// </summary>
        private void SelectedContainer_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            IsDragingSelectedContainer = false;
        }

        /// <summary>
        /// Arms a drag from the selected list on any press over a channel container. If the pressed
        /// channel is already selected, the press is marked handled so the list does not collapse a
        /// multi-selection to the clicked item, and the whole selection can be dragged.
        /// </summary>
        private void UcChannelContainer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                FrameworkElement tempElement = (FrameworkElement)sender;
                DataAcquisitionChannelInfoBinding tempChannelInfoBinding = (DataAcquisitionChannelInfoBinding)tempElement.DataContext;

                ListBoxItem tempItem = lstBoxSelectedChannels.ItemContainerGenerator.ContainerFromItem(tempChannelInfoBinding) as ListBoxItem;

                IsDragingSelectedContainer = true;

                if (lstBoxSelectedChannels.SelectedItems != null && lstBoxSelectedChannels.SelectedItems.Count > 0)
                {
                    if (lstBoxSelectedChannels.SelectedItems.IndexOf((sender as UcChannelContainer).DataContext as DataAcquisitionChannelInfoBinding) != -1)
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (System.Exception tempException)
            {

            }
        }

        /// <summary>
        /// Drop of an end-info control onto a channel container. The data is the dragged control,
        /// fetched by its exact type. A reference control wins if both types are present, and any
        /// other data, such as a ListBox from a channel drag, returns at once. A copy of the
        /// control is what gets placed, and it gets the same drag handler so it can be dragged
        /// again.
        /// </summary>
        private void UcMultiFunctionChannelContainer_Drop(object sender, DragEventArgs e)
        {
            try
            {
                UcChannelInfoBase newUcChannelInfoBase = null;

                UcChannelInfoBase oldUcChannelInfoBase = (UcChannelInfoBase)e.Data.GetData(typeof(UcDUTChannelInfo));
                UcChannelInfoBase standardUcChannelInfo = (UcChannelInfoBase)e.Data.GetData(typeof(UcREFChannelInfo));

                if (standardUcChannelInfo != null)
                {
                    newUcChannelInfoBase = standardUcChannelInfo;
                }
                else if (oldUcChannelInfoBase != null)
                {
                    newUcChannelInfoBase = oldUcChannelInfoBase;
                }
                else
                {
                    return;
                }
                UcChannelInfoBase newUcUUTChannel = newUcChannelInfoBase.Copy();
                newUcUUTChannel.PreviewMouseDown += new MouseButtonEventHandler(this.UcDeviceChannelInfo_MouseDown);

                UcChannelContainer destChannelContainer = sender as UcChannelContainer;

                // The source container is found through visual parents. It is null when the
                // control was dragged from the UUT or standard pool list instead of from a
                // channel, and then the same-container checks below cannot match.
                UcChannelContainer sourceChannelContainer = FindParentElement(newUcChannelInfoBase,10,typeof(UcChannelContainer),new String[0]) as UcChannelContainer;

                // Destination slots are found by walking logical parents from the element under
                // the pointer, and source slots by walking from the dragged control. Each walk
                // looks for an element of that exact type whose name is one of those listed.
                Border destChannelBorder = FindParentElement(e.OriginalSource as FrameworkElement, 15, typeof(Border), new String[] { "borderA", "borderB" }) as Border;
                Grid destTwoWireChannelGrid = FindParentElement(e.OriginalSource as FrameworkElement, 15, typeof(Grid), new String[] { "gridTwoWireCenter" }) as Grid;
                Grid destThreeFourWireChannelGrid = FindParentElement(e.OriginalSource as FrameworkElement, 15, typeof(Grid), new String[] { "gridFourWire", "gridThreeWire" }) as Grid;

                Border sourceTwoWireChannelBorder = FindParentElement(newUcChannelInfoBase, 15, typeof(Border), new String[] { "borderA", "borderB" }) as Border;
                Grid sourceTwoWireChannelGrid = FindParentElement(newUcChannelInfoBase, 15, typeof(Grid), new String[] { "gridTwoWireCenter" }) as Grid;
                Grid sourceFourWireChannelGrid = FindParentElement(newUcChannelInfoBase, 15, typeof(Grid), new String[] { "gridFourWire" }) as Grid;
                Grid sourceThreeWireChannelGrid = FindParentElement(newUcChannelInfoBase, 15, typeof(Grid), new String[] { "gridThreeWire" }) as Grid;

                // Dropping a four-wire, three-wire or centre two-wire control back on its own
                // container, or a sub-channel control on the border it already sits in, changes
                // nothing.
                if (sourceFourWireChannelGrid != null && destChannelContainer == sourceChannelContainer)
                    return;

                if (sourceThreeWireChannelGrid != null && destChannelContainer == sourceChannelContainer)
                    return;

                if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder == destChannelBorder)
                    return;

                if (sourceTwoWireChannelGrid != null && destChannelContainer == sourceChannelContainer)
                    return;

                // The drop must land under a borderA or borderB or under a gridThreeWire or
                // gridFourWire; a drop whose target has none of these ancestors is ignored.
                if (destChannelBorder == null && destThreeFourWireChannelGrid == null)
                    return;

                RTDWireType tempType = RTDWireType.Wire2;
                // The wire type of the dragged end info decides which slot the copy lands in.
                tempType = ((newUcUUTChannel.DataContext as EndInfoBase).WireType);

                // A DUT end info is placed only on a channel that is not shared, and UUTList is
                // its pool. A reference end info may go on any channel and uses
                // StandardEndInfoList. A DUT dropped on a shared channel changes nothing.
                if (newUcUUTChannel.DataContext is DUTSignalEndInfo && !(destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding).ChannelInfo.IsSharedChannel)
                {
                    uCContainerDrop(tempType, destChannelBorder, destTwoWireChannelGrid, destThreeFourWireChannelGrid, destChannelContainer, sourceChannelContainer, newUcUUTChannel, sourceTwoWireChannelBorder, sourceTwoWireChannelGrid, newUcChannelInfoBase, ((MulitFunctionChannelSettingViewModel)DataContext).UUTList);
                }
                else if (newUcUUTChannel.DataContext is REFSignalEndInfo)
                {
                    uCContainerDrop(tempType, destChannelBorder, destTwoWireChannelGrid, destThreeFourWireChannelGrid, destChannelContainer, sourceChannelContainer, newUcUUTChannel, sourceTwoWireChannelBorder, sourceTwoWireChannelGrid, newUcChannelInfoBase, ((MulitFunctionChannelSettingViewModel)DataContext).StandardEndInfoList);
                } 

                // UUTList is re-sorted after every drop that reaches this point, because end infos
                // displaced into it are appended at its end.
                ResortUUTList();

            }
            catch (System.Exception tempException)
            {

            }
        }

        /// <summary>
        /// Moves an end-info control into the destination's slot for its wire type. Slots in the
        /// destination are emptied with DeleteElement(isAdd true), which returns their end infos to
        /// the pools. The source slot is emptied with isAdd false because the dropped item is now
        /// shown in the destination. operateList is the pool the dropped end info leaves; when it
        /// came from another channel it is not in the pool and Remove does nothing. Nothing happens
        /// without a destination or when JudgeCanMeasure refuses the pairing.
        /// </summary>
        public void uCContainerDrop(RTDWireType wireType, Border destChannelBorder, Grid destTwoWireChannelGrid, Grid destThreeFourWireChannelGrid, UcChannelContainer destChannelContainer, UcChannelContainer sourceChannelContainer, UcChannelInfoBase newUcUUTChannel, Border sourceTwoWireChannelBorder, Grid sourceTwoWireChannelGrid, UcChannelInfoBase sourceUcChannelInfo, ObservableCollection<EndInfoBase> operateList)
        {
            if (destChannelContainer != null)
            {
               if (this.JudgeCanMeasure(destChannelContainer, sourceUcChannelInfo.DataContext as EndInfoBase))
                {
                    // The split layout is used when the drop hit a border bound to a sub-channel
                    // binding, or a three- or four-wire grid whose channel has sub-channels;
                    // otherwise the channel is treated as having one position.
                    if ((destChannelBorder != null && destChannelBorder.DataContext is DataAcquisitionSubChannelInfoBinding) || (destThreeFourWireChannelGrid != null && destThreeFourWireChannelGrid.DataContext is DataAcquisitionChannelInfoBinding && ((DataAcquisitionChannelInfoBinding)destThreeFourWireChannelGrid.DataContext).SubChannelInfoList.Count > 0))
                    {
                        // Two-wire on a split channel: the chosen side replaces the channel-level
                        // three-wire, four-wire and centre occupants and whatever that side held,
                        // but leaves the other side alone, so sides A and B can each hold a
                        // two-wire end info.
                        if (wireType == RTDWireType.Wire2)
                        {
                            if (destChannelBorder.Name == "borderA")
                            {//放置在左边
                                this.DeleteElement(destChannelContainer.gridThreeWire, true);
                                this.DeleteElement(destChannelContainer.gridFourWire, true);
                                this.DeleteElement(destChannelContainer.gridTwoWireLeft, true);
                                this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);   

                                ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).AssociatedEndInfo = null;

                                // The channel-level association was cleared just above because the
                                // occupants it described have been removed; after this step
                                // SubChannelInfoA is what points at the dropped end info.
                                destChannelContainer.gridTwoWireLeft.Visibility = System.Windows.Visibility.Visible;   
                                destChannelContainer.gridTwoWireLeft.Children.Add(newUcUUTChannel);
                                ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).SubChannelInfoA.AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;

                                operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);

                                // Where the dragged control came from in its source container
                                // decides what to clear there: its border name gives side A or B,
                                // otherwise the centre grid. That binding's association is cleared
                                // so the end info is not linked to both channels.
                                if (sourceChannelContainer != null)
                                { if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderA")
                                    {
                                        this.DeleteElement(sourceChannelContainer.gridTwoWireLeft, false);
                                        ((DataAcquisitionChannelInfoBinding)sourceChannelContainer.DataContext).SubChannelInfoA.AssociatedEndInfo = null;
                                    }
                                    else if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderB")
                                    {
                                        this.DeleteElement(sourceChannelContainer.gridTwoWireRight, false);
                                        ((DataAcquisitionChannelInfoBinding)sourceChannelContainer.DataContext).SubChannelInfoB.AssociatedEndInfo = null;
                                    }
                                    else if (sourceTwoWireChannelGrid != null)
                                    {
                                        this.DeleteElement(sourceChannelContainer.gridTwoWireCenter, false);
                                        ((DataAcquisitionChannelInfoBinding)sourceChannelContainer.DataContext).AssociatedEndInfo = null;
                                    }
                                }
                            }
                            else if (destChannelBorder.Name == "borderB")
                            {//放置在右边
                                // Mirror of the side-A case for side B: right-hand slot,
                                // SubChannelInfoB, same source cleanup.
                                this.DeleteElement(destChannelContainer.gridThreeWire, true);
                                this.DeleteElement(destChannelContainer.gridFourWire, true);
                                this.DeleteElement(destChannelContainer.gridTwoWireRight, true);
                                this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);    

                                ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).AssociatedEndInfo = null;

                                destChannelContainer.gridTwoWireRight.Visibility = System.Windows.Visibility.Visible;
                                destChannelContainer.gridTwoWireRight.Children.Add(newUcUUTChannel);
                                ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).SubChannelInfoB.AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;

                                operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);

                                if (sourceChannelContainer != null)
                                {
                                    if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderA")
                                    {
                                        this.DeleteElement(sourceChannelContainer.gridTwoWireLeft, false);
                                        ((DataAcquisitionChannelInfoBinding)sourceChannelContainer.DataContext).SubChannelInfoA.AssociatedEndInfo = null;
                                    }
                                    else if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderB")
                                    {
                                        this.DeleteElement(sourceChannelContainer.gridTwoWireRight, false);
                                        ((DataAcquisitionChannelInfoBinding)sourceChannelContainer.DataContext).SubChannelInfoB.AssociatedEndInfo = null;
                                    }
                                    else if (sourceTwoWireChannelGrid != null)
                                    {
                                        this.DeleteElement(sourceChannelContainer.gridTwoWireCenter, false);
                                        ((DataAcquisitionChannelInfoBinding)sourceChannelContainer.DataContext).AssociatedEndInfo = null;
                                    }
                                }
                            }
                        }
                        else if (wireType == RTDWireType.Wire3)
                        {
                            // Three-wire on a split channel takes the whole channel: every slot is
                            // emptied and both sides' associations are cleared, then only the
                            // channel-level association is set.
                            this.DeleteElement(destChannelContainer.gridThreeWire, true);
                            this.DeleteElement(destChannelContainer.gridFourWire, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireRight, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireLeft, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);
 
                            ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).SubChannelInfoA.AssociatedEndInfo = null;
                            ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).SubChannelInfoB.AssociatedEndInfo = null;

                            destChannelContainer.gridThreeWire.Visibility = System.Windows.Visibility.Visible;
                            destChannelContainer.gridThreeWire.Children.Add(newUcUUTChannel);
                            ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;

                            operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);

                            if (sourceChannelContainer != null)
                            {
                                // For a three-wire control, only the source's three-wire grid and
                                // its channel-level association are cleared.
                                this.DeleteElement(sourceChannelContainer.gridThreeWire, false);
                                ((DataAcquisitionChannelInfoBinding)sourceChannelContainer.DataContext).AssociatedEndInfo = null;
                            }
                        }
                        else if (wireType == RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4)
                        {
                            // Four-wire and Wire2To4 share the four-wire grid and follow the same
                            // whole-channel rule as three-wire.
                            this.DeleteElement(destChannelContainer.gridThreeWire, true);
                            this.DeleteElement(destChannelContainer.gridFourWire, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireRight, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireLeft, true);
                            this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);

                            ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).SubChannelInfoA.AssociatedEndInfo = null;
                            ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).SubChannelInfoB.AssociatedEndInfo = null;

                            destChannelContainer.gridFourWire.Visibility = System.Windows.Visibility.Visible;
                            destChannelContainer.gridFourWire.Children.Add(newUcUUTChannel);

                            ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;

                            operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);

                            if (sourceChannelContainer != null)
                            {
                                this.DeleteElement(sourceChannelContainer.gridFourWire, false);
                                ((DataAcquisitionChannelInfoBinding)sourceChannelContainer.DataContext).AssociatedEndInfo = null;
                            }
                        }
                    }
                    else
                    {
                        // Unsplit channel: dropping back onto the same container changes nothing.
                        // Otherwise the centre, three- and four-wire slots are emptied into the
                        // pools, and the copy goes into the slot matching its wire type with one
                        // channel-level association.
                        if (destChannelContainer == sourceChannelContainer)
                            return;

                        this.DeleteElement(destChannelContainer.gridTwoWireCenter, true);
                        this.DeleteElement(destChannelContainer.gridThreeWire, true);
                        this.DeleteElement(destChannelContainer.gridFourWire, true);

                        if (wireType == RTDWireType.Wire2)
                        {
                            destChannelContainer.gridTwoWireCenter.Visibility = System.Windows.Visibility.Visible;
                            destChannelContainer.gridTwoWireCenter.Children.Add(newUcUUTChannel);

                            operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);
                        }
                        else if (wireType == RTDWireType.Wire3)
                        {
                            destChannelContainer.gridThreeWire.Visibility = System.Windows.Visibility.Visible;
                            destChannelContainer.gridThreeWire.Children.Add(newUcUUTChannel);

                            operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);
                        }
                        else if (wireType == RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4)
                        {
                            destChannelContainer.gridFourWire.Visibility = System.Windows.Visibility.Visible;
                            destChannelContainer.gridFourWire.Children.Add(newUcUUTChannel);

                            operateList.Remove(sourceUcChannelInfo.DataContext as EndInfoBase);
                        }

                        ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).AssociatedEndInfo = newUcUUTChannel.DataContext as EndInfoBase;

                        // Source cleanup without returning anything to a pool. Two-wire clears the
                        // side or centre it came from; other wire types clear both the three- and
                        // four-wire grids of the source and its channel-level association.
                        if (sourceChannelContainer != null)
                        {
                            if (wireType == RTDWireType.Wire2)
                            {
                                if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderA")
                                {
                                    this.DeleteElement(sourceChannelContainer.gridTwoWireLeft, false);
                                    ((DataAcquisitionChannelInfoBinding)sourceChannelContainer.DataContext).SubChannelInfoA.AssociatedEndInfo = null;
                                }
                                else if (sourceTwoWireChannelBorder != null && sourceTwoWireChannelBorder.Name == "borderB")
                                {
                                    this.DeleteElement(sourceChannelContainer.gridTwoWireRight, false);
                                    ((DataAcquisitionChannelInfoBinding)sourceChannelContainer.DataContext).SubChannelInfoB.AssociatedEndInfo = null;
                                }
                                else if (sourceTwoWireChannelGrid != null)
                                {
                                    this.DeleteElement(sourceChannelContainer.gridTwoWireCenter, false);
                                    ((DataAcquisitionChannelInfoBinding)sourceChannelContainer.DataContext).AssociatedEndInfo = null;
                                }
                            }
                            else
                            {
                                this.DeleteElement(sourceChannelContainer.gridThreeWire, false);
                                this.DeleteElement(sourceChannelContainer.gridFourWire, false);
                                ((DataAcquisitionChannelInfoBinding)sourceChannelContainer.DataContext).AssociatedEndInfo = null;
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Starts dragging an end-info control with the control itself as the data, which is why
        /// the drops look it up with GetData by the control's exact type. DoDragDrop blocks, so the
        /// drop has already been handled when the press is marked handled here.
        /// </summary>
        private void UcDeviceChannelInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            UcChannelInfoBase tempControl = (UcChannelInfoBase)sender;
            System.Windows.DragDrop.DoDragDrop(tempControl, tempControl, DragDropEffects.Copy);
            e.Handled = true;
        }


        /// <summary>
        /// Drop on the UUT pool list accepts only DUT controls. Emptying the control's slot returns
        /// its end info to UUTList, and the list is then re-sorted.
        /// </summary>
        private void uutListBox_Drop(object sender, DragEventArgs e)
        {
            try
            {
                ListBox container = sender as ListBox;
                UcChannelInfoBase tempUcUUTchannelInfo = (UcChannelInfoBase)e.Data.GetData(typeof(UcDUTChannelInfo));
                if (tempUcUUTchannelInfo == null)
                    return;
                DeviceEndInfoListBoxDrop(tempUcUUTchannelInfo);

                ResortUUTList();
            }
            catch (System.Exception tempException)
            {

            }
        }

        /// <summary>
        /// Drop on the standard pool list accepts only reference controls. No re-sort follows,
        /// since ResortUUTList orders UUTList only.
        /// </summary>
        private void standardListBox_Drop(object sender, DragEventArgs e)
        {
            try
            {
                ListBox container = sender as ListBox;
                UcChannelInfoBase tempRefchannelInfo = (UcChannelInfoBase)e.Data.GetData(typeof(UcREFChannelInfo));
                if (tempRefchannelInfo == null)
                    return;
                DeviceEndInfoListBoxDrop(tempRefchannelInfo);
            }
            catch (System.Exception tempException)
            {
 
            }
        }

        /// <summary>
        /// Returns a control that sits in a channel container to its pool. The slot is read from
        /// the control's own ancestors, checked in the order four-wire, three-wire, centre, then
        /// sub-channel border. It is emptied with DeleteElement(isAdd true) so the pool gets the
        /// end info back, and the matching association is cleared. A control with no channel
        /// container within ten visual levels, such as one dragged from a pool onto its own list,
        /// changes nothing.
        /// </summary>
        public void DeviceEndInfoListBoxDrop(UcChannelInfoBase ucDeviceEndInfo)
        {
            // The border lookup walks logical parents and is used only when none of the three
            // grids is an ancestor.
            FrameworkElement fe = FindParentElement(ucDeviceEndInfo, 10, typeof(Border), new String[] { "borderA", "borderB" });
            UcChannelContainer ucChannelContainer = FindParentElement(ucDeviceEndInfo, 10, typeof(UcChannelContainer), new String[] { }) as UcChannelContainer;

            if (ucChannelContainer == null)
            {
                return;
            }

            Grid fourWireChannelGrid = FindParentElement(ucDeviceEndInfo, 15, typeof(Grid), new String[] { "gridFourWire" }) as Grid;
            Grid threeWireChannelGrid = FindParentElement(ucDeviceEndInfo, 15, typeof(Grid), new String[] { "gridThreeWire" }) as Grid;
            Grid twoWireCenterChannelGrid = FindParentElement(ucDeviceEndInfo, 15, typeof(Grid), new String[] { "gridTwoWireCenter" }) as Grid;

            UcChannelInfoBase newUcUUTChannel = ucDeviceEndInfo.Copy();
            newUcUUTChannel.PreviewMouseDown += new MouseButtonEventHandler(this.UcDeviceChannelInfo_MouseDown);

            if (fourWireChannelGrid != null)
            {
                this.DeleteElement(ucChannelContainer.gridFourWire, true);
                ((DataAcquisitionChannelInfoBinding)ucChannelContainer.DataContext).AssociatedEndInfo = null;
            }
            else if (threeWireChannelGrid != null)
            {
                this.DeleteElement(ucChannelContainer.gridThreeWire, true);
                ((DataAcquisitionChannelInfoBinding)ucChannelContainer.DataContext).AssociatedEndInfo = null;
            }
            else if (twoWireCenterChannelGrid != null)
            {
                this.DeleteElement(ucChannelContainer.gridTwoWireCenter, true);
                ((DataAcquisitionChannelInfoBinding)ucChannelContainer.DataContext).AssociatedEndInfo = null;
            }
            else
            {
                // A border named borderA maps to the left slot and SubChannelInfoA, and borderB to
                // the right slot and SubChannelInfoB.
                if (fe.Name == "borderA")
                {
                    this.DeleteElement(ucChannelContainer.gridTwoWireLeft, true);
                    ((DataAcquisitionChannelInfoBinding)ucChannelContainer.DataContext).SubChannelInfoA.AssociatedEndInfo = null;
                }
                else if (fe.Name == "borderB")
                {
                    this.DeleteElement(ucChannelContainer.gridTwoWireRight, true);
                    ((DataAcquisitionChannelInfoBinding)ucChannelContainer.DataContext).SubChannelInfoB.AssociatedEndInfo = null;
                }
            }
        }

        /// <summary>
        /// Board-list version of the selected-list mouse-down. The list is found by walking up to
        /// 20 visual parents from the pressed element, so one handler serves every board's lists. A
        /// press on a channel that is already selected is marked handled to keep the
        /// multi-selection for the drag.
        /// </summary>
        public void UcAvaiableChannelContainer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                FrameworkElement tempElement = (FrameworkElement)sender;
                DataAcquisitionChannelInfoBinding tempChannelInfoBinding = (DataAcquisitionChannelInfoBinding)tempElement.DataContext;

                ListBox tempListBox = null;

                tempListBox = FindParentElement(e.OriginalSource as FrameworkElement, 20, typeof(ListBox), new String[0]) as ListBox;

                ListBoxItem tempItem = tempListBox.ItemContainerGenerator.ContainerFromItem(tempChannelInfoBinding) as ListBoxItem;

                IsDragingSelectedContainer = true;

                if (tempListBox.SelectedItems != null && tempListBox.SelectedItems.Count > 0)
                {
                    if (tempListBox.SelectedItems.IndexOf((sender as UcChannelContainer).DataContext as DataAcquisitionChannelInfoBinding) != -1)
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (System.Exception tempException)
            {

            }
        }

        /// <summary>
        /// Starts a drag of the selection of whichever ListBox is under the pointer, with that
        /// ListBox as the data, in the same way as the selected-list handler. It returns early when
        /// no ListBox is found within 20 visual parents.
        /// </summary>
        private void UcMultiFunctionChannelContainer_PreviewMouseMove(object sender, MouseEventArgs e)
        {

            try
            {
                FrameworkElement tempElement = (FrameworkElement)sender;

                ListBox targetListBox = null;

                targetListBox = FindParentElement(e.OriginalSource as FrameworkElement, 20, typeof(ListBox), new String[0]) as ListBox;

                if (targetListBox == null)
                {
                    return;
                }

                if (IsDragingSelectedContainer)
                {
                    if (Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        if (targetListBox.SelectedItems.Count > 0)
                        {
                            textAdorner.Text = targetListBox.SelectedItems.Count.ToString();

                            // The count adorner is collapsed before the drag only when more than
                            // one channel is selected; with one channel its visibility is left as
                            // it was.
                            if (targetListBox.SelectedItems.Count > 1)
                                gridAdorner.Visibility = System.Windows.Visibility.Collapsed;

                            DragDropAdorner adorner = new DragDropAdorner(gridAdorner);
                            mAdornerLayer = AdornerLayer.GetAdornerLayer(targetListBox);
                            mAdornerLayer.Add(adorner);

                            targetListBox.Cursor = Cursors.Arrow;

                            DragDrop.DoDragDrop(targetListBox, targetListBox, DragDropEffects.Copy | DragDropEffects.Move);

                            mAdornerLayer.Remove(adorner);
                            mAdornerLayer = null;

                            gridAdorner.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (System.Exception tempException)
            {

            }

        }

        /// <summary>
        /// Disarms the drag on release, as for the selected list.
        /// </summary>
        private void UcMultiFunctionChannelContainer_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            IsDragingSelectedContainer = false;
        }

        /// <summary>
        /// Drop onto a board's available list. It accepts only channels dragged from
        /// lstBoxSelectedChannels, by exact name, and of those only this board's channels that are
        /// not shared; the rest stay selected. Each accepted channel has its container emptied into
        /// the pools and its associations cleared before it leaves SelectedChannels.
        /// </summary>
        private void AvaiableListBox_Drop(object sender, DragEventArgs e)
        {
            try
            {
                ListBox dragContainer = (ListBox)e.Data.GetData(typeof(ListBox));
                ListBox dropContainer = sender as ListBox;

                if (dragContainer == dropContainer)
                {
                    return;
                }

                if (dragContainer == null)
                {
                    return;
                }

                if (dragContainer.Name != "lstBoxSelectedChannels")
                {
                    return;
                }

                // The selection is copied because removing items from SelectedChannels also drops
                // them from SelectedItems during the loop.
                ObservableCollection<DataAcquisitionChannelInfoBinding> operateChannelInfoBinding
                        = new ObservableCollection<DataAcquisitionChannelInfoBinding>();

                foreach (DataAcquisitionChannelInfoBinding tempChannelInfoBinding in dragContainer.SelectedItems)
                {
                    operateChannelInfoBinding.Add(tempChannelInfoBinding);
                }

                foreach (var tempChannelInfoBinding in operateChannelInfoBinding)
                {
                    // Same board number and IsSharedChannel false together decide acceptance;
                    // shared channels go through the occupied-list drop instead.
                    if (((DataAcquisitionBoardInfoBinding)dropContainer.DataContext).BoardInfo.BoardNumber == tempChannelInfoBinding.ChannelInfo.BoardInfo.BoardNumber && !tempChannelInfoBinding.ChannelInfo.IsSharedChannel)
                    {
                        // If the item has no generated container, ContainerFromItem gives null,
                        // FindChildElement(null) returns null and the slot cleanup is skipped, but
                        // the channel still moves.
                        ListBoxItem tempItem = dragContainer.ItemContainerGenerator.ContainerFromItem(tempChannelInfoBinding) as ListBoxItem;
                        FrameworkElement tempFrameworkElement = FindChildElement(tempItem, new System.Collections.Generic.List<Type>() { typeof(UcChannelContainer) });

                        if (tempFrameworkElement != null)
                        {
                            this.DeleteElement(((UcChannelContainer)tempFrameworkElement).gridThreeWire, true);
                            this.DeleteElement(((UcChannelContainer)tempFrameworkElement).gridFourWire, true);
                            this.DeleteElement(((UcChannelContainer)tempFrameworkElement).gridTwoWireRight, true);
                            this.DeleteElement(((UcChannelContainer)tempFrameworkElement).gridTwoWireLeft, true);
                            this.DeleteElement(((UcChannelContainer)tempFrameworkElement).gridTwoWireCenter, true);

                            ((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempFrameworkElement).DataContext).AssociatedEndInfo = null;
                            // Sub-channels are optional, so each is null-checked before its
                            // association is cleared.
                            if (((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempFrameworkElement).DataContext).SubChannelInfoA != null)
                                ((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempFrameworkElement).DataContext).SubChannelInfoA.AssociatedEndInfo = null;
                            if (((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempFrameworkElement).DataContext).SubChannelInfoB != null)
                                ((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempFrameworkElement).DataContext).SubChannelInfoB.AssociatedEndInfo = null;

                            // Runs once per emptied container, because DUT end infos returned to
                            // UUTList were appended at its end.
                            this.ResortUUTList();
                            
                        }

                        ((MulitFunctionChannelSettingViewModel)DataContext).SelectedChannels.Remove(tempChannelInfoBinding);

                        bool tempIsInserted = false;

                        // Inserts before the first available channel with a higher channel number,
                        // otherwise appends. Example: available [2, 5, 9] plus channel 6 stops at
                        // 9, index 2, giving [2, 5, 6, 9].
                        for (int x = 0; x < ((DataAcquisitionBoardInfoBinding)dropContainer.DataContext).AvaiableChannels.Count; x++)
                        {
                            if (tempChannelInfoBinding.ChannelInfo.ChannelNumber < ((DataAcquisitionBoardInfoBinding)dropContainer.DataContext).AvaiableChannels[x].ChannelInfo.ChannelNumber)
                            {
                                ((DataAcquisitionBoardInfoBinding)dropContainer.DataContext).AvaiableChannels.Insert(x, tempChannelInfoBinding);
                                tempIsInserted = true;
                                break;
                            }
                        }

                        if (!tempIsInserted)
                        {
                            ((DataAcquisitionBoardInfoBinding)dropContainer.DataContext).AvaiableChannels.Add(tempChannelInfoBinding);
                        }
                    }
                }

            }
            catch (System.Exception tempException)
            {

            }
            finally
            {
                IsDragingSelectedContainer = false;
            }
        }

        /// <summary>
        /// Mirror of the available-list drop for shared channels. It accepts only this board's
        /// channels with IsSharedChannel true from lstBoxSelectedChannels, empties them the same
        /// way and inserts them into OccupiedChannels by channel number.
        /// </summary>
        private void OccupiedListBox_Drop(object sender, DragEventArgs e)
        {
            try
            {
                ListBox dragContainer = (ListBox)e.Data.GetData(typeof(ListBox));
                ListBox dropContainer = sender as ListBox;

                if (dragContainer == dropContainer)
                {
                    return;
                }

                if (dragContainer == null)
                {
                    return;
                }

                if (dragContainer.Name != "lstBoxSelectedChannels")
                {
                    return;
                }

                ObservableCollection<DataAcquisitionChannelInfoBinding> operateChannelInfoBinding
                         = new ObservableCollection<DataAcquisitionChannelInfoBinding>();

                foreach (DataAcquisitionChannelInfoBinding tempChannelInfoBinding in dragContainer.SelectedItems)
                {
                    operateChannelInfoBinding.Add(tempChannelInfoBinding);
                }

                foreach (var tempChannelInfoBinding in operateChannelInfoBinding)
                {
                    if (((DataAcquisitionBoardInfoBinding)dropContainer.DataContext).BoardInfo.BoardNumber == tempChannelInfoBinding.ChannelInfo.BoardInfo.BoardNumber && tempChannelInfoBinding.ChannelInfo.IsSharedChannel)
                    {
                        ListBoxItem tempItem = dragContainer.ItemContainerGenerator.ContainerFromItem(tempChannelInfoBinding) as ListBoxItem;
                        FrameworkElement tempFrameworkElement = FindChildElement(tempItem, new System.Collections.Generic.List<Type>() { typeof(UcChannelContainer) });

                        if (tempFrameworkElement != null)
                        {
                            this.DeleteElement(((UcChannelContainer)tempFrameworkElement).gridThreeWire, true);
                            this.DeleteElement(((UcChannelContainer)tempFrameworkElement).gridFourWire, true);
                            this.DeleteElement(((UcChannelContainer)tempFrameworkElement).gridTwoWireRight, true);
                            this.DeleteElement(((UcChannelContainer)tempFrameworkElement).gridTwoWireLeft, true);
                            this.DeleteElement(((UcChannelContainer)tempFrameworkElement).gridTwoWireCenter, true);

                            ((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempFrameworkElement).DataContext).AssociatedEndInfo = null;
                            if (((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempFrameworkElement).DataContext).SubChannelInfoA != null)
                                ((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempFrameworkElement).DataContext).SubChannelInfoA.AssociatedEndInfo = null;
                            if (((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempFrameworkElement).DataContext).SubChannelInfoB != null)
                                ((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempFrameworkElement).DataContext).SubChannelInfoB.AssociatedEndInfo = null;

                            this.ResortUUTList();
                        }

                        ((MulitFunctionChannelSettingViewModel)DataContext).SelectedChannels.Remove(tempChannelInfoBinding);

                        bool tempIsInserted = false;

                        // Same ordered insert applied to OccupiedChannels; e.g. occupied [1, 4]
                        // plus channel 3 inserts at index 1 to give [1, 3, 4].
                        for (int x = 0; x < ((DataAcquisitionBoardInfoBinding)dropContainer.DataContext).OccupiedChannels.Count; x++)
                        {
                            if (tempChannelInfoBinding.ChannelInfo.ChannelNumber < ((DataAcquisitionBoardInfoBinding)dropContainer.DataContext).OccupiedChannels[x].ChannelInfo.ChannelNumber)
                            {
                                ((DataAcquisitionBoardInfoBinding)dropContainer.DataContext).OccupiedChannels.Insert(x, tempChannelInfoBinding);
                                tempIsInserted = true;
                                break;
                            }
                        }

                        if (!tempIsInserted)
                        {
                            ((DataAcquisitionBoardInfoBinding)dropContainer.DataContext).OccupiedChannels.Add(tempChannelInfoBinding);
                        }
                    }
                }
            }
            catch (System.Exception tempException)
            {

            }
            finally
            {
                IsDragingSelectedContainer = false;
            }
        }

        #region 通道与EndInfo有关操作的集合方法

        /// <summary>
        /// Decides whether a channel can take an end info. At least one of the channel's
        /// MeasuringCapabilitys must have exactly the same runtime type as one of the end info's
        /// MeasuringItem entries, and WireCapabilitys must contain the end info's WireType.
        /// Example: capabilities of types T1 and T2, items of type T2 and end wire Wire3 give true
        /// with channel wires {Wire2, Wire3} and false with {Wire4}.
        /// </summary>
        public bool JudgeCanMeasure(UcChannelContainer destChannelContainer, EndInfoBase endInfo)
        {
            bool isAdd = false;

            MulitFunctionChannelSettingViewModel viewModel = DataContext as MulitFunctionChannelSettingViewModel;

            try
            {
                DataAcquisitionChannelInfoBinding dataAcquisitionChannelInfoBinding = destChannelContainer.DataContext as DataAcquisitionChannelInfoBinding;

                // The query is lazy, so it runs and can throw inside Count(). Types are compared
                // by GetType() equality, so a capability of a derived type does not match an item
                // of its base type.
                var tempMapList = from x in dataAcquisitionChannelInfoBinding.ChannelInfo.MeasuringCapabilitys
                                  where
                                  (from y in endInfo.MeasuringItem where x.GetType() == y.GetType() select x).Any()
                                  select x;

                if (tempMapList != null && (tempMapList.Count() > 0))
                    isAdd = true;

                if (isAdd)
                {
                    if (dataAcquisitionChannelInfoBinding.ChannelInfo.WireCapabilitys.Contains(endInfo.WireType))
                        isAdd = true;
                    else
                        isAdd = false;
                }

                return isAdd;

            }
            catch (System.Exception tempException)
            {
                // On an exception the method returns isAdd as it stood. For example, a null
                // endInfo throws during the capability match and gives false.
                return isAdd;
            }
        }

        /// <summary>
        /// Walks up from sourceElement, which is itself tested first, for at most maxLevel steps.
        /// With no names it follows visual parents and stops at the first element of exactly this
        /// type. With names it follows the logical Parent and stops at the first element of exactly
        /// this type whose Name is listed. Without a match it returns where the walk stopped: null
        /// if the parents ran out, otherwise the element reached after maxLevel steps. A non-null
        /// result is therefore not proof of a match.
        /// </summary>
        public FrameworkElement FindParentElement(FrameworkElement sourceElement, int maxLevel, Type type, String[] names)
        {
            int currectLevel = 0;

            FrameworkElement tempElement = sourceElement;

            if (names.Length == 0)
            {
                while ((tempElement != null) && !(tempElement.GetType() == type) && currectLevel < maxLevel)
                {
                    tempElement = VisualTreeHelper.GetParent(((object)tempElement) as DependencyObject) as FrameworkElement;
                    currectLevel++;
                }
            }
            else
            {
                bool sameName = false;

                // sameName is only set inside the type test, so an element with a listed name but
                // another type does not stop the walk.
                while ((tempElement != null) && currectLevel < maxLevel)
                {
                    if (tempElement.GetType() == type)
                    {
                        foreach (String name in names)
                        {
                            if (tempElement.Name == name)
                            {
                                sameName = true;
                                break;
                            }
                        }
                    }

                    if (sameName)
                    {
                        break;
                    }

                    // The named mode follows FrameworkElement.Parent. A control added with
                    // Children.Add has that panel as its logical parent, so searching for a Grid
                    // named gridFourWire from a control in gridFourWire matches after one step.
                    tempElement = tempElement.Parent as FrameworkElement;
                    currectLevel++;
                }
            }

            return tempElement;
        }

        /// <summary>
        /// Depth-first search of the visual tree below sourceElement for the first element whose
        /// exact type is in typeList. sourceElement itself is returned if it already matches; a
        /// null source or no match gives null. Each child is tested, then its subtree, then the
        /// next child, and a visual child that is not a FrameworkElement is skipped with its
        /// subtree. Because the test is exact, callers list UcDUTChannelInfo and UcREFChannelInfo
        /// explicitly beside UcChannelInfoBase.
        /// </summary>
        public FrameworkElement FindChildElement(FrameworkElement sourceElement, System.Collections.Generic.List<Type> typeList)
        {
            FrameworkElement tempResultElement = sourceElement;

            // The while body runs at most once: the loop over the children either leaves a match
            // in tempResultElement or ends with it null, and either ends the while.
            while (tempResultElement != null && !typeList.Contains(tempResultElement.GetType()))
            {
                int tempCount = VisualTreeHelper.GetChildrenCount(sourceElement);
                if (tempCount > 0)
                {
                    for (int i = 0; i < tempCount; i++)
                    {
                        FrameworkElement tempElement = VisualTreeHelper.GetChild(sourceElement, i) as FrameworkElement;

                        if (tempElement != null && typeList.Contains(tempElement.GetType()))
                        {
                            tempResultElement = tempElement;
                            break;
                        }

                        // The recursion returns null or a match; only a match stops the scan of
                        // this element's children.
                        FrameworkElement subElement = FindChildElement(tempElement, typeList);
                        if (subElement != null && typeList.Contains(subElement.GetType()))
                        {
                            tempResultElement = subElement;
                            break;
                        }

                        // Reset on every miss so that, if the last child also fails, the result is
                        // null and not sourceElement.
                        tempResultElement = null;
                    }
                }
                else
                {
                    tempResultElement = null;
                }
            }

            return tempResultElement;
        }

        /// <summary>
        /// Empties a slot panel of end-info controls and collapses it, even when it held none. Each
        /// call takes the first UcChannelInfoBase child and removes it. When isAdd is true it first
        /// adds the end info of a copy of that child to UUTList for a DUT control or
        /// StandardEndInfoList for a reference control. It then recurses until none remain. The
        /// recursion always passes true, so isAdd false spares only the first control found; other
        /// kinds of children stay in the panel.
        /// </summary>
        public void DeleteElement(Panel panel, bool isAdd)
        {
            FrameworkElement tempFrameworkElement = null;

            // The first match is only recorded here and removed after the loop, since removing it
            // inside the foreach would change Children while it is being enumerated.
            foreach (FrameworkElement tempElement in panel.Children)
            {
                if (tempElement is UcChannelInfoBase)
                {
                    tempFrameworkElement = tempElement;
                    break;
                }
            }

            if (tempFrameworkElement != null)
            {
                UcChannelInfoBase ucChannelInfoBase = ((UcChannelInfoBase)tempFrameworkElement).Copy();
                ucChannelInfoBase.PreviewMouseDown += new MouseButtonEventHandler(this.UcDeviceChannelInfo_MouseDown);

                if (isAdd)
                {
                    if (tempFrameworkElement is UcDUTChannelInfo)
                    {
                        ((MulitFunctionChannelSettingViewModel)DataContext).UUTList.Add(ucChannelInfoBase.DataContext as EndInfoBase);
                    }
                    else if (tempFrameworkElement is UcREFChannelInfo)
                    {
                        ((MulitFunctionChannelSettingViewModel)DataContext).StandardEndInfoList.Add(ucChannelInfoBase.DataContext as EndInfoBase);
                    }
                }

                panel.Children.Remove(tempFrameworkElement);

                // Each level removes one control, so a panel with n end-info controls recurses n
                // times before the final call finds none and only collapses the panel.
                this.DeleteElement(panel, true);

            }

            panel.Visibility = System.Windows.Visibility.Collapsed;
        }

        #endregion

        #region 自动分配与恢复原来的配置

        /// <summary>
        /// Rebuilds UUTList ordered by the DUT's SequenceNumber and then by InputType's numeric
        /// value. Every entry is cast to DUTSignalEndInfo, so UUTList may hold only DUT end infos.
        /// Example: (seq 2, input 0), (seq 1, input 1), (seq 1, input 0) becomes (1, 0), (1, 1),
        /// (2, 0).
        /// </summary>
        public void ResortUUTList()
        {
            List<EndInfoBase> tempList = ((MulitFunctionChannelSettingViewModel)DataContext).UUTList.OrderBy(t => { return ((DUTSignalEndInfo)t).DUTInfo.SequenceNumber; }).ThenBy(t => { return (int)((DUTSignalEndInfo)t).InputType; }).ToList();

            ((MulitFunctionChannelSettingViewModel)DataContext).UUTList = new ObservableCollection<EndInfoBase>();

            // UUTList now refers to a new instance, so any code that captured the collection
            // before this call still holds the old, unsorted one.
            tempList.ForEach(t => ((MulitFunctionChannelSettingViewModel)DataContext).UUTList.Add(t));
        }

        /// <summary>
        /// Fills the selected channels automatically, first from the standard pool and then from
        /// the UUT pool, leaving out an empty pool. Each pass walks the channels once and keeps
        /// offering the current head of the pool. Placed end infos are removed from the pool, and
        /// the pass ends after the last channel or when the pool is empty. The pools are the view
        /// model's live collections, so they shrink as end infos are placed.
        /// </summary>
        private void btnAutoConfigBoard_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<DataAcquisitionChannelInfoBinding> selectedChannelList = ((MulitFunctionChannelSettingViewModel)DataContext).SelectedChannels;
            List<ObservableCollection<EndInfoBase>> tempEndInfoGroup = new List<ObservableCollection<EndInfoBase>>();

            ObservableCollection<EndInfoBase> standardInfoList = ((MulitFunctionChannelSettingViewModel)DataContext).StandardEndInfoList;
            if (standardInfoList.Count > 0)
                tempEndInfoGroup.Add(standardInfoList);

            ObservableCollection<EndInfoBase> uutInfoList = ((MulitFunctionChannelSettingViewModel)DataContext).UUTList;
            if (uutInfoList.Count > 0)
                tempEndInfoGroup.Add(uutInfoList);

            if (selectedChannelList != null && selectedChannelList.Count > 0 && tempEndInfoGroup.Count > 0)
            {
                foreach (ObservableCollection<EndInfoBase> tempEndInfoList in tempEndInfoGroup)
                {
                    // isEnd marks the walk's final channel so the do-while stops after it: the
                    // last index going forward, index 0 going backward.
                    bool isEnd = false;
                    bool isOrderly = true;
                    int tempOrderIndex = 0;
                    // Each pool here is non-empty, since empty pools were left out above. A pool
                    // headed by a CoolEndInfo is walked from the last channel down; e.g. with 4
                    // channels it visits 3, 2, 1, 0.
                    if (tempEndInfoList[0] is CoolEndInfo)
                    {
                        tempOrderIndex = selectedChannelList.Count - 1;
                        isOrderly = false;
                    }

                    do
                    {
                        //每次从前面移除
                        EndInfoBase tempEndInfo = tempEndInfoList[0];
                        // An end info that cannot be placed stays at the head, so the next channel
                        // is offered the same one. An entry that fits no channel holds back every
                        // entry behind it for the rest of the pass.
                        if (isOrderly)
                        {
                            if (tempOrderIndex == selectedChannelList.Count - 1)
                                isEnd = true;
                        }
                        else
                        {
                            if (tempOrderIndex == 0)
                                isEnd = true;
                        }

                        RTDWireType tempWireType = tempEndInfo.WireType;

                        // If the channel's item has no generated container, tempTarget is null and
                        // nothing is placed on this channel in either branch.
                        ListBoxItem tempContainer = lstBoxSelectedChannels.ItemContainerGenerator.ContainerFromItem(selectedChannelList[tempOrderIndex]) as ListBoxItem;
                        UcChannelContainer tempTarget = FindChildElement(tempContainer, new System.Collections.Generic.List<Type>() { typeof(UcChannelContainer) }) as UcChannelContainer;

                        // On a split channel only the head is checked with JudgeCanMeasure.
                        // tempExistChannelInfo records whether the container already shows any
                        // end-info control.
                        if (selectedChannelList[tempOrderIndex].SubChannelInfoA != null && selectedChannelList[tempOrderIndex].SubChannelInfoB != null)
                        {
                            if (tempTarget != null)
                            {
                                if (JudgeCanMeasure(tempTarget, tempEndInfo))
                                {
                                    UcChannelInfoBase tempExistChannelInfo = FindChildElement(tempTarget, new List<Type>() { typeof(UcDUTChannelInfo), typeof(UcREFChannelInfo), typeof(UcChannelInfoBase) }) as UcChannelInfoBase;

                                    // Two-wire makes up to SubChannelInfoList.Count attempts, each
                                    // taking the pool's new head and filling side A first, then
                                    // side B. The loop stops at an empty pool or a head that is
                                    // not two-wire, and later heads are not passed to
                                    // JudgeCanMeasure. Example: two sub-channels and a pool
                                    // starting d1, d2, both two-wire, put d1 on A and d2 on B.
                                    if (tempWireType == RTDWireType.Wire2)
                                    {
                                        for (int i = 0; i < selectedChannelList[tempOrderIndex].SubChannelInfoList.Count; i++)
                                        {
                                            if (tempEndInfoList.Count == 0)
                                                break;

                                            tempEndInfo = tempEndInfoList[0];
                                            tempWireType = tempEndInfo.WireType;

                                            if (tempWireType == RTDWireType.Wire3 || tempWireType == RTDWireType.Wire4 || tempWireType == RTDWireType.Wire2To4)
                                                break;

                                            UcChannelInfoBase tempUcChannelInfo = null;

                                            if (tempEndInfo is REFSignalEndInfo)
                                            {
                                                tempUcChannelInfo = new UcREFChannelInfo();
                                            }
                                            else if (tempEndInfo is DUTSignalEndInfo)
                                            {
                                                tempUcChannelInfo = new UcDUTChannelInfo();
                                            }

                                            tempUcChannelInfo.DataContext = tempEndInfo;
                                            tempUcChannelInfo.PreviewMouseDown += new MouseButtonEventHandler(this.UcDeviceChannelInfo_MouseDown);

                                            FrameworkElement tempA_SubChannle = FindChildElement(tempTarget.gridTwoWireLeft, new List<Type>() { typeof(UcDUTChannelInfo), typeof(UcREFChannelInfo), typeof(UcChannelInfoBase) });
                                            FrameworkElement tempB_SubChannle = FindChildElement(tempTarget.gridTwoWireRight, new List<Type>() { typeof(UcDUTChannelInfo), typeof(UcREFChannelInfo), typeof(UcChannelInfoBase) });

                                            // A control in the container but on neither side is a
                                            // centre, three- or four-wire occupant. That attempt
                                            // places nothing and the head stays in the pool.
                                            if (tempExistChannelInfo != null && tempA_SubChannle == null && tempB_SubChannle == null)
                                                continue;

                                            if (tempA_SubChannle == null)
                                            {
                                                tempTarget.gridTwoWireLeft.Visibility = System.Windows.Visibility.Visible;
                                                tempTarget.gridTwoWireLeft.Children.Add(tempUcChannelInfo);
                                                ((DataAcquisitionChannelInfoBinding)tempTarget.DataContext).SubChannelInfoA.AssociatedEndInfo = tempUcChannelInfo.DataContext as EndInfoBase;

                                                tempEndInfoList.Remove(tempEndInfo);
                                            }
                                            else if (tempB_SubChannle == null)
                                            {
                                                tempTarget.gridTwoWireRight.Visibility = System.Windows.Visibility.Visible;
                                                tempTarget.gridTwoWireRight.Children.Add(tempUcChannelInfo);
                                                ((DataAcquisitionChannelInfoBinding)tempTarget.DataContext).SubChannelInfoB.AssociatedEndInfo = tempUcChannelInfo.DataContext as EndInfoBase;

                                                tempEndInfoList.Remove(tempEndInfo);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A three- or four-wire end info takes the whole channel
                                        // and is placed only when the container shows no end-info
                                        // control at all. Wire3 goes to the three-wire grid; every
                                        // other wire type goes to the four-wire grid.
                                        UcChannelInfoBase tempUcChannelInfo = null;

                                        if (tempEndInfo is REFSignalEndInfo)
                                        {
                                            tempUcChannelInfo = new UcREFChannelInfo();
                                        }
                                        else if (tempEndInfo is DUTSignalEndInfo)
                                        {
                                            tempUcChannelInfo = new UcDUTChannelInfo();
                                        }

                                        tempUcChannelInfo.DataContext = tempEndInfo;
                                        tempUcChannelInfo.PreviewMouseDown += new MouseButtonEventHandler(this.UcDeviceChannelInfo_MouseDown);

                                        if (tempWireType == RTDWireType.Wire3)
                                        {
                                            if (tempExistChannelInfo == null)
                                            {
                                                tempTarget.gridThreeWire.Visibility = System.Windows.Visibility.Visible;
                                                tempTarget.gridThreeWire.Children.Add(tempUcChannelInfo);
                                                ((DataAcquisitionChannelInfoBinding)tempTarget.DataContext).AssociatedEndInfo = tempUcChannelInfo.DataContext as EndInfoBase;

                                                tempEndInfoList.Remove(tempEndInfo);
                                            }
                                        }
                                        else
                                        {
                                            if (tempExistChannelInfo == null)
                                            {
                                                tempTarget.gridFourWire.Visibility = System.Windows.Visibility.Visible;
                                                tempTarget.gridFourWire.Children.Add(tempUcChannelInfo);
                                                ((DataAcquisitionChannelInfoBinding)tempTarget.DataContext).AssociatedEndInfo = tempUcChannelInfo.DataContext as EndInfoBase;

                                                tempEndInfoList.Remove(tempEndInfo);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Channels without both sub-channels use the same helper as the
                            // profile restore, which checks capability and emptiness, places by
                            // wire type and removes the end info from both pools.
                            ImitateEndInfoToConatainerWithoutSubChannel(selectedChannelList[tempOrderIndex], tempTarget, tempEndInfo);
                        }

                        //如果是从0开始的话自增，否则是自减
                        if (isOrderly)
                        {
                            tempOrderIndex++;
                        }
                        else
                        {
                            tempOrderIndex--;
                        }
                        // Pauses the click's thread, the UI thread, for 50 ms per channel visited.
                        Thread.Sleep(50);
                    } while (!isEnd && tempEndInfoList.Count > 0);
                }
            }
        }

        /// <summary>
        /// Returns every selected channel to its board. Each container is emptied into the pools
        /// and its associations cleared. The channel is then inserted into AvaiableChannels of each
        /// board with the same type and number, ordered by channel number. IsSharedChannel is not
        /// consulted here, so shared channels go to AvaiableChannels too.
        /// </summary>
        private void btnReConfigBoard_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<DataAcquisitionChannelInfoBinding> selectedChannelList = ((MulitFunctionChannelSettingViewModel)DataContext).SelectedChannels; 
            ObservableCollection<DataAcquisitionBoardInfoBinding> boardInfoList = ((MulitFunctionChannelSettingViewModel)DataContext).BoardInfoList;

            if (selectedChannelList != null && selectedChannelList.Count > 0)
            {
                foreach (var channelInfo in selectedChannelList)
                {
                    ListBoxItem tempContainer = lstBoxSelectedChannels.ItemContainerGenerator.ContainerFromItem(channelInfo) as ListBoxItem;
                    FrameworkElement tempElement = FindChildElement(tempContainer, new System.Collections.Generic.List<Type>() { typeof(UcChannelContainer) });

                    if (tempElement != null)
                    {
                        this.DeleteElement(((UcChannelContainer)tempElement).gridThreeWire, true);
                        this.DeleteElement(((UcChannelContainer)tempElement).gridFourWire, true);
                        this.DeleteElement(((UcChannelContainer)tempElement).gridTwoWireRight, true);
                        this.DeleteElement(((UcChannelContainer)tempElement).gridTwoWireLeft, true);
                        this.DeleteElement(((UcChannelContainer)tempElement).gridTwoWireCenter, true);

                        ((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempElement).DataContext).AssociatedEndInfo = null;
                        if (((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempElement).DataContext).SubChannelInfoA != null)
                            ((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempElement).DataContext).SubChannelInfoA.AssociatedEndInfo = null;
                        if (((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempElement).DataContext).SubChannelInfoB != null)
                            ((DataAcquisitionChannelInfoBinding)((UcChannelContainer)tempElement).DataContext).SubChannelInfoB.AssociatedEndInfo = null;

                        Thread.Sleep(50);
                    }

                    // A board matches on both BoardType and BoardNumber, so boards of different
                    // types that share a number are kept apart.
                    foreach (var boardInfo in boardInfoList)
                    {
                        if (boardInfo.BoardInfo.BoardType == channelInfo.ChannelInfo.BoardInfo.BoardType && boardInfo.BoardInfo.BoardNumber == channelInfo.ChannelInfo.BoardInfo.BoardNumber)
                        {
                            bool tempIsInserted = false;

                            for (int x = 0; x < boardInfo.AvaiableChannels.Count; x++)
                            {
                                // Within the same board number the channel goes before the first
                                // higher channel number, e.g. [1, 7] plus 4 gives [1, 4, 7]; with
                                // no higher number it is appended.
                                if (channelInfo.ChannelInfo.BoardInfo.BoardNumber == boardInfo.AvaiableChannels[x].ChannelInfo.BoardInfo.BoardNumber)
                                {
                                    if (channelInfo.ChannelInfo.ChannelNumber < boardInfo.AvaiableChannels[x].ChannelInfo.ChannelNumber)
                                    {
                                        boardInfo.AvaiableChannels.Insert(x, channelInfo);
                                        tempIsInserted = true;
                                        break;
                                    }
                                }
                            }

                            if (!tempIsInserted)
                            {
                                boardInfo.AvaiableChannels.Add(channelInfo);
                            }
                        }
                    }
                }

                // Cleared only after the loop, because clearing inside the foreach would change
                // the collection being enumerated. UUTList is re-sorted after the end infos come
                // back.
                selectedChannelList.Clear();
                ResortUUTList();
            }
        }

        /// <summary>
        /// Rebuilds SelectedChannels from the solution's default channel profile, then restores the
        /// end infos. SelectedChannels is replaced by a new collection. For each channel profile, a
        /// board with the same type and number that holds that channel number in AvaiableChannels
        /// gives it up, and it is appended, so the selection follows profile order. Channels found
        /// only in OccupiedChannels, or not found at all, are not restored.
        /// </summary>
        public void RecoverChannelConfig()
        {
            MulitFunctionChannelSettingViewModel viewModel = DataContext as MulitFunctionChannelSettingViewModel;

            TemperatureSolutionChannelProfile profile = viewModel.SubscribedTestSolution.DefaultChannelProfile;

            // Without a profile, or with no profile channels or boards, the selection is left as
            // it is and only the end-info restore runs.
            if ((profile) != null)
            {
                if (profile.AllChannels != null && profile.AllChannels.Count > 0 && viewModel.BoardInfoList != null && viewModel.BoardInfoList.Count > 0)
                {
                    viewModel.SelectedChannels = new ObservableCollection<DataAcquisitionChannelInfoBinding>();

                    foreach (DataAcquisitionChannelProfile tChannelProfile in profile.AllChannels)
                    {
                        foreach (DataAcquisitionBoardInfoBinding tBoardInfo in viewModel.BoardInfoList)
                        {
                            if (tBoardInfo.AvaiableChannels != null && tBoardInfo.AvaiableChannels.Count > 0)
                            {
                                if (tBoardInfo.BoardInfo.BoardType == tChannelProfile.BoardType && tBoardInfo.BoardInfo.BoardNumber == tChannelProfile.BoardNumber)
                                {
                                    DataAcquisitionChannelInfoBinding tempChannelBinding = tBoardInfo.AvaiableChannels.Where<DataAcquisitionChannelInfoBinding>(t => t.ChannelInfo.ChannelNumber == tChannelProfile.ChannelNumber).FirstOrDefault();

                                    if (tempChannelBinding != null)
                                    {
                                        tBoardInfo.AvaiableChannels.Remove(tempChannelBinding);
                                        viewModel.SelectedChannels.Add(tempChannelBinding);

                                        // Stops at the first board that gave up the channel, so
                                        // each profile entry moves at most one channel.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //当有通道信息恢复的时候，自动恢复与放置在通道中的回路器关联的回路器信
            RecoverEndInfo();
        }

        /// <summary>
        /// Entry point of the worker thread started on Loaded. It sleeps 100 ms off the UI thread,
        /// then runs RecoverEndInfo through Dispatcher.Invoke because that method creates controls
        /// and reads item containers, which has to happen on the UI thread. Invoke blocks the
        /// worker until the restore finishes.
        /// </summary>
        public void RecoverEndInfoConfig()
        {
            Thread.Sleep(100);
            this.Dispatcher.Invoke(new Action(() =>
            {
                RecoverEndInfo();
            }));
        }

        /// <summary>
        /// Places end infos on the selected channels as recorded in the default channel profile.
        /// Each channel profile is matched to the selected channel with the same board type, board
        /// number and channel number and to its UcChannelContainer. Split channels read
        /// SubChannelProfile and unsplit channels the channel-level AssociateInstrument. An end
        /// info is taken from the pools and placed only if JudgeCanMeasure accepts it, and placing
        /// removes it from the pools, so an end info already placed is not found again.
        /// </summary>
        public void RecoverEndInfo()
        {
            MulitFunctionChannelSettingViewModel viewModel = DataContext as MulitFunctionChannelSettingViewModel;
            TemperatureSolutionChannelProfile profile = viewModel.SubscribedTestSolution.DefaultChannelProfile;

            if (viewModel.SelectedChannels != null && viewModel.SelectedChannels.Count > 0)
            {
                if ((profile) != null)
                {
                    if (profile.AllChannels != null && profile.AllChannels.Count > 0)
                    {
                        foreach (DataAcquisitionChannelProfile channelProfile in profile.AllChannels)
                        {
                            if (viewModel.UUTList != null)
                            {
                                // Profile entries with no matching selected channel give null and
                                // are skipped.
                                DataAcquisitionChannelInfoBinding channelBinding =
                                viewModel.SelectedChannels.Where<DataAcquisitionChannelInfoBinding>
                                (t => t.ChannelInfo.BoardInfo.BoardType == channelProfile.BoardType &&
                                      t.ChannelInfo.BoardInfo.BoardNumber == channelProfile.BoardNumber &&
                                      (t.ChannelInfo.ChannelNumber == channelProfile.ChannelNumber)).FirstOrDefault();

                                if (channelBinding != null)
                                {
                                    ListBoxItem tempItem = lstBoxSelectedChannels.ItemContainerGenerator.ContainerFromItem(channelBinding) as ListBoxItem;
                                    UcChannelContainer tempContainer = FindChildElement(tempItem, new System.Collections.Generic.List<Type>() { typeof(UcChannelContainer) }) as UcChannelContainer;

                                    EndInfoBase tempEndInfo = null;

                                    // Without a generated container, tempContainer is null: the
                                    // split branch checks for that, and the unsplit helper does
                                    // nothing for a null container.
                                    if (channelBinding.SubChannelInfoA != null && channelBinding.SubChannelInfoB != null)
                                    {
                                        if (tempContainer != null)
                                        {
                                            if (channelProfile.SubChannelProfile != null)
                                            {
                                                bool isLeft = false;

                                                // A channel-level instrument on a split channel is
                                                // placed with isLeft false: a two-wire end info goes
                                                // to side B, other wire types to the three- or
                                                // four-wire grid. A reference instrument always
                                                // resolves to the first StandardEndInfoList entry.
                                                if (channelProfile.AssociateInstrument != null)
                                                {
                                                    if (channelProfile.AssociateInstrument is DataAcquisitionChannelAssociatedDUT)
                                                    {
                                                        tempEndInfo = viewModel.UUTList.Where<EndInfoBase>(t => ((DUTSignalEndInfo)t).DUTInfo.UUTID == channelProfile.AssociateInstrument.InstrumentID && (int)((DUTSignalEndInfo)t).InputType == channelProfile.AssociateInstrument.InstrumentIndex).FirstOrDefault();
                                                    }
                                                    else if (channelProfile.AssociateInstrument is DataAcquisitionChannelAssociatedReference)
                                                    {
                                                        if (viewModel.StandardEndInfoList != null && viewModel.StandardEndInfoList.Count > 0)
                                                            tempEndInfo = viewModel.StandardEndInfoList[0];
                                                    }

                                                    ImitateEndInfoToContainerWithSubChannel(tempContainer, tempEndInfo, isLeft);
                                                }
                                                else
                                                {
                                                    // Sub-channel index 0 is side A and every later
                                                    // index is side B. A non-two-wire end info is
                                                    // skipped for side B, so three- and four-wire end
                                                    // infos are placed only from the first sub-channel
                                                    // profile. Example: sub-profiles [uut index 1,
                                                    // two-wire; uut index 2, three-wire] put the first
                                                    // on A and skip the second.
                                                    for (int i = 0; i < channelProfile.SubChannelProfile.Count; i++)
                                                    {
                                                        if (channelProfile.SubChannelProfile[i].AssociateInstrument != null)
                                                        {
                                                            if (i == 0)
                                                                isLeft = true;
                                                            else
                                                                isLeft = false;

                                                            tempEndInfo = GetEndInfo(viewModel, channelProfile.SubChannelProfile[i].AssociateInstrument);
                                                            if (tempEndInfo != null && (tempEndInfo.WireType != RTDWireType.Wire2) && !isLeft)
                                                                continue;
                                                            ImitateEndInfoToContainerWithSubChannel(tempContainer, tempEndInfo, isLeft);
                                                        }
                                                    }
                                                }

                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (channelProfile.AssociateInstrument != null)
                                        {
                                            tempEndInfo = GetEndInfo(viewModel, channelProfile.AssociateInstrument);

                                            if (tempEndInfo != null)
                                            {
                                                ImitateEndInfoToConatainerWithoutSubChannel(channelBinding, tempContainer, tempEndInfo);
                                            }
                                        }
                                    }

                                    // Between channels the UI thread waits 50 ms and then
                                    // processes pending window messages with the Windows Forms
                                    // DoEvents before the next profile entry.
                                    Thread.Sleep(50);
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places an end info on a split channel. A two-wire end info goes to side A or B by isLeft
        /// and sets that side's association. Wire3 goes to the three-wire grid and any other wire
        /// type to the four-wire grid, setting the channel-level association. A null container or
        /// end info, or a refusal from JudgeCanMeasure, means nothing happens.
        /// </summary>
        public void ImitateEndInfoToContainerWithSubChannel(UcChannelContainer destChannelContainer, EndInfoBase endInfo, bool isLeft)
        {
            if (destChannelContainer != null && endInfo != null)
            {
                if (JudgeCanMeasure(destChannelContainer, endInfo))
                {
                    UcChannelInfoBase tempUcChannelInfo = null;

                    // Only reference and DUT end infos get a control. It carries the end info as
                    // its DataContext and the same drag handler as dropped copies, so it can be
                    // dragged later.
                    if (endInfo is REFSignalEndInfo)
                    {
                        tempUcChannelInfo = new UcREFChannelInfo();
                    }
                    else if (endInfo is DUTSignalEndInfo)
                    {
                        tempUcChannelInfo = new UcDUTChannelInfo();
                    }

                    if (endInfo.WireType == RTDWireType.Wire2)
                    {
                        tempUcChannelInfo.DataContext = endInfo;
                        tempUcChannelInfo.PreviewMouseDown += new MouseButtonEventHandler(this.UcDeviceChannelInfo_MouseDown);

                        if (isLeft)
                        {
                            destChannelContainer.gridTwoWireLeft.Visibility = System.Windows.Visibility.Visible;
                            destChannelContainer.gridTwoWireLeft.Children.Add(tempUcChannelInfo);
                            ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).SubChannelInfoA.AssociatedEndInfo = tempUcChannelInfo.DataContext as EndInfoBase;
                        }
                        else
                        {
                            destChannelContainer.gridTwoWireRight.Visibility = System.Windows.Visibility.Visible;
                            destChannelContainer.gridTwoWireRight.Children.Add(tempUcChannelInfo);
                            ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).SubChannelInfoB.AssociatedEndInfo = tempUcChannelInfo.DataContext as EndInfoBase;
                        }
                    }
                    else
                    {
                        tempUcChannelInfo.DataContext = endInfo;
                        tempUcChannelInfo.PreviewMouseDown += new MouseButtonEventHandler(this.UcDeviceChannelInfo_MouseDown);

                        if (endInfo.WireType == RTDWireType.Wire3)
                        {
                            destChannelContainer.gridThreeWire.Visibility = System.Windows.Visibility.Visible;
                            destChannelContainer.gridThreeWire.Children.Add(tempUcChannelInfo);
                            ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).AssociatedEndInfo = tempUcChannelInfo.DataContext as EndInfoBase;
                        }
                        else
                        {
                            destChannelContainer.gridFourWire.Visibility = System.Windows.Visibility.Visible;
                            destChannelContainer.gridFourWire.Children.Add(tempUcChannelInfo);
                            ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).AssociatedEndInfo = tempUcChannelInfo.DataContext as EndInfoBase;
                        }
                    }

                    ((MulitFunctionChannelSettingViewModel)DataContext).UUTList.Remove(endInfo);
                    ((MulitFunctionChannelSettingViewModel)DataContext).StandardEndInfoList.Remove(endInfo);
                }
            }
        }

        /// <summary>
        /// Places an end info on an unsplit channel. It needs a container with a channel binding, a
        /// pairing that passes JudgeCanMeasure and a container that shows no end-info control yet.
        /// An occupied channel is left unchanged and the end info stays in its pool. Two-wire goes
        /// to the centre grid, Wire3 to the three-wire grid and other types to the four-wire grid,
        /// with one channel-level association.
        /// </summary>
        public void ImitateEndInfoToConatainerWithoutSubChannel(DataAcquisitionChannelInfoBinding channelInfoBinding, UcChannelContainer destChannelContainer, EndInfoBase endInfo)
        {
            if (destChannelContainer != null && destChannelContainer.DataContext is DataAcquisitionChannelInfoBinding)
            {
                if (JudgeCanMeasure(destChannelContainer, endInfo))
                {

                    // The exact-type search lists both control types and their base, so any
                    // end-info control anywhere in the container counts as occupying it.
                    FrameworkElement instrument = FindChildElement(destChannelContainer, new System.Collections.Generic.List<Type>() { typeof(UcDUTChannelInfo), typeof(UcREFChannelInfo), typeof(UcChannelInfoBase) });

                    if (instrument == null)
                    {
                        UcChannelInfoBase tempUcChannelInfo = null;

                        if (endInfo is REFSignalEndInfo)
                        {
                            tempUcChannelInfo = new UcREFChannelInfo();
                        }
                        else if (endInfo is DUTSignalEndInfo)
                        {
                            tempUcChannelInfo = new UcDUTChannelInfo();
                        }

                        tempUcChannelInfo.DataContext = endInfo;
                        tempUcChannelInfo.PreviewMouseDown += new MouseButtonEventHandler(this.UcDeviceChannelInfo_MouseDown);

                        if (endInfo.WireType == RTDWireType.Wire2)
                        {
                            destChannelContainer.gridTwoWireCenter.Visibility = System.Windows.Visibility.Visible;
                            destChannelContainer.gridTwoWireCenter.Children.Add(tempUcChannelInfo);
                        }
                        else if (endInfo.WireType == RTDWireType.Wire3)
                        {
                            destChannelContainer.gridThreeWire.Visibility = System.Windows.Visibility.Visible;
                            destChannelContainer.gridThreeWire.Children.Add(tempUcChannelInfo);
                        }
                        else
                        {
                            destChannelContainer.gridFourWire.Visibility = System.Windows.Visibility.Visible;
                            destChannelContainer.gridFourWire.Children.Add(tempUcChannelInfo);
                        }

                        ((DataAcquisitionChannelInfoBinding)destChannelContainer.DataContext).AssociatedEndInfo = tempUcChannelInfo.DataContext as EndInfoBase;

                        ((MulitFunctionChannelSettingViewModel)DataContext).UUTList.Remove(endInfo);
                        ((MulitFunctionChannelSettingViewModel)DataContext).StandardEndInfoList.Remove(endInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Looks an instrument up in the pools. A DUT instrument matches the first UUTList entry
        /// with the same UUTID whose InputType, as a number, equals InstrumentIndex. A reference
        /// instrument takes the first StandardEndInfoList entry without comparing IDs. Other kinds,
        /// an empty pool or no match give null, including an end info already placed and so removed
        /// from its pool. Every UUTList entry visited is cast to DUTSignalEndInfo.
        /// </summary>
        public EndInfoBase GetEndInfo(MulitFunctionChannelSettingViewModel viewModel, DataAcquisitionChannelAssociatedInsBase associateInstrument)
        {
            EndInfoBase tempEndInfo = null;

            if (associateInstrument is DataAcquisitionChannelAssociatedDUT)
            {
                tempEndInfo = viewModel.UUTList.Where<EndInfoBase>
                                (t => ((DUTSignalEndInfo)t).DUTInfo.UUTID == associateInstrument.InstrumentID
                                    && (int)((DUTSignalEndInfo)t).InputType == associateInstrument.InstrumentIndex
                                    ).FirstOrDefault();
            }
            else if (associateInstrument is DataAcquisitionChannelAssociatedReference)
            {
                if (viewModel.StandardEndInfoList != null && viewModel.StandardEndInfoList.Count > 0)
                    tempEndInfo = viewModel.StandardEndInfoList[0];
            }

            return tempEndInfo;
        }

        #endregion
    }


}
