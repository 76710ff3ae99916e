/*
 * Builds the editing state for a pressure transmitter calibration profile from a UUT and an
 * incoming profile, then checks and stores the edited set points. The main constructor does four
 * things: it picks the set point count from the UUT tolerance, reduces it for compound ranges,
 * loads a JJG or ISO17025 UUT configuration, and attaches the UUT input range. It then hands the
 * profile to InitNewCalibrationProfileViewModel. Point generation in OnSetPointModeChanged and
 * OnSetPointNumberChanged divides the range using the stored Configuration, so Configuration and
 * Profile must be set before points are generated. Save parses every point and checks it against
 * the range, and only then persists and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using Environment = System.Environment;
    public class PressureTransmitterCalibrationProfileViewModel : CalibrationProfileBaseViewModel
    {
        /// <summary>
        /// True only when the profile range type is Compound; it is set in
        /// InitNewCalibrationProfileViewModel.
        /// </summary>
        private bool _IsNegRangeAndPosRangeExist;

        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;

        /// <summary>
        /// False when the UUT configuration is missing or is JJG, because the division method is
        /// then forced to Symmetric.
        /// </summary>
        private bool _IsShowDivisionMethodList;

        private ObservableCollection<HART> _HARTList;

        public bool IsNegRangeAndPosRangeExist
        {
            get { return _IsNegRangeAndPosRangeExist; }
            set { SetPropertyValue(ref _IsNegRangeAndPosRangeExist, value, "IsNegRangeAndPosRangeExist"); }
        }

        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref _PointDivisionMethodList, value, "PointDivisionMethodList"); }
        }

        public bool IsShowDivisionMethodList
        {
            get { return _IsShowDivisionMethodList; }
            set { SetPropertyValue(ref _IsShowDivisionMethodList, value, "IsShowDivisionMethodList"); }
        }

        /// <summary>
        /// Configuration found for the UUT type and standard. It can be null when no entry matches,
        /// and it is passed to every AutoDivideSetPoints call.
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        public ObservableCollection<HART> HARTList
        {
            get { return _HARTList; }
            set { SetPropertyValue(ref _HARTList, value, "HARTList"); }
        }

        public PressureTransmitterCalibrationProfileViewModel(DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.NewPressureTransmitterCalibrationProfileView";

            IsEnableSave = isCanSave;

            // Both range ends come from the UUT's input LRV and URV, expressed in the UUT's input
            // unit. The range replaces the profile's Range further down.
            PressureRange range = new PressureRange(new Pressure(UUT.InputSignalLRV.Value, UUT.InputSignalUnitObject.ToString()), new Pressure(UUT.InputSignalURV.Value, UUT.InputSignalUnitObject.ToString()));

            PressureTransmitterCalibrationProfile PT_Profile = profile as PressureTransmitterCalibrationProfile;
            // A profile of any other type is converted into a pressure transmitter profile, and an
            // unset division method (ID 0) then defaults to Symmetric. An existing pressure
            // transmitter profile is cloned, and the object returned by Clone is what the rest of
            // the constructor edits.
            if (PT_Profile == null)
            {
                profile = new PressureTransmitterCalibrationProfile(profile);

                if (profile.DivisionMethod.ID == 0)
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                profile = profile.Clone() as CalibrationProfileBase;
            }

            //根据UUT量程类型 （正负&仅正仅负） 来更改设定点
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                // A tolerance of 0.2 or more uses the 0.2 set point count from the global
                // parameters, and smaller tolerances use the 0.1 count. For example, 0.25 picks
                // the 0.2 count and 0.1 picks the 0.1 count. Tolerance types other than
                // VerificationLevel and FullSpan keep the profile's existing count.
                if (UUT.ToleranceLevelSelectedItem >= 0.2)
                    profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                else
                    profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
            }
            else if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
            {
                if (UUT.ToleranceFullSpan >= 0.2)
                    profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                else
                    profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
            }

            // For a compound range the count loses the negative-side count and gains one. For
            // example, 9 points with NegativeSetPointNumber 4 becomes 9 - 4 + 1 = 6. The step is
            // skipped only for an existing pressure transmitter profile whose tolerance type is
            // neither VerificationLevel nor FullSpan, so that profile keeps its stored count.
            if (range.RangeType == PressureRangeType.Compound
                && (PT_Profile == null || UUT.SelectedToleranceType == AccuracyType.VerificationLevel || UUT.SelectedToleranceType == AccuracyType.FullSpan))
            {
                //正负量程比正量程仅多一个设定点 
                profile.SetPointNumber = profile.SetPointNumber - ((PressureCalibrationProfile)profile).NegativeSetPointNumber + 1;
            }
           

            // VerificationLevel selects the first JJG entry for the UUT type, and every other
            // tolerance type selects the first ISO17025 entry. FirstOrDefault yields null when
            // nothing matches, and InitNewCalibrationProfileViewModel treats null the same as JJG.
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();
            }

            ((PressureCalibrationProfile)profile).Range = range;

            this.InitNewCalibrationProfileViewModel(profile as PressureTransmitterCalibrationProfile, UUT);
        }

        public PressureTransmitterCalibrationProfileViewModel(PressureTransmitterCalibrationProfile profile)
        {
            // With a null profile the view model is left without a Profile. A non-null profile is
            // used exactly as given, without the set point, configuration, range or HART setup the
            // other constructor performs.
            if (profile == null)
            {
               return;
            }
            this.Profile = profile;
        }

        public void InitNewCalibrationProfileViewModel(PressureTransmitterCalibrationProfile profile, DomainModel.UUT uut)
        {
            this.PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            this.Configuration = profile.UUTConfiguration;
            // Without a configuration, or under JJG, the division method is fixed to Symmetric and
            // its selector is hidden. Only other standards let the user pick a method.
            if (this.Configuration == null || this.Configuration.StandardType == IndustryStandardType.JJG)
            {
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                this.IsShowDivisionMethodList = false;
            }
            else
            {
                this.IsShowDivisionMethodList = true;
            }
            this.Profile = profile;
            // Points are generated only when the profile has none, so stored points survive. This
            // step must follow the Configuration and Profile assignments above because generation
            // reads both.
            if (Profile.Points == null || Profile.Points.Count <= 0)
                this.OnSetPointModeChanged();
            IsNegRangeAndPosRangeExist = profile.Range.RangeType == PressureRangeType.Compound;

            HARTList = HART.GetHARTProcessTypeItems();
            (Profile as PressureTransmitterCalibrationProfile).PressureTransmitterType = uut.UUTSubType;

            // A HART setting already on the profile takes priority. Otherwise the UUT's HART item
            // is used, and if that is also UnKnown the value falls back to LOOP.
            if (profile.SelectedHART != HART.UnKnown)
            {
                (Profile as PressureTransmitterCalibrationProfile).SelectedHART = profile.SelectedHART;
            }
            else
            {
                (Profile as PressureTransmitterCalibrationProfile).SelectedHART = (uut.HARTProcessItem == HART.UnKnown ? HART.LOOP : uut.HARTProcessItem);
            }

            // Rounding runs last so it covers both stored points and freshly generated ones.
            Profile.RoundSetPoint(Profile.Points);
        }

        public override void OnSetPointNumberChanged()
        {
            // A count change regenerates the whole point list from Configuration, replacing any
            // points the user edited.
            if (this.Profile != null)
                this.Profile.Points = this.Profile.AutoDivideSetPoints(this.Configuration);
        }

        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
        }

        public override void OnSetPointModeChanged()
        {
            // Performs the same regeneration as a count change, but without the null check on
            // Profile.
            this.Profile.Points = this.Profile.AutoDivideSetPoints(this.Configuration);
        }

        public override void Save()
        {
          // Nothing is checked or saved unless CanSave passes. UpdateProfilePoints runs before the
          // loop so the loop reads the point list that method leaves behind.
          if (!this.CanSave()) return;
          this.UpdateProfilePoints();
          List<string> numList = new List<string>();
          foreach (CalibrationPointInfo point in this.Profile.Points)
          {
            double result = double.NaN;
            // The first entry that fails to parse, or parses to NaN (for example the text NaN),
            // stops the save with an error quoting that text. Points checked before it have
            // already had SetPoint updated.
            if (!double.TryParse(point.BindingSetPoint, out result) || double.IsNaN(result))
            {
              ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), point.BindingSetPoint));
              return;
            }
            point.SetPoint = result;
            // Range checking is skipped when the range is null or empty. Otherwise every
            // out-of-range entry is collected instead of stopping at the first one.
            if ( ((PressureCalibrationProfile) this.Profile).Range != null && !((PressureCalibrationProfile) this.Profile).Range.IsEmpty())
            {
              string unit = ((PressureCalibrationProfile) this.Profile).Range.Unit.ToString();
              if (!((PressureCalibrationProfile) this.Profile).Range.Contains(new Pressure(point.SetPoint, unit)))
                numList.Add(point.BindingSetPoint);
            }
          }
          // Out-of-range entries are listed, joined by commas, under the message, and the dialog
          // stays open. For example, a 0 to 100 range with entries 50, 120 and -5 reports 120,-5.
          // Only a fully valid list is saved and closes the dialog with true.
          if (numList.Count > 0)
          {
            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + Environment.NewLine + string.Join(",", numList));
          }
          else
          {
            this.SavePointProfile();
            this.RaiseCloseRequest(new bool?(true));
          }
        }

        public override void Cancel()
        {
            // Closes the dialog with false without calling SavePointProfile.
            this.RaiseCloseRequest(new bool?(false));
        }
    }
}
