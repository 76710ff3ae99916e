/*
 * Numbers the five measurement channels 1 to 5 and the two instrument models that the PPI driver
 * uses.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;namespace Selbera.Comm.Devices.PPI {public enum DeviceChannel : int{Channel1 = 1,
			Channel2 = 2,
			Channel3 = 3,
			Channel4 = 4,
			Channel5 = 5,
                     }public enum DeviceModel : int{PPIa = 0,
			PPIb = 1,
                     }}
