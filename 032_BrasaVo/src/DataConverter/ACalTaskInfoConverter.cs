using BrasaVo.Converter.Attributes;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.DataClass;
using System;
using BrasaVo.Common;

namespace BrasaVo.DataConverter {
    public abstract class ACalTaskInfoConverter {
        public abstract UUTBaseInfo CreateUUTInfoObject (ACalTaskInfo todoTask);
        public abstract void ConvertProperties (UUTBaseInfo uutInfo, ACalTaskInfo task);

        /// <summary>
        /// Returns null when no converter matches the task's TaskType. Otherwise the converted info
        /// becomes a UUT through ConvertToUUT.
        /// </summary>
        public static UUT GetUUT (ACalTaskInfo ins) {
            var item = GetUUTInfo (ins);
            if (item != null)
                return item.ConvertToUUT ();
            else
                return null;
        }
        /// <summary>
        /// 转换ACAL的任务对象到系统校准的对象
        /// </summary>
        private static UUTBaseInfo GetUUTInfo (ACalTaskInfo ins) {
            var converter = CreateTaskConverter (ins.TaskType);
            if (null == converter)
                return null;
            return converter.ConvertTask (ins);
        }

        /// <summary>
        /// The order matters. CreateUUTInfoObject sets UUTType, which ConvertUUTBaseInfo reads for
        /// the period lookup, and ConvertProperties runs last, after the common fields are set.
        /// </summary>
        public virtual UUTBaseInfo ConvertTask (ACalTaskInfo todoTask) {
            UUTBaseInfo item = CreateUUTInfoObject (todoTask);
            ConvertUUTBaseInfo (item, todoTask);
            ConvertProperties (item, todoTask);
            return item;
        }

        public virtual void ConvertUUTBaseInfo (UUTBaseInfo acalIns, ACalTaskInfo todoTask) {
            string msg;
            // All failed checks are gathered into one message and thrown as a plain Exception
            // before any field is copied. A rejected task therefore leaves the object with only
            // what CreateUUTInfoObject set.
            if (!Valid (todoTask, out msg))
                throw new Exception (msg);

            acalIns.UUTID = todoTask.ID;
            acalIns.UUTName = todoTask.Name;
            acalIns.Model = todoTask.Model;
            acalIns.FactoryNo = todoTask.FactoryNo;
            acalIns.SampleNo = todoTask.SampleNo;
            acalIns.ConsignationNo = todoTask.OrderNo;
            acalIns.ReserveNoOne = todoTask.ReserveNoOne;
            acalIns.ReserveNoTwo = todoTask.ReserveNoTwo;
            acalIns.ManufactureDate = todoTask.ManufactureDate;
            acalIns.Manufacturer = todoTask.Manufacturer;
            acalIns.Remark = todoTask.Remark;
            // Both timestamps receive the same local time value.
            acalIns.CreateDate = acalIns.UpdateDate = DateTime.Now;
            acalIns.Operator = GlobalParam.Instance.LoginUserName;
            // None maps to Unknown, but any value not listed falls back to FirstCalibration.
            switch (todoTask.Condition) {
                case ServiceCondition.None:
                    acalIns.ServiceCondition = ServiceConditionType.Unknown;
                    break;
                case ServiceCondition.InitialVerfication:
                    acalIns.ServiceCondition = ServiceConditionType.FirstCalibration;
                    break;
                case ServiceCondition.SubsequentVerfication:
                    acalIns.ServiceCondition = ServiceConditionType.FollowUpCalibration;
                    break;
                case ServiceCondition.InServiceTest:
                    acalIns.ServiceCondition = ServiceConditionType.InServiceCalibration;
                    break;
                default:
                    acalIns.ServiceCondition = ServiceConditionType.FirstCalibration;
                    break;
            }
            // The task's business type is combined as flags. Verification together with
            // Calibration maps to Test, and any other value or combination not listed falls back
            // to Verification.
            switch (todoTask.BusinessType) {
                case BrasaVo.Common.BusinessType.Unknow:
                    acalIns.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Unknow;
                    break;
                case BrasaVo.Common.BusinessType.Verification:
                    acalIns.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Verification;
                    break;
                case BrasaVo.Common.BusinessType.Calibration:
                    acalIns.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Calibration;
                    break;
                case BrasaVo.Common.BusinessType.Verification | BrasaVo.Common.BusinessType.Calibration:
                    acalIns.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Test;
                    break;
                default:
                    acalIns.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Verification;
                    break;
            }
            acalIns.InstallLocation = todoTask.InstallLocation;
            acalIns.InstallMode = todoTask.InstallMode;
            acalIns.Customer = todoTask.Customer;
            acalIns.CustomerAddress = todoTask.CustomerAddress;
            // The customer name and address are stored twice: as plain strings and inside a new
            // Customer object.
            acalIns.CustomerObject = new Customer() { Name = todoTask.Customer, Address = todoTask.CustomerAddress };
            acalIns.ReceivedDate = todoTask.ReceivedDate;
            // Cycle calibration stays off unless a period is stored for this UUT type. When one is
            // found, its value is narrowed to a byte for CalInterval and its date type is copied.
            acalIns.IsCycleCal = false;
            var period = CalibratingPeriodDAO.GetData (acalIns.UUTType.UUTTypeID);
            if (period != null) {
                acalIns.IsCycleCal = true;
                acalIns.CalInterval = (byte)period.Value;
                acalIns.CalIntervalDateType = period.DateType;
            }
        }
        /// <summary>
        /// 根据任务类型创建Ins对象
        /// </summary>
        public static ACalTaskInfoConverter CreateTaskConverter (object taskTypeID) {
            ACalTaskInfoConverter item = null;
            var types = typeof (TodoTaskConvertAttribute).Assembly.GetTypes ();
            for (int i = 0; i < types.Length; i++) {
                var attributes = types[i].GetCustomAttributes (false);
                if (attributes == null || attributes.Length == 0) continue;
                for (int j = 0; j < attributes.Length; j++) {
                    if (!(attributes[j] is TodoTaskConvertAttribute)) continue;
                    TodoTaskConvertAttribute att = attributes[j] as TodoTaskConvertAttribute;
                    if (att == null) continue;
                    // The comparison is bound at run time through dynamic, so the two ids are
                    // compared by their runtime types.
                    if (att.TodoTaskTypeID != (dynamic)taskTypeID)
                        continue;
                    // The loop does not stop at a match. If several types carry a matching
                    // attribute, the last one in GetTypes order is kept, and a matched type that
                    // is not an ACalTaskInfoConverter leaves null here.
                    item = Activator.CreateInstance (types[i]) as ACalTaskInfoConverter;
                }
            }
            // This is null when no type matched.
            return item;
        }

