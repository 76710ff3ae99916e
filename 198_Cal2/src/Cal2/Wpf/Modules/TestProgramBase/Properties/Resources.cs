using System.Drawing;
using System.Resources;

namespace Cal2.Wpf.Modules.TestProgramBase.Properties
{
    /// <summary>
    /// The test-program base's resources (the auto reader's no-signal picture), looked up by name
    /// in the resource set Cal2.Wpf.Modules.TestProgramBase.Properties.Resources.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Cal2.Wpf.Modules.TestProgramBase.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap NoSignal
        {
            get { return (Bitmap)ResourceManager.GetObject("NoSignal"); }
        }
    }
}
