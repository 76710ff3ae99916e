namespace Cal2.Wpf.ModuleBase.Scripts
{
    using System;

    /// <summary>
    /// A script engine's interpreter lock, held from creation until Dispose.
    /// </summary>
    public interface IScriptEngineGIL : IDisposable
    {
    }
}
