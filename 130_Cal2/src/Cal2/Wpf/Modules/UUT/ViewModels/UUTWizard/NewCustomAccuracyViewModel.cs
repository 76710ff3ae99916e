/*
 * View model for a dialog that edits a UUT's accuracy as a list of segments over its input signal
 * range. The constructor starts the editable range at the UUT's full input span and loads any
 * segments the UUT already has. Add merges the entered segment into the list, splitting or
 * replacing overlapped segments and re-sorting by RangeMin. Delete removes the selected segment.
 * Save attaches the list to the UUT and closes the dialog with a true result.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    [ExportViewModel("Cal2Module_NewCustomAccuracy")]   
    public class NewCustomAccuracyViewModel : ViewModel
    {
        /// <summary>
        /// AddCommand and DeleteCommand are gated by CanAdd and CanDelete; OKCommand has no guard.
        /// </summary>
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        #region Properties

        /// <summary>
        /// Created once per view model; Save fills it with the current list and puts it on the UUT,
        /// replacing the instance the constructor may have attached.
        /// </summary>
        Cal2.MetrologyBase.SegmentAccuracy _SegmentAccuracy = new SegmentAccuracy();

        private Cal2.DomainModel.UUT _UUT;
        public Cal2.DomainModel.UUT UUT
        {
            get { return _UUT; }
            set { SetPropertyValue(ref _UUT, value, "UUT"); }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, "Title"); }
        }

        /// <summary>
        /// Built once in the constructor to show the UUT's allowed input range next to the editor.
        /// </summary>
        private string _ShowSourceRangeMessage;
        public string ShowSourceRangeMessage
        {
            get { return _ShowSourceRangeMessage; }
            set { SetPropertyValue(ref _ShowSourceRangeMessage, value, "ShowSourceRangeMessage"); }
        }
        /// <summary>
        /// Has no backing field, so every read runs IsEnableAdd against the current field values.
        /// </summary>
        public bool CanAdd { get { return IsEnableAdd(); } }
        public bool CanDelete { get { return (AccuracyItem != null); } }

        private double _RangeMin;
        public double RangeMin
        {
            get { return _RangeMin; }
            set { SetPropertyValue(ref _RangeMin, value, "RangeMin"); }
        }

        private double _RangeMax;
        public double RangeMax
        {
            get { return _RangeMax; }
            set { SetPropertyValue(ref _RangeMax, value, "RangeMax"); }
        }

        private string _Unit;
        public string Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, "Unit"); }
        }

        private double _PercentReading;
        public double PercentReading
        {
            get { return _PercentReading; }
            set { SetPropertyValue(ref _PercentReading, value, "PercentReading"); }
        }

        private double _PercentRange;
        public double PercentRange
        {
            get { return _PercentRange; }
            set { SetPropertyValue(ref _PercentRange, value, "PercentRange"); }
        }

        private double _FixedValue;
        public double FixedValue
        {
            get { return _FixedValue; }
            set { SetPropertyValue(ref _FixedValue, value, () => FixedValue); }
        }

        private ObservableCollection<SegmentAccuracyItem> _AccuracyItems;
        public ObservableCollection<SegmentAccuracyItem> AccuracyItems
        {
            get { return _AccuracyItems; }
            set { SetPropertyValue(ref _AccuracyItems, value, "AccuracyItems"); }
        }

        /// <summary>
        /// The row selected in the list; Delete acts on it and CanDelete depends on it being
        /// non-null.
        /// </summary>
        private SegmentAccuracyItem _AccuracyItem;
        public SegmentAccuracyItem AccuracyItem
        {
            get { return _AccuracyItem; }
            set { SetPropertyValue(ref _AccuracyItem, value, "AccuracyItem"); }
        }
        #endregion


        #region Constructor
        public NewCustomAccuracyViewModel(Cal2.DomainModel.UUT uut)
        {
            AddCommand = new DelegateCommand(Add, () => CanAdd);
            DeleteCommand = new DelegateCommand(Delete, () => CanDelete);
            OKCommand = new DelegateCommand(Save);

            // UUT must be set before the message and range fields below are built, because they
            // read its input signal values.
            UUT = uut;
            AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
            // For example, an input of 0 to 10 in V gives "<localized label>: (0~10)  V".
            ShowSourceRangeMessage = string.Format("{0}: ({1}~{2})  {3}",
                                     LanguageHelper.Instance.GetString("LANG_MODULE_UUT_SOURCERANGE"),
                                     UUT.InputSignalLRV,
                                     UUT.InputSignalURV,
                                     UUT.InputSignalUnit);

            // Range fields start at the full input span, so an Add without edits covers the whole
            // range as one segment.
            UUT.CustomAccuracyRangeMin = (double)UUT.InputSignalLRV;
            UUT.CustomAccuracyRangeMax = (double)UUT.InputSignalURV;
            UUT.CustomAccuracyRangeUnit = UUT.InputSignalUnit;
            RangeMin = (double)UUT.InputSignalLRV;
            RangeMax = (double)UUT.InputSignalURV;
            Unit = UUT.InputSignalUnit;
            // A UUT with no segments gets an empty SegmentAccuracy; otherwise its existing items
            // are shown for editing.
            if (UUT.SegmentAccuracy == null)
                UUT.SegmentAccuracy = new SegmentAccuracy();
            else
                AccuracyItems = UUT.SegmentAccuracy.AccuracyItems; 
        }
        #endregion
        void Add()
        {
            bool hasSameItem = false;
            // adgv holds segments lying wholly outside the new range, which are restored unchanged
            // at the end; bdgv collects the originals that the new pieces will replace.
            ObservableCollection<SegmentAccuracyItem> adgv = new ObservableCollection<SegmentAccuracyItem>();
            ObservableCollection<SegmentAccuracyItem> bdgv = new ObservableCollection<SegmentAccuracyItem>();
            //not in range
            for (int i = 0; i < AccuracyItems.Count; i++)
            {
                // Sharing only an endpoint counts as outside: an item [0,5] with a new range
                // [5,10] is set aside untouched.
                if (AccuracyItems[i].RangeMax <= RangeMin || AccuracyItems[i].RangeMin >= RangeMax)
                {
                    adgv.Add(AccuracyItems[i]);
                }
            }
            for (int i = 0; i < adgv.Count; i++)
            {
                if(AccuracyItems.Contains(adgv[i]))
                    AccuracyItems.Remove(adgv[i]);
            }
            //on exist item
            for (int i = 0; i < AccuracyItems.Count; i++)
            {
                // A segment that strictly contains the new range is kept for splitting; only the
                // first such segment is taken.
                if (RangeMin > AccuracyItems[i].RangeMin && RangeMax < AccuracyItems[i].RangeMax)
                {
                    bdgv.Add(AccuracyItems[i]);
                    hasSameItem = true;                    
                    break;
                }
            }

            // Without an enclosing segment, segments fully covered by the new range are dropped,
            // and bdgv is refilled with the partially overlapping segments left, so they are
            // removed once the pieces built from them are in place.
            if (!hasSameItem)
            {
                //delete old
                for (int i = 0; i < AccuracyItems.Count; i++)
                {
                    if (RangeMin <= AccuracyItems[i].RangeMin && RangeMax >= AccuracyItems[i].RangeMax )
                    {
                        bdgv.Add(AccuracyItems[i]);
                    }
                }

                for (int i = 0; i < bdgv.Count; i++)
                {
                    AccuracyItems.Remove(bdgv[i]);
                }

                bdgv =  new ObservableCollection<SegmentAccuracyItem>();
                for (int i = 0; i < AccuracyItems.Count; i++)
                {
                    bdgv.Add(AccuracyItems[i]);
                }
               
            }

            //add new
            if (AccuracyItems.Count == 0)
            {
                // With nothing left overlapping, the new segment is added as entered.
                AccuracyItems.Add(new SegmentAccuracyItem(RangeMin, RangeMax, PercentReading, PercentRange, FixedValue, Unit));
            }
            else if (AccuracyItems.Count == 1)
            {
                // The one remaining segment extends past the new maximum: old [4,10] and new [2,6]
                // give [2,6] and [6,10].
                if (AccuracyItems[0].RangeMin >= RangeMin && AccuracyItems[0].RangeMax > RangeMax)
                {
                    AccuracyItems.Add(new SegmentAccuracyItem(RangeMin, RangeMax, PercentReading, PercentRange, FixedValue, Unit));
                    AccuracyItems.Add(new SegmentAccuracyItem(RangeMax, AccuracyItems[0].RangeMax, AccuracyItems[0].PercentReading, AccuracyItems[0].PercentRange, AccuracyItems[0].FixedValue, Unit));
                }
                else if (AccuracyItems[0].RangeMax <= RangeMax && AccuracyItems[0].RangeMin < RangeMin)
                {
                    // The remaining segment starts before the new minimum: old [0,5] and new [3,8]
                    // give [0,3] and [3,8].
                    AccuracyItems.Add(new SegmentAccuracyItem(AccuracyItems[0].RangeMin, RangeMin, AccuracyItems[0].PercentReading, AccuracyItems[0].PercentRange, AccuracyItems[0].FixedValue, Unit));
                    AccuracyItems.Add(new SegmentAccuracyItem(RangeMin, RangeMax, PercentReading, PercentRange, FixedValue, Unit));
                }
                else if (AccuracyItems[0].RangeMin < RangeMin && AccuracyItems[0].RangeMax > RangeMax)
                {
                    // The remaining segment strictly encloses the new range: old [0,10] and new
                    // [3,6] give [0,3], [3,6] and [6,10], with the outer pieces keeping the old
                    // accuracy values.
                    AccuracyItems.Add(new SegmentAccuracyItem(AccuracyItems[0].RangeMin, RangeMin, AccuracyItems[0].PercentReading, AccuracyItems[0].PercentRange, AccuracyItems[0].FixedValue, Unit));
                    AccuracyItems.Add(new SegmentAccuracyItem(RangeMin, RangeMax, PercentReading, PercentRange, FixedValue, Unit));
                    AccuracyItems.Add(new SegmentAccuracyItem(RangeMax, AccuracyItems[0].RangeMax, AccuracyItems[0].PercentReading, AccuracyItems[0].PercentRange, AccuracyItems[0].FixedValue, Unit));
                }
            }
            else
            {
                // With two or more segments, the head piece takes its start and accuracy from the
                // first segment and the tail piece from the second; new items are appended, so
                // indices 0 and 1 still refer to the originals.
                AccuracyItems.Add(new SegmentAccuracyItem(AccuracyItems[0].RangeMin, RangeMin, AccuracyItems[0].PercentReading, AccuracyItems[0].PercentRange, AccuracyItems[0].FixedValue, Unit));
                AccuracyItems.Add(new SegmentAccuracyItem(RangeMin, RangeMax, PercentReading, PercentRange, FixedValue, Unit));
                AccuracyItems.Add(new SegmentAccuracyItem(RangeMax, AccuracyItems[1].RangeMax, AccuracyItems[1].PercentReading, AccuracyItems[1].PercentRange, AccuracyItems[1].FixedValue, Unit));
            }

            // Removes the originals now represented by the pieces added above.
            for (int i = 0; i < bdgv.Count; i++)
            {
                if (AccuracyItems.Contains(bdgv[i]))
                    AccuracyItems.Remove(bdgv[i]);
            }
            for (int i = 0; i < adgv.Count; i++)
            {
                AccuracyItems.Add(adgv[i]);
            }
            // Rebuilds the list sorted by RangeMin into a new collection; setting the property
            // raises the change notification, so bindings pick up the new instance.
            var oder = from v in AccuracyItems orderby v.RangeMin ascending select v;
            AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
            foreach (SegmentAccuracyItem item in oder)
            {
                AccuracyItems.Add(item);
            }
        }

        /// <summary>
        /// After removal the selection moves to the first remaining segment so the list keeps a
        /// selected row.
        /// </summary>
        void Delete()
        {
            AccuracyItems.Remove(AccuracyItem);
            if (AccuracyItems.Count > 0)
                AccuracyItem = AccuracyItems[0];
        }

        /// <summary>
        /// The UUT only receives the edited list here; closing the dialog another way does not run
        /// this assignment.
        /// </summary>
        void Save()
        {
            _SegmentAccuracy.AccuracyItems = AccuracyItems;
            UUT.SegmentAccuracy = _SegmentAccuracy;
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Add is allowed only for a non-empty range inside the UUT's input span, with both
        /// percentages in [0,100) and at least one of them above zero. For example, with input 0 to
        /// 10, RangeMin 2, RangeMax 5, PercentReading 0.5 and PercentRange 0 it returns true, while
        /// both percentages at 0 returns false whatever FixedValue holds.
        /// </summary>
        bool IsEnableAdd()
        {
            if (RangeMin < UUT.InputSignalLRV || RangeMax > UUT.InputSignalURV || RangeMin >= RangeMax)
            {
                return false;
            }
            if (PercentReading < 0 || PercentRange < 0 || PercentRange >= 100 || PercentReading >= 100)
                return false;
            if ((PercentReading == 0 && PercentRange == 0))
                return false;
            return true;
        }
    }
}
