/*
 * Converts temperature-switch calibration items and their set points between domain and DTO form.
 * Besides the common header handled by the base class, each point carries a control type and lower
 * and upper action-recognition limits. The control type crosses by number. Going out, the domain
 * ID is cast to the DTO enum. Coming back, the DTO enum's GetHashCode result is passed to the
 * domain Parse.
 */
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using DtoTemperatures = Selbera.ACal.Dto.Profiles.Temperatures;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// 温度开关装置 - 测试项 DTO 转换器
    /// </summary>
    public class TemperatureSwitchTestItemDtoConverter : TemperatureTestItemDtoConverter
    {
        protected override DtoTemperatures.TemperatureTestItem Convert(TemperatureCalibrationItem acalTestItem)
        {
            TemperatureSwitchCalibrationItem acalItem = acalTestItem as TemperatureSwitchCalibrationItem;
            DtoTemperatures.TemperatureSwitchTestItem dtoItem = new DtoTemperatures.TemperatureSwitchTestItem();
            base.TestItemConvertProfile(acalTestItem, dtoItem);

            //设定点
            if (acalItem.Points != null)
            {
                dtoItem.SetPoints = new System.Collections.Generic.List<DtoTemperatures.TemperatureSwitchTestPoint>();
                foreach (var point in acalItem.Points)
                {
                    // Points are read through the general point type, so each is cast to the
                    // switch point; a point of any other type gives null and the initializer below
                    // throws.
                    Cal2.DomainModel.Calibration.CalibrationPoint.TemperatureSwitchCalPointInfo temperaturePoint = point as Cal2.DomainModel.Calibration.CalibrationPoint.TemperatureSwitchCalPointInfo;
                    // Missing action-recognition limits become NaN on the DTO, and the control
                    // type is the domain ID cast straight to the DTO enum.
                    DtoTemperatures.TemperatureSwitchTestPoint newPoint = new DtoTemperatures.TemperatureSwitchTestPoint()
                    {
                        SetPoint = temperaturePoint.SetPoint,
                        IsCalSelfHeatingEffect = temperaturePoint.IsCalSelfHeatingEffect,
                        IsParticipateInIndexing = temperaturePoint.IsParticipateInIndexing,
                        ControlType = (Selbera.ACal.Dto.Instruments.Temperatures.Data.TemperatureSwitchControlType)temperaturePoint.ControlType.ID,
                        ActionRecognizationLRV = temperaturePoint.ActionRecognizationLRV.GetValueOrDefault(double.NaN),
                        ActionRecognizationURV = temperaturePoint.ActionRecognizationURV.GetValueOrDefault(double.NaN),
                        Unit = Selbera.ACal.Dto.Unit.Parse(point.Unit)
                    };
                    dtoItem.SetPoints.Add(newPoint);
                }
            }
            return dtoItem;
        }

        protected override TemperatureCalibrationItem Convert(DtoTemperatures.TemperatureTestItem dtoTestItem)
        {
            // A DTO of another item type casts to null, and reading SetPoints then throws into the
            // caller's catch.
            DtoTemperatures.TemperatureSwitchTestItem dtoItem = dtoTestItem as DtoTemperatures.TemperatureSwitchTestItem;
            TemperatureSwitchCalibrationItem acalItem = new TemperatureSwitchCalibrationItem();
            base.TestItemConvertProfile(dtoTestItem, acalItem);

            //设定点
            if (dtoItem.SetPoints != null && dtoItem.SetPoints.Count > 0)
            {
                // Numbering starts at 1 in DTO list order; a null or empty SetPoints leaves Points
                // unassigned.
                int seqNumber = 1;
                acalItem.Points = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo>();
                foreach (var point in dtoItem.SetPoints)
                {
                    // Switch points are stored in the collection typed for general temperature
                    // points, which the forward direction casts back from.
                    Cal2.DomainModel.Calibration.CalibrationPoint.TemperatureSwitchCalPointInfo newPoint = new Cal2.DomainModel.Calibration.CalibrationPoint.TemperatureSwitchCalPointInfo(point.SetPoint, point.Unit.Display);
                    newPoint.IsParticipateInIndexing = point.IsParticipateInIndexing;
                    newPoint.IsCalSelfHeatingEffect = point.IsCalSelfHeatingEffect;
                    // For an enum with an int underlying type, GetHashCode returns that int, so
                    // Parse receives the same number the forward direction took from ID.
                    newPoint.ControlType = Cal2.MetrologyBase.Temperatures.TemperatureSwitchControlType.Parse(point.ControlType.GetHashCode());
                    // Both limits are assigned as the DTO holds them, so a NaN sent out for a
                    // missing limit is not turned back into null here.
                    newPoint.ActionRecognizationLRV = point.ActionRecognizationLRV;
                    newPoint.ActionRecognizationURV = point.ActionRecognizationURV;
                    newPoint.SequenceNumber = seqNumber++;
                    acalItem.Points.Add(newPoint);
                }
            }
            return acalItem;
        }
    }
}
