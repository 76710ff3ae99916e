/*
 * Holds one parallel-collector board's test setup (position, DUT type, measure type, supply type
 * and value, per-channel settings) as bindable view-model objects. Setting a non-null DUTType
 * raises OnDUTTypeChanged, whose handler, subscribed in the constructor, rebuilds
 * DUTMeasureTypeList. That list holds only the measure types whose IDs the DUT type lists. Each
 * ParallelCollectorChannelParameterInfo keeps its Positioin mirrored into its ChannelDataInfo.
 * That data object and IsMyTest are excluded from binary serialization.
 */
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Cal2.Device.Base
{
    /// <summary>
    /// 并结PCBA板的通道测试参数
    /// </summary>
    [Serializable]
    public class ParallelCollectorBoardParameterInfo : SimpleViewModel
    {
        /// <summary>
        /// Raised by the DUTType setter for every non-null assignment. Handlers run in subscription
        /// order, so the constructor's own handler runs before any added later.
        /// </summary>
        public event OnDUTTypeChangedDelegate OnDUTTypeChanged;

        public ParallelCollectorBoardParameterInfo()
        {
            // Without this subscription, assigning DUTType would leave DUTMeasureTypeList
            // unchanged.
            OnDUTTypeChanged += new OnDUTTypeChangedDelegate(DUTTypeChangedMethod);
        }

        /// <summary>
        /// 位置，相当于是这个板的板ID
        /// </summary>
        private int _Positioin;
        public int Positioin
        {
            get { return _Positioin; }
            set { SetPropertyValue(ref _Positioin, value, "Positioin"); }
        }

        /// <summary>
        /// 并结板的序列号
        /// </summary>
        private string _SerialNumber;
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { _SerialNumber = value; }
        }

        /// <summary>
        /// DUT类型
        /// </summary>
        private ParallelCollectorDUTType _DUTType ;
        public ParallelCollectorDUTType DUTType
        {
            get { return _DUTType; }
            set 
            { 
                // The field is stored before the event fires, because DUTTypeChangedMethod reads
                // DUTType.MeasureTypeIDs and must see the new value.
                SetPropertyValue(ref _DUTType , value, "DUTType");
                // A null DUTType is stored but fires nothing, so DUTMeasureTypeList keeps the
                // entries of the previous DUT type. The setter ignores what SetPropertyValue
                // returns, so assigning the same non-null value again still rebuilds the list.
                if (value != null && OnDUTTypeChanged != null)
                {
                    OnDUTTypeChanged();
                }
            }
        }

        /// <summary>
        /// DUT测量类型
        /// </summary>
        private ParallelCollectorDUTMeasureType _MeasureType;
        public ParallelCollectorDUTMeasureType MeasureType
        {
            get { return _MeasureType; }
            set { SetPropertyValue(ref _MeasureType, value, "MeasureType"); }
        }

        /// <summary>
        /// 供电类型
        /// </summary>
        private ParallelCollectorSupplyType _SupplyType;
        public ParallelCollectorSupplyType SupplyType
        {
            get { return _SupplyType; }
            set { SetPropertyValue(ref _SupplyType, value, "SupplyType"); }
        }

        /// <summary>
        /// 供电电压
        /// </summary>
        private double _SupplyValue;
        public double SupplyValue
        {
            get { return _SupplyValue; }
            set { SetPropertyValue(ref _SupplyValue, value, "SupplyValue"); }
        }

        /// <summary>
        /// 通道信息
        /// </summary>
        private List<ParallelCollectorChannelParameterInfo> _ChannelInfoList = new List<ParallelCollectorChannelParameterInfo>();
        /// <summary>
        /// This is a plain List, so adding or removing channels raises no collection notification;
        /// only replacing the whole list goes through SetPropertyValue.
        /// </summary>
        public List<ParallelCollectorChannelParameterInfo> ChannelInfoList
        {
            get { return _ChannelInfoList; }
            set { SetPropertyValue(ref _ChannelInfoList, value, "ChannelInfoList"); }
        }

        /// <summary>
        /// 测量类型列表
        /// </summary>
        private ObservableCollection<ParallelCollectorDUTMeasureType> _DUTMeasureTypeList = new ObservableCollection<ParallelCollectorDUTMeasureType>();
        /// <summary>
        /// This list is rebuilt by DUTTypeChangedMethod. Replacing it through this setter, rather
        /// than editing the old collection, lets SetPropertyValue handle the change.
        /// </summary>
        public ObservableCollection<ParallelCollectorDUTMeasureType> DUTMeasureTypeList
        {
            get { return _DUTMeasureTypeList; }
            set { SetPropertyValue(ref _DUTMeasureTypeList, value, "DUTMeasureTypeList"); }
        }

        /// <summary>
        /// 当发生DUT改变时进行逻辑处理
        /// </summary>
        private void DUTTypeChangedMethod()
        {
            // Unknown is not in this list, so it can never appear in the result. The order here,
            // with Type_12V_Transmitter after Type_Pulse, is the order the UI list gets, whatever
            // order MeasureTypeIDs uses.
            List<ParallelCollectorDUTMeasureType> allDUTMeasureTypeList = new List<ParallelCollectorDUTMeasureType>
                {
                     ParallelCollectorDUTMeasureType.Type_30mA
                    ,ParallelCollectorDUTMeasureType.Type_300mV
                    ,ParallelCollectorDUTMeasureType.Type_2V
                    ,ParallelCollectorDUTMeasureType.Type_12V
                    ,ParallelCollectorDUTMeasureType.Type_40V
                    ,ParallelCollectorDUTMeasureType.Type_Hz
                    ,ParallelCollectorDUTMeasureType.Type_Switch
                    ,ParallelCollectorDUTMeasureType.Type_Pulse
                    ,ParallelCollectorDUTMeasureType.Type_12V_Transmitter
                    ,ParallelCollectorDUTMeasureType.Type_Temperature_PT100
                    ,ParallelCollectorDUTMeasureType.Type_Resistance
                };
            // Matching is by ID, not by instance. For example, MeasureTypeIDs {20, 10} yields
            // [Type_30mA, Type_300mV], and IDs matching no entry are dropped.
            List<ParallelCollectorDUTMeasureType> tmpDUTMeasureTypeList = new List<ParallelCollectorDUTMeasureType>(allDUTMeasureTypeList.Where(t => DUTType.MeasureTypeIDs.Contains(t.ID)));
            ObservableCollection<ParallelCollectorDUTMeasureType> measureTypeList = new ObservableCollection<ParallelCollectorDUTMeasureType>();
            tmpDUTMeasureTypeList.ForEach(t => measureTypeList.Add(t));
            DUTMeasureTypeList = measureTypeList;
        }
    }

    /// <summary>
    /// 通道参数信息
    /// </summary>
    [Serializable]
    public class ParallelCollectorChannelParameterInfo : SimpleViewModel
    {
        /// <summary>
        /// 位置
        /// </summary>
        private int _Positioin;
        public int Positioin
        {
            get { return _Positioin; }
            // The value is read back through the getter after SetPropertyValue stores it. The
            // ChannelDataInfo getter creates the data object if needed, so this copy never meets a
            // null.
            set { SetPropertyValue(ref _Positioin, value, "Positioin"); ChannelDataInfo.Positioin = Positioin; }
        }

        /// <summary>
        /// 所属板信息
        /// </summary>
        private ParallelCollectorBoardParameterInfo _BoardInfo;
        /// <summary>
        /// XmlSerializer skips this board link, so after XML loading it stays null until code
        /// assigns it again.
        /// </summary>
        [XmlIgnore]
        public ParallelCollectorBoardParameterInfo BoardInfo
        {
            get { return _BoardInfo; }
            set { SetPropertyValue(ref _BoardInfo, value, "BoardInfo"); }
        }

        /// <summary>
        /// 是否使能
        /// </summary>
        private bool _Enable;
        public bool Enable
        {
            get { return _Enable; }
            set { SetPropertyValue(ref _Enable, value, "Enable"); }
        }

        /// <summary>
        /// 通道数据
        /// </summary>
        [NonSerialized]
        private ParallelCollectorChannelInfo _ChannelDataInfo = new ParallelCollectorChannelInfo();
        public ParallelCollectorChannelInfo ChannelDataInfo
        {
            // After binary deserialization the [NonSerialized] field is null. The getter then
            // recreates it on first access and copies the stored position, so it matches Positioin
            // again.
            get { if (_ChannelDataInfo == null) { _ChannelDataInfo = new ParallelCollectorChannelInfo(); _ChannelDataInfo.Positioin = _Positioin; } return _ChannelDataInfo; }
            set { SetPropertyValue(ref _ChannelDataInfo, value, "ChannelDataInfo"); }
        }

        /// <summary>
        /// 是否是我的测试
        /// </summary>
        [NonSerialized]
        private bool _IsMyTest = true;
        /// <summary>
        /// Because the backing field is [NonSerialized] and binary deserialization does not run
        /// field initializers, a deserialized channel reads false here rather than the initial
        /// true.
        /// </summary>
        public bool IsMyTest
        {
            get
            {
                return _IsMyTest;
            }
            set
            {
                SetPropertyValue(ref _IsMyTest, value, "IsMyTest");
            }
        }
    }
}
