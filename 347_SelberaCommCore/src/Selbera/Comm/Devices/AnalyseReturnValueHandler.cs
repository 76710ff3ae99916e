using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Checks the reply fields of a command; true when they are what the command expects.
    /// </summary>
    public delegate bool AnalyseReturnValueHandler(string[] returnValue);

    /// <summary>
    /// Turns the reply fields of a query into its value; false when they cannot be.
    /// </summary>
    public delegate bool AnalyseReturnValueHandler<T>(string[] returnValue, out T result);

    /// <summary>
    /// Checks the reply bytes of a command; true when they are what the command expects.
    /// </summary>
    public delegate bool AnalyseReturnValueHandler_Byte(byte[] returnValue);

    /// <summary>
    /// Turns the reply bytes of a query into its value; false when they cannot be.
    /// </summary>
    public delegate bool AnalyseReturnValueHandler_Byte<T>(byte[] returnValue, out T result);

    /// <summary>
    /// Turns the reply text of a query into its value, with the error when it cannot be.
    /// </summary>
    public delegate bool AnalyseReturnValueHandler_Fluke<T>(string returnValue, out T result, out iErrorCode errorCode);

    /// <summary>
    /// Checks the reply text of a command; the error tells why it is not accepted.
    /// </summary>
    public delegate bool AnalyseReturnValueHandler_Fluke(string returnValue, out iErrorCode errorCode);

    /// <summary>
    /// Checks the reply text of a command against the parameter it was sent with; the error
    /// tells why it does not match.
    /// </summary>
    public delegate bool AnalyseReturnValueHandler_Fluke_Check<T>(string returnValue, T parameter, out iErrorCode errorCode);

    /// <summary>
    /// Checks the reply fields of a command against the parameter it was sent with; true when
    /// they match.
    /// </summary>
    public delegate bool AnalyseReturnValueHandler_Check<T>(string[] returnValue, T parameter);
}
