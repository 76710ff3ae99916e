/*
 * A WCF REST service, described for Swagger, that manages devices under test. It saves and
 * batch-saves them, counts and pages through them by condition, fetches them by ID and deletes
 * them. It also adds to, queries and removes from a per-user to-calibration queue. Each operation
 * wraps its work in a local ApiFunc and passes it, together with the required permission, to
 * AppServiceHelper.ApiFunc.Invoke. Write operations do not write the system log directly. After a
 * successful change they set ApiLogContext.WriteLogAction, which ApiLogService runs when the reply
 * is sent, after filling in the client IP, contract and operation. Results are anonymous objects
 * carrying a ResponseStatusCode plus any data.
 */
using ACalAPIService.ApiLog;
using ACalAPIService.DataContracts;
using ACalAPIService.DataContracts.DUT;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;
using SwaggerWcf.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using UserPlugsBase;
using UUTUniqueNumberType = UserPlugsBase.UUTUniqueNumberType;
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.Services
{
    [SwaggerWcf("ACal/DUTService")]
    [SwaggerWcfServiceInfo("DUT", "1.0.0")]
    public class DUTService : IDUTService
    {
        [SwaggerWcfTag("DUT")]
        public object Save(DUTSaveRequest request)
        {
            // The local function captures the request. Any exception during conversion or saving
            // becomes an UndefinedError response carrying the message, instead of propagating.
            object ApiFunc()
            {
                try
                {
                    ServicesCommon.UpdateInstrument(request);

                    var uutList = UUTDtoConverter.GetUUTList(request.Instruments);

                    // The request's IDType picks which unique number is used to decide between
                    // inserting and updating a device.
                    if (UUTDAO.SaveOrUpdateImportedDuts(uutList,
                            ServicesCommon.GetDUTUniqueNumberType(request.IDType)))
                    {
                        // The log action is registered only when the save succeeds, and it
                        // captures uutList for later use when the reply is sent. On failure or an
                        // exception nothing is set, and because the interceptor cleared the slot
                        // beforehand, no system log is written.
                        ApiLogContext.WriteLogAction = () =>
                        {
                            UUTSystemLogHelper.AddSystemLog(uutList, "LANG_UUT_NEWUUT");
                        };

                        // Null entries are skipped, so IDList can be shorter than the list that
                        // was saved.
                        return new
                        {
                            Code = ResponseStatusCode.OK,
                            IDList = uutList.Where(t => t != null).Select(t => t.UUTID).ToList()
                        };
                    }
                    else
                    {
                        return new { Code = ResponseStatusCode.UndefinedError };
                    }
                }
                catch (Exception ex)
                {
                    return new { Code = ResponseStatusCode.UndefinedError, ErrorMessage = ex.Message };
                }
            }

            // Both Save and BatchSave, as well as adding to the queue, require the DUT_Save
            // permission.
            return AppServiceHelper.ApiFunc.Invoke(ApiFunc, PermissionType.DUT_Save);
        }

        [SwaggerWcfTag("DUT")]
        public object BatchSave(DUTBatchSaveRequest request)
        {
            object ApiFunc()
            {
                try
                {
                    var uutList = ServicesCommon.GetUUTList(request);
                    // Unlike Save, the batch path always uses MAC as the unique key, whatever the
                    // request contains.
                    if (UUTDAO.SaveOrUpdateImportedDuts(uutList, UUTUniqueNumberType.MAC))
                    {
                        ApiLogContext.WriteLogAction = () =>
                        {
                            UUTSystemLogHelper.AddSystemLog(uutList, "LANG_MODULE_UUT_BATCHPRESSUREADDUUTS");
                        };
                        return new
                        {
                            Code = ResponseStatusCode.OK,
                            IDList = uutList.Where(t => t != null).Select(t => t.UUTID).ToList()
                        };
                    }
                    else
                        return new { Code = ResponseStatusCode.UndefinedError };
                }
                catch (Exception ex)
                {
                    return new { Code = ResponseStatusCode.UndefinedError, ErrorMessage = ex.Message };
                }
            }

            return AppServiceHelper.ApiFunc.Invoke(ApiFunc, PermissionType.DUT_Save);
        }

        [SwaggerWcfTag("DUT")]
        public object QueryCount(DUTQueryRequestByCondition request)
        {
            object ApiFunc()
            {
                // DateType is passed as its integer value. The empty strings, the 0 and the false
                // are fixed arguments in places the request does not expose. There is no try/catch
                // here, so an exception leaves ApiFunc and reaches
                // AppServiceHelper.ApiFunc.Invoke.
                var count = UUTViewDAO.GetDataCount((int) request.DateType,
                    UUTTypeDtoConverter.GetDUTType(request.DUTType), request.Customer,
                    request.Name, request.Model, request.Manufacturer, request.FactoryNo, request.SampleNo,
                    request.OrderNo,
                    request.ReserveNoOne, request.ReserveNoTwo, "", "", request.Operator, request.StartDate,
                    request.EndDate,
                    request.IsOverdue, request.IsNullDueDate, 0, request.InstallLocation, false);
                return new { Code = ResponseStatusCode.OK, Count = count };
            }

            return AppServiceHelper.ApiFunc.Invoke(ApiFunc, PermissionType.DUT_Query);
        }

        [SwaggerWcfTag("DUT")]
        public object QueryByCondition(DUTQueryRequestByCondition request)
        {
            object ApiFunc()
            {
                // The paging settings come from the request, so one call returns one page.
                // QueryCount gives the total for the same filter fields.
                PagingConfig pagingConfig = AppServiceHelper.GetRequestPagingConfig(request);

                IEnumerable<UUT> data = UUTDAO.GetDataByCondition(pagingConfig, (int) request.DateType,
                    UUTTypeDtoConverter.GetDUTType(request.DUTType), request.Customer,
                    request.Name, request.Model, request.Manufacturer, request.FactoryNo, request.SampleNo,
                    request.OrderNo,
                    request.ReserveNoOne, request.ReserveNoTwo, "", "", request.Operator, request.StartDate,
                    request.EndDate,
                    request.IsOverdue, request.IsNullDueDate, 0, request.InstallLocation, "");

                // The loaded devices go through UpdateDUTInfo before they are turned into DTOs.
                ServicesCommon.UpdateDUTInfo(data);

                List<Instrument> dtoInstruments = UUTDtoConverter.GetDtoObjects(data);
                return new { Code = ResponseStatusCode.OK, Instruments = dtoInstruments };
            }

            return AppServiceHelper.ApiFunc.Invoke(ApiFunc, PermissionType.DUT_Query);
        }

        [SwaggerWcfTag("DUT")]
        public object QueryByID(DUTRequestByID request)
        {
            object ApiFunc()
            {
                Dictionary<string, System.Collections.ObjectModel.ObservableCollection<UUT>> duts =
                    UUTDAO.GetUUTToService(request.IDList.ToArray(), (int) request.IDType);


                List<Instrument> dtoInstruments = new List<Instrument>();
                // A null dictionary still returns OK, with an empty Data list.
                if (duts != null)
                {
                    // All is used as a loop. The lambda returns true every time, so every
                    // dictionary entry is visited; returning false would stop at that entry.
                    duts.All(t =>
                    {
                        foreach (UUT uut in t.Value)
                        {
                            var dto = UUTDtoConverter.GetDtoObject(uut);
                            dtoInstruments.Add(dto);
                        }

                        return true;
                    });
                }

                return new { Code = ResponseStatusCode.OK, Data = dtoInstruments };
            }

            return AppServiceHelper.ApiFunc.Invoke(ApiFunc, PermissionType.DUT_Query);
        }

        [SwaggerWcfTag("DUT")]
        public object Delete(DUTRequestByID request)
        {
            object ApiFunc()
            {
                // deletedItems is filled by the DAO and captured by the log action, so the log
                // lists the devices actually removed rather than the requested IDs.
                if (UUTDAO.Delete(ServicesCommon.GetDUTUniqueNumberType(request.IDType), request.IDList,
                        out List<UUT> deletedItems))
                {
                    ApiLogContext.WriteLogAction = () =>
                    {
                        UUTSystemLogHelper.AddSystemLog(deletedItems, "MODULE_SYSTEM_SYSTEMLOG_DELETEUUT");
                    };

                    return new { Code = ResponseStatusCode.OK };
                }
                else
                {
                    // A failed delete returns UndefinedError and registers no log action. This
                    // method has no try/catch.
                    return new { Code = ResponseStatusCode.UndefinedError };
                }
            }

            return AppServiceHelper.ApiFunc.Invoke(ApiFunc, PermissionType.DUT_Delete);
        }

        [SwaggerWcfHidden]
        public object AddDUTToToCalList(DUTToCalListRequest request)
        {
            object ApiFunc()
            {
                try
                {
                    // An empty user ID ends the call with InvalidAccount and a localized message,
                    // before the queue is touched.
                    string userId = ServicesCommon.GetUserID(request);
                    if (string.IsNullOrEmpty(userId))
                    {
                        var msg = LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMENOTEXISTS");
                        return new { Code = ResponseStatusCode.InvalidAccount, Message = msg };
                    }

                    List<string> serialNumber = request.Items.Select(t => t.Id).ToList();

                    List<MyUUTTestQueueItem> addedItems = null;
                    string forbiddenSN = "";
                    // forbiddenSN is filled by ref and addedItems by out. The log action below is
                    // registered on every path that reaches this point, including when nothing was
                    // added.
                    MyUUTTestQueueDAO.UpdateQueues(userId, serialNumber, ref forbiddenSN, out addedItems);

                    ApiLogContext.WriteLogAction = () =>
                    {
                        ToCalListSystemLogBuilder systemLogBuilder = new ToCalListSystemLogBuilder();
                        systemLogBuilder.MyUUTTestQueueItems = addedItems;
                        ApiLogContext.SaveSystemLog(systemLogBuilder);
                    };

                    if (string.IsNullOrEmpty(forbiddenSN))
                    {
                        return new { Code = ResponseStatusCode.OK };
                    }

                    // Remove drops the last character, so a list ending in one trailing separator
                    // is returned without it. Code stays OK even when some serial numbers were
                    // refused.
                    return new { Code = ResponseStatusCode.OK, ForbiddenSN = forbiddenSN.Remove(forbiddenSN.Length - 1) };
                }
                catch (Exception ex)
                {
                    return new { Code = ResponseStatusCode.UndefinedError, ErrorMessage = ex.Message };
                }
            }

            return AppServiceHelper.ApiFunc.Invoke(ApiFunc, PermissionType.DUT_Save);
        }

        [SwaggerWcfHidden]
        public object QueryDUTFromToCalListByCondition(DUTQueryRequestByCondition request)
        {
            object ApiFunc()
            {
                PagingConfig pagingConfig = AppServiceHelper.GetRequestPagingConfig(request);

                UUTTypeTreeviewNode uutTypeTreeviewNode = null;
                // A type node, with its classification node as parent, is built only for a known
                // DUTType. Otherwise null is passed to the query.
                if (request.DUTType != InstrumentType.Unknown)
                {
                    var uutType = UUTDtoConverter.GetUUTType(request.DUTType);
                    var uutClasification = UUTTypeHelper.GetUUTClassification(uutType.ClassID);
                    UUTClassificationsTreeviewNode uutClasificationNode =
                        new UUTClassificationsTreeviewNode(uutClasification, null);
                    uutTypeTreeviewNode = new UUTTypeTreeviewNode(uutType, uutClasificationNode);
                }

                IEnumerable<MyUUTTestQueueView> data = MyUUTTestQueueDAO.GetDataByCondition(pagingConfig,
                    (int) request.DateType,
                    uutTypeTreeviewNode,
                    request.Customer,
                    request.Name, request.Model, request.FactoryNo,
                    request.SampleNo, request.OrderNo, request.ReserveNoOne,
                    request.ReserveNoTwo, "",
                    "", request.Operator, request.StartDate,
                    request.EndDate,
                    request.IsOverdue, request.IsNullDueDate, 0, request.InstallLocation, "", "");


                // Queue view rows are converted to UUTs with ToDut, then updated and turned into
                // DTOs the same way as in QueryByCondition.
                List<UUT> luuts = data.Select(u => u.ToDut()).ToList();
                ServicesCommon.UpdateDUTInfo(luuts);

                List<Instrument> dtoInstruments = UUTDtoConverter.GetDtoObjects(luuts);
                return new { Code = ResponseStatusCode.OK, Instruments = dtoInstruments };
            }

            return AppServiceHelper.ApiFunc.Invoke(ApiFunc, PermissionType.DUT_Query);
        }

        [SwaggerWcfHidden]
        public object RemoveDUTFromToCalList(DUTToCalListRequest request)
        {
            object ApiFunc()
            {
                try
                {
                    string userId = ServicesCommon.GetUserID(request);

                    if (string.IsNullOrEmpty(userId))
                    {
                        var msg = LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMENOTEXISTS");
                        return new { Code = ResponseStatusCode.InvalidAccount, Message = msg };
                    }

                    List<string> serialNumber = request.Items.Select(t => t.Id).ToList();
                    // The deleted items returned by the DAO are captured for the log. A false
                    // result returns UndefinedError and registers no log action.
                    if (MyUUTTestQueueDAO.RemoveItem(userId, serialNumber, out var deletedItems))
                    {
                        ApiLogContext.WriteLogAction = () =>
                        {
                            ToCalListSystemLogBuilder systemLogBuilder = new ToCalListSystemLogBuilder();
                            systemLogBuilder.MyUUTTestQueueItems = deletedItems;
                            ApiLogContext.SaveSystemLog(systemLogBuilder);
                        };
                        return new { Code = ResponseStatusCode.OK };
                    }

                    return new { Code = ResponseStatusCode.UndefinedError };
                }
                catch (Exception ex)
                {
                    return new { Code = ResponseStatusCode.UndefinedError, ErrorMessage = ex.Message };
                }
            }

            // Removing from the queue requires DUT_Delete, while adding to it requires DUT_Save.
            return AppServiceHelper.ApiFunc.Invoke(ApiFunc, PermissionType.DUT_Delete);
        }
    }
}
