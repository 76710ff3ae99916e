/*
 * Keeps a built-in table of eleven flow media and turns text into a density or an entry. Each
 * entry has an ID, a localized name, a density and a formula. Instans builds the list once under
 * double-checked locking on _syncRoot. GetDefualtMediumDensityList wraps those same entries in an
 * ObservableCollection that is also built only once. ToString gives "Medium-Formula(Density)":
 * GetgByName returns that text and GetgByString matches it back to a density, so the three must
 * keep the same format.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
    [Serializable]
    public class FlowTransferMediumDensity
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _Medium;
        public string Medium
        {
            get { return _Medium; }
            set { _Medium = value; }
        }
        private double _Density;
        public double Density
        {
            get { return _Density; }
            set { _Density = value; }
        }
        private string _MolecularFormula;
        public string MolecularFormula
        {
            get { return _MolecularFormula; }
            set { _MolecularFormula = value; }
        }
        /// <summary>
        /// Every built-in entry passes true, and the constructor also defaults it to true.
        /// </summary>
        private bool _IsSystem;
        public bool IsSystem
        {
            get { return _IsSystem; }
            set { _IsSystem = value; }
        }
        /// <summary>
        /// A single lock object guards both lazy initializers, Instans and
        /// GetDefualtMediumDensityList.
        /// </summary>
        private readonly static object _syncRoot = new object();
        /// <summary>
        /// Built from Instans on the first request and then handed out as is. Adding to it or
        /// removing from it does not change Instans.
        /// </summary>
        private static System.Collections.ObjectModel.ObservableCollection<FlowTransferMediumDensity> _MediumDensityList;
        private static List<FlowTransferMediumDensity> _Instans;
        /// <summary>
        /// The setter replaces the list but leaves _MediumDensityList as it was, so a collection
        /// already handed out keeps the earlier entries.
        /// </summary>
        private static List<FlowTransferMediumDensity> Instans
        {
            get
            {
                // The outer null test skips the lock once the list exists. The inner test under
                // the lock stops a thread that was waiting from building a second list.
                if (_Instans == null)
                {
                    lock (_syncRoot)
                    {
                        if (_Instans == null)
                        {
                            // GetString runs only here, so the names stay in the language that was
                            // active at first access and are not refreshed later.
                            _Instans = new List<FlowTransferMediumDensity>()
                            {
                                //ID MediumName    Density  MolecularFormula IsSystem
                                new FlowTransferMediumDensity(1,  Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_FLOWMETERMEDIUMS_AIR"),              1.205,  "—"    , true),
                                new FlowTransferMediumDensity(2,  Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_FLOWMETERMEDIUMS_HELIUM"),           0.166,  "He"   , true),
                                new FlowTransferMediumDensity(3,  Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_FLOWMETERMEDIUMS_AMMONIA"),            0.708,  "NH3"  , true),
                                new FlowTransferMediumDensity(4,  Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_FLOWMETERMEDIUMS_CARBON_MONOXIDE"),     1.165,  "CO"   , true),
                                new FlowTransferMediumDensity(5,  Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_FLOWMETERMEDIUMS_NITROGEN"),           1.165,  "N2"   , true),
                                new FlowTransferMediumDensity(6,  Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_FLOWMETERMEDIUMS_HYDROGEN"),           0.084,  "H2"   , true),
                                new FlowTransferMediumDensity(7,  Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_FLOWMETERMEDIUMS_OXYGEN"),             1.331,  "O2"   , true),
                                new FlowTransferMediumDensity(8,  Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_FLOWMETERMEDIUMS_ARGON"),              1.662,  "Ar"   , true),
                                new FlowTransferMediumDensity(9,  Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_FLOWMETERMEDIUMS_CARBON_DIOXIDE"),      1.829,  "CO2"  , true),
                                new FlowTransferMediumDensity(10, Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_FLOWMETERMEDIUMS_SULFUR_DIOXIDE"),      2.726,  "SO2"  , true),
                                new FlowTransferMediumDensity(11, Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_FLOWMETERMEDIUMS_CHLORINE"),            2.945,  "Cl2"  , true),
                            };
                        }
                    }
                }
                return _Instans;
            }
            set
            {
                _Instans = value;
            }
        }
        /// <summary>
        /// isSystem defaults to true, which matches all eleven built-in entries.
        /// </summary>
        public FlowTransferMediumDensity(int ID, string Medium, double Density, string MolecularFormula, bool isSystem = true)
        {
            _ID = ID;
            _Medium = Medium;
            _Density = Density;
            _MolecularFormula = MolecularFormula;
            _IsSystem = isSystem;
        }
        /// <summary>
        /// Every caller gets the same collection instance, so a change made through it is seen by
        /// all other callers.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<FlowTransferMediumDensity> GetDefualtMediumDensityList()
        {
            if (_MediumDensityList == null)
            {
                lock (_syncRoot)
                {
                    if (_MediumDensityList == null)
                    {
                        _MediumDensityList = new System.Collections.ObjectModel.ObservableCollection<FlowTransferMediumDensity>(Instans);
                    }
                }
            }
            return _MediumDensityList;
        }
        /// <summary>
        /// Tries the text as a plain number first, in the current culture. If that fails, it looks
        /// for an exact match with an entry's ToString text. For example, "2" yields 2, the helium
        /// entry's ToString text yields 0.166, and text that matches neither yields NaN.
        /// </summary>
        public static double GetgByString(string gString)
        {
            double value = double.NaN;
            if (!double.TryParse(gString, out value))
            {
                // TryParse leaves 0 in value when it fails, so NaN is restored before the search;
                // this keeps "no match" distinct from a density of zero.
                value = double.NaN;
                foreach (var item in Instans)
                {
                    if (gString == item.ToString())
                    {
                        value = item.Density;
                        break;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Matches the localized Medium exactly and case-sensitively. An unknown name returns the
        /// text of the first entry (ID 1) instead of failing.
        /// </summary>
        public static string GetgByName(string name)
        {
            FlowTransferMediumDensity temp = Instans.FirstOrDefault(e => e.Medium.Equals(name));
            return temp == null ? Instans.First().ToString() : temp.ToString();
        }
        /// <summary>
        /// Same lookup as GetgByName, but returns the entry itself, with the same fallback to the
        /// first entry.
        /// </summary>
        public static FlowTransferMediumDensity GetgInstanceByName(string name)
        {
            FlowTransferMediumDensity temp = Instans.FirstOrDefault(e => e.Medium.Equals(name));
            return temp ?? Instans.First();
        }
        /// <summary>
        /// For Medium "M", formula "He" and density 0.166 this gives "M-He(0.166)". The density
        /// uses the current culture's number formatting.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}-{1}({2})", this.Medium, this.MolecularFormula, this.Density);
        }
    }
}
