/*
 * Converts temperature-indicator calibration items to and from their DTO form. Each direction
 * carries the shared header through the base class, plus an electrical tolerance, a temperature
 * tolerance and the list of set points. Each tolerance is rebuilt from its numeric value and
 * parsed unit text, and only when it is present. On the domain side the temperature tolerance
 * becomes a Temperature quantity, while the DTO holds a plain PhysicalQuantity. Set points
 * returning to the domain are renumbered from 1 in list order.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using DtoTemperatures = Selbera.ACal.Dto.Profiles.Temperatures;
using Unit = Selbera.Domain.Unit;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// 温度指示装置 - 测试项 DTO 转换器
    /// </summary>
    public class TemperatureIndicatorTestItemDtoConverter : TemperatureTestItemDtoConverter
    {
        protected override DtoTemperatures.TemperatureTestItem Convert(TemperatureCalibrationItem acalTestItem)
        {
            // Another temperature item type casts to null here, so the tolerance read below
            // throws, and GetDtoTestItem logs it and returns null.
            TemperatureIndicatorCalibrationItem acalItem = acalTestItem as TemperatureIndicatorCalibrationItem;
            DtoTemperatures.TemperatureIndicatorTestItem dtoItem = new DtoTemperatures.TemperatureIndicatorTestItem();
            // Copies the common header first; the indicator-specific fields follow.
            base.TestItemConvertProfile(acalTestItem, dtoItem);

            //电学公差
            if (acalItem.ElectricalTolerance != null) dtoItem.ElectricalTolerance = new Selbera.ACal.Dto.PhysicalQuantity(acalItem.ElectricalTolerance.Value, Selbera.ACal.Dto.Unit.Parse(acalItem.ElectricalTolerance.Unit.Value));
            //温度公差
            if (acalItem.TemperatureTolerance != null) dtoItem.TemperatureTolerance = new Selbera.ACal.Dto.PhysicalQuantity(acalItem.TemperatureTolerance.Value, Selbera.ACal.Dto.Unit.Parse(acalItem.TemperatureTolerance.Unit.Value));
            //设定点
            if (acalItem.Points != null)
            {
                // A null Points leaves SetPoints as the DTO constructor made it; an empty
                // collection gives an empty list.
                dtoItem.SetPoints = new System.Collections.Generic.List<DtoTemperatures.GeneralTemperatureTestPoint>();
                foreach (var point in acalItem.Points)
                {
                    // The domain unit string is parsed into a DTO Unit; the point's value and both
                    // flags are copied directly.
                    DtoTemperatures.GeneralTemperatureTestPoint newPoint = new DtoTemperatures.GeneralTemperatureTestPoint()
                    {
                        SetPoint = point.SetPoint,
                        IsCalSelfHeatingEffect = point.IsCalSelfHeatingEffect,
                        IsParticipateInIndexing = point.IsParticipateInIndexing,
                        Unit = Selbera.ACal.Dto.Unit.Parse(point.Unit)
                    };
                    dtoItem.SetPoints.Add(newPoint);
                }
            }
            return dtoItem;
        }

        protected override TemperatureCalibrationItem Convert(DtoTemperatures.TemperatureTestItem dtoTestItem)
        {
            // A DTO of another item type casts to null, and the tolerance check below then throws
            // into the caller's catch.
            DtoTemperatures.TemperatureIndicatorTestItem dtoItem = dtoTestItem as DtoTemperatures.TemperatureIndicatorTestItem;
            TemperatureIndicatorCalibrationItem acalItem = new TemperatureIndicatorCalibrationItem();
            // Copies type, enabled flag, cycles and group counts from the DTO header.
            base.TestItemConvertProfile(dtoTestItem, acalItem);

            // 电学公差
            if (dtoItem.ElectricalTolerance != null) acalItem.ElectricalTolerance = new Cal2.MetrologyBase.PhysicalQuantity(dtoItem.ElectricalTolerance.Value, Selbera.Domain.Unit.Parse(dtoItem.ElectricalTolerance.Unit.Value));

            // 温度公差
            if (dtoItem.TemperatureTolerance != null) acalItem.TemperatureTolerance = new Cal2.MetrologyBase.Temperatures.Temperature(dtoItem.TemperatureTolerance.Value, Selbera.Domain.Unit.Parse(dtoItem.TemperatureTolerance.Unit.Value));

            //设定点
            if (dtoItem.SetPoints != null && dtoItem.SetPoints.Count > 0)
            {
                // Points are numbered 1, 2, 3… in DTO list order; a null or empty list skips this
                // block, so Points is not assigned.
                int seqNumber = 1;
                acalItem.Points = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo>();
                foreach (var point in dtoItem.SetPoints)
                {
                    // The DTO Unit's Display text is the unit the domain point is constructed
                    // with.
                    GeneralTemperatureTaskCalPointInfo newPoint = new GeneralTemperatureTaskCalPointInfo(point.SetPoint, point.Unit.Display);
                    newPoint.IsParticipateInIndexing = point.IsParticipateInIndexing;
                    newPoint.IsCalSelfHeatingEffect = point.IsCalSelfHeatingEffect;
                    newPoint.SequenceNumber = seqNumber++;
                    acalItem.Points.Add(newPoint);
                }
            }
            return acalItem;
        }
    }
}
