/*
 * Registers a device type under attribute key "6550"; it reuses T01WithRefBase behavior and
 * supplies only a fixed device identifier.
 */
using Cal2.Device.Base.Attributes;

namespace Cal2.Device.T01
{
    /// <summary>
    /// CE-ST660S
    /// </summary>
    [ConfigurableDeviceAttribute("6550")]
    public class ConST660S : T01WithRefBase
    {
        public ConST660S()
        {
            
        }

        /// <summary>
        /// Returns the same constant identifier for every instance, overriding the base property.
        /// </summary>
        protected override string CurrentDeviceID
        {
            get { return "T01660S"; }
        }

    }
}
