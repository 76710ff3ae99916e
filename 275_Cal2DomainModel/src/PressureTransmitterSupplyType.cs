/*
 * Defines a fixed catalogue of seven transmitter wiring and power-supply options as shared class
 * instances. Each has an ID, an invariant name, a localized display text, a picture loaded from
 * the Cal2 assembly's resources and an optional localized remark. The static constructor builds
 * every instance once, and the Get methods return fresh lists of chosen subsets. Parse finds any
 * of the seven by ID, and == treats two instances as equal when their IDs match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    [Serializable]
    public class PressureTransmitterSupplyType
    {
        int _ID;
        string _Name;
        string _Display;
        /// <summary>
        /// NonSerialized leaves the picture out of binary serialization, so a deserialized instance
        /// has a null Picture.
        /// </summary>
        [NonSerialized]
        ImageSource _Picture;
        string _Remark;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string Display
        {
            get { return _Display; }
            set { _Display = value; }
        }
        public ImageSource Picture
        {
            get { return _Picture; }
            set { _Picture = value; }
        }
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        /// <summary>
        /// Accepts a BitmapImage but stores it as the more general ImageSource exposed by Picture.
        /// </summary>
        public PressureTransmitterSupplyType(int id, string name, string display, BitmapImage picture, string remark)
        {
            _ID = id;
            _Name = name;
            _Display = display;
            _Picture = picture;
            _Remark = remark;
        }
        /// <summary>
        /// Runs once before the first static member access. Display texts and remarks come from
        /// LanguageHelper at that moment, and each BitmapImage is created from a relative pack URI
        /// into the Cal2 assembly. IDs run from 10 to 70 in steps of 10, and only the last three
        /// carry a remark; the others use an empty string.
        /// </summary>
        static PressureTransmitterSupplyType()
        {
            _TwoWithoutPowerSuppluy =
                new PressureTransmitterSupplyType(10, "Two without loop",
                    LanguageHelper.Instance.GetString("LANG_UUT_TWOWITHOUTLOOP"),
                    new BitmapImage(new Uri("/Cal2;component/Resources/Transmitter_TwoWires_Inner.png", UriKind.RelativeOrAbsolute)), string.Empty);
            _TwoWithPowerSuppluy =
                new PressureTransmitterSupplyType(20, "Two wiht loop",
                    LanguageHelper.Instance.GetString("LANG_UUT_TWOWITHLOOP"),
                    new BitmapImage(new Uri("/Cal2;component/Resources/Transmitter_TwoWires_Outer.png", UriKind.RelativeOrAbsolute)), string.Empty);
            _Three =
                new PressureTransmitterSupplyType(30, "Three",
                    LanguageHelper.Instance.GetString("LANG_UUT_THREEWIRE"),
                    new BitmapImage(new Uri("/Cal2;component/Resources/Transmitter_ThreeWires.png", UriKind.RelativeOrAbsolute)), string.Empty);
            _Four =
                new PressureTransmitterSupplyType(40, "Four",
                    LanguageHelper.Instance.GetString("LANG_UUT_FOURWIRE"),
                    new BitmapImage(new Uri("/Cal2;component/Resources/Transmitter_FourWires.png", UriKind.RelativeOrAbsolute)), string.Empty);
            _24VPowerSupply =
                new PressureTransmitterSupplyType(50, "24V power supply",
                    LanguageHelper.Instance.GetString("LANG_UUT_24VPOWERSUPPLY"),
                    new BitmapImage(new Uri("/Cal2;component/Resources/PowerSupply_24V.png", UriKind.RelativeOrAbsolute)),
                    LanguageHelper.Instance.GetString("LANG_UUT_24VPOWERSUPPLY_REMARK"));
            _VoltageOutputSupply =
                new PressureTransmitterSupplyType(60, "Voltage output power supply",
                    LanguageHelper.Instance.GetString("LANG_UUT_VOLTAGEOUTPUTPOWERSUPPLY"),
                    new BitmapImage(new Uri("/Cal2;component/Resources/PowerSupply_VoltageOutput.png", UriKind.RelativeOrAbsolute)),
                    LanguageHelper.Instance.GetString("LANG_UUT_VOLTAGEOUTPUTPOWERSUPPLY_REMARK"));
            _ManualPowerSupply =
               new PressureTransmitterSupplyType(70, "Manual power supply",
                    LanguageHelper.Instance.GetString("LANG_UUT_MANUALPOWERSUPPLY"),
                    new BitmapImage(new Uri("/Cal2;component/Resources/PowerSupply_Manual.png", UriKind.RelativeOrAbsolute)),
                    LanguageHelper.Instance.GetString("LANG_UUT_MANUALPOWERSUPPLY_REMARK"));
        }
        static PressureTransmitterSupplyType _TwoWithPowerSuppluy;
        public static PressureTransmitterSupplyType TwoWithPowerSuppluy { get { return _TwoWithPowerSuppluy; } }

        static PressureTransmitterSupplyType _TwoWithoutPowerSuppluy;
        public static PressureTransmitterSupplyType TwoWithoutPowerSupply { get { return _TwoWithoutPowerSuppluy; } }

        static PressureTransmitterSupplyType _Three;
        public static PressureTransmitterSupplyType Three { get { return _Three; } }

        static PressureTransmitterSupplyType _Four;
        public static PressureTransmitterSupplyType Four { get { return _Four; } }

        /// <summary>
        /// The four wiring options, with TwoWithPowerSuppluy first and TwoWithoutPowerSupply last.
        /// A new list is built on each call, so callers may modify it.
        /// </summary>
        public static List<PressureTransmitterSupplyType> GetAllType()
        {
            return new List<PressureTransmitterSupplyType>
            {
                TwoWithPowerSuppluy, Three, Four, TwoWithoutPowerSupply
            };
        }
        /// <summary>
        /// Same as GetAllType without TwoWithPowerSuppluy, leaving three options.
        /// </summary>
        public static List<PressureTransmitterSupplyType> GetAllTypeWithoutLoop()
        {
            return new List<PressureTransmitterSupplyType>
            {
                Three, Four, TwoWithoutPowerSupply
            };
        }
        static PressureTransmitterSupplyType _24VPowerSupply;
        public static PressureTransmitterSupplyType PowerSupply24V { get { return _24VPowerSupply; } }

        static PressureTransmitterSupplyType _VoltageOutputSupply;
        public static PressureTransmitterSupplyType VoltageOutputSuppluy { get { return _VoltageOutputSupply; } }

        static PressureTransmitterSupplyType _ManualPowerSupply;
        public static PressureTransmitterSupplyType ManualPowerSupply { get { return _ManualPowerSupply; } }

        /// <summary>
        /// The three power-supply options (IDs 50, 60 and 70), kept apart from the wiring lists.
        /// </summary>
        public static List<PressureTransmitterSupplyType> GetNewSupplyType()
        {
            return new List<PressureTransmitterSupplyType>
            {
                PowerSupply24V, VoltageOutputSuppluy, ManualPowerSupply
            };
        }
        /// <summary>
        /// Searches all seven instances; an ID that is not one of 10, 20 and so on up to 70 returns
        /// null, not a default option. Example: Parse(30) gives Three, while Parse(35) gives null.
        /// </summary>
        public static PressureTransmitterSupplyType Parse(int id)
        {
            List<PressureTransmitterSupplyType> allTypeItems = new List<PressureTransmitterSupplyType>()
            {
                TwoWithPowerSuppluy, Three, Four, TwoWithoutPowerSupply,PowerSupply24V,VoltageOutputSuppluy,ManualPowerSupply
            };
            return allTypeItems.FirstOrDefault(t => t.ID == id);
        }

        public static bool operator ==(PressureTransmitterSupplyType s1, PressureTransmitterSupplyType s2)
        {
            // Casting one side to object selects reference equality, so the same instance, or two
            // nulls, compare equal without recursing into this operator.
            if (s1 == (object)s2) { return true; }
            // Exactly one side is null here, which can never match.
            if ((object)s1 == null || (object)s2 == null) { return false; }
            // Distinct instances are equal when their IDs match; Equals is not overridden and
            // still compares references.
            return s1.ID == s2.ID;
        }
        public static bool operator !=(PressureTransmitterSupplyType s1, PressureTransmitterSupplyType s2)
        {
            // Defined through ==, so both operators stay consistent.
            return !(s1 == s2);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
