/*
 * Edits the dewpoint controller's technical indicator for a lab device, stored under the
 * "IDewpointController" node. The base constructor runs first. This constructor then supplies
 * temperature units copied from the K/C/F unit array and, if no indicator was set, creates a new
 * empty DewpointControllerTechnicalIndicator. ReadTechnicalIndicator and WriteTechnicalIndicator
 * move the indicator between this view model and the base class's quantizable indicator storage.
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
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [TechnicalIndicator("IDewpointController")]
    public class DewpointControllerTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        protected override string QuantizableTechnicalIndicatorNodeID
        {
            get => "IDewpointController";
        }

        /// <summary>
        /// Backing field for the temperature unit choices; it stays null until the constructor
        /// fills it.
        /// </summary>
        private List<Unit> _TemperatureUnitList = null;
        public List<Unit> TemperatureUnitList
        {
            get
            {
                return this._TemperatureUnitList;
            }
            set
            {
                base.SetPropertyValue(ref this._TemperatureUnitList, value, "TemperatureUnitList");
            }
        }

        public DewpointControllerTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            // The array elements are copied into a new List, so adding to or removing from this
            // list leaves UnitsArrayKCF itself unchanged.
            this.TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);

            // Only a null indicator is replaced; an indicator already set by the base constructor
            // is kept as it is.
            if (TechnicalIndicator == null)
            {
                var _ti = new DewpointControllerTechnicalIndicator();               

                TechnicalIndicator = _ti;
            }
        }

        public override void ReadTechnicalIndicator()
        {
            // The "as" cast gives null when the loaded object is not a
            // DewpointControllerTechnicalIndicator, and TechnicalIndicator then becomes null.
            this.TechnicalIndicator = this.ReadQuantizableTechnicalIndicator(typeof(DewpointControllerTechnicalIndicator)) as DewpointControllerTechnicalIndicator;
        }

        public override void WriteTechnicalIndicator()
        {
            this.WriteQuantizableTechnicalIndicator(this.TechnicalIndicator);
        }
    }
}
