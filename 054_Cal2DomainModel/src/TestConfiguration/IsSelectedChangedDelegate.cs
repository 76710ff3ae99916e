/*
 * Callback signature that receives the LabDevice whose selection state changed.
 */
namespace Cal2.DomainModel.TestConfiguration
{
    public delegate void IsSelectedChangedDelegate(LabDevice labDevice);
}
