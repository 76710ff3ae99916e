/*
 * A junction-board variant marked ConfigurableDevice "1500" that reports an external vent valve
 * but opens and closes it through the same board vent commands.
 */
namespace Cal2.Device.P02823
{
	using Cal2.Device.Base.Attributes;
	using Cal2.Device.Interfaces;
	using Cal2.Device.Interfaces.Pressure;
	using Cal2.MetrologyBase;
	using System.Runtime.CompilerServices;

	[Cal2.Device.Base.Attributes.ConfigurableDevice("1500")]
	public class P02823_2 : Cal2.Device.P02823.P02823, IPressureJunctionBoard
	{
		/// <summary>
		/// Re-implementing IPressureJunctionBoard replaces only this property. The vent commands
		/// still map to the base's explicit members.
		/// </summary>
		VentValveType IPressureJunctionBoard.WorkVentValveType
		{
			get { return VentValveType.External; }
		}

		public override bool OpenVentValvePressureControllerVent(PressureControllerVentArgs e)
		{
			return (true && this._PressureJunctionBoard.OpenVentValve());
		}

		public override bool CloseVentValvePressureControllerVent(PressureControllerVentArgs e)
		{
			return (true && this._PressureJunctionBoard.CloseVentValve());
		}
	}
}
