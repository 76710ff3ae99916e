using System;
using ACalAPIService.DtoConverters;
using Cal2.DomainModel;
using Selbera.ACal.Dto.Data;
using Xunit;

namespace Cal2.Tests.ACalAPIService
{
    /// <summary>
    /// The measurement standard record (275) as the MAP service hands it out (165's converter):
    /// its fields copied, its instrument types turned from the program's type IDs into the API's codes.
    /// </summary>
    public class MeasurementStandardConverterTests
    {
        [Fact]
        public void StandardBecomesItsDtoWithApiInstrumentCodes()
        {
            MeasurementStandardInfo standard = new MeasurementStandardInfo()
            {
                ID = "MS-007",
                Name = "压力表标准装置",
                CertNo = "[2024]J-105",
                Accuracy = "0.05",
                UUTClassID = "100",
                // Dial gauge and transmitter, with an empty segment between them.
                UUTTypeID = "100100||100300",
                DueDate = new DateTime(2028, 5, 31),
            };

            MeasurementStandardDtoModel dto = MeasurementStandardConverter.GetMeasurementStandardDtoModel(standard);

            Assert.NotNull(dto);
            Assert.Equal("MS-007", dto.ID);
            Assert.Equal("压力表标准装置", dto.Name);
            Assert.Equal("[2024]J-105", dto.CertNo);
            Assert.Equal("0.05", dto.Accuracy);
            Assert.Equal(new DateTime(2028, 5, 31), dto.DueDate);
            // 100100 and 100300 are the API's Pressure_DialPressureGauge (101) and Pressure_PressureTransmitter (105).
            Assert.Equal("101|105", dto.UUTTypeID);
        }
    }
}
