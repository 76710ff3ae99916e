/*
 * Generates a run of consecutive serial numbers from an editable source serial number and
 * remembers the numbering rule per serial field between sessions. The constructor loads the field
 * list, picks the field by ID, builds a default source number, fills the result list and then
 * restores any saved rule for that field from a JSON value held in the user's INI settings file.
 * Whenever the source's displayed string or the requested count changes, ApplyResultItemsCount
 * rebuilds the list by stepping PeekNextSerialNumber from a clone of the source and joins the
 * results into one text. BatchSave splits that text back into lines, writes the rule back with the
 * begin value moved past the last generated number, and asks the view to close.
 */
using Cal2.DomainModel;
using static Cal2.Util.CloneHelper;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Cal2.Util;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    using Environment = System.Environment;
    public class SelfserviceNumberingViewModel : ViewModel
    {
        string _WindowTitle;
        public string WindowTitle
        {
            get { return this._WindowTitle; }
            set { this.SetPropertyValue(ref this._WindowTitle, value, () => WindowTitle); }
        }

        ObservableCollection<Cal2.Wpf.ModuleBase.Configuration.SerialField> _SerialFields;
        public ObservableCollection<Cal2.Wpf.ModuleBase.Configuration.SerialField> SerialFields
        {
            get { return this._SerialFields; }
            set { this.SetPropertyValue(ref this._SerialFields, value, () => SerialFields); }
        }

        Cal2.Wpf.ModuleBase.Configuration.SerialField _SelectedSerialField;
        public Cal2.Wpf.ModuleBase.Configuration.SerialField SelectedSerialField
        {
            get
            {
                return _SelectedSerialField;
            }
            set
            {
                // The title is rebuilt only when the selection actually changes; a null selection
                // leaves the title ending in " - ".
                if (this.SetPropertyValue(ref this._SelectedSerialField, value, () => SelectedSerialField))
                    this.WindowTitle = LanguageHelper.Instance.GetString("LANG_UUT_SELFSERVICENUMBERING") + " - " + value;
            }
        }

        int _ResultItemsCount;
        public int ResultItemsCount
        {
            get { return this._ResultItemsCount; }
            set {
                // The stored value is not clamped; clamping happens only while generating, so 0 or
                // 1500 stay in this property while the list holds 1 or 999 items.
                this.SetPropertyValue(ref this._ResultItemsCount, value, () => ResultItemsCount);

                // The flag starts true and no code in this class clears it, so every set
                // regenerates the list, even when the value is unchanged.
                if (_IsUISetResultItemsCount)
                {
                    ApplyResultItemsCount();
                }
            }
        }
        public int DefaultRresultItemsCount { get; private set; } = 1;
        public int MaxRresultItemsCount { get; private set; } = 999;

        bool _IsUISetResultItemsCount = true;

        Cal2.DomainModel.SerialNumber _SourceSerialNumber = null;
        public Cal2.DomainModel.SerialNumber SourceSerialNumber
        {
            get
            {
                return _SourceSerialNumber;
            }
            set { this.SetPropertyValue(ref this._SourceSerialNumber, value, () => SourceSerialNumber); }
        }

        Cal2.DomainModel.SerialNumber _NextResultSerialNumber = null;
        ObservableCollection<Cal2.DomainModel.SerialNumber> _ResultSerialNumbers;
        public ObservableCollection<Cal2.DomainModel.SerialNumber> ResultSerialNumbers
        {
            get { return _ResultSerialNumbers; }
            set { this.SetPropertyValue(ref this._ResultSerialNumbers, value, () => ResultSerialNumbers); }
        }

        string _ResultSerialNumbersString;
        public string ResultSerialNumbersString
        {
            get
            {
                return this._ResultSerialNumbersString;
            }

            set { this.SetPropertyValue(ref this._ResultSerialNumbersString, value, () => ResultSerialNumbersString); }
        }

        public List<string> ResultSerialNumbersStringFragments { get; set; }

        bool _IsDoingApplyResultItemsCount = false;
        public void ApplyResultItemsCount()
        {
            // Guards against re-entry, so a nested call made while a rebuild is already running
            // returns without doing anything.
            if (_IsDoingApplyResultItemsCount)
                return;

            _IsDoingApplyResultItemsCount = true;
            var targetCollectionItemsCount = ResultItemsCount;

            UpdateResultSerialNumbers(SourceSerialNumber, targetCollectionItemsCount);

            _IsDoingApplyResultItemsCount = false;
        }

        /// <summary>
        /// Resizes a collection in place: it removes items from the end, or it appends clones of
        /// cloneSourceItem. Example: 5 items with a target of 3 gives sizeDiff 2, and the loop
        /// removes index 4 and then index 3.
        /// </summary>
        void SetCollectionItemsCount<T>(ICollection<T> targetCollection, int targetCollectionItemsCount, T cloneSourceItem)
        {
            int originalItemsCount = targetCollection.Count();

            if (targetCollectionItemsCount < originalItemsCount)
            {
                var sizeDiff = originalItemsCount - targetCollectionItemsCount;
                for (int i = 0; i < sizeDiff; i++)
                {
                    var index = originalItemsCount - 1 - i;
                    var deleteTarget = targetCollection.ElementAt(index);
                    targetCollection.Remove(deleteTarget);
                }
            }
            else if (targetCollectionItemsCount > originalItemsCount)
            {
                var sizeDiff = targetCollectionItemsCount - originalItemsCount;
                for (int i = 0; i < sizeDiff; i++)
                {
                    var addTarget = CloneObjectWithExpression<T, T>.CloneObject(cloneSourceItem);
                    targetCollection.Add(addTarget);
                }
            }
        }

        void UpdateResultSerialNumbers(Cal2.DomainModel.SerialNumber sourceSerialNumber, int targetCollectionItemsCount)
        {
            int itemsCount = targetCollectionItemsCount;
            // Clamps the count to the range 1 to 999. Example: 0 becomes Max(0,1)=1, and 1500
            // becomes Min(1500,999)=999.
            itemsCount = Math.Max(itemsCount, this.DefaultRresultItemsCount);
            itemsCount = Math.Min(itemsCount, this.MaxRresultItemsCount);

            if (itemsCount > 0)
            {
                Cal2.DomainModel.SerialNumber[] newResultSerialNumbers = new Cal2.DomainModel.SerialNumber[itemsCount];

                // The first result is a clone, so the source object the user edits, with its
                // PropertyChanged subscription, never goes into the result list itself.
                var currentSerialNumber = CloneObjectWithExpression<Cal2.DomainModel.SerialNumber, Cal2.DomainModel.SerialNumber>.CloneObject(sourceSerialNumber);
                for (int i = 0; i < itemsCount; i++)
                {
                    newResultSerialNumbers[i] = currentSerialNumber;
                    // After a count of 3 the loop has stored three numbers and leaves
                    // currentSerialNumber one step past the third.
                    currentSerialNumber = currentSerialNumber.PeekNextSerialNumber;
                }

                // Keeps the number after the last result; SaveInitSetting stores its
                // CurrentDataBegin so the next session continues from there.
                _NextResultSerialNumber = CloneObjectWithExpression<Cal2.DomainModel.SerialNumber, Cal2.DomainModel.SerialNumber>.CloneObject(currentSerialNumber);
                // A new collection is assigned instead of editing the old one, so bindings receive
                // a single change notification for the whole list.
                this.ResultSerialNumbers = new ObservableCollection<DomainModel.SerialNumber>(newResultSerialNumbers);
            }

            UpdateResultSerialNumbersString();
        }

        void UpdateResultSerialNumbersString()
        {
            if (this.ResultSerialNumbers != null)
            {
                var snAry = this.ResultSerialNumbers;
                // One line per serial number; BatchSave later splits this text by lines, so any
                // edits made to the text are what get returned.
                var newStr = string.Join(Environment.NewLine, snAry.Select((n) => n.CurrentSerialNumberString));
                this.ResultSerialNumbersString = newStr;
            }
        }

        /// <summary>
        /// The INI key holds JSON shaped as
        /// {"SerialFields":[{"ID":n,"Rule":{"CurrentPrefixString":…,"CurrentSuffixString":…,"CurrentDataBegin":…,"CurrentDataDigit":…}}]}.
        /// </summary>
        const string SECTION_USERHABITS = "UserHabits";
        const string KEY_DUTMODELWIZARDSELFSERVICESETTINGS = "DutModelWizardSelfserviceSettings";
        const string ARRAY_SERIALFIELDS = "SerialFields";
        const string OBJECT_ID = "ID"; //SerialFiledID
        const string OBJECT_RULE = "Rule";
        const string OBJECT_CURRENTPREFIXSTRING = "CurrentPrefixString";
        const string OBJECT_CURRENTSUFFIXSTRING = "CurrentSuffixString";
        const string OBJECT_CURRENTDATABEGIN = "CurrentDataBegin";
        const string OBJECT_CURRENTDATADIGIT = "CurrentDataDigit";
        Newtonsoft.Json.Linq.JObject _SerialNumberSettings;

        public SelfserviceNumberingViewModel(int serialFieldID)
        {
            this.BatchSaveCommand = new DelegateCommand(BatchSave);

            this.SerialFields = new ObservableCollection<Cal2.Wpf.ModuleBase.Configuration.SerialField>(SerialNumberHelper.SerialFieldList);
            // InitBatchSetting and SaveInitSetting read SelectedSerialField.SerialFieldID, so
            // serialFieldID must match an entry of SerialFieldList.
            this.SelectedSerialField = this.SerialFields.FirstOrDefault((f) => f.SerialFieldID == serialFieldID);

            this.SourceSerialNumber = new Cal2.DomainModel.SerialNumber();
            this.SourceSerialNumber.CurrentPrefix = SerialNumberHelper.GetPrefixSuffix(100);
            this.SourceSerialNumber.CurrentSuffix = SerialNumberHelper.GetPrefixSuffix(100);
            this.SourceSerialNumber.CurrentDataBegin = 1;
            this.SourceSerialNumber.DataIncrement = 1;

            // Any change to the source's displayed string regenerates the results through
            // SourceSerialNumberPropertyChanged.
            this.SourceSerialNumber.PropertyChanged += new PropertyChangedEventHandler(SourceSerialNumberPropertyChanged);

            //Result
            this.ResultSerialNumbers = new ObservableCollection<Cal2.DomainModel.SerialNumber>();

            // ResultItemsCount is still its default 0 here, so the call clamps it and produces one
            // result.
            int targetCollectionItemsCount = this.ResultItemsCount;
            UpdateResultSerialNumbers(this.SourceSerialNumber, targetCollectionItemsCount);

            InitBatchSetting();
        }

        void InitBatchSetting()
        {
            var settingsStr = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, SECTION_USERHABITS, KEY_DUTMODELWIZARDSELFSERVICESETTINGS);
            // A missing or empty value starts a fresh object with an empty SerialFields array,
            // which SaveInitSetting can later append to.
            if (string.IsNullOrEmpty(settingsStr))
            {
                this._SerialNumberSettings = new Newtonsoft.Json.Linq.JObject();
                this._SerialNumberSettings[ARRAY_SERIALFIELDS] = new Newtonsoft.Json.Linq.JArray();
            }
            else
            {
                this._SerialNumberSettings = Newtonsoft.Json.Linq.JObject.Parse(settingsStr);
            }

            // The JSONPath filter picks the entry whose numeric ID equals the field ID, for
            // example SerialFields[?(@.ID == 7)]. Newtonsoft's SelectToken throws if several
            // entries match, so there must be at most one entry per ID.
            var serialFieldIDObject = this._SerialNumberSettings.SelectToken($"{ARRAY_SERIALFIELDS}[?(@.{OBJECT_ID} == {this.SelectedSerialField.SerialFieldID})]");
            if (serialFieldIDObject != null)
            {
                // Reads the four keys that SaveInitSetting always writes together under Rule.
                this.SourceSerialNumber.CurrentPrefixString = serialFieldIDObject[OBJECT_RULE][OBJECT_CURRENTPREFIXSTRING].Value<string>();
                this.SourceSerialNumber.CurrentSuffixString = serialFieldIDObject[OBJECT_RULE][OBJECT_CURRENTSUFFIXSTRING].Value<string>();
                this.SourceSerialNumber.CurrentDataBegin = serialFieldIDObject[OBJECT_RULE][OBJECT_CURRENTDATABEGIN].Value<long>();
                this.SourceSerialNumber.CurrentDataDigit = serialFieldIDObject[OBJECT_RULE][OBJECT_CURRENTDATADIGIT].Value<int>();
            }
        }

        public void SaveInitSetting()
        {
            var serialFieldIDObject = this._SerialNumberSettings.SelectToken($"{ARRAY_SERIALFIELDS}[?(@.{OBJECT_ID} == {this.SelectedSerialField.SerialFieldID})]");
            // A new entry is appended only when none exists for this ID, so each ID keeps a single
            // entry.
            if (serialFieldIDObject == null)
            {
                serialFieldIDObject = new JObject();
                serialFieldIDObject[OBJECT_ID] = this.SelectedSerialField.SerialFieldID;
                JArray odsSerialFields = this._SerialNumberSettings.SelectToken(ARRAY_SERIALFIELDS) as JArray;
                odsSerialFields.Add(serialFieldIDObject);
            }

            // Rule is replaced as a whole rather than merged, so no stale keys from earlier saves
            // survive.
            Newtonsoft.Json.Linq.JObject serialFieldIDRuleNewObject = new Newtonsoft.Json.Linq.JObject();

            serialFieldIDRuleNewObject[OBJECT_CURRENTPREFIXSTRING] = this.SourceSerialNumber.CurrentPrefixString;
            serialFieldIDRuleNewObject[OBJECT_CURRENTSUFFIXSTRING] = this.SourceSerialNumber.CurrentSuffixString;
            // The begin value comes from the number after the last result, not from the source.
            // Example: begin 1 with 3 results saves the begin value of the fourth step. This
            // relies on UpdateResultSerialNumbers having run, which the constructor ensures.
            serialFieldIDRuleNewObject[OBJECT_CURRENTDATABEGIN] = this._NextResultSerialNumber.CurrentDataBegin;
            serialFieldIDRuleNewObject[OBJECT_CURRENTDATADIGIT] = this.SourceSerialNumber.CurrentDataDigit;
            serialFieldIDObject[OBJECT_RULE] = serialFieldIDRuleNewObject;

            // Formatting.None keeps the JSON on one line so it fits in a single INI value.
            var settingsStr = this._SerialNumberSettings.ToString(Formatting.None);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, SECTION_USERHABITS, KEY_DUTMODELWIZARDSELFSERVICESETTINGS, settingsStr);
        }

        public IDelegateCommand BatchSaveCommand { get; private set; }
        /// <summary>
        /// Splits the result text into lines with StringReader.ReadLine, which accepts both CRLF
        /// and LF breaks. An empty text yields an empty fragment list. It then saves the rule and
        /// requests closing with a true result.
        /// </summary>
        void BatchSave()
        {
            //Format
            var test = this.ResultSerialNumbersString;
            using (StringReader reader = new StringReader(test))
            {
                this.ResultSerialNumbersStringFragments = new List<string>();
                string newLine = reader.ReadLine();
                while (newLine != null)
                {
                    this.ResultSerialNumbersStringFragments.Add(newLine);
                    newLine = reader.ReadLine();
                }
            }

            SaveInitSetting();

            this.RaiseCloseRequest(true);
        }

        void SourceSerialNumberPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the displayed serial string trigger a rebuild; other property
            // changes on the source are ignored.
            if (e.PropertyName == "CurrentSerialNumberString")
            {
                ApplyResultItemsCount();
            }
        }
    }
}
