/*
 * Defines the protobuf-net message for one live-data snapshot from the controller. It combines the
 * active module's reading, a polymorphic list of extended items, setpoint and step, the control
 * and system states, and unit information. Tags 1 to 16 fix the wire layout. Enum-typed members
 * decode by number, so a number with no matching member still lands in the property unchanged.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Selbera.Comm.Devices.MPC2.PB
{
    [ProtoContract]
    public class LiveData
    {
        [ProtoMember(1)]
        public ControlModuleInfo CurrentModuleInfo
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public List<ExtendInfo> ExtendInfos
        {
            // The list has no initializer. When a message carries no entries it can remain null,
            // so check it before iterating.
            get;
            set;
        }

        /// <summary>
        /// 设定点
        /// </summary>
        [ProtoMember(3)]
        public double SetPoint
        {
            get;
            set;
        }

        /// <summary>
        /// 斜率限制设定点
        /// </summary>
        [ProtoMember(4)]
        public double Step
        {
            get;
            set;
        }

        /// <summary>
        /// 控压状态
        /// </summary>
        [ProtoMember(5)]
        public ControlState ControlState
        {
            // Uses the PB ControlState numbering. Its names match ControllerRunningStatus, but
            // VirtualProcessTest is 10 here and 256 there, so a direct numeric cast does not carry
            // that value across.
            get;
            set;
        }

        /// <summary>
        /// 前门状态
        /// </summary>
        [ProtoMember(6)]
        public bool DoorState
        {
            get;
            set;
        }

        /// <summary>
        /// C P S状态
        /// </summary>
        [ProtoMember(7)]
        public bool CPS
        {
            get;
            set;
        }

        /// <summary>
        /// 当前unit编号
        /// </summary>
        [ProtoMember(8)]
        public int UnitId
        {
            get;
            set;
        }

        [ProtoMember(9)]
        public string UnitName
        {
            get;
            set;
        }

        /// <summary>
        /// 当前小数的个数，如果是psi小数点个数为1，其他均为4
        /// </summary>
        [ProtoMember(10)]
        public int Decimal
        {
            get;
            set;
        }

        /// <summary>
        /// 是否有外部压力模块
        /// </summary>
        [ProtoMember(11)]
        public bool IsExtModuleOnline
        {
            get;
            set;
        }

        /// <summary>
        /// 当前的控压方式，这个没有在文档中存在，特别加上的，不能删除
        /// 
        /// </summary>
        [ProtoMember(12)]
        public ControlMode ControlMode
        {
            // Resolves to the ControlMode enum in the enclosing MPC2 namespace, whose None member
            // is -1.
            get;
            set;
        }

        /// <summary>
        /// 是否自动选择量程方式
        /// </summary>
        [ProtoMember(13)]
        public bool IsAutoRange
        {
            get;
            set;
        }

        /// <summary>
        /// 是否正在更改cps
        /// </summary>
        [ProtoMember(14)]
        public bool IsRunCPS 
        {
            get; 
            set;
        }

        /// <summary>
        /// 系统状态
        /// </summary>
        [ProtoMember(15)]
        public UploadSystemStatus SystemStatus { get; set; }

        /// <summary>
        /// 如果开启了组合测量，才会有这一项
        /// </summary>
        [ProtoMember(16)]
        public MeasureChannel Measure { get; set; }

    }
}
