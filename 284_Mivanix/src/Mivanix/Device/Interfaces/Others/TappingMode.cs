/*
 * Models a selectable tapping mode as a view model with an integer ID and a name. It provides two
 * shared static instances (IDs 10 and 20) and a factory that lists them. Equality depends on ID
 * alone. Only ID and name go into binary serialization, because the checked flag, description,
 * image URI and change callback are NonSerialized. Serialize turns the resulting bytes into
 * Base64. Setting IsChecked to true invokes the callback. Because the static instances are shared,
 * their checked state is seen by every holder.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using Cal2.Util;
using Cal2.Windows.Mvvm;

namespace Cal2.Device.Interfaces.Others
{
    [Serializable]
    public class TappingMode : SimpleViewModel
    {
        /// <summary>
        /// Starts as an empty string, so a mode built with the parameterless constructor has Name
        /// "" and ID 0.
        /// </summary>
        private string _Name="";

        private int _ID;
        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        public static TappingMode PrimaryTapMode { get; private set; }
        public static TappingMode SecondaryTapMode { get; private set; }

        /// <summary>
        /// Runs once before first use, so PrimaryTapMode and SecondaryTapMode are always set and
        /// remain the same two objects.
        /// </summary>
        static TappingMode()
        {
            PrimaryTapMode = new TappingMode(10, "Main Tapping Mode");
            SecondaryTapMode = new TappingMode(20, "Second Tapping Mode");
        }

        public TappingMode()
        {
        }

        public TappingMode(int id, string name)
        {
            this.ID = id;
            this.Name = name;
        }

        [NonSerialized]
        private bool _IsChecked;

        [NonSerialized]
        private string _Description;

        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                SetPropertyValue(ref _IsChecked, value, "IsChecked");
                // Fires whenever true is assigned, even if the flag was already true. Assigning
                // false never fires it.
                if (IsCheckedChanged != null && value) { IsCheckedChanged(this); }
            }
        }

        /// <summary>
        /// Compares ID only, so two modes with ID 10 but different names are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TappingMode)
            {
                TappingMode item = (TappingMode)obj;
                return item.ID == this.ID;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// mode must not be null. Like Equals, it compares only ID.
        /// </summary>
        public bool IsEquals(TappingMode mode)
        {
            return mode.ID == this.ID;
        }

        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                SetPropertyValue(ref _Description, value, "Description");
            }
        }

        [NonSerialized]
        private string _ImageURI;
        public string ImageURI
        {
            get
            {
                return _ImageURI;
            }
            set
            {
                _ImageURI = value;
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                this._Name = value;
            }
        }

        /// <summary>
        /// Returns "" when the serializer yields null or an empty stream. GetBuffer is limited to
        /// stream.Length, so unused buffer capacity is not encoded.
        /// </summary>
        public string Serialize()
        {
            using (MemoryStream stream = SerializerFactory.BinarySerialize(this))
            {
                if (stream == null || stream.Length == 0) return "";
                return Convert.ToBase64String(stream.GetBuffer(), 0, (int)stream.Length);
            }
        }

        /// <summary>
        /// NonSerialized keeps the callback and its subscribers out of the serialized bytes, so a
        /// deserialized mode starts with no callback.
        /// </summary>
        [NonSerialized]
        private TappingModeIsCheckedChanged _IsCheckedChanged;

        public TappingModeIsCheckedChanged IsCheckedChanged
        {
            get
            {
                return _IsCheckedChanged;
            }
            set
            {
                this._IsCheckedChanged = value;
            }
        }

        /// <summary>
        /// Each call builds a new collection holding the same two shared instances, so IsChecked
        /// set through one list shows in every other.
        /// </summary>
        public static ObservableCollection<TappingMode> GetAllTappingMode()
        {
            return new ObservableCollection<TappingMode>()
                {
                    TappingMode.PrimaryTapMode,
                    TappingMode.SecondaryTapMode
                };
        }

    }
}
