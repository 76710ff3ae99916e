/*
 * Serves brief calibration reports: a count of matching records, the report as CSV, and the report
 * data. Every method runs inside AppServiceHelper.ApiFunc with PermissionType.None. QueryCount
 * builds a SearchConditionWithUUTType from the requested DUT type IDs and passes it, the date type
 * and the date range to CalibrationDataViewDAO.GetDataCount, leaving the remaining filters null,
 * zero or empty. The two report methods delegate all of their work to ServicesCommon, passing the
 * request through unchanged.
 */
using ACalAPIService.ApiLog;
using ACalAPIService.DataContracts;
using ACalAPIService.DataContracts.References;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using InfoReport = Cal2.DomainModel.TestConfiguration;
using SwaggerWcf.Attributes;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using ACalAPIService.DtoConverters.References;
using ACalAPIService.DataContracts.Templates;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Collections.ObjectModel;

namespace ACalAPIService.Services
{
    [SwaggerWcf("ACal/ReportService")]
    [SwaggerWcfServiceInfo("Report", "1.0.0")]
    public class ReportService : IReportService
    {
        [SwaggerWcfTag("Report", false)]
        public object QueryCount(BriefReportQueryRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                SearchConditionWithUUTType _searchCondition = new SearchConditionWithUUTType();
                ObservableCollection<CalibrationDataView> data = new ObservableCollection<CalibrationDataView>();
                // DUT type IDs from the request are converted into the UUT type list that the
                // search condition filters on.
                _searchCondition.UUTTypeIDs = UUTTypeDtoConverter.GetDUTTypeList(request.DUTTypeIDList);
                CalibrationRecordTestItemStatus testItemStatus = CalibrationRecordTestItemStatus.Unknown;
                // The upper date bound is moved to midnight at the start of the day after EndDate.
                // For example, an EndDate of 15:30 on day D becomes 00:00 on day D+1, which takes
                // in the rest of day D. The test item status is fixed at Unknown.
                int totalNumber = CalibrationDataViewDAO.GetDataCount(_searchCondition, null, null, testItemStatus, null, null, null, null, null, null, null,
                      null, null, (int)request.DateType, request.StartDate, request.EndDate.AddDays(1).Date, 0, 0, false, 0, null, "");
                return new { StatusCode = ResponseStatusCode.OK, TotalNumber = totalNumber };
            }, PermissionType.None);
        }

        [SwaggerWcfTag("Report", false)]
        public object GetReportCSV(BriefReportWithPagingQueryRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // The CSV content comes back inside Result, wrapped in the same status envelope as
                // every other call.
                return new { StatusCode = ResponseStatusCode.OK, Result = ServicesCommon.GetReportCSVData(request) };
            }, PermissionType.None);
        }

        [SwaggerWcfTag("Report", false)]
        public object GetReport(BriefReportWithPagingQueryRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                return new { StatusCode = ResponseStatusCode.OK, Result = ServicesCommon.GetReportData(request) };
            }, PermissionType.None);
        }
    }
}
