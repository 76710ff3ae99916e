/*
 * Fills temperature UUT information from an assigned lab device. SetLabDeviceDUTInfo copies
 * identification, dates and calibration interval from DUTInfo and picks a UUT type by the device's
 * system ID. DUTInfo must be set before that call, since it is dereferenced without a check.
 */
using Cal2.Device.Base;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.UUTInfo.Temperature
{
    [Serializable]
    public class TemperatureLabDeviceDUTInfo : TemperatureUUTInfo
    {
        private LabDevice _DUTInfo;
        
        private string _TopHorizontalPlantDepth;
        private string _BottomHorizontalPlantDepth;

        public LabDevice DUTInfo
        {
            get { return _DUTInfo; }
            set
            {
                SetPropertyValue(ref _DUTInfo, value, () => DUTInfo);
            }
        }

        public string TopHorizontalPlantDepth
        {
            get { return _TopHorizontalPlantDepth; }
            set { SetPropertyValue(ref _TopHorizontalPlantDepth, value, () => TopHorizontalPlantDepth); }
        }

        public string BottomHorizontalPlantDepth
        {
            get { return _BottomHorizontalPlantDepth; }
            set { SetPropertyValue(ref _BottomHorizontalPlantDepth, value, () => BottomHorizontalPlantDepth); }
        }
        

        public virtual void SetLabDeviceDUTInfo()
        {
            // UUTID takes the device ID, which ties this UUT record to the lab device.
            this.UUTID = _DUTInfo.DeviceID;

            this.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);

            // Only thermostatic baths, calibration furnaces and multiplex channel switches set
            // UUTType, and any other device keeps the previous type. Only the first two set
            // MeasureRange.
            if (SystemDeviceIDManager.IsThermostaticBath(DUTInfo.SystemDeviceID))
            {
                this.UUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.T_THERMOSTATIC_BATH);                     
                this.MeasureRange = DUTInfo.TemperatureFieldRange;
            }
            else if (SystemDeviceIDManager.IsCalibrationFurnace(DUTInfo.SystemDeviceID))
            {
                this.UUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.T_CALIBRATION_FURNACE);
                this.MeasureRange = DUTInfo.TemperatureFieldRange;
            }
            else if (SystemDeviceIDManager.IsMultiplexChannelSwitch(DUTInfo.SystemDeviceID))
            {
                this.UUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH);
            }

            this.FactoryNo = DUTInfo.DeviceNo;
            this.UUTName = DUTInfo.DeviceName;
            this.Model = DUTInfo.Model;
            this.Manufacturer = DUTInfo.Manufacturer;
            // A missing manufacture date becomes the current time.
            this.ManufactureDate = DUTInfo.ManufactureDate ?? DateTime.Now;
            this.SampleNo = DUTInfo.LabDeviceNo;
            this.CalDate = DUTInfo.CalDate;
            this.DueDate = DUTInfo.DueDate;
            this.CalIntervalDateType = DUTInfo.CalIntervalDateTypeObject;
            // A missing interval defaults to 12. In an unchecked context the byte cast keeps only
            // the low eight bits, so 300 would become 44.
            this.CalInterval = (byte)(DUTInfo.CalIntervalValue ?? 12);
            this.IsCycleCal = DUTInfo.IsCycleCal;
            this.Customer = DUTInfo.Reserve2;
            this.CreateDate = DUTInfo.CreateDate;
            this.UpdateDate = DUTInfo.UpdateDate;
            this.Operator = DUTInfo.Operator;
            this.Remark = DUTInfo.Remark;
            // The service condition comes from the global default rather than from the device, and
            // the record is marked as under calibration.
            this.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            this.IsCalibrating = true;
        }

    }
}
