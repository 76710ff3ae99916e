/*
 * Edits the multiplex channel switch's technical indicator under "IMultiplexChannelSwitch", whose
 * setting here is a parasitic potential and its unit. The constructor offers millivolt and
 * microvolt as unit choices. When the base constructor left no indicator, it creates one with a
 * default of 0.4 µV. Read replaces the indicator with the one loaded for this node, and Write
 * hands the current indicator to the base class for storage.
 */
using System.Collections.Generic;
using System.Xml;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.TestConfiguration;
using System.ComponentModel.Composition;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Electrics;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using System.Linq.Expressions;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [TechnicalIndicator("IMultiplexChannelSwitch")]
    public class MultiplexChannelSwitchTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        protected override string QuantizableTechnicalIndicatorNodeID
        {
            get
            {
                return "IMultiplexChannelSwitch";
            }
        }

        private List<Unit> _ParasiticPotentialUnitList = null;
        public List<Unit> ParasiticPotentialUnitList
        {
            get
            {
                return this._ParasiticPotentialUnitList;
            }
            set
            {
                // Unlike the name strings used by the other unit lists on these pages, this setter
                // names the property with a lambda expression.
                base.SetPropertyValue(ref this._ParasiticPotentialUnitList,value, () =>  this.ParasiticPotentialUnitList);
            }
        }

        public MultiplexChannelSwitchTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            // Only mV and uV are offered, so the default unit uV set below is one of the listed
            // choices.
            this.ParasiticPotentialUnitList = new List<Unit>() { VoltageUnit.mV, VoltageUnit.uV };

            if (TechnicalIndicator == null)
            {
                var _ti = new MultiplexChannelSwitchTechnicalIndicator();
                // The default parasitic potential is 0.4 in the unit set on the next line, which
                // gives 0.4 µV.
                _ti.ParasiticPotential = 0.4;
                _ti.ParasiticPotentialUnit = VoltageUnit.uV;
                TechnicalIndicator = _ti;
            }
            else
            {

            }
        }

        public override void ReadTechnicalIndicator()
        {
            this.TechnicalIndicator = this.ReadQuantizableTechnicalIndicator(typeof(MultiplexChannelSwitchTechnicalIndicator)) as MultiplexChannelSwitchTechnicalIndicator;
        }

        public override void WriteTechnicalIndicator()
        {
            this.WriteQuantizableTechnicalIndicator(this.TechnicalIndicator);
        }
    }
}
