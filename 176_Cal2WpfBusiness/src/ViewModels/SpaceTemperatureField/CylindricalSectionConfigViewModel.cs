/*
 * Provides the per-layer section settings of a cylindrical model as one CylindricalSectionTypeInfo
 * row per layer, each with a text label and a section type. Rows come either from a layer count,
 * with C3 on the first and last rows and C4 between them, or from a saved list of section types.
 * Labels count down, so the first row carries the highest layer number and the last row is layer
 * 1.
 */
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

namespace Cal2.Wpf.Business.ViewModels.SpaceTemperatureField
{
    public class CylindricalSectionConfigViewModel : ModelSectionConfigViewModelBase
    {
        private ObservableCollection<CylindricalSectionTypeInfo> _CylindricalSectionTypes;
        /// <summary>
        /// Only guarantees that the row collection exists; both public constructors chain to it.
        /// </summary>
        private CylindricalSectionConfigViewModel()
        {
            CylindricalSectionTypes = new ObservableCollection<CylindricalSectionTypeInfo>();
        }
        public CylindricalSectionConfigViewModel(int layerNumber) : this()
        {
            // Example with layerNumber 3: rows "3" C3, "2" C4, "1" C3. With 1 there is a single
            // row "1" of type C3, and zero or a negative count leaves the collection empty.
            for (int i = 0; i < layerNumber; i++)
            {
                CylindricalSectionTypeInfo item = new CylindricalSectionTypeInfo { Layer = (layerNumber - i).ToString() };

                if (i == 0 || i == layerNumber - 1)
                    item.Type = item.CylindricalSectionTypeList.FirstOrDefault(t => t == CylindricalSectionType.C3);
                else
                    item.Type = item.CylindricalSectionTypeList.FirstOrDefault(t => t == CylindricalSectionType.C4);

                CylindricalSectionTypes.Add(item);
            }
        }

        /// <summary>
        /// Rebuilds rows from saved types in their order, and a null list leaves the collection
        /// empty. Two saved types give rows labelled "2" and "1".
        /// </summary>
        public CylindricalSectionConfigViewModel(ObservableCollection<CylindricalSectionType> csts) : this()
        {
            if (csts == null) return;

            for (int i = 0; i < csts.Count; i++)
            {
                CylindricalSectionTypeInfo item = new CylindricalSectionTypeInfo
                {
                    Layer = (csts.Count - i).ToString(),
                };

                // The type is looked up in the row's own list, so it becomes one of that list's
                // elements, or the default value when no element compares equal.
                item.Type = item.CylindricalSectionTypeList.FirstOrDefault(t => t == csts[i]);
                CylindricalSectionTypes.Add(item);
            }
        }

        public ObservableCollection<CylindricalSectionTypeInfo> CylindricalSectionTypes
        {
            get { return _CylindricalSectionTypes; }
            set { SetPropertyValue(ref _CylindricalSectionTypes, value, () => CylindricalSectionTypes); }
        }
    }

    public class CylindricalSectionTypeInfo : Windows.Mvvm.SimpleViewModel
    {
        private string _Layer;
        public string Layer
        {
            get { return _Layer; }
            set { SetPropertyValue(ref _Layer, value, () => Layer); }
        }

        private CylindricalSectionType _Type;
        public CylindricalSectionType Type
        {
            get { return _Type; }
            set { SetPropertyValue(ref _Type, value, () => Type); }
        }

        private ObservableCollection<CylindricalSectionType> _CylindricalSectionTypeList;
        /// <summary>
        /// Created from GetAllTypes on first read and kept for the life of the row; there is no
        /// setter.
        /// </summary>
        public ObservableCollection<CylindricalSectionType> CylindricalSectionTypeList
        {
            get
            {
                if (_CylindricalSectionTypeList == null)
                {
                    _CylindricalSectionTypeList = CylindricalSectionType.GetAllTypes();
                }
                return _CylindricalSectionTypeList;
            }
        }
    }
}
