/*
 * Controls a junction board's vent valve. It exposes the valve type in use and opens or closes the
 * valve, either plainly or for a pressure controller vent given PressureControllerVentArgs.
 */
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IPressureJunctionBoard
    {
        VentValveType WorkVentValveType { get; }
        /// <summary>
        /// 开启连接排空阀
        /// </summary>
        bool OpenVentValve();
        /// <summary>
        /// 关闭排空阀
        /// </summary>
        bool CloseVentValve();

        bool OpenVentValvePressureControllerVent(PressureControllerVentArgs e);
        bool CloseVentValvePressureControllerVent(PressureControllerVentArgs e);
    }
}
