/*
 * Declares one generic Recognize call; the caller chooses both the argument type and the result
 * type.
 */
namespace Cal2.Device.Interfaces.InstrumentRecognizer
{
    public interface IImageRecognition
    {
        TResult Recognize<TArgs, TResult>(TArgs args);
    }
}
