// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;

namespace Cal2.Windows.UI
{
    /// <summary>
    /// Registers a window class with the UI visualizer under a key. The visualizer finds the
    /// classes by scanning the loaded assemblies and creates a new window for each show.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExportUIVisualizerAttribute : Attribute
    {
        public ExportUIVisualizerAttribute()
        {
        }

        public ExportUIVisualizerAttribute(string key)
        {
            UIType = key;
        }

        /// <summary>
        /// The key the window is shown by.
        /// </summary>
        public string UIType { get; set; }
    }
}
