/*
 * Dialog view model that assigns test panels to the measuring channels of a multiplex switch
 * device. The constructor builds the panel name list with a blank first entry and reads the
 * channels from the device's CommInstance. It then calls InitialConfig, which creates one
 * ChannelConfigInfo row per channel. Those rows are then either matched automatically by
 * ResetConfig or given back the panels' previous board and channel assignments.
 * UUTSelectionChanged checks each combo-box choice against the channel's measuring capabilities
 * and keeps each panel on one channel at a time. Save rejects duplicate assignments, clears every
 * panel's channel fields, writes back description, board and channel number for each assigned
 * panel, and then closes with true.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.Device.Interfaces.Pressure;
using System.Collections.ObjectModel;
using System;
using System.ComponentModel;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class MultiplexSwitchChannelsSettingViewModel : ViewModel
    {
        #region 命令
        public IDelegateCommand SaveCommand { get; private set; }
        public IDelegateCommand ResetCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        //选择靶件回调
        public DelegateCommand<SelectionChangedEventArgs> UUTSelectionChangedCommand { get; private set; }
        #endregion


        #region 属性
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        private ObservableCollection<UUTTestPanelViewModelBase> _UUTPanelList;
        public ObservableCollection<UUTTestPanelViewModelBase> UUTPanelList
        {
            get { return _UUTPanelList; }
            set { SetPropertyValue(ref _UUTPanelList, value, "UUTPanelList"); }
        }

        private ConfigurableDevice _MultiplexSwitch;
        /// <summary>
        /// 待配置的测量装置
        /// </summary>
        public ConfigurableDevice MultiplexSwitch
        {
            get { return _MultiplexSwitch; }
            set { SetPropertyValue(ref _MultiplexSwitch, value, () => MultiplexSwitch); }
        }

        private ObservableCollection<DataAcquisitionChannelInfo> _Channels;
        /// <summary>
        /// 待配置的通道列表
        /// </summary>
        public ObservableCollection<DataAcquisitionChannelInfo> Channels
        {
            get { return _Channels; }
            set { SetPropertyValue(ref _Channels, value, () => Channels); }
        }

        private ObservableCollection<ChannelConfigInfo> _ChannelConfigs;
        /// <summary>
        /// 配置结果
        /// </summary>
        public ObservableCollection<ChannelConfigInfo> ChannelConfigs
        {
            get { return _ChannelConfigs; }
            set { SetPropertyValue(ref _ChannelConfigs, value, () => ChannelConfigs); }
        }
        /// <summary>
        /// 添加变更，是否显示
        /// </summary>
        public bool IsShowChannelConfigs
        {
            get
            {
                // False both when the rows are null and when there are no rows.
                return ChannelConfigs != null && ChannelConfigs.Count > 0;
            }
        }


        private ObservableCollection<string> _UUTPanelStringList;
        /// <summary>
        /// 所有靶件列表
        /// </summary>
        public ObservableCollection<string> UUTPanelStringList
        {
            get { return _UUTPanelStringList; }
            set { SetPropertyValue(ref _UUTPanelStringList, value, () => UUTPanelStringList); }
        }
        #endregion

        #region 构造函数
        public MultiplexSwitchChannelsSettingViewModel(ObservableCollection<UUTTestPanelViewModelBase> uutPanelList, ConfigurableDevice multiplexSwitch)
        {
            SaveCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            ResetCommand = new DelegateCommand(ResetConfig);
            UUTSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(UUTSelectionChanged);

            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_BOARDSETTINGS");
            UUTPanelList = uutPanelList;
            MultiplexSwitch = multiplexSwitch;
            UUTPanelStringList = new ObservableCollection<string>();
            // The blank first entry lets a channel be left without a panel, and
            // UUTSelectionChanged selects index 0 to return a row to it.
            UUTPanelStringList.Add(string.Empty);
            foreach (var uutPanel in UUTPanelList)
            {
                UUTPanelStringList.Add(uutPanel.PanelName);
            }
            //获取待配置的Channels
            Channels = new ObservableCollection<DataAcquisitionChannelInfo>((multiplexSwitch.CommInstance as IPressureSwitchOfChannelCount).Channels);

            // InitialConfig needs Channels and UUTPanelList already set, so it must run last.
            InitialConfig();
        }
        #endregion

        #region 命令事件
        /// <summary>
        /// 保存配置
        /// </summary>
        private void Save()
        {
            //待保存控件可配置通道描述的列表
            var saveChannelsList = new System.Collections.Generic.List<string>();
            //验证测量装置配置是否存在重复的
            //为每个ChannelConfigInfo插入了默认的“编辑框”，因此用户可能存在蔑视的情况下保存,因此在这里需要验证一下
            for (int i = 0; i < this.ChannelConfigs.Count; i++)
            {
                // Blank rows are skipped, so several unassigned channels never count as
                // duplicates.
                if (!string.IsNullOrEmpty(this.ChannelConfigs[i].InstrumentSampleInfo))
                {
                    if (!saveChannelsList.Contains(this.ChannelConfigs[i].InstrumentSampleInfo))
                        saveChannelsList.Add(this.ChannelConfigs[i].InstrumentSampleInfo);
                    else
                    {
                        // Returning here, before the clearing loop below, leaves every panel's
                        // existing channel fields unchanged.
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_PARALLELCOLLECTOR_CHANNELERRORRECONFIG"));
                        return;
                    }
                }
            }

            // Every panel is reset first, so a panel left out of this configuration ends with
            // ChannelNum 0. InitialConfig reads that value as unconfigured next time.
            foreach (var uutPanel in this.UUTPanelList)
            {
                uutPanel.ChannelName = string.Empty;
                uutPanel.BoardNum = 0;
                uutPanel.ChannelNum = 0;
            }

            for (int i = 0; i < this.ChannelConfigs.Count; i++)
            {
                if (!string.IsNullOrEmpty(this.ChannelConfigs[i].InstrumentSampleInfo))
                {
                    // Panels are found by name. If two panels share a name, only the first one
                    // receives this channel.
                    var uutPanel = this.UUTPanelList.FirstOrDefault(p => p.PanelName == ChannelConfigs[i].InstrumentSampleInfo);
                    if (uutPanel != null)
                    {
                        uutPanel.ChannelName = this.ChannelConfigs[i].ChannelInfo.Description;
                        uutPanel.BoardNum = this.ChannelConfigs[i].ChannelInfo.BoardInfo.BoardNumber.Value;
                        uutPanel.ChannelNum = this.ChannelConfigs[i].ChannelInfo.ChannelNumber;
                    }
                }
            }

            RaiseCloseRequest(true);
        }
        /// <summary>
        /// 初始化页面数据
        /// </summary>
        private void InitialConfig()
        {
            // One fresh row per channel, in the order Channels returns them, each with no panel
            // assigned yet.
            this.ChannelConfigs = new ObservableCollection<ChannelConfigInfo>();
            if (Channels != null)
            {
                for (int i = 0; i < Channels.Count; i++)
                {
                    this.ChannelConfigs.Add(new ChannelConfigInfo()
                    {
                        //初始：假定Channels返回的顺序与配置一致
                        ChannelInfo = Channels[i]
                    });
                }
            }

            //根据通道类型的多少来判断是否需要自动进行匹配
            var channelTypeList = this.UUTPanelList.Select(t => t.ChannelNum).Distinct().ToList();

            //此化时，需要自动匹配
            if (channelTypeList.Count == 1 && channelTypeList[0] == 0)
            {
                // Auto-matching runs only when every panel's ChannelNum is 0. For example, panels
                // with 0, 0, 0 give the single value {0} and are matched here, while 0 and 3 give
                // two values and keep their stored assignments. An empty panel list gives no
                // values and takes the else branch, which does nothing.
                ResetConfig();
            }
            else//保留上次配置
            {
                // Each panel goes back to the row whose board number and channel number equal its
                // stored BoardNum and ChannelNum. A panel whose pair matches no channel stays
                // unassigned.
                for (int i = 0; i < this.UUTPanelList.Count; i++)
                {
                    var configItem = this.ChannelConfigs.FirstOrDefault(t => t.ChannelInfo.BoardInfo.BoardNumber == this.UUTPanelList[i].BoardNum &&
                        t.ChannelInfo.ChannelNumber == this.UUTPanelList[i].ChannelNum);
                    if (configItem != null)
                    {
                        configItem.UUTInfo = this.UUTPanelList[i].UUTInfo;
                        configItem.InstrumentSampleInfo = this.UUTPanelList[i].PanelName;
                    }
                }
            }
        }
        /// <summary>
        /// 自动匹配
        /// </summary>
        private void ResetConfig()
        {
            //UUTInfo为自动分配时使用，之前有值，说明上一次已经自动分配上了，所以必须清空
            foreach (var configItem in this.ChannelConfigs)
            {
                // Both fields are cleared first, because a row that still holds an earlier UUTInfo
                // would be excluded by the UUTInfo == null filter below.
                configItem.UUTInfo = null;
                configItem.InstrumentSampleInfo = null;
            }

            for (int i = 0; i < this.UUTPanelList.Count; i++)
            {
                // Only as many panels as there are rows are considered. With 5 panels and 3
                // channels, the panels at indexes 3 and 4 are never tried.
                if (this.ChannelConfigs.Count > i)
                {
                    // First free fit: each panel takes the first untaken row whose capabilities
                    // include the panel's current measuring gear, or none if no row fits. For
                    // example, with row A measuring pressure and row B pressure and temperature, a
                    // temperature panel taken first gets B, and a pressure panel after it gets A.
                    var configItem = this.ChannelConfigs.Where(t =>t.UUTInfo == null && t.ChannelInfo.MeasuringCapabilitys.Contains(this.UUTPanelList[i].UUTInfo.PresentMeasuringGear)).FirstOrDefault();
                    if (configItem != null)
                    {
                        configItem.UUTInfo = this.UUTPanelList[i].UUTInfo;
                        configItem.InstrumentSampleInfo = this.UUTPanelList[i].PanelName;
                    }
                }
            }
        }
        /// <summary>
        /// 选择靶件
        /// </summary>
        private void UUTSelectionChanged(SelectionChangedEventArgs e)
        {
            // Only combo boxes whose DataContext is a ChannelConfigInfo row are handled; other
            // selection changes are ignored.
            var comboBox = e.Source as System.Windows.Controls.ComboBox;
            if (comboBox != null && comboBox.DataContext is ChannelConfigInfo)
            {
                var channelConfigItem = comboBox.DataContext as ChannelConfigInfo;
                //选择切换了靶件
                if (channelConfigItem != null)
                {
                    if (e.AddedItems != null && e.AddedItems.Count > 0)
                    {
                        // The new item is a panel name. The blank entry matches no panel, so it
                        // passes without a capability check.
                        string uutSample = e.AddedItems[0].ToString();
                        var uut = this.UUTPanelList.Where(t => t.PanelName == uutSample).FirstOrDefault();
                        if (uut != null)
                        {
                            if (!channelConfigItem.ChannelInfo.MeasuringCapabilitys.Contains(uut.UUTInfo.PresentMeasuringGear))
                            {
                                // An incompatible choice is undone: the row returns to the
                                // previously selected panel, or to the blank entry when there was
                                // none.
                                if (e.RemovedItems != null && e.RemovedItems.Count > 0)
                                    channelConfigItem.InstrumentSampleInfo = e.RemovedItems[0].ToString();
                                else
                                    (e.Source as System.Windows.Controls.ComboBox).SelectedIndex = 0;

                                // The tip names the channel and the panel's gear, built from the
                                // gear description followed by its gear type.
                                string gearInfo = uut.UUTInfo.PresentMeasuringGear.Description + uut.UUTInfo.PresentMeasuringGear.MeasuringGearType();
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CHECK_CHANNEL_GEAR"), channelConfigItem.ChannelInfo.BindingDescription,gearInfo));
                            }

                        }
                    }
                }

                //在另外的下来框中消除当前通道的靶件
                if(!string.IsNullOrEmpty(channelConfigItem.InstrumentSampleInfo))
                {
                    // This keeps each panel on at most one channel. If rows 1 and 3 both end up
                    // holding panel P after a choice in row 3, row 1 is cleared to empty.
                    foreach (var item in this.ChannelConfigs)
                    {
                        if (item == channelConfigItem)
                            continue;
                        if (item.InstrumentSampleInfo == channelConfigItem.InstrumentSampleInfo)
                            item.InstrumentSampleInfo = string.Empty;
                    }
                }
            }
        }
        /// <summary>
        /// 取消设置
        /// </summary>
        private void Cancel()
        {
            // Panel fields are written only in Save, so closing with false leaves every panel as
            // it was.
            RaiseCloseRequest(false);
        }

        #endregion

    }
}
