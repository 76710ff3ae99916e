/*
 * Feature view model for the multimeter UUT type registered under code 700010. It supports editing
 * the multimeter model settings stored in the UUT's calibration profile. Construction wires
 * EditMultimeterModelCommand and defaults UUT.MultimeterModel from the models of the UUT's type.
 * An edit starts from the UUT's own profile model, then the parent model named by ModelID, then a
 * blank profile. A confirmed edit keeps profile data on the UUT only when it differs from the
 * parent.
 */
using System;
using System.Linq;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.Core.Extensions;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ElectricalInstrumentFeature
{
    [DUTFeatureViewModel("700010")]//電表
    public class DigitalMultimeterFeatureViewModel : ElectricalFeatureViewModelBase
    {
        public IDelegateCommand EditMultimeterModelCommand { get; private set; }

        /// <summary>
        /// False reports the DUT profile button as not shown; this type edits model settings
        /// through EditMultimeterModelCommand instead.
        /// </summary>
        public override bool IsShowDUTProfile { get { return false; } }//顯示機種設定按鈕
        public DigitalMultimeterFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            EditMultimeterModelCommand = new DelegateCommand(EditMultimeterModel);
            InitUUTMultimeterModel();
        }

        /// <summary>
        ///同步UUT機種基本資料
        /// </summary>
        private void InitUUTMultimeterModel()
        {
            // When the helper returns null, MultimeterModel stays null and the edit command later
            // returns at once.
            var models = MultimeterModelHelper.GetMultimeterModels(this.UUT.UUTTypeID.Value, true);
            if (this.UUT != null && this.UUT.MultimeterModel == null)
            {
                // A set ModelID selects the first model with that UUTID, or null if none matches;
                // an empty one falls back to the type's first model.
                if (!string.IsNullOrEmpty(this.UUT.ModelID))
                    this.UUT.MultimeterModel = models != null ? models.Where(t => t.UUTID == this.UUT.ModelID).FirstOrDefault() : null;
                else
                    this.UUT.MultimeterModel = models != null ? models.FirstOrDefault() : null;
            }
        }

        private void EditMultimeterModel()
        {
            // Without a linked model there is nothing to edit, so the command returns before any
            // lookup or dialog.
            if (this.UUT.MultimeterModel == null)
                return;

            OperatorMultimeterModelViewModel vm;
            // Both candidates start null; the branches below fill them from the UUT's own profile
            // and from its parent record.
            Cal2.DomainModel.Calibration.MultimeterModel multimeterView = null;
            Cal2.DomainModel.Calibration.MultimeterModel parentModel = null;
            //取得父機種的設定
            if (!string.IsNullOrEmpty(this.UUT.ModelID))
            {
                Cal2.DomainModel.UUT parentModelData = UUTDAO.GetDataByUUTID(this.UUT.ModelID);
                // Regular records are searched before system records for the parent.
                if (parentModelData == null)
                    parentModelData = UUTDAO.GetSysDataByUUTID(this.UUT.ModelID);
                // No parent record leaves parentModel null; this throws if the parent's profile is
                // not a multimeter profile.
                if (parentModelData != null)
                {
                    var parentProfile = Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase.GetUUTCalibrationProfile(parentModelData.CalProfileData) as DigitalMultimeterCalibrationProfile;
                    parentModel = parentProfile.Model;
                }
            }
            //目前設定
            if (this.UUT.CalProfileData != null)
            {
                // The UUT's own profile wins over the parent's; its model is cloned so edits made
                // in the dialog touch only the copy.
                var profile = Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase.GetUUTCalibrationProfile(this.UUT.CalProfileData) as DigitalMultimeterCalibrationProfile;
                multimeterView = profile.Model;
            }
            //判斷新增或是修改
            if (multimeterView != null)
                vm = new OperatorMultimeterModelViewModel(multimeterView.Clone(),this.UUT.UUTTypeID.Value);
            else if (parentModel != null)
                vm = new OperatorMultimeterModelViewModel(parentModel.Clone(), this.UUT.UUTTypeID.Value);
            else
                vm = new OperatorMultimeterModelViewModel(ItemOperationType.EditProfile, this.UUT);

            //若設定有修改則跟新機種
            var result = _uiVisualizer.ShowDialog(vm.View, vm);
            // Changes apply only when the dialog returns true; a cancel or null result keeps the
            // UUT as it was.
            if (result == true)
            {
                //判斷有無修改機種設定
                if (parentModel != null)
                {
                    // When the edited model equals the parent's, CalProfileData is cleared and the
                    // UUT falls back to the parent model on the next edit; otherwise the edited
                    // profile is stored.
                    if (!parentModel.Equals(vm.MultimeterModel))
                        this.UUT.CalProfileData = vm.UUT.CalProfileData;
                    else
                        this.UUT.CalProfileData = null;
                }
                else
                {
                    // Without a parent model, the UUT takes the dialog's ID as its ModelID along
                    // with its profile data.
                    this.UUT.ModelID = vm.ID;
                    this.UUT.CalProfileData = vm.UUT.CalProfileData;
                }
            }
        }
    }
}
