/*
 * Holds the id and number of a calibration record as two strings and has no logic of its own.
 */
namespace ACalAPIService.MAPServices.MapModel
{
    public class CalibrationRecordResult
    {
        /// <summary>
        /// 记录ID
        /// </summary>
        public string RecordID { get; set; }

        /// <summary>
        /// 记录编号
        /// </summary>
        public string RecordNo { get; set; }
    }
}
