/*
 * Groups per-channel set point data for a multichannel process calibration and passes each
 * base-class step on to every channel in ChannelDataList. DataMapping, AssignmentData, ValidData,
 * ClearTestData and Calculate each loop over the channels. Calculate validates first, then
 * calculates each channel in list order, and marks the group passed only when every channel's
 * Passed is true. The class also keeps a reference-end temperature whose setters convert it to an
 * EMF value and a rounded string through the unit's temperature gauge info. ClearResultData and
 * InitilizeProfile are empty hooks for subclasses.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Util;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class ProMultichannel_SetPointData_Base : SetPointDataBase
    {
        /// <summary>
        /// May be null. GetChannelData, AssignmentData and ClearTestData check for that, while
        /// DataMapping, ValidData and Calculate expect the list to be set.
        /// </summary>
        private ObservableCollection<Pro_SetPointData_Base> _ChannelDataList;
        /// <summary>
        /// 通道数据
        /// </summary>
        public ObservableCollection<Pro_SetPointData_Base> ChannelDataList
        {
            get
            {
                return _ChannelDataList;
            }
            set
            {
                SetPropertyValue(ref _ChannelDataList, value, () => ChannelDataList);
            }
        }
        /// <summary>
        /// 获得对应的通道数据
        /// </summary>
        /// <param name="cycleIndex"></param>
        /// <returns></returns>
        public virtual Pro_SetPointData_Base GetChannelData(int cycleIndex)
        {
            // Returns null instead of throwing when the list is missing or the index is at or past
            // its end, for example index 3 with three channels.
            if (ChannelDataList == null || cycleIndex >= ChannelDataList.Count)
                return null;
            else
                return ChannelDataList[cycleIndex];
        }

        public ProMultichannel_SetPointData_Base() 
            : base()
        {

        }

        public ProMultichannel_SetPointData_Base(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {


        }

        #region 属性

        /// <summary>
        /// 标准器参考端转换成EMF
        /// </summary>
        private double _UUTRefValue;
        public double UUTRefValue
        {
            get
            {
                return _UUTRefValue;
            }
            // Stores the temperature, then writes the backing field of UUTRefMEFValue directly
            // with the gauge's TemperatureToEMF result, so that property's own setter is not run.
            // The unit info must be a Pro_TemperatureGaugeInfoBase.
            set
            {
                SetPropertyValue<double>(ref _UUTRefValue, value, () => UUTRefValue);

                var gaugeInfo = this.TestData.UUTInfo as Pro_TemperatureGaugeInfoBase;
                SetPropertyValue<double>(ref _UUTRefMEFValue, gaugeInfo.TemperatureToEMF(value), () => UUTRefMEFValue);

                // NaN blanks the string. Any other value is rounded to TemperatureDigit, which
                // requires TestData to be a Pro_TestDataBase. Assigning the string then runs its
                // setter, which refreshes the EMF text.
                if (double.IsNaN(value))
                    UUTRefValueStr = "";
                else
                    UUTRefValueStr = DecimalDigitsRound.Round(value, (this.TestData as Pro_TestDataBase).TemperatureDigit);
            }
        }

        private string _UUTRefValueStr;
        public string UUTRefValueStr
        {
            get
            {
                return _UUTRefValueStr;
            }
            set
            {
                SetPropertyValue<string>(ref _UUTRefValueStr, value, () => UUTRefValueStr);

                var gaugeInfo = this.TestData.UUTInfo as Pro_TemperatureGaugeInfoBase;

                double result;
                // Text that parses as a number is converted to EMF and rounded with
                // ReferenceDecimalDigits. Text that fails to parse, including the empty string
                // written for NaN, clears the EMF string. double.TryParse uses the current
                // culture.
                if (double.TryParse(value, out result))
                {
                    UUTRefMEFValueStr = DecimalDigitsRound.Round(gaugeInfo.TemperatureToEMF(result), this.TestData.ReferenceDecimalDigits);
                }
                else
                {
                    UUTRefMEFValueStr = string.Empty;
                }

            }
        }

        /// <summary>
        /// 标准器参考端转换成EMF
        /// </summary>
        private double _UUTRefMEFValue;
        public double UUTRefMEFValue
        {
            get
            {
                return _UUTRefMEFValue;
            }
            set
            {
                SetPropertyValue(ref _UUTRefMEFValue, value, () => UUTRefMEFValue);
            }
        }

        private string _UUTRefMEFValueStr;
        public string UUTRefMEFValueStr
        {
            get
            {
                return _UUTRefMEFValueStr;
            }
            set
            {
                SetPropertyValue(ref _UUTRefMEFValueStr, value, () => UUTRefMEFValueStr);
            }
        }

        #endregion 属性

        public virtual void InitilizeProfile(bool isInitilizeRefValue)
        {
        }
 

        #region 方法

        /// <summary>
        /// 数据映射 可能值
        /// </summary>
        public virtual void DataMapping(TestDataBase testData)
        {
            // The group takes the new test data first, and then each channel maps itself to the
            // same object.
            this.TestData = testData;
            foreach (var item in ChannelDataList)
            {
                item.DataMapping(testData);
            }
        }
        /// <summary>
        /// 有效数据判断
        /// </summary>
        /// <returns></returns>
        public override bool ValidData()
        {
            // Every channel is checked even after one fails, so each channel's ValidData runs. The
            // combined result is also stored in IsValidData.
            bool flag = true;
            foreach (var item in ChannelDataList)
            {
                if (!item.ValidData())
                    flag = false;
            }
            IsValidData = flag;
            return flag;
        }

        /// <summary>
        /// 赋值
        /// </summary>
        public override void AssignmentData()
        {
            if (ChannelDataList == null)
                return;
            foreach (var item in ChannelDataList)
            {
                item.AssignmentData();
            }
        }

        public virtual void ClearResultData()
        {
        }

        /// <summary>
        /// 清空测试数据
        /// </summary>
        public override void ClearTestData()
        {
            // ClearResultData runs before the channels are reset, so a subclass can clear its
            // group-level results first.
            ClearResultData();
            if (ChannelDataList != null)
            {
                foreach (var item in ChannelDataList)
                {
                    // Each channel's validity and pass flags are reset to false before its own
                    // ClearTestData runs.
                    item.IsValidData = item.Passed = false;
                    item.ClearTestData();
                }
            }
        }

        /// <summary>
        /// 计算测量结果
        /// </summary>
        public override bool Calculate()
        {
            if (!ValidData())
                return false;

            // Stops at the first channel whose calculation fails and returns false. Passed is then
            // left unchanged and later channels are not calculated.
            foreach (var item in ChannelDataList)
            {
                if (!item.Calculate())
                    return false;
            }
            // A channel whose Passed is null counts as failed, so channels with true, null and
            // true give false. An empty list gives true, because All has nothing to reject.
            Passed = ChannelDataList.All(t => 
                {

                    if (t.Passed != null && (t.Passed != null))
                    {
                        return t.Passed.Value;
                    }
                    else
                    {
                        return false;
                    }
                });
            return true;
        }
        #endregion 方法
    }
}
