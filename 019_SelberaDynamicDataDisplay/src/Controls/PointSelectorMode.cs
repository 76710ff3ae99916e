/*
 * Point selection modes as plain values, not combinable flags.
 */
namespace Selbera.DynamicDataDisplay.Controls
{
    public enum PointSelectorMode
    {
        None = 0,
        Add = 1,
        MultipleSelect = 2,
        Remove = 3,
        AddRemove = 4,
        PickUp = 5,
    }
}
