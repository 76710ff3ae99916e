/*
 * Holds the settings for a channel collect difference temperature calibration, plus a view model
 * that lists one box's channel names. The item starts with a single 0 °C point. ImportCalParameter
 * then copies the cycle count, polarity tolerance, analog sensor type and temperature, and board
 * list from a settings object, and it moves the first point to the analog temperature when one is
 * given. The board info class pairs a box name with its channel names. Its static factories build
 * board lists either from name and count pairs or by flattening acquisition board descriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain;
using System.ComponentModel;
using Cal2.MetrologyBase;
using System.Xml.Serialization;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;

namespace Cal2.DomainModel.Calibration.Profiles.Temperature
{
    [Serializable]
    public class ChannelCollectDifferenceCalibrationItem : TemperatureCalibrationItem
    {
        /// <summary>
        /// No initializer, so this stays null until ImportCalParameter or a caller assigns it.
        /// </summary>
        private ObservableCollection<ParasiticPotentialDataAcquisitionBoardInfo> _DataAcquisitionBoardInfo;
        /// <summary>
        /// 数采通道信息
        /// </summary>
        public ObservableCollection<ParasiticPotentialDataAcquisitionBoardInfo> DataAcquisitionBoardInfo
        {
            get { return _DataAcquisitionBoardInfo; }
            set { SetPropertyValue(ref _DataAcquisitionBoardInfo, value, () => DataAcquisitionBoardInfo); }
        }

        private UUTType _AnalogTemperatureSensorType;
        /// <summary>
        /// 模拟温度传感器类型，跟随温度站温度时使用。
        /// </summary>
        public UUTType AnalogTemperatureSensorType
        {
            get { return _AnalogTemperatureSensorType; }
            set { SetPropertyValue(ref _AnalogTemperatureSensorType, value, () => AnalogTemperatureSensorType); }
        }

        private Cal2.MetrologyBase.Temperatures.Temperature _AnalogTemperature;
        /// <summary>
        /// 模拟温度传感器，与温度站连接线温度，跟随温度站温度时使用。
        /// </summary>
        public Cal2.MetrologyBase.Temperatures.Temperature AnalogTemperature
        {
            get { return _AnalogTemperature; }
            set { SetPropertyValue(ref _AnalogTemperature, value, () => AnalogTemperature); }
        }

        /// <summary>
        /// Starts as a fresh instance, so reading the property before import never yields null.
        /// </summary>
        private PhysicalQuantity _ElectricalTolerance = new PhysicalQuantity();
        /// <summary>
        /// 极性判断误差全局变量
        /// </summary>
        public PhysicalQuantity ElectricalTolerance
        {
            get { return _ElectricalTolerance; }
            set { SetPropertyValue(ref _ElectricalTolerance, value, () => ElectricalTolerance); }
        }

        /// <summary>
        /// A constant text name rather than a typed reference, so the compiler does not check it
        /// against anything that looks it up by name.
        /// </summary>
        public override string SinglePointCalibrationProcessMethod
        {
            get
            {
                return "ChannelCollectDifferenceCalibrationProcess";
            }
        }
        
        /// <summary>
        /// Passes the item type to the base and seeds exactly one 0 °C point, which
        /// ImportCalParameter later addresses as Points[0].
        /// </summary>
        public ChannelCollectDifferenceCalibrationItem()
            : base(TemperatureCalibrationItemType.ChannelCollectDifference)
        {
            Points.Add(new GeneralTemperatureTaskCalPointInfo(new Cal2.MetrologyBase.Temperatures.Temperature(0, Selbera.Domain.Thermology.TemperatureUnit.C)));
        }

        /// <summary>
        /// Builds a point only from the given set point and unit text; none of this item's state is
        /// used.
        /// </summary>
        public override GeneralTemperatureTaskCalPointInfo NewPoint(double setPoint, string unit)
        {
           return new GeneralTemperatureTaskCalPointInfo(setPoint, unit);
        }

        public override void ImportCalParameter(Cal2.DomainModel.Calibration.TCalSettings.TemperatureCalibrationSettings settings)
        {
            // Settings count of acquisitions becomes the item's cycle count.
            Cycles = settings.NumberOfDataAcquistion;

            // The tolerance is first reset to Empty and then assigned from settings, so the final
            // assignment is made against Empty rather than against the previous value.
            ElectricalTolerance = PhysicalQuantity.Empty;
            ElectricalTolerance = settings.ElectricalTolerance;

            //模拟温度传感器类型
            AnalogTemperatureSensorType = settings.AnalogTemperatureSensorType; 
            //模拟温度传感器温度
            AnalogTemperature = settings.AnalogTemperature;
            // With no analog temperature, the first point keeps its current set point (0 on a
            // fresh item). Otherwise its text becomes the temperature value, e.g. a value of 25
            // gives "25". This relies on the point seeded by the constructor still being present.
            if (AnalogTemperature != null)
                Points[0].BindingSetPoint = AnalogTemperature.Value.ToString();
            
            // Wraps the settings boards in a new collection, so adding or removing entries here
            // does not change settings.BoxsInfo. A null settings list makes the constructor throw.
            DataAcquisitionBoardInfo = new ObservableCollection<ParasiticPotentialDataAcquisitionBoardInfo>(settings.BoxsInfo);
        }
    }


    [Serializable]
    public class ChannelCollectDifferenceDataAcquisitionBoardInfo : SimpleViewModel
    {
        /// <summary>
        /// ChannelCount is fixed from the list size here; replacing ChannelsName later does not
        /// update it. A null list throws on .Count.
        /// </summary>
        public ChannelCollectDifferenceDataAcquisitionBoardInfo(string boxName,List<string> channelsName)
        {
            BoxName = boxName;
            ChannelsName = channelsName;
            ChannelCount = channelsName.Count;
        }

        private string _BoxName;
        public string BoxName
        {
            get { return _BoxName; }
            set { SetPropertyValue(ref _BoxName, value, ()=>BoxName); }
        }

        private int _ChannelCount;
        public int ChannelCount
        {
            get { return _ChannelCount; }
            set { SetPropertyValue(ref _ChannelCount, value, ()=>ChannelCount); }
        }

        private List<string> _ChannelsName = new List<string>();
        public List<string> ChannelsName
        {
            get { return _ChannelsName; }
            set { SetPropertyValue(ref _ChannelsName, value, () => ChannelsName); }
        }

        /// <summary>
        /// Numbers channels from 1, e.g. ("Box1", 3) gives CH1, CH2, CH3. A count of zero or less
        /// gives a box with no channels.
        /// </summary>
        public static ChannelCollectDifferenceDataAcquisitionBoardInfo GetDefaultBoxsInfo(string name, int channelCount) 
        {
            List<string> channelNameList = new List<string>();
            for (int i = 0; i < channelCount; i++)
                channelNameList.Add(string.Format("CH{0}", i + 1));

            return new ChannelCollectDifferenceDataAcquisitionBoardInfo(name, channelNameList);
        }

        public static List<ChannelCollectDifferenceDataAcquisitionBoardInfo> GetDefaultBoxsInfoList(List<string> nameList, List<int> countList)
        {
            List<ChannelCollectDifferenceDataAcquisitionBoardInfo> list = new List<ChannelCollectDifferenceDataAcquisitionBoardInfo>();
            // Boards are built pairwise by index, so the name and count lists must be the same
            // length. When they differ, an empty list is returned instead of a partial one.
            if (!nameList.Count.Equals(countList.Count))
                return list;

            int boardCount = nameList.Count;
            for (int i = 0; i < boardCount; i++)
            {
                ChannelCollectDifferenceDataAcquisitionBoardInfo board = GetDefaultBoxsInfo(nameList[i], countList[i]);
                list.Add(board);
            }
            return list;
        }

        /// <summary>
        /// One result per input board, named by its Describtion. Each channel with sub-channels
        /// adds every sub-channel description, and each other channel adds its own. For example, a
        /// board whose channel A has two sub-channels and whose channel B has none yields three
        /// names.
        /// </summary>
        public static List<ChannelCollectDifferenceDataAcquisitionBoardInfo> GetDefaultBoxsInfoList(List<DataAcquisitionBoardInfo> boardList)
        {
            List<ChannelCollectDifferenceDataAcquisitionBoardInfo> list = new List<ChannelCollectDifferenceDataAcquisitionBoardInfo>();
            ChannelCollectDifferenceDataAcquisitionBoardInfo boardInfo = null;
            foreach (DataAcquisitionBoardInfo decltion in boardList)
            {
                List<string> channelsName = new List<string>();
                string describtion = decltion.Describtion;
                ObservableCollection<DataAcquisitionChannelInfo> channels = decltion.Channels;
                foreach (DataAcquisitionChannelInfo channel in channels)
                {
                    if (channel.SubChannelInfoList != null && channel.SubChannelInfoList.Count > 0)
                    { 
                        foreach (DataAcquisitionSubChannelInfo subChannel in channel.SubChannelInfoList)
                        {
                            channelsName.Add(subChannel.Description);
                        }
                    }
                    else
                        channelsName.Add(channel.Description);
                }
                // A new object is created on every pass, so the shared boardInfo variable never
                // leaves two list entries pointing at the same board.
                boardInfo = new ChannelCollectDifferenceDataAcquisitionBoardInfo(describtion, channelsName);
                list.Add(boardInfo);
            }

            return list;
        }
    }
}
