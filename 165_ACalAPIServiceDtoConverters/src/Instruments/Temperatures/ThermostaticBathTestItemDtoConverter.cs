/*
 * Converts thermostatic bath test items, which are temperature test items plus a list of set
 * points, between the domain and DTO forms. Each direction first lets TestItemConvertProfile copy
 * the shared test-item fields, then rebuilds the point list in source order. The domain-to-DTO
 * direction drops sequence numbers, and the reverse direction renumbers points from 1.
 */
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Profiles.Temperatures;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    public class ThermostaticBathTestItemDtoConverter : TemperatureTestItemDtoConverter
    {
        #region TestItem 转换

        /// <summary>
        /// acalTestItem must be a ThermostaticBathCalibrationItem; otherwise the as cast gives null
        /// and the Points check throws.
        /// </summary>
        protected override TemperatureTestItem Convert(TemperatureCalibrationItem acalTestItem)
        {
            var acalThermostaticTestItem = acalTestItem as ThermostaticBathCalibrationItem;
            var dtoItem = new ThermostaticBathTestItem();

            TestItemConvertProfile(acalTestItem, dtoItem);
            // A null Points list leaves SetPoints unset, while an empty one produces an empty
            // list.
            if (acalThermostaticTestItem.Points != null)
            {
                dtoItem.SetPoints = new List<GeneralTemperatureTestPoint>();
                foreach (var p in acalThermostaticTestItem.Points)
                {
                    // Only the set point, the two flags and the unit are carried, and the unit
                    // string goes through Unit.Parse.
                    var point = new GeneralTemperatureTestPoint()
                                    {
                                        SetPoint = p.SetPoint,
                                        IsCalSelfHeatingEffect = p.IsCalSelfHeatingEffect,
                                        IsParticipateInIndexing = p.IsParticipateInIndexing,
                                        Unit = Unit.Parse(p.Unit)
                                    };
                    dtoItem.SetPoints.Add(point);
                }
            }

            return dtoItem;
        }

        protected override TemperatureCalibrationItem Convert(TemperatureTestItem dtoTestItem)
        {
            var dtoTemperatureTestItem = dtoTestItem as ThermostaticBathTestItem;
            var item = new ThermostaticBathCalibrationItem();
            TestItemConvertProfile(dtoTestItem, item);
            // Points are rebuilt only for a non-null, non-empty list, so an empty DTO list leaves
            // Points as the new item created it rather than as an empty collection.
            if (dtoTemperatureTestItem.SetPoints != null && dtoTemperatureTestItem.SetPoints.Count > 0)
            {
                int index = 1;
                item.Points = new System.Collections.ObjectModel.ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                foreach (var p in dtoTemperatureTestItem.SetPoints)
                {
                    // The unit is passed as its Display text, the counterpart of Unit.Parse in the
                    // other direction.
                    GeneralTemperatureTaskCalPointInfo point = new GeneralTemperatureTaskCalPointInfo(p.SetPoint, p.Unit.Display);
                    point.IsParticipateInIndexing = p.IsParticipateInIndexing;
                    point.IsCalSelfHeatingEffect = p.IsCalSelfHeatingEffect;
                    // Sequence numbers follow list order starting at 1; for example, three set
                    // points get 1, 2 and 3.
                    point.SequenceNumber = index++;
                    item.Points.Add(point);
                }
            }

            return item;
        }

        #endregion
    }
}
