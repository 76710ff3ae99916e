namespace Cal2.Wpf.ModuleBase.Configuration
{
    /// <summary>
    /// Gives the test programs the UI visualizer key of a view. The views are registered under
    /// the names the callers ask for (e.g. "EditUUTView"), so the key is the name itself.
    /// </summary>
    public class SystemConfiguraionProvider
    {
        private static readonly SystemConfiguraionProvider _Instance = new SystemConfiguraionProvider();

        /// <summary>
        /// The one provider the callers share.
        /// </summary>
        public static SystemConfiguraionProvider Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Returns the key under which the view named <paramref name="viewName"/> is registered.
        /// </summary>
        public string GetViewName(string viewName)
        {
            return viewName;
        }
    }
}
