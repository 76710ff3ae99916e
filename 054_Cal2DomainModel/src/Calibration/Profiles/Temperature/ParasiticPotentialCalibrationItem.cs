/*
 * Holds the settings for a parasitic potential temperature calibration. The item starts with one 0
 * °C point. ImportCalParameter fills in the cycle count, polarity tolerance, acquisition box list
 * and three wait or dwell times from a settings object. Setting the tolerance also refreshes a
 * text copy of it for display, leaving that text empty when the value is NaN.
 */
using System;
using Selbera.Domain;
using Cal2.MetrologyBase;
using System.Xml.Serialization;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;

namespace Cal2.DomainModel.Calibration.Profiles.Temperature
{
    [Serializable]
    public class ParasiticPotentialCalibrationItem : TemperatureCalibrationItem
    {

        /// <summary>
        /// Constant process name text; nothing here ties it to a method, so it must be matched by
        /// name wherever it is used.
        /// </summary>
        public override string SinglePointCalibrationProcessMethod
        {
            get
            {
                return "ParasiticPotentialCalibrationProcess";
            }            
        }

        /// <summary>
        /// Starts as an empty collection, so the box list is never null before import unless a
        /// caller assigns null.
        /// </summary>
        private ObservableCollection<ParasiticPotentialDataAcquisitionBoardInfo> _BoxsInfo = new ObservableCollection<ParasiticPotentialDataAcquisitionBoardInfo>();
        /// <summary>
        /// 数采箱信息
        /// </summary>
        public ObservableCollection<ParasiticPotentialDataAcquisitionBoardInfo> BoxsInfo
        {
            get { return _BoxsInfo; }
            set { SetPropertyValue(ref _BoxsInfo, value, () => BoxsInfo); }
        }       
 

        private PhysicalQuantity _ElectricalTolerance = new PhysicalQuantity();
        /// <summary>
        /// 极性判断误差全局变量
        /// </summary>
        public PhysicalQuantity ElectricalTolerance
        {
            get { return _ElectricalTolerance; }
            // The text copy is written before the quantity itself is stored. A NaN value gives ""
            // rather than "NaN", and any other value uses its string conversion.
            set
            {
                if (Double.IsNaN(value.Value)) ElectricalToleranceStr = "";
                else ElectricalToleranceStr = value + "";
                SetPropertyValue(ref _ElectricalTolerance, value, () => ElectricalTolerance);
            }
        }

        /// <summary>
        /// Written only by the ElectricalTolerance setter in this class; assigning this text
        /// directly does not change the quantity.
        /// </summary>
        private string _ElectricalToleranceStr;
        public string ElectricalToleranceStr 
        {
            get { return _ElectricalToleranceStr; }
            set { SetPropertyValue(ref _ElectricalToleranceStr,value,()=>ElectricalToleranceStr); }
        }
       
        /// <summary>
        /// 断开短路后等待 分钟 秒
        /// </summary>
        private short _WaitMinutesAfterShortConnection;
        /// <summary>
        /// Held as short, so values above 32767 cannot be stored.
        /// </summary>
        public short WaitMinutesAfterShortConnection
        {
            get { return _WaitMinutesAfterShortConnection; }
            set { SetPropertyValue(ref _WaitMinutesAfterShortConnection, value, () => WaitMinutesAfterShortConnection); }
        }

        private short _ChannelDwellTime;
        /// <summary>
        /// 每个通道切换后延时 秒
        /// </summary>
        public short ChannelDwellTime
        {
            get { return _ChannelDwellTime; }
            set { SetPropertyValue(ref _ChannelDwellTime, value, ()=>ChannelDwellTime); }
        }

        private short _WaitMinutesAfterOutage;
        /// <summary>
        /// 温度超差后等待时间
        /// </summary>
        public short WaitMinutesAfterOutage
        {
            get { return _WaitMinutesAfterOutage; }
            set { SetPropertyValue(ref _WaitMinutesAfterOutage, value, () => WaitMinutesAfterOutage); }
        }
        
        public ParasiticPotentialCalibrationItem()
            : base(TemperatureCalibrationItemType.ParasiticPotential)
        {
            // One seeded point at 0 °C, the same starting state as the channel collect difference
            // item.
            Points.Add(new GeneralTemperatureTaskCalPointInfo(new Cal2.MetrologyBase.Temperatures.Temperature(0, Selbera.Domain.Thermology.TemperatureUnit.C)));
        }

        public override GeneralTemperatureTaskCalPointInfo NewPoint(double setPoint, string unit)
        {
           return new GeneralTemperatureTaskCalPointInfo(setPoint,unit);
        }

        public override void ImportCalParameter(Cal2.DomainModel.Calibration.TCalSettings.TemperatureCalibrationSettings settings)
        {            
            // The cycle count comes from the settings count of acquisitions.
            Cycles = settings.NumberOfDataAcquistion;
            
            // Both assignments go through the setter, so the text copy is recomputed twice and
            // ends as the settings tolerance's text.
            ElectricalTolerance = PhysicalQuantity.Empty;
            ElectricalTolerance = settings.ElectricalTolerance;

            // A new collection built from the settings list; later adds and removes here leave
            // settings.BoxsInfo untouched.
            BoxsInfo = new ObservableCollection<ParasiticPotentialDataAcquisitionBoardInfo>(settings.BoxsInfo);
            WaitMinutesAfterShortConnection = settings.WaitMinutesAfterShortConnection;
            ChannelDwellTime = settings.ChannelDwellTime;
            WaitMinutesAfterOutage = settings.WaitMinutesAfterOutage;
        }       
    }
}
