/*
 * Declares two methods returning range text and accuracy text.
 */
namespace Cal2.Device.Interfaces.Electrics
{
    public interface IMultimeterAccuracyInfo
    {
        string GetRangeInfo();
        string GetAccuracyInfo();
    }
}