        /// <summary>
        /// Name is always required. FactoryNo, SampleNo and OrderNo are required only when their
        /// setting is marked necessary, and the two reserve numbers only when their setting is both
        /// necessary and in use. Null and empty strings both count as missing.
        /// </summary>
        protected virtual bool Valid (ACalTaskInfo ins, out string msg) {
            msg = string.Empty;
            bool ret = true;
            if (string.IsNullOrEmpty (ins.Name)) {
                // Each message ends in CRLF, so several failures appear on separate lines of the
                // thrown message.
                msg += "The Name is necessary!\r\n";
                ret = false;
            }

            if (GlobalParam.Instance.FactoryNoSetting.IsNecessary && string.IsNullOrEmpty (ins.FactoryNo)) {
                msg += "The FactoryNo is necessary!\r\n";
                ret = false;
            }

            if (GlobalParam.Instance.SampleNoSetting.IsNecessary && string.IsNullOrEmpty (ins.SampleNo)) {
                msg += "The SampleNo is necessary!\r\n";
                ret = false;
            }

            if (GlobalParam.Instance.ConsignationNoSetting.IsNecessary && string.IsNullOrEmpty (ins.OrderNo)) {
                msg += "The OrderNo is necessary!\r\n";
                ret = false;
            }

            if (GlobalParam.Instance.ReserveNoOneSetting.IsNecessary &&
                GlobalParam.Instance.ReserveNoOneSetting.IsUsing &&
                string.IsNullOrEmpty (ins.ReserveNoOne)) {
                msg += "The ReserveNoOne is necessary!\r\n";
                ret = false;
            }

            if (GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary &&
                GlobalParam.Instance.ReserveNoTwoSetting.IsUsing &&
                string.IsNullOrEmpty (ins.ReserveNoTwo)) {
                msg += "The ReserveNoTwo is necessary!\r\n";
                ret = false;
            }
            return ret;
        }
    }
}
