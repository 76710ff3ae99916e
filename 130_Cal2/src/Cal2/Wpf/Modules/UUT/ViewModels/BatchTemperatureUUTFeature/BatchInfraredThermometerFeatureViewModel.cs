/*
 * Sets up batch entry for a temperature UUT whose accuracy is a fixed value. The constructor
 * offers the FixedValue and Custom accuracy types and six resolutions, then calls Add once those
 * lists are set. CreatNewUUT takes the base UUT, chooses FixedValue for new or unknown-type
 * records, and gives new records default range, resolution, tolerance and diameter values.
 */
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    internal class BatchInfraredThermometerFeatureViewModel : BatchTemperatureFeatureViewModel
    {
        /// <summary>
        /// 红外温度，满量程精度是数值
        /// </summary>
        public BatchInfraredThermometerFeatureViewModel(Wpf.ModuleBase.UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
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
            // FixedValue; a known type on an existing record stays.
            if ((uut.IsNew && !uut.IsLatestUUT) || uut.SelectedTemperatureAccuracyType.IsUnknown()) //1.0.9.0编辑状态,确定类型
            {
                uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
            }

            #region 默认新建时,为UUT赋初始值
            if (uut.IsNew && !uut.IsLatestUUT)
            {
                // New, not-latest records get an input range of 35 to 42, a resolution of 0.1 and
                // a fixed tolerance of 0.2.
                uut.InputSignalLRV = 35;
                uut.InputSignalURV = 42;
                //分辨力
                uut.Resolution = 0.1;
                //定值精度
                uut.ToleranceFullSpan = 0.2;
                // Existing UUTResolution and TCDiameter values are kept; null ones become 1 and
                // 0.8.
                uut.UUTResolution = uut.UUTResolution ?? ResolutionList.FirstOrDefault();
                //光圈直径
                uut.TCDiameter = uut.TCDiameter ?? 0.8;
            }
            #endregion

            return uut;
        }
    }
}
