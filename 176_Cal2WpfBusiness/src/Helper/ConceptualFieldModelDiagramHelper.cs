using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.SpaceModel;
using Cal2.Wpf.Business.ViewModels.SpaceTemperatureField;
using SpaceModelControl = Cal2.SpaceModel.SpaceModel;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// Builds the drawing of a conceptual field model (a cube or cylinder of test positions) and
    /// puts its temperature and humidity points on it. Each cell of the drawing holds a
    /// <see cref="ConceptualFieldModelPointViewModel"/>; a point is on the cell of its layer, row
    /// and column (a point with layer 0 is not placed).
    /// </summary>
    public static class ConceptualFieldModelDiagramHelper
    {
        /// <summary>
        /// The drawing of a saved model, with its points on it (an empty drawing for null).
        /// </summary>
        public static SpaceModelControl GetSpaceModel(ConceptualFieldModelConfig config)
        {
            SpaceModelControl model = new SpaceModelControl();
            if (config == null)
            {
                return model;
            }
            InitSpaceModel(model, config.ModelShapeType, config.ModelStyleType, config.LayerNumber, ModelSectionConfigViewModelBase.GetViewMode(config));
            InitModelPoints(model);
            InitTestPoints(model, config.TemperaturePoints, config.HumidityPoints);
            return model;
        }

        /// <summary>
        /// Sets the drawing's shape, style and size: a cube takes its rows and columns from the
        /// section configuration (3 by 3 without one), a cylinder its sections per layer.
        /// </summary>
        public static void InitSpaceModel(SpaceModelControl model, ModelShapeType shapeType, ModelStyleType styleType, int layerNumber, ModelSectionConfigViewModelBase sectionConfig)
        {
            bool isStyle2 = styleType == ModelStyleType.Style2;
            if (shapeType == ModelShapeType.Cylinder)
            {
                model.SetSpaceModel(isStyle2 ? SpaceModelType.Cylinder2 : SpaceModelType.Cylinder1, layerNumber, 3, 3,
                    GetCurrentCylindricalSectionConfig(sectionConfig as CylindricalSectionConfigViewModel));
            }
            else
            {
                CubeSectionConfigViewModel cube = sectionConfig as CubeSectionConfigViewModel;
                model.SetSpaceModel(isStyle2 ? SpaceModelType.Cube2 : SpaceModelType.Cube1, layerNumber,
                    cube == null ? 3 : cube.RowNumber, cube == null ? 3 : cube.ColumnNumber, null);
            }
        }

        /// <summary>
        /// The section type of each layer, in the order the configuration lists them (empty for
        /// none).
        /// </summary>
        public static List<CylindricalSectionType> GetCurrentCylindricalSectionConfig(CylindricalSectionConfigViewModel sectionConfig)
        {
            if (sectionConfig == null || sectionConfig.CylindricalSectionTypes == null)
            {
                return new List<CylindricalSectionType>();
            }
            return sectionConfig.CylindricalSectionTypes.Select(t => t.Type).ToList();
        }

        /// <summary>
        /// Gives every cell of the drawing an empty point.
        /// </summary>
        public static void InitModelPoints(SpaceModelControl model)
        {
            List<ISpacePointContent> cells = model.GetAllSpacePoint();
            if (cells == null)
            {
                return;
            }
            foreach (ISpacePointContent cell in cells)
            {
                cell.PointContent = new ConceptualFieldModelPointViewModel();
            }
        }

        /// <summary>
        /// Puts each placed temperature and humidity point on the cell of its position.
        /// </summary>
        public static void InitTestPoints(SpaceModelControl model, IEnumerable<ConceptualFieldModelTestPointInfo> temperaturePoints, IEnumerable<ConceptualFieldModelTestPointInfo> humidityPoints)
        {
            if (temperaturePoints != null)
            {
                foreach (ConceptualFieldModelTestPointInfo point in temperaturePoints)
                {
                    ConceptualFieldModelPointViewModel cell = GetCell(model, point);
                    if (cell != null)
                    {
                        cell.TemperaturePoint = point;
                    }
                }
            }
            if (humidityPoints != null)
            {
                foreach (ConceptualFieldModelTestPointInfo point in humidityPoints)
                {
                    ConceptualFieldModelPointViewModel cell = GetCell(model, point);
                    if (cell != null)
                    {
                        cell.HumidityPoint = point;
                    }
                }
            }
        }

        /// <summary>
        /// Takes every point off the drawing (the cells stay).
        /// </summary>
        public static void ClearModelPointPositionInfo(SpaceModelControl model)
        {
            List<ISpacePointContent> cells = model.GetAllSpacePoint();
            if (cells == null)
            {
                return;
            }
            foreach (ConceptualFieldModelPointViewModel cell in cells.Select(c => c.PointContent).OfType<ConceptualFieldModelPointViewModel>())
            {
                cell.TemperaturePoint = null;
                cell.HumidityPoint = null;
            }
        }

        private static ConceptualFieldModelPointViewModel GetCell(SpaceModelControl model, ConceptualFieldModelTestPointInfo point)
        {
            if (point == null || point.Layer <= 0)
            {
                return null;
            }
            return model.GetSpacePointContent(new SpacePointPosition(point.Row, point.Column, point.Layer)) as ConceptualFieldModelPointViewModel;
        }
    }
}
