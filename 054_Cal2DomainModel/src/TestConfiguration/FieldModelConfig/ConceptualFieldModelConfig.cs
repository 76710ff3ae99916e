/*
 * Holds the data for a conceptual field model. ConceptualFieldModelConfig carries the chosen
 * shape, style, layer count and section settings, plus two lists of
 * ConceptualFieldModelTestPointInfo, one for temperature and one for humidity. Each point places
 * itself by layer, row and column and also carries text and selection state for display. Every
 * setter passes its backing field by ref, together with a lambda naming the property, to
 * SimpleViewModel.SetPropertyValue, so each change goes through the base class. Neither point list
 * is created here, so callers must assign a collection before adding points, and the HasAny
 * methods test the lists without failing on null.
 */
namespace Cal2.DomainModel.TestConfiguration.FieldModelConfig
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Collections.ObjectModel;
    using Cal2.Windows.Mvvm;
    using Cal2.Core.Interfaces;
    using Cal2.Core;

    /// <summary>
    /// One test point in the model. Layer, Row and Column give its grid place, and Sign and
    /// Position are free strings with no format enforced here.
    /// </summary>
    [Serializable]
    public class ConceptualFieldModelTestPointInfo : SimpleViewModel,ISequencedObject
    {
        /// <summary>
        /// SequenceNumber satisfies ISequencedObject. [NotMapped] keeps it out of the Entity
        /// Framework column mapping, so it exists only in memory and in serialized copies.
        /// </summary>
        private int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get
            {
                return _SequenceNumber;
            }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => this.SequenceNumber);
            }
        }

        /// <summary>
        /// Id is assigned from Cal2Guid.NewGuid() at construction, so a new point has an Id before
        /// any other property is set; the public setter can still replace it.
        /// </summary>
        public ConceptualFieldModelTestPointInfo()
        {
            Id = Cal2Guid.NewGuid();
        }
        private string _Id;
        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                SetPropertyValue(ref _Id, value, () => this.Id);
            }
        }
        private string _Sign;
        public string Sign
        {
            get
            {
                return _Sign;
            }
            set
            {
                SetPropertyValue(ref _Sign, value, () => this.Sign);
            }
        }
        private int _Layer;
        public int Layer
        {
            get
            {
                return _Layer;
            }
            set
            {
                SetPropertyValue(ref _Layer, value, () => this.Layer);
            }
        }
        private int _Row;
        public int Row
        {
            get
            {
                return _Row;
            }
            set
            {
                SetPropertyValue(ref _Row, value, () => this.Row);
            }
        }
        private int _Column;
        public int Column
        {
            get
            {
                return _Column;
            }
            set
            {
                SetPropertyValue(ref _Column, value, () => this.Column);
            }
        }
        private string _Position;
        public string Position
        {
            get
            {
                return _Position;
            }
            set
            {
                SetPropertyValue(ref _Position, value, () => this.Position);
            }
        }

        /// <summary>
        /// Like SequenceNumber, IsSelected has no database column. Unlike CurrentValueString, it is
        /// still carried through serialization.
        /// </summary>
        private bool _IsSelected;
        [NotMapped]
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                SetPropertyValue(ref _IsSelected, value, () => this.IsSelected);
            }
        }

        /// <summary>
        /// [NonSerialized] drops this field from serialized copies, so after deserialization
        /// CurrentValueString is null until it is set again. [NotMapped] also keeps it out of the
        /// database.
        /// </summary>
        [NonSerialized]
        private string _CurrentValueString;
        [NotMapped]
        public string CurrentValueString 
        {
            get
            {
                return _CurrentValueString;
            }
            set
            {
                SetPropertyValue(ref _CurrentValueString, value, () => this.CurrentValueString);
            }
        }
    }

    [Serializable]
    public class ConceptualFieldModelConfig : FieldModelConfig
    {
        /// <summary>
        /// A default ModelShapeType has ID 0, which equals ModelShapeType.Unknow, so a new config
        /// reports ModelShapeType.IsUnknown() as true until a shape is assigned. The same holds for
        /// ModelStyleType below.
        /// </summary>
        private ModelShapeType _ModelShapeType;
        public ModelShapeType ModelShapeType
        {
            get
            {
                return _ModelShapeType;
            }
            set
            {
                SetPropertyValue(ref _ModelShapeType, value, () => this.ModelShapeType);
            }
        }


        private ModelStyleType _ModelStyleType;
        public ModelStyleType ModelStyleType
        {
            get
            {
                return _ModelStyleType;
            }
            set
            {
                SetPropertyValue(ref _ModelStyleType, value, () => this.ModelStyleType);
            }
        }

        /// <summary>
        /// Nothing in this class checks the range of LayerNumber or ties it to the Layer values
        /// stored on the points.
        /// </summary>
        private int _LayerNumber;
        public int LayerNumber
        {
            get
            {
                return _LayerNumber;
            }
            set
            {
               SetPropertyValue(ref _LayerNumber, value, () => this.LayerNumber);
            }
        }        

        /// <summary>
        /// Typed as the abstract base so that it can hold either CubeSectionConfig or
        /// CylindricalSectionConfig. It starts null.
        /// </summary>
        private ModelSectionConfigBase _ModelSectionConfig;
        public ModelSectionConfigBase ModelSectionConfig
        {
            get { return _ModelSectionConfig; }
            set { SetPropertyValue(ref _ModelSectionConfig, value, () => ModelSectionConfig); }
        }

        /// <summary>
        /// Both point collections start null, and replacing one through its setter swaps the whole
        /// list rather than merging the old and new points.
        /// </summary>
        private ObservableCollection<ConceptualFieldModelTestPointInfo> _TemperaturePoints;
        public ObservableCollection<ConceptualFieldModelTestPointInfo> TemperaturePoints
        {
            get
            {
                return _TemperaturePoints;
            }
            set
            {
                SetPropertyValue(ref _TemperaturePoints, value, () => this.TemperaturePoints);
            }
        }

        private ObservableCollection<ConceptualFieldModelTestPointInfo> _HumidityPoints;
        public ObservableCollection<ConceptualFieldModelTestPointInfo> HumidityPoints
        {
            get
            {
                return _HumidityPoints;
            }
            set
            {
                SetPropertyValue(ref _HumidityPoints, value, () => this.HumidityPoints);
            }
        }


        /// <summary>
        /// Returns false for a null list and for an empty one. For example, HumidityPoints null
        /// gives false, 0 items gives false, and 1 item gives true.
        /// </summary>
        public bool HasAnyHumidityPoint()
        {
            return this.HumidityPoints != null && this.HumidityPoints.Count > 0;
        }

        public bool HasAnyTemperaturePoint()
        {
            return this.TemperaturePoints != null && this.TemperaturePoints.Count > 0;
        }
    }
}
