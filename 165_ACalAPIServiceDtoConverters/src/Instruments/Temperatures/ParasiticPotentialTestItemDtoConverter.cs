/*
 * Converts a parasitic-potential calibration item between the domain model and its DTO, in both
 * directions. Each Convert overload first has the base class copy the header fields shared by all
 * temperature items. It then copies the set points, the data-acquisition box descriptions, the
 * electrical tolerance (when present) and three timing values (the waits after short connection
 * and after outage, and the channel dwell time). Units cross as text: going out, the domain unit
 * string is parsed into a DTO Unit; coming back, the DTO unit's Display text is handed to the
 * domain point constructor. Callers reach both overloads through the static Get methods of
 * TemperatureTestItemDtoConverter, which log any exception and return null.
 */
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using DtoTemperatures = Selbera.ACal.Dto.Profiles.Temperatures;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// 寄生电势测试项 DTO 转换器
    /// </summary>
    public class ParasiticPotentialTestItemDtoConverter : TemperatureTestItemDtoConverter
    {
        protected override DtoTemperatures.TemperatureTestItem Convert(TemperatureCalibrationItem acalTestItem)
        {
            // If the incoming item is some other temperature item type, this cast gives null and
            // the first member access below throws; GetDtoTestItem then logs it and returns null.
            ParasiticPotentialCalibrationItem acalItem = acalTestItem as ParasiticPotentialCalibrationItem;
            DtoTemperatures.ParasiticPotentialTestItem dtoItem = new DtoTemperatures.ParasiticPotentialTestItem();
            // Fills the header shared by every temperature item before the kind-specific fields;
            // that overload copies nothing when acalTestItem is null.
            base.TestItemConvertProfile(acalTestItem, dtoItem);

            //设定点
            if (acalItem.Points != null)
            {
                // A null Points collection leaves SetPoints as the DTO constructor made it, while
                // an empty one produces an empty list.
                dtoItem.SetPoints = new System.Collections.Generic.List<DtoTemperatures.GeneralTemperatureTestPoint>();
                foreach (var point in acalItem.Points)
                {
                    // The domain point's unit string is parsed into a DTO Unit; the three values
                    // above it are copied as they stand.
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

            //数据采集信息
            if (acalItem.BoxsInfo != null)
            {
                // Each box keeps its name, channel count and channel names; a null BoxsInfo leaves
                // the DTO property untouched.
                dtoItem.BoxsInfo = new System.Collections.Generic.List<DtoTemperatures.DataAcquisitionBoardInfo>();
                foreach (var box in acalItem.BoxsInfo)
                {
                    DtoTemperatures.DataAcquisitionBoardInfo newBox = new DtoTemperatures.DataAcquisitionBoardInfo()
                    {
                        BoxName = box.BoxName,
                        ChannelCount = box.ChannelCount,
                        ChannelsName = box.ChannelsName
                    };
                    dtoItem.BoxsInfo.Add(newBox);
                }
            }

            // 电学公差
            if (acalItem.ElectricalTolerance != null) dtoItem.ElectricalTolerance = new Selbera.ACal.Dto.PhysicalQuantity(acalItem.ElectricalTolerance.Value, Selbera.ACal.Dto.Unit.Parse(acalItem.ElectricalTolerance.Unit.Value));
            //短路后等待
            dtoItem.WaitMinutesAfterShortConnection = acalItem.WaitMinutesAfterShortConnection;
            //通道逗留时间
            dtoItem.ChannelDwellTime = acalItem.ChannelDwellTime;
            //失电后等待
            dtoItem.WaitMinutesAfterOutage = acalItem.WaitMinutesAfterOutage;
            return dtoItem;
        }



        protected override TemperatureCalibrationItem Convert(DtoTemperatures.TemperatureTestItem dtoTestItem)
        {
            // A DTO of another item type casts to null, and the first property read below throws
            // into the caller's catch.
            DtoTemperatures.ParasiticPotentialTestItem dtoItem = dtoTestItem as DtoTemperatures.ParasiticPotentialTestItem;
            ParasiticPotentialCalibrationItem acalItem = new ParasiticPotentialCalibrationItem();
            base.TestItemConvertProfile(dtoTestItem, acalItem);

            //设定点
            if (dtoItem.SetPoints != null && dtoItem.SetPoints.Count > 0)
            {
                // Numbering starts at 1 and follows list order, so three DTO points get 1, 2 and
                // 3. A null or empty SetPoints skips this block, so Points is not assigned here.
                int seqNumber = 1;
                acalItem.Points = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo>();
                foreach (var point in dtoItem.SetPoints)
                {
                    // The DTO Unit's Display text becomes the domain point's unit; the two flags
                    // are set after construction.
                    Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo newPoint = new Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo(point.SetPoint, point.Unit.Display);
                    newPoint.IsParticipateInIndexing = point.IsParticipateInIndexing;
                    newPoint.IsCalSelfHeatingEffect = point.IsCalSelfHeatingEffect;
                    newPoint.SequenceNumber = seqNumber++;
                    acalItem.Points.Add(newPoint);
                }
            }

            //数据采集信息
            if (dtoItem.BoxsInfo != null)
            {
                acalItem.BoxsInfo = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.Profiles.Temperature.ParasiticPotentialDataAcquisitionBoardInfo>();
                foreach (var box in dtoItem.BoxsInfo)
                {
                    // Only BoxName and ChannelsName go to the domain constructor; the DTO's
                    // ChannelCount is not read in this direction. Unlike set points, an empty
                    // BoxsInfo list still yields an empty collection.
                    Cal2.DomainModel.Calibration.Profiles.Temperature.ParasiticPotentialDataAcquisitionBoardInfo newBox = new Cal2.DomainModel.Calibration.Profiles.Temperature.ParasiticPotentialDataAcquisitionBoardInfo(box.BoxName, box.ChannelsName);
                    acalItem.BoxsInfo.Add(newBox);
                }
            }

            // 电学公差
            if (dtoItem.ElectricalTolerance != null) acalItem.ElectricalTolerance = new Cal2.MetrologyBase.PhysicalQuantity(dtoItem.ElectricalTolerance.Value, Selbera.Domain.Unit.Parse(dtoItem.ElectricalTolerance.Unit.Value));
            //短路后等待
            acalItem.WaitMinutesAfterShortConnection = dtoItem.WaitMinutesAfterShortConnection;
            //通道逗留时间
            acalItem.ChannelDwellTime = dtoItem.ChannelDwellTime;
            //失电后等待
            acalItem.WaitMinutesAfterOutage = dtoItem.WaitMinutesAfterOutage;

            return acalItem;
        }
    }
}
