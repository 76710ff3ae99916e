/*
 * Holds one search condition for a DUT field: its name, condition text, visibility and display
 * position. Each setter goes through SetPropertyValue, and Clone returns the copy made by
 * CloneHelper.CloneObject.
 */
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using System;

namespace PlatformUUTSearch.ViewModels
{
    public class SearchDutConditionConfig : Cal2.Windows.Mvvm.SimpleViewModel,ICloneable
    {
        #region DUT字段检索条件依据

        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        private string _ConditionString;

        public string ConditionString
        {
            get { return _ConditionString; }
            set { SetPropertyValue(ref _ConditionString, value, () => ConditionString); }
        }

        private bool _IsVisible;

        public bool IsVisible
        {
            get { return _IsVisible; }
            set { SetPropertyValue(ref _IsVisible, value, () => IsVisible); }
        }

        private int _DisplayIndex;

        public int DisplayIndex
        {
            get { return _DisplayIndex; }
            set { SetPropertyValue(ref _DisplayIndex, value, () => DisplayIndex); }
        }

        #endregion


        /// <summary>
        /// Returns object, so callers cast the result with as. The manager uses these copies to
        /// build defaults, and the settings view model uses them to keep its original state.
        /// </summary>
        public object Clone()
        {
            return CloneHelper.CloneObject(this);
        }
    }
}
