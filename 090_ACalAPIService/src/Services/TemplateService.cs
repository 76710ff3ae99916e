/*
 * Lists the certificate templates that belong to one DUT type. The requested DUT type ID is
 * converted into a UUT type ID. The IDs of the cached UUT configurations with that type are
 * collected, and document views whose Encoding is one of those IDs and whose FileType is
 * "CertificateTemplates" are selected. Each selected view is copied into a TemplateInfo. No
 * permission is required.
 */
using ACalAPIService.ApiLog;
using ACalAPIService.DataContracts;
using ACalAPIService.DataContracts.Templates;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using SwaggerWcf.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ACalAPIService.Services
{
    [SwaggerWcf("ACal/TemplateService")]
    [SwaggerWcfServiceInfo("Template", "1.0.0")]
    public class TemplateService : ITemplateService
    {

        [SwaggerWcfTag("Templates", false)]
        public object GetUserTemplate(TemplateQueryRequest request)
        {
            return AppServiceHelper.ApiFunc(() =>
            {
                int uutTypeID = UUTTypeDtoConverter.GetDUTType(request.DUTTypeID);
                // The cached UUT configurations are filtered by type and only their IDs are kept,
                // for matching against document Encoding values.
                var uutConfigurationList = from u in UUTProfileDAO.UUTConfigurationsCache where uutTypeID == u.UUTTypeID select u.ID;
                // A document counts as a template when its Encoding holds one of those
                // configuration IDs and its FileType is the literal "CertificateTemplates".
                var data = DocumentDataViewDAO.SelectDocumentDataViewWhere(null, v => uutConfigurationList.Contains(v.Encoding) && v.FileType == "CertificateTemplates", false);
                var result = new List<TemplateInfo>();
                TemplateInfo info = null;
                foreach (var item in data)
                {
                    // Null entries in the result set are skipped rather than mapped.
                    if (item != null)
                    {
                        // A null IsDefault or IsEnable becomes false, so a template that never set
                        // these flags reads as neither default nor enabled.
                        info = new TemplateInfo()
                        {
                            ID = item.FileID,
                            FileName = item.FileName,
                            Description = item.DescriptionInfo,
                            Default = item.IsDefault == null ? false : item.IsDefault.Value,
                            Enable = item.IsEnable == null ? false : item.IsEnable.Value,
                            BusinessType = item.FileTypeName,
                            Operator = item.Operator,
                            CreateDate = item.CreateDate,
                            UpdateDate = item.UpdateDate
                        };
                        result.Add(info);
                    }
                }
                object obj = new { StatusCode = ResponseStatusCode.OK, Result = result };
                return obj;
            }, PermissionType.None);
        }
    }
}
