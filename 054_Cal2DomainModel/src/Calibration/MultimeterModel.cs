/*
 * Describes one multimeter model: its identity and maker fields, a category, a display-bits byte,
 * ports, gear profiles and communication settings. GetMultimeterGearRanges collects the ranges
 * that each gear profile offers for a test item, and DisplayBitsType reads the byte as an enum.
 * Equals and GetHashCode compare models by their scalar fields, and Equals also compares the gear
 * profiles in order.
 */
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.Multimeter;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.DomainModel.Calibration
{
    [Serializable]
    public class MultimeterModel
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Manufacturer { get; set; }
        public string DeviceModel { get; set; }
        public MultimeterCategory Category { get; set; }
        public byte DisplayBits { get; set; }
        public List<MultimeterPortModel> Ports { get; set; }
        public List<MultimeterGearProfile> GearProfiles { get; set; }
        public MultimeterGearPositionInfo GearPositionInfo { get; set; }
        public string Note { get; set; }
        public CommunicableModelInfo CommunicableModel { get; set; }
        public ComunicationInterfaceType CommunicableInterfaceType { get; set; }

        public ObservableCollection<MultimeterGearRange> GetMultimeterGearRanges(MultimeterTestItem item)
        {
            ObservableCollection<MultimeterGearRange> gearRanges = new ObservableCollection<MultimeterGearRange>();
            // With no gear profiles the result is an empty collection, never null. Profiles that
            // return no ranges add nothing, and the ranges keep profile order.
            if (this.GearProfiles != null)
            {
                this.GearProfiles.ForEach(gear =>
                {
                    var result = gear.GetMultimeterGearRanges(item);
                    if (result.Count > 0) gearRanges.AddRange(result);
                });
            }
            return gearRanges;
        }

        public DisplayBitsType DisplayBitsType
        {
            // Converts the raw byte with Enum.ToObject, which does not check that a member with
            // that value exists.
            get { return (DisplayBitsType)Enum.ToObject(typeof(DisplayBitsType), this.DisplayBits); }
        }

        public override bool Equals(object obj)
        {
            MultimeterModel objA = obj as MultimeterModel;
            // Ports, GearPositionInfo, CommunicableModel and CommunicableInterfaceType take no
            // part in equality.
            if (objA == null) return false;
            else if (this.ID != objA.ID ||
                this.Name != objA.Name ||
                this.Manufacturer != objA.Manufacturer ||
                this.DeviceModel != objA.DeviceModel ||
                this.Category != objA.Category ||
                this.DisplayBits != objA.DisplayBits || this.Note!= objA.Note)
            {
                return false;
            }
            else
            {
                // Gear profiles are compared index by index only when both lists exist; if either
                // list is null, this step is skipped and the models count as equal.
                if (this.GearProfiles != null && objA.GearProfiles != null)
                {
                    if (this.GearProfiles.Count != objA.GearProfiles.Count) return false;
                    for (int i = 0; i < this.GearProfiles.Count; i++)
                    {
                        if (!this.GearProfiles[i].Equals(objA.GearProfiles[i])) return false;
                    }
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Hashes the same scalar fields that Equals compares and leaves out the gear profiles,
            // so equal models always get the same hash. The unchecked block lets the multiply-add
            // wrap on overflow instead of throwing.
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + (this.ID == null ? 0 : this.ID.GetHashCode());
                hash = hash * 23 + (this.Name == null ? 0 : this.Name.GetHashCode());
                hash = hash * 23 + (this.Manufacturer == null ? 0 : this.Manufacturer.GetHashCode());
                hash = hash * 23 + (this.DeviceModel == null ? 0 : this.DeviceModel.GetHashCode());
                hash = hash * 23 + EqualityComparer<MultimeterCategory>.Default.GetHashCode(this.Category);
                hash = hash * 23 + this.DisplayBits.GetHashCode();
                hash = hash * 23 + (this.Note == null ? 0 : this.Note.GetHashCode());
                return hash;
            }
        }
    }
}
