/*
 * A delegate type whose handlers take a single TappingMode and return void.
 */
namespace Cal2.Device.Interfaces.Others
{
    public delegate void TappingModeIsCheckedChanged(TappingMode mode);
}
