/*
 * Converts between domain section configs and their view models. GetViewMode picks a view model
 * from ConceptualFieldModelConfig.ModelShapeType, and GetSectionConfig builds a fresh config by
 * testing the view model's runtime type. Cube shapes carry row and column counts. Cylinder shapes
 * carry a list of section types, or are built from the layer count when that list is null. Any
 * other shape or view model type yields null.
 */
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.Windows.Mvvm;
using System.Linq;

namespace Cal2.Wpf.Business.ViewModels.SpaceTemperatureField
{
    /// <summary>
    /// 模型截面的配置
    /// </summary>
    public class ModelSectionConfigViewModelBase : ViewModel
    {
        public static ModelSectionConfigViewModelBase GetViewMode(ConceptualFieldModelConfig cfc)
        {
            if (cfc == null)
                return null;

            if (cfc.ModelShapeType == ModelShapeType.Cube)
            {
                // Assumes ModelSectionConfig really is a CubeSectionConfig whenever the shape is
                // Cube, since its members are read with no null check after the as-cast.
                var cubeSectionConfig = cfc.ModelSectionConfig as CubeSectionConfig;
                return new CubeSectionConfigViewModel()
                {
                    RowNumber = cubeSectionConfig.RowNumber,
                    ColumnNumber = cubeSectionConfig.ColumnNumber
                };
            }
            else if (cfc.ModelShapeType == ModelShapeType.Cylinder)
            {
                // Likewise assumes a CylindricalSectionConfig for the Cylinder shape.
                var cylSectionConfig = cfc.ModelSectionConfig as CylindricalSectionConfig;
                if (cylSectionConfig.CylindricalSectionTypes != null)
                {
                    return new CylindricalSectionConfigViewModel(cylSectionConfig.CylindricalSectionTypes);
                }
                else
                {
                    // Without stored section types, the cylinder view model is built from
                    // cfc.LayerNumber instead.
                    return new CylindricalSectionConfigViewModel(cfc.LayerNumber);
                }
            }
            else
                return null;
        }

        public ModelSectionConfigBase GetSectionConfig()
        {
            if (this is CubeSectionConfigViewModel)
            {
                var cubeSectionConfigVM = this as CubeSectionConfigViewModel;
                return new CubeSectionConfig()
                {
                    RowNumber = cubeSectionConfigVM.RowNumber,
                    ColumnNumber = cubeSectionConfigVM.ColumnNumber
                };
            }
            else if (this is CylindricalSectionConfigViewModel)
            {
                var cylVM = this as CylindricalSectionConfigViewModel;
                if (cylVM.CylindricalSectionTypes != null)
                {
                    // Each item view model contributes only its Type value, copied into a new
                    // ObservableCollection.
                    return new CylindricalSectionConfig()
                    {
                        CylindricalSectionTypes = new System.Collections.ObjectModel.ObservableCollection<CylindricalSectionType>(
                            cylVM.CylindricalSectionTypes.Select(t => t.Type))
                    };
                }
                else
                {
                    // With no section types on the view model, the returned config carries no
                    // section types at all.
                    return new CylindricalSectionConfig();
                }
            }
            return null;

        }
    }
}
