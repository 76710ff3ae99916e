using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Collections.ObjectModel;

using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.CommonResx.Treeview;
using Selbera.Domain;
using Selbera.Comm.Common;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Query contract for calibration records and certificates. Most searches return
    /// ObservableCollection so the results can be bound straight to WPF views, and the paged
    /// searches take a PagingConfig that decides which slice of matches comes back.
    /// </summary>
    public interface ICalibrationDataQuery
    {
        /// <summary>
        /// 根据UUTTypeID、UUTConfigurationID以及登陆人，得到CalibrationData
        /// </summary>
        /// <param name="UUTTypeID"></param>
        /// <param name="uutConfigurationID"></param>
        /// <param name="loginUser"></param>
        /// <returns></returns>
        CalibrationData GetCalibrationDatas(Int64 UUTTypeID, string uutConfigurationID, string loginUser);

        /// <summary>
        /// 按条件查询综合查询记录，用于后台数据管理的证书管理的查询页面
        /// </summary>
        /// <param name="uutTypes">在数据库中使用的用于查询的CalibrationData类型节点</param>
        /// <param name="pagingConfig">记录分页设置</param>
        /// <param name="recordNo">综合查询记录－记录号</param>
        /// <param name="result">综合查询记录－检测结果枚举</param>
        /// <param name="uutName">综合查询记录－ＵＵＴ名称</param>
        /// <param name="uutTypeNode">UUT类型节点，包含UUT类型</param>
        /// <param name="factoryNo">综合查询记录－出厂编号</param>
        /// <param name="UUTCustomNo">综合查询记录－客户编号</param>
        /// <param name="UUTSampleNo">综合查询记录－样机编号</param>
        /// <param name="ReserveNoOne">综合查询记录－预留编号１</param>
        /// <param name="ReserveNoTwo">综合查询记录－预留编号２</param>
        /// <param name="Customer">综合查询记录－客户</param>
        /// <param name="CertGenerated">综合查询记录－证书状态</param>
        /// <param name="uutModel">综合查询记录－ＵＵＴ型号</param>
        /// <param name="dateType">综合查询记录－时间类型：按年、按天、按月</param>
        /// <param name="begin">综合查询记录－搜索开始时间</param>
        /// <param name="end">综合查询记录－搜索结束时间</param>
        /// <param name="auditStatusSelectedIndex">综合查询记录－数据审核</param>
        /// <param name="isUploadRecordSelectedIndex">综合查询记录－上传记录</param>
        /// <param name="onlyContainHasResult">综合查询记录－包含已测试数据</param>
        /// <returns>得到 CalibrationDataView 记录集</returns>
        ObservableCollection<CalibrationDataView> GetCalibrationDataViewByCondition(
            SearchConditionWithUUTType uutTypes,
            PagingConfig pagingConfig, TreeViewNode uutTypeNode,
            string recordNo, CalibrationRecordTestItemStatus result, string uutName,
            string factoryNo, string UUTCustomNo, string UUTSampleNo,
            string ReserveNoOne, string ReserveNoTwo, string Customer, bool? CertGenerated,
            string uutModel, int dateType, DateTime begin, DateTime end, int auditStatusSelectedIndex, int isUploadRecordSelectedIndex, bool onlyContainHasResult, int approveStatusSelectedIndex = 0,
            string Manufacturer = "", string DUTNo="");

        /// <summary>
        /// 根据条件查询CertificateDataView记录
        /// </summary>
        /// <param name="uutTypes">在数据库中使用的用于查询的CalibrationData类型节点</param>
        /// <param name="pagingConfig">记录分页设置</param>
        /// <param name="uutTypeNode">UUT类型节点，包含UUT类型</param> 
        /// <param name="bunsinessType">数据－业务类型</param>
        /// <param name="uutName">证书管理－ＵＵＴ名称</param>
        /// <param name="recordNo">证书管理－记录号</param>
        /// <param name="certNo">证书管理－证书编号</param>
        /// <param name="customer">证书管理－客户</param>
        /// <param name="factoryNo">证书管理－出厂编号</param>
        /// <param name="sampleNo">证书管理－样机编号</param>
        /// <param name="customNo">证书管理－客户编号</param>
        /// <param name="reserveNoOne">证书管理－预留编号１</param>
        /// <param name="reserveNoTwo">证书管理－预留编号２</param>
        /// <param name="model">证书管理－ＵＵＴ型号</param>
        /// <param name="verifier">证书管理－审核员</param>
        /// <param name="Operator">证书管理－操作员</param>
        /// <param name="dateSelectedIndex">证书管理－时间类型：按年、按天、按月</param>
        /// <param name="datePickerLow">证书管理－搜索开始时间</param>
        /// <param name="datePickerTop">证书管理－搜索截止时间</param>
        /// <param name="isPrintCertSelectedIndex">证书管理－证书打印</param>
        /// <param name="isPrintLabelSelectedIndex">证书管理－标签打印</param>
        /// <param name="isBackupSelectedIndex">证书管理－是否备份到数据库</param>
        /// <param name="auditStatusSelectedIndex">证书管理－数据审核</param>
        /// <returns>得到 CertificateDataView 记录集</returns>
        ObservableCollection<CertificateDataView> GetDataByCondition(SearchConditionWithUUTType uutTypes,
                                                                    PagingConfig pagingConfig, TreeViewNode uutTypeNode, BusinessType bunsinessType,
                                                                    string uutName, string recordNo, string certNo, string customer, string factoryNo,
                                                                    string sampleNo, string customNo, string reserveNoOne, string reserveNoTwo, string model, string verifier, string Operator, int dateSelectedIndex,
                                                                     DateTime datePickerLow, DateTime datePickerTop, int isPrintCertSelectedIndex,
                                                                     int isPrintLabelSelectedIndex, int isBackupSelectedIndex, int auditStatusSelectedIndex, int approveStatusSelectedIndex = 0, string dutNo = "");

        /// <summary>
        /// 根据一个BarCodeData（扫描条码后得到的对象），得到与之相关的CalibrationDataView记录集，并进行记录分页
        /// </summary>
        /// <param name="pagingConfig">记录分页设置</param>
        /// <param name="data">扫描条码后得到的对象</param>
        /// <returns>得到的查询CalibrationDataView记录集</returns>
        ObservableCollection<CalibrationDataView> GetCalibrationDataViewByBarCodeData(PagingConfig pagingConfig,
                                                                    BarCodeData data);

        /// <summary>
        /// 根据一个BarCodeData（扫描条码后得到的对象），得到与之相关的CalibrationData记录集，并进行记录分页
        /// </summary>
        /// <param name="pagingConfig">记录分页设置</param>
        /// <param name="data">扫描条码后得到的对象</param>
        /// <returns>得到的查询CalibrationData记录集</returns>
        ObservableCollection<CalibrationData> GetCalibrationDataByBarCodeData(PagingConfig pagingConfig,
                                                                    BarCodeData data);



        /// <summary>
        /// 按条件查询综合查询记录，用于后台数据管理的证书管理的查询页面
        /// </summary>
        /// <param name="uutTypes">在数据库中使用的用于查询的CalibrationData类型节点</param>
        /// <param name="pagingConfig">记录分页设置</param>
        /// <param name="recordNo">综合查询记录－记录号</param>
        /// <param name="result">综合查询记录－检测结果枚举</param>
        /// <param name="uutName">综合查询记录－ＵＵＴ名称</param>
        /// <param name="uutTypeNode">UUT类型节点，包含UUT类型</param>
        /// <param name="factoryNo">综合查询记录－出厂编号</param>
        /// <param name="UUTCustomNo">综合查询记录－客户编号</param>
        /// <param name="UUTSampleNo">综合查询记录－样机编号</param>
        /// <param name="ReserveNoOne">综合查询记录－预留编号１</param>
        /// <param name="ReserveNoTwo">综合查询记录－预留编号２</param>
        /// <param name="Customer">综合查询记录－客户</param>
        /// <param name="CertGenerated">综合查询记录－证书状态</param>
        /// <param name="uutModel">综合查询记录－ＵＵＴ型号</param>
        /// <param name="dateType">综合查询记录－时间类型：按年、按天、按月</param>
        /// <param name="begin">综合查询记录－搜索开始时间</param>
        /// <param name="end">综合查询记录－搜索结束时间</param>
        /// <param name="auditStatusSelectedIndex">综合查询记录－数据审核</param>
        /// <param name="isUploadRecordSelectedIndex">综合查询记录－上传记录</param>
        /// <param name="onlyContainHasResult">综合查询记录－包含已测试数据</param>
        /// <returns>得到 CalibrationData 记录集</returns>
        ObservableCollection<CalibrationData> GetCalibrationDatasByCondition(
          SearchConditionWithUUTType uutTypes,
          PagingConfig pagingConfig, TreeViewNode uutTypeNode,
          string recordNo, CalibrationRecordTestItemStatus result, string uutName,
          string factoryNo, string UUTCustomNo, string UUTSampleNo,
          string ReserveNoOne, string ReserveNoTwo, string Customer, bool? CertGenerated,
          string uutModel, int dateType, DateTime begin, DateTime end, int auditStatusSelectedIndex, int isUploadRecordSelectedIndex, bool onlyContainHasResult, int approveStatusSelectedIndex = 0,
          string Manufacturer = "", string DUTNo="");

        /// <summary>
        /// 按条件查询综合查询记录，用于后台数据管理的证书管理的查询页面
        /// </summary>
        /// <param name="pagingConfig">记录分页设置</param>
        /// <param name="uutTypeIDList">在数据库中使用的用于查询的CalibrationData类型节点</param>
        /// <param name="recordNo">综合查询记录－记录号</param>
        /// <param name="certNo">综合查询记录－证书编号</param>
        /// <param name="orderNo">综合查询记录－订单号</param>
        /// <param name="uutId">综合查询记录－记录号</param>
        /// <param name="uutName">综合查询记录－ＵＵＴ名称</param>
        /// <param name="factoryNo">综合查询记录－出厂编号</param>
        /// <param name="UUTSampleNo">综合查询记录－样机编号</param>
        /// <param name="ReserveNoOne">综合查询记录－预留编号１</param>
        /// <param name="ReserveNoTwo">综合查询记录－预留编号２</param>
        /// <param name="Operator">证书管理－操作员</param>
        /// <param name="Customer">综合查询记录－客户</param>
        /// <param name="uutModel">综合查询记录－ＵＵＴ型号</param>
        /// <param name="dateType">综合查询记录－时间类型：按年、按天、按月</param>
        /// <param name="begin">综合查询记录－搜索开始时间</param>
        /// <param name="end">综合查询记录－搜索结束时间</param>
        /// <param name="auditStatus">综合查询记录－数据审核／warning:此参数虽然是个2值，但是没有名称描述。若设为“true”表示已审核</param>
        /// <param name="approvalStatus">综合查询记录－审批通过／warning:此参数虽然是个2值，但是没有名称描述。若设为“true”表示已审批通过</param>
        /// <param name="dataSyncStatus">综合查询记录－数据同步状态，warning:此参数虽然是个2值，但是没有名称描述。若设为“true”表示同步过</param>
        /// <param name="containtNotPassData">综合查询记录－包含不合格数据,warning:此参数虽然是个2值，但是没有名称描述。包含不合格数据时设置此参数值为“true”</param>
        /// <param name="certGenerated">综合查询记录－是否包含证书数据。因为不包含证书的那些数据是测试一般工作间用到的,warning:此参数虽然是个2值，但是没有名称描述。包含证书数据时设置此参数值为“true”</param>
        /// <returns>得到 CalibrationData 记录集</returns>
        ObservableCollection<CalibrationData> GetCalibrationDatasByCondition(PagingConfig pagingConfig, IEnumerable<Int64> uutTypeIDList,
                                                                              String recordNo, String certNo,
                                                                              String orderNo, String uutId, String uutName, String factoryNo,
                                                                              String UUTSampleNo, String ReserveNoOne, String ReserveNoTwo,
                                                                              String Operator, String Customer,
                                                                              String uutModel,
                                                                              int dateType, DateTime begin, DateTime end, bool? auditStatus,
                                                                              bool? approvalStatus, bool? dataSyncStatus, bool? containtNotPassData,
                                                                              bool? certGenerated,
                                                                              String DUTNo="");
        /// <summary>
        /// Short overload of the combined search that filters only by test result and a begin/end
        /// time range. It takes no paging settings or product type node, so the whole result set
        /// comes back in one collection.
        /// </summary>
        ObservableCollection<CalibrationDataView> GetCalibrationDataViewByCondition(CalibrationRecordTestItemStatus result, DateTime begin, DateTime end);

        /// <summary>
        /// 按字段分组捞取取值，用于自动补全
        /// </summary>
        /// <param name="fieldName">字段名</param>
        /// <returns></returns>
        List<string> GetGroupByField(object fieldName,int indexType=0);

        /// <summary>
        /// Returns record IDs for data migration from the database named by connString;
        /// isSQLiteConnString says how that string is to be read. The migration dates apply only
        /// when isDateRange is true, and migrationUUTTypeIDs applies only when
        /// isMigrationAllUUTTypes is false. IsCertificateData picks certificate records instead of
        /// calibration records. IDs come back as strings whatever their type in the source table.
        /// </summary>
        List<string> GetIds(string connString, bool isSQLiteConnString, bool isDateRange, DateTime migrationStartDate, DateTime migrationEndDate, List<int> migrationUUTTypeIDs, bool isMigrationAllUUTTypes, bool IsCertificateData);
    }
}
