namespace Selbera.IO.USB
{
    /// <summary>
    /// A HID device in keyboard mode (a barcode scanner that types what it reads), found by its
    /// vendor and product id; see <see cref="USBDevice"/>: none opens here.
    /// </summary>
    public class HIDKeyboard : HIDDevice
    {
        public HIDKeyboard(ushort vid, ushort pid)
            : base(vid, pid)
        {
        }
    }
}
