/*
 * Fills the unit-under-test details of a calibration record from the database while a task is
 * imported, and routes pressure-gauge imports by type. GetUUTDetailInfo compares TaskNameChoose
 * with the configured setting IDs to decide which identifier the task name holds. It writes the
 * name into that field, loads matching non-deleted UUTs newest first, copies the other fields from
 * the first match, and hands that entity back through tempUUT. phaseUUTCustomer sets the customer
 * name on the record and inserts a Customer row when no non-deleted one with that name exists.
 * Each database method opens and disposes its own context.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        //获取送检信息
        private CalibrationRecord GetUUTDetailInfo(CalibrationRecord calibrationRecord, string taskName, ref UUT tempUUT)
        {
            // An empty task name skips the whole lookup, so the record comes back unchanged and
            // tempUUT keeps the caller's value; a null name is not equal to string.Empty and so
            // still reaches the lookup.
            if (taskName != string.Empty)
            {
                // The context is fresh for this call, so its Local collection holds only what the
                // one query below loads; tempUUT outlives this using block, and only Customer is
                // eagerly loaded onto it.
                using (Cal2Context context = Cal2Context.CreateInstance())
                {
                    // The branches are tested in order and the first setting ID that equals
                    // TaskNameChoose wins; any value matching none of them makes the name a
                    // factory number.
                    if (TaskNameChoose == GlobalParam.Instance.ConsignationNoSetting.ID)
                    {
                        // The key field is written before the query, so the record carries the
                        // task name even when no stored UUT matches.
                        calibrationRecord.UUTInfo.ConsignationNo = taskName;
                        // IsDelete != true keeps rows whose flag is false, or null where the
                        // column allows it; Include brings each match's Customer so its name can
                        // be read after loading.
                        context.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.ConsignationNo == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {
                            // Local[0] is taken as the match with the latest UpdateDate; every
                            // field except the one used as the key is overwritten from it,
                            // ConsignationNo being skipped here.
                            var uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.DUTNo = uut.DUTNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = uut.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = uut.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = uut.Model;
                            calibrationRecord.UUTInfo.UUTID = uut.UUTID;
                            // A UUT with no manufacture date leaves the record's existing date in
                            // place rather than clearing it; the customer below follows the same
                            // rule.
                            if (uut.ManufactureDate.HasValue)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = uut.ManufactureDate.Value;
                            }
                            if (uut.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = uut.Customer.Name;
                            }
                            // tempUUT is assigned only when a match was found, so a caller can
                            // compare it with what it passed in to tell whether an existing UUT
                            // was reused.
                            tempUUT = uut;
                        }
                    }
                    else if (TaskNameChoose == GlobalParam.Instance.SampleNoSetting.ID)
                    {
                        // Same pattern keyed on SampleNo; every field but SampleNo is copied from
                        // the newest match.
                        calibrationRecord.UUTInfo.SampleNo = taskName;
                        context.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.SampleNo == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {
                            var uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.DUTNo = uut.DUTNo;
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
                    else if (TaskNameChoose == GlobalParam.Instance.ReserveNoOneSetting.ID)
                    {
                        // Keyed on ReserveNoOne; the copy below skips ReserveNoOne and takes all
                        // the other fields, ConsignationNo included.
                        calibrationRecord.UUTInfo.ReserveNoOne = taskName;
                        context.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.ReserveNoOne == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {
                            var uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.DUTNo = uut.DUTNo;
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
                    else if (TaskNameChoose == GlobalParam.Instance.ReserveNoTwoSetting.ID)
                    {
                        // Keyed on ReserveNoTwo; the copy skips only ReserveNoTwo.
                        calibrationRecord.UUTInfo.ReserveNoTwo = taskName;
                        context.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.ReserveNoTwo == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {

                            var uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.DUTNo = uut.DUTNo;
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
                    else if (TaskNameChoose == GlobalParam.Instance.DUTNoSetting.ID)
                    {
                        // Keyed on DUTNo; DUTNo is the one field not copied from the match.
                        calibrationRecord.UUTInfo.DUTNo = taskName;
                        context.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.DUTNo == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (context.UUTs.Local.Count > 0)
                        {
                            var uut = context.UUTs.Local[0];
                            calibrationRecord.UUTInfo.FactoryNo = uut.FactoryNo;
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
                    else //键值是出厂编号
                    {
                        // The query below filters on calibrationRecord.UUTInfo.FactoryNo, which
                        // this line has just set to taskName, so it matches the same value as the
                        // other branches' direct use of taskName.
                        calibrationRecord.UUTInfo.FactoryNo = taskName;
                        //检查是否已经有本出厂编号的送检设备
                        context.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.FactoryNo == calibrationRecord.UUTInfo.FactoryNo).OrderByDescending(t => t.UpdateDate).Load();
                        //如果有送检设备记录，合并设备信息
                        if (context.UUTs.Local.Count > 0)
                        {
                            //已有本出厂编号的送检设备信息，读取信息（选取第一个）
                            var uut = context.UUTs.Local[0];
                            // FactoryNo is the key here, so the copy starts with SampleNo and
                            // covers every other field.
                            calibrationRecord.UUTInfo.SampleNo = uut.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = uut.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = uut.ConsignationNo;
                            calibrationRecord.UUTInfo.DUTNo = uut.DUTNo;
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
            // The same record instance that was passed in is returned, changed in place.
            return calibrationRecord;
        }

        //处理送检信息中的客户
        private CalibrationRecord phaseUUTCustomer(CalibrationRecord calibrationRecord, string cusName)
        {
            // An empty customer name leaves the record untouched and adds no row.
            if (cusName != string.Empty)
            {
                using (Cal2Context context = Cal2Context.CreateInstance())
                {
                    // The Customer object is built before the lookup but is added to the context
                    // only when no existing customer matches.
                    Customer newCustom = new Customer();
                    newCustom.Name = cusName;
                    // The record takes the name whether or not a customer row already exists, so
                    // the record always shows the imported name.
                    calibrationRecord.UUTInfo.Customer = cusName;
                    // Only the existence of a non-deleted customer with this exact name is
                    // checked; the row found is not used further.
                    var tempCusList =
                        context.Customers.Where(t => t.IsDelete != true && t.Name == cusName).FirstOrDefault();
                    if (tempCusList == null)
                    {
                        // The operator recorded on the new customer is the login user of the
                        // running application.
                        var app = Application.Current as IApp;
                        newCustom.Operator = app.LoginUser; //操作人
                        newCustom.IsDelete = false; //是否删除
                        // CreateDate and UpdateDate come from two separate DateTime.Now calls, so
                        // they can differ by a few ticks.
                        newCustom.CreateDate = DateTime.Now; //创建时间
                        newCustom.UpdateDate = DateTime.Now;
                        newCustom.NewCustomerID = Cal2Guid.NewGuid();
                        context.Customers.Add(newCustom);
                        // SaveChanges commits the new customer at once in this method's own
                        // context, independent of any later save of the calibration record.
                        context.SaveChanges();
                    }
                }
            }
            // The record is returned as the same instance; only UUTInfo.Customer may have changed.
            return calibrationRecord;
        }

        /// <summary>
        /// 导入模拟压力表
        /// </summary>
        /// <param name="scanedTask"></param>
        /// <param name="calibrationRecord"></param>
        /// <param name="recordNos"></param>
        public void ImportPgauge(Task22X scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            // Type ID 100200 goes to the digital handler and 100100 to the dial handler; any other
            // type ID imports nothing and leaves recordNos unchanged.
            if (scanedTask.SelectImportUUTType.UUTTypeID == 100200)//数字表
            {
                // 数字式压力表数据
                ImportP_DigitalData(scanedTask,
                    calibrationRecord, ref recordNos);
            }
            else if (scanedTask.SelectImportUUTType.UUTTypeID == 100100)//指针表
            {
                // 指针式压力表数据
                ImportP_DialData(scanedTask, calibrationRecord, ref recordNos);
            }
        }
    }
}
