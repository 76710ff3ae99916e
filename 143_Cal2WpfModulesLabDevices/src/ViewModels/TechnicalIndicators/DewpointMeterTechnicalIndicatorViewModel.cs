/*
 * Binds a dewpoint meter's technical indicator to the lab device being edited. The constructor
 * creates an empty DewpointMeterTechnicalIndicator when the base leaves none, so later casts have
 * an object to work on. ReadTechnicalIndicator replaces it with one parsed through the base's
 * quantizable helper. WriteTechnicalIndicator may copy the indicator's range text into the device
 * before handing the indicator back to the base for writing.
 */
using System.Xml;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [TechnicalIndicator("IDewpointMeter")]
    public class DewpointMeterTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        /// <summary>
        /// Key of the node that the base's quantizable read and write helpers work on; it equals
        /// the key given in the class attribute.
        /// </summary>
        protected override string QuantizableTechnicalIndicatorNodeID
        {
            get { return "IDewpointMeter"; }
        }

        public DewpointMeterTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            if (TechnicalIndicator == null)
            {
                DewpointMeterTechnicalIndicator ti = new DewpointMeterTechnicalIndicator(); //new interface technicalindicator object 
                TechnicalIndicator = ti;
            }
            else
            {
            }
        }

        public override void ReadTechnicalIndicator()
        {
            // This is an as-cast, so a result of any other type leaves TechnicalIndicator null.
            TechnicalIndicator = ReadQuantizableTechnicalIndicator(typeof(DewpointMeterTechnicalIndicator)) as DewpointMeterTechnicalIndicator;
        }

        public override void WriteTechnicalIndicator()
        {
            // Reserve1 takes the measuring-range text unless the temperature gauge is the master
            // measuring-range interface (the general thermohygrometer), whose range stays.
            if (!IsMasterMeasuringRangeInterface(typeof(ITemperatureGauge))) NewLabDevice.Reserve1 = (TechnicalIndicator as DewpointMeterTechnicalIndicator).MeasureRangeInfo;
            WriteQuantizableTechnicalIndicator(TechnicalIndicator);
        }
    }
}
