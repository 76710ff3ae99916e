/*
 * Holds the point settings for one test item: its id and name, calibration points, division
 * method, cycles and set-point counts, plus enabled and checked flags. Assigning a new Points
 * collection rebuilds the comma-joined PointsText. RefreshData rebuilds that text too, then
 * validates each point and stops at the first invalid one with an error message. IsShowTestItem is
 * derived from Enabled and IsChecked, and both setters raise its change notification so that bound
 * views refresh.
 */
using System;
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Windows.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using System.Linq;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using System.Text;

namespace Cal2.DomainModel.Calibration.Profiles
{
    [Serializable]
    public class TestItemCalibrationPointSettings : SimpleViewModel, ICheckedObject
    {
        /// <summary>
        /// The test items whose names serve as their TestItemID (and calibration item code).
        /// </summary>
        public enum EnumTestItemID
        {
            Stability,
            ReadingError,
            ControlStability,
            OverUnderShoot,
            StableDurationTime,
        }

        private string _TestItemID;
        private string _TestItemName;
        private ObservableCollection<CalibrationPointInfo> _Points;
        private string _PointsText;
        private CalibrationPointDivisionMethod _PointDivisionMethod;
        private int _Cycles;
        private int _SetPointNumber;
        private int _NegativeSetPointNumber;
        /// <summary>
        /// Enabled and IsPointsItem default to true and ContainPercent10 to false, so a new item
        /// reports IsShowTestItem as true as soon as IsChecked is set.
        /// </summary>
        private bool _ContainPercent10 = false;
        private bool _Enabled = true;
        private bool _IsPointsItem = true;
        private bool _IsChecked;

        public string TestItemID
        {
            get { return _TestItemID; }
            set
            {
                SetPropertyValue(ref _TestItemID, value, "TestItemID");
            }
        }

        public string TestItemName
        {
            get { return _TestItemName; }
            set
            {
                SetPropertyValue(ref _TestItemName, value, "TestItemName");
            }
        }

        public ObservableCollection<CalibrationPointInfo> Points
        {
            get { return _Points; }
            set
            {
                // PointsText is rebuilt only when a different collection is assigned. Adding or
                // editing points inside the same collection leaves it stale until SetPointsText or
                // RefreshData is called.
                if (SetPropertyValue(ref _Points, value, "Points"))
                {
                    SetPointsText(value);
                }
            }
        }

        public string PointsText
        {
            get { return _PointsText; }
            set
            {
                SetPropertyValue(ref _PointsText, value, "PointsText");
            }
        }

        /// <summary>
        /// 初始化点描述，依据Points解析为点配置描述
        /// </summary>
        public void SetPointsText(ObservableCollection<CalibrationPointInfo> points)
        {
            // Null or empty input yields an empty string. Otherwise each point's GetPointInfo text
            // is joined with "," and no spaces, e.g. "10" and "20" become "10,20".
            if (points == null || points.Count == 0)
                PointsText = "";
            else
            {
                List<string> ps = new List<string>();
                foreach (CalibrationPointInfo point in points)
                {
                    ps.Add(point.GetPointInfo());
                }
                PointsText = string.Join(",", ps);
            }
        }

        public CalibrationPointDivisionMethod DivisionMethod
        {
            get { return _PointDivisionMethod; }
            set
            {
                SetPropertyValue(ref _PointDivisionMethod, value, "DivisionMethod");
            }
        }

        public int Cycles
        {
            get { return _Cycles; }
            set
            {
                SetPropertyValue(ref _Cycles, value, "Cycles");
            }
        }

        public int SetPointNumber
        {
            get { return _SetPointNumber; }
            set
            {
                SetPropertyValue(ref _SetPointNumber, value, "SetPointNumber");
            }
        }

        public int NegativeSetPointNumber
        {
            get { return _NegativeSetPointNumber; }
            set
            {
                SetPropertyValue(ref _NegativeSetPointNumber, value, "NegativeSetPointNumber");
            }
        }

        public bool ContainPercent10
        {
            get { return _ContainPercent10; }
            set
            {
                SetPropertyValue(ref _ContainPercent10, value, "ContainPercent10");
            }
        }

        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                if (SetPropertyValue(ref _Enabled, value, "Enabled"))
                {
                    // IsShowTestItem has no backing field, so both Enabled and IsChecked must
                    // raise its notification whenever they actually change.
                    RaisePropertyChanged("IsShowTestItem");
                }
            }
        }

        public bool IsPointsItem
        {
            get { return _IsPointsItem; }
            set
            {
                SetPropertyValue(ref _IsPointsItem, value, "IsPointsItem");
            }
        }

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (SetPropertyValue(ref _IsChecked, value, "IsChecked"))
                {
                    RaisePropertyChanged("IsShowTestItem");
                }
            }
        }

        public bool IsShowTestItem
        {
            get { return Enabled && IsChecked; }
        }

        public bool RefreshData()
        {
            // The text is refreshed first, so it matches Points even when the method then returns
            // false for a null or empty list.
            SetPointsText(Points);
            if (Points == null || Points.Count == 0)
                return false;

            foreach (CalibrationPointInfo point in Points)
            {
                // Each point refreshes itself. The first failure shows a localized error naming
                // that point and returns false, so the later points are not refreshed.
                if (!point.RefreshData())
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), point.GetPointInfo()));
                    return false;
                }
            }
            return true;
        }
    }
}
