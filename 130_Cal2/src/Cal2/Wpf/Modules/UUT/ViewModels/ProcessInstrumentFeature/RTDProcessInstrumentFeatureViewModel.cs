/*
 * Shared base for RTD process-instrument feature view models. It fills the temperature unit and
 * RTD sensor lists for binding and settles which sensor and unit the UUT holds. The constructor
 * first fills the units and then calls the virtual GetTypes so a subclass can supply its own
 * sensor list. After that, a new UUT gets the first entry of each list. An existing UUT has its
 * stored sensor and unit replaced by the matching list instances, matched by ID for sensors and by
 * Value for units.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    using Cal2.DomainModel;
    using Cal2.DomainModel.TestConfiguration;
    using System.Collections.Generic;
    using System.Linq;
    using Selbera.Domain;

    /// <summary>
    /// 温度工业仪表RTD的ViewModel用于 指示记录，变送器等
    /// </summary>
    public class RTDProcessInstrumentFeatureViewModel : ProcessInstrumentFeatureViewModel
    {
        /// <summary>
        /// 值单位 ℃；℉
        /// </summary>
        private List<Unit> _TemperatureUnitList;

        /// <summary>
        /// 传感器（铂电阻类型） 比如 Pt50，Pt100等
        /// </summary>
        private List<RTDSignalType> _RTDSensorTypeList;

        /// <summary>
        /// 值单位 ℃；℉
        /// </summary>
        public List<Unit> TemperatureUnitList
        {
            get
            {
                return _TemperatureUnitList;
            }
            set
            {
                SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList");
            }
        }

        /// <summary>
        /// 传感器（铂电阻类型） 比如 Pt50，Pt100等
        /// </summary>
        public List<RTDSignalType> RTDSensorTypeList
        {
            get
            {
                return _RTDSensorTypeList;
            }
            set
            {
                SetPropertyValue(ref _RTDSensorTypeList, value, "RTDSensorTypeList");
            }
        }

        public RTDProcessInstrumentFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            :base(dutWindowVM, uut, configuration)
        {
            // The unit list is filled before GetTypes and before the selection step, because both
            // branches below read it.
            TemperatureUnitList = RTDSignalType.GetTemperatureList();

            // This is a virtual call made from inside the constructor. An override runs before the
            // derived class's constructor body, so it must not depend on state that the derived
            // constructor sets.
            GetTypes();

            if (uut.IsNew)
            {
                // A null or empty list leaves the UUT's current sensor, or unit, unchanged.
                if(RTDSensorTypeList != null && RTDSensorTypeList.Count > 0)
                    this.UUT.InputRTDSignalObject = RTDSensorTypeList[0];
                if(TemperatureUnitList != null && TemperatureUnitList.Count > 0)
                    this.UUT.TemperatureUnitObject = TemperatureUnitList[0];
            }
            else
            {//已经存在的UUT,非创建UUT
                // Swaps the stored objects for the list's own instances so the selection is a
                // member of the bound list. First throws InvalidOperationException when no list
                // entry has the stored ID or Value.
                this.UUT.InputRTDSignalObject = RTDSensorTypeList.First(t => t.ID == uut.InputRTDSignalObject.ID);
                this.UUT.TemperatureUnitObject = TemperatureUnitList.First(T => T.Value == uut.TemperatureUnitObject.Value);
            }
        }

        /// <summary>
        /// 子类重写获取输入信号类型函数
        /// </summary>
        public virtual void GetTypes()
        {
            // By default the indicator signal list is used. A subclass that needs another sensor
            // set overrides this.
            RTDSensorTypeList = RTDSignalType.GetRTDIndicatorSignals();
        }

    }
}
