/*
 * Edits the certificate template settings held in the GlobalParam singleton. The constructor wires
 * three commands and immediately loads the stored values through GlobalParamDAO into bindable
 * properties, which the user then edits. OK writes those values back to GlobalParam, persists them
 * and requests closing. Nothing reaches GlobalParam until OK, so closing any other way discards
 * the edits. The other two commands open a calibration-item dialog through the imported
 * IUIVisualizer and a signature help file, while two read-only properties derive visibility from
 * the configured company.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Text;
using System.Windows;
using Cal2.Windows.Mvvm;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.UUTProfiles.ViewModels.UserTemplateCenter
{
    public class TemplateSettingsViewModel : ViewModel
    {
        #region import
        /// <summary>
        /// This field is filled in by MEF composition through the Import attribute, not by the
        /// constructor. CalibrationItemSetting depends on it being set before that command runs.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;
        #endregion

        #region Public Properties

        /// <summary>
        /// 模板选择模式(定制模式用户不可见
        /// </summary>
        public SelectTemplateMode SelectCertificateTemplateMode
        {
            get { return _SelectCertificateTemplateMode; }
            set { SetPropertyValue(ref _SelectCertificateTemplateMode, value, () => SelectCertificateTemplateMode); }
        }

        /// <summary>
        /// 证书盖章策略
        /// </summary>
        public ESealPolicy SelectedSealPolicy
        {
            get { return _SelectedSealPolicy; }
            set { SetPropertyValue(ref _SelectedSealPolicy, value, () => SelectedSealPolicy); }
        }

        /// <summary>
        /// 仅打印合格证标签
        /// 默认为False
        /// </summary>
        public bool IsPrintQuailiedCertLabelOnly
        {
            get { return _IsPrintQuailiedCertLabelOnly; }
            set { SetPropertyValue(ref _IsPrintQuailiedCertLabelOnly, value, () => IsPrintQuailiedCertLabelOnly); }
        }

        /// <summary>
        /// 是否启用证书中心电子签名
        /// 默认不启用
        /// </summary>
        public bool IsEnableCertCenterESignature
        {
            get { return _IsEnableCertCenterESignature; }
            set { SetPropertyValue(ref _IsEnableCertCenterESignature, value, () => IsEnableCertCenterESignature); }
        }

        /// <summary>
        /// 是否启用数据中心电子签名
        /// 默认不启用
        /// </summary>
        public bool IsEnableDataCenterESignature
        {
            get { return _IsEnableDataCenterESignature; }
            set { SetPropertyValue(ref _IsEnableDataCenterESignature, value, () => IsEnableDataCenterESignature); }
        }

        /// <summary>
        /// 设置可见性. 仅Telveria公司可见
        /// </summary>
        public bool IsCalibrationItemSettingShow
        {
            get
            {
                // The value is computed from ACalProductInfo.Company on every read and raises no
                // change notification, so it stays fixed for a given company value.
                if (ACalProductInfo.Company == CompanyName.Telveria) return true;
                return false;
            }
        }

        /// <summary>
        /// 强制保留隐藏原始数据表格
        /// </summary>        
        public bool IsForceKeepHiddenSheetData
        {
            get { return _IsForceKeepHiddenSheetData; }
            set { SetPropertyValue(ref _IsForceKeepHiddenSheetData, value, () => IsForceKeepHiddenSheetData); }
        }

        /// <summary>
        /// 123 副公司コンポーネント無効状態
        /// </summary>
        public Visibility TelveriaVisibility
        {
            // Collapsed only for Company123; every other company, Telveria included, sees these
            // components.
            get { return ACalProductInfo.Company == CompanyName.Company123 ? Visibility.Collapsed : Visibility.Visible; }
        }

        /// <summary>
        /// This value starts as true. This class neither loads it from GlobalParam nor saves it
        /// there, so it only changes when it is set from outside or through a binding.
        /// </summary>
        private bool _IsCertificateTemplate = true;

        public bool IsCertificateTemplate
        {
            get { return _IsCertificateTemplate; }
            set { SetPropertyValue(ref _IsCertificateTemplate, value, () => IsCertificateTemplate); }
        }



        private ObservableCollection<string> _ElectronicSignatureTypeList;

        /// <summary>
        /// 电子签名的类型列表
        /// </summary>
        public ObservableCollection<string> ElectronicSignatureTypeList
        {
            get { return _ElectronicSignatureTypeList; }
            set { SetPropertyValue(ref _ElectronicSignatureTypeList, value, () => ElectronicSignatureTypeList); }
        }

        /// <summary>
        /// This is an index into ElectronicSignatureTypeList, whose order is set in
        /// LoadGlobalParamDAO: 0 is the picture entry, 1 the word entry and 2 the not-enabled
        /// entry. The stored index is saved back as it is, so reordering that list changes what
        /// stored indexes mean.
        /// </summary>
        private int _ElectronicSignatureTypeSelectedIndex = 0;
        /// <summary>
        /// 电子签名的已选择的类型
        /// </summary>
         public int ElectronicSignatureTypeSelectedIndex
         {
             get { return _ElectronicSignatureTypeSelectedIndex; }
             set { SetPropertyValue(ref _ElectronicSignatureTypeSelectedIndex, value, () => ElectronicSignatureTypeSelectedIndex); }
         }

        /// <summary>
        /// 确定按钮
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 校准项跳转设置
        /// </summary>
        public IDelegateCommand CalibrationItemSettingCommand { get; private set; }

        /// <summary>
        /// 印章帮助
        /// </summary>
        public IDelegateCommand SealHelperCommand { get; private set; }
        #endregion

        #region Private Fields
        /// <summary>
        /// These initial values only apply until the constructor's load replaces them with the
        /// stored settings.
        /// </summary>
        private SelectTemplateMode _SelectCertificateTemplateMode = SelectTemplateMode.Multitemplate;
        private ESealPolicy _SelectedSealPolicy = ESealPolicy.DefaultUsingBothESealAndEStampPicture;
        private bool _IsPrintQuailiedCertLabelOnly;
        private bool _IsEnableCertCenterESignature;
        private bool _IsEnableDataCenterESignature;
        private bool _IsForceKeepHiddenSheetData;
        #endregion

        #region constructor
        public TemplateSettingsViewModel()
        {
            this.OKCommand = new DelegateCommand(OK);
            this.CalibrationItemSettingCommand = new DelegateCommand(CalibrationItemSetting);
            this.SealHelperCommand = new DelegateCommand(SealHelper);

            // The load runs during construction, so the view model holds the stored values as soon
            // as it exists and before any binding reads it.
            LoadGlobalParamDAO();
        }
        #endregion

        #region Commands
        private void OK()
        {
            // Saving comes before the close request, so the settings are already written when the
            // close is raised. The true argument is passed as the close result.
            SaveGlobalParamDAO();
            RaiseCloseRequest(true);
        }
        #endregion

        #region Private Method

        /// <summary>
        /// 加载模板设置数据.
        /// </summary>
        private void LoadGlobalParamDAO()
        {
            // The stored settings are loaded into GlobalParam first, because the lines below copy
            // their values from GlobalParam.Instance.
            GlobalParamDAO.LoadSelectTemplateSetting();
            SelectedSealPolicy = GlobalParam.Instance.SealPolicy;
            SelectCertificateTemplateMode = GlobalParam.Instance.SelectCertificateTemplateMode;
            IsEnableCertCenterESignature = GlobalParam.Instance.IsEnableCertCenterESignature;
            IsEnableDataCenterESignature = GlobalParam.Instance.IsEnableDataCenterESignature;
            IsPrintQuailiedCertLabelOnly = GlobalParam.Instance.IsPrintQuailiedCertLabelOnly;
            IsForceKeepHiddenSheetData = GlobalParam.Instance.IsForceKeepHiddenSheetData;

            //电子签名列表
            ElectronicSignatureTypeList = new ObservableCollection<string>
            { 
                LanguageHelper.Instance.GetString("LANG_COMMON_PICTURE"), 
                LanguageHelper.Instance.GetString("LANG_COMMON_WORD"), 
                LanguageHelper.Instance.GetString("LANG_COMMON_NOTENABLED")
            };
            
            // The index is set after the list is assigned, so it refers to the entries just built;
            // the order of those entries is what the index means.
            ElectronicSignatureTypeSelectedIndex = GlobalParam.Instance.ElectronicSignatureTypeSelectedIndex;
        }

        /// <summary>
        /// 保存模板设置数据
        /// </summary>
        private void SaveGlobalParamDAO()
        {
            // Copies each edited value into the singleton; IsCertificateTemplate is not among
            // them.
            GlobalParam.Instance.SelectCertificateTemplateMode = SelectCertificateTemplateMode;
            GlobalParam.Instance.IsEnableCertCenterESignature = IsEnableCertCenterESignature;
            GlobalParam.Instance.IsEnableDataCenterESignature = IsEnableDataCenterESignature;
            GlobalParam.Instance.SealPolicy = SelectedSealPolicy;
            GlobalParam.Instance.IsPrintQuailiedCertLabelOnly = IsPrintQuailiedCertLabelOnly;
            GlobalParam.Instance.IsForceKeepHiddenSheetData = IsForceKeepHiddenSheetData;
            GlobalParam.Instance.ElectronicSignatureTypeSelectedIndex = ElectronicSignatureTypeSelectedIndex;
            // The save is called last, so the persisted settings include every value copied above.
            GlobalParamDAO.SaveSelectTemplateSetting();
        }

        /// <summary>
        /// 校准项跳转设置
        /// </summary>
        private void CalibrationItemSetting()
        {
            try
            {
                // A fresh view model is created for each dialog. Any exception raised while
                // creating or showing the dialog goes to ExceptionHelper.HandleException instead
                // of leaving the command.
                CalibrationItemSettingsViewModel vm = new CalibrationItemSettingsViewModel();
                _uiVisualizer.ShowDialog("Cal2UI_UserTemplateCenter_CalibrationItemSettingsView", vm, this);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// 打开签名帮助文件
        /// </summary>
        private void SealHelper()
        {
            // Unlike CalibrationItemSetting, this call has no try/catch, so any exception it
            // raises propagates out of the command.
            OpenCustomTemplateHelpFileHelper.OpenSignatureHelpFile();
        }

        #endregion
    }
}
