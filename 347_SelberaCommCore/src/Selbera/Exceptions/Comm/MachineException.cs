using System;

namespace Selbera.Exceptions.Comm
{
    /// <summary>
    /// Thrown by a driver when the instrument cannot be used, e.g. when it is disabled.
    /// </summary>
    [Serializable]
    public class MachineException : Exception
    {
        public MachineException(string message)
            : base(message)
        {
        }
    }
}
