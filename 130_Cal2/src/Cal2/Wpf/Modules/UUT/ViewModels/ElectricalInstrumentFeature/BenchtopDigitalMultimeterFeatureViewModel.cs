/*
 * Feature view model for the benchtop multimeter UUT type registered under code 700020. It lets
 * the operator edit the multimeter model settings kept in the UUT's calibration profile. The
 * constructor wires EditMultimeterModelCommand, then fills UUT.MultimeterModel from the models of
 * the UUT's type when none is set. An edit starts from the UUT's own profile model, else the
 * parent model that ModelID points at, else a blank profile. A confirmed edit stores profile data
 * only where it differs from the parent.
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
    [DUTFeatureViewModel("700020")]//電表(桌上)
    public class BenchtopDigitalMultimeterFeatureViewModel : ElectricalFeatureViewModelBase
    {
        public IDelegateCommand EditMultimeterModelCommand { get; private set; }

        /// <summary>
        /// Returning false reports the DUT profile button as not shown for this type; model
        /// settings are edited through EditMultimeterModelCommand.
        /// </summary>
        public override bool IsShowDUTProfile { get { return false; } }//顯示機種設定按鈕
        public BenchtopDigitalMultimeterFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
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
            // A null list from the helper leaves MultimeterModel null, which later makes the edit
            // command do nothing.
            var models = MultimeterModelHelper.GetMultimeterModels(this.UUT.UUTTypeID.Value, true);
            if (this.UUT != null && this.UUT.MultimeterModel == null)
            {
                // With a ModelID, the first model whose UUTID equals it is taken, or null if none
                // matches; without one, the first model of the type becomes the default.
                if (!string.IsNullOrEmpty(this.UUT.ModelID))
                    this.UUT.MultimeterModel = models != null ? models.Where(t => t.UUTID == this.UUT.ModelID).FirstOrDefault() : null;
                else
                    this.UUT.MultimeterModel = models != null ? models.FirstOrDefault() : null;
            }
        }

        private void EditMultimeterModel()
        {
            // The dialog never opens while no model is linked, for example when initialization
            // found no matching model.
            if (this.UUT.MultimeterModel == null)
                return;

            OperatorMultimeterModelViewModel vm;
            // multimeterView receives the UUT's own profile model and parentModel the parent
            // record's; each stays null when its source is missing.
            Cal2.DomainModel.Calibration.MultimeterModel multimeterView = null;
            Cal2.DomainModel.Calibration.MultimeterModel parentModel = null;
            //取得父機種的設定
            if (!string.IsNullOrEmpty(this.UUT.ModelID))
            {
                Cal2.DomainModel.UUT parentModelData = UUTDAO.GetDataByUUTID(this.UUT.ModelID);
                // The parent is looked up among regular records first, then among system records.
                if (parentModelData == null)
                    parentModelData = UUTDAO.GetSysDataByUUTID(this.UUT.ModelID);
                // The parent's stored profile is expected to be a multimeter profile; another
                // profile type makes this throw, and a missing parent record leaves parentModel null.
                if (parentModelData != null)
                {
                    var parentProfile = Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase.GetUUTCalibrationProfile(parentModelData.CalProfileData) as DigitalMultimeterCalibrationProfile;
                    parentModel = parentProfile.Model;
                }
            }
            //目前設定
            if (this.UUT.CalProfileData != null)
            {
                // When the UUT has its own profile, its model is cloned for the dialog in
                // preference to the parent's, so the dialog edits a copy, not the stored model.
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
            // Only a dialog result of true changes the UUT; false or null leaves ModelID and
            // CalProfileData untouched.
            if (result == true)
            {
                //判斷有無修改機種設定
                if (parentModel != null)
                {
                    // An edit equal to the parent model clears CalProfileData, so the next edit
                    // starts from the parent again; only a differing edit is stored on the UUT.
                    if (!parentModel.Equals(vm.MultimeterModel))
                        this.UUT.CalProfileData = vm.UUT.CalProfileData;
                    else
                        this.UUT.CalProfileData = null;
                }
                else
                {
                    // Without a parent model, ModelID is set from the dialog's ID together with
                    // its profile data.
                    this.UUT.ModelID = vm.ID;
                    this.UUT.CalProfileData = vm.UUT.CalProfileData;
                }
            }
        }
    }
}
