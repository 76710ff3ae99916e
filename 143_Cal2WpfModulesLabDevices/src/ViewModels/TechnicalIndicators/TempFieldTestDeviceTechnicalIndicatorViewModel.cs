/*
 * Edits the temperature field test device's technical indicator under "ITempFieldTestDevice". The
 * constructor keeps an indicator set by the base constructor or else creates an empty
 * TempFieldTestDeviceTechnicalIndicator. Read and Write pass the indicator to and from the base
 * class's quantizable storage. ValidData accepts the page without checking any field.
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

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [TechnicalIndicator("ITempFieldTestDevice")]
    public class TempFieldTestDeviceTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        protected override string QuantizableTechnicalIndicatorNodeID
        {
            get
            {
                return "ITempFieldTestDevice";
            }
        }

        public TempFieldTestDeviceTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {

            // Only a null indicator is replaced by the default; an existing indicator is kept
            // untouched.
            if (TechnicalIndicator == null)
            {
                var _ti = new TempFieldTestDeviceTechnicalIndicator();
                TechnicalIndicator = _ti;
            }
            else 
            {
                var ti = this.TechnicalIndicator as TempFieldTestDeviceTechnicalIndicator;
            }
            if (string.IsNullOrEmpty(NewLabDevice.DeviceID) && string.IsNullOrEmpty(NewLabDevice.Model))
            {
                var ti = this.TechnicalIndicator as TempFieldTestDeviceTechnicalIndicator;
            }
        }

        public override void ReadTechnicalIndicator()
        {
            // No cast is applied here, so whatever object the base read returns becomes the
            // indicator.
            this.TechnicalIndicator = this.ReadQuantizableTechnicalIndicator(typeof(TempFieldTestDeviceTechnicalIndicator));
        }

        public override void WriteTechnicalIndicator()
        {
            var ti = this.TechnicalIndicator as TempFieldTestDeviceTechnicalIndicator;
            this.WriteQuantizableTechnicalIndicator(this.TechnicalIndicator);
        }

        /// <summary>
        /// Returns true in every case, so this page never reports its data as invalid.
        /// </summary>
        public override bool ValidData()
        {
            return true;
        }
    }
}
