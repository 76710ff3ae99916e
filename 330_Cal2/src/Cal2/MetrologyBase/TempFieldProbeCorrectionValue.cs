/*
 * Holds the set-point corrections of a temperature field probe, all sharing one unit. Setting Unit
 * pushes it to every entry and raises a change for BindingString, the comma-joined text of the
 * entries. GetCorrectionValue picks the entry whose SetPoint lies nearest the input and returns
 * its correction as a PhysicalQuantity. Copy and GetNewCorrectionValue build independent
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using Cal2.Core.Services;
using Cal2.Windows.Mvvm;

namespace Cal2.MetrologyBase
{
	[Serializable()]
	public class TempFieldProbeCorrectionValue : SimpleViewModel
	{
		private String _Unit;
		private ObservableCollection<TempFieldProbeSetPointCorrection>
			_CorrectionValueLists = new ObservableCollection<TempFieldProbeSetPointCorrection>();

		public TempFieldProbeCorrectionValue()
		{			
		}

		public TempFieldProbeCorrectionValue(string unit)
		{
			// The list is still empty at this point, so only the unit itself is stored.
			this.Unit = unit;
		}

		/// <summary>
		/// Unit.
		/// </summary>
		public String Unit
		{
			get
			{
				return _Unit;
			}
			set
			{
				// SetUnit runs only when SetPropertyValue reports a change, so assigning the same
				// unit again leaves the entries' units untouched.
				if (SetPropertyValue(
							ref _Unit, value, "Unit"))
				{
					SetUnit();
				}
			}
		}

		/// <summary>
		/// 修正值清单
		/// </summary>
		public ObservableCollection<TempFieldProbeSetPointCorrection> CorrectionValueLists
		{
			get
			{
				return _CorrectionValueLists;
			}
			set
			{
				this.SetPropertyValue<ObservableCollection<TempFieldProbeSetPointCorrection>>(	
					ref _CorrectionValueLists, value, "CorrectionValueLists");
			}
		}

		public String BindingString
		{
			get
			{
				String result = String.Empty;
				if (CorrectionValueLists != null && CorrectionValueLists.Count > 0)
				{
					List<string> values = (from t in CorrectionValueLists select t.ToString()).ToList();
					result = String.Join(",", values); //也用 "," 好了
				}

				return result;
			}
		}

		public void SetUnit()
		{
			foreach(TempFieldProbeSetPointCorrection t in CorrectionValueLists)
			{
				t.SetUnit(this.Unit);
			}

			this.RaisePropertyChanged("BindingString");
		}

		/// <summary>
		/// 更新判断类型内部顺序
		/// </summary>
		public void Refresh()
		{
			SequencingService.SetCollectionSequence<TempFieldProbeSetPointCorrection>(this.CorrectionValueLists);
		}

		public PhysicalQuantity GetCorrectionValue(double input)
		{
			TempFieldProbeSetPointCorrection item = new TempFieldProbeSetPointCorrection();
			// With an empty list, the default new entry is used, giving a correction of 0 with a
			// null unit.
			if (CorrectionValueLists.Count == 1)
			{
				item = CorrectionValueLists.FirstOrDefault().Copy();				
			}
			else
			{
				double temp = double.NaN;
				foreach (TempFieldProbeSetPointCorrection obj in CorrectionValueLists)
				{
					if (double.IsNaN(temp))
					{
						temp = Math.Abs(obj.SetPoint - input);
						item = obj.Copy();
					}
					else
					{
						// The strict comparison keeps the earlier entry on ties. For example, set
						// points 0, 50 and 100 with input 60 give distances 60, 10 and 40, so set
						// point 50 wins. An exact hit stops the loop.
						if (temp > Math.Abs(obj.SetPoint - input))
						{
							temp = Math.Abs(obj.SetPoint - input);
							item = obj.Copy();
						}
					}
					if (temp == 0)
					{
						break;
					}
				}
			}			

			return PhysicalQuantity.CreateRightInstance(item.CorrectionValue, item.Unit);
		}

		public TempFieldProbeCorrectionValue Copy()
		{
			TempFieldProbeCorrectionValue item = new TempFieldProbeCorrectionValue();
			item.Unit = this.Unit;
			foreach(TempFieldProbeSetPointCorrection t in CorrectionValueLists)
			{
				item.CorrectionValueLists.Add(t.Copy());
			}

			return item;
		}

		public static TempFieldProbeCorrectionValue GetNewCorrectionValue(String unit)
		{
			TempFieldProbeCorrectionValue item = new TempFieldProbeCorrectionValue();
			item.CorrectionValueLists.Add(new TempFieldProbeSetPointCorrection());

		    // Unit is set after the default entry is added so that the setter passes it to that
		    // entry. Refresh then numbers the entries through SequencingService.
		    item.Unit = unit;
			item.Refresh();
			return item;
		}
	}
}
