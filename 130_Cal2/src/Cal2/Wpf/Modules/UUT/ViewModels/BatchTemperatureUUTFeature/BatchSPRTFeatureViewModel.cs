/*
 * Drives batch entry of temperature UUTs whose accuracy is normally chosen by calibration level.
 * The view binds to fixed lists of LR and HR types, and the selected types set a UUT's lower and
 * upper input limits. CreatNewUUT makes sure each UUT has a level list, then, for new or
 * unknown-type records, selects ACalLevel, resolves the stored level ID against that list and
 * derives the range. AccuracyChangedCommand rebuilds the given UUT's stored calibration profile
 * from its default profile.
 */
using System.Collections.Generic;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Util;

// 批量脉管SPRT2_100UUT功能类
namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    class BatchSPRTFeatureViewModel:BatchTemperatureFeatureViewModel
    {
        /// <summary>
        /// LR types offered in the view; the selected one sets the lower input limit in
        /// CreatNewUUT.
        /// </summary>
        private  List<SPRT_LR_Type> _LRTypeList = new List<SPRT_LR_Type>()
        {
            SPRT_LR_Type.LR659_4Probe,
            SPRT_LR_Type.LR659KProbe,
            SPRT_LR_Type.STP100_420,
        };
        /// <summary>
        /// 需要显示的 LR 类型
        /// </summary>
        public List<SPRT_LR_Type> LRTypeList
        {
            get { return _LRTypeList; }
        }

        /// <summary>
        /// HR types offered in the view; the selected one sets the upper input limit in
        /// CreatNewUUT.
        /// </summary>
        private List<SPRT_HR_Type> _HRTypeList = new List<SPRT_HR_Type>()
        {
            SPRT_HR_Type.HRBlack, 
            SPRT_HR_Type.HRCrimson,
            SPRT_HR_Type.HRGrey,
            SPRT_HR_Type.HRPink,
            SPRT_HR_Type.HRPurple,
            SPRT_HR_Type.HRRed,
        };
        /// <summary>
        /// 需要显示的 SPRT_HR_Type 类型
        /// </summary>
        public List<SPRT_HR_Type> HRTypeList
        {
            get { return _HRTypeList; }
        }

        /// <summary>
        /// 显示二等基准
        /// </summary>
        private bool _IsShowCalLevelManager=false;
        /// <summary>
        /// 显示二等基准
        /// </summary>
        public bool IsShowCalLevelManager
        {
            get { return _IsShowCalLevelManager; }
            set { SetPropertyValue(ref _IsShowCalLevelManager, value,"IsShowCalLevelManager"); }
        }

        public IDelegateCommand AccuracyChangedCommand { get; private set; }

        public BatchSPRTFeatureViewModel(Wpf.ModuleBase.UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            //溯源等级支持选项
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.ACalLevel);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            // The command is typed to UUT, so the view must pass the UUT as the command parameter
            // for AccuracyChanged to receive it.
            AccuracyChangedCommand = new DelegateCommand<DomainModel.UUT>(AccuracyChanged);
            // Called after the accuracy types and the command exist.
            Add();
        }

        public override DomainModel.UUT CreatNewUUT()
        {
            var uut = base.CreatNewUUT();
            //列表为空，默认Level
            if (uut.CalLevelList == null)
                uut.CalLevelList = new ObservableCollection<TemperatureUUTCalibrationLevel>();
            // The null check above guarantees a list here; an empty list, whether new or loaded,
            // gets the three default levels in this order, so index 0 is WorkingStandard.
            if (uut.CalLevelList.Count == 0)
            {
                uut.CalLevelList.Add(TemperatureUUTCalibrationLevel.WorkingStandard);
                uut.CalLevelList.Add(TemperatureUUTCalibrationLevel.ClassOne);
                uut.CalLevelList.Add(TemperatureUUTCalibrationLevel.ClassTwo);
            }

            // Only new records not marked latest, or records with an unknown type, are reset; an
            // existing record with a known type keeps its stored level and range.
            if ((uut.IsNew && !uut.IsLatestUUT) || uut.SelectedTemperatureAccuracyType.IsUnknown()) //1.0.9.0编辑状态,确定类型
            {
                uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.ACalLevel;
                //溯源等级 从ComBox中获取确切值
                if (uut.TMPLevelID != null)
                    uut.TemperatureCalibrationLevel = uut.CalLevelList.FirstOrDefault(t => t.LevelID == uut.TMPLevelID);
                //量程限 相关，LR对应的下限，HR对应的上限
                uut.InputSignalURV = ConverterSPRT_HR_TypeToRangeHelper.ConverterHRTypeToRangUpper(uut.HRType);
                // Inside this branch the range always follows the current HR and LR types and
                // overwrites any limits already entered.
                uut.InputSignalLRV = ConverterSPRT_LR_TypeToRangeHelper.ConverterLRTypeToRangLower(uut.LRType);

                #region 如果默认是空的,则选第一项
                // If TMPLevelID is null or matches no level in the list, the first level is used,
                // which is WorkingStandard when the list was filled above.
                if (uut.TemperatureCalibrationLevel == null)
                {
                    uut.TemperatureCalibrationLevel = uut.CalLevelList[0];
                }
                #endregion
            }
            return uut;
        }

        /// <summary>
        /// 溯源等级类型变化，需要重置 CalProfile数据
        /// </summary>
        /// <param name="uut"></param>
        public virtual void AccuracyChanged(DomainModel.UUT uut)
        {
            //合理的捕捉其中异常，保证用户体验。
            try
            {
                // Builds the default profile from the UUT's current settings and stores it in
                // binary-serialized form.
                var profile = Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile
                    .GetDefaultCalibrationProfile(uut);
                // The assignment happens only after both steps succeed; if either throws, the
                // exception is caught and CalProfileData keeps its previous value.
                uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
            }
            catch
            {
            }
        }
    }
}
