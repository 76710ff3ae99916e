/*
 * Reads system settings, barcode settings and serial-number records through the data access
 * classes and returns them wrapped in a status envelope. QueryByCondition chooses its required
 * permission before calling ApiFunc, based on whether the request can reach barcode settings.
 * QueryDBCode always reads the barcode type and always needs Settings_DBCode. QuerySerialNumber
 * fetches records by serial type and copies each one into a SerialNumberResult DTO.
 */
using ACalAPIService.ApiLog;
using ACalAPIService.DataContracts;
using ACalAPIService.DataContracts.Settings;
using ACalAPIService.DataContracts.SettingService;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;
using ACalAPIService.DataContracts.References;
using SwaggerWcf.Attributes;
using System;
using System.Collections.ObjectModel;

namespace ACalAPIService.Services
{
    [SwaggerWcf("ACal/SettingService")]
    [SwaggerWcfServiceInfo("Settings", "1.0.0")]
    public class SettingService : ISettingService
    {
        /// <summary>
        /// This type name is shared by QueryByCondition's permission check and QueryDBCode's
        /// lookup, so both methods refer to the same settings.
        /// </summary>
        private const string TYPE_BARCODESETTING = "BarCodeSetting";
        [SwaggerWcfTag("Settings", false)]
        public object QueryByCondition(SettingServiceQueryRequestByCondition request)
        {
            // Type, SubType and Tag are passed straight through; barcode settings, which an empty
            // Type also returns, require the same permission as QueryDBCode.
            bool isBarCode = request != null && (string.IsNullOrEmpty(request.Type) || request.Type == TYPE_BARCODESETTING);
            // The permission is decided from the request before ApiFunc runs the body, so a
            // barcode query under QueryByCondition is gated exactly like QueryDBCode.
            return AppServiceHelper.ApiFunc(() =>
            {
                SystemSetDAO settingData = new SystemSetDAO();
                // The rows are returned as SystemSet entities, with no DTO conversion.
                ObservableCollection<SystemSet> data = settingData.GetValues(request.Type, request.SubType, request.Tag);
                return new { StatusCode = ResponseStatusCode.OK, Result = data };
            }, isBarCode ? PermissionType.Settings_DBCode : PermissionType.None);
        }


        [SwaggerWcfTag("Settings", false)]
        public object QueryDBCode(QueryDBCodeRequestByCondition request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                SystemSetDAO settingData = new SystemSetDAO();
                // The caller can narrow the results only by SubType and Tag, because the type is
                // pinned to barcode settings.
                ObservableCollection<SystemSet> data = settingData.GetValues(TYPE_BARCODESETTING, request.SubType, request.Tag);
                return new { StatusCode = ResponseStatusCode.OK, Result = data };
            }, PermissionType.Settings_DBCode);
        }


        [SwaggerWcfTag("Settings", false)]
        public object QuerySerialNumber(SerialNumberRequestByCondition serialNumberRequestByCondition)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                SerialNumberDAO serialNumberDataProvider = new SerialNumberDAO();
                // The records are fetched through a static method, keyed only by the requested
                // serial type.
                ObservableCollection<SerialNumber> data = SerialNumberDAO.GetDataBySerialTypeV2(serialNumberRequestByCondition.SerialTypeID);
                ObservableCollection<SerialNumberResult> result = new ObservableCollection<SerialNumberResult>();
                foreach (SerialNumber info in data)
                {
                    SerialNumberResult serialNumberResult = new SerialNumberResult();
                    // A fresh result object is filled from each record and appended in turn, so
                    // the output keeps the order the DAO returned.
                    PropertyAutoMapping.AutoMappingV3(info, serialNumberResult);
                    result.Add(serialNumberResult);
                }

                return new { StatusCode = ResponseStatusCode.OK, Result = result };
            }, PermissionType.Settings_SerialNumber);
        }
    }
}
