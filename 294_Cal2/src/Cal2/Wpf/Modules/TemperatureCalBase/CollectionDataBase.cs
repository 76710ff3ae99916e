/*
 * Holds collected calibration readings for the temperature modules. CollectionDataBase is one
 * reading, identified by CollectionIndex and an optional ID, with an electrical and a temperature
 * PhysicalQuantity. Each setter mirrors its quantity into a rounded display string, and
 * AssignmentData later parses those strings back into the quantities. CollectionDataMuster is an
 * observable list pre-filled with numbered readings up to DataCount; it replaces or updates the
 * reading with matching index and ID and reports where the highest and lowest temperatures sit.
 * CollectionDataTC adds two more quantities handled the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Windows.Threading;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using System.Windows;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureCalBase
{
    public class CollectionDataBase : SimpleViewModel
    {
        #region 成员变量

        private bool _IsCollecting;
        private Int32 _CollectionIndex;
        /// <summary>
        /// Default rounding for electrical strings is 4 digits and for temperature strings 2
        /// digits; panel-based constructors overwrite both from the panel.
        /// </summary>
        private Int32 _DecimalDigits = 4;
        private Int32 _DecimalDigits_T = 2;
        private String _ElectricalValueString;
        private String _TemperatureValueString;
        private String _TemperatureUnitString;
        DeviceTestPanelBase _testPanel;
        private Boolean _IsExistException = false;
        private String _ID;
        private Boolean _IsShowCollectionButton = true;
        private Boolean _IsShowTemperatureData = true;
        private String _ElectricalValueUnitBinding;
        private String _Description;
        private bool _IsIndicatorValue = false;
        private Double _InputInterval;
        private PhysicalQuantity _ElectricalValue = PhysicalQuantity.Empty;
        private PhysicalQuantity _TemperatureValue = PhysicalQuantity.Empty;
        #endregion

        #region 公共属性
        public Boolean IsCollecting
        {
            get { return _IsCollecting; }
            set
            {
                SetPropertyValue(ref _IsCollecting, value, () => this.IsCollecting);
            }
        }

        public Int32 CollectionIndex
        {
            get { return _CollectionIndex; }
            set
            {
                SetPropertyValue(ref _CollectionIndex, value, () => this.CollectionIndex);
            }
        }

        /// <summary>
        /// Changing the digit count does not re-format strings already produced. It only applies
        /// the next time ElectricalValue is assigned or AssignmentData re-rounds.
        /// </summary>
        public Int32 DecimalDigits
        {
            get { return _DecimalDigits; }
            set
            {
                SetPropertyValue(ref _DecimalDigits, value, () => this.DecimalDigits);
            }
        }

        public Int32 DecimalDigits_T
        {
            get { return _DecimalDigits_T; }
            set
            {
                SetPropertyValue(ref _DecimalDigits_T, value, () => this.DecimalDigits_T);
            }
        }

        public PhysicalQuantity ElectricalValue
        {
            get { return _ElectricalValue; }
            set
            {
                // The string is only regenerated when SetPropertyValue reports a change; a null
                // value clears the string to empty.
                if (SetPropertyValue(ref _ElectricalValue, value, "ElectricalValue", true))
                {
                    if (value != null)
                        ElectricalValueString = DecimalDigitsRound.Round(value.Value, DecimalDigits);
                    else
                        ElectricalValueString = String.Empty;
                }
            }
        }
        public String ElectricalValueString
        {
            get { return _ElectricalValueString; }
            set
            {
                SetPropertyValue(ref _ElectricalValueString, value, () => this.ElectricalValueString);
            }
        }

        public PhysicalQuantity TemperatureValue
        {
            get { return _TemperatureValue; }
            set
            {
                if (SetPropertyValue(ref _TemperatureValue, value, () => this.TemperatureValue))
                {
                    // A null or NaN temperature blanks the number and shows "---" as the unit.
                    // Otherwise the value is rounded with DecimalDigits_T and the unit's Display
                    // text is shown.
                    if (value == null || double.IsNaN(value.Value))
                    {
                        TemperatureValueString = String.Empty;
                        TemperatureUnitString = "---";
                    }
                    else
                    {
                        TemperatureValueString = DecimalDigitsRound.Round(value.Value, DecimalDigits_T);
                        TemperatureUnitString = value.Unit.Display;
                    }
                }
            }
        }
        public String TemperatureValueString
        {
            get { return _TemperatureValueString; }
            set
            {
                SetPropertyValue(ref _TemperatureValueString, value, () => this.TemperatureValueString);
            }
        }
        public String TemperatureUnitString
        {
            get { return _TemperatureUnitString; }
            set
            {
                SetPropertyValue(ref _TemperatureUnitString, value, () => this.TemperatureUnitString);
            }
        }
        /// <summary>
        /// Read-only access to the panel passed to a constructor. It is null for readings built
        /// from explicit digit counts.
        /// </summary>
        public DeviceTestPanelBase currentTestPanel
        {
            get { return _testPanel; }
        }
        /// <summary>
        /// 存储采集数据是否出现异常
        /// </summary>
        public Boolean IsExistException
        {
            get { return _IsExistException; }
            set
            {
                SetPropertyValue(ref _IsExistException, value, () => this.IsExistException);
            }
        }

        public string ID
        {
            get { return _ID; }
            set
            {
                SetPropertyValue(ref _ID, value, () => this.ID);
            }
        }
        public Boolean IsShowCollectionButton
        {
            get { return _IsShowCollectionButton; }
            set
            {
                SetPropertyValue(ref _IsShowCollectionButton, value, () => this.IsShowCollectionButton);
            }
        }
        public Boolean IsShowTemperatureData
        {
            get { return _IsShowTemperatureData; }
            set
            {
                SetPropertyValue(ref _IsShowTemperatureData, value, () => this.IsShowTemperatureData);
            }
        }

        public String ElectricalValueUnitBinding
        {
            get { return _ElectricalValueUnitBinding; }
            set { SetPropertyValue(ref _ElectricalValueUnitBinding, value, () => this.ElectricalValueUnitBinding); }
        }
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, () => this.Description); }
        }
        public bool IsIndicatorValue
        {
            get { return _IsIndicatorValue; }
            set { SetPropertyValue(ref _IsIndicatorValue, value, () => this.IsIndicatorValue); }
        }
        public double InputInterval
        {
            get { return _InputInterval; }
            set { SetPropertyValue(ref _InputInterval, value, () => this.InputInterval); }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// testPanel is dereferenced on the first line, so it must not be null despite the later
        /// check.
        /// </summary>
        public CollectionDataBase(DeviceTestPanelBase testPanel)
        {
            DecimalDigits = testPanel.DecimalDigits;
            DecimalDigits_T = testPanel.DecimalDigits_T;
            _testPanel = testPanel;
            // Indicator mode is switched on only for a TemperatureDUTTestPanel whose UUTInfo needs
            // estimated readings and whose current calibration item has type D. In that mode
            // InputInterval takes the UUT's Valuation.
            if (testPanel != null && testPanel is TemperatureDUTTestPanel)
            {
                var uutinfo = (testPanel as TemperatureDUTTestPanel).UUTInfo;
                if (uutinfo != null && uutinfo.IsNeedEstimateReading)
                {
                    if ((testPanel as TemperatureDUTTestPanel).TestProgramVM.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.D)
                    {
                        IsIndicatorValue = true;
                        InputInterval = (testPanel as TemperatureDUTTestPanel).UUTInfo.Valuation;
                    }
                }
            }
        }

        /// <summary>
        /// Chains to the panel constructor, so the digit counts and indicator mode are already set
        /// before the index is stored.
        /// </summary>
        public CollectionDataBase(DeviceTestPanelBase testPanel, Int32 time)
            : this(testPanel)
        {
            this.CollectionIndex = time;
            _testPanel = testPanel;
        }

        public CollectionDataBase(DeviceTestPanelBase testPanel, String id, Int32 time)
            : this(testPanel, time)
        {
            ID = id;
        }

        /// <summary>
        /// Panel-free reading: currentTestPanel stays null and IsIndicatorValue stays false.
        /// </summary>
        public CollectionDataBase(Int32 decimalDigits, Int32 decimalDigits_T, Int32 time)
        {
            this.CollectionIndex = time;
            this.DecimalDigits = decimalDigits;
            this.DecimalDigits_T = decimalDigits_T;
        }

        /// <summary>
        /// The digit counts are already copied from the panel when ElectricalValue is assigned, so
        /// the electrical string is rounded with the panel's DecimalDigits.
        /// </summary>
        public CollectionDataBase(DeviceTestPanelBase testPanel, Int32 time, PhysicalQuantity electricalValue)
            : this(testPanel, time)
        {
            ElectricalValue = electricalValue;
            _testPanel = testPanel;
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// Copies edited display text back into the quantities. Parsing uses Double.TryParse with
        /// the current culture, and any text that fails to parse, such as an empty string, becomes
        /// NaN.
        /// </summary>
        public virtual void AssignmentData()
        {           
            Double electricalValue = Double.NaN;
            // Writes into the existing quantity instead of assigning a new one, so the
            // ElectricalValue setter and its string formatting do not run here.
            if (ElectricalValue!=null)
            ElectricalValue.Value = Double.TryParse(ElectricalValueString, out electricalValue) ? electricalValue : Double.NaN;
            // In indicator mode the temperature text is first regenerated from the stored value.
            // Any typed temperature text is therefore replaced, and the parse below reads back the
            // formatted value.
            if (IsIndicatorValue && TemperatureValue!=null && !TemperatureValue.IsEmpty())
                TemperatureValueString = DecimalDigitsRound.Round(TemperatureValue.Value, DecimalDigits_T);
            Double temperatureValue = Double.NaN;
            if (TemperatureValue!=null)
            TemperatureValue.Value = Double.TryParse(TemperatureValueString, out temperatureValue) ? temperatureValue : Double.NaN;
        }

        /// <summary>
        /// Resets both quantities through their setters, so the display strings follow whenever the
        /// setter reports a change.
        /// </summary>
        public virtual void Clear()
        {
            // Each value gets its own Empty instance, so AssignmentData writes them apart.
            TemperatureValue = PhysicalQuantity.Empty;
            ElectricalValue = PhysicalQuantity.Empty;
        }
        #endregion
    }

    /// <summary>
    /// Ordered, observable set of readings whose capacity DataCount bounds the CollectionIndex that
    /// Add and AddElectricalValue accept.
    /// </summary>
    public class CollectionDataMuster : ObservableCollection<CollectionDataBase>
    {
        #region 公共属性

        private Int32 _DataCount;
        /// <summary>
        /// Plain field with no change notification; it is set by the constructors and read by the
        /// Add checks.
        /// </summary>
        public Int32 DataCount
        {
            get { return _DataCount; }
            set { _DataCount = value; }
        }

        public int MaxTValueIndex
        {
            get
            {
                // Takes the first item in list order whose temperature equals the maximum,
                // recomputing the maximum for each item. Example: temperatures 20.1, 25.3, 25.3 at
                // indexes 1, 2, 3 give 2. On an empty list the predicate never runs, so the result
                // is 0.
                var dataBase = this.Where(t =>t.TemperatureValue.Value==this.Max(o => o.TemperatureValue.Value)).FirstOrDefault();
                if (dataBase != null)
                    return dataBase.CollectionIndex;
                else
                    return 0;
            }
        }
        public int MinTValueIndex
        {
            get
            {
                // Empty readings are excluded; a NaN Temperature does not compare equal to
                // PhysicalQuantity.Empty (a different type), so NaN is excluded by value too.
                var validValues = this.Where(x => x.TemperatureValue != PhysicalQuantity.Empty && !double.IsNaN(x.TemperatureValue.Value));

                if (validValues == null || validValues.Count() == 0)
                    return 0;

                // The minimum comes from the valid items only, but the search covers the whole
                // list and returns the first match in list order. Example: NaN, 22.0, 21.5 at
                // indexes 1, 2, 3 give 3.
                var dataBase = this.Where(t => t.TemperatureValue.Value == validValues.Min(o => o.TemperatureValue.Value)).FirstOrDefault();
                if (dataBase != null)
                    return dataBase.CollectionIndex;
                else
                    return 0;

            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// Pre-fills readings numbered 1 to dataCount. It uses base.Add, so the duplicate check in
        /// the hiding Add below is not applied.
        /// </summary>
        public CollectionDataMuster(DeviceTestPanelBase TestPanel, Int32 dataCount)
        {
            DataCount = dataCount;
            this.Clear();
            if (DataCount > 0)
            {
                for (Int32 i = 0; i < DataCount; i++)
                {
                    base.Add(new CollectionDataBase(TestPanel, i + 1));
                }
            }
            else
            {
                // A count of zero or less is rejected with a general Exception, so an instance
                // never starts empty.
                throw new Exception("Initialize Error!");
            }
        }

        /// <summary>
        /// Items are laid out ID by ID with indexes restarting at 1 for each. Example: IDs A and B
        /// with cycle 3 give A1, A2, A3, B1, B2, B3, and DataCount becomes 6.
        /// </summary>
        public CollectionDataMuster(DeviceTestPanelBase TestPanel, List<String> idList, Int32 cycle)
        {
            DataCount = idList.Count * cycle;
            this.Clear();
            if (DataCount > 0)
            {
                for (Int32 i = 0; i < idList.Count; i++)
                {
                    for (Int32 j = 0; j < cycle; j++)
                    {
                        base.Add(new CollectionDataBase(TestPanel, idList[i], j + 1));
                    }
                }
            }
            else
            {
                throw new Exception("Initialize Error!");
            }
        }

        public CollectionDataMuster(Int32 decimalDigits, Int32 decimalDigits_T, Int32 dataCount)
        {
            DataCount = dataCount;
            this.Clear();
            if (DataCount > 0)
            {
                for (Int32 i = 0; i < DataCount; i++)
                {
                    base.Add(new CollectionDataBase(decimalDigits, decimalDigits_T, i + 1));
                }
            }
            else
            {
                throw new Exception("Initialize Error!");
            }
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// Hides the base Add, so it is only used when the call is made through a
        /// CollectionDataMuster reference; calls through Collection or IList references skip these
        /// checks.
        /// </summary>
        public new void Add(CollectionDataBase collectData)
        {
            // Null items and indexes above DataCount are ignored without any error. Zero and
            // negative indexes pass, because only the upper bound is checked. Example: with
            // DataCount 5, an item with index 6 is dropped.
            if (collectData != null && collectData.CollectionIndex <= DataCount)
            {
                CollectionDataBase tmpCollectionDataBase = this.Where(t => t.CollectionIndex == collectData.CollectionIndex && t.ID == collectData.ID).FirstOrDefault();
                if (tmpCollectionDataBase != null)
                {
                    int index = base.IndexOf(tmpCollectionDataBase);
                    // Remove followed by Insert at the saved index keeps the item's position.
                    // Observers see two collection changes rather than a single replace.
                    base.Remove(tmpCollectionDataBase);
                    base.Insert(index, collectData);
                }
                else
                {
                    base.Add(collectData);
                }
            }
        }
        public  void AddElectricalValue(CollectionDataBase collectData)
        {
            if (collectData != null && collectData.CollectionIndex <= DataCount)
            {
                CollectionDataBase tmpCollectionDataBase = this.Where(t => t.CollectionIndex == collectData.CollectionIndex && t.ID == collectData.ID).FirstOrDefault();
                if (tmpCollectionDataBase != null)
                {
                    int index = base.IndexOf(tmpCollectionDataBase);
                    // Only the electrical value is copied into the existing item, which stays in
                    // place. Its temperature and other fields are kept, and the item's setter
                    // re-formats the electrical string.
                    base[index].ElectricalValue = collectData.ElectricalValue;
                }
                else
                {
                    base.Add(collectData);
                }
            }
        }

        public void AssignmentData()
        {
            // All is used as a loop. The lambda always returns true, so every item is visited and
            // the overall result is ignored.
            this.All(t =>
                {
                    t.AssignmentData();
                    return true;
                });
        }

        /// <summary>
        /// Only the digit counts change; strings already formatted keep their old rounding until
        /// the values are set or re-parsed.
        /// </summary>
        public void SetDecimalDigits(int decimalDigits)
        {
            this.All(t =>
                {
                    t.DecimalDigits = decimalDigits;
                    return true;
                });
        }

        public void SetDecimalDigits_T(int decimalDigits_t)
        {
            this.All(t =>
            {
                t.DecimalDigits_T = decimalDigits_t;
                return true;
            });
        }


        #endregion

        #region 私有方法

        #endregion
    }

    /// <summary>
    /// Reading with two extra quantities: CoolTempValue is rounded with the temperature digits and
    /// OriginalElectricalValue with the electrical digits.
    /// </summary>
    public class CollectionDataTC: CollectionDataBase
    {
        #region 成员变量

        private PhysicalQuantity _CoolTempValue = PhysicalQuantity.Empty;
        private PhysicalQuantity _OriginalElectricalValue = PhysicalQuantity.Empty;
        private string _CoolTempValueString;
        private string _OriginalElectricalValueString;
        #endregion
        #region 公共属性
        public PhysicalQuantity CoolTempValue
        {
            get { return _CoolTempValue; }
            set
            {
                if (SetPropertyValue(ref _CoolTempValue, value, () => this.CoolTempValue))
                {
                    if (value != null)
                        CoolTempValueString = DecimalDigitsRound.Round(value.Value, DecimalDigits_T);
                    else
                        CoolTempValueString = String.Empty;
                }
            }
        }

        public PhysicalQuantity OriginalElectricalValue
        {
            get { return _OriginalElectricalValue; }
            set
            {
                // Same pattern as ElectricalValue: the string is rounded with DecimalDigits only
                // on a reported change, and cleared to empty for null.
                if (SetPropertyValue(ref _OriginalElectricalValue, value, "OriginalElectricalValue", true))
                {
                    if (value != null)
                        OriginalElectricalValueString = DecimalDigitsRound.Round(value.Value, DecimalDigits);
                    else
                        OriginalElectricalValueString = String.Empty;
                }
            }
        }
        public string CoolTempValueString
        {
            get { return _CoolTempValueString; }
            set
            {
                SetPropertyValue(ref _CoolTempValueString, value, () => this.CoolTempValueString);
            }
        }
        public string OriginalElectricalValueString
        {
            get { return _OriginalElectricalValueString; }
            set
            {
                SetPropertyValue(ref _OriginalElectricalValueString, value, () => this.OriginalElectricalValueString);
            }
        }
        #endregion

        #region 构造函数
        public CollectionDataTC(DeviceTestPanelBase testPanel) : base(testPanel) { }
        public CollectionDataTC(DeviceTestPanelBase testPanel, Int32 time) : base(testPanel, time) { }

        public CollectionDataTC(DeviceTestPanelBase testPanel, Int32 time, PhysicalQuantity eleValue, PhysicalQuantity coolTempValue)
            : base(testPanel, time)
        {
            // The given electrical value goes to OriginalElectricalValue, not ElectricalValue, so
            // the inherited ElectricalValue stays at its initial empty quantity.
            OriginalElectricalValue = eleValue;
            CoolTempValue = coolTempValue;
        }
        #endregion
        #region 公共方法
        /// <summary>
        /// The base values are parsed first, then the two extra strings, each falling back to NaN
        /// when parsing fails.
        /// </summary>
        public override void AssignmentData()
        {
            base.AssignmentData();
            Double coolTempValue = Double.NaN;
            if (CoolTempValue!=null)
            CoolTempValue.Value = Double.TryParse(CoolTempValueString, out coolTempValue) ? coolTempValue : Double.NaN;
            Double originalElectricalValue = Double.NaN;
            if (OriginalElectricalValue!=null)
                OriginalElectricalValue.Value = Double.TryParse(OriginalElectricalValueString, out originalElectricalValue) ? originalElectricalValue : Double.NaN;
        }

        /// <summary>
        /// The base reset runs first, then the two extra quantities are reset through their setters
        /// so their strings follow.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            CoolTempValue = PhysicalQuantity.Empty;
            OriginalElectricalValue = PhysicalQuantity.Empty;
        }
        #endregion
    }
}
