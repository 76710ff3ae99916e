/*
 * Models a multi-channel pressure scanner under test on top of the pressure gauge model. It adds a
 * channel count and a scanner extend-info object, which ParseUUT reads from and ConvertToUUT
 * writes to the UUT record. Its resolution comes from the larger absolute range endpoint, and
 * pressure rounding follows the decimal digits of that resolution.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System; 
using System.Linq;

namespace Cal2.DomainModel.Calibration.UUTInfo { 

    [Serializable]
    public class PressureScannerInfo : PressureGaugeInfo
    {
         
        #region Property
         

        /// <summary>
        /// Starts at 8, as CreateInstance also sets, but ParseUUT falls back to 16 when the UUT has
        /// no channel count.
        /// </summary>
        int _ChannelCount = 8;
        /// <summary>
        /// 通道数
        /// </summary>
        public int ChannelCount
        {
            get { return _ChannelCount; }
            set { SetPropertyValue<int>(ref _ChannelCount, value, () => ChannelCount); }
        }

        /// <summary>
        /// 压力巡检仪补充数据信息
        /// </summary>
        PressureScannerExtendInfo _PressureScannerExtendInfo = new PressureScannerExtendInfo();
        public PressureScannerExtendInfo PressureScannerExtendInfo
        {
            get { return _PressureScannerExtendInfo; }
            set { SetPropertyValue<PressureScannerExtendInfo>(ref _PressureScannerExtendInfo, value, "PressureScannerExtendInfo"); }
        }




        /// <summary>
        /// 标准器量程
        /// </summary>
        public override string UUTRangeStr
        {
            get
            {
                // With multi-group mode on and at least one group, the text is each group's
                // RangeText joined by a comma and a space; otherwise it is the single inherited
                // Range's string.
                if (PressureScannerExtendInfo != null && PressureScannerExtendInfo.IsMultiGroup && PressureScannerExtendInfo.ChannelGroups?.Count > 0)
                {
                    return string.Join(", ", PressureScannerExtendInfo.ChannelGroups.Select(p => p.RangeText));
                }
                else
                {
                    return Range.ToString();
                }
            }
        }

        #endregion

        #region Ctor
        public PressureScannerInfo()
        {

        }

        public PressureScannerInfo(UUT uut)
            : base(uut)
        {

        }
        #endregion

        #region Method

        /// <summary>
        /// 解析数据到UUT
        /// </summary>
        /// <param name="uut"></param>
        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);

            //channel count
            if (uut.ChannelCount.HasValue)
                ChannelCount = uut.ChannelCount.Value;
            else
                ChannelCount = 16;

            // The UUT's extend info is taken as it is and may be null; UUTRangeStr checks for null
            // before using it.
            PressureScannerExtendInfo = uut.PressureScannerExtendInfo;
        }

        /// <summary>
        /// 转换成UUT对象
        /// </summary>
        public override UUT ConvertToUUT()
        {
            // The base conversion runs first and its return value is discarded; the channel count
            // and extend info are then written onto this.UUT, and that object is returned.
            base.ConvertToUUT();
           
            //channel count
            this.UUT.ChannelCount = ChannelCount;
            this.UUT.PressureScannerExtendInfo = PressureScannerExtendInfo;

            return this.UUT;
        }

        /// <summary>
        /// 创建新实体
        /// </summary>
        /// <param name="uutProfile"></param>
        public static PressureScannerInfo CreateInstance(UUTConfiguration uutProfile)
        {
            // A cached scanner model is reused when CacheLoad returns one. Otherwise the defaults
            // are a 0–100 kPa gauge range, FSPercent 0.01 with the profile's first accuracy type,
            // resolution 0.1 and 8 channels. The service condition is refreshed in both cases.
            UUTType type = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_PRESSURE_SCANNER);
            PressureScannerInfo uutModel = UUTBaseInfo.CacheLoad(type) as PressureScannerInfo;
            if (uutModel == null)
            {
                // create new instance
                uutModel = new PressureScannerInfo();
                uutModel.UUTType = type;

                uutModel.SensorType = PressureSensorType.G;
                uutModel.Range = new PressureRange(0, 100, PressureUnit.kPa);
                uutModel.Accuracy = new PressureAccuracy { Type = uutProfile.GetAccuracyTypeList()[0], FSPercent = 0.01 };
                uutModel.Resolution = 0.1;
                uutModel.ChannelCount = 8;
            }

            uutModel.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            return uutModel;
        }

        /// <summary>
        /// 获取压力巡检仪的分辨率
        /// </summary>
        public override double GetResolution()
        {
            // Returns NaN and leaves Resolution unchanged for a null or invalid range. Otherwise
            // GetDigits receives the larger absolute end and 6, and the resolution becomes 10 to
            // the minus that digit count; a count of 3 gives 0.001. The result is stored in
            // Resolution and returned.
            if (Range == null||!Range.IsValidRange()) return double.NaN;


            int resolutionFactor = DataLengthRound.GetDigits(Math.Abs(Range.Down.P) < Math.Abs(Range.Up.P) ? Math.Abs(Range.Up.P) : Math.Abs(Range.Down.P), 6);
            return Resolution = (1 / Math.Pow(10, resolutionFactor));
        }


        /// <summary>
        /// Rounds to the decimal digits of the current Resolution, so the result depends on
        /// Resolution already being set, for example by GetResolution or CreateInstance.
        /// </summary>
        public override double PressureRound(double value)
        {
            return DecimalDigitsRound.RoundDouble(value, DecimalDigitsRound.GetDataDigits(Resolution));
        }

        /// <summary>
        /// Same digit rule as PressureRound, but returns the rounded value as text.
        /// </summary>
        public override string PressureRoundToString(double value)
        {
            return DecimalDigitsRound.Round(value, DecimalDigitsRound.GetDataDigits(Resolution));
        }
        #endregion
    }
}
