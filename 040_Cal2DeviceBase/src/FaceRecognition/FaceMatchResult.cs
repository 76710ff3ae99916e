/*
 * Immutable pair of a face-comparison distance and a match flag, both fixed by the constructor.
 */
namespace Cal2.Device.Base.FaceRecognition
{
    public class FaceMatchResult
    {
        public double Distance { get; }
        public bool IsMatch { get; }
        public FaceMatchResult(double distance, bool isMatch)
        {
            Distance = distance;
            IsMatch = isMatch;
        }
    }
}
