/*
 * Manages the calibration set points of the task profile and the field-model, test-solution and
 * probe-solution selections that go with them. Picking a field model rebuilds the space model and
 * the temperature and humidity tag lists. Adding, inserting or deleting a point edits
 * Task.CalProfile.Points and then calls RefreshCalPoint, which resequences the points and replaces
 * the collection. Two dialogs, for probe solutions and for the acquisition strategy, receive the
 * current values and replace them only when the user confirms.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpaceModel;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;


namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public partial class NewTempFieldCalTaskViewModel
    {
        #region Public property

        public IDelegateCommand AddSetPointCommand { get; private set; }
        public IDelegateCommand InsertSetPointCommand { get; private set; }
        public IDelegateCommand DeleteSetPointCommand { get; private set; }
        public IDelegateCommand ChooseProbeSolutionsCommand { get; private set; }
        public IDelegateCommand ChangeAcquisitionStrategyCommand { get; private set; }

        /// <summary>
        /// Enables both insert and delete; each needs a selected point to act on.
        /// </summary>
        public bool IsCanInsert
        {
            get
            {
                return SelectedSetPoint != null;
            }
        }

        /// <summary>
        /// The acquisition strategy can be edited only once a DUT is attached, since
        /// OnDUTInfoChanged derives the default collection parameter from the DUT.
        /// </summary>
        public bool IsCanEditAcquisitionStrategy
        {
            get
            {
                return Task.DUTInfo != null;
            }
        }


        private ObservableCollection<FieldModel> _FieldModelList;
        public ObservableCollection<FieldModel> FieldModelList
        {
            get
            {
                return _FieldModelList;
            }

            set
            {
                SetPropertyValue(ref _FieldModelList, value, () => FieldModelList);
            }
        }


        private Dictionary<string, object> _BindingFieldModelList;
        public Dictionary<string, object> BindingFieldModelList
        {
            get { return _BindingFieldModelList; }
            set { SetPropertyValue(ref _BindingFieldModelList, value, () => BindingFieldModelList); }
        }

        private FieldModel _SelectedFieldModel;
        public FieldModel SelectedFieldModel
        {
            get
            {
                return _SelectedFieldModel;
            }

            set
            {
                // Any changed model, including null, rebuilds the space model and tags through
                // RefreshSpaceModel.
                if (SetPropertyValue(ref _SelectedFieldModel, value, () => SelectedFieldModel))
                {
                    RefreshSpaceModel();
                }
            }
        }

        private Cal2.SpaceModel.SpaceModel _SpaceModel;
        public Cal2.SpaceModel.SpaceModel SpaceModel
        {
            get { return _SpaceModel; }
            set { SetPropertyValue(ref _SpaceModel, value, () => SpaceModel); }
        }

        private ObservableCollection<string> _TemperaturePointTags;
        /// <summary>
        /// Holds the signs of the model's temperature points followed by a localized "none" entry;
        /// RefreshSpaceModel rebuilds it.
        /// </summary>
        public ObservableCollection<string> TemperaturePointTags
        {
            get { return _TemperaturePointTags; }
            set { SetPropertyValue(ref _TemperaturePointTags, value, () => TemperaturePointTags); }
        }
        private ObservableCollection<string> _HumidityPointTags;
        /// <summary>
        /// Holds the humidity point signs plus a trailing "none" entry, built the same way as
        /// TemperaturePointTags.
        /// </summary>
        public ObservableCollection<string> HumidityPointTags
        {
            get { return _HumidityPointTags; }
            set { SetPropertyValue(ref _HumidityPointTags, value, () => HumidityPointTags); }
        }
        #endregion

        #region TestSolution

        private ObservableCollection<NewTestSolution> _AvailableTestSolutionList;
        public ObservableCollection<NewTestSolution> AvailableTestSolutionList
        {
            get
            {
                return _AvailableTestSolutionList;
            }

            set
            {
                SetPropertyValue(ref _AvailableTestSolutionList, value, "AvailableTestSolutionList");
            }
        }

        private NewTestSolution _SelectedTestSolution;
        public NewTestSolution SelectedTestSolution
        {
            get
            {
                return _SelectedTestSolution;
            }

            set
            {
                SetPropertyValue(ref _SelectedTestSolution, value, "SelectedTestSolution");
            }
        }

        #endregion

        #region ProbeSolution

        private ObservableCollection<TempFieldProbeSolution> _TempFieldProbeSolutionList;
        public ObservableCollection<TempFieldProbeSolution> TempFieldProbeSolutionList
        {
            get
            {
                return _TempFieldProbeSolutionList;
            }

            set
            {
                SetPropertyValue(ref _TempFieldProbeSolutionList, value, "TempFieldProbeSolutionList");
            }
        }

        private ObservableCollection<TempFieldProbeSolution> _SelectedTempFieldProbeSolutions;
        public ObservableCollection<TempFieldProbeSolution> SelectedTempFieldProbeSolutions
        {
            get
            {
                return _SelectedTempFieldProbeSolutions;
            }

            set
            {
                // The unbraced if/else below belongs to this change check, so the display text is
                // rebuilt only when a changed value is assigned. Adding items to the current
                // collection in place leaves the text as it was. For example, solutions named P1
                // and P2 give the chosen label followed by ":P1,P2"; null or empty shows the
                // click-to-choose prompt.
                if (SetPropertyValue(ref _SelectedTempFieldProbeSolutions, value, "SelectedTempFieldProbeSolutions"))
                    if (value == null || value.Count == 0)
                    {
                        this.BindingProbeSolutionsString = LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_NEWCALTASK_CLICKANDCHOOSE");
                    }
                    else
                    {
                        IEnumerable<string> names = value.Select(t => t.Name);
                        this.BindingProbeSolutionsString = LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_NEWCALTASK_HAVECHOSEN") + ":" + string.Join(",", names);
                    }
            }
        }

        private string _BindingProbeSolutionsString;
        public string BindingProbeSolutionsString
        {
            get
            {
                return _BindingProbeSolutionsString;
            }

            set
            {
                SetPropertyValue(ref _BindingProbeSolutionsString, value, "BindingProbeSolutionsString");
            }
        }

        #endregion

        #region UUTType Parameter List

        private CalibrationPointInfo _SelectedSetPoint;
        /// <summary>
        /// The point that insert and delete act on. Add, insert and delete each set a new selection
        /// afterwards.
        /// </summary>
        public CalibrationPointInfo SelectedSetPoint
        {
            get
            {
                return _SelectedSetPoint;
            }

            set
            {
                SetPropertyValue(ref _SelectedSetPoint, value, "SelectedSetPoint");
            }
        }

        /// <summary>
        /// 刷新空工模型
        /// </summary>
        public void RefreshSpaceModel()
        {
            // Only a conceptual field-model configuration produces a space model and tags. Each
            // tag list holds the point signs plus a trailing "none" entry, so signs T1 and T2 give
            // T1, T2, none. New tasks default each centre point to the first tag, which is the
            // "none" entry when the model has no points of that kind. Any other configuration
            // clears SpaceModel and leaves the tag lists as they were.
            if (SelectedFieldModel != null && SelectedFieldModel.FieldModelConfig is ConceptualFieldModelConfig)
            {
                ConceptualFieldModelConfig config = SelectedFieldModel.FieldModelConfig as ConceptualFieldModelConfig;
                SpaceModel = ConceptualFieldModelDiagramHelper.GetSpaceModel(config);
                TemperaturePointTags = new ObservableCollection<string>(config.TemperaturePoints.Select(t => t.Sign));
                TemperaturePointTags.Add(LanguageHelper.Instance.GetString("LANG_COMMON_NONE"));
                HumidityPointTags = new ObservableCollection<string>(config.HumidityPoints.Select(t => t.Sign));
                HumidityPointTags.Add(LanguageHelper.Instance.GetString("LANG_COMMON_NONE"));

                if (IsNew)
                {
                    Task.CalProfile.TemperatureCenterPoint = TemperaturePointTags.FirstOrDefault();
                    Task.CalProfile.HumidityCenterPoint = HumidityPointTags.FirstOrDefault();
                }
            }
            else SpaceModel = null;
        }

        public void DeleteSetPoint()
        {
            // After removing the selected point, selects the point now at the old index, or the
            // nearest one before it. With three points, deleting index 1 selects the former third
            // point, and deleting index 2 steps back to index 1, the new last point. If the list
            // becomes empty, the selection is cleared.
            int index = Task.CalProfile.Points.IndexOf(SelectedSetPoint);
            Task.CalProfile.Points.Remove(SelectedSetPoint);
            RefreshCalPoint();
            if (Task.CalProfile.Points.Count == 0) SelectedSetPoint = null;
            else
            {
                while (true)
                {
                    if (index == 0)
                    {
                        SelectedSetPoint = Task.CalProfile.Points[0] as TempFieldCalibrationPointInfo;
                        break;
                    }
                    else
                    {
                        if (index < Task.CalProfile.Points.Count)
                        {
                            SelectedSetPoint = Task.CalProfile.Points[index] as TempFieldCalibrationPointInfo;
                            break;
                        }
                        else
                            index--;
                    }
                    if (index < 0) break;
                }
            }
        }

        public void InsertSetPoint()
        {
            // Inserts a NewCopy of the selected point at that point's own index, so the copy lands
            // before it and becomes the selection. For example, with the selection at 2, the copy
            // goes to 2 and the original moves to 3.
            int index = Task.CalProfile.Points.IndexOf(SelectedSetPoint);
            TempFieldCalibrationPointInfo point = (SelectedSetPoint as TempFieldCalibrationPointInfo).NewCopy();
            Task.CalProfile.Points.Insert(index, point);
            RefreshCalPoint();
            SelectedSetPoint = Task.CalProfile.Points[index] as TempFieldCalibrationPointInfo;
        }

        public void AddSetPoint()
        {
            // Appends a NewCopy of the last point. When the list is empty, or its last item is not
            // a temperature-field point, it starts a fresh point at 0 in the selected set-point
            // unit, with humidity collection following IsNeedHumidity. The new last point becomes
            // the selection.
            if (Task.CalProfile.Points == null) Task.CalProfile.Points = new ObservableCollection<CalibrationPointInfo>();
            TempFieldCalibrationPointInfo lp = Task.CalProfile.Points.LastOrDefault() as TempFieldCalibrationPointInfo;

            TempFieldCalibrationPointInfo point = null;

            if (lp == null)
            {
                point = new TempFieldCalibrationPointInfo(new Temperature(0d, SelectedSetPointUnit), 0, IsNeedHumidity);
            }
            else
            {
                point = lp.NewCopy();
            }
            Task.CalProfile.Points.Add(point);

            RefreshCalPoint();
            SelectedSetPoint = Task.CalProfile.Points.LastOrDefault();
        }

        public void RefreshCalPoint()
        {
            // Applies the sequencing service to the points, then assigns a new collection with the
            // same items in the same order, so bindings on Points see a new instance rather than
            // an edited one. Every add, insert, delete and DUT change ends here.
            SequencingService.SetCollectionSequence(Task.CalProfile.Points);
            Task.CalProfile.Points = new ObservableCollection<CalibrationPointInfo>(Task.CalProfile.Points);
        }

        #endregion

        #region private methods

        public void InitializeParameterCommand()
        {
            // Insert and delete share the IsCanInsert rule, and the acquisition strategy needs a
            // DUT; adding a point and choosing probe solutions have no enable condition.
            AddSetPointCommand = new DelegateCommand(AddSetPoint);
            InsertSetPointCommand = new DelegateCommand(InsertSetPoint, () => IsCanInsert);
            DeleteSetPointCommand = new DelegateCommand(DeleteSetPoint, () => IsCanInsert);
            ChooseProbeSolutionsCommand = new DelegateCommand(ChooseProbeSolutions);
            ChangeAcquisitionStrategyCommand = new DelegateCommand(ChangeAcquisitionStrategy, () => IsCanEditAcquisitionStrategy);
        }

        public void ChooseProbeSolutions()
        {
            try
            {
                // The current selection, made non-null first, seeds the dialog. Only a confirmed
                // result replaces it, and it does so through the setter so the display text
                // follows. Cancelling keeps the old selection, and errors go to ExceptionHelper
                // instead of escaping the command.
                if (SelectedTempFieldProbeSolutions == null) SelectedTempFieldProbeSolutions = new ObservableCollection<Cal2.DomainModel.TempFieldProbeSolution>();
                ChooseProbeSolutionViewModel vm = new ChooseProbeSolutionViewModel(SelectedTempFieldProbeSolutions);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Cal2.Wpf.Modules.LabDevices.Views.TempFieldProbe.ChooseProbeSolutionView", vm, this.MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    SelectedTempFieldProbeSolutions = vm.GetSelectedItems();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void ChangeAcquisitionStrategy()
        {
            try
            {
                // The dialog receives the profile's current collection parameter and whether a
                // centre point is needed; the parameter is replaced only when the user confirms.
                Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TempFieldTask.TempFieldCollecitonStrategyViewModel vm = new Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TempFieldTask.TempFieldCollecitonStrategyViewModel(this.Task.CalProfile.CollectionParameter, this.IsNeedCenterPoint);
                bool? ret = this._uiVisualizer.ShowDialog("Cal2UI_TempFieldCollecitonStrategyView", vm, this.MyViewWindow);
                if (ret.HasValue && ret.Value)
                {
                    this.Task.CalProfile.CollectionParameter = vm.CollectionParameter;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion
    }
}
