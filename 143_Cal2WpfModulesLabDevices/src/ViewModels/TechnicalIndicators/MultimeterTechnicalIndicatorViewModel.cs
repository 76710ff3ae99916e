/*
 * Edits a multimeter's technical indicator. The constructor offers temperature unit choices and
 * creates an empty indicator when the base leaves none. Reading and writing go through the base's
 * quantizable helpers under the IMultimeter node, and SaveCorrection stores the correction list in
 * both the base and the indicator.
 */
using System.Collections.Generic;
using System.Xml;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [TechnicalIndicator("IMultimeter")]
    public class MultimeterTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        private List<Unit> _TemperatureUnitList;

        protected override string QuantizableTechnicalIndicatorNodeID
        {
            get { return "IMultimeter"; }
        }

        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { this.SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }

        public MultimeterTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            // A new list built from TemperatureUnitCollection.Units.UnitsArrayKCF and held by this
            // view model for binding.
            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);

            if (TechnicalIndicator == null)
            {
                MultimeterTechnicalIndicator ti = new MultimeterTechnicalIndicator(); //new interface technicalindicator object 
                TechnicalIndicator = ti;
            }
            else
            {
            }
        }

        public override void ReadTechnicalIndicator()
        {
            TechnicalIndicator = ReadQuantizableTechnicalIndicator(typeof(MultimeterTechnicalIndicator)) as MultimeterTechnicalIndicator;
        }

        public override void WriteTechnicalIndicator()
        {
            // The measuring-range text reaches the device's Reserve1 only when the multimeter is
            // the master measuring-range interface, and this happens before the indicator itself
            // is written.
            if (IsMasterMeasuringRangeInterface(typeof(IMultimeter))) NewLabDevice.Reserve1 = (TechnicalIndicator as MultimeterTechnicalIndicator).MeasureRangeInfo;
            WriteQuantizableTechnicalIndicator(TechnicalIndicator);
        }

        /// <summary>
        /// The indicator's CorrectionList refers to the very collection passed in, so later edits
        /// to that collection also show on the indicator.
        /// </summary>
        public override void SaveCorrection(ObservableCollection<CorrectionBase> correctionList)
        {
            base.SaveCorrection(correctionList);
            (TechnicalIndicator as MultimeterTechnicalIndicator).CorrectionList = correctionList;
        }
    }
}
