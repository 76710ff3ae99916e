/*
 * Stores one set point of a temperature field probe with its correction value and unit, plus a
 * sequence number for ISequencedObject ordering. Each property setter goes through
 * SetPropertyValue for change notification. The owning TempFieldProbeCorrectionValue sets the unit
 * on each entry through SetUnit.
 */
using System;
using System.Xml.Serialization;
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.MetrologyBase
{
	[Serializable()]
	public class TempFieldProbeSetPointCorrection : 	SimpleViewModel
										,	ISequencedObject
	{
		int _sequenceNumber;
		private String _Unit;
		private double _SetPoint;
		private double _CorrectionValue;



		#region ISequencedObject Members

		/// <summary>
		/// Gets/sets the sequence number for this item.
		/// </summary>
		public int SequenceNumber
		{
			get { return _sequenceNumber; }
			set
			{
				SetPropertyValue<int>(ref _sequenceNumber, value, "SequenceNumber");
			}
		}

		#endregion


		public String Unit
		{
			get { return _Unit; }
			set
			{
				SetPropertyValue(ref _Unit, value, "Unit");
			}
		}

		/// <summary>
		/// Gets/sets the value of the set point.
		/// </summary>
		public double SetPoint
		{
			get { return _SetPoint; }
			set { SetPropertyValue<double>(ref _SetPoint, value, "SetPoint"); }
		}

		public double CorrectionValue
		{
			get { return _CorrectionValue; }
			set
			{
				this.SetPropertyValue<double>(ref _CorrectionValue, value, "CorrectionValue");
			}
		}

		/// <summary>
		/// 预设构造函数
		/// </summary>
		public TempFieldProbeSetPointCorrection()
		{
		}

		public TempFieldProbeSetPointCorrection(string unit)
		{
			SetUnit(unit);
		}

		public void SetUnit(string unit)
		{
			this.Unit = unit;
		}

		public TempFieldProbeSetPointCorrection Copy()
		{
			// Copies all four values, SequenceNumber included, into a new independent entry.
			TempFieldProbeSetPointCorrection item = new TempFieldProbeSetPointCorrection();
			item.SequenceNumber = this.SequenceNumber;
			item.Unit = this.Unit;
			item.SetPoint = this.SetPoint;
			item.CorrectionValue = this.CorrectionValue;
			return item;
		}

		public override string ToString()
		{
		    // There is no separator between value and unit, so correction 0.2 with unit "K" gives
		    // "0.2K". A null unit gives just "0.2".
		    return String.Format("{0}{1}", CorrectionValue, this.Unit);
		}
	}
}
