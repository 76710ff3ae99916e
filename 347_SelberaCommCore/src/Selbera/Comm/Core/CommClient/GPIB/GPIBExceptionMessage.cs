namespace Selbera.Comm.Core.CommClient.GPIB
{
    /// <summary>
    /// Why a GPIB scan failed; a <see cref="GPIBException"/> carries the name as its message.
    /// </summary>
    public enum GPIBExceptionMessage
    {
        /// <summary>The VISA library reported an error not named below.</summary>
        Unknown,
        /// <summary>A VISA library is there but can't be used (wrong build or entry points).</summary>
        BadLibrary,
        /// <summary>No VISA library is installed.</summary>
        NoLibrary,
        /// <summary>No GPIB interface or instrument was found.</summary>
        NoBoard,
    }
}
