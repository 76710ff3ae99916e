/*
 * Sits between the API's request contracts and the ACal domain, data-access and business helpers.
 * It records the logged-in user, resolves user IDs under the configured authorization mode and
 * maps DUT identity types and batch IDs onto UUT fields. It merges incoming instrument, report and
 * certificate write-back values onto rows loaded through the DAOs, and builds paged brief-report
 * output. SetCurrentUser writes shared state into both the running WPF application and the
 * GlobalParam singleton. GetCertificateDatas replaces the Reports list of the record request it is
 * given, re-keying each entry to a calibration data ID, which is the key GetCalibrationDatas looks
 * rows up by.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.IO;

using Cal2.Util;
using Cal2.MetrologyBase;

using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;

using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;

using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Helper;

using UserPlugsBase;
using UUTUniqueNumberType = UserPlugsBase.UUTUniqueNumberType;

using ACalAPIService.DataContracts;
using ACalAPIService.DataContracts.Calibrators;
using ACalAPIService.DataContracts.TestReports;
using ACalAPIService.DataContracts.Templates;
using ACalAPIService.DataContracts.DUT;

using ACalAPIService.DtoConverters.Instruments;

using Selbera.ACal.Dto.Instruments;


namespace ACalAPIService.Services
{
  public static class ServicesCommon
  {
    public static string COMPRESSED = "Compressed";
    public static string UNCOMPRESSED = "Uncompressed";

    public static string Verification = "Verification";
    public static string Calibration = "Calibration";
    public static string Test = "Test";
    
    /// <summary>
    /// Precondition: Application.Current must be an ACalServiceWpfApplication, because the `as`
    /// cast gives null otherwise and the next assignment would then throw NullReferenceException.
    /// </summary>
    public static void SetCurrentUser(User user)
    {
      var app = System.Windows.Application.Current as ACalServiceWpfApplication;
      app.UserInfo = user;
      GlobalParam.Instance.LoginUser = user;
    }

    public static void LoadSettings()
    {
      // Loads the numbering settings from the "CalSettings" system set into the global parameters.
      SystemSetDAO sysSetDao = new SystemSetDAO("", "CalSettings");
      GlobalParamDAO.LoadNumberSettings(sysSetDao);
    }

    /// <summary>
    /// With authorization on, a missing session or session user gives "", and an empty UserName
    /// means the session user's own ID. Otherwise, or when authorization is None, the ID comes from
    /// looking up UserName, and an unknown name gives "". Example: mode None and UserName "abc"
    /// with no such user returns "".
    /// </summary>
    public static string GetUserID(CalibratorRequest request)
    {      
      bool NeedCheckUser = AppServiceHelper.ApiServiceSettings.AuthorizationMode != AuthorizationMode.None;
      if (NeedCheckUser)
      {
        var session = SessionManager.Instance.GetCurrentSession();
        if (session == null || session.ACalUser == null)
        {          
          return "";
        }
                if (String.IsNullOrEmpty(request.UserName))
                {
                    return session.ACalUser.NewUserID;
                }
      }      
      var user = new UserDAO().GetUser(request.UserName);
      if (user != null) return user.NewUserID;

      return "";
    }

    ///识别标识转换
    public static UUTUniqueNumberType GetDUTUniqueNumberType(DUTIdentityIDType type)
    {
      // Maps one-to-one onto the UUT unique-number type. The API's OrderNo corresponds to
      // ConsignationNo, and any unlisted value maps to Null.
      switch(type)
      {
        case DUTIdentityIDType.ID:
          return UUTUniqueNumberType.UUTID;
        case DUTIdentityIDType.FactoryNo:
          return UUTUniqueNumberType.FactoryNo;
        case DUTIdentityIDType.SampleNo:
          return UUTUniqueNumberType.SampleNo;
        case DUTIdentityIDType.OrderNo:
          return UUTUniqueNumberType.ConsignationNo;
        case DUTIdentityIDType.ReserveNoOne:
          return UUTUniqueNumberType.ReserveNoOne;
        case DUTIdentityIDType.ReserveNoTwo:
          return UUTUniqueNumberType.ReserveNoTwo;
        case DUTIdentityIDType.DUTNo:
          return UUTUniqueNumberType.DUTNo;
        default:
          return UUTUniqueNumberType.Null;
      }
    }

    //更新DUT 客户及类别信息
    public static void UpdateDUTInfo(IEnumerable<UUT> UUTs)
      {
        // Count() may enumerate the sequence once before the loop enumerates it again; null or
        // empty input returns with nothing changed.
        if (UUTs == null ||UUTs.Count() == 0) return;
        foreach (UUT item in UUTs)
        {
          if (!string.IsNullOrEmpty(item.NewCustomerID))
          {
            item.Customer = CustomerDAO.GetDataByCustomerID(item.NewCustomerID);
            // CustomerText is only refreshed when the customer lookup succeeds, so a failed lookup
            // leaves the previous text beside a null Customer.
            if (item.Customer != null)
            {
              item.CustomerText = item.Customer.Name;
            }
          }

          if (!string.IsNullOrEmpty(item.NewCategoryID))
          {
            // The category is assigned whatever the lookup returns, including null, whenever a
            // category ID is present.
            item.UUTCategory = UUTCategoryDAO.GetUUTCategory(item.NewCategoryID);
          }
        }
    }

    //更新仪器基本信息
    public static List<UUT> GetUUTList(DUTBatchSaveRequest request)
    {
      // Builds one UUT per batch ID, each converted from the same request.Instrument, and writes
      // the batch ID into the field chosen by BatchIDType. Example: IDs ["A","B"] with FactoryNo
      // give two UUTs with FactoryNo "A" and "B" and UUTID "".
      List<UUT> UUTs = new List<UUT>();

      foreach (string batchID in request.BatchIDList)
      {
        var uut = UUTDtoConverter.GetUUT(request.Instrument);
        // Cleared first so that only the ID batch type ends up with a non-empty UUTID.
        uut.UUTID = string.Empty;//批量添加时标识必须为空串

        switch (request.BatchIDType)
        {
          case DUTIdentityIDType.ID:
            uut.UUTID = batchID;
            break;
          case DUTIdentityIDType.FactoryNo:
            uut.FactoryNo = batchID;
            break;
          case DUTIdentityIDType.SampleNo:
            uut.SampleNo = batchID;
            break;
          case DUTIdentityIDType.OrderNo:
            uut.ConsignationNo = batchID;
            break;
          case DUTIdentityIDType.ReserveNoOne:
            uut.ReserveNoOne = batchID;
            break;
          case DUTIdentityIDType.ReserveNoTwo:
            uut.ReserveNoTwo = batchID;
            break;
          case DUTIdentityIDType.DUTNo:
            uut.DUTNo = batchID;
            break;
          // `continue` skips the Add below, so with an unlisted BatchIDType no UUTs are returned
          // at all.
          default:
            uut.FactoryNo = batchID;
            continue;
        }
        UUTs.Add(uut);
      }
      return UUTs;
    }

    public static void UpdateInstrument(DUTSaveRequest request)
    {
      // Only ID-keyed saves are merged with stored data; any other IDType leaves
      // request.Instruments untouched.
      if (request.IDType == DUTIdentityIDType.ID)
      {

        List<Selbera.ACal.Dto.Instruments.Instrument> dtolist = new List<Selbera.ACal.Dto.Instruments.Instrument>();

        // Stored UUTs are collected into a separate list first because the second loop removes
        // from and adds to request.Instruments, which would throw if done while enumerating that
        // same list.
        foreach (Selbera.ACal.Dto.Instruments.Instrument ins in request.Instruments)
        {
          var uut = UUTDAO.GetDataByUUTID(ins.ID);
          if (uut != null)
          {
             dtolist.Add ( UUTDtoConverter.GetDtoObject(uut));            
          }
        }

        if (dtolist.Count > 0)
        {

          foreach (Selbera.ACal.Dto.Instruments.Instrument oldinstrument in dtolist)
          {
            if (oldinstrument == null) continue;

            // With duplicate IDs in the request, only the first match is merged and removed; the
            // others stay as sent.
            var newins = request.Instruments.Where(t => t.ID == oldinstrument.ID).FirstOrDefault();

            if (newins != null)
            {
              // The incoming entry is replaced by the stored DTO carrying the mapped values,
              // appended at the end of the list. If mapping fails, the entry is removed and
              // nothing is added back, so that instrument drops out of the request.
              request.Instruments.Remove(newins);

              if (UpdateInstrument(oldinstrument, newins))
                request.Instruments.Add(oldinstrument);             
            }
          }
        
        }

      }
    }
   
    /// <summary>
    /// Maps newIns onto oldIns with PropertyAutoMapping and stamps oldIns with the current local
    /// time. Null arguments or any exception from the mapping return false.
    /// </summary>
    private  static bool UpdateInstrument(Selbera.ACal.Dto.Instruments.Instrument oldIns, Selbera.ACal.Dto.Instruments.Instrument newIns)
    {
      if (oldIns == null || newIns == null) return false;
      try
      {
        PropertyAutoMapping.AutoMappingV3(newIns, oldIns);   
        oldIns.UpdateDate = DateTime.Now;
        return true;
      }
      catch
      {
        return false;
      }
    }
   
    /// <summary>
    /// 从ACAL 获取证书excel 拆分数据
    /// </summary>
    /// <param name="record"></param>
    /// <param name="ExcelDataCompressionToZIP"></param>
    /// <returns></returns>
    public static byte[] GetCertificateExcelData(CalibrationRecord record, bool ExcelDataCompressionToZIP)
    {
      // Delegates to CertificateFileHelper; the flag selects whether the Excel data is returned
      // ZIP-compressed.
      return CertificateFileHelper.GetCertificateExcelData(record, ExcelDataCompressionToZIP);
    }  

    //组装数据
    public static ObservableCollection<CalibrationData> GetCalibrationDatas(RecordUpdateRequest request)
    {
      ObservableCollection<CalibrationData> calibrationDatas = new ObservableCollection<CalibrationData>();

      //通过 标识获取
      List<string> IDS = new List<string>();
      foreach (var item in request.Reports)
      {
        IDS.Add(item.ID);
      }
      // The empty collection created above is replaced by this DAO result.
      calibrationDatas = CalibrationDataDAO.GetCalibrationDatByIDType(IDS, (int)ReportIdentityType.ID);

      foreach (var calibrationData in calibrationDatas)
      {
        if (calibrationData == null) continue;
       // Precondition: every returned row's DataID matches a request ID, since a null reportinfo
       // would throw on the next line. Only non-empty strings and non-MinValue dates overwrite, so
       // blank request fields keep the stored values.
       var  reportinfo = request.Reports.Where(t => t.ID == calibrationData.DataID).FirstOrDefault();
       if (!string.IsNullOrEmpty(reportinfo.RecordNo))
        calibrationData.DataNumber = reportinfo.RecordNo;
       if (!string.IsNullOrEmpty(reportinfo.CertificateNo))
        calibrationData.CertNo = reportinfo.CertificateNo;
       if (!string.IsNullOrEmpty(reportinfo.Verifier))
        calibrationData.Verifier = reportinfo.Verifier;
       if (!string.IsNullOrEmpty(reportinfo.Auditor))
        calibrationData.Auditor = reportinfo.Auditor;
       if (!string.IsNullOrEmpty(reportinfo.Approver))
        calibrationData.Approver = reportinfo.Approver;
       if (reportinfo.CalibrationDate != DateTime.MinValue)
        calibrationData.CalDate = reportinfo.CalibrationDate;
       if (reportinfo.AuditDate != DateTime.MinValue)
        calibrationData.AuditDate = reportinfo.AuditDate;
       if (reportinfo.ApproveDate != DateTime.MinValue)
        calibrationData.ApprovalDate = reportinfo.ApproveDate;
      }
      return calibrationDatas;
    }

    internal static ObservableCollection<CertificateData> GetCertificateDatas(CertificateUpdateRequest request, RecordUpdateRequest calibrationRequest)
    {
      ObservableCollection<CertificateData> certificates = new ObservableCollection<CertificateData>();

      List<string> IDS = new List<string>();

      //报告数据必须要有对应
      calibrationRequest.Reports = new List<ReportWriteBackInfo>();

      ReportWriteBackInfo reportWriteBackInfo;
            foreach (CertificateWriteBackInfo certificateInfo in request.Certificates)
            {
              IDS.Add(certificateInfo.ID);

              reportWriteBackInfo = new ReportWriteBackInfo()
              {
                ApproveDate = certificateInfo.ApproveDate,
                Approver = certificateInfo.Approver,
                AuditDate = certificateInfo.AuditDate,
                Auditor = certificateInfo.Auditor,
                CalibrationDate = certificateInfo.CalibrationDate,
                CertificateNo = certificateInfo.CertificateNo,
                RecordNo = certificateInfo.RecordNo,
                Verifier = certificateInfo.Verifier,
                ID = certificateInfo.ID
              };

              calibrationRequest.Reports.Add(reportWriteBackInfo);
      }

      certificates = CertificateDAO.GetCertificateDatasByID(IDS);

      foreach (var certificate in certificates)
      {
        if (certificate == null) continue;
        // Same partial-update rule as for reports: empty numbers or operators and MinValue dates
        // leave the stored certificate values. A loaded certificate whose CertID has no request
        // entry would throw here.
        var udpateinfo = request.Certificates.Where(t => t.ID == certificate.CertID).FirstOrDefault();
        if (!string.IsNullOrEmpty(udpateinfo.CertificateNo))
          certificate.CertNo = udpateinfo.CertificateNo;
        if (!string.IsNullOrEmpty(udpateinfo.BuildOperator))
          certificate.BuildOperator = udpateinfo.BuildOperator;
        if (udpateinfo.BuildDate != DateTime.MinValue)
          certificate.BuildDate = udpateinfo.BuildDate;

        // 保存证书时顺带保存报告 ，通过证书ID 找到对应的报告 ，并把对应的数据ID 更新到 证书记录中。
        var calieditInfo = calibrationRequest.Reports.Where(t => t.ID == certificate.CertID).FirstOrDefault();
        // Re-keys the report entry from certificate ID to the certificate's DataID. Example:
        // certificate C1 with DataID D7 turns report ID C1 into D7. Reports whose certificate was
        // not loaded keep the certificate ID.
        if (calieditInfo != null)
          calieditInfo.ID = certificate.DataID;
      }

      return certificates;
    }


    public static TestReportQueryRequest GetTestReportQueryRequest(ReportExcelDataQueryRequest request )
    {
      // Only record and certificate numbers, the identity numbers and the date filter are carried
      // over; every other property of the new request keeps its default.
      TestReportQueryRequest testRequest = new TestReportQueryRequest();

      testRequest.RecordNo = request.RecordNo;
      testRequest.CertNo = request.CertNo;

      testRequest.FactoryNo = request.FactoryNo;
      testRequest.SampleNo = request.SampleNo;
      testRequest.OrderNo = request.OrderNo;
      testRequest.ReserveNoOne = request.ReserveNoOne;
      testRequest.ReserveNoTwo = request.ReserveNoTwo;

      testRequest.DateType = request.DateType;
      testRequest.StartDate = request.StartDate;
      testRequest.EndDate = request.EndDate;

      return testRequest;
    }

    //组装报告数据
    public static byte[] GetReportExcelData(CalibrationRecord record, bool ExcelDataCompressionToZIP)
    {
       // Delegates to CalibrationRecordHelper with the same compression flag semantics as the
       // certificate export.
       return    CalibrationRecordHelper.GetCalReportExcelData(record, ExcelDataCompressionToZIP);
    }

    /// <summary>
    /// 获取记录基本信息
    /// </summary>
    /// <param name="records"></param>
    /// <returns></returns>
    public static List<RecordHeaderInfo> GetRecordHeaderInfo(IEnumerable<CalibrationRecord> records)
    {
      List<RecordHeaderInfo> headerInfos = new List<RecordHeaderInfo>();

      // Null or empty input returns null rather than an empty list. Each record needs non-null
      // CalibrationInfo and UUTInfo, which are dereferenced below.
      if (records == null || records.Count() == 0) return null;

      RecordHeaderInfo recordHeaderInfo;

      foreach (CalibrationRecord record in records)
      {
        recordHeaderInfo = new RecordHeaderInfo()
        {
          GUID = record.RecordID,
          RecordNo = record.CalibrationInfo.RecordNo,
          CertNo = record.CalibrationInfo.CertificateNo,
          UUTID = record.UUTInfo.UUTID,
          Customer = record.UUTInfo.Customer,
          Name = record.UUTInfo.UUTName,
          Model = record.UUTInfo.Model,
          FactoryNo = record.UUTInfo.FactoryNo,
          SampleNo = record.UUTInfo.SampleNo,
          OrderNo = record.UUTInfo.ConsignationNo,
          ReserveNoOne= record.UUTInfo.ReserveNoOne,
          ReserveNoTwo = record.UUTInfo.ReserveNoTwo,
          InstallLocation = record.UUTInfo.InstallLocation,
          CalibrationDate = record.CalibrationInfo.CalibrationDate,
          DueDate = record.CalibrationInfo.DueDate
        };
        headerInfos.Add(recordHeaderInfo);
      }

      return headerInfos;
    }

    //快速获取模板路径
    public static string GetSystemTemplatePath(CalibrationRecord record)
    {
      // Template tags are chosen from the UUT type's class ID and the business type ID. Their Tag2
      // and Tag3 then locate a node in the "CertificateTemplates" tree.
      TemplateTagCalibration tag1 = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(record.UUTInfo.UUTType.ClassID);
      TemplateTagBusiness tag2 = TemplateTagManager.FitTagForDBFields<TemplateTagBusiness>(record.CalibrationInfo.BusinessType.TypeID);

      string nodeID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView("CertificateTemplates", tag2.Tag2, tag1.Tag3);

      TemplateTypeBase templateTypeBase = TemplateTypeHelper.SelectTemplateTypeInfoFromConfigFile(nodeID);

      // Joins the template type's system folder with the UUT configuration's XLS file name, or
      // returns "" when the node has no template type.
      if (templateTypeBase != null)
      return Path.Combine(templateTypeBase.SystemTemplatePath,  record.UUTConfiguration.XlsTemplateFileName);
      return "";
    }

    /// <summary>
    /// 获台查询简报并格式化为输出格式
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public static object GetReportCSVData(BriefReportWithPagingQueryRequest request)
    {     
      // On success returns columns as one comma-joined string plus the raw row strings. Any
      // exception returns its message as a plain string instead, so callers receive one of two
      // shapes.
      try
      {
        List<string> columns, datas;
        GetReportOriginalData(request, out columns, out  datas);        
        return new
        {
          columns = string.Join(",", columns),
          result = datas
        };
      }  
      catch (Exception ex)
      {
        return ex.Message;
      }  
    }

    public static object GetReportData(BriefReportWithPagingQueryRequest request)
    {
      try
      {       
        List<string> columns, datas;
        GetReportOriginalData(request, out columns, out datas);
        // Same query as the CSV variant, but rows come back as column-to-value dictionaries;
        // failures again return the exception message.
        return new
        {
         result = ConvertToJson(columns, datas)
        };
      }
      catch (Exception ex)
      {
        return ex.Message;
      }
    }

    private static void GetReportOriginalData(BriefReportWithPagingQueryRequest request, out  List<string> columns, out List<string> datas)
    {
      PagingConfig pageConfig = AppServiceHelper.GetRequestPagingConfig(request);
      SearchConditionWithUUTType calCondition = new SearchConditionWithUUTType();
      ExportCalRecordReportHelper helper = new ExportCalRecordReportHelper();
      ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationDataView> dataRows = new ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationDataView>();
      calCondition.UUTTypeIDs = UUTTypeDtoConverter.GetDUTTypeList(request.DUTTypeIDList);

      // The query runs only with at least one DUT type and non-zero PageNumber and PageSize;
      // otherwise dataRows stays empty and the helper still produces the output lists.
      bool NeedGetReport = calCondition.UUTTypeIDs != null && calCondition.UUTTypeIDs.Count != 0;
      if (request.PageNumber == 0 || request.PageSize == 0)
        NeedGetReport = false;
      if (NeedGetReport)
      {
        // EndDate.AddDays(1).Date becomes midnight at the start of the next day, so any time on
        // the end day lies before that bound.
        dataRows =  Cal2.DataAccess.DataClass.CalibrationDataViewDAO.GetCalibrationDataViewByCondition(calCondition, pageConfig, null,
           null, Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Unknown, null, null,
                                    null, null, null, null, 
                                    null, null, null, (int)request.DateType, request.StartDate, request.EndDate.AddDays(1).Date, 0, 0, false);
      }

      helper.GetReportJsonDatas(dataRows, out columns, out datas);
    }

    /// <summary>
    /// 将列名和 表格数据 转换为 JSON 格式
    /// </summary>
    /// <param name="columns"></param>
    /// <param name="datas"></param>
    /// <returns></returns>
    public static object ConvertToJson( List<string> columns, List<string> datas)
    {      

      List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();

      // If either list is null or empty, the result is an empty list; despite the method name,
      // dictionaries are returned, not JSON text.
      bool convertSuccess = columns != null && columns.Count > 0 && datas != null && datas.Count > 0;

      if (convertSuccess)
      {
        result = datas.Select(dataRow => {
          // Rows are split on every comma and trimmed, so a value containing a comma shifts later
          // columns. Column i takes value i, a short row leaves trailing columns null, and extra
          // values are dropped. Example: columns [A,B,C] and row "1, 2" give {A:"1",B:"2",C:null}.
          string[] values = dataRow.Split(',').Select(v => v.Trim()).ToArray();
          // ToDictionary throws ArgumentException if two columns share a name.
          return columns
            .Select((col, index) => new KeyValuePair<string, string>(col, index < values.Length ? values[index] : null))
            .ToDictionary(
                pair => pair.Key,
                pair => pair.Value);
        }).ToList();        
      }

      return result;
    }
    
  }
  
}
