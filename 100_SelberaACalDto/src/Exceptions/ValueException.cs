/*
 * Defines two exception types, one for unit errors and one for calculation errors. Each also keeps
 * its message in ExceptionDescription, where a null or blank message is replaced by a default
 * text.
 */
using System;

namespace Selbera.ACal.Dto.Exceptions
{
    public class UnitException : Exception
    {
        private string _description;

        public UnitException(string description)
            : base(description)
        {
            // The replacement runs after base(description), so Message keeps the original null or
            // blank text and only ExceptionDescription gets "unknown Unit".
            if (description == null || description.Trim() == string.Empty)
                description = "unknown Unit";

            _description = description;
        }

        public string ExceptionDescription
        {
            get { return _description; }
        }
    }

    public class CalculateException : Exception
    {
        private string _description;

        public CalculateException(string description)
            : base(description)
        {
            // Same ordering: only ExceptionDescription gets "Cannot Calculate".
            if (description == null || description.Trim() == string.Empty)
                description = "Cannot Calculate";

            _description = description;
        }

        public string ExceptionDescription
        {
            get { return _description; }
        }
    }
}
