/*
 * Backs the editor for a UUT's temperature-field calibration profile. The constructor loads the
 * field models, picks a model, and adopts the given profile or a default one. Picking a model
 * rebuilds the space-model diagram for conceptual configs. The add, insert and delete commands
 * edit the profile's point list, and each edit renumbers and replaces that list and then reselects
 * a point. Save writes each point's set point and the chosen model into the profile before closing
 * with true, and Cancel closes with false.
 */
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpaceModel;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    /// <summary>
    /// Dialog-style view model whose Save and Cancel end through RaiseCloseRequest.
    /// </summary>
    public class TempFieldCalibrationProfileViewModel : CalibrationProfileBaseViewModel
    {
        #region Instance Fields

        /// <summary>
        /// the UI visualizer service
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        #endregion Instance Fields

        #region Instance Properties
        public IDelegateCommand AddSetPointCommand { get; private set; }

        public IDelegateCommand InsertSetPointCommand { get; private set; }

        public IDelegateCommand DeleteSetPointCommand { get; private set; }

        /// <summary>
        /// Serves as the can-execute test for both insert and delete, since each of them works
        /// relative to the selected point.
        /// </summary>
        public bool IsCanDeleteSetPoint
        {
            get
            {
                return SelectedSetPoint != null;
            }
        }

        private ObservableCollection<FieldModel> _TempFieldModelList;

        public ObservableCollection<FieldModel> TempFieldModelList
        {
            get { return _TempFieldModelList; }
            set { SetPropertyValue(ref _TempFieldModelList, value); }
        }

        private FieldModel _SelectedTempFieldMode;

        public FieldModel SelectedTempFieldMode
        {
            get { return _SelectedTempFieldMode; }
            set
            {
                // The diagram is rebuilt only when SetPropertyValue reports that the selection
                // actually changed.
                if (SetPropertyValue(ref _SelectedTempFieldMode, value))
                {
                    RefreshSpaceModel();
                }
            }
        }

        private Cal2.SpaceModel.SpaceModel _SpaceModel;

        public Cal2.SpaceModel.SpaceModel SpaceModel
        {
            get { return _SpaceModel; }
            set { SetPropertyValue(ref _SpaceModel, value); }
        }

        private CalibrationPointInfo _SelectedSetPoint;

        public CalibrationPointInfo SelectedSetPoint
        {
            get { return _SelectedSetPoint; }
            set { SetPropertyValue(ref _SelectedSetPoint, value); }
        }

        private Unit _TemperatureUnit;

        public Unit TemperatureUnit
        {
            get { return _TemperatureUnit; }
            set { SetPropertyValue(ref _TemperatureUnit, value); }
        }

        private bool _IsShowHumidity = false;

        public bool IsShowHumidity
        {
            get { return _IsShowHumidity; }
            set { SetPropertyValue(ref _IsShowHumidity, value); }
        }

        #endregion Instance Properties

        /// <summary>
        /// Any profile that is not a TempFieldDUTCalibrationProfile, including null, is replaced by
        /// the UUT's default profile, or by an empty new one if there is no default.
        /// </summary>
        public TempFieldCalibrationProfileViewModel(DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.TempFieldCalibrationProfileView";

            TempFieldModelList = FieldModelDAO.GetData();
            // Set before any point can be added, because AddSetPoint builds a first point in this
            // unit.
            TemperatureUnit = UUT.TemperatureUnitObject;

            InitializeProfileCommand();

            IsEnableSave = isCanSave;

            TempFieldDUTCalibrationProfile dutProfile = profile as TempFieldDUTCalibrationProfile;
            if (dutProfile == null)
            {
                dutProfile = TempFieldDUTCalibrationProfile.GetDefaultCalibrationProfile(UUT);

                if (dutProfile == null) dutProfile = new TempFieldDUTCalibrationProfile();
                // A new profile defaults to the first field model. If the list is empty this is
                // null, and Save then stores no model ID.
                SelectedTempFieldMode = TempFieldModelList.FirstOrDefault();
            }
            else
            {
                // Returns null when no model in the list has the stored ID, and then no diagram is
                // shown and Save stores no model ID.
                SelectedTempFieldMode = TempFieldModelList.FirstOrDefault(t => t.ID == dutProfile.TempFieldModelID);
            }
            // Assigned after the model is chosen. Save casts Profile back to
            // TempFieldDUTCalibrationProfile, which holds because only that type reaches here.
            Profile = dutProfile;

            // hygrometer
            if (UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.TF_ENVIRONMENTAL_TEST_EQUIPMENT)
                IsShowHumidity = true;
        }

        #region Instance Method

        private void InitializeProfileCommand()
        {
            AddSetPointCommand = new DelegateCommand(AddSetPoint);

            InsertSetPointCommand = new DelegateCommand(InsertSetPoint, () => IsCanDeleteSetPoint);

            DeleteSetPointCommand = new DelegateCommand(DeleteSetPoint, () => IsCanDeleteSetPoint);
        }

        private void AddSetPoint()
        {
            // A profile with no point list gets an empty one, so the first add works.
            if (Profile.Points == null)
                Profile.Points = new ObservableCollection<CalibrationPointInfo>();

            // The new point copies the last point. It starts at 0 in TemperatureUnit when the list
            // is empty or the last point is not a TempFieldCalibrationPointInfo.
            TempFieldCalibrationPointInfo point = Profile.Points.LastOrDefault() as TempFieldCalibrationPointInfo;
            TempFieldCalibrationPointInfo newPoint = null;

            if (point == null)
            {
                newPoint = new TempFieldCalibrationPointInfo(new Temperature(0, TemperatureUnit), 0, IsShowHumidity);
            }
            else
            {
                newPoint = point.NewCopy();
            }

            Profile.Points.Add(newPoint);

            // RefreshCalPoint replaces the collection, so the selection is taken from the new
            // collection afterwards.
            RefreshCalPoint();
            SelectedSetPoint = Profile.Points.LastOrDefault();
        }

        private void InsertSetPoint()
        {
            // The copy is inserted at the selected point's index, which puts it before that point.
            // For example, with the third point selected (index 2), the copy lands at index 2, the
            // original moves to 3, and the copy becomes selected.
            int index = Profile.Points.IndexOf(SelectedSetPoint);
            TempFieldCalibrationPointInfo newPoint = (SelectedSetPoint as TempFieldCalibrationPointInfo).NewCopy();

            Profile.Points.Insert(index, newPoint);

            RefreshCalPoint();
            SelectedSetPoint = Profile.Points[index] as TempFieldCalibrationPointInfo;
        }

        private void DeleteSetPoint()
        {
            // The index is read before removal so that a neighbour can be picked afterwards.
            int index = Profile.Points.IndexOf(SelectedSetPoint);

            Profile.Points.Remove(SelectedSetPoint);

            RefreshCalPoint();
            if (Profile.Points.Count == 0)
            {
                SelectedSetPoint = null;
            }
            else
            {
                // Removing one point leaves the index at most Count, so the loop makes at most one
                // step back. With 3 points, deleting index 1 selects the former third point at
                // index 1. Deleting index 2 finds 2 not below Count 2, steps back to 1, and
                // selects the new last point.
                do
                {
                    if (index == 0)
                    {
                        SelectedSetPoint = Profile.Points[0] as TempFieldCalibrationPointInfo;
                        break;
                    }

                    if (index < Profile.Points.Count)
                    {
                        SelectedSetPoint = Profile.Points[index] as TempFieldCalibrationPointInfo;
                        break;
                    }

                    index = index - 1;
                } while (index >= 0);
            }
        }

        public override void Save()
        {
            // The loop casts every point, so the list is expected to hold only
            // TempFieldCalibrationPointInfo. Each point's set point is updated before the profile
            // is accepted.
            foreach (TempFieldCalibrationPointInfo point in Profile.Points)
            {
                point.UpdateSetPoint();
            }

            (Profile as TempFieldDUTCalibrationProfile).TempFieldModel = SelectedTempFieldMode;
            (Profile as TempFieldDUTCalibrationProfile).TempFieldModelID = SelectedTempFieldMode?.ID;

            RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }

        public void RefreshSpaceModel()
        {
            // Only conceptual field-model configs have a diagram. Any other config, or no model,
            // clears SpaceModel.
            if (SelectedTempFieldMode != null && SelectedTempFieldMode.FieldModelConfig is ConceptualFieldModelConfig)
            {
                SpaceModel = ConceptualFieldModelDiagramHelper.GetSpaceModel(SelectedTempFieldMode.FieldModelConfig as ConceptualFieldModelConfig);
            }
            else
            {
                SpaceModel = null;
            }
        }

        public void RefreshCalPoint()
        {
            // The points are renumbered first. Then a new collection holding the same items is
            // assigned, so Profile.Points refers to a new instance after every add, insert or
            // delete.
            Profile.Points.SetCollectionSequence();
            Profile.Points = new ObservableCollection<CalibrationPointInfo>(Profile.Points);
        }

        #endregion Instance Method
    }
}
