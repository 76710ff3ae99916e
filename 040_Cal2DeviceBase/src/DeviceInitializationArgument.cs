/*
 * Carries the settings a device needs to initialize: the UUT type and subtype, the interfaces a
 * reference source must implement, pressure set points and range, the transmitter output signal,
 * the multimeter rate, switch and RTD options and the IO module parameters. Nearly all members are
 * plain properties with no checks; ContainInterface is the only logic and tests whether
 * InterfaceTypes covers a requested set of types. InitializeException is a slot for a device
 * exception.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase;
using System.Xml.Serialization;
using Cal2.Device.Base.Exceptions;
using Selbera.Domain;
using Cal2.DomainModel;
using Selbera.Comm.Data.Common;
using System.Collections.ObjectModel;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Device.Base
{
    /// <summary>
    /// 设备自动连接参数
    /// </summary>
    public class DeviceInitializationArgument
    {
        /// <summary>
        /// 真值源的测试类型
        /// </summary>
        public UUTType UUTType { get; set; }

        /// <summary>
        /// 传感器被测件类型
        /// </summary>
        private PressureSensorType _PressureType = PressureSensorType.G;

        /// <summary>
        /// Subtype of this UUT
        /// </summary>
        public UUTType SubUUTType { get; set; }

        /// <summary>
        /// 真值源需要支持的接口类型
        /// </summary>
        public List<System.Type> InterfaceTypes { get; set; }

        /// <summary>
        /// 设备初始化异常
        /// </summary>
        public DeviceException InitializeException { get; set; }

        /// <summary>
        /// 压力信号起始压力值/压力测点起始压力(最小)
        /// </summary>
        public Cal2.MetrologyBase.Pressure LowerSetPoint { get; set; }

        /// <summary>
        /// 压力信号终点压力值/压力测点结束压力(最大)
        /// </summary>
        public Cal2.MetrologyBase.Pressure UpperSetPoint { get; set; }

        /// <summary>
        /// 被测件支持的压力范围
        /// </summary>
        public Cal2.MetrologyBase.PressureRange UUTPressureRange { get; set; }

        /// <summary>
        /// 氧传感器/压力传感器量程类型
        /// </summary>
        public PressureSensorType PressureType
        {
            get { return _PressureType; }
            set { _PressureType = value; }
        }

        /// <summary>
        /// 正在被校准的压力变送器输出信号
        /// </summary>
        public Signal PressureTransmitterOutputSignal { get; set; }


        /// <summary>
        /// 包含设备接口列表
        /// </summary>
        /// <param name="typeList"></param>
        /// <returns>参数为空或者长度等于0时返回为false</returns>
        public bool ContainInterface(params Type [] typeList)
        {
            // A null InterfaceTypes, a null array or an empty request all give false, so asking
            // for nothing never passes.
            if ((this.InterfaceTypes == null) || (typeList == null) || (typeList.Length == 0))
                return false;

            // Every requested type must be found. Matching is by simple Type.Name only, so two
            // types of the same name in different namespaces count as the same. Example: with
            // InterfaceTypes {IA, IB}, a request for (IA, IB) gives true, while (IA, IC) returns
            // false at IC.
            for (int i = 0; i < typeList.Length; i++)
            {
                bool isHave = false;
                foreach (var item in this.InterfaceTypes)
                {
                    if (item.Name.Equals(typeList[i].Name))
                    {
                        isHave = true;
                        break;
                    }
                }
                if (false == isHave)
                    return false;
            }
           
            return true;
        }


        /// <summary>
        /// 工作模式
        /// </summary>
        public int WorkMode { get; set; }

        /// <summary>
        /// 强制初始化，如果设备上的设置与下发参数不相同，经常出现不能响应命令的问题，且参数下发较慢，建议不检查强制下发
        /// 默认不强制
        /// </summary>
        public bool ForceInitialization { get; set; }

        /// <summary>
        /// Stays Unknown until a rate is set.
        /// </summary>
        private DataAcquisitionRate _MultimeterRate = DataAcquisitionRate.Unknown;

        /// <summary>
        /// 万用表采样率
        /// </summary>
        public DataAcquisitionRate MultimeterRate
        {
            get { return _MultimeterRate; }
            set { _MultimeterRate = value; }
        }

        /// <summary>
        /// 压力复用开关Exercise6tap标准件开关模块，Exer7tap真值源压力控制板，
        /// 通过压力复用开关，切换是标准源的压力，还是被检表的压力源
        /// </summary>
        public bool EnabledPressureMultiplexSwitch { get; set; }


        /// <summary>
        /// SLT2100-RTD测温模块是否开启三线制电流倒换
        /// </summary>
        public bool? EnableCurrentCommutationOfWire3RTD { get; set; }

        /// <summary>
        /// Defaults to true, unlike the plain bool flags such as ForceInitialization and
        /// EnabledPressureMultiplexSwitch, which default to false.
        /// </summary>
        private bool _IsAllowMultiplexSwitchMode = true;
        /// <summary>
        /// 是否允许复用切换模式
        /// </summary>
        public bool IsAllowMultiplexSwitchMode
        {
            get { return _IsAllowMultiplexSwitchMode; }
            set { _IsAllowMultiplexSwitchMode = value; }
        }


        /// <summary>
        /// 开启铂电阻大量程测量
        /// </summary>
        public bool? EnableRTDLargeGear { get; set; }

        /// <summary>
        /// Starts empty rather than null. The setter replaces the whole collection, so anyone
        /// holding the old one no longer sees later changes.
        /// </summary>
        private ObservableCollection<ParallelCollectorBoardParameterInfo> _ParallelBoardParameterList = new ObservableCollection<ParallelCollectorBoardParameterInfo>();

        /// <summary>
        /// IO模块列表
        /// </summary>
        public ObservableCollection<ParallelCollectorBoardParameterInfo> ParallelBoardParameterList
        {
            get { return _ParallelBoardParameterList; }
            set { _ParallelBoardParameterList = value; }
        }

        /// <summary>
        /// Unit for communication.
        /// </summary>
        public Selbera.Domain.Unit Unit { get; set; }

        /// <summary>
        /// Identify the cjcType for communication.
        /// </summary>
        public CJCType CJCType { get; set; }

        /// <summary>
        /// Fixed value for communication.
        /// Square root/Cube root/Fifth root.
        /// </summary>
        public double FixedValue { get; set; }

        /// <summary>
        /// Switch Subtype.
        /// </summary>
        public SwitSubtype? SwitchType { get; set; }

    }
}
