/*
 * Shared view model for space temperature field UUTs, extended by subclasses through virtual
 * hooks. Construction first resolves the selected sub-type (GraurationType), whose setter updates
 * the UUT, resets the calibration profile for new UUTs and calls GraurationTypeChanged. It then
 * fills the temperature unit list, applies defaults to new UUTs that are not the latest, and wires
 * three commands. The two tolerance commands edit a serialized clone of the UUT's temperature or
 * humidity tolerance manager in a modal dialog, copying the result back only when the dialog
 * returns true. The unit command calls RangeUnitChanged, which does nothing here.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.SpaceTemperatureField;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels.SpaceTemperatureField;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using DelegateCommand = Cal2.Windows.Mvvm.DelegateCommand;

namespace Cal2.Wpf.Modules.UUT.ViewModels.SpaceTemperatureFieldFeature
{
    /// <summary>
    /// 空间温度场特征
    /// </summary>
    public class SpaceTemperatureFieldFeatureViewModel : FeatureDataViewModelBase
    {
        // 内部各字段(backing field)
        private bool _IsEnabledHumidity;
        private List<Unit> _TemperatureUnitList;
        private UUTType _GraurationType;


        /// <summary>
        /// These commands are created at the end of the constructor, so they are still null while
        /// InitializeGraurationType and any override it triggers run.
        /// </summary>
        public IDelegateCommand EditTemperatureToleranceCommand { get; private set; }
        public IDelegateCommand EditHumidityToleranceCommand { get; private set; }
        public IDelegateCommand RangeUnitChangedCommand { get; private set; }

        /// <summary>
        /// A bound flag that derived classes set from GraurationTypeChanged; this class itself
        /// never changes it.
        /// </summary>
        public bool IsEnabledHumidity
        {
            get { return _IsEnabledHumidity; }
            set { SetPropertyValue<bool>(ref _IsEnabledHumidity, value, "IsEnabledHumidity"); }
        }

        public SpaceTemperatureFieldFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // Runs first, so the GraurationType setter and the virtual GraurationTypeChanged it
            // calls execute before any derived constructor body; overrides must not rely on state
            // that such a body sets.
            this.InitializeGraurationType();
            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            // Defaults apply only to a new UUT that is not the latest one; otherwise stored values
            // are kept.
            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {
                // The calibration interval comes from the stored period definition for this UUT,
                // falling back to 12 months when none is found.
                CalibratingPeriodDefinition calDefinition = CalibratingPeriodDAO.GetData(this.UUT);
                if (calDefinition != null)
                {
                    this.UUT.CalIntervalObject = calDefinition.Value;
                    this.UUT.CalIntervalDateTypeObject = calDefinition.DateType;
                }
                else
                {
                    this.UUT.CalIntervalObject = 12;
                    this.UUT.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                }
                // An existing input signal unit is kept; only a null one takes the display text of
                // the global default temperature unit.
                if (this.UUT.InputSignalUnit == null)
                {
                    this.UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
                }
                this.UUT.UUTResolution2 = 1;
                this.UUT.UUTResolution = 2;
            }
            EditTemperatureToleranceCommand = new DelegateCommand(EditTemperatureTolerance);
            EditHumidityToleranceCommand = new DelegateCommand(EditHumidityTolerance);
            RangeUnitChangedCommand = new DelegateCommand(RangeUnitChanged);
        }

        public virtual void InitialLoaded()
        {
        }

        /// <summary>
        /// 初始化GraurationType
        /// </summary>
        protected virtual void InitializeGraurationType()
        {
            // Nothing is selected when the current UUT type has no sub-types, which leaves
            // GraurationType null.
            if (UUT.CurrentUUTType.SubUUTTypeList != null && UUT.CurrentUUTType.SubUUTTypeList.Count > 0)
            {

                // A stored sub-type ID is matched against the list, giving null if absent. Without
                // a stored ID, a new UUT takes the first sub-type and an existing UUT leaves
                // GraurationType unset.
                if (!UUT.UUTSubTypeID.HasValue)
                {
                    if (this.UUT.IsNew)
                    {
                        this.GraurationType = UUT.CurrentUUTType.SubUUTTypeList[0];
                    }
                    else if (UUT.UUTSubTypeID.HasValue)
                    {
                        this.GraurationType = this.UUT.CurrentUUTType.SubUUTTypeList.
                                                    FirstOrDefault(t => t.UUTTypeID == UUT.UUTSubTypeID);
                    }
                }
                else
                {
                    this.GraurationType = this.UUT.CurrentUUTType.SubUUTTypeList.
                                                    FirstOrDefault(t => t.UUTTypeID == UUT.UUTSubTypeID);
                }
            }
        }

        #region 选择框

        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue<List<Unit>>(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }

        /// <summary>
        /// 选择分级
        /// </summary>
        public virtual UUTType GraurationType
        {
            get { return _GraurationType; }
            set
            {
                // Side effects run only when SetPropertyValue returns true, so reassigning the
                // same sub-type neither resets the profile nor calls GraurationTypeChanged.
                if (SetPropertyValue<UUTType>(ref _GraurationType, value, "GraurationType"))
                {
                    this.UUT.UUTSubType = value;
                    if (this.UUT.IsNew)
                    {
                        // For a new UUT the calibration profile is rebuilt from the new sub-type,
                        // replacing any edited profile; an existing UUT keeps its profile, as does
                        // any UUT when DUTWindowVM is null.
                        if (DUTWindowVM != null)
                            DUTWindowVM.UUTProfile = TempFieldDUTCalibrationProfile.GetDefaultCalibrationProfile(this.UUT);
                    }
                    GraurationTypeChanged();
                }
            }
        }

        /// <summary>
        /// 分级修改更改
        /// </summary>
        public virtual void GraurationTypeChanged()
        {

        }
        #endregion
        #region 公差编辑设置
        /// <summary>
        /// 编辑温度公差设置
        /// </summary>
        public void EditTemperatureTolerance()
        {
            try
            {
                // The dialog edits a clone, so cancelling, or an exception, leaves
                // UUT.TemperatureTolerances unchanged.
                TemperatureToleranceManager newTTM = CloneHelper.CloneSerialiableObject<TemperatureToleranceManager>
                                                                  (UUT.TemperatureTolerances);
                SpaceTemperatureFieldToleranceManagerViewModel newSTFTTVM =
                new SpaceTemperatureFieldToleranceManagerViewModel(newTTM);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_SpaceTemperatureFieldToleranceManagerView", newSTFTTVM, MyViewWindow);
                // A null or false dialog result discards the edits.
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    this.UUT.TemperatureTolerances = newSTFTTVM.TemperatureTolerances;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from cloning or from the dialog are passed to ExceptionHelper with
                // false instead of propagating to the caller.
                ExceptionHelper.HandleException(ex, false);
            }
        }

        /// <summary>
        /// 编辑湿度公差设置
        /// </summary>
        public void EditHumidityTolerance()
        {
            try
            {
                // Same pattern as the temperature dialog: a cloned humidity manager and the same
                // view key, with the result copied back only on a true dialog result.
                HumidityToleranceManager newHTM = CloneHelper.CloneSerialiableObject<HumidityToleranceManager>
                                                                  (UUT.HumidityTolerances);
                SpaceTemperatureFieldToleranceManagerViewModel newSTFTTVM =
                new SpaceTemperatureFieldToleranceManagerViewModel(newHTM);
                bool? dignlogResult = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_SpaceTemperatureFieldToleranceManagerView", newSTFTTVM, MyViewWindow);
                if (dignlogResult.HasValue && dignlogResult.Value)
                {
                    this.UUT.HumidityTolerances = newSTFTTVM.HumidityTolerances;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
        }
        #endregion
        /// <summary>
        /// 温度量程单位改变事件
        /// </summary>
        public virtual void RangeUnitChanged()
        {

        }
    }
}
