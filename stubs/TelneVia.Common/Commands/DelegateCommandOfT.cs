// Stand-in for TelneVia.Common.Commands.DelegateCommand<T> of the maker's TelneVia.Common library (not available anywhere).
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

namespace TelneVia.Common.Commands
{
    /// <summary>
    /// A command that calls the given action with its parameter, converted to <typeparamref name="T"/>.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        /// <summary>
        /// Raised when the result of <see cref="CanExecute"/> may have changed.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// True when no condition was given, else the result of the condition for the parameter.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(ToParameter(parameter));
        }

        public void Execute(object parameter)
        {
            execute(ToParameter(parameter));
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises <see cref="CanExecuteChanged"/> on the application's UI dispatcher (from any thread).
        /// </summary>
        public void RaiseCanExecuteChangedDispatched()
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                RaiseCanExecuteChanged();
            }
            else
            {
                dispatcher.BeginInvoke(new Action(RaiseCanExecuteChanged));
            }
        }

        /// <summary>
        /// Converts a command parameter (e.g. a XAML string or a boxed value) to <typeparamref name="T"/>; null gives the default.
        /// </summary>
        private static T ToParameter(object parameter)
        {
            if (parameter == null)
                return default;
            if (parameter is T value)
                return value;

            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum)
                return (T)(parameter is string name ? Enum.Parse(type, name) : Enum.ToObject(type, parameter));
            return (T)Convert.ChangeType(parameter, type, CultureInfo.InvariantCulture);
        }
    }
}
