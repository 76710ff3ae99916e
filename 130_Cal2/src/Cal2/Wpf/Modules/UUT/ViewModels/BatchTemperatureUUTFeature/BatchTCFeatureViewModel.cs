/*
 * Extends the batch sensor temperature view model with type-specific defaults and checks. The
 * constructor fills the supported accuracy types and the type list. It locks the type choice for
 * two configuration IDs and shows it only for the cheap-metal UUT type, then calls Add.
 * CreatNewUUT takes the base UUT and adds defaults chosen by its new and latest flags, its UUT
 * type and the configuration ID. ValidSingleUUTData adds a diameter check on top of the base
 * validation and writes to the same message.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.Modules.UUT.Views.BatchTemperatureUUTFeature;
using System.Linq.Expressions;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Localization;
namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    /// <summary>
    /// 运行时完整的UUT配置功能实现
    /// </summary>
    class BatchTCFeatureViewModel : BatchSensorTemperatureFeatureViewModel
    {
        #region Properties
        /// <summary>
        /// Filled once in the constructor from CheapMetalTCType.GetTypes.
        /// </summary>
        private List<CheapMetalTCType> _CheapMetalTCTypeList;
        /// <summary>
        /// TC类型数据
        /// </summary>
        public List<CheapMetalTCType> CheapMetalTCTypeList
        {
            get { return _CheapMetalTCTypeList; }
            set { SetPropertyValue(ref _CheapMetalTCTypeList, value, () => CheapMetalTCTypeList); }
        }
        /// <summary>
        /// TC类型是否可用
        /// </summary>
        private bool _EnableChangeCheapMetalTCType = true;
        /// <summary>
        /// TC类型是否可用
        /// </summary>
        public bool EnableChangeCheapMetalTCType
        {
            // Starts true; the constructor sets it false only for two specific configuration IDs.
            get { return _EnableChangeCheapMetalTCType; }
            set { SetPropertyValue(ref _EnableChangeCheapMetalTCType, value, () => EnableChangeCheapMetalTCType); }
        }
        /// <summary>
        /// Stays false when the constructor gets a null UUT type, because the check below is then
        /// skipped.
        /// </summary>
        private bool _IsTCTypeVisible;
        /// <summary>
        /// TC类型
        /// </summary>
        public bool IsTCTypeVisible
        {
            get { return _IsTCTypeVisible; }
            set { SetPropertyValue(ref _IsTCTypeVisible, value, () => IsTCTypeVisible); }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public BatchTCFeatureViewModel(UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.ACalLevel);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            CheapMetalTCTypeList = CheapMetalTCType.GetTypes();

            if (configuration != null)
            {
                // CreatNewUUT fixes the type to Sheathed or BaseMetal for these same two IDs, so
                // changing it is turned off.
                if (configuration.ID == "EED14C8B3E2C42D6998B566F733212EE" || configuration.ID == "8365C7234A00443A8496B72C5809DF54")
                    EnableChangeCheapMetalTCType = false;
            }
            if(uutType != null)
            {
                if (uutType.UUTTypeID == UUTTypeConstant.T_CHEAP_METAL_TC)
                    IsTCTypeVisible = true;
                else
                    IsTCTypeVisible = false;
            }
            
            // Runs last, after the accuracy types, type list and flags above are set.
            Add();
        }
        public override Cal2.DomainModel.UUT CreatNewUUT()
        {
            Cal2.DomainModel.UUT result = base.CreatNewUUT();
            // A UUT that is new but not the latest, or one whose accuracy type is unknown, falls
            // back to ACalLevel. Any other UUT keeps the value from the base class.
            if ((result.IsNew && !result.IsLatestUUT) || result.SelectedTemperatureAccuracyType.IsUnknown())
            {
                result.SelectedTemperatureAccuracyType = TemperatureAccuracyType.ACalLevel;
            }
            // Diameter and type defaults apply only when the UUT type has sub-types. A null or
            // empty SubUUTTypeList skips this whole block.
            if (result.CurrentUUTType.SubUUTTypeList != null && result.CurrentUUTType.SubUUTTypeList.Count > 0)
            {
                // Only new, not-latest UUTs get a default diameter: noble metal gets 0.5 and cheap
                // metal gets 0.3. Other types keep what the base class set.
                if (result.IsNew && !result.IsLatestUUT)
                {
                    if (result.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_TC)
                    {
                        result.TCDiameter = 0.5;
                    }
                    if (result.UUTTypeID == UUTTypeConstant.T_CHEAP_METAL_TC)
                    {
                        result.TCDiameter = 0.3;
                    }
                }
                if (Configuration != null)
                {
                    // Overrides whatever type the base class set, for the same two IDs that lock
                    // the choice in the constructor.
                    if (Configuration.ID == "EED14C8B3E2C42D6998B566F733212EE")
                        result.CheapMetalTCType = CheapMetalTCType.Sheathed;
                    else if (Configuration.ID == "8365C7234A00443A8496B72C5809DF54")
                        result.CheapMetalTCType = CheapMetalTCType.BaseMetal;
                }
            }
            if (Configuration != null && Configuration.ID == "55F2FB22AF624B67A75336ACCAD34E97")
            {
                // If CalLevelList has no level with this ID, the level from the base class stays.
                var defaultTemperatureCalibrationLevel = result.CalLevelList.Where(t => t.LevelID == "393DB6ECA83B4DE3B7E320A253B61592").FirstOrDefault();//指定默认值
                if (defaultTemperatureCalibrationLevel != null)
                    result.TemperatureCalibrationLevel = defaultTemperatureCalibrationLevel;
            }
            return result;
        }
        protected override bool ValidSingleUUTData(Cal2.DomainModel.UUT uut, ref string message)
        {
            bool result = true;
            result = base.ValidSingleUUTData(uut, ref message);
            // A missing or NaN diameter fails this check, while zero or negative values pass it.
            if (!uut.TCDiameter.HasValue || double.IsNaN(uut.TCDiameter.Value))
            {
                // Appends rather than replaces, so errors from the base check and from other UUTs
                // build up. SequenceNumber fills the format placeholder in the combined text.
                message += string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_UUT_TC_ELECTRODEDIAMETER") + "\r\n", uut.SequenceNumber);
                result = false;
            }
            // False if either the base check or the diameter check failed.
            return result;
        }
        #endregion

    }
}
