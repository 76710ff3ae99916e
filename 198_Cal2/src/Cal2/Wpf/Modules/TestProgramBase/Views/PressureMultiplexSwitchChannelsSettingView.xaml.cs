/*
 * Lets the user assign units under test to the numbered channels of pressure multiplex switches.
 * It draws one PressureMulitplexSwitch control per switch and one UUTInfo tile per unit. When the
 * DataContext is set, InitControl rebuilds both panels from the view model's lists: each unit
 * whose saved channel and device index match a shown switch goes into that channel, and the rest
 * wait in the unassigned panel. Dropping a tile on the group box returns it to that panel, the
 * auto button fills free channels in order, and reset wipes every assignment. The view model's
 * RefreshViewControlEvent triggers a rebuild after units are released from switches that have left
 * its list.
 */
#pragma warning disable 1591

namespace Cal2.Wpf.Modules.TestProgramBase.Views {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
    using Cal2.Windows.UI;
    using System.Collections.Generic;
    using Cal2.DomainModel.TestConfiguration;
    using System.Linq;
    using Cal2.Wpf.Modules.TestProgramBase.Controls;
    using System.Windows.Documents;

    [ExportUIVisualizer("PressureMultiplexSwitchChannelsSettingView")]
    public partial class PressureMultiplexSwitchChannelsSettingView : Cal2.Metro.Controls.MetroWindow {

        /// <summary>
        /// Holds the switch list reference taken by the last InitControl. The refresh handler
        /// compares it against the view model's current list to find switches whose HostDeviceIndex
        /// no longer appears.
        /// </summary>
        List<ConfigurableDevice> AllPressureMultiplexSwitchs;

        public PressureMultiplexSwitchChannelsSettingView()
        {
            InitializeComponent();           
        }


        /// <summary>
        /// Passes the view model's rear and front image keys to the image viewer. It must run only
        /// after the DataContext holds a PressureMultiplexSwitchChannelsSettingViewModel, because
        /// both keys are read through that cast.
        /// </summary>
        private void InitFlipViewImages()
        {
            ppView.RearPanelImageNameKey = (this.DataContext as PressureMultiplexSwitchChannelsSettingViewModel).RearPanelImageNameKey;
            ppView.FrontPanelImageNameKey = (this.DataContext as PressureMultiplexSwitchChannelsSettingViewModel).FrontPanelImageNameKey;

            ppView.CanShowImage = true;
            ppView.Init();          

        }


        private void wndScanUUT_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on each non-null DataContext assignment: it subscribes to the refresh event,
            // then builds the switch and unit panels before loading the images.
            if (this.DataContext != null)
            {
                (this.DataContext as PressureMultiplexSwitchChannelsSettingViewModel).RefreshViewControlEvent += new Action(PressureMultiplexSwitchChannelsSettingView_RefreshViewControlEvent);
                InitControl();
                InitFlipViewImages();
            }
        }

        /// <summary>
        /// For each switch from the last build that no longer matches any HostDeviceIndex in the
        /// view model, this handler takes that switch control's units, adds copies with channel and
        /// device index 0 to the unassigned panel and empties the control's UUTInfoList.
        /// InitControl then rebuilds everything from the current lists.
        /// </summary>
        void PressureMultiplexSwitchChannelsSettingView_RefreshViewControlEvent()
        {
            if (AllPressureMultiplexSwitchs != null)
            {
                foreach (var multiplexSwitchs in AllPressureMultiplexSwitchs)
                {
                    // Example: if the last build had switches with HostDeviceIndex 1 and 2 and the
                    // view model now lists only 1, then only the control for switch 2 is searched
                    // for units.
                    if (!(this.DataContext as PressureMultiplexSwitchChannelsSettingViewModel).AllPressureMultiplexSwitchs.Any(t => t.CurrentCommunicationConfig.HostDeviceIndex == multiplexSwitchs.CurrentCommunicationConfig.HostDeviceIndex))
                    {
                        foreach (PressureMulitplexSwitch multiplex in mulitplexswitchContainer.Children)
                        {
                            if (multiplex.Device.CurrentCommunicationConfig.HostDeviceIndex == multiplexSwitchs.CurrentCommunicationConfig.HostDeviceIndex)
                            {
                                // GetUUTInfoList is called before UUTInfoList is read, and the
                                // list is cleared afterwards whether or not it held any units.
                                multiplex.GetUUTInfoList();
                                if (multiplex.UUTInfoList.Count > 0)
                                {
                                    foreach (UUTInfo uutInfo in multiplex.UUTInfoList)
                                    {
                                        UUTInfo info = new UUTInfo(uutInfo);
                                        info.Margin = new Thickness(5);
                                        // Zeroing both fields marks the unit as unassigned, and
                                        // that is exactly what InitControl tests when it decides
                                        // to keep a unit out of the channel grids.
                                        info.UUTPanelInfo.ChannelNum = 0;
                                        info.UUTPanelInfo.DeviceIndex = 0;
                                        uutContainer.Children.Add(info);
                                    }
                                }
                                multiplex.UUTInfoList.Clear();
                            }
                        }
                    }
                }
            }
            InitControl();
        }

