/*
 * Catalog of meter range settings and the text command built from one of them. GearItem pairs a
 * function code (DCV, DCI, 2W or 4W) with a range code string and display text. The four static
 * classes each hold one shared instance per range, with code 128 for Auto and codes from 0 upward
 * for the fixed ranges. GetAllGearItem gathers them and Parse finds one by its codes, while
 * MeasureGearConfig wraps a chosen item with option flags and turns it into a comma-separated
 * command.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Comm.Devices.DMM.Data
{
    /// <summary>
    /// Pairs a selected GearItem with three option flags; Item may be null, in which case
    /// GetCommandString returns an empty string and ToString falls back to the type name.
    /// </summary>
    public class MeasureGearConfig
    {
        private GearItem _Item;

        public GearItem Item
        {
            get { return _Item; }
            set { _Item = value; }
        }

        private bool _OpenOffset;

        public bool OpenOffset
        {
            get { return _OpenOffset; }
            set { _OpenOffset = value; }
        }

        private bool _HighImpedance = false;

        public bool HighImpedance
        {
            get { return _HighImpedance; }
            set { _HighImpedance = value; }
        }

        private bool _CurrentFantasy = false;

        public bool CurrentFantasy
        {
            get { return _CurrentFantasy; }
            set { _CurrentFantasy = value; }
        }

        /// <summary>
        /// Builds "function,range,offset" and appends a fourth field only for low ranges. Example:
        /// DCV.V_1 with OpenOffset true and HighImpedance false gives "DCV,1,1,0", while DCV.Auto
        /// gives "DCV,128,1" because 128 is not below 3.
        /// </summary>
        public string GetCommandString()
        {
            string strCmd = string.Empty;
            if (this.Item != null)
            {
                strCmd = string.Format("{0},{1},{2}", this.Item.Function, this.Item.Range, this.OpenOffset ? "1" : "0");
                // The function test runs first, so for DCI and 2W the range string is never
                // parsed. A non-numeric Range throws FormatException, and a null Range converts to
                // 0 and so counts as low. For DCV, "below 3" covers 100mV, 1V and 10V.
                if (this.Item.Function == "DCV" && Convert.ToInt32(this.Item.Range) < 3)
                    strCmd += string.Format(",{0}", this.HighImpedance ? "1" : "0");//HighImpedance
                else if (this.Item.Function == "4W" && Convert.ToInt32(this.Item.Range) < 4)
                    strCmd += string.Format(",{0}", this.CurrentFantasy ? "1" : "0");
            }
            return strCmd;
        }

        /// <summary>
        /// Shows the function and description, for example "4W,1kΩ", rather than the range code.
        /// </summary>
        public override string ToString()
        {
            if (this.Item != null)
                return this.Item.ToString();
            else
                return base.ToString();
        }
    }

    /// <summary>
    /// Function and Range are the codes used in commands and by Parse, and Description is used only
    /// for display. The setters are public, so changing a shared static instance changes that
    /// catalog entry for every user.
    /// </summary>
    public class GearItem
    {
        public GearItem(string function, string range, string description)
        {
            this.Function = function;
            this.Range = range;
            this.Description = description;
        }

        private string _Function;

        public string Function
        {
            get { return _Function; }
            set { _Function = value; }
        }

        private string _Range;

        public string Range
        {
            get { return _Range; }
            set { _Range = value; }
        }

        private string _Description;

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public override string ToString()
        {
            return this.Function + "," + this.Description;
        }

        /// <summary>
        /// Builds a new list on each call in the fixed order DCV, DCI, 2W, 4W, for 26 entries in
        /// all. The list is new, but the items are the shared static instances.
        /// </summary>
        public static List<GearItem> GetAllGearItem()
        {
            List<GearItem> allItem = new List<GearItem>();
            allItem.AddRange(DCV.GetDCVItems());
            allItem.AddRange(DCI.GetDCIItems());
            allItem.AddRange(TwoWireOhm.GetTwoWireOhmItems());
            allItem.AddRange(FourWireOhm.GetFourWireOhmItems());
            return allItem;
        }

        /// <summary>
        /// Matches both codes with case-sensitive ordinal equality and returns the shared instance,
        /// or null if there is no match. For example, Parse("2W", "4") returns TwoWireOhm.MOhm_1,
        /// while Parse("2W", "7") or Parse("dcv", "0") returns null. The full list is rebuilt on
        /// every call.
        /// </summary>
        public static GearItem Parse(string function, string range)
        {
            List<GearItem> allItem = GetAllGearItem();
            return allItem.FirstOrDefault(t => t.Function == function && t.Range == range);
        }
    }

    /// <summary>
    /// One static GearItem per DC voltage range, each created once and shared; the range codes run
    /// from 0 to 3, with 128 for Auto.
    /// </summary>
    public class DCV
    {
        private static GearItem _Auto = new GearItem("DCV", "128", "Auto");

        public static GearItem Auto
        {
            get { return DCV._Auto; }
        }

        private static GearItem _mV_100 = new GearItem("DCV", "0", "100mV");

        public static GearItem mV_100
        {
            get { return DCV._mV_100; }
        }

        private static GearItem _V_1 = new GearItem("DCV", "1", "1V");

        public static GearItem V_1
        {
            get { return DCV._V_1; }
        }

        private static GearItem _V_10 = new GearItem("DCV", "2", "10V");

        public static GearItem V_10
        {
            get { return DCV._V_10; }
        }

        /// <summary>
        /// Code 3, displayed as "100V"; because 3 is not below 3, GetCommandString adds no
        /// HighImpedance field for it.
        /// </summary>
        private static GearItem _V_50 = new GearItem("DCV", "3", "100V");

        public static GearItem V_50
        {
            get { return DCV._V_50; }
        }

        /// <summary>
        /// Auto comes first and the fixed ranges follow in ascending code order; GetAllGearItem
        /// keeps this order.
        /// </summary>
        public static List<GearItem> GetDCVItems()
        {
            return new List<GearItem>() { DCV.Auto, DCV.mV_100, DCV.V_1, DCV.V_10, DCV.V_50 };
        }
    }

    /// <summary>
    /// Same layout for DC current, with Auto at 128 and codes 0 to 3 from 100uA to 100mA.
    /// GetCommandString adds no extra field for DCI at any range.
    /// </summary>
    public class DCI
    {
        private static GearItem _Auto = new GearItem("DCI", "128", "Auto");

        public static GearItem Auto
        {
            get { return DCI._Auto; }
        }

        private static GearItem _uA_100 = new GearItem("DCI", "0", "100uA");

        public static GearItem uA_100
        {
            get { return DCI._uA_100; }
        }

        private static GearItem _mA_1 = new GearItem("DCI", "1", "1mA");

        public static GearItem mA_1
        {
            get { return DCI._mA_1; }
        }

        private static GearItem _mA_10 = new GearItem("DCI", "2", "10mA");

        public static GearItem mA_10
        {
            get { return DCI._mA_10; }
        }

        private static GearItem _mA_100 = new GearItem("DCI", "3", "100mA");

        public static GearItem mA_100
        {
            get { return DCI._mA_100; }
        }

        public static List<GearItem> GetDCIItems()
        {
            return new List<GearItem>() { DCI.Auto, DCI.uA_100, DCI.mA_1, DCI.mA_10, DCI.mA_100 };
        }
    }

    /// <summary>
    /// Two-wire resistance ranges: Auto plus codes 0 to 6, from 100Ω to 100MΩ. As with DCI, no
    /// fourth command field is added for 2W.
    /// </summary>
    public class TwoWireOhm
    {
        private static GearItem _Auto = new GearItem("2W", "128", "Auto");

        public static GearItem Auto
        {
            get { return TwoWireOhm._Auto; }
        }

        private static GearItem _Ohm_100 = new GearItem("2W", "0", "100Ω");

        public static GearItem Ohm_100
        {
            get { return TwoWireOhm._Ohm_100; }
        }

        private static GearItem _kOhm_1 = new GearItem("2W", "1", "1kΩ");

        public static GearItem kOhm_1
        {
            get { return TwoWireOhm._kOhm_1; }
        }

        private static GearItem _kOhm_10 = new GearItem("2W", "2", "10kΩ");

        public static GearItem kOhm_10
        {
            get { return TwoWireOhm._kOhm_10; }
        }

        private static GearItem _kOhm_100 = new GearItem("2W", "3", "100kΩ");

        public static GearItem kOhm_100
        {
            get { return TwoWireOhm._kOhm_100; }
        }

        private static GearItem _MOhm_1 = new GearItem("2W", "4", "1MΩ");

        public static GearItem MOhm_1
        {
            get { return TwoWireOhm._MOhm_1; }
        }

        private static GearItem _MOhm_10 = new GearItem("2W", "5", "10MΩ");

        public static GearItem MOhm_10
        {
            get { return TwoWireOhm._MOhm_10; }
        }

        private static GearItem _MOhm_100 = new GearItem("2W", "6", "100MΩ");

        public static GearItem MOhm_100
        {
            get { return TwoWireOhm._MOhm_100; }
        }

        public static List<GearItem> GetTwoWireOhmItems()
        {
            return new List<GearItem>() { TwoWireOhm.Auto, TwoWireOhm.Ohm_100, TwoWireOhm.kOhm_1, TwoWireOhm.kOhm_10, TwoWireOhm.kOhm_100, TwoWireOhm.MOhm_1, TwoWireOhm.MOhm_10, TwoWireOhm.MOhm_100 };
        }
    }

    /// <summary>
    /// Uses the same range codes as 2W under the function code "4W". Codes 0 to 3 get the
    /// CurrentFantasy field in commands; codes 4 to 6 and Auto do not.
    /// </summary>
    public class FourWireOhm
    {
        private static GearItem _Auto = new GearItem("4W", "128", "Auto");

        public static GearItem Auto
        {
            get { return FourWireOhm._Auto; }
        }

        private static GearItem _Ohm_100 = new GearItem("4W", "0", "100Ω");

        public static GearItem Ohm_100
        {
            get { return FourWireOhm._Ohm_100; }
        }

        private static GearItem _kOhm_1 = new GearItem("4W", "1", "1kΩ");

        public static GearItem kOhm_1
        {
            get { return FourWireOhm._kOhm_1; }
        }

        private static GearItem _kOhm_10 = new GearItem("4W", "2", "10kΩ");

        public static GearItem kOhm_10
        {
            get { return FourWireOhm._kOhm_10; }
        }

        private static GearItem _kOhm_100 = new GearItem("4W", "3", "100kΩ");

        public static GearItem kOhm_100
        {
            get { return FourWireOhm._kOhm_100; }
        }

        private static GearItem _MOhm_1 = new GearItem("4W", "4", "1MΩ");

        public static GearItem MOhm_1
        {
            get { return FourWireOhm._MOhm_1; }
        }

        private static GearItem _MOhm_10 = new GearItem("4W", "5", "10MΩ");

        public static GearItem MOhm_10
        {
            get { return FourWireOhm._MOhm_10; }
        }

        private static GearItem _MOhm_100 = new GearItem("4W", "6", "100MΩ");

        public static GearItem MOhm_100
        {
            get { return FourWireOhm._MOhm_100; }
        }

        public static List<GearItem> GetFourWireOhmItems()
        {
            return new List<GearItem>() { FourWireOhm.Auto, FourWireOhm.Ohm_100, FourWireOhm.kOhm_1, FourWireOhm.kOhm_10, FourWireOhm.kOhm_100, FourWireOhm.MOhm_1, FourWireOhm.MOhm_10, FourWireOhm.MOhm_100 };
        }
    }
}
