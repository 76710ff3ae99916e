/*
 * Describes one output signal of a remote-transmission device as a bindable view model. It holds
 * the signal kind, the RTD wiring and instrument type, the transmitter output range and unit, or a
 * list of child signals when it is multiplexed. Refresh derives the one-letter FunctionCode from
 * SignalType and OutputUnit and announces Description. The constructor and the SignalType and
 * OutputUnit setters call Refresh, so the code follows those values. For a multiplexed signal,
 * Description and GetFunctionCode walk the child list and combine each child's own text or code.
 */
using System;
using System.Collections.Generic;

using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Core;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Temperatures;

using Selbera.Domain;
using Selbera.Domain.Electricity;

namespace Cal2.MetrologyBase.Temperatures
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// 远传装置输出信号对象
    /// </summary>
    [Serializable]
    public class TeletransmissionSignalInfo : SimpleViewModel, ISequencedObject
    {
        #region 私有变量
        int _sequenceNumber;
        string _ID;
        TeletransmissionSignalType _SignalType = TeletransmissionSignalType.Thermometer;

        /// <summary>
        /// -1 means no instrument type has been chosen; the RTDSubUUTType getter then loads a fixed
        /// default and stores that type's ID here.
        /// </summary>
        int _RTDSubUUTTypeID = -1;
        /// <summary>
        /// Not serialized, so after deserialization only the ID survives and the getter reloads the
        /// object from it.
        /// </summary>
        [NonSerialized]
        UUTType _RTDSubUUTType;
        RTDWireType _RTDWire = RTDWireType.Wire4;

        /// <summary>
        /// The transmitter output defaults to 4 to 20 mA.
        /// </summary>
        double _OutputLRV = 4;
        double _OutputURV = 20;
        Unit _OutputUnit = CurrentUnit.mA;

        /// <summary>
        /// Children of a multiplexed signal; null until assigned.
        /// </summary>
        List<TeletransmissionSignalInfo> _MultiplexedSignalInfoList;

        string _FunctionCode;
        string _UnitBinding;
        #endregion

        #region Public Properties
        public int SequenceNumber
        {
            get { return _sequenceNumber; }
            set { this.SetPropertyValue<int>(ref _sequenceNumber, value, "SequenceNumber"); }
        }

        public string ID
        {
            get { return _ID; }
            set { this.SetPropertyValue<string>(ref this._ID, value, () => this.ID); }
        }

        public TeletransmissionSignalType SignalType
        {
            get { return _SignalType; }
            set
            {
                // Refresh runs only when the value changed, recomputing FunctionCode and
                // Description.
                if (this.SetPropertyValue<TeletransmissionSignalType>(ref _SignalType, value, () => this.SignalType))
                    this.Refresh();
            }
        }

        public int RTDSubUUTTypeID
        {
            get { return _RTDSubUUTTypeID; }
            // Private, so the ID changes only through the RTDSubUUTType getter or setter.
            private set { this.SetPropertyValue<int>(ref this._RTDSubUUTTypeID, value, () => this.RTDSubUUTTypeID); }
        }

        public UUTType RTDSubUUTType
        {
            get
            {
                if (this._RTDSubUUTType == null)
                {
                    // Resolves the type from the stored ID on first read. With no ID yet, it loads
                    // a fixed default ID and records the loaded type's ID, so later reads and
                    // serialization keep the same choice.
                    if (this.RTDSubUUTTypeID != -1)
                        this._RTDSubUUTType = UUTTypeHelper.GetTemperatureSubUUTType(this.RTDSubUUTTypeID);
                    else
                    {
                        //默认为3位半
                        this._RTDSubUUTType = UUTTypeHelper.GetTemperatureSubUUTType(20020000);
                        this.RTDSubUUTTypeID = this._RTDSubUUTType.UUTTypeID;
                    }
                }
                return this._RTDSubUUTType;
            }
            set
            {
                // A null value keeps the old ID, so the next read reloads the type for that ID
                // instead of returning null.
                if (value != null)
                    this.RTDSubUUTTypeID = value.UUTTypeID;
                this.SetPropertyValue<UUTType>(ref this._RTDSubUUTType, value, () => this.RTDSubUUTType);
            }
        }

        public RTDWireType RTDWire
        {
            get { return _RTDWire; }
            set
            {
                this.SetPropertyValue<RTDWireType>(ref this._RTDWire, value, () => this.RTDWire);
            }
        }

        public double OutputLRV
        {
            get { return _OutputLRV; }
            set
            {
                this.SetPropertyValue<double>(ref this._OutputLRV, value, () => this.OutputLRV);
            }
        }

        public double OutputURV
        {
            get { return _OutputURV; }
            set
            {
                this.SetPropertyValue<double>(ref this._OutputURV, value, () => this.OutputURV);
            }
        }

        public Unit OutputUnit
        {
            get { return _OutputUnit; }
            set
            {
                if (this.SetPropertyValue<Unit>(ref this._OutputUnit, value, () => this.OutputUnit))
                    this.Refresh();
            }
        }

        public List<TeletransmissionSignalInfo> MultiplexedSignalInfoList
        {
            get { return _MultiplexedSignalInfoList; }
            set
            {
                this.SetPropertyValue<List<TeletransmissionSignalInfo>>(ref this._MultiplexedSignalInfoList, value, () => this.MultiplexedSignalInfoList);
            }
        }

        /// <summary>
        /// 功能码
        /// “A”表示RTD电阻信号
        /// “I”表示电流信号
        /// “U”表示电压信号
        /// “T”表示温度计的输出为复现示值
        /// </summary>
        public string FunctionCode
        {
            get { return this._FunctionCode; }
            set { this.SetPropertyValue<string>(ref this._FunctionCode, value, () => this.FunctionCode); }
        }

        /// <summary>
        /// 数值存储单元
        /// 如果数值存储单元为V、mV，则电压表增益应选择X10；
        /// 如果数值存储单元为I、mA，则电压表增益选择为X100。
        /// </summary>
        public string UnitBinding
        {
            get { return this._UnitBinding; }
            set { this.SetPropertyValue<string>(ref this._UnitBinding, value, () => this.UnitBinding); }
        }

        public string Description
        {
            get
            {
                string description = SignalType.ToString();

                // Example: a transmitter gives "name (4~20)mA " with a trailing space; an RTD
                // gives the name, the wire name and the instrument type separated by commas.
                if (this.SignalType == TeletransmissionSignalType.RTD)
                    description = string.Format("{0}, {1}, {2}", this.SignalType, this.RTDWire.WireName, this.RTDSubUUTType.ToString());
                if (this.SignalType == TeletransmissionSignalType.Transmitter)
                    description = string.Format("{0} ({1}~{2}){3} ", this.SignalType, this.OutputLRV, this.OutputURV, this.OutputUnit.ToString());
                if (this.SignalType == TeletransmissionSignalType.Multiplexed)
                {
                    description = "";
                    // Each child adds "code description "; a line break goes between children but
                    // not after the last, and a child's own Description may itself walk a nested
                    // list.
                    if (this.MultiplexedSignalInfoList != null && this.MultiplexedSignalInfoList.Count > 0)
                    {
                        for (int i = 0; i < this.MultiplexedSignalInfoList.Count; i++)
                        {
                            description += string.Format("{0} {1} ", this.MultiplexedSignalInfoList[i].FunctionCode, this.MultiplexedSignalInfoList[i].Description);

                            if (i + 1 < this.MultiplexedSignalInfoList.Count)
                                description += Environment.NewLine;
                            else break;
                        }
                    }
                }

                return description;
            }
        }
        #endregion

        #region Constructors
        public TeletransmissionSignalInfo()
        {
            // Refresh then sets FunctionCode to "T", because the default kind is Thermometer.
            this.ID = Cal2Guid.NewGuid();
            this.Refresh();
        }
        #endregion
        #region Public Methods
        public void Refresh()
        {
            // A Multiplexed signal keeps whatever FunctionCode it had; its codes come from the
            // children through GetFunctionCode.
            if (this.SignalType == TeletransmissionSignalType.RTD)
                this.FunctionCode = "A";
            else if (this.SignalType == TeletransmissionSignalType.Transmitter)
                this.FunctionCode = this.OutputUnit == CurrentUnit.mA ? "I" : "U";
            else if (this.SignalType == TeletransmissionSignalType.Thermometer)
                this.FunctionCode = "T";

            this.RaisePropertyChanged(() => this.Description);
        }

        public string GetFunctionCode(string separator = ",")
        {
            string functionCode = string.Empty;
            // A multiplexed signal with a null list returns the empty string.
            if (this.SignalType != TeletransmissionSignalType.Multiplexed)
                functionCode = this.FunctionCode;
            else if (this.MultiplexedSignalInfoList != null)
            {
                foreach (TeletransmissionSignalInfo signalInfo in this.MultiplexedSignalInfoList)
                {
                    functionCode = string.IsNullOrEmpty(functionCode) ? signalInfo.FunctionCode : string.Format("{0}{1}{2}", functionCode, separator, signalInfo.FunctionCode);
                }
            }
            return functionCode;
        }
        #endregion
    }
}
