/*
 * Backs batch editing of handheld (non-benchtop) digital multimeters with the same flow as the
 * benchtop feature. An edit command shows a model dialog for the row at UUTSelectedIndex and
 * stores the accepted model into that row's ModelID and CalProfileData. The constructor gives a
 * new, non-latest first row the FirstCalibration service condition. BeforeAddUUT runs the base
 * step, then matches each added UUT's MultimeterModel against the models listed for its UUT type.
 */
using Cal2.Core.Extensions;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchElectricalUUTFeature
{
    class BatchDigitalMultimeterFeatureViewModel : BatchElectricalUUTFeatureViewModel
    {
        public IDelegateCommand EditMultimeterModelCommand { get; private set; }
        /// <summary>
        /// Always false here, in contrast to the benchtop variant.
        /// </summary>
        public bool IsBatchBenchtopDigitalMultimeter
        {
            get
            {
                return false;
            }
        }
        public BatchDigitalMultimeterFeatureViewModel(ModuleBase.UUTType uutType) : base(uutType)
        {
            this.EditMultimeterModelCommand = new DelegateCommand(EditMultimeterModel);

            // Only UUTList[0] is inspected; rows added later are not changed by this check.
            if (UUTList[0].IsNew && !UUTList[0].IsLatestUUT)
            {
                UUTList[0].ServiceCondition = ServiceConditionType.FirstCalibration;
            }
        }

        /// <summary>
        /// The stored model is resolved from ModelID, trying GetDataByUUTID before
        /// GetSysDataByUUTID. The row's current model is read from its CalProfileData, and the
        /// current model wins over the stored one when seeding the dialog.
        /// </summary>
        private void EditMultimeterModel()
        {
            OperatorMultimeterModelViewModel model;
            MultimeterModel selectedModel = null;
            MultimeterModel previousModel = null;
            if (!string.IsNullOrEmpty(this.UUTList[this.UUTSelectedIndex].ModelID))
            {
                Cal2.DomainModel.UUT uut = Cal2.DataAccess.DataClass.UUTDAO.GetDataByUUTID(this.UUTList[this.UUTSelectedIndex].ModelID);
                if (uut == null)
                    uut = Cal2.DataAccess.DataClass.UUTDAO.GetSysDataByUUTID(this.UUTList[this.UUTSelectedIndex].ModelID);

                if (uut != null)
                {
                    var profile = CalibrationProfileBase.GetUUTCalibrationProfile(uut.CalProfileData) as DigitalMultimeterCalibrationProfile;
                    previousModel = profile.Model;
                }
            }
            if (this.UUTList[this.UUTSelectedIndex].CalProfileData != null)
            {
                var profile = CalibrationProfileBase.GetUUTCalibrationProfile(this.UUTList[this.UUTSelectedIndex].CalProfileData) as DigitalMultimeterCalibrationProfile;
                selectedModel = profile.Model;
            }
          
            if (selectedModel != null)
                model = new OperatorMultimeterModelViewModel(selectedModel.Clone(), UUTType.UUTTypeID);
            else
                if (previousModel != null)
                    model = new OperatorMultimeterModelViewModel(previousModel.Clone(), UUTType.UUTTypeID);
                else
                    model = new OperatorMultimeterModelViewModel(ItemOperationType.EditProfile, this.UUTList[this.UUTSelectedIndex]);

            // Nothing is written back unless the dialog returns true.
            bool? dialogResult = this._uiVisualizer.ShowDialog(model.View, model);

            if (dialogResult.HasValue && dialogResult.Value)
            {
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    // Equal to the stored model means no override is needed, so CalProfileData is
                    // cleared. A different model keeps the dialog's profile data.
                    if (previousModel != null)
                        {
                            if (!previousModel.Equals(model.MultimeterModel))
                                this.UUTList[this.UUTSelectedIndex].CalProfileData = model.UUT.CalProfileData;
                            else
                                this.UUTList[this.UUTSelectedIndex].CalProfileData =null;
                        }
                        else
                        {
                            // A row without a stored model takes both the ID and the profile data
                            // from the dialog.
                            this.UUTList[this.UUTSelectedIndex].ModelID = model.ID;
                            this.UUTList[this.UUTSelectedIndex].CalProfileData = model.UUT.CalProfileData;
                        }
                }
            }
        }

        /// <summary>
        /// Requires UUTTypeID to have a value; a null model list ends the method after the base
        /// step.
        /// </summary>
        internal override void BeforeAddUUT(Cal2.DomainModel.UUT uut)
        {
            base.BeforeAddUUT(uut);

            ObservableCollection<UUTView> models = MultimeterModelHelper.GetMultimeterModels(uut.UUTTypeID.Value);
            if (models == null)
                return;

            if (uut.MultimeterModel != null)
            {
                // Matching is by UUTID, so the UUT ends up holding the list's own entry; an
                // unmatched model is left as is.
                UUTView result = models.Where(t => t.UUTID == uut.MultimeterModel.UUTID).FirstOrDefault();
                if (result != null)
                    uut.MultimeterModel = result;
            }
            else
            {
                // Defaults to the first listed model, or null for an empty list.
                uut.MultimeterModel = models.FirstOrDefault();
            }
        }
    }
}
