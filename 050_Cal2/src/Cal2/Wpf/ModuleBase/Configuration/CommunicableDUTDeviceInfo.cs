/*
 * Describes one communicable device under test as a bindable item. Each settable property goes
 * through the base SetPropertyValue. Logo, IsMulitChannel and IsUnknownDevice are worked out again
 * on each read, from those properties and from MeteorologicalDeviceHelper. Identity rests on
 * PrimaryKey alone, and Equals, GetHashCode and both operators share that rule. So two instances
 * with the same key compare equal whatever their other fields hold.
 */
using Cal2.Windows.Mvvm;
using System.Windows.Media.Imaging;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    public class CommunicableDUTDeviceInfo : SimpleViewModel
    {
        string _PrimaryKey;
        public string PrimaryKey
        {
            get { return _PrimaryKey; }
            set { SetPropertyValue(ref _PrimaryKey, value, () => this.PrimaryKey); }
        }

        int _DUTTypeID;
        public int DUTTypeID
        {
            get { return _DUTTypeID; }
            set { SetPropertyValue(ref _DUTTypeID, value, () => this.DUTTypeID); }
        }

        string _Model;
        public string Model
        {
            get { return _Model; }
            set { SetPropertyValue(ref _Model, value, () => this.Model); }
        }

        string _Manufacturer;
        public string Manufacturer
        {
            get { return _Manufacturer; }
            set { SetPropertyValue(ref _Manufacturer, value, () => this.Manufacturer); }
        }

        string _Description;
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, () => this.Description); }
        }

        string _DisplayName;
        public string DisplayName
        {
            get { return _DisplayName; }
            set { SetPropertyValue(ref _DisplayName, value, () => this.DisplayName); }
        }

        /// <summary>
        /// Starts at 1, so a new instance reads as single-channel until a count is set.
        /// </summary>
        int _ChannelCount = 1;
        public int ChannelCount
        {
            get { return _ChannelCount; }
            set { SetPropertyValue(ref _ChannelCount, value, () => this.ChannelCount); }
        }

        /// <summary>
        /// Starts at 1, in step with the default channel count.
        /// </summary>
        int _DefaultChannel = 1;
        public int DefaultChannel
        {
            get { return _DefaultChannel; }
            set { SetPropertyValue(ref _DefaultChannel, value, () => this.DefaultChannel); }
        }

        string _CommunicationLibrary;
        public string CommunicationLibrary
        {
            get { return _CommunicationLibrary; }
            set { SetPropertyValue(ref _CommunicationLibrary, value, () => this.CommunicationLibrary); }
        }

        string _LogoPath;
        public string LogoPath
        {
            get { return _LogoPath; }
            set { SetPropertyValue(ref _LogoPath, value, () => this.LogoPath); }
        }

        bool _IsSelected = false;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected, value, () => this.IsSelected); }
        }

        /// <summary>
        /// Has no setter and asks the helper for the image on every read. Returns null unless both
        /// LogoPath and CommunicationLibrary are non-empty.
        /// </summary>
        public BitmapImage Logo
        {
            get
            {
                if (!string.IsNullOrEmpty(LogoPath) && !string.IsNullOrEmpty(CommunicationLibrary))
                    return MeteorologicalDeviceHelper.GetDeviceImage(PrimaryKey.ToString(), CommunicationLibrary, LogoPath);
                return null;
            }
        }

        public bool IsMulitChannel
        {
            get
            {
                // True only for more than one channel; the default of 1, and counts of 0 or below,
                // give false.
                return this.ChannelCount > 1;
            }
        }

        public bool IsUnknownDevice
        {
            get
            {
                // Without an unknown-device entry in the file no device counts as unknown.
                CommunicableDUTDeviceInfo unknown = MeteorologicalDeviceHelper.UnknownDevice;
                return (unknown != null && this.PrimaryKey == unknown.PrimaryKey);
            }
        }

        public override string ToString()
        {
            // Returns DisplayName as it stands, so an instance with no display name yet shows
            // null.
            return DisplayName;
        }

        /// <summary>
        /// Any object of this type or a subclass with the same PrimaryKey is equal. Two instances
        /// whose keys are both null are also equal, because string == treats two nulls as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CommunicableDUTDeviceInfo)
            {
                CommunicableDUTDeviceInfo temp = (CommunicableDUTDeviceInfo)obj;
                return temp.PrimaryKey == this.PrimaryKey;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Uses the same key as Equals, with 0 for a null key. PrimaryKey should therefore not
            // change while an instance sits in a hash-based collection, or it would no longer be
            // found there.
            return this.PrimaryKey == null ? 0 : this.PrimaryKey.GetHashCode();
        }

        public static bool operator ==(CommunicableDUTDeviceInfo r1, CommunicableDUTDeviceInfo r2)
        {
            // The casts to object keep these null checks from calling this operator again. Two
            // nulls are equal, exactly one null is not, and otherwise the keys decide.
            if ((object)r1 != null && (object)r2 != null)
            {
                return r1.PrimaryKey == r2.PrimaryKey;
            }
            else if ((object)r1 == null && (object)r2 == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(CommunicableDUTDeviceInfo r1, CommunicableDUTDeviceInfo r2)
        {
            // Gives the exact opposite of == in each of the three cases: both present, both null,
            // one null.
            if ((object)r1 != null && (object)r2 != null)
            {
                return r1.PrimaryKey != r2.PrimaryKey;
            }
            else if ((object)r1 == null && (object)r2 == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
