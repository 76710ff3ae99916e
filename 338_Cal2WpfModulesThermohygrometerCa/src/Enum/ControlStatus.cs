/*
 * Three-state status. None is the zero value, so it is what an unset field holds.
 */
using System;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Enum
{
    public enum ControlStatus
    {
        None,
        Controling,
        Stable
    }
}
