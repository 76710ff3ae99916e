/*
 * Describes how a set of channels should be measured. An abstract base holds the function,
 * resolution, NPLC and a deduplicated channel list. Each subclass fixes its Function in its
 * constructor and maps its Range to a display Unit. Validation goes through IsVaild: a subclass
 * first calls the base check (known function, channels in range) and then adds its own rules on
 * sub-types or AC ranges. ChannelVoltMeaConfig stands apart as a plain settings holder with
 * numeric defaults.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DAQ970A.Data
{
	public class DIFunctionResistanceMeasureConfig : DIFunctionMeasureConfigBase
	{
		public ResistanceGear Range { get; set; }

		public DIFunctionResistanceMeasureConfig()
		{
			Function = Function.FRES;
		}

		public override Unit Unit
		{
			get
			{
				// AUTO also reports ohms; any gear not in these three groups falls through to GΩ.
				if (new List<ResistanceGear>() { ResistanceGear.AUTO, ResistanceGear.R100Ω }.Contains(Range)) return Unit.Parse("Ω");
				else if (new List<ResistanceGear>() { ResistanceGear.R1kΩ, ResistanceGear.R10kΩ, ResistanceGear.R100kΩ }.Contains(Range)) return Unit.Parse("kΩ");
				else if (new List<ResistanceGear>() { ResistanceGear.R1MΩ, ResistanceGear.R10MΩ, ResistanceGear.R100MΩ }.Contains(Range)) return Unit.Parse("MΩ");
				else return Unit.Parse("GΩ");
			}
		}
	}

  public  class DIFunctionTemperatureMeasureConfig : DIFunctionMeasureConfigBase
    {
		public TransducerType Type { get; set; }
		public TransducerSubType SubType { get; set; }
		public CJCType CJCType { get; set; }
		public double CJCFixedValue { get; set; }
		public TUnit Unit { get; set; }

		public override bool IsVaild()
		{
			if (base.IsVaild())
			{
				// The sub-type must be in the list for its transducer family. Any other Type, or a
				// failed base check, gives false. For example, TC with K passes and TC with
				// PT100_385 fails.
				if (Type == TransducerType.TC) return TCSubTypeList.Contains(SubType);
				else if (Type == TransducerType.FRTD || Type == TransducerType.RTD) return RTDSubTypeList.Contains(SubType);
				else if (Type == TransducerType.FTH || Type == TransducerType.THER) return ThermSubTypeList.Contains(SubType);
			}
			return false;
		}

		/// <summary>
		/// Each list is rebuilt on every read, so editing a returned list never changes what
		/// IsVaild accepts.
		/// </summary>
		public List<TransducerSubType> TCSubTypeList
		{
			get
			{
				return new List<TransducerSubType>() {TransducerSubType.B, TransducerSubType.E,	TransducerSubType.J, TransducerSubType.K,
						TransducerSubType.N, TransducerSubType.R,TransducerSubType.S,TransducerSubType.T };
			}
		}

		public List<TransducerSubType> RTDSubTypeList
		{
			get
			{
				return new List<TransducerSubType> {TransducerSubType.PT100_385,TransducerSubType.PT1000_385 };
			}
		} 

		public List<TransducerSubType> ThermSubTypeList
		{
			get
			{
				return new List<TransducerSubType>() { TransducerSubType.THERM_2252, 	TransducerSubType.THERM_5000,
			TransducerSubType.THERM_10000};
			}
		}

        public DIFunctionTemperatureMeasureConfig()
        {
            Function =  Function.TEMP;
        }
    }

  public  class DIFunctionVoltageMeasureConfig : DIFunctionMeasureConfigBase
    {
		public  VoltageMode VoltageMode { get; set; }
		public VoltageGear Range { get; set; }

        public DIFunctionVoltageMeasureConfig()
        {
            Function = Function.VOLT;
        }

		public override Unit Unit
		{
			get
			{
				// Only the 100 mV gear reports millivolts; every other gear reports volts.
				if (new List<VoltageGear>() { VoltageGear.U100mV }.Contains(Range)) return Unit.Parse("mV");
				else return Unit.Parse("V");
			}
		}
	}

 public   class DIFunctionCurrentMeasureConfig : DIFunctionMeasureConfigBase
    {
		public  CurrentMode CurrentMode { get; set; }
		public  CurrentGear Range { get; set; }

		public override Unit Unit
		{
			get
			{
				// AUTO is grouped with the milliamp gears, so an auto-ranged reading is labelled
				// mA.
				if (new List<CurrentGear>() { CurrentGear.I1mA, CurrentGear.I10mA, CurrentGear.I100mA, CurrentGear.AUTO }.Contains(Range)) return Unit.Parse("mA");
				else if (new List<CurrentGear>() { CurrentGear.I1μA, CurrentGear.I10μA, CurrentGear.I100μA }.Contains(Range)) return Unit.Parse("μA");
				else return Unit.Parse("A");
			}
		}

		public override bool IsVaild()
		{
			if(base.IsVaild())
			{
				// In AC mode the range must be in ACRageList (100 μA up to 1 A); any other mode
				// accepts any range.
				if(this.CurrentMode == Data.CurrentMode.AC)
				{
					return ACRageList.Contains(Range);
				}
				return true;
			}
			return false;
		}

		public List<CurrentGear> ACRageList
		{
			get { return new List<CurrentGear>() { 
				CurrentGear.I100μA, CurrentGear.I1mA, CurrentGear.I10mA, CurrentGear.I100mA, CurrentGear.I1A }; }
		}

		public DIFunctionCurrentMeasureConfig()
		{
			Function = Function.CURR;
		}
	}

  public  class DIFunctionDefaultMeasureConfig : DIFunctionMeasureConfigBase
    {
		public  RangeType Range { get; set; }
    }

	public abstract class DIFunctionMeasureConfigBase
	{
		public Function Function { get; set; }
		public ResolutionType Resolution { get; set; }
		public NPLCType NPLC { get; set; } 
		public List<int> Channels { get; private set; }
		/// <summary>
		/// Subclasses that don't override this report Unit.unknown.
		/// </summary>
		public virtual Unit Unit { get { return Unit.unknown; } }

		public string ch_list
		{
			get
			{
				// Joins the channels in insertion order, so channels 101 and 102 give "101,102".
				return string.Join(",", Channels);
			}
		}

		public bool IsChannelVaild
		{
			get
			{
				// Needs at least one channel, and every channel must be between 101 and 399
				// inclusive; a single 100 or 400 makes the whole config invalid.
				return Channels != null && Channels.Count > 0 && Channels.All(t => t > 100 && t < 400);
			}
		}

		public DIFunctionMeasureConfigBase()
		{
			// Channels has a private setter, so after construction it only grows through
			// AddChannel.
			Channels = new List<int>();
		}

		public void AddChannel(int channel)
		{
			// Duplicates are ignored, so adding 101 twice keeps one entry.
			if (!Channels.Contains(channel)) Channels.Add(channel);
		}

		public void AddChannel(List<int> channels)
		{
			// A null or empty list does nothing; each item goes through the single-channel
			// overload, which skips duplicates.
			if (channels != null && channels.Count > 0)
			{
				foreach (var z in channels)
				{
					AddChannel(z);
				}
			}
		}

		public virtual bool IsVaild()
		{
			return Function != Function.Unknown && IsChannelVaild;
		}
	}

  public  class ChannelVoltMeaConfig
    {
      public  VoltageMode Mode { get; set; }
      /// <summary>
      /// Range defaults to 10.0 and resolution to 0.001 unless a caller sets them.
      /// </summary>
      public  double Range { get; set; } = 10.0;
      public  double Resolution { get; set; } = 0.001;

      public  List<int> Channels { get; set; } = new List<int>();
    }
}
