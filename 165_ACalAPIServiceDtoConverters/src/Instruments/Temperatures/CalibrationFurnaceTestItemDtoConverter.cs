/*
 * Converts a calibration-furnace test item between the domain CalibrationFurnaceCalibrationItem
 * and the DTO CalibrationFurnaceTestItem, in both directions, by overriding the two Convert hooks
 * of TemperatureTestItemDtoConverter. Each direction first calls the inherited
 * TestItemConvertProfile to copy the shared test-item fields. It then rebuilds the temperature set
 * points, copies the four axial and radial field-test flags, and rebuilds the axial and radial
 * test-point lists. Each list is built element by element into a new list with newly constructed
 * points. A null source collection is skipped, so the matching target property keeps whatever the
 * new target object was created with.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TCalSettings;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    public class CalibrationFurnaceTestItemDtoConverter : TemperatureTestItemDtoConverter
    {
        /// <summary>
        /// ACal试验项数据实体转为Dto试验项数据实体
        /// </summary>
        /// <param name="acalTestItem"></param>
        /// <returns></returns>
        protected override Selbera.ACal.Dto.Profiles.Temperatures.TemperatureTestItem Convert(TemperatureCalibrationItem acalTestItem)
        {
            // The argument must really be a CalibrationFurnaceCalibrationItem. With as, any other
            // type gives null here, and the first read of source.Points then throws a
            // NullReferenceException, after the base fields have already been copied into target.
            var source = acalTestItem as CalibrationFurnaceCalibrationItem;
            var target = new Selbera.ACal.Dto.Profiles.Temperatures.CalibrationFurnaceTestItem();

            //基类字段
            TestItemConvertProfile(acalTestItem, target);//基类

            #region - 基类 -

            //设置点转换
            if (source.Points != null)
            {
                // Only a null Points is skipped here. An empty collection still yields an empty,
                // non-null SetPoints list, whereas the reverse direction ignores an empty list
                // altogether.
                target.SetPoints = new List<Selbera.ACal.Dto.Profiles.Temperatures.GeneralTemperatureTestPoint>();
                foreach (var point in source.Points)
                {
                    // The domain unit text is parsed into a DTO Unit. The reverse direction writes
                    // it back from Unit.Display, so a round trip keeps the unit only if Parse and
                    // Display agree on the text.
                    var setPoint = new Selbera.ACal.Dto.Profiles.Temperatures.GeneralTemperatureTestPoint
                    {
                        SetPoint = point.SetPoint,
                        IsCalSelfHeatingEffect = point.IsCalSelfHeatingEffect,
                        IsParticipateInIndexing = point.IsParticipateInIndexing,
                        Unit = Selbera.ACal.Dto.Unit.Parse(point.Unit),
                      
                    };
                    target.SetPoints.Add(setPoint);
                }
            }
            #endregion

            //CalibrationFurnaceTestItem
            //是否开启轴向温度场测试
            target.IsEnableAxialTemperatureFieldTest = source.IsEnableAxialTemperatureFieldTest;
            //是否开启径向温度场测试
            target.IsEnableRadialTemperatureFieldTest = source.IsEnableRadialTemperatureFieldTest;
            //径向温度场往返测试转换
            target.IsRoundTripRadialTemperatureFieldTest = source.IsRoundTripRadialTemperatureFieldTest;
            //轴向温度场往返测试转换
            target.IsRoundTripAxialTemperatureFieldTest = source.IsRoundTripAxialTemperatureFieldTest;
            //轴向温场测试点
            if (source.AxialTemperatureFieldTestPoints != null)
            {
                // Each axial point is copied with its Position, Name and IsEnable. The reverse
                // direction rebuilds domain points from Position and IsEnable only, so Name is not
                // passed back by this converter.
                target.AxialTemperatureFieldTestPoints = new List<Selbera.ACal.Dto.Profiles.Temperatures.CalibrationFurnaceTestPoint>();
                foreach (var point in source.AxialTemperatureFieldTestPoints)
                {
                    var tpoint = new  Selbera.ACal.Dto.Profiles.Temperatures.CalibrationFurnaceTestPoint {
                              Position = point.Position,
                              Name = point.Name,
                              IsEnable = point.IsEnable
                    };
                    target.AxialTemperatureFieldTestPoints.Add(tpoint);
                }
            }
            //径向温场测试点
            if (source.RadialTemperatureFieldTestPoints != null)
            {
                // Radial points are converted the same way as the axial ones, into their own
                // separate list.
                target.RadialTemperatureFieldTestPoints = new List<Selbera.ACal.Dto.Profiles.Temperatures.CalibrationFurnaceTestPoint>();
                foreach (var point in source.RadialTemperatureFieldTestPoints)
                {
                    var tpoint = new Selbera.ACal.Dto.Profiles.Temperatures.CalibrationFurnaceTestPoint
                    {
                        Position = point.Position,
                        Name = point.Name,
                        IsEnable = point.IsEnable
                    };
                    target.RadialTemperatureFieldTestPoints.Add(tpoint);
                }
            }
            return target;
        }

        /// <summary>
        /// Dto试验项数据实体转为ACal试验项数据实体
        /// </summary>
        /// <param name="dtoTestItem"></param>
        /// <returns></returns>
        protected override TemperatureCalibrationItem Convert(Selbera.ACal.Dto.Profiles.Temperatures.TemperatureTestItem dtoTestItem)
        {
            // This mirrors the cast in the other direction. Anything other than the DTO
            // CalibrationFurnaceTestItem makes source null, and the later reads of its members
            // throw.
            var source = dtoTestItem as Selbera.ACal.Dto.Profiles.Temperatures.CalibrationFurnaceTestItem;
            var target = new CalibrationFurnaceCalibrationItem();
            //基类字段

            TestItemConvertProfile(dtoTestItem, target);//基类

            #region - 基类 - 
            //设置点转换
            if (source.SetPoints != null && source.SetPoints.Count != 0)
            {
                // Set points are numbered in list order starting at 1; for example, three DTO
                // points become SequenceNumber 1, 2 and 3. This block runs only for a non-null,
                // non-empty SetPoints, so an empty list leaves Points as the new item's
                // constructor set it.
                int sequenceNumber = 1;
                target.Points = new System.Collections.ObjectModel.ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                foreach (var point in source.SetPoints)
                {
                    // The domain point is constructed from its value and the unit's Display text,
                    // which reverses the Unit.Parse used when converting to the DTO.
                    var setPoint = new GeneralTemperatureTaskCalPointInfo(point.SetPoint, point.Unit.Display);
                    setPoint.IsParticipateInIndexing = point.IsParticipateInIndexing;
                    setPoint.IsCalSelfHeatingEffect = point.IsCalSelfHeatingEffect;
                    setPoint.SequenceNumber = sequenceNumber++;
                    target.Points.Add(setPoint);
                }
            }
            #endregion

            //检定炉试验项信息参数

            //是否开启轴向温度场测试
            target.IsEnableAxialTemperatureFieldTest = source.IsEnableAxialTemperatureFieldTest;
            //是否开启径向温度场测试
            target.IsEnableRadialTemperatureFieldTest = source.IsEnableRadialTemperatureFieldTest;
            //径向温度场往返测试转换
            target.IsRoundTripRadialTemperatureFieldTest = source.IsRoundTripRadialTemperatureFieldTest;
            //轴向温度场往返测试转换
            target.IsRoundTripAxialTemperatureFieldTest = source.IsRoundTripAxialTemperatureFieldTest;
            //轴向温场测试点
            if (source.AxialTemperatureFieldTestPoints != null)
            {
                // Domain test points take only Position and IsEnable through their constructor.
                // The DTO Name is not read here.
                target.AxialTemperatureFieldTestPoints = new List<Cal2.DomainModel.Calibration.TCalSettings.CalibrationFurnaceTestPoint>();
                foreach (var point in source.AxialTemperatureFieldTestPoints)
                {
                    var tpoint = new Cal2.DomainModel.Calibration.TCalSettings.CalibrationFurnaceTestPoint(point.Position, point.IsEnable);
                    target.AxialTemperatureFieldTestPoints.Add(tpoint);
                }
            }
            //径向温场测试点
            if (source.RadialTemperatureFieldTestPoints != null)
            {
                // Radial points follow the same Position/IsEnable construction as the axial ones,
                // into a separate list.
                target.RadialTemperatureFieldTestPoints = new List<Cal2.DomainModel.Calibration.TCalSettings.CalibrationFurnaceTestPoint>();
                foreach (var point in source.RadialTemperatureFieldTestPoints)
                {
                    var tpoint = new Cal2.DomainModel.Calibration.TCalSettings.CalibrationFurnaceTestPoint(point.Position, point.IsEnable);
                    target.RadialTemperatureFieldTestPoints.Add(tpoint);
                }
            }
            return target;
        }
    }
}
