/*
 * Sets up a batch temperature-transmitter UUT view model whose UUTs each pick a sensor sub-type
 * and a calibration level from that sub-type's list. The constructor loads the calibration levels
 * of three parent UUT types and splits them into a per-sub-type cache, CalLevelsListDictionary.
 * CreatNewUUT subscribes to each UUT's sensor-type changes, so a change calls
 * GraduationTypeChanged. That method refreshes the cache in place and then restores each UUT's
 * selected level by LevelID. ValidSingleUUTData drops one base error message and adds a check on
 * both resolutions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Core;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BaseData;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;


namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    using Environment = System.Environment;
    using UUT = global::Cal2.DomainModel.UUT;

    internal class BatchTemperatureTransmitterFeatureViewModel : BatchTemperatureFeatureViewModel
    {

        #region Public Property

        /// <summary>
        /// This holds the output signal choices; the constructor fills it from SignalType, and
        /// CreatNewUUT gives an unknown signal type its first entry.
        /// </summary>
        private List<SignalType> _TemperatureTransmitterOutputSignalTypeList;//输出信号方式
        public List<SignalType> TemperatureTransmitterOutputSignalTypeList
        {
            get { return _TemperatureTransmitterOutputSignalTypeList; }
            set { SetPropertyValue(ref _TemperatureTransmitterOutputSignalTypeList, value, () => TemperatureTransmitterOutputSignalTypeList); }
        }

        private List<Unit> _OutputSignalUnitList;//模拟量单位
        public List<Unit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }

        /// <summary>
        /// This holds the sensor sub-types gathered in the constructor from every parent type in
        /// the fixed ID array. RefershUUTCalLevelsList refreshes the cache for all of them.
        /// </summary>
        private ObservableCollection<UUTType> _TemperatureSensorTypeList;//型号
        /// <summary>
        /// 型号列表
        /// </summary>
        public ObservableCollection<UUTType> TemperatureSensorTypeList
        {
            get { return _TemperatureSensorTypeList; }
            set { SetPropertyValue(ref _TemperatureSensorTypeList, value, () => TemperatureSensorTypeList); }
        }

        private List<TransferFunction> _TransferFunctionList;//转换函数
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList"); }
        }

        private List<RTDWireType> _WireTypeList;//外接线制
        /// <summary>
        /// 热电阻接线方式
        /// </summary>
        public List<RTDWireType> WireTypeList
        {
            get { return _WireTypeList; }
            set { SetPropertyValue(ref _WireTypeList, value, "WireTypeList"); }
        }
        #endregion



        /// <summary>
        /// The cache maps a sensor sub-type's UUTTypeID to the calibration levels that list that
        /// ID. UUT.CalLevelList is assigned these same collections, and
        /// RefershCalLevelsListDictionary clears and refills them in place instead of replacing
        /// them.
        /// </summary>
        private Dictionary<int, ObservableCollection<TemperatureUUTCalibrationLevel>> CalLevelsListDictionary =
            new Dictionary<int, ObservableCollection<TemperatureUUTCalibrationLevel>>();
        public BatchTemperatureTransmitterFeatureViewModel(UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            // The output signal list must be filled before Add() is called and before CreatNewUUT
            // picks its first entry.
            TemperatureTransmitterOutputSignalTypeList = SignalType.GetGeneralTemperatureTransmitterSignalTypes();

            SupportRegularAccuracyList.Add(0.1);
            SupportRegularAccuracyList.Add(0.2);
            SupportRegularAccuracyList.Add(0.5);
            SupportRegularAccuracyList.Add(1);
            SupportRegularAccuracyList.Add(1.5);
            SupportRegularAccuracyList.Add(2.5);

            // The full-span grades repeat the regular grades, so either accuracy type offers 0.1
            // to 2.5.
            SupportFullSpanAccuracyList.Add(0.1);
            SupportFullSpanAccuracyList.Add(0.2);
            SupportFullSpanAccuracyList.Add(0.5);
            SupportFullSpanAccuracyList.Add(1);
            SupportFullSpanAccuracyList.Add(1.5);
            SupportFullSpanAccuracyList.Add(2.5);

            SupportAccuracyTypeList.Add(TemperatureAccuracyType.RegularLevel);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FullSpan);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);

            OutputSignalUnitList = new List<Unit> { CurrentUnit.mA, VoltageUnit.V };
            WireTypeList = RTDWireType.GetRTDWireTypes();
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            TemperatureSensorTypeList = new ObservableCollection<UUTType>();


            // These are the parent UUT type IDs whose sub-types form the sensor list;
            // RefershCalLevelsListDictionary repeats the same three IDs, and the two must stay
            // matched.
            int[] temperatureUUTGraduationTypeArray =
                {
                     200000,
                     200100,
                     200200
                };
            CalLevelsListDictionary.Clear();
            // All() is used only to loop: every lambda returns true, so no element is skipped.
            temperatureUUTGraduationTypeArray.All(uutTypeID =>
           {
               UUTType currentUUTType = UUTTypeHelper.GetTemperatureUUTType(uutTypeID);
               ObservableCollection<TemperatureUUTCalibrationLevel> calLevels =
                   TemperatureUUTCalibrationLevelDAO.GetData(currentUUTType, null);
               if (currentUUTType != null)
               {
                   currentUUTType.SubUUTTypeList.All(graduationType =>
                   {
                       // The filter keeps a level when its SubTypeIDList contains the sub-type ID
                       // as a string, so it matches on text, not on the number.
                       TemperatureSensorTypeList.Add(graduationType);
                       string typeID = graduationType.UUTTypeID.ToString();
                       ObservableCollection<TemperatureUUTCalibrationLevel> levelsList =
                           new ObservableCollection<TemperatureUUTCalibrationLevel>(
                               calLevels.Where(t => t.SubTypeIDList.Contains(typeID)));

                       // Dictionary.Add throws if two parent types return the same sub-type ID.
                       CalLevelsListDictionary.Add(graduationType.UUTTypeID, levelsList);
                       return true;
                   });
               }
               return true;
           });

            Add();
        }



        public override UUT CreatNewUUT()
        {
            UUT newUUT = base.CreatNewUUT();
            // Keeping the observer in poList holds a reference to it; its handler calls
            // GraduationTypeChanged whenever SelectedTemperatureSensorType changes on this UUT.
            PropertyObserver<UUT> propertyObserver = new PropertyObserver<UUT>(newUUT);
            poList.Add(propertyObserver);
            propertyObserver.RegisterHandler(t => t.SelectedTemperatureSensorType, u => { GraduationTypeChanged(u); });

            // Only an Unknow signal type or transfer function is replaced by the first list entry;
            // a value already set is kept.
            if (newUUT.TemperatureTransimitterOutputSignalTypeObject == SignalType.Unknow)
                newUUT.TemperatureTransimitterOutputSignalTypeObject = TemperatureTransmitterOutputSignalTypeList.FirstOrDefault();

            // FullSpan is forced when IsNew is true and IsLatestUUT is false, or when the accuracy
            // type is unknown.
            if ((newUUT.IsNew && !newUUT.IsLatestUUT) ||
                newUUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                newUUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
            }

            if (newUUT.TransferFunctionObject == TransferFunction.Unknow)
                newUUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();

            if (newUUT.IsNew && !newUUT.IsLatestUUT)
            {
                newUUT.ToleranceFullSpan = 1;
                newUUT.InputSignalLRV = 0;
                newUUT.InputSignalURV = 100;
            }
            // The 4 to 20 mA output range is written for every UUT, new or not, after the
            // IsNew-based input defaults.
            newUUT.OutputSignalLRV = 4;
            newUUT.OutputSignalURV = 20;
            newUUT.OutputSignalUnit = "mA";

            return newUUT;
        }

        protected override void GraduationTypeChanged(UUT uut)
        {
            // The whole cache and all UUTs' selections are refreshed first, then this UUT's list
            // and level are set.
            RefershUUTCalLevelsList();
            SetUUTCalLevels(uut);
        }

        protected override void RefershUUTCalLevelsList()
        {
            // Nothing happens when there are no sensor sub-types.
            if (TemperatureSensorTypeList != null && TemperatureSensorTypeList.Count > 0)
            {
                // Level IDs are recorded by index, with an empty string for no level, so
                // levelIDList[n] stays aligned with UUTList[n] after the refresh.
                var levelIDList = new List<string>();
                if (UUTList != null && UUTList.Count > 0)
                {
                    foreach (UUT tempUUT in UUTList)
                    {
                        if (tempUUT.TemperatureCalibrationLevel != null)
                        {
                            levelIDList.Add(tempUUT.TemperatureCalibrationLevel.LevelID);
                        }
                        else
                        {
                            levelIDList.Add(string.Empty);
                        }
                    }
                }

                // Every cached list is cleared and refilled in place, so each UUT's CalLevelList
                // shows the new contents.
                RefershCalLevelsListDictionary(TemperatureSensorTypeList.ToList());

                if (UUTList != null && UUTList.Count > 0)
                {
                    for (int n = 0; n < UUTList.Count; n++)
                    {
                        if (UUTList[n].CalLevelList != null && UUTList[n].CalLevelList.Count > 0)
                        {
                            //更新选中的温度级别:先获取原来有选择的温度级别,然后匹配列表中的级别设置为当前温度级别
                            if (!string.IsNullOrEmpty(levelIDList[n]))
                                UUTList[n].TemperatureCalibrationLevel =
                                    UUTList[n].CalLevelList.FirstOrDefault(t => t.LevelID == levelIDList[n]);

                            // If the old level ID is not in the new list, or none was set, the
                            // first level is used. For example, IDs ["L1", ""] give UUT 0 the
                            // entry with ID L1 (or the first entry if L1 is gone) and give UUT 1
                            // the first entry.
                            if (UUTList[n].TemperatureCalibrationLevel == null)
                                UUTList[n].TemperatureCalibrationLevel = UUTList[n].CalLevelList[0];
                        }
                        else
                        {
                            // A UUT with an empty or null level list is left with no calibration
                            // level.
                            UUTList[n].TemperatureCalibrationLevel = null;
                        }
                    }
                }
            }
        }

        protected override void SetUUTCalLevels(UUT uut)
        {
            // A UUT without a sensor type ID, or whose ID is not a cache key, is left unchanged.
            if (uut.TemperatureSensorTypeID.HasValue && CalLevelsListDictionary.ContainsKey(uut.TemperatureSensorTypeID.Value))
            {
                // This refetches only this UUT's sensor type when its cached list is empty.
                if (CalLevelsListDictionary[uut.TemperatureSensorTypeID.Value].Count == 0)
                {
                    //如果在初始化时CalLevelsListDictionary中没有数据,则刷新一次字典
                    RefershCalLevelsListDictionary(new List<UUTType>() { uut.SelectedTemperatureSensorType });
                }

                string calLevelID = string.Empty;
                if (uut.TemperatureCalibrationLevel != null) calLevelID = uut.TemperatureCalibrationLevel.LevelID;

                // The UUT receives the cached collection itself, so later in-place refreshes reach
                // it.
                uut.CalLevelList = CalLevelsListDictionary[uut.TemperatureSensorTypeID.Value];//在刷新style需要用到

                if (uut.CalLevelList != null && uut.CalLevelList.Count > 0)
                {
                    //依据前面记录的温度级别重新生成温度级别属性,使UI上能正确的显示当前级别
                    if (!string.IsNullOrEmpty(calLevelID))
                    {
                        uut.TemperatureCalibrationLevel =
                            uut.CalLevelList.FirstOrDefault(t => t.LevelID == calLevelID);
                    }
                    // This falls back to the first level when the old LevelID is absent or none
                    // was selected.
                    if (uut.TemperatureCalibrationLevel == null)
                    {
                        uut.TemperatureCalibrationLevel = uut.CalLevelList[0];
                    }                    
                }
            }
        }

        /// <summary>
        /// This re-queries all three parent types, then clears and refills the cached list of each
        /// given sub-type. Null entries are skipped, and a null argument does nothing.
        /// </summary>
        private void RefershCalLevelsListDictionary(List<UUTType> graduationTypes)
        {
            if (graduationTypes == null) return;
            int[] temperatureUUTGraduationTypeArray =
                {
                     200000,
                     200100,
                     200200
                };
            Dictionary<int, ObservableCollection<TemperatureUUTCalibrationLevel>> allCalLevelCacheDic =
                new Dictionary<int, ObservableCollection<TemperatureUUTCalibrationLevel>>();
            foreach (int uutTypeID in temperatureUUTGraduationTypeArray)
            {
                var calLevels = TemperatureUUTCalibrationLevelDAO.GetData(UUTTypeHelper.GetUUTType(uutTypeID), null);
                allCalLevelCacheDic.Add(uutTypeID, calLevels);
            }



            foreach (UUTType graduationType in graduationTypes)
            {
                if (graduationType == null) continue;
                // The indexer requires the sub-type to be a key already, and its parent must be
                // one of the three IDs, or a KeyNotFoundException is thrown.
                CalLevelsListDictionary[graduationType.UUTTypeID].Clear();
                string typeID = graduationType.UUTTypeID.ToString();
                var calLevels = allCalLevelCacheDic[UUTTypeHelper.GetTemperatureUUTTypeBySubUUTTypeID(graduationType.UUTTypeID).UUTTypeID];
                // A null query result leaves the sub-type's list empty, because ?. returns null
                // and no level is added.
                var newCalLevelList = calLevels?.Where(t => t.SubTypeIDList.Contains(typeID)).ToList();
                if (newCalLevelList != null && newCalLevelList.Count > 0)
                {
                    foreach (var calLevel in newCalLevelList)
                    {
                        CalLevelsListDictionary[graduationType.UUTTypeID].Add(calLevel);
                    }
                }

            }
        }


        protected override bool ValidSingleUUTData(UUT uut, ref string message)
        {
            bool isValid = true;
            isValid = base.ValidSingleUUTData(uut, ref message);
            // Only the exact localized LANG_UUT_INVALIDDIVISION text followed by "!\r\n" is
            // removed; any other line the base check added remains.
            message = message.Replace(LanguageHelper.Instance.GetString("LANG_UUT_INVALIDDIVISION") + "!\r\n", "");//去除温度传感器定义的误差错误
            // Both Resolution and Resolution2 must be set and at least 0. Then validity depends
            // only on whether any message text remains, so 0.1 and 0.01 with an empty message give
            // true.
            if (uut.Resolution.HasValue && uut.Resolution.Value >= 0 && uut.Resolution2.HasValue && uut.Resolution2.Value >= 0)
            {
                if (message.Length > 0) isValid = false;
                else isValid = true;
            }
            else
            {
                // ErrorHeader is used as a format string, with SequenceNumber as argument 0 and
                // the LANG_UUT_SIGNIFICANTFIGURES text as argument 1. For example, a null
                // Resolution2 appends this line and returns false.
                message += string.Format(ErrorHeader + "{1}" + Environment.NewLine,
                          uut.SequenceNumber, LanguageHelper.Instance.GetString("LANG_UUT_SIGNIFICANTFIGURES"));
                isValid = false;
            }
            return isValid;
        }
    }
}
