/*
 * Copies a DUT onto a UUT domain object field by field. Fields are renamed where the two models
 * differ: OrderNo becomes ConsignationNo, Manufacturer becomes ManufacturerName, and ReceivedDate
 * becomes ReceiveDate. Convert is virtual, so a subclass can override it.
 */
using Cal2.DomainModel;
using Cal2.Util;
using MimeZo.Utils;

using System;

namespace MimeZo.Dto.DtoConverter
{
    public class DUTDtoConverter
    {
        public virtual void Convert(DUT dut, UUT inst)
        {
            inst.Name = dut.Name;
            inst.Model = dut.Model;
            inst.FactoryNo = dut.FactoryNo;
            inst.SampleNo = dut.SampleNo;
            inst.DUTNo = dut.DUTNo;
            inst.ConsignationNo = dut.OrderNo;
            inst.ReserveNoOne = dut.ReserveNoOne;
            inst.ReserveNoTwo = dut.ReserveNoTwo;
            inst.ManufacturerName = dut.Manufacturer;
            inst.CalFee = dut.CalFee;
            inst.Remark = dut.Remark;

            // A new Customer is built only when the DUT has an owner. Otherwise inst.Customer
            // keeps whatever it held before and is not cleared.
            if (dut.Owner != null)
            {
                inst.Customer = new Customer
                {
                    Name = dut.Owner.Name,
                    Address = dut.Owner.Address,
                    Contacts = dut.Owner.Contacts,
                    Fax = dut.Owner.Fax,
                    Email = dut.Owner.Email,
                    Telephone = dut.Owner.Telephone,
                    ZipCode = dut.Owner.ZipCode,
                    Website = dut.Owner.Website,
                    CreateDate = dut.Owner.CreatedDate,
                    UpdateDate = dut.Owner.UpdateDate,
                    Operator = dut.Owner.Operator,
                    Remark = dut.Owner.Remark,
                };
            }

            inst.ReceiveDate = dut.ReceivedDate;
            inst.CreateDate = dut.CreateDate;
            inst.UpdateDate = dut.UpdateDate;
            inst.Uncertainty = dut.Uncertainty;

            #region ExtendedProperties

            //扩展字段的值单独处理
            var extendedValue = dut.GetExtendedFieldsValue();
            // All tagged extended properties travel together as one compact JSON array string, not
            // as separate fields on the target.
            inst.ExtendFieldsString = extendedValue;

            #endregion
        }
    }
}
