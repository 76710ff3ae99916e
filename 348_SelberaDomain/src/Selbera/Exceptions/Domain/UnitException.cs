using System;

namespace Selbera.Exceptions.Domain
{
    /// <summary>
    /// Thrown when a unit's chain of equivalences leads nowhere.
    /// </summary>
    [Serializable]
    public class UnitException : Exception
    {
        public UnitException(string description)
            : base(description)
        {
        }
    }
}
