/*
 * Base request whose UserName the calibrator and to-cal-list requests inherit.
 */
namespace ACalAPIService.DataContracts.Calibrators
{
    public class CalibratorRequest
    {
        public string UserName { get; set; }
    }
}
