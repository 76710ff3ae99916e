/*
 * Edits one temperature tolerance in a dialog. It takes an existing TemperatureTolerance, or
 * builds a blank one when given null, and keeps the selectable signal units in step with the
 * tolerance Type. A PropertyObserver on the edited tolerance rebuilds the unit list whenever Type
 * changes; it is unregistered when the dialog requests closing and disposed with the view model.
 * OK first normalizes the up formula and the tolerance unit, then checks both formulas, and raises
 * a close request only when both evaluate.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Core;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Selbera.ExpressionCal;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Wpf.Business.Base.ViewModels
{
  public class NewTempreratureUUTToleranceViewModel : ViewModel
  {
    #region Commands

    public IDelegateCommand OKCommand { get; private set; }

    public IDelegateCommand CheckToleranceFormulaCommand { get; private set; }

    public IDelegateCommand HelpCommand { get; private set; }

    #endregion

    #region Properties

    private List<Unit> _TemperatureUnitList;

    public List<Unit> TemperatureUnitList
    {
      get { return this._TemperatureUnitList; }
      set { SetPropertyValue(ref this._TemperatureUnitList, value, "TemperatureUnitList"); }
    }
    
    private List<TemperatureToleranceType> _ToleranceTypeList;

    public List<TemperatureToleranceType> ToleranceTypeList
    {
      get { return this._ToleranceTypeList; }
      set { SetPropertyValue(ref this._ToleranceTypeList, value, "ToleranceTypeList"); }
    }
    
    public static TemperatureToleranceFormulaType StandardFormulaType
    {
      get { return TemperatureToleranceFormulaType.Standard; }
    }
    
    private TemperatureTolerance _ToleranceInstance;
    
    public TemperatureTolerance ToleranceInstance
    {
      get { return this._ToleranceInstance; }
      private set { SetPropertyValue(ref this._ToleranceInstance, value, "ToleranceInstance"); }
    }

    private bool _IsShowToleranceUnit;

    public bool IsShowToleranceUnit
    {
      get { return this._IsShowToleranceUnit; }
      set { SetPropertyValue(ref this._IsShowToleranceUnit, value, "IsShowToleranceUnit"); }
    }

    private ObservableCollection<Unit> _ElectricSignalList;

    public ObservableCollection<Unit> ElectricSignalList
    {
      get { return this._ElectricSignalList; }
      set { SetPropertyValue(ref this._ElectricSignalList, value, "ElectricSignalList"); }
    }

    /// <summary>
    /// Acts as OKCommand's can-execute, so OK stays disabled while no tolerance is set or IsValid
    /// rejects it.
    /// </summary>
    public bool CanSave
    {
      get { return this.ToleranceInstance != null && this.ToleranceInstance.IsValid(); }
    }

    #endregion

    public NewTempreratureUUTToleranceViewModel(TemperatureTolerance tolerance)
    {
      var isNewTempretureTolerance = false;
      this.ToleranceInstance = tolerance;
      //Temperature Units
      this.TemperatureUnitList = new List<Unit>(Selbera.Domain.Thermology.TemperatureUnitCollection.Units.UnitsArrayKCF);
      this.ToleranceTypeList = new List<TemperatureToleranceType>() { TemperatureToleranceType.Temperature };

      this.OKCommand = new DelegateCommand(this.OK, () => CanSave);
      this.HelpCommand = new DelegateCommand(this.Help);
      this.CheckToleranceFormulaCommand = new DelegateCommand<string>(this.CheckToleranceFormula);

      // A null argument means a new tolerance: a 0..0 °C range of Type Temperature is created. The
      // initial unit-list build below is skipped, since IsShowToleranceUnit already defaults to
      // false, which suits Temperature.
      if (tolerance == null)
      {
        isNewTempretureTolerance = true;
        this.ToleranceInstance = new TemperatureTolerance()
        {
          Range = new TemperatureRange(0, 0, Selbera.Domain.Thermology.TemperatureUnit.C),
          Type = TemperatureToleranceType.Temperature
        };
      }
      
      //Store unit, so we can restore the selected unit after switching Type
      var currentUnit = this.ToleranceInstance.ToleranceUnit;

      this.propObserver = new PropertyObserver<TemperatureTolerance>(this.ToleranceInstance);
      // Each later Type change rebuilds the list with Unit.unknown as the target instead of the
      // previously selected unit.
      this.propObserver.RegisterHandler(t => t.Type, t =>
        {
          //Always refresh the list to guarantee the list is the same one after navigate back and forth different tolerance UUts
          InitilaizeElectricalSignalUnitList(t, Unit.unknown);
        });

      if (!isNewTempretureTolerance)
      {
        // An existing tolerance gets its list built once with the stored unit, so that unit stays
        // selected if the new list holds one with the same Display text.
        InitilaizeElectricalSignalUnitList(this.ToleranceInstance, currentUnit);
      }


      // Detaching the Type handler on close means Type edits made after the dialog closes no
      // longer rebuild ElectricSignalList.
      this.CloseRequest += NewTempreratureUUTToleranceViewModel_CloseRequest;
    }

    /// <summary>
    /// Builds a fresh ElectricSignalList for Voltage, Current or Resistance and then sets
    /// ToleranceUnit; the unit box shows for every type but Temperature. For Temperature the unit
    /// is parsed from the range unit's Display text. Otherwise an empty targetUnit picks the first
    /// entry (mV, mA or Ohm), and a non-empty one picks the entry with equal Display, or null if
    /// none matches.
    /// </summary>
    private void InitilaizeElectricalSignalUnitList(TemperatureTolerance t, Unit targetUnit)
    {
      //Update ElectricSignalList, as List elements will be removed if switching back the type as Voltage or Current
      this.IsShowToleranceUnit = t.Type != TemperatureToleranceType.Temperature;

      if (t.Type == TemperatureToleranceType.Voltage)
      {
        this.ElectricSignalList = new ObservableCollection<Unit>();
        this.ElectricSignalList.Add(VoltageUnit.mV);
        this.ElectricSignalList.Add(VoltageUnit.uV);
      }
      else if (t.Type == TemperatureToleranceType.Current)
      {
        this.ElectricSignalList = new ObservableCollection<Unit>();
        this.ElectricSignalList.Add(CurrentUnit.mA);
        this.ElectricSignalList.Add(CurrentUnit.uA);
        this.ElectricSignalList.Add(CurrentUnit.pA);
        this.ElectricSignalList.Add(CurrentUnit.nA);
      }
      else if (t.Type == TemperatureToleranceType.Resistance)
      {
        this.ElectricSignalList = new ObservableCollection<Unit>();
        this.ElectricSignalList.Add(ResistanceUnit.Ohm);
        this.ElectricSignalList.Add(ResistanceUnit.mOhm);
        this.ElectricSignalList.Add(ResistanceUnit.uOhm);
      }

      if (t.Type == TemperatureToleranceType.Temperature)
      {
        t.ToleranceUnit = TemperatureUnit.Parse(t.Range.Unit.Display);
      }
      else
      {
        //Restore the selected unit after switching Type
        if (targetUnit.IsEmpty())
          t.ToleranceUnit = this.ElectricSignalList[0];
        else
          t.ToleranceUnit = this.ElectricSignalList.FirstOrDefault(u => u.Display == targetUnit.Display);
      }
    }

    /// <summary>
    /// Shows localized headings and literal sample expressions in an info box; nothing is validated
    /// here.
    /// </summary>
    private void Help()
    {
      var helpMessage = new StringBuilder();
      helpMessage.AppendLine("1." + LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_FORMULA_SIMPLE"));
      helpMessage.AppendLine("5 + 2");
      helpMessage.AppendLine("5 - 2");
      helpMessage.AppendLine("2*3");
      helpMessage.AppendLine("5/2");
      helpMessage.AppendLine("10 % 3");
      helpMessage.AppendLine("2 * (3 + 5)/3+(2-1)*2");
      helpMessage.AppendLine("");
      helpMessage.AppendLine("2." + LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_FORMULA_MATHS"));
      helpMessage.AppendLine("0.5 * Abs(t)");
      helpMessage.AppendLine("0.001+0.5 * Abs(t)");
      helpMessage.AppendLine("0.001+0.5*Abs(t)+0.25*Pow(t,2)+0.1*Pow(t,3)");
      helpMessage.AppendLine("");
      helpMessage.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_FORMULA_MATHS_OTHERS") + ":");
      helpMessage.AppendLine("Acos,Asin,Atan,Ceiling,Cos,Exp,Floor,Log,Log10,Pow,Round,Sqrt,Tan,Truncate");
      helpMessage.AppendLine("");
      ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_FORMULA_SAMPLES"), helpMessage.ToString());
    }

    /// <summary>
    /// The Up formula is overwritten only for Default formulas that are not difference formulas.
    /// For Temperature type the unit comes from the range's lower bound, overriding any unit picked
    /// in the list.
    /// </summary>
    private void OK()
    {
      //According by businesss discussion:fill Up-Formula with Down-Formula's string since we currently don't support separate up/down function
      //copy formula string into up formula (down formula is the same)
      if (this.ToleranceInstance.FormulaType == TemperatureToleranceFormulaType.Default && !this.ToleranceInstance.IsDifferenceFormula)
        this.ToleranceInstance.UpToleranceFormula = this.ToleranceInstance.DownToleranceFormula;

      //Tolerance Unit is set according temperature unit if type is Temperature
      if (ToleranceInstance.Type == TemperatureToleranceType.Temperature)
        this.ToleranceInstance.ToleranceUnit = this.ToleranceInstance.Range.Lower.Unit;

      // Both formulas are checked without the success box; && stops at the first failure, so at
      // most one error box appears and the dialog stays open.
      if (CheckFormula(this.ToleranceInstance.DownToleranceFormula, false) &&
          CheckFormula(this.ToleranceInstance.UpToleranceFormula, false))
      {
        RaiseCloseRequest(true);
      }

    }

    void NewTempreratureUUTToleranceViewModel_CloseRequest(object sender, CloseRequestEventArgs e)
    {
      this.propObserver.UnregisterHandler(t => t.Type);
    }

    /// <summary>
    /// Parse errors are shown and return false. Then rdg, t and FS, each in lower and upper case,
    /// are bound to 1, and the expression is evaluated once; any exception message is shown and
    /// false is returned. The value itself is discarded, so "0.5 * Abs(t)" evaluates to 0.5 and
    /// simply passes.
    /// </summary>
    private bool CheckFormula(string formula, bool showSuccessMsg)
    {
      Expression expression = new Expression(formula);
      if (expression.HasErrors())
      {
        ACalMessageBox.ShowError(expression.Error);
        return false;
      }

      expression.Parameters.Add("rdg", 1);
      expression.Parameters.Add("RDG", 1);
      expression.Parameters.Add("t", 1);
      expression.Parameters.Add("T", 1);
      expression.Parameters.Add("FS", 1);
      expression.Parameters.Add("fs", 1);

      try
      {
        expression.Evaluate();
        if (showSuccessMsg)
          ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_FORMULA_OK"));
        return true;
      }
      catch (System.Exception ex)
      {
        ACalMessageBox.ShowError(ex.Message);
        return false;
      }
    }

    /// <summary>
    /// Runs the same check as OK but also shows a success message when the formula passes.
    /// </summary>
    private void CheckToleranceFormula(string formula)
    {
      CheckFormula(formula, true);
    }

    private PropertyObserver<TemperatureTolerance> propObserver = null;

    protected override void Dispose(bool isDisposing)
    {
      base.Dispose(isDisposing);
      
      if (this.propObserver != null)
        this.propObserver.Dispose();
    }
  }
}
