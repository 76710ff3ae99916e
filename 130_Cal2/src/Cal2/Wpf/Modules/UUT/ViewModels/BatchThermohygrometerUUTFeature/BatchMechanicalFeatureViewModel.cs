/*
 * Presets default settings for a new batch mechanical thermohygrometer unit after the base view
 * model builds its UUT list. Unlike the digital variant, humidity tolerance is a custom table of
 * three %RH segments rather than a single tolerance type.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase.Accuracy;
using System.Collections.ObjectModel;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Temperatures;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchThermohygrometerUUTFeature
{
    internal class BatchMechanicalFeatureViewModel: BatchThermohygrometerUUTFeatureViewModel
    {
        #region 建構式
        public BatchMechanicalFeatureViewModel(UUTType uutType)
            :base(uutType)
        {
            // The same guard as the digital variant applies: only a new first entry without the
            // IsLatestUUT flag is touched.
            if (UUTList[0].IsNew && !UUTList[0].IsLatestUUT)
            {
                //測試標準設備2預設符合精度測試數據2.0（%rd）;　0.0（°C)
                //濕度（%RH）
                //　30～40       7
                //　40～70　     5
                //　70～95       7
                //設定解析度  2 % RH;  2（°C）
                UUTList[0].ToleranceFullSpan = 2.0;
                UUTList[0].ToleranceFullSpan2 = 0.0;
                // Choosing Custom makes the segment table assigned below the humidity tolerance,
                // instead of a fixed accuracy type.
                UUTList[0].SelectedHumidityToleranceType = TemperatureAccuracyType.Custom;
                // Readings of 30–40 and 70–95 %RH allow 7 and 40–70 allows 5. Bounds 40 and 70
                // each end one segment and start the next, so SegmentTolerance decides which value
                // applies exactly at a boundary.
                SegmentTolerance humidityTolerance = new SegmentTolerance();
                humidityTolerance.ToleranceItems = new ObservableCollection<SegmentToleranceItem> 
                { 
                    new SegmentToleranceItem(30,40,"%RH",7),
                    new SegmentToleranceItem(40,70,"%RH",5),
                    new SegmentToleranceItem(70,95,"%RH",7)
                };
                UUTList[0].SegmentTolerance = humidityTolerance;
                UUTList[0].Resolution = 2;
                UUTList[0].Resolution2 = 2;
                UUTList[0].InputSignalLRV = 5;
                UUTList[0].InputSignalURV = 50;
                UUTList[0].TemperatureUnitObject = TemperatureUnit.C;
                // The second input range, 30 to 95, spans the three humidity segments exactly,
                // while the first range, 5 to 50, is in the °C set just above.
                UUTList[0].InputSignalLRV2 = 30;
                UUTList[0].InputSignalURV2 = 95;
                UUTList[0].ServiceCondition = Cal2.DomainModel.ServiceConditionType.FirstCalibration;
            }
            
        }
        #endregion
    }
}
