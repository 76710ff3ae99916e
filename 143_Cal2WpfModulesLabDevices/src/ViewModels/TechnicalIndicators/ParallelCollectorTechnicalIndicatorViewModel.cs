/*
 * Edits the parallel collector's technical indicator under "IParallelCollector". The constructor
 * keeps an indicator set by the base constructor or else creates a new empty one. On write, when
 * this interface is the device's master measuring-range interface, the indicator's
 * MeasureRangeInfo is first copied into NewLabDevice.Reserve1. The indicator is then stored
 * through the base class.
 */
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

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [TechnicalIndicator("IParallelCollector")]
    public class ParallelCollectorTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        protected override string QuantizableTechnicalIndicatorNodeID
        {
            get
            {
                return "IParallelCollector";
            }
        }

        public ParallelCollectorTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {

            if (TechnicalIndicator == null)
            {
                var _ti = new ParallelCollectorTechnicalIndicator();
                TechnicalIndicator = _ti;
            }
            else
            {

            }
        }

        public override void ReadTechnicalIndicator()
        {
            this.TechnicalIndicator = this.ReadQuantizableTechnicalIndicator(typeof(ParallelCollectorTechnicalIndicator)) as ParallelCollectorTechnicalIndicator;
        }

        public override void WriteTechnicalIndicator()
        {
            // Reserve1 is updated only for the master interface, and before the indicator is
            // written; for any other interface Reserve1 keeps its current value.
            if (IsMasterMeasuringRangeInterface(typeof(IParallelCollector)))
                NewLabDevice.Reserve1 = ((ParallelCollectorTechnicalIndicator)TechnicalIndicator).MeasureRangeInfo;
            this.WriteQuantizableTechnicalIndicator(this.TechnicalIndicator);
        }
    }
}
