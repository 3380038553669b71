/*
 * Stores every command as an object-parameter, Task-returning delegate plus an optional predicate,
 * so synchronous and asynchronous commands share one execution path. WPF reaches them through the
 * explicit ICommand members. Derived types expose typed, awaitable wrappers over the protected
 * CanExecute and Execute.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TordaNex.Controls.Common.Commands
{
    /// <summary>
    /// MVVM RelayCommand ICommand.
    /// </summary>
    public abstract class RelayCommandBase : ICommand
    {
        private readonly Func<object, Task> m_execute;
        private readonly Func<object, bool>? m_canExecute;

        protected RelayCommandBase(Action<object> execute, Func<object, bool>? canExecute = null)
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            // Runs the action synchronously, then returns the completed Task from Task.Delay(0),
            // so every command can be awaited the same way.
            m_execute = (arg) =>
            {
                execute(arg);
                return Task.Delay(0);
            };
            m_canExecute = canExecute;
        }

        protected RelayCommandBase(Func<object, Task> asyncExecute, Func<object, bool>? canExecute = null)
        {
            if (asyncExecute == null)
                throw new ArgumentNullException(nameof(asyncExecute));

            m_execute = asyncExecute;
            m_canExecute = canExecute;
        }

        protected bool CanExecute(object parameter)
        {
            // A null predicate means the command can always execute.
            return m_canExecute == null || m_canExecute(parameter);
        }

        protected async Task Execute(object parameter)
        {
            await m_execute(parameter);
        }

        async void ICommand.Execute(object parameter)
        {
            // As async void, WPF gets no Task back. An exception from the delegate is raised on
            // the current synchronization context.
            await this.Execute(parameter);
        }
        bool ICommand.CanExecute(object parameter)
        {
            return this.CanExecute(parameter);
        }
        public event EventHandler? CanExecuteChanged
        {
            // No per-command raise exists. Re-evaluation follows CommandManager requeries, such as
            // CommandManager.InvalidateRequerySuggested().
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public override bool Equals(object obj)
        {
            // Null and objects of other types compare unequal.
            RelayCommandBase? c = obj as RelayCommandBase;
            if (c == null)
                return false;
            // Compares the delegates with their targets, so wrappers around different user
            // delegates differ.
            return Equals(m_execute, c.m_execute) && Equals(m_canExecute, c.m_canExecute);
        }
        public override int GetHashCode()
        {
            // Equal delegates give equal hashes, so equal commands do too.
            return m_execute.GetHashCode();
        }
    }
}
