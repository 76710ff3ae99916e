/*
 * View model for one set point's repeatability data. It wraps a SetPointRepeatabilityData, shows
 * its group data as a view grouped by "SequenceNumber", and lists the collection numbers from 1 to
 * CollectionTimes. The Calculate and Save commands both run CalculateResult, which calls the data
 * object's own calculation and shows a localized success or failure message. Save closes with true
 * only when that calculation succeeds, while Cancel closes with false without calculating. The
 * NonShared creation policy makes MEF create a separate instance for each import.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    /// <summary>
    /// NewSetPointRepeatabilityDataViewModel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NewSetPointRepeatabilityDataViewModel : ViewModel
    {
        #region Fields

        private string _Message;

        private SetPointRepeatabilityData _SetPointData;

        private ListCollectionView _GroupedTestDataList;

        private List<string> _CollectionList;

        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="NewSetPointRepeatabilityDataViewModel"/> class.
        /// </summary>
        /// <param name="spData">The set point data.</param>
        public NewSetPointRepeatabilityDataViewModel(SetPointRepeatabilityData spData)
        {
            // This must be assigned first, because the next lines read GroupDatas and
            // CollectionTimes through the property; a null spData fails at the next line.
            SetPointData = spData;

            GroupedTestDataList = SetPointRepeatabilityData.CreateGroupedTestDataList(SetPointData.GroupDatas, "SequenceNumber");

            CollectionList = new List<string>();
            // The labels are one-based strings, so a CollectionTimes of 3 gives "1", "2", "3", and
            // zero or a negative count leaves the list empty.
            for (int i = 0; i < SetPointData.CollectionTimes; i++)
            {
                CollectionList.Add((i + 1).ToString());
            }

            #region CommandInitialization

            CalculateCommand = new DelegateCommand(Calculate);

            SaveCommand = new DelegateCommand(Save);

            CancelCommand = new DelegateCommand(Cancel);

            #endregion CommandInitialization
        }

        #region Properties

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message
        {
            get { return _Message; }
            set { SetPropertyValue(ref _Message, value, () => Message); }
        }

        /// <summary>
        /// Gets or sets the set point data.
        /// </summary>
        /// <value>
        /// The set point data.
        /// </value>
        public SetPointRepeatabilityData SetPointData
        {
            get { return _SetPointData; }
            set { SetPropertyValue(ref _SetPointData, value, () => SetPointData); }
        }

        /// <summary>
        /// Gets or sets the grouped test data list.
        /// </summary>
        /// <value>
        /// The grouped test data list.
        /// </value>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            // Unlike the other setters, this one passes the property name as a string, so the text
            // must match the property name exactly for change notifications to reach bindings.
            set { SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList"); }
        }

        public List<string> CollectionList
        {
            get { return _CollectionList; }
            set { SetPropertyValue(ref _CollectionList, value, () => CollectionList); }
        }

        #endregion Properties

        #region Commands

        public IDelegateCommand CalculateCommand { get; private set; }
        public IDelegateCommand SaveCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        #endregion Commands

        #region Command Handler

        /// <summary>
        /// Calculates this instance.
        /// </summary>
        public void Calculate()
        {
            CalculateResult();
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public void Save()
        {
            // The dialog closes only when the calculation succeeds; when it fails, the dialog
            // stays open and shows the failure message set by CalculateResult.
            if (CalculateResult())
                RaiseCloseRequest(true);
        }

        public void Cancel()
        {
            // No calculation runs here, and the close request reports false.
            RaiseCloseRequest(false);
        }

        public bool CalculateResult()
        {
            // A single boolean picks the message key and is also the return value, so every
            // Calculate or Save attempt replaces the previous message.
            var result = SetPointData.Calculate();
            Message = LanguageHelper.Instance.GetString(result ? "LANG_MODULE_UNCERTAINTYCENTER_CALCULATIONSUCCESSFUL" : "LANG_MODULE_UNCERTAINTYCENTER_CALCULATIONFAILED");
            return result;
        }

        #endregion Command Handler
    }
}
