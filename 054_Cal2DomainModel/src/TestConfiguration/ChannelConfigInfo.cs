/*
 * The bindable setup of one data-acquisition channel. It links the channel to a unit under test, a
 * lab device, instrument identifiers, the RTD wire type and the sensor type. Every property raises
 * a change notification through SetPropertyValue. IsCompleted is a derived check that setters
 * never re-raise, and Copy produces a separate instance through the shared clone helper.
 */
using Cal2.Windows.Mvvm;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.Util;


namespace Cal2.DomainModel.TestConfiguration
{
	public class ChannelConfigInfo : SimpleViewModel
	{
		private DataAcquisitionChannelInfo _ChannelInfo;

		public DataAcquisitionChannelInfo ChannelInfo
		{
			get { return this._ChannelInfo; }
			set { this.SetPropertyValue<DataAcquisitionChannelInfo>(ref this._ChannelInfo, value, "ChannelInfo"); }
		}

		private UUTBaseInfo _UUTInfo;

		public UUTBaseInfo UUTInfo
		{
			get { return this._UUTInfo; }
			set { this.SetPropertyValue<UUTBaseInfo>(ref this._UUTInfo, value, "UUTInfo"); }
		}

		private LabDevice _LabDevice;

		public LabDevice LabDevice
		{
			get { return this._LabDevice; }
			set { this.SetPropertyValue<LabDevice>(ref this._LabDevice, value, "LabDevice"); }
		}

		/// <summary>
		/// The numeric suffix is left as it stands; its comment says the value is calculated from
		/// the channel.
		/// </summary>
		private string _InstrumentID;
		/// <summary>
		/// 仪器测试编号，通过通道计算。
		/// </summary>
		public string InstrumentID
		{
			get { return this._InstrumentID; }
			set { this.SetPropertyValue<string>(ref this._InstrumentID, value, "InstrumentID"); }
		}

		private string _InstrumentFactoryNo;
		/// <summary>
		/// 仪器出厂编号(产品名称+产品号码)，
		/// </summary>
		public string InstrumentFactoryNo
		{
			get { return this._InstrumentFactoryNo; }
			set { this.SetPropertyValue<string>(ref this._InstrumentFactoryNo, value, "InstrumentFactoryNo"); }
		}

		private int _InstrumentSequenceNo;

		public int InstrumentSequenceNo
		{
			get { return this._InstrumentSequenceNo; }
			set { this.SetPropertyValue<int>(ref this._InstrumentSequenceNo, value, "InstrumentSequenceNo"); }
		}

		private RTDWireType _WireType;

		public RTDWireType WireType
		{
			get { return this._WireType; }
			set { this.SetPropertyValue<RTDWireType>(ref this._WireType, value, "WireType"); }
		}

		private string _InstrumentSampleInfo;
		/// <summary>
		/// 仪器型号规格(产品型号)
		/// </summary>
		public string InstrumentSampleInfo
		{
			get { return this._InstrumentSampleInfo; }
			set { this.SetPropertyValue<string>(ref this._InstrumentSampleInfo, value, "InstrumentSampleInfo"); }
		}

		private ChannelSensorType _SensorType;

		public ChannelSensorType SensorType
		{
			get { return this._SensorType; }
			set { this.SetPropertyValue<ChannelSensorType>(ref this._SensorType, value, "SensorType"); }
		}

		/// <summary>
		/// Readiness rests on exactly three members: ChannelInfo, InstrumentID and
		/// InstrumentFactoryNo. UUTInfo, LabDevice, WireType, SensorType and InstrumentSampleInfo
		/// are not checked.
		/// </summary>
		public bool IsCompleted
		{
			get
			{
				// The test is for null only, so an empty InstrumentID or factory number still
				// counts as complete. No notification is raised for IsCompleted, so bindings must
				// re-query it after the three inputs change.
				if (ChannelInfo != null
					&& InstrumentID != null
					&& InstrumentFactoryNo != null)
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// A new instance has every reference property null, so IsCompleted starts out false.
		/// </summary>
		public ChannelConfigInfo() : base() { }

		public ChannelConfigInfo Copy()
		{
			// The copy is built by CloneHelper's expression-based cloner, so how deeply the nested
			// objects are copied depends on that helper.
			return CloneHelper.CloneObjectWithExpression<ChannelConfigInfo, ChannelConfigInfo>.CloneObject(this);
		}

	}
}
