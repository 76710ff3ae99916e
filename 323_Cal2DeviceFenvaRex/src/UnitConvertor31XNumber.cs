/*
 * Declares an empty class that has only a parameterless constructor.
 */
namespace Cal2.Device.FenvaRex
{
    public class UnitConvertor31XNumber
    {
        public UnitConvertor31XNumber()
        {
        }
    }
}
