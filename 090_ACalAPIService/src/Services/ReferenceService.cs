/*
 * Exposes reference instruments, stored as lab devices, through web service calls that count,
 * page, look up by ID, save and delete them, and that list enabled device types. Each method runs
 * its body inside AppServiceHelper.ApiFunc together with the PermissionType it requires, and
 * returns an anonymous object carrying a StatusCode. Request filters go to LabDeviceDAO, and the
 * records it returns become DTOs through ReferenceDtoConverter. On success, Save and Delete assign
 * ApiLogContext.WriteLogAction a closure that writes the system log, instead of writing the log
 * themselves.
 */
using ACalAPIService.ApiLog;
using ACalAPIService.DataContracts;
using ACalAPIService.DataContracts.References;
using ACalAPIService.DataContracts.Settings;
using ACalAPIService.DtoConverters.Instruments;
using ACalAPIService.DtoConverters.References;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;
using SwaggerWcf.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Dto.References;
using System.Collections.ObjectModel;

namespace ACalAPIService.Services
{
    [SwaggerWcf("ACal/ReferenceService")]
    [SwaggerWcfServiceInfo("Reference", "1.0.0")]
    public class ReferenceService : IReferenceService
    {

        [SwaggerWcfTag("References", false)]
        public object QueryCount(ReferenceQueryRequestByCondition request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // The nullable IsCycleCal becomes an int filter: null passes 0, true passes
                // IntervalDate and false passes FixFrequency. This argument list mirrors the one
                // in QueryByCondition, so a change to one filter must also go into the other or
                // TotalNumber will disagree with the pages returned.
                int totalNumber = LabDeviceDAO.GetDataCount((int)request.DateType, request.SystemDeviceID, request.AssetNo, request.Name, request.DeviceNo,
                    request.Manufacturer, request.Model, request.CertNo, request.Operator,
                    request.StartDate, request.EndDate, request.IsOverdue, request.IsNullDueDate,
                    (request.IsCycleCal == null) ? 0 : (int)(request.IsCycleCal.Value == true ? LabDeviceCalScheduleType.IntervalDate : LabDeviceCalScheduleType.FixFrequency),
                    request.Department);
                // Only the count is returned here; clients fetch the matching records through
                // QueryByCondition.
                return new { StatusCode = ResponseStatusCode.OK, TotalNumber = totalNumber };
            }, PermissionType.Reference_Query);
        }

        [SwaggerWcfTag("References", false)]
        public object QueryByCondition(ReferenceQueryRequestByCondition request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // The paging window is built from the request, so the DAO returns one page rather
                // than every match.
                PagingConfig _pagingConfig = AppServiceHelper.GetRequestPagingConfig(request);
                var data = LabDeviceDAO.GetDataByCondition(_pagingConfig, (int)request.DateType, request.SystemDeviceID, request.AssetNo, request.Name, request.DeviceNo,
                   request.Manufacturer, request.Model, request.CertNo, request.Operator,
                   request.StartDate, request.EndDate, request.IsOverdue, request.IsNullDueDate,
                    (request.IsCycleCal == null) ? 0 : (int)(request.IsCycleCal.Value == true ? LabDeviceCalScheduleType.IntervalDate : LabDeviceCalScheduleType.FixFrequency),
                    request.Department);
                // A null or empty page returns Result as the string literal "[]" rather than the
                // DTO list that the non-empty case returns.
                if (data == null || data.Count() == 0)
                {
                    return new { StatusCode = ResponseStatusCode.OK, Result = "[]" };
                }
                var result = ReferenceDtoConverter.GetDtoObjects(data);
                return new { StatusCode = ResponseStatusCode.OK, Result = result };
            }, PermissionType.Reference_Query);

        }

        [SwaggerWcfTag("References", false)]
        public object QueryByID(ReferenceRequestByID request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // IDType is cast to int and tells the DAO which kind of identifier IdList holds.
                // No empty check is made here, so the converter receives whatever the DAO returns.
                IEnumerable<LabDevice> labDeviceList = LabDeviceDAO.QueryByID((int)request.IDType, request.IdList);
                List<StandardInstrument> result = ReferenceDtoConverter.GetDtoObjects(labDeviceList);
                return new { StatusCode = ResponseStatusCode.OK, Result = result };
            }, PermissionType.Reference_Query);
        }

        [SwaggerWcfTag("References", false)]
        public object Save(ReferenceSaveRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                // Request instruments are converted into LabDevice entities. The same list is
                // later captured by the log closure, so the log describes exactly what was saved.
                List<LabDevice> labDeviceList = ReferenceDtoConverter.GetLabDeviceList(request.Instruments, true);
                bool b = LabDeviceDAO.Save(labDeviceList, (int)request.IDType);
                if (b)
                {
                    // The module name is localized when the closure runs, while the action is
                    // passed as an untranslated resource key.
                    ApiLogContext.WriteLogAction = () => LabDeviceSystemLogHelper.AddSystemLog(labDeviceList, LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE"), "MODULE_SYSTEM_SYSTEMLOG_NEWRECORD");
                    return new { StatusCode = ResponseStatusCode.OK };
                }
                else return new { StatusCode = ResponseStatusCode.UndefinedError };
            }, PermissionType.Reference_Save);
        }

        [SwaggerWcfTag("References", false)]
        public object Delete(ReferenceRequestByID request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                List<LabDevice> dataList;
                // Besides its success flag, Delete hands back the removed records through the out
                // parameter, and only those records are logged.
                bool b = LabDeviceDAO.Delete((int)request.IDType, request.IdList, out dataList);
                if(b)
                {
                    ApiLogContext.WriteLogAction = () => LabDeviceSystemLogHelper.AddSystemLog(dataList, LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE"), "MODULE_SYSTEM_SYSTEMLOG_DELETERECORD");
                        return new { StatusCode = ResponseStatusCode.OK };
                }
                else return new { StatusCode = ResponseStatusCode.UndefinedError };
            }, PermissionType.Reference_Delete);
        }

        [SwaggerWcfTag("References", false)]
        public object QueryDeviceTypes()
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                ObservableCollection<ConfigurableDevice> deviceConfigList = DeviceDAO.GetEnableDevices();
                // A null or empty list of enabled devices is reported as UndefinedError, not as OK
                // with an empty result.
                if (deviceConfigList == null || deviceConfigList.Count == 0) return new { StatusCode = ResponseStatusCode.UndefinedError };
                var result = new List<object>();
                foreach (var item in deviceConfigList)
                {
                    // Only the ID and DeviceName of each device are exposed, the name under the
                    // key TypeName.
                    result.Add(new { ID = item.ID, TypeName = item.DeviceName });
                }
                // The guarding permission is Reference_Query, so callers
                // need query rights to list device types.
                return new { StatusCode = ResponseStatusCode.OK, Result = result };
            }, PermissionType.Reference_Query);

        }

    }
}
