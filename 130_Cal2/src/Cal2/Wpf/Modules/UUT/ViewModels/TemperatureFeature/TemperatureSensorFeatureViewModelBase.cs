/*
 * Abstract base for temperature sensor feature view models that manages calibration levels,
 * accuracy types and display resolutions. The constructor adds three accuracy types, defaults new
 * or unknown UUTs to ACalLevel and binds AccuracyChangedCommand to RefreshDeltaTCRTolerance. When
 * the sub-type changes, the level list is reloaded for the new sub-type and the UUT's level is
 * re-matched by LevelID, falling back to the first entry, while the UUT's resolutions are
 * preserved. IsValidResolution checks that both resolutions are present and non-negative.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Linq;
using System.Text;
using Cal2.DataAccess.DataClass;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using DelegateCommand = Cal2.Windows.Mvvm.DelegateCommand;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    public abstract class TemperatureSensorFeatureViewModelBase : TemperatureFeatureViewModel
    {
        /// <summary>精度更改命令
        /// </summary>
        public IDelegateCommand AccuracyChangedCommand
        {
            get;
            private set;
        }

        public TemperatureSensorFeatureViewModelBase(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // Appended after whatever the base constructor put in the list, in the order
            // ACalLevel, Custom, FixedValue.
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.ACalLevel);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);

            // ACalLevel replaces the stored type only for a new, not-latest UUT or when the stored
            // type is unknown.
            if ((this.UUT.IsNew && !this.UUT.IsLatestUUT) || this.UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                this.UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.ACalLevel;
            }
            AccuracyChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand(RefreshDeltaTCRTolerance);
        }

        protected override void GraurationTypeChanged()
        {
            // Order matters: the list is reloaded first, and then SetUUTCalLevels re-matches the
            // level against the new list.
            RefreshCalLevelList(this.GraurationType);
            this.SetUUTCalLevels(this.UUT);
        }

        protected override void RefreshCalLevelList(UUTType graurationType)
        {
            // Both resolutions and the current level ID are captured before the list and level are
            // replaced. The resolutions are restored at the end when they had values, so a level
            // change does not overwrite resolutions already on the UUT.
            double? uutResolution2 = this.UUT.UUTResolution2;
            double? uutResolution = this.UUT.UUTResolution;
            string levelID = "";
            if (this.UUT.TemperatureCalibrationLevel != null)
                levelID = this.UUT.TemperatureCalibrationLevel.LevelID;

            this.UUT.CalLevelList = TemperatureUUTCalibrationLevelDAO.GetEnableData(UUT.CurrentUUTType, graurationType);
            // The UnKnown level is appended to the end of the loaded list when missing, so it
            // follows the enabled levels.
            if (!this.UUT.CalLevelList.Contains(TemperatureUUTCalibrationLevel.UnKnown))
                this.UUT.CalLevelList.Add(TemperatureUUTCalibrationLevel.UnKnown);

            if (this.UUT.CalLevelList != null && this.UUT.CalLevelList.Count > 0)
            {
                // With no previous level, the first entry is chosen. Otherwise the entry with the
                // same LevelID is used, falling back to the first, so a saved ID missing from the
                // new list gives entry 0.
                if (String.IsNullOrEmpty(levelID))
                {
                    this.UUT.TemperatureCalibrationLevel = this.UUT.CalLevelList[0];
                }
                else
                {
                    this.UUT.TemperatureCalibrationLevel = this.UUT.CalLevelList.FirstOrDefault(t => t.LevelID == levelID);
                    if (this.UUT.TemperatureCalibrationLevel == null)
                        this.UUT.TemperatureCalibrationLevel = this.UUT.CalLevelList[0];
                }
            }
            else
            {
                this.UUT.TemperatureCalibrationLevel = null;
            }

            if (uutResolution2.HasValue)
                this.UUT.UUTResolution2 = uutResolution2;
            if (uutResolution.HasValue)
                this.UUT.UUTResolution = uutResolution;
        }

        protected virtual void SetUUTCalLevels(Cal2.DomainModel.UUT uut)
        {
            // Does nothing for a UUT without a sub-type ID.
            if (uut.UUTSubTypeID.HasValue)
            {
                if (!uut.CalLevelList.Contains(TemperatureUUTCalibrationLevel.UnKnown))
                    uut.CalLevelList.Add(TemperatureUUTCalibrationLevel.UnKnown);
                string calLevelID = String.Empty;
                if (uut.TemperatureCalibrationLevel != null)
                    calLevelID = uut.TemperatureCalibrationLevel.LevelID;
                if (uut.CalLevelList != null && uut.CalLevelList.Count > 0)
                {
                    // An empty current ID skips the lookup and keeps the current level if one is
                    // set. Only a null level, or an ID with no match, falls back to the first
                    // entry.
                    if (!String.IsNullOrEmpty(calLevelID))
                    {
                        uut.TemperatureCalibrationLevel = uut.CalLevelList.FirstOrDefault(t => t.LevelID == calLevelID);
                    }
                    if (uut.TemperatureCalibrationLevel == null)
                    {
                        uut.TemperatureCalibrationLevel = uut.CalLevelList[0];
                    }
                }
            }
        }

        /// <summary>
        /// 验证分辨率是否有效
        /// </summary>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>是否有效</returns>
        public override bool IsValidResolution(StringBuilder errorMsg)
        {
            // Checks Resolution and Resolution2, not the UUTResolution properties set elsewhere
            // here, and each must have a value of 0 or more. For example, Resolution = 2 and
            // Resolution2 = null append one message and return false.
            bool validResolution1 = (UUT.Resolution.HasValue) && (UUT.Resolution.Value >= 0.0);
            bool validResolution2 = (UUT.Resolution2.HasValue) && (UUT.Resolution2.Value >= 0.0);
            if (!validResolution1 || !validResolution2)
            {
                errorMsg.AppendLine(LanguageHelper.Instance.GetString("LANG_UUT_INVALID_NUMBER_OF_SIGNIFICANT_DIGIT"));
            }
            return (validResolution1 && validResolution2);
        }

        /// <summary>
        /// 根据校准等级刷新分辨率
        /// </summary>
        public virtual void RefreshDeltaTCRTolerance()
        {
            // Without a calibration level, the resolutions stay as they are.
            if (this.UUT.TemperatureCalibrationLevel != null)
            {
                // DecimalDigits goes to UUTResolution2 and DecimalDigits2 goes to UUTResolution; a
                // null digit count clears the matching resolution.
                UUT.UUTResolution2 = UUT.TemperatureCalibrationLevel.DecimalDigits == null ?
                                        null : UUT.TemperatureCalibrationLevel.DecimalDigits;
                UUT.UUTResolution = UUT.TemperatureCalibrationLevel.DecimalDigits2 == null ?
                                        null : UUT.TemperatureCalibrationLevel.DecimalDigits2;
            }
        }
    }
}
