/*
 * Holds the editable state of a conceptual field model diagram: shape and style, layer count, a
 * section configuration, and the temperature and humidity test point collections. One constructor
 * builds defaults and the other loads them from a ConceptualFieldModelConfig. GetFieldModelConfig
 * packs the current state back into a new config. Every property setter goes through
 * SetPropertyValue with an expression naming the property, so a view can bind to it. A separate
 * point view model marks a diagram position as a test point while it carries a temperature point,
 * a humidity point or both.
 */
using Cal2.Core.Services;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

namespace Cal2.Wpf.Business.ViewModels.SpaceTemperatureField
{
    /// <summary>
    /// Represents one diagram position that may hold a temperature point, a humidity point, or
    /// both.
    /// </summary>
    public class ConceptualFieldModelPointViewModel : Windows.Mvvm.ViewModel
    {
        private bool _IsTest;
        public bool IsTest
        {
            get { return _IsTest; }
            set { SetPropertyValue(ref _IsTest, value, () => IsTest); }
        }

        private ConceptualFieldModelTestPointInfo _TemperaturePoint;
        public ConceptualFieldModelTestPointInfo TemperaturePoint
        {
            get { return _TemperaturePoint; }
            set
            {
                SetPropertyValue(ref _TemperaturePoint, value, () => TemperaturePoint);
                // IsTest is recomputed after either point changes, so it stays true while at least
                // one of the two is non-null and turns false only when both are null.
                IsTest = _TemperaturePoint != null || _HumidityPoint != null;
            }
        }

        private ConceptualFieldModelTestPointInfo _HumidityPoint;
        public ConceptualFieldModelTestPointInfo HumidityPoint
        {
            get { return _HumidityPoint; }
            set
            {
                SetPropertyValue(ref _HumidityPoint, value, () => HumidityPoint);
                // Same rule as the TemperaturePoint setter, so the order in which the two points
                // are set does not matter.
                IsTest = _TemperaturePoint != null || _HumidityPoint != null;
            }
        }
    }

    /// <summary>
    /// Empty base class for ConceptualFieldModelDiagramViewModel; it adds no members to ViewModel.
    /// </summary>
    public class FieldModelDiagramViewModelBase : Windows.Mvvm.ViewModel
    {

    }

    public class ConceptualFieldModelDiagramViewModel : FieldModelDiagramViewModelBase
    {
       private ObservableCollection<ModelShapeType> _ModelShapeTypeList;
       private ModelShapeType _SelectedModelShapeType;
       private ObservableCollection<ModelStyleType> _ModelStyleTypeList;
       private ModelStyleType _SelectedModelStyleType;
       private int _LayerNumber;
       private ModelSectionConfigViewModelBase _ModelSectionConfig;
       private ObservableCollection<ConceptualFieldModelTestPointInfo> _TemperaturePoints;
       private ObservableCollection<ConceptualFieldModelTestPointInfo> _HumidityPoints;
       private int _TemperaturePointNumber;
       private int _HumidityPointNumber;

        /// <summary>
        /// Builds a default diagram: the first shape and style returned by GetAllTypes, three
        /// layers, and empty point collections, so neither point property is null.
        /// </summary>
        public ConceptualFieldModelDiagramViewModel()
        {
            ModelShapeTypeList= ModelShapeType.GetAllTypes();
            SelectedModelShapeType =ModelShapeTypeList.First ();
            ModelStyleTypeList = ModelStyleType.GetAllTypes();
            SelectedModelStyleType = ModelStyleTypeList.First();
            LayerNumber = 3;
            // The section configuration follows the chosen shape, and a cylinder gets one row per
            // layer, so LayerNumber must be set before this step. A shape other than Cube or
            // Cylinder leaves ModelSectionConfig null, which GetFieldModelConfig tolerates.
            if (SelectedModelShapeType == ModelShapeType.Cube)
                ModelSectionConfig = new CubeSectionConfigViewModel();
            else if (SelectedModelShapeType == ModelShapeType.Cylinder)
                ModelSectionConfig = new CylindricalSectionConfigViewModel(LayerNumber);
            TemperaturePoints = new ObservableCollection<ConceptualFieldModelTestPointInfo>();
            HumidityPoints = new ObservableCollection<ConceptualFieldModelTestPointInfo>();
        }

