/*
 * Holds the parasitic potential results of one acquisition box and rolls its channels up into a
 * box-level maximum and verdict. The constructor builds one channel object per configured channel
 * name and numbers the display groups in blocks of ten. Test entry, clearing and digit changes are
 * passed down to the channels, with null entries skipped where the code checks for them. Calculate
 * runs each channel's own calculation first. It then takes the largest channel maximum, compares
 * it with the tolerance and records every channel that reached it.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class ParasiticPotentialBoxSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Channels per display group: the group count is the channel count divided by this,
        /// rounded up.
        /// </summary>
        private const int DefaultChannelCount = 10;
        public ParasiticPotentialBoxSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, ParasiticPotentialDataAcquisitionBoardInfo item, ParasiticPotentialCalibrationItem calItem)
        {
            // With no point or test data, the box keeps its empty default collections and a
            // default tolerance.
            if (point == null || testData == null)
                return;
            this.CalibrationPoint = point;
            this.TestData = testData;
            this.BoxName = item.BoxName;
            this.ToleranceValue = calItem.ElectricalTolerance;
            // Ceiling division without floating point. 23 channels give 23/10 = 2, plus 1 for the
            // remainder of 3, so groups 0, 1 and 2. 20 channels give exactly 2, and no channels
            // give none.
            int groupCount = item.ChannelsName.Count / DefaultChannelCount + ((item.ChannelsName.Count % DefaultChannelCount == 0) ? 0 : 1);
            for (int i = 0; i < groupCount; i++)
                Group.Add(i);
            // Each name gets its own channel object, so a repeated name yields two channels, and
            // the collection order follows the configured list.
            this.ChannelSetPointDatas = new ObservableCollection<ParasiticPotentialChannelSetPointData>();
            foreach (string name in item.ChannelsName)
            {
                ParasiticPotentialChannelSetPointData data = new ParasiticPotentialChannelSetPointData(point, testData, name, calItem);
                this.ChannelSetPointDatas.Add(data);
            }

        }
        #region Properties

        private string _BoxName;
        /// <summary>
        /// 箱体名称
        /// </summary>
        public string BoxName
        {
            get { return _BoxName; }
            set { SetPropertyValue(ref _BoxName, value, () => BoxName); }
        }

        /// <summary>
        /// Calculate fills this with the names of the channels whose maximum equals the box
        /// maximum; it holds more than one name when channels tie.
        /// </summary>
        private List<string> _ChannelsName = new List<string>();
        /// <summary>
        /// 出问题的通道名称
        /// </summary>
        public List<string> ChannelsName
        {
            get { return _ChannelsName; }
            set { SetPropertyValue(ref _ChannelsName, value, () => ChannelsName); }
        }

        /// <summary>
        /// 寄生电位万用表数据
        /// </summary>
        private double _ParasiticPotentialDataMax;
        public double ParasiticPotentialDataMax
        {
            get { return _ParasiticPotentialDataMax; }
            set
            {
                // The display string is updated before the number is stored, and a NaN maximum
                // shows as empty text.
                if (double.IsNaN(value))
                    this.ParasiticPotentialDataMaxString = "";
                else
                    this.ParasiticPotentialDataMaxString = DecimalDigitsRound.Round(value, 4);
                SetPropertyValue(ref _ParasiticPotentialDataMax, value, () => this.ParasiticPotentialDataMax);
            }
        }

        /// <summary>
        /// 寄生电位万用表数据
        /// </summary>
        private string _ParasiticPotentialDataMaxString;
        public string ParasiticPotentialDataMaxString
        {
            get { return _ParasiticPotentialDataMaxString; }
            set { SetPropertyValue(ref _ParasiticPotentialDataMaxString, value, () => this.ParasiticPotentialDataMaxString); }
        }


        private PhysicalQuantity _ToleranceValue = new PhysicalQuantity();
        /// <summary>
        /// 误差允许值
        /// </summary>
        public PhysicalQuantity ToleranceValue
        {
            get { return _ToleranceValue; }
            set
            {
                // A tolerance with a NaN value shows as empty text; otherwise the quantity's own
                // ToString supplies the label.
                if (double.IsNaN(value.Value))
                    this.ToleranceValueStr = "";
                else
                    this.ToleranceValueStr = value.ToString();
                SetPropertyValue(ref _ToleranceValue, value, () => this.ToleranceValue);
            }
        }

        private string _ToleranceValueStr;
        public string ToleranceValueStr
        {
            get { return _ToleranceValueStr; }
            set { SetPropertyValue(ref _ToleranceValueStr, value, () => this.ToleranceValueStr); }
        }

        private bool _IsParasiticPotentialPassed = true;
        /// <summary>
        /// 确认数据是否合格
        /// </summary>
        public bool IsParasiticPotentialPassed
        {
            get { return _IsParasiticPotentialPassed; }
            set 
            {
                SetPropertyValue(ref _IsParasiticPotentialPassed, value, "IsParasiticPotentialPassed");
                // The label is derived after the flag is stored, so it matches the new value; the
                // default of true has no label until this setter first runs.
                if(this.IsParasiticPotentialPassed)
                {
                    this.IsParasiticPotentialPassedToString = "合格";
                }
                else
                {
                    this.IsParasiticPotentialPassedToString = "不合格";
                }
            }
        }

        /// <summary>
        /// 确认数据是否合格
        /// </summary>
        private string _IsParasiticPotentialPassedToString;
        public string IsParasiticPotentialPassedToString
        {
            get { return _IsParasiticPotentialPassedToString; }
            set { SetPropertyValue(ref _IsParasiticPotentialPassedToString, value, "IsParasiticPotentialPassedToString"); }
        }

        private int _DecimalDigits = 4;
        /// <summary>
        /// 数据保留小数位
        /// </summary>
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set { SetPropertyValue(ref _DecimalDigits, value, () => this.DecimalDigits); }
        }

        /// <summary>
        /// Holds the group indices 0 to n-1 built by the constructor, not channel data.
        /// </summary>
        private List<int> _Group = new List<int>();
        /// <summary>
        /// 组
        /// </summary>
        public List<int> Group
        {
            get { return _Group; }
            set { SetPropertyValue(ref _Group, value, () => Group); }
        }

        private ObservableCollection<ParasiticPotentialChannelSetPointData> _ChannelSetPointDatas = new ObservableCollection<ParasiticPotentialChannelSetPointData>();
        /// <summary>
        /// 端口测试数据
        /// </summary>
        public ObservableCollection<ParasiticPotentialChannelSetPointData> ChannelSetPointDatas
        {
            get { return _ChannelSetPointDatas; }
            set { SetPropertyValue(ref _ChannelSetPointDatas, value, () => ChannelSetPointDatas); }
        }

        #endregion

        #region Public Method
        public override bool ValidData()
        {
            // All returns true on an empty channel list, so a box with no channels counts as
            // valid.
            return ChannelSetPointDatas.All(t => t.ValidData());
        }

        public override void AssignmentData()
        {
            foreach (ParasiticPotentialChannelSetPointData channel in ChannelSetPointDatas)
            {
                if (channel != null)
                {
                    channel.AssignmentData();
                }
            }
        }

        public override void ClearTestData()
        {
            // Resets the box's own flags to unset, then has each channel clear its readings and
            // results.
            this.Passed = this.IsValidData = null;
            foreach (ParasiticPotentialChannelSetPointData channel in ChannelSetPointDatas)
            {
                if (channel != null)
                {
                    channel.ClearTestData();
                }
            }

            // ClearResultData reaches only the channels; the box's own maximum and name list stay
            // as they were until the next Calculate.
            ClearResultData();
        }

        /// <summary>
        /// 清除计算结果
        /// </summary>
        public void ClearResultData()
        {
            foreach (ParasiticPotentialChannelSetPointData channel in ChannelSetPointDatas)
            {
                if (channel != null)
                {
                    channel.ClearResultData();
                }
            }
        }

        /// <summary>
        /// 设置数据小数位
        /// </summary>
        /// <param name="decimalDigits"></param>
        public void SetDataDecimalDigits(int decimalDigits)
        {
            // The box keeps the value, and each channel applies it to its maximum text and its
            // reading slots.
            this.DecimalDigits = decimalDigits;
            if (ChannelSetPointDatas != null && ChannelSetPointDatas.Count > 0)
            {
                foreach (ParasiticPotentialChannelSetPointData channel in ChannelSetPointDatas)
                {
                    channel.SetDataDecimalDigits(decimalDigits);
                }
            }
        }

        #endregion

        #region 计算算法

        /// <summary>
        /// 计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // When a channel fails, the box stores a NaN maximum and a null name list and
            // returns false. The point therefore sees an incomplete box as a failed
            // calculation.
            bool allSuccess = this.ChannelSetPointDatas != null;
            // The name list is replaced at the start, so names from an earlier run never mix with
            // this one.
            this.ChannelsName = new List<string>();
            if (allSuccess)
            {
                foreach (ParasiticPotentialChannelSetPointData channel in ChannelSetPointDatas)
                {
                    // The loop keeps going after a failure, so every channel still updates its own
                    // maximum and verdict.
                    if (channel == null || !channel.Calculate())
                        allSuccess = false;
                }
                if (allSuccess)
                {
                    // Example: channels at 0.12, 0.30 and 0.30 give a box maximum of 0.30, and
                    // with a tolerance of 0.5 the box passes.
                    this.ParasiticPotentialDataMax = ChannelSetPointDatas.Max(t => t.ParasiticPotentialDataMax);
                    this.IsParasiticPotentialPassed = this.ParasiticPotentialDataMax <= this.ToleranceValue.Value;
                    foreach (ParasiticPotentialChannelSetPointData channel in ChannelSetPointDatas)
                    {
                        // Exact equality works here because the maximum was taken from these same
                        // values; in the example, both 0.30 channels are listed.
                        if (channel.ParasiticPotentialDataMax == this.ParasiticPotentialDataMax)
                            this.ChannelsName.Add(channel.ChannelName);
                    }
                    return true;
                }
            }
            this.ParasiticPotentialDataMax = double.NaN;
            this.ChannelsName = null;
            return false;
        }
        #endregion
    }
}
