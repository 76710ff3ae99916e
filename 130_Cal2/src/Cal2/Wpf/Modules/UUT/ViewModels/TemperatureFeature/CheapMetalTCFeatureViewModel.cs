/*
 * A view model for editing a base-metal thermocouple unit under test. It keeps the thermocouple
 * type (sheathed or base metal), the localized label for the diameter field, and whether the type
 * may be changed. The constructor can force and lock the type for two fixed configuration IDs
 * before it sets the diameter label. When the user changes the type, the label is refreshed and a
 * default calibration profile may be rebuilt. It also extends the base calibration-level setup so
 * that new units under one configuration get a fixed level.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.CommonResx;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    [DUTFeatureViewModelAttribute("200100")]
    public class CheapMetalTCFeatureViewModel : TCFeatureViewModelBase
    {
        #region 构造析构

        public IDelegateCommand CheapMetalTCTypeChangedCommand { get; private set; }

        List<CheapMetalTCType> _CheapMetalTCTypeList;
        public List<CheapMetalTCType> CheapMetalTCTypeList
        {
            get { return _CheapMetalTCTypeList; }
            set { SetPropertyValue(ref _CheapMetalTCTypeList, value, () => CheapMetalTCTypeList); }
        }

        string _DiameterDescrption;
        public string DiameterDescrption
        {
            get { return _DiameterDescrption; }
            set { SetPropertyValue(ref _DiameterDescrption, value, () => DiameterDescrption); }
        }

        public bool EnableChangeCheapMetalTCType
        {
            get { return _EnableChangeCheapMetalTCType; }
            set { SetPropertyValue(ref _EnableChangeCheapMetalTCType, value, () => EnableChangeCheapMetalTCType); }
        }
        /// <summary>
        /// Defaults to true, so the type stays editable unless the constructor matches one of the
        /// two locking configuration IDs.
        /// </summary>
        private bool _EnableChangeCheapMetalTCType = true;

        public CheapMetalTCFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut,configuration)
        {
            CheapMetalTCTypeChangedCommand = new DelegateCommand(CheapMetalTCTypeChanged);
            // The list of available thermocouple types is filled before any type is forced, so the
            // bound selector has its items in place.
            CheapMetalTCTypeList = CheapMetalTCType.GetTypes();
            //是否允许更改铠装热电偶类型
            if (configuration != null)
            {
                // Each of the two fixed configuration IDs forces its own thermocouple type on the
                // unit; any other ID leaves the stored type unchanged.
                if (configuration.ID == "EED14C8B3E2C42D6998B566F733212EE")
                    this.UUT.CheapMetalTCType = CheapMetalTCType.Sheathed;
                else if (configuration.ID == "8365C7234A00443A8496B72C5809DF54")
                    this.UUT.CheapMetalTCType = CheapMetalTCType.BaseMetal;

                // The same two IDs that force a type also disable changing it, so the locked type
                // cannot be edited away.
                if (configuration.ID == "EED14C8B3E2C42D6998B566F733212EE" ||
                    configuration.ID == "8365C7234A00443A8496B72C5809DF54")
                    EnableChangeCheapMetalTCType = false;
            }

            // Runs after any forced type is applied, so the label matches the final type.
            SetDiameterDescrption();
        }

        #endregion

        #region 方法

        /// <summary>
        /// Bound through CheapMetalTCTypeChangedCommand: first the label follows the new type, then
        /// the default profile may be rebuilt for it.
        /// </summary>
        private void CheapMetalTCTypeChanged()
        {
            SetDiameterDescrption();
            GetDefaultCalibartionPoints();
        }

        /// <summary>
        /// 设置默认校验点
        /// </summary>
        public void GetDefaultCalibartionPoints()
        {
            // Defaults are rebuilt only for eligible new units, so a profile the user has already
            // saved is never overwritten.
            if (EnableGetDefaultCalibrationPoints())
            {
                if (DUTWindowVM != null)
                {
                    // Replaces the window's whole profile with one computed from the unit's
                    // current state, including the thermocouple type just selected.
                    DUTWindowVM.UUTProfile = TemperatureDUTCalibrationProfile.GetDefaultCalibrationProfile(UUT);
                }
            }
        }

        private void SetDiameterDescrption()
        {
            if (IsSheathedTC())
                DiameterDescrption = LanguageHelper.Instance.GetString("LANG_UUT_TC_OUTERELECTRODEDIAMETER");
            else
                DiameterDescrption = LanguageHelper.Instance.GetString("LANG_UUT_TC_ELECTRODEDIAMETER");
        }

        private bool IsSheathedTC()
        {
            return this.UUT.CheapMetalTCType == CheapMetalTCType.Sheathed;
        }

        private bool EnableGetDefaultCalibrationPoints()
        {
            // Units that are not new, and units without a GraurationType, never receive default
            // points.
            if (!UUT.IsNew || GraurationType == null)
                return false;

            int uutTypeID = GraurationType.UUTTypeID;

            switch (uutTypeID)
            {
                case 20010001:
                case 20010002:
                case 20010003:
                case 20010004:
                case 20011001:
                case 20011002:
                case 20011003:
                    return true;

                // This type ID is eligible only for sheathed thermocouples; with BaseMetal
                // selected the method returns false and the current profile stays.
                case 20010005:
                    return IsSheathedTC();
                default:
                    return false;
            }
        }

        /// <summary>
        /// The base class chooses its level first; this override can only replace that choice
        /// afterwards.
        /// </summary>
        protected override void SetUUTCalLevels(Cal2.DomainModel.UUT uut)
        {
            base.SetUUTCalLevels(uut);
            if (uut.IsNew)
            {
                // Applies only to new units under one fixed configuration ID that have a level
                // list.
                if (Configuration !=null&&
                    uut.CalLevelList != null &&
                    Configuration.ID == "55F2FB22AF624B67A75336ACCAD34E97")
                {
                    //热电偶无论是有无补偿导线片都是用B型热电偶
                    TemperatureUUTCalibrationLevel tcLevel = uut.CalLevelList.Where(t => t.LevelID == "393DB6ECA83B4DE3B7E320A253B61592").FirstOrDefault();
                    // If no level with the fixed LevelID exists, the level chosen by the base
                    // class is kept.
                    if (tcLevel != null)
                        uut.TemperatureCalibrationLevel = tcLevel;
                }
            }
        }
        #endregion
    }
}
