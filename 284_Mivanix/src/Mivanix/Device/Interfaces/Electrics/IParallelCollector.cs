/*
 * Defines what a parallel multi-collector device offers on top of ISolutionDevice. Board info,
 * board parameters and measure items can each be read for one board, chosen by an integer board
 * index, or for all boards as a list. The two setters take no board index, so which board they
 * target is left to the passed object or the implementer; both report success as a bool. The
 * working parameter list has a public setter, so any holder of the interface can replace it
 * wholesale.
 */
using System.Collections.Generic;
using Cal2.Device.Interfaces.Base;

using Cal2.Device.Base.Attributes;
using Cal2.Device.Base;

namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// Attaches display text, LANG_ resource keys for the name, group and technical indicators, and
    /// a PRESSURE-prefixed argument string; the numbers are passed as they stand.
    /// </summary>
    [DeviceInterfaceAttribute(2020, "IParallelCollector", "Parallel MultiCollector", "LANG_DEVICE_INTERFACES_PARALLELCOLLECTOR", 200, "Electric Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_ELECTRICS", "LANG_LABDEVICE_TECHNICALINDICATOR_MULTIMETER_MEASUREMENT,LANG_LABDEVICE_TECHNICALINDICATOR_MULTIMETER_OTHER", "PRESSURE:6500,Parallel Collector,LANG_SOLUTIONDEVICE_ARGUMENT_PARALLELCOLLECTOR")]
    public interface IParallelCollector : ISolutionDevice
    {
        /// <summary>
        /// Both readable and writable; nothing in the contract ties this list to what
        /// SetBoardParameterInfo sends.
        /// </summary>
        List<ParallelCollectorBoardParameterInfo> WorkingBoardParameterInfoList { get; set; }

        /// <summary>
        /// Get Board Information;(至少有一个)
        /// </summary>
        ParallelCollectorBoardInfo GetBoardInfo(int boardIndex);

        /// <summary>
        /// 获取板卡信息(至少有一个)
        /// </summary>
        List<ParallelCollectorBoardInfo> GetAllBoardInfo();
        /// <summary>
        /// 获得板卡的参数信息(至少有一个)
        /// </summary>
        ParallelCollectorBoardParameterInfo GetBoardParameterInfo(int boardIndex);
        /// <summary>
        /// 获取所有板卡的参数信息
        /// </summary>
        List<ParallelCollectorBoardParameterInfo> GetAllBoardParameterInfo();
        /// <summary>
        /// 获得测量项(至少有一个)
        /// </summary>
        ParallelCollectorMeasureItem GetMeasureItem(int boardIndex);
        /// <summary>
        /// 获得所有测量项
        /// </summary>
        List<ParallelCollectorMeasureItem> GetAllMeasureItem();
        /// <summary>
        /// 设置板卡参数信息(至少有一个)
        /// </summary>
        bool SetBoardParameterInfo(ParallelCollectorBoardParameterInfo parameter);
        /// <summary>
        ///  设置测量项(至少有一个)
        /// </summary>
        bool SetMeasureItem(ParallelCollectorMeasureItem item);
    }
}
