/*
 * Checks a set of certificate template files, gathers the examinations that can repair themselves,
 * and lets the user either ignore the defects or repair them all. CheckAll runs the template check
 * and assigns NpoiExaminations, whose setter fills ToBeRepairedExaminations from the result.
 * IsAllPassed and RepairAll both work on that second list, so CheckAll must run first. The dialog
 * closes with a true result on Ignore, or after repair only when every repairable examination
 * passes.
 */
using Cal2.Core.Interfaces;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;
using System.Linq;
using Selbera.Aspose; 
using Cal2.Wpf.Business.Helper;
using Cal2.Core.Services;
using CalroLix.Examinations;
using System.Collections.ObjectModel;
using CalroLix.Examinations.Interfaces;
using Cal2.Core.Extensions; 

namespace Cal2.Wpf.Business.ViewModels
{
    public class CertificateTemplateChecklistViewModel : ViewModel
    {
        public CertificateTemplateChecklistViewModel()
        {

            this.IgnoreCommand = new Cal2.Windows.Mvvm.DelegateCommand(this.Ignore);
            this.RepairAllCommand = new DelegateCommand(this.RepairAll);
        }

        private List<string> _TemplateFilePaths;
        public List<string> TemplateFilePaths
        {
            get { return this._TemplateFilePaths; }
            set
            {
                SetPropertyValue(ref this._TemplateFilePaths, value, () => this.TemplateFilePaths);
            }
        }

        private ObservableCollection<NpoiExamination> _NpoiExaminations; 
        public ObservableCollection<NpoiExamination> NpoiExaminations
        {
            get { return this._NpoiExaminations; }
            set
            {
                // The repairable list is rebuilt only when SetPropertyValue reports a change and
                // the new collection holds at least one root. Assigning null or an empty
                // collection leaves the previous ToBeRepairedExaminations in place.
                if (SetPropertyValue(ref this._NpoiExaminations, value, () => this.NpoiExaminations))
                {
                    if (value != null && value.Count > 0)
                    {
                        ObservableCollection<IRepairExaminationDefect> ToBeRepairedExaminations = new ObservableCollection<IRepairExaminationDefect>();
                        foreach (var npoiExaminationRoot in value)
                        {
                            // Each root is wrapped as a hierarchy over its Children. The nodes it
                            // yields whose Current implements IRepairExaminationDefect are
                            // gathered, for all roots, into one new collection.
                            var npoiExaminationHierarchical = npoiExaminationRoot.AsHierarchical(p => p.Children);
                            IEnumerable<IRepairExaminationDefect> matchedExaminations = npoiExaminationHierarchical
                                .AsEnumerable()
                                .Where(h => h.Current is IRepairExaminationDefect)
                                .Select<IHierarchical<NpoiExamination>, IRepairExaminationDefect>(h => h.Current as IRepairExaminationDefect);
                            ToBeRepairedExaminations.AddRange(matchedExaminations);
                        }
                        this.ToBeRepairedExaminations = ToBeRepairedExaminations;
                   }
                }
            }
        }

        private ObservableCollection<IRepairExaminationDefect> _ToBeRepairedExaminations; 
        public ObservableCollection<IRepairExaminationDefect> ToBeRepairedExaminations
        {
            get { return this._ToBeRepairedExaminations; }
            set { SetPropertyValue(ref this._ToBeRepairedExaminations, value, () => this.ToBeRepairedExaminations); }
        }

        public void CheckAll()
        {
            List<NpoiExamination> npoiExaminations = TemplateTypeHelper.CheckCertificateTemplateValidity(this.TemplateFilePaths);
            this.NpoiExaminations = new ObservableCollection<NpoiExamination>(npoiExaminations);
            
        }

        /// <summary>
        /// Returns true when there is nothing to repair, meaning the list is null or empty.
        /// Otherwise it returns false as soon as one examination fails HasPassed, so three
        /// examinations with one still failing give false.
        /// </summary>
        public bool IsAllPassed()
        {
            bool isAllPassed = true;

            if (this.ToBeRepairedExaminations != null && this.ToBeRepairedExaminations.Count > 0)
            {
                if (this.ToBeRepairedExaminations.Any(e => HasPassed(e) == false))
                {
                    isAllPassed = false;
                }
            }
            return isAllPassed;
        }

        /// <summary>
        /// A repairable examination that keeps its last result (the print-area one does) is
        /// judged by that result; any other one is checked again.
        /// </summary>
        private static bool HasPassed(IRepairExaminationDefect examination)
        {
            PrintAreaWorkbookExamination printArea = examination as PrintAreaWorkbookExamination;
            return printArea != null ? printArea.IsCheckPassed : examination.Check();
        }

        public IDelegateCommand IgnoreCommand { get; private set; }
        private void Ignore()
        {
            this.MyViewWindow.DialogResult = true;
        }

        public IDelegateCommand RepairAllCommand { get; private set; }
        /// <summary>
        /// Every examination is repaired before any is checked again, so each Check sees the state
        /// left by all the Repair calls.
        /// </summary>
        private void RepairAll()
        {
            foreach (IRepairExaminationDefect e in this.ToBeRepairedExaminations)
            {
                e.Repair();
            }

            // The result is dropped here, but the call still matters: examinations that keep their
            // last result, such as the print-area one, are then judged by it in IsAllPassed
            // instead of being checked anew.
            foreach (IRepairExaminationDefect e in this.ToBeRepairedExaminations)
            {
                var isPassed = e.Check();
            }

           // If any examination still fails, the dialog stays open, so the user can still choose
           // Ignore.
           if(IsAllPassed())
           { 
               this.MyViewWindow.DialogResult = true; 
           }
        }

    }
}
