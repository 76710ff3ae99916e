// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;

namespace Cal2.Windows.Mvvm
{
    /// <summary>
    /// Command running a parameterless action, with an optional predicate, or an action taking
    /// the command parameter; it behaves as DelegateCommand&lt;object&gt;.
    /// </summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action command)
            : this(command, null)
        {
        }

        public DelegateCommand(Action<object> command)
            : base(command)
        {
        }

        public DelegateCommand(Action command, Func<bool> test)
            : base(parameter => command(), test == null ? null : parameter => test())
        {
        }
    }
}
