/*
 * Exception that carries the device object it concerns and can be linked into a tree through
 * Parent and Children.
 */
using System;
using System.Collections.Generic;

namespace Cal2.Device.Base.Exceptions {
	public class DeviceException:Exception {
     public object Device { get; private set; }
     public DeviceException Parent { get; private set; }
     public List<DeviceException> Children { get; private set; }

     public DeviceException(object device, string message)
       : base(message) {
       this.Device = device;
       // Children starts empty, so it is never null.
       this.Children = new List<DeviceException>();
     }

     public DeviceException(object device, string message, DeviceException parent)
       : this(device, message) {
       // Only Parent is set; this exception is not added to parent.Children.
       this.Parent = parent;
     }

	}
}
