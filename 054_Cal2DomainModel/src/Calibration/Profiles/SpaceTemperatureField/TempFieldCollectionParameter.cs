/*
 * Holds how temperature field data is acquired: an enabled flag, a flag for choosing parameters by
 * temperature range, a list of per-range parameter sets and the currently selected set.
 * GetCollectionParameter turns a set point into one range entry, falling back to the first entry.
 * The static factories build a one-entry default from the type of the device under test:
 * environmental test equipment gets three probe types with configuration disabled, and a thermal
 * treatment furnace gets two probe types, configuration enabled and a fluctuation taken from its
 * uniformity tolerance. Clone makes a deep copy by binary serialization round trip.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using Cal2.Util;
using Cal2.Windows.Converters;
using Selbera.Domain;

using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField
{
    /// <summary>
    /// Serializable, which Clone depends on, since the copy is made through binary serialization of
    /// this object.
    /// </summary>
    [Serializable]
    public class TempFieldCollectionParameter : Cal2.Windows.Mvvm.SimpleViewModel, ICloneable
    {
        /// <summary>
        /// Leaves RangeCollectionParameters null and both flags false, so GetCollectionParameter
        /// returns null until a list is assigned.
        /// </summary>
        public TempFieldCollectionParameter()
            : base()
        {

        }
        /// <summary>
        /// 是否启用配置
        /// True:  对各采集策略进行控制(控制方法：温度范围内的设定点使用该节点的采集策略)
        /// False: 设定点到该区域的默认采集策略(RangeCollectionParameters始终是一个元素)
        /// </summary>
        private bool _IsEnabledConfig;
        /// <summary>
        /// 是否启用配置
        /// True:  对各采集策略进行控制(控制方法：温度范围内的设定点使用该节点的采集策略)
        /// False: 设定点到该区域的默认采集策略(RangeCollectionParameters始终是一个元素)
        /// </summary>
        public bool IsEnabledConfig
        {
            get { return _IsEnabledConfig; }
            set { SetPropertyValue(ref _IsEnabledConfig, value, () => IsEnabledConfig); }
        }

        /// <summary>
        /// 是否根据温度范围控制采集参数
        /// </summary>
        private bool _IsParametersWithTemperatureRange;
        /// <summary>
        /// 是否根据温度范围控制采集参数
        /// </summary>
        public bool IsParametersWithTemperatureRange
        {
            get { return _IsParametersWithTemperatureRange; }
            set { SetPropertyValue(ref _IsParametersWithTemperatureRange, value, () => IsParametersWithTemperatureRange); }
        }

        /// <summary>
        /// 各温度段的温度场采集策略
        /// </summary>
        private ObservableCollection<TemperatureRangeCollectionParameter> _RangeCollectionParameters;
        /// <summary>
        /// 各温度段的温度场采集策略
        /// </summary>
        public ObservableCollection<TemperatureRangeCollectionParameter> RangeCollectionParameters
        {
            get { return _RangeCollectionParameters; }
            set { SetPropertyValue(ref _RangeCollectionParameters, value, () => RangeCollectionParameters); }
        }

        private TemperatureRangeCollectionParameter _SelectedParameter;
        /// <summary>
        /// 当前被选定的温度范围采集参数
        /// </summary>
        public TemperatureRangeCollectionParameter SelectedParameter
        {
            get { return _SelectedParameter; }
            set { SetPropertyValue(ref _SelectedParameter, value, () => SelectedParameter); }
        }

        /// <summary>
        /// 获取对应温度点的采集参数
        /// </summary>
        /// <param name="setPoint">设定点</param>
        /// <returns></returns>
        public TemperatureRangeCollectionParameter GetCollectionParameter(double setPoint)
        {
            // RangeCollectionParameters为null 或 无温度范围成员 时
            if (RangeCollectionParameters == null || RangeCollectionParameters.Count == 0) 
                return null;

            TemperatureRangeCollectionParameter result=null;
            // With range mode on, bounds are inclusive and the first match in list order wins. For
            // ranges [0,100] and [100,200], set point 100 picks the first and 150 the second. Set
            // point 250, or NaN, matches neither and falls back to the first entry. With range
            // mode off, the set point is ignored.
            if(IsParametersWithTemperatureRange)
            {
                // 根据设定点获取相应温度范围的采集参数
                result = RangeCollectionParameters.FirstOrDefault(t => t.RangeLower <= setPoint && t.RangeUpper >= setPoint);
                if(result==null)
                    result=RangeCollectionParameters.FirstOrDefault(); //如果为null,则返回 RangeCollectionParameters[0]
            }
            else
            {
                // 直接获取第一个采集范围参数
                result=RangeCollectionParameters.FirstOrDefault();
            }

            return result;
        }

        #region 静态方法
        /// <summary>
        /// 根据UUTInfo，返回默认的采集参数
        /// </summary>
        /// <param name="uutinfo"></param>
        /// <returns></returns>
        public static TempFieldCollectionParameter GetDefaultParameter(SpaceTemperatureFieldUUTInfo uutinfo)
        {
            // Dispatch is by runtime type of the device info. A null uutinfo, or any other type,
            // gets a bare parameter whose range list is null.
            if (uutinfo is EnvironmentalTestEquipmentInfo) //环境测试设备
                return GetETEParameter(uutinfo as EnvironmentalTestEquipmentInfo);
            else if (uutinfo is ThermalTreatmentFurnaceInfo) //热处理炉
                return GetTTFParameter(uutinfo as ThermalTreatmentFurnaceInfo);
            else
                return new TempFieldCollectionParameter();
        }

        /// <summary>
        /// 根据UUTInfo获取默认的采集参数(环境测试设备)
        /// </summary>
        /// <param name="uutinfo"></param>
        /// <returns></returns>
        public static TempFieldCollectionParameter GetETEParameter(EnvironmentalTestEquipmentInfo uutinfo)
        {
            // Environmental test equipment defaults: configuration disabled and no range matching,
            // so the binding text reports a disabled strategy. There is one range with bounds
            // 0..0, fluctuation 0 and holding time off at its default of 5.
            TempFieldCollectionParameter parameter = new TempFieldCollectionParameter();
            parameter.IsEnabledConfig = false;
            parameter.IsParametersWithTemperatureRange = false;

            parameter.RangeCollectionParameters = new ObservableCollection<TemperatureRangeCollectionParameter>(
                                                    new[]
                                                    {
                                                        new TemperatureRangeCollectionParameter()
                                                        {
                                                            // Three probe types are offered (one point, centre,
                                                            // all), and one-point measurement is selected.
                                                            ProbeNumTypeList = new ObservableCollection<ProbeNumType>(ProbeNumType.GetThreeTypes()),
                                                            ProbeNumType = ProbeNumType.One,
                                                            Unit=uutinfo.TemperatureMeasureRange.Unit.Display
                                                        }
                                                    });
            // The single default entry is selected, so an editor bound to SelectedParameter starts
            // on it.
            parameter.SelectedParameter = parameter.RangeCollectionParameters.FirstOrDefault();

            return parameter;
        }

        /// <summary>
        /// 根据UUTInfo获取默认的采集参数(热处理炉)
        /// </summary>
        /// <param name="uutinfo"></param>
        /// <returns></returns>
        public static TempFieldCollectionParameter GetTTFParameter(ThermalTreatmentFurnaceInfo uutinfo)
        {
            TempFieldCollectionParameter parameter = new TempFieldCollectionParameter();
            // Furnace defaults: configuration enabled, so the binding text describes this single
            // range, but range matching is off, so every set point gets this entry.
            parameter.IsEnabledConfig = true;
            parameter.IsParametersWithTemperatureRange = false;

            parameter.RangeCollectionParameters = new ObservableCollection<TemperatureRangeCollectionParameter>(
                                                    new[]
                                                    {
                                                        new TemperatureRangeCollectionParameter()
                                                        {
                                                            // Only one-point and all-point types are offered.
                                                            // Fluctuation is the upper value of the furnace's
                                                            // temperature uniformity tolerance, and reading it
                                                            // assumes the tolerance and its Upper are present.
                                                            ProbeNumTypeList = new ObservableCollection<ProbeNumType>(ProbeNumType.GetTwoTypes()),
                                                            ProbeNumType = ProbeNumType.One,
                                                            Unit=uutinfo.TemperatureMeasureRange.Unit.Display,
                                                            Fluctuation=uutinfo.GetTemperatureToleranceOfUniformity().Upper.Value
                                                        }
                                                    });
            parameter.SelectedParameter = parameter.RangeCollectionParameters.FirstOrDefault();

            return parameter;
        }
        #endregion 静态方法

        #region ICloneable 成员
        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // A deep copy through a binary serialize and deserialize round trip, so the clone
            // shares no range objects with the original. ProbeNumTypeList is NonSerialized in each
            // range, so cloned ranges come back with a null list while keeping their ProbeNumType
            // value. A null or empty stream gives a null clone.
            using (System.IO.MemoryStream ms = SerializerFactory.BinarySerialize(this))
            {
                if (ms == null || ms.Length == 0)
                    return null;
                else
                    return SerializerFactory.BinaryDeserialize(typeof(TempFieldCollectionParameter), ms.GetBuffer());
            }
        }
        #endregion   ICloneable 成员
    }
}
