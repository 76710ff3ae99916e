/*
 * Creates a new field model or edits an existing one. A type-based constructor defers creating the
 * model to FormLoad, while a model-based constructor uses the given instance. Each constructor
 * also chooses the diagram view model. A conceptual model gets
 * ConceptualFieldModelDiagramViewModel. A physical model gets none, so FieldModelDiagramViewModel
 * stays null. Any other type gets an empty conceptual diagram. Save stamps dates and the operator,
 * takes the configuration from a conceptual diagram, persists through FieldModelDAO.Save and
 * closes only when that returns true.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Windows;
using System.Linq.Expressions;

namespace Cal2.Wpf.Business.ViewModels.SpaceTemperatureField
{
    public class NewFieldModelViewModel : ViewModel
    {
        /// <summary>
        /// This is read only by FormLoad. The model-based constructor never sets it, so it keeps
        /// its default there.
        /// </summary>
        private FieldModelType fieldModelType;

        public IDelegateCommand FormLoadCommand { get; private set; }
        public IDelegateCommand SaveCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// A null model or an empty name disables saving. A whitespace name such as "  " still
        /// passes, because only IsNullOrEmpty is checked.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if (this.FieldModel != null && !string.IsNullOrEmpty(this.FieldModel.Name))
                    return true;

                return false;
            }
        }

        private FieldModel _FieldModel;
        public FieldModel FieldModel
        {
            get { return this._FieldModel; }
            set { this.SetPropertyValue<FieldModel>(ref this._FieldModel, value, () => this.FieldModel); }
        }

        private FieldModelDiagramViewModelBase _FieldModelDiagramViewModel;
        public FieldModelDiagramViewModelBase FieldModelDiagramViewModel
        {
            get { return this._FieldModelDiagramViewModel; }
            set { this.SetPropertyValue<FieldModelDiagramViewModelBase>(ref this._FieldModelDiagramViewModel, value, () => this.FieldModelDiagramViewModel); }
        }

        public NewFieldModelViewModel(FieldModelType type)
        {
            this.FormLoadCommand = new DelegateCommand(this.FormLoad);
            this.SaveCommand = new DelegateCommand(this.Save, () => CanSave);
            this.CancelCommand = new DelegateCommand(this.Cancel);
            this.fieldModelType = type;

            // The PhysicalModel branch sets nothing, so no diagram view model exists for physical
            // models.
            if (type == FieldModelType.ConceptualModel)
            {
                this.FieldModelDiagramViewModel = new ConceptualFieldModelDiagramViewModel();
            }
            else if (type == FieldModelType.PhysicalModel)
            { }
            else
            {
                this.FieldModelDiagramViewModel = new ConceptualFieldModelDiagramViewModel();
            }

        }

        public NewFieldModelViewModel(FieldModel fieldModel)
        {
            this.FormLoadCommand = new DelegateCommand(this.FormLoad);
            this.SaveCommand = new DelegateCommand(this.Save, () => CanSave);
            this.CancelCommand = new DelegateCommand(this.Cancel);

            this.FieldModel = fieldModel;

            // The case is chosen by the runtime type of FieldModelConfig, not by FieldModelType. A
            // conceptual-typed model whose config is null falls to the else branch and gets a
            // blank diagram.
            if (this.FieldModel.FieldModelConfig is ConceptualFieldModelConfig)
            {
                this.FieldModelDiagramViewModel = new ConceptualFieldModelDiagramViewModel(this.FieldModel.FieldModelConfig as ConceptualFieldModelConfig);
            }
            else if (fieldModel.FieldModelType == FieldModelType.PhysicalModel)
            { }
            else
            {
                this.FieldModelDiagramViewModel = new ConceptualFieldModelDiagramViewModel();
            }
        }

        private void FormLoad()
        {
            // A model is created only when none exists. This keeps the instance passed to the
            // editing constructor, and it makes FormLoad necessary before Save when constructed by
            // type.
            if (this.FieldModel == null)
                this.FieldModel = new FieldModel
                {
                    FieldModelType = this.fieldModelType,
                };
        }

        private void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        private void Save()
        {
            // An empty ID marks a record not yet stored, so CreateDate is set only then; existing
            // records keep their creation date.
            if (string.IsNullOrEmpty(this.FieldModel.ID))
            {
                this.FieldModel.CreateDate = DateTime.Now;
            }

            this.FieldModel.Operator = GlobalParam.Instance.LoginUserName;
            this.FieldModel.UpdateDate = DateTime.Now;

            if (this.FieldModel.FieldModelType == FieldModelType.ConceptualModel)
            {
                var viewModel = this.FieldModelDiagramViewModel as ConceptualFieldModelDiagramViewModel;

                // The as-cast yields null if the diagram is not conceptual, and the existing
                // config is then kept. Physical models always keep their config.
                if (viewModel != null)
                    this.FieldModel.FieldModelConfig = viewModel.GetFieldModelConfig();
            }
            else if (this.FieldModel.FieldModelType == FieldModelType.PhysicalModel)
            { }


            // When Save returns false the dialog stays open, but the date and operator fields
            // above have already been changed on the model.
            if (FieldModelDAO.Save(this.FieldModel))
                this.RaiseCloseRequest(true);
        }
    }
}
