/*
 * An exception that always carries the same fixed message about a missing CreateViewModelInstance
 * implementation.
 */
using System;

namespace Cal2.Wpf.ModuleBase
{
    public class CreateViewModelException : Exception
    {
        public CreateViewModelException() : base("no implementation CreateViewModelInstance method.")
        {
            
        }

    }
}
