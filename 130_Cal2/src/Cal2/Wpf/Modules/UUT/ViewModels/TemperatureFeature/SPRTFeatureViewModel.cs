/*
 * Edits a UUT that is a standard platinum resistance thermometer, where the user picks a low-range
 * type and a high-range type from fixed lists. Each type setter copies the value onto the UUT and
 * rebuilds the window's calibration profile from it, so changing either type discards the current
 * profile. The constructor makes sure the UUT has calibration levels, resolves its saved level,
 * derives a new UUT's range from the two types, and then replays both types through the setters.
 * RefreshDeltaTCRTolerance marks which indicator points include self-heating, based on the chosen
 * calibration level. SetDataToUUT copies both types back to the UUT.
 */
using Cal2.MetrologyBase.Temperatures.Conversions;
using System.Collections.Generic;
using System.Linq;
using System;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    [DUTFeatureViewModel("200500")]
    public class SPRTFeatureViewModel : TemperatureSensorFeatureViewModelBase
    {
        public List<Cal2.MetrologyBase.Temperatures.Conversions.SPRT_LR_Type> LRTypeList
        {
            get { return this._LRTypeList; }
        }

        public List<Cal2.MetrologyBase.Temperatures.Conversions.SPRT_HR_Type> HRTypeList
        {
            get { return this._HRTypeList; }
        }
        private Cal2.MetrologyBase.Temperatures.Conversions.SPRT_LR_Type _LRType;

        public Cal2.MetrologyBase.Temperatures.Conversions.SPRT_LR_Type LRType
        {
            get { return _LRType; }
            set
            {
                // The profile is rebuilt from the whole UUT, so UUT.LRType must be updated before
                // that call, as it is here.
                SetPropertyValue(ref this._LRType, value, "LRType");

                if(UUT!=null)
                {
                	UUT.LRType = value;
                    if (DUTWindowVM != null)
                        DUTWindowVM.UUTProfile = TemperatureDUTCalibrationProfile.GetDefaultCalibrationProfile(UUT);
                }

            }
        }

        private Cal2.MetrologyBase.Temperatures.Conversions.SPRT_HR_Type _HRType;

        public Cal2.MetrologyBase.Temperatures.Conversions.SPRT_HR_Type HRType
        {
            get { return _HRType; }
            set
            {
                // Same pattern as LRType: the UUT is updated first, then the profile is rebuilt
                // from it.
                SetPropertyValue(ref this._HRType, value, "HRType");
                
				if(UUT!=null)
                {
                    if (UUT != null)
                        UUT.HRType = value;
                    if (DUTWindowVM != null)
                        DUTWindowVM.UUTProfile = TemperatureDUTCalibrationProfile.GetDefaultCalibrationProfile(UUT);
                }
            }
        }

        private readonly List<SPRT_LR_Type> _LRTypeList = new List<SPRT_LR_Type>
        {
        	SPRT_LR_Type.HRO__5_85_1_1_0925,
            SPRT_LR_Type.PRT_25, 
            SPRT_LR_Type.PRT_100
        };

        private readonly List<SPRT_HR_Type> _HRTypeList = new List<SPRT_HR_Type>
        {
            SPRT_HR_Type.HRT_259,
            SPRT_HR_Type.HRT_420,
            SPRT_HR_Type.HRT_804_15,
            SPRT_HR_Type.HRT_419_527_15,
            SPRT_HR_Type.HRIPI_419_527_15,
            SPRT_HR_Type.HRT_230_00 
        };

        #region 是否显示自动温度校准管理
        private bool _IsShowCalLevelManager = false;

        /// <summary>
        /// 是否显示自动温度校准管理
        /// </summary>
        public bool IsShowCalLevelManager
        {
            get { return _IsShowCalLevelManager; }
            set
            {
                SetPropertyValue(ref _IsShowCalLevelManager, value);
            }
        }
        #endregion

        public SPRTFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, Cal2.DomainModel.TestConfiguration.UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // Guarantees a non-null level list. An empty list is filled with the three standard
            // levels in order, so in that case index 0 is WorkingStandard.
            if(this.UUT.CalLevelList == null)
                this.UUT.CalLevelList = new ObservableCollection<TemperatureUUTCalibrationLevel>();

            if(this.UUT.CalLevelList.Count == 0)
            {
                this.UUT.CalLevelList.Add(TemperatureUUTCalibrationLevel.WorkingStandard);
                this.UUT.CalLevelList.Add(TemperatureUUTCalibrationLevel.ClassOne);
                this.UUT.CalLevelList.Add(TemperatureUUTCalibrationLevel.ClassTwo);
            }

            // Resolves the saved level ID against the list. An ID with no matching level sets
            // TemperatureCalibrationLevel to null.
            if(this.UUT.TMPLevelID!=null)
                this.UUT.TemperatureCalibrationLevel = this.UUT.CalLevelList.FirstOrDefault(t => t.LevelID == this.UUT.TMPLevelID);

            // Only for a UUT that is new and not flagged IsLatestUUT. Here any stored input range
            // is overwritten, and a missing level falls back to the first list entry.
            if (UUT.IsNew && !UUT.IsLatestUUT)
            {
                // The range limits are derived from the UUT's saved HRType and LRType.
                this.UUT.InputSignalURV = ConverterSPRT_HR_TypeToRangeHelper.ConverterHRTypeToRangUpper(this.UUT.HRType);
                this.UUT.InputSignalLRV = ConverterSPRT_LR_TypeToRangeHelper.ConverterLRTypeToRangLower(this.UUT.LRType);

                if(this.UUT.TemperatureCalibrationLevel == null)
                    this.UUT.TemperatureCalibrationLevel = this.UUT.CalLevelList[0];
            }

            // Replays the saved types through the setters to sync the bound properties. With a
            // window present this rebuilds the profile twice. UUT.LRType already holds the saved
            // value during the first rebuild, so both profiles are built from the same pair of
            // types.
            this.HRType = this.UUT.HRType;
            this.LRType = this.UUT.LRType;

            // This class overrides GraurationTypeChanged with an empty body, so picking the first
            // sub-type triggers nothing here.
            this.GraurationType = this.UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
             
        }

        protected override void GraurationTypeChanged()
        {

        }

        /// <summary>
        /// Returns without changes in any of these cases: there is no window, the profile is not a
        /// temperature profile, the profile has no test items, no Indicator item exists, or no
        /// calibration level is chosen.
        /// </summary>
        public override void RefreshDeltaTCRTolerance()
        {
            if (DUTWindowVM == null)
            {
                return;
            }

            if (!(DUTWindowVM.UUTProfile is TemperatureDUTCalibrationProfile))
            {
                return;
            }
            var profile = DUTWindowVM.UUTProfile as TemperatureDUTCalibrationProfile;
            if (!(profile != null && profile.TestItems != null && profile.TestItems.Count != 0))
            {
                return;
            }
            if (!profile.TestItems.Any(t => t.Type == TemperatureCalibrationItemType.Indicator)
                || this.UUT.TemperatureCalibrationLevel == null
                )
            {
                return;
            }
            
            // Only the first Indicator item's points are changed; any later Indicator items keep
            // their flags.
            var pointList = profile.TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Indicator)
                .Points;
            

            // Levels are compared by LevelID, not by reference. For example, at ClassOne with
            // points 0.01, 100 and 231.928, only the 0.01 point is flagged; at WorkingStandard all
            // three points are flagged.
            if (this.UUT.TemperatureCalibrationLevel.LevelID==  TemperatureUUTCalibrationLevel.WorkingStandard.LevelID)
            {
                foreach (var item in pointList)
                {
                    item.IsCalSelfHeatingEffect = true;
                }
            }
            else
            {
                foreach (var item in pointList)
                {
                    // Every point is reassigned, so points flagged earlier lose the flag unless
                    // their set point equals 0.01 exactly.
                    item.IsCalSelfHeatingEffect = item.SetPoint == 0.01;
                }
            }
        }


        /// <summary>
        /// Copies only the two types back. The level and range were already written to the UUT
        /// directly.
        /// </summary>
        public override void SetDataToUUT()
        {
            this.UUT.HRType = this.HRType;
            this.UUT.LRType = this.LRType;
        }
    }
}
