/*
 * Declares a conversion in both directions between a CommunicationConfiguration and its string
 * form, which implementers provide.
 */
using Cal2.Device.Communications;

namespace Cal2.Device.Interfaces.Base
{
    public interface ICommunicationConfigurationExtension
    {
        CommunicationConfiguration StringToCommunicationConfiguration(string communicationConfigurationString);
        string CommunicationConfigurationToString(CommunicationConfiguration communicationConfiguration);
    }
}
