/*
 * Sets up batch entry for another temperature UUT kind with the same choices as the infrared
 * model: the FixedValue and Custom accuracy types, resolutions from 1 to 0.00001, and an Add call
 * after those lists are set. CreatNewUUT chooses FixedValue for new or unknown-type records and
 * gives new records an input range of 35 to 42, a resolution of 0.1 and a fixed tolerance of 0.2,
 * with no diameter default.
 */
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    internal class BatchMedicalElectronicThermometerFeatureViewModel:BatchTemperatureFeatureViewModel
    {
        public BatchMedicalElectronicThermometerFeatureViewModel(Wpf.ModuleBase.UUTType uutType,UUTConfiguration configuration):base(uutType,configuration)
        {
        
            //温度传感器支持的划分
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);
            ResolutionList = new List<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            Add();
        }

        public override DomainModel.UUT CreatNewUUT()
        {
            var uut = base.CreatNewUUT();
            // Only new records not marked latest, or records with an unknown type, are switched to
            // FixedValue.
            if ((uut.IsNew && !uut.IsLatestUUT) || uut.SelectedTemperatureAccuracyType.IsUnknown()) //1.0.9.0编辑状态,确定类型
            {
                uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
            }

            #region 默认新建时,为UUT赋初始值
            if (uut.IsNew && !uut.IsLatestUUT)
            {
                uut.InputSignalLRV = 35;
                uut.InputSignalURV = 42;
                //分辨力
                uut.Resolution = 0.1;
                //定值精度
                uut.ToleranceFullSpan = 0.2;
                // A null UUTResolution becomes the first list entry, 1; a set value is kept.
                uut.UUTResolution = uut.UUTResolution ?? ResolutionList.FirstOrDefault();
            }
            #endregion

            return uut;
        }
    }
}
