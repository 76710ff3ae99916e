/*
 * Lets the user split a gauge's measuring range into segments, each with its own accuracy given as
 * percent of reading, percent of range and a fixed value, and writes the result back to the gauge.
 * The constructor reads the allowed range and unit from the gauge, taking them from the input
 * signal for I/P converters, and loads any stored segments into an editable list. Add inserts the
 * range typed into RangeMin and RangeMax and cuts any segments it overlaps, so segments do not
 * overlap and stay ordered by RangeMin. Delete removes the selected segment, and Save hands the
 * list to the gauge and asks the view to close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    [ExportViewModel("Cal2Module_NewCustomAccuracy")]
    public class NewCustomAccuracyViewModel : ViewModel
    {
        #region Fields
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }

        private PressureGaugeInfo _UUT;
        private string _title;
        private string _ShowSourceRangeMessage;
        private double _DUTRangeMin;
        private double _DUTRangeMax;
        private string _DUTUnit;
        private double _RangeMin;
        private double _RangeMax;
        private string _Unit;
        private double _PercentReading;
        private double _PercentRange;
        private ObservableCollection<SegmentAccuracyItem> _AccuracyItems;
        private SegmentAccuracyItem _AccuracyItem;
        /// <summary>
        /// Created once with the view model; Save fills it with the edited list and sets it on the
        /// gauge, replacing whatever SegmentAccuracy object the gauge held before.
        /// </summary>
        private SegmentAccuracy _SegmentAccuracy = new SegmentAccuracy();
        /// <summary>
        /// Starts at 0, so a segment added without touching this field carries no fixed-value term.
        /// </summary>
        private double _FixedValue = 0.0;
        #endregion

        #region Constructor
        /// <summary>
        /// Expects a gauge with its Accuracy set; the range read here bounds every segment Add may
        /// create, through IsEnableAdd.
        /// </summary>
        public NewCustomAccuracyViewModel(PressureGaugeInfo uut)
        {
            this.AddCommand = new DelegateCommand(new Action(Add), () => CanAdd);
            this.DeleteCommand = new DelegateCommand(new Action(Delete), () => CanDelete);
            this.OKCommand = new DelegateCommand(new Action(Save));
            this.UUT = uut;
            // I/P converters take their bounds from the input signal's LRV and URV instead of the
            // pressure range, so their segments are in the input signal's unit.
            if (this.UUT.UUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS)
            {
                IPConvertersInfo ipConvertersInfo = uut as IPConvertersInfo;
                this.DUTRangeMin = ipConvertersInfo.InputSignal.LRV;
                this.DUTRangeMax = ipConvertersInfo.InputSignal.URV;
                this.DUTUnit = ipConvertersInfo.InputSignal.Unit;
            }
            else
            {
                this.DUTRangeMin = this.UUT.Range.Down.P;
                this.DUTRangeMax = this.UUT.Range.Up.P;
                this.DUTUnit = this.UUT.Range.Unit.Name;
            }
            this.AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
            // Shows the limits new segments must stay within; for a 0 to 10 MPa gauge the text
            // after the localized label is "(0~10)  MPa".
            this.ShowSourceRangeMessage = string.Format("{0}: ({1}~{2})  {3}", LanguageHelper.Instance.GetString("LANG_MODULE_UUT_SOURCERANGE"), DUTRangeMin, DUTRangeMax, DUTUnit);
            // The entry fields start at the whole allowed range, so pressing Add straight away
            // with a valid accuracy creates one segment covering everything.
            this.RangeMin = this.DUTRangeMin;
            this.RangeMax = this.DUTRangeMax;
            this.Unit = this.DUTUnit;
            // A gauge with no segment data gets an empty container here, which Save later
            // replaces; the editable list stays the empty one made above.
            if (this.UUT.Accuracy.SegmentAccuracy == null)
            {
                this.UUT.Accuracy.SegmentAccuracy = new SegmentAccuracy();
            }
            else
            {
                if (this.UUT.Accuracy.SegmentAccuracy.AccuracyItems.Count > 0)
                {
                    // Treats the first item as the lowest segment and the last as the highest; if
                    // the stored segments reach outside the current range, all of them are
                    // discarded. This clear acts on the gauge's own list at once, not at Save.
                    if (this.UUT.Accuracy.SegmentAccuracy.AccuracyItems[0].RangeMin < DUTRangeMin || this.UUT.Accuracy.SegmentAccuracy.AccuracyItems[this.UUT.Accuracy.SegmentAccuracy.AccuracyItems.Count - 1].RangeMax > DUTRangeMax)
                        this.UUT.Accuracy.SegmentAccuracy.AccuracyItems.Clear();
                }
                // The grid edits a copy of the UUT's list, so Add and Delete change the UUT's
                // segments only when Save is called.
                this.AccuracyItems = new ObservableCollection<SegmentAccuracyItem>(UUT.Accuracy.SegmentAccuracy.AccuracyItems);
            }
        }
        #endregion

        #region Properties
        public PressureGaugeInfo UUT
        {
            get { return this._UUT; }
            set { base.SetPropertyValue(ref this._UUT, value, "UUT"); }
        }
        public string Title
        {
            get { return this._title; }
            set { base.SetPropertyValue(ref this._title, value, "Title"); }
        }

        public string ShowSourceRangeMessage
        {
            get { return this._ShowSourceRangeMessage; }
            set { base.SetPropertyValue(ref this._ShowSourceRangeMessage, value, "ShowSourceRangeMessage"); }
        }

        /// <summary>
        /// Backs AddCommand's enable state; the rules are in IsEnableAdd.
        /// </summary>
        public bool CanAdd
        {
            get
            {
                return this.IsEnableAdd();
            }
        }
        /// <summary>
        /// Delete needs a selected segment.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                return this.AccuracyItem != null;
            }
        }
        public double DUTRangeMin
        {
            get { return this._DUTRangeMin; }
            set { base.SetPropertyValue(ref this._DUTRangeMin, value, "DUTRangeMin"); }
        }
        public double DUTRangeMax
        {
            get { return this._DUTRangeMax; }
            set { base.SetPropertyValue(ref this._DUTRangeMax, value, "DUTRangeMax"); }
        }
        public string DUTUnit
        {
            get { return this._DUTUnit; }
            set { base.SetPropertyValue(ref this._DUTUnit, value, "DUTUnit"); }
        }
        public double RangeMin
        {
            get
            {
                return this._RangeMin;
            }
            set
            {
                base.SetPropertyValue(ref this._RangeMin, value, "RangeMin");
            }
        }
        public double RangeMax
        {
            get
            {
                return this._RangeMax;
            }
            set
            {
                base.SetPropertyValue(ref this._RangeMax, value, "RangeMax");
            }
        }
        public string Unit
        {
            get
            {
                return this._Unit;
            }
            set
            {
                base.SetPropertyValue(ref this._Unit, value, "Unit");
            }
        }
        public double PercentReading
        {
            get { return this._PercentReading; }
            set { base.SetPropertyValue(ref this._PercentReading, value, "PercentReading"); }
        }
        public double PercentRange
        {
            get
            {
                return this._PercentRange;
            }
            set
            {
                base.SetPropertyValue(ref this._PercentRange, value, "PercentRange");
            }
        }
        public double FixedValue
        {
            get { return this._FixedValue; }
            set { base.SetPropertyValue(ref this._FixedValue, value, () => this.FixedValue); }
        }
        /// <summary>
        /// Add replaces this collection with a sorted one, so bindings must follow the property
        /// instead of keeping the first collection instance.
        /// </summary>
        public ObservableCollection<SegmentAccuracyItem> AccuracyItems
        {
            get { return this._AccuracyItems; }
            set { base.SetPropertyValue(ref this._AccuracyItems, value, "AccuracyItems"); }
        }
        /// <summary>
        /// The grid's selected segment; Delete removes this one and CanDelete reads it.
        /// </summary>
        public SegmentAccuracyItem AccuracyItem
        {
            get { return this._AccuracyItem; }
            set { base.SetPropertyValue(ref this._AccuracyItem, value, "AccuracyItem"); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Inserts [RangeMin, RangeMax] with the entered accuracy. Segments it overlaps are cut
        /// back to their parts outside it and keep their old accuracy; segments wholly inside it
        /// are dropped. Example: segments [0,10] and [10,20] with a new range of 5 to 15 end as
        /// [0,5] with the first old accuracy, [5,15] with the new one and [15,20] with the second
        /// old accuracy.
        /// </summary>
        private void Add()
        {
            bool IsCross = false;
            ObservableCollection<SegmentAccuracyItem> temp = new ObservableCollection<SegmentAccuracyItem>();
            ObservableCollection<SegmentAccuracyItem> temp1 = new ObservableCollection<SegmentAccuracyItem>();
            // Sets aside every segment lying entirely outside the new range, touching it at most
            // at an end; they are added back unchanged near the end, so the steps in between see
            // only overlapping segments.
            for (int i = 0; i < this.AccuracyItems.Count; i++)
            {
                if (this.AccuracyItems[i].RangeMax <= this.RangeMin || this.AccuracyItems[i].RangeMin >= this.RangeMax)
                {
                    temp.Add(this.AccuracyItems[i]);
                }
            }
            for (int i = 0; i < temp.Count; i++)
            {
                if (this.AccuracyItems.Contains(temp[i]))
                    this.AccuracyItems.Remove(temp[i]);
            }
            // Looks for a segment that strictly contains the new range, such as [0,100] around 20
            // to 40; that segment will be split into three pieces.
            for (int i = 0; i < this.AccuracyItems.Count; i++)
            {
                if (this.RangeMin > this.AccuracyItems[i].RangeMin && this.RangeMax < this.AccuracyItems[i].RangeMax)
                {
                    temp1.Add(this.AccuracyItems[i]);
                    IsCross = true;
                    break;
                }
            }
            // Otherwise, segments the new range fully covers are removed for good, and temp1 is
            // refilled with the partial overlaps that remain, so they can be removed once their
            // outside pieces exist.
            if (!IsCross)
            {
                for (int i = 0; i < this.AccuracyItems.Count; i++)
                {
                    if (this.RangeMin <= this.AccuracyItems[i].RangeMin && this.RangeMax >= this.AccuracyItems[i].RangeMax)
                    {
                        temp1.Add(this.AccuracyItems[i]);
                    }
                }

                for (int i = 0; i < temp1.Count; i++)
                {
                    this.AccuracyItems.Remove(temp1[i]);
                }
                temp1 = new ObservableCollection<SegmentAccuracyItem>();
                for (int i = 0; i < this.AccuracyItems.Count; i++)
                {
                    temp1.Add(this.AccuracyItems[i]);
                }
            }

            // No overlaps remain, so the new segment goes in as it is.
            if (this.AccuracyItems.Count == 0)
            {
                this.AccuracyItems.Add(new SegmentAccuracyItem(this.RangeMin, this.RangeMax, this.PercentReading, this.PercentRange, this.FixedValue, this.Unit));
            }
            else if (this.AccuracyItems.Count == 1)
            {
                // One overlap that starts inside the new range and ends past it: [10,30] against 5
                // to 20 gives the new segment plus [20,30] with the old accuracy. New pieces are
                // appended, so index 0 still holds the old segment while the pieces are built.
                if (this.AccuracyItems[0].RangeMin >= this.RangeMin && this.AccuracyItems[0].RangeMax > this.RangeMax)
                {
                    this.AccuracyItems.Add(new SegmentAccuracyItem(this.RangeMin, this.RangeMax, this.PercentReading, this.PercentRange, this.FixedValue, this.Unit));
                    this.AccuracyItems.Add(new SegmentAccuracyItem(this.RangeMax, this.AccuracyItems[0].RangeMax, this.AccuracyItems[0].PercentReading, this.AccuracyItems[0].PercentRange, this.AccuracyItems[0].FixedValue, this.Unit));
                }
                else if (this.AccuracyItems[0].RangeMax <= this.RangeMax && this.AccuracyItems[0].RangeMin < this.RangeMin)
                {
                    // Overlap that starts before the new range and ends inside it: [0,10] against
                    // 5 to 20 keeps [0,5] with the old accuracy, followed by the new segment.
                    this.AccuracyItems.Add(new SegmentAccuracyItem(this.AccuracyItems[0].RangeMin, this.RangeMin, this.AccuracyItems[0].PercentReading, this.AccuracyItems[0].PercentRange, this.AccuracyItems[0].FixedValue, this.Unit));
                    this.AccuracyItems.Add(new SegmentAccuracyItem(this.RangeMin, this.RangeMax, this.PercentReading, this.PercentRange, this.FixedValue, this.Unit));
                }
                else if (this.AccuracyItems[0].RangeMin < this.RangeMin && this.AccuracyItems[0].RangeMax > this.RangeMax)
                {
                    // The containing segment found above: [0,100] against 20 to 40 becomes [0,20],
                    // [20,40] and [40,100], with the outer pieces keeping the old accuracy.
                    this.AccuracyItems.Add(new SegmentAccuracyItem(this.AccuracyItems[0].RangeMin, this.RangeMin, this.AccuracyItems[0].PercentReading, this.AccuracyItems[0].PercentRange, this.AccuracyItems[0].FixedValue, this.Unit));
                    this.AccuracyItems.Add(new SegmentAccuracyItem(this.RangeMin, this.RangeMax, this.PercentReading, this.PercentRange, this.FixedValue, this.Unit));
                    this.AccuracyItems.Add(new SegmentAccuracyItem(this.RangeMax, this.AccuracyItems[0].RangeMax, this.AccuracyItems[0].PercentReading, this.AccuracyItems[0].PercentRange, this.AccuracyItems[0].FixedValue, this.Unit));
                }
            }
            else
            {
                // Two overlaps: index 0 is taken as the left one and index 1 as the right one,
                // which holds when the list is in RangeMin order, as Add leaves it. The left keeps
                // its part below RangeMin and the right its part above RangeMax.
                this.AccuracyItems.Add(new SegmentAccuracyItem(this.AccuracyItems[0].RangeMin, this.RangeMin, this.AccuracyItems[0].PercentReading, this.AccuracyItems[0].PercentRange, this.AccuracyItems[0].FixedValue, this.Unit));
                this.AccuracyItems.Add(new SegmentAccuracyItem(this.RangeMin, this.RangeMax, this.PercentReading, this.PercentRange, this.FixedValue, this.Unit));
                this.AccuracyItems.Add(new SegmentAccuracyItem(this.RangeMax, this.AccuracyItems[1].RangeMax, this.AccuracyItems[1].PercentReading, this.AccuracyItems[1].PercentRange, this.AccuracyItems[1].FixedValue, this.Unit));
            }

            // Drops the old segments that were cut; the pieces built above take their place.
            for (int i = 0; i < temp1.Count; i++)
            {
                if (this.AccuracyItems.Contains(temp1[i]))
                    this.AccuracyItems.Remove(temp1[i]);
            }
            for (int i = 0; i < temp.Count; i++)
            {
                this.AccuracyItems.Add(temp[i]);
            }
            // Sorts by RangeMin into a new collection and assigns it through the property, so the
            // view is notified and the next Add sees the list in order.
            var temp2=this.AccuracyItems.OrderBy(t=>t.RangeMin);
            this.AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
            foreach (var item2 in temp2)
            {
                this.AccuracyItems.Add(item2);
            }

        }
        /// <summary>
        /// The first remaining segment becomes the selection so Delete can be used again; with none
        /// left the selection is not changed.
        /// </summary>
        private void Delete()
        {
            this.AccuracyItems.Remove(this.AccuracyItem);
            if (this.AccuracyItems.Count > 0)
                this.AccuracyItem = this.AccuracyItems[0];
        }

        /// <summary>
        /// Puts the edited list itself, not a copy, into the gauge's SegmentAccuracy and closes
        /// with a positive result. Leaving without Save keeps the gauge's segments, apart from any
        /// clearing done in the constructor.
        /// </summary>
        private void Save()
        {
            this._SegmentAccuracy.AccuracyItems = this.AccuracyItems;
            UUT.Accuracy.SegmentAccuracy = this._SegmentAccuracy;
            this.RaiseCloseRequest(true);
        }

        //Add按键是否使能
        private bool IsEnableAdd()
        {
            // A new segment must lie inside the allowed range and have positive width; both
            // percentages must be at least 0 and below 100, and not both 0. For example, 0.5 % of
            // reading with 0 % of range passes. FixedValue is not checked.
            if (this.RangeMin < DUTRangeMin || this.RangeMax > DUTRangeMax || this.RangeMin >= this.RangeMax)
                return false;
            else if ((this.PercentReading < 0 || this.PercentRange < 0 || this.PercentRange >= 100 || this.PercentReading >= 100) || (this.PercentReading == 0 && this.PercentRange == 0))
                return false;
            return true;

        }
        #endregion
    }
}
