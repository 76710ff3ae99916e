/*
 * Holds a calibration point profile that adds a volumetric flow range to the shared base profile,
 * and copies itself through a binary serialize and deserialize round trip. The flow range setter
 * goes through SetPropertyValue, the same change-reporting path the other profile classes use for
 * their properties.
 */
using System;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;
using Cal2.MetrologyBase.VolFlow;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.CalibrationPointProfile.PressureRegulatorWithFlowmeter
{
	/// <summary>
	///  减压阀校准方式
	/// </summary>
	[Serializable]
	public class PressureRegulatorWithFlowmeterCalibrationPointProfile : CalibrationPointProfileBase
	{

		#region 属性
		private VolFlowRange _FlowRange;
		/// <summary>
		///  流量范围
		/// </summary>
		public VolFlowRange FlowRange
		{
			get { return _FlowRange; }
			set { SetPropertyValue(ref _FlowRange, value, () => FlowRange); }
		}

		/// <summary>
		///  克隆一个对象
		/// </summary>
		/// <returns></returns>
		public PressureRegulatorWithFlowmeterCalibrationPointProfile CloneObject()
		{
			// The copy is built from the serialized bytes, not from the live object. An absent or
			// empty stream returns null. Otherwise whatever BinaryDeserialize builds from the
			// buffer is cast back to this type, so an object of any other type also gives null.
			using (MemoryStream stream = SerializerFactory.BinarySerialize(this))
			{
				if (stream == null || stream.Length == 0)
					return null;
				object actualSolicitude = SerializerFactory.BinaryDeserialize(typeof(PressureRegulatorWithFlowmeterCalibrationPointProfile), stream.GetBuffer());
				return actualSolicitude as PressureRegulatorWithFlowmeterCalibrationPointProfile;
			}
		}
		#endregion
	
	}
}
