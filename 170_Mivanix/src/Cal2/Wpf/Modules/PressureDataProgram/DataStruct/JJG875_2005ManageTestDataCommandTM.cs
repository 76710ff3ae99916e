/*
 * Overrides the base commands that delete the as-found or as-left test data set, or copy one set
 * onto the other, for a JJG875 pressure data program. Each delete asks for confirmation and is
 * refused while the other set is missing, so the record keeps at least one set. After every change
 * the view model is rebound through InitialBindingPressureData to the remaining or newly copied
 * set. When the view model is the JJG875_2005_YLJ type, the zero-shift and static-pressure-zero
 * rows it holds for the affected side are cleared or copied field by field, because those rows are
 * kept on the view model rather than in the record's data.
 */
using System.ComponentModel.Composition;
using System.Windows;

using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.PressureDataProgram.DataStruct
{
    public class JJG875_2005ManageTestDataCommandTM : ManageTestDataCommandTM
    {
        public JJG875_2005ManageTestDataCommandTM(DataProgramViewModelBase viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// Asks first, then removes the as-found set only when as-left data exists; otherwise it
        /// shows an information message and leaves the record unchanged.
        /// </summary>
        protected override void DeleteAsFoundTestData()
        {
            var boxResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA"));
            if (boxResult == MessageBoxResult.Yes)
            {
                if (this.ViewModel.CalRecord.AsLeftData == null)
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                else
                {
                    this.ViewModel.CalRecord.AsFoundData = null;
                    this.ViewModel.IsAsFoundDataHasValue = false;

                    

                    // Rebinding to the as-left set shows the surviving data in place of the
                    // removed set.
                    this.ViewModel.InitialBindingPressureData(this.ViewModel.CalRecord.AsLeftData);
                    // Only the YLJ view model holds as-found zero-shift and static-pressure-zero
                    // rows, so only its rows are emptied to match the removed data.
                    if (this.ViewModel is ViewModels.JJG875_2005_YLJDataProgramViewModel)
                    {
                        var jjg875ViewModel = this.ViewModel as ViewModels.JJG875_2005_YLJDataProgramViewModel;
                        jjg875ViewModel.AsFoundZeroShiftValues.Clear();
                        jjg875ViewModel.AsFoundStaticPressureZeroValues.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// With as-left data present, the as-found set is loaded from the bytes the as-left set
        /// builds rather than being assigned the as-left object itself, and then the view is
        /// rebound to it; with no as-left data only an information message is shown.
        /// </summary>
        protected override void CopyAsLeftToAsFoundTestData()
        {
            if (this.ViewModel.CalRecord.AsLeftData != null)
            {
                var bytes = this.ViewModel.CalRecord.AsLeftData.BuildData();

                this.ViewModel.CalRecord.AsFoundData = TestDataBase.LoadData(bytes);
                // DataMapping runs only when LoadData returned an object; a null result is still
                // assigned and passed on for binding.
                if (this.ViewModel.CalRecord.AsFoundData != null)
                    this.ViewModel.CalRecord.AsFoundData.DataMapping();

                // A passing source sets IsCalculation on the record's calibration info; any other
                // result leaves that flag as it was.
                if (this.ViewModel.CalRecord.AsLeftData.IsPass() == CalibrationRecordTestItemStatus.Pass)
                    this.ViewModel.CalRecord.CalibrationInfo.IsCalculation = true;

                this.ViewModel.InitialBindingPressureData(this.ViewModel.CalRecord.AsFoundData);
                if (this.ViewModel is ViewModels.JJG875_2005_YLJDataProgramViewModel)
                {
                    var jjg875ViewModel = this.ViewModel as ViewModels.JJG875_2005_YLJDataProgramViewModel;
                    // The as-found rows are emptied and then take each of the five zero-shift and
                    // three static-pressure-zero readings from the as-left rows, so both sides
                    // show the same text.
                    jjg875ViewModel.AsFoundZeroShiftValues.Clear();
                    jjg875ViewModel.AsFoundZeroShiftValues.FirstZeroShiftValue = jjg875ViewModel.AsLeftZeroShiftValues.FirstZeroShiftValue;
                    jjg875ViewModel.AsFoundZeroShiftValues.SecondZeroShiftValue = jjg875ViewModel.AsLeftZeroShiftValues.SecondZeroShiftValue;
                    jjg875ViewModel.AsFoundZeroShiftValues.ThirdZeroShiftValue = jjg875ViewModel.AsLeftZeroShiftValues.ThirdZeroShiftValue;
                    jjg875ViewModel.AsFoundZeroShiftValues.FourthZeroShiftValue = jjg875ViewModel.AsLeftZeroShiftValues.FourthZeroShiftValue;
                    jjg875ViewModel.AsFoundZeroShiftValues.FifthZeroShiftValue = jjg875ViewModel.AsLeftZeroShiftValues.FifthZeroShiftValue;

                    jjg875ViewModel.AsFoundStaticPressureZeroValues.Clear();
                    jjg875ViewModel.AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue = jjg875ViewModel.AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue;
                    jjg875ViewModel.AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue = jjg875ViewModel.AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue;
                    jjg875ViewModel.AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue = jjg875ViewModel.AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue;
                }
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATAISNULLFIALEDTOCOPY"));
            }
            this.ViewModel.IsAsFoundDataHasValue = true;
        }

        /// <summary>
        /// Mirrors the as-found delete: asks first, refuses while as-found data is missing, then
        /// drops the as-left set, rebinds to the as-found set and empties the YLJ as-left rows.
        /// </summary>
        protected override void DeleteAsLeftTestData()
        {
            var boxResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA"));
            if (boxResult == MessageBoxResult.Yes)
            {
                if (this.ViewModel.CalRecord.AsFoundData == null)
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                else
                {
                    this.ViewModel.CalRecord.AsLeftData = null;
                    this.ViewModel.IsAsLeftDataHasValue = false;

                    

                    this.ViewModel.InitialBindingPressureData(this.ViewModel.CalRecord.AsFoundData);
                    if (this.ViewModel is ViewModels.JJG875_2005_YLJDataProgramViewModel)
                    {
                        var jjg875ViewModel = this.ViewModel as ViewModels.JJG875_2005_YLJDataProgramViewModel;
                        jjg875ViewModel.AsLeftZeroShiftValues.Clear();
                        jjg875ViewModel.AsLeftStaticPressureZeroValues.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the as-left-to-as-found copy in the other direction: the as-left set is loaded
        /// from the as-found set's built bytes, mapped, bound, and the YLJ as-left rows take the
        /// as-found readings.
        /// </summary>
        protected override void CopyAsFoundToAsLeftTestData()
        {
            if (this.ViewModel.CalRecord.AsFoundData != null)
            {
                var bytes = this.ViewModel.CalRecord.AsFoundData.BuildData();

                this.ViewModel.CalRecord.AsLeftData = TestDataBase.LoadData(bytes);
                if (this.ViewModel.CalRecord.AsLeftData != null)
                    this.ViewModel.CalRecord.AsLeftData.DataMapping();

                if (this.ViewModel.CalRecord.AsFoundData.IsPass() == CalibrationRecordTestItemStatus.Pass)
                    this.ViewModel.CalRecord.CalibrationInfo.IsCalculation = true;

                this.ViewModel.InitialBindingPressureData(this.ViewModel.CalRecord.AsLeftData);
                if (this.ViewModel is ViewModels.JJG875_2005_YLJDataProgramViewModel)
                {
                    var jjg875ViewModel = this.ViewModel as ViewModels.JJG875_2005_YLJDataProgramViewModel;
                    jjg875ViewModel.AsLeftZeroShiftValues.Clear();
                    jjg875ViewModel.AsLeftZeroShiftValues.FirstZeroShiftValue = jjg875ViewModel.AsFoundZeroShiftValues.FirstZeroShiftValue;
                    jjg875ViewModel.AsLeftZeroShiftValues.SecondZeroShiftValue = jjg875ViewModel.AsFoundZeroShiftValues.SecondZeroShiftValue;
                    jjg875ViewModel.AsLeftZeroShiftValues.ThirdZeroShiftValue = jjg875ViewModel.AsFoundZeroShiftValues.ThirdZeroShiftValue;
                    jjg875ViewModel.AsLeftZeroShiftValues.FourthZeroShiftValue = jjg875ViewModel.AsFoundZeroShiftValues.FourthZeroShiftValue;
                    jjg875ViewModel.AsLeftZeroShiftValues.FifthZeroShiftValue = jjg875ViewModel.AsFoundZeroShiftValues.FifthZeroShiftValue;

                    jjg875ViewModel.AsLeftStaticPressureZeroValues.Clear();
                    jjg875ViewModel.AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue = jjg875ViewModel.AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue;
                    jjg875ViewModel.AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue = jjg875ViewModel.AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue;
                    jjg875ViewModel.AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue = jjg875ViewModel.AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue;
                }
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATAISNULLFIALEDTOCOPY"));
            }
            this.ViewModel.IsAsLeftDataHasValue = true;
        }
    }
}
