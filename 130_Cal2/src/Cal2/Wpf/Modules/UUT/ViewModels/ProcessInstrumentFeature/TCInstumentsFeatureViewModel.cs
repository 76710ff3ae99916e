/*
 * Shared base for thermocouple feature view models. It fills the temperature unit and thermocouple
 * type lists for binding and settles the UUT's thermocouple type. A new UUT gets the first type.
 * An existing UUT has its stored type replaced by the list entry with the same ID. This class
 * never sets the UUT's temperature unit, and the type list is filled directly rather than through
 * an overridable method.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    using Cal2.DomainModel;
    using Cal2.DomainModel.TestConfiguration;
    using System.Collections.Generic;
    using System.Linq;
    using Selbera.Domain;
    /// <summary>
    /// 过程仪表计量的ViewModel,用于 指示记录仪和变送器
    /// </summary>
    public class TCInstumentsFeatureViewModel : ProcessInstrumentFeatureViewModel
    {
        /// <summary>
        /// 值单位 ℃；℉
        /// </summary>
        private List<Unit> _TemperatureUnitList;
        /// <summary>
        /// 热电偶输入类型 K S R
        /// </summary>
        private List<TCSignalType> _TCSignalTypeList;

        /// <summary>
        /// 温度单位列表
        /// </summary>
        public List<Unit> TemperatureUnitList
        {
            get
            {
                return _TemperatureUnitList;
            }
            set
            {
                this.SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList");
            }
        }

        /// <summary>
        /// 热电偶信息列表
        /// </summary>
        public List<TCSignalType> TCSignalTypeList
        {
            get
            {
                return _TCSignalTypeList;
            }
            set
            {
                this.SetPropertyValue(ref _TCSignalTypeList, value, "TCSignalTypeList");
            }
        }
        public TCInstumentsFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {           
            // Both lists are filled before the selection step, which reads the thermocouple list.
            TemperatureUnitList = TCSignalType.GetTemperatureList();
            TCSignalTypeList = TCSignalType.GetTCSignals();

            if (uut.IsNew)
            {
                // A null or empty list leaves the new UUT's thermocouple type unchanged.
                if (TCSignalTypeList != null && TCSignalTypeList.Count > 0)
                    this.UUT.InputTCSignalObject = TCSignalTypeList[0];
            }
            else//已经存在的UUT,非创建UUT
            {
                // Makes the selection the list's own instance. First throws
                // InvalidOperationException when no type has the stored ID.
                this.UUT.InputTCSignalObject = TCSignalTypeList.First(T => T.ID == uut.InputTCSignalObject.ID);
            }
        }
    }
}
