/*
 * Fills in a calibration record's device-under-test details from the database, using an imported
 * task name as the lookup key. The TaskNameChoose setting decides which identifier field the name
 * is matched against. The method writes the name into that field, loads matching UUT rows into a
 * short-lived context, and copies the first match's remaining fields onto the record. It also
 * hands that matched entity back to the caller through a ref parameter.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DataAccess;
using System.Data.Entity;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Mutates and returns the same calibrationRecord instance passed in.
        /// calibrationRecord.UUTInfo and its UUTType must be non-null, because the query reads
        /// UUTType.UUTTypeID. If taskName is null, nothing is changed. If taskName is set but no
        /// row matches, only the chosen identifier field is updated and tempUUT keeps whatever
        /// value the caller passed.
        /// </summary>
        private CalibrationRecord GetUUTDetailInfo(CalibrationRecord calibrationRecord, string taskName, ref UUT tempUUT)
        {
            // A new context per call keeps the Local collection limited to rows loaded by the one
            // query below. The context is disposed before returning, so tempUUT leaves this method
            // detached from it.
            using (var db = Cal2Context.CreateInstance(false))
            {
                #region 按照任务名称查找UUT
                // The mapping is 10 for ConsignationNo, 30 for SampleNo, 40 for ReserveNoOne and
                // 50 for ReserveNoTwo. Every other value, such as 0 or 20, falls through to
                // FactoryNo in the final else.
                if (TaskNameChoose == 10)
                {
                    //消令单号
                    if (taskName != null)
                    {
                        // The key is written before the lookup, so the record carries the task
                        // name even when no database row matches.
                        calibrationRecord.UUTInfo.ConsignationNo = taskName;
                        // Candidates must have the same UUT type as the record, and IsDelete !=
                        // true lets both false and null through. Include loads Customer together
                        // with the UUT, so its Name can be read below without another query.
                        // Load() only fills the context's Local cache and does not return a list.
                        db.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.ConsignationNo == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        // With zero matches the whole copy block is skipped.
                        if (db.UUTs.Local.Count > 0)
                        {
                            // With several matches, the first entity in Local is read. Under the
                            // descending UpdateDate sort, that is the most recently updated one.
                            // For example, rows updated on day 3 and day 7 would put the day-7 row
                            // at index 0.
                            var selUUT = db.UUTs.Local[0];
                            // All identifier fields except ConsignationNo are copied, because
                            // ConsignationNo already holds taskName.
                            calibrationRecord.UUTInfo.UUTName = selUUT.Name;
                            calibrationRecord.UUTInfo.FactoryNo = selUUT.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = selUUT.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = selUUT.ManufacturerName;
                            calibrationRecord.UUTInfo.ReserveNoOne = selUUT.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = selUUT.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = selUUT.Model;
                            calibrationRecord.UUTInfo.UUTID = selUUT.UUTID;
                            // A null date in the database does not clear a date already on the
                            // record.
                            if (selUUT.ManufactureDate != null)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = selUUT.ManufactureDate;
                            }
                            // Customer is null when the UUT has no linked customer, and in that
                            // case the record's Customer text is left as it was.
                            if (selUUT.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = selUUT.Customer.Name;
                            }
                            // The caller receives the tracked entity itself, not a copy, so it can
                            // use fields that are not mapped onto UUTInfo.
                            tempUUT = selUUT;
                        }
                    }
                }
                else if (TaskNameChoose == 30)
                {
                    //送检编号
                    if (taskName != null)
                    {
                        // Same flow as the consignation branch, with SampleNo as the key.
                        calibrationRecord.UUTInfo.SampleNo = taskName;
                        db.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.SampleNo == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (db.UUTs.Local.Count > 0)
                        {
                            var selUUT = db.UUTs.Local[0];
                            // SampleNo is left out of the copied fields, since it was just set
                            // from taskName.
                            calibrationRecord.UUTInfo.UUTName = selUUT.Name;
                            calibrationRecord.UUTInfo.FactoryNo = selUUT.FactoryNo;
                            calibrationRecord.UUTInfo.Manufacturer = selUUT.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = selUUT.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = selUUT.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = selUUT.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = selUUT.Model;
                            calibrationRecord.UUTInfo.UUTID = selUUT.UUTID;
                            if (selUUT.ManufactureDate != null)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = selUUT.ManufactureDate;
                            }
                            if (selUUT.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = selUUT.Customer.Name;
                            }
                            tempUUT = selUUT;
                        }
                    }
                }
                else if (TaskNameChoose == 40)
                {
                    //预留1
                    if (taskName != null)
                    { 
                        // Same flow with ReserveNoOne as the key.
                        calibrationRecord.UUTInfo.ReserveNoOne = taskName;
                        db.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.ReserveNoOne == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (db.UUTs.Local.Count > 0)
                        {
                            var selUUT = db.UUTs.Local[0];
                            // ReserveNoOne is the only identifier field not copied back.
                            calibrationRecord.UUTInfo.UUTName = selUUT.Name;
                            calibrationRecord.UUTInfo.FactoryNo = selUUT.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = selUUT.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = selUUT.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = selUUT.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoTwo = selUUT.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = selUUT.Model;
                            calibrationRecord.UUTInfo.UUTID = selUUT.UUTID;
                            if (selUUT.ManufactureDate != null)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = selUUT.ManufactureDate;
                            }
                            if (selUUT.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = selUUT.Customer.Name;
                            }
                            tempUUT = selUUT;
                        }
                    }
                }
                else if (TaskNameChoose == 50)
                {
                    //预留2
                    if (taskName != null)
                    {
                        // Same flow with ReserveNoTwo as the key.
                        calibrationRecord.UUTInfo.ReserveNoTwo = taskName;
                        db.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.ReserveNoTwo == taskName).OrderByDescending(t => t.UpdateDate).Load();
                        if (db.UUTs.Local.Count > 0)
                        {
                            var selUUT = db.UUTs.Local[0];
                            // ReserveNoTwo is the only identifier field not copied back.
                            calibrationRecord.UUTInfo.UUTName = selUUT.Name;
                            calibrationRecord.UUTInfo.FactoryNo = selUUT.FactoryNo;
                            calibrationRecord.UUTInfo.SampleNo = selUUT.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = selUUT.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = selUUT.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = selUUT.ReserveNoOne;
                            calibrationRecord.UUTInfo.Model = selUUT.Model;
                            calibrationRecord.UUTInfo.UUTID = selUUT.UUTID;
                            if (selUUT.ManufactureDate != null)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = selUUT.ManufactureDate;
                            }
                            if (selUUT.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = selUUT.Customer.Name;
                            }
                            tempUUT = selUUT;
                        }
                    }
                }
                else
                {

                    //出厂编号
                    if (taskName != null)
                    {
                        // Default key for any TaskNameChoose value not handled above.
                        calibrationRecord.UUTInfo.FactoryNo = taskName;
                        // The filter compares against UUTInfo.FactoryNo, which was set from
                        // taskName on the line above, so the effect is the same as comparing
                        // against taskName directly.
                        db.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == calibrationRecord.UUTInfo.UUTType.UUTTypeID && t.FactoryNo == calibrationRecord.UUTInfo.FactoryNo).OrderByDescending(t => t.UpdateDate).Load();
                        if (db.UUTs.Local.Count > 0)
                        {
                            var selUUT = db.UUTs.Local[0];
                            // FactoryNo is left out of the copied fields here, because it already
                            // holds taskName.
                            calibrationRecord.UUTInfo.UUTName = selUUT.Name;
                            calibrationRecord.UUTInfo.SampleNo = selUUT.SampleNo;
                            calibrationRecord.UUTInfo.Manufacturer = selUUT.ManufacturerName;
                            calibrationRecord.UUTInfo.ConsignationNo = selUUT.ConsignationNo;
                            calibrationRecord.UUTInfo.ReserveNoOne = selUUT.ReserveNoOne;
                            calibrationRecord.UUTInfo.ReserveNoTwo = selUUT.ReserveNoTwo;
                            calibrationRecord.UUTInfo.Model = selUUT.Model;
                            calibrationRecord.UUTInfo.UUTID = selUUT.UUTID;
                            if (selUUT.ManufactureDate != null)
                            {
                                calibrationRecord.UUTInfo.ManufactureDate = selUUT.ManufactureDate;
                            }
                            if (selUUT.Customer != null)
                            {
                                calibrationRecord.UUTInfo.Customer = selUUT.Customer.Name;
                            }
                            tempUUT = selUUT;
                        }
                    }
                }
                #endregion
            }
            // The returned reference is the argument itself. A caller may ignore the return value
            // and still see every change on its own reference.
            return calibrationRecord;
        }
    }
}
