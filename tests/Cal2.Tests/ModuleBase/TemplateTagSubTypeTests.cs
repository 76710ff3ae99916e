using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
using Xunit;

namespace Cal2.Tests.ModuleBase
{
    /// <summary>
    /// A cover template's stored fields (Encoding and the calibration Tag3 the import writes)
    /// lead back to its cover sub type (050), here for the space temperature field.
    /// </summary>
    [Collection("ModuleBase")]
    public class TemplateTagSubTypeTests
    {
        [Fact]
        public void ASpaceTemperatureFieldCoverIsFoundFromItsFields()
        {
            TemplateTagSubType tag = TemplateTagManager.FitTagForDBFields<TemplateTagSubType>(
                TemplateTagSubType.CoverCommon.Encoding, TemplateTagCalibration.TempField.Tag3);

            Assert.Same(TemplateTagSubType.CoverCommonSpaceTemperatureField, tag);
        }
    }
}
