/*
 * Abstract base for a temperature test panel bound to one data-acquisition channel. The
 * constructor stores the test program view model and its calibration task. It then creates a
 * CollectionDataMuster sized by the current calibration item's cycles, and only after that calls
 * the virtual SetChannelInfo. SetChannelInfo copies the data-collection profile of the current set
 * point's subscribed solution onto the channel. SetChannelCJCnfo derives the channel's
 * cold-junction compensation from that solution's cool-end profile. The decimal-digit properties
 * push changes into CollectDataList, so collected data follows the panel's precision.
 */
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Base;
using Cal2.Dongles.Client.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using System.Collections.ObjectModel;
using Selbera.Domain.Thermology;
using System;
using Cal2.Wpf.Helpers;
using Selbera.Comm.Data.Common;

using Cal2.DataAccess.Config;
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase.Localization;
namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract class DeviceTestPanelBase : Cal2.Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// 是否需要设置测量通道
        /// </summary>
        private bool _IsNeedConfigChannel = true;

        private TemperatureTestProgramViewModelBase _TestProgramVM;
        public TemperatureTestProgramViewModelBase TestProgramVM
        {
            get {
                return _TestProgramVM;
            }
            set {
                SetPropertyValue(ref _TestProgramVM,value, () => TestProgramVM); 
            }
        }

        private TemperatureCalTask _CalTask;
        public TemperatureCalTask CalTask
        {
            get { return _CalTask; }
            set { SetPropertyValue(ref _CalTask, value, "CalTask"); }
        }

	    private DataAcquisitionChannelInfoBase _ChannelInfo;
	    public DataAcquisitionChannelInfoBase ChannelInfo
	    {
		    get { return _ChannelInfo;}
		    protected set 
            {
                // BindingChannelText is refreshed only when the channel reference actually
                // changes: null shows "/", and any other channel shows its Description.
                if(SetPropertyValue(ref _ChannelInfo,value,()=>ChannelInfo))
                {
                    BindingChannelText = value == null ? "/" :
                        value.Description;
                }
                
            }
	    }

        private CollectionDataMuster _CollectDataList;
        public CollectionDataMuster CollectDataList
        {
            get { return _CollectDataList; }
            set { SetPropertyValue(ref _CollectDataList, value, "CollectDataList"); }
        }

        /// <summary>
        /// 是否允许进入设置
        /// </summary>
        public bool IsNeedConfigChannel
        {
            get
            {
                return _IsNeedConfigChannel;
            }
            set
            {
                SetPropertyValue(ref _IsNeedConfigChannel, value, "IsNeedConfigChannel");
            }
        }

        private string _BindingChannelText;
        public string BindingChannelText
        {
            get
            {
                return _BindingChannelText;
            }
            set {
                SetPropertyValue(ref _BindingChannelText,value,()=>BindingChannelText);
            }
        }

        private int _DecimalDigits=4;
        public int DecimalDigits
        {
            get
            {
                return _DecimalDigits;
            }
            set
            {
                // A value is forwarded to CollectDataList only on a real change and only once the
                // list exists, so the field's initial 4 is not sent through this setter.
                if (SetPropertyValue(ref _DecimalDigits, value, () => DecimalDigits))
                {
                    if (CollectDataList != null)
                        CollectDataList.SetDecimalDigits(value);
                }
            }
        }

        private int _DecimalDigits_T=2;
        public int DecimalDigits_T
        {
            get { return _DecimalDigits_T;}
            set {
                // Follows the same rule as DecimalDigits, for the temperature digits, whose
                // initial value is 2.
                if (SetPropertyValue(ref _DecimalDigits_T, value, () => DecimalDigits_T))
                {
                    if (CollectDataList != null)
                        CollectDataList.SetDecimalDigits_T(value);
                }
            }
        }

        private CollectionDataMuster _RtpDataList;
        public CollectionDataMuster RtpDataList {
            get
            {
                return _RtpDataList;
            }
            set {
                SetPropertyValue(ref _RtpDataList,value,"RtpDataList");
            }
        }

        private CollectionDataBase _SwitchValue;
        public CollectionDataBase SwitchValue {
            get
            {
                return _SwitchValue;
            }

            set {

                SetPropertyValue(ref _SwitchValue, value, () => SwitchValue); 
            }
        }

        private CollectionDataBase _TestPanelData;
        public CollectionDataBase TestPanelData {
            get
            {
                return _TestPanelData;
            }

            set {
                SetPropertyValue(ref _TestPanelData, value, () => TestPanelData); 
            }
        }

        private ObservableCollection<DataAcquisitionChannelInfoBase> _ChannelInfos;
        public ObservableCollection<DataAcquisitionChannelInfoBase> ChannelInfos
        {
            get { return _ChannelInfos; }
            protected set {
                SetPropertyValue(ref _ChannelInfos, value, () => ChannelInfos); 
                
            }
        }

        private bool _IsEnableMultichannel;
        public bool IsEnableMultichannel
        {
            get { return _IsEnableMultichannel; }
            set { SetPropertyValue(ref _IsEnableMultichannel, value, () => IsEnableMultichannel); }
        }

        #region Commands

        public Cal2.Windows.Interfaces.IDelegateCommand TestPanelClickCommand { get; protected set; }
        #endregion



        /// <summary>
        /// tpViewModel must not be null and must have a current calibration item, since Cycles is
        /// read from it.
        /// </summary>
        public DeviceTestPanelBase(TemperatureTestProgramViewModelBase tpViewModel, DataAcquisitionChannelInfoBase channelInfo)
        {
            TestProgramVM = tpViewModel;
            CalTask = tpViewModel.CalibrationTask;
            // The list is created before SetChannelInfo, so overrides and subclass setters that
            // update it find it in place.
            CollectDataList = new CollectionDataMuster(this, tpViewModel.CurrentCalibrationItem.Cycles);
            // This virtual call runs a subclass override before the subclass constructor body has
            // assigned that subclass's own fields.
            SetChannelInfo(channelInfo);
        }

        public virtual void SetChannelInfo(DataAcquisitionChannelInfoBase channel)
        {
            // The channel is assigned first so that ChannelInfo and BindingChannelText reflect it
            // even when it is null; with a null channel nothing else is set.
            ChannelInfo = channel;
            if (ChannelInfo != null)
            {
                var solutionDataCollect = TestProgramVM.CurrentSetPoint.SubscribedTestSolution.DataCollectProfile;
                ChannelInfo.Rate = solutionDataCollect.Rate;
                ChannelInfo.LeaveOutExtremums = solutionDataCollect.LeaveOutExtremums;
                ChannelInfo.Times = solutionDataCollect.DataCollectTimes;
                // The profile's filtering method is used only when soft filtering is enabled.
                // Otherwise the channel is forced to no filtering, whatever method the profile
                // holds.
                if (solutionDataCollect.EnableSoftFilter)
                    ChannelInfo.DataFilterMethod = solutionDataCollect.FilteringMethod;
                else
                    ChannelInfo.DataFilterMethod = DataCollectorFilteringMethod.None;

                // Without a current calibration item the channel keeps its earlier item type. The
                // write goes through the parameter, which is the same object as ChannelInfo here.
                if(TestProgramVM.CurrentCalibrationItem!=null)
                    channel.CurrentCalItemType=(int)TestProgramVM.CurrentCalibrationItem.Type;
            }
        }

        /// <summary>
        /// Sets the cold-junction type and, only for fixed compensation, the fixed value in
        /// Celsius. Nothing happens without a channel.
        /// </summary>
        protected virtual void SetChannelCJCnfo()
        {
            if (ChannelInfo == null)
                return;
            SolutionCoolendProfile solutionCoolend = TestProgramVM.CurrentSetPoint.SubscribedTestSolution.CoolendProfile;
            // In the senior model the type comes from the channel profile's own selection, and the
            // solution supplies only the fixed temperature.
            if (solutionCoolend.IsSeniorCJCConfigModel)
            {
                ChannelInfo.CJCType = ChannelInfo.ChannelProfile.SelectedCJCType.Type;
                if (ChannelInfo.CJCType == CJCType.FixCJC)
                    ChannelInfo.CJCFixedValue = solutionCoolend.FixedCoolTemperature.ToOtherUnit(TemperatureUnit.C).Value;
            }
            else
            {
                // In the simple model, automatic measurement picks inner or outer compensation
                // from EnableInnerCoolend, e.g. AutoMeasure true with EnableInnerCoolend false
                // gives OuterCJC. AutoMeasure false always gives FixCJC.
                if (solutionCoolend.AutoMeasure)
                {
                    ChannelInfo.CJCType = solutionCoolend.EnableInnerCoolend ? CJCType.InnerCJC : CJCType.OuterCJC;
                }
                else
                {
                    ChannelInfo.CJCType = CJCType.FixCJC;
                    ChannelInfo.CJCFixedValue = solutionCoolend.FixedCoolTemperature.ToOtherUnit(TemperatureUnit.C).Value;
                }

            }

        }
    }
}
