/*
 * Drives a three-step dialog that lays out the gear positions on a multimeter dial. Start angle,
 * end angle and gear count all feed GearPositionChanged, which rebuilds GearPositions evenly
 * spaced between the two angles and carries names, gear IDs, ranges and chosen profiles over by
 * row index. Angles can also be read from the static AutoReader's knob angle. Inserting or
 * deleting a row changes GearCount, which starts the same rebuild. The constructor either copies a
 * saved layout or builds a default one, and OK only raises a close request with true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.Multimeter;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.Schedules.Views;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    public class MultimeterGearsPositionViewModel : ViewModel
    {
        public MultimeterGearsPositionViewModel()
        {
            this.CurrentStep = 1;
            this.OKCommand = new DelegateCommand(OK);
            this.LastStepCommand = new DelegateCommand(LastStep);
            this.NextStepCommand = new DelegateCommand(NextStep);
            this.DeleteGearCommand = new DelegateCommand<object>(DeleteGear);
            this.InsertGearCommand = new DelegateCommand<object>(InsertGear);
            this.CollectStartAngleCommand = new DelegateCommand(CollectStartAngle);
            this.CollectEndAngleCommand = new DelegateCommand(CollectEndAngle);
        }

        /// <summary>
        /// GearProfiles and IsAutoGear are set before the positions are built, because each copied
        /// or generated position reads them.
        /// </summary>
        public MultimeterGearsPositionViewModel(MultimeterGearPositionInfo gearPositionInfo,
            ObservableCollection<MultimeterGearProfile> gearProfiles, MultimeterCategory multimeterCategory)
            : this()
        {
            if (gearProfiles != null)
            {
                // The caller's collection is copied into a new one, so the extra entry for
                // MultimeterGear.OtherGear.ID is added only to this dialog's list, at its end.
                GearProfiles = new ObservableCollection<MultimeterGearProfile>(gearProfiles);
                var model = new MultimeterGearProfile(MultimeterGear.OtherGear.ID);
                GearProfiles.Add(model);
            }

            // Any category other than Auto gets the manual images and IsAutoGear false.
            if (multimeterCategory == MultimeterCategory.Auto)
            {
                this.StartGearImagePath = Cal2FileSystem.Instance.AutoStartGearImagePath;
                this.EndGearImagePath = Cal2FileSystem.Instance.AutoEndGearImagePath;
                this.IsAutoGear = true;
            }
            else
            {
                this.IsAutoGear = false;
                this.StartGearImagePath = Cal2FileSystem.Instance.ManualStartGearImagePath;
                this.EndGearImagePath = Cal2FileSystem.Instance.ManualEndGearImagePath;
            }

            if (gearPositionInfo != null)
            {
                // Writing the backing fields rather than the properties avoids three calls to
                // GearPositionChanged, which would build a default layout that the copy below then
                // replaces.
                this._GearCount = gearPositionInfo.GearCount;
                this._StartAngle = gearPositionInfo.StartAngle;
                this._EndAngle = gearPositionInfo.EndAngle;

                GearPositions = new ObservableCollection<GearPosition>();
                // A null position list is treated as empty. The profile is matched by GearID and
                // stays null when there is no match or no profile list.
                foreach (var item in gearPositionInfo.GearPositions ?? new ObservableCollection<GearPosition>())
                {
                    GearPositions.Add(new GearPosition()
                    {
                        IsAutoGear = this.IsAutoGear,
                        Index = item.Index,
                        Angle = item.Angle,
                        Name = item.Name,
                        GearID = item.GearID,
                        TempRange = item.Range,
                        SelectedGearProfile = GearProfiles == null ? null : GearProfiles.FirstOrDefault((t) => t.GearID == item.GearID)
                    });
                }
            }
            else
            {
                // With the field defaults this gives two gears: the interval is (180 - 0) / (2 -
                // 1) = 180, so the angles are 0 and 180.
                GearPositionChanged();
            }
        }

        private ObservableCollection<GearPosition> _GearPositions;
        private ObservableCollection<MultimeterGearProfile> _GearProfiles;

        /// <summary>
        /// Defaults used when no saved layout is given: a half circle with two gears.
        /// </summary>
        private double _StartAngle = 0;
        private double _EndAngle = 180;
        private int _GearCount = 2;
        private int _CurrentStep;
        private string _StartGearImagePath;
        private string _EndGearImagePath;
        private bool _IsAutoGear = false;

        public IDelegateCommand OKCommand { get; private set; }
        
        public IDelegateCommand LastStepCommand { get; private set; }

        public IDelegateCommand NextStepCommand { get; private set; }

        public IDelegateCommand DeleteGearCommand { get; private set; }

        public IDelegateCommand InsertGearCommand { get; private set; }

        public IDelegateCommand CollectStartAngleCommand { get; private set; }

        public IDelegateCommand CollectEndAngleCommand { get; private set; }

        /// <summary>
        /// Static, so it is shared by every instance. While it is null, the collect commands read
        /// NaN and leave the angles as they are.
        /// </summary>
        public static AutoReaderViewModel AutoReader { get; set; }

        public string View { get { return "MultimeterGearsPositionView"; } }

        public ObservableCollection<GearPosition> GearPositions
        {
            get { return _GearPositions; }
            set
            {
                this.SetPropertyValue(ref _GearPositions, value, () => GearPositions);
            }
        }

        public ObservableCollection<MultimeterGearProfile> GearProfiles
        {
            get { return _GearProfiles; }
            set
            {
                this.SetPropertyValue(ref _GearProfiles, value);
            }
        }

        public double StartAngle
        {
            get { return _StartAngle; }
            set
            {
                if (this.SetPropertyValue(ref _StartAngle, value))
                    this.GearPositionChanged();
            }
        }

        public double EndAngle
        {
            get { return _EndAngle; }
            set
            {
                if (this.SetPropertyValue(ref _EndAngle, value))
                    GearPositionChanged();
            }
        }

        /// <summary>
        /// Changing the count rebuilds the rows. Zero or a negative count gives an empty list, and
        /// a count of 1 puts a single gear at the start angle, since the interval is then 0.
        /// </summary>
        public int GearCount
        {
            get { return _GearCount; }
            set
            {
                if (this.SetPropertyValue(ref _GearCount, value))
                    GearPositionChanged();
            }
        }

        public string Title
        {
            get { return LanguageHelper.Instance.GetString("LANG_UUT_DMM_DIAL_GEAR_EDIT"); }
        }

        public int CurrentStep
        {
            get { return this._CurrentStep; }
            set
            {
                // Setting this does not notify IsFirstStep, IsSecondStep or IsLastStep; the step
                // commands raise those through RaiseSetpChanged.
                this.SetPropertyValue(ref _CurrentStep, value);
            }
        }

        public bool IsFirstStep
        {
            get { return this.CurrentStep == 1; }
        }

        public bool IsSecondStep
        {
            get { return this.CurrentStep == 2; }
        }

        public bool IsLastStep
        {
            get { return this.CurrentStep == 3; }
        }

        public string StartGearImagePath
        {
            get { return this._StartGearImagePath; }
            set
            {
                this.SetPropertyValue(ref _StartGearImagePath, value, () => StartGearImagePath);
            }
        }

        public string EndGearImagePath
        {
            get { return this._EndGearImagePath; }
            set
            {
                this.SetPropertyValue(ref _EndGearImagePath, value, () => EndGearImagePath);
            }
        }

        public bool IsAutoGear
        {
            get { return this._IsAutoGear; }
            set
            {
                this.SetPropertyValue(ref _IsAutoGear, value, () => IsAutoGear);
            }
        }


        /// <summary>
        /// Builds a fresh list of GearCount rows numbered from 1. Row i sits at the start angle
        /// plus i intervals, folded back into 0 to 360.
        /// </summary>
        private void GearPositionChanged()
        {
            var interval = CalculateInterval(StartAngle, EndAngle, GearCount);
            var newGearPositions = new ObservableCollection<GearPosition>();
            for (int i = 0; i < GearCount; i++)
            {
                var item = new GearPosition()
                {
                    IsAutoGear = this.IsAutoGear,
                    Index = i + 1,
                    Angle = NormalizeAngle(StartAngle + interval * i),
                    Name = string.Empty,
                };
                newGearPositions.Add(item);
            }

            // Carry-over goes by position, not by identity. Old rows past the new count are
            // dropped, and new rows past the old count keep an empty name and no profile. The old
            // Range value goes into the new row's TempRange.
            if (GearPositions != null && GearPositions.Count > 0)
            {
                for (int i = 0; i < GearPositions.Count; i++)
                {
                    if (i < newGearPositions.Count)
                    {
                        newGearPositions[i].Name = GearPositions[i].Name;
                        newGearPositions[i].GearID = GearPositions[i].GearID;
                        newGearPositions[i].TempRange = GearPositions[i].Range;
                        newGearPositions[i].SelectedGearProfile = GearPositions[i].SelectedGearProfile;
                    }
                }
            }

            // The whole collection is replaced through the property, so bindings get one change
            // notification instead of one per row.
            this.GearPositions = newGearPositions;
        }

        /// <summary>
        /// The span is measured upward from start to end, wrapping past 360. For example, start
        /// 300, end 60 and 3 gears give 60 - 300 = -240, plus 360 = 120, so the interval is 60 and
        /// the rows sit at 300, 0 and 60. Equal angles such as 0 and 360 give an interval of 0.
        /// </summary>
        private double CalculateInterval(double startAngle, double endAngle, int gearCount)
        {
            if (gearCount < 2) return 0;

            double normalizedStartAngle = NormalizeAngle(startAngle);
            double normalizedEndAngle = NormalizeAngle(endAngle);
            double angleDiff = normalizedEndAngle - normalizedStartAngle;
            if (angleDiff < 0)
                angleDiff += 360;
            return angleDiff / (gearCount - 1);
        }

        /// <summary>
        /// C# % keeps the sign of the dividend, so -30 % 360 is -30, which the correction turns
        /// into 330.
        /// </summary>
        private double NormalizeAngle(double angle)
        {
            double result = angle % 360;
            if (result < 0)
            {
                result += 360;
            }
            return result;
        }

        /// <summary>
        /// The row is removed before the count drops. The rebuild then respaces every angle and
        /// copies names from the shortened list, so the later rows move up one slot.
        /// </summary>
        private void DeleteGear(object obj)
        {
            GearPosition item = obj as GearPosition;
            if (item == null) return;

            if (GearPositions != null)
            {
                GearPositions.Remove(item);
                --this.GearCount;
            }
        }

        /// <summary>
        /// A blank row goes in after the clicked one, and the rebuild that follows respaces every
        /// angle. The blank's empty values carry into that slot, and later rows shift down one.
        /// </summary>
        private void InsertGear(object obj)
        {
            GearPosition item = obj as GearPosition;
            if (item == null) return;

            if (GearPositions != null)
            {
                GearPositions.Insert(GearPositions.IndexOf(item) + 1, new GearPosition());
                ++this.GearCount;
            }
        }

        private void CollectStartAngle()
        {
            // The reading is rounded to two decimals by formatting and parsing it, for example
            // 45.678 becomes 45.68. Setting the property then rebuilds the rows.
            double angle = CollectAngle();
            if (!double.IsNaN(angle))
                StartAngle = double.Parse(angle.ToString("f2"));
        }

        private void CollectEndAngle()
        {
            double angle = CollectAngle();
            if (!double.IsNaN(angle))
                EndAngle = double.Parse(angle.ToString("f2"));
        }

        /// <summary>
        /// Any exception from the reader is swallowed and returned as NaN, which the collect
        /// commands treat as no reading.
        /// </summary>
        private double CollectAngle()
        {
            try
            {
                if (MultimeterGearsPositionViewModel.AutoReader != null)
                {
                    return MultimeterGearsPositionViewModel.AutoReader.GetKnobAngle();
                }
            }
            catch (Exception)
            {
            }

            return double.NaN;
        }

        /// <summary>
        /// Both step commands keep CurrentStep within 1 to 3 and then refresh the step flags.
        /// </summary>
        private void LastStep()
        {
            if (this.CurrentStep > 1)
                this.CurrentStep--;
            else
                this.CurrentStep = 1;

            this.RaiseSetpChanged();
        }

        private void NextStep()
        {
            if (this.CurrentStep < 3)
                this.CurrentStep++;
            else
                this.CurrentStep = 3;

            this.RaiseSetpChanged();
        }

        private void RaiseSetpChanged()
        {
            this.RaisePropertyChanged("IsFirstStep");
            this.RaisePropertyChanged("IsSecondStep");
            this.RaisePropertyChanged("IsLastStep");
        }

        private void OK()
        {
            this.RaiseCloseRequest(true);
        }
    }
}
