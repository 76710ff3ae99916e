/*
 * Describes one position of a meter's rotary switch (name, angle, index, gear and range) as a
 * bindable, serializable model. Choosing a gear profile through SelectedGearProfile drives the
 * rest. It sets GearID, which updates IsOtherGear, copies the profile's ranges, picks the range
 * matching TempRange, and rebuilds Name from the gear's resource name and that range. TempRange,
 * Ranges and SelectedGearProfile are not serialized, so after deserialization they are null and
 * only the stored name, gear ID, flags and range remain.
 */
using Cal2.Metro;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using System;
using Cal2.Windows.Mvvm;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Multimeter;


namespace Cal2.DomainModel.Calibration.Profiles.Electrical
{
    [Serializable]
    public class GearPosition : SimpleViewModel
    {
        #region Properties

        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        private double _Angle;

        public double Angle
        {
            get { return _Angle; }
            set { SetPropertyValue(ref _Angle, value, () => Angle); }
        }

        private int _Index;

        public int Index
        {
            get { return _Index; }
            set { SetPropertyValue(ref _Index, value, () => Index); }
        }

        private bool _IsAutoGear = false;

        public bool IsAutoGear
        {
            get { return _IsAutoGear; }
            set { SetPropertyValue(ref _IsAutoGear, value, () => IsAutoGear); }
        }

        private ushort _GearID;

        public ushort GearID
        {
            get { return _GearID; }
            set 
            {
                SetPropertyValue(ref _GearID, value, () => GearID);
                // IsOtherGear is recomputed on every assignment, so it tracks whether GearID
                // equals the OtherGear ID. A value set on IsOtherGear directly is overwritten by
                // the next GearID write.
                if (GearID != MultimeterGear.OtherGear.ID)
                {
                    IsOtherGear = false;
                }
                else
                {
                    IsOtherGear = true;
                }
            }
        }

        public MultimeterGear Gear
        {
            get 
            {
                // Looked up from GearID on each read rather than cached, so it follows GearID
                // changes at once.
                return MultimeterGear.GetMultimeterGearByID(GearID);
            }
        }

        private bool _IsOtherGear = false;

        public bool IsOtherGear
        {
            get { return _IsOtherGear; }
            set { SetPropertyValue(ref _IsOtherGear, value, () => IsOtherGear); }
        }

        private PhysicalQuantity _Range;

        public PhysicalQuantity Range
        {
            get { return _Range; }
            set
            {
                SetPropertyValue(ref _Range, value, () => Range);
                // Auto gears keep their name. For fixed gears, a gear resource name X and a range
                // whose text is 20 V give the Name "X 20 V".
                if (value != null && !IsAutoGear)
                {
                    Name = Gear.ResxName + " " + Range.ToString();
                }
            }
        }

        [NonSerialized]
        private PhysicalQuantity _TempRange;

        public PhysicalQuantity TempRange
        {
            get { return _TempRange; }
            set { SetPropertyValue(ref _TempRange, value, () => TempRange); }
        }

        [NonSerialized]
        private ObservableCollection<PhysicalQuantity> _Ranges;

        public ObservableCollection<PhysicalQuantity> Ranges
        {
            get { return _Ranges; }
            set { SetPropertyValue(ref _Ranges, value, () => Ranges); }
        }

        [NonSerialized]
        private MultimeterGearProfile _SelectedGearProfile;

        public MultimeterGearProfile SelectedGearProfile
        {
            get { return _SelectedGearProfile; }
            set
            {
                SetPropertyValue(ref _SelectedGearProfile, value, () => SelectedGearProfile);
                if (value != null)
                {
                    // Captured before GearID changes, so the else branch below can tell whether
                    // the position was already on the other gear.
                    var isOtherGear = _GearID == MultimeterGear.OtherGear.ID;
                    GearID = value.GearID;
                    Ranges = new ObservableCollection<PhysicalQuantity>();
                    foreach (var item in value.Ranges)
                    {
                        // Ranges holds Clone() results rather than the profile's own range
                        // objects.
                        Ranges.Add(item.Range.Clone());
                    }
                    // Keeps the earlier range when an equal one (compared with ==) exists in the
                    // new profile; otherwise Range becomes null. This assignment also runs the
                    // Range setter, which already renames fixed gears.
                    Range = Ranges.FirstOrDefault(r => r == TempRange);
                    if (GearID != MultimeterGear.OtherGear.ID)
                    {
                        // Auto gears are named by the gear alone and fixed gears get the range
                        // appended. With no matching range, a fixed gear keeps its previous name.
                        if(IsAutoGear && Gear != null)
                            Name = Gear.ResxName;
                        if (!IsAutoGear && Range != null)
                            Name = Gear.ResxName + " " + Range.ToString();
                    }
                    else
                    {
                        // A name typed for the other gear survives reselecting the other gear. It
                        // is cleared only when switching into it from a different gear.
                        if(!isOtherGear)
                            Name = string.Empty;
                    }
                }
            }
        }

        #endregion
    }
}
