/*
 * Converts a channel-collect-difference test item between the domain
 * ChannelCollectDifferenceCalibrationItem and the DTO ChannelCollectDifferenceTestItem, in both
 * directions, by overriding the two Convert hooks of TemperatureTestItemDtoConverter. Each
 * direction first calls the inherited TestItemConvertProfile for the shared fields. It then
 * rebuilds the set points, the data-acquisition board list, the analog sensor type and two
 * physical quantities: the analog temperature and the electrical tolerance. The sensor type
 * crosses between two vocabularies, a domain UUT type identified by a UUTTypeConstant ID and the
 * DTO InstrumentType enum. The two switch statements list the same fourteen pairs, so a type
 * mapped on the way out maps back through UUTTypeHelper.GetUUTType with the same constant.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Profiles.Temperatures;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    public class ChannelCollectDifferenceTestItemDtoConverter : TemperatureTestItemDtoConverter
    {
        /// <summary>
        /// ACal试验项数据实体转为Dto试验项数据实体
        /// </summary>
        /// <param name="acalTestItem"></param>
        /// <returns></returns>
        protected override Selbera.ACal.Dto.Profiles.Temperatures.TemperatureTestItem Convert(TemperatureCalibrationItem acalTestItem)
        {
            // The argument must be a ChannelCollectDifferenceCalibrationItem. Any other type
            // leaves source null, and reading source.Points throws after the base fields have been
            // copied.
            var source = acalTestItem as ChannelCollectDifferenceCalibrationItem;
            var target = new Selbera.ACal.Dto.Profiles.Temperatures.ChannelCollectDifferenceTestItem();

            //基类字段
            TestItemConvertProfile(acalTestItem, target);//基类
            #region - 基类 -

            //设置点转换
            if (source.Points != null)
            {
                // A non-null but empty Points still produces an empty SetPoints list here. The
                // reverse direction skips empty lists.
                target.SetPoints = new List<Selbera.ACal.Dto.Profiles.Temperatures.GeneralTemperatureTestPoint>();
                foreach (var point in source.Points)
                {
                    // The unit text is parsed into a DTO Unit here and read back through
                    // Unit.Display in the other direction.
                    var setPoint = new Selbera.ACal.Dto.Profiles.Temperatures.GeneralTemperatureTestPoint
                    {
                        SetPoint = point.SetPoint,
                        IsCalSelfHeatingEffect =  point.IsCalSelfHeatingEffect,
                        IsParticipateInIndexing = point.IsParticipateInIndexing,
                        Unit = Selbera.ACal.Dto.Unit.Parse(point.Unit)
                    };
                    target.SetPoints.Add(setPoint);
                }
            }
            #endregion

            //ChannelCollectDifferenceTestItem
            //数据采集板信息  
            if (source.DataAcquisitionBoardInfo != null)
            {
                // Each board is copied with its name, channel count and channel names. The reverse
                // direction passes only BoxName and ChannelsName to the domain constructor, so
                // ChannelCount is not read from the DTO.
                target.DataAcquisitionBoardInfo = new List<Selbera.ACal.Dto.Profiles.Temperatures.DataAcquisitionBoardInfo>();
                foreach (var point in source.DataAcquisitionBoardInfo)
                {
                    var setPoint = new Selbera.ACal.Dto.Profiles.Temperatures.DataAcquisitionBoardInfo
                    {
                        BoxName = point.BoxName,
                        ChannelCount= point.ChannelCount,
                        ChannelsName = point.ChannelsName
                    };
                    target.DataAcquisitionBoardInfo.Add(setPoint);
                }
            }

            //温度传感器类型
            if (null != source.AnalogTemperatureSensorType)
            {
                // Only the fourteen sensor UUT type IDs below are recognised. Any other ID, or a
                // null sensor type, leaves the DTO's AnalogTemperatureSensorType at the value the
                // new DTO started with.
                switch (source.AnalogTemperatureSensorType.UUTTypeID)
                {
                    case UUTTypeConstant.T_NOBLE_METAL_TC: target.AnalogTemperatureSensorType = InstrumentType.Temperature_NobleMetalTC; break;
                    case UUTTypeConstant.T_CHEAP_METAL_TC: target.AnalogTemperatureSensorType = InstrumentType.Temperature_CheapMetalTC; break;
                    case UUTTypeConstant.T_RTD: target.AnalogTemperatureSensorType = InstrumentType.Temperature_RTD; break;
                    case UUTTypeConstant.T_NOBLE_METAL_STDS: target.AnalogTemperatureSensorType = InstrumentType.Temperature_NobleMetalSTDS; break;
                    case UUTTypeConstant.T_THERMISTOR: target.AnalogTemperatureSensorType = InstrumentType.Temperarure_Thermistor; break;
                    case UUTTypeConstant.T_SPRT: target.AnalogTemperatureSensorType = InstrumentType.Temperarure_SPRT; break;
                    case UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER: target.AnalogTemperatureSensorType = InstrumentType.Temperarure_GlassLiquidThermometer; break;
                    case UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER: target.AnalogTemperatureSensorType = InstrumentType.Temperarure_PressureFilledThermometer; break;
                    case UUTTypeConstant.T_BIMETAL_THERMOMETER: target.AnalogTemperatureSensorType = InstrumentType.Temperarure_BimetalThermometer; break;
                    case UUTTypeConstant.T_SURFACE_THERMOMETER: target.AnalogTemperatureSensorType = InstrumentType.Temperarure_SurfaceThermometer; break;
                    case UUTTypeConstant.T_DIGITAL_THERMOMETER: target.AnalogTemperatureSensorType = InstrumentType.Temperarure_DigitalThermometer; break;
                    case UUTTypeConstant.T_GLASS_BODY_THERMOMETER: target.AnalogTemperatureSensorType = InstrumentType.Temperarure_GlassBodyThermometer; break;
                    case UUTTypeConstant.T_INFRARED_THERMOMETER: target.AnalogTemperatureSensorType = InstrumentType.Temperarure_InfraredThermometer; break;
                    case UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER: target.AnalogTemperatureSensorType = InstrumentType.Temperarure_MedicalElectronicThermometer; break;
                    default: break;
                }
            }
            //模拟温度
            if (null != source.AnalogTemperature) target.AnalogTemperature = new Selbera.ACal.Dto.PhysicalQuantity(source.AnalogTemperature.Value, Selbera.ACal.Dto.Unit.Parse(source.AnalogTemperature.Unit.Value));
            //允许公差
            if (null != source.ElectricalTolerance) target.ElectricalTolerance = new Selbera.ACal.Dto.PhysicalQuantity(source.ElectricalTolerance.Value, Selbera.ACal.Dto.Unit.Parse(source.ElectricalTolerance.Unit.Value));

            // Each of the two quantities is copied only when it is present. Each is rebuilt as a
            // DTO PhysicalQuantity from its numeric Value and a DTO Unit parsed from the unit's
            // Value text, so a present quantity also needs a non-null Unit. A missing quantity
            // leaves the DTO property unset.
            return target;
        }

        /// <summary>
        /// Dto试验项数据实体转为ACal试验项数据实体
        /// </summary>
        /// <param name="dtoTestItem"></param>
        /// <returns></returns>
        protected override TemperatureCalibrationItem Convert(Selbera.ACal.Dto.Profiles.Temperatures.TemperatureTestItem dtoTestItem)
        {
            // The DTO must be a ChannelCollectDifferenceTestItem. Otherwise the as cast gives
            // null, and the later member reads throw.
            var source = dtoTestItem as Selbera.ACal.Dto.Profiles.Temperatures.ChannelCollectDifferenceTestItem;
            var target = new ChannelCollectDifferenceCalibrationItem();
            //基类字段

            TestItemConvertProfile(dtoTestItem, target);//基类

            #region - 基类 - 
            //设置点转换
            if (source.SetPoints != null && source.SetPoints.Count != 0)
            {
                // Points are numbered from 1 in DTO list order; for example, two set points get
                // SequenceNumber 1 and 2. A null or empty SetPoints skips this block, leaving
                // Points as the constructor left it.
                int sequenceNumber = 1;
                target.Points = new System.Collections.ObjectModel.ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                foreach (var point in source.SetPoints)
                {
                    // The point is built from its value and the unit's Display text, which
                    // reverses the Unit.Parse used in the outgoing direction.
                    var setPoint = new GeneralTemperatureTaskCalPointInfo(point.SetPoint, point.Unit.Display);
                    setPoint.IsParticipateInIndexing = point.IsParticipateInIndexing;
                    setPoint.IsCalSelfHeatingEffect = point.IsCalSelfHeatingEffect;
                    setPoint.SequenceNumber = sequenceNumber++;
                    target.Points.Add(setPoint);
                }
            }
            #endregion

            //数据采集板信息  
            if (source.DataAcquisitionBoardInfo != null)
            {
                // Boards are rebuilt from BoxName and ChannelsName only. The DTO's ChannelCount is
                // not passed to the domain object.
                target.DataAcquisitionBoardInfo = new System.Collections.ObjectModel.ObservableCollection<ParasiticPotentialDataAcquisitionBoardInfo>();
                foreach (var item in source.DataAcquisitionBoardInfo)
                {
                    var info = new ParasiticPotentialDataAcquisitionBoardInfo(item.BoxName, item.ChannelsName);
                    target.DataAcquisitionBoardInfo.Add(info);
                }
            }

            //温度传感器类型
            switch (source.AnalogTemperatureSensorType)
            {
                // The DTO InstrumentType value is switched on directly. Any value outside the
                // fourteen listed, for example the switch instrument type, falls to default and
                // leaves the domain sensor type unset.
                case Selbera.ACal.Dto.Instruments.InstrumentType.Temperature_NobleMetalTC:
                    target.AnalogTemperatureSensorType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_NOBLE_METAL_TC); break;
                case Selbera.ACal.Dto.Instruments.InstrumentType.Temperature_CheapMetalTC:
                    target.AnalogTemperatureSensorType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_CHEAP_METAL_TC); break;
                case Selbera.ACal.Dto.Instruments.InstrumentType.Temperature_RTD:
                    target.AnalogTemperatureSensorType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_RTD); break;
                case Selbera.ACal.Dto.Instruments.InstrumentType.Temperature_NobleMetalSTDS:
                    target.AnalogTemperatureSensorType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_NOBLE_METAL_STDS); break;
                case Selbera.ACal.Dto.Instruments.InstrumentType.Temperarure_Thermistor:
                    target.AnalogTemperatureSensorType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_THERMISTOR); break;
                case Selbera.ACal.Dto.Instruments.InstrumentType.Temperarure_SPRT:
                    target.AnalogTemperatureSensorType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_SPRT); break;
                case Selbera.ACal.Dto.Instruments.InstrumentType.Temperarure_GlassLiquidThermometer:
                    target.AnalogTemperatureSensorType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER); break;
                case Selbera.ACal.Dto.Instruments.InstrumentType.Temperarure_PressureFilledThermometer:
                    target.AnalogTemperatureSensorType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER); break;
                case Selbera.ACal.Dto.Instruments.InstrumentType.Temperarure_BimetalThermometer:
                    target.AnalogTemperatureSensorType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_BIMETAL_THERMOMETER); break;
                case Selbera.ACal.Dto.Instruments.InstrumentType.Temperarure_SurfaceThermometer:
                    target.AnalogTemperatureSensorType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_SURFACE_THERMOMETER); break;
                case Selbera.ACal.Dto.Instruments.InstrumentType.Temperarure_DigitalThermometer:
                    target.AnalogTemperatureSensorType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_DIGITAL_THERMOMETER); break;
                case Selbera.ACal.Dto.Instruments.InstrumentType.Temperarure_GlassBodyThermometer:
                    target.AnalogTemperatureSensorType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_GLASS_BODY_THERMOMETER); break;
                case Selbera.ACal.Dto.Instruments.InstrumentType.Temperarure_InfraredThermometer:
                    target.AnalogTemperatureSensorType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_INFRARED_THERMOMETER); break;
                case Selbera.ACal.Dto.Instruments.InstrumentType.Temperarure_MedicalElectronicThermometer:
                    target.AnalogTemperatureSensorType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER); break;
                default: break;
            }
            //模拟温度
            if (null != source.AnalogTemperature) target.AnalogTemperature = new Temperature(source.AnalogTemperature.Value, Selbera.Domain.Unit.Parse(source.AnalogTemperature.Unit.Value));
            //允许公差
            if (null != source.ElectricalTolerance) target.ElectricalTolerance = new Cal2.MetrologyBase.PhysicalQuantity(source.ElectricalTolerance.Value, Selbera.Domain.Unit.Parse(source.ElectricalTolerance.Unit.Value));
            // Above, the analog temperature is rebuilt as a domain Temperature and the tolerance
            // as a general Cal2 PhysicalQuantity. Each is built from its Value and a
            // Selbera.Domain.Unit parsed from the unit's Value text, and absent quantities are
            // skipped.
            return target;
        }
    }
}
