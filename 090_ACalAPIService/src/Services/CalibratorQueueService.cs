/*
 * Lets an authenticated user add, remove or clear entries in two per-user queues: one for DUTs,
 * handled by MyCalibratorTasksDAO, and one for test records, handled by MyCalibratorCalDataDAO.
 * Every operation runs inside AppServiceHelper.ApiFunc.Invoke together with the PermissionType it
 * needs. The operations that take items first reject the whole request if any item's DUT type does
 * not support that kind of task management. They then resolve the user ID from the request and
 * pass the item IDs to the DAO. When a change is made, the affected entities are captured in a
 * CalibratorQueueSystemLogBuilder through ApiLogContext.WriteLogAction.
 */
using ACalAPIService.ApiLog;
using ACalAPIService.DtoConverters.Instruments;
using ACalAPIService.DataContracts;
using ACalAPIService.DataContracts.Calibrators;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using SwaggerWcf.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.Services
{
    [SwaggerWcfAttribute("ACal/CalibratorQueueService")]
    [SwaggerWcfServiceInfo("CalibratorQueue", "1.0.0")]
    public class CalibratorQueueService : ICalibratorQueueService
    {
        [SwaggerWcfTag("CalibratorQueues")]
        public object AddDUT(DUTCalibratorRequest request)
        {
            // The lambda and DUT_Save are handed to ApiFunc.Invoke together; the body below
            // produces the response object that Invoke deals with.
            return AppServiceHelper.ApiFunc.Invoke(() =>
            {
                //Check whether DUTType is valid.
                if (CheckInvalidDUTTaskType(request))
                {
                    // One unsupported item rejects the whole request, and nothing is added for the
                    // other items.
                    return new
                    {
                        StatusCode = ResponseStatusCode.NoSupportTaskType
                    };

                }

                var userId = ServicesCommon.GetUserID(request);

                // An empty or null user ID stops the call with InvalidAccount before the DAO is
                // touched.
                if (string.IsNullOrEmpty(userId))
                {
                    string msg = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMENOTEXISTS");
                    return new
                    {
                        StatusCode = ResponseStatusCode.InvalidAccount,
                        Message = msg
                    };
                }

                // Only the Id of each item goes to the DAO. An empty Items list gives an empty ID
                // list, because the type check above counts zero invalid items for it.
                var ids = request.Items.Select(t => t.Id).ToList();

                string failedIDs = "";
                List<MyCalibratorTask> addedItems = null;
                // failedIDs starts empty and is passed by ref so the DAO can append the IDs it
                // could not add. The entities it did add come back through addedItems.
                MyCalibratorTasksDAO.AddTasks(userId, ids, ref failedIDs, out addedItems);
                // The lambda captures addedItems after AddTasks has set it. It is set whether or
                // not any ID failed, so a partial add is still logged.
                ApiLogContext.WriteLogAction = () =>
                {
                    CalibratorQueueSystemLogBuilder sysLogBuilder = new CalibratorQueueSystemLogBuilder();
                    sysLogBuilder.MyCalibratorTasks = addedItems;
                    ApiLogContext.SaveSystemLog(sysLogBuilder);
                };

                // Partial failure is still reported as OK. A non-empty failedIDs is returned in
                // Message with its last character dropped; for example, a value of "7,9," would
                // come back as "7,9".
                return string.IsNullOrEmpty(failedIDs) ?
                    (object)new
                    {
                        StatusCode = ResponseStatusCode.OK
                    }
                    :
                    new
                    {
                        StatusCode = ResponseStatusCode.OK,
                        Message = failedIDs.Remove(failedIDs.Length - 1)
                    };
            }, PermissionType.DUT_Save);
        }

        /// <summary>
        /// Mirrors AddDUT but needs DUT_Delete, and the DAO reports success as a single bool rather
        /// than listing failed IDs.
        /// </summary>
        [SwaggerWcfTag("CalibratorQueues")]
        public object RemoveDUT(DUTCalibratorRequest request)
        {
            return AppServiceHelper.ApiFunc.Invoke(() =>
            {
                //Check whether DUTType is valid.
                if (CheckInvalidDUTTaskType(request))
                {
                    return new
                    {
                        StatusCode = ResponseStatusCode.NoSupportTaskType
                    };

                }

                var userId = ServicesCommon.GetUserID(request);

                if (string.IsNullOrEmpty(userId))
                {
                    string msg = Cal2.Wpf.ModuleBase.Localization.LanguageHelper
                        .Instance
                        .GetString("LANG_MODULE_USER_USERNAMENOTEXISTS");
                    return new
                    {
                        StatusCode = ResponseStatusCode.InvalidAccount,
                        Message = msg
                    };
                }

                var ids = request.Items.Select(t => t.Id).ToList();

                List<Cal2.DomainModel.TestConfiguration.MyCalibratorTask> deletedItems;

                // The log action is set only when RemoveTasks returns true, so a failed removal
                // leaves no queue log and returns UndefinedError.
                if (MyCalibratorTasksDAO.RemoveTasks(userId, ids, out deletedItems))
                {
                    ApiLogContext.WriteLogAction = () =>
                    {
                        CalibratorQueueSystemLogBuilder sysLogBuilder = new CalibratorQueueSystemLogBuilder();
                        sysLogBuilder.MyCalibratorTasks = deletedItems;
                        ApiLogContext.SaveSystemLog(sysLogBuilder);
                    };
                    return new
                    {
                        StatusCode = ResponseStatusCode.OK
                    };
                }
                else
                {
                    return new
                    {
                        StatusCode = ResponseStatusCode.UndefinedError
                    };
                }
            }, PermissionType.DUT_Delete);
        }

        /// <summary>
        /// Takes no items, so there is no task-type check; it empties the caller's whole DUT queue
        /// under the same DUT_Delete permission as RemoveDUT.
        /// </summary>
        [SwaggerWcfTag("CalibratorQueues")]
        public object ClearDUT(CalibratorRequest request)
        {
            return AppServiceHelper.ApiFunc.Invoke(() =>
            {
                var userId = ServicesCommon.GetUserID(request);

                if (string.IsNullOrEmpty(userId))
                {
                    string msg = Cal2.Wpf.ModuleBase.Localization.LanguageHelper
                        .Instance
                        .GetString("LANG_MODULE_USER_USERNAMENOTEXISTS");
                    return new
                    {
                        StatusCode = ResponseStatusCode.InvalidAccount,
                        Message = msg
                    };
                }

                List<Cal2.DomainModel.TestConfiguration.MyCalibratorTask> deletedItems;

                // deletedItems holds whatever Clear removed, and it becomes the log content only
                // when Clear reports success.
                if (MyCalibratorTasksDAO.Clear(userId, out deletedItems))
                {
                    ApiLogContext.WriteLogAction = () =>
                    {
                        CalibratorQueueSystemLogBuilder sysLogBuilder = new CalibratorQueueSystemLogBuilder();
                        sysLogBuilder.MyCalibratorTasks = deletedItems;
                        ApiLogContext.SaveSystemLog(sysLogBuilder);
                    };
                    return new
                    {
                        StatusCode = ResponseStatusCode.OK
                    };
                }
                else
                {
                    return new
                    {
                        StatusCode = ResponseStatusCode.UndefinedError
                    };
                }
            }, PermissionType.DUT_Delete);
        }

        /// <summary>
        /// Same flow as AddDUT, applied to test records. It uses IsSupportCalDataTaskManagement for
        /// the type check, MyCalibratorCalDataDAO for storage and TestRecord_Save as the
        /// permission.
        /// </summary>
        [SwaggerWcfTag("CalibratorQueues")]
        public object AddTestRecord(TestRecordCalibratorRequest request)
        {
            return AppServiceHelper.ApiFunc.Invoke(() =>
            {
                //Check whether DUTType is valid.
                if (CheckInvalidTestRecordTaskType(request))
                {
                    return new
                    {
                        StatusCode = ResponseStatusCode.NoSupportTaskType
                    };

                }

                var userId = ServicesCommon.GetUserID(request);

                if (string.IsNullOrEmpty(userId))
                {
                    string msg = Cal2.Wpf.ModuleBase.Localization.LanguageHelper
                        .Instance
                        .GetString("LANG_MODULE_USER_USERNAMENOTEXISTS");
                    return new
                    {
                        StatusCode = ResponseStatusCode.InvalidAccount,
                        Message = msg
                    };
                }

                var ids = request.Items.Select(t => t.Id).ToList();

                // Plays the same role as in AddDUT: the DAO appends the IDs it did not add, and an
                // empty value at the end means every item was added.
                string failedIDs = "";
                List<MyCalibratorCalData> addedItems = null;
                MyCalibratorCalDataDAO.AddTasks(userId, ids, ref failedIDs, out addedItems);
                ApiLogContext.WriteLogAction = () =>
                {
                    CalibratorQueueSystemLogBuilder sysLogBuilder = new CalibratorQueueSystemLogBuilder();
                    // Test-record changes go into MyCalibratorCalDatas instead of
                    // MyCalibratorTasks, so the builder can tell the two queues apart.
                    sysLogBuilder.MyCalibratorCalDatas = addedItems;
                    ApiLogContext.SaveSystemLog(sysLogBuilder);
                };

                // As in AddDUT, failed IDs come back with status OK, and the last character of the
                // accumulated string is dropped.
                return string.IsNullOrEmpty(failedIDs) ?
                    (object)new
                    {
                        StatusCode = ResponseStatusCode.OK
                    }
                    :
                    new
                    {
                        StatusCode = ResponseStatusCode.OK,
                        Message = failedIDs.Remove(failedIDs.Length - 1)
                    };
            }, PermissionType.TestRecord_Save);
        }

        /// <summary>
        /// Test-record counterpart of RemoveDUT, guarded by TestRecord_Delete.
        /// </summary>
        [SwaggerWcfTag("CalibratorQueues")]
        public object RemoveTestRecord(TestRecordCalibratorRequest request)
        {
            return AppServiceHelper.ApiFunc.Invoke(() =>
            {
                //Check whether DUTType is valid.
                if (CheckInvalidTestRecordTaskType(request))
                {
                    return new
                    {
                        StatusCode = ResponseStatusCode.NoSupportTaskType
                    };

                }

                var userId = ServicesCommon.GetUserID(request);

                if (string.IsNullOrEmpty(userId))
                {
                    string msg = Cal2.Wpf.ModuleBase.Localization.LanguageHelper
                        .Instance
                        .GetString("LANG_MODULE_USER_USERNAMENOTEXISTS");
                    return new
                    {
                        StatusCode = ResponseStatusCode.InvalidAccount,
                        Message = msg
                    };
                }

                var ids = request.Items.Select(t => t.Id).ToList();

                List<MyCalibratorCalData> deletedItems;

                // Returning false skips the log and gives UndefinedError; no failed IDs are
                // reported to the caller.
                if (MyCalibratorCalDataDAO.RemoveTasks(userId, ids, out deletedItems))
                {
                    ApiLogContext.WriteLogAction = () =>
                    {
                        CalibratorQueueSystemLogBuilder sysLogBuilder = new CalibratorQueueSystemLogBuilder();
                        sysLogBuilder.MyCalibratorCalDatas = deletedItems;
                        ApiLogContext.SaveSystemLog(sysLogBuilder);
                    };
                    return new
                    {
                        StatusCode = ResponseStatusCode.OK
                    };
                }
                else
                {
                    return new
                    {
                        StatusCode = ResponseStatusCode.UndefinedError
                    };
                }
            }, PermissionType.TestRecord_Delete);
        }

        /// <summary>
        /// Empties the caller's whole test-record queue; like ClearDUT it has no items and so no
        /// type check.
        /// </summary>
        [SwaggerWcfTag("CalibratorQueues")]
        public object ClearTestRecord(CalibratorRequest request)
        {
            return AppServiceHelper.ApiFunc.Invoke(() =>
            {
                var userId = ServicesCommon.GetUserID(request);

                if (string.IsNullOrEmpty(userId))
                {
                    string msg = Cal2.Wpf.ModuleBase.Localization.LanguageHelper
                        .Instance
                        .GetString("LANG_MODULE_USER_USERNAMENOTEXISTS");
                    return new
                    {
                        StatusCode = ResponseStatusCode.InvalidAccount,
                        Message = msg
                    };
                }

                List<MyCalibratorCalData> deletedItems;

                // Success is judged only by Clear's return value; deletedItems is logged only in
                // that case.
                if (MyCalibratorCalDataDAO.Clear(userId, out deletedItems))
                {
                    ApiLogContext.WriteLogAction = () =>
                    {
                        CalibratorQueueSystemLogBuilder sysLogBuilder = new CalibratorQueueSystemLogBuilder();
                        sysLogBuilder.MyCalibratorCalDatas = deletedItems;
                        ApiLogContext.SaveSystemLog(sysLogBuilder);
                    };
                    return new
                    {
                        StatusCode = ResponseStatusCode.OK
                    };
                }
                else
                {
                    return new
                    {
                        StatusCode = ResponseStatusCode.UndefinedError
                    };
                }
            }, PermissionType.TestRecord_Delete);
        }

        /// <summary>
        /// Returns true when at least one item cannot be queued as a DUT task. Every item's DUTType
        /// goes through UUTTypeDtoConverter.GetDUTType before the support check.
        /// </summary>
        private bool CheckInvalidDUTTaskType(DUTCalibratorRequest request)
        {
            // Counts the items whose converted type fails IsSupportTaskManagement. For example,
            // three items with one unsupported type give a count of 1, which rejects the request.
            // A null Items list makes Where throw ArgumentNullException instead of returning a
            // count.
            int count = request.Items.Where(t => !UUTTypeHelper.IsSupportTaskManagement(UUTTypeDtoConverter.GetDUTType(t.DUTType))).Select(t => t.DUTType).Count();
            return count > 0;
        }

        /// <summary>
        /// Same rule as CheckInvalidDUTTaskType, but tested with IsSupportCalDataTaskManagement, so
        /// a DUT type can be accepted for one queue and refused for the other.
        /// </summary>
        private bool CheckInvalidTestRecordTaskType(TestRecordCalibratorRequest request)
        {
            int count = request.Items.Where(t => !UUTTypeHelper.IsSupportCalDataTaskManagement(UUTTypeDtoConverter.GetDUTType(t.DUTType))).Select(t => t.DUTType).Count();
            return count > 0;
        }
    }
}
