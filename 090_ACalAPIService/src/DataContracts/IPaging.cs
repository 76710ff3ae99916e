/*
 * Paging contract implemented by the DUT, reference and brief-report queries.
 */
namespace ACalAPIService.DataContracts
{
    public interface IPaging
    {
        int PageNumber { get; set; }

        int PageSize { get; set; }
    }
}
