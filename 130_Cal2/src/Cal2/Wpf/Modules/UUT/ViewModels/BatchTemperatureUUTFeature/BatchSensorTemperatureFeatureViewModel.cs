/*
 * Keeps, for each sensor UUT in the batch, the calibration levels that match its graduation sub
 * type and the level chosen from them. CalLevelsListDictionary holds one collection per sub type
 * ID, filled in the constructor from all stored levels and later topped up with enabled levels.
 * When the UUT list or a row's graduation changes, RefershUUTCalLevelsList saves each row's chosen
 * LevelID, tops up the dictionary and restores the choice; SetUUTCalLevels then hands a row its
 * sub type's collection and re-selects the saved level or falls back to UnKnown. Validation adds
 * graduation and level checks, and AccuracyChanged fills blank resolutions from the chosen level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Temperatures;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;
    internal class BatchSensorTemperatureFeatureViewModel:BatchTemperatureUUTFeatureViewModelBase
    {


        #region 公开属性

        /// <summary>
        /// Bound command that passes the edited UUT to AccuracyChanged.
        /// </summary>
        public IDelegateCommand AccuracyChangedCommand { get; private set; }
        #endregion 公开属性
        /// <summary>
        /// key:graduation_typeID
        /// value:UUTCalLevels
        /// </summary>
        private Dictionary<int, ObservableCollection<TemperatureUUTCalibrationLevel>> CalLevelsListDictionary = new Dictionary<int, ObservableCollection<TemperatureUUTCalibrationLevel>>();
        public BatchSensorTemperatureFeatureViewModel(UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            if (UUTType.SubUUTTypeList != null && UUTType.SubUUTTypeList.Count > 0)
            {
                // All stored levels are fetched once and split by sub type; a level whose
                // SubTypeIDList names several sub types is placed in each of their collections.
                var datas = TemperatureUUTCalibrationLevelDAO.GetData(UUTType, null);
                foreach (var tmd in UUTType.SubUUTTypeList)
                {
                    // SubTypeIDList holds IDs as strings, so the numeric ID is converted before
                    // matching.
                    var typeID = tmd.UUTTypeID.ToString();
                    var cls = new ObservableCollection<TemperatureUUTCalibrationLevel>(datas.Where(t => t.SubTypeIDList.Contains(typeID)));
                    CalLevelsListDictionary.Add(tmd.UUTTypeID, cls);
                }
            }
            AccuracyChangedCommand =
               new DelegateCommand<UUT>(AccuracyChanged);
        }


        public override void UUTListChangeMethod()
        {
            // Does nothing for a null or empty list; otherwise the per-sub-type collections are
            // refreshed first so every row is then bound against the topped-up lists.
            if (UUTList != null && UUTList.Count > 0)
            {
                RefershUUTCalLevelsList();
                foreach (var uut in UUTList)
                {
                    SetUUTCalLevels(uut);
                }
            }
        }

        protected override void GraduationTypeChanged(UUT uut)
        {
            // A graduation change refreshes the levels of every row before rebinding the edited
            // one.
            RefershUUTCalLevelsList();
            SetUUTCalLevels(uut);
        }

        protected override void RefershUUTCalLevelsList()
        {
            if (UUTType.SubUUTTypeList != null && UUTType.SubUUTTypeList.Count > 0)
            {
                //保存选择的graduation
                var levelIDList = new List<string>();
                // One entry is stored per row, empty when no level is chosen, so levelIDList[i]
                // lines up with UUTList[i] in the loop below.
                if (UUTList != null && UUTList.Count > 0)
                {
                    foreach (var uut in UUTList)
                    {
                        if (uut.TemperatureCalibrationLevel != null)
                        {
                            levelIDList.Add(uut.TemperatureCalibrationLevel.LevelID);
                        }
                        else
                        {
                            levelIDList.Add(string.Empty);
                        }
                    }
                }
                // Topping up only adds enabled levels not yet present; nothing is removed from the
                // collections.
                RefershCalLevelsListDictionary(UUTType.SubUUTTypeList?.ToList());
                if (UUTList != null && UUTList.Count > 0)
                {
                    for (var i = 0; i < UUTList.Count; i++)
                    {
                        //uut的刻度变换了
                        if (UUTList[i].CalLevelList != null && UUTList[i].CalLevelList.Count > 0)
                        {
                            // A saved ID not found in the row's list yields null here, and the
                            // next test then takes the first entry of that list.
                            if(!string.IsNullOrEmpty(levelIDList[i]))
                                UUTList[i].TemperatureCalibrationLevel = UUTList[i].CalLevelList.FirstOrDefault(t=>t.LevelID==levelIDList[i]);
                            if (UUTList[i].TemperatureCalibrationLevel == null)
                                UUTList[i].TemperatureCalibrationLevel = UUTList[i].CalLevelList[0];
                        }
                        else
                        {
                            // A row with no level list yet looks up its saved ID among the enabled
                            // levels of its own sub type instead, and gets null when none are
                            // returned.
                            var availableCalLevels = TemperatureUUTCalibrationLevelDAO.GetEnableData(UUTType, UUTList[i].UUTSubType);
                            if (availableCalLevels != null)
                                UUTList[i].TemperatureCalibrationLevel =availableCalLevels.FirstOrDefault(t => t.LevelID == levelIDList[i]);
                            else
                                UUTList[i].TemperatureCalibrationLevel = null;
                        }
                    }
                }
            }
        }

        protected override void SetUUTCalLevels(UUT uut)
        {
            if (uut.UUTSubTypeID != null && CalLevelsListDictionary[(int)uut.UUTSubTypeID] != null)
            {
                // An empty collection for the sub type is topped up from the enabled levels before
                // it is handed to the row.
                if (CalLevelsListDictionary[(int)uut.UUTSubTypeID].Count == 0)
                {
                    RefershCalLevelsListDictionary(new List<UUTType> { uut.UUTSubType });
                }

                //记录下当前选择的值
                string calLevelID = string.Empty;
                if (uut.TemperatureCalibrationLevel != null)
                    calLevelID = uut.TemperatureCalibrationLevel.LevelID;
                // The row receives the shared collection itself, so rows of one sub type hold the
                // same instance and the Contains test below adds UnKnown to it only once.
                uut.CalLevelList = CalLevelsListDictionary[(int)uut.UUTSubTypeID];
                // UnKnown goes after the levels already present, so the CalLevelList[0] fallback
                // in RefershUUTCalLevelsList picks a real level whenever the sub type had any at
                // this point.
                if (!uut.CalLevelList.Contains(TemperatureUUTCalibrationLevel.UnKnown))
                    uut.CalLevelList.Add(TemperatureUUTCalibrationLevel.UnKnown);
                if (uut.CalLevelList != null && uut.CalLevelList.Count > 0)
                {
                    //根据选择的值更新
                    if (!string.IsNullOrEmpty(calLevelID))
                    {
                        uut.TemperatureCalibrationLevel =
                            uut.CalLevelList.FirstOrDefault(t => t.LevelID == calLevelID);
                    }

                    // A missing saved level, or one no longer listed, becomes UnKnown, so after
                    // this step the row's level is never null.
                    if (uut.TemperatureCalibrationLevel == null)
                    {
                        uut.TemperatureCalibrationLevel = TemperatureUUTCalibrationLevel.UnKnown;
                    }
                }
            }
        }


        /// <summary>
        /// For each given graduation type, adds every enabled level listed for that type that its
        /// collection does not yet hold, matched by LevelID; levels that are no longer enabled stay
        /// in the collection.
        /// </summary>
        private void RefershCalLevelsListDictionary(List<UUTType> graduationTypes)
        {
            // A null list returns before the enabled levels are queried.
            if (graduationTypes == null)
                return ;
            // Enabled levels are fetched once for all given types rather than once per type.
            var availableCalLevels = TemperatureUUTCalibrationLevelDAO.GetEnableData(UUTType, null);

            foreach (var graduationType in graduationTypes??new List<UUTType>())
            {
                if (availableCalLevels != null && availableCalLevels.Count > 0)
                {

                    foreach (var availableCalLevel in availableCalLevels)
                    {
                        if (!CalLevelsListDictionary[graduationType.UUTTypeID].Any(t => t.LevelID == availableCalLevel.LevelID)
                            && availableCalLevel.SubTypeIDList.Contains(graduationType.UUTTypeID.ToString()))
                            CalLevelsListDictionary[graduationType.UUTTypeID].Add(availableCalLevel);
                    }
                }

            }
        }

        protected override bool ValidSingleUUTData(UUT uut, ref string message)
        {
            // Collects every problem instead of stopping at the first: the base checks run first,
            // then a missing graduation (not required for T_SPRT) and a missing level each append
            // a line formatted with the row's sequence number and clear isValid.
            var isValid = true;
            isValid = base.ValidSingleUUTData(uut, ref message);
            if (uut.UUTTypeID!=UUTTypeConstant.T_SPRT&&
                uut.UUTSubType == null)
            {
                message += string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_UUT_GRADUATION") + "\r\n", uut.SequenceNumber);
                isValid = false;
            }
            if (uut.TemperatureCalibrationLevel == null)
            {
                message += string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_UUT_CALLEVEL") + "\r\n", uut.SequenceNumber);
                isValid = false;
            }
            return isValid;
        }

        public virtual void AccuracyChanged(UUT uut)
        {
            // Fills only resolutions that are still null, so values already set are kept;
            // UUTResolution2 takes DecimalDigits and UUTResolution takes DecimalDigits2.
            if (uut.TemperatureCalibrationLevel != null)
            {
                uut.UUTResolution2 = uut.UUTResolution2 ?? uut.TemperatureCalibrationLevel.DecimalDigits;
                uut.UUTResolution = uut.UUTResolution ?? uut.TemperatureCalibrationLevel.DecimalDigits2;
            }


        }
    }
}
