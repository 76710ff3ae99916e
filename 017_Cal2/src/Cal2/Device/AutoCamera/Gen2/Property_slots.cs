using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
}
