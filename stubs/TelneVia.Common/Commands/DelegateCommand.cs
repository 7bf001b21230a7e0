// Stand-in for TelneVia.Common.Commands.DelegateCommand of the maker's TelneVia.Common library (not available anywhere).
using System;

namespace TelneVia.Common.Commands
{
    /// <summary>
    /// A command without a parameter: calls the given action, enabled by the given condition.
    /// </summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute, Func<bool> canExecute = null)
            : base(parameter => execute(), canExecute == null ? null : parameter => canExecute())
        {
        }
    }
}
