/*
 * Migrates stored UUT records of the types in RTDAndTCUUTTypeList to newer process UUT types and
 * calibration profiles. GetUUTs loads the records. DataConverter takes one UUT, picks the
 * indicator, transmitter or switch converter by UUTTypeID, and tells it whether the input is
 * thermocouple. Each converter rewrites the UUT's classification, type and input signal object and
 * saves the UUT. It then rebuilds the old calibration profile as the matching new profile class
 * and stores it by UUTID. Switch profiles also have their points rebuilt through
 * SwitchPointsConvert and SwitchSinglePointConvert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DataAccess;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;

namespace ProcessDataMigration.ViewModels
{
    /// <summary>
    /// All members are static and the constructor is empty. RTDAndTCUUTTypeList is a public,
    /// mutable static list, so any change to it changes what later reads of GetUUTs load.
    /// </summary>
    public class UUTDataConversionAssistant
    {
        public UUTDataConversionAssistant()
        {
        }

        /// <summary>
        /// Each read queries the DAO again with RTDAndTCUUTTypeList and copies the rows into a new
        /// List, so adding to or removing from one returned list does not affect the next read.
        /// </summary>
        public static List<UUT> GetUUTs
        {
            get
            {
                return new List<UUT>(UUTDAO.GetDataByUUTTypeID(RTDAndTCUUTTypeList));
            }
        }

        /// <summary>
        /// 数据转换
        /// </summary>
        public static bool DataConverter(UUT uut)
        {
            // Starts true, so a UUTTypeID that matches none of the six case labels returns true
            // and nothing is changed or saved.
            bool result = true;
            // Each pair of case labels shares one converter. The isTC flag is true only when
            // UUTTypeID equals the literal 310010, 310020 or 310030 for that pair, and false for
            // the other label.
            switch (uut.UUTTypeID)
            {
                case UUTTypeConstant.PRO_RTD_INDICATOR: 
                case UUTTypeConstant.PRO_TC_INDICATOR:
                    //数字指示器
                    result &= IndicatorDataConvert(uut, 310010 == uut.UUTTypeID);
                    break;
                case UUTTypeConstant.PRO_RTD_TRANSMITTER:
                case UUTTypeConstant.PRO_TC_TRANSMITTER:
                    //温度变送器
                    result &= TransmitterDataConvert(uut, 310020 == uut.UUTTypeID);
                    break;
                case UUTTypeConstant.PRO_RTD_SWITCH:
                case UUTTypeConstant.PRO_TC_SWITCH:
                    //温度开关
                    result &= SwitchDataConvert(uut, 310030 == uut.UUTTypeID);
                    break;
               
            }
            return result;
        }

        /// <summary>
        /// 数字指示器数据转换
        /// </summary>
        /// <param name="isTC">热电偶或毫伏 输入信号类型为true</param>
        public static bool IndicatorDataConvert(UUT uutInfo, bool isTC)
        {
            var converUut = uutInfo;
            //修改UUT 类型 ，子类型（热电偶和毫伏 和热电阻 使用不同的输入类型  热电偶 UUT类型编号 与 热电偶 输入信号类型编号 一致） 
            var newUuttype = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_DIGITAL_INDICATOR);
            // UUTClassID must have a value, or reading Value throws InvalidOperationException. The
            // type fetched for the new ID is then given the UUT's own class and the new type ID.
            newUuttype.ClassID = uutInfo.UUTClassID.Value;
            newUuttype.UUTTypeID = UUTTypeConstant.PRO_DIGITAL_INDICATOR;


            if (newUuttype != null)
            {
                // The classification is looked up from the class ID just copied, so the UUT keeps
                // its old class under the new type.
                converUut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(newUuttype.ClassID);
                converUut.CurrentUUTType = newUuttype;
                //专用的数字指示仪被测量输入信号类型
                if (isTC)
                {
                    // For thermocouple input, the input signal subtype is looked up by the TC
                    // signal object's UUTTypeID, so InputTCSignalObject must be set.
                    converUut.Pro_InputSignalTypeObject = UUTTypeHelper.GetTemperatureSubUUTType((int)uutInfo.InputTCSignalObject.UUTTypeID);
                }
                else
                {
                    // For RTD input, the lookup uses the RTD signal object's SubUUTType instead,
                    // so InputRTDSignalObject must be set.
                    converUut.Pro_InputSignalTypeObject = UUTTypeHelper.GetTemperatureSubUUTType((int)uutInfo.InputRTDSignalObject.SubUUTType);
                }
            }
            //保存UUT数据
            bool result = UUTDAO.Save(converUut);

            // The old profile is parsed from the UUT's stored CalProfileData. This step runs even
            // if the save above returned false. If parsing yields null, no profile is written and
            // the result reflects only the UUT save.
            var oldVersionProfile = CalibrationProfileBase.GetUUTCalibrationProfile(uutInfo.CalProfileData);
            if (oldVersionProfile != null)
            {
                var newVersionProfile = new Pro_Digital_IndicatorCalibrationProfile();
                //数字指示仪校准模板配置信息
                newVersionProfile.SetPointNumber = oldVersionProfile.SetPointNumber;
                newVersionProfile.Cycles = oldVersionProfile.Cycles;
                // Set points, cycles and points carry over from the old profile. SwitchPoints is
                // given a new empty collection rather than being left as the constructor set it.
                newVersionProfile.Points = oldVersionProfile.Points;
                newVersionProfile.SwitchPoints = new ObservableCollection<CalibrationPointInfo>(); 
                //保存配置信息
                result &= UUTDAO.UpdateCalProfile(uutInfo.UUTID, newVersionProfile);
            }
            // False if either the UUT save or the profile update reported failure.
            return result;


        }

        /// <summary>
        /// 变送器数据转换
        /// </summary>
        /// <param name="isTC">热电偶或毫伏 输入信号类型为true</param>
        public static bool TransmitterDataConvert(UUT uutInfo, bool isTC)
        {
            var converUut = uutInfo;
            //修改UUT 类型 ，子类型（热电偶和毫伏 和热电阻 使用不同的输入类型  热电偶 UUT类型编号 与 热电偶 输入信号类型编号 一致） 
            var newUuttype = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TRANSMITTER);
            // Same steps as IndicatorDataConvert, but with the transmitter type ID and the
            // Pro_TransmittersCalibrationProfile class.
            newUuttype.ClassID = uutInfo.UUTClassID.Value;
            newUuttype.UUTTypeID = UUTTypeConstant.PRO_TRANSMITTER;


            if (newUuttype != null)
            {
                converUut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(newUuttype.ClassID);
                converUut.CurrentUUTType = newUuttype;
                //专用的变送器被测量输入信号类型
                if (isTC)
                {
                    converUut.Pro_InputSignalTypeObject = UUTTypeHelper.GetTemperatureSubUUTType((int)uutInfo.InputTCSignalObject.UUTTypeID);
                }
                else
                {
                    converUut.Pro_InputSignalTypeObject = UUTTypeHelper.GetTemperatureSubUUTType((int)uutInfo.InputRTDSignalObject.SubUUTType);
                }
            }
            //保存UUT数据
            bool result = UUTDAO.Save(converUut);

            var oldVersionProfile = CalibrationProfileBase.GetUUTCalibrationProfile(uutInfo.CalProfileData);
            if (oldVersionProfile != null)
            {
                // Unlike the indicator profile, SwitchPoints is not assigned here, so it keeps
                // whatever the constructor gives it.
                var newVersionProfile = new Pro_TransmittersCalibrationProfile();
                //变送器校准模板配置信息
                newVersionProfile.SetPointNumber = oldVersionProfile.SetPointNumber;
                newVersionProfile.Cycles = oldVersionProfile.Cycles;
                newVersionProfile.Points = oldVersionProfile.Points;

                //保存配置信息
                result &= UUTDAO.UpdateCalProfile(uutInfo.UUTID, newVersionProfile);
            }
            return result;
        }

        /// <summary>
        /// 开关数据转换
        /// </summary>
        /// <param name="isTC">热电偶或毫伏 输入信号类型为true</param>
        public static bool SwitchDataConvert(UUT uutInfo, bool isTC)
        {
            var converUut = uutInfo;
            //修改UUT 类型 ，子类型（热电偶和毫伏 和热电阻 使用不同的输入类型  热电偶 UUT类型编号 与 热电偶 输入信号类型编号 一致） 
            var newUuttype = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TEMPERATURE_SWITCH);
            // Same type and signal rewrite as the other converters, but with the temperature
            // switch type ID.
            newUuttype.ClassID = uutInfo.UUTClassID.Value;
            newUuttype.UUTTypeID = UUTTypeConstant.PRO_TEMPERATURE_SWITCH;

            if (newUuttype != null)
            {
                converUut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(newUuttype.ClassID);
                converUut.CurrentUUTType = newUuttype;
                //专用的开关被测量输入信号类型
                if (isTC)
                {
                    converUut.Pro_InputSignalTypeObject = UUTTypeHelper.GetTemperatureSubUUTType((int)uutInfo.InputTCSignalObject.UUTTypeID);
                }
                else
                {
                    converUut.Pro_InputSignalTypeObject = UUTTypeHelper.GetTemperatureSubUUTType((int)uutInfo.InputRTDSignalObject.SubUUTType);
                }
            }
            //保存UUT数据
            bool result = UUTDAO.Save(converUut);

            var oldVersionProfile = CalibrationProfileBase.GetUUTCalibrationProfile(uutInfo.CalProfileData);
            if (oldVersionProfile != null)
            {
                var newVersionProfile = new Pro_TemperatureSwitchCalibrationProfile();
                //开关校准模板配置信息
                newVersionProfile.SetPointNumber = oldVersionProfile.SetPointNumber;
                // The old Cycles value goes to SwitchCycle. The old Points are not copied to
                // Points; they are converted into SwitchPoints instead. If the old points are not
                // switch points, SwitchPoints ends up empty.
                newVersionProfile.SwitchCycle = oldVersionProfile.Cycles;
                newVersionProfile.SwitchPoints = SwitchPointsConvert(oldVersionProfile.Points);

                //保存配置信息
                result &= UUTDAO.UpdateCalProfile(uutInfo.UUTID, newVersionProfile);
            }
            return result;
        }


        /// <summary>
        /// 开关校准点数据转换
        /// </summary>
        public static ObservableCollection<CalibrationPointInfo> SwitchPointsConvert(ObservableCollection<CalibrationPointInfo> switchPoints)
        {
            // Returns an empty collection, never null, when the input is null or empty, or when
            // its first element is not exactly Pro_SwitchCalibrationPointInfo. The GetType
            // equality test rejects subclasses.
            var newData = new ObservableCollection<CalibrationPointInfo>();
            if (switchPoints != null
                && switchPoints.Count > 0
                && switchPoints.FirstOrDefault().GetType() == typeof(Pro_SwitchCalibrationPointInfo))
            {
                // Only the first element's type is checked. The loop variable's cast expects every
                // element to be a Pro_SwitchCalibrationPointInfo and throws InvalidCastException
                // for any element that is not.
                foreach (Pro_SwitchCalibrationPointInfo switchPoint in switchPoints)
                {
                    // Points are converted one by one and keep their input order in the new
                    // collection.
                    newData.Add(SwitchSinglePointConvert(switchPoint));
                }
            }
            return newData;
        }

        /// <summary>
        /// 开关单个校准点数据转换
        /// </summary>
        public static CalibrationPointInfo SwitchSinglePointConvert(CalibrationPointInfo point)
        {
            // Returns null for null input, or for any type other than exactly
            // Pro_SwitchCalibrationPointInfo.
            if (point != null && point.GetType() == typeof(Pro_SwitchCalibrationPointInfo))
            {
                var oldVersion = point as Pro_SwitchCalibrationPointInfo;
                // SetPoint, Unit and Resolution are passed to the new point's constructor, and the
                // block below copies the remaining fields one by one. Any field not listed keeps
                // the value the constructor gave it.
                var newVersion = new ProNew_SwitchCalibrationPointInfo(oldVersion.SetPoint, oldVersion.Unit, oldVersion.Resolution);
                {
                    newVersion.BindingSetPoint = oldVersion.BindingSetPoint;
                    newVersion.DeadBandMax = oldVersion.DeadBandMax;
                    newVersion.DeadBandMin = oldVersion.DeadBandMin;
                    newVersion.IntervalTime = oldVersion.IntervalTime;
                    newVersion.IsCalibrating = oldVersion.IsCalibrating;
                    newVersion.IsCurrent = oldVersion.IsCurrent;
                    newVersion.IsDescEnabled = oldVersion.IsDescEnabled;
                    newVersion.IsEnabled = oldVersion.IsEnabled;
                    newVersion.IsFinished = oldVersion.IsFinished;
                    newVersion.SequenceNumber = oldVersion.SequenceNumber;
                    newVersion.Type = oldVersion.Type;
                }
                return newVersion;
            }
            else
                return null;
        }

        /// <summary>
        /// 热电偶 和热电阻的类型
        /// </summary>
        public static List<long> RTDAndTCUUTTypeList = new List<long> { 300010L, 
                                                                        300030L, 
                                                                        300020L,
                                                                        310010L,
                                                                        310030L,
                                                                        310020L };
    }
}
