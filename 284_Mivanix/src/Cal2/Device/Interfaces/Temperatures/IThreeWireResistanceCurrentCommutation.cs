/*
 * Queries command support and enables or disables three-wire current commutation.
 */
namespace Cal2.Device.Interfaces.Temperatures
{
    public interface IThreeWireResistanceCurrentCommutation 
    {
        bool IsSupportCommand();
        bool EnableCurrentCommunicate(bool enable);
    }
}
