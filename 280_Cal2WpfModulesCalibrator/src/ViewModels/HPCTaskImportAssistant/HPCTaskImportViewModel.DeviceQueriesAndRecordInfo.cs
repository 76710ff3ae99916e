/*
 * Pulls task data from an HPC device and builds up the calibration record held by the view model.
 * The paging methods ask the device for a total, then fetch briefs or result headers in fixed-size
 * pages, blocking on each query until the device answers. The delete methods turn the device
 * response into a true/false value. The InliCommonRecord overloads create the shared
 * calibrationRecord field on first use and attach lab devices and task numbers to it.
 * InitCDPModuleInfo registers unknown standard modules as lab devices before attaching them,
 * GetUUTDetailInfo fills UUT fields from a stored UUT matched by the task name, and
 * SaveToDataCenterAndDUT stores the record and then, optionally, the UUT.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.HPCTask;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;

    /// <summary>
    /// HPC任务数据导入
    /// </summary>
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {


        #region HPC任务数据拉取各功能接口

        #region 获取所有任务摘要信息
        /// <summary>
        /// 分批取所有的任务(即标校数据)摘要
        /// </summary>
        /// <param name="USBDeviceInstance">HPC仪表</param>
        /// <param name="conditions">查询条件</param>
        public List<DIInstrumentBriefInfo> GetAllTasksBriefInfo(HPC USBDeviceInstance, DIQueryInstumentConditions conditions)
        {
            List<DIInstrumentBriefInfo> allTasksInfo = new List<DIInstrumentBriefInfo>();// 最后返回的任务摘要信息集合
            // Blocks until the device reports how many briefs match the conditions; this total,
            // possibly capped below, drives all the page arithmetic that follows.
            int count = USBDeviceInstance.GetQueryTaskCount(conditions).Result; // 查到任务摘要的总数

            // 如果最新的N条任务被选中，那么任务总数量为N
            if (conditions.LatestCount > 0)
            {
                // 比较仪器中的任务总数量，与要求获取的N的数量
                count = (count <= conditions.LatestCount) ? count : conditions.LatestCount;
            }

            /*
             * 一次取的任务数量的最大值为25条/次
             * 每次查询的任务摘要：上一次查询任务摘要的结果应放在一个临时List里面，待当前次拉取任务摘要结束后再缓存在全局List里面
             */
            int batch = 0; // 查询批次（每次最大值为25）
            int lastBacthCount = count; // 最后一批查询的任务总数（可能小于25）
            // Worked example: 60 matching tasks give batch = 2 and lastBacthCount = 10, so
            // requests start at offsets 0, 25 and 50. 50 tasks give batch = 2 and no remainder. 25
            // or fewer go out as a single request for the whole count, and 0 sends no request at
            // all.
            if (count > 25)
            {
                batch = count / 25; // 整数部分为批次总数
                lastBacthCount = count - batch * 25; // 计算最后一批需要查询的的数量
            }

            // 成批查询
            for (int batchIndex = 0; batchIndex < batch; batchIndex++)
            {
                // 查询指定的摘要数量
                List<DIInstrumentBriefInfo> tempInfo = USBDeviceInstance.GetQueryTaskBriefInfo(conditions, (batchIndex * 25), 25).Result;
                // A page that comes back null is skipped instead of ending the pull, so the
                // returned list can hold fewer items than count.
                if (tempInfo != null)
                {
                    allTasksInfo.AddRange(tempInfo);
                }
            }

            // 查询剩余的任务总数
            if (lastBacthCount > 0)
            {
                // 查询指定的摘要数量
                List<DIInstrumentBriefInfo> tempInfo = USBDeviceInstance.GetQueryTaskBriefInfo(conditions, (batch * 25), (ushort)lastBacthCount).Result;
                // The remainder request starts at batch * 25, directly after the last full page,
                // so no offset is fetched twice.
                if ((tempInfo != null))
                {
                    allTasksInfo.AddRange(tempInfo);
                }
            }
            // Briefs are appended page by page in the order the device returned them.
            return allTasksInfo;
        }
        #endregion

        #region 获取单个任务中的我们不处理的压力点结果摘要信息集合
        /// <summary>
        /// 获取单个任务中的压力点结果摘要信息集合
        /// </summary> 
        /// <param name="USBDeviceInstance">HPC仪表</param>    
        /// <param name="instrumentId"></param>
        /// <returns></returns>
        public List<DITestResultInfoHeader> GetInstrumentResultHeader(HPC USBDeviceInstance, Guid instrumentId)
        {
            List<DITestResultInfoHeader> allResultInfoHeaders = new List<DITestResultInfoHeader>(); // 最后返回的任务摘要信息集合
            int count = USBDeviceInstance.GetTaskInstrumentResultCount(instrumentId).Result; // 查到任务摘要的总数

            // Uses the same paging scheme as GetAllTasksBriefInfo but with pages of 10 and uint
            // offsets; 23 headers, for example, are fetched as 10 at offset 0, 10 at offset 10,
            // then 3 at offset 20.
            int batch = 0; // 查询批次（每次最大值为10）
            int lastBacthCount = count; // 最后一批查询的任务总数（可能小于10）
            if (count > 10)
            {
                batch = count / 10;
                lastBacthCount = count - (batch * 10);
            }
            // 成批查询
            for (int batchIndex = 0; batchIndex < batch; batchIndex++)
            {
                List<DITestResultInfoHeader> tempInfo = USBDeviceInstance.GetTaskInstrumentResultHeader(instrumentId, (uint)(batchIndex * 10), 10).Result;
                // Null pages are dropped here as well, so the result may be shorter than the count
                // the device reported.
                if (tempInfo != null)
                {
                    allResultInfoHeaders.AddRange(tempInfo);
                }
            }
            // 查询剩余的任务总数
            if (lastBacthCount > 0)
            {
                // The remainder starts at offset batch * 10; when count is 10 or less, batch stays
                // 0 and this single request fetches everything.
                List<DITestResultInfoHeader> tempInfo = USBDeviceInstance.GetTaskInstrumentResultHeader(instrumentId, (uint)((batch) * 10), (ushort)lastBacthCount).Result;
                if (tempInfo != null)
                {
                    allResultInfoHeaders.AddRange(tempInfo);
                }
            }
            return allResultInfoHeaders;
        }
        #endregion

        #region 删除HPC仪器上的所有任务
        public bool DeleteAllInstruments(HPC USBDeviceInstance)
        {
            // Only the response's IsCorrect flag reaches the caller; no other details of a failed
            // response are passed on.
            if (USBDeviceInstance.DeleteAllInstruments().IsCorrect)
                return true;
            else
                return false;
        }
        #endregion

        #region 删除指定的任务
        /// <summary>
        /// 删除指定的任务
        /// </summary>
        /// <param name="USBDeviceInstance"></param>
        /// <param name="instrumentIds">被删除的任务id集合</param>
        /// <returns></returns>
        public bool DeleteTasks(HPC USBDeviceInstance, List<System.Guid> instrumentIds)
        {
            // The whole id list goes to the device in one call, so the caller gets a single
            // success flag covering all the ids.
            iResponse response = USBDeviceInstance.DeleteTaskInstruments(instrumentIds);

            if (response.IsCorrect)
                return true;
            else
                return false;
        }
        #endregion

        #endregion

        /// <summary>
        /// 初始化Common对象中的必要属性
        /// labDevice
        /// </summary>
        /// <param name="labDevice"></param>
        private void InliCommonRecord(LabDevice labDevice)
        {
            //初始化Common
            CalibrationLabInfo laboratoryInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // The record is built only once and then reused by later calls. The atmosphere, the
            // verifier and the lab info looked up above are applied only at this point.
            if (calibrationRecord == null)
            {
                calibrationRecord = new CalibrationRecord()
                {
                    DataSource = CalRecordDataSource.Calibrator, //数据来源
                    CalibrationInfo = new CalibrationInfo()
                    {
                        Atmosphere = GlobalDAO.GetAtmosphereValue(), // 大气压值
                        AtmosphereUnit = GlobalDAO.GetAtmosphereUnit(), // 大气压值单位
                        Verifier = GlobalParam.Instance.LoginUser.UserName, // 校准人
                        LabInfo = laboratoryInfo // 实验室信息
                    },
                    IsCalibratorImportingData = true //记录卡是校准仪导入的
                };
            }

            // A null labDevice still ensures that the record exists, but it leaves the device list
            // unchanged.
            if (labDevice != null)
            {
                if (calibrationRecord.CalibrationInfo.CalibrationDeviceList == null)
                    calibrationRecord.CalibrationInfo.CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<LabDevice>();
                // Devices are deduplicated by DeviceNo: attaching the same standard module twice
                // adds it once, and the first object added for that number is kept.
                if (calibrationRecord.CalibrationInfo.CalibrationDeviceList.Count == 0 || calibrationRecord.CalibrationInfo.CalibrationDeviceList.All(t => t.DeviceNo != labDevice.DeviceNo))
                    calibrationRecord.CalibrationInfo.CalibrationDeviceList.Add(labDevice);
            }
        }

        /// <summary>
        /// 初始化Common对象中的必要属性
        /// task
        /// </summary>
        /// <param name="task"></param>
        private void InliCommonRecord(Cal2.DomainModel.TestConfiguration.LabDevice labDevice,ScanedTask task)
        {
            //初始化Common
            InliCommonRecord(labDevice);
            // Overwrites RecordID, RecordNo and CertificateNo, so the last task passed in wins; a
            // null task leaves the values set by earlier calls.
            if (task != null)
            {
                calibrationRecord.RecordID = task.ID;
                calibrationRecord.CalibrationInfo.RecordNo = task.RecordNo;
                calibrationRecord.CalibrationInfo.CertificateNo = task.CertificateNo;
            }
        }

        /// <summary>
        /// 初始化Common对象中的必要属性
        /// task
        /// </summary>
        /// <param name="task"></param>
        private void InliCommonRecord(Cal2.DomainModel.TestConfiguration.LabDevice labDevice, TaskResultInfo task)
        {
            //初始化Common
                InliCommonRecord(labDevice);

            // Applies the same mapping as the ScanedTask overload, this time taking the values
            // from a TaskResultInfo.
            if (task != null)
            {
                calibrationRecord.RecordID = task.ID;
                calibrationRecord.CalibrationInfo.RecordNo = task.RecordNo;
                calibrationRecord.CalibrationInfo.CertificateNo = task.CertificateNo;
            }
        }

        /// <summary>
        /// Makes sure every standard module reported by the device exists as a lab device, then
        /// attaches each one to the shared record.
        /// </summary>
        private void InitCDPModuleInfo(DIStandardInfo[] inputStandardInfos)
        {
            // A null array returns before anything else, so the record is not created on this
            // path.
            if (inputStandardInfos == null) return;
            for (int i = 0; i < inputStandardInfos.Length; i++)
            {
                // The lookup sits outside the try block, so an exception here ends the whole loop,
                // while failures inside the try only skip the current module.
                LabDevice tempLab = LabDeviceDAO.GetLabDeviceByDeviceNo(inputStandardInfos[i].ModuleSn);
                try
                {
                    if (tempLab == null)
                    {
                        /*
                         * 用于标准器模块号在质量管理端从未被定义过的情况，在被导入当前系统后应自动的载入本地对其的描述信息
                         */
                        string tempManufacturer = "", tempModel = "", tempDeviceName = "";
                        // The name, model and manufacturer of a new lab device are copied from the
                        // configurable device with this fixed ID; any field that is missing or
                        // empty stays an empty string.
                        ConfigurableDevice temp = DeviceDAO.GetSpecifyDevice("58F21A57C1F748F9A6AD133A2FBD8472");
                        if (temp != null)
                        {
                            if (!string.IsNullOrEmpty(temp.DeviceName))
                                tempDeviceName = temp.DeviceName;
                            if (!string.IsNullOrEmpty(temp.DeviceModel))
                                tempModel = temp.DeviceModel;
                            if (!string.IsNullOrEmpty(temp.Manufacturer))
                                tempManufacturer = temp.Manufacturer;
                        }

                        /*
                         * 用于载入登录用户的用户名
                         */
                        IApp application = Application.Current as IApp;

                        // The new device gets a 12-month calibration interval, cyclic calibration,
                        // category "1" and the current time as both its created and updated date.
                        // Its DeviceNo is the module serial, which is what the lookup above
                        // searches on.
                        tempLab = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "58F21A57C1F748F9A6AD133A2FBD8472", // HPC
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months, // 时间间隔类型
                            CalIntervalValue = 12,// 时间间隔类型值
                            Manufacturer = tempManufacturer,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = tempDeviceName,
                            IsCycleCal = true,
                            DeviceNo = inputStandardInfos[i].ModuleSn,
                            Model = tempModel,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = application.LoginUser
                        };

                        // Saved before being attached, so a later import of the same module finds
                        // it through the lookup instead of building another device.
                        LabDeviceDAO.Save(tempLab);
                    }

                    // Runs for found and newly created devices alike, so each module ends up in
                    // the record's device list once.
                    InliCommonRecord(tempLab);
                }
                catch (Exception ex)
                {
                    // The exception is logged and the loop goes on, so one failing module does not
                    // block the remaining ones.
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        #region 通过任务名称 同时提出部分UUT信息
        /// <summary>
        /// TaskNameChoose decides which UUT field the task name fills: 10 is the consignation
        /// number, 30 the sample number, 40 and 50 the two reserve numbers, and any other value the
        /// factory number. The record passed in is changed in place and returned.
        /// </summary>
        private CalibrationRecord GetUUTDetailInfo(CalibrationRecord calibrationRecord, string taskName, ref UUT tempUUT)
        {
            #region 通过各自类型匹配相应信息
            // A new context is created for each call, so its Local cache starts empty and
            // afterwards holds only the UUTs loaded by the branch's query.
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Every branch filters on calibrationRecord.UUTInfo.UUTType.UUTTypeID, so the UUT
                // type must be set before this method is called.
                if (TaskNameChoose == 10)// 委托单号
                {
                    if (taskName != null)
                    {
                        calibrationRecord.UUTInfo.ConsignationNo = taskName;
                        // 加载客户关系。
                        context.UUTs.Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.ConsignationNo == taskName).Include(t => t.Customer).OrderByDescending(t => t.UpdateDate).Load();

                        // Local[0] is taken as the match. It is the first entry loaded by a query
                        // ordered by UpdateDate descending, and it only considers UUTs that are
                        // not deleted.
                        if (context.UUTs.Local.Count > 0)
                        {
                            UUT uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = uut.Name;
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = uut.Model;
                            calibrationRecord.UUTInfo.UUTID = uut.UUTID;

                            // The manufacture date and the customer are overwritten only when the
                            // stored UUT has them; otherwise the record keeps its earlier values.
                            if (uut.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = uut.ManufactureDate.Value;
                            }
                            if (uut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = uut.Customer.Name;
                            }
                            // tempUUT changes only when a match is found; with no match, or a null
                            // task name, the caller's value is left as it was.
                            tempUUT = uut;
                        }
                    }
                }
                else if (TaskNameChoose == 30)// 样品编号
                {
                    if (taskName != null)
                    {
                        // Each branch copies every UUT field except the one the task name
                        // supplied, so the value read from the device is never replaced by the
                        // stored one.
                        calibrationRecord.UUTInfo.SampleNo = taskName;
                        // 加载客户关系。
                        context.UUTs.Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.SampleNo == taskName).Include(t => t.Customer).OrderByDescending(t => t.UpdateDate).Load();

                        if (context.UUTs.Local.Count > 0)
                        {
                            UUT uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = uut.Name;
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = uut.Model;
                            calibrationRecord.UUTInfo.UUTID = uut.UUTID;
                            if (uut.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = uut.ManufactureDate.Value;
                            }
                            if (uut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = uut.Customer.Name;
                            }
                            tempUUT = uut;
                        }
                    }
                }
                else if (TaskNameChoose == 40)// 备用1
                {
                    if (taskName != null)
                    {
                        // The reserve-number branches follow the same pattern, matching on
                        // ReserveNoOne here and on ReserveNoTwo in the next branch.
                        calibrationRecord.UUTInfo.ReserveNoOne = taskName;
                        // 加载客户关系。
                        context.UUTs.Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.ReserveNoOne == taskName).Include(t => t.Customer).OrderByDescending(t => t.UpdateDate).Load();

                        if (context.UUTs.Local.Count > 0)
                        {
                            UUT uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = uut.Name;
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = uut.Model;
                            calibrationRecord.UUTInfo.UUTID = uut.UUTID;
                            if (uut.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = uut.ManufactureDate.Value;
                            }
                            if (uut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = uut.Customer.Name;
                            }
                            tempUUT = uut;
                        }
                    }
                }
                else if (TaskNameChoose == 50) // 备用2
                {
                    if (taskName != null)
                    {
                        calibrationRecord.UUTInfo.ReserveNoTwo = taskName;
                        // 加载客户关系。
                        context.UUTs.Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.ReserveNoTwo == taskName).Include(t => t.Customer).OrderByDescending(t => t.UpdateDate).Load();

                        if (context.UUTs.Local.Count > 0)
                        {
                            UUT uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = uut.Name;
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            calibrationRecord.UUTInfo.Model = uut.Model;
                            calibrationRecord.UUTInfo.UUTID = uut.UUTID;
                            if (uut.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = uut.ManufactureDate.Value;
                            }
                            if (uut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = uut.Customer.Name;
                            }
                            tempUUT = uut;
                        }
                    }
                }
                else // 工厂编号
                {
                    if (taskName != null)
                    {
                        // The factory-number query compares against the value just assigned, which
                        // equals taskName.
                        calibrationRecord.UUTInfo.FactoryNo = taskName;
                        // 加载客户关系。
                        context.UUTs.Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.FactoryNo == calibrationRecord.UUTInfo.FactoryNo).Include(t => t.Customer).OrderByDescending(t => t.UpdateDate).Load();

                        if (context.UUTs.Local.Count > 0)
                        {
                            UUT uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.UUTName = uut.Name;
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = uut.Model;
                            calibrationRecord.UUTInfo.UUTID = uut.UUTID;
                            if (uut.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = uut.ManufactureDate.Value;
                            }
                            if (uut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = uut.Customer.Name;
                            }
                            tempUUT = uut;
                        }
                    }
                }
            }
            #endregion

            // The parameter hides the calibrationRecord field, so this method works on whichever
            // record the caller passes in, which may not be the shared one.
            return calibrationRecord;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 将float值转换为double值
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        private double floatToDouble(float f)
        {
            double f1 = double.NaN;
            double f2 = double.NaN;
            // Converts through the float's decimal text, so 0.1f becomes 0.1 rather than
            // 0.100000001490116. Formatting and parsing both use the current culture, and a failed
            // parse leaves the result at NaN.
            if (double.TryParse(f.ToString(), out f1))
            {
                f2 = f1;
            }
            return f2;
        }

        private void SaveToDataCenterAndDUT(CalibrationRecord calibrationRecord,DIInstrumentPressure result)
        {
           // The UUT step runs only after the data-center save succeeds; a failed record save
           // skips it entirely.
           if (CalibrationDataBAO.SaveForDataCenter(calibrationRecord))
            {
                if (SaveDUTWhileSaveRecord)
                {
                    // 保存主体信息到DUT表
                    try
                    {
                        // An exception from building or saving the UUT is caught here, leaving the
                        // record that was already saved in place.
                        bool hasDUTNew;
                        // DIInstrumentToUUT reports through hasDUTNew whether the UUT is new, and
                        // the save passes that flag on; a null result means there is nothing to
                        // store.
                        var dut = DIInstrumentToUUT(result, out hasDUTNew);
                        if (dut != null)
                        {
                            UUTDAO.Save(dut, hasDUTNew);
                        }
                    }
                    catch { }
                }
            }
        }
        #endregion
    }
}