        /// <summary>
        /// Clears both panels and creates one switch control per switch, each with its UUTWrapPanel
        /// pointed at the unassigned panel. Only then does it place a tile for each panel view
        /// model that needs a channel. The switch controls are added first so that the
        /// HostDeviceIndex lookup below can find them.
        /// </summary>
        void InitControl()
        {
            mulitplexswitchContainer.Children.Clear();
            uutContainer.Children.Clear();
            AllPressureMultiplexSwitchs = (this.DataContext as PressureMultiplexSwitchChannelsSettingViewModel).AllPressureMultiplexSwitchs;
            foreach (var multiplexSwitchs in AllPressureMultiplexSwitchs)
            {
                PressureMulitplexSwitch multiplex = new PressureMulitplexSwitch();
                multiplex.Margin = new Thickness(5);
                multiplex.DataContext = multiplexSwitchs;
                multiplex.Device = multiplexSwitchs;
                multiplex.UUTWrapPanel = uutContainer;
                multiplex.HorizontalAlignment = HorizontalAlignment.Stretch;
                mulitplexswitchContainer.Children.Add(multiplex);
            }

            foreach (UUTTestPanelViewModelBase uut in (this.DataContext as PressureMultiplexSwitchChannelsSettingViewModel).UUTPanelList)
            {
                if (!uut.UUTInfo.IsNeedConfigChannel)
                {
                    continue;
                }

                UUTInfo info = new UUTInfo();
                info.DataContext = uut;
                info.UUTPanelInfo = uut;
                info.ToolTip = uut.UUTInfo.GetUUTToolTip();
                // A unit counts as placed only when both ChannelNum and DeviceIndex are nonzero.
                // If no switch has a matching HostDeviceIndex, the unit goes to the unassigned panel.
                if (info.UUTPanelInfo.ChannelNum != 0 && info.UUTPanelInfo.DeviceIndex != 0
                    && mulitplexswitchContainer.Children.OfType<PressureMulitplexSwitch>().Any(m => m.Device.CurrentCommunicationConfig.HostDeviceIndex == info.UUTPanelInfo.DeviceIndex))
                {                 
                    // Example: a unit with ChannelNum 3 and DeviceIndex 2 goes into channel 3 of
                    // the first switch whose HostDeviceIndex is 2. That channel is made visible,
                    // the tile is marked operated, and the tile is recorded in UUTInfoList, which
                    // the refresh handler reads later.
                    foreach (PressureMulitplexSwitch multiplex in mulitplexswitchContainer.Children)
                    {                       
                        if (multiplex.Device.CurrentCommunicationConfig.HostDeviceIndex == info.UUTPanelInfo.DeviceIndex)
                        {
                            info.IsOperated = true;
                            multiplex.UUTInfoList.Add(info);
                            multiplex.GetCH_Grid(info.UUTPanelInfo.ChannelNum).Children.Add(info);
                            multiplex.SetCHVisibility(info.UUTPanelInfo.ChannelNum, Visibility.Visible);
                            break;
                        }
                    }
                }
                else
                {                 
                    info.Margin = new Thickness(5);
                    uutContainer.Children.Add(info);
                }

            }
        }

        /// <summary>
        /// Unlike InitControl, this clears every unit's assignment in the panel view models, lists
        /// those that need a channel in the panel, and creates fresh switch controls with
        /// empty channels.
        /// </summary>
        void ResetControl()
        {
            uutContainer.Children.Clear();
            foreach( UUTTestPanelViewModelBase uut in (this.DataContext as PressureMultiplexSwitchChannelsSettingViewModel).UUTPanelList )
            {
                UUTInfo info = new UUTInfo();
                info.Margin = new Thickness(5);
                info.DataContext = uut;
                info.UUTPanelInfo = uut;
                info.ToolTip = uut.UUTInfo.GetUUTToolTip();
                info.IsOperated = false;
                // The zeroing applies to every panel view model, including those whose tile is
                // then left out because they need no channel.
                info.UUTPanelInfo.ChannelNum=0;
                info.UUTPanelInfo.DeviceIndex = 0;
                
                if (uut.UUTInfo.IsNeedConfigChannel)
                    uutContainer.Children.Add(info);
            }

            // The switch controls are rebuilt after the units are reset, so no channel grid keeps
            // a tile from before.
            mulitplexswitchContainer.Children.Clear();

            foreach (var InstanOfMultiplexSwitch in (this.DataContext as PressureMultiplexSwitchChannelsSettingViewModel).AllPressureMultiplexSwitchs)
            {
                PressureMulitplexSwitch plexSwitch = new PressureMulitplexSwitch();
                plexSwitch.Margin = new Thickness(5);
                plexSwitch.DataContext = InstanOfMultiplexSwitch;
                plexSwitch.Device = InstanOfMultiplexSwitch;
                plexSwitch.UUTWrapPanel = uutContainer;
                mulitplexswitchContainer.Children.Add(plexSwitch);

            }
        }

