/*
 * Delegate and event arguments for paging events; the arguments carry a PagingConfig in a public,
 * settable field.
 */
namespace Cal2.Wpf.ModuleBase.Configuration.Paging
{
    using System;

    public delegate void PagingEventHandler(object sender, PagingEventArgs e);

    public class PagingEventArgs : EventArgs
    {
        /// <summary>
        /// Paging config instance.
        /// </summary>
        public PagingConfig Config;

        public PagingEventArgs()
        {
        }
    }
}
