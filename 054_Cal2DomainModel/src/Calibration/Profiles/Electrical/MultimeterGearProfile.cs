/*
 * Describes one meter gear and the ranges it offers, as a serializable, bindable model. GearID is
 * fixed at construction and resolves lazily to a MultimeterGear. The IsMultiGear and IsOhmGear
 * flags test that gear by its ID. GetMultimeterGearRanges filters the ranges by test item, and
 * Equals compares the gear ID and then the ranges in order.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Windows.Mvvm;
using Cal2.Metro;
using Cal2.DomainModel.Common;
using System.Collections.Generic;
using Cal2.DomainModel.Multimeter;
using System;

namespace Cal2.DomainModel.Calibration.Profiles.Electrical
{
    [Serializable]
    public class MultimeterGearProfile : SimpleViewModel
    {

        #region Properties

        private ushort _GearID;

        public ushort GearID
        {
            // Read-only, and only the gearID constructor assigns it, so the parameterless
            // constructor leaves it at 0.
            get { return _GearID; }
        }

        private ObservableCollection<MultimeterGearRange> _Ranges;

        public ObservableCollection<MultimeterGearRange> Ranges
        {
            get { return _Ranges; }
            set { SetPropertyValue(ref _Ranges, value, () => Ranges); }
        }

        private MultimeterGearRange _SelectedRange = null;

        public MultimeterGearRange SelectedRange
        {
            get { return _SelectedRange; }
            set { SetPropertyValue(ref _SelectedRange, value, () => SelectedRange); }
        }

        [NonSerialized]
        private MultimeterGear _Gear;

        public MultimeterGear Gear
        {
            get
            {
                // The gear is cached after the first lookup. Since GearID cannot change after
                // construction the cache stays valid, and because the field is not serialized the
                // lookup runs again after deserialization.
                if (_Gear == null)
                {
                    _Gear = MultimeterGear.GetMultimeterGearByID(GearID);
                }
                return _Gear;
            }
        }

        [NonSerialized]
        private List<int> _MultiGearIds;

        public List<int> MultiGearIds
        {
            get
            {
                if (_MultiGearIds == null)
                {
                    // Built on first use and not serialized. IsMultiGear checks the gear's ID
                    // against this list.
                    _MultiGearIds = new List<int>() { 5, 6, 13, 14, 15 };
                }
                return _MultiGearIds;
            }
        }

        public bool IsMultiGear
        {
            get
            {
                // A gear ID with no matching MultimeterGear gives false here instead of throwing.
                if (Gear == null)
                    return false;
                return MultiGearIds.Contains(Gear.ID);
            }
        }

        public bool IsOhmGear
        {
            get
            {
                if (Gear == null)
                    return false;
                return Gear.ID == 16;
            }
        }

        #endregion

        #region Constructors

        public MultimeterGearProfile()
        {
            // Ranges starts empty rather than null, and both constructors go through here, so a
            // new profile always has a collection to filter.
            Ranges = new ObservableCollection<MultimeterGearRange>();
        }

        public MultimeterGearProfile(ushort gearID) : this()
        {
            _GearID = gearID;
        }

        #endregion

        /// <summary>
        /// 根据传入的测量项获取相应的档位范围
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public ObservableCollection<MultimeterGearRange> GetMultimeterGearRanges(MultimeterTestItem item)
        {
            ObservableCollection<MultimeterGearRange> ranges = new ObservableCollection<MultimeterGearRange>();
            // Matches by test item ID, not by object identity. No match returns an empty
            // collection, never null, and the results are the profile's own range objects.
            List<MultimeterGearRange> multiGearRanges = Ranges
                .Where<MultimeterGearRange>(t => t.TestItem.ID == item.ID).ToList<MultimeterGearRange>();
            if (multiGearRanges.Count > 0)
            {
                multiGearRanges.ForEach((r) =>
                {
                    ranges.Add(r);
                });
            }
            return ranges;
        }


        /// <summary>
        /// 判断两个档位是否相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            MultimeterGearProfile profile = obj as MultimeterGearProfile;
            if (profile == null)
                return false;
            if (this.GearID != profile.GearID)
                return false;
            // Ranges are compared pairwise in order, so the same ranges in another order are
            // unequal. When either side's Ranges is null, only GearID decides.
            if (this.Ranges != null && profile.Ranges != null)
            {
                if (this.Ranges.Count != profile.Ranges.Count)
                    return false;
                for (int i = 0; i < this.Ranges.Count; i++)
                {
                    if (!this.Ranges[i].Equals(profile.Ranges[i]))
                        return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
