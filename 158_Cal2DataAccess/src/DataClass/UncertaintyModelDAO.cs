using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.Util;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Uncertainty models: the built-in ones (system models, from UncertaintyModelHelper) and the
    /// ones users made (custom models, in the UncertaintyModels table).
    /// </summary>
    public class UncertaintyModelDAO
    {
        /// <summary>
        /// The model with this ID: a custom model when one has it, else the built-in one; null when
        /// neither has it.
        /// </summary>
        public static UncertaintyModel GetDataByID(string id)
        {
            return GetDataByID(id, false) ?? GetDataByID(id, true);
        }

        /// <summary>
        /// The built-in model (isSystemModel) or the custom model with this ID, or null.
        /// </summary>
        public static UncertaintyModel GetDataByID(string id, bool isSystemModel)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (isSystemModel)
            {
                return UncertaintyModelHelper.GetSystemUncertaintyModels().FirstOrDefault(m => m.ID == id);
            }
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return LoadComponents(context.UncertaintyModels.AsNoTracking().FirstOrDefault(m => m.ID == id));
            }
        }

        /// <summary>
        /// The built-in (isSystemModel) or custom models of one instrument type, custom ones newest
        /// first. Never null.
        /// </summary>
        public static ObservableCollection<UncertaintyModel> GetDataByUUTTypeID(int uutTypeID, bool isSystemModel)
        {
            if (isSystemModel)
            {
                return new ObservableCollection<UncertaintyModel>(
                    UncertaintyModelHelper.GetSystemUncertaintyModels().Where(m => m.UUTTypeID == uutTypeID));
            }
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                List<UncertaintyModel> models = context.UncertaintyModels.AsNoTracking()
                    .Where(m => m.UUTTypeID == uutTypeID)
                    .OrderByDescending(m => m.CreateDate)
                    .ToList();
                return new ObservableCollection<UncertaintyModel>(models.Select(LoadComponents));
            }
        }

        /// <summary>
        /// A stored model keeps its components serialized in ComponentsBytes; they are read back
        /// into Components.
        /// </summary>
        private static UncertaintyModel LoadComponents(UncertaintyModel model)
        {
            if (model != null && model.ComponentsBytes != null)
            {
                var components = SerializerFactory.BinaryDeserialize(typeof(ObservableCollection<UncertaintyComponent>), model.ComponentsBytes)
                    as ObservableCollection<UncertaintyComponent>;
                if (components != null)
                {
                    model.Components = components;
                }
            }
            return model;
        }
    }
}
