/*
 * Backs batch editing of benchtop digital multimeters. A command opens a modal dialog for choosing
 * or editing the multimeter model of the selected UUT row. The accepted result is written back
 * into that row's ModelID and CalProfileData. The constructor marks the first row as a first
 * calibration when it is new and not the latest UUT. BeforeAddUUT runs the base preparation, then
 * binds the UUT's MultimeterModel to an entry of the model list for its type. All of this works on
 * the inherited UUTList, and UUTSelectedIndex picks the row being edited.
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
    class BatchBenchtopDigitalMultimeterFeatureViewModel : BatchElectricalUUTFeatureViewModel
    {
        public IDelegateCommand EditMultimeterModelCommand { get; private set; }
        /// <summary>
        /// Constant true; the non-benchtop multimeter view model exposes the same property with
        /// false.
        /// </summary>
        public bool IsBatchBenchtopDigitalMultimeter
        {
            get
            {
                return true;
            }
        }
        public BatchBenchtopDigitalMultimeterFeatureViewModel(ModuleBase.UUTType uutType)
            : base(uutType)
        {
            this.EditMultimeterModelCommand = new DelegateCommand(EditMultimeterModel);

            // Only the first row of UUTList is checked here, not every row.
            if (UUTList[0].IsNew && !UUTList[0].IsLatestUUT)
            {
                UUTList[0].ServiceCondition = ServiceConditionType.FirstCalibration;
            }
        }

        /// <summary>
        /// Gathers two candidate models for the selected row. previousModel comes from the stored
        /// UUT that ModelID names, looked up with GetDataByUUTID and then GetSysDataByUUTID.
        /// selectedModel comes from the row's own CalProfileData.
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
            
            // The dialog is seeded with selectedModel if present, else previousModel, else built
            // from the row itself in EditProfile mode.
            if (selectedModel != null)
                model = new OperatorMultimeterModelViewModel(selectedModel.Clone(), UUTType.UUTTypeID);
            else
                if (previousModel != null)
                    model = new OperatorMultimeterModelViewModel(previousModel.Clone(), UUTType.UUTTypeID);
                else
                    model = new OperatorMultimeterModelViewModel(ItemOperationType.EditProfile, this.UUTList[this.UUTSelectedIndex]);

            // Changes are applied only for an explicit true result; false or null leaves the row
            // unchanged.
            bool? dialogResult = this._uiVisualizer.ShowDialog(model.View, model);

            if (dialogResult.HasValue && dialogResult.Value)
            {
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    // When the row points at a stored model, the new profile data is kept only if
                    // the edited model differs from it. If they are equal, CalProfileData is set
                    // to null and the row keeps just its ModelID.
                    if (previousModel != null)
                    {
                        if (!previousModel.Equals(model.MultimeterModel))
                            this.UUTList[this.UUTSelectedIndex].CalProfileData = model.UUT.CalProfileData;
                        else
                            this.UUTList[this.UUTSelectedIndex].CalProfileData = null;
                    }
                    else
                    {
                        // With no stored model found, the dialog's ID becomes the row's ModelID
                        // and its profile data is copied as well.
                        this.UUTList[this.UUTSelectedIndex].ModelID = model.ID;
                        this.UUTList[this.UUTSelectedIndex].CalProfileData = model.UUT.CalProfileData;
                    }
                }
            }
        }

        /// <summary>
        /// The model list is fetched by the UUT's type ID, so UUTTypeID must have a value. A null
        /// list leaves MultimeterModel as it was.
        /// </summary>
        internal override void BeforeAddUUT(Cal2.DomainModel.UUT uut)
        {
            base.BeforeAddUUT(uut);

            ObservableCollection<UUTView> models = MultimeterModelHelper.GetMultimeterModels(uut.UUTTypeID.Value);
            if (models == null)
                return;
            if (uut.MultimeterModel != null)
            {
                // An existing model is replaced by the list entry with the same UUTID; if nothing
                // matches, the current value stays.
                UUTView result = models.Where(t => t.UUTID == uut.MultimeterModel.UUTID).FirstOrDefault();
                if (result != null)
                    uut.MultimeterModel = result;
            }
            else
            {
                // With no model set, the first list entry is taken, or null when the list is
                // empty.
                uut.MultimeterModel = models.FirstOrDefault();
            }
        }
    }
}
