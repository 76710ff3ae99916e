/*
 * Humidity sensor feature view model, registered under key "600040". The constructor fills the
 * wire type list and seeds the humidity-channel fields (those ending in 2) for a new UUT not
 * flagged IsLatestUUT. It then fills the output unit list, selects the humidity output unit, and
 * sets whether the output parameters are shown from the subtype. The selected unit is written into
 * UUT.OutputSignalUnitString2 through its setter, and that stored string decides the selection the
 * next time a view model is built for the same UUT.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels.ThermohygrometerFeature
{
    using Cal2.DomainModel;
    using Cal2.DomainModel.Temperatures;
    using Cal2.DomainModel.TestConfiguration;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 湿敏传感器的ViewModel
    /// </summary>
    [DUTFeatureViewModel("600040")]
    public class HumiditySensorFeatureViewModel : ThermohygrometerFeatureViewModelBase
    {
        #region 属性列表
        /// <summary>
        /// Units offered for the humidity output. The constructor fills it with
        /// ElectricSignalUnit.GetUnits.
        /// </summary>
        private List<ElectricSignalUnit> _OutputSignalUnitList;

        private List<RTDWireType> _WireTypeList;

        /// <summary>
        /// Backing field for the humidity output unit. Setting it through the property also updates
        /// the UUT.
        /// </summary>
        private ElectricSignalUnit _HumOutputSignalUnitSelectedItem;

        /// <summary>
        /// Drives the display of the output parameters. UUTSubTypeSelectionChanged sets it.
        /// </summary>
        private bool _IsShowOutputSignal;


        /// <summary>
        /// 输出信号类型列表（湿度）
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get
            {
                return _OutputSignalUnitList;
            }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList");
            }
        }

        /// <summary>
        /// 连接方式（湿度）
        /// </summary>
        public List<RTDWireType> WireTypeList
        {
            get
            {
                return _WireTypeList;
            }
            set
            {
                SetPropertyValue(ref _WireTypeList, value, "WireTypeList");
            }
        }

        /// <summary>
        /// 已选输出信号类型（湿度）
        /// </summary>
        public ElectricSignalUnit HumOutputSignalUnitSelectedItem
        {
            get
            {
                return _HumOutputSignalUnitSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _HumOutputSignalUnitSelectedItem, value, "HumOutputSignalUnitSelectedItem");
                // Copies the unit's Name into UUT.OutputSignalUnitString2. A null value stores an
                // empty string, which the next constructor run turns back into Volts.
                this.UUT.OutputSignalUnitString2 = value != null ? value.Name : string.Empty;
            }
        }

        /// <summary>
        /// 是否显示输出参数
        /// </summary>
        public bool IsShowOutputSignal
        {
            get
            {
                return _IsShowOutputSignal;
            }
            set
            {
                SetPropertyValue(ref _IsShowOutputSignal, value, "IsShowOutputSignal");
            }
        }


        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dutWindowVM">被测件窗口ViewModel</param>
        /// <param name="uut">被测设备</param>
        public HumiditySensorFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            :base(dutWindowVM,uut,configuration)
        {

            // The wire type list is filled for binding. Nothing in this class selects from it.
            WireTypeList = RTDWireType.GetRTDWireTypes();

            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {

                // Each humidity field is filled only while it has no value: resolution 1.0,
                // tolerance 4 (NaN also counts as missing), input range 0 to 100 and output range
                // 0 to 1. Values already set are kept.
                if (!this.UUT.Resolution2.HasValue) this.UUT.Resolution2 = 1.0;
                if (!this.UUT.ToleranceFullSpan2.HasValue || double.IsNaN(this.UUT.ToleranceFullSpan2.Value)) this.UUT.ToleranceFullSpan2 = 4;
                if (!this.UUT.InputSignalLRV2.HasValue) this.UUT.InputSignalLRV2 = 0;
                if (!this.UUT.InputSignalURV2.HasValue) this.UUT.InputSignalURV2 = 100;

                if (!this.UUT.OutputSignalLRV2.HasValue) this.UUT.OutputSignalLRV2 = 0;
                if (!this.UUT.OutputSignalURV2.HasValue) this.UUT.OutputSignalURV2 = 1;
            }

            // The list must be filled before the lookup below, which searches it by name.
            OutputSignalUnitList = ElectricSignalUnit.GetUnits();

            // With no stored unit name, Volts is chosen. Otherwise the first unit with that Name
            // is selected. If no name matches, the selection is null and the setter clears
            // OutputSignalUnitString2, so the next construction falls back to Volts.
            if (string.IsNullOrEmpty(this.UUT.OutputSignalUnitString2))
                HumOutputSignalUnitSelectedItem = ElectricSignalUnit.Volts;
            else
                HumOutputSignalUnitSelectedItem = OutputSignalUnitList.Where(t => t.Name == this.UUT.OutputSignalUnitString2).FirstOrDefault();
            // Called at the end of construction so IsShowOutputSignal reflects the UUT's subtype
            // as loaded.
            UUTSubTypeSelectionChanged();
        }


        #endregion

        public void UUTSubTypeSelectionChanged()
        {
            // True only for subtype ID 60004001. A null subtype, or any other ID, hides the output
            // parameters.
            IsShowOutputSignal = this.UUT.UUTSubType != null && this.UUT.UUTSubType.UUTTypeID == 60004001;
        }

    }
}
