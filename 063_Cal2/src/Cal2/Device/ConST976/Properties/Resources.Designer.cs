namespace Cal2.Device.ConST976.Properties
{
    /// <summary>
    /// The part's resources, as the resource designer writes them: the mock board parameters the
    /// collector answers with in system test mode. The part ships no .resx, so the lookup finds
    /// no such resource.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Cal2.Device.ConST976.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// The mock board parameter list (UTF-8 JSON).
        /// </summary>
        internal static byte[] ConST976MockData_BoardParameterInfo
        {
            get { return (byte[])ResourceManager.GetObject("ConST976MockData_BoardParameterInfo"); }
        }
    }
}
