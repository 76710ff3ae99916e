/*
 * Converts thermal-simulation calibration items to and from DTOs. Each direction copies the shared
 * header through the base class, the set points, and a second list of current points. A current
 * point is a physical quantity plus an additional temperature. It crosses as a numeric value and
 * unit text: the text is parsed into the DTO Unit going out and into the domain Unit coming back.
 * Returning to the domain, set points and current points are each numbered from 1, independently.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using DtoTemperatures = Selbera.ACal.Dto.Profiles.Temperatures;
using Unit = Selbera.Domain.Unit;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// 热模拟装置 检定项 DTO 转换器
    /// </summary>
    public class ThermalSimulationTestItemDtoConverter : TemperatureTestItemDtoConverter
    {
        protected override DtoTemperatures.TemperatureTestItem Convert(TemperatureCalibrationItem acalTestItem)
        {
            // Set points are read through the base-typed acalTestItem and only CurrentPoints uses
            // this cast. An item of another type therefore converts its set points, then throws at
            // CurrentPoints into the caller's catch.
            ThermalSimulationCalibrationItem acalItem = acalTestItem as ThermalSimulationCalibrationItem;
            DtoTemperatures.ThermalSimulationTestItem dtoItem = new DtoTemperatures.ThermalSimulationTestItem();
            base.TestItemConvertProfile(acalTestItem, dtoItem);

            //设定点
            if (acalTestItem.Points != null)
            {
                // A null Points leaves SetPoints as the DTO constructor made it; an empty
                // collection gives an empty list.
                dtoItem.SetPoints = new System.Collections.Generic.List<DtoTemperatures.GeneralTemperatureTestPoint>();
                foreach (var point in acalTestItem.Points)
                {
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

            //热电偶电流点
            if (acalItem.CurrentPoints != null)
            {
                dtoItem.CurrentPoints = new System.Collections.Generic.List<DtoTemperatures.ThermalSimulationCurrentTestPoint>();
                foreach (var point in acalItem.CurrentPoints)
                {
                    // Each quantity is rebuilt from its Value and the text of its unit;
                    // AdditionTemperature is copied as is.
                    DtoTemperatures.ThermalSimulationCurrentTestPoint newPoint = new DtoTemperatures.ThermalSimulationCurrentTestPoint()
                    {
                        Point = new Selbera.ACal.Dto.PhysicalQuantity(point.Point.Value, Selbera.ACal.Dto.Unit.Parse(point.Point.Unit.Value)),
                        AdditionTemperature = point.AdditionTemperature
                    };
                    dtoItem.CurrentPoints.Add(newPoint);
                }
            }
            return dtoItem;
        }

        protected override TemperatureCalibrationItem Convert(DtoTemperatures.TemperatureTestItem dtoTestItem)
        {
            // A DTO of another item type casts to null, and reading SetPoints then throws into the
            // caller's catch.
            DtoTemperatures.ThermalSimulationTestItem dtoItem = dtoTestItem as DtoTemperatures.ThermalSimulationTestItem;
            ThermalSimulationCalibrationItem acalItem = new ThermalSimulationCalibrationItem();
            base.TestItemConvertProfile(dtoTestItem, acalItem);
            //设定点
            if (dtoItem.SetPoints != null && dtoItem.SetPoints.Count > 0)
            {
                // Set points are numbered from 1 in list order; a null or empty list leaves Points
                // unassigned.
                int seqNumber = 1;
                acalItem.Points = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo>();
                foreach (var point in dtoItem.SetPoints)
                {
                    Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo newPoint = new Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo(point.SetPoint, point.Unit.Display);
                    newPoint.IsParticipateInIndexing = point.IsParticipateInIndexing;
                    newPoint.IsCalSelfHeatingEffect = point.IsCalSelfHeatingEffect;
                    newPoint.SequenceNumber = seqNumber++;
                    acalItem.Points.Add(newPoint);
                }
            }

            //热电偶电流点
            if (dtoItem.CurrentPoints != null)
            {
                // Separate counter: two set points and three current points get 1, 2 and 1, 2, 3.
                // Unlike set points, an empty CurrentPoints list still yields an empty collection.
                int seqNumber = 1;
                acalItem.CurrentPoints = new System.Collections.ObjectModel.ObservableCollection<ThermalSimulationCurrentPointInfo>();
                foreach (var point in dtoItem.CurrentPoints)
                {
                    // Unit here is Selbera.Domain.Unit through the file's alias, so the DTO unit
                    // text is parsed into the domain unit type.
                    ThermalSimulationCurrentPointInfo newPoint = new ThermalSimulationCurrentPointInfo(point.Point.Value, Unit.Parse(point.Point.Unit.Value), point.AdditionTemperature);
                    newPoint.SequenceNumber = seqNumber++;
                    acalItem.CurrentPoints.Add(newPoint);
                }
            }
            return acalItem;
        }
    }
}