        /// <summary>
        /// Loads the diagram from a saved config; modelConfig is dereferenced at once, so it must
        /// not be null.
        /// </summary>
        public ConceptualFieldModelDiagramViewModel(ConceptualFieldModelConfig modelConfig)
        {
            ModelShapeTypeList = ModelShapeType.GetAllTypes();
            // Picking the matching element from the freshly fetched list makes the selection one
            // of the list's own items; if none compares equal, the selection becomes the type's
            // default value.
            SelectedModelShapeType = ModelShapeTypeList.FirstOrDefault(t => t == modelConfig.ModelShapeType);
            ModelStyleTypeList = ModelStyleType.GetAllTypes();
            SelectedModelStyleType = ModelStyleTypeList.FirstOrDefault(t => t == modelConfig.ModelStyleType);
            LayerNumber = modelConfig.LayerNumber;
            ModelSectionConfig = ModelSectionConfigViewModelBase.GetViewMode(modelConfig);
            if (modelConfig.TemperaturePoints != null)
            {
                // The config's collection is assigned directly rather than copied, so later edits
                // to TemperaturePoints also change modelConfig.TemperaturePoints.
                TemperaturePoints = modelConfig.TemperaturePoints;
                SequencingService.SetCollectionSequence(TemperaturePoints);
            }
            else
            {
                // A null collection in the config becomes an empty one, so the point properties
                // are never null after either constructor.
                TemperaturePoints = new ObservableCollection<ConceptualFieldModelTestPointInfo>();
            }
            if (modelConfig.HumidityPoints != null)
            {
                HumidityPoints = modelConfig.HumidityPoints;
                SequencingService.SetCollectionSequence(HumidityPoints);
            }
            else
            {
                HumidityPoints = new ObservableCollection<ConceptualFieldModelTestPointInfo>();
            }
            // The counts are taken once here; nothing in this class updates them when points are
            // later added or removed.
            TemperaturePointNumber = TemperaturePoints.Count;
            HumidityPointNumber = HumidityPoints.Count;
        }

        public ObservableCollection<ModelShapeType> ModelShapeTypeList
        {
            get { return _ModelShapeTypeList; }
            set { SetPropertyValue(ref _ModelShapeTypeList, value, () => ModelShapeTypeList); }
        }
       
        public ModelShapeType SelectedModelShapeType
        {
            get { return _SelectedModelShapeType; }
            set { SetPropertyValue(ref _SelectedModelShapeType, value, () => SelectedModelShapeType); }
        }

        public ObservableCollection<ModelStyleType> ModelStyleTypeList
        {
            get { return _ModelStyleTypeList; }
            set { SetPropertyValue(ref _ModelStyleTypeList, value, () => ModelStyleTypeList); }
        }
       
        public ModelStyleType SelectedModelStyleType
        {
            get { return _SelectedModelStyleType; }
            set { SetPropertyValue(ref _SelectedModelStyleType, value, () => SelectedModelStyleType); }
        }
       
        public int LayerNumber
        {
            get { return _LayerNumber; }
            set { SetPropertyValue(ref _LayerNumber, value, () => LayerNumber); }
        }

        public ModelSectionConfigViewModelBase ModelSectionConfig
        {
            get { return _ModelSectionConfig; }
            set { SetPropertyValue(ref _ModelSectionConfig, value, () => ModelSectionConfig); }
        }

        public ObservableCollection<ConceptualFieldModelTestPointInfo> TemperaturePoints
        {
            get { return _TemperaturePoints; }
            set { SetPropertyValue(ref _TemperaturePoints, value, () => TemperaturePoints); }
        }

        public ObservableCollection<ConceptualFieldModelTestPointInfo> HumidityPoints
        {
            get { return _HumidityPoints; }
            set { SetPropertyValue(ref _HumidityPoints, value, () => HumidityPoints); }
        }

       public int TemperaturePointNumber
       {
           get { return _TemperaturePointNumber; }
           set { SetPropertyValue(ref _TemperaturePointNumber, value, () => TemperaturePointNumber); }
       }

       public int HumidityPointNumber
       {
           get { return _HumidityPointNumber; }
           set { SetPropertyValue(ref _HumidityPointNumber, value, () => HumidityPointNumber); }
       }

       /// <summary>
       /// Builds a new config from the current selections. The point collections are handed over by
       /// reference, so the config and this view model share them afterwards. A null
       /// ModelSectionConfig yields a null section config instead of an exception.
       /// </summary>
       public ConceptualFieldModelConfig GetFieldModelConfig()
        {
            ConceptualFieldModelConfig config = new ConceptualFieldModelConfig();
            config.ModelShapeType = SelectedModelShapeType;
            config.ModelStyleType = SelectedModelStyleType;
            config.LayerNumber = LayerNumber;
            config.ModelSectionConfig = ModelSectionConfig?.GetSectionConfig();
            config.TemperaturePoints = TemperaturePoints;
            config.HumidityPoints = HumidityPoints;
            return config;
        }
    }
}
