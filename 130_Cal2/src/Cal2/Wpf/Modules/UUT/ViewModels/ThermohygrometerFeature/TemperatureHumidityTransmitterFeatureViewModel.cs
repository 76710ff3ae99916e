/*
 * Sets up the editing form for a temperature-humidity transmitter. It offers lists of RTD wire
 * types, electric signal units and transfer functions. It has two unit selections, one for each
 * output, and each writes the chosen unit's Name into a string field on the UUT, so the UUT stores
 * names rather than unit objects. The constructor restores each selection by matching that stored
 * name, and falls back to the first unit when the name is empty. A new UUT not flagged IsLatestUUT
 * also gets both resolutions set to 2 when they are unset.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ThermohygrometerFeature
{

    [DUTFeatureViewModelAttribute("600030")]
    public class TemperatureHumidityTransmitterFeatureViewModel : ThermohygrometerFeatureViewModelBase
    {
        #region 属性语言 

        private List<ElectricSignalUnit> _OutputSignalUnitList;
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList");
            }
        }

        /// <summary>
        /// Setting this property also writes the unit's Name to OutputSignalUnitString, or an empty
        /// string for null. An empty string makes the next constructor run pick the first unit
        /// again.
        /// </summary>
        private ElectricSignalUnit _TemOutputSignalUnitSelectedItem;
        public ElectricSignalUnit TemOutputSignalUnitSelectedItem
        {
            get { return _TemOutputSignalUnitSelectedItem; }
            set
            {
                SetPropertyValue(ref _TemOutputSignalUnitSelectedItem, value, "TemOutputSignalUnitSelectedItem");
                this.UUT.OutputSignalUnitString = value == null ? string.Empty : value.Name;

            }
        }

        /// <summary>
        /// Works like the first selection but writes to OutputSignalUnitString2.
        /// </summary>
        private ElectricSignalUnit _HumOutputSignalUnitSelectedItem;
        public ElectricSignalUnit HumOutputSignalUnitSelectedItem
        {
            get { return _HumOutputSignalUnitSelectedItem; }
            set
            {
                SetPropertyValue(ref _HumOutputSignalUnitSelectedItem, value, "HumOutputSignalUnitSelectedItem");
                this.UUT.OutputSignalUnitString2 = value == null ? string.Empty : value.Name;

            }
        }

        private List<TransferFunction> _TransferFunctionList;
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set
            {
                SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList");
            }
        }

        private List<RTDWireType> _WireTypeList;
        public List<RTDWireType> WireTypeList
        {
            get { return _WireTypeList; }
            set
            {
                SetPropertyValue(ref _WireTypeList, value, "WireTypeList");
            }
        }
        #endregion

        public TemperatureHumidityTransmitterFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            WireTypeList = RTDWireType.GetRTDWireTypes();
            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {
                if (!this.UUT.Resolution.HasValue) this.UUT.Resolution = 2;
                if (!this.UUT.Resolution2.HasValue) this.UUT.Resolution2 = 2;
            }

            // Must be filled before the two selections below, because they search this list.
            OutputSignalUnitList = ElectricSignalUnit.GetUnits();

            // An empty stored name selects the first unit, and the setter immediately writes that
            // unit's name back to the UUT. A stored name that matches no unit selects null, and
            // the setter then writes an empty string over the stored name.
            if (string.IsNullOrEmpty(this.UUT.OutputSignalUnitString))
                TemOutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault();
            else
                TemOutputSignalUnitSelectedItem = OutputSignalUnitList.Where(t => t.Name == this.UUT.OutputSignalUnitString).FirstOrDefault();

            if (string.IsNullOrEmpty(this.UUT.OutputSignalUnitString2))
                HumOutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault();
            else
                HumOutputSignalUnitSelectedItem = OutputSignalUnitList.Where(t => t.Name == this.UUT.OutputSignalUnitString2).FirstOrDefault();

            // Assigned last; nothing earlier in the constructor reads it.
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

        }
    }
}
