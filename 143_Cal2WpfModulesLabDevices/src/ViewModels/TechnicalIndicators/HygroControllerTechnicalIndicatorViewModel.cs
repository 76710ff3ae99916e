/*
 * Edits the hygro controller's technical indicator under the "IHygroController" node, with no unit
 * lists of its own. After the base constructor runs, a missing indicator is replaced by a new
 * empty HygroControllerTechnicalIndicator. The Read and Write overrides load and store it through
 * the base class's quantizable indicator methods.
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
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [TechnicalIndicator("IHygroController")]
    public class HygroControllerTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        protected override string QuantizableTechnicalIndicatorNodeID
        {
            get => "IHygroController";
        }

        public HygroControllerTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {

            // An indicator already set by the base constructor is kept; only a null one gets the
            // new default.
            if (TechnicalIndicator == null)
            {
                var _ti = new HygroControllerTechnicalIndicator();                

                TechnicalIndicator = _ti;
            }
        }

        public override void ReadTechnicalIndicator()
        {
            // If the stored object is of another type, the "as" cast turns it into null.
            this.TechnicalIndicator = this.ReadQuantizableTechnicalIndicator(typeof(HygroControllerTechnicalIndicator)) as HygroControllerTechnicalIndicator;
        }

        public override void WriteTechnicalIndicator()
        {
            this.WriteQuantizableTechnicalIndicator(this.TechnicalIndicator);
        }
    }
}
