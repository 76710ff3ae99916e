/*
 * Callback signature passing a system log entry and its new selection state.
 */
namespace Cal2.DomainModel.TestConfiguration
{
    public delegate void CheckChangedDelegate(SystemLogBase sender, bool selected);
}
