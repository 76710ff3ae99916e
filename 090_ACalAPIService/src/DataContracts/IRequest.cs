/*
 * Validation contract: Valid returns false on rejection and may set message.
 */
namespace ACalAPIService.DataContracts
{
    public interface IRequest
    {
        bool Valid(ref string message);
    }
}
