/*
 * Exposes an authorization flag and LicenseInfo, plus a GetLicense call that returns void.
 */
using Cal2.Device.Base.InstrumentRecognizer;

namespace Cal2.Device.Interfaces.InstrumentRecognizer
{
    public interface IRequiresAuthorization
    {
        bool HasAuthorization { get; }
        LicenseInfo License { get; }
        void GetLicense();
    }
}
