/*
 * Keeps one collection of temperature calibration levels for the whole UUT type, shared by every
 * bound UUT row, and keeps each row's chosen level valid against it. The constructor loads all
 * stored levels for the type, and RefershCalLevelsList later reloads the same collection in place,
 * so rows already bound to it see the new contents. RefershUUTCalLevelsList saves each row's
 * LevelID, reloads, then restores the choice or falls back to the first level; SetUUTCalLevels
 * binds one row to the collection in the same way.
 */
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

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;
    internal class BatchTemperatureFeatureViewModel:BatchTemperatureUUTFeatureViewModelBase
    {
        /// <summary>
        /// One instance for the life of the view model; reloads clear and refill it rather than
        /// replace it, which keeps the references held by rows current.
        /// </summary>
        private ObservableCollection<TemperatureUUTCalibrationLevel> CalLevelsList { get; set; }
        public BatchTemperatureFeatureViewModel(UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
        {
             ObservableCollection<TemperatureUUTCalibrationLevel> datas = TemperatureUUTCalibrationLevelDAO.GetData(UUTType, null);
            CalLevelsList = new ObservableCollection<TemperatureUUTCalibrationLevel>(datas);
          
        }

        

        protected override void RefershUUTCalLevelsList()
        {
            //保存选择的graduation
            var levelIDList = new List<string>();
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
            RefershCalLevelsList();
            if (UUTList != null && UUTList.Count > 0)
            {
                for (var i = 0; i < UUTList.Count; i++)
                {
                    //uut的刻度变换了
                    if (UUTList[i].CalLevelList != null && UUTList[i].CalLevelList.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(levelIDList[i]))
                            UUTList[i].TemperatureCalibrationLevel = UUTList[i].CalLevelList.FirstOrDefault(t => t.LevelID == levelIDList[i]);
                        if (UUTList[i].TemperatureCalibrationLevel == null)
                            UUTList[i].TemperatureCalibrationLevel = UUTList[i].CalLevelList[0];
                    }
                    else
                    {
                        // A row with no levels to choose from has its choice cleared.
                        UUTList[i].TemperatureCalibrationLevel = null;
                    }
                }
            }
        }

        protected override void SetUUTCalLevels(UUT uut)
        {
            // An empty collection, for example one loaded when no levels existed yet, is reloaded
            // before the row is bound.
            if (CalLevelsList.Count == 0)
            {
                RefershCalLevelsList();
            }
            //记录下当前选择的值
            string calLevelID = string.Empty;
            if (uut.TemperatureCalibrationLevel != null)
                calLevelID = uut.TemperatureCalibrationLevel.LevelID;
            // The row gets the shared collection itself, not a copy.
            uut.CalLevelList = CalLevelsList;
            if (uut.CalLevelList != null && uut.CalLevelList.Count > 0)
            {
                //根据选择的值更新
                if (!string.IsNullOrEmpty(calLevelID))
                {
                    uut.TemperatureCalibrationLevel =
                        uut.CalLevelList.FirstOrDefault(t => t.LevelID == calLevelID);
                }

                // Unlike the sensor view model, there is no UnKnown entry here; the fallback is
                // the first loaded level.
                if (uut.TemperatureCalibrationLevel == null)
                {
                    uut.TemperatureCalibrationLevel = uut.CalLevelList[0];
                }
            }
        }

        private void RefershCalLevelsList()
        {
            // Clear runs even when the fetch returns null or nothing, which leaves the collection
            // empty.
            var m_dataList = TemperatureUUTCalibrationLevelDAO.GetData(UUTType, null);
            CalLevelsList.Clear();
            if (m_dataList != null && m_dataList.Count > 0)
            {
                foreach (var availableCalLevel in m_dataList)
                {
                    CalLevelsList.Add(availableCalLevel);
                }
            }
        }

        protected override bool ValidSingleUUTData(UUT uut, ref string message)
        {
            // Adds no checks of its own; the result and any message come from the base.
            var isValid = true;
            isValid = base.ValidSingleUUTData(uut, ref message);
            return isValid;
        }
    }
}
