/*
 * Typed accessors over an embedded resource set, each property fetching one entry by name through
 * a single shared ResourceManager. The manager is made on first use and reused by every property,
 * while each property get performs the lookup again. A name missing from the set gives null, which
 * the casts pass through unchanged.
 */
using System.Drawing;
using System.Resources;

namespace CalneVia.Windows.Drawing.Properties
{
    /// <summary>
    /// The chart's resources (the map's arrows, the tool bar's navigate icons, the themed cursor
    /// files and the fit menus' texts in each <see cref="Language"/>, separated by '|'), looked up
    /// by name in the resource set CalneVia.Windows.Drawing.Properties.Resources.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on the first access to any property, then reused by all of them.
                if (resourceMan == null)
                {
                    // The base name has to match the embedded resource's full name in this
                    // assembly, or every lookup throws MissingManifestResourceException.
                    resourceMan = new ResourceManager("CalneVia.Windows.Drawing.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap Arrow_down
        {
            get { return (Bitmap)ResourceManager.GetObject("Arrow_down"); }
        }

        internal static Bitmap Arrow_up
        {
            get { return (Bitmap)ResourceManager.GetObject("Arrow_up"); }
        }

        internal static Icon Navigate_Show
        {
            get { return (Icon)ResourceManager.GetObject("Navigate_Show"); }
        }

        internal static Icon Navigate_Hide
        {
            get { return (Icon)ResourceManager.GetObject("Navigate_Hide"); }
        }

        /// <summary>
        /// Raw bytes of a cursor file rather than a cursor object; a caller has to load them into
        /// one.
        /// </summary>
        internal static byte[] Starcraft_Moving
        {
            get { return (byte[])ResourceManager.GetObject("Starcraft_Moving"); }
        }

        internal static byte[] Starcraft_Arrow
        {
            get { return (byte[])ResourceManager.GetObject("Starcraft_Arrow"); }
        }

        internal static byte[] Starcraft_Hand1
        {
            get { return (byte[])ResourceManager.GetObject("Starcraft_Hand1"); }
        }

        internal static byte[] Starcraft_Hand2
        {
            get { return (byte[])ResourceManager.GetObject("Starcraft_Hand2"); }
        }

        internal static byte[] Cross
        {
            get { return (byte[])ResourceManager.GetObject("Cross"); }
        }

        /// <summary>
        /// GetString resolves for the current UI culture and falls back to the neutral resources
        /// when that culture has no entry.
        /// </summary>
        internal static string MenuFitScreen
        {
            get { return ResourceManager.GetString("MenuFitScreen"); }
        }

        internal static string MenuFitWidth
        {
            get { return ResourceManager.GetString("MenuFitWidth"); }
        }

        internal static string MenuFitHeight
        {
            get { return ResourceManager.GetString("MenuFitHeight"); }
        }
    }
}
