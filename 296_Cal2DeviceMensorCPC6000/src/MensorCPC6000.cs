/*
 * Declares two device classes, MensorCPC6000 and MensorCPC6050, that add no members of their own,
 * so all their behavior comes from MensorBase.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces;
using Cal2.MetrologyBase;
using Selbera.Comm.Common;
using Selbera.Comm.Common.Data;
using Selbera.Comm.Core;
using Selbera.Domain;

namespace Cal2.Device.MensorCPC6000
{
    [ConfigurableDevice("3000")]
    public class MensorCPC6000 : MensorBase
    {
        public MensorCPC6000()
        {
        }

        
    }

    /// <summary>
    /// Carries the same ConfigurableDevice argument as MensorCPC6000 above.
    /// </summary>
    [ConfigurableDevice("3000")]
    public class MensorCPC6050 : MensorBase
    {
        public MensorCPC6050()
        {
        }
    }
}
