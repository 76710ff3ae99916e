/*
 * Backs a dialog that shows one of two per-instrument tables: calculation method choices, or
 * not-tapped reading error choices, picked by the key passed to the constructor. For the chosen
 * table the constructor first builds the localized instrument name list, then the localized choice
 * list, then the rows, because row building looks up each name by position in the name list. Each
 * row pairs a gap-free sequence number and a name with one enum value, and its Index property maps
 * that value to a zero-based position. OK and Cancel do no work on the rows.
 */
using Cal2.Core;
using Cal2.Core.Interfaces;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    /// <summary>
    /// The two branches share no state: each fills only its own name list, choice list, row
    /// collection and raw list, so the other branch's properties stay null.
    /// </summary>
    public class CalculationMethodManagementViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        public string Title {get;set;}

        /// <summary>
        /// Localized instrument names are resolved once per instance through LanguageHelper, so row
        /// labels follow the language active when the dialog is constructed; both name lists below
        /// are built from these fields.
        /// </summary>
        public string DIALPRESSUREGAUGE = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE");
        public string PRECISEDIALPRESSUREGAUGE = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE");
        public string DIGITALPRESSUREGAUGE = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
        public string PRESSURETRANSMITTER = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
        public string PRESSURECONTROLLERS = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURECONTROLLERS");
        public string SPHYGMOMANOMETER = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SPHYGMOMANOMETER");
        public string PRESSUREREGULATOR = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSUREREGULATOR");
        public string PRESSUREREGULATORWITHFLOWMETER = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSUREREGULATORSWITHFLOWMETER");
        public string LOCOMOTIVEPRESSUREGAUGE = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LOCOMOTIVEPRESSUREGAUGE");
        public string IPCONVERTERS = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
        public string ANEROIDBAROMETER = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_ANEROID_BAROMETER");
        public string DIGITALBAROMETER = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL_BAROMETER");
        public string ATMOSPHERICPRESSURESENSOR = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_ATMOSPHERIC_PRESSURE_SENSOR");
        public string PRESSURESCANNER = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURE_SCANNER");
        public string BLOODPRESSURESIMULATOR = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_NIBP_SIMULATORS");

        /// <summary>
        /// The match on "calculationMethod" is exact and case-sensitive; any other key, null
        /// included, selects the not-tapped branch. list1 and vb1 are read only in the first branch
        /// and list2 and vb2 only in the second, so the unused pair may be null.
        /// </summary>
        public CalculationMethodManagementViewModel(string key, List<CalculationMethod> list1, List<CalculationMethodAboutNotTappedReadingError> list2, List<Visibility> vb1, List<Visibility> vb2)
        {
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);

            Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_CALCULATIONMETHOD");

            IsShowCalculationMethod = "calculationMethod".Equals(key);

            if (IsShowCalculationMethod)
            {
                // The name list has to exist before GetCalculationMethodDefinitionData runs, since
                // that method indexes it for every visible entry; swapping these calls would index
                // a null list.
                GetCalculationMethodUUTNameList();
                GetCalculationMethodTypeList();
                GetCalculationMethodDefinitionData(list1, vb1);
            }
            else
            {
                GetCalculationMethodAboutNotTappedReadingErrorUUTNameList();
                GetCalculationMethodAboutNotTappedReadingErrorTypeList();
                GetCalculationMethodAboutNotTappedReadingErrorDefinitionData(list2, vb2);
            }
        }

        /// <summary>
        /// OK and Cancel differ only in the value passed to RaiseCloseRequest: true here, false in
        /// Cancel.
        /// </summary>
        public void OK()
        {
            RaiseCloseRequest(true);
        }

        public void Cancel()
        {
            RaiseCloseRequest(false);
        }
        /// <summary>
        /// After the first load this same instance is cleared and refilled rather than replaced, so
        /// anything holding it sees Clear and Add changes instead of a new collection.
        /// </summary>
        private ObservableCollection<CalculationMethodDefinition> _CalculationMethodDefinitionList;
        public ObservableCollection<CalculationMethodDefinition> CalculationMethodDefinitionList
        {
            get
            {
                return _CalculationMethodDefinitionList;
            }
            set
            {
                SetPropertyValue(ref _CalculationMethodDefinitionList, value, () => CalculationMethodDefinitionList);
            }
        }

        private ObservableCollection<CalculationMethodAboutNotTappedReadingErrorDefinition> _CalculationMethodAboutNotTappedReadingErrorDefinitionList;
        public ObservableCollection<CalculationMethodAboutNotTappedReadingErrorDefinition> CalculationMethodAboutNotTappedReadingErrorDefinitionList
        {
            get
            {
                return _CalculationMethodAboutNotTappedReadingErrorDefinitionList;
            }
            set
            {
                SetPropertyValue(ref _CalculationMethodAboutNotTappedReadingErrorDefinitionList, value, () => CalculationMethodAboutNotTappedReadingErrorDefinitionList);
            }
        }

        /// <summary>
        /// Position i in this list names the instrument at position i of the input and visibility
        /// lists, so all three must follow the same order.
        /// </summary>
        public List<string> CalculationMethodUUTNameList { get; set; }

        public List<string> CalculationMethodAboutNotTappedReadingErrorUUTNameList { get; set; }

        public List<string> CalculationMethodTypeList { get; set; }

        public List<string> CalculationMethodAboutNotTappedReadingErrorTypeList { get; set; }

        public bool IsShowCalculationMethod { get; set; }

        /// <summary>
        /// Holds every input item, hidden ones included, so its length and positions match the
        /// input, while the row collection holds only visible entries.
        /// </summary>
        public List<CalculationMethod> CalculationMethodList { get; set; }

        public List<CalculationMethodAboutNotTappedReadingError> CalculationMethodAboutNotTappedReadingErrorList { get; set; }


        /// <summary>
        /// Fifteen names in a fixed order; reordering or adding an entry changes which input
        /// position gets which label.
        /// </summary>
        public void GetCalculationMethodUUTNameList()
        {
            CalculationMethodUUTNameList = new List<string>()
            {
                DIALPRESSUREGAUGE,
                PRECISEDIALPRESSUREGAUGE, 
                DIGITALPRESSUREGAUGE,
                PRESSURETRANSMITTER,
                PRESSURECONTROLLERS,
                SPHYGMOMANOMETER,
                PRESSUREREGULATOR,
                PRESSUREREGULATORWITHFLOWMETER,
                LOCOMOTIVEPRESSUREGAUGE,
                IPCONVERTERS,
                ANEROIDBAROMETER,
                DIGITALBAROMETER,
                ATMOSPHERICPRESSURESENSOR,
                PRESSURESCANNER,
                BLOODPRESSURESIMULATOR
            };
        }

        /// <summary>
        /// Only five instruments are in this table, so the input and visibility lists for this
        /// branch must follow this shorter order.
        /// </summary>
        public void GetCalculationMethodAboutNotTappedReadingErrorUUTNameList()
        {
            CalculationMethodAboutNotTappedReadingErrorUUTNameList = new List<string>()
            {
                DIALPRESSUREGAUGE,
                PRECISEDIALPRESSUREGAUGE,
                PRESSUREREGULATOR,
                PRESSUREREGULATORWITHFLOWMETER,
                LOCOMOTIVEPRESSUREGAUGE
            };
        }

        public void GetCalculationMethodTypeList()
        {
            CalculationMethodTypeList = new List<string>()
            {
                LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_CALCULATINGWITHREFERENCEVALUE"),
                LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_CALCULATINGWITHOUTREFERENCEVALUE")
            };
        }

        public void GetCalculationMethodAboutNotTappedReadingErrorTypeList()
        {
            CalculationMethodAboutNotTappedReadingErrorTypeList = new List<string>()
            {
                LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_ASJUDGMENTBASIS"),
                LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_NOTASJUDGMENTBASIS")
            };
        }

        /// <summary>
        /// When list is null nothing happens and both collections keep their previous state.
        /// Otherwise every input item is copied into CalculationMethodList, but a row is added only
        /// where vb[i] is Visible. i walks the input while j counts only visible rows, so numbers
        /// have no gaps: with vb = Visible, Collapsed, Visible the rows are 1 named from position 0
        /// and 2 named from position 2. vb needs at least list.Count entries, and the name list
        /// needs an entry at each visible position.
        /// </summary>
        public void GetCalculationMethodDefinitionData(List<CalculationMethod> list, List<Visibility> vb)
        {
            if (list != null)
            {
                if (CalculationMethodDefinitionList == null)
                    CalculationMethodDefinitionList = new ObservableCollection<CalculationMethodDefinition>();
                else
                    CalculationMethodDefinitionList.Clear();

                if (CalculationMethodList == null)
                    CalculationMethodList = new List<CalculationMethod>();
                else
                    CalculationMethodList.Clear();

                for (int i = 0, j = 0; i < list.Count; i++)
                {
                    CalculationMethodList.Add(list[i]);
                    // Hidden, like Collapsed, leaves the entry out of the rows; it still stays in
                    // CalculationMethodList.
                    if (vb[i] == Visibility.Visible)
                    {
                        // ++j increments before the constructor call, so the first visible row
                        // gets 1, not 0.
                        CalculationMethodDefinition item = new CalculationMethodDefinition(++j, CalculationMethodUUTNameList[i], list[i]);
                        CalculationMethodDefinitionList.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as GetCalculationMethodDefinitionData, but names come from the five-entry
        /// not-tapped list, so a visible entry at position 5 or beyond throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void GetCalculationMethodAboutNotTappedReadingErrorDefinitionData(List<CalculationMethodAboutNotTappedReadingError> list, List<Visibility> vb)
        {
            if (list != null)
            {
                if (CalculationMethodAboutNotTappedReadingErrorDefinitionList == null)
                    CalculationMethodAboutNotTappedReadingErrorDefinitionList = new ObservableCollection<CalculationMethodAboutNotTappedReadingErrorDefinition>();
                else
                    CalculationMethodAboutNotTappedReadingErrorDefinitionList.Clear();

                if (CalculationMethodAboutNotTappedReadingErrorList == null)
                    CalculationMethodAboutNotTappedReadingErrorList = new List<CalculationMethodAboutNotTappedReadingError>();
                else
                    CalculationMethodAboutNotTappedReadingErrorList.Clear();

                for (int i = 0, j = 0; i < list.Count; i++)
                {
                    CalculationMethodAboutNotTappedReadingErrorList.Add(list[i]);
                    if (vb[i] == Visibility.Visible)
                    {
                        CalculationMethodAboutNotTappedReadingErrorDefinition item = new CalculationMethodAboutNotTappedReadingErrorDefinition(++j, CalculationMethodAboutNotTappedReadingErrorUUTNameList[i], list[i]);
                        CalculationMethodAboutNotTappedReadingErrorDefinitionList.Add(item);
                    }
                }
            }
        }

    }


    /// <summary>
    /// One calculation method row: a 1-based sequence number, the localized instrument name and the
    /// method value; in this file SequenceNumber and Name are set only by the constructor.
    /// </summary>
    public class CalculationMethodDefinition : SimpleViewModel, ISequencedObject
    {

        public CalculationMethodDefinition(int number, string name, CalculationMethod calculationMethod)
        {
            SequenceNumber = number;
            Name = name;
            CalculationMethod = calculationMethod;
        }

        #region [ Public Properties ]
        private int _SequenceNumber;
        /// <summary>
        /// 序號。
        /// </summary>
        public int SequenceNumber
        {
            get
            {
                return _SequenceNumber;
            }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }

        private string _Name;
        /// <summary>
        /// 項目名稱。
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                SetPropertyValue(ref _Name, value, () => Name);
            }
        }

        private int _Index;
        /// <summary>
        /// A zero-based view of CalculationMethod: the getter ignores _Index and returns the enum's
        /// numeric value minus one, and the setter adds one back. Index 0 therefore stores the
        /// value numbered 1, and Index 1 stores 2. A value numbered 0 would read back as Index -1.
        /// </summary>
        public int Index
        {
            get
            {
                return (int) CalculationMethod - 1 ;
            }
            set
            {
                // _Index is written here but never read; CalculationMethod is what holds the row's
                // value.
                SetPropertyValue(ref _Index, value, () => Index);
                CalculationMethod = (CalculationMethod) value + 1;
            }
        }

        private CalculationMethod _CalculationMethod;
        public CalculationMethod CalculationMethod
        {
            get
            {
                return _CalculationMethod;
            }
            set
            {
                SetPropertyValue(ref _CalculationMethod, value, () => CalculationMethod);
            }
        }

        #endregion

    }

    /// <summary>
    /// Same row shape as CalculationMethodDefinition, holding a
    /// CalculationMethodAboutNotTappedReadingError value instead.
    /// </summary>
    public class CalculationMethodAboutNotTappedReadingErrorDefinition : SimpleViewModel, ISequencedObject
    {

        public CalculationMethodAboutNotTappedReadingErrorDefinition(int number, string name, CalculationMethodAboutNotTappedReadingError calculationMethodAboutNotTappedReadingError)
        {
            SequenceNumber = number;
            Name = name;
            CalculationMethodAboutNotTappedReadingError = calculationMethodAboutNotTappedReadingError;
        }

        #region [ Public Properties ]
        private int _SequenceNumber;
        /// <summary>
        /// 序號。
        /// </summary>
        public int SequenceNumber
        {
            get
            {
                return _SequenceNumber;
            }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }

        private string _Name;
        /// <summary>
        /// 項目名稱。
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                SetPropertyValue(ref _Name, value, () => Name);
            }
        }

        private int _Index;
        /// <summary>
        /// Same offset as CalculationMethodDefinition.Index: Index 0 maps to the enum value
        /// numbered 1.
        /// </summary>
        public int Index
        {
            get
            {
                return (int) CalculationMethodAboutNotTappedReadingError - 1;
            }
            set
            {
                SetPropertyValue(ref _Index, value, () => Index);
                CalculationMethodAboutNotTappedReadingError = (CalculationMethodAboutNotTappedReadingError) value + 1;
            }
        }

        private CalculationMethodAboutNotTappedReadingError _CalculationMethodAboutNotTappedReadingError;
        public CalculationMethodAboutNotTappedReadingError CalculationMethodAboutNotTappedReadingError
        {
            get
            {
                return _CalculationMethodAboutNotTappedReadingError;
            }
            set
            {
                SetPropertyValue(ref _CalculationMethodAboutNotTappedReadingError, value, () => CalculationMethodAboutNotTappedReadingError);
            }
        }

        #endregion

    }
}
