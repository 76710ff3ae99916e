/*
 * Holds the state of a dialog that previews a height-difference pressure correction for a gas or
 * liquid medium. Text properties bound to the selectable city, density and molecular-mass lists
 * are parsed into numeric fields. Most numeric setters then rerun GetAltitudeCorrectionValue,
 * which writes the preview into CorrectedValueStr. Both constructors run Init first and assign
 * IsGasMediume last, so the preview reflects the chosen medium once construction ends. OK and
 * Cancel close the dialog through RaiseCloseRequest with true or false.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Business.ViewModels
{
    [Serializable]
    public class AltitudeDifferenceCorrectionViewModel : ViewModel
    {

        #region 绑定属性

        /// <summary>
        /// 是否开启了高度差修正
        /// </summary>
        private bool _IsEnableAltitudeCorrection;
        /// <summary>
        /// The setter reruns GetAltitudeCorrectionValue after every assignment, even one equal to
        /// the current value, so turning correction off immediately switches the preview to "--".
        /// </summary>
        public bool IsEnableAltitudeCorrection
        {
            get
            {
                return _IsEnableAltitudeCorrection;
            }
            set
            {
                this.SetPropertyValue(ref _IsEnableAltitudeCorrection, value, () => this.IsEnableAltitudeCorrection);
                GetAltitudeCorrectionValue();
            }
        }


        /// <summary>
        /// 当地重力加速率
        /// </summary>
        private double _GravityAcceleration;
        /// <summary>
        /// This is set either directly or through GravityAccelerationString. Both paths end in this
        /// setter, so the preview is refreshed either way.
        /// </summary>
        public double GravityAcceleration
        {
            get
            {
                return _GravityAcceleration;
            }
            set
            {
                this.SetPropertyValue(ref _GravityAcceleration, value, () => this.GravityAcceleration);
                GetAltitudeCorrectionValue();
            }
        }


        /// <summary>
        /// 高度差
        /// </summary>
        private double _DeltaH;
        public double DeltaH
        {
            get
            {
                return _DeltaH;
            }
            set
            {
                this.SetPropertyValue(ref _DeltaH, value, () => this.DeltaH);
                GetAltitudeCorrectionValue();
            }
        }


        /// <summary>
        /// 介质密度
        /// </summary>
        private double _MediumDensity;
        /// <summary>
        /// Unlike the other inputs, this setter does not refresh the preview. MediumDensityString's
        /// setter assigns here and then recomputes itself.
        /// </summary>
        public double MediumDensity
        {
            get
            {
                return _MediumDensity;
            }
            set
            {
                this.SetPropertyValue(ref _MediumDensity, value, () => this.MediumDensity);                

            }
        }


        /// <summary>
        /// 气体的相对分子质量
        /// </summary>
        private int _RelativeMolecularMass;
        /// <summary>
        /// This value does not enter the preview calculation. It is only held so it can be read
        /// back from the dialog, and its setter does not recompute.
        /// </summary>
        public int RelativeMolecularMass
        {
            get
            {
                return _RelativeMolecularMass;
            }
            set
            {
                this.SetPropertyValue(ref _RelativeMolecularMass, value, () => this.RelativeMolecularMass);
            }
        }


        /// <summary>
        /// 是否是气体介质，否则为液体
        /// </summary>
        private bool _IsGasMediume;
        /// <summary>
        /// While this is true, GetAltitudeCorrectionValue shows "--" whatever the other inputs
        /// hold.
        /// </summary>
        public bool IsGasMediume
        {
            get
            {
                return _IsGasMediume;
            }
            set
            {
                this.SetPropertyValue(ref _IsGasMediume, value, () => this.IsGasMediume);
                GetAltitudeCorrectionValue();
            }
        }


        /// <summary>
        /// 当地重力加速度城市列表
        /// </summary>
        private ObservableCollection<GravityAccelerationCity> _GravityAccelerationCityList;
        public ObservableCollection<GravityAccelerationCity> GravityAccelerationCityList
        {
            get
            {
                return _GravityAccelerationCityList;
            }
            set
            {
                this.SetPropertyValue(ref _GravityAccelerationCityList, value, () => this.GravityAccelerationCityList);
            }
        }
        /// <summary>
        /// 当地重力加速度文字形式
        /// </summary>
        private string _GravityAccelerationString;
        public string GravityAccelerationString
        {
            get
            {
                return _GravityAccelerationString;
            }
            set
            {
                this.SetPropertyValue(ref _GravityAccelerationString, value, () => this.GravityAccelerationString);

                // The chosen or typed text is parsed by GravityAccelerationCity.GetgByString.
                // Assigning the result through the GravityAcceleration property also triggers the
                // preview refresh.
                GravityAcceleration = GravityAccelerationCity.GetgByString(value);
            }
        }


        /// <summary>
        /// 介质密度常见列表
        /// </summary>
        private ObservableCollection<PressureTransferMediumDensity> _MediumDensityListList;
        public ObservableCollection<PressureTransferMediumDensity> MediumDensityListList
        {
            get
            {
                return _MediumDensityListList;
            }
            set
            {
                this.SetPropertyValue(ref _MediumDensityListList, value, () => this.MediumDensityListList);
            }
        }
        /// <summary>
        /// 介质密度的文字形式
        /// </summary>
        private string _MediumDensityString;
        public string MediumDensityString
        {
            get
            {
                return _MediumDensityString;
            }
            set
            {
                this.SetPropertyValue(ref _MediumDensityString, value, () => this.MediumDensityString);

                // The density must be assigned before the recompute on the next line, so the
                // preview uses the newly parsed value.
                MediumDensity = PressureTransferMediumDensity.GetgByString(value);
                GetAltitudeCorrectionValue();
            }
        }


        /// <summary>
        /// 相对分子质量列表
        /// </summary>
        private ObservableCollection<GasRelativeMolecularMass> _RelativeMolecularMassList;
        public ObservableCollection<GasRelativeMolecularMass> RelativeMolecularMassList
        {
            get
            {
                return _RelativeMolecularMassList;
            }
            set
            {
                this.SetPropertyValue(ref _RelativeMolecularMassList, value, () => this.RelativeMolecularMassList);
            }
        }
        /// <summary>
        /// 气体相对分子质量的文本形式
        /// </summary>
        private string _RelativeMolecularString;
        public string RelativeMolecularMassString
        {
            get
            {
                return _RelativeMolecularString;
            }
            set
            {
                this.SetPropertyValue(ref _RelativeMolecularString, value, () => this.RelativeMolecularMassString);
                // The parsed mass is stored without a preview refresh, because only the liquid
                // branch produces a number and that branch ignores this value.
                RelativeMolecularMass = GasRelativeMolecularMass.GetgByString(value);
            }
        }


        /// <summary>
        /// 当地重力加速率是否可用
        /// </summary>
        private bool _IsEnableLiquidAltitudeCorrection;
        /// <summary>
        /// This is set true only by the liquid constructor and false by the gas constructor. It is
        /// not touched anywhere else in this class.
        /// </summary>
        public bool IsEnableLiquidAltitudeCorrection
        {
            get
            {
                return _IsEnableLiquidAltitudeCorrection;
            }
            set
            {
                this.SetPropertyValue(ref _IsEnableLiquidAltitudeCorrection, value, () => this.IsEnableLiquidAltitudeCorrection);

            }
        }

        /// <summary>
        /// 高度差修正预计算值文字
        /// </summary>
        private string _CorrectedValueStr;
        public string CorrectedValueStr
        {
            // This is written only by GetAltitudeCorrectionValue, either as "--" or as a formatted
            // value in Pa.
            get { return _CorrectedValueStr; }
            set
            {
                this.SetPropertyValue(ref _CorrectedValueStr, value, () => this.CorrectedValueStr);
            }
        }

        #endregion

        #region 命令

        /// <summary>
        /// 确定
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 取消
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// 气体介质帮助
        /// </summary>
        public IDelegateCommand HelpGasMediumCommand { get; private set; }

        /// <summary>
        /// 液体介质帮助
        /// </summary>
        public IDelegateCommand HelpLiquidMediumCommand { get; private set; }

        #endregion

        #region 初始化
        /// <summary>
        /// 气体计算初始化  
        /// </summary>
        public AltitudeDifferenceCorrectionViewModel(bool isEnableAltitudeCorrection, double deltaH, double gravityAcceleration, int relativeMolecularMass, bool isCanSave)
        {
            // In the gas constructor MediumDensityListList stays null and MediumDensity stays 0,
            // since only the liquid constructor fills them.
            Init(isEnableAltitudeCorrection, deltaH, gravityAcceleration, relativeMolecularMass, isCanSave);

            // This is assigned after Init on purpose: its setter recomputes last, leaving the
            // preview at "--" for gas.
            IsGasMediume = true;
            IsEnableLiquidAltitudeCorrection = false;
        }

        /// <summary>
        /// 液体计算初始化
        /// </summary>
        public AltitudeDifferenceCorrectionViewModel(bool isEnableAltitudeCorrection, double deltaH, double gravityAcceleration, double mediumDensity, int relativeMolecularMass,bool isGasMediume, bool isCanSave)
        {
            Init(isEnableAltitudeCorrection, deltaH, gravityAcceleration, relativeMolecularMass, isCanSave);

            MediumDensity = mediumDensity;
            MediumDensityListList = PressureTransferMediumDensity.GetMediumDensityList();
            MediumDensityString = MediumDensity.ToString();

            // This is the final setter that recomputes, so the preview settles on the caller's
            // medium kind. If it is false, the liquid formula applies.
            IsGasMediume = isGasMediume;
            IsEnableLiquidAltitudeCorrection = true;
        }

        private void Init(bool isEnableAltitudeCorrection, double deltaH, double gravityAcceleration, int relativeMolecularMass,bool isCanSave)
        {
            // isCanSave is captured once, so whether OK can execute stays fixed for this
            // instance's lifetime.
            OKCommand = new DelegateCommand(Save, () => isCanSave);
            CancelCommand = new DelegateCommand(Cancel);
            HelpGasMediumCommand = new DelegateCommand(HelpGasMedium);
            HelpLiquidMediumCommand = new DelegateCommand(HelpLiquidMedium);

            // While Init runs, IsGasMediume is still false and MediumDensity is 0. Any preview
            // computed here is transient and is overwritten by the constructor's later
            // assignments.
            IsEnableAltitudeCorrection = isEnableAltitudeCorrection;
            DeltaH = deltaH;

            GravityAcceleration = gravityAcceleration;
            RelativeMolecularMass = relativeMolecularMass;

            GravityAccelerationCityList = GravityAccelerationCity.GetGravityAccelerationCityList();
            // The numeric value is turned into text so the bound selector shows it. The setter
            // parses that text straight back into GravityAcceleration.
            GravityAccelerationString = GravityAcceleration.ToString();

            RelativeMolecularMassList = GasRelativeMolecularMass.GetRelativeMolecularMassList();
            // The same text round trip is used for the molecular mass so its selector shows the
            // current value.
            RelativeMolecularMassString = RelativeMolecularMass.ToString();
        }

        #endregion

        /// <summary>
        /// 帮助
        /// </summary>
        private void HelpLiquidMedium(object obj)
        {
            // The liquid help shows only the shared correction message.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString( "LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_PROFILE_ALTITUDEDIFFERENCECORRECTIONMESSAGE"));
        }

        /// <summary>
        /// 帮助
        /// </summary>
        private void HelpGasMedium(object obj)
        {
            // The gas help adds the gas density relation ρ = PM/RT to the shared message on a new
            // line.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), 
                LanguageHelper.Instance.GetString("LANG_PROFILE_ALTITUDEDIFFERENCECORRECTIONMESSAGE") 
                + Environment.NewLine 
                + LanguageHelper.Instance.GetString("LANG_PROFILE_GASDENSITY") + "(ρ) = PM/RT");
        }

        #region 操作

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            // This passes true to the base-class close request, which the caller can take as
            // confirmation.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel()
        {
            // This passes false, so the dialog closes without confirmation.
            RaiseCloseRequest(false);
        }
  
        /// <summary>
        /// 激发高度差预计值
        /// </summary>
        public void GetAltitudeCorrectionValue()
        {
            // No numeric preview is produced for gas media or while correction is disabled. Both
            // cases display "--".
            if (IsGasMediume || !IsEnableAltitudeCorrection)
            {
                CorrectedValueStr = "--";
            }
            else
            {
                // The preview is density times gravity times DeltaH scaled by 1/100. For example,
                // MediumDensity 1000, GravityAcceleration 9.8 and DeltaH 50 give 1000 × 9.8 × 0.5
                // = 4900.
                double correctValue = MediumDensity * GravityAcceleration * (DeltaH / 100);
                // The double uses default formatting with no rounding, so the example above
                // displays "4900 Pa", while inexact products can show many decimal places.
                CorrectedValueStr = string.Format("{0} Pa",correctValue);
            }

        }
        
        #endregion
    }
}
