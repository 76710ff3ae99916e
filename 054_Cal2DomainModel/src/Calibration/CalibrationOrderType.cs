/*
 * Byte enum of calibration point order: none, ascending, descending, or both passes.
 */
namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// 校准顺序.
    /// </summary>
    public enum CalibrationOrderType : byte
    {
        None = 0,
        Asc = 1,
        Desc = 2,
        Asc2Desc = 3,
        Desc2Asc = 4
    }
}
