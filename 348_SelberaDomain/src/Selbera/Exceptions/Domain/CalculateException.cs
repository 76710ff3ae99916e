using System;

namespace Selbera.Exceptions.Domain
{
    /// <summary>
    /// Thrown when quantities cannot be compared or calculated with (empty values, units that do
    /// not convert into each other, ranges of different kinds).
    /// </summary>
    [Serializable]
    public class CalculateException : Exception
    {
        public CalculateException(string description)
            : base(description)
        {
        }
    }
}
