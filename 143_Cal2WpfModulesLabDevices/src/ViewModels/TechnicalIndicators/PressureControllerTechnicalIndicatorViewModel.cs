/*
 * Edits the pressure controller's technical indicator under "IPressureController". The constructor
 * first loads the pressure units. A new indicator gets a range of 0 to 100, a control stability of
 * 1 and a stability time of 10, with every unit taken from the first listed pressure unit. A
 * loaded indicator instead has its range unit replaced by the matching instance from the list.
 * Write may copy the range text into NewLabDevice.Reserve1 before storing the indicator through
 * the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using Cal2.Device.Interfaces.Pressure;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [TechnicalIndicator("IPressureController")]
    public class PressureControllerTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        protected override string QuantizableTechnicalIndicatorNodeID
        {
            get
            {
                return "IPressureController";
            }
        }

        private List<Unit> _PressureUnitList = null;
        public List<Unit> PressureUnitList
        {
            get
            {
                return this._PressureUnitList;
            }
            set
            {
                base.SetPropertyValue(ref this._PressureUnitList, value, "PressureUnitList");
            }
        }

        public PressureControllerTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            // The unit list has to be loaded before the defaults below are built, because they
            // take their unit from its first entry.
            this.PressureUnitList = Unit.GetPressureUnits();
            if (TechnicalIndicator == null)
            {
                var _ti = new PressureControllerTechnicalIndicator();
                // The range bounds and the control stability all use this one first unit, so they
                // always share the same unit.
                Unit unit = this.PressureUnitList.FirstOrDefault();
                Pressure lower = new Pressure(0d, unit.Name);
                Pressure upper = new Pressure(100d, unit.Name);
                _ti.Range = new PressureRange(lower, upper);
                _ti.ControlStability = new Pressure(1d, unit.Name);
                // The stability time is a plain number, 10; its unit is not stated here.
                _ti.ControlStabilityTime = 10d;

                TechnicalIndicator = _ti;

            }
            else
            {
                var ti = TechnicalIndicator as PressureControllerTechnicalIndicator;
                // Units are matched by their ToString text and the list's own instance is
                // assigned, so Range.Unit becomes an element of PressureUnitList. If no entry
                // matches, Range.Unit is set to null.
                ti.Range.Unit = this.PressureUnitList.FirstOrDefault(t => t.ToString() == ti.Range.Unit.ToString());
            }
        }

        public override void ReadTechnicalIndicator()
        {
            this.TechnicalIndicator = this.ReadQuantizableTechnicalIndicator(typeof(PressureControllerTechnicalIndicator)) as PressureControllerTechnicalIndicator;
        }

        public override void WriteTechnicalIndicator()
        {
            // The range text is copied to Reserve1 only when the pressure controller is the master
            // measuring-range interface, as on the parallel collector page.
            if (IsMasterMeasuringRangeInterface(typeof(IPressureController)))
                NewLabDevice.Reserve1 = ((PressureControllerTechnicalIndicator)TechnicalIndicator).Range.ToString();
            this.WriteQuantizableTechnicalIndicator(this.TechnicalIndicator);
        }
    }
}
