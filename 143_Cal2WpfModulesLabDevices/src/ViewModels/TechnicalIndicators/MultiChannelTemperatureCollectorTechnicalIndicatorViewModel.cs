/*
 * Edits a multi-channel temperature collector's technical indicator and exposes unit choices for
 * temperature and parasitic potential to the view. A newly created indicator gets a default
 * parasitic potential. Reading and writing go through the base's quantizable helpers. Writing also
 * copies the measuring-range text into the device's Reserve1 when this interface is the master
 * measuring-range one, and SaveCorrection keeps a correction list in both the base and the
 * indicator.
 */
using System.Collections.Generic;
using System.Xml;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [TechnicalIndicator("IMultiChannelTemperatureCollector")]
    public class MultiChannelTemperatureCollectorTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        private List<Unit> _TemperatureUnitList;
        private List<Unit> _ParasiticPotentialUnitList;

        protected override string QuantizableTechnicalIndicatorNodeID
        {
            get { return "IMultiChannelTemperatureCollector"; }
        }

        /// <summary>
        /// Holds its own copy of TemperatureUnitCollection.Units.UnitsArrayKCF, so the view binds
        /// to a list that this view model owns.
        /// </summary>
        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { this.SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }

        public List<Unit> ParasiticPotentialUnitList
        {
            get { return _ParasiticPotentialUnitList; }
            set { this.SetPropertyValue(ref _ParasiticPotentialUnitList, value, () => this.ParasiticPotentialUnitList); }
        }

        public MultiChannelTemperatureCollectorTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            // The parasitic potential can only be given in millivolts or microvolts.
            ParasiticPotentialUnitList = new List<Unit>() { VoltageUnit.mV, VoltageUnit.uV };

            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);

            if (TechnicalIndicator == null)
            {
                MultiChannelTemperatureCollectorTechnicalIndicator ti = new MultiChannelTemperatureCollectorTechnicalIndicator(); //new interface technicalindicator object 
                TechnicalIndicator = ti;

                // These defaults apply only to a freshly created indicator: 0.4 in microvolts. An
                // indicator that already exists keeps its stored values.
                ti.ParasiticPotential = 0.4;
                ti.ParasiticPotentialUnit = VoltageUnit.uV;
            }
            else
            {
            }
        }

        public override void ReadTechnicalIndicator()
        {
            TechnicalIndicator = ReadQuantizableTechnicalIndicator(typeof(MultiChannelTemperatureCollectorTechnicalIndicator)) as MultiChannelTemperatureCollectorTechnicalIndicator;
        }

        public override void WriteTechnicalIndicator()
        {
            // This is the opposite test to the dewpoint meter's: Reserve1 takes this collector's
            // range text only when the collector is itself the master measuring-range interface.
            if (IsMasterMeasuringRangeInterface(typeof(IMultiChannelTemperatureCollector))) NewLabDevice.Reserve1 = (TechnicalIndicator as MultiChannelTemperatureCollectorTechnicalIndicator).MeasureRangeInfo;
            WriteQuantizableTechnicalIndicator(TechnicalIndicator);
        }

        /// <summary>
        /// The base handles the list first. The indicator's CorrectionList then refers to the same
        /// collection, so the corrections travel with the indicator into WriteTechnicalIndicator.
        /// </summary>
        public override void SaveCorrection(ObservableCollection<CorrectionBase> correctionList)
        {
            base.SaveCorrection(correctionList);
            (TechnicalIndicator as MultiChannelTemperatureCollectorTechnicalIndicator).CorrectionList = correctionList;
        }
    }
}