        /// <summary>
        /// Only drags carrying data in the "Object" format are handled. The effect is Copy when the
        /// key states equal exactly ControlKey and Move otherwise; any other drag keeps its default
        /// effect.
        /// </summary>
        private void GroupBox_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("Object"))
            {

                if (e.KeyStates == DragDropKeyStates.ControlKey)
                {

                    e.Effects = DragDropEffects.Copy;
                }
                else
                {
                    e.Effects = DragDropEffects.Move;
                }

            }
        }

        /// <summary>
        /// The dragged data is taken as a UUTInfo tile, and its current parent panel is treated as
        /// the source. A Ctrl copy leaves the original where it is and adds an unoperated copy to
        /// the unassigned panel. A move detaches the tile, clears its assignment and adds it to
        /// that panel.
        /// </summary>
        private void GroupBox_Drop(object sender, DragEventArgs e)
        {        
            if (!e.Handled)
            {
                var g = (GroupBox)sender;
                var elementInfo = (UUTInfo)e.Data.GetData("Object");

                if (g != null && elementInfo != null)
                {
                    var spfrom = (Panel)VisualTreeHelper.GetParent(elementInfo);
                    if (spfrom != null)
                    {
                        if (e.KeyStates == DragDropKeyStates.ControlKey && e.AllowedEffects.HasFlag(DragDropEffects.Copy))

                        {
                            UUTInfo info = new UUTInfo(elementInfo);
                            info.IsOperated = false;
                            uutContainer.Children.Add(info);
                            e.Effects = DragDropEffects.Copy;

                        }
                        else if (e.AllowedEffects.HasFlag(DragDropEffects.Move))
                        {

                            // A WPF element has only one visual parent, so the tile must be
                            // removed from its source panel before uutContainer can take it.
                            spfrom.Children.Remove(elementInfo);                     
                            elementInfo.IsOperated = false;
                            elementInfo.UUTPanelInfo.ChannelNum = 0;
                            elementInfo.UUTPanelInfo.DeviceIndex = 0;
                            elementInfo.Margin = new Thickness(5);
                            uutContainer.Children.Add(elementInfo);
                            // If the source panel sits inside a StackPanel, that StackPanel is
                            // collapsed, which hides the slot the tile came from.
                            if (VisualTreeHelper.GetParent(spfrom) is StackPanel)
                                ((StackPanel)VisualTreeHelper.GetParent(spfrom)).Visibility = Visibility.Collapsed;
                            e.Effects = DragDropEffects.Move;
                        }
                    }
                }
            }
           
        }


        /// <summary>
        /// Walks the switches in panel order and their channels 1 to 6. For each free channel, a
        /// copy of the first unassigned tile gets that channel number and the switch's
        /// HostDeviceIndex, is shown in the channel grid, and the first tile is then removed; i
        /// counts the placements against the starting count. Example: 8 tiles and two empty
        /// switches fill channels 1–6 of the first switch and 1–2 of the second, then the method
        /// returns.
        /// </summary>
        private void Button_Click_Auto(object sender, RoutedEventArgs e)
        {
            int i=0;
            int count=uutContainer.Children.Count;
            foreach (var m in mulitplexswitchContainer.Children)
            {               
                var eachMultiplexSwitch = (PressureMulitplexSwitch)m;               
                int deviceIndex = eachMultiplexSwitch.Device.CurrentCommunicationConfig.HostDeviceIndex;

                if (i > count)
                    return;
               
                for (int j = 1; j <= 6;j++)
                {
                    if (i >= count)
                        return;

                    // The copy is made before the free-channel check. When channel j is occupied
                    // the copy is dropped, and the same first tile is tried on the next channel.
                    UUTInfo element = new UUTInfo((UUTInfo)uutContainer.Children[0]);
                    element.UUTPanelInfo.ChannelNum = j;
                    element.UUTPanelInfo.DeviceIndex = deviceIndex;                   
                    element.IsOperated = true;
                    if (!eachMultiplexSwitch.IsHasUUTInfo(j))
                    {                        
                        eachMultiplexSwitch.GetCH_Grid(j).Children.Add(element);
                        eachMultiplexSwitch.SetCHVisibility(j, Visibility.Visible);                     
                        uutContainer.Children.RemoveAt(0);
                        i++;
                    }
                }
            }
        }  

        private void Button_Click_Reset(object sender, RoutedEventArgs e)
        { 
            ResetControl();
        }
    }
}
