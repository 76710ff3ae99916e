using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Cal2.Device.Base.Attributes;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Tests.MetrologyBase;
using Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The lab devices' technical indicator pages (143): what a page writes onto the device when
    /// it is saved, and the defaults a page loads.
    /// </summary>
    [Collection("ModuleBase")]
    public class LabDeviceTechnicalIndicatorTests
    {
        private static XmlDocument Skeleton(string nodeID)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml("<Root><" + nodeID + "/></Root>");
            return document;
        }

        /// <summary>
        /// A general thermohygrometer, whose master measuring-range interface is its temperature
        /// gauge, already holding the gauge's range in Reserve1.
        /// </summary>
        private static LabDevice ThermohygrometerWithGaugeRange()
        {
            TestConfigurationGlobal.AllConfigurableDeviceList = new ObservableCollection<ConfigurableDevice>
            {
                new ConfigurableDevice { ID = "TH1", AssemblyEntry = "Cal2.Device.Thermometer.GeneralThermohygrometer, Cal2.Device.Thermometer" },
            };
            return new LabDevice { DeviceID = "D1", SystemDeviceID = "TH1", Reserve1 = "-20~60 °C" };
        }

        [Fact]
        public void ADewpointMeterThatIsNotTheMasterKeepsTheMasterRange()
        {
            LabDevice device = ThermohygrometerWithGaugeRange();
            var page = new DewpointMeterTechnicalIndicatorViewModel(new DeviceInterfaceAttribute { InterfaceID = "IDewpointMeter" }, device, Skeleton("IDewpointMeter"));
            ((DewpointMeterTechnicalIndicator)page.TechnicalIndicator).MeasureRangeInfo = "-60~20 °C td";

            page.WriteTechnicalIndicator();

            Assert.Equal("-20~60 °C", device.Reserve1);
        }

        [Fact]
        public void APressureControllerThatIsNotTheMasterKeepsTheMasterRange()
        {
            LabDevice device = ThermohygrometerWithGaugeRange();
            // The page's new indicator takes the first pressure unit of the program's list.
            List<Unit> programUnits = Unit.AllUnits;
            Unit.Initialize(new List<Unit> { MetrologyBaseClassesTests.PressureUnitOf(1, "Pa", "1", null) });
            try
            {
                var page = new PressureControllerTechnicalIndicatorViewModel(new DeviceInterfaceAttribute { InterfaceID = "IPressureController" }, device, Skeleton("IPressureController"));

                page.WriteTechnicalIndicator();
            }
            finally
            {
                Unit.Initialize(programUnits);
            }

            Assert.Equal("-20~60 °C", device.Reserve1);
        }

        [Fact]
        public void ChangingTheGraduationTypeLoadsThatTypesDefaults()
        {
            var page = new RTDTechnicalIndicatorViewModel(new DeviceInterfaceAttribute { InterfaceID = "IRTDSensor" }, new LabDevice { DeviceID = "D1" }, Skeleton("IIndustryRTDQ"));
            var ti = (RTDTechnicalIndicator)page.TechnicalIndicator;
            ti.GraduationType = page.RTDGraduationTypeList.Single(t => t.Name == "Cu50(426)");

            page.GraduationTypeSelectionChangedCommand.Execute(null);

            Assert.Equal(50, ti.R0);
            Assert.Equal(-50, ti.Range.Lower.Value);
            Assert.Equal(180, ti.Range.Upper.Value);
        }
    }
}
