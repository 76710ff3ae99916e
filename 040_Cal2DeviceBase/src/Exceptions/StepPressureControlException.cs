/*
 * Exception carrying an optional InchingInfo alongside its message.
 */
using System;
using Cal2.MetrologyBase;

namespace Cal2.Device.Base.Exceptions {
	public class StepPressureControlException:Exception {
    public StepPressureControlException(string message) : base(message) { }
    public InchingInfo InchingInfo { get; set; }
	}
}
