/*
 * Backs a dialog for editing the set points of an evaluation profile. The constructor works on the
 * object returned by cloning the given profile. When a UUT configuration is given, it also loads
 * that configuration's uncertainty models and picks a unit list by the configuration's UUT class.
 * The add and delete commands act on Profile.SetPoints and then rerun SetCollectionSequence over
 * them. OK and Cancel close the dialog with true or false for the caller to read.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using System.Windows;
using Cal2.Windows.Services;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.DataAccess.DataClass;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    public class EditEvaluationProfileViewModel : ViewModel
    {
        #region Field and Property
        private bool _IsEnabledSave = true;
        public bool IsEnabledSave
        {
            get { return _IsEnabledSave; }
            set
            {
                SetPropertyValue(ref _IsEnabledSave, value, () => this.IsEnabledSave);
            }
        }

        private EvaluationProfile _Profile;
        public EvaluationProfile Profile
        {
            get { return _Profile; }
            set
            {
                SetPropertyValue(ref _Profile, value, () => this.Profile);
            }
        }

        private List<string> _Units;
        public List<string> Units
        {
            get { return _Units; }
            set
            {
                SetPropertyValue(ref _Units, value, () => this.Units);
            }
        }

        private ObservableCollection<UncertaintyModel> _UncertaintyModels;
        public ObservableCollection<UncertaintyModel> UncertaintyModels
        {
            get { return _UncertaintyModels; }
            set
            {
                SetPropertyValue(ref _UncertaintyModels, value, () => this.UncertaintyModels);
            }
        }

        /// <summary>
        /// Holds the point chosen in the view; DeletePoint removes exactly this instance, and
        /// IsCanDelete reads it.
        /// </summary>
        private EvaluationPoint _SeletedPoint;
        public EvaluationPoint SeletedPoint
        {
            get { return _SeletedPoint; }
            set
            {
                SetPropertyValue(ref _SeletedPoint, value, () => this.SeletedPoint);
            }
        }
        public IDelegateCommand AddPointCommand { get; private set; }
        public IDelegateCommand DeletePointCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// Can-execute test for DeletePointCommand, so deletion is offered only while a point is
        /// selected.
        /// </summary>
        public bool IsCanDelete
        {
            get { return this.SeletedPoint != null; }
        }

        #endregion　Field and Property
        public EditEvaluationProfileViewModel(EvaluationProfile profile, UUTConfiguration configuration)
        {
            AddPointCommand = new DelegateCommand(AddPoint);
            DeletePointCommand = new DelegateCommand(DeletePoint, () => IsCanDelete);
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
            // Edits go to the object Clone returns rather than to the passed profile, so profile
            // must be non-null here.
            this.Profile = profile.Clone() as EvaluationProfile;
            if (configuration!=null)
            {
                // Models and units are loaded only for a supplied configuration; with null,
                // UncertaintyModels and Units both stay null.
                this.UncertaintyModels = UncertaintyModelDAO.GetDataByUUTConfigurationID(configuration.ID);
                // ClassID 100 gets the pressure unit values and 200 the names of the temperature
                // units; for any other ClassID, Units stays null. CurrentUUTType must be non-null
                // at this point.
                if (configuration.CurrentUUTType.ClassID == 100)
                {
                    this.Units = PressureUnit.GetPressureUnitValues().ToList();
                }
                else if (configuration.CurrentUUTType.ClassID == 200)
                {
                    this.Units = Unit.GetTemperatureUnits().Select(t => t.Name).ToList();
                }
            }
            // Runs SetCollectionSequence once over the loaded points before any edit happens.
            this.Profile.SetPoints.SetCollectionSequence();
        }

        /// <summary>
        /// Creates no point itself; it only reruns SetCollectionSequence over whatever SetPoints
        /// holds when the command fires.
        /// </summary>
        public void AddPoint()
        {
            if (this.Profile != null)
            {
                this.Profile.SetPoints.SetCollectionSequence();
            }
        }

        public void DeletePoint()
        {
            if (this.Profile!=null)
            {
                // Removes SeletedPoint and then resequences the remaining points; the command is
                // enabled only with a selection.
                this.Profile.SetPoints.Remove(SeletedPoint);
                this.Profile.SetPoints.SetCollectionSequence();
            }
        }

        /// <summary>
        /// Closes with true so the caller can take the edited Profile; Cancel closes with false.
        /// </summary>
        public void OK()
        {
            this.RaiseCloseRequest(true);
        }
        public void Cancel()
        {
            this.RaiseCloseRequest(false);
        }
    }
}
