/*
 * Declares the synchronous calls a client makes to the LIMS platform, covering connection testing,
 * login and logout, task retrieval, record upload and metering-standard lookups. Each call takes a
 * Param_Lims_* object and returns a Result_Lims_* object, while two events report session expiry
 * and unexpected errors apart from those return values.
 */
using MimeZo.Models;
using System;

namespace MimeZo.Services
{
    /// <summary>
    /// TestConnection and Logout take the same parameter type as Login, and both task queries
    /// return the same task-list result type.
    /// </summary>
    public interface ILimsApiService
    {
        /// <summary>
        /// Session expiry is an event rather than a result field, so listeners can react in one
        /// place whichever call was running.
        /// </summary>
        event EventHandler<EventParam_Lims_LoginSessionExpired> LoginSessionExpired;
        /// <summary>
        /// Uses only the base event argument type, unlike the more specific session-expiry event.
        /// </summary>
        event EventHandler<EventParam_Lims_Base> UnknownErrorOccurred;

        /// <summary>
        /// 测试能否连接到平台
        /// </summary>
        Result_Lims_BaseStatusMessage TestConnection(Param_Lims_Login apiParam);

        /// <summary>
        /// 登录
        /// </summary>
        Result_Lims_Login Login(Param_Lims_Login apiParam);

        /// <summary>
        /// 注销
        /// </summary>
        Result_Lims_BaseStatusMessage Logout(Param_Lims_Login apiParam);

        /// <summary>
        /// 获取领用的任务列表
        /// </summary>
        Result_Lims_GetTaskList GetTaskList(Param_Lims_GetTaskList apiParam);


        /// <summary>
        /// 以任务通知单码获取任务详情
        /// </summary>
        Result_Lims_GetTaskList GetTaskByScanCode(Param_Lims_GetTaskByScanCode apiParam);


        /// <summary>
        /// 上传检测记录
        /// </summary>
        Result_Lims_BaseStatusMessage UploadRecords(Param_Lims_UploadRecords apiParam);

        /// <summary>
        /// 获取计量标准器
        /// </summary>
        Result_Lims_GetMeteringStandardInstruments GetMeteringStandardInstruments(Param_Lims_GetMeteringStandardInstruments apiParam);

        /// <summary>
        /// 获取计量标准
        /// </summary>
        Result_Lims_GetMeteringStandards GetMeteringStandards(Param_Lims_GetMeteringStandards apiParam);
    }
}
