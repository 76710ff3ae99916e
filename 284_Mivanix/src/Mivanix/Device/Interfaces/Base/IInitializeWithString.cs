/*
 * Lets an object load from an initialization string, with extra arguments, and save back to one.
 */
namespace Cal2.Device.Interfaces.Base
{
    public interface IInitializeWithString
    {
        void LoadInitializeString(string initializeString,InitializeStringArgs args);
        string SaveInitializeString();
    }
}
